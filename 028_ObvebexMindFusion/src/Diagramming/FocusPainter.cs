using System.Drawing;
using System.Drawing.Drawing2D;


namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Encapsulates functionality for drawing focus rectangles.
	/// </summary>
	internal static class FocusPainter
	{
		/// <summary>
		/// Draws 3px size focus rectangle inside the provided rectangle.
		/// </summary>
		/// <param name="target">A Graphics object.</param>
		/// <param name="rect">A rectangle.</param>
		public static void Draw(
			Graphics target, RectangleF rect)
		{
			// Uses a 3-unit inset, matching the doc comment's 3px size.
			Draw(target, rect, 3);
		}

		/// <summary>
		/// Draws a focus rectangle inside the provided rectangle.
		/// </summary>
		/// <param name="target">A Graphics object.</param>
		/// <param name="rect">A rectangle.</param>
		/// <param name="inflate">A focus rectangle size.</param>
		public static void Draw(
			Graphics target, RectangleF rect, int inflate)
		{
			RectangleF r = rect;
			// Trimming one unit keeps the right and bottom edges inside rect, because
			// DrawRectangle paints the outline at X + Width and Y + Height.
			r.Width -= 1;
			r.Height -= 1;
			// A negative inflate shrinks each side. For example, a 100x50 rect with inflate 3
			// becomes 99x49 and then 93x43.
			r.Inflate(-inflate, -inflate);

			// A 50% hatch on a transparent background gives the alternating-dot look of a focus
			// rectangle.
			var br = new HatchBrush(
				HatchStyle.Percent50, Color.Black, Color.Transparent);
			var pen = Utilities.NewPen(br, 0, target);
			// Hatch patterns align to the rendering origin, which is put back after drawing so
			// later hatched fills keep the caller's alignment.
			Point origin = target.RenderingOrigin;
			target.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
			target.RenderingOrigin = origin;
			pen.Dispose();
			br.Dispose();
		}
	}
}
