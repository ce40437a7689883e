namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Container class for a union of adjacency matrices.
	/// </summary>
	/// <remarks>
	/// To minimise number of memory allocations, number of repulsions
	/// applied, and number of distance calculations, we define two
	/// adjacency matrices and a union.
	/// </remarks>
	internal class AdjacencyMatrix
	{
		/// <summary>
		/// Basic adjacency matrix: Contains true if i,j or j,i are connected
		/// </summary>
		internal bool[,] NodesConnected;

		/// <summary>
		/// Directed form of NodesConnected: only [origin, destination] is set, so Edge[i,j] can be
		/// true while Edge[j,i] is false.
		/// </summary>
		internal bool[,] Edge;

		/// <summary>
		/// Constructs a new matrix given a graph.
		/// </summary>
		public AdjacencyMatrix(Graph graph)
		{
			NodesConnected = new bool[graph.Nodes.Count, graph.Nodes.Count];
			Edge = new bool[graph.Nodes.Count, graph.Nodes.Count];

			foreach (GraphLink link in graph.Links)
			{
				// Node Index values index both matrices directly, so each must lie below the node
				// count. Duplicate links simply set the same cells again.
				int firstNode = link.Origin.Index;
				int secondNode = link.Destination.Index;

				NodesConnected[secondNode,firstNode] = true;
				NodesConnected[firstNode,secondNode] = true;
				Edge[firstNode,secondNode] = true;
			}
		}
	}
}
