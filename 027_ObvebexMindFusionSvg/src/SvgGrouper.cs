using System;
using System.Collections.Generic;
using System.Xml;

namespace Obvebex.MindFusion.Svg
{
    // holds a list with svg drawings as content (each representing a node)
    public class SvgPage
    {   
        private XmlElement element;
        private List<SvgGroup> groups;

        public SvgPage(XmlElement element)
        {
            this.element = element;
            this.groups = new List<SvgGroup>();
        }

        // get a page given an attached xml element from list of pages
        public static SvgPage GetPage(List<SvgPage> pages, XmlElement element)
        {
            foreach (SvgPage p in pages)
            {
                // Compared by reference, not by content; returns null when no page holds this
                // element.
                if (p.Element == element) return p;
            }
            return null;
        }

        public XmlElement Element
        {
            get { return element; }
            set { this.element = value; }
        }

        public List<SvgGroup> Groups
        {
            get { return groups; }
            set { this.groups = value; }
        }
    }

    // holds svg drawing as node and xml element from visio import
    public class SvgGroup
    {
        // parsed SVG container
        private SvgContainer container;

        // inflated SVG content
        private SvgContent content;

        // reference to page with list of svg drawings
        private SvgPage page;

        // visio element holding this container
        private XmlElement element;      

        public SvgGroup(SvgPage page, SvgContainer container, XmlElement element) 
        { 
            this.page = page;
            this.container = container;
            this.element = element;
        }

        // check if this group is a node by looking up the layer it belongs to
        public bool IsNode()
        {
            // Layers are matched only among the page element's direct or descendant "v:layer"
            // children, so a group whose page has no layers falls through to the fill test below.
            List<XmlElement> shapes = SvgHelper.GetChildrenByNodeName(page.Element, "v:layer");
            if (container.Attributes["v:layerMember"] != null)
            {
                String layerMember = container.Attributes["v:layerMember"].ToString();
                foreach (XmlElement e in shapes)
                {
                    if (e.HasAttribute("v:index"))
                    {
                        // Layer index and layerMember are compared as exact strings; the first
                        // matching layer decides, and only a layer named exactly "Connector" marks
                        // the group as a connector line.
                        if (e.Attributes["v:index"].Value == layerMember)
                        {
                            // Assumes every indexed layer also carries "v:name"; a missing one
                            // makes Attributes return null here.
                            String name = e.Attributes["v:name"].Value;
                            if (name == "Connector")
                                return false;
                            else
                                return true;
                        }
                    }
                }
            }

            // check for transparent paths that don't represent a node (like small information sign)
            if (Container.Elements.Count == 1)
            {
                SvgElement firstElement = Container.Elements[0];
                if (firstElement is SvgPath)
                {
                    if (firstElement.Fill is System.Drawing.Color)
                        if ((System.Drawing.Color)firstElement.Fill == System.Drawing.Color.Transparent)
                            return false;
                }
            }
            return true;
        }

        public string GetText()
        {
            string html = "";
            // Reads only the first drawing's visible elements, so Content must be set and hold at
            // least one drawing before calling.
            foreach (SvgElement e in content.SvgList[0].VisibleElements)
            {
                if (e is SvgText)
                {
                    html += ((SvgText)e).GetText();
                    // Text pieces are joined with single spaces; TrimEnd drops the last one, e.g.
                    // "A" and "B" give "A B". No text gives "".
                    html += " ";
                }
            }
            return html.TrimEnd();
        }

        public SvgContainer Container
        {
            get { return container; }
            set { this.container = value; }
        }

        public SvgContent Content
        {
            get { return content; }
            set { this.content = value; }
        }            

        public XmlElement Element
        {
            get { return element; }
            set { this.element = value; }
        }
    }
}
