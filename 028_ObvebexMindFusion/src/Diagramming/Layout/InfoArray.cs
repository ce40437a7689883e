using System;
using System.Collections;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Holds a group of rectangles and exposes their combined bounding box and center.
	/// </summary>
	internal class InfoArray
	{
		ArrayList list;
		/// <summary>
		/// Initialize an instance of the InfoArray class
		/// </summary>
		public InfoArray()
		{
			list = new ArrayList();
		}
		/// <summary>
		/// Calculates the largest rectangle which includes all rectangles from the list
		/// </summary>
		public RectangleF GetBounds()
		{
			// With an empty list these zeros remain, so the bounds are a zero-size rectangle at
			// the origin.
			float Right = 0, Bottom = 0;
			float Left = 0, Top = 0;
			RectangleF rect;
			if (list.Count > 0)
			{
				// Any item that is not a RectangleF makes the whole result RectangleF.Empty.
				if (list[0] is RectangleF)
					rect = (RectangleF)list[0];
				else
					return RectangleF.Empty;

				Right = rect.Right;
				Bottom = rect.Bottom;
				Left = rect.Left;
				Top = rect.Top;
			}
			// The loop also revisits the first item, which leaves the seeded values unchanged.
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] is RectangleF)
					rect = (RectangleF)list[i];
				else
					return RectangleF.Empty;

				if (Right < rect.Right) Right = rect.Right;
				if (Bottom < rect.Bottom) Bottom = rect.Bottom;
				if (Left > rect.Left) Left = rect.Left;
				if (Top > rect.Top) Top = rect.Top;
			}
			// Right is never less than Left and Bottom is never less than Top at this point, so
			// Abs does not change the result.
			return new RectangleF(Left, Top, Math.Abs(Right - Left), Math.Abs(Bottom - Top));
		}
		/// <summary>
		/// Arraylis of rectangle structures
		/// </summary>
		public ArrayList InfoArrayList
		{
			get { return list; }
			set { list = value; }
		}
		/// <summary>
		/// The bounds of the largest rectangle which includes all rectangles from the list.
		/// </summary>
		public RectangleF Bounds
		{
			get { return GetBounds(); }
		}

		public PointF Center
		{
			// Each read rebuilds the bounds over the whole list.
			get { return InternalUtils.GetCenter(this.Bounds); }
		}
	}
}
