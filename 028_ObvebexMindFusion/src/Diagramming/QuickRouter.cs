using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;

using Obvebex.MindFusion.Graphs;
using PointF = System.Drawing.PointF;

namespace Obvebex.MindFusion.Diagramming
{
	// Rectangular routing, avoiding item overlaps
	[TypeConverter(typeof(LinkRouterConverter))]
	public class QuickRouter : Obvebex.MindFusion.Diagramming.ILinkRouter
	{
		private Obvebex.MindFusion.Diagramming.Diagram diagram;

		private Granularity granularity = Granularity.CoarseGrained;
		private float turnCost = 50;
		private float uBendMaxLen = 30;

		public QuickRouter()
		{
		}

		public QuickRouter(Obvebex.MindFusion.Diagramming.Diagram diagram)
		{
			this.diagram = diagram;
		}

		public bool RouteLink(
			Obvebex.MindFusion.Diagramming.DiagramLink link, 
			ConnectionPoint originConnection, ConnectionPoint destinationConnection, 
			bool nowCreating)
		{
			// The tree is built from the diagram on every call, so a single route reflects the
			// diagram as it is now.
			RoutingTree routingTree = RoutingTree.CreateRoutingTree(diagram, granularity, turnCost, uBendMaxLen);
            // Passing null descriptors makes the overload write the points to the link straight
            // away.
            List<Tile> path = RouteLink(link, routingTree, null, originConnection, destinationConnection, nowCreating);
			return (path != null);	// success with routing?
		}

		public void RouteAllLinks()
		{
			RouteLinks(diagram.Links);
		}

        public DiagramLinkCollection RouteLinks(DiagramLinkCollection links)
        {
            RoutingTree routingTree = RoutingTree.CreateRoutingTree(
                diagram, granularity, turnCost, uBendMaxLen);
            List<PathDescriptor> descriptors = new List<PathDescriptor>();
            List<List<Segment>> paths = new List<List<Segment>>();

            // This pass only collects descriptors; no link points are written here.
            foreach (DiagramLink link in links)
            {
				RouteLink(link, routingTree, descriptors, link.OriginConnection, link.DestinationConnection, false);
            }

            foreach (PathDescriptor descriptor in descriptors)
            {
                // Segments are built for every path before splitting, since splitting compares
                // segments across different links.
                List<Segment> route = routingTree.AssignRouteSegments(
                    descriptor.alignedStart, descriptor.alignedEnd, descriptor.path);
                descriptor.segments = route;
                paths.Add(route);
            }

            if (diagram.RoutingOptions.AvoidOverlaps)
            {
                SplitPaths(paths, true);
                // This pass reads Interval from horizontal neighbors whose positions the first
                // pass may already have moved.
                SplitPaths(paths, false);
            }

            foreach(PathDescriptor descriptor in descriptors)
            {
                DiagramLink link = descriptor.link;
                PointF startPoint = link.ControlPoints[0], endPoint = link.ControlPoints[link.ControlPoints.Count - 1];
                List<DPoint> points = routingTree.AssignRoutePoints(
                    descriptor.alignedStart, descriptor.alignedEnd, descriptor.segments);
                // The routed end points are replaced with the link's own first and last control
                // points, which the aligned start and end may differ from.
                points[0] = new DPoint(startPoint);
                points[points.Count - 1] = new DPoint(endPoint);
                SetLinkPoints(link, points.ToArray());
            }

            diagram.Invalidate();

			return null;
        }

        /// <summary>
        /// Spaces apart the interior segments of one direction that share a position and overlap
        /// along their length. Each group is spread inside the lane all its members share, and the
        /// perpendicular neighbors are resized so every path stays connected.
        /// </summary>
        private void SplitPaths(List<List<Segment>> paths, bool horizontal)
        {
            // make a list of (horizontal / vertical) segments
            List<Segment> allSegments = new List<Segment>();
            foreach (List<Segment> path in paths)
            {
                foreach (Segment segment in path)
                    if (segment.horizontal == horizontal)
                        allSegments.Add(segment);
            }

            // sort them by position
            allSegments.Sort(new PositionComparer());

            // split segments that are in the same lane and have the same position
            double curPosition = double.MinValue;
            List<Segment> coincidentSegments = new List<Segment>();
            // Runs one step past the end with a null segment, so the last run of equal positions
            // is also handled.
            for (int i = 0, count = allSegments.Count; i <= count; i++)
            {
                Segment segment = (i < count) ? allSegments[i] : null;

                // handle the accumulated coincident segments if the next segment
                // belongs to a different lane than they do (or there are no more segments)
                if (segment == null || segment.position != curPosition)
                {
                    // A lone segment at a position has nothing to be spaced from.
                    if (coincidentSegments.Count > 1)
                    {
                        // divide them into neighbor groups - sets of segments that must be split
                        List<List<Segment>> neighborGroups = GetSplitGroups(coincidentSegments);

                        // process each neighbor group
                        foreach (List<Segment> neighbors in neighborGroups)
                        {
                            if (neighbors.Count < 2)
                                continue;

                            // sort them
                            double originalPosition = neighbors[0].position;
                            neighbors.Sort(new NeighborComparer());

                            // determine the common free lane interval that spaces the neighbors
                            double start = double.MinValue;
                            double end = double.MaxValue;
                            foreach (Segment neighbor in neighbors)
                            {
                                // The shared lane is the intersection of all member lanes.
                                start = Math.Max(start, neighbor.minPos);
                                end = Math.Min(end, neighbor.maxPos);
                            }
                            if (start >= end)
                                continue;	// no free lane space - leave the segments be

                            // divide the free lane interval into equal spaces between the 
                            // free lane boundaries and the positions where the first and the
                            // last neighbors must be placed
                            double center = (start + end) / 2;
                            double interval = (end - start) / 2;
                            // Spread is capped at 3 mm per gap and at half the lane width. E.g.
                            // lane 0..40 with 4 members and mm = 1: interval 20, required min(20,
                            // 9) = 9, space 3. An original position of 10 gives 5.5, 8.5, 11.5,
                            // 14.5.
                            double requiredInterval = Math.Min(interval, (neighbors.Count - 1) * 3 * mm);
                            double space = requiredInterval / (neighbors.Count - 1);
                            // The group stays centered on its old position when the first member
                            // lands at least one space past the lane start and the last member at
                            // least one space before the lane end. Otherwise it is
                            // centered in the lane; e.g. original 2 in the example above gives
                            // 15.5 to 24.5.
                            double curPos = (originalPosition - requiredInterval / 2 >= start + space &&
                                    originalPosition + requiredInterval / 2 <= end - space) ? 
                                    originalPosition - requiredInterval / 2 :
                                    center - requiredInterval / 2;
                            foreach (Segment neighbor in neighbors)
                            {
                                // Moving a segment by delta lengthens the previous segment by
                                // delta and shortens the next one by delta, so the bends beyond
                                // them keep their coordinates. E.g. moving from 10 to 12 adds 2 to
                                // prev and takes 2 from next.
                                double delta = curPos - neighbor.position;
                                neighbor.position = curPos;
                                Segment prev = neighbor.containingPath[neighbor.pathIndex - 1];
                                Segment next = neighbor.containingPath[neighbor.pathIndex + 1];
                                prev.length += delta;
                                next.length -= delta;

                                curPos += space;
                            }
                        }
                    }
                    coincidentSegments.Clear();
                }

                if (segment != null)
                {
                    curPosition = segment.position;
                    // interior segments are the only segments that participate
                    // in splitting operations (they have no fixed position)
                    if (segment.pathIndex > 0 && segment.pathIndex < segment.containingPath.Count - 1)
                        coincidentSegments.Add(segment);
                }
            }
        }

		/// <summary>
		/// Returns null when there is no tree, when either end has no free tile, or when neither
		/// search finds a path. With null descriptors the link's points are set immediately;
		/// otherwise the path is queued and the link's points are not set here.
		/// </summary>
		internal List<Tile> RouteLink(
			Obvebex.MindFusion.Diagramming.DiagramLink link, RoutingTree routingTree, List<PathDescriptor> descriptors,
			ConnectionPoint originConnection, ConnectionPoint destinationConnection, 
			bool nowCreating)
        {
            if (routingTree == null)
                return null;

            link.InitRoute(diagram.RoutingOptions, nowCreating, 
						originConnection, destinationConnection);
                
            // locate (possibly aligned) start tiles for the path
            DPoint alignedStart;
            // Start and end points are read from the control points only after InitRoute has run.
            DPoint startPoint = new DPoint(link.ControlPoints[0]);
            DiagramNode origin = link.Origin;
            // A link without an origin node passes DRect.Empty instead of node bounds.
            Tile startTile = routingTree.GetFreeTile(startPoint,
                (origin != null) ? new DRect(origin.GetRotatedBounds()) : DRect.Empty,
                out alignedStart);

            // if no free start tiles found - exit
			if (startTile == null)
                return null;

            // locate (possibly aligned) end tiles for the path
            DPoint alignedEnd;
            DPoint endPoint = new DPoint(link.ControlPoints[link.ControlPoints.Count - 1]);
            DiagramNode destination = link.Destination;
            Tile endTile = routingTree.GetFreeTile(endPoint,
                (destination != null) ? new DRect(destination.GetRotatedBounds()) : DRect.Empty,
                out alignedEnd);

            // if no free end tiles found - exit
			if (endTile == null)
                return null;
 
            // The simple route is tried first; the full search runs only when it returns null.
            List<Tile> path = routingTree.FindSimpleRoute(startTile, alignedStart, endTile, alignedEnd);
            if (path == null)
                    path = routingTree.Route(startTile, alignedStart, endTile, alignedEnd);

            // finally assign points 
            if (path != null)
            {
                // Corner tiles are trimmed before points or descriptors are built, so both routing
                // modes use the same path.
                RemoveCornerTiles(path, alignedStart, alignedEnd);

                if (descriptors == null)
                {
                    List<DPoint> pathPoints = routingTree.AssignRoutePoints(alignedStart, alignedEnd, path);
                    pathPoints[0] = startPoint;
                    pathPoints[pathPoints.Count - 1] = endPoint;
					SetLinkPoints(link, pathPoints.ToArray());
                }
                else
                {
                    descriptors.Add(new PathDescriptor(link, path, alignedStart, alignedEnd));
                }
            }

            return path;
        }

        // if the tiles that contain the start and the end points
        // are the same as the tiles into which the path must be aligned
        // then we need to remove these tiles from the path
        private static void RemoveCornerTiles(IList<Tile> path, DPoint startPoint, DPoint endPoint)
        {
            // Each end needs at least two tiles. The count is checked again after the first
            // removal because a two-tile path may have dropped to one.
            if (path.Count < 2) return;
            if (path[0].IsCorner(startPoint) && path[1].DRect.Contains(startPoint))
                path.RemoveAt(0);

            if (path.Count < 2) return;
            int last = path.Count - 1;
            if (path[last].IsCorner(endPoint) && path[last - 1].DRect.Contains(endPoint))
                path.RemoveAt(last);
        }

		internal static void SetLinkPoints(DiagramLink link, params DPoint[] points)
		{
			// convert the points to Bezier bends if bezier link shape was set
			PointCollection linkPoints = new PointCollection(0);
			foreach(DPoint point in points)
				linkPoints.Add(point.ToPointF());
            // A two-point cascading link gets its end point repeated, giving three points.
            if (link.Shape == LinkShape.Cascading && points.Length == 2)
                linkPoints.Add(linkPoints[linkPoints.Count - 1]);
			if (link.Shape == Obvebex.MindFusion.Diagramming.LinkShape.Bezier)
				linkPoints = Obvebex.MindFusion.Diagramming.InternalUtils.ConvertPolylineToBezier(linkPoints);

			link.SetPoints(link.Shape, linkPoints);
			// Raised after SetPoints, so handlers see the new points.
			link.RaiseRouted();
		}

        /// <summary>
        /// Groups segments whose extents overlap directly or through a chain: if A overlaps B and B
        /// overlaps C, all three are in one group even when A and C do not touch. Every pair is
        /// checked, n(n-1)/2 tests.
        /// </summary>
        private static List<List<Segment>> GetSplitGroups(List<Segment> segments)
        {
            Graph graph = new Graph();
            List<Vertex> vertices = new List<Vertex>();
            Dictionary<Vertex, Segment> segForVertex = new Dictionary<Vertex, Segment>();
            foreach (Segment segment in segments)
            {
                Vertex vertex = new Vertex();
                vertices.Add(vertex);
                graph.Vertices.Add(vertex);
                segForVertex[vertex] = segment;
            }

            for (int i = 0; i < segments.Count - 1; i++)
                for (int j = i + 1; j < segments.Count; j++)
                {
                    double[] interval1 = segments[i].Interval, interval2 = segments[j].Interval;
                    if (IntervalsIntersect(interval1, interval2))
                        graph.AddEdge(vertices[i], vertices[j]);
                }

            Graph[] connectedComponents = graph.GetConnectedComponents();
            List<List<Segment>> segmentGroups = new List<List<Segment>>();
            foreach (Graph component in connectedComponents)
            {
                List<Segment> segmentGroup = new List<Segment>();
                foreach (Vertex vertex in component.Vertices)
                    segmentGroup.Add(segForVertex[vertex]);
                segmentGroups.Add(segmentGroup);
            }

            return segmentGroups;
        }

        internal static bool IntervalsIntersect(double[] i1, double[] i2)
        {
            // Intervals that only touch at an end do not count; {0,10} and {10,20} give false,
            // while {0,10} and {9,20} give true.
            if (i1[0] >= i2[1]) return false;
            if (i2[0] >= i1[1]) return false;
            return true;
        }

        public Diagram Diagram
        {
            get { return diagram; }
            set { diagram = value; }
        }

        internal double mm
        {
            // One millimeter in the diagram's measure unit; splitting uses three of these per gap.
            get { return Constants.GetMillimeter(diagram.MeasureUnit); }
        }

        public Granularity Granularity
        {
            get { return granularity; }
            set { granularity = value; }
        }

        public float TurnCost
        {
            get { return turnCost; }
            set { turnCost = value; }
        }

        public float UBendMaxLen
        {
            get { return uBendMaxLen; }
            set { uBendMaxLen = value; }
        }
    }

    // holds the necessary information so that segments can be assigned to path outlines after splitting
    internal class PathDescriptor
    {
        public DiagramLink link;
        public List<Tile> path;
        public DPoint alignedStart, alignedEnd;
        /// <summary>
        /// Set only after every link has a tile path. SplitPaths then edits these same segment
        /// objects in place.
        /// </summary>
        public List<Segment> segments;

        public PathDescriptor(DiagramLink link, List<Tile> path, DPoint alignedStart, DPoint alignedEnd)
        {
            this.link = link;
            this.path = path;
            this.alignedStart = alignedStart;
            this.alignedEnd = alignedEnd;
        }
    }

    // sorts segments by position
    internal class PositionComparer : IComparer<Segment>
    {
        public int Compare(Segment x, Segment y)
        {
            // Equal positions compare as 0, so Sort may leave them in any order; SplitPaths only
            // relies on equal positions being adjacent.
            if (x.position < y.position)
                return -1;
            else if (x.position > y.position)
                return 1;
            else return 0;
        }
    }

    // sorts coincident segments that are neighbors (have the same position and same lane)
    internal class NeighborComparer : IComparer<Segment>
    {
        public int Compare(Segment s1, Segment s2)
        {
            // The same instance must compare as 0, since Sort may compare an item with itself.
            if (s1 == s2)
                return 0;

            // if lanes are different, sort by lane
            int lane1 = GetSortLane(s1);
            int lane2 = GetSortLane(s2);
            if (lane1 != lane2)
                return lane1.CompareTo(lane2);

            // if lanes are the same, determine order by moving all segments away from closest lane boundary
            double min1 = MinSide(s1);
            double min2 = MinSide(s2);
            // Lane -1 sorts by MinSide descending and lane 1 ascending; lane 0 skips this step.
            if (lane1 == -1 && min1 != min2) return -min1.CompareTo(min2);
            if (lane1 == 1 && min1 != min2) return min1.CompareTo(min2);
            
            // if this doesn't help, compare "secondary" lanes
            int subLane1 = GetSecondaryLane(s1);
            int subLane2 = GetSecondaryLane(s2);
            if (subLane1 != subLane2)
                return subLane1.CompareTo(subLane2);

            // if all else fails, sort by opposite lane boundary, so wider lanes go first
            // (otherwise they would not space apart properly)
            double max1 = MaxSide(s1);
            // Multiplying by subLane reverses the order for secondary lane -1 and gives 0 for
            // secondary lane 0.
            return MaxSide(s2).CompareTo(max1) * subLane1;
        }

        /// <summary>
        /// Looks at the previous segment for a non-negative length and at the next one for a
        /// negative length. Returns -1 when that neighbor's length has the same sign, 1 when the
        /// sign is opposite, and 0 at a path end.
        /// </summary>
        private static int GetSortLane(Segment segment)
        {
            List<Segment> path = segment.containingPath;
            int last = path.Count - 1;
            int cur = segment.pathIndex;

            // trivially, we can raise the lane of the segment only if its 'length' is positive
            if (segment.length >= 0)
            {
                // try the previous segment
                if (cur == 0) return 0;
                if (path[cur - 1].length >= 0) return -1;
                if (path[cur - 1].length < 0) return 1;
            }

            // else we can consider raising the lane if the 'length' is negative
            if (segment.length < 0)
            {
                // try the next segment
                if (cur == last) return 0;
                if (path[cur + 1].length < 0) return -1;
                if (path[cur + 1].length >= 0) return 1;
            }

            return 0;	// cannot raise the lane - do not change the lane
        }

        /// <summary>
        /// Position of the neighbor GetSortLane looks at, or double.MinValue at a path end.
        /// </summary>
        private static double MinSide(Segment segment)
        {
            List<Segment> path = segment.containingPath;
            int last = path.Count - 1;
            int cur = segment.pathIndex;

            if (segment.length >= 0)
                return (cur == 0) ? double.MinValue : path[cur - 1].position;
            else if (segment.length < 0)
                return (cur == last) ? double.MinValue : path[cur + 1].position;

            return 0;
        }

        /// <summary>
        /// Looks at the other neighbor: the previous segment for a negative length, the next one
        /// otherwise. Returns -1 when that neighbor's sign is opposite, 1 when it is the same, and
        /// 0 at a path end.
        /// </summary>
        private static int GetSecondaryLane(Segment segment)
        {
            List<Segment> path = segment.containingPath;
            int last = path.Count - 1;
            int cur = segment.pathIndex;

            if (segment.length < 0)
            {
                if (cur == 0) return 0;
                if (path[cur - 1].length >= 0) return -1;
                if (path[cur - 1].length < 0) return 1;
            }

            if (segment.length >= 0)
            {
                if (cur == last) return 0;
                if (path[cur + 1].length < 0) return -1;
                if (path[cur + 1].length >= 0) return 1;
            }

            return 0;
        }

        /// <summary>
        /// Position of the neighbor GetSecondaryLane looks at, or double.MaxValue at a path end.
        /// </summary>
        private static double MaxSide(Segment segment)
        {
            List<Segment> path = segment.containingPath;
            int last = path.Count - 1;
            int cur = segment.pathIndex;

            if (segment.length < 0)
                return (cur == 0) ? double.MaxValue : path[cur - 1].position;
            else if (segment.length >= 0)
                return (cur == last) ? double.MaxValue : path[cur + 1].position;

            return 0;
        }
    }
}
