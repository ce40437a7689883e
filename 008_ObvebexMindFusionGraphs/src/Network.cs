namespace Obvebex.MindFusion.Graphs
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents a graph for hard optimization problems. Provides methods for 
    /// solving the minimum cost flow problem.
    /// </summary>
    public class Network : Graph
    {
        public Network() {}

        /// <summary>
        /// Initializes the instance as a copy of the specified network.
        /// </summary>
        /// <param name="network">A Network that specifies the instance to copy.</param>
        public Network(Network network) : base(network, true) {}

        /// <summary>
        /// Solves the maximum flow problem for specified source and target vertices.
        /// </summary>        
        public void MaxFlow(Vertex s, Vertex t)
        {
            // Perform flow augmentation via Ford-Fulkerson algorithm.

            // Initialize flow.
            foreach (Edge e in edges)
                e.Flow = 0;

            // Find an augmenting path by BFS.
            Dictionary<Vertex, Vertex> pred = new Dictionary<Vertex, Vertex>();
            // The sink is seeded into the visited set only so that the outer loop runs at least
            // once; it is cleared before each search.
            Set<Vertex> visited = new Set<Vertex>();
            visited.Add(t);
            while (visited.Contains(t))
            {
                // Use a residual graph to build paths.
                Network residual = CreateResidualNetwork();
                visited.Clear();
                foreach (Vertex v in vertices)
                    pred[v] = null;

                visited.Add(s);
                Queue<Vertex> queue = new Queue<Vertex>();
                queue.Enqueue(s);
                while ((queue.Count > 0) && !visited.Contains(t))
                {
                    Vertex v = queue.Dequeue();
                    // The search walks vertices of this network but reads adjacency from the
                    // residual copy, translating through the copy maps in both directions.
                    Vertex rv = residual.vertexOrigToCopyMap[v];
                    foreach (Edge e in rv.OutEdges)
                    {
                        Vertex r = residual.vertexCopyToOrigMap[e.Destination];
                        if (!visited.Contains(r))
                        {
                            // Each vertex records the vertex it was first reached from, so the
                            // path can later be traced back from the sink to the source.
                            pred[r] = v;
                            visited.Add(r);
                            queue.Enqueue(r);
                        }
                    }
                }

                // If we've come to the destination, there's an augmenting path. 
                if (visited.Contains(t))
                {
                    // Construct the augmenting path. 
                    List<Edge> augmenting = new List<Edge>();
                    Vertex a = t;
                    do
                    {
                        // Walking back from the sink yields the edges in reverse order, which is
                        // why the list is reversed afterwards.
                        Vertex ra = residual.vertexOrigToCopyMap[pred[a]];
                        Vertex rb = residual.vertexOrigToCopyMap[a];
                        augmenting.Add(ra.EdgeTo(rb));
                        a = pred[a];
                    } while (a != s);

                    augmenting.Reverse();

                    // Find maximum for augmentation.
                    int residualCapacity = int.MaxValue;
                    // The bottleneck is the smallest residual capacity on the path. For example,
                    // capacities 5, 2 and 7 allow an augmentation of 2.
                    foreach (Edge e in augmenting)
                        residualCapacity = System.Math.Min(residualCapacity, e.Capacity);

                    // Augment flow along the path want to transform it to final flow.
                    foreach (Edge re in augmenting)
                    {
                        // Find associated edge in the original graph.
                        if (!re.reversed)
                        {
                            Edge e = residual.edgeCopyToOrigMap[re];
                            e.Flow += residualCapacity;
                        }
                        else
                        {
                            Vertex o = residual.vertexCopyToOrigMap[re.Origin];
                            Vertex d = residual.vertexCopyToOrigMap[re.Destination];
                            // This looks up the original edge by its endpoints, so with parallel
                            // edges between the same pair it resolves to whichever one EdgeTo
                            // returns.
                            Edge e = d.EdgeTo(o);
                            e.Flow -= residualCapacity;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Solves the feasible flow problem for the current network.
        /// </summary>    
		public bool FeasibleSolution()
		{
			// Add pseudo-vertices and edges.
			Vertex s = this.AddVertex();
			Vertex t = this.AddVertex();

			// The vertex list is copied before the loop, and the two pseudo-vertices are skipped
			// because they are added with zero balance.
			List<Vertex> topSort = new List<Vertex>(this.vertices);
            foreach (Vertex v in topSort)
            {
                if (v.Balance > 0)
				    this.AddEdge(s, v).Capacity = v.Balance;
                if (v.Balance < 0)
				    this.AddEdge(v, t).Capacity = -v.Balance;
            }
            // The balances can be met only if the maximum flow saturates every pseudo-edge, which
            // the two checks below test.
            this.MaxFlow(s, t);

            // Check if all out edges of the pseudo-vertex are saturated.
			bool feasible = true;
			foreach (Edge e in s.OutEdges)
				if (e.Capacity != e.Flow)
					feasible = false;

			// Check if all in edges of the pseudo-vertex are saturated. 
			foreach (Edge e in t.InEdges)
				if (e.Capacity != e.Flow)
					feasible = false;

			// The pseudo-vertices are removed before returning, so the network keeps only its own
			// vertices while the flows on its real edges stay as computed.
			this.RemoveVertex(s);
			this.RemoveVertex(t);

			// Return whether the flow is feasible.
			return feasible;
		}

        /// <summary>
        /// Solves the minimum cost flow problem for specified source and target vertices.
        /// </summary> 
        public bool MinCostFlow(Vertex s, Vertex t)
        {
            // To perform minimum cost flow we build eventually an initial flow. We accomplish
            // this by building first a feasible solution.
            if (!this.FeasibleSolution())
                return false;

            // Perform a negative cycle augmentation to find a minimum cost flow.
            while (true)
            {
                Network residual = CreateResidualNetwork();
                Vertex s1 = residual.vertexOrigToCopyMap[s];
                Vertex t1 = residual.vertexOrigToCopyMap[t];
                // Every vertex is joined to s1 in both directions by arcs of large cost, so the
                // path search reaches every vertex and can expose a negative cycle.
                residual.AugmentForNegativeCycleSearch(s1);
                List<Edge> augmentEdges = residual.MinCostPathOrNegativeCycle(s1, t1);

                // A result that runs from s1 to t1 means no negative cycle was found, so the
                // current flow is optimal and the loop stops.
                if ((augmentEdges[0].Origin == s1) && (augmentEdges[augmentEdges.Count - 1].Destination == t1))
                {
                    break;
                }

                List<Edge> augmenting = augmentEdges;

                // Find maximum feasible augmentation
                int residualCapacity = int.MaxValue;
                // Temporary arcs have int.MaxValue capacity, so the bottleneck always comes from a
                // real residual edge on the cycle.
                foreach (Edge e in augmenting)
                    residualCapacity = System.Math.Min(residualCapacity, e.Capacity);

                // Augment flow along the path want to transform it to final flow.
                foreach (Edge re in augmenting)
                {
                    // Find associated edge in the original graph.
                    if (!re.reversed)
                    {
                        Edge e = residual.edgeCopyToOrigMap[re];
                        e.Flow += residualCapacity;
                    }
                    else
                    {
                        Vertex o = residual.vertexCopyToOrigMap[re.Origin];
                        Vertex d = residual.vertexCopyToOrigMap[re.Destination];
                        Edge e = d.EdgeTo(o);
                        e.Flow -= residualCapacity;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Creates a residual network for the current network.
        /// </summary>
        /// <returns></returns>
        public Network CreateResidualNetwork()
        {
            // The copy keeps maps in both directions between original and copied items; the search
            // in MaxFlow relies on them.
            Network residual = new Network(this);
            residual.CreateReverseMaps();

            // Build residual network by decreasing the residual
            // capacity of edges and building some new reverse ones.
            foreach (Edge e in Edges)
            {
                Edge ce = residual.edgeOrigToCopyMap[e];
                // Decrease residual capacity of edges.
                ce.Capacity = e.Capacity - e.Flow;
                // Remove edges with zero residual capacity.
                if (ce.Capacity <= 0)
                    residual.RemoveEdge(ce);

                // Build reverse edges (i.e. augment the residual graph).
                Edge re = ce.CreateReverseEdge();

                // A reverse edge undoes flow, so it refunds the cost and can carry at most the
                // current flow.
                re.Cost = -e.Cost;
                re.Capacity = e.Flow;
                if (re.Capacity > 0)
                    residual.AddEdge(re);
            }

            // Return the built residual graph.
            return residual;
        }

        private void AugmentForNegativeCycleSearch(Vertex s)
        {
            // The largest absolute edge cost is scaled past any real path cost. For example, a
            // largest |cost| of 3 with 4 edges and 2 vertices gives 3 * 2 * (4 + 4) = 48.
            int maxCost = int.MinValue;
            foreach (var e in edges)
                maxCost = System.Math.Max(maxCost, System.Math.Abs(e.Cost));
            maxCost *= 2 * (this.edges.Count + this.vertices.Count * 2);

            foreach (var v in this.vertices)
            {
                if (v == s)
                    continue;
                AddNegativeCycleSearchArc(s, v, maxCost);
                AddNegativeCycleSearchArc(v, s, maxCost);
            }
        }

        private Edge AddNegativeCycleSearchArc(Vertex node1, Vertex node2, int cost)
        {
            Edge backArc = this.AddEdge(node1, node2);
            // These arcs are marked temporary so that code which reads the flag can tell them
            // apart from network edges.
            backArc.temporary = true;
            backArc.Capacity = int.MaxValue;
            backArc.Cost = cost;
            return backArc;
        }

        /// <summary>
        /// Removes the lower bounds of the edges in the network.
        /// </summary>
        private void RemoveNonzeroLowerBounds()
        {
            foreach (Edge e in this.Edges)
            {
                // Shifting by the lower bound turns the bounded problem into one with zero lower
                // bounds; RestoreNonzeroLowerBounds undoes the shift exactly.
                e.Flow = e.Flow - e.LowerFlowBound;
                e.Capacity = e.Capacity - e.LowerFlowBound;
            }
        }

        /// <summary>
        /// Restores the lower bounds of the edges in the network.
        /// </summary>
        private void RestoreNonzeroLowerBounds()
        {
            foreach (Edge e in this.Edges)
            {
                e.Flow = e.Flow + e.LowerFlowBound;
                e.Capacity = e.Capacity + e.LowerFlowBound;
            }
        }

        /// <summary>
        /// Reverses the edges with negative costs.
        /// </summary>
        /// <returns></returns>
        private List<Edge> ReverseNegativeCostArcs()
        {
            List<Edge> reversedEdges = new List<Edge>();
            foreach (Edge e in Edges)
            {
                if (e.Cost < 0)
                {
                    // Reversing an edge and negating its cost keeps the cost of moving flow along
                    // it unchanged while making every cost non-negative.
                    e.Reverse();
                    reversedEdges.Add(e);
                    e.Cost = -e.Cost;
                }
            }

            return reversedEdges;
        }

        /// <summary>
        /// Restores the edges with negative costs.
        /// </summary>
        private void RestoreNegativeCostArcs(List<Edge> reversedEdges)
        {
            foreach (Edge e in reversedEdges)
            {
                // Reversing again and negating the cost returns each edge to its original
                // direction and cost.
                e.Reverse();
                e.Cost = -e.Cost;
            }
        }
    }
}
