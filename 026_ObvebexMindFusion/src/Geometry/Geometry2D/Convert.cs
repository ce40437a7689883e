using System;
using System.Drawing;


namespace Obvebex.MindFusion.Geometry.Geometry2D
{
	/// <summary>
	/// Provides methods for converting geometric objects between coordinate 
	/// systems.
	/// </summary>
	public class Convert
	{
		private Convert ()
		{
		}

		/// <summary>
		/// Converts a point from polar coordinate system to a cartesian 
		/// coordinate system.
		/// </summary>
		/// <param name="coordCenter">
		/// Center of the polar coordinate system.
		///	</param>
		/// <param name="a">Angle parameter of the point.</param>
		/// <param name="r">Radius parameter of the point.</param>
		/// <param name="point">Receives the computed point.</param>
		public static void PolarToCartesian (PointF coordCenter, 
			float a, float r, ref PointF point)
		{
			// A radius of effectively zero returns the center exactly, with no trigonometry
			// rounding.
			if (Math.Abs (r) < Single.Epsilon)
			{
				point = coordCenter;
			}
			else
			{
				point.X = (float) (coordCenter.X +
					Math.Cos (a * Math.PI / 180) * r);
				// Y is subtracted because screen Y grows downward, so angles count
				// counter-clockwise visually. For example, a = 90, r = 10 gives a point 10 above
				// the center.
				point.Y = (float) (coordCenter.Y -
					Math.Sin (a * Math.PI / 180) * r);
			}
		}

		/// <summary>
		/// Converts a point from Cartesian coordinate system to a polar 
		/// coordinate system.
		/// </summary>
		/// <param name="coordCenter">
		/// Center of the polar coordinate system.
		///	</param>
		/// <param name="point">Specifies the point to convert.</param>
		/// <param name="a">
		/// Receives the angle parameter of the computed point.
		///	</param>
		/// <param name="r">
		///  Receives the radius parameter of the computed point.
		/// </param>
		public static void CartesianToPolar (
			PointF coordCenter, PointF point, ref float a, ref float r)
		{
			// Exact equality only. Nearly coincident points take the general path.
			if (coordCenter == point)
			{
				a = 0;
				r = 0;
			}
			else
			{
				float dx = point.X - coordCenter.X; 
				float dy= point.Y - coordCenter.Y; 

				r = ((float) Math.Sqrt (Math.Pow (dx, 2) + Math.Pow (dy, 2)));
				// When dx is 0, the division gives ±infinity and Atan returns ±90, so vertical
				// offsets still work. The result lies in (-90, 270) rather than 0..360.
				a = ((float) (Math.Atan(-dy/ dx) * 180/ Math.PI));

				// Atan only covers the right half-plane, so points left of the center are rotated
				// by 180 degrees.
				if (dx < 0) 
					a += 180;
			}
		}
	}
}
