/*
 * Provides the shared run of every layout algorithm: StartLayout prepares the diagram and resets
 * per-run state, BuildGraph wraps the diagram items in an FCGraph, ArrangeGraphs (overridden by
 * subclasses) computes positions, and ArrangeDiagram (also overridden) writes them back,
 * optionally through animations. The run is closed by EndLayout, which grows the diagram bounds,
 * ends the undo session, restores group handling and raises LayoutComplete; the ArrangeCore
 * methods do not call it themselves. Independent components are placed either one after another
 * with a moving offset cursor in MoveGraph, or collected and packed later by ArrangeMinimalArea.
 * Static helpers clean up link control points: dropping duplicates and collinear middle points,
 * setting cascading orientation, clipping ends to node outlines, and pulling repeated links apart.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using Obvebex.MindFusion.Layout;
using Obvebex.MindFusion.Animations;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Abstract base class for layout implementations.
	/// </summary>
	[ComVisible(true)]
	public abstract class Layout : Component, ILayout
	{
        /// <summary>
        /// Gets the name of the layout.
        /// </summary>
        /// <value>The name.</value>
        public abstract string Name { get; }
        #region Protected properties

        /// <summary>
        /// Gets a value specifying the default margins of the layout.
        /// </summary>
        protected internal abstract SizeF DefaultMarginValue { get; }

        #endregion

        #region Private variables
        /// <summary>
        /// Callback reported through CreateProgressDelegate; while it is null, no progress delegate
        /// is handed out at all.
        /// </summary>
        private LayoutProgress _progress;
        private LayoutNode _layoutNode;
        private LayoutLink _layoutLink;
        /// <summary>
        /// Chooses both the sort order in Split and how MoveGraph places each component (side by
        /// side, stacked, or deferred to ArrangeMinimalArea).
        /// </summary>
        private MultipleGraphsPlacement _multipleGraphsPlacement;
        /// <summary>
        /// Used three ways: as the starting offset of the first component, as the gap MoveGraph
        /// leaves between components, and as the padding EndLayout keeps on the left and top when
        /// growing the diagram.
        /// </summary>
        private SizeF _margins;
        private bool _keepGroupLayout;
        /// <summary>
        /// Running cursor for the next component's top-left corner; StartLayout resets it to the
        /// margins and MoveGraph advances it after each component.
        /// </summary>
        private float _xOffset;
        private float _yOffset;

        /// <summary>
        /// Filled only in MinimalArea placement, with one graph-and-bounds pair per component, and
        /// consumed by ArrangeMinimalArea.
        /// </summary>
        private ArrayList _graphBounds;

        /// <summary>
        /// Node entries hold the owner node together with the layout node's bounds at registration,
        /// which ProcessRegisteredObjects later passes to the LayoutNode callback as its bounds
        /// argument.
        /// </summary>
        private ArrayList _processedNodes;
        private ArrayList _processedLinks;

        /// <summary>
        /// Default of 4 is replaced in every StartLayout by the millimeter size of the diagram's
        /// measure unit.
        /// </summary>
        internal float millimeterSize = 4;

        private Anchoring _anchoring;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the Layout class.
        /// </summary>
		protected Layout() 
        {
            _progress = null;
            _layoutNode = null;
            _layoutLink = null;
            _multipleGraphsPlacement = MultipleGraphsPlacement.Horizontal;
            // DefaultMarginValue is abstract, so this calls the subclass override before the
            // subclass constructor body has run; an override must not depend on the subclass's own
            // instance fields.
            _margins = this.DefaultMarginValue;
            _anchoring = Anchoring.Ignore;
            _keepGroupLayout = false;
            // Matches the DefaultValue attributes on GrowToFit and RepeatingLinksPadding, so
            // designer serialization treats these starting values as defaults.
            GrowToFit = true;
            RepeatingLinksPadding = 2;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Arranges the diagram.
        /// </summary>
        /// <param name="diagram">The diagram to arrange.</param>
        public virtual bool Arrange(Diagram diagram)
        {
            return Arrange(diagram, null);
        }

        /// <summary>
        /// Arranges the specified diagram.
        /// </summary>
        /// <param name="diagram">The diagram to arrange.</param>
        /// <param name="items">The items to arrange. If null will arrange all items.</param>
        public virtual bool Arrange(Diagram diagram, DiagramItemCollection items)
        {
            return ArrangeCore(diagram, items, 0, 0);
        }

        /// <summary>
        /// The dx and dy offsets travel unchanged to ArrangeDiagram, which can shift the whole
        /// result.
        /// </summary>
        internal virtual bool Arrange(Diagram diagram, DiagramItemCollection items, float dx, float dy)
        {
            return ArrangeCore(diagram, items, dx, dy);
        }

        internal virtual bool ArrangeCore(Diagram diagram, DiagramItemCollection items)
        {
            return ArrangeCore(diagram, items, 0, 0);
        }

        /// <summary>
        /// The three steps must run in this order: StartLayout resets the offset cursor and
        /// registration lists that the later steps fill, and BuildGraph needs the runtime indices
        /// it refreshes. The method returns true unconditionally.
        /// </summary>
        internal virtual bool ArrangeCore(Diagram diagram, DiagramItemCollection items, float dx, float dy)
        {
            StartLayout(diagram);

            // build 
            FCGraph graph = BuildGraph(diagram, items);

            // arrange
            var subgraphs = ArrangeGraphs(diagram, graph, false);

            // apply
            ArrangeDiagram(diagram, graph, subgraphs, dx, dy);

            return true;
        }

        /// <summary>
        /// Asynchronously arranges the diagram.
        /// </summary>
        /// <param name="diagram">The diagram to arrange.</param>
        /// <returns>Task</returns>
        public async Task<bool> ArrangeAsync(Diagram diagram)
        {
            return await ArrangeCoreAsync(diagram, null);
        }

        /// <summary>
        /// Asynchronously arranges all items in the diagram.
        /// </summary>
        /// <param name="diagram">The diagram to arrange.</param>
        /// <param name="items">The items to arrange. If null will arrange all items.</param>
        /// <returns>Task</returns>
        public async Task<bool> ArrangeAsync(Diagram diagram, DiagramItemCollection items)
        {
            return await ArrangeCoreAsync(diagram, items, 0, 0);
        }

        internal virtual async Task<bool> ArrangeAsync(
            Diagram diagram,
            DiagramItemCollection items, float dx = 0, float dy = 0)
        {
            return await ArrangeCoreAsync(diagram, items, dx, dy);
        }

        internal virtual async Task<bool> ArrangeCoreAsync(Diagram diagram, DiagramItemCollection items)
        {
            return await ArrangeCoreAsync(diagram, items, 0, 0);
        }

        /// <summary>
        /// Only the ArrangeGraphs step is moved to a thread-pool thread by Task.Run, with async
        /// passed as true; StartLayout, BuildGraph and ArrangeDiagram run before and after the
        /// await, in the caller's context when one is captured.
        /// </summary>
        internal virtual async Task<bool> ArrangeCoreAsync(Diagram diagram, DiagramItemCollection items, float dx = 0, float dy = 0)
        {
            StartLayout(diagram);

            // build 
            FCGraph graph = BuildGraph(diagram, items);

            // arrange
            var subgraphs = await Task.Run(() => ArrangeGraphs(diagram, graph, true));

            // apply
            ArrangeDiagram(diagram, graph, subgraphs, dx, dy);

            return true;
        }

        /// <summary>
        /// Arranges the diagram and animates the process.
        /// </summary>
        /// <param name="diagram">diagram to arrange</param>
        /// <param name="duration">duration of the animation</param>
        /// <param name="animationType">The type of the animation.</param>
        /// <param name="easingType">Determines if node disposition should be fast at the beginning or at the end.</param>
        /// <returns>True if the diagram was successfully arranged; otherwise, false.</returns>
        public virtual bool ArrangeAnimated(Diagram diagram, int duration, AnimationType animationType, EasingType easingType)
        {
            return ArrangeAnimated(diagram, null, duration, animationType, easingType, 0, 0);
        }

        internal virtual bool ArrangeAnimated(Diagram diagram, DiagramItemCollection items, int duration,
            AnimationType animationType, EasingType easingType, float dx, float dy)
        {
            return ArrangeCoreAnimated(diagram, items, duration, animationType, easingType, dx, dy);
        }

        internal virtual bool ArrangeCoreAnimated(Diagram diagram, DiagramItemCollection items, int duration, AnimationType animationType, EasingType easingType, float dx, float dy)
        {
            StartLayout(diagram);

            // build 
            FCGraph graph = BuildGraph(diagram, items);

            // arrange
            var subgraphs = ArrangeGraphs(diagram, graph, false);

            // Packs the animation settings so ArrangeDiagramAnimated receives them as one object.
            var animationOptions = new AnimationOptions
            {
                Duration = duration,
                AnimationType = animationType,
                EasingType = easingType
            };

            // Unless a subclass overrides ArrangeDiagramAnimated, this falls through to the plain
            // ArrangeDiagram and nothing is animated.
            ArrangeDiagramAnimated(diagram, graph, subgraphs, animationOptions, dx, dy);

            return true;
        }


        /// <summary>
        /// Overridable steps of the run; the base versions do nothing, and the animated variant
        /// reuses the plain one.
        /// </summary>
        internal virtual IGraph[] ArrangeGraphs(Diagram diagram, FCGraph graph, bool async) { return null; }
        internal virtual void ArrangeDiagram(Diagram diagram, FCGraph graph, IGraph[] subgraphs, float dx, float dy) { }
        internal virtual void ArrangeDiagramAnimated(Diagram diagram, FCGraph graph, IGraph[] subgraphs, AnimationOptions animationOptions, float dx, float dy)
        {
            ArrangeDiagram(diagram, graph, subgraphs, dx, dy);
        }

        /// <summary>
        /// Starts the animations and calls done once, after the last of them completes, or at
        /// once when there are none.
        /// </summary>
        internal static void StartAnimations(List<Animation> animations, System.Action done)
        {
            // The counter is captured by every completion handler; each completion decrements it
            // and the one that reaches zero calls done. With three animations, done runs after the
            // third completes, in whatever order they finish.
            int running = animations.Count;
            if (running == 0)
            {
                done();
                return;
            }
            foreach (Animation a in animations)
            {
                // The handler is attached before Start, so an animation that completes during
                // Start is still counted.
                a.AnimationComplete += (s, e) => { if (--running == 0) done(); };
                a.Start();
            }
        }

        internal virtual void StartLayout(Diagram diagram)
        {
            // Runtime indices are refreshed before BuildGraph reads the items.
            diagram.UpdateRuntimeIndices();
            millimeterSize = Constants.GetMillimeter(diagram.MeasureUnit);
            // Group handling is switched off for the run unless the effective KeepGroupLayout flag
            // is set, and EndLayout switches it back on under the same condition.
            if (!EffectiveKeepGroupLayout)
                diagram.DisabledGroups = true;
            // Opens an undo session named after the layout; EndLayout closes it only when commit
            // is true.
            diagram.UndoManager.OnStartLayout(Name);

            // The first component will be placed at the margins; MoveGraph moves the cursor from
            // here.
            _xOffset = _margins.Width;
            _yOffset = _margins.Height;

            // New lists every run, so registrations and component bounds from an earlier run are
            // never replayed.
            _graphBounds = new ArrayList();

            _processedNodes = new ArrayList();
            _processedLinks = new ArrayList();
        }

        internal virtual void EndLayout(Diagram diagram)
        {
            EndLayout(diagram, true);
        }

        /// <summary>
        /// Besides closing the run, this grows the diagram bounds and raises LayoutComplete; with
        /// commit false, the undo session is left open.
        /// </summary>
        internal virtual void EndLayout(Diagram diagram, bool commit)
        {
            diagram.Invalidate();
            // fit diagram bounds
            if (GrowToFit)
            {
                // Union of the rotated bounds of all items, i.e. the extent of the arranged
                // content.
                RectangleF total = RectangleF.Empty;
                foreach (DiagramItem item in diagram.Items)
                    total = InternalUtils.UnionNonEmptyRects(total, item.GetRotatedBounds());

                bool grown = false;
                RectangleF bounds = diagram.Bounds;
                // The left and top edges extend to leave the margin, while the right and bottom
                // edges only reach the content. Example: bounds X 0 to 100, content left at 5,
                // margin 10 gives 5 - 10 = -5 < 0, so Width becomes 100 - (-5) = 105 and X becomes
                // -5, keeping the right edge at 100.
                if (total.Left - _margins.Width < bounds.Left)
                {
                    bounds.Width = bounds.Right - (total.X - _margins.Width);
                    bounds.X = total.X - _margins.Width;
                    grown = true;
                }
                if (total.Top - _margins.Height < bounds.Top)
                {
                    bounds.Height = bounds.Bottom - (total.Y - _margins.Height);
                    bounds.Y = total.Y - _margins.Height;
                    grown = true;
                }
                // Runs after the left edge may have moved, so the width is measured from the
                // updated X.
                if (total.Right > bounds.Right)
                {
                    bounds.Width = total.Right - bounds.X;
                    grown = true;
                }
                if (total.Bottom > bounds.Bottom)
                {
                    bounds.Height = total.Bottom - bounds.Y;
                    grown = true;
                }
                // Bounds are only ever enlarged here, never shrunk, and are assigned only when
                // some edge moved.
                if (grown) diagram.Bounds = bounds;
            }
            if (commit)
                diagram.UndoManager.OnEndLayout();

            if (!EffectiveKeepGroupLayout)
                diagram.DisabledGroups = false;
            RaiseLayoutComplete();
        }

        internal virtual FCGraph BuildGraph(Diagram diagram, DiagramItemCollection items)
        {
            // Passes the stored KeepGroupLayout value; EffectiveKeepGroupLayout, which subclasses
            // can override, is read only in StartLayout and EndLayout.
            return new FCGraph(diagram, items, _keepGroupLayout);
        }

        /// <summary>
        /// Linear scan over the layout graph's nodes; returns null for a null node or when no
        /// layout node has it as owner.
        /// </summary>
        internal AbstractFCNode FindNode(FCGraph graph, DiagramNode node)
        {
            if (node != null)
            {
                foreach (AbstractFCNode n in graph.Nodes)
                    if (n.Owner == node) return n;
            }
            return null;
        }

        /// <summary>
        /// With split false, the whole graph comes back as a single element. Otherwise
        /// GraphSplitter breaks it into independent components, building each through an
        /// FCGraphBuilder that carries the reversedLinks flag.
        /// </summary>
        internal IGraph[] Split(IGraph graph, Diagram diagram, bool split, bool reversedLinks)
        {
            if (!split)
                return new IGraph[] { graph };

            var list = new List<IGraph>(GraphSplitter.Split(graph, new FCGraphBuilder(diagram, reversedLinks)));
            // Only the sorted placements reorder the components; every other placement keeps the
            // order in which GraphSplitter returned them.
            switch (_multipleGraphsPlacement)
            {
                case MultipleGraphsPlacement.VerticalSortAscending:
                case MultipleGraphsPlacement.HorizontalSortAscending:
                    list.Sort(CompareByCount);
                    break;

                case MultipleGraphsPlacement.VerticalSortDescending:
                case MultipleGraphsPlacement.HorizontalSortDescending:
                    // Negating the comparison turns the ascending order into descending order,
                    // with ties resolved the same way reversed.
                    list.Sort((a, b) => -CompareByCount(a, b));
                    break;
            }

            return list.ToArray();
        }

        /// <summary>
        /// Orders components by node count. Graphs of equal size are ordered by comparing their
        /// first nodes, and two empty graphs compare equal, so the sort result does not depend on
        /// the input order alone.
        /// </summary>
        private int CompareByCount(IGraph a, IGraph b)
        {
            int countA = a.Nodes.Count;
            int countB = b.Nodes.Count;
            if (countA != countB)
                return countA.CompareTo(countB);
            if (countA == 0)
                return 0; // empty graphs
            return a.Nodes[0].CompareTo(b.Nodes[0]);
        }

        
        /// <summary>
        /// Keeps the input order of the graphs that pass; an empty input gives an empty array.
        /// </summary>
        internal IGraph[] Filter<TParam>(IGraph[] graphs, Predicate<IGraph, TParam> predicate, TParam param)
        {
            List<IGraph> result = new List<IGraph>();
            foreach (IGraph graph in graphs)
            {
                if (predicate(graph, param))
                    result.Add(graph);
            }
            return result.ToArray();
        }

        internal delegate bool Predicate<TObj, TParam>(TObj t, TParam p);
        /// <summary>
        /// Returns the components whose node list contains the given node; normally at most one
        /// after Split.
        /// </summary>
        internal IGraph[] Filter(IGraph[] graphs, INode node)
        {
            return Filter(graphs, ContainsNode, node);
        }

        internal bool ContainsNode(IGraph graph, INode node)
        {
            return graph.Nodes.Contains(node);
        }

        /// <summary>
        /// A null result means no callback is set, so an algorithm receiving it can skip reporting.
        /// The returned wrapper goes through OnLayoutProgress, which checks _progress again on
        /// every call.
        /// </summary>
        internal Obvebex.MindFusion.Layout.LayoutProgress CreateProgressDelegate()
        {
            if (_progress == null)
                return null;
            else
                return new Obvebex.MindFusion.Layout.LayoutProgress(OnLayoutProgress);
        }

        private void OnLayoutProgress(int current, int total)
        {
            if (_progress != null)
                _progress(current, total);
        }

        /// <summary>
        /// Forwards to the LayoutNode callback only when one is set; called from
        /// ProcessRegisteredObjects.
        /// </summary>
        private void OnLayoutNode(DiagramNode node, RectangleF oldBounds)
        {
            if (_layoutNode != null)
                _layoutNode(node, oldBounds);
        }

        private void OnLayoutLink(DiagramLink link)
        {
            if (_layoutLink != null)
                _layoutLink(link);
        }

        /// <summary>
        /// Occurs when arranging diagram is finished.
        /// </summary>
        public event EventHandler LayoutComplete;
        /// <summary>
        /// When true, OnLayoutComplete does not raise LayoutComplete even if handlers are attached.
        /// </summary>
        protected bool SuppressCompleteEvent { get; set; }
        private void RaiseLayoutComplete()
        {
            OnLayoutComplete(EventArgs.Empty);
        }

        protected void OnLayoutComplete(EventArgs e)
        {
            if (LayoutComplete != null && !SuppressCompleteEvent)
                LayoutComplete(this, e);
        }

        #endregion

        #region Internal methods and properties
        internal void MoveGraph(FCGraph graph)
        {
            MoveGraph(graph, false);
        }

        internal void MoveGraph(FCGraph graph, bool moveLinks)
        {
            float dx = 0, dy = 0;
            MoveGraph(graph, moveLinks, out dx, out dy);
        }

        /// <summary>
        /// Outside MinimalArea placement, shifts the component so its bounds (GetBounds(true))
        /// start at the cursor, then advances the cursor. Example: cursor X 10, component X 50 and
        /// width 200, margin 10 gives xOffset = -40 and a next cursor X of 10 + 200 + 10 = 220. dx
        /// and dy report the shift applied.
        /// </summary>
        internal void MoveGraph(FCGraph graph, bool moveLinks, out float dx, out float dy)
        {

            RectangleF graphRect = graph.GetBounds(true);

            if (_multipleGraphsPlacement != MultipleGraphsPlacement.MinimalArea)
            {
                float xOffset = _xOffset - graphRect.X;
                float yOffset = _yOffset - graphRect.Y;

                // When moveLinks is false only node bounds move and link points stay where they
                // were.
                if (!moveLinks)
                {
                    foreach (AbstractFCNode node in graph.Nodes)
                    {
                        RectangleF oldBounds = node.Bounds;
                        oldBounds.X += xOffset;
                        oldBounds.Y += yOffset;
                        node.Bounds = oldBounds;
                    }
                }
                else
                {
                    MoveGraph(graph, xOffset, yOffset);
                }

                // Horizontal placements advance only X and vertical ones only Y; any other
                // non-MinimalArea placement leaves the cursor where it is.
                if (_multipleGraphsPlacement == MultipleGraphsPlacement.Horizontal ||
                    _multipleGraphsPlacement == MultipleGraphsPlacement.HorizontalSortAscending ||
                    _multipleGraphsPlacement == MultipleGraphsPlacement.HorizontalSortDescending)
                    _xOffset += graphRect.Width + _margins.Width;
                else if (_multipleGraphsPlacement == MultipleGraphsPlacement.Vertical ||
                         _multipleGraphsPlacement == MultipleGraphsPlacement.VerticalSortAscending ||
                         _multipleGraphsPlacement == MultipleGraphsPlacement.VerticalSortDescending)
                    _yOffset += graphRect.Height + _margins.Height;

                dx = xOffset;
                dy = yOffset;
            }
            else
            {
                // In MinimalArea placement nothing moves here: the component and its bounds are
                // recorded for ArrangeMinimalArea, and the reported shift is zero.
                _graphBounds.Add(new CoupleObjectBounds(graph, graphRect));
                dx = 0;
                dy = 0;
            }
        }

        /// <summary>
        /// Translates every node and every point of every link in the graph by the same amount.
        /// </summary>
        internal void MoveGraph(FCGraph graph, float xoffset, float yoffset)
        {
            foreach (AbstractFCNode node in graph.Nodes)
            {
                RectangleF oldBounds = node.Bounds;
                oldBounds.X += xoffset;
                oldBounds.Y += yoffset;
                node.Bounds = oldBounds;
            }

            foreach (AbstractFCLink link in graph.Links)
            {
                for (int link_i = 0; link_i < link.Points.Count; link_i++)
                {
                    PointF p = link.Points[link_i];
                    p.X += xoffset;
                    p.Y += yoffset;
                    link.Points[link_i] = p;
                }
            }
        }

        /// <summary>
        /// Links with IgnoreLayout are left untouched. A link is fully re-routed with ArrangePoints
        /// when it has only two control points or onlyEndPoints is false, unless onlyAnchoring is
        /// set. Otherwise its interior points are kept and only its ends, anchors, or both are
        /// adjusted.
        /// </summary>
        internal void UpdateLinkAnchoring(DiagramLink link, bool onlyEndPoints, bool onlyAnchoring)
        {

            if (link.IgnoreLayout) return;

            bool beginEndRel = true; // by default - relative to the node
            bool arrangePoints = false;

            if ((link.ControlPoints.Count == 2 || !onlyEndPoints) && !onlyAnchoring)
            {
                // update the link
                arrangePoints = true;
                link.ArrangePoints(_anchoring, true, true);
            }
            else // custom link routing
            {
                // keep the anchors
                int originAnchor = link.OriginAnchor;
                int destAnchor = link.DestinationAnchor;

                // Clips each end onto its node: the first point is moved to where the line from
                // the origin's center toward the second point meets the origin, and likewise for
                // the last point against the destination.
                if (!onlyAnchoring)
                {
                    link.ControlPoints[0] = link.OriginConnection.GetIntersection(
                        link.Origin.GetCenter(), link.ControlPoints[1]);

                    link.ControlPoints[link.ControlPoints.Count - 1] = link.DestinationConnection.GetIntersection(
                        link.ControlPoints[link.ControlPoints.Count - 2], link.Destination.GetCenter());
                }
                switch (_anchoring)
                {
                    case Anchoring.Ignore:
                        break;
                    case Anchoring.Keep:
                        // Only a valid anchor index (0 or more) is restored; setting -1 first
                        // makes the assignment a real change so the anchor is applied to the moved
                        // point.
                        if (originAnchor >= 0)
                        {
                            link.OriginAnchor = -1; // force update
                            link.OriginAnchor = originAnchor;
                        }
                        if (destAnchor >= 0)
                        {
                            link.DestinationAnchor = -1;
                            link.DestinationAnchor = destAnchor;
                        }
                        break;
                    case Anchoring.Reassign:
                        // Snaps each end to its nearest anchor point, which also updates the
                        // anchor index through the ref argument. The ends are then saved as
                        // absolute rather than relative to the node.
                        link.StartPoint = link.OriginConnection.NearestAnchorPoint(link.StartPoint, ref originAnchor);
                        link.EndPoint = link.DestinationConnection.NearestAnchorPoint(link.EndPoint, ref destAnchor);
                        link.SetOrgnAnchor(originAnchor);
                        link.SetDestAnchor(destAnchor);
                        beginEndRel = false;
                        break;
                }
            }

            //Check link start and end points relative to the parent container (in case of folded containers).
            ContainerNode foldedContainerDest = ContainerNode.GetFoldedContainer(link.Destination);
            if (foldedContainerDest != null)
            {
                int linkLastIndex = link.ControlPoints.Count - 1;
                // The segment toward the end is taken from the second-last control point when
                // there are more than two points, otherwise from the origin connection's initial
                // point.
                PointF prevLastPoint = link.ControlPoints.Count > 2 ? link.ControlPoints[linkLastIndex - 1] :
                            link.OriginConnection.GetInitialPoint();

                if (arrangePoints)
                    link.EndPoint = foldedContainerDest.GetIntersection(foldedContainerDest.GetCenter(), prevLastPoint);
                link.DestinationConnection.SaveEndRelative(beginEndRel);
            }

            ContainerNode foldedContainerOrigin = ContainerNode.GetFoldedContainer(link.Origin);
            if (foldedContainerOrigin != null)
            {
                PointF nextFirstPoint = link.ControlPoints.Count > 2 ? link.ControlPoints[1] :
                             link.DestinationConnection.GetInitialPoint();
                if (arrangePoints)
                    link.StartPoint = foldedContainerOrigin.GetIntersection(foldedContainerOrigin.GetCenter(), nextFirstPoint);
                link.OriginConnection.SaveEndRelative(beginEndRel);
            }
        }
        /// <summary>
        /// Returns a copy of the polyline moved sideways by distance: the end points move along the
        /// perpendicular of their own segment, and each interior point moves by the sum of the
        /// perpendiculars of its two segments, which for a right-angle corner puts it distance away
        /// from both segments. Consecutive points must differ, since each perpendicular is divided
        /// by its length.
        /// </summary>
        private PointCollection ShiftPolyline(PointCollection points, int direction, float distance)
        {
            // direction: right: +1; left: -1
            int lastIndex = points.Count - 1;
            PointCollection shifts = new PointCollection(0);

            for (int i = 0; i <= lastIndex; i++)
            {
                if (i == 0)
                {
                    Vector first = new Vector(points[0], points[1]);
                    Vector vToLine = (direction == -1) ? Vector.Left(first) : Vector.Right(first);
                    vToLine = vToLine / vToLine.Length * distance;
                    shifts.Add(points[0] + vToLine);
                }
                else if (i == lastIndex)
                {
                    Vector last = new Vector(points[lastIndex - 1], points[lastIndex]);
                    Vector vToLine = (direction == -1) ? Vector.Left(last) : Vector.Right(last);
                    vToLine = vToLine / vToLine.Length * distance;
                    shifts.Add(points[lastIndex] + vToLine);
                }
                else
                {
                    Vector between = new Vector(points[i - 1], points[i]);
                    Vector next = new Vector(points[i], points[i + 1]);
                    Vector vToPrevLine = (direction == -1) ? Vector.Left(between) : Vector.Right(between);
                    vToPrevLine = vToPrevLine / vToPrevLine.Length * distance;
                    Vector vToNextLine = (direction == -1) ? Vector.Left(next) : Vector.Right(next);
                    vToNextLine = vToNextLine / vToNextLine.Length * distance;
                    shifts.Add(points[i] + (vToPrevLine + vToNextLine));
                }
            }

            return shifts;
        }

        /// <summary>
        /// For each principal link, places its repeats (links between the same nodes) on
        /// alternating sides. The loop shifts repeats from the principal's current points, so with
        /// an odd count the principal is first moved by half the padding. Example: padding p and
        /// three repeats: the principal ends at p/2 and the repeats at -p/2, 3p/2 and -3p/2, a
        /// layout symmetric around the original line.
        /// </summary>
        internal void PullApartRepeatingLinks(FCGraph graph)
        {
            foreach (AbstractFCLink link in graph.IgnoredLinksMap.Keys)
            {
                List<ILink> repeatLinks = graph.IgnoredLinksMap[link];
                DiagramLink diaLink = link.Owner as DiagramLink;
                if (diaLink == null) continue;

                // Offset from the principal link.
                float offset = RepeatingLinksPadding;

                // Start with counter-clock wise sliding.
                int sign = -1;

                // First pull apart the principal link.
                if (repeatLinks.Count % 2 == 1)
                {
                    PointCollection shiftedPts = ShiftPolyline(diaLink.ControlPoints, 1, RepeatingLinksPadding / 2);
                    diaLink.ControlPoints.Clear();
                    diaLink.ControlPoints.AddRange(shiftedPts);
                    diaLink.UpdateFromPoints(false);
                }

                 foreach (AbstractFCLink link2 in repeatLinks)
                {
                    DiagramLink diaLink2 = link2.Owner as DiagramLink;
                    if (diaLink2 == null) continue;

                    // Make sure the repeated link has the same shape and segment count
                    // as the principal link.
                    diaLink2.SegmentCount = diaLink.SegmentCount;
                    diaLink2.Shape = diaLink.Shape;
                    diaLink2.CascadeStartHorizontal = diaLink.CascadeStartHorizontal;

                    diaLink2.ControlPoints.Clear();
                    PointCollection shiftedPts = ShiftPolyline(diaLink.ControlPoints, sign, offset);
                    // A repeat running the opposite way gets the shifted points reversed, so its
                    // first point still sits at its own origin.
                    if (diaLink2.Origin == diaLink.Origin)
                        diaLink2.ControlPoints.AddRange(shiftedPts);
                    else
                        diaLink2.ControlPoints.AddRange(shiftedPts.Reverse());

                    diaLink2.UpdateFromPoints(false);

                    // Change the direction and increase the offset for every new link.
                    sign = -sign;
                    if (sign == -1)
                        offset += RepeatingLinksPadding;
				}
			}
        }

        /// <summary>
        /// Replaces the link's route with a five-point polyline around the origin node's top-left
        /// corner, using fixed offsets of 2 and 5 units from that corner.
        /// </summary>
        internal void SetRectangularSelfLoop(DiagramLink li, float sidePos, float nodeDist)
        {
            PointF nodeLoc = li.Origin.Bounds.Location;
            li.Shape = LinkShape.Polyline;
            li.ControlPoints.Clear();
            li.ControlPoints.Add(new PointF(nodeLoc.X, nodeLoc.Y + 2));
            li.ControlPoints.Add(new PointF(nodeLoc.X - 5, nodeLoc.Y + 2));
            li.ControlPoints.Add(new PointF(nodeLoc.X - 5, nodeLoc.Y - 5));
            li.ControlPoints.Add(new PointF(nodeLoc.X + 5, nodeLoc.Y - 5));
            li.ControlPoints.Add(new PointF(nodeLoc.X + 5, nodeLoc.Y));
            li.UpdateFromPoints(false);
        }

        internal void RegisterNodes(FCGraph graph)
        {
            foreach (AbstractFCNode node in graph.Nodes)
                RegisterNode(node);
        }

        internal void RegisterLinks(FCGraph graph)
        {
            foreach (AbstractFCLink link in graph.Links)
                RegisterLink(link);
        }

        /// <summary>
        /// Nodes excluded from layout or without an owner diagram node are not registered, so the
        /// LayoutNode callback never sees them.
        /// </summary>
        internal void RegisterNode(AbstractFCNode node)
        {
            if (node.IgnoreLayout) return;
            if (node.Owner == null) return;

            _processedNodes.Add(new CoupleObjectBounds(node.Owner, node.Bounds));
        }

        /// <summary>
        /// Stores the owner link; ProcessRegisteredObjects later treats every stored entry as a
        /// DiagramLink.
        /// </summary>
        internal void RegisterLink(AbstractFCLink link)
        {
            if (link.IgnoreLayout) return;
            _processedLinks.Add(link.Owner);
        }

        internal void RegisterLink(DiagramLink link)
        {
            if (link.IgnoreLayout) return;
            _processedLinks.Add(link);
        }

        /// <summary>
        /// Replays the registrations to the callbacks in registration order, all nodes first and
        /// then all links. The null checks cover a call made before any StartLayout has created the
        /// lists.
        /// </summary>
        internal void ProcessRegisteredObjects()
        {
            if (_processedNodes != null)
            {
                foreach (CoupleObjectBounds c in _processedNodes)
                    OnLayoutNode(c.Obj as DiagramNode, c.Bounds);
            }

            if (_processedLinks != null)
            {
                foreach (DiagramLink l in _processedLinks)
                    OnLayoutLink(l);
            }
        }

        /// <summary>
        /// Has effect only in MinimalArea placement: MinimalArea.Arrange packs the recorded
        /// component bounds using the margins and returns a target rectangle per component. Each
        /// graph, links included, is then translated by target minus current position.
        /// </summary>
        internal void ArrangeMinimalArea()
        {
            if (_multipleGraphsPlacement == MultipleGraphsPlacement.MinimalArea)
            {
                ArrayList al;
                MinimalArea.Arrange(_margins, _graphBounds, out al);

                foreach (CoupleObjectBounds c in al)
                {
                    FCGraph graph = c.Obj as FCGraph;
                    RectangleF graphRect = graph.GetBounds(true);

                    float xOffset = c.Bounds.X - graphRect.X;
                    float yOffset = c.Bounds.Y - graphRect.Y;

                    MoveGraph(graph, xOffset, yOffset);
                }
            }
        }

        internal void ArrangeSimple(FCGraph graph, Obvebex.MindFusion.Layout.Orientation orientation, float offset)
        {
            ArrangeSimple(graph, orientation, offset, new PointF(0, 0));
        }

        /// <summary>
        /// Lines the nodes up by center in the graph's node order, starting at the margin point and
        /// stepping offset each time. Example: horizontal, offset 30 and margin (0, 0) give centers
        /// at X 0, 30 and 60 with Y 0.
        /// </summary>
        internal void ArrangeSimple(FCGraph graph, Obvebex.MindFusion.Layout.Orientation orientation, float offset, PointF margin)
        {
            float x = margin.X;
            float y = margin.Y;

            foreach (AbstractFCNode node in graph.Nodes)
            {
                node.Center = new PointF(x, y);
                if (orientation == Obvebex.MindFusion.Layout.Orientation.Horizontal)
                    x += offset;
                else
                    y += offset;
            }
        }

        /// <summary>
        /// Works only on FCLink instances and skips links excluded from layout. With cascadingOnly,
        /// links that are not already cascading are left alone; otherwise the link is made
        /// cascading, optionally given deduplicated points, stripped of collinear middle points,
        /// and its start orientation is set from its first segment.
        /// </summary>
        internal static void SetLinkCascadingOrientation(AbstractFCLink link, bool cascadingOnly, bool setLinkUniquePts)
        {
            FCLink fCLink = link as FCLink;
            if (fCLink == null) return;
            if (fCLink.Link.IgnoreLayout) return;
            if (cascadingOnly && !(fCLink.Link.Shape == LinkShape.Cascading))
                return;

            fCLink.Link.Shape = LinkShape.Cascading;

            // Deduplicates a clone, so the link's own points change only when setLinkUniquePts is
            // true.
            PointList newPts = link.Points.Clone();
            newPts = Unique(newPts);
            if (setLinkUniquePts)
                SetPoints(link, newPts);// Sets unique points.

            RemoveMidleSegmentPoint(link, false);
            // Adjust the cascading orientation of the links.
            ResetLinkCascadingOrientation(fCLink);
        }
        /// <summary>
        /// The first segment counts as vertical when its X coordinates differ by at most e^-10
        /// (about 0.0000454), which sets CascadeStartHorizontal to false; any larger difference
        /// makes it true.
        /// </summary>
        internal static void ResetLinkCascadingOrientation(AbstractFCLink link)
        {
            FCLink lnk = link as FCLink;
            if (lnk == null)
                return;
            float error = (float)Math.Pow(Math.E, -10);
            PointF lnkPt1 = lnk.Link.ControlPoints[0];
            PointF lnkPt2 = lnk.Link.ControlPoints[1];

            if (Math.Abs(lnkPt1.X - lnkPt2.X) <= error)
                lnk.Link.CascadeStartHorizontal = false;
            else
                lnk.Link.CascadeStartHorizontal = true;

        }
        /// <summary>
        /// Same steps as the AbstractFCLink overload, but applied directly to a DiagramLink's
        /// control points.
        /// </summary>
        internal static void SetLinkCascadingOrientation(DiagramLink link, bool cascadingOnly, bool setLinkUniquePts)
        {
            if (link.IgnoreLayout) return;
            if (cascadingOnly && !(link.Shape == LinkShape.Cascading))
                return;
            link.Shape = LinkShape.Cascading;

            PointCollection origPoints = link.ControlPoints.Clone();
            origPoints = Unique(origPoints);
            if (setLinkUniquePts)
                SetPoints(link, origPoints);// Sets unique points.

            RemoveMidleSegmentPoint(link, false);
            // Adjust the cascading orientation of the links.
            ResetLinkCascadingOrientation(link);

        }
        /// <summary>
        /// Moves the ends of a polyline to its connection points.
        /// </summary>
        /// <param name="link"></param>
        internal static void PutEndsAtNodeBorders(DiagramLink link)
        {
            if (link.IgnoreLayout) return;

            PointCollection points;
            PointF P1;

            points = link.Origin.GetOutlinePoly();
            ResetPosition(true, points, link);
            PointF P = link.ControlPoints[0];
            link.ControlPoints[0] = IntersectOutlinePoints(points, P, link.ControlPoints[1], P);
            points = link.Destination.GetOutlinePoly();
            ResetPosition(false, points, link);
            P1 = link.ControlPoints[link.ControlPoints.Count - 1];
            link.ControlPoints[link.ControlPoints.Count - 1] = IntersectOutlinePoints(points, link.ControlPoints[link.ControlPoints.Count - 2], P1, P1);
        }

        /// <summary>
        /// Shifts a link's interior points. For a cascading link, the second and second-last points
        /// move along one axis only, so the first and last segments keep their orientation; the
        /// points between them move freely. For other shapes all interior points move.
        /// </summary>
        internal static void MoveInnerLinkPoints(AbstractFCLink link, float xToMove, float yToMove)
        {
            FCLink lnk = link as FCLink;
            if (lnk == null)
                return;
            int linkCount = lnk.Link.ControlPoints.Count;
            if (lnk.Link.Shape == LinkShape.Cascading)
            {
                // With a vertical start, the second point may move only in Y. An odd segment count
                // means the last segment is also vertical, so the second-last point moves in Y; an
                // even count means it is horizontal, so it moves in X.
                if (!lnk.Link.CascadeStartHorizontal)
                {
                    PointF pf = lnk.Link.ControlPoints[1];
                    pf.Y += yToMove;
                    lnk.Link.ControlPoints[1] = pf;
                    if (lnk.Link.SegmentCount % 2 != 0)
                    {
                        pf = lnk.Link.ControlPoints[linkCount - 2];
                        pf.Y += yToMove;
                        lnk.Link.ControlPoints[linkCount - 2] = pf;
                    }
                    else
                    {
                        pf = lnk.Link.ControlPoints[linkCount - 2];
                        pf.X += xToMove;
                        lnk.Link.ControlPoints[linkCount - 2] = pf;
                    }
                }
                else
                {
                    // Cascading start horizontal.
                    PointF pt = lnk.Link.ControlPoints[1];
                    pt.X += xToMove;
                    lnk.Link.ControlPoints[1] = pt;
                    if (lnk.Link.SegmentCount % 2 != 0)
                    {
                        pt = lnk.Link.ControlPoints[linkCount - 2];
                        pt.X += xToMove;
                        lnk.Link.ControlPoints[linkCount - 2] = pt;
                    }
                    else
                    {
                        pt = lnk.Link.ControlPoints[linkCount - 2];
                        pt.Y += yToMove;
                        lnk.Link.ControlPoints[linkCount - 2] = pt;
                    }
                }
                LoopInternalLinkPts(lnk, xToMove, yToMove, 2, linkCount - 2);
            }
            else
            {
                //Internal points for polyline.
                LoopInternalLinkPts(lnk, xToMove, yToMove, 1, linkCount - 1);
            }

        }

        /// <summary>
        /// Translates control points from strtLoop up to, but not including, endLoop; an empty
        /// range changes nothing.
        /// </summary>
        private static void LoopInternalLinkPts(AbstractFCLink link, float xOffset, float yOffset,
            int strtLoop, int endLoop)
        {
            FCLink lnk = link as FCLink;
            if (lnk == null)
                return;
            for (int i = strtLoop; i < endLoop; i++)
            {
                PointF apf = lnk.Link.ControlPoints[i];
                apf.X += xOffset;
                apf.Y += yOffset;
                lnk.Link.ControlPoints[i] = apf;
            }
        }
        /// <summary>
        /// For a horizontal segment sp to ep, finds where the horizontal line through pf crosses
        /// each outline edge between consecutive outline points, keeps crossings inside the edge's
        /// X range, and returns the one nearest pf.X at pf.Y. A vertical segment works the same way
        /// with the axes swapped. Without any crossing, pf is returned unchanged.
        /// </summary>
        internal static PointF IntersectOutlinePoints(PointCollection segmentPoints, PointF sp, PointF ep, PointF pf)
        {
            ArrayList alst = new ArrayList();
            float error = (float)Math.Pow(Math.E, -12);
            if (IsSegmentHozizontalCascadinStyle(sp, ep))
            {
                for (int i = 0; i < segmentPoints.Count - 1; i++)
                {
                    PointF tPF1 = segmentPoints[i];
                    PointF tPF2 = segmentPoints[(i + 1) % segmentPoints.Count];
                    float interPolateX;
                    if (LinkOperations.LagrangeInterpolation(true, tPF1, tPF2, pf, out interPolateX))
                    {
                        if (IsInSegment(tPF1, tPF2, interPolateX, true))
                            alst.Add(interPolateX);
                    }
                }
                if (alst.Count > 0)
                {
                    float closestPoint = Math.Abs((float)alst[0] - pf.X);
                    float retX = (float)alst[0];
                    foreach (float interPolateX in alst)
                    {
                        if (Math.Abs(interPolateX - pf.X) < closestPoint)
                        {
                            closestPoint = Math.Abs(interPolateX - pf.X);
                            retX = interPolateX;
                        }


                    }
                    return new PointF(retX, pf.Y);
                }

            }
            else
            {
                for (int i = 0; i < segmentPoints.Count - 1; i++)
                {
                    PointF tPF1 = segmentPoints[i];
                    PointF tPF2 = segmentPoints[(i + 1) % segmentPoints.Count];
                    float interPolateY;
                    if (LinkOperations.LagrangeInterpolation(false, tPF1, tPF2, pf, out interPolateY))
                        if (IsInSegment(tPF1, tPF2, interPolateY, false))
                            alst.Add(interPolateY);
                }
                if (alst.Count > 0)
                {
                    float closestPoint = Math.Abs((float)alst[0] - pf.Y);
                    float retY = (float)alst[0];
                    foreach (float interPolateY in alst)
                        if (Math.Abs(interPolateY - pf.Y) < closestPoint)
                        {
                            closestPoint = Math.Abs(interPolateY - pf.Y);
                            retY = interPolateY;
                        }
                    return new PointF(pf.X, retY);
                }
            }
            return pf;
        }

        /// <summary>
        /// Inclusive range check: the value lies between the segment's two X (or Y) coordinates,
        /// ends included, in either order.
        /// </summary>
        internal static bool IsInSegment(PointF spSgmnt, PointF epSgmnt, float checkPnt, bool xFlag)
        {
            if (xFlag)
                return (((checkPnt - Math.Min(spSgmnt.X, epSgmnt.X)) >= 0) &&
                ((checkPnt - Math.Max(spSgmnt.X, epSgmnt.X)) <= 0));
            else
                return (((checkPnt - Math.Min(spSgmnt.Y, epSgmnt.Y)) >= 0) &&
                ((checkPnt - Math.Max(spSgmnt.Y, epSgmnt.Y)) <= 0));
        }

        /// <summary>
        /// Finds the outline's lowest and highest coordinate across the end segment's direction (Y
        /// for a horizontal segment, X for a vertical one). If the end point lies beyond that
        /// range, it is replaced by the extreme point and the neighbouring point takes the same
        /// coordinate, keeping the segment axis-aligned. Example: horizontal end segment at Y 50
        /// with an outline spanning Y 10 to 40 moves both points to Y 40.
        /// </summary>
        internal static void ResetPosition(bool orgnFlag, PointCollection segmentPoints, DiagramLink link)
        {
            int startIdx = 0;
            int endIdx = 1;
            if (!orgnFlag)
            {
                startIdx = link.ControlPoints.Count - 1;
                endIdx = link.ControlPoints.Count - 2;
            }

            PointF pt1 = link.ControlPoints[startIdx];
            PointF pt2 = link.ControlPoints[endIdx];

            bool hozFlag = IsSegmentHozizontalCascadinStyle(pt1, pt2);

            // Only one coordinate of pMin and pMax is updated in the loop; the other is kept from
            // the first outline point, and the whole point is what gets assigned below.
            PointF pMax = segmentPoints[0];
            PointF pMin = segmentPoints[0];

            for (int i = 1; i < segmentPoints.Count - 1; i++)
            {
                PointF pt = segmentPoints[i];

                if (hozFlag)
                {
                    if (pMin.Y > pt.Y)
                        pMin.Y = pt.Y;
                    if (pMax.Y < pt.Y)
                        pMax.Y = pt.Y;
                }
                else
                {
                    if (pMin.X > pt.X)
                        pMin.X = pt.X;
                    if (pMax.X < pt.X)
                        pMax.X = pt.X;
                }
            }
            if (!hozFlag)
            {
                // Strictly inside the range means nothing changes; a point exactly on the minimum
                // or maximum also falls through without change.
                if ((pt1.X > pMin.X) && (pt1.X < pMax.X))
                    return;

                if (pt1.X < pMin.X)
                {
                    link.ControlPoints[startIdx] = pMin;
                    pt2.X = pMin.X;
                    link.ControlPoints[endIdx] = pt2;
                }
                else if (pt1.X > pMax.X)
                {
                    link.ControlPoints[startIdx] = pMax;
                    pt2.X = pMax.X;
                    link.ControlPoints[endIdx] = pt2;
                }
                else { }
            }
            else
            {
                if ((pt1.Y > pMin.Y) && (pt1.Y < pMax.Y))
                    return;

                if (pt1.Y < pMin.Y)
                {
                    link.ControlPoints[startIdx] = pMin;
                    pt2.Y = pMin.Y;
                    link.ControlPoints[endIdx] = pt2;
                }
                else if (pt1.Y > pMax.Y)
                {
                    link.ControlPoints[startIdx] = pMax;
                    pt2.Y = pMax.Y;
                    link.ControlPoints[endIdx] = pt2;
                }
                else { }
            }
        }

        /// <summary>
        /// Anything whose X coordinates differ by more than 0.01 counts as horizontal, diagonal
        /// segments included.
        /// </summary>
        internal static bool IsSegmentHozizontalCascadinStyle(PointF pt1, PointF pt2)
        {
            if (Math.Abs(pt1.X - pt2.X) <= .01f)
                return false;
            else
                return true;
        }

        internal static void ResetLinkCascadingOrientation(DiagramLink link)
        {
            float error = (float)Math.Pow(Math.E, -10);
            PointF pt1 = link.ControlPoints[0];
            PointF pt2 = link.ControlPoints[1];

            if (Math.Abs(pt1.X - pt2.X) <= error)
                link.CascadeStartHorizontal = false;
            else
                link.CascadeStartHorizontal = true;

        }

        /// <summary>
        /// Removes the middle point of any triple whose outer points share X but not Y, or share Y
        /// but not X. Example: (0,0), (0,5), (0,10) loses (0,5). The test reads the link's current
        /// points while removals go to the copy, so one removal does not affect the next test.
        /// </summary>
        internal static void RemoveMidleSegmentPoint(ILink link, bool uniq)
        {
            PointList pList = link.Points.Clone();
            if (uniq)
            {
                SetPoints(link, Unique(pList));// Sets unique points.
                pList = link.Points.Clone();
            }

            float error = (float)Math.Pow(Math.E, -10);
            for (int i = 0; i < link.Points.Count - 2; i++)
            {
                if ((Math.Abs(link.Points[i].X - link.Points[i + 2].X) < error)
                        && (Math.Abs(link.Points[i].Y - link.Points[i + 2].Y) > error) ||
                    ((Math.Abs(link.Points[i].Y - link.Points[i + 2].Y) < error) &&
                        Math.Abs(link.Points[i].X - link.Points[i + 2].X) > error))
                    pList.Remove(link.Points[i + 1]);
            }
            // A link left with two points gets its midpoint inserted twice, giving three segments
            // with a zero-length middle one.
            if (pList.Count == 2)
            {
                PointF pf1 = PointOperations.MiddlePoint(pList[0], pList[1]);
                pList.Insert(1, pf1);
                pList.Insert(1, pf1);
            }
            SetPoints(link, pList);
        }

        /// <summary>
        /// Copies the points into an ArrayList because ILink.SetPoints takes that type.
        /// </summary>
        internal static void SetPoints(ILink link, PointList ptsCllctn)
        {
            ArrayList pToPass = new ArrayList();

            for (int i = 0; i < ptsCllctn.Count; i++)
                pToPass.Add(ptsCllctn[i]);
            link.SetPoints(pToPass);
        }

        /// <summary>
        /// Keeps the first point, the last point and the first occurrence of each interior point,
        /// compared by exact equality; interior points equal to the first or last are dropped.
        /// Example: A, B, B, C starts as A, C, gains B, then C is moved to the end, giving A, B, C.
        /// The input needs at least one point.
        /// </summary>
        internal static PointList Unique(PointList ptsCllctn)
        {
            int index;
            PointList uniquePts = new PointList(0);
            uniquePts.Add(ptsCllctn[0]);
            uniquePts.Add(ptsCllctn[ptsCllctn.Count - 1]);
            for (int i = 1; i < ptsCllctn.Count - 1; i++)
            {
                index = IndexOf(uniquePts, ptsCllctn[i]);
                if (index >= 0)
                    continue;
                uniquePts.Add(ptsCllctn[i]);
            }
            PointF pTemp = uniquePts[1];
            uniquePts.RemoveAt(1);
            uniquePts.Add(pTemp);
            return uniquePts;
        }

        /// <summary>
        /// Same steps as the PointList overload, for a PointCollection.
        /// </summary>
        internal static PointCollection Unique(PointCollection ptsCllctn)
        {
            int index;
            PointCollection uniquePts = new PointCollection(0);
            uniquePts.Add(ptsCllctn[0]);
            uniquePts.Add(ptsCllctn[ptsCllctn.Count - 1]);
            for (int i = 1; i < ptsCllctn.Count - 1; i++)
            {
                index = IndexOf(uniquePts, ptsCllctn[i]);
                if (index >= 0)
                    continue;
                uniquePts.Add(ptsCllctn[i]);
            }
            PointF pTemp = uniquePts[1];
            uniquePts.RemoveAt(1);
            uniquePts.Add(pTemp);
            return uniquePts;
        }

        /// <summary>
        /// Exact float equality, so points differing by any rounding amount count as distinct.
        /// </summary>
        internal static int IndexOf(PointCollection ptsCllctn, PointF pt)
        {
            for (int i = 0; i < ptsCllctn.Count; i++)
                if (ptsCllctn[i] == pt)
                    return i;
            return -1;
        }

        internal static int IndexOf(PointList ptsCllctn, PointF pt)
        {
            for (int i = 0; i < ptsCllctn.Count; i++)
                if (ptsCllctn[i] == pt)
                    return i;
            return -1;
        }

        /// <summary>
        /// Same rules as the ILink overload, plus one more: if three points remain and the first
        /// equals the third, the middle point is doubled so the link has four points.
        /// </summary>
        internal static void RemoveMidleSegmentPoint(DiagramLink link, bool uniq)
        {
            PointCollection pList = link.ControlPoints.Clone();
            if (uniq)
                SetPoints(link, Unique(pList));// Sets unique points.

            float error = (float)Math.Pow(Math.E, -10);
            for (int i = 0; i < link.ControlPoints.Count - 2; i++)
            {
                if ((Math.Abs(link.ControlPoints[i].X - link.ControlPoints[i + 2].X) < error)
                        && (Math.Abs(link.ControlPoints[i].Y - link.ControlPoints[i + 2].Y) > error) ||
                    ((Math.Abs(link.ControlPoints[i].Y - link.ControlPoints[i + 2].Y) < error) &&
                        Math.Abs(link.ControlPoints[i].X - link.ControlPoints[i + 2].X) > error))
                    pList.Remove(link.ControlPoints[i + 1]);
            }
            if (pList.Count == 2)
            {
                PointF pf1 = PointOperations.MiddlePoint(pList[0], pList[1]);
                pList.Insert(1, pf1);
                pList.Insert(1, pf1);
            }
            //Removing midle control points for cascading links.
            if (pList.Count == 3 && pList[0] == pList[2])
            {
                PointF p = pList[1];
                pList.Insert(1, p);
            }
            SetPoints(link, pList);
        }

        /// <summary>
        /// Assigns the points and then calls UpdateFromPoints(true) so the link refreshes from
        /// them.
        /// </summary>
        private static void SetPoints(DiagramLink link, PointCollection points)
        {
            link.Points = points;
            link.UpdateFromPoints(true);
        }

        /// <summary>
        /// Links between two different nodes become cascading with automatic orientation; a
        /// self-loop becomes a three-segment cascading link. Anything other than an FCLink is
        /// ignored.
        /// </summary>
        internal static void SetOrthogonal(ILink link)
        {
            FCLink lnk = link as FCLink;
            if (lnk == null) return;

            PointF pt1 = lnk.Link.ControlPoints[0];
            PointF pt2 = lnk.Link.ControlPoints[lnk.Link.ControlPoints.Count - 1];


            if (lnk.Origin != lnk.Destination)
            {
                lnk.Link.Shape = LinkShape.Cascading;
                lnk.Link.CascadeOrientation = Diagramming.Orientation.Auto;
            }
            else
            {
                lnk.Link.SegmentCount = 3;
                lnk.Link.Shape = LinkShape.Cascading;
            }
        }
        /// <summary>
        /// Same shape change as SetOrthogonal, but then restores the original first and last
        /// control points so the ends stay where they were. The last index is read again because
        /// the shape change can alter the point count.
        /// </summary>
        internal static void SetOrthogonalFixEnds(ILink link)
        {
            FCLink lnk = link as FCLink;
            if (lnk == null) return;

            PointF pt1 = lnk.Link.ControlPoints[0];
            PointF pt2 = lnk.Link.ControlPoints[lnk.Link.ControlPoints.Count - 1];
            if (lnk.Origin != lnk.Destination)
            {
                lnk.Link.Shape = LinkShape.Cascading;
                lnk.Link.CascadeOrientation = Diagramming.Orientation.Auto;
            }
            else
            {
                lnk.Link.SegmentCount = 3;
                lnk.Link.Shape = LinkShape.Cascading;
            }

            //Rounded numbers.
            lnk.Link.ControlPoints[0] = pt1;
            lnk.Link.ControlPoints[lnk.Link.ControlPoints.Count - 1] = pt2;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the method called at the beginning of each arranging stage.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public virtual LayoutProgress Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                _progress = value;
            }
        }

        /// <summary>
        /// Gets or sets the method called for each arranged node.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public virtual LayoutNode LayoutNode
        {
            get
            {
                return _layoutNode;
            }
            set
            {
                _layoutNode = value;
            }
        }


        /// <summary>
        /// Gets or sets the method called for each arranged link.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public virtual LayoutLink LayoutLink
        {
            get
            {
                return _layoutLink;
            }
            set
            {
                _layoutLink = value;
            }
        }

        /// <summary>
		/// Specifies how to position multiple independent graphs in the diagram.
        /// </summary>
        [Category("Settings")]
        [Description("Indicates how multiple independent graphs in the diagram should be positioned relatively to each other.")]
        [DefaultValue(typeof(MultipleGraphsPlacement), "Horizontal")]
        public MultipleGraphsPlacement MultipleGraphsPlacement
        {
            get
            {
                return _multipleGraphsPlacement;
            }
            set
            {
                _multipleGraphsPlacement = value;
            }
        }

        /// <summary>
        /// Gets or sets the distance between the arranged content and the top-left point of the diagram bounds.
        /// </summary>
        [Category("Settings")]
        [Description("The distance between the top-left corner of the smallest rectangle containing the arranged diagram and the top-left point of the document bounds.")]
        [TypeConverter(typeof(SizeFConverter))]
        public SizeF Margins
        {
            get
            {
                return _margins;
            }
            set
            {
                _margins = value;
            }
        }

        /// <summary>
        /// Follows the ShouldSerialize and Reset naming pattern used by designer serialization,
        /// because Margins has no constant DefaultValue attribute.
        /// </summary>
        private bool ShouldSerializeMargins()
        {
            return !_margins.Equals(DefaultMarginValue);
        }

        private void ResetMargins()
        {
            _margins = DefaultMarginValue;
        }

        /// <summary>
        /// Specifies whether the node disposition within groups is kept intact.
        /// </summary>
        [Category("Settings")]
        [Description("A flag specifying whether the node disposition within groups is kept intact.")]
        [DefaultValue(false)]
        public bool KeepGroupLayout
        {
            get
            {
                return _keepGroupLayout;
            }
            set
            {
                _keepGroupLayout = value;
            }
        }

        /// <summary>
        /// Subclasses can override this to force or ignore group handling in StartLayout and
        /// EndLayout, independent of the public KeepGroupLayout property.
        /// </summary>
        internal virtual bool EffectiveKeepGroupLayout
        {
            get
            {
                return _keepGroupLayout;
            }
        }

        /// <summary>
        /// Specifies how to align links to the anchor points of nodes.
        /// </summary>
        [Category("Settings")]
        [Description("Specifies how to align links to the anchor points of nodes.")]
        [DefaultValue(typeof(Anchoring), "Ignore")]
        public Anchoring Anchoring
        {
            get
            {
                return _anchoring;
            }
            set
            {
                _anchoring = value;
            }
        }

        /// <summary>
        ///Specifies whether the layout should increase the diagram bounds to fit the arranged content.
        /// </summary>
        [Category("Settings")]
        [Description("Specifies whether the layout should increase the diagram bounds to fit the arranged content.")]
        [DefaultValue(true)]
        public bool GrowToFit { get; set; }

        /// <summary>  
        ///Specifies the distance between a repeating link and the one it cascades.
        /// </summary>
        [DefaultValue(2f)]
        public float RepeatingLinksPadding { get; set; }

        #endregion
    }
}
