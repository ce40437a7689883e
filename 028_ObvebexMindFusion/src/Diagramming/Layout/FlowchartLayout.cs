/*
 * Lays out a diagram as a flowchart. The items become an FCGraph, which is split into subgraphs.
 * Each subgraph is arranged by the core Layout.FlowchartLayout engine using settings copied from
 * this object, and the result is written back to the diagram, either at once or through
 * animations. ArrangeGraphs must run first, because it positions the subgraphs that ArrangeDiagram
 * or ArrangeDiagramAnimated later sync. Both sync paths turn non-reflexive links into
 * single-segment polylines without auto-routing and record which links were cascading. Both then
 * end in ArrangeDiagramFinalize, which fixes anchoring, restores cascading shapes, can fan out
 * repeated links beside their kept twin, and ends the layout.
 */
using System.Collections.Generic;
using System;
using System.Drawing;
using Obvebex.MindFusion.Animations;
using Obvebex.MindFusion.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout
{
    /// <summary>
    /// Implements a flowchart, workflow and process diagrams layout algorithm.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Drawing.ToolboxBitmap(typeof(FlowchartLayout), "Layout.FlowchartLayout")]
    [System.ComponentModel.Description("Implements a flowchart, workflow and process diagrams layout algorithm.")]
    public class FlowchartLayout : Layout
    {
        /// <summary>
        /// Backing fields for the public settings. Each default matches the DefaultValue attribute
        /// on its property.
        /// </summary>
        private bool splitGraph = true;
        private Orientation orientation = Orientation.Vertical;
        private float branchPadding = 12;
        private float linkPadding = 4;
        private float nodeDistance = 20;
        private bool ignoreRepeatingLinks = false;

        /// <summary>
        /// Initializes a new instance of the FlowchartLayout class.
        /// </summary>
        public FlowchartLayout() { }

        /// <summary>
        /// The last FCGraph argument is the ignoreRepeatingLinks setting. ArrangeDiagramFinalize
        /// reads graph.IgnoredLinks only when that same field is true, so both steps depend on one
        /// value.
        /// </summary>
        internal override FCGraph BuildGraph(Diagram diagram, DiagramItemCollection items)
        {
            return new FCGraph(diagram, items, KeepGroupLayout, false, true, true, ignoreRepeatingLinks);
        }

        internal override Obvebex.MindFusion.Layout.IGraph[] ArrangeGraphs(Diagram diagram, FCGraph graph, bool async)
        {
            // The splitGraph setting decides whether the graph is split. Nodes and links of every
            // subgraph are registered before any subgraph is arranged.
            Obvebex.MindFusion.Layout.IGraph[] subgraphs = Split(graph, diagram, splitGraph, false);

            foreach (FCGraph subgraph in subgraphs)
            {
                RegisterNodes(subgraph);
                RegisterLinks(subgraph);
            }

            // One engine and one settings object are shared by all subgraphs, so every subgraph is
            // arranged with the same orientation, paddings and node distance.
            Obvebex.MindFusion.Layout.FlowchartLayout layout = CreateLayout();
            Obvebex.MindFusion.Layout.FlowchartLayoutInfo layoutInfo = CreateLayoutInfo();

            foreach (FCGraph subgraph in subgraphs)
                layout.Arrange(subgraph, layoutInfo);

            // Subgraphs are moved only after all of them are arranged. ArrangeMinimalArea then
            // runs once over the whole set.
            foreach (FCGraph subgraph in subgraphs)
                MoveGraph(subgraph, true);

            ArrangeMinimalArea();

            // ArrangeDiagram or ArrangeDiagramAnimated later receives these subgraphs along with
            // the original graph.
            return subgraphs;
        }

        /// <summary>
        /// Writes the arranged positions into the diagram without animation, with each subgraph
        /// offset by dx and dy. Links are reset first and synced afterwards. ArrangeDiagramFinalize
        /// then uses the recorded shapes to restore cascading links.
        /// </summary>
        internal override void ArrangeDiagram(Diagram diagram, FCGraph graph, Obvebex.MindFusion.Layout.IGraph[] subgraphs, float dx, float dy)
        {
            // Maps each reset link to whether its shape was Cascading before the reset. The whole
            // dictionary is passed to ArrangeDiagramFinalize.
            Dictionary<DiagramLink, bool> wasCascading = new Dictionary<DiagramLink, bool>();

            foreach (FCGraph subgraph in subgraphs)
            {
                subgraph.Offset = new PointF(dx, dy);

                foreach (AbstractFCLink link in subgraph.Links)
                {
                    DiagramLink l = link.Owner as DiagramLink;
                    // Links without a DiagramLink owner, and self-loops, keep their shape and
                    // routing. They get no entry in wasCascading, so they are never switched to
                    // Cascading later.
                    if (l == null || l.IsReflexive())
                        continue;

                    // Every non-reflexive link gets a key here, including false ones. The later
                    // restore step turns back only the links stored as true.
                    wasCascading[l] = l.Shape == LinkShape.Cascading;
                    l.AutoRoute = false;
                    l.Shape = LinkShape.Polyline;
                    l.SegmentCount = 1;
                }
            }

            // Syncing starts only after the reset loop has finished for all subgraphs. Each link's
            // points are therefore set while it is a one-segment polyline without auto-routing.
            foreach (FCGraph subgraph in subgraphs)
            {
                subgraph.Offset = new PointF(dx, dy);
                subgraph.Sync();
            }

            ArrangeDiagramFinalize(diagram, graph, subgraphs, wasCascading);
        }

        /// <summary>
        /// Runs after positions are synced, on both the plain and the animated path. For each link
        /// it fixes end anchoring and the cascading shape, and it collects the link into
        /// processLinks. When ignoreRepeatingLinks is set, it then lays every ignored duplicate
        /// beside its kept link. Finally it processes registered objects and ends the layout.
        /// </summary>
        private void ArrangeDiagramFinalize(Diagram diagram, FCGraph graph, Obvebex.MindFusion.Layout.IGraph[] subgraphs, Dictionary<DiagramLink, bool> wasCascading)
        {
            List<AbstractFCLink> processLinks = new List<AbstractFCLink>();

            foreach (FCGraph subgraph in subgraphs)
            {
                foreach (AbstractFCLink link in subgraph.Links)
                {
                    DiagramLink l = link.Owner as DiagramLink;
                    if (l == null)
                        continue;

                    // yEqual is true when the first segment is horizontal, for example
                    // Points[0]=(10,50) and Points[1]=(80,50). xEqual is true when the last two
                    // control points share an X value, meaning the last segment is vertical. Both
                    // tests assume the link has at least two points.
                    bool yEqual = Math.Abs(l.Points[0].Y - l.Points[1].Y) <= 0.00001;
                    PointCollection lcp = l.ControlPoints;
                    bool xEqual = Math.Abs(lcp[lcp.Count - 1].X - lcp[lcp.Count - 2].X) <= 0.00001;

                    UpdateLinkAnchoring(l, true, xEqual);
                    CascadingLinkShape.UpdateRelatedToEndPoints(l, yEqual);

                    // Cascading is restored only for a link that was cascading and whose synced
                    // route has more than one segment. A straight single-segment route stays a polyline.
                    if (wasCascading.ContainsKey(l) && wasCascading[l] && l.SegmentCount > 1)
                    {
                        // The synced route is copied before the shape switches, then assigned
                        // back. The link therefore keeps the same points under the Cascading
                        // shape.
                        PointCollection cascadingControlPoints = l.ControlPoints.Clone();
                        l.Shape = LinkShape.Cascading;
                        l.Points = cascadingControlPoints;
                        l.UpdateFromPoints();
                    }

                    // processLinks holds every link with a DiagramLink owner, self-loops included.
                    // Only this list is scanned for repeats.
                    processLinks.Add(link);
                }
            }

            if (ignoreRepeatingLinks)
            {
                // For each processed link, this collects the ignored links with the same origin
                // and the same destination. Matching depends on direction, so a link from B to A
                // is not a repeat of one from A to B. A link with no matches gets an empty list
                // and is skipped below.
                Dictionary<AbstractFCLink, List<AbstractFCLink>> repeatings = new Dictionary<AbstractFCLink, List<AbstractFCLink>>();

                foreach (AbstractFCLink link in processLinks)
                {
                    List<AbstractFCLink> repeating = new List<AbstractFCLink>();
                    foreach (AbstractFCLink link2 in graph.IgnoredLinks)
                    {
                        if (link2.Origin == link.Origin && link2.Destination == link.Destination)
                            repeating.Add(link2);
                    }

                    repeatings[link] = repeating;
                }

                foreach (AbstractFCLink link in repeatings.Keys)
                {
                    List<AbstractFCLink> repeating = repeatings[link];
                    if (repeating.Count == 0)
                        continue;

                    DiagramLink diagramLink = link.Owner as DiagramLink;
                    if (diagramLink == null)
                        continue;
                    if (diagramLink.IgnoreLayout)
                        continue;

                    // Each end is Vertical when its end point lies exactly on the node's left or
                    // right edge, and Horizontal otherwise. For example, with origin bounds
                    // Left=100 and Right=160, a first point at X=160 makes the origin Vertical.
                    Orientation orgOrientation = Orientation.Horizontal;
                    Orientation destOrientation = Orientation.Horizontal;

                    DiagramNode og = diagramLink.Origin;
                    DiagramNode ds = diagramLink.Destination;

                    PointF og1 = diagramLink.ControlPoints[0];
                    if (Math.Abs(og1.X - og.Bounds.Left) < Single.Epsilon ||
                        Math.Abs(og1.X - og.Bounds.Right) < Single.Epsilon)
                        orgOrientation = Orientation.Vertical;

                    PointF ds1 = diagramLink.ControlPoints[diagramLink.ControlPoints.Count - 1];
                    if (Math.Abs(ds1.X - ds.Bounds.Left) < Single.Epsilon ||
                        Math.Abs(ds1.X - ds.Bounds.Right) < Single.Epsilon)
                        destOrientation = Orientation.Vertical;

                    // An end supplies a spacing only when it lies across the layout orientation.
                    // In a vertical layout, a Horizontal end gives its distance to the nearer left
                    // or right edge: X=130 on bounds 100..160 gives 30. In a horizontal layout, a
                    // Vertical end gives its distance to the nearer top or bottom edge instead.
                    bool repeatingOg = true;
                    float orgDist = 0f;
                    if (orgOrientation == Orientation.Horizontal)
                    {
                        if (orientation == Orientation.Vertical)
                            orgDist = Math.Min(Math.Abs(og1.X - og.Bounds.Left), Math.Abs(og1.X - og.Bounds.Right));
                        else
                            repeatingOg = false;
                    }
                    else // orgOrientation == Orientation.Vertical
                    {
                        if (orientation == Orientation.Horizontal)
                            orgDist = Math.Min(Math.Abs(og1.Y - og.Bounds.Top), Math.Abs(og1.Y - og.Bounds.Bottom));
                        else
                            repeatingOg = false;
                    }

                    bool repeatingDs = true;
                    float dstDist = 0f;
                    if (destOrientation == Orientation.Horizontal)
                    {
                        if (orientation == Orientation.Vertical)
                            dstDist = Math.Min(Math.Abs(ds1.X - ds.Bounds.Left), Math.Abs(ds1.X - ds.Bounds.Right));
                        else
                            repeatingDs = false;
                    }
                    else // destOrientation == Orientation.Vertical
                    {
                        if (orientation == Orientation.Horizontal)
                            dstDist = Math.Min(Math.Abs(ds1.Y - ds.Bounds.Top), Math.Abs(ds1.Y - ds.Bounds.Bottom));
                        else
                            repeatingDs = false;
                    }

                    // dist takes the smaller usable end distance and is divided by the number of
                    // copies per side, (Count-1)/2+1, using integer division. Example: a distance
                    // of 30 with 3 repeats gives 30/2=15, so the offsets are +15, -15 and +30, and
                    // none goes past 30. When neither end qualifies, the step is five times the
                    // pixel size in the diagram's measure unit.
                    float dist = int.MaxValue;
                    if (repeatingOg) dist = Math.Min(dist, orgDist);
                    if (repeatingDs) dist = Math.Min(dist, dstDist);
                    dist /= ((repeating.Count - 1) / 2 + 1);
                    if (!repeatingOg && !repeatingDs) dist = Constants.GetPixel(diagram.MeasureUnit) * 5F;

                    // start and fin bound the control points that get shifted, and by default
                    // every point shifts. When an end lies on the node's side facing the layout
                    // axis, the leading or trailing run of points in line with that end point
                    // stays fixed. Example: in a vertical layout with origin X values 160, 160,
                    // 200, start becomes 2, so points 0 and 1 stay in place.
                    int start = 0;
                    int fin = diagramLink.ControlPoints.Count - 1;

                    if (orientation == Orientation.Vertical)
                    {
                        if (orgOrientation == Orientation.Vertical)
                        {
                            // find the end of the orientation.Vertical line at the start
                            // which is actually the end of the line which connects link's
                            // origin with the desired branch link

                            // all control points of link at the beginning of the line will
                            // be moved by dist
                            PointF lastStart = diagramLink.ControlPoints[0];
                            start++;
                            while (start < diagramLink.ControlPoints.Count)
                            {
                                if (Math.Abs(diagramLink.ControlPoints[start].X - lastStart.X) > Single.Epsilon)
                                    break;
                                else
                                    start++;
                            }
                        }

                        if (destOrientation == Orientation.Vertical)
                        {
                            // find the end of the orientation.Vertical line at finish
                            // which is actually the end of the line which connects link's
                            // destination with the desired branch link

                            // all control points of link at the end of the line will
                            // be moved by dist
                            PointF lastDest = diagramLink.ControlPoints[diagramLink.ControlPoints.Count - 1];
                            fin--;
                            while (fin > start)
                            {
                                if (Math.Abs(diagramLink.ControlPoints[fin].X - lastDest.X) > Single.Epsilon)
                                    break;
                                else
                                    fin--;
                            }
                        }
                    }
                    else // orientation == Orientation.Horizontal
                    {
                        if (orgOrientation == Orientation.Horizontal)
                        {
                            // find the end of the orientation.Horizontal line at the start
                            // which is actually the end of the line which connects link's
                            // origin with the desired branch link

                            // all control points of link at the beginning of the line will
                            // be moved by dist
                            PointF lastStart = diagramLink.ControlPoints[0];
                            start++;
                            while (start < diagramLink.ControlPoints.Count)
                            {
                                if (Math.Abs(diagramLink.ControlPoints[start].Y - lastStart.Y) > Single.Epsilon)
                                    break;
                                else
                                    start++;
                            }
                        }

                        if (destOrientation == Orientation.Horizontal)
                        {
                            // find the end of the orientation.Horizontal line at finish
                            // which is actually the end of the line which connects link's
                            // destination with the desired branch link

                            // all control points of link at the end of the line will
                            // be moved by dist
                            PointF lastDest = diagramLink.ControlPoints[diagramLink.ControlPoints.Count - 1];
                            fin--;
                            while (fin > start)
                            {
                                if (Math.Abs(diagramLink.ControlPoints[fin].Y - lastDest.Y) > Single.Epsilon)
                                    break;
                                else
                                    fin--;
                            }
                        }
                    }

                    // Each repeating link gets a copy of the kept link's control points. Points
                    // from start through fin are shifted across the layout axis: along X in a
                    // vertical layout and along Y in a horizontal one. Even indices go to the
                    // positive side and odd indices to the negative side, one step farther per
                    // pair, so i = 0, 1, 2, 3 give +1, -1, +2, -2 times dist.
                    for (int i = 0; i < repeating.Count; i++)
                    {
                        DiagramLink repeatLink = repeating[i].Owner as DiagramLink;
                        if (repeatLink == null)
                            continue;

                        PointF[] points = new PointF[diagramLink.ControlPoints.Count];
                        for (int j = 0; j < diagramLink.ControlPoints.Count; j++)
                        {
                            PointF p = diagramLink.ControlPoints[j];
                            if (j >= start && j <= fin)
                            {
                                if (orientation == Orientation.Vertical)
                                    p.X += (i % 2 == 0 ? 1 : -1) * (i / 2 + 1) * dist;
                                else
                                    p.Y += (i % 2 == 0 ? 1 : -1) * (i / 2 + 1) * dist;
                            }

                            points[j] = p;
                        }

                        repeatLink.Points = new PointCollection(points);
                        repeatLink.UpdateFromPoints(true);
                    }
                }
            }

            // Reached once per arrange on either path, because the animated path calls
            // ArrangeDiagramFinalize only when its counter reaches zero.
            ProcessRegisteredObjects();
            EndLayout(diagram);
        }

        /// <summary>
        /// Each subgraph animates to its new positions through Sync with an animation list. The
        /// links are reset to polylines only in that subgraph's completion callback, after its
        /// animation has finished. link.Update(dx, dy) then refreshes each link with the offset.
        /// </summary>
        internal override void ArrangeDiagramAnimated(Diagram diagram, FCGraph graph, Obvebex.MindFusion.Layout.IGraph[] subgraphs, AnimationOptions animationOptions, float dx, float dy)
        {
            // Counts subgraphs still animating. Finalize runs only when the last one finishes. A
            // subgraph that yields no animations is completed at once, and with no subgraphs
            // finalize runs immediately.
            int subgraphsRunning = subgraphs.Length;
            Dictionary<DiagramLink, bool> wasCascading = new Dictionary<DiagramLink, bool>();
            if (subgraphsRunning == 0)
                ArrangeDiagramFinalize(diagram, graph, subgraphs, wasCascading);

            foreach (FCGraph subgraph in subgraphs)
            {
                List<Animation> animations = new List<Animation>();

                subgraph.Offset = new PointF(dx, dy);
                subgraph.Sync(false, animationOptions, animations);

                // The callback captures the subgraph, the shared wasCascading dictionary and the
                // counter. Each subgraph records its own links' shapes before the last callback
                // passes the full dictionary to ArrangeDiagramFinalize.
                StartAnimations(animations, () =>
                {
                            foreach (AbstractFCLink link in subgraph.Links)
                            {
                                DiagramLink l = link.Owner as DiagramLink;
                                if (l != null && !l.IsReflexive())
                                {
                                    wasCascading[l] = l.Shape == LinkShape.Cascading;
                                    l.AutoRoute = false;
                                    l.Shape = LinkShape.Polyline;
                                    l.SegmentCount = 1;
                                }

                                link.Update(dx, dy);
                            }

                            if (--subgraphsRunning == 0)
                            {
                                ArrangeDiagramFinalize(diagram, graph, subgraphs, wasCascading);
                            }
                });
            }
        }

        /// <summary>
        /// A new core engine is created for each ArrangeGraphs call.
        /// </summary>
        private Obvebex.MindFusion.Layout.FlowchartLayout CreateLayout()
        {
            return new Obvebex.MindFusion.Layout.FlowchartLayout();
        }

        /// <summary>
        /// Copies the layout settings into the core info object. Orientation is cast between the
        /// two enum types by underlying value. SplitGraph and IgnoreRepeatingLinks are not copied,
        /// because they are used only in this class.
        /// </summary>
        private FlowchartLayoutInfo CreateLayoutInfo()
        {
            FlowchartLayoutInfo layoutInfo = new FlowchartLayoutInfo();
            layoutInfo.Orientation = (Obvebex.MindFusion.Layout.Orientation) Orientation;
            layoutInfo.BranchPadding = BranchPadding;
            layoutInfo.LinkPadding = LinkPadding;
            layoutInfo.NodeDistance = NodeDistance;
            return layoutInfo;
        }

        /// <summary>
        /// Gets the name of the layout.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Flowchart layout";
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
        [System.ComponentModel.DefaultValue(typeof(Orientation), "Vertical")]
        public Orientation Orientation
        {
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
        /// Copied only into FlowchartLayoutInfo.BranchPadding for the core engine.
        /// </summary>
        [System.ComponentModel.Category("Settings")]
        [System.ComponentModel.Description("")]
        [System.ComponentModel.DefaultValue(12f)]
        public float BranchPadding
        {
            get
            {
                return branchPadding;
            }
            set
            {
                branchPadding = value;
            }
        }

        /// <summary>
        /// Copied only into FlowchartLayoutInfo.LinkPadding for the core engine.
        /// </summary>
        [System.ComponentModel.Category("Settings")]
        [System.ComponentModel.Description("")]
        [System.ComponentModel.DefaultValue(4f)]
        public float LinkPadding
        {
            get
            {
                return linkPadding;
            }
            set
            {
                linkPadding = value;
            }
        }

        /// <summary>
        /// Copied only into FlowchartLayoutInfo.NodeDistance for the core engine.
        /// </summary>
        [System.ComponentModel.Category("Settings")]
        [System.ComponentModel.Description("")]
        [System.ComponentModel.DefaultValue(20f)]
        public float NodeDistance
        {
            get
            {
                return nodeDistance;
            }
            set
            {
                nodeDistance = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to ignore repeating links.
        /// </summary>
        [System.ComponentModel.Category("Settings")]
        [System.ComponentModel.Description("Specifies whether to ignore repeating links.")]
        [System.ComponentModel.DefaultValue(false)]
        public bool IgnoreRepeatingLinks
        {
            // Read both by BuildGraph and by ArrangeDiagramFinalize. It should keep the same value
            // between those two calls so the ignored links and the fan-out step agree.
            get
            {
                return ignoreRepeatingLinks;
            }
            set
            {
                ignoreRepeatingLinks = value;
            }
        }
    }
}
