/*
 * Places a graph's vertices and orthogonal edge paths on a sparse integer grid, tidies the edge
 * routes, and turns grid coordinates into drawing positions. The constructor puts vertices into
 * cells and puts bends at interior path points. Refine then caches straight runs as EdgeSegment
 * objects and, for each iteration, pulls degree-one vertices toward their neighbour and removes
 * U-turns and staircase bends. After that it collapses rows and columns holding no vertex or bend
 * and spreads parallel edges over lanes. SetCellDimensions turns column and row weights plus
 * vertex sizes into centre coordinates, which GetPosition and GetEdgePointPosition read, so it
 * must run before either of them. The cells map, the caller's edge path lists and the lane fields
 * on segments and bends are shared state that the refinement steps edit in place.
 */
using System;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
	/// <summary>
	/// Grid coordinates are integers; a Point (x, y) names column x and row y, and a smaller y is
	/// treated as nearer the top.
	/// </summary>
	public class DrawingGrid
	{
		private Graph graph;
		/// <summary>
		/// Sparse map from grid point to its contents; a key exists only while its cell is
		/// non-empty or was created through the indexer, so ContainsKey doubles as an occupancy
		/// test throughout.
		/// </summary>
		private readonly Dictionary<Point, Cell> cells;

		private Dictionary<Vertex, Point> vertexPoints;
		private Dictionary<Edge, List<Point>> edgePoints;
		/// <summary>
		/// Inclusive integer extent of every vertex and edge point seen by the constructor; later
		/// moves never shrink or grow it.
		/// </summary>
		private Rectangle bounds;

		/// <summary>
		/// Per-column weight, 1 after construction and 0 once RemoveUnusedColumns finds the column
		/// holds no vertex or bend; SetCellDimensions multiplies it by the edge cell size for
		/// vertex-free columns.
		/// </summary>
		private Dictionary<int, float> columnWidths;
		private Dictionary<int, float> rowHeights;

		/// <summary>
		/// Centre coordinate of each column and row, filled by SetCellDimensions from the widths
		/// and heights in force at that moment.
		/// </summary>
		private Dictionary<int, float> columnPositions;
		private Dictionary<int, float> rowPositions;

		/// <summary>
		/// Channel size per cell, indexed as [column - bounds.Left, row - bounds.Top]; stays null
		/// until SetApartOverlappingEdges runs, and GetEdgePointPosition uses that null to skip
		/// lane offsets.
		/// </summary>
		private int[,] horizontalEdges;
		private int[,] verticalEdges;

		/// <summary>
		/// Smallest and largest vertex width per column and height per row, keyed only by columns
		/// and rows that hold a vertex.
		/// </summary>
		private Dictionary<int, float> minWidth;
		private Dictionary<int, float> maxWidth;
		private Dictionary<int, float> minHeight;
		private Dictionary<int, float> maxHeight;

		/// <summary>
		/// The edge path lists are kept by reference and rewritten in place by normalisation and
		/// refinement, so the caller's dictionary sees every change.
		/// </summary>
		public DrawingGrid(Graph graph, Dictionary<Vertex, Point> vertexPoints, Dictionary<Edge, List<Point>> edgePoints)
		{
			this.graph = graph;
			this.vertexPoints = vertexPoints;
			this.edgePoints = edgePoints;

			cells = new Dictionary<Point, Cell>();
			// Starts inverted so the first UpdateBounds call sets all four sides; with no vertices
			// or edges it stays inverted and every bounds loop below runs zero times.
			bounds = new Rectangle(int.MaxValue, int.MaxValue, int.MinValue, int.MinValue);

			foreach (Vertex v in graph.Vertices)
			{
				Point p = vertexPoints[v];
				UpdateBounds(p);
				this[p.X, p.Y].Add(v);
			}

			foreach (Edge e in graph.Edges)
			{
				List<Point> points = edgePoints[e];
				// Merges repeated and collinear points first, so bends are placed only at real
				// corners; no segments exist yet, hence setSegments is false.
				NormalizePath(points, e, false);
				UpdateBounds(points);

				// Content bends are placed within each cell
				Point last = points[0];
				// Only interior points get a Bend; the first and last path points are the edge's
				// end cells and get nothing here. A point equal to the previous bend is skipped so
				// one corner gets one Bend.
				for (int i = 1; i < points.Count - 1; i++)
				{
					Point p = points[i];
					if (p.Equals(last))
						continue;

					this[p.X, p.Y].Add(new Bend(e));
					last = p;
				}
			}

			// Every column and row in the bounds starts with weight 1, including ones that are
			// empty at this point.
			columnWidths = new Dictionary<int, float>();
			for (int c = bounds.Left; c <= bounds.Right; c++)
				columnWidths[c] = 1f;
			rowHeights = new Dictionary<int, float>();
			for (int r = bounds.Top; r <= bounds.Bottom; r++)
				rowHeights[r] = 1f;
		}

		/// <summary>
		/// Vertex-only variant: edgePoints is never assigned, so EdgePoints returns null and no
		/// bends or segments are created.
		/// </summary>
		public DrawingGrid(Graph graph, Dictionary<Vertex, Point> vertexPoints)
		{
			this.graph = graph;
			this.vertexPoints = vertexPoints;

			cells = new Dictionary<Point, Cell>();
			bounds = new Rectangle(int.MaxValue, int.MaxValue, int.MinValue, int.MinValue);

			foreach (Vertex v in graph.Vertices)
			{
				Point p = vertexPoints[v];
				UpdateBounds(p);
				this[p.X, p.Y].Add(v);
			}

			columnWidths = new Dictionary<int, float>();
			for (int c = bounds.Left; c <= bounds.Right; c++)
				columnWidths[c] = 1f;
			rowHeights = new Dictionary<int, float>();
			for (int r = bounds.Top; r <= bounds.Bottom; r++)
				rowHeights[r] = 1f;
		}

		/// <summary>
		/// Widths and heights are measured from the vertex sizes. A column holding vertices gets
		/// its largest vertex width plus padding; any other column gets its weight times
		/// edgeCellSize, so a collapsed column with weight 0 gets zero width. Rows work the same
		/// way with heights.
		/// </summary>
		public void SetCellDimensions(VertexSizeFunction vertexSize, float padding, float edgeCellSize)
		{
			minWidth = new Dictionary<int, float>();
			maxWidth = new Dictionary<int, float>();
			minHeight = new Dictionary<int, float>();
			maxHeight = new Dictionary<int, float>();

			foreach (Vertex v in graph.Vertices)
			{
				Size size = vertexSize(v);
				Point p = vertexPoints[v];

				// The ContainsKey test makes the first vertex in a column seed both minimum and
				// maximum; later vertices only widen the range.
				minWidth[p.X] = minWidth.ContainsKey(p.X) ? Math.Min(minWidth[p.X], size.Width) : size.Width;
				maxWidth[p.X] = maxWidth.ContainsKey(p.X) ? Math.Max(maxWidth[p.X], size.Width) : size.Width;

				minHeight[p.Y] = minHeight.ContainsKey(p.Y) ? Math.Min(minHeight[p.Y], size.Height) : size.Height;
				maxHeight[p.Y] = maxHeight.ContainsKey(p.Y) ? Math.Max(maxHeight[p.Y], size.Height) : size.Height;
			}

			// Set column width for edge cells
			columnPositions = new Dictionary<int, float>();
			rowPositions = new Dictionary<int, float>();

			float x = 0;
			for (int c = bounds.Left; c <= bounds.Right; c++)
			{
				// Width = 0 indicates there are no edges and vertices in the column
				// in the result a column with width 0 will not participate in the layout expression
				float width = maxWidth.ContainsKey(c) ? (maxWidth[c] + padding) : columnWidths[c] * edgeCellSize;
				x += width;
				// Positions are centres of the running total. For example, a vertex column of
				// width 40 with padding 10 gives width 50, so x becomes 50 and the centre 25; a
				// following edge column with weight 1 and edgeCellSize 20 gives x 70 and centre
				// 60.
				columnPositions[c] = x - width / 2;
			}

			float y = 0;
			for (int r = bounds.Top; r <= bounds.Bottom; r++)
			{
				float height = maxHeight.ContainsKey(r) ? (maxHeight[r] + padding) : rowHeights[r] * edgeCellSize;
				y += height;
				rowPositions[r] = y - height / 2;
			}
		}

		/// <summary>
		/// Throws if SetCellDimensions has not run or the point lies outside the bounds, since both
		/// position maps are filled only for columns and rows inside the bounds.
		/// </summary>
		public PointF GetPosition(Point point)
		{
			return new PointF(columnPositions[point.X], rowPositions[point.Y]);
		}

		/// <summary>
		/// Shifts the cell centre so each edge through a point lands in its own lane. The width and
		/// height arguments act only as defaults; a column or row holding a vertex uses its
		/// smallest vertex size instead.
		/// </summary>
		public PointF GetEdgePointPosition(Point point, Edge edge, float width, float height)
		{
			// Before lanes are assigned there is nothing to offset by, so the plain cell centre is
			// returned.
			if (horizontalEdges == null)
				return GetPosition(point);

			PointF result = new PointF(columnPositions[point.X], rowPositions[point.Y]);

			Bend bend = null;
			if (cells.ContainsKey(point))
			{
				Cell cell = cells[point];
				bend = cell.GetEdgeBend(edge);
			}

			// minWidth and minHeight exist only after SetCellDimensions, so this method also
			// depends on that call.
			if (minWidth.ContainsKey(point.X))
				width = minWidth[point.X];

			if (minHeight.ContainsKey(point.Y))
				height = minHeight[point.Y];

			if (bend != null)
			{
				// The span is split into equal lane slots and the centre of slot Lane is taken.
				// For example, with width 30, three neighbours and lane 1, each slot is 10 wide
				// and the offset is -15 + 1.5 * 10 = 0; lane 0 would give -10.
				float vCellWidth = width / bend.MaxVNeighbors;
				result.X += -width / 2 + (0.5f + bend.VerticalLane) * vCellWidth;

				float hCellHeight = height / bend.MaxHNeighbors;
				result.Y += -height / 2 + (0.5f + bend.HorizontalLane) * hCellHeight;
			}
			else
			{
				// With no bend of this edge at the point, the lanes are borrowed from adjacent
				// cells: the horizontal lane from the left or else the right neighbour, the
				// vertical lane from the top or else the bottom neighbour. -1 means none was found
				// and leaves that axis centred.
				int horizontalLane = -1;
				int verticalLane = -1;
				int maxHorizontalNeighbors = -1;
				int maxVerticalNeighbors = -1;

				Point left = new Point(point.X - 1, point.Y);
				if (cells.ContainsKey(left))
				{
					Cell cell = cells[left];
					horizontalLane = cell.GetEdgeLane(edge, true, ref maxHorizontalNeighbors);
				}

				// The right neighbour is consulted only when the left one gave no lane for this
				// edge, so the left side wins when both match.
				if (horizontalLane == -1)
				{
					Point right = new Point(point.X + 1, point.Y);
					if (cells.ContainsKey(right))
					{
						Cell cell = cells[right];
						horizontalLane = cell.GetEdgeLane(edge, true, ref maxHorizontalNeighbors);
					}
				}

				Point top = new Point(point.X, point.Y - 1);
				if (cells.ContainsKey(top))
				{
					Cell cell = cells[top];
					verticalLane = cell.GetEdgeLane(edge, false, ref maxVerticalNeighbors);
				}

				if (verticalLane == -1)
				{
					Point bottom = new Point(point.X, point.Y + 1);
					if (cells.ContainsKey(bottom))
					{
						Cell cell = cells[bottom];
						verticalLane = cell.GetEdgeLane(edge, false, ref maxVerticalNeighbors);
					}
				}

				// A vertical lane shifts X and a horizontal lane shifts Y, mirroring the bend case
				// above.
				if (verticalLane != -1)
				{
					float hCellWidth = width / maxVerticalNeighbors;
					result.X += -width / 2 + (0.5f + verticalLane) * hCellWidth;
				}

				if (horizontalLane != -1)
				{
					float vCellHeight = height / maxHorizontalNeighbors;
					result.Y += -height / 2 + (0.5f + horizontalLane) * vCellHeight;
				}
			}

			return result;
		}

		/// <summary>
		/// Widens the rectangle to include the point; it never shrinks.
		/// </summary>
		private void UpdateBounds(Point point)
		{
			bounds.Left = Math.Min(bounds.Left, point.X);
			bounds.Top = Math.Min(bounds.Top, point.Y);
			bounds.Right = Math.Max(bounds.Right, point.X);
			bounds.Bottom = Math.Max(bounds.Bottom, point.Y);
		}

		private void UpdateBounds(List<Point> points)
		{
			foreach (Point p in points)
				UpdateBounds(p);
		}

		/// <summary>
		/// Order matters: segments must be cached before the passes that search and edit them,
		/// empty rows and columns are collapsed only after routes settle, and lanes are assigned
		/// last so they see the final cell contents.
		/// </summary>
		public void Refine(int iterations)
		{
			// Update edge segments from edge points
			RefineCacheEdges();

			for (int i = 0; i < iterations; i++)
			{
				// Remove degree one vertices
				RefineDegreeOneVertices();

				// Remove U-turns
				RefineUTurns();

				// Remove redundant U-turns
				RemoveRedundantBends();
			}

			// Rows are collapsed before columns; both only set weights to zero and leave the cells
			// untouched.
			RemoveUnusedRows();
			RemoveUnusedColumns();

			// Assigns lanes in every channel, which also makes GetEdgePointPosition start applying
			// offsets.
			SetApartOverlappingEdges();
		}

		public void RefineSpace()
		{
			RemoveUnusedRows();
			RemoveUnusedColumns();
		}

		/// <summary>
		/// For each straight run of each path, adds one shared EdgeSegment to every cell strictly
		/// between its two ends. The ends are excluded because they hold the vertices or bends.
		/// </summary>
		private void RefineCacheEdges()
		{
			foreach (Edge e in graph.Edges)
			{
				List<Point> points = edgePoints[e];
				for (int i = 0; i < points.Count - 1; i++)
				{
					Point p1 = points[i];
					Point p2 = points[i + 1];

					int dx = p2.X - p1.X;
					if (dx != 0)
						dx /= Math.Abs(dx);

					int dy = p2.Y - p1.Y;
					if (dy != 0)
						dy /= Math.Abs(dy);

					// One segment object is shared by all cells of a run, so a lane later set on
					// it applies along the whole run.
					EdgeSegment cont = new EdgeSegment(e, dx, dy);
					Point p = p1;

					while (!p.Equals(p2))
					{
						// Unit steps assume each run is axis-parallel; a diagonal pair would step
						// diagonally and still reach p2 only when |dx| equals |dy|.
						if (!p.Equals(p1) && !p.Equals(p2))
							this[p.X, p.Y].Add(cont);
						p = new Point(p.X + dx, p.Y + dy);
					}
				}
			}
		}

		/// <summary>
		/// Pulls each degree-one vertex along its only edge toward the other end. The edge is
		/// walked from the neighbour u, and the vertex moves to the first cell that holds exactly
		/// one item, skipping the two end cells and empty positions. Every later cell on the walk
		/// then loses this edge's item, and the path is cut just after the new position.
		/// </summary>
		private void RefineDegreeOneVertices()
		{
			foreach (Vertex v in graph.Vertices)
			{
				if (v.Degree != 1)
					continue;

				Point vp = vertexPoints[v];
				Cell cell = cells[vp];

				Edge e = v.Edges[0];
				Vertex u = e.GetOtherEnd(v);
				Point up = vertexPoints[u];

				List<Point> points = edgePoints[e];

				// The walk always starts at the neighbour's end of the path, whichever end is the
				// origin; start, end and step encode the direction.
				int start = e.Origin == u ? 0 : points.Count - 1;
				int end = e.Origin == u ? points.Count - 1 : 0;
				int step = e.Origin == u ? 1 : -1;

				int removeStart = -1;
				int removeCount = -1;
				int removeAt = -1;
				Point removeValue = new Point(0, 0);

				// Each step examines the cells from points[i] up to but excluding points[i +
				// step], so the final point is never visited.
				for (int i = start; i != end; i += step)
				{
					Point p1 = points[i];
					Point p2 = points[i + step];

					int dx = p2.X - p1.X;
					if (dx != 0)
						dx /= Math.Abs(dx);

					int dy = p2.Y - p1.Y;
					if (dy != 0)
						dy /= Math.Abs(dy);

					// Iterate from p1 to p2
					Point p = p1;
					while (!p.Equals(p2))
					{
						Cell nextCell;
						// The two end cells are skipped; the vertex's old cell was already emptied
						// when it moved, so it is not touched again.
						if (p.Equals(vp) || p.Equals(up))
						{
							p = new Point(p.X + dx, p.Y + dy);
							continue;
						}

						if (!cells.ContainsKey(p))
						{
							p = new Point(p.X + dx, p.Y + dy);
							continue;
						}

						nextCell = cells[p];

						// Abandon cell
						if (cell == null)
						{
							RemoveFromCell(nextCell, p, e, dy == 0);
						}
						else
						{
							// Move vertex
							if (nextCell.Content.Count == 1)
							{
								// Once cell is null the vertex has moved, so every remaining cell
								// on the walk takes the removal branch instead of a further move.
								cell.Content.Remove(v);
								if (cell.Content.Count == 0)
									cells.Remove(vp);
								cell = null;

								nextCell.Content.Clear();
								nextCell.Add(v);
								vertexPoints[v] = p;

								// The point just past the current run's start becomes the vertex
								// position. For example, the path u (0,0) to v (5,0) walked with
								// step 1 moves v to (1,0), sets points[1] to (1,0) and removes
								// zero points after it.
								removeAt = i + step;
								removeValue = p;

								// Clear up remainder of edge
								if (step == 1)
								{
									// With a forward walk, everything after index i + 1 is
									// removed.
									removeStart = i + 2;
									removeCount = points.Count - i - 2;
								}
								else
								if (step == -1)
								{
									// With a backward walk, indices 0 to i - 2 are removed,
									// keeping index i - 1, which holds the new position.
									removeStart = 0;
									removeCount = i - 1;
								}
							}
						}
						p = new Point(p.X + dx, p.Y + dy);
					}
				}

				// Clear up zero length edge
				if (removeStart != -1)
				{
					// The point is overwritten before RemoveRange shifts indices, since removeAt
					// was computed on the unshifted list.
					points[removeAt] = removeValue;
					points.RemoveRange(removeStart, removeCount);
				}
			}
		}

		/// <summary>
		/// A row counts as used only if some cell in it has a vertex or bend; rows crossed only by
		/// straight segments get height 0 and will be drawn at edge-cell size times 0.
		/// </summary>
		private void RemoveUnusedRows()
		{
			for (int y = bounds.Top; y <= bounds.Bottom; y++)
			{
				bool empty = true;
				for (int x = bounds.Left; x <= bounds.Right; x++)
				{
					Point p = new Point(x, y);
					if (cells.ContainsKey(p))
					{
						Cell cell = cells[p];
						// Segments alone do not keep a row, because a straight run still reads as
						// straight once the row is squeezed.
						if (cell.ContainsVertexOrBend())
						{
							empty = false;
							break;
						}
					}
				}

				if (empty)
					rowHeights[y] = 0;
			}
		}

		/// <summary>
		/// Same rule as RemoveUnusedRows, applied to columns and their widths.
		/// </summary>
		private void RemoveUnusedColumns()
		{
			for (int x = bounds.Left; x <= bounds.Right; x++)
			{
				bool empty = true;
				for (int y = bounds.Top; y <= bounds.Bottom; y++)
				{
					Point p = new Point(x, y);
					if (cells.ContainsKey(p))
					{
						Cell cell = cells[p];
						if (cell.ContainsVertexOrBend())
						{
							empty = false;
							break;
						}
					}
				}

				if (empty)
					columnWidths[x] = 0;
			}
		}

		/// <summary>
		/// Removes one item of the edge from the cell and deletes the cell once it is empty, so
		/// later ContainsKey tests treat the point as free.
		/// </summary>
		private void RemoveFromCell(Cell cell, Point p, Edge edge, bool horizontal)
		{
			cell.RemoveEdgeOrBend(edge, horizontal);
			if (cell.Content.Count == 0)
				cells.Remove(p);
		}

		/// <summary>
		/// Scans each path four points at a time for a U-turn: the first and third runs point
		/// opposite ways on one axis. It first tries to cut the loop short when the straight cut
		/// lies on this edge's own segments. Otherwise it slides the middle run along the shorter
		/// arm toward the open end until it finds a free crossing.
		/// </summary>
		private void RefineUTurns()
		{
			foreach (Edge e in graph.Edges)
			{
				List<Point> points = edgePoints[e];
				if (points.Count < 4)
					continue;

				for (int i = 0; i <= points.Count - 4; i++)
				{
					Point p_0 = points[i];
					Point p_1 = points[i + 1];
					Point p_2 = points[i + 2];
					Point p_3 = points[i + 3];

					// U-turn, as [p0, p1, p2, p3]
					float dif_p_0_p_1 = p_0.X - p_1.X;
					float dif_p_1_p_2 = p_1.X - p_2.X;
					float dif_p_2_p_3 = p_2.X - p_3.X;

					float ydif_p_0_p_1 = p_0.Y - p_1.Y;
					float ydif_p_2_p_3 = p_2.Y - p_3.Y;

					// For example, (0,0), (3,0), (3,2), (1,2) gives X differences -3 and 2, whose
					// product -6 marks a U-turn.
					if ((dif_p_0_p_1) * (dif_p_2_p_3) < 0 || ydif_p_0_p_1 * ydif_p_2_p_3 < 0)
					{
						// Optimize position of extreme point by moving it toward its nearer neighbour
						float dist_0_1 = p_0.ManhDistance(p_1);
						float dist_3_2 = p_3.ManhDistance(p_2);

						// p is the outer end of the shorter arm and pp the outer end of the longer
						// one; q and qq are their corners. In the example above p is (1,2), q is
						// (3,2), qq is (3,0) and pp is (0,0).
						Point p = dist_0_1 < dist_3_2 ? p_0 : p_3;
						Point pp = dist_0_1 < dist_3_2 ? p_3 : p_0;

						Point q = dist_0_1 < dist_3_2 ? p_1 : p_2;
						Point qq = dist_0_1 < dist_3_2 ? p_2 : p_1;

						int pqPos = dist_0_1 < dist_3_2 ? i + 1 : i + 2;
						int qqPos = dist_0_1 < dist_3_2 ? i + 2 : i + 1;

						// Direction in pre-optimized area
						int pq_dx = p_1.X - p_0.X;
						if (pq_dx != 0)
							pq_dx /= Math.Abs(pq_dx);

						int pq_dy = p_1.Y - p_0.Y;
						if (pq_dy != 0)
							pq_dy /= Math.Abs(pq_dy);

						// Direction in optimized area
						int qq_pp_dx = qq.X - q.X;
						if (qq_pp_dx != 0)
							qq_pp_dx /= Math.Abs(qq_pp_dx);

						int qq_pp_dy = qq.Y - q.Y;
						if (qq_pp_dy != 0)
							qq_pp_dy /= Math.Abs(qq_pp_dy);

						// The middle run's length; a run of length n has n - 1 interior cells,
						// which the loopability test checks.
						int length = q.ManhDistance(qq);

						// Position of new bend point
						Point mid = qq_pp_dx == 0 ? new Point(p.X, pp.Y) : new Point(pp.X, p.Y);

						// mid lies on the longer arm's line level with p; in the example it is
						// (1,0). EdgeContainsRange passes when every occupied cell from just after
						// p to mid already holds this edge's segment in the matching orientation.
						if (EdgeContainsRange(e, p, false, mid, true))
						{
							// Segments will combine with segments already in range, simply extend range into midPoint
							RemoveSegmentsFromRange(e, mid, true, qq, false);
							RemoveSegmentsFromRange(e, qq, true, q, false);
							RemoveSegmentsFromRange(e, q, true, p, false);
							RemoveSegmentsFromRange(e, p, true, mid, true);

							// Add bend point
							this[mid.X, mid.Y].Add(new Bend(e));

							// Update edge path
							points.RemoveRange(i + 1, 2);

							if (pqPos < qqPos)
								points[i] = mid;
							else
								points[i + 1] = mid;

							i--;
						}
						else
						{
							// Tries the positions from p toward q in order and takes the first one
							// whose perpendicular crossing has no vertex or bend, so the loop
							// shrinks as far as the grid allows.
							for (Point opt = p; !opt.Equals(q); opt = new Point(opt.X + pq_dx, opt.Y + pq_dy))
							{
								// Check if loop can take place
								Point optd = opt;
								bool loopable = true;
								// Only the interior cells of the moved middle run are tested; its
								// two ends are the new corner cells.
								for (int j = 1; j < length; j++)
								{
									optd = new Point(optd.X + qq_pp_dx, optd.Y + qq_pp_dy);
									if (cells.ContainsKey(optd))
									{
										Cell optdCell = cells[optd];
										if (optdCell.ContainsVertexOrBend())
										{
											loopable = false;
											break;
										}
									}
								}

								if (loopable)
								{
									// Remove old segments
									Point optq = q;
									// Clears the old middle run from q to qq inclusive, which also
									// removes the bends at both corners.
									for (int j = 0; j <= length; j++)
									{
										if (cells.ContainsKey(optq))
											RemoveFromCell(cells[optq], optq, e, qq_pp_dy == 0);
										optq = new Point(optq.X + qq_pp_dx, optq.Y + qq_pp_dy);
									}

									// Clears both arms between the new position and the old
									// corners; mn is the matching cell on the other arm.
									for (Point pm = opt; !pm.Equals(q); pm = new Point(pm.X + pq_dx, pm.Y + pq_dy))
									{
										Point mn = dif_p_1_p_2 == 0 ? new Point(pm.X, qq.Y) : new Point(qq.X, pm.Y);
										if (cells.ContainsKey(pm))
											RemoveFromCell(cells[pm], pm, e, pq_dy == 0);

										if (cells.ContainsKey(mn))
											RemoveFromCell(cells[mn], mn, e, pq_dy == 0);
									}

									// When the slide reaches p itself, the new corner coincides
									// with p and the old bend index is removed. In the example,
									// opt (1,2) equals p, so (1,2) becomes the corner.
									bool removePQ = true;
									if (!opt.Equals(p))
									{
										this[opt.X, opt.Y].Add(new Bend(e));
										points[pqPos] = opt;
										removePQ = false;
									}

									// The matching corner on the other arm; in the example it is
									// (1,0), which differs from pp (0,0), so a bend goes there and
									// the path becomes (0,0), (1,0), (1,2).
									Point qoopp = dif_p_1_p_2 == 0 ? new Point(opt.X, qq.Y) : new Point(qq.X, opt.Y);

									bool removeQQPP = true;
									if (!qoopp.Equals(pp))
									{
										this[qoopp.X, qoopp.Y].Add(new Bend(e));
										points[qqPos] = qoopp;
										removeQQPP = false;
									}

									// The higher index is removed first so the other index stays
									// valid.
									if (qqPos > pqPos)
									{
										if (removeQQPP)
											points.RemoveAt(qqPos);
										if (removePQ)
											points.RemoveAt(pqPos);
									}
									else
									{
										if (removePQ)
											points.RemoveAt(pqPos);
										if (removeQQPP)
											points.RemoveAt(qqPos);
									}

									// Set new segments
									Point ptr = opt;
									// Re-adds the middle run as one shared segment over its
									// interior cells, starting one step past opt.
									EdgeSegment cont = new EdgeSegment(e, qq_pp_dx, qq_pp_dy);
									for (int j = 1; j < length; j++)
									{
										ptr = new Point(ptr.X + qq_pp_dx, ptr.Y + qq_pp_dy);
										this[ptr.X, ptr.Y].Add(cont);
									}

									// If points are removed start refinement again
									if (removePQ || removeQQPP)
									{
										// -1 makes the next iteration start at index 0; the path
										// is renormalised first so merged collinear runs get fresh
										// segments.
										i = -1;
										NormalizePath(points, e, true);
									}

									break;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Replaces a staircase of four points, whose first and third runs point the same way, by a
		/// single L through corner h. This happens only when the cells along the new route hold no
		/// vertex or bend. Afterwards the scan restarts from the start of the path.
		/// </summary>
		private void RemoveRedundantBends()
		{
			foreach (Edge e in graph.Edges)
			{
				List<Point> points = edgePoints[e];
				if (points.Count < 4)
					continue;

				for (int i = 0; i <= points.Count - 4; i++)
				{
					Point p_0 = points[i];
					Point p_1 = points[i + 1];
					Point p_2 = points[i + 2];
					Point p_3 = points[i + 3];

					float dif_p_0_p_1 = p_0.X - p_1.X;
					float dif_p_2_p_3 = p_2.X - p_3.X;

					float ydif_p_0_p_1 = p_0.Y - p_1.Y;
					float ydif_p_2_p_3 = p_2.Y - p_3.Y;

					// Continues only when a product is positive, meaning the first and third runs
					// share a direction on some axis.
					if (dif_p_0_p_1 * dif_p_2_p_3 <= 0 && ydif_p_0_p_1 * ydif_p_2_p_3 <= 0)
						continue;

					// Direction in pre-optimized area
					int p12_dx = p_1.X - p_0.X;
					if (p12_dx != 0)
						p12_dx /= Math.Abs(p12_dx);

					int p12_dy = p_1.Y - p_0.Y;
					if (p12_dy != 0)
						p12_dy /= Math.Abs(p12_dy);

					// Point mid
					Point h = p12_dx != 0 ? new Point(p_3.X, p_0.Y) : new Point(p_0.X, p_3.Y);

					// Direction in post-optimized area
					int hp3_dx = p_3.X - h.X;
					if (hp3_dx != 0)
						hp3_dx /= Math.Abs(hp3_dx);

					int hp3_dy = p_3.Y - h.Y;
					if (hp3_dy != 0)
						hp3_dy /= Math.Abs(hp3_dy);

					// For example, (0,0), (2,0), (2,3), (5,3) gives the corner h (5,0). The cells
					// (3,0) and (4,0) are checked first, then (5,0), (5,1) and (5,2) by the next
					// loop.
					bool remove = true;
					// Starts one step past p_1, since p_1 is already on the route and is vacated
					// below.
					for (Point p = new Point(p_1.X + p12_dx, p_1.Y + p12_dy); !p.Equals(h); p = new Point(p.X + p12_dx, p.Y + p12_dy))
					{
						if (cells.ContainsKey(p))
						{
							Cell cell = cells[p];
							if (cell.ContainsVertexOrBend())
							{
								remove = false;
								break;
							}
						}
					}

					if (remove)
					{
						for (Point p = h; !p.Equals(p_3); p = new Point(p.X + hp3_dx, p.Y + hp3_dy))
						{
							if (cells.ContainsKey(p))
							{
								Cell cell = cells[p];
								if (cell.ContainsVertexOrBend())
								{
									remove = false;
									break;
								}
							}
						}
					}

					if (remove)
					{
						// Removes the edge's items along the old staircase: the interior of the
						// first run, then the middle run from p_1, then the last run from p_2, and
						// finally the item at p_3.
						for (Point p = new Point(p_0.X + p12_dx, p_0.Y + p12_dy); !p.Equals(p_1); p = new Point(p.X + p12_dx, p.Y + p12_dy))
						{
							if (cells.ContainsKey(p))
								RemoveFromCell(cells[p], p, e, p12_dy == 0);
						}

						for (Point p = p_1; !p.Equals(p_2); p = new Point(p.X + hp3_dx, p.Y + hp3_dy))
						{
							if (cells.ContainsKey(p))
								RemoveFromCell(cells[p], p, e, hp3_dy == 0);
						}

						for (Point p = p_2; !p.Equals(p_3); p = new Point(p.X + p12_dx, p.Y + p12_dy))
						{
							if (cells.ContainsKey(p))
								RemoveFromCell(cells[p], p, e, p12_dy == 0);
						}

						// The horizontal flag only matters when p_3 holds a segment of this edge;
						// a bend of this edge there is removed regardless of the flag.
						if (cells.ContainsKey(p_3))
							RemoveFromCell(cells[p_3], p_3, e, true);

						// Add bend
						this[h.X, h.Y].Add(new Bend(e));

						// Equalize bends
						EdgeSegment cont = new EdgeSegment(e, p12_dx, p12_dy);
						for (Point p = new Point(p_0.X + p12_dx, p_0.Y + p12_dy); !p.Equals(h); p = new Point(p.X + p12_dx, p.Y + p12_dy))
							this[p.X, p.Y].Add(cont);

						cont = new EdgeSegment(e, hp3_dx, hp3_dy);
						for (Point p = new Point(h.X + hp3_dx, h.Y + hp3_dy); !p.Equals(p_3); p = new Point(p.X + hp3_dx, p.Y + hp3_dy))
							this[p.X, p.Y].Add(cont);

						// Source and destination contents are unchanged
						points.RemoveAt(i + 2);
						// The two corners collapse to h: index i + 2 is dropped, then h takes
						// index i + 1, leaving p_0, h, p_3.
						points[i + 1] = h;

						// Start over
						i = -1;
						NormalizePath(points, e, true);
					}
				}

			}
		}

		/// <summary>
		/// Adds one shared segment of the edge to each cell from p1 to p2, with each end included
		/// only when its flag is set; p1 and p2 must lie on one grid line.
		/// </summary>
		private void SetSegmentsInRange(Edge e, Point p1, bool includeP1, Point p2, bool includeP2)
		{
			int dx = p2.X - p1.X;
			if (dx != 0)
				dx /= Math.Abs(dx);

			int dy = p2.Y - p1.Y;
			if (dy != 0)
				dy /= Math.Abs(dy);

			EdgeSegment cont = new EdgeSegment(e, dx, dy);
			Point p = includeP1 ? p1 : new Point(p1.X + dx, p1.Y + dy);
			while (!p.Equals(p2))
			{
				this[p.X, p.Y].Add(cont);
				p = new Point(p.X + dx, p.Y + dy);
			}

			if (includeP2)
				this[p2.X, p2.Y].Add(cont);
		}

		/// <summary>
		/// Removes this edge's item from each cell on the line from p1 to p2, with ends optional.
		/// The run orientation decides which segment counts, while any bend of the edge is removed
		/// as well.
		/// </summary>
		private void RemoveSegmentsFromRange(Edge e, Point p1, bool removeP1, Point p2, bool removeP2)
		{
			int dx = p2.X - p1.X;
			if (dx != 0)
				dx /= Math.Abs(dx);

			int dy = p2.Y - p1.Y;
			if (dy != 0)
				dy /= Math.Abs(dy);

			Point p = removeP1 ? p1 : new Point(p1.X + dx, p1.Y + dy);
			while (!p.Equals(p2))
			{
				if (cells.ContainsKey(p))
					RemoveFromCell(cells[p], p, e, dy == 0);
				p = new Point(p.X + dx, p.Y + dy);
			}

			if (removeP2 && cells.ContainsKey(p2))
				RemoveFromCell(cells[p2], p2, e, dy == 0);
		}

		/// <summary>
		/// True when every occupied cell on the line holds this edge's segment in the run's
		/// orientation; unoccupied positions do not count against it, so a line through empty grid
		/// returns true.
		/// </summary>
		private bool EdgeContainsRange(Edge e, Point p1, bool includeP1, Point p2, bool includeP2)
		{
			int dx = p2.X - p1.X;
			if (dx != 0)
				dx /= Math.Abs(dx);

			int dy = p2.Y - p1.Y;
			if (dy != 0)
				dy /= Math.Abs(dy);

			Point p = includeP1 ? p1 : new Point(p1.X + dx, p1.Y + dy);

			while (!p.Equals(p2))
			{
				if (cells.ContainsKey(p))
				{
					if (!cells[p].ContainsEdgeSegment(e, dy == 0))
						return false;
				}
				p = new Point(p.X + dx, p.Y + dy);
			}

			if (includeP2 && cells.ContainsKey(p2))
			{
				if (!cells[p2].ContainsEdgeSegment(e, dy == 0))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Rebuilds the path in place, dropping consecutive duplicates and replacing the middle of
		/// any three points sharing an X or a Y with the newer one. For example, (0,0), (2,0),
		/// (4,0) becomes (0,0), (4,0).
		/// </summary>
		private void NormalizePath(List<Point> path, Edge e, bool setSegments)
		{
			List<Point> removed = new List<Point>(path);
			path.Clear();

			foreach (Point p in removed)
			{
				if (path.Count == 0 || !path[path.Count - 1].Equals(p))
				{
					int last = path.Count - 1;
					// Needs two kept points before a third can be compared; points that double
					// back along the same line also merge.
					bool samePoint = last > 0 && (
						path[last - 1].X == path[last].X && path[last].X == p.X
						||
						path[last - 1].Y == path[last].Y && path[last].Y == p.Y);

					if (samePoint)
					{
						if (setSegments)
						{
							// The merged run's segments are removed and laid again as one run
							// between the surviving ends, so the run is represented by one shared
							// segment.
							RemoveSegmentsFromRange(e, path[last - 1], false, p, false);
							SetSegmentsInRange(e, path[last - 1], false, p, false);
						}

						path[last] = p;
					}
					else
					{
						path.Add(p);
					}
				}
			}
		}

		/// <summary>
		/// Splits each row and each column into channels bounded by vertex cells or by the grid
		/// edge and gives each channel as many lanes as the busiest cell in it needs. Collapsed
		/// rows and columns are skipped, so their items keep their lanes unchanged.
		/// </summary>
		public void SetApartOverlappingEdges()
		{
			// Store horizontal and vertical channel sizes
			horizontalEdges = new int[bounds.Right - bounds.Left + 1, bounds.Bottom - bounds.Top + 1];
			// Both arrays are rebuilt on every call.
			verticalEdges = new int[bounds.Right - bounds.Left + 1, bounds.Bottom - bounds.Top + 1];

			for (int r = bounds.Top; r <= bounds.Bottom; r++)
			{
				if (rowHeights[r] == 0)
					continue;

				// neighbors tracks the busiest cell since the last channel break; bends count
				// toward it in both orientations.
				int neighbors = 0;
				int c1 = bounds.Left;

				// Handle each channel between consecutive vertices
				for (int c = bounds.Left; c <= bounds.Right; c++)
				{
					Point p = new Point(c, r);
					if (cells.ContainsKey(p))
					{
						Cell cell = cells[p];
						neighbors = Math.Max(neighbors, cell.CountEdges(true));
						// A vertex cell closes one channel and also opens the next one, because c1
						// is set to it.
						if (cell.ContainsVertex() || c == bounds.Right)
						{
							SetHorizontalEdgesInRange(neighbors, r, c1, c);
							c1 = c;
							neighbors = 0;
						}
					}
					else
					{
						if (c == bounds.Right)
							SetHorizontalEdgesInRange(neighbors, r, c1, c);
					}
				}
			}

			// Same channel split as the rows, run down each column with vertical segments and
			// bends.
			for (int c = bounds.Left; c <= bounds.Right; c++)
			{
				if (columnWidths[c] == 0)
					continue;

				int r1 = bounds.Top;
				int neighbors = 0;

				// Handle each channel between consecutive vertices
				for (int r = bounds.Top; r <= bounds.Bottom; r++)
				{
					Point p = new Point(c, r);
					if (cells.ContainsKey(p))
					{
						Cell cell = cells[p];
						neighbors = Math.Max(neighbors, cell.CountEdges(false));
						if (cell.ContainsVertex() || r == bounds.Bottom)
						{
							SetVerticalEdgesInRange(neighbors, c, r1, r);
							r1 = r;
							neighbors = 0;
						}
					}
					else
					{
						if (r == bounds.Bottom)
							SetVerticalEdgesInRange(neighbors, c, r1, r);
					}
				}
			}
		}

		/// <summary>
		/// Returns the bend's preceding and succeeding points on its egde
		/// </summary>
		private Point[] GetBendNeighborPoints(Bend bend, int column, int row)
		{
			// The neighbour points are cached on the bend after the first lookup and served from
			// the cache afterwards.
			Point[] result = bend.NeighborPoints;
			if (result != null)
				return result;

			// Matches the first interior path point equal to the bend's cell; returns null when
			// none does.
			List<Point> edgePoints = this.edgePoints[bend.Edge];
			for (int j = 1; j < edgePoints.Count - 1; j++)
			{
				Point p = edgePoints[j];
				if (p.X == column && p.Y == row)
				{
					bend.NeighborPoints = new Point[2] { edgePoints[j - 1], edgePoints[j + 1] };
					return bend.NeighborPoints;
				}
			}

			return null;
		}

		/// <summary>
		/// Checks if a bend zigzags to the left.
		/// </summary>
		/// <remarks>
		/// Returns false for straight (180 degree) bends.
		/// </remarks>
		private bool BendsToTheLeft(Bend bend, int column, int row)
		{
			Point[] points = GetBendNeighborPoints(bend, column, row);
			if (points == null)
				return false;

			// Takes whichever neighbour is off the bend's column; when both share the column the
			// test compares the column with itself and yields false.
			int p0 = points[0].X == column ? points[1].X : points[0].X;
			return p0 < column;
		}

		/// <summary>
		/// Checks if a bend zigzags upwards.
		/// </summary>
		/// <remarks>
		/// Returns false for straight (180 degree) bends.
		/// </remarks>
		private bool BendsToTheTop(Bend bend, int column, int row)
		{
			Point[] points = GetBendNeighborPoints(bend, column, row);
			if (points == null)
				return false;

			// Same choice on the row axis: the neighbour off the bend's row decides whether the
			// bend turns upward.
			int p0 = points[0].Y == row ? points[1].Y : points[0].Y;
			return p0 < row;
		}

		/// <summary>
		/// Gives each edge in a horizontal channel one lane that it keeps while it stays in
		/// consecutive cells. The lane is freed as soon as a cell lacks the edge, then the order of
		/// lanes is tuned to reduce crossings.
		/// </summary>
		public void SetHorizontalEdgesInRange(int edges, int row, int c1, int c2)
		{
			// lanes maps lane to edge and lanesMap maps edge to lane; the two must stay in step.
			Edge[] lanes = new Edge[edges];
			Dictionary<Edge, int> lanesMap = new Dictionary<Edge, int>();

			Set<int> freeLanes = new Set<int>();
			for (int i = 0; i < edges; i++)
				freeLanes.Add(i);

			for (int c = c1; c <= c2; c++)
			{
				// Every cell of the channel records the channel's lane count, which is the busiest
				// cell's count.
				horizontalEdges[c - bounds.Left, row - bounds.Top] = edges;

				Point p = new Point(c, row);
				Cell cell = cells.ContainsKey(p) ? cells[p] : null;

				// Free lanes of edges that are no longer participating in the channel
				for (int i = 0; i < edges; i++)
				{
					Edge e = lanes[i];
					if (e == null)
						continue;

					// An empty position frees every lane, so an edge reappearing after a gap may
					// get a different lane.
					if (cell == null || !cell.ContainsEdge(e))
					{
						lanes[i] = null;
						lanesMap.Remove(e);
						freeLanes.Add(i);
						continue;
					}
				}

				if (cell == null)
					continue;

				foreach (object item in cell.Content)
				{
					EdgeSegment h = item as EdgeSegment;

					// Only unassigned items are handled. Because a run's cells share one segment
					// object, later cells of the run skip it and keep the lane set at its first
					// cell.
					if (h != null && h.Lane == -1)
					{
						if (h.Horizontal)
						{
							if (!lanesMap.ContainsKey(h.Edge))
							{
								// The lane comes from freeLanes.First and is then taken out of the
								// free set.
								int lane = freeLanes.First;
								h.Lane = lane;
								h.MaxNeighbors = edges;
								lanes[lane] = h.Edge;
								lanesMap[h.Edge] = h.Lane;
								freeLanes.Remove(lane);
							}
							else
							{
								h.Lane = lanesMap[h.Edge];
								h.MaxNeighbors = edges;
							}
						}
					}

					Bend bend = item as Bend;
					// A bend takes part in horizontal channels whichever way it turns, so it also
					// gets a horizontal lane here.
					if (bend != null && bend.HorizontalLane == -1)
					{
						if (!lanesMap.ContainsKey(bend.Edge))
						{
							int lane = freeLanes.First;
							bend.HorizontalLane = lane;
							bend.MaxHNeighbors = edges;
							lanes[lane] = bend.Edge;
							lanesMap[bend.Edge] = bend.HorizontalLane;
							freeLanes.Remove(lane);
						}
						else
						{
							bend.HorizontalLane = lanesMap[bend.Edge];
							bend.MaxHNeighbors = edges;
						}
					}
				}
			}

			// Refine lane locations so there is no crossing
			if (edges > 1 && edges < 7)
			{
				// The crossing search runs only for 2 to 6 lanes; it keeps the first permutation
				// with the fewest crossings and stops early at zero.
				PermutationSet permutations = new PermutationSet(edges);
				int[] permutation = permutations[0];

				int crossings = int.MaxValue;

				foreach (int[] p in permutations)
				{
					int c = CountHorizontalEdgesCrossings(edges, row, c1, c2, p);
					if (c < crossings)
					{
						crossings = c;
						permutation = p;
					}
					if (c == 0)
						break;
				}

				// Lanes are rewritten only when the best permutation is not the first one.
				if (permutation != permutations[0])
					PermuteHorizontalEdgeLanes(row, c1, c2, permutation);
			}
		}

		/// <summary>
		/// Vertical counterpart of SetHorizontalEdgesInRange, working down one column with vertical
		/// segments, bends and VerticalLane.
		/// </summary>
		public void SetVerticalEdgesInRange(int edges, int column, int r1, int r2)
		{
			Edge[] lanes = new Edge[edges];
			Dictionary<Edge, int> lanesMap = new Dictionary<Edge, int>();

			Set<int> freeLanes = new Set<int>();
			for (int i = 0; i < edges; i++)
				freeLanes.Add(i);

			for (int r = r1; r <= r2; r++)
			{
				verticalEdges[column - bounds.Left, r - bounds.Top] = edges;

				Point p = new Point(column, r);
				Cell cell = cells.ContainsKey(p) ? cells[p] : null;

				// Free lanes of edges that are no longer participating in the channel
				for (int i = 0; i < edges; i++)
				{
					Edge e = lanes[i];
					if (e == null)
						continue;

					if (cell == null || !cell.ContainsEdge(e))
					{
						lanes[i] = null;
						lanesMap.Remove(e);
						freeLanes.Add(i);
						continue;
					}
				}

				if (cell == null)
					continue;

				foreach (object item in cell.Content)
				{
					EdgeSegment h = item as EdgeSegment;

					if (h != null && h.Lane == -1)
					{
						if (!h.Horizontal)
						{
							if (!lanesMap.ContainsKey(h.Edge))
							{
								int lane = freeLanes.First;
								h.Lane = lane;
								h.MaxNeighbors = edges;
								lanes[lane] = h.Edge;
								lanesMap[h.Edge] = h.Lane;
								freeLanes.Remove(lane);
							}
							else
							{
								h.Lane = lanesMap[h.Edge];
								h.MaxNeighbors = edges;
							}
						}
					}

					Bend bend = item as Bend;
					if (bend != null && bend.VerticalLane == -1)
					{
						if (!lanesMap.ContainsKey(bend.Edge))
						{
							int lane = freeLanes.First;
							bend.VerticalLane = lane;
							bend.MaxVNeighbors = edges;
							lanes[lane] = bend.Edge;
							lanesMap[bend.Edge] = bend.VerticalLane;
							freeLanes.Remove(lane);
						}
						else
						{
							bend.VerticalLane = lanesMap[bend.Edge];
							bend.MaxVNeighbors = edges;
						}
					}
				}
			}

			// Refine lane locations so there is no crossing
			if (edges > 1 && edges < 7)
			{
				PermutationSet permutations = new PermutationSet(edges);
				int[] permutation = permutations[0];

				int crossings = int.MaxValue;

				foreach (int[] p in permutations)
				{
					int c = CountVerticalEdgesCrossings(edges, column, r1, r2, p);
					if (c < crossings)
					{
						crossings = c;
						permutation = p;
					}
					if (c == 0)
						break;
				}

				if (permutation != permutations[0])
					PermuteVerticalEdgeLanes(column, r1, r2, permutation);
			}
		}

		/// <summary>
		/// Counts crossings in a horizontal channel under a trial lane order, without changing the
		/// lanes. Lane 0 sits highest, so a bend turning up crosses the segments in lanes above it.
		/// A bend turning down crosses every segment that comes after it.
		/// </summary>
		public int CountHorizontalEdgesCrossings(int edges, int row, int c1, int c2, int[] permutation)
		{
			int crossings = 0;
			for (int c = c1; c <= c2; c++)
			{
				Point p = new Point(c, row);
				Cell cell = cells.ContainsKey(p) ? cells[p] : null;

				if (cell == null)
					continue;

				// Relies on every horizontal segment and bend in the channel already having a
				// lane, since permutation is indexed by it.
				int counter = 0;
				object[] lanes = new object[edges];
				foreach (object item in cell.Content)
				{
					EdgeSegment h = item as EdgeSegment;
					if (h != null && h.Horizontal)
						lanes[permutation[h.Lane]] = h;
					Bend bend = item as Bend;
					if (bend != null)
						lanes[permutation[bend.HorizontalLane]] = bend;
				}

				// Walking lanes top to bottom, a segment adds the down-turning bends already
				// passed, and an up-turning bend adds the segments already passed.
				int segmentsPassed = 0;
				int bendsPassed = 0;
				for (int i = 0; i < edges; i++)
				{
					object item = lanes[i];

					EdgeSegment h = item as EdgeSegment;
					if (h != null && h.Horizontal)
					{
						segmentsPassed++;
						counter += bendsPassed;
					}

					Bend bend = item as Bend;
					if (bend != null)
					{
						// Bends whose turn cannot be resolved read as not turning up and are
						// counted as down-turning.
						if (BendsToTheTop(bend, c, row))
							counter += segmentsPassed;
						else
							bendsPassed++;
					}
				}

				crossings += counter;
			}
			return crossings;
		}

		/// <summary>
		/// Vertical counterpart: lanes run left to right, and left-turning bends are charged
		/// against the segments passed before them.
		/// </summary>
		public int CountVerticalEdgesCrossings(int edges, int column, int r1, int r2, int[] permutation)
		{
			int crossings = 0;
			for (int r = r1; r <= r2; r++)
			{
				Point p = new Point(column, r);
				Cell cell = cells.ContainsKey(p) ? cells[p] : null;

				if (cell == null)
					continue;

				int counter = 0;
				object[] lanes = new object[edges];
				foreach (object item in cell.Content)
				{
					EdgeSegment v = item as EdgeSegment;
					if (v != null && !v.Horizontal)
						lanes[permutation[v.Lane]] = v;
					Bend bend = item as Bend;
					if (bend != null)
						lanes[permutation[bend.VerticalLane]] = bend;
				}

				int segmentsPassed = 0;
				int bendsPassed = 0;
				for (int i = 0; i < edges; i++)
				{
					object item = lanes[i];

					EdgeSegment v = item as EdgeSegment;
					if (v != null && !v.Horizontal)
					{
						segmentsPassed++;
						counter += bendsPassed;
					}

					Bend bend = item as Bend;
					if (bend != null)
					{
						if (BendsToTheLeft(bend, column, r))
							counter += segmentsPassed;
						else
							bendsPassed++;
					}
				}

				crossings += counter;
			}
			return crossings;
		}

		/// <summary>
		/// Maps each lane i of the channel's items to permutation[i].
		/// </summary>
		private void PermuteHorizontalEdgeLanes(int row, int c1, int c2, int[] permutation)
		{
			// Items are gathered into a set first because a shared segment appears in several
			// cells and must be permuted only once.
			Set<object> segments = new Set<object>();

			for (int c = c1; c <= c2; c++)
			{
				Point p = new Point(c, row);
				Cell cell = cells.ContainsKey(p) ? cells[p] : null;
				if (cell != null)
				{
					foreach (object item in cell.Content)
					{
						EdgeSegment h = item as EdgeSegment;
						if (h != null && h.Horizontal && !segments.Contains(h))
							segments.Add(h);

						Bend bend = item as Bend;
						if (bend != null && !segments.Contains(bend))
							segments.Add(bend);
					}
				}
			}

			foreach (object item in segments)
			{
				EdgeSegment h = item as EdgeSegment;
				if (h != null)
					h.Lane = permutation[h.Lane];

				Bend bend = item as Bend;
				if (bend != null)
					bend.HorizontalLane = permutation[bend.HorizontalLane];
			}
		}

		/// <summary>
		/// Vertical counterpart of PermuteHorizontalEdgeLanes.
		/// </summary>
		private void PermuteVerticalEdgeLanes(int column, int r1, int r2, int[] permutation)
		{
			Set<object> segments = new Set<object>();

			for (int r = r1; r <= r2; r++)
			{
				Point p = new Point(column, r);
				Cell cell = cells.ContainsKey(p) ? cells[p] : null;
				if (cell != null)
				{
					foreach (object item in cell.Content)
					{
						EdgeSegment v = item as EdgeSegment;
						if (v != null && !v.Horizontal && !segments.Contains(v))
							segments.Add(v);

						Bend bend = item as Bend;
						if (bend != null && !segments.Contains(bend))
							segments.Add(bend);
					}
				}
			}

			foreach (object item in segments)
			{
				EdgeSegment v = item as EdgeSegment;
				if (v != null)
					v.Lane = permutation[v.Lane];

				Bend bend = item as Bend;
				if (bend != null)
					bend.VerticalLane = permutation[bend.VerticalLane];
			}
		}

		/// <summary>
		/// Creates an empty cell on first access, so read-only checks elsewhere use
		/// cells.ContainsKey to avoid adding entries.
		/// </summary>
		public Cell this[int column, int row]
		{
			get
			{
				Point p = new Point(column, row);
				if (!cells.ContainsKey(p))
					cells[p] = new Cell();
				return cells[p];
			}
		}

		public Dictionary<Vertex, Point> VertexPoints
		{
			get { return vertexPoints; }
		}


		public Dictionary<Edge, List<Point>> EdgePoints
		{
			get { return edgePoints; }
		}

		public Rectangle Bounds
		{
			get { return bounds; }
		}

		public Dictionary<int, float> ColumnWidths
		{
			get { return columnWidths; }
		}

		public Dictionary<int, float> RowHeights
		{
			get { return rowHeights; }
		}

		/// <summary>
		/// Holds a mix of Vertex, Bend and EdgeSegment items for one grid point, in insertion
		/// order.
		/// </summary>
		public class Cell
		{
			private List<object> content;

			public Cell()
			{
				content = new List<object>();
			}

			public void Add(object item)
			{
				content.Add(item);
			}

			/// <summary>
			/// Removes only the first match in list order: either a segment of the edge with the
			/// given orientation or any bend of the edge.
			/// </summary>
			public void RemoveEdgeOrBend(Edge e, bool horizontal)
			{
				for (int i = 0; i < content.Count; i++)
				{
					EdgeSegment j = content[i] as EdgeSegment;
					if (j != null && j.Edge == e && j.Horizontal == horizontal)
					{
						content.RemoveAt(i);
						return;
					}

					Bend b = content[i] as Bend;
					if (b != null && b.Edge == e)
					{
						content.RemoveAt(i);
						return;
					}

				}
			}

			/// <summary>
			/// Counts segments of the given orientation plus every bend, so bends widen channels in
			/// both directions.
			/// </summary>
			public int CountEdges(bool horizontal)
			{
				int counter = 0;

				for (int i = 0; i < content.Count; i++)
				{
					EdgeSegment f = content[i] as EdgeSegment;
					if (f != null && f.Horizontal == horizontal)
						counter++;

					Bend b = content[i] as Bend;
					if (b != null)
						counter++;
				}

				return counter;
			}

			public bool ContainsVertex()
			{
				foreach (object item in content)
				{
					if (item is Vertex)
						return true;
				}

				return false;
			}

			public bool ContainsVertexOrBend()
			{
				foreach (object item in content)
				{
					if (item is Vertex || item is Bend)
						return true;
				}

				return false;
			}

			/// <summary>
			/// Matches a segment of either orientation or a bend of the edge.
			/// </summary>
			internal bool ContainsEdge(Edge e)
			{
				for (int i = 0; i < content.Count; i++)
				{
					EdgeSegment f = content[i] as EdgeSegment;
					if (f != null && f.Edge == e)
						return true;

					Bend b = content[i] as Bend;
					if (b != null && b.Edge == e)
						return true;
				}
				return false;
			}

			internal bool ContainsEdgeSegment(Edge e, bool horizontal)
			{
				for (int i = 0; i < content.Count; i++)
				{
					EdgeSegment f = content[i] as EdgeSegment;
					if (f != null && f.Edge == e && f.Horizontal == horizontal)
						return true;
				}
				return false;
			}

			internal EdgeSegment GetEdgeSegment(Edge e, bool horizontal)
			{
				for (int i = 0; i < content.Count; i++)
				{
					EdgeSegment f = content[i] as EdgeSegment;
					if (f != null && f.Edge == e && f.Horizontal == horizontal)
						return f;
				}
				return null;
			}

			internal Bend GetEdgeBend(Edge e)
			{
				for (int i = 0; i < content.Count; i++)
				{
					Bend f = content[i] as Bend;
					if (f != null && f.Edge == e)
						return f;
				}
				return null;
			}

			/// <summary>
			/// Returns the lane of the first segment in the given orientation or bend of the edge.
			/// It writes that item's lane count through neighbors, or returns -1 and leaves
			/// neighbors unchanged when nothing matches.
			/// </summary>
			internal int GetEdgeLane(Edge e, bool horizontal, ref int neighbors)
			{
				for (int i = 0; i < content.Count; i++)
				{
					EdgeSegment s = content[i] as EdgeSegment;
					if (s != null && s.Edge == e && s.Horizontal == horizontal)
					{
						neighbors = s.MaxNeighbors;
						return s.Lane;
					}

					Bend b = content[i] as Bend;
					if (b != null && b.Edge == e)
					{
						neighbors = horizontal ? b.MaxHNeighbors : b.MaxVNeighbors;
						return horizontal ? b.HorizontalLane : b.VerticalLane;
					}
				}

				return -1;
			}

			/// <summary>
			/// Applies a lane permutation in place to this cell's segments of one orientation and
			/// to the matching lane of each bend.
			/// </summary>
			internal void PermuteLanes(int[] permutation, bool horizontal)
			{
				for (int i = 0; i < content.Count; i++)
				{
					EdgeSegment s = content[i] as EdgeSegment;
					if (s != null && s.Horizontal == horizontal)
						s.Lane = permutation[s.Lane];

					Bend b = content[i] as Bend;
					if (b != null)
					{
						if (horizontal)
							b.HorizontalLane = permutation[b.HorizontalLane];
						else
							b.VerticalLane = permutation[b.VerticalLane];
					}
				}
			}

			/// <summary>
			/// Exposes the live list, so callers that add or clear items here edit the cell
			/// directly.
			/// </summary>
			public List<object> Content
			{
				get { return content; }
			}

		}
	}
}
