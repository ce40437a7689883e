/*
 * Builds a triangular arrowhead whose length past its half-width comes from a ratio scaled to the
 * requested size; when concave is set, the triangle goes through ConcaveArrowMarker.Adjust.
 */
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Diagramming
{
	internal class AdjustableArrowMarker : SimpleArrowMarker
    {
        public AdjustableArrowMarker()
            : this(6, 3, true)
        {
        }

        public AdjustableArrowMarker(int size, int ratio, bool concave)
        {
            this.size = size;
            this.ratio = ratio;
            this.concave = concave;
        }

        public override OrientedMarkerPath GetMarker(int size)
        {
            // Integer math truncates, so GetMarker(3) with the defaults gives 3*3/6 = 1, not 1.5;
            // a stored size of 0 throws DivideByZeroException.
            int ratio = this.ratio * size / this.size;

            int side = size;
            int back = size + ratio;

            // For GetMarker(6): back 9, LineEnd (9-3)/9 ≈ 0.667, and Adjust puts the notch at -9 ×
            // 0.667 = -6, which is -size in general.
            OrientedMarkerPath marker = new OrientedMarkerPath((float)(back - ratio) / back);
            GraphicsPath path = new GraphicsPath();
            path.AddLine(0, 0, -back, side);
            path.AddLine(-back, side, -back, -side);
            path.AddLine(-back, -side, 0, 0);
            marker.Path = path;

            if (this.concave)
                return new ConcaveArrowMarker().Adjust(marker);
            else
                return marker;
        }

        private int size;
        private bool concave;
        private int ratio;
    }
}
