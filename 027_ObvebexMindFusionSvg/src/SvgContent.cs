/*
 * Turns SVG XML into a list of Svg objects and then draws them, measures their bounds or traces
 * their outline. Parse creates one Svg per svg element. For each one it reads the stylesheets,
 * then loads gradients, patterns, defs text, symbols and markers in repeated passes. It then walks
 * the element tree, building shapes and resolving use references, and keeps references that are
 * not yet resolved in a shared pending list. Text and markers are pre-drawn last. Draw indexes
 * svgList[0], so content must be parsed first. SplitGroups reuses the same parse to build one
 * SvgContent per g group.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Svg
{   /// <summary>
    ///SvgContent class which can load a svg file
    /// </summary>
    public class SvgContent
    {

        #region Private Properties
        /// <summary>
        /// The first element of the node list given to Parse. Stylesheet and defs lookups search
        /// below it for every Svg in the list, and SplitGroups clones it.
        /// </summary>
        private XmlElement svgElement;
        /// <summary>
        /// One Svg per parsed svg element. The first is the outermost and is set as Parent of the
        /// later ones. Draw takes its ViewBox from the first.
        /// </summary>
        private List<Svg> svgList;
        /// <summary>
        /// XML elements not yet resolved. Parse rebuilds it for each Svg and fills it with
        /// defs-type elements, which are removed once they load. ParseSvgElements adds use elements
        /// whose target is not found.
        /// </summary>
        private List<XmlElement> reloadList;
        /// <summary>
        /// Names ParseSvgElements never descends into and skips when they appear as children.
        /// </summary>
        private List<string> ignoredElements;
        /// <summary>
        /// Pages found while splitting groups. The constructor does not create it; only the split
        /// paths do.
        /// </summary>
        private List<SvgPage> pages;
        /// <summary>
        /// Set only by SplitGroups. When false, each top-level g becomes the one group of its own
        /// page. When true, groups come from g elements whose parent maps to a page.
        /// </summary>
        private Boolean topLevelGroupIsPage;
        /// <summary>
        /// True while ParseSvgElements is retrying pending entries, so that nested calls start no
        /// second retry.
        /// </summary>
        private bool retryingPending;

        #endregion






        #region Ctor-Dtor & Init

        /// <summary>
        /// intitializes a new instance of the SvgContent class
        /// </summary>
        public SvgContent()
        {
            // reloadList and pages are left null here. Parse(XmlNodeList, bool) creates reloadList
            // before any method that reads it.
            svgList = new List<Svg>();
            ignoredElements = new List<string>();
            // Shapes inside any of these, such as inside a clipPath, are not drawn as content.
            ignoredElements.Add("metadata");
            ignoredElements.Add("title");
            ignoredElements.Add("desc");
            ignoredElements.Add("clipPath");
            ignoredElements.Add("flowRoot");
        }

        #endregion


        public PointF[] GetConvexHull()
        {
            // Collects the outlines of every visible element with a non-empty path, so that one
            // hull covers them all.
            var gp1 = new GraphicsPath();

            foreach (var svg in svgList)
            {
                foreach (var element in svg.VisibleElements)
                {
                    if (element.Path != null)
                    {

                        // The path is cloned so that Widen below does not change the element's own
                        // drawing path.
                        var gp = element.Path.Clone() as GraphicsPath;

                        if (element.Visible &&(gp.PathData.Points.Length)>0)
                        {
                            // A stroked element is widened by its pen, so the hull encloses the
                            // stroke as well as the geometry.
                            if (element.Pen != null && element.Pen.Width != 0)
                            {
                                try
                                {
                                    // If Widen throws OutOfMemoryException, that element is left
                                    // out of the hull and the method does not fail.
                                    gp.Widen(element.Pen);
                                    gp1.AddPath(gp, false);
                                }
                                catch (OutOfMemoryException)
                                {

                                }
                            }
                            else
                                gp1.AddPath(gp, false);
                        }
                        gp.Dispose();

                    }
                }
            }
            // With no usable paths, an empty array is returned rather than passing zero points to
            // Convex.
            if (gp1.PathData.Points.Length == 0)
                return new PointF[0];

            var convex = new Convex(gp1.PathPoints);
            var result = convex.GenerateConvexHull();
            gp1.Dispose();
            return result.ToArray();
        }


        /// <summary>
        /// Generate concave hull
        /// </summary>
        /// <returns>results concave hull</returns>
        public PointF[] GetConcaveHull()
        {
            // The bitmap reaches from the origin to the far edge of the bounds. For X=-10 and
            // Width=50 it is ceil(60)=60 wide, and the offset of 10 below moves content at -10..40
            // to 0..50. For X=5 and Width=50 it is 55 wide.
            var rect = GetBounds();
            var bitmap = new Bitmap((int)Math.Ceiling(rect.Width + Math.Abs(rect.X)), (int)Math.Ceiling(rect.Height + Math.Abs(rect.Y)));
            var graph = Graphics.FromImage(bitmap);
            IGraphics targetGraphics = new GdiGraphics(graph);
            targetGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // Content left of or above the origin is moved into the bitmap, and the traced points
            // are moved back afterwards.
            float offsetX = rect.X < 0 ? -rect.X : 0;
            float offsetY = rect.Y < 0 ? -rect.Y : 0;
            targetGraphics.TranslateTransform(offsetX, offsetY);
            // Draw maps the first Svg's viewBox, or its bounds, onto rect, so the rendering lands
            // where GetBounds measured it.
            Draw(targetGraphics, rect);

            // The hull comes from the rendered pixels, so it follows the anti-aliased drawing and
            // not the path geometry.
            var concave = new Concave(bitmap);
            var result = concave.DoMarch();
            graph.Dispose();
            targetGraphics.Dispose();
            bitmap.Dispose();
            var points = result.ToArray();
            // Traced points are in bitmap space; subtracting the offset returns them to content
            // coordinates.
            for (int i = 0; i < points.Length; i++)
                points[i] = new PointF(points[i].X - offsetX, points[i].Y - offsetY);
            return points;
        }

        /// <summary>
        /// returns the bounds of the svg elements
        /// </summary>
        /// <returns>bounds</returns>
        public RectangleF GetBounds()
        {
            // Union of the bounds of all visible elements. Empty bounds are skipped, and the
            // result is Empty when nothing is visible.
            RectangleF result = RectangleF.Empty;
            var first = false;
            foreach (Svg item in svgList)
            {
                foreach (SvgElement element in item.VisibleElements)
                {
                    if (element.Visible)
                    {
                        RectangleF bounds = element.GetBounds();
                        if (bounds.IsEmpty)
                        {
                            continue;
                        }

                        // The flag keeps the starting Empty rectangle out of the union. Unioning
                        // (10,10,5,5) with Empty would give (0,0,15,15) instead of (10,10,5,5).
                        if (first)
                            result = RectangleF.Union(bounds, result);
                        else
                        {
                            result = bounds;
                            first = true;
                        }
                    }
                }
            }
            return result;
        }


        #region Public Methods

        /// <summary>
        /// Load a new cvg from a XmlDocuemnt
        /// </summary>
        /// <param name="document">XmlDocument for the svg icon</param>
        /// <param name="bounds">bounds of the icon</param>
        /// <returns>an image of the svg icon</returns>
        public Image LoadImage(XmlDocument document, RectangleF bounds)
        {
            // Parse appends to svgList and never clears it, so reusing an instance adds more Svgs
            // rather than replacing them.
            Parse(document, false);
            return DrawImage(bounds);
        }

        /// <summary>
        /// Load a new cvg from filename
        /// </summary>
        /// <param name="fileName">full path to the svg filename</param>
        /// <param name="bounds">bounds of the icon</param>
        /// <returns>an image of the svg icon</returns>
        public Image LoadImage(string fileName, RectangleF bounds)
        {
            var document = new XmlDocument();
            // With no resolver, external DTDs and entities named in the file are not fetched.
            document.XmlResolver = null;
            document.Load(fileName);
            Parse(document, false);
            return DrawImage(bounds);
        }

        /// <summary>
        /// loads the icon from an XmlDocument representation
        /// </summary>
        /// <param name="document">the xml document</param>
        public void Parse(XmlDocument document)
        {
            Parse(document, false);
        }

        /// <summary>
        /// loads the icon from an XmlDocument representation
        /// </summary>
        /// <param name="document">the xml document</param>
        /// <param name="splitGroups">split g elements into svg icons</param>
        public void Parse(XmlDocument document, bool splitGroups)
        {
            // GetElementsByTagName returns every svg element in document order, nested ones
            // included, and each becomes its own Svg.
            var svgs = document.GetElementsByTagName("svg");
            Parse(svgs, splitGroups);
        }

        /// <summary>
        /// loads the icon from a filename svg file
        /// </summary>
        /// <param name="fileName">the full path to the file</param>
        public void Parse(string fileName)
        {
            var document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(fileName);
            Parse(document, false);
        }

        /// <summary>
        /// loads the icon from a filename svg file
        /// </summary>
        /// <param name="fileName">the full path to the file</param>
        /// <param name="splitGroups">split g elements into svg icons</param>
        public void Parse(string fileName, bool splitGroups)
        {
            var document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(fileName);
            // A fresh page list, so pages from an earlier parse are not mixed into this one.
            pages = new List<SvgPage>();

            Parse(document, splitGroups);
        }


        #endregion


        #region Public Properties

        /// <summary>
        /// Gets the svg element Xml tree
        /// </summary>
        public XmlElement SvgElement { get { return svgElement; } }

        /// <summary>
        /// Gets svg elements list
        /// </summary>
        public List<Svg> SvgList { get { return svgList; } }

        #endregion

        #region Private methods

        /// <summary>
        /// parses the use element
        /// </summary>
        /// <param name="refElement">the targeted element</param>
        /// <param name="element">the use element</param>
        /// <param name="svg">current svg doc</param>
        /// <param name="parent">theparent element</param>
        private void ParseUseElement(SvgElement refElement, XmlElement element, Svg svg, SvgElement parent)
        {
            // Containers are flattened recursively; each leaf below the referenced container gets
            // its own clone.
            if (refElement is SvgContainer)
            {
                for (int i = 0; i < ((SvgContainer)refElement).Elements.Count; i++)
                    ParseUseElement(((SvgContainer)refElement).Elements[i], element, svg, parent);
            }
            else
            {
                // A temporary element is loaded from the use XML only to read its attributes, id
                // and transform. It is then removed from svg.Elements and from its container, so
                // only the clone stays.
                var useElement = new SvgElement(svg);
                useElement.LoadFromXml(element);
                svg.Elements.Remove(useElement);
                if (useElement.Container != null)
                    ((SvgContainer)useElement.Container).Elements.Remove(useElement);
                // A copy of the referenced element. For text, the span elements are taken from the
                // referenced element.
                SvgElement clone = refElement.Copy();
                if (refElement is SvgText)
                {   ((SvgText)clone).SpanElements = ((SvgText)refElement).SpanElements;
                }
                // The use element's attributes are applied to the clone through StyleParser, so
                // styling given on the use reaches the drawn copy.
                clone.CloneAttributes = useElement.Attributes;
                var styleParser = new StyleParser(clone);
                styleParser.ParseCloneAttributes(clone);
                clone.Id = useElement.Id;
                clone.TransformCommands = useElement.TransformCommands;
                if (clone.Container != null)
                    ((SvgContainer)clone.Container).Elements.Remove(clone);

                // The x and y attributes shift the clone. Invariant culture reads "10.5" the same
                // on every locale; a missing attribute means no shift.
                if (useElement.Attributes["x"] != null)
                {
                    float x = Convert.ToSingle(useElement.Attributes["x"].ToString(), CultureInfo.InvariantCulture);
                    clone.Offset(x, 0);
                }

                if (useElement.Attributes["y"] != null)
                {
                    float y = Convert.ToSingle(useElement.Attributes["y"].ToString(), CultureInfo.InvariantCulture);
                    clone.Offset(0, y);
                }

                if (clone.Path != null)
                {
                    // Three transforms are applied in order: the referenced element's own, then
                    // two derived from the use element. Matrix order matters, so reordering these
                    // moves the result.
                    clone.Path.Transform(TransformParser.GetTransform(refElement, false, false));
                    clone.Path.Transform(TransformParser.GetTransform(useElement, false, false));
                    clone.Path.Transform(TransformParser.GetTransform(useElement, true, true));
                }
                // GDI objects are created only after the path has reached its final position.
                clone.CreateGdiObjects();
                // A container parent takes the clone as a child. A marker parent instead merges
                // the clone's path into its own, and a hidden marker hides the clone.
                if (parent is SvgContainer)
                {
                    ((SvgContainer)parent).Elements.Add(clone);
                }
                else if (parent is SvgMarker)
                {
                    ((SvgMarker)parent).Path.AddPath(clone.Path, false);
                    if (!parent.Visible)
                        clone.Visible = false;
                }

                // A use inside defs is only a template and is not added to VisibleElements.
                // Outside defs the clone is made visible and drawn, whatever the marker branch
                // set.
                if (!SvgHelper.IsChildOf(element, "defs"))
                {
                    clone.Visible = true;
                    svg.VisibleElements.Add(clone);
                }

                clone.TransformCommands.AddRange(refElement.TransformCommands);

                // The use element is now resolved, so it leaves the pending list and is not
                // retried.
                if (reloadList.Count > 0)
                    if (reloadList.Contains(element))
                    {
                        reloadList.Remove(element);
                    }
            }

        }

        /// <summary>
        /// parses the svg elements
        /// </summary>
        /// <param name="element">the svg element</param>
        /// <param name="svg">current svg doc</param>
        /// <param name="splitGroups">split the groups</param>
        private void ParseSvgElements(XmlElement element, Svg svg, bool splitGroups)
        {
            // A direct child of an svg element is parsed only for the Svg built from that element.
            // A nested svg's children are thus left to its own Svg and not drawn twice.
            if (element.Name != "svg" && element.ParentNode.Name == "svg")
                if (svg.xmlElement != element.ParentNode)
                    return;

            XmlNodeList elements;
            // A use without any reference names nothing to draw and is passed over.
            if (element.Name == "use" && (element.GetAttribute("xlink:href") != "" || element.GetAttribute("href") != ""))
            {
                // xlink:href takes precedence over href. Removing the first character drops the
                // leading '#', so "#star" becomes the id "star".
                string refElement = element.GetAttribute("xlink:href");
                if (refElement == "")
                    refElement = element.GetAttribute("href");
                string refElementId = refElement.Remove(0, 1);
                // The target must already be parsed. Defs are loaded earlier; any other target
                // that appears later in the document is queued in reloadList.
                var curElement = svg.GetElementById(refElementId);
                if (curElement != null)
                {
                    // When the use's XML parent is not a parsed element, the Svg itself acts as
                    // parent.
                    var parent = svg.GetElement((XmlElement)element.ParentNode);
                    if (parent == null)
                        parent = svg;
                    if (curElement is SvgContainer)
                    {
                        for (int i = 0; i < ((SvgContainer)curElement).Elements.Count; i++)
                            ParseUseElement(((SvgContainer)curElement).Elements[i], element, svg, parent);

                    }
                    else
                        ParseUseElement(curElement, element, svg, parent);

                }
                else
                {
                    // Queued only once, so repeated failed lookups do not grow the list.
                    if (!reloadList.Contains(element))
                        reloadList.Add(element);
                }
            }
            // The use branch above does not return, so a use element also reaches this chain and
            // then the child walk.
            if (element.Name == "g"
                || element.Name == "symbol"
                || element.Name == "flowRoot"
                || element.Name == "flowRegion"
                || element.Name == "marker"
                || element.Name == "switch")
            {
                var group = new SvgContainer(svg);
                group.LoadFromXml(element);
                // When splitting, a top-level g starts a new page. In the default mode it is also
                // that page's only group.
                if (element.Name == "g" && splitGroups)
                    if (SvgHelper.IsTopLevel(element, "g"))
                    {
                        SvgPage page = new SvgPage(element);
                        pages.Add(page);
                        if (topLevelGroupIsPage == false)
                            page.Groups.Add(new SvgGroup(page, group, element));
                    }
                    else
                    {
                        // A non-top-level g is added as a group only in page mode, and only when
                        // its XML parent maps to a known page.
                        var page = SvgPage.GetPage(pages, (XmlElement)element.ParentNode);
                        if (page != null && topLevelGroupIsPage == true)
                            page.Groups.Add(new SvgGroup(page, group, element));
                    }

            }
            else
         if (element.Name == "text")
            {
                var group = new SvgText(svg);
                group.LoadFromXml(element);
            }
            else
            if (element.Name == "rect")
            {
                var rect = new SvgRect(svg);
                rect.LoadFromXml(element);
            }
            else
            if (element.Name == "ellipse")
            {
                var ellipse = new SvgEllipse(svg);
                ellipse.LoadFromXml(element);
            }
            else
            if (element.Name == "circle")
            {
                var circle = new SvgCircle(svg);
                circle.LoadFromXml(element);
            }
            else
            if (element.Name == "polygon")
            {
                var polygon = new SvgPolygon(svg);
                polygon.LoadFromXml(element);
            }
            else
            if (element.Name == "line")
            {
                var line = new SvgLine(svg);
                line.LoadFromXml(element);
            }
            else
            if (element.Name == "polyline")
            {
                var polyline = new SvgPolyline(svg);
                polyline.LoadFromXml(element);
            }
            else
            if (element.Name == "path")
            {
                var path = new SvgPath(svg);
                path.LoadFromXml(element);
            }
            // Pending entries, such as use elements whose target was not yet loaded, are retried
            // after every element, so a reference can resolve as soon as its target appears. The
            // element being parsed is skipped here to avoid parsing itself again. No new retry
            // starts while a retry is already running.
            if (reloadList.Count > 0 && !retryingPending)
                if (!reloadList.Contains(element))
                {
                    retryingPending = true;
                    try
                    {
                        // Count is read on every pass because the retried calls remove resolved
                        // entries from this same list.
                        for (int j = 0; j < reloadList.Count; j++)
                            ParseSvgElements(reloadList[j], svg, splitGroups);
                    }
                    finally
                    {
                        retryingPending = false;
                    }
                }

            // Children are walked in document order, and only if this element's own name is not in
            // the ignored list.
            elements = element.ChildNodes;
            if (!ignoredElements.Contains(element.Name))
            {
                foreach (XmlNode node in elements)
                    if (node is XmlElement)
                        if (!ignoredElements.Contains(node.Name))
                            ParseSvgElements((XmlElement)node, svg, splitGroups);
            }
        }

        /// <summary>
        /// parses the defs element 
        /// </summary>
        /// <param name="parent">the parent element</param>
        /// <param name="svg">the current svg doc</param>
        private void ParseDefs(XmlElement parent, Svg svg)
        {
            // GetElementsByTagName searches all descendants of parent, not only defs elements.
            // Gradients that load are added to svg.Elements without a check for an existing entry.
            var elements = parent.GetElementsByTagName("linearGradient");
            foreach (XmlElement element in elements)
            {
                var gradient = new SvgLinearGradient(svg);
                if (gradient.LoadFromXml(element))
                {
                    reloadList.Remove(element);
                    svg.Elements.Add(gradient);
                }
            }

            elements = parent.GetElementsByTagName("radialGradient");
            foreach (XmlElement element in elements)
            {
                var gradient = new SvgRadialGradient(svg);
                if (gradient.LoadFromXml(element))
                {
                    reloadList.Remove(element);
                    svg.Elements.Add(gradient);
                }
            }

            elements = parent.GetElementsByTagName("pattern");
            foreach (XmlElement element in elements)
            {
                var pattern = new SvgPattern(svg);
                if (pattern.LoadFromXml(element))
                {
                    reloadList.Remove(element);
                    // Patterns and defs text are added only if no element built from the same XML
                    // is registered. Symbols and markers are checked by id instead.
                    if (svg.GetElement(pattern.xmlElement) == null)
                        svg.Elements.Add(pattern);
                }
            }

            elements = parent.GetElementsByTagName("text");
            foreach (XmlElement element in elements)
            {
                // Only text placed directly under a defs element is loaded as a definition.
                if (element.ParentNode.Name == "defs")
                {
                    var pattern = new SvgText(svg);
                    if (pattern.LoadFromXml(element))
                    {
                        reloadList.Remove(element);
                        if (svg.GetElement(pattern.xmlElement) == null)
                            svg.Elements.Add(pattern);
                    }
                }
            }

            elements = parent.GetElementsByTagName("symbol");
            foreach (XmlElement element in elements)
            {
                var symbol = new SvgContainer(svg);
                if (symbol.LoadFromXml(element))
                {
                    reloadList.Remove(element);
                    if (svg.GetElementById(symbol.Id) == null)
                        svg.Elements.Add(symbol);
                }
            }

            elements = parent.GetElementsByTagName("marker");
            foreach (XmlElement element in elements)
            {
                var marker = new SvgMarker(svg);
                if (marker.LoadFromXml(element))
                {
                    reloadList.Remove(element);
                    if (svg.GetElementById(marker.Id) == null)
                        svg.Elements.Add(marker);
                }
            }

        }

        /// <summary>
        /// parses the stylesheet
        /// </summary>
        private void ParseStyleSheet(XmlElement parent, Svg svg)
        {
            // Every style element below parent is read, and CSS rules from all of them are merged
            // into svg.Styles.
            var elements = parent.GetElementsByTagName("style");
            foreach (XmlElement element in elements)
            {
                foreach (XmlNode node in element.ChildNodes)
                {
                    if (node is XmlCDataSection || node is XmlText)
                    {
                        string text = node.Value;
                        // Matches runs of letters, digits, spaces and the listed punctuation. Any
                        // other character, such as a newline or tab, splits the text into separate
                        // pieces.
                        Regex regEx = new Regex("[a-zA-Z0-9 \\!\\@\\#\\$\\%\\^\\&\\*\\(\\)\\{\\}\\[\\]\\:\\'\\;\\\"\\/\\?\\.\\>\\,\\<\\~\\`\\-\\\\_\\=\\+\\|]*");
                        System.Collections.ArrayList list = new System.Collections.ArrayList();
                        foreach (Match match in regEx.Matches(text))
                        {
                            if (match.Value.Trim() != "")
                            {
                                list.Add(match.Value);
                            }
                        }
                        for (int i = 0; i < list.Count; i++)
                        {
                            string temp = list[i].ToString();
                            // A rule broken across pieces is rejoined until a piece with '}' is
                            // reached. ".a {" followed by "fill:red; }" becomes ".a { fill:red;
                            // }".
                            while (temp.Contains("{") && !temp.Contains("}") && i + 1 < list.Count)
                                temp += " " + list[++i].ToString();
                            char[] charSplitter = { '{' };
                            if (temp.Contains("{"))
                            {
                                // For ".a { fill:red; }" the tag ".a" loses its first character to
                                // become key "a". The style "fill:red; }" loses its last character
                                // to become "fill:red; ".
                                string tag = temp.Split(charSplitter)[0].Trim();
                                string style = temp.Split(charSplitter)[1].Trim();
                                svg.Styles.Add(tag.Substring(1, tag.Length - 1), style.Substring(0, style.Length - 1));
                            }
                        }

                    }
                }
            }
        }


        public void Parse(XmlNodeList xmlElements)
        {
            Parse(xmlElements, false);
        }

        /// <summary>
        /// loads the icon from an XmlNodeList representation
        /// </summary>
        /// <param name="xmlElements">the xml from the svg</param>
        /// <param name="splitGroups">if true then create a vectorImage for each g element</param>
        public void Parse(XmlNodeList xmlElements, bool splitGroups)
        {
            // Pages are created on demand, so a caller that did not reset them still has a list to
            // add to.
            if (splitGroups && pages == null)
                pages = new List<SvgPage>();
            // Stylesheet and defs lookups for every Svg below use this first element, so nested
            // svgs see the outer document's styles and definitions.
            if (xmlElements.Count > 0)
                svgElement = (XmlElement)xmlElements[0];
            foreach (XmlElement element in xmlElements)
            {
                var svg = new Svg();
                // Only the first Svg ever added is outermost. A later Parse on the same instance
                // makes its Svgs children of the first.
                svg.IsOutermost = (svgList.Count == 0);
                if (!svg.IsOutermost)
                    svg.Parent = svgList[0];
                svgList.Add(svg);
                ParseStyleSheet(svgElement, svg);
                svg.LoadFromXml(element);

                // A fresh pending list per Svg, seeded below with every defs-type element. Symbols
                // are not queued, although ParseDefs still loads them.
                reloadList = new List<XmlElement>();

                XmlNodeList elements = svgElement.GetElementsByTagName("linearGradient");
                foreach (XmlElement item in elements)
                {
                    reloadList.Add(item);
                }

                elements = svgElement.GetElementsByTagName("radialGradient");
                foreach (XmlElement item in elements)
                {
                    reloadList.Add(item);
                }

                elements = svgElement.GetElementsByTagName("pattern");
                foreach (XmlElement item in elements)
                {
                    reloadList.Add(item);
                }

                elements = svgElement.GetElementsByTagName("text");
                foreach (XmlElement item in elements)
                {
                    if (item.ParentNode.Name == "defs")
                        reloadList.Add(item);
                }


                elements = svgElement.GetElementsByTagName("marker");
                foreach (XmlElement item in elements)
                {
                    reloadList.Add(item);
                }

                // ParseDefs repeats until the list is empty or a pass removes nothing. With 5
                // queued and 3 loading, 2 remain; if the next pass still leaves 2, the loop stops.
                int reloadListCount = reloadList.Count;

                while (reloadList.Count != 0)
                {
                    ParseDefs(svgElement, svg);
                    if (reloadList.Count == reloadListCount)
                        //break out if nothing was removed in last run
                        break;
                    reloadListCount = reloadList.Count;
                }
                // Any defs entries left pending are retried by ParseSvgElements after each element
                // it parses.
                ParseSvgElements(element, svg, splitGroups);

                // Text and marker pre-drawing run only after the whole tree, and every use clone,
                // has been added to VisibleElements.
                PreDrawTextElements(svg);
                PreDrawMarkers(svg);

            }
        }


        /// <summary>
        /// Each visible SvgText is prepared through a new TextHelper, sharing one GdiGraphics that
        /// is disposed at the end.
        /// </summary>
        internal void PreDrawTextElements(Svg svg)
        {
            var gdiGraphics = new GdiGraphics();
            foreach (SvgElement element in svg.VisibleElements)
            {
                if (element.Visible)
                    if (element is SvgText)
                    {
                        var textHelper = new TextHelper(svg);
                        textHelper.PreDrawText(gdiGraphics, element);
                    }
            }
            gdiGraphics.Dispose();
        }
        /// <summary>
        /// Only visible elements with a start, mid, end or general marker are pre-drawn.
        /// </summary>
        internal void PreDrawMarkers(Svg svg)
        {
            var gdiGraphics = new GdiGraphics();
            foreach (var element in svg.VisibleElements)
                if (element.Visible)
                    if ((element.MarkerStart != null || element.MarkerMid != null || element.MarkerEnd != null) || element.Marker != null)
                        GdiHelper.PreDrawMarkers(gdiGraphics, element);
            gdiGraphics.Dispose();
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// draws the svg icon on a graphics
        /// </summary>
        /// <param name="graphics">targeted graphics</param>
        /// <param name="bounds">the bounds where it should be drawen</param>
        public void Draw(IGraphics graphics, RectangleF bounds)
        {
            // A zero or negative target size draws nothing.
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;

            // The source area is the first Svg's viewBox, else its element bounds. If either side
            // is still zero, the target size at the origin is used, which means no scaling.
            RectangleF rect = svgList[0].ViewBox;
            if (rect.IsEmpty) rect = svgList[0].GetBounds();
            if (rect.Width == 0 || rect.Height == 0) rect = new RectangleF(0, 0, bounds.Width, bounds.Height);
            if (!rect.IsEmpty && !float.IsNaN(rect.Width) && !Single.IsNaN(rect.Height))
            {
                // The state is saved so the mapping and every per-Svg transform are undone when
                // drawing finishes.
                var state = graphics.Save();
                MapCoordinateSystem(graphics, rect, bounds);
                foreach (Svg svg in svgList)
                {
                    // Each Svg's own bounds supply the width and height passed to its Draw. An Svg
                    // with empty or NaN bounds is skipped.
                    rect = svg.GetBounds();
                    if (rect.IsEmpty || float.IsNaN(rect.Width) || Single.IsNaN(rect.Height))
                        continue;
                    var state2 = graphics.Save();
                    var matrix = TransformParser.GetTransform(svg, true, false);
                    var path = new GraphicsPath();
                    // A nested Svg is clipped to its x, y, width and height, transformed by its
                    // matrix, and then moved to its position. The outermost Svg draws with only
                    // the mapping applied.
                    if (!svg.IsOutermost)
                    {
                        var rectf = new RectangleF(svg.X, svg.Y, svg.Width, svg.Height);
                        if (rectf.Width != 0 && rectf.Height != 0)
                        {
                            path.AddRectangle(rectf);
                            path.Transform(matrix);
                            graphics.SetClip(path);
                        }
                        graphics.TranslateTransform(svg.X, svg.Y);
                        graphics.MultiplyTransform(matrix);
                    }
                    svg.Draw(graphics, rect.Width, rect.Height);
                    graphics.Restore(state2);
                }
                graphics.Restore(state);
            }
        }

        /// <summary>
        /// Maps newBounds onto oldBounds. Mapping (0,0,100,50) onto (10,20,200,100) gives a scale
        /// of 2 on each axis, so content point (50,25) lands at (110,70).
        /// </summary>
        private void MapCoordinateSystem(IGraphics graphics, RectangleF newBounds, RectangleF oldBounds)
        {
            graphics.TranslateTransform(oldBounds.X, oldBounds.Y);
            graphics.ScaleTransform(oldBounds.Width / newBounds.Width, oldBounds.Height / newBounds.Height);
            graphics.TranslateTransform(-newBounds.X, -newBounds.Y);
        }

        /// <summary>
        /// creates a image from the svg icon
        /// </summary>
        /// <param name="bounds">the bounds of the image</param>
        /// <returns>the created image</returns>
        public Image DrawImage(RectangleF bounds)
        {
            // The bitmap size is truncated, so a width of 99.7 gives 99 pixels. The caller owns
            // the returned image.
            var image = new Bitmap((int)bounds.Width, (int)bounds.Height);
            var graph = Graphics.FromImage(image);
            IGraphics targetGraphics = new GdiGraphics(graph);
            Draw(targetGraphics, bounds);
            return image;
        }

        /// <summary>
        /// splits the groups within a svg file
        /// </summary>
        /// <param name="fileName">the filename</param>
        /// <returns>list of svg icons</returns>
        public List<SvgGroup> SplitGroups(string fileName, bool topLevelGroupIsPage)
        {
            // Parses with splitting on, then builds a separate SvgContent and a trimmed svg XML
            // tree for each group of each page.
            var result = new List<SvgGroup>();
            var document = new XmlDocument();
            document.XmlResolver = null;

            document.Load(fileName);
            pages = new List<SvgPage>();
            this.topLevelGroupIsPage = topLevelGroupIsPage;
            Parse(document, true);
            foreach (var page in pages)
            {
                foreach (var item in page.Groups)
                {
                    // CopyContent gives the new content one cloned Svg holding only this group's
                    // visible elements.
                    var vectorImage = new SvgContent();
                    vectorImage.CopyContent(this, item.Container);
                    // The outer svg XML is cloned and its viewBox removed. RemoveContainers is
                    // then applied around the group's container within the clone.
                    var svgElement = (XmlElement)this.SvgElement.Clone();
                    svgElement.RemoveAttribute("viewBox");
                    XmlElement container = SvgHelper.GetChildContainer(svgElement, item.Element);
                    SvgHelper.RemoveContainers(svgElement, (XmlElement)container.ParentNode);
                    SvgHelper.RemoveContainers((XmlElement)container.ParentNode, item.Element);

                    vectorImage.svgElement = svgElement;
                    // Bounds are taken from the copied elements only, so they describe just this
                    // group.
                    var bounds = vectorImage.GetBounds();

                    // A wrapping g with translate(-x,-y) moves the group's top-left corner to the
                    // origin. Bounds at (30,40) give "translate(-30,-40)".
                    var g = document.CreateElement("g", document.DocumentElement.NamespaceURI);
                    g.SetAttribute("transform", string.Format(CultureInfo.InvariantCulture, "translate({0},{1})", -bounds.X, -bounds.Y));
                    container.ParentNode.AppendChild(g);
                    g.AppendChild(container);

                    // Width and height are set to the group's bounds in invariant culture, so 12.5
                    // becomes "12.5px".
                    svgElement.SetAttribute("width", bounds.Width.ToString(CultureInfo.InvariantCulture) + "px");
                    svgElement.SetAttribute("height", bounds.Height.ToString(CultureInfo.InvariantCulture) + "px");
                    item.Content = vectorImage;
                    result.Add(item);
                }
            }
            return result;
        }

        // Copy content from svg
        private void CopyContent(SvgContent content, SvgContainer group)
        {
            // The visible elements are copied into a new list. svgList is then replaced by a
            // single Svg cloned from the group's parent, so Draw and GetBounds see only this
            // group.
            var elements = new List<SvgElement>();
            elements.AddRange(group.GetVisibleElements());
            var svg = group.Parent.Clone();
            svg.VisibleElements = elements;
            var list = new List<Svg>();
            list.Add(svg);
            this.svgList = list;
        }

        #endregion
    }
}
