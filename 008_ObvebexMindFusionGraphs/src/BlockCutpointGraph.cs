using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
	/// <summary>
	/// Bipartite graph of the vertices and biconnected components of a graph
	/// </summary>
	public class BlockCutpointGraph : Graph
	{
		private Graph targetGraph;
		private Vertex root;
		private readonly Graph[] blocks;
		private readonly Dictionary<Graph, Vertex> blockToBnodeMap;
		private readonly Dictionary<Vertex, Vertex> cutToCnodeMap;

		/// <summary>
		/// Creates a new <see cref="BlockCutpointGraph"/> instance with the biconnected component structure of the specified graph.
		/// </summary>
		public BlockCutpointGraph(Graph graph)
		{
			targetGraph = graph;
			blockToBnodeMap = new Dictionary<Graph, Vertex>();
			cutToCnodeMap = new Dictionary<Vertex, Vertex>();
			// Blocks and cutpoints are added per connected component through the callback, so the
			// B and C nodes exist before the constructor returns.
			blocks = graph.GetBiconnectedComponents(true, OnComponentBlocks);
		}

		private void OnComponentBlocks(List<Graph> componentBlocks, List<Vertex> componentCuts)
		{
			// create B node for every block
			foreach (Graph block in componentBlocks)
			{
				Vertex bNode = AddVertex();
				bNode.Data = block;
				// Reverse maps are needed before the cut loop below, which tests membership
				// through vertexOrigToCopyMap.
				block.CreateReverseMaps();
				blockToBnodeMap[block] = bNode;
			}

			// A component with a single block has no cutvertices, and the list may then be null.
			if (componentCuts != null)
			{
				// create C node for every cutvertex
				// and link it with its bloks B nodes
				foreach (Vertex cut in componentCuts)
				{
					Vertex cNode = AddVertex(cut.debugId);
					cNode.Data = cut;
					cutToCnodeMap[cut] = cNode;
					foreach (Graph block in componentBlocks)
						if (block.vertexOrigToCopyMap.ContainsKey(cut))
							AddEdge(blockToBnodeMap[block], cNode);
				}
			}
		}

		/// <summary>
		/// Retrieves a list of cutvertices that are part of the specified block.
		/// </summary>
		/// <param name="block">Component block.</param>
		/// <returns>List of cutvertices that are part of the <paramref name="block"/>.</returns>
		public List<Vertex> CutVertices(Graph block)
		{
			List<Vertex> cutvertices = new List<Vertex>();
			Vertex bNode = blockToBnodeMap[block];
			foreach (Edge edge in bNode.Edges)
			{
				Vertex cNode = edge.GetOtherEnd(bNode);
				cutvertices.Add((Vertex)cNode.Data);
			}
			return cutvertices;
		}

		/// <summary>
		/// Retrieves a list of cutvertices for the specified <see cref="Graph"/> block.
		/// </summary>
		/// <param name="bNode">B node of the block to find cutvertices for.</param>
		/// <returns>List of cutvertices (original graph vertices that are part of the specified block).</returns>
		public List<Vertex> CutVertices(Vertex bNode)
		{
			List<Vertex> cutvertices = new List<Vertex>();
			foreach (Edge edge in bNode.Edges)
			{
				Vertex cNode = edge.GetOtherEnd(bNode);
				cutvertices.Add((Vertex)cNode.Data);
			}
			return cutvertices;
		}

		/// <summary>
		/// Checks whether the specified block contains exactly one cutvertex.
		/// </summary>
		/// <param name="bNode">Block to check.</param>
		public bool IsPendant(Vertex bNode)
		{
			// A B node's edges all lead to C nodes, so a degree of one means the block holds
			// exactly one cutvertex.
			return bNode.Edges.Count == 1;
		}

		/// <summary>
		/// Retrieves the blocks adjacent to the specified cutvertex.
		/// </summary>
		/// <param name="cutVertex">Cutvertex to test.</param>
		/// <returns>List of adjacent blocks.</returns>
		public List<Graph> AdjacentBlocks(Vertex cutVertex)
		{
			List<Graph> neighbors = new List<Graph>();
			Vertex cNode = cutToCnodeMap[cutVertex];
			foreach (Edge edge in cNode.Edges)
			{
				Vertex bNode = edge.GetOtherEnd(cNode);
				neighbors.Add((Graph)bNode.Data);
			}
			return neighbors;
		}

		/// <summary>
		/// Determine directions of the edges, starting from B-node of least degree (with respect to
		/// all directions)
		/// </summary>
		public void DirectFromRoot()
		{
			root = null;
			// Despite its name this holds the smallest degree seen so far; the first B node with
			// the least degree wins ties.
			int maxDegree = int.MaxValue;
			foreach (Vertex v in vertices)
			{
				if (IsBnode(v) && v.Degree < maxDegree)
				{
					root = v;
					maxDegree = root.Degree;
				}
			}
			// If the graph has no B node, root stays null.
			DirectFrom(null, root);
		}

		private void DirectFrom(Vertex parent, Vertex vertex)
		{
			foreach (Edge edge in vertex.Edges)
			{
				Vertex adjacent = edge.GetOtherEnd(vertex);
				// Each tree edge is reached from both ends; the edge back to the parent only gets
				// reversed, so the recursion never climbs back up and every edge ends up pointing
				// away from the root.
				if (adjacent == parent) // visit only edges that lead to unvisited component
				{
					// direct edge towards parent
					if (edge.Destination == parent)
						edge.Reverse();
				}
				else // search for unvisited edges
					DirectFrom(vertex, adjacent);
			}
		}

		/// <summary>
		/// Retrieves a pendant cutvertex node (C node with degree 1).
		/// </summary>
		/// <returns>A pendant cutvertex; null if absent.</returns>
		public Vertex FindPendantCut()
		{
			// A single vertex or an empty graph cannot contain a cut joined to a block.
			if (vertices.Count < 2)
				return null;

			foreach (Vertex vertex in vertices)
			{
				if (IsCnode(vertex))
				{
					bool pendant = true;
					// Only out edges are checked, so this depends on DirectFromRoot having pointed
					// the edges away from the root first.
					foreach (Edge edge in vertex.OutEdges)
					{
						Vertex adjacent = edge.Destination;
						if (!IsPendant(adjacent))
						{
							pendant = false;
							break;
						}
					}
					if (pendant)
						return vertex;
				}
			}

			// no pendant cutvertices
			return null;
		}

		/// <summary>
		/// Retrieve a vertex edge-connected with the specified graph cutvertex, which is part of the specified block.
		/// </summary>
		/// <param name="bNode"><see cref="Graph"/>block containing the cutvertex whose outside vertex to get.</param>
		/// <param name="neighborCnode">C-node corresponding the the cutvertex to get neighbor vertex of.</param>
		public Vertex GetOutsideVertex(Vertex bNode, Vertex neighborCnode)
		{
			Graph block = GetBlock(bNode);
			Vertex cutVertex = GetCutvertex(neighborCnode);
			// The cutvertex is mapped into the block's copy, the outside vertex is found there,
			// and the result is mapped back to the original graph.
			Vertex cutInBlock = block.vertexOrigToCopyMap[cutVertex];
			List<Vertex> cutVertices = new List<Vertex>();
			cutVertices.Add(cutInBlock);
			return block.vertexCopyToOrigMap[block.GetOutsideVertex(cutVertices, cutInBlock)];
		}

		public Vertex GetOutsideVertex(Vertex bNode)
		{
			Graph block = GetBlock(bNode);
			List<Vertex> cutVertices = MapVertices(CutVertices(bNode), block.vertexOrigToCopyMap);
			return block.vertexCopyToOrigMap[block.GetOutsideVertex(cutVertices)];
		}

		/// <summary>
		/// Retrieves the <see cref="Graph"/> block from the specified B node.
		/// </summary>
		public Graph GetBlock(Vertex bNode)
		{
			return (Graph)bNode.Data;
		}

		/// <summary>
		/// Retrieves the <see cref="Graph"/> cutvertex from the specified C-node.
		/// </summary>
		public Vertex GetCutvertex(Vertex cNode)
		{
			return (Vertex)cNode.Data;
		}

		/// <summary>
		/// Retrieves a C node corresponding to the specified cutvertex.
		/// </summary>
		public Vertex GetCnode(Vertex cut)
		{
			return cutToCnodeMap[cut];
		}

		private List<Vertex> MapVertices(List<Vertex> vertices, Dictionary<Vertex, Vertex> map)
		{
			List<Vertex> mapped = new List<Vertex>();
			foreach (Vertex vertex in vertices)
				mapped.Add(map[vertex]);

			return mapped;
		}

		/// <summary>
		/// Merge the specified blocks into one.
		/// </summary>
		internal void MergeBlocks(Set<Vertex> bnodes, Vertex parent)
		{
			Set<Vertex> vertices = new Set<Vertex>();
			foreach (Vertex bNode in bnodes)
			{
				Graph block = GetBlock(bNode);
				// Block vertices are copies, so they are mapped back to original vertices before
				// the merged block is built from the target graph.
				vertices.Add(MapVertices(block.Vertices, block.vertexCopyToOrigMap));
			}

			Graph merged = new Graph(targetGraph, vertices.Keys, true);
			merged.CreateReverseMaps();
			parent.Data = merged;
			// The parent B node is reused for the merged block; the old block keys of the summands
			// stay in blockToBnodeMap.
			blockToBnodeMap[merged] = parent;

			// connect all summands to the parent
			foreach (Vertex bNode in bnodes)
			{
				if (bNode == parent)
					continue;

				// The out edges are copied first because ChangeOrigin alters the edge list being
				// iterated.
				List<Edge> edges = new List<Edge>(bNode.OutEdges);
				foreach (Edge edge in edges)
					edge.ChangeOrigin(parent);
			}
		}

		public void SetNewParent(Vertex vertex, Vertex parent)
		{
			// Expects the vertex to have at least one incoming edge, as left by DirectFromRoot;
			// only the first one is moved.
			Edge inEdge = vertex.InEdges[0];
			inEdge.ChangeOrigin(parent);
		}

		/// <summary>
		/// Removes the specified cutvertex node and it's mapping information.
		/// </summary>
		/// <param name="cNode">C node to remove.</param>
		public void RemoveCnode(Vertex cNode)
		{
			cutToCnodeMap.Remove(GetCutvertex(cNode));
			RemoveVertex(cNode);
		}

		/// <summary>
		/// Removes the specified block node and it's mapping information.
		/// </summary>
		/// <param name="bNode">B node to remove.</param>
		public void RemoveBnode(Vertex bNode)
		{
			blockToBnodeMap.Remove(GetBlock(bNode));
			RemoveVertex(bNode);
		}

		/// <summary>
		/// Checks whether the speified vertex is a C node (cutvertex).
		/// </summary>
		public bool IsCnode(Vertex vertex)
		{
			// Node kind is told only by the type of Data, so Data must always be a Vertex for C
			// nodes and a Graph for B nodes.
			return vertex.Data is Vertex;
		}

		/// <summary>
		/// Checks whether the speified vertex is a B node (block).
		/// </summary>
		public bool IsBnode(Vertex vertex)
		{
			return vertex.Data is Graph;
		}

		/// <summary>
		/// Retrieves the biconnected components of the graph from which this instance was constructed.
		/// </summary>
		public Graph[] Blocks { get { return blocks; } }

		/// <summary>
		/// Retrieves the directed BF root, null until <see cref="DirectFromRoot"/> has run.
		/// </summary>
		public Vertex Root { get { return root; } }
	}
}
