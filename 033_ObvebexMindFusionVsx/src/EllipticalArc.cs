/*
 * Computes, from three points, a rotation angle in degrees and an axis ratio, the ellipse through
 * those points and the arc running from the first to the third point. Solve finds the center and
 * semi-axes. The constructor then rotates the points into the ellipse's axis frame, takes polar
 * angles of the end points, and picks a positive or negative sweep from the turn direction of the
 * three points.
 */
using System;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Vsx
{
    /// <summary>
    /// Represents an elliptical given with point, angle and ratio.
    /// </summary>
    /// <remarks>
    /// Used to calculate the arguments of WPF ArcSegment objects.
    /// </remarks>
    public class EllipticalArc
    {
        public EllipticalArc(List<Point> points, double dangle, double ratio)
        {
            // Degrees to radians, because Solve and the point rotation use Math.Cos and Math.Sin.
            double angle = dangle * Math.PI / 180;

            double CX, CY, A, B;
            Solve(points[0].X, points[0].Y,
                points[1].X, points[1].Y,
                points[2].X, points[2].Y, angle, ratio, out CX, out CY, out A, out B);

            double Start = 0;
            double r1 = 0;
            double End = 0;
            double r2 = 0;

            List<Point> rotated = new List<Point>(points);
            // Rotating by -angle around the center lines the ellipse's axes up with the coordinate
            // axes, so the polar angles below are measured on an upright ellipse.
            Utilities.RotatePoints(rotated, new Point(CX, CY), -angle);

            Center = new Point(CX, CY);
            Utilities.CartesianToPolar(Center, rotated[0], ref Start, ref r1);
            Utilities.CartesianToPolar(Center, rotated[2], ref End, ref r2);
            // When Solve fails, the center and axes are all NaN, and they flow unchecked into
            // Center, Bounds and the angles.
            Bounds = new Rect(Center.X - A, Center.Y - B, 2.0 * A, 2.0 * B);

            bool clockwise = Utilities.Ccw(points[0], points[1], points[2]) == 1;

            // The +360 adjustments below treat these negated angles as degrees.
            Start = -Start;
            End = -End;

            this.Start = Start;
            if (clockwise)
            {
                // Clockwise sweep stays positive: Start 300 and End 30 become End 390, so Sweep is
                // 90.
                if (End < Start)
                    End += 360;
                this.Sweep = End - Start;
            }
            else
            {
                // The other direction gives a negative sweep: Start 30 and End 300 become Start
                // 390, so Sweep is -90, while the Start property keeps 30 because it was set
                // before this change.
                if (Start < End)
                    Start += 360;
                this.Sweep = End - Start;
            }
        }

        /// <summary>
        /// Uses a rotated frame in which the ellipse is x² + R²·y² = k with A = R·B. For angle 0, R
        /// 1 and points (1,0), (0,1), (-1,0), the result is center (0,0) and A = B = 1.
        /// </summary>
        private static void Solve(double X1, double Y1, double X2, double Y2, double X3, double Y3,
            double Angle, double R, out double CX, out double CY, out double A, out double B)
        {
            CX = double.NaN;
            CY = double.NaN;
            A = double.NaN;
            B = double.NaN;

            // A zero ratio would divide by zero in the B calculation, so all outputs stay NaN.
            if (Math.Abs(R) < 1e-08)
                return;

            double c = Math.Cos(Angle);
            double s = Math.Sin(Angle);

            double x1 = X1 * c + Y1 * s;
            double y1 = X1 * s - Y1 * c;
            double x2 = X2 * c + Y2 * s;
            double y2 = X2 * s - Y2 * c;
            double x3 = X3 * c + Y3 * s;
            double y3 = X3 * s - Y3 * c;

            double r2 = Math.Pow(R, 2.0);

            double i1 = x1 * x1 + y1 * y1 * r2;

            // Subtracting the first point's equation from those of the second and third cancels k
            // and the squared center terms, leaving two linear equations of the form q + CX·(f+k)
            // + CY·(g+j) = 0.
            double q1 = x2 * x2 + y2 * y2 * r2 - i1;
            double f1 = 2.0 * c * (x1 - x2);
            double g1 = 2.0 * s * (x1 - x2);
            double j1 = 2.0 * c * (y2 - y1) * r2;
            double k1 = 2.0 * s * (y1 - y2) * r2;

            double q2 = x3 * x3 + y3 * y3 * r2 - i1;
            double f2 = 2.0 * c * (x1 - x3);
            double g2 = 2.0 * s * (x1 - x3);
            double j2 = 2.0 * c * (y3 - y1) * r2;
            double k2 = 2.0 * s * (y1 - y3) * r2;

            double m1 = g1 + j1;
            double m2 = g2 + j2;
            double f = m1 * (f2 + k2) - m2 * (f1 + k1);

            // A zero determinant, as with collinear points, means the center cannot be found.
            if (Math.Abs(f) < 1e-08)
                return;

            double m = f1 + k1;
            if (Math.Abs(m) < 1e-08)
                // no solution exists
                return;

            // In the example, f is -8 and q1 and q2 are 0, so CY is 0 and CX is 0.
            CY = (q2 * (f1 + k1) - q1 * (f2 + k2)) / f;
            CX = -(q1 + CY * g1 + CY * j1) / m;

            double Z1x = X1 - CX;
            double Z1y = Y1 - CY;

            double z11 = Z1x * c + Z1y * s;
            double z12 = Z1x * s - Z1y * c;

            // k is A², taken from the first point's offset from the center, and B² is k/R², giving
            // B = 1 in the example.
            B = Math.Sqrt((z11 * z11 + z12 * z12 * r2) / r2);
            A = R * B;
        }

        /// <summary>
        /// Gets the center of the ellipse.
        /// </summary>
        public Point Center { get; private set; }
        /// <summary>
        /// Gets the bounds of the ellipse.
        /// </summary>
        public Rect Bounds { get; private set; }
        /// <summary>
        /// Gets the start angle of the arc.
        /// </summary>
        public double Start { get; private set; }
        /// <summary>
        /// Gets the sweep angle of the arc.
        /// </summary>
        public double Sweep { get; private set; }
    }
}
