/*
 * Finds paths and cycles in an IGraph. A breadth-first enumeration of simple paths between two
 * nodes (EnumPaths) underlies the shortest, longest, weighted and single-cycle queries. A separate
 * level-by-level search looks for the longest simple path in the whole graph. Full cycle
 * enumeration uses Tarjan's circuit algorithm for directed graphs, and for undirected graphs a
 * Paton cycle basis whose edge sets are combined by XOR. The longest-path search keeps a PathStats
 * in each node's RuntimeData under LayoutKeys.PathFinder and clears it at the end, the directed
 * cycle search keeps its state in static fields reset per call, and the undirected search writes
 * Mark and UseCounter on links.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Obvebex.MindFusion.Diagramming;
using Obvebex.MindFusion.Graphs;

namespace Obvebex.MindFusion.Layout
{
    /// <summary>
    /// Ordered walk through a graph: Nodes and Links hold the visited nodes and traversed links,
    /// and Items interleaves them as node, link, node, and so on. A path built with Add(node) and
    /// then Add(link, node) calls has one more node than links; the cycle paths produced below hold
    /// equal counts and end with the closing link.
    /// </summary>
    [AccessAttribute(AccessType.Public)]
    internal class Path
    {
        private NodeCollection _nodes;
        private LinkCollection _links;
        /// <summary>
        /// The sequence SameCycle compares; it has to stay in step with _nodes and _links, which
        /// the cycle code below keeps by trimming both Nodes and Items.
        /// </summary>
        private ArrayList _items;
        public Path()
        {
            _nodes = new NodeCollection();
            _links = new LinkCollection();
            _items = new ArrayList();
        }

        /// <summary>
        /// Copy used to extend a path by one step without changing the source. The ArrayList clone
        /// is shallow, so the nodes and links themselves are shared between the two paths.
        /// </summary>
        public Path(Path p)
        {
            _nodes = p._nodes.Clone() as NodeCollection;
            _links = p._links.Clone() as LinkCollection;
            _items = p._items.Clone() as ArrayList;
        }

        /// <summary>
        /// Linear scan using Equals; the breadth-first search calls the Contains methods for every
        /// link it tries, so the cost grows with path length.
        /// </summary>
        public bool Contains(INode node)
        {
            foreach (INode n in _nodes)
                if (n.Equals(node))
                    return true;

            return false;
        }

        public bool Contains(ILink link)
        {
            foreach (ILink l in _links)
                if (l.Equals(link))
                    return true;

            return false;
        }

		/// <summary>
		/// True when path's item sequence equals this one up to rotation. The copy is shifted left
		/// one item per attempt, Count times, so rotations that start on a link are tried too. Only
		/// rotations are tried, so the same cycle walked in the opposite direction is not matched.
		/// Example: [A, l1, B, l2] matches [B, l2, A, l1] after two shifts.
		/// </summary>
		public bool SameCycle(Path path)
		{
			// Cloned so the rotation below leaves the other path unchanged.
			ArrayList _itemsOther = (ArrayList)path._items.Clone();

			if (_itemsOther.Count != _items.Count)
				return false;

			int count = _itemsOther.Count;
			for (int i = 0; i < count; ++i)
			{
				if(SameCycle(_itemsOther))
					return true;
				
				object first = _itemsOther[0];			
				_itemsOther.RemoveAt(0);
				_itemsOther.Add(first);			
			}


			return false;
		}

		/// <summary>
		/// Element-wise comparison against _items, called only after the counts were found equal.
		/// The runtime type is checked first so a node is never passed to a link's Equals or the
		/// reverse.
		/// </summary>
		private bool SameCycle(ArrayList items)
		{
			for (int i = 0; i < items.Count ; i++)
			{
				if (items[i].GetType() != _items[i].GetType())
					return false;

				if (!items[i].Equals(_items[i]))
					return false;
			}

			return true;
		}

        public NodeCollection Nodes
        {
            get
            {
                return _nodes;
            }
        }

        public LinkCollection Links
        {
            get
            {
                return _links;
            }
        }

        public ArrayList Items
        {
            get
            {
                return _items;
            }
        }

        /// <summary>
        /// Counted in links, so a single-node path has length 0.
        /// </summary>
        public int Length
        {
            get
            {
                return _links.Count;
            }
        }

        /// <summary>
        /// Sum of Weight over the selected members; with both flags false the result is 0.
        /// </summary>
        public float GetWeight(bool incNodes, bool incLinks)
        {
            float ret = 0;

            if (incNodes)
            {
                foreach (INode node in _nodes)
                    ret += node.Weight;
            }

            if (incLinks)
            {
                foreach (ILink link in _links)
                    ret += link.Weight;
            }

            return ret;
        }

        /// <summary>
        /// Appends one step; the link goes into Items before the node so Items keeps alternating
        /// node, link, node.
        /// </summary>
        internal void Add(ILink link,INode node)
        {
            _links.Add(link);
            _items.Add(link);

            _nodes.Add(node);
            _items.Add(node);
        }

        /// <summary>
        /// Starts a path, or appends a node without a link.
        /// </summary>
        internal void Add(INode node)
        {
            _nodes.Add(node);
            _items.Add(node);
        }
    }

    /// <summary>
    /// Typed wrapper over CollectionBase holding Path instances.
    /// </summary>
    [AccessAttribute(AccessType.Public)]
    internal class PathList : CollectionBase
    {
        public PathList()
        {}

        public void Add(Path p)
        {
            List.Add(p);
        }

        /// <summary>
        /// Unlike Add, this accepts any elements, which are not checked to be Path instances; the
        /// indexer later casts them to Path.
        /// </summary>
        public void AddRange(ICollection c)
        {
            InnerList.AddRange(c);
        }

        public void Insert(int i,Path p)
        {
            List.Insert(i,p);
        }

        /// <summary>
        /// Returns null instead of throwing when i is at or past the end; a negative i still
        /// reaches the List indexer.
        /// </summary>
        public Path GetAt(int i)
        {
            if (i >= Count)
                return null;

            return (Path)List[i];
        }

        public void Remove(Path p)
        {
            List.Remove(p);
        }

        public void Clear()
        {
            List.Clear();
        }

        public Path this[int index]
        {
            get
            {
                return (Path)List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        public bool Contains(Path p)
        {
            return List.Contains(p);
        }
    }

    /// <summary>
    /// Per-node bookkeeping for the whole-graph FindLongestPath: currentSet holds the paths of the
    /// current length that pass through the node, and newSet collects those of the next length.
    /// Both tables are keyed by Path reference.
    /// </summary>
    [AccessAttribute(AccessType.Internal)]
    internal class PathStats
    {
        internal Hashtable currentSet;
        internal Hashtable newSet;

        internal PathStats()
        {
            currentSet = new Hashtable();
            newSet = new Hashtable();
        }
    }

    [AccessAttribute(AccessType.Public)]
    internal class PathFinder
    {

		public static IEnumerable<Path> EnumAllPaths(IGraph graph, INode from, INode to)
		{
			return EnumPaths(graph, from,to,false);
		}

		public static IEnumerable<Path> EnumAllPaths(IGraph graph, INode from, INode to, int maxPaths)
		{
			return EnumPaths(graph, from, to, false, maxPaths);
		}

		public static PathList FindAllPaths(IGraph graph, INode from,INode to)
        {
            return FindPaths(graph,from,to,false);
        }

		public static PathList FindAllPaths(IGraph graph, INode from,INode to,int maxPaths)
        {
            return FindPaths(graph,from,to,false,maxPaths);
        }

        /// <summary>
        /// Takes the first shortestOnly result, one with the fewest links; when from equals to this
        /// is the single-node path.
        /// </summary>
        public static Path FindShortestPath(IGraph graph,INode from,INode to)
        {
            PathList paths = FindPaths(graph,from,to,true);
            if (paths.Count > 0)
                return paths[0];

            return null;
       }

		/// <summary>
		/// Enumerates every simple path and picks the lowest summed weight. Paths are keyed by
		/// weight in a SortedList, so among equal weights the path enumerated last overwrites the
		/// others. Example: weights 5, 3, 3 leave keys {3, 5}, and the second path of weight 3 is
		/// returned. With both flags false it falls back to the unweighted search.
		/// </summary>
		public static Path FindShortestPath(IGraph graph, INode from, INode to, bool useNodeWeights, bool useLinkWeights)
		{
			if (!useNodeWeights && !useLinkWeights)
				return FindShortestPath(graph, from, to);

			PathList paths = FindPaths(graph, from, to, false);

			if (paths.Count == 0)
				return null;

			SortedList sl = new SortedList();

			foreach (Path p in paths)
				sl[p.GetWeight(useNodeWeights, useLinkWeights)] = p;

			return sl[sl.GetKey(0)] as Path;
		}

        /// <summary>
        /// EnumPaths yields paths in nondecreasing number of links, so the last entry has the most
        /// links; among ties it is the last one found.
        /// </summary>
        public static Path FindLongestPath(IGraph graph,INode from,INode to)
        {
            PathList paths = FindPaths(graph,from,to,false);
            if (paths.Count > 0)
                return paths[paths.Count - 1];

            return null;
        }

		/// <summary>
		/// A limit of 0 disables the time check in the loop.
		/// </summary>
		public static Path FindLongestPath(IGraph graph)
		{
			return FindLongestPath(graph, 0);
		}

		/// <summary>
		/// Grows all simple paths one link per round, starting from one single-node path per node,
		/// until no path can be extended or timeLimit milliseconds have passed. currentSet then
		/// holds paths that all share the round's link count, and its first entry is returned. Each
		/// node's PathStats records which current paths pass through it, so a step into nextNode is
		/// rejected when nextNode already lies on currentPath.
		/// </summary>
		public static Path FindLongestPath(IGraph graph, long timeLimit)
		{
			//start with 1-step paths
			PathList currentSet = new PathList();

			//Initialize the registry of step paths
			foreach (INode node in graph.Nodes)
			{
				//create a single-node Path
				//and initialize PathFinder information

				Path myPath = new Path();
				myPath.Add(node);
				currentSet.Add(myPath);

				PathStats ps = new PathStats();
				ps.currentSet.Add(myPath, myPath);
				// The path registers itself in its own node's currentSet, so the loop treats the
				// start node as already on the path.
				node.RuntimeData[LayoutKeys.PathFinder] = ps;
			}

			//repeat
			//start timing
			long time = System.DateTime.Now.Ticks / 10000;
			bool pathFound = false;

			do
			{
				//Record.clear
				pathFound = false;
				PathList newSet = new PathList();

				foreach (Path currentPath in currentSet)
				{
					INode lastNode = currentPath.Nodes[currentPath.Nodes.Count - 1];
					LinkCollection links = lastNode.OutLinks;

					foreach (ILink link in links)
					{
						INode nextNode;
						if (graph.Directed)
							nextNode = link.Destination;
						else
							nextNode = link.GetOppositeNode(lastNode);

						// Lookup is by Path reference: currentPath is in nextNode's current set
						// only if nextNode lies on it, and the step would close a loop.
						PathStats ps = nextNode.RuntimeData[LayoutKeys.PathFinder] as PathStats;

						if (ps.currentSet.ContainsKey(currentPath))
							//loop, eliminate
							continue;
						else
						{
							Path result = new Path(currentPath);
							result.Add(link, nextNode);

							// Every node of the new path, the new end included, records it in
							// newSet, so the next round's loop test covers it.
							foreach (INode node in result.Nodes)
							{
								ps = node.RuntimeData[LayoutKeys.PathFinder]
									as PathStats;
								ps.newSet.Add(result, result);
							}

							//Record.add
							pathFound = true;

							//add to newSet
							newSet.Add(result);
						}
					}
				}

				//if Record.size > 0 then
				if (pathFound)
				{
					//mark newSet as completed pathSet
					currentSet = newSet;
					// The tables are swapped rather than reallocated: the new paths become current
					// and the old table is cleared for reuse as newSet. When no path was extended,
					// currentSet keeps the previous round's paths, which are the longest found.
					foreach (INode n in graph.Nodes)
					{
						PathStats ps = n.RuntimeData[LayoutKeys.PathFinder]
							as PathStats;
						Hashtable temp = ps.currentSet;
						ps.currentSet = ps.newSet;
						ps.newSet = temp;
						ps.newSet.Clear();
					}

				}

				//until (Record.size <= 0) or (time limit exceeded)
				if ((timeLimit > 0) && (System.DateTime.Now.Ticks / 10000 - time > timeLimit))
				{
					// With a limit, the search stops after the round in progress, and currentSet
					// holds the newest completed round.
					break;
				}
			} while (pathFound);

			//clear all markers
			foreach (INode n in graph.Nodes)
				n.RuntimeData[LayoutKeys.PathFinder] = null;

			// currentSet starts with one path per node and is only replaced by a nonempty set, so
			// it is empty only for a graph without nodes.
			if (currentSet.Count == 0)
				return null;

			return currentSet[0];
		}

		/// <summary>
		/// Finds a single cycle containing specified node if such exists.
		/// </summary>
		/// <returns>Null if the node does not find itself along outgoing paths,
		/// a Path instance if some path leads away from the node and back to it.</returns>
		public static Path FindCycle(IGraph graph, INode participant)
		{
			// The search from a node back to itself ends each path on the start node again;
			// paths[0] has the fewest links.
			PathList paths = FindPaths(graph, participant, participant, false);

			if (paths.Count > 0)
			{
				Path p = paths[0];
				// Drops the repeated start node from Nodes and Items; the closing link stays, so
				// Nodes and Links then have equal counts.
				p.Nodes.RemoveAt(p.Nodes.Count - 1);
				p.Items.RemoveAt(p.Items.Count-1);
				return p;

			}

			return null;
		}

		/// <summary>
		/// Finds a single cycle in the specified graph if some exists.
		/// </summary>
		/// <returns>Null if graph does not contain cycles, otherwise returns
		/// one of the cycles in it.</returns>
		public static Path FindCycle(IGraph graph)
		{
			// Nodes are tried in graph order, and the first node that lies on any cycle decides
			// the result; each call enumerates all closed paths from that node before taking the
			// first.
			foreach (INode n in graph.Nodes)
			{
				PathList paths = FindPaths(graph, n, n, false);

				if (paths.Count > 0)
				{
					Path p = paths[0];
					p.Nodes.RemoveAt(p.Nodes.Count - 1);
					p.Items.RemoveAt(p.Items.Count-1);
					return p;

				}
			} return null;
		}

		/// <summary>
		/// Collects cycles by searching from every node back to itself and keeping one
		/// representative per rotation via SameCycle; a cycle is found once from each of its nodes,
		/// so the filtering drops the repeats.
		/// </summary>
		internal static PathList FindAllCyclesOld(IGraph graph)
		{
			PathList cycles = new PathList();

			foreach (INode n in graph.Nodes)
			{
				PathList paths = FindPaths(graph, n, n, false);

				foreach (Path p in paths)
				{
					// The repeated endpoint is trimmed before comparing, so that rotations line up
					// item for item.
					p.Nodes.RemoveAt(p.Nodes.Count - 1);
					p.Items.RemoveAt(p.Items.Count-1);
				}

				foreach (Path p in paths)
				{
					bool found = false;

					foreach (Path p1 in cycles)
					{
						if (p1.SameCycle(p))
						{
							found = true;
							break;
						}
					}

					if (!found)
						cycles.Add(p);
				}
			}
			return cycles;
		}

		/// <summary>
		/// Lazy counterpart of FindAllCyclesOld: each distinct cycle is yielded when first seen,
		/// while result keeps those already returned for the SameCycle check.
		/// </summary>
		internal static IEnumerable<Path> EnumAllCyclesOld(IGraph graph)
        {
			PathList result = new PathList();

			foreach (INode node in graph.Nodes)
			{
				foreach (Path path in EnumPaths(graph, node, node, false, 0))
				{
					path.Nodes.RemoveAt(path.Nodes.Count - 1);
					path.Items.RemoveAt(path.Items.Count - 1);

					bool found = false;

					foreach (Path path2 in result)
					{
						if (path2.SameCycle(path))
						{
							found = true;
							break;
						}
					}

					if (!found)
					{
						result.Add(path);
						yield return path;
					}
				}
			}
        }

        /// <summary>
        /// Materializes EnumAllCycles, which picks the directed or undirected algorithm by
        /// graph.Directed.
        /// </summary>
        public static PathList FindAllCycles(IGraph graph)
        {
            PathList ret = new PathList();

            foreach (Path c in EnumAllCycles(graph))
                ret.Add(c);
            
            return ret;
        }

        public static IEnumerable<Path> EnumAllCycles(IGraph graph)
        {
            if (graph.Directed)
                return EnumAllCyclesDirected(graph);
            else
                return EnumAllCyclesUndirected(graph);
        }

        /// <summary>
        /// Tarjan's elementary-circuit enumeration. Nodes are numbered in graph order, and from
        /// each start only circuits whose other nodes have higher numbers are reported, so each
        /// circuit appears once, rooted at its lowest-numbered node. The static state is reset
        /// here, so the enumeration depends on being started through this method.
        /// </summary>
        public static IEnumerable<Path> EnumAllCyclesDirected(IGraph graph)
        {
            mark = new Dictionary<INode, bool>();
            markedStack = new Stack<INode>();
            pointStack = new List<INode>();
            vertexIdx = new Dictionary<INode, int>();
            toDelete = new Dictionary<INode, Dictionary<INode, bool>>();

            int index = 0;
            foreach (INode v in graph.Nodes)
                vertexIdx[v] = index++;

            foreach (INode start in graph.Nodes)
            {
                foreach (Path cycle in EnumCircuitsTarjan(start, start))
                    yield return cycle;

                // Nodes left marked by this start, those from which no circuit back to start was
                // found, are unmarked before the next start.
                while (markedStack.Count != 0)
                    mark.Remove(markedStack.Pop());
            }
        }

        /// <summary>
        /// Shared state of the circuit search: pointStack is the current path from start, mark and
        /// markedStack record nodes that must not be entered again, vertexIdx gives each node's
        /// number, and toDelete holds edges dropped for good.
        /// </summary>
        static Stack<INode> markedStack;
        static List<INode> pointStack;
        static Dictionary<INode, bool> mark;
        static Dictionary<INode, int> vertexIdx;
        static Dictionary<INode, Dictionary<INode, bool>> toDelete;

        /// <summary>
        /// Depth-first step from vertex, yielding every circuit through start that continues
        /// pointStack. cycleFound records whether any circuit passed through vertex; only then is
        /// vertex unmarked on return, so dead ends stay blocked for the rest of this start.
        /// </summary>
        static IEnumerable<Path> EnumCircuitsTarjan(INode start, INode vertex)
        {
            bool cycleFound = false;
            pointStack.Add(vertex);
            mark[vertex] = true;
            markedStack.Push(vertex);

            foreach (ILink edge in vertex.OutLinks)
            {
                INode adjVertex = edge.Destination;
                if (Deleted(vertex).ContainsKey(adjVertex))
                    continue;

                // An edge into a lower-numbered node cannot be part of a circuit rooted at this or
                // any later start, because start numbers only increase; such edges go into Deleted
                // and are skipped from then on.
                int order = VertexIdx(adjVertex).CompareTo(VertexIdx(start));
                if (order < 0) // v < start
                {
                    Deleted(vertex)[adjVertex] = true;
                }
                else if (order == 0) // v == start
                {
                    cycleFound = true;
                    Path path = new Path();

                    // start is the first entry of pointStack, so the circuit is the whole current
                    // stack. Example: pointStack [A, B, C] with an edge C->A gives nodes A, B, C
                    // and links A->B, B->C, C->A.
                    int it = pointStack.IndexOf(start);
                    for (int i = it; i < pointStack.Count; i++)
                        path.Nodes.Add(pointStack[i]);

                    for (int i = 0; i < path.Nodes.Count; i++)
                    {
                        INode n1 = path.Nodes[i];
                        INode n2 = path.Nodes[(i + 1) % path.Nodes.Count];

                        ILink l = null;
                        // Takes the first out-link reaching n2; with parallel links between the
                        // same nodes, the same one is chosen every time.
                        foreach (ILink ll in n1.OutLinks)
                        {
                            if (ll.GetOppositeNode(n1) == n2)
                            {
                                l = ll;
                                break;
                            }
                        }

                        path.Links.Add(l);
                        path.Items.Add(n1);
                        path.Items.Add(l);
                        l = null;
                    }

                    yield return path;
                }
                else // v > start
                {
                    // Only unmarked nodes are entered.
                    if (!mark.ContainsKey(adjVertex))
                        foreach (Path cycle in EnumCircuitsTarjan(start, adjVertex))
                        {
                            yield return cycle;
                            cycleFound = true;
                        }
                }
            }

            // Unmarks vertex and every node marked above it, so other branches through start can
            // use them again.
            if (cycleFound)
            {
                while (markedStack.Peek() != vertex)
                    mark.Remove(markedStack.Pop());
                mark.Remove(markedStack.Pop());
            }

            // Pops vertex from the current path whether or not circuits were found.
            pointStack.RemoveAt(pointStack.Count - 1);
        }

        static int VertexIdx(INode v)
        {
            return vertexIdx[v];
        }

        /// <summary>
        /// Returns vertex's set of dropped targets, creating and storing an empty one on first use
        /// so callers can write into it.
        /// </summary>
        static Dictionary<INode, bool> Deleted(INode v)
        {
            Dictionary<INode, bool> ret = toDelete.ContainsKey(v) ?
                toDelete[v]
                : null;
            if (ret == null)
            {
                ret = new Dictionary<INode, bool>();
                toDelete[v] = ret;
            }

            return ret;
        }

        /// <summary>
        /// Enumerates cycles of an undirected graph from a fundamental cycle basis per connected
        /// component. Each cycle becomes an edge-set bitmask, and XOR of two masks gives their
        /// symmetric difference, kept as a new cycle when it forms one simple closed walk. q holds
        /// every mask produced so far and s those already yielded, so each new basis cycle is
        /// combined with all earlier combinations.
        /// </summary>
        public static IEnumerable<Path> EnumAllCyclesUndirected(IGraph graph)
        {
            Dictionary<ILink, int> edgeOrder = EdgeOrder(graph);

            List<List<List<INode>>> cbaseComponents = FundamentalCyclesPaton(graph);
            foreach (var cbasea in cbaseComponents)
            {
                List<Path> cbase = new List<Path>();
                foreach (List<INode> c in cbasea)
                {
                    Path path = new Path();

                    for (int i = 0; i < c.Count; i++)
                        path.Nodes.Add(c[i]);

                    for (int i = 0; i < path.Nodes.Count; i++)
                    {
                        INode n1 = path.Nodes[i];
                        INode n2 = path.Nodes[(i + 1) % path.Nodes.Count];

                        ILink l = null;
                        // The Mark check keeps a link already used by this path from being chosen
                        // again, so a two-node basis cycle over parallel links gets two different
                        // links.
                        foreach (ILink ll in n1.OutLinks)
                        {
                            if (ll.GetOppositeNode(n1) == n2
                                && ll.Mark != path)
                            {
                                l = ll; break;
                            }
                        }

                        path.Links.Add(l);
                        path.Items.Add(n1);
                        path.Items.Add(l);
                        l.Mark = path;
                        l = null;
                    }

                    cbase.Add(path);
                }

                if (cbase.Count == 0) continue;

                List<EdgeMask> baseMasks = new List<EdgeMask>();
                foreach (var baseCycle in cbase)
                    baseMasks.Add(EdgeSubsetBitmask(baseCycle.Links, edgeOrder));

                // The first basis cycle seeds both the yielded set and the combination queue.
                List<EdgeMask> s = new List<EdgeMask>() { baseMasks[0] };
                Dictionary<EdgeMask, bool> sset = new Dictionary<EdgeMask, bool>();
                sset.Add(baseMasks[0], true);

                yield return CycleFromMask(baseMasks[0], graph);

                List<EdgeMask> q = new List<EdgeMask>() { baseMasks[0] };
                Dictionary<EdgeMask, bool> qset = new Dictionary<EdgeMask, bool>();
                qset.Add(baseMasks[0], true);

                Dictionary<EdgeMask, int> D = new Dictionary<EdgeMask, int>();

                for (int i = 1; i < baseMasks.Count; i++)
                {
                    foreach (EdgeMask testMask in q)
                    {
                        BitArray test = (BitArray)testMask.bits.Clone();
                        BitArray test2 = (BitArray)testMask.bits.Clone();

                        // Symmetric difference of an earlier mask and the new basis cycle; D
                        // gathers all of them for this round, its value telling whether the two
                        // shared an edge.
                        EdgeMask disjointOrCycle = new EdgeMask(test2.Xor(baseMasks[i].bits));

                        if (!EmptySet(test.And(baseMasks[i].bits)))
                            D[disjointOrCycle] = 1;
                        else D[disjointOrCycle] = 2;
                    }

                    s.Add(baseMasks[i]);
                    sset[baseMasks[i]] = true;
                    yield return CycleFromMask(baseMasks[i], graph);

                    q.Add(baseMasks[i]);
                    qset[baseMasks[i]] = true;

                    foreach (var entry in D)
                    {
                        EdgeMask m = entry.Key;
                        // A combination is yielded only if it was not yielded before and
                        // CycleFromMask walks all of its edges in one loop. Example: two triangles
                        // meeting only at node A XOR to six edges, but the walk from A returns
                        // after three, so that mask is queued but not yielded.
                        if (!sset.ContainsKey(m))
                        {
                            Path cycle = CycleFromMask(m, graph);
                            if (cycle != null && cycle.Links.Count == m.enabled)
                            {
                                s.Add(m);
                                sset.Add(m, true);
                                yield return cycle;
                            }
                        }
                        // Masks that are not single cycles are still queued, since XOR with a
                        // later basis cycle can turn them into one.
                        if (!qset.ContainsKey(m))
                        {
                            q.Add(m);
                            qset.Add(m, true);
                        }
                    }

                    D.Clear();
                }
            }
        }

        /// <summary>
        /// Bit i of every mask stands for graph.Links[i]; CycleFromMask relies on the same
        /// numbering.
        /// </summary>
        static Dictionary<ILink, int> EdgeOrder(IGraph graph)
        {
            Dictionary<ILink, int> order = new Dictionary<ILink, int>();
            for (int i = 0; i < graph.Links.Count; i++)
                order[graph.Links[i]] = i;

            return order;
        }

        /// <summary>
        /// Edge-set key for dictionaries: equality and hash are computed over a byte copy of the
        /// bits, since BitArray itself compares by reference. enabled counts the set bits, the
        /// number of links in the set.
        /// </summary>
        class EdgeMask
        {
            int hash;
            public BitArray bits;
            public byte[] bytes;
			public int enabled = 0;

            public EdgeMask(BitArray ba)
            {
                this.bits = ba;
                // Rounds up: 10 bits need 2 bytes.
                int size = ba.Count / 8;
                if (ba.Count % 8 != 0) size++;
                this.bytes = new byte[size];

                ba.CopyTo(this.bytes, 0);

                hash = 17;
                foreach (byte b in bytes)
                    hash = (hash * 31) + b.GetHashCode();

                for (int i = 0; i < bits.Count; i++)
                    if (bits[i])
                        enabled++;
            }

            public override bool Equals(object obj)
            {
                if (obj == this) return true;

                // Compares byte by byte; masks built for one graph all have the same length.
                EdgeMask other = (EdgeMask)obj;
                for (int i = 0; i < bytes.Length; i++)
                    if (bytes[i] != other.bytes[i])
                        return false;

                return true;
            }

            public override int GetHashCode()
            {
                return hash;
            }
        }

        static EdgeMask EdgeSubsetBitmask(LinkCollection edges, Dictionary<ILink, int> order)
        {
            BitArray bits = new BitArray(order.Count, false);
            foreach (ILink e in edges)
            {
                int idx = order[e];
                bits[idx] = true;
            }

            return new EdgeMask(bits);
        }

        /// <summary>
        /// Yields every nonempty subset of set by counting the mask upward in binary, bit 0 lowest.
        /// Example for three items: {a}, {b}, {a,b}, {c}, and so on, ending with {a,b,c}. For an
        /// empty set a single empty list is yielded.
        /// </summary>
        static IEnumerable<IList<T>> Combinations<T>(IList<T> set)
        {
            BitArray mask = new BitArray(set.Count, false);

            do
            {
                Increment(mask);
                List<T> combination = new List<T>();
                for (int bit = 0; bit < mask.Count; bit++)
                    if (mask[bit])
                        combination.Add(set[bit]);
                yield return combination;

            } while (!FullSet(mask));
        }

        static bool FullSet(BitArray mask)
        {
            for (int i = 0; i < mask.Count; i++)
                if (mask[i] == false)
                    return false;
            return true;
        }

        static bool EmptySet(BitArray mask)
        {
            for (int i = 0; i < mask.Count; i++)
                if (mask[i] == true)
                    return false;
            return true;
        }

        /// <summary>
        /// True when every edge of um is also in vm; the same mask object is not counted as its own
        /// subset.
        /// </summary>
        static bool SubsetOf(EdgeMask um, EdgeMask vm)
        {
            BitArray u = um.bits, v = vm.bits;
            if (um == vm) return false;

            for (int i = 0; i < u.Count; i++)
            {
                if (u[i] && !v[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Binary increment: true bits are cleared by the loop's step until the first false bit is
        /// set. Example: 1,1,0 becomes 0,0,1; an all-true mask wraps to all false.
        /// </summary>
        static void Increment(BitArray mask)
        {
            for (int i = 0; i < mask.Count; mask[i] = false, i++)
            {
                if (mask[i] == false)
                {
                    mask[i] = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Rebuilds a Path by walking the masked edges from the origin of the first one, leaving
        /// each node by its other listed edge, until back at the start node. Returns null for an
        /// empty mask or when an edge is reached twice. Example: A-B, B-C, C-A from A gives nodes
        /// A, B, C and three links. A walk that closes early returns a shorter path, which the
        /// caller rejects by comparing link count with enabled.
        /// </summary>
        static Path CycleFromMask(EdgeMask edgeMask, IGraph graph)
        {
            BitArray mask = edgeMask.bits;

            Path p = new Path();
            List<ILink> edges = new List<ILink>();
            for (int i = 0; i < mask.Count; i++)
                if (mask[i])
                    edges.Add(graph.Links[i]);

            if (edges.Count == 0) return null;

            Dictionary<INode, List<ILink>> vEdges = new Dictionary<INode, List<ILink>>();

            foreach (ILink e in edges)
            {
                MapEtoV(vEdges, e.Origin, e);
                MapEtoV(vEdges, e.Destination, e);
                // UseCounter is reset on every masked link so the revisit check below starts
                // clean.
                e.UseCounter = 0;
            }

            ILink startE = edges[0];
            INode firstV = startE.Origin;
            INode v = firstV;
            ILink e0 = startE;

            do
            {
                if (e0.UseCounter > 0)
                    return null;
                    
                p.Nodes.Add(v);
                p.Links.Add(e0);
                p.Items.Add(v);
                p.Items.Add(e0);
                e0.UseCounter++;
                    
                v = NextV(v, e0);
                e0 = NextE(v, e0, vEdges);
            } while (v != firstV);

            return p;
        }

        static void MapEtoV(Dictionary<INode, List<ILink>> map, INode v, ILink e)
        {
            if (!map.ContainsKey(v)) map[v] = new List<ILink>();
            map[v].Add(e);
        }

        static INode NextV(INode v, ILink e)
        {
            return e.GetOppositeNode(v);
        }

        /// <summary>
        /// Returns the first edge at v other than prev, looking only at the first two entries; at a
        /// node of degree 2 this is the cycle's other edge there.
        /// </summary>
        static ILink NextE(INode v, ILink prev, Dictionary<INode, List<ILink>> vEdges)
        {
            var edges = vEdges[v];
            return edges[0] == prev ? edges[1] : edges[0];
        }

        /// <summary>
        /// Paton's fundamental-cycle algorithm: a stack-driven spanning tree per connected
        /// component, where each non-tree edge u-w closes one cycle made of w, u and tree ancestors
        /// of u. levelMap[w] records the neighbours whose edge to w is already handled, so each
        /// edge yields at most one cycle. Returns one list per component that has cycles. Example:
        /// triangle A-B-C from A gives the single cycle B, C, A.
        /// </summary>
        static List<List<List<INode>>> FundamentalCyclesPaton(IGraph graph)
        {
            List<List<List<INode>>> finalB = new List<List<List<INode>>>();
            List<List<INode>> b = new List<List<INode>>();
            Dictionary<INode, Dictionary<INode, bool>> levelMap = new Dictionary<INode, Dictionary<INode, bool>>();
            Dictionary<INode, INode> parent = new Dictionary<INode, INode>();
            Stack<INode> l = new Stack<INode>();

            foreach (INode v in graph.Nodes)
            {
                // A node reached from an earlier root belongs to a component already processed.
                if (parent.ContainsKey(v)) continue;

                // levelMap is per component; parent is not cleared, which is what lets the check
                // above skip visited nodes.
                levelMap.Clear();
                levelMap[v] = new Dictionary<INode, bool>();
                parent[v] = v;
                l.Push(v);

                while (l.Count > 0)
                {
                    INode u = l.Pop();
                    var uLevel = levelMap[u];

                    foreach (ILink e in u.OutLinks)
                    {
                        INode w = e.GetOppositeNode(u);
                        if (!levelMap.ContainsKey(w))
                        {
                            parent[w] = u;
                            var wmap = new Dictionary<INode, bool>();
                            // The tree edge is marked as handled on w's side, so it closes no
                            // cycle when w is popped.
                            wmap[u] = true;
                            levelMap[w] = wmap;
                            l.Push(w);
                        }
                        else if (w == u)
                        {
                            // Self-loop: a one-node cycle.
                            var cycle = new List<INode>();
                            cycle.Add(u);
                            b.Add(cycle); 
                        }
                        else if (!uLevel.ContainsKey(w))
                        {
                            var wLevel = levelMap[w];
                            var cycle = new List<INode>();
                            cycle.Add(w); cycle.Add(u);
                            INode current = parent[u];
                            // Walks up the tree from u's parent, collecting nodes, until reaching
                            // one in w's handled set; in the triangle example that is A, parent of
                            // both B and C.
                            while (!wLevel.ContainsKey(current))
                            {
                                cycle.Add(current);
                                current = parent[current];
                            }

                            // current equals u only when u is the root, its own parent, and u is
                            // already in the cycle.
                            if (current != u) cycle.Add(current);

                            b.Add(cycle);
                            // Marks the non-tree edge as handled on w's side, so popping w later
                            // does not close the same cycle again.
                            wLevel[u] = true;
                        }
                    }
                }

                // Only components that produced cycles get an entry; b is then replaced so the
                // next component starts empty.
                if (b.Count > 0)
                {
                    finalB.Add(b);
                    b = new List<List<INode>>();
                }
            }

            return finalB;
        }

        public PathFinder()
        {
            
        }

        private static PathList FindPaths(IGraph graph, INode from, INode to, bool shortestOnly)
        {
			return FindPaths(graph, from, to, shortestOnly, 0);
        }

		private static PathList FindPaths(IGraph graph, INode from, INode to, bool shortestOnly, int maxPaths)
        {
            PathList ret = new PathList();

            foreach (Path p in EnumPaths(graph, from, to, shortestOnly, maxPaths))
                ret.Add(p);

            return ret;
		}

		internal static IEnumerable<Path> EnumPaths(IGraph graph, INode from, INode to, bool shortestOnly)
		{
			return EnumPaths(graph, from, to, shortestOnly, 0);
		}

		/// <summary>
		/// Breadth-first enumeration of simple paths from from to to, in nondecreasing number of
		/// links. Each round dequeues exactly the paths present at its start, so all paths of one
		/// length are expanded before longer ones. Paths reaching to are yielded and not extended.
		/// maxPaths 0 means no limit; with shortestOnly, the round after the first hit is not
		/// started, so every shortest path is still yielded.
		/// </summary>
		internal static IEnumerable<Path> EnumPaths(IGraph graph,INode from,INode to,bool shortestOnly,int maxPaths)
		{
			int pathsFound = 0;

			// The zero-length answer is given only for the shortest query; the full search from a
			// node to itself yields the cycles through it instead.
			if (from == to && shortestOnly) 
			{
				Path pp = new Path();
				pp.Add(from);
				yield return pp;
			}
			else
			{
				//there are more than one nodes and shortest path is not needed
				//we need BF (breadth first) search

				//we greate a queue by storing pathes pathes
				//in each state we expand the first item in the queue and
				//push all of the simple childrens (not congaing the node already)  to the back of queue
				//and when the first node is the key node, we have one of the simple pathes

				Queue<Path> tempCol = new Queue<Path>();
				Path tempPath = new Path(); tempCol.Enqueue(tempPath);

				tempPath.Add(from);

				bool pathFound = false;

				while (true)
				{
					int size = tempCol.Count;
					if (size == 0) break;

					if (pathFound & shortestOnly)
						break;

					for (int i = 0; i < size; ++i)
					{
						// every path in the list will be used, we would add at most
						//size * links.length() pathes -> (size - 1 - i) + size * links.length()

						tempPath = tempCol.Dequeue();

						INode lastNode = tempPath.Nodes[tempPath.Nodes.Count - 1];
						LinkCollection links = lastNode.OutLinks;

						foreach (ILink link in links)
						{
							INode nextNode;
							if (graph.Directed)
								nextNode = link.Destination;
							else
								nextNode = link.GetOppositeNode(lastNode);

							// No link is used twice, which also keeps an undirected search from
							// going back along the link it came by.
							if (tempPath.Contains(link))
								//loop, eliminate
								continue;
							else if (nextNode.Equals(to))
							{
								// Reaching to is tested before the repeated-node check, so when
								// from equals to the walk may return to its start and close a
								// cycle.
								pathsFound++;

								Path newPath = new Path(tempPath);
								newPath.Add(link, nextNode);

								yield return newPath;
								// The limit is checked after yielding, so exactly maxPaths paths
								// come out when enough exist.
								if (maxPaths != 0 && pathsFound >= maxPaths)
								{
									yield break;
								}

								pathFound = true;
							}
							else if (!tempPath.Contains(nextNode))
							{
								// Paths are extended only through nodes not yet on them, keeping
								// every queued path simple and the search finite.
								Path newPath = new Path(tempPath);
								newPath.Add(link, nextNode);
								//add path with the node to the back for the next iteretions
								tempCol.Enqueue(newPath);
	
							}
						}
					}
				}
			}
		}
	}
}
