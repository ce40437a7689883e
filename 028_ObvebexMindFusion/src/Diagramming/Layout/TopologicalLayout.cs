/*
 * Lays out a diagram in topological order. The items become an FCGraph, which is split into
 * subgraphs. Each subgraph is arranged by the core Layout.TopologicalLayout engine using this
 * object's orientation, direction, margins and node distance, and the result is written back to
 * the diagram. ArrangeGraphs positions the subgraphs first. ArrangeDiagram or
 * ArrangeDiagramAnimated then syncs them and turns non-reflexive links into single-segment Bezier
 * curves without auto-routing. Both paths end with ProcessRegisteredObjects and EndLayout.
 */
using System.Collections.Generic;
using Obvebex.MindFusion.Animations;
using System.Drawing;
using Obvebex.MindFusion.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout
{
    /// <summary>
    /// Implements a topological ordering.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Drawing.ToolboxBitmap(typeof(TopologicalLayout), "Layout.TopologicalLayout")]
    [System.ComponentModel.Description("Implements a topological ordering.")]
    public class TopologicalLayout : Layout
    {
        /// <summary>
        /// Backing fields for the public settings. Each default matches the DefaultValue attribute
        /// on its property.
        /// </summary>
        private bool splitGraph = true;
        private Orientation orientation = Orientation.Horizontal;
        private Direction direction = Direction.Straight;
        private float nodeDistance = 20;

        private bool bendAdjacentLinks = false;

        /// <summary>
        /// Initializes a new instance of the TopologicalLayout class.
        /// </summary>
        public TopologicalLayout()
        {
            // Sets the placement to Vertical, matching the DefaultValue declared on the redeclared
            // MultipleGraphsPlacement property.
            MultipleGraphsPlacement = MultipleGraphsPlacement.Vertical;
        }

        internal override FCGraph BuildGraph(Diagram diagram, DiagramItemCollection items)
        {
            // The last FCGraph argument is always true here, whereas FlowchartLayout passes its
            // IgnoreRepeatingLinks setting in that position.
            return new FCGraph(diagram, items, KeepGroupLayout, false, true, true, true);
        }

        internal override Obvebex.MindFusion.Layout.IGraph[] ArrangeGraphs(Diagram diagram, FCGraph graph, bool async)
        {
            // The splitGraph setting decides whether the graph is split. All subgraphs are
            // registered before any is arranged. One engine and one settings object then serve
            // every subgraph.
            Obvebex.MindFusion.Layout.IGraph[] subgraphs = Split(graph, diagram, splitGraph, false);

            foreach (FCGraph subgraph in subgraphs)
            {
                RegisterNodes(subgraph);
                RegisterLinks(subgraph);
            }

            Obvebex.MindFusion.Layout.TopologicalLayout layout = CreateLayout();
            Obvebex.MindFusion.Layout.TopologicalLayoutInfo layoutInfo = CreateLayoutInfo();

            foreach (FCGraph subgraph in subgraphs)
                layout.Arrange(subgraph, layoutInfo);

            foreach (FCGraph subgraph in subgraphs)
                MoveGraph(subgraph, true);

            ArrangeMinimalArea();

            return subgraphs;
        }

        /// <summary>
        /// Writes the arranged positions into the diagram without animation, with each subgraph
        /// offset by dx and dy.
        /// </summary>
        internal override void ArrangeDiagram(Diagram diagram, FCGraph graph, Obvebex.MindFusion.Layout.IGraph[] subgraphs, float dx, float dy)
        {
            // Goes through the whole diagram's link collection, not only the subgraphs' links.
            // Every non-reflexive link in the diagram becomes a one-segment Bezier curve without
            // auto-routing before any syncing. Self-loops keep their shape.
            foreach (DiagramLink link in diagram.Links)
            {
                if (link.IsReflexive())
                    continue;

                link.AutoRoute = false;
                link.Shape = LinkShape.Bezier;
                link.SegmentCount = 1;
            }

            // Syncing starts only after every link has been reset.
            foreach (FCGraph subgraph in subgraphs)
            {
                subgraph.Offset = new PointF(dx, dy);
                subgraph.Sync();
            }

            ProcessRegisteredObjects();
            EndLayout(diagram);
        }

        /// <summary>
        /// Each subgraph animates through Sync with an animation list. In the animated path, the
        /// Bezier reset reaches only the subgraphs' own links, and only after their animation ends.
        /// link.Update(dx, dy) then refreshes each link with the offset.
        /// </summary>
        internal override void ArrangeDiagramAnimated(Diagram diagram, FCGraph graph, Obvebex.MindFusion.Layout.IGraph[] subgraphs, AnimationOptions animationOptions, float dx, float dy)
        {
            // Counts subgraphs still animating. EndLayout runs only after the last subgraph's
            // final animation. A subgraph with no animations finishes at once.
            int subgraphsRunning = subgraphs.Length;
            if (subgraphsRunning == 0)
            {
                ProcessRegisteredObjects();
                EndLayout(diagram);
            }

            foreach (FCGraph subgraph in subgraphs)
            {
                List<Animation> animations = new List<Animation>();

                subgraph.Offset = new PointF(dx, dy);
                subgraph.Sync(false, animationOptions, animations);

                // The callback captures the subgraph and the shared counter. The subgraph whose
                // callback brings the counter to zero is the one that ends the layout.
                StartAnimations(animations, () =>
                {
                    foreach (AbstractFCLink link in subgraph.Links)
                    {
                        DiagramLink l = link.Owner as DiagramLink;
                        if (l != null && !l.IsReflexive())
                        {
                            l.AutoRoute = false;
                            l.Shape = LinkShape.Bezier;
                            l.SegmentCount = 1;
                        }

                        link.Update(dx, dy);
                    }

                    if (--subgraphsRunning == 0)
                    {
                        ProcessRegisteredObjects();
                        EndLayout(diagram);
                    }
                });
            }
        }

        /// <summary>
        /// A new core engine is created for each ArrangeGraphs call.
        /// </summary>
        private Obvebex.MindFusion.Layout.TopologicalLayout CreateLayout()
        {
            return new Obvebex.MindFusion.Layout.TopologicalLayout();
        }

        /// <summary>
        /// Orientation and Direction are cast to the core enums by underlying value. Unlike the
        /// flowchart settings, Margins from the base layout is copied too.
        /// </summary>
        private TopologicalLayoutInfo CreateLayoutInfo()
        {
            TopologicalLayoutInfo layoutInfo = new TopologicalLayoutInfo();
            layoutInfo.Orientation = (Obvebex.MindFusion.Layout.Orientation) Orientation;
            layoutInfo.Direction = (Obvebex.MindFusion.Layout.Direction) Direction;
            layoutInfo.Margins = Margins;
            layoutInfo.NodeDistance = NodeDistance;
            return layoutInfo;
        }

        /// <summary>
        /// Gets or sets how multiple independent graphs in the diagram should be positioned relatively to each other.
        /// </summary>
        [System.ComponentModel.Category("Settings")]
        [System.ComponentModel.Description("Indicates how multiple independent graphs in the diagram should be positioned relatively to each other.")]
        [System.ComponentModel.DefaultValue(typeof(MultipleGraphsPlacement), "Vertical")]
        public new MultipleGraphsPlacement MultipleGraphsPlacement
        {
            // Forwards to the base property. The redeclaration carries the Vertical DefaultValue
            // that matches what the constructor sets.
            get
            {
                return base.MultipleGraphsPlacement;
            }
            set
            {
                base.MultipleGraphsPlacement = value;
            }
        }

        /// <summary>
        /// Gets the name of the layout.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Topological layout";
            }
        }

        /// <summary>
        /// Gets the default margin between the diagram bounds and the laid out items.
        /// </summary>
        protected internal override System.Drawing.SizeF DefaultMarginValue
        {
            get
            {
                // Five units of margin horizontally and vertically.
                return new System.Drawing.SizeF(5, 5);
            }
        }

        /// <summary>
        /// Gets or sets whether unconnected subgraphs should be laid out independently from each other.
        /// </summary>
        [System.ComponentModel.Category("Settings")]
        [System.ComponentModel.Description("Specifies whether unconnected subgraphs should be laid out independently from each other.")]
        [System.ComponentModel.DefaultValue(true)]
        public bool SplitGraph
        {
            // Read by ArrangeGraphs when it calls Split.
            get
            {
                return splitGraph;
            }
            set
            {
                splitGraph = value;
            }
        }

        /// <summary>
        /// Gets or sets the orientation of the layout.
        /// </summary>
        [System.ComponentModel.Category("Settings")]
        [System.ComponentModel.Description("The orientation of the layout.")]
        [System.ComponentModel.DefaultValue(typeof(Orientation), "Horizontal")]
        public Orientation Orientation
        {
            // Cast to the core Orientation enum in CreateLayoutInfo.
            get
            {
                return orientation;
            }
            set
            {
                orientation = value;
            }
        }

        /// <summary>
        /// Gets or sets the direction of the layout.
        /// </summary>
        [System.ComponentModel.Category("Settings")]
        [System.ComponentModel.Description("The direction of the layout.")]
        [System.ComponentModel.DefaultValue(typeof(Direction), "Straight")]
        public Direction Direction
        {
            // Cast to the core Direction enum in CreateLayoutInfo.
            get
            {
                return direction;
            }
            set
            {
                direction = value;
            }
        }

        /// <summary>
        /// Gets or sets the distance between adjacent nodes in the diagram.
        /// </summary>
        [System.ComponentModel.Category("Settings")]
        [System.ComponentModel.Description("The distance between adjacent nodes in the diagram.")]
        [System.ComponentModel.DefaultValue(20f)]
        public float NodeDistance
        {
            // Copied into TopologicalLayoutInfo.NodeDistance for the core engine.
            get
            {
                return nodeDistance;
            }
            set
            {
                nodeDistance = value;
            }
        }

        [System.ComponentModel.Category("Settings")]
        [System.ComponentModel.Description("Whether to bend links connecting adjacent nodes or draw them as straight lines.")]
        [System.ComponentModel.DefaultValue(false)]
        public bool BendAdjacentLinks
        {
            get
            {
                return bendAdjacentLinks;
            }
            set
            {
                bendAdjacentLinks = value;
            }
        }
    }
}
