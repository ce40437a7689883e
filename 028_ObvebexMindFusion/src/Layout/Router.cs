using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Security.Permissions;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Implements the A* pathfinding algorithm.
	/// </summary>
	/// <remarks>
	/// A* is a simple best-first node expanding search that evaluates open nodes based on their 
	/// actual and heuristic costs. Each node's actual cost is computed by adding the cost of the
	/// node's parent to the move cost to the node. The heuristic cost is the distance between the
	/// end and the current node.
	/// More information can be found at http://en.wikipedia.org/wiki/A*_algorithm
	/// </remarks>
    internal class Router
	{
		/// <summary>
		/// Cost grid value of a cell that cannot be passed.
		/// </summary>
		private const byte Blocked = 255;

		#region Method
	
		/// <summary>
		/// This methods starts the routing and tries to find a new path.
		/// </summary>
		/// <param name="link">The link to be routed.</param>
		/// <returns>The new route points, or null if no path was found.</returns>
		public static PointList Route(Routable link)
		{
			RouteDescriptor routeDescriptor = link.CreateRouteDescriptor();

			// Start a search.
			List<System.Drawing.Point> newPath = null;
            if (routeDescriptor != null) 
                newPath = Route(routeDescriptor);

			// Convert the path from a List to a PointList.
			if (newPath != null)
			{
				PointList result = new PointList();
				link.ApplyRoute(newPath, routeDescriptor, result);
				return result;
			}
			else
				return null;
		}

		/// <summary>
		/// This methods implements the A* pathfinding algorithm.
		/// </summary>
		/// <param name="routeDescriptor">Describes the path to be routes.</param>
		/// <returns>The path points, or null if no path was found.</returns>
		public static List<System.Drawing.Point> Route(RouteDescriptor routeDescriptor)
		{
			RoutingGrid routingGrid = routeDescriptor.routingGrid;
			System.Drawing.Point start = routeDescriptor.start;
			int oNearest = routeDescriptor.oNearest;
			System.Drawing.Point end = routeDescriptor.end;
			int dNearest = routeDescriptor.dNearest;
			RouteHeuristics routeHeuristics = routeDescriptor.routeHeuristics;
            RoutingOptions routingOptions = routeDescriptor.routingOptions;

			// Create an NxM grid G that represents the map with a value for each cell within the route bounds.
			byte[,] gGrid = routingGrid.GetCostGrid();

			// Create a closed list. After a cell in the open list has been evaluated, it is put into the closed list.
			PathNode[,] closedGrid = routingGrid.GetClosedGrid();

			// Create an open list. The cell in the open list with the lowest expected total cost
			// will be the first to be evaluated each pass.
			PathNode[,] openGrid = routingGrid.GetOpenGrid();
			// The heap's list grows as needed, so this is only a starting size. For example, a
			// 40x40 grid gives 1600/4 + 1 = 401.
			var priorityQueue = new PriorityQueue<PathNode>(openGrid.Length/4 + 1);

		    // Nodes with incorrect costs.
		    var costChangedNodes = new Stack();
		    
			// Actual start and end points, before the start and end points are modified.
			System.Drawing.Point actualStart = start;
			System.Drawing.Point actualEnd = end;

			// Fix start and end regions if required.
			RouteFixEndRegions(gGrid, 
							   ref start, 
							   oNearest, 
							   ref end, 
							   dNearest,
							   routingGrid.ColumnCount, 
							   routingGrid.RowCount, routingOptions);

			// Allow the first cell and the last.
			gGrid[start.X, start.Y] = 0;
			gGrid[end.X, end.Y] = 0;

			// Add the starting cell to the open list. 
			PathNode startNode = new PathNode(start.X, start.Y);
			startNode.G = 0;
			startNode.H = routeHeuristics(start, end);
			startNode.F = startNode.G + startNode.H;

			priorityQueue.Add(startNode);
			openGrid[startNode.X, startNode.Y] = startNode;

			var lengthCost = routingOptions.LengthCost;
			var turnCost = routingOptions.TurnCost;
			
			PathNode q = null;

			bool res = false;
			while (true)
			{    
				if (priorityQueue.Empty)
					break;

				// Remove it from the priority queue.
				q = priorityQueue.PopMin();
				// Clearing the open slot is what marks q as closed. Later neighbour lookups then
				// find it in closedGrid instead of openGrid.
				openGrid[q.X, q.Y] = null;

				// Push the current node onto the closed list.
				closedGrid[q.X, q.Y] = q;
				//Implicit Stop conditional
				if ((q.X == end.X) && (q.Y == end.Y))
				{
					res = true;
					break;
				}

				int[,] d = { { 1, 0 }, // right
                             { 0, 1 }, // down
                             { -1, 0 }, // left
                             { 0, -1 } }; // up


				//For all d / neighbors of our current cell.
				//  Where q is the current cell, d is the change from direction A to B
				//  Look at the element associated with A in the cost grid.
				for (int k = 0; k < 4; ++k)
				{
					// A neighbour's cost is taken from the cell being entered, not the cell being
					// left.
					var qgCost = gGrid[q.X + d[k, 0], q.Y + d[k, 1]];

					if (qgCost == Blocked)
						continue;

					// Compute the action cost.
					int costQ = q.G + lengthCost + qgCost;

					// Check if a turn is taken.
					bool turn = (q.Parent != null)
						? ((q.Parent.Y != q.Y || d[k, 1] != 0) && (q.Parent.X != q.X || d[k, 0] != 0))
						: oNearest >= 0 && ((oNearest < 2 && d[k, 1] == 0) || (oNearest >= 2 && d[k, 1] == 1));

					// Add cost of a 'turn'.
					if (turn)
						costQ += turnCost;
					
					PathNode neighbour = openGrid[q.X + d[k, 0], q.Y + d[k, 1]];

					if (neighbour != null)
					{
						// Add to child links.
						q.Children[q.ChildCount++] = neighbour;
						
						// A cheaper way into an open node only needs a new parent, new costs and a
						// re-sort. The node stays in the queue.
						if (costQ < neighbour.G)
						{
							// Assign new lower cost to node.
							neighbour.Parent = q;
							neighbour.G = costQ;
							neighbour.F = costQ + neighbour.H;

							// Re-sort the grid.
							priorityQueue.ChangePriority(neighbour);
						}
					}
					else
					{
						// Check if there is a closed node at the coordinates.
						neighbour = closedGrid[q.X + d[k, 0], q.Y + d[k, 1]];
					    
						if (neighbour != null)
						{
							// Add to child links.
							q.Children[q.ChildCount++] = neighbour;
							
							// A closed node is never put back in the queue. Its better cost is
							// pushed down its recorded children here, so their G values and
							// parents stay consistent.
							if (costQ < neighbour.G)
							{
								// Assign new lower cost to node.
								neighbour.Parent = q;
								neighbour.G = costQ;
								neighbour.F = costQ + neighbour.H;

                                //	Fix costs of parent data recursively.
						        int childCount = neighbour.ChildCount;

						        for (int i = 0; i < childCount; ++i)
						        {
						            var child = neighbour.Children[i];
						            
						            // The turn check uses the neighbour's new parent, so a child's
						            // cost can change even when only the route into the neighbour
						            // changed.
						            int childCost = lengthCost;

						            // Add cost of a 'turn'.
						            turn = (neighbour.Parent != null) 
                                        ? (neighbour.Parent.Y != neighbour.Y || neighbour.Y != child.Y) && (neighbour.Parent.X != neighbour.X || neighbour.X != child.X) 
                                        : false;
						            
						            if (turn)
						                childCost += turnCost;

						            // Only children that get cheaper are updated and pushed. This
						            // bounds the propagation, because each push needs a strict
						            // drop in G.
						            if (costQ + childCost < child.G)
						            {
						                bool isInOpenQueue = openGrid[child.X, child.Y] != null;

						                child.G = costQ + childCost;
						                child.F = child.G + child.H;
						                child.Parent = neighbour;

						                // These nodes go on the stack so that their own children
						                // are corrected next. The loop below drains it
						                // depth-first.
						                costChangedNodes.Push(child);

						                //	If node is still in open queue, fix it's priority.
						                if (isInOpenQueue)
						                    priorityQueue.ChangePriority(child);
						            }
						        }

						        while (costChangedNodes.Count > 0)
						        {
						            var currentNode = costChangedNodes.Pop() as PathNode;
						            childCount = currentNode.ChildCount;

						            for (int i = 0; i < childCount; ++i)
						            {
						                var child = currentNode.Children[i];

						                int childCost = lengthCost;

						                // Add cost of a 'turn'.
						                turn = (currentNode.Parent != null) 
                                            ? (currentNode.Parent.Y != currentNode.Y || currentNode.Y != child.Y) && (currentNode.Parent.X != currentNode.X || currentNode.X != child.X) 
                                            : false;

						                if (turn)
						                    childCost += turnCost;

						                // The same rule as above, one level deeper: a grandchild
						                // is updated only when the route through currentNode is
						                // strictly cheaper.
						                if (currentNode.G + childCost < child.G)
						                {
						                    bool isInOpenQueue = openGrid[child.X, child.Y] != null;

						                    child.G = currentNode.G + childCost;
						                    child.F = child.G + child.H;
						                    child.Parent = currentNode;

						                    costChangedNodes.Push(child);

						                    //	If node is still in open queue, fix it's priority.
						                    if (isInOpenQueue)
						                        priorityQueue.ChangePriority(child);
						                }
						            }
						        }
							}
						}
						else
						{
							// Create a new node at the coordinates.
							Point nodePosition = new Point(q.X + d[k, 0], q.Y + d[k, 1]);
							
							PathNode child = new PathNode(nodePosition.X, nodePosition.Y);
							child.Parent = q;
							child.G = costQ;
							child.H = routeHeuristics(nodePosition, end);
							child.F = child.G + child.H;

							// Add node to open queue.
							priorityQueue.Add(child);
							// Recording the node in openGrid lets later steps find it and update
							// it instead of creating a duplicate.
							openGrid[child.X, child.Y] = child;

							// Add to child links.
							q.Children[q.ChildCount++] = child;
						}
					}
				}
			}

			//If search found
			if (res)
			{
				// The path is built from the end back to the start by following Parent links.
				List<System.Drawing.Point> finalList = new List<System.Drawing.Point>(0);

				// The end and start points used here are the ones from before RouteFixEndRegions.
				// This way the line still touches the original cells even if the search ran from
				// the shifted cells next to them.
				finalList.Add(actualEnd);

				// Add nodes
				while (q != null)
				{
					finalList.Add(new System.Drawing.Point(q.X, q.Y));
					q = q.Parent;
				}

				finalList.Add(actualStart);

				// Eliminate unnecessary points on the same line.
				for (int i = 1; i < finalList.Count - 1; )
				{
					Point prev = finalList[i - 1];
					Point cur = finalList[i];
					Point next = finalList[i + 1];

					if ((prev.X == cur.X) && (cur.X == next.X))
						finalList.RemoveAt(i);
					else if ((prev.Y == cur.Y) && (cur.Y == next.Y))
						finalList.RemoveAt(i);
					else
						++i;
				}

				return finalList;
			}

			return null;
		}

        /// <summary>
        /// Fix routing route points so that the result path will have a 90 or 180 degree angle at the source and destination nodes.
        /// </summary>
        /// <param name="grid">The grid represents the map.</param>
        /// <param name="start">The source node point.</param>
        /// <param name="oNearest">The side of the start point from which the path exits.</param>
        /// <param name="end">The destination node point.</param>
        /// <param name="dNearest">The side of the end point at which the path enters.</param>
        /// <param name="gridCols">Number of columns in the map.</param>
        /// <param name="gridRows">Number of rows in the map.</param>
        /// <param name="routingOptions">Routing options.</param>
        static void RouteFixEndRegions(byte[,] grid, ref System.Drawing.Point start, int oNearest, ref System.Drawing.Point end, int dNearest,
			                           int gridCols, int gridRows, RoutingOptions routingOptions)
		{
            // fix start and end nodes surroundings
            if (!routingOptions.IgnoreAnchoring)
            {
                var nodeVicinityCost = routingOptions.NodeVicinityCost;

                // This gives all eight cells around each end the vicinity cost. The side blocking
                // below runs later and overrides one of them.
                for (int j = -1; j <= 1; ++j)
                {
                    for (int k = -1; k <= 1; ++k)
                    {
                        if (j == 0 && k == 0) continue;

                        var startX = start.X + j;
                        var startY = start.Y + k;

                        var endX = end.X + j;
                        var endY = end.Y + k;

                        if (startX >= 0 && startX < gridCols && startY >= 0 && startY < gridRows)
                            grid[startX, startY] = nodeVicinityCost;

                        if (endX >= 0 && endX < gridCols && endY >= 0 && endY < gridRows)
                            grid[endX, endY] = nodeVicinityCost;
                    }
                }
            }

            int diffX = Math.Abs(start.X - end.X);
		    int diffY = Math.Abs(start.Y - end.Y);

            // The ends are only pushed one cell outward when they are at least 3 cells apart on
            // some axis. For example, start (2,2) and end (4,3) gives differences of 2 and 1, so
            // no shift is made.
            bool diff = diffX >= 3 || diffY >= 3;

            // fix origin node
            switch (oNearest)
            {
                // Side 0: the cell below (Y+1) is blocked and the start moves up one cell, so the
                // path leaves upward.
                case 0:
                    if (start.Y + 1 < gridRows)
                        grid[start.X, start.Y + 1] = Blocked;

                    // The old start cell is blocked after the move so the path cannot go back
                    // through it. The move is skipped if the target cell is already blocked.
                    if (start.Y - 1 > 0 && diff && grid[start.X, start.Y - 1] != Blocked)
                    {   
                        //  Block the current cell.
                        grid[start.X, start.Y] = Blocked;
                        
                        // Move start point.
                        start.Y -= 1;
                    }
                    break;

                // Side 1 mirrors side 0: the cell above is blocked and the start moves down.
                case 1:
                    if (start.Y - 1 >= 0)
                        grid[start.X, start.Y - 1] = Blocked;

                    if (start.Y + 1 < gridRows && diff && grid[start.X, start.Y + 1] != Blocked)
                    {
                        grid[start.X, start.Y] = Blocked;

                        // Move start point.
                        start.Y += 1;
                    }
                    break;

                // Side 2: the cell to the left is blocked and the start moves right.
                case 2:
                    if (start.X - 1 >= 0)
                        grid[start.X - 1, start.Y] = Blocked;

                    if (start.X + 1 < gridCols && diff && grid[start.X + 1, start.Y] != Blocked)
                    {
                        grid[start.X, start.Y] = Blocked;

                        // Move start point.
                        start.X += 1;
                    }
                    break;

                // Side 3: the cell to the right is blocked and the start moves left.
                case 3:
                    if (start.X + 1 < gridCols)
                        grid[start.X + 1, start.Y] = Blocked;

                    if (start.X - 1 > 0 && diff && grid[start.X - 1, start.Y] != Blocked)
                    {
                        grid[start.X, start.Y] = Blocked;

                        // Move start point.
                        start.X -= 1;
                    }
                    break;
            }
            
            // fix destination node
            switch (dNearest)
			{
				// The end uses the same side numbering as the start. Side 0 blocks below and moves
				// up, 1 blocks above and moves down, 2 blocks left and moves right, 3 blocks right
				// and moves left.
				case 0:
					if (end.Y + 1 < gridRows)
						grid[end.X, end.Y + 1] = Blocked;

				    if (end.Y - 1 > 0 && diff && grid[end.X, end.Y - 1] != Blocked)
				    {
				        grid[end.X, end.Y] = Blocked;

				        // Move end point.
				        end.Y -= 1;
				    }
					break;

				case 1:
					if (end.Y - 1 >= 0)
						grid[end.X, end.Y - 1] = Blocked;

				    if (end.Y + 1 < gridRows && diff && grid[end.X, end.Y + 1] != Blocked)
				    {
				        grid[end.X, end.Y] = Blocked;

				        // Move end point.
				        end.Y += 1;
				    }
					break;

				case 2:
					if (end.X - 1 >= 0)
						grid[end.X - 1, end.Y] = Blocked;


				    if (end.X + 1 < gridCols && diff && grid[end.X + 1, end.Y] != Blocked)
				    {
				        grid[end.X, end.Y] = Blocked;

				        // Move end point.
				        end.X += 1;
				    }
					break;

				case 3:
					if (end.X + 1 < gridCols)
						grid[end.X + 1, end.Y] = Blocked;

				    if (end.X - 1 > 0 && diff && grid[end.X - 1, end.Y] != Blocked)
				    {
				        grid[end.X, end.Y] = Blocked;

				        // Move end point.
				        end.X -= 1;
				    }
					break;
			}
		}

		#endregion
	}

	/// <summary>
	/// Represents a single point on the routing grid.
	/// </summary>
    internal class PathNode : IComparable
	{
		/// <summary>
		/// Horizontal coordinate.
		/// </summary>
	    internal int X;
		/// <summary>
		/// Vertical coordinate.
		/// </summary>
	    internal int Y;
		/// <summary>
		/// Estimated cost for this point: G + H.
		/// </summary>
	    internal int F;
		/// <summary>
		/// Exact cost from the start to this point.
		/// </summary>
	    internal int G;
		/// <summary>
		/// Estimated cost to the goal point.
		/// </summary>
	    internal int H;
		/// <summary>
		/// Matching Parent.
		/// </summary>
	    internal PathNode Parent;

		/// <summary>
		/// The number of nodes that considered this node parent.
		/// </summary>
	    internal int ChildCount;
		/// <summary>
		/// The nodes for which this node is parent.
		/// </summary>
	    internal PathNode[] Children = new PathNode[4];

		/// <summary>
		/// Creates a new routing grid point.
		/// </summary>
		/// <param name="x">Horizontal position.</param>
		/// <param name="y">Vertical position.</param>
		public PathNode(int x, int y)
		{
			X = x;
			Y = y;

			ChildCount = 0;
			Parent = null;

			for (int i = 0; i < Children.Length; ++i)
			{
				Children[i] = null;
			}
		}

		/// <summary>
		/// Provides a type-specific comparison method that can be used to sort collections.
		/// </summary>
		/// <param name="obj">Another PathNode</param>
		/// <returns>Number denoting whether the instance is larger, less or equal to obj.</returns>
	    public int CompareTo(object obj)
	    {
	        if (obj == null)
	            return 1;

				if (!(obj is PathNode))
					throw new ArgumentException("'obj' must be a PathNode instance.", "obj");

			PathNode pn = obj as PathNode;

			if (ReferenceEquals(this, pn))
				return 0;

				// The queue orders nodes by F. Ties are broken by X and then Y, so equal-cost
				// nodes always pop in the same order.
				if (this.F > pn.F)
					return 1;
				if (this.F < pn.F)
					return -1;

				if (this.X > pn.X)
					return 1;
				if (this.X < pn.X)
					return -1;

				if (this.Y > pn.Y)
					return 1;
				if (this.Y < pn.Y)
					return -1;

				return 0;
			}
	}

	/// <summary>
	/// Represents a request to route path.
	/// </summary>
    internal class RouteDescriptor
    {
		/// <summary>
		/// The grid to which the points to be routed are fitted.
		/// </summary>
        public RoutingGrid routingGrid;
		/// <summary>
		/// Extra settings affecting routing.
		/// </summary>
        public RoutingOptions routingOptions;
		/// <summary>
		/// Bounds of the routing area.
		/// </summary>
        public RectangleF routeBounds;
		/// <summary>
		/// The point where the search is to start.
		/// </summary>
        public System.Drawing.Point start;
		/// <summary>
		/// The side of start from where we want to start an exit path.
		/// </summary>
        public int oNearest;
		/// <summary>
		/// The point where the search is to end.
		/// </summary>
        public System.Drawing.Point end;
		/// <summary>
		/// The side of destination from where we want to end an entry path.
		///  </summary>
        public int dNearest;
		/// <summary>
		/// The efficiency heuristics to use.
		/// </summary>
        public RouteHeuristics routeHeuristics;
    }

	/// <summary>
	/// Represents a binary-heap based priority queue.
	/// </summary>
    internal class PriorityQueue<T> where T : class
    {
		/// <summary>
		/// The actual container for the elements.
		/// </summary>
        private List<T> heap;
		/// <summary>
		/// Number of items in the container.
		/// </summary>
        private int size;
		/// <summary>
		/// Element comparer.
		/// </summary>
        private IComparer<T> comparer;
		/// <summary>
		/// Item comparison delegate.
		/// </summary>
        private delegate bool D(int i, int j);
		/// <summary>
		/// D's current implementation.
		/// </summary>
        private D More;

		/// <summary>
		/// Creates a new PriorityQueue instance.
		/// </summary>
		/// <param name="capacity">Initial capacity.</param>
        public PriorityQueue(int capacity) : this(capacity, null) {}

		/// <summary>
		/// Creates a new PriorityQueue instance.
		/// </summary>
		/// <param name="capacity">Initial capacity.</param>
		/// <param name="comparer">Comparer to be used to sort the collection.</param>
        public PriorityQueue(int capacity, IComparer<T> comparer)
        {
            heap = new List<T>(capacity);
            // Index 0 holds a dummy, so the heap is 1-based: the children of k are 2k and 2k+1,
            // and the parent is k/2.
            heap.Add(null);
            size = 0;

            this.comparer = comparer;

            if (this.comparer != null)
                More = MoreComparer;
            else
                More = MoreComparable;
        }

		/// <summary>
		/// Adds a new item to the queue.
		/// </summary>
		/// <param name="v">Item to be added</param>
        public void Add(T v)
        {
            // The list only grows. Slots above size keep items already popped and are ignored by
            // the heap operations.
            heap.Add(null);
            heap[++this.size] = v;
            FixUp(this.size);
        }

		/// <summary>
		/// Removes the minimum from the queue.
		/// </summary>
		/// <returns>Item of type T</returns>
        public T PopMin()
        {
            // The root moves to the last live slot, the remaining size-1 items are sifted, and the
            // old root is returned from that slot. Callers check Empty first, as the search loop
            // does.
            Swap(1, size);
            FixDown(1, size-1);
            return heap[size--];
        }

		/// <summary>
		/// Updates an item's location in the queue.
		/// </summary>
		/// <param name="v">Element of type T</param>
        public void ChangePriority(T v)
        {
            // IndexOf searches from index 0, so a live item at or below size is found before any
            // stale copy above it. The search costs linear time per call.
            int idx = heap.IndexOf(v);

            // Either FixUp or FixDown does the work, depending on whether the priority fell or
            // rose. The other one stops at once.
            FixUp(idx);
            FixDown(idx, size);
        }

		/// <summary>
		/// Checks wjether an element is larger than another.
		/// </summary>
		/// <param name="i">The first item's index in the heap list.</param>
		/// <param name="j">The second item's index in the heap list.</param>
		/// <returns>True if the first item's value is greater than the second's value.</returns>
        private bool MoreComparer(int i, int j)
        {
            return comparer.Compare(heap[i], heap[j]) > 0;
        }

		/// <summary>
		/// Checks wjether an element is larger than another.
		/// </summary>
		/// <param name="i">The first item's index in the heap list.</param>
		/// <param name="j">The second item's index in the heap list.</param>
		/// <returns>True if the first item's value is greater than the second's value.</returns>
        private bool MoreComparable(int i, int j)
        {
            return (heap[i] as IComparable).CompareTo(heap[j]) > 0;
        }

		/// <summary>
		/// Swaps the values of two elements in the container.
		/// </summary>
		/// <param name="i">First element</param>
		/// <param name="j">Second element</param>
        private void Swap(int i, int j)
        {
            T t = heap[i];
            heap[i] = heap[j];
            heap[j] = t;
        }

		/// <summary>
		/// Fixes possibly broken heap invariant.
		/// </summary>
		/// <param name="k">Active item.</param>
        private void FixUp(int k)
        {
            while (k > 1 && More(k / 2, k))
            {
                Swap(k, k / 2);
                k /= 2;
            }
        }

		/// <summary>
		/// Restores heap invariant.
		/// </summary>
		/// <param name="k">Active item.</param>
		/// <param name="N">Container size.</param>
        private void FixDown(int k, int N)
        {
            while (2 * k <= N)
            {
                int j = 2 * k;
                // The smaller of the two children is chosen, so the parent is compared with its
                // minimum child.
                if (j < N && More(j, j + 1)) j++;
                if (!More(k, j)) break;
                Swap(k, j);
                k = j;
            }
        }

		/// <summary>
		/// Checks whether the container is empty.
		/// </summary>
        public bool Empty
        {
            get { return this.size == 0; }
        }
    }
}
