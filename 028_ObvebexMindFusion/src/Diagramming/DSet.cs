namespace Obvebex.MindFusion.Diagramming
{
	using System.Collections.Generic;

	/// <summary>
	/// A simple set of unique keys.
	/// </summary>
	internal class DSet<T> : Dictionary<T, bool>
	{
		/// <summary>
		/// Only the keys matter; Add throws on a duplicate or null key.
		/// </summary>
		public DSet()
		{
		}
	}
}
