/*
 * Orders rectangles, ShapeNode objects, InfoArray groups and CoupleObjectBounds items by the area,
 * width or height of their bounding rectangle. The order is ascending or descending as chosen at
 * construction. It implements the non-generic IComparer, so it suits ArrayList.Sort.
 */
using System.Collections;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Implementation of IComparer interface.
	/// Is used for sorting of InfoArrays or RectangleF structures
	/// depends on surfase parameter.
	/// </summary>
	internal class MaxBoundsComparer : IComparer
	{
		public enum SortOrder
		{
			AscendingSurface,
			DescendingSurface,
			AscendingWidth,
			DescendingWidth,
			AscendingHeight,
			DescendingHeight
		}

		/// <summary>
		/// Fixed for the comparer's lifetime; no member changes it after construction.
		/// </summary>
		private SortOrder _sortOrder;

		public MaxBoundsComparer()
		{
			_sortOrder = SortOrder.AscendingSurface;
		}

		public MaxBoundsComparer(SortOrder sortOrder)
		{
			_sortOrder = sortOrder;
		}

		#region IComparer Members

		/// <summary>
		/// Compares two objects.
		/// </summary>
		/// <param name="x">The first element.</param>
		/// <param name="y">The second elemnt.</param>
		public int Compare(object x, object y)
		{
			// This is reference equality on object. Two separately boxed RectangleF values with
			// the same coordinates are different references, so they fall through and compare by
			// the chosen measure, which still gives 0.
			if (x == y) return 0;
			if (x == null) return -1;
			if (y == null) return 1;

			// An object of any other type compares as smaller, whichever argument it is.
			if (!(x is ShapeNode) && !(x is RectangleF) && !(x is InfoArray) && !(x is CoupleObjectBounds))
				return -1;
			if (!(y is ShapeNode) && !(y is RectangleF) && !(y is InfoArray) && !(y is CoupleObjectBounds))
				return -1;

			RectangleF xRect;
			if (x is ShapeNode || x is ShapeNode)
				xRect = (x as ShapeNode).Bounds;
			else if (x is InfoArray)
				xRect = (x as InfoArray).Bounds;
			else if (x is RectangleF)
				xRect = (RectangleF)x;
			else
				xRect = ((CoupleObjectBounds)x).Bounds;

			RectangleF yRect;
			if (y is ShapeNode)
				yRect = (y as ShapeNode).Bounds;
			else if (y is InfoArray)
				yRect = (y as InfoArray).Bounds;
			else if (y is RectangleF)
				yRect = (RectangleF)y;
			else
				yRect = ((CoupleObjectBounds)y).Bounds;

			// Example: a 10 by 2 rectangle has surface 20 and a 5 by 5 one has 25, so
			// AscendingSurface returns a negative value and DescendingSurface a positive one.
			float xRectSurface = xRect.Width * xRect.Height;
			float yRectSurface = yRect.Width * yRect.Height;

			// Equal measures give 0 even for different shapes; a 4 by 1 and a 2 by 2 rectangle tie
			// on surface.
			if (_sortOrder == SortOrder.AscendingSurface)
				return Comparer.Default.Compare(xRectSurface, yRectSurface);
			else if (_sortOrder == SortOrder.DescendingSurface)
				return Comparer.Default.Compare(yRectSurface, xRectSurface);

			else if (_sortOrder == SortOrder.AscendingWidth)
				return Comparer.Default.Compare(xRect.Width, yRect.Width);
			else if (_sortOrder == SortOrder.DescendingWidth)
				return Comparer.Default.Compare(yRect.Width, xRect.Width);

			else if (_sortOrder == SortOrder.AscendingHeight)
				return Comparer.Default.Compare(xRect.Height, yRect.Height);
			else
				return Comparer.Default.Compare(yRect.Height, xRect.Height);
		}

		#endregion
	}
}
