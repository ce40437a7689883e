using System.Collections.Generic;

namespace Obvebex.MindFusion.Graphs
{
	/// <summary>
	/// Represents a planar embedding of a <see cref="Graph"/>, which also maintains planar embeddings for all clusters of the cluster tree.
	/// </summary>
	public class ClusteredEmbedding : Embedding
	{
		private Dictionary<TreeNode<Vertex>, List<Edge>> clusterEmbedding = new Dictionary<TreeNode<Vertex>, List<Edge>>();

		/// <summary>
		/// Initializes a new instance of the <see cref="ClusteredEmbedding"/> class for the specified <see cref="ClusteredGraph"/>.
		/// </summary>
		public ClusteredEmbedding(ClusteredGraph clusteredGraph) : base(clusteredGraph.underlyingGraph)
		{
		}

		internal ClusteredEmbedding(Embedding copy) : base(copy)
		{
		}

		/// <summary>
		/// Returns the planar embedding for the specified cluster.
		/// </summary>
		public List<Edge> this[TreeNode<Vertex> c]
		{
			get
			{
				// An empty edge list is created and stored on first access, so reading a cluster
				// also adds it to Clusters.
				if (!clusterEmbedding.ContainsKey(c))
					clusterEmbedding[c] = new List<Edge>();
				return clusterEmbedding[c];
			}
		}

		/// <summary>
		/// Retrieves the clusters of the embedded clustered graph.
		/// </summary>
		public ICollection<TreeNode<Vertex>> Clusters { get { return clusterEmbedding.Keys; } }
	}
}
