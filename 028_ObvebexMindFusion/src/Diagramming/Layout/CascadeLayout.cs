/*
 * Arranges diagram items in a cascading layout by giving each connected part of the item graph its
 * own layout engine, then writing the result back to the diagram. ArrangeGraphs splits the graph
 * and registers each part's nodes and links. It runs one engine per part, or a simple arrangement
 * for parts under three nodes, and keeps the engines in layoutMap. ArrangeDiagram or
 * ArrangeDiagramAnimated then moves the items, and ArrangeDiagramFinalize reads each part's engine
 * back from layoutMap to reroute crossing links and shape the rest. ArrangeGraphs must therefore
 * run before either arrange method on the same instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using Obvebex.MindFusion.Animations;
using Obvebex.MindFusion.Layout;
using Orientation = Obvebex.MindFusion.Diagramming.Layout.Orientation;

namespace Obvebex.MindFusion.Diagramming.Layout
{
    /// <summary>
    /// Diagram-side layout that stores the cascade settings and copies them into the engine's info
    /// object for each arrange.
    /// </summary>
    [ComVisible(true)]
    [ToolboxBitmap(typeof(CascadeLayout), "Layout.CascadeLayout")]
    [Description("Performs cascading layout on simple, connected graphs.")]
    public class CascadeLayout
        : Layout
    {
        #region Constructors

        /// <summary>
        /// Vertical orientation and 15 units of padding are the defaults, matching the DefaultValue
        /// attributes on the properties below.
        /// </summary>
        public CascadeLayout()
        {
            orientation = Orientation.Vertical;
            padding = 15;
        }

        #endregion

        #region Overrides

        internal override FCGraph BuildGraph(Diagram diagram, DiagramItemCollection items)
        {
            return new FCGraph(
                    diagram,
                    items,
                    KeepGroupLayout,
                    true,  // Include unpinned connection points
                    true,  // Include pinned connection points
                    true,  // Include forbidden points
                    true); // Inlude labels
        }

        /// <summary>
        /// Each part gets its own engine instance because ArrangeDiagramFinalize later reads that
        /// instance's Statistics for the same part.
        /// </summary>
        internal override IGraph[] ArrangeGraphs(Diagram diagram, FCGraph graph, bool async)
        {
            IGraph[] subgraphs = Split(graph, diagram, true, false);
            foreach (FCGraph subgraph2 in subgraphs)
            {
                RegisterNodes(subgraph2);
                RegisterLinks(subgraph2);
            }

            // Rebuilt on every call and keyed by part. An engine is stored even for parts that
            // never use it, so the lookup in ArrangeDiagramFinalize finds an entry for every part.
            layoutMap = new Hashtable();
            foreach (FCGraph subgraph in subgraphs)
                layoutMap.Add(subgraph, CreateLayout());

            CascadeLayoutInfo info = CreateLayoutInfo(diagram);
            Obvebex.MindFusion.Layout.LayoutProgress progress = CreateProgressDelegate();

            foreach (FCGraph subgraph in subgraphs)
            {
                Obvebex.MindFusion.Layout.CascadeLayout layout = layoutMap[subgraph] as Obvebex.MindFusion.Layout.CascadeLayout;
                // Parts with one or two nodes are placed by ArrangeSimple, with Padding as the
                // spacing, instead of the engine.
                if (subgraph.Nodes.Count < 3)
                    ArrangeSimple(subgraph, info.Orientation, info.Padding);
                else
                    layout.Arrange(subgraph, info, progress);
            }

            // preventing the graphs from overlapping with each other
            foreach (FCGraph subgraph in subgraphs)
                MoveGraph(subgraph, true);

            // sort graphs and store the total area and maximum level width
            ArrangeMinimalArea();

            return subgraphs;
        }

        /// <summary>
        /// Links are reset to single-segment, non-dynamic polylines before the nodes move. Each
        /// part is synced with the offset (dx, dy) before finalizing.
        /// </summary>
        internal override void ArrangeDiagram(Diagram diagram, FCGraph graph, IGraph[] subgraphs, float dx, float dy)
        {
            foreach (DiagramLink item in diagram.Links)
            {
                item.Shape = LinkShape.Polyline;
                item.SegmentCount = 1;
                item.Dynamic = false;
            }

            foreach (FCGraph subgraph in subgraphs)
            {
                subgraph.Offset = new PointF(dx, dy);
                subgraph.Sync ();
            }

            ArrangeDiagramFinalize(diagram, graph, subgraphs);
        }

        /// <summary>
        /// Runs after node positions are applied, either directly or once every animation has
        /// ended. ProcessRegisteredObjects and EndLayout come last, after all link geometry is
        /// settled.
        /// </summary>
        private void ArrangeDiagramFinalize(Diagram diagram, FCGraph graph, IGraph[] subgraphs)
        {
            foreach (FCGraph subgraph in subgraphs)
            {
                Obvebex.MindFusion.Layout.CascadeLayout layout = layoutMap[subgraph] as Obvebex.MindFusion.Layout.CascadeLayout;
                // Only parts whose engine produced statistics are checked for links to reroute. A
                // part with null statistics goes straight to shaping its links.
                if (layout.Statistics != null)
                {
                    List<DiagramLink> rerouter = new List<DiagramLink>();
                    // A non-planar link is rerouted only if it crosses a node other than its own
                    // origin and destination.
                    foreach (AbstractFCLink link in layout.Statistics.NonplanarLinks)
                        if (IntersectsNode(subgraph, link))
                            rerouter.Add(link.Owner as DiagramLink);

                    if (rerouter.Count > 0)
                    {
                        // The diagram's router is swapped for a GridRouter only for these links
                        // and restored afterwards. Routing is suspended while each link routes,
                        // then resumed in one step.
                        ILinkRouter interim = diagram.LinkRouter;
                        diagram.LinkRouter = new GridRouter();
                        diagram.SuspendLinkRouter();
                        foreach (DiagramLink link in rerouter)
                            link.Route();
                        diagram.ResumeLinkRouter(true);
                        diagram.LinkRouter = interim;
                    }
                }

                foreach (AbstractFCLink link in subgraph.Links)
                {
                    DiagramLink linkItem = link.Owner as DiagramLink;
                    if (linkItem == null)
                        continue;

                    // Links with bend points keep them: the points are cloned before the shape
                    // changes to Cascading and put back afterwards. Straight links instead get
                    // their points rearranged with anchoring ignored.
                    if (linkItem.ControlPoints.Count > 2)
                    {
                        PointCollection cpoints = linkItem.ControlPoints.Clone();
                        linkItem.Shape = LinkShape.Cascading;
                        linkItem.ControlPoints.Clear();
                        linkItem.ControlPoints.AddRange(cpoints);
                    }
                    else
                    {
                        linkItem.ArrangePoints(Anchoring.Ignore);
                    }

                    linkItem.UpdateFromPoints ();
                }
            }

            // Links the graph left out of the layout are only rearranged, using the layout's
            // Anchoring setting rather than Anchoring.Ignore.
            foreach (AbstractFCLink link in graph.IgnoredLinks)
            {
                DiagramLink linkItem = link.Owner as DiagramLink;
                if (linkItem != null)
                    linkItem.ArrangePoints(Anchoring);
            }

            ProcessRegisteredObjects();
            EndLayout(diagram);
        }

        /// <summary>
        /// Finalization waits for every animation of every part. The per-part counter fires the
        /// link update for that part, and the shared subgraphsRunning counter triggers
        /// ArrangeDiagramFinalize once. A part whose Sync yields no animations updates its links
        /// and decrements subgraphsRunning at once.
        /// </summary>
        internal override void ArrangeDiagramAnimated(Diagram diagram, FCGraph graph, IGraph[] subgraphs, AnimationOptions animationOptions, float dx, float dy)
        {
            foreach (DiagramLink item in diagram.Links)
            {
                item.Shape = LinkShape.Polyline;
                item.SegmentCount = 1;
                item.Dynamic = false;
            }

            int subgraphsRunning = subgraphs.Length;
            foreach (FCGraph subgraph in subgraphs)
            {
                List<Animation> animations = new List<Animation>();
                subgraph.Offset = new PointF(dx, dy);
                subgraph.Sync(false, animationOptions, animations);

                StartAnimations(animations, () =>
                {
                    foreach (AbstractFCLink link in subgraph.Links)
                        link.Update(dx, dy);

                    if (--subgraphsRunning == 0)
                        ArrangeDiagramFinalize(diagram, graph, subgraphs);
                });
            }

            // With no parts, no animation callback would ever run, so finalization happens
            // directly here.
            if (subgraphs.Length == 0)
                ArrangeDiagramFinalize(diagram, graph, subgraphs);
        }

        #endregion

        #region Helpers

        private Obvebex.MindFusion.Layout.CascadeLayout CreateLayout()
        {
            return new Obvebex.MindFusion.Layout.CascadeLayout();
        }

        /// <summary>
        /// Copies Orientation, Padding and the inherited millimeterSize into a fresh info object.
        /// The orientation is cast by value into the engine's enum.
        /// </summary>
        private Obvebex.MindFusion.Layout.CascadeLayoutInfo CreateLayoutInfo(Diagram diagram)
        {
            CascadeLayoutInfo info = new CascadeLayoutInfo();
            info.Orientation = (Obvebex.MindFusion.Layout.Orientation)Orientation;
            info.Padding = Padding;
            info.UnitsPerMillimeter = millimeterSize;

            return info;
        }

        /// <summary>
        /// Tests the link against each node of the part except its own ends and returns true at the
        /// first intersection. If a checked node or the link has no diagram owner, the test stops
        /// with false.
        /// </summary>
        private bool IntersectsNode(FCGraph graph, AbstractFCLink link)
        {
            foreach (AbstractFCNode node in graph.Nodes)
            {
                if (node == link.Origin || node == link.Destination)
                    continue;

                DiagramLink linkItem = link.Owner as DiagramLink;
                DiagramNode nodeItem = node.Owner as DiagramNode;
                if (linkItem == null || nodeItem == null)
                    return false;

                if (linkItem.Intersects(nodeItem))
                    return true;
            }
            return false;
        }
        #endregion

        #region Properties

        public override string Name
        {
            get { return "Cascade layout"; }
        }

        protected internal override SizeF DefaultMarginValue
        {
            get { return new SizeF(5, 5); }
        }

        [Category("Settings")]
        [Description("The orientation of the arranged graph.")]
        [DefaultValue(typeof(Orientation), "Vertical")]
        public Orientation Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        [Category("Settings")]
        [Description("The spacing between nodes in adjacent layers.")]
        [DefaultValue(15.0f)]
        public float Padding
        {
            get { return padding; }
            set { padding = value; }
        }

        #endregion

        /// <summary>
        /// Maps each part to the engine that arranged it. It is set in ArrangeGraphs and read in
        /// ArrangeDiagramFinalize.
        /// </summary>
        private Hashtable layoutMap;
        private Orientation orientation;
        private float padding;
    }
}
