using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents tile in the path finding algorithm.
	/// </summary>
	internal class PathElement : IComparable
	{
		internal Tile tile;

		internal double F; 		// this tile's cost
		internal double G;		// past path-cost
		internal double H;		// future path-cost

		internal bool open;			// open or closed in A*
		internal PathElement Parent;			// pointer to previous path element
		internal System.Collections.Generic.List<PathElement> Children = new System.Collections.Generic.List<PathElement>();	// list of little children :)
		
		public PathElement(Tile tile)
		{
			this.tile = tile;
			open = true;
			Parent = null;
		}

		// for path finding algorithm
		public int CompareTo(object obj) 
		{
			if (obj == null)
				return 1;

			if (!(obj is PathElement))
				throw new ArgumentException("'obj' must be a PathElement instance.", "obj");

			PathElement x = obj as PathElement;
			// Ties on F are broken by the tile's left edge and then its top edge. Two elements
			// compare equal only when F and the tile corner both match, so equal-cost tiles always
			// leave the heap in the same order.
			if (this == x)
				return 0;
			else if (F > x.F)
				return 1;
			else if (F < x.F)
				return -1;
			else if (tile.DRect.Left > x.tile.DRect.Left)
				return 1;
			else if(tile.DRect.Left < x.tile.DRect.Left)
				return -1;
			else if(tile.DRect.Top > x.tile.DRect.Top)
				return 1;
			else if(tile.DRect.Top < x.tile.DRect.Top)
				return -1;
	
			return 0;
		}
	}
}
