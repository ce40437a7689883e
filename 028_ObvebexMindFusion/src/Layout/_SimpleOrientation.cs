namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Specifies the order of children in resulting layout.
	/// </summary>
	public enum SimpleOrientation
	{
		/// <summary>
        /// Children are placed left to right.
		/// </summary>
		LeftToRight = 0,

		/// <summary>
        /// Children are placed right to left.
		/// </summary>
		RightToLeft = 1,

		/// <summary>
        /// Children are placed bottom up.
		/// </summary>
		BottomToTop = 2,

		/// <summary>
        /// Children are placed top down.
		/// </summary>
		TopToBottom = 3,

		/// <summary>
        /// The layout has to be sensitive to the order
		/// of links.
		/// </summary>
		None = 4,
	}
}
