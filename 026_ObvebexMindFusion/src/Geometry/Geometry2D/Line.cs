using System;
using System.Drawing;

namespace Obvebex.MindFusion.Geometry.Geometry2D {
	/// <summary>
	/// Represents an infinite line.
	/// </summary>
	public class Line {
		PointF _a;
		PointF _b;

		/// <summary>
		/// Initializes a new instance of the Line class.
		/// </summary>
		/// <param name="a">A point on the line.</param>
		/// <param name="b">Another point on the line.</param>
		public Line (
			PointF a,
			PointF b)
		{
			_a = a;
			_b = b;
		}

		/// <summary>
		/// Initializes a new instance of the Line class.
		/// </summary>
		/// <param name="line">Source for properties of the new line.</param>
		public Line (Line line)
		{
			_a = line._a;
			_b = line._b;
		}

		/// <summary>
		/// Calculates the point at which the line intersects with another line.
		/// </summary>
		/// <param name="a">A point on the second line.</param>
		/// <param name="b">Another point on the second line.</param>
		/// <returns>
		/// If an intersection point is found, returns the point at which the
		/// lines intersect. Otherwise returns a point with infinite coordinates.
		/// </returns>
		public PointF IntersectLine (PointF a, PointF b)
		{
			var res = new PointF (float.PositiveInfinity, float.PositiveInfinity);

			// Only the both-vertical case is caught here. Other parallel pairs are handled by the
			// slope comparison below.
			if (_a.X == _b.X && a.X == b.X) {
				// parallel lines
				return res;
			}

			if (_a.X == _b.X) {
				// first line is vertical
				var k2 = ((double)(a.Y - b.Y)) / (a.X - b.X);
				// Y-intercept of the second line, written to avoid computing the slope first: b =
				// (x1*y2 - x2*y1)/(x1 - x2).
				var b2 = ((double)(a.X * b.Y - b.X * a.Y)) / (a.X - b.X);
				res.X = _a.X;
				res.Y = (float)(k2 * res.X + b2);
				return res;
			}

			if (a.X == b.X) {
				// second line is vertical
				var k = ((double)(_a.Y - _b.Y)) / (_a.X - _b.X);
				var b1 = ((double)(_a.X * _b.Y - _b.X * _a.Y)) / (_a.X - _b.X);
				res.X = a.X;
				res.Y = (float)(k * res.X + b1);
				return res;
			}

			var k1 = ((double)(_a.Y - _b.Y)) / (_a.X - _b.X);
			var b11 = ((double)(_a.X * _b.Y - _b.X * _a.Y)) / (_a.X - _b.X);
			var k21 = ((double)(a.Y - b.Y)) / (a.X - b.X);
			var b21 = ((double)(a.X * b.Y - b.X * a.Y)) / (a.X - b.X);

			// Equal slopes mean parallel or coincident lines, so res keeps its infinite
			// coordinates.
			if (k1 != k21) {
				res.X = (float)((b21 - b11) / (k1 - k21));
				res.Y = (float)(k1 * (b21 - b11) / (k1 - k21) + b11);
			}

			return res;
		}

		/// <summary>
		/// Calculates the point at which the line intersects with another line.
		/// </summary>
		/// <param name="line">The second line.</param>
		/// <returns>
		/// If an intersection point is found, returns the point at which the
		/// lines intersect. Otherwise returns a point with infinite coordinates.
		/// </returns>
		public PointF IntersectLine (Line line)
		{
			return IntersectLine (line.A, line.B);
		}

		/// <summary>
		/// Calculates the point at which the line intersects with a line segment.
		/// </summary>
		/// <param name="a">A point on the segment.</param>
		/// <param name="b">Another point on the segment.</param>
		/// <returns>
		/// If an intersection point is found, returns the point at which the
		/// line intersects with the segment. Otherwise returns a point with
		/// infinite coordinates.
		/// </returns>
		public PointF IntersectSegment (PointF a, PointF b)
		{
			// An infinite result from IntersectLine fails every Between test, so it falls through
			// to the infinite return.
			PointF res = IntersectLine (a, b);

			bool vert1 = (_a.X == _b.X);
			bool horz1 = (_a.Y == _b.Y);
			bool vert2 = (a.X == b.X);
			bool horz2 = (a.Y == b.Y);

			// The tolerance applies only on the axis where a segment has zero extent, so float
			// error in the intersection cannot reject a vertical or horizontal segment.
			if (Between (res.X, _a.X, _b.X, vert1) &&
				Between (res.Y, _a.Y, _b.Y, horz1) &&
				Between (res.X, a.X, b.X, vert2) &&
				Between (res.Y, a.Y, b.Y, horz2)) {
				return res;
			}
			else {
				res.X = float.PositiveInfinity;
				res.Y = float.PositiveInfinity;
				return res;
			}
		}

		/// <summary>
		/// Calculates the point at which the line intersects with a line 
		/// segment.
		/// </summary>
		/// <param name="line">The second line.</param>
		/// <returns>
		/// If an intersection point is found, returns the point at which the
		/// line intersects with the segment. Otherwise returns a point with
		/// infinite coordinates.
		/// </returns>
		public PointF IntersectSegment (Line line)
		{
			return IntersectSegment (line.A, line.B);
		}

		/// <summary>
		/// Determines whether the line contains a specified point.
		/// </summary>
		public bool ContainsInSegment (PointF point)
		{
			if (point.Equals (_a) || point.Equals (_b))
				return true;

			// The range test is inclusive on both axes, so segments with zero width or height
			// are covered. Endpoints are also handled by the exact checks above.
			if (!Between (point.X, _a.X, _b.X, false) || !Between (point.Y, _a.Y, _b.Y, false))
				return false;

			if (_a.X == _b.X)
				return point.X == _a.X;

			if (_a.Y == _b.Y)
				return point.Y == _a.Y;

			// Exact cross-product test with no tolerance, so computed points slightly off the line
			// give false.
			return (point.X - _a.X) * (_b.Y - _a.Y) ==
				(point.Y - _a.Y) * (_b.X - _a.X);
		}

		bool Between (float x, float y, float z, bool extend)
		{
			float min = Math.Min (y, z);
			float max = Math.Max (y, z);

			// Widens the range by 0.0001 on both sides, so an exact-equal comparison on a
			// degenerate axis still passes.
			if (extend) {
				min -= 0.0001f;
				max += 0.0001f;
			}

			return min <= x && x <= max;
		}

		/// <summary>
		/// Gets or sets the first point on the line.
		/// </summary>
		public PointF A {
			get { return _a; }
			set { _a = value; }
		}

		/// <summary>
		/// Gets or sets the second point on the line.
		/// </summary>
		public PointF B {
			get { return _b; }
			set { _b = value; }
		}
	
		/// <summary>
		/// Gets the bounding rectangle of the line.
		/// </summary>
		public RectangleF Bounds {
			get {
				return RectangleF.FromLTRB (
					Math.Min (_a.X, _b.X),
					Math.Min (_a.Y, _b.Y),
					Math.Max (_a.X, _b.X),
					Math.Max (_a.Y, _b.Y));
			}
		}
	}
}
