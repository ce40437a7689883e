using System;

namespace Obvebex.MindFusion.Vsx
{
    /// <summary>
    /// Represents an ellipse defined with center and two points.
    /// </summary>
    /// <remarks>
    /// Used to calculate the arguments of WPF ArcSegment objects.
    /// </remarks>
    public class Ellipse
    {
        public Ellipse(Point center, Point p1, Point p2)
        {
            Center = center;

            double A, B;
            Solve(center.X, center.Y, p1.X, p1.Y, p2.X, p2.Y, out A, out B);

            // When there is no solution, Bounds stays the default Rect.
            if (!double.IsNaN(A) && !double.IsNaN(B))
            {
                Bounds = new Rect(center.X - A, center.Y - B, 2d * A, 2d * B);
            }
        }

        /// <summary>
        /// Finds the semi-axes A and B of an axis-aligned ellipse at the center that passes through
        /// both points; both stay NaN if there is no solution.
        /// </summary>
        private static void Solve(double CX, double CY, double X1, double Y1, double X2, double Y2, out double A, out double B)
        {
            A = double.NaN;
            B = double.NaN;

            double x1 = X1 - CX;
            double y1 = Y1 - CY;
            double x2 = X2 - CX;
            double y2 = Y2 - CY;

            // When the points have nearly equal offsets along x, the divisor x1²−x2² goes to or
            // near zero.
            if (Math.Abs(x1 - x2) < 1e-08)
                return;

            double b = ((x1 * x1) * (y2 * y2) - (x2 * x2) * (y1 * y1)) / ((x1 * x1) - (x2 * x2));
            // A negative B² means no real ellipse.
            if (b < 0)
                return;

            B = Math.Sqrt(b);
            // If B equals |y1|, then B²−y1² is zero in the next step.
            if (Math.Abs(B - Math.Abs(y1)) < 1e-08)
            {
                B = double.NaN;
                return;
            }

            double a = x1 * x1 * B * B / (B * B - y1 * y1);
            if (a < 0)
            {
                B = double.NaN;
                return;
            }
            A = Math.Sqrt(a);
        }

        /// <summary>
        /// Gets the center of the ellipse.
        /// </summary>
        public Point Center { get; private set; }
        /// <summary>
        /// Gets the bounds of the ellipse.
        /// </summary>
        public Rect Bounds { get; private set; }
    }
}
