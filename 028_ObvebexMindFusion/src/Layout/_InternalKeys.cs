namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Keys for a layout's own entries in element data.
	/// </summary>
	internal enum InternalKeys
	{
		/// <summary>
		/// IN and OUT pairs store level data for each link direction separately.
		/// </summary>
		SEMILEVEL_IN,
		SEMILEVEL_OUT,

		LEVEL_IN,
		LEVEL_OUT,

		LEVEL_NEXT,

		/// <summary>
		/// The root for all trees. Key used by tree layout.
		/// </summary>
		ROOT,

		/// <summary>
		/// Layout, reading this key, decides how many levels in the graph are in
		/// vertical direction.
		/// The difference of semilevels of two terminal nodes in opposite directions
		/// is 0 if level_out for one of them is equal to level_in for other.
		/// </summary>
		SemiLevel,

        /// <summary>
        /// Marks nodes that carry connector types.
        /// </summary>
        ConnectorTypedNodes
	}
}
