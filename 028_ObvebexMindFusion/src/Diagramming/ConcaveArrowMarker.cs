using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Diagramming
{
    internal class ConcaveArrowMarker : ArrowMarker
	{
        public override OrientedMarkerPath GetMarker(int size) 
		{
            OrientedMarkerPath marker = new OrientedMarkerPath(0.8f);
            GraphicsPath path = new GraphicsPath();
            // The tip is at the origin and the wings sit at (-size, ±size). The back point at
            // -0.8*size (for example -4.8 for size 6) is the notch, where the link line ends
            // (LineEnd 0.8, as in Adjust). The first point is repeated to close the outline.
            path.AddPolygon(new PointF[] 
			{
				new PointF(0f, 0f),
				new PointF(-size, -size), 
				new PointF(-size + size / 5f, 0f),
				new PointF(-size, size),
				new PointF(0f, 0f)
			});
            marker.Path = path;

            return marker;
        }

        /// <summary>
        /// Turns a triangular marker into a concave one: the middle of its back edge is pulled
        /// towards the tip, to the point where the link line ends.
        /// </summary>
        public OrientedMarkerPath Adjust(OrientedMarkerPath marker)
        {
            RectangleF bounds = marker.Path.GetBounds();
            float back = bounds.Left;
            float notch = back * marker.LineEnd;

            OrientedMarkerPath result = new OrientedMarkerPath(marker.LineEnd);
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(new PointF[]
            {
                new PointF(0f, 0f),
                new PointF(back, bounds.Top),
                new PointF(notch, 0f),
                new PointF(back, bounds.Bottom),
                new PointF(0f, 0f)
            });
            result.Path = path;
            return result;
        }
    }
}
