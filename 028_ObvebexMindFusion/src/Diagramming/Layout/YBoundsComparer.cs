/*
 * Orders shapes, InfoArray groups, rectangles and CoupleObjectBounds items by the Y of their
 * bounding rectangle and breaks ties on X, both rounded to two decimals, so items sort row by row.
 * Descending reverses only the Y comparison.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	internal class YBoundsComparer : IComparer
	{
		public enum SortOrder
		{
			Ascending,
			Descending
		}

		private SortOrder _sortOrder;

		public YBoundsComparer()
		{
			_sortOrder = SortOrder.Ascending;
		}

		public YBoundsComparer(SortOrder sortOrder)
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
			// Reference equality only; boxed rectangles with equal coordinates continue and then
			// compare by their values.
			if (x == y) return 0;
			if (x == null) return -1;
			if (y == null) return 1;

			if (!(x is ShapeNode) && !(x is InfoArray) && !(x is RectangleF) && !(x is CoupleObjectBounds))
				return -1;
			if (!(y is ShapeNode) && !(y is InfoArray) && !(y is RectangleF) && !(y is CoupleObjectBounds))
				return -1;

			RectangleF xRect, yRect;

			if (x is ShapeNode)
				xRect = (x as ShapeNode).Bounds;
			else if (x is InfoArray)
				xRect = (x as InfoArray).Bounds;
			else if (x is RectangleF)
				xRect = (RectangleF)x;
			else
				xRect = ((CoupleObjectBounds)x).Bounds;
			if (y is ShapeNode)
				yRect = (y as ShapeNode).Bounds;
			else if (y is InfoArray)
				yRect = (y as InfoArray).Bounds;
			else if (y is RectangleF)
				yRect = (RectangleF)y;
			else
				yRect = ((CoupleObjectBounds)y).Bounds;

			// Rounding to two decimals treats Y values such as 7.001 and 7.004 as the same row, so
			// the X order decides.
			var x1 = (float)Math.Round(xRect.X, 2);
			var x2 = (float)Math.Round(yRect.X, 2);
			var y1 = (float)Math.Round(xRect.Y, 2);
			var y2 = (float)Math.Round(yRect.Y, 2);

			if (_sortOrder == SortOrder.Ascending)
			{
				if (y1 == y2) return Comparer.Default.Compare(x1, x2);
				else return Comparer.Default.Compare(y1, y2);
			}
			else
			{
				// Within a row X stays ascending even in descending order, so (0,5) comes before
				// (9,5), and both come before a row at Y 2.
				if (y1 == y2) return Comparer.Default.Compare(x1, x2);
				else return Comparer.Default.Compare(y2, y1);
			}
		}
		#endregion
	}
}
