namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Determines the behaviour of the partitioning algorithm.
	/// </summary>
	public enum PartitionMethod
	{
		/// <summary>
		/// Splits the graph into biconnected components.
		/// </summary>
		BiconnectedComponents,

		ShortestPath,

		Custom
	}
}
