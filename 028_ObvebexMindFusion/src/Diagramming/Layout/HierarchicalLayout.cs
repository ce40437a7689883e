/*
 * Arranges diagram items by level, as a hierarchy, and only when every node already carries a
 * level trait and no link joins two nodes on the same level. Each Arrange entry point validates
 * the graph first and, on failure, ends the layout with false and returns false. Otherwise
 * ArrangeGraphs splits the graph, lays out each part (directly for parts under three nodes,
 * through a shared engine otherwise) and moves the parts apart. ArrangeDiagram or
 * ArrangeDiagramAnimated applies the positions, and ArrangeDiagramFinalize re-anchors links,
 * bending them into Bezier curves around each part's node center when LinkBendFactor is not 1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Obvebex.MindFusion.Animations;
using Obvebex.MindFusion.Diagramming.Layout;
using Obvebex.MindFusion.Geometry.Geometry2D;
using Obvebex.MindFusion.Layout;
using Convert = Obvebex.MindFusion.Geometry.Geometry2D.Convert;
using Orientation = Obvebex.MindFusion.Diagramming.Layout.Orientation;

namespace Obvebex.MindFusion.Diagramming.Layout
{
    [ComVisible(true)]
    [ToolboxBitmap(typeof(HierarchicalLayout), "Layout.HierarchicalLayout")]
    [Description("Performs hierarchical layout on simple, connected, level-planar graphs.")]
    public class HierarchicalLayout
        : Layout
    {
        #region Constructors
        /// <summary>
        /// Defaults are vertical orientation, 40 units between levels and a bend factor of 1, which
        /// leaves links unbent.
        /// </summary>
        public HierarchicalLayout()
        {           
            orientation = Orientation.Vertical;
            levelDistance = 40;
            linkBendFactor = 1;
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
        /// Validation runs before any part is arranged. On failure the layout is ended with false
        /// and this code moves no item.
        /// </summary>
        internal override bool ArrangeCore(Diagram diagram, DiagramItemCollection items, float dx, float dy)
        {
            StartLayout(diagram);
            FCGraph graph = BuildGraph(diagram, items);

            if (!ValidateGraph(graph))
            {
                EndLayout(diagram, false);
                return false;
            }

            IGraph[] subgraphs = ArrangeGraphs(diagram, graph, false);
            ArrangeDiagram(diagram, graph, subgraphs, dx, dy);
            return true;
        }

        internal override bool ArrangeCoreAnimated(Diagram diagram, DiagramItemCollection items, int duration, Animations.AnimationType animationType, Animations.EasingType easingType, float dx, float dy)
        {
            StartLayout(diagram);
            FCGraph graph = BuildGraph(diagram, items);

            if (!ValidateGraph(graph))
            {
                EndLayout(diagram, false);
                return false;
            }

            IGraph[] subgraphs = ArrangeGraphs(diagram, graph, false);
            AnimationOptions options = new AnimationOptions
            {
                Duration = duration,
                AnimationType = animationType,
                EasingType = easingType
            };
            ArrangeDiagramAnimated(diagram, graph, subgraphs, options, dx, dy);
            return true;
        }

        /// <summary>
        /// Only ArrangeGraphs runs on a thread-pool thread. ArrangeDiagram, which changes the
        /// diagram, runs after the await resumes.
        /// </summary>
        internal override async Task<bool> ArrangeCoreAsync(Diagram diagram, DiagramItemCollection items, float dx = 0.0F, float dy = 0.0F)
        {
            StartLayout(diagram);
            FCGraph graph = BuildGraph(diagram, items);

            if (!ValidateGraph(graph))
            {
                EndLayout(diagram, false);
                return false;
            }

            IGraph[] subgraphs = await Task.Run(() => ArrangeGraphs(diagram, graph, true));
            ArrangeDiagram(diagram, graph, subgraphs, dx, dy);
            return true;
        }

        /// <summary>
        /// Parts with fewer than three nodes go to ArrangeSimple with LevelDistance as the spacing.
        /// Larger parts share one engine and one info object.
        /// </summary>
        internal override IGraph[] ArrangeGraphs(Diagram diagram, FCGraph graph, bool async)
        {
            IGraph[] subgraphs = Split(graph, diagram, true, false);
            foreach (FCGraph subgraph in subgraphs)
            {
                RegisterNodes(subgraph);
                RegisterLinks(subgraph);
            }

            Obvebex.MindFusion.Layout.HierarchicalLayout layout = CreateLayout();
            HierarchicalLayoutInfo info = CreateLayoutInfo();
            Obvebex.MindFusion.Layout.LayoutProgress progress = CreateProgressDelegate();

            foreach (FCGraph subgraph in subgraphs)
            {
                if (subgraph.Nodes.Count < 3)
                    ArrangeSimple(subgraph, info.Orientation, info.LevelDistance);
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
        /// For each part, the mean of its node centers serves as the pivot for bending that part's
        /// links.
        /// </summary>
        private void ArrangeDiagramFinalize(Diagram diagram, FCGraph graph, IGraph[] subgraphs)
        {
            foreach (FCGraph subgraph in subgraphs)
            {
                // Example: nodes with bounds (0,0,20,10) and (40,30,20,10) have centers (10,5) and
                // (50,35), giving a pivot of (30,20).
                float cx = 0.0f;
                float cy = 0.0f;

                foreach (AbstractFCNode node in subgraph.Nodes)
                {
                    cx += node.Bounds.X + node.Bounds.Width / 2;
                    cy += node.Bounds.Y + node.Bounds.Height / 2;
                }

                cx /= subgraph.Nodes.Count;
                cy /= subgraph.Nodes.Count;

                PointF center = new PointF(cx, cy);

                foreach (AbstractFCLink link in subgraph.Links)
                {
                    DiagramLink linkItem = link.Owner as DiagramLink;
                    if (linkItem == null)
                        continue;

                    // Anchoring is updated for every link. The bending below only runs when
                    // LinkBendFactor differs from 1.
                    UpdateLinkAnchoring(linkItem, true, false);

                    if (linkBendFactor != 1)
                    {
                        // System.Convert is written in full because Convert is aliased to the
                        // geometry conversion helper. The levels come from the node traits checked
                        // in ValidateGraph.
                        int level1 = System.Convert.ToInt32(link.Origin.Traits[HierarchicalLayoutTraits.Level]);
                        int level2 = System.Convert.ToInt32(link.Destination.Traits[HierarchicalLayoutTraits.Level]);

                        linkItem.Shape = LinkShape.Bezier;

                        // The points are read after switching to Bezier, with indices 0 and 3 as
                        // the ends, so the link needs at least four control points here.
                        PointF cp1 = linkItem.ControlPoints[0];
                        PointF cp2 = linkItem.ControlPoints[3];

                        // bias grows with the number of levels a link skips. With LevelDistance 40
                        // and levels 3 apart it is 40 * (3 - 1) / 6 ≈ 13.33, added when the factor
                        // is above 1 and subtracted when below. Adjacent levels give 0.
                        float amplifier = linkBendFactor;
                        float bias = 0;
                        if (amplifier > 1)
                            bias += levelDistance * (Math.Abs(level1 - level2) - 1) / 6;
                        else
                            bias -= levelDistance * (Math.Abs(level1 - level2) - 1) / 6;

                        float angle = 0;
                        float radius = 0;
                        // y is the angle shift for the inner points: LevelDistance / 2 in general
                        // and LevelDistance / 3 for adjacent levels. With 40 these are 20 and
                        // about 13.33.
                        float y = levelDistance / 2;
                        if (Math.Abs(level1 - level2) == 1)
                            y = LevelDistance / 3;

                        // The first inner point starts at the link's start, rotated by -y around
                        // its end. The second starts at the end, rotated by -y around its start.
                        PointF cp0 = linkItem.ControlPoints[3];
                        Convert.CartesianToPolar(cp0, cp1, ref radius, ref angle);
                        angle -= y;
                        Convert.PolarToCartesian(cp0, radius, angle, ref cp1);

                        cp0 = linkItem.ControlPoints[0];
                        Convert.CartesianToPolar(cp0, cp2, ref radius, ref angle);
                        angle -= y;
                        Convert.PolarToCartesian(cp0, radius, angle, ref cp2);

                        // Both inner points are then rotated about the part center, with their
                        // angle scaled by LinkBendFactor and shifted by bias.
                        PointF cp11 = cp1, cp22 = cp2;

                        Convert.CartesianToPolar(center, cp1, ref radius, ref angle);
                        Convert.PolarToCartesian(center, radius, amplifier * angle + bias, ref cp11);

                        Convert.CartesianToPolar(center, cp2, ref radius, ref angle);
                        Convert.PolarToCartesian(center, radius, amplifier * angle + bias, ref cp22);

                        // Only one coordinate takes the second rotation's value: Y for horizontal
                        // orientation, X for vertical. The other coordinate keeps the result of
                        // the first rotation.
                        if (orientation == Orientation.Horizontal)
                        {
                            cp1.Y = cp11.Y;
                            cp2.Y = cp22.Y;
                        }
                        else
                        {
                            cp1.X = cp11.X;
                            cp2.X = cp22.X;
                        }

                        // Indices 1 and 2 are the Bezier's inner control points. The end points at
                        // 0 and 3 stay where the layout put them.
                        linkItem.ControlPoints[1] = cp1;
                        linkItem.ControlPoints[2] = cp2;
                    }

                    linkItem.UpdateFromPoints ();
                }
            }

            ProcessRegisteredObjects();
            EndLayout(diagram);
        }

        /// <summary>
        /// Finalization runs once, after the last part's animations complete. With no parts it runs
        /// before the loop.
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
            if (subgraphsRunning == 0)
                ArrangeDiagramFinalize(diagram, graph, subgraphs);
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
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Returns false if any node lacks a Level trait or any link joins two nodes on the same
        /// level. A graph with no nodes and no links passes.
        /// </summary>
        private bool ValidateGraph(FCGraph graph)
        {
            foreach (AbstractFCNode node in graph.Nodes)
            {
                if (!node.Traits.Contains(HierarchicalLayoutTraits.Level))
                    return false;
            }
            foreach (AbstractFCLink link in graph.Links)
            {
                int level1 = System.Convert.ToInt32(link.Origin.Traits[HierarchicalLayoutTraits.Level]);
                int level2 = System.Convert.ToInt32(link.Destination.Traits[HierarchicalLayoutTraits.Level]);
                if (level1 == level2) //not level-planar
                    return false;
            }
            return true;
        }

        private Obvebex.MindFusion.Layout.HierarchicalLayout CreateLayout()
        {
            return new Obvebex.MindFusion.Layout.HierarchicalLayout();
        }

        /// <summary>
        /// Orientation is cast by value into the engine's enum. Only orientation and level distance
        /// reach the engine; LinkBendFactor is used only in ArrangeDiagramFinalize.
        /// </summary>
        private HierarchicalLayoutInfo CreateLayoutInfo()
        {
            HierarchicalLayoutInfo info = new HierarchicalLayoutInfo();
            info.Orientation = (Obvebex.MindFusion.Layout.Orientation)Orientation;
            info.LevelDistance = LevelDistance;
            return info;
        }
        #endregion

        #region Properties

        public override string Name
        {
            get { return "Hierarchical layout"; }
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
        [Description("The distance between adjacent levels in the hierarchical layout.")]
        [DefaultValue(40.0f)]
        public float LevelDistance
        {
            get { return levelDistance; }
            set { levelDistance = value; }
        }

        /// <summary>
        /// Values above and below 1 shift the bend in opposite directions through bias. Exactly 1
        /// turns bending off.
        /// </summary>
        [Category("Settings")]
        [Description("The bending factor of links.")]
        [DefaultValue(1.0f)]
        public float LinkBendFactor
        {
            get { return linkBendFactor; }
            set { linkBendFactor = value; }
        }

        #endregion

        private Orientation orientation;
        private float levelDistance;
        private float linkBendFactor;
    }
}
