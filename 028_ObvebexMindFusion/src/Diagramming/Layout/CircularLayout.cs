/*
 * Arranges diagram items on a circle with one shared circular layout engine and writes the
 * resulting geometry back to the diagram. ArrangeGraphs splits the graph according to SplitGraph
 * and registers each part's nodes and links. It then runs the engine over every part with one
 * settings object and moves the parts apart. ArrangeDiagram or ArrangeDiagramAnimated applies the
 * node positions with an offset, and ArrangeDiagramFinalize re-anchors each link before ending the
 * layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using Obvebex.MindFusion.Animations;
using Obvebex.MindFusion.Geometry.Geometry2D;
using Obvebex.MindFusion.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout
{
    [ComVisible(true)]
    [ToolboxBitmap(typeof(CircularLayout), "Layout.CircularLayout")]
    [Description("Implements a circular graph layout algorithm.")]
    public class CircularLayout
        : Layout
    {
        #region Constructors

        /// <summary>
        /// Defaults are radius 60, one sifting round, an auto-radius factor of 1 and splitting on,
        /// matching the DefaultValue attributes below.
        /// </summary>
        public CircularLayout()
        {
            radius = 60.0f;
            siftingRounds = 1;
            autoRadiusFactor = 1.0f;
            _splitGraph = true;
        }
        #endregion

        #region Overrides

        internal override FCGraph BuildGraph(Diagram diagram, DiagramItemCollection items)
        {
            return new FCGraph(
                    diagram,
                    items,
                    KeepGroupLayout, //keep group layout
                    
                    true,  // Include unpinned connection points
                    true,  // Include pinned connection points
                    true,  // Include forbidden points
                    true); // Inlude labels
        }

        /// <summary>
        /// One engine and one info object serve every part, and every part goes through the engine
        /// whatever its size.
        /// </summary>
        internal override IGraph[] ArrangeGraphs(Diagram diagram, FCGraph graph, bool async)
        {
            IGraph[] subgraphs = Split(graph, diagram, _splitGraph, false);
            foreach (FCGraph subgraph in subgraphs)
            {
                RegisterNodes(subgraph);
                RegisterLinks(subgraph);
            }

            Obvebex.MindFusion.Layout.CircularLayout layout = CreateLayout();
            CircularLayoutInfo info = CreateLayoutInfo();
            Obvebex.MindFusion.Layout.LayoutProgress progress = CreateProgressDelegate();

            foreach (FCGraph subgraph in subgraphs)
                layout.Arrange(subgraph, info, progress);

            foreach (FCGraph subgraph in subgraphs)
                MoveGraph(subgraph, true);
            ArrangeMinimalArea();

            return subgraphs;
        }

        /// <summary>
        /// Links become single-segment polylines before the nodes move. Their Dynamic flag is left
        /// as it is.
        /// </summary>
        internal override void ArrangeDiagram(Diagram diagram, FCGraph graph, IGraph[] subgraphs, float dx, float dy)
        {
            foreach (DiagramLink item in diagram.Links)
            {
                item.Shape = LinkShape.Polyline;
                item.SegmentCount = 1;
            }

            foreach (FCGraph subgraph in subgraphs)
            {
                subgraph.Offset = new PointF(dx, dy);
                subgraph.Sync ();
            }

            ArrangeDiagramFinalize(diagram, graph, subgraphs);
        }

        /// <summary>
        /// For every part, each link owned by a DiagramLink has its anchoring updated and then
        /// UpdateFromPoints applied. After all parts are done, ProcessRegisteredObjects and
        /// EndLayout close the layout once.
        /// </summary>
        private void ArrangeDiagramFinalize(Diagram diagram, FCGraph graph, IGraph[] subgraphs)
        {
            foreach (FCGraph subgraph in subgraphs)
            {
                foreach (AbstractFCLink link in subgraph.Links)
                {
                    DiagramLink linkItem = link.Owner as DiagramLink;
                    if (linkItem == null)
                        continue;

                    UpdateLinkAnchoring(linkItem, false, false);
                    linkItem.UpdateFromPoints ();
                }
            }

            ProcessRegisteredObjects();
            EndLayout(diagram);
        }

        internal override void ArrangeDiagramAnimated(Diagram diagram, FCGraph graph, IGraph[] subgraphs, AnimationOptions animationOptions, float dx, float dy)
        {
            foreach (DiagramLink item in diagram.Links)
            {
                item.Shape = LinkShape.Polyline;
                item.SegmentCount = 1;
            }

            // Finalization runs once, when the last animation of the last part completes. A part
            // with no animations, or no part at all, finishes at once.
            int subgraphsRunning = subgraphs.Length;
            if (subgraphsRunning == 0)
                ArrangeDiagramFinalize(diagram, graph, subgraphs);
            foreach (FCGraph subgraph in subgraphs)
            {
                List<Animation> animations = new List<Animation>();
                subgraph.Offset = new PointF(dx, dy);
                subgraph.Sync(false, animationOptions, animations);

                // Each callback captures its own subgraph, since each foreach iteration has a
                // fresh variable, along with the shared counter. A part's links are updated only
                // after that part's animations end.
                StartAnimations(animations, () =>
                {
                    foreach (AbstractFCLink link in subgraph.Links)
                        link.Update(dx, dy);

                    if (--subgraphsRunning == 0)
                        ArrangeDiagramFinalize(diagram, graph, subgraphs);
                });
            }
        }

        #endregion

        #region Helpers

        private Obvebex.MindFusion.Layout.CircularLayout CreateLayout()
        {
            return new Obvebex.MindFusion.Layout.CircularLayout();
        }

        /// <summary>
        /// Settings are read into a new info object on each ArrangeGraphs call, so property changes
        /// take effect on the next arrange.
        /// </summary>
        private CircularLayoutInfo CreateLayoutInfo()
        {
            CircularLayoutInfo info = new CircularLayoutInfo();
            info.Margins = Margins;
            info.Radius = Radius;
            info.SiftingRounds = SiftingRounds;
            info.AutoRadiusFactor = AutoRadiusFactor;
            return info;
        }
        #endregion

        #region Properties

        public override string Name
        {
            get { return "Circular layout"; }
        }

        protected internal override SizeF DefaultMarginValue
        {
            get { return new SizeF(5, 5); }
        }

        [Category("Settings")]
        [Description("The radius of the layout circle.")]
        [DefaultValue(typeof(Single), "60")]
        public float Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        [Category("")]
        [Description("The number of sifts to perform during the layout.")]
        [DefaultValue(typeof(Int32), "1")]
        public int SiftingRounds
        {
            get { return siftingRounds; }
            set { siftingRounds = value; }
        }

        [Category("Settings")]
        [Description("")]
        [DefaultValue(typeof(Single), "1")]
        public float AutoRadiusFactor
        {
            get { return autoRadiusFactor; }
            set { autoRadiusFactor = value; }
        }

        /// <summary>
        /// Passed to Split as its third argument in ArrangeGraphs; defaults to true.
        /// </summary>
        [Category("Settings")]
        [Description("Specifies whether to split the graph to its interconnected subgraphs and arrange the subgraphs independently.")]
        [DefaultValue(typeof(Boolean), "True")]
        public bool SplitGraph
        {
            get { return _splitGraph; }
            set { _splitGraph = value; }
        }

        #endregion

        private float radius;
        private int siftingRounds;
        private float autoRadiusFactor;
        private bool _splitGraph;
    }
}
