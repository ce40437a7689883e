using System.Collections.Generic;
using System.Drawing;

namespace Obvebex.MindFusion.Geometry.Geometry2D {
	/// <summary>
	/// Provides a list of points.
	/// </summary>
	public class PointList : List<PointF> {
		/// <summary>
		/// List of PointF under its own name, so it can be used where a point-list type is
		/// expected.
		/// </summary>
		public PointList ()
		{

		}
		public PointList (IEnumerable<PointF> points) : base (points)
		{

		}
	}
}
