/*
 * Splits the diagram's area into rectangular tiles, with visible obstacle nodes carved out, and
 * finds orthogonal link routes through the free tiles. CreateRoutingTree builds the tree, adds
 * obstacles, computes neighbor lists and, in coarse mode, merges thin leaf tiles. Callers look up
 * endpoint tiles with GetFreeTile, then try FindSimpleRoute or the A* search in Route. Route
 * stores the endpoints in fields that the Eval and Predict delegates read, so those delegates
 * depend on the last Route call. AssignRouteSegments turns a tile path into signed horizontal and
 * vertical segments, simplifies its bends and adjusts short end segments, and AssignRoutePoints
 * turns segments into points.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using Obvebex.MindFusion.Drawing;
using SolidBrush = System.Drawing.SolidBrush;
using Pen = System.Drawing.Pen;

namespace Obvebex.MindFusion.Diagramming
{
	// L-connect
	internal class RoutingTree
	{
		/// <summary>
		/// Rectangle that bounds every lookup; GetTile returns null for points outside it, and
		/// obstacles and neighbor lists are built through it.
		/// </summary>
		readonly Tile root;
		/// <summary>
		/// Length of one millimeter in the diagram's measure unit. Every threshold here (5*mm,
		/// 10*mm, turn costs, uBendMaxLen) is scaled by it, so the thresholds keep the same
		/// physical size in any unit.
		/// </summary>
		readonly float mm;
		/// <summary>
		/// Endpoints of the most recent Route call. EvalNormal, EvalCoarse and PredictNormal read
		/// them, so their values are only meaningful during or after Route.
		/// </summary>
		DPoint currentStartPoint;
		DPoint currentEndPoint;
		/// <summary>
		/// Step cost from current to next, given the tile the path came from (null for the start
		/// tile).
		/// </summary>
		readonly EvalMethod Eval;
		/// <summary>
		/// Heuristic estimate of the remaining cost; called with the tile before current and with
		/// the end tile as third argument.
		/// </summary>
		readonly EvalMethod Predict;
		readonly Granularity granularity;
		/// <summary>
		/// Turn penalty in millimeters; EvalNormal and PredictNormal multiply it by mm.
		/// </summary>
		readonly float turnCost;
		/// <summary>
		/// Maximum U-bend arm length in millimeters; ShortenUBend multiplies it by mm.
		/// </summary>
		readonly float uBendMaxLen;

		public RoutingTree(DRect rect, float mm, Granularity granularity, float turnCost, float uBendMaxLen)
		{
			// Resets the static Tile id counter, so tiles created for this tree are numbered from
			// zero.
			Tile.lastId = 0;
			root = new Tile(rect);
			this.mm = mm;

			this.granularity = granularity;
			this.turnCost = turnCost;
			this.uBendMaxLen = uBendMaxLen;
			// Coarse mode pairs Euclidean edge-to-edge costs with a rectangle-gap heuristic. Every
			// other granularity uses Manhattan midpoint costs with turn penalties.
			if (granularity == Granularity.CoarseGrained)
			{
				// coarse
				Eval = EvalCoarse;
				Predict = PredictCoarse;
			}
			else
			{
				// normal
				Eval = EvalNormal;
				Predict = PredictNormal;
			}
		}

		/// <summary>
		/// Returns a new list of the current leaf tiles, filled by the recursive root.GetLeaves.
		/// </summary>
		List<Tile> GetLeaves()
		{
			List<Tile> leaves = new List<Tile>();
			root.GetLeaves(leaves);
			return leaves;
		}

		private void AddObstacle(DRect rect)
		{
			root.AddObstacle(rect);
		}

		public static RoutingTree CreateRoutingTree(
			Diagram diagram,
			Granularity granularity, float turnCost, float uBendMaxLen)
		{
			// Union with the diagram bounds, so nodes lying outside Bounds still fall inside the
			// root tile.
			DRect rect = new DRect(diagram.GetContentBounds(false, false));
			rect = DRect.Union(new DRect(diagram.Bounds), rect);

			RoutingTree router = new RoutingTree(
				rect,
				Constants.GetMillimeter(diagram.MeasureUnit),
				granularity, turnCost, uBendMaxLen);

			// A node becomes an obstacle only if Obstacle is set, it is visible and it is not an
			// unfolded container. The rotated node's bounding box is used as the blocked
			// rectangle.
			foreach (DiagramNode node in diagram.Nodes)
			{
				// GetRotatedBounds returns the bounding box of the rotated node
				if (node.Obstacle && node.Visible && !IsUnfoldedContainer(node))
					router.AddObstacle(new DRect(node.GetRotatedBounds()));
			}

			// Neighbor lists are computed once, after all obstacles are in, because merging and
			// searching both walk them.
			router.root.UpdateNeighborLists();
			if (granularity == Granularity.CoarseGrained)
				router.MergeLeafNodes();

			return router;
		}

		/// <summary>
		/// True only for a ContainerNode that is not folded; other nodes and folded containers give
		/// false.
		/// </summary>
		static bool IsUnfoldedContainer(DiagramNode node)
		{
			ContainerNode cont = node as ContainerNode;
			return cont != null && !cont.Folded;
		}

		// this method merges tile adjacent in the same direction
		// (horizontal or vertical) into a single tile, if they are in
		// the same obstacle state.
		//
		// obstacle-free tiles which are too close to some obstacle
		// are not merge. 
		void MergeLeafNodes()
		{
			// Tiles created by merging are appended to this list; tiles consumed by a merge stay
			// in it and are skipped through their Removed flag.
			List<Tile> leaves = GetLeaves();

			bool loop = false;
			int merges = 0;

			// Threshold passes with max = 5, 10, 20, 40 mm. A pair merges only if at least one
			// tile is narrower than max*mm along the merge direction, so thin slivers merge first
			// and wider tiles in later passes.
			for (int max = 5; max < 50; max *= 2)
			{
				// Repeats the current threshold until a full pass makes no merge.
				do
				{
					List<Tile> merged = new List<Tile>();
					loop = false;

					foreach (Tile current in leaves)
					{
						if (current.Removed)
							continue;

						// Horizontal merge needs a one-to-one right/left neighbor relation, the
						// same obstacle state and rects that satisfy DRect.EqualV.
						if (current.Neighbors.right.Count == 1)
						{
							Tile neighbor = current.Neighbors.right[0];
							if (neighbor.Neighbors.left.Count == 1 &&
								(current.DRect.GetWidth() < max * mm ||
								 neighbor.DRect.GetWidth() < max * mm) &&
								neighbor.Obstacle == current.Obstacle &&
								DRect.EqualV(neighbor.DRect, current.DRect))
							{
								merged.Add(Tile.Merge(current, neighbor));
								merges++;
								loop = true;
								// A tile merged to the right is not also tried downward in the
								// same pass.
								continue;
							}
						}

						// Vertical merge mirrors the horizontal one, using bottom/top neighbors,
						// heights and DRect.EqualH.
						if (current.Neighbors.bottom.Count == 1)
						{
							Tile neighbor = current.Neighbors.bottom[0];
							if (neighbor.Neighbors.top.Count == 1 &&
								(current.DRect.GetHeight() < max * mm ||
								 neighbor.DRect.GetHeight() < max * mm) &&
								neighbor.Obstacle == current.Obstacle &&
								DRect.EqualH(neighbor.DRect, current.DRect))
							{
								merged.Add(Tile.Merge(current, neighbor));
								merges++;
								loop = true;
								continue;
							}
						}
					}

					// Newly merged tiles join the list, so the next pass can merge them again.
					leaves.AddRange(merged);
				}
				while (loop);
			}
		}


		//
		// DEBUG SECTION
		//

		public void Draw(IGraphics graphics)
		{
			// Debug drawing of the whole tree: light blue border, fill at alpha 25. Both pen and
			// brush are disposed after drawing.
			Pen rectBorder = Utilities.NewPen(
				Color.LightSkyBlue, 0, graphics);
			SolidBrush rectFill =
				new SolidBrush(Color.FromArgb(25, Color.LightSkyBlue));
			root.Draw(graphics, rectBorder, rectFill);
			rectFill.Dispose();
			rectBorder.Dispose();
		}

		public void DrawLeaves(IGraphics graphics)
		{
			// Debug drawing of the leaf tiles only, with a translucent red fill.
			Pen rectBorder = Utilities.NewPen(
				Color.LightSkyBlue, 0, graphics);
			SolidBrush rectFill =
				new SolidBrush(Color.FromArgb(45, Color.Red));
			List<Tile> leaves = GetLeaves();
			foreach (Tile tile in leaves)
				tile.Draw(graphics, rectBorder, rectFill);

			rectFill.Dispose();
			rectBorder.Dispose();
		}

		public void PrintAdjacency()
		{
			// Writes each leaf tile and its neighbor lists to the debug output.
			List<Tile> leaves = GetLeaves();

			foreach (Tile tile in leaves)
			{
				Debug.WriteLine(tile + " adjacency lists:");
				Debug.WriteLine(tile.Neighbors.ToString());
			}
		}

		//
		// SEARCH
		//
		// the search is done on positive integer tile grids;
		// world coordinates are converted into this domain


		public Tile GetTile(DPoint point)
		{
			// Points outside the root rectangle give null; otherwise the root descends to the
			// containing tile.
			if (root.DRect.Contains(point))
				return root.GetTile(point);

			return null;
		}

		/// <summary>
		/// Gets a tile into which a point belongs, and this tile is 
		/// not an obstacle. If the tile is an obstacle, point will be
		/// placed on the boundary of this tile, and the neighbor tile
		/// that belongs to the node will be returned.
		/// </summary>
		public Tile GetFreeTile(DPoint point, DRect nodeBounds, out DPoint alignedPoint)
		{
			// A null tile means the point lies outside the routing area, and the point is returned
			// unchanged.
			Tile tile = GetTile(point);

			if (tile == null)
			{
				alignedPoint = point;
				return null;
			}

			if (!tile.Obstacle)
			{
				// Free tile: the point is snapped through AlignPoint and the tile is used as is.
				alignedPoint = tile.AlignPoint(point);
				return tile;
			}

			// The point lies inside its own node. It is moved to a nearby border point, and dx/dy
			// give the direction to walk outward through neighbors until a non-obstacle tile is
			// found or the walk leaves the tree.
			if (nodeBounds.Contains(point))
			{
				int dx, dy;
				alignedPoint = nodeBounds.GetNearbyBorderPoint(point, out dx, out dy);

				// hopefully we need to move the point once
				while (tile != null && tile.Obstacle)
					tile = tile.GetNeighbor(alignedPoint, dx, dy);

				if (tile == null)
					return null;

				// Places the point on the free tile's edge that faces the node, keeping the other
				// coordinate. For example, dx > 0 means the walk went right, so X becomes the
				// tile's Left.
				if (dx > 0) alignedPoint = new DPoint(tile.DRect.Left, point.Y);
				if (dx < 0) alignedPoint = new DPoint(tile.DRect.Right, point.Y);
				if (dy > 0) alignedPoint = new DPoint(point.X, tile.DRect.Top);
				if (dy < 0) alignedPoint = new DPoint(point.X, tile.DRect.Bottom);

				return tile;
			}

			// The point lies in an obstacle other than its own node, so the nearest free neighbor
			// and the point aligned to it are used.
			return tile.GetNearestNeighbor(point, out alignedPoint);
		}

		#region ROUTING

		/// <summary>
		/// True when the point lies on the tile's left or right edge, meaning the route leaves or
		/// enters it horizontally. A top or bottom corner with an obstacle neighbor at that X
		/// forces vertical instead.
		/// </summary>
		bool SetHorizontalSegment(Tile tile, DPoint point)
		{
			bool horizontal =
				FP.Equal(point.X, tile.DRect.Left) ||
				FP.Equal(point.X, tile.DRect.Right);

			if (horizontal)
			{
				// When the whole top edge is obstacle (like NodeB in example 12), 
				// making this segment horizontal is bad and looks bad
				if (tile.IsTopCorner(point) && ContainsObstacleAtX(tile.Neighbors.top, point.X) ||
					tile.IsBottomCorner(point) && ContainsObstacleAtX(tile.Neighbors.bottom, point.X))
					horizontal = false;
			}

			return horizontal;
		}

		/// <summary>
		/// simple route tries to connect both points with U- or S-shape
		/// </summary>
		public List<Tile> FindSimpleRoute(
			Tile start, DPoint startPoint, Tile end, DPoint endPoint)
		{
			// Start and end in one tile give a one-tile route with no search.
			if (start == end)
			{
				List<Tile> route = new List<Tile>();
				route.Add(start);
				return route;
			}

			// initial sizes of end tiles, before going in different directions
			bool horizS = SetHorizontalSegment(start, startPoint);
			bool horizE = SetHorizontalSegment(end, endPoint);

			double xS = startPoint.X;
			double yS = startPoint.Y;
			double xE = endPoint.X;
			double yE = endPoint.Y;
			double midX = (xS + xE) / 2;
			double midY = (yS + yE) / 2;
			double x;



			// Example 9
			//           .B
			//    AB---- B|
			//    .A     B|
			//      |    B|
			if (horizS && horizE)
			{
				DPoint[] points = new DPoint[4];
				points[0] = startPoint;
				points[1] = new DPoint(midX, yS);
				points[2] = new DPoint(midX, yE);
				points[3] = endPoint;

				List<Tile> route = TrySimpleRoute(start, end, points);
				if (route != null)
					return route;

				points[1].X = points[2].X = x =
					points[0].X + (xS < xE ? +10 * mm : -10 * mm);
				route = TrySimpleRoute(start, end, points);
				if (route != null)
					return route;

				points[1].X = points[2].X = x =
					points[3].X - (xS < xE ? +10 * mm : -10 * mm);
				return TrySimpleRoute(start, end, points);
			}

			// Example 2
			//     ---B
			//     . B
			// A   AB.
			// A--------
			if (!horizS && !horizE)
			{
				DPoint[] points = new DPoint[4];
				points[0] = startPoint;
				points[1] = new DPoint(xS, midY);
				points[2] = new DPoint(xE, midY);
				points[3] = endPoint;

				List<Tile> route = TrySimpleRoute(start, end, points);
				if (route != null)
					return route;

				points[1].Y = points[2].Y = x =
					points[0].Y + (yS < yE ? +10 * mm : -10 * mm);
				route = TrySimpleRoute(start, end, points);
				if (route != null)
					return route;

				points[1].Y = points[2].Y = x =
					points[3].Y - (yS < yE ? +10 * mm : -10 * mm);
				return TrySimpleRoute(start, end, points);
			}

			// Example 1
			// .B
			// AB---
			// .A  |
			//      --B
			if (horizS && !horizE)
			{
				DPoint[] points = new DPoint[3];
				points[0] = startPoint;
				points[1] = new DPoint(xE, yS);
				points[2] = endPoint;

				return TrySimpleRoute(start, end, points);
			}

			// Example 7-L
			//    .B
			//  .AB
			// .A |
			//    |
			//    --B
			if (!horizS && horizE)
			{
				DPoint[] points = new DPoint[3];
				points[0] = startPoint;
				points[1] = new DPoint(xS, yE);
				points[2] = endPoint;

				return TrySimpleRoute(start, end, points);
			}

			// All four combinations of the two flags return above, so this line is not reached.
			return null;
		}

		/// <summary>
		/// Walks tiles along the polyline of points, leg by leg. It returns null if the walk leaves
		/// the tree, enters any obstacle tile or does not finish in the end tile.
		/// </summary>
		List<Tile> TrySimpleRoute(Tile start, Tile end, DPoint[] points)
		{
			if (start == null || end == null)
				return null;

			List<Tile> route = new List<Tile>();
			Tile current = start;

			for (int nextIndex = 0; nextIndex < points.Length - 1; nextIndex++)
			{
				DPoint currentPoint = points[nextIndex];
				DPoint nextPoint = points[nextIndex + 1];

				// traverse the route
				if (current.DRect.Contains(nextPoint))
					continue;

				while (!current.DRect.Contains(nextPoint))
				{
					// Leaves the tile where the leg crosses its edge, records the tile and steps
					// to the neighbor across that exit toward nextPoint.
					DPoint exit = GetExitPoint(current, currentPoint, nextPoint);
					route.Add(current);
					current = current.GetNeighbor(exit, nextPoint);

					if (current == null || current.Obstacle)
						return null;

					currentPoint = exit;
				}
			}

			// The route is accepted if its last recorded tile is end, or if the walk stopped
			// inside end, which is then appended.
			if (route.Count > 0 && route[route.Count - 1] == end)
				return route;
			else if (current == end)
			{
				route.Add(end);
				return route;
			}
			else
				return null;
		}

		/// <summary>
		/// Point where the leg p1-&gt;p2 leaves the tile. Axis-aligned legs exit on the edge they
		/// head toward, at p1's fixed coordinate. Diagonal legs whose endpoints lie within the
		/// tile's vertical or horizontal span exit at p2's coordinate. Otherwise p1 itself is
		/// returned.
		/// </summary>
		DPoint GetExitPoint(Tile tile, DPoint p1, DPoint p2)
		{
			// special checks for horizontal or vertical geometry
			if (FP.Equal(p1.Y, p2.Y))
				return p1.X < p2.X ?
					new DPoint(tile.DRect.Right, p1.Y) :
					new DPoint(tile.DRect.Left, p1.Y);

			if (FP.Equal(p1.X, p2.X))
				return p1.Y < p2.Y ?
					new DPoint(p1.X, tile.DRect.Bottom) :
					new DPoint(p1.X, tile.DRect.Top);

			// Example 12-A
			//  .----> B
			//  AA12--12
			//  AA-11 BB
			//  AA-11
			// .----->
			if (p1.Y > tile.DRect.Top && p1.Y < tile.DRect.Bottom &&
				p2.Y > tile.DRect.Top && p2.Y < tile.DRect.Bottom)
				return p1.X < p2.X ?
					new DPoint(tile.DRect.Right, p2.Y) :
					new DPoint(tile.DRect.Left, p2.Y);

			// Example 10 part 2
			//    .-------A
			//    .A..----A
			//     .------A----->B
			//    .           ----B
			//   .
			//  .-----> B
			//  .--A   BB
			//  A22A   BB
			//     A---BB
			//
			if (p1.X > tile.DRect.Left && p1.X < tile.DRect.Right &&
				p2.X > tile.DRect.Left && p2.X < tile.DRect.Right)
				return p1.Y < p2.Y ?
					new DPoint(p2.X, tile.DRect.Bottom) :
					new DPoint(p2.X, tile.DRect.Top);

			// bad things happened, return starting point
			return p1;
		}

		/// <summary>
		/// finds a route between points 'start' and 'end' going through 
		/// tiles 'start tile' and 'end tile'
		/// </summary>
		/// <param name="start">start tile corresponding to 'startPoint'</param>
		/// <param name="startPoint">start point</param>
		/// <param name="end">end tile corresponding to 'endPoint'</param>
		/// <param name="endPoint">end point</param>
		/// <returns>list of tiles starting with 'begin tile' and ending
		///          with 'end tile'</returns>
		public List<Tile> Route(
			Tile start, DPoint startPoint,
			Tile end, DPoint endPoint)
		{
			// Stored for Eval and Predict, which take only tiles as arguments.
			currentStartPoint = startPoint;
			currentEndPoint = endPoint;

			// PQ CONTENTS: tile => [G, H, F, parent]
			PriorityQueue<PathElement> opened = new PriorityQueue<PathElement>(100);
			// Work stack for pushing an improved G value down through the Children links of closed
			// elements.
			Stack <PathElement> redundantItems = new Stack <PathElement> ();

			// element map for elements in the priority queue
			Dictionary <Tile, PathElement> inOpen = new Dictionary<Tile, PathElement>();
			// element map for elements in the closed set
			Dictionary<Tile, PathElement> inClosed = new Dictionary<Tile, PathElement>();

			// insert the start node
			PathElement startRef = new PathElement(start);
			// The start tile has no predecessor, so Predict receives null as the previous tile.
			startRef.G = 0;
			startRef.H = Predict(null, start, end);
			startRef.F = startRef.G + startRef.H;
			opened.Add(startRef);
			inOpen[start] = startRef;

			// the path
			PathElement res = null;
			bool pathFound = false;

			while (true)
			{
				if (opened.Empty)
					break;

				// move node with lowest F to closed
				PathElement minRef = opened.PopMin();
				inOpen.Remove(minRef.tile);
				inClosed[minRef.tile] = minRef;
				res = minRef;

				// check for target
				if (res.tile == end)
				{
					pathFound = true;
					break;
				}

				// process neighbors
				List<Tile> adjTiles = res.tile.Neighbors.GetAll();
				foreach (Tile adjTile in adjTiles)
				{
					// Obstacle tiles are skipped, except the end tile, so a route can still
					// terminate in a node's tile.
					if (adjTile.Obstacle && adjTile != end)
						continue;

					Tile prevTile = res.Parent == null ? null : res.Parent.tile;
					// this check avoids having 2 equals(U(-shapes) next to each other
					if (adjTile == start || adjTile == prevTile)
						continue;

					// G is transferred only for neighbor who doesn't already belong to open & closed
					double G = res.G + Eval(prevTile, res.tile, adjTile);

					PathElement adjRef;
					// Already open: the link is recorded in Children, and the element is
					// re-parented and reprioritized if this path is cheaper.
					if (inOpen.TryGetValue(adjTile, out adjRef))
					{
						res.Children.Add(adjRef);
						if (G < adjRef.G)
						{
							adjRef.Parent = res;
							adjRef.G = G;
							adjRef.F = G + adjRef.H;
							// update priorities in priority queue
							opened.ChangePriority(adjRef);
						}

					}
					else if (inClosed.TryGetValue(adjTile, out adjRef))
					{
						res.Children.Add(adjRef);

						// version of these children might be bad, probably 
						// affected by closed block predictions;
						// check that system once again

						if (G < adjRef.G)
						{
							adjRef.Parent = res;
							adjRef.G = G;
							adjRef.F = G + adjRef.H;

							// reassign parent for the subtree of adjRef
							int childrenCount = adjRef.Children.Count;
							PathElement child;

							// First level of the push-down: a child improves if reaching it from
							// adjRef with the new G is cheaper. Improved children go on the stack,
							// and those still open are reprioritized.
							for (int index = 0; index < childrenCount; index++)
							{
								child = adjRef.Children[index];
								Tile prevChild = adjRef.Parent == null ? null : adjRef.Parent.tile;
								double newG = Eval(prevChild, adjRef.tile, child.tile);
								if (G + newG < child.G)
								{
									bool childInOpen = inOpen.ContainsKey(child.tile);
									child.G = G + newG;
									child.F = child.G + child.H;
									child.Parent = adjRef;

									redundantItems.Push(child);
									if (childInOpen)
										opened.ChangePriority(child);
								}
							}

							// Depth-first push-down. Each popped element re-evaluates its children
							// against its own updated G, and only children that improve are
							// pushed, so the walk stops where costs no longer drop.
							while (redundantItems.Count > 0)
							{
								PathElement parent = redundantItems.Pop();
								childrenCount = parent.Children.Count;
								for (int index = 0; index < childrenCount; index++)
								{
									child = parent.Children[index];

									Tile prevParent = parent.Parent == null ? null : parent.Parent.tile;
									double newG = Eval(prevParent, parent.tile, child.tile);

									if (parent.G + newG < child.G)
									{
										bool childInOpen = inOpen.ContainsKey(child.tile);
										child.G = parent.G + newG;
										child.F = child.G + child.H;
										child.Parent = parent;

										redundantItems.Push(child);
										if (childInOpen)
											opened.ChangePriority(child);
									}
								}
							}
						}

					}
					else
					{
						// Unseen tile: created with res as parent, and its heuristic is taken from
						// res.tile toward end.
						PathElement newRef = new PathElement(adjTile);

						newRef.Parent = res;
						newRef.G = G;
						newRef.H = Predict(res.tile, adjTile, end);
						newRef.F = newRef.G + newRef.H;

						// insert in open
						opened.Add(newRef);
						inOpen[adjTile] = newRef;

						// for sake of consistency
						res.Children.Add(newRef);
					}
				}
			}

			// Rebuilds the path by following Parent links from end back to start and reversing it.
			// An exhausted open queue returns null.
			if (pathFound)
			{
				List<Tile> path = new List<Tile>();
				while (res != null)
				{
					path.Add(res.tile);
					res = res.Parent;
				}
				path.Reverse();

				return path;
			}
			else
				return null;
		}

		/// <summary>
		/// transforms a tile route into 2D points
		/// </summary>
		public List <Segment> AssignRouteSegments (
			DPoint start, DPoint end, List<Tile> route)
		{
			List<Segment> segments = new List<Segment>();
			DPoint current = start;
			bool horizontal, hs;
			// Orientation of the first segment, taken from where the start point sits on the first
			// tile.
			hs = SetHorizontalSegment(route[0], start);

			// the first route tile is already assigned
			for (int index = 0; index < route.Count - 1; index++)
			{
				// Consecutive tiles are crossed at the midpoint of their shared edge. A horizontal
				// shared edge means the route crosses it vertically, hence the negation. A null
				// shared range aborts the whole conversion.
				DPoint[] shared = route[index].GetSharedRange(route[index + 1]);
				if (shared == null)
					return null;

				DPoint position = MidPoint(shared);
				horizontal = !Horizontal(shared);
				// Each tile gets two segments when entry and exit orientations differ, and three
				// when they are the same.
				AddSegment(segments, current, position, hs, horizontal, route[index]);

				current = position;
				hs = horizontal;
			}

			// assign the last points
			int last = route.Count - 1;
			// The last tile is joined to the end point, using the end point's own edge
			// orientation.
			horizontal = SetHorizontalSegment(route[last], end);
			AddSegment(segments, current, end, hs, horizontal, route[last]);

			// Merges runs of same-orientation segments before bend removal, so U and S patterns
			// appear as alternating triples.
			segments = CombineSegments(segments);

			bool removed;
			// U and S bend removal repeat until a round leaves the segment count unchanged, since
			// each removal can expose a new pattern.
			do
			{
				int before = segments.Count;
				segments = RemoveUBends(segments);
				segments = RemoveSBends(segments);

				removed = before != segments.Count;
			} while (removed);

			ShortenUBends(segments);

			// Each segment gets a reference to its final list and its index there, after all list
			// rebuilding is done.
			for (int index = 0; index < segments.Count; index++)
			{
				Segment s = segments[index];
				s.containingPath = segments;
				s.pathIndex = index;
			}

			FixShortEndSegments(start, end, segments);

			return segments;
		}

		/// <summary>
		/// Segment lengths are signed. Three-segment Z paths with close parallel ends have those
		/// ends evened out. Longer paths have first and last segments stretched to at least 5 mm.
		/// Each change is made only if the shifted middle segment has a clear straight run.
		/// </summary>
		private void FixShortEndSegments(DPoint startPoint, DPoint endPoint, List<Segment> path)
		{
			// if path has two segments of opposite direction and they are very close to each other
			// (shorter than 10*mm), split them
			Segment start = path[0];
			Segment end = path[path.Count - 1];
			// Same sign means both end segments point the same way. Example with mm=1: start=2 and
			// end=6 give length=4 and delta=2, so both ends become 4 and the middle segment moves
			// by 2.
			if (path.Count == 3 && // path has start segment S-A, middle segment A-B and end segment B-E
				start.length * end.length > 0.0 &&
				Math.Abs(start.length + end.length) < 10 * mm) // start & end segments are very close to each other
			{
				Segment middle = path[1];
				double length = (start.length + end.length) / 2;
				double delta = length - start.length;

				Segment newSegment = new Segment(length, start.horizontal, 0, DRect.Empty);
				DPoint begin = newSegment.AddTo(startPoint);
				DPoint finish = middle.AddTo(begin);
				Tile t1 = GetTile(begin);
				Tile t2 = GetTile(finish);

				if (TrySimpleRoute(t1, t2, new DPoint[] { begin, finish }) != null) // if new path is not blocked by nodes
				{
					start.length = length;
					end.length = length;

					middle.position += delta;
					middle.minPos += delta;
					middle.maxPos += delta;
				}
			}
			else if (path.Count > 2)
			{
				// Stretches a first segment shorter than 5 mm to ±5 mm and takes the difference
				// from path[2]. For example, -2 becomes -5 with newLength=-3, and path[2] grows by
				// 3.
				if (Math.Abs(start.length) < 5 * mm)
				{
					double newLength = start.length > 0 ? 5 * mm - start.length : -5 * mm - start.length;
					Segment newSegment = new Segment(start.length + newLength, start.horizontal, 0, DRect.Empty);
					Segment middle = path[1];
					DPoint begin = newSegment.AddTo(startPoint);
					DPoint finish = middle.AddTo(begin);
					Tile t1 = GetTile(begin);
					Tile t2 = GetTile(finish);

					if (TrySimpleRoute(t1, t2, new DPoint[] { begin, finish }) != null) // if new path is not blocked by nodes
					{
						start.length += newLength;
						path[2].length -= newLength;

						middle.position += newLength;
						middle.minPos += newLength;
						middle.maxPos += newLength;
					}
				}

				// Same stretch at the end, measured backward from the end point, taking the
				// difference from the third segment from the end.
				if (Math.Abs(end.length) < 5 * mm)
				{
					double newLength = end.length > 0 ? 5 * mm - end.length : -5 * mm - end.length;
					Segment newSegment = new Segment(end.length + newLength, end.horizontal, 0, DRect.Empty);
					Segment middle = path[path.Count - 2];
					DPoint finish = newSegment.SubtractFrom(endPoint);
					DPoint begin = middle.SubtractFrom(finish);
					Tile t1 = GetTile(finish);
					Tile t2 = GetTile(begin);

					if (TrySimpleRoute(t1, t2, new DPoint[] { finish, begin }) != null) // if new path is not blocked by nodes
					{
						end.length += newLength;
						path[path.Count - 3].length -= newLength;

						middle.position -= newLength;
						middle.minPos -= newLength;
						middle.maxPos -= newLength;
					}
				}
			}
		}

		/// <summary>
		/// One point per segment start plus the end point. The end point is appended as given, not
		/// computed from the last segment.
		/// </summary>
		public List<DPoint> AssignRoutePoints(
			DPoint start, DPoint end, List<Segment> segments)
		{
			List<DPoint> res = new List<DPoint>();
			DPoint current = start;

			foreach (Segment s in segments)
			{
				res.Add(current);
				current = s.AddTo(current);
			}

			res.Add(end);
			return res;
		}

		public List<DPoint> AssignRoutePoints(
			DPoint start, DPoint end, List<Tile> route)
		{
			List<Segment> segments = AssignRouteSegments(start, end, route);
			return AssignRoutePoints(start, end, segments);
		}

		/// <summary>
		/// Drops zero-length segments and folds each run of same-orientation segments into the
		/// run's first one. The run's allowed position range becomes the intersection of the
		/// members' ranges. The first segment of each run is modified in place.
		/// </summary>
		private List<Segment> CombineSegments(List<Segment> segments)
		{
			List<Segment> resSegments = new List<Segment>();

			Segment last = null; // last segment added to result
			foreach (Segment cur in segments)
			{
				if (cur.length == 0)
					continue;
				if (last != null && last.horizontal == cur.horizontal)
				{
					last.minPos = Math.Max(last.minPos, cur.minPos);
					last.maxPos = Math.Min(last.maxPos, cur.maxPos);

					last.length += cur.length;
				}
				else
				{
					resSegments.Add(cur);
					last = cur;
				}
			}

			return resSegments;
		}

		/// <summary>
		/// Visits every consecutive triple: the first, the last, then interior ones from index 1.
		/// For count=5 these are (0,1,2), (2,3,4) and (1,2,3).
		/// </summary>
		void ShortenUBends(List<Segment> segments)
		{
			int count = segments.Count;
			if (count > 2)
			{
				Segment s = segments[0];
				Segment n = segments[1];
				Segment u = segments[2];
				ShortenUBend(s, n, u);
			}

			if (count > 3)
			{
				Segment s = segments[count - 3];
				Segment n = segments[count - 2];
				Segment u = segments[count - 1];
				ShortenUBend(s, n, u);
			}

			for (int i = 1; i < count - 3; i++)
			{
				Segment s = segments[i];
				Segment n = segments[i + 1];
				Segment u = segments[i + 2];
				ShortenUBend(s, n, u);
			}
		}

		void ShortenUBend(Segment s, Segment n, Segment u)
		{
			// Opposite signs on s and u mean a U bend around n. It is shortened only when both
			// arms exceed uBendMaxLen*mm.
			if (s.length * u.length < 0)
			{
				double sLength = Math.Abs(s.length);
				double uLength = Math.Abs(u.length);
				double sign = Math.Sign(s.length);

				// Moves n so the shorter arm becomes uBendMaxLen*mm long and the longer one
				// shrinks by the same amount. With mm=1, a limit of 10, s=30, u=-50 and
				// n.position=130: pos=110, delta=-20, s becomes 10 and u becomes -30.
				if (sLength > uBendMaxLen * mm && uLength > uBendMaxLen * mm)
				{
					// shorten the longer one to uBendMaxLen
					double pos = sLength < uLength ?
						n.position - s.length + uBendMaxLen * mm * sign :
						n.position + u.length + uBendMaxLen * mm * sign;

					// clamp the new position to the previous and next segments
					if (pos < n.minPos + 5 * mm)
						pos = n.minPos + 10 * mm;

					// The pull-back goes 10 mm inside a range bound and not 5 mm. When the range
					// is too narrow for that, the final check centers n in it.
					if (pos > n.maxPos - 5 * mm)
						pos = n.maxPos - 10 * mm;

					if (pos < n.minPos + 5 * mm)
						pos = (n.minPos + n.maxPos) / 2;

					// shorten UBend by changing its position
					double delta = pos - n.position;

					n.position = pos;
					s.length += delta;
					u.length -= delta;
				}
			}
		}

		/// <summary>
		/// A forward pass, then a backward pass over its result, so bends near either end are both
		/// tried.
		/// </summary>
		private List<Segment> RemoveUBends(List<Segment> segments)
		{
			List<Segment> res = RemoveUBends(segments, 0, segments.Count, 1);
			res = RemoveUBends(res, res.Count - 1, -1, -1);

			return res;
		}

		/// <summary>
		/// Scans from start toward the exclusive end, copying the first and the last two segments
		/// unchanged. An interior triple s, n, u forming a U with a shorter s is collapsed: last
		/// absorbs n, u absorbs s, and s and n are dropped.
		/// </summary>
		private List<Segment> RemoveUBends(
			List<Segment> segments, int start, int end, int increment)
		{
			List<Segment> path = new List<Segment>();
			int index = start;

			while (index != end)
			{
				Segment s = segments[index];

				if (index == start || index == end - increment || index == end - 2 * increment)
				{
					path.Add(s);
				}
				else
				{
					Segment last = path[path.Count - 1];
					Segment n = segments[index + increment];
					Segment u = segments[index + 2 * increment];

					bool removed = false;
					if (s.horizontal != n.horizontal && s.horizontal == u.horizontal
						&& (s.length * u.length) < 0)
					{
						if (Math.Abs(s.length) < Math.Abs(u.length))
						{
							// try merging last and n
							double[] intersection =
								Tile.IntersectRanges(last.minPos, last.maxPos, n.minPos, n.maxPos);

							// Direct collapse: last's fixed position lies within n's allowed
							// range, so n can slide onto last's line.
							if (intersection != null &&
								last.position > n.minPos &&
								last.position < n.maxPos)
							{
								last.length += n.length;
								last.minPos = Math.Max(last.minPos, n.minPos);
								last.maxPos = Math.Min(last.maxPos, n.maxPos);

								u.length += s.length;
								// Together with the step below, this skips over n, so u is the
								// next segment examined.
								index += increment;
								removed = true;
							}
							else // e.g. example 18
							{
								// Otherwise the code tests extending last straight by n's length
								// from the corner where last meets s. The test fails if the run is
								// blocked or passes through thin tiles beside obstacles.
								DPoint pos = s.horizontal ?
									new DPoint(last.position, s.position) :
									new DPoint(s.position, last.position);

								DPoint next = increment > 0 ?
									n.AddTo(pos) : n.SubtractFrom(pos);
								Tile t1 = GetTile(pos);
								Tile t2 = GetTile(next);

								List<Tile> straightRoute = TrySimpleRoute(
									t1, t2, new DPoint[] { pos, next });

								if (straightRoute != null && !CloseToObstacle(last.horizontal, straightRoute))
								{
									double minPos = double.MinValue;
									double maxPos = double.MaxValue;

									// The merged segment's range is narrowed to the intersection
									// of the shared edges along the straight run.
									for (int tc = 0; tc < straightRoute.Count - 1; tc++)
									{
										DPoint[] range =
											straightRoute[tc].GetSharedRange(straightRoute[tc + 1]);

										DPoint left = range[0];
										DPoint right = range[1];

										minPos = Math.Max(
											minPos, last.horizontal ? left.Y : left.X);
										maxPos = Math.Min(
											maxPos, last.horizontal ? right.Y : right.X);
									}

									last.length += n.length;
									last.minPos = Math.Max(last.minPos, minPos);
									last.maxPos = Math.Min(last.maxPos, maxPos);

									u.length += s.length;
									index += increment;
									removed = true;
								}
							}
						}
					}

					if (!removed)
					{
						path.Add(s);
					}
				}

				index += increment;
			}

			// The backward pass collected segments in reverse order.
			if (increment < 0)
				path.Reverse();

			return path;
		}

		/// <summary>
		/// True if a tile on the run is under 5 mm thick across the run's direction and has an
		/// obstacle on either long side.
		/// </summary>
		private bool CloseToObstacle(bool horizontal, List<Tile> straightRoute)
		{
			foreach (Tile tile in straightRoute)
			{
				if (horizontal && tile.DRect.GetHeight() < 5 * mm &&
					(ContainsObstacle(tile.Neighbors.top) ||
					 ContainsObstacle(tile.Neighbors.bottom)))
					return true;

				if (!horizontal && tile.DRect.GetWidth() < 5 * mm &&
					(ContainsObstacle(tile.Neighbors.left) ||
					 ContainsObstacle(tile.Neighbors.right)))
					return true;
			}

			return false;
		}

		private List<Segment> RemoveSBends(List<Segment> path)
		{
			List<Segment> res = RemoveSBends(path, 0, path.Count, 1);
			res = RemoveSBends(res, res.Count - 1, -1, -1);

			return res;
		}

		/// <summary>
		/// Collapses an S or Z triple s, n, u, where s and u share orientation and direction, when
		/// u's position lies inside s's range. last absorbs n, u absorbs s's length and range, and
		/// u is added at once, with the index stepping past all three.
		/// </summary>
		private List<Segment> RemoveSBends(List<Segment> segments, int start, int end, int increment)
		{
			List<Segment> path = new List<Segment>();
			int index = start;

			while (index != end)
			{
				Segment s = segments[index];

				if (index == start || index == end - increment || index == end - 2 * increment)
				{
					path.Add(s);
				}
				else
				{
					Segment last = path[path.Count - 1];
					Segment n = segments[index + increment];
					Segment u = segments[index + 2 * increment];

					bool removed = false;
					if (s.horizontal != n.horizontal && s.horizontal == u.horizontal
						&& (s.length * u.length) > 0)
					{
						double[] intersection =
							Tile.IntersectRanges(s.minPos, s.maxPos, u.minPos, u.maxPos);

						if (intersection != null && // include U-bends in SBend removal
							u.position > s.minPos && u.position < s.maxPos)
						{
							last.length += n.length;
							u.minPos = Math.Max(u.minPos, s.minPos);
							u.maxPos = Math.Min(u.maxPos, s.maxPos);

							u.length += s.length;
							path.Add(u);
							index += 2 * increment;
							removed = true;
						}
					}

					if (!removed)
					{
						path.Add(s);
					}
				}

				index += increment;
			}

			if (increment < 0)
				path.Reverse();

			return path;
		}

		/// <summary>
		/// Builds the segments crossing one tile from current to next. With different orientations
		/// it makes an L, for example (0,0) to (10,5) starting horizontal gives +10 at y=0, then +5
		/// at x=10.
		/// </summary>
		private void AddSegment(List<Segment> segments, DPoint current, DPoint next,
			bool startHorizontal, bool endHorizontal, Tile tile)
		{
			if (startHorizontal != endHorizontal) // horiz-to-vert or vert-to-horiz
			{
				Segment h = new Segment(
					next.X - current.X,
					true,
					startHorizontal ? current.Y : next.Y,
					tile.DRect);

				Segment v = new Segment(
					next.Y - current.Y,
					false,
					startHorizontal ? next.X : current.X,
					tile.DRect);

				if (startHorizontal)
				{
					segments.Add(h);
					segments.Add(v);
				}
				else
				{
					segments.Add(v);
					segments.Add(h);
				}
			}
			else // hor-to-hor || vert-to-vert
			{
				// delta is how far will new segment move after new shapes are introduced
				double delta;

				// convert 'next' to 'current' segment base, and 
				// make opposite segment of current-to-next segment
				if (startHorizontal)
				{
					// Same orientation: a jog of half the tile width, the perpendicular main
					// segment, then a jog to next. With tile Left=0, Right=20, current (0,5) and
					// next (20,15): +10 at y=5, +10 at x=10, +10 at y=15.
					delta = tile.DRect.GetWidth() / 2;

					// The jog goes negative when heading left, or when entry and exit share the
					// tile's right edge, so it always points into the tile.
					if (next.X < current.X ||
						  (FP.Equal(current.X, next.X) && FP.Equal(tile.DRect.Right, current.X)))
						delta = -delta;

					// segment that joins new shapes
					Segment s1 = new Segment(
						delta,
						true,
						current.Y, tile.DRect);
					segments.Add(s1);

					// main segment
					Segment s2 = new Segment(
						next.Y - current.Y,
						false,
						current.X + delta, tile.DRect);
					segments.Add(s2);

					// final segment, aligning with target
					Segment s3 = new Segment(
						next.X != current.X ? delta : -delta,
						true,
						next.Y, tile.DRect);
					segments.Add(s3);
				}
				else
				{
					// The vertical case mirrors the horizontal one, using half the tile height and
					// the bottom edge.
					delta = tile.DRect.GetHeight() / 2;

					if (next.Y < current.Y ||
						  (FP.Equal(current.Y, next.Y) && FP.Equal(tile.DRect.Bottom, current.Y)))
						delta = -delta;

					// segment that joins new shapes
					Segment s1 = new Segment(
						delta,
						false,
						current.X, tile.DRect);
					segments.Add(s1);

					// main segment
					Segment s2 = new Segment(
						next.X - current.X,
						true,
						current.Y + delta, tile.DRect);
					segments.Add(s2);

					// final segment, aligning with target
					Segment s3 = new Segment(
						next.Y != current.Y ? delta : -delta,
						false,
						next.X, tile.DRect);
					segments.Add(s3);
				}
			}
		}

		static DPoint MidPoint(DPoint[] points)
		{
			return new DPoint(
				(points[0].X + points[1].X) / 2,
				(points[0].Y + points[1].Y) / 2);
		}

		static DPoint MidPoint(DPoint p1, DPoint p2)
		{
			return new DPoint(
				(p1.X + p2.X) / 2,
				(p1.Y + p2.Y) / 2);
		}

		/// <summary>
		/// A shared range is horizontal when its endpoints have equal Y within FP tolerance.
		/// </summary>
		static bool Horizontal(DPoint[] points)
		{
			return FP.Equal(points[0].Y, points[1].Y);
		}

		static double Distance(DPoint p1, DPoint p2)
		{
			double dx = p2.X - p1.X;
			double dy = p2.Y - p1.Y;

			return (double)Math.Sqrt(dx * dx + dy * dy);
		}

		static double ManhDistance(DPoint p1, DPoint p2)
		{
			double dx = p2.X - p1.X;
			double dy = p2.Y - p1.Y;

			return Math.Abs(dx) + Math.Abs(dy);
		}

		/// <summary>
		/// Open-interval test: ranges that only touch, such as 0–5 and 5–8, do not intersect.
		/// </summary>
		internal static bool RangesIntersect(double s1, double e1, double s2, double e2)
		{
			if (s1 >= e2)
				return false;
			if (s2 >= e1)
				return false;

			return true;
		}

		/// <summary>
		/// Exact comparison, without FP tolerance.
		/// </summary>
		internal static bool RangesEqual(double s1, double e1, double s2, double e2)
		{
			if (s1 != s2)
				return false;
			if (e1 != e2)
				return false;
			return true;
		}

		/// <summary>
		/// Base cost is the Manhattan distance between the midpoints of the entry and exit edges;
		/// for the start tile the entry is the start point itself. Turn and narrow-tile penalties
		/// are added on top.
		/// </summary>
		public double EvalNormal(Tile previous, Tile current, Tile next)
		{
			DPoint[] prevShared = previous == null ?
				new DPoint[] { currentStartPoint, currentStartPoint } :
				previous.GetSharedRange(current);
			
			DPoint[] nextShared = current.GetSharedRange(next);

			double res = ManhDistance(MidPoint(prevShared), MidPoint(nextShared));

			// Both edges horizontal at different Y means the path crosses straight through
			// vertically; the next flag is the same for a horizontal pass. If neither holds, the
			// path turns inside this tile.
			bool fireTurnNonParallel =
				Horizontal(prevShared) && Horizontal(nextShared) && // parallel horiz
				prevShared[0].Y != nextShared[0].Y; // not same Y

			bool fireTurnParallel =
				!Horizontal(prevShared) && !Horizontal(nextShared) && // parallel vert
				prevShared[0].X != nextShared[0].X; // not same X

			// First step only: 2*turnCost*mm when next lies beyond the start point on the side
			// away from the end point. For example, next is above the start point while the end
			// point is below it (Y grows downward).
			if (previous == null &&
				((currentStartPoint.Y > next.DRect.Bottom && currentStartPoint.Y < currentEndPoint.Y) ||
				 (currentStartPoint.Y < next.DRect.Top	  && currentStartPoint.Y > currentEndPoint.Y) ||
				 (currentStartPoint.X > next.DRect.Right  && currentStartPoint.X < currentEndPoint.X) ||
				 (currentStartPoint.X < next.DRect.Left	  && currentStartPoint.X > currentEndPoint.X) ))
			{
				// fire a turn if starting tile is overlapping with horizontally or vertically with next
				res += 2 * turnCost * mm;
			}
			else if (
				(current.DRect.Top >= next.DRect.Bottom && current.DRect.Top < currentEndPoint.Y) ||
				(current.DRect.Bottom <= next.DRect.Top && current.DRect.Bottom > currentEndPoint.Y) ||
				(current.DRect.Left >= next.DRect.Right && current.DRect.Left < currentEndPoint.X) ||
				(current.DRect.Right <= next.DRect.Left && current.DRect.Right > currentEndPoint.X))
			{
				// fire a turn if currently visited tile is closer to some side of target tile than the target point
				res += 2 * turnCost * mm;
			}
			else if (!fireTurnNonParallel && !fireTurnParallel)
			{
				res += turnCost * mm;
			}

			// A tile under 5 mm tall with an obstacle above or below costs five times as much.
			// Short straight vertical crossings of 10 mm or less are exempt. With mm=1, a 40-unit
			// run along such a strip costs 200.
			if (current.DRect.GetHeight() < 5 * mm && !(fireTurnNonParallel && res <= 10 * mm) &&
				(ContainsObstacle(current.Neighbors.top) ||
				 ContainsObstacle(current.Neighbors.bottom)))
				return 5 * res; // penalize narrow tiles close to obstacles,

			if (current.DRect.GetWidth() < 5 * mm && !(fireTurnParallel && res <= 10 * mm) &&
				(ContainsObstacle(current.Neighbors.left) ||
				 ContainsObstacle(current.Neighbors.right)))
				return 5 * res; // penalize narrow tiles close to obstacles,

			return res;
		}

		public double EvalCoarse(Tile previous, Tile current, Tile next)
		{
			// Same entry-edge convention as EvalNormal; the start tile's entry edge collapses to
			// the start point.
			DPoint[] prevShared = previous == null ?
				new DPoint[] { currentStartPoint, currentStartPoint } :
				previous.GetSharedRange(current);

			DPoint[] nextShared = current.GetSharedRange(next);

			// Base cost is the smallest Euclidean distance among the four pairs of edge endpoints.
			double res = double.MaxValue;
			for (int index = 0; index < 2; index++)
			{
				for (int j = 0; j < 2; j++)
				{
					double distance = Distance(prevShared[index], nextShared[j]);
					if (distance < res) res = distance;
				}
			}

			// Touching edges give zero, which is replaced by the shorter edge length, so a step
			// always has a cost.
			if (res == 0.0)
				res = Math.Min(
					Distance(prevShared[0], prevShared[1]),
					Distance(nextShared[0], nextShared[1]));

			double distCenterOfShared = Distance(MidPoint(prevShared), MidPoint(nextShared));

			bool horizontal =
				Horizontal(prevShared) && Horizontal(nextShared);

			// The narrow-tile penalty uses five times the center-to-center distance. A straight
			// crossing of at most 10 mm is exempt.
			if (current.DRect.GetHeight() < 5 * mm && 
				(!horizontal || distCenterOfShared > 10 * mm) &&
				(ContainsObstacle(current.Neighbors.top) ||
				 ContainsObstacle(current.Neighbors.bottom)))
				return 5*distCenterOfShared; // penalize narrow tiles close to obstacles,

			bool vertical =
				!Horizontal(prevShared) && !Horizontal(nextShared);

			if (current.DRect.GetWidth() < 5 * mm && 
				(!vertical || distCenterOfShared > 10 * mm) &&
				(ContainsObstacle(current.Neighbors.left) ||
				 ContainsObstacle(current.Neighbors.right)))
				return 5 * distCenterOfShared; // penalize narrow tiles close to obstacles,

			return res;
		}

		/// <summary>
		/// Remaining distance from the tile's rectangle to the end point, as DRect.Distance gives
		/// it. It adds 2*turnCost*mm when the first step leaves the start point away from the end,
		/// or turnCost*mm for any later step that heads away from it.
		/// </summary>
		public double PredictNormal(Tile previous, Tile current, Tile end)
		{
			double res = 0;

			bool startPointTile = previous != null && previous.DRect.Contains(currentStartPoint);

			if (startPointTile &&
				((currentStartPoint.Y > current.DRect.Bottom && currentStartPoint.Y < currentEndPoint.Y) ||
				 (currentStartPoint.Y < current.DRect.Top && currentStartPoint.Y > currentEndPoint.Y) ||
				 (currentStartPoint.X > current.DRect.Right && currentStartPoint.X < currentEndPoint.X) ||
				 (currentStartPoint.X < current.DRect.Left && currentStartPoint.X > currentEndPoint.X)))
			{
				res = 2 * turnCost * mm;
			}
			else if (previous != null && current != end &&
						((previous.DRect.Top >= current.DRect.Bottom && previous.DRect.Top < currentEndPoint.Y) ||
						 (previous.DRect.Bottom <= current.DRect.Top && previous.DRect.Bottom > currentEndPoint.Y) ||
						 (previous.DRect.Left >= current.DRect.Right && previous.DRect.Left < currentEndPoint.X) ||
						 (previous.DRect.Right <= current.DRect.Left && previous.DRect.Right > currentEndPoint.X)))
			{
				res = turnCost * mm;
			}

			return res + current.DRect.Distance(currentEndPoint);
		}

		// B.grid Prediction :: 
		//
		// assume A* algorithm has place to place no obstacles
		// thus obstacle tiles are not visited during estimation
		public double PredictCoarse(Tile previous, Tile current, Tile end)
		{
			double xDist = 0f;
			if (current.DRect.Right < end.DRect.Left)
				xDist = end.DRect.Left - current.DRect.Right;
			else if (current.DRect.Left > end.DRect.Right)
				xDist = current.DRect.Left - end.DRect.Right;

			double yDist = 0f;
			if (current.DRect.Bottom < end.DRect.Top)
				yDist = end.DRect.Top - current.DRect.Bottom;

			else if (current.DRect.Top > end.DRect.Bottom)
				yDist = current.DRect.Top - end.DRect.Bottom;

			return xDist + yDist;
		}

		/// <summary>
		/// Debug output of a rectangle's left, top, right and bottom.
		/// </summary>
		static void TraceRect(string prefix, DRect rect)
		{
			Debug.WriteLine(prefix +
				": L" + rect.Left.ToString() +
				" T" + rect.Top.ToString() +
				" R" + rect.Right.ToString() +
				" B" + rect.Bottom.ToString());
		}

		/// <summary>
		/// Shared signature of the Eval and Predict fields; for Predict the third tile is the end
		/// tile.
		/// </summary>
		delegate double EvalMethod(Tile previous, Tile current, Tile next);

		/// <summary>
		/// True if any tile in the list is an obstacle; an empty list gives false.
		/// </summary>
		static bool ContainsObstacle(List<Tile> tiles)
		{
			foreach (Tile t in tiles)
				if (t.Obstacle)
					return true;

			return false;
		}

		/// <summary>
		/// Bounds are inclusive, so an obstacle whose edge touches x counts.
		/// </summary>
		static bool ContainsObstacleAtX(List<Tile> tiles, double x)
		{
			foreach (Tile t in tiles)
				if (t.Obstacle && t.DRect.Left <= x && x <= t.DRect.Right)
					return true;

			return false;
		}

		#endregion
	}
}
