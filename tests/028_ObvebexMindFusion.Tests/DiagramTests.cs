/*
 * Builds small diagrams through the diagram's factory, runs a layout, the grid router, undo, a
 * serializer or a renderer over them, and checks the resulting geometry, item lists, pixels or
 * output text. Static helpers supply the fixtures: Tree gives a root with three linked children,
 * Sample gives a red ellipse linked to a captioned table, and Tagged gives one node carrying a tag
 * and a frozen layout trait. AssertSameAsSample checks a diagram loaded from XML or JSON against
 * what Sample built. Each test makes its own Diagram, so the tests do not depend on each other's
 * order.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Obvebex.MindFusion.Diagramming;
using Obvebex.MindFusion.Diagramming.Components;
using Obvebex.MindFusion.Diagramming.Layout;
using Obvebex.MindFusion.Diagramming.WinForms;
using Obvebex.MindFusion.Svg;
using Xunit;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;

namespace Obvebex.MindFusion.Diagramming.Tests
{
    public class DiagramTests
    {
        /// <summary>
        /// Places the root at (200, 200) and the three 30-wide children at x = 0, 10 and 20 on y =
        /// 5, so the children start overlapping each other and above the root. Any ordering the
        /// layout tests see therefore comes from the layout. Each child gets one link from the
        /// root.
        /// </summary>
        static Diagram Tree(out ShapeNode root, out ShapeNode[] children)
        {
            var diagram = new Diagram();
            root = diagram.Factory.CreateShapeNode(200, 200, 30, 20);
            children = new ShapeNode[3];
            for (int i = 0; i < 3; i++)
            {
                children[i] = diagram.Factory.CreateShapeNode(10 * i, 5, 30, 20);
                diagram.Factory.CreateDiagramLink(root, children[i]);
            }
            return diagram;
        }

        /// <summary>
        /// Compares bounding rectangles only. RectangleF.IntersectsWith uses strict comparisons, so
        /// two nodes whose rectangles just share an edge do not count as overlapping.
        /// </summary>
        static bool Overlap(DiagramNode a, DiagramNode b)
        {
            return a.Bounds.IntersectsWith(b.Bounds);
        }

        [Fact]
        public void DiagramHoldsShapeNodesTableNodesAndLinks()
        {
            var diagram = new Diagram();
            var pump = diagram.Factory.CreateShapeNode(10, 10, 40, 30);
            pump.Text = "Pump";
            var table = diagram.Factory.CreateTableNode(100, 10, 60, 40, 2, 3);
            table[1, 2].Text = "Flow";
            var link = diagram.Factory.CreateDiagramLink(pump, table);

            Assert.Equal(2, diagram.Nodes.Count);
            // Items holds nodes and links together, so two nodes plus one link gives 3.
            Assert.Equal(3, diagram.Items.Count);
            Assert.Same(pump, link.Origin);
            Assert.Same(table, link.Destination);
            // (130, 30) lies inside the table's rectangle, x 100..160 and y 10..50, and outside
            // the pump's, x 10..50 and y 10..40.
            Assert.Same(table, diagram.GetNodeAt(new PointF(130, 30)));
            Assert.Equal("Flow", table[1, 2].Text);

            // Removing a link's origin node is expected to take the link out as well.
            diagram.Items.Remove(pump);
            Assert.Empty(diagram.Links);
        }

        [Fact]
        public void TreeLayoutPutsChildrenOnOneLevelBelowTheRoot()
        {
            ShapeNode root;
            ShapeNode[] children;
            var diagram = Tree(out root, out children);
            new TreeLayout { LevelDistance = 20, NodeDistance = 10 }.Arrange(diagram);

            foreach (var child in children)
            {
                // Each child's top should sit exactly LevelDistance (20) below the root's bottom,
                // compared to 2 decimal places.
                Assert.Equal(root.Bounds.Bottom + 20, child.Bounds.Top, 2);
                Assert.False(Overlap(child, root));
            }
            Assert.False(Overlap(children[0], children[1]) || Overlap(children[1], children[2]));
            // With three children of equal size, the middle one is expected to be centred under
            // the root.
            Assert.Equal(root.GetCenter().X, children[1].GetCenter().X, 2);
        }

        [Fact]
        public void TreeLayoutRejectsAGraphWithACycle()
        {
            ShapeNode root;
            ShapeNode[] children;
            var diagram = Tree(out root, out children);
            // The extra link gives children[1] a second incoming link and closes the loop
            // root→children[0]→children[1]←root. The links no longer form a tree from root, so
            // Arrange must throw.
            diagram.Factory.CreateDiagramLink(children[0], children[1]);
            Assert.Throws<NotATreeException>(() => new TreeLayout { Root = root }.Arrange(diagram));
        }

        [Fact]
        public void LayeredLayoutPlacesEveryLinkDownwardAcrossLayers()
        {
            var diagram = new Diagram();
            // Five 20×20 nodes start at staggered, overlapping points, so any separation seen
            // later is the layout's work.
            var n = Enumerable.Range(0, 5).Select(i => diagram.Factory.CreateShapeNode(i * 3, i * 2, 20, 20)).ToArray();
            diagram.Factory.CreateDiagramLink(n[0], n[1]);
            diagram.Factory.CreateDiagramLink(n[1], n[2]);
            diagram.Factory.CreateDiagramLink(n[0], n[3]);
            diagram.Factory.CreateDiagramLink(n[3], n[4]);
            diagram.Factory.CreateDiagramLink(n[0], n[4]);
            // This link closes the cycle 0→1→2→0. It cannot point downward together with the
            // others, so the loop below skips links that end at n[0].
            diagram.Factory.CreateDiagramLink(n[2], n[0]);

            var layout = new LayeredLayout { LayerDistance = 30, NodeDistance = 15 };
            layout.Arrange(diagram);

            foreach (DiagramLink link in diagram.Links)
            {
                if (link.Destination == n[0])
                    continue;
                Assert.True(link.Destination.Bounds.Top > link.Origin.Bounds.Bottom);
            }
            for (int i = 0; i < n.Length; i++)
                for (int j = i + 1; j < n.Length; j++)
                    Assert.False(Overlap(n[i], n[j]));
            // The longest paths from n[0], 0→1→2 and 0→3→4, have two links each, which gives three
            // layers. The direct link 0→4 spans two of them.
            Assert.Equal(3, layout.Statistics.LayerCount);
        }

        [Fact]
        public void SpringLayoutSpreadsNodesStackedOnOnePoint()
        {
            var diagram = new Diagram();
            // All four nodes start stacked on the same point (50, 50), so the spring forces alone
            // have to pull them apart.
            var n = Enumerable.Range(0, 4).Select(i => diagram.Factory.CreateShapeNode(50, 50, 20, 20)).ToArray();
            // (i + 1) % 4 wraps the last link back to n[0], giving the ring 0→1→2→3→0.
            for (int i = 0; i < 4; i++)
                diagram.Factory.CreateDiagramLink(n[i], n[(i + 1) % 4]);

            // A fixed RandomSeed makes the spring run repeat the same way on every test run.
            new SpringLayout { RandomSeed = 7, IterationCount = 300 }.Arrange(diagram);

            for (int i = 0; i < n.Length; i++)
                for (int j = i + 1; j < n.Length; j++)
                    Assert.False(Overlap(n[i], n[j]));
            foreach (DiagramLink link in diagram.Links)
                Assert.InRange(Utilities.Distance(link.Origin.GetCenter(), link.Destination.GetCenter()), 20, 150);
        }

        [Fact]
        public void FlowchartLayoutStacksASequenceAndSplitsADecision()
        {
            var diagram = new Diagram();
            var start = diagram.Factory.CreateShapeNode(0, 0, 30, 20);
            // Only this node uses the Decision shape. Every node starts at (0, 0), so all
            // positions checked below come from FlowchartLayout.
            var decision = diagram.Factory.CreateShapeNode(0, 0, 30, 20, Shape.FromId("Decision"));
            var yes = diagram.Factory.CreateShapeNode(0, 0, 30, 20);
            var no = diagram.Factory.CreateShapeNode(0, 0, 30, 20);
            var end = diagram.Factory.CreateShapeNode(0, 0, 30, 20);
            diagram.Factory.CreateDiagramLink(start, decision);
            diagram.Factory.CreateDiagramLink(decision, yes);
            diagram.Factory.CreateDiagramLink(decision, no);
            diagram.Factory.CreateDiagramLink(yes, end);
            diagram.Factory.CreateDiagramLink(no, end);

            new FlowchartLayout().Arrange(diagram);

            Assert.True(decision.Bounds.Top >= start.Bounds.Bottom);
            Assert.True(yes.Bounds.Top >= decision.Bounds.Bottom);
            // The merge node has to sit below both branches, not just the one placed first.
            Assert.True(end.Bounds.Top >= Math.Max(yes.Bounds.Bottom, no.Bounds.Bottom));
            Assert.False(Overlap(yes, no));
        }

        [Fact]
        public void FlowchartLayoutLeavesAPolylineLinkAPolyline()
        {
            var diagram = new Diagram();
            var decision = diagram.Factory.CreateShapeNode(0, 0, 30, 20, Shape.FromId("Decision"));
            diagram.Factory.CreateDiagramLink(decision, diagram.Factory.CreateShapeNode(0, 0, 30, 20));
            diagram.Factory.CreateDiagramLink(decision, diagram.Factory.CreateShapeNode(0, 0, 30, 20));

            new FlowchartLayout().Arrange(diagram);

            // At least one branch out of the decision is expected to bend into more than one
            // segment, and every link must still be a polyline.
            Assert.Contains(diagram.Links, l => l.SegmentCount > 1);
            Assert.All(diagram.Links, l => Assert.Equal(LinkShape.Polyline, l.Shape));
        }

        [Fact]
        public void RoutedLinkGoesAroundANodeInItsWay()
        {
            var diagram = new Diagram();
            var a = diagram.Factory.CreateShapeNode(10, 50, 20, 20);
            var b = diagram.Factory.CreateShapeNode(150, 50, 20, 20);
            // The wall spans x 70..90 and y 40..80, so it covers the straight line at y = 60
            // between the centres of a (x 10..30) and b (x 150..170).
            var wall = diagram.Factory.CreateShapeNode(70, 40, 20, 40);
            var link = diagram.Factory.CreateDiagramLink(a, b);
            link.AutoRoute = true;
            // The router is given the same diagram whose links it routes.
            diagram.LinkRouter = new GridRouter { Diagram = diagram };

            diagram.RouteAllLinks();

            // More than two control points means the route has at least one bend.
            Assert.True(link.ControlPoints.Count > 2);
            for (int i = 0; i < link.ControlPoints.Count - 1; i++)
            {
                PointF p = link.ControlPoints[i], q = link.ControlPoints[i + 1];
                // Samples each segment every 5% of its length and expects no sample point to fall
                // inside the wall's rectangle.
                for (float t = 0; t <= 1; t += 0.05f)
                    Assert.False(wall.Bounds.Contains(p.X + (q.X - p.X) * t, p.Y + (q.Y - p.Y) * t));
            }
        }

        [Fact]
        public void AttachedNodeFollowsItsMaster()
        {
            var diagram = new Diagram();
            var master = diagram.Factory.CreateShapeNode(10, 10, 40, 40);
            var label = diagram.Factory.CreateShapeNode(20, 60, 20, 10);
            label.AttachTo(master, AttachToNode.BottomCenter);

            // The expected bounds show Move placing the master's top-left at (110, 30). That
            // shifts it by (100, 20) from (10, 10).
            master.Move(110, 30);

            // The label follows by the same (100, 20), going from (20, 60) to (120, 80), and keeps
            // its 20×10 size.
            Assert.Equal(new RectangleF(120, 80, 20, 10), label.Bounds);
            Assert.Same(master, label.MasterGroup.MainItem);
        }

        [Fact]
        public void RemovedNodeAndItsLinkComeBackOnUndoAndGoAgainOnRedo()
        {
            var diagram = new Diagram();
            // Undo is switched on before any item is created, so the creations and the removal are
            // all recorded.
            diagram.UndoManager.UndoEnabled = true;
            var a = diagram.Factory.CreateShapeNode(0, 0, 20, 20);
            var b = diagram.Factory.CreateShapeNode(50, 0, 20, 20);
            diagram.Factory.CreateDiagramLink(a, b);

            diagram.Items.Remove(a);
            Assert.Single(diagram.Nodes);
            Assert.Empty(diagram.Links);

            // One Undo restores both the node and the link that was removed with it, with the link
            // again starting at the same node object.
            Assert.True(diagram.UndoManager.Undo());
            Assert.Equal(2, diagram.Nodes.Count);
            Assert.Same(a, diagram.Links[0].Origin);

            Assert.True(diagram.UndoManager.Redo());
            Assert.Single(diagram.Nodes);
            Assert.Empty(diagram.Links);
        }

        /// <summary>
        /// Covers the properties the round-trip tests compare: shape id, text, bounds, brush
        /// colour, table caption, one cell's text, and link text with both of its ends.
        /// </summary>
        static Diagram Sample()
        {
            var diagram = new Diagram();
            var pump = diagram.Factory.CreateShapeNode(10, 10, 40, 30, Shape.FromId("Ellipse"));
            pump.Text = "Pump";
            pump.Brush = new SolidBrush(Color.Red);
            var table = diagram.Factory.CreateTableNode(100, 10, 60, 40, 2, 2);
            table.Caption = "Tank";
            table[0, 1].Text = "Level";
            var link = diagram.Factory.CreateDiagramLink(pump, table);
            link.Text = "Pipe";
            return diagram;
        }

        static void AssertSameAsSample(Diagram loaded)
        {
            Assert.Equal(2, loaded.Nodes.Count);
            // Nodes are found by type rather than by position, so a loader may return them in any
            // order.
            var pump = loaded.Nodes.OfType<ShapeNode>().Single();
            var table = loaded.Nodes.OfType<TableNode>().Single();
            Assert.Equal("Pump", pump.Text);
            Assert.Equal("Ellipse", pump.Shape.Id);
            Assert.Equal(new RectangleF(10, 10, 40, 30), pump.Bounds);
            // Colours are compared as ARGB values because Color.Equals also compares whether a
            // colour is named. A loaded colour with the same ARGB value as Color.Red would
            // otherwise fail.
            Assert.Equal(Color.Red.ToArgb(), ((SolidBrush)pump.Brush).Color.ToArgb());
            Assert.Equal("Tank", table.Caption);
            Assert.Equal("Level", table[0, 1].Text);
            var link = loaded.Links.Cast<DiagramLink>().Single();
            // Assert.Same checks that the loaded link points to the very node objects in the
            // loaded diagram, not to copies.
            Assert.Same(pump, link.Origin);
            Assert.Same(table, link.Destination);
            Assert.Equal("Pipe", link.Text);
        }

        [Fact]
        public void DiagramSavedAsXmlLoadsBackEqual()
        {
            var document = new XmlDocument();
            Sample().SaveToXml(document);
            var loaded = new Diagram();
            loaded.LoadFromXml(document);
            AssertSameAsSample(loaded);
        }

        [Fact]
        public void DiagramSavedAsJsonLoadsBackEqual()
        {
            string json = Sample().SaveToJson();
            var loaded = new Diagram();
            loaded.LoadFromJson(json);
            AssertSameAsSample(loaded);
        }

        [Fact]
        public void RoundRectangleOfACustomShapeKeepsItsRadiusInABinaryFile()
        {
            var diagram = new Diagram();
            // The custom shape's only outline element is a rounded rectangle with radius 7, which
            // the binary save and load must keep.
            diagram.Factory.CreateShapeNode(10, 10, 40, 30).Shape =
                new Shape(new ElementTemplate[] { new RoundRectangleTemplate(0, 0, 100, 100, 7) }, System.Drawing.Drawing2D.FillMode.Winding);
            var stream = new MemoryStream();
            diagram.SaveToStream(stream);
            stream.Position = 0;
            var loaded = new Diagram();
            loaded.LoadFromStream(stream);
            Assert.Equal(7, ((RoundRectangleTemplate)((ShapeNode)loaded.Nodes[0]).Shape.Outline[0]).Radius);
        }

        /// <summary>
        /// A serializable type that lives in the test assembly, used as a tag value of a type the
        /// library does not know.
        /// </summary>
        [Serializable]
        public class Note { public string Text; }

        static Diagram Tagged(object tag)
        {
            var diagram = new Diagram();
            var node = diagram.Factory.CreateShapeNode(10, 10, 40, 30);
            node.Tag = tag;
            // The Frozen trait is set as well, so the round trip also checks that layout traits
            // are saved.
            node.LayoutTraits[Obvebex.MindFusion.Layout.SpringLayoutTraits.Frozen] = true;
            return diagram;
        }

        [Fact]
        public void BinaryFileRefusesATagOfAForeignTypeAndLoadsAPlainTag()
        {
            var stream = new MemoryStream();
            Tagged("Pump").SaveToStream(stream);
            stream.Position = 0;
            var loaded = new Diagram();
            loaded.LoadFromStream(stream);
            Assert.Equal("Pump", loaded.Nodes[0].Tag);
            // A plain string tag and the trait value both survive the binary round trip.
            Assert.Equal(true, loaded.Nodes[0].LayoutTraits[Obvebex.MindFusion.Layout.SpringLayoutTraits.Frozen]);

            stream = new MemoryStream();
            Tagged(new Note { Text = "Pump" }).SaveToStream(stream);
            stream.Position = 0;
            // Saving a diagram whose tag is a Note succeeds; only loading it must throw
            // SerializationException.
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => new Diagram().LoadFromStream(stream));
        }

        [Fact]
        public void XmlFileAndThemeRefuseAValueOfAForeignType()
        {
            var document = new XmlDocument();
            // Here the tag is a value whose type comes from the library itself. That kind of value
            // is expected to load back unchanged from XML.
            Tagged(Obvebex.MindFusion.Layout.SpringLayoutTraits.Frozen).SaveToXml(document);
            var loaded = new Diagram();
            loaded.LoadFromXml(document);
            Assert.Equal(Obvebex.MindFusion.Layout.SpringLayoutTraits.Frozen, loaded.Nodes[0].Tag);

            document = new XmlDocument();
            Tagged(new Note { Text = "Pump" }).SaveToXml(document);
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => new Diagram().LoadFromXml(document));

            // The style's FontFamily property is given a Note, so the theme's saved string carries
            // a foreign-typed value that must be refused on load.
            var style = new ShapeNodeStyle();
            style.GetProperty("FontFamily").SetValue(new Note { Text = "Arial" });
            var theme = new Theme();
            theme.RegisterStyle(typeof(ShapeNode), style);
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => new Theme().LoadFromString(theme.SaveToString()));
        }

        /// <summary>
        /// Searches the component tree depth-first for the TextComponent showing text. It returns
        /// the sum of the left paddings of the ContentComponents on the path down to it, or NaN if
        /// the text is not found. For a border with padding 5 around the text "P1", the text gives
        /// 0, and the border adds 5 for a result of 5.
        /// </summary>
        static float PaddingAround(ComponentBase component, string text)
        {
            if (component is TextComponent && ((TextComponent)component).Text == text)
                return 0;
            // A container offers all of its components, a content component offers its single
            // Content if it has one, and any other component offers nothing.
            var children = component is ContainerComponent ? ((ContainerComponent)component).Components.ToList()
                : component is ContentComponent && ((ContentComponent)component).Content != null ? new System.Collections.Generic.List<ComponentBase> { ((ContentComponent)component).Content }
                : new System.Collections.Generic.List<ComponentBase>();
            foreach (var child in children)
            {
                float inner = PaddingAround(child, text);
                // The first child whose subtree holds the text decides the result, so later
                // children are not searched.
                if (!float.IsNaN(inner))
                    return inner + (component is ContentComponent ? ((ContentComponent)component).Padding.Left : 0);
            }
            return float.NaN;
        }

        [Fact]
        public void CompositeNodeTemplateKeepsABordersPaddingOnce()
        {
            var diagram = new Diagram();
            var node = new CompositeNode(diagram);
            node.Components.Add(new BorderComponent { Padding = new Thickness(5), Content = new TextComponent { Text = "P1" } });
            var loaded = new CompositeNode(diagram);
            // The component tree goes out as a JSON template and back into a new node. The check
            // expects the border's padding to appear once, giving 5, not 10 from being applied
            // twice.
            loaded.LoadJsonTemplate(node.GenerateJsonTemplate());
            Assert.Equal(5, PaddingAround(loaded.Components.Single(), "P1"));
        }

        [Fact]
        public void DocToComponentGivesThePointInTheComponentsOwnUnits()
        {
            var diagram = new Diagram();
            // The node covers x 10..70 and y 20..40, and its only component is the text. Document
            // point (15, 25) is therefore 5 right of and 5 below the node's corner, which gives
            // (5, 5).
            var node = new CompositeNode(diagram) { Bounds = new RectangleF(10, 20, 60, 20) };
            var text = new TextComponent { Text = "P1" };
            node.Components.Add(text);
            diagram.Nodes.Add(node);
            Assert.Equal(new PointF(5, 5), node.DocToComponent(new PointF(15, 25), text));
        }

        [Fact]
        public void CopiedTreeViewItemIsTheParentOfItsCopiedChildren()
        {
            var item = new TreeViewItem("Pumps");
            item.Children.Add(new TreeViewItem("P1"));
            // Copies item through the copying constructor. The copied child's Parent must be the
            // copy, not the original item.
            var copy = new TreeViewItem(item);
            Assert.Same(copy, copy.Children[0].Parent);
        }

        [Fact]
        public void PairsOfTheSameObjectsCompareAsEqual()
        {
            object a = "P1", b = "P2";
            // Pairs built from the same two objects in the same order compare as 0. Swapping the
            // order must give a non-zero result.
            Assert.Equal(0, new Obvebex.MindFusion.Layout.Pair(a, b).CompareTo(new Obvebex.MindFusion.Layout.Pair(a, b)));
            Assert.NotEqual(0, new Obvebex.MindFusion.Layout.Pair(a, b).CompareTo(new Obvebex.MindFusion.Layout.Pair(b, a)));
        }

        [Fact]
        public void CurrentInAQueryKeepsEveryItemOfTheStepBefore()
        {
            // Only the out parameters are used; the returned diagram is discarded.
            Tree(out ShapeNode root, out ShapeNode[] children);
            // The step "current" keeps every link that "outlinks" produced, so the root's three
            // outgoing links all remain.
            Assert.Equal(3, root.Query("outlinks/current").Count);
            // Destinations are sorted by X because the children were created at x = 0, 10 and 20
            // and no layout has moved them.
            Assert.Equal(children, root.Query("outlinks/current/destination").Cast<DiagramNode>().OrderBy(n => n.Bounds.X));
        }

        [Fact]
        public void DiagramDrawsToABitmapAndToSvg()
        {
            var diagram = Sample();
            diagram.Bounds = new RectangleF(0, 0, 200, 100);
            // Pixel units at 96 dpi make one diagram unit one bitmap pixel.
            diagram.MeasureUnit = MeasureUnit.Pixel;

            using (Bitmap bitmap = diagram.CreateImage(96))
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(30, 14).ToArgb());

            // A GUID file name in the temp folder keeps parallel runs from sharing a file. The
            // file is deleted right after it is read.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".svg");
            using (var svg = new SvgGraphics(new SizeF(200, 100), GraphicsUnit.Pixel, 1))
            {
                diagram.Draw(svg, new RenderOptions(), RectangleF.Empty, false);
                Assert.True(svg.SaveInnerSvg(path));
            }
            string text = File.ReadAllText(path);
            File.Delete(path);
            // The SVG output has to carry the node and cell texts as readable text.
            Assert.Contains("Pump", text);
            Assert.Contains("Level", text);
        }

        [Fact]
        public void AHoleCutOutOfAMapPolygonIsCutWhereTheMapIsDrawn()
        {
            using (var bitmap = new Bitmap(100, 100))
            using (var g = Graphics.FromImage(bitmap))
            using (var graphics = new Obvebex.MindFusion.Drawing.GdiGraphics(g))
            {
                // The map canvas draws map coordinates at twice their size.
                var type = typeof(Diagram).Assembly.GetType("Obvebex.MindFusion.Diagramming.MapCanvas");
                // The canvas type is looked up by name in the diagram assembly and created through
                // reflection.
                var canvas = (Mapping.ICanvas)Activator.CreateInstance(type, graphics);
                type.GetField("Transform").SetValue(canvas, new System.Drawing.Drawing2D.Matrix(2, 0, 0, 2, 0, 0));
                Func<double, double, double, double, System.Collections.Generic.IList<Mapping.Point>> ring = (x0, y0, x1, y1) =>
                    new[] { new Mapping.Point(x0, y0), new Mapping.Point(x0, y1), new Mapping.Point(x1, y1), new Mapping.Point(x1, y0) };
                // The hole covers map square 10..20, which the ×2 transform turns into pixel
                // square 20..40.
                canvas.ClipExclude(new System.Collections.Generic.List<System.Collections.Generic.IList<Mapping.Point>> { ring(10, 10, 20, 20) });
                canvas.SetFillColor(0);
                // The polygon covers map square 0..50, which is pixels 0..100, the whole bitmap.
                canvas.FillPolygon(ring(0, 0, 50, 50));
                // Pixel (30, 30) lies in the transformed hole, so it stays transparent. Had the
                // hole not been transformed, this pixel would be painted.
                Assert.Equal(0, bitmap.GetPixel(30, 30).A);
                // Pixel (15, 15) lies inside the untransformed hole but outside the transformed
                // one, so it must be painted.
                Assert.NotEqual(0, bitmap.GetPixel(15, 15).A);
            }
        }

        [Fact]
        public void DiagramViewShowsTheDiagramInAForm()
        {
            var diagram = Sample();
            diagram.MeasureUnit = MeasureUnit.Pixel;
            using (var form = new Form { Width = 400, Height = 300 })
            {
                var view = new DiagramView { Diagram = diagram, Dock = DockStyle.Fill };
                form.Controls.Add(view);
                form.Show();
                // Lets the shown form handle its pending messages before the view is zoomed and
                // drawn.
                Application.DoEvents();

                view.ZoomFactor = 200;
                view.ScrollX = 0;
                view.ScrollY = 0;
                // A zoom factor of 200 draws 2 pixels per unit, and with no scrolling, client
                // point (30, 40) maps to document point (15, 20).
                Assert.Equal(new PointF(15, 20), view.ClientToDoc(new Point(30, 40)));

                using (var bitmap = new Bitmap(view.Width, view.Height))
                {
                    view.DrawToBitmap(bitmap, new Rectangle(0, 0, view.Width, view.Height));
                    // Pixel (60, 28) is document point (30, 14) doubled, the same spot inside the
                    // red pump that the bitmap test checks.
                    Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(60, 28).ToArgb());
                }
                form.Close();
            }
        }
    }
}
