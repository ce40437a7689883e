/*
 * Orders shapes, InfoArray groups, rectangles and CoupleObjectBounds items by the X of their
 * bounding rectangle and breaks ties on Y, each rounded to two decimals. Descending flips only the
 * X comparison; ties on X are still ordered by ascending Y.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	internal class XBoundsComparer : IComparer
	{
		public enum SortOrder
		{
			Ascending,
			Descending
		}

		private SortOrder _sortOrder;

		public XBoundsComparer()
		{
			_sortOrder = SortOrder.Ascending;
		}

		public XBoundsComparer(SortOrder sortOrder)
		{
			_sortOrder = sortOrder;
		}
		#region IComparer Members

		/// <summary>
		/// Compares two objects.
		/// </summary>
		/// <param name="y">The first element.</param>
		/// <param name="x">The second elemnt.</param>
		public int Compare(object y, object x)
		{
			if (y == x)
				return 0;
			if (y == null)
				return -1;
			if (x == null)
				return 1;

			// An object of any other type is reported as smaller, in either argument position.
			if (!(y is ShapeNode) && !(y is InfoArray) && !(y is RectangleF) && !(y is CoupleObjectBounds))
				return -1;
			if (!(x is ShapeNode) && !(x is InfoArray) && !(x is RectangleF) && !(x is CoupleObjectBounds))
				return -1;

			RectangleF yRect;

			if (y is ShapeNode)
				yRect = (y as ShapeNode).Bounds;
			else if (y is InfoArray)
				yRect = (y as InfoArray).Bounds;
			else if (y is RectangleF)
				yRect = (RectangleF)y;
			else
				yRect = ((CoupleObjectBounds)y).Bounds;

			RectangleF xRect;

			if (x is ShapeNode)
				xRect = (x as ShapeNode).Bounds;
			else if (x is InfoArray)
				xRect = (x as InfoArray).Bounds;
			else if (x is RectangleF)
				xRect = (RectangleF)x;
			else
				xRect = ((CoupleObjectBounds)x).Bounds;

			// Despite the names, x1 and x2 hold the rounded Y coordinates and y1 and y2 the
			// rounded X coordinates; y is the first argument.
			var x1 = (float)Math.Round(yRect.Y, 2);
			var x2 = (float)Math.Round(xRect.Y, 2);
			var y1 = (float)Math.Round(yRect.X, 2);
			var y2 = (float)Math.Round(xRect.X, 2);

			if (_sortOrder == SortOrder.Ascending)
			{
				// Rounding makes X values of 3.001 and 3.004 both 3.00, so the pair is then
				// ordered by Y.
				if (y1 == y2)
					return Comparer.Default.Compare(x1, x2);
				else 
					return Comparer.Default.Compare(y1, y2);
			}
			else
			{
				if (y1 == y2) 
					return Comparer.Default.Compare(x1, x2);
				else 
					return Comparer.Default.Compare(y2, y1);
			}
		}
		#endregion
	}
}
