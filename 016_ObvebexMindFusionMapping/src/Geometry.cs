using System;
using System.Collections.Generic;
using System.Linq;

namespace Obvebex.MindFusion.Mapping {
	/// <summary>
	/// Helper methods related to orientation and distance computation
	/// </summary>
	class Geometry {
		/// <summary>
		/// This is the limit on the product of the two polygons' point counts. Above it, the
		/// pairwise vertex comparison is narrowed to smaller regions. For example, 60 x 60 = 3600
		/// is still compared directly, but 61 x 60 is not.
		/// </summary>
		const long cmpMax = 3600;

		#region Point in polygon / segment

		/// <summary>
		/// Tests if point pt lies within given polygon.
		/// </summary>
		/// <param name="poly">Array of points definning the polygon.</param>
		/// <param name="bounds">Polygon bounds.</param>
		/// <param name="ptTest">Point to test.</param>
		public static bool PointInPolygon(IList<Point> poly, Rect bounds, Point ptTest) {
			// Count the number of intersections of the specified line
			// segment with the polygon edges. If the number is odd the
			// given point is internal.
			int nIntersect = 0;
			// The test ray runs horizontally from the point to 50 units past the right edge of the
			// bounds, so its far end always lies outside the polygon.
			Point testLine = ptTest.Clone();
			testLine.X = bounds.XMax + 50;
			// The polygon is treated as closed: the last-to-first edge is checked after the loop,
			// so the first vertex need not be repeated. An empty list throws at the index after
			// the loop.
			for (int i = 0; i < poly.Count - 1; i++) {
				// A point lying on an edge counts as inside, whatever the crossing parity.
				if (PointInSegment(ptTest, poly[i], poly[i + 1]))
					return true;
				if (Intersect(ptTest, testLine, poly[i], poly[i + 1]))
					nIntersect++;
			}
			if (PointInSegment(ptTest, poly[poly.Count - 1], poly[0]))
				return true;
			if (Intersect(ptTest, testLine, poly[poly.Count - 1], poly[0]))
				nIntersect++;
			// An odd crossing count means the point is inside.
			return (nIntersect % 2) > 0;
		}

		/// <summary>
		/// Check if a point lies on a specified segment.
		/// </summary>
		/// <param name="pt">The point to check.</param>
		/// <param name="sgm1">First point of the segment.</param>
		/// <param name="sgm2">Second point of the segment.</param>
		/// <returns>True if the point is contained within the segment.</returns>
		public static bool PointInSegment(Point pt, Point sgm1, Point sgm2) {
			Rect segmPoint = new Rect(sgm1, sgm2);

			// The bounding-box test rejects points beyond the segment ends. The later checks then
			// only need to decide whether the point is on the infinite line.
			if (pt.X >= segmPoint.XMin && pt.X <= segmPoint.XMax &&
				pt.Y >= segmPoint.YMin && pt.Y <= segmPoint.YMax) {
				// coordinates are within bounds, make more precise checks

				// if segment is vertical
				if (sgm1.X == sgm2.X)
					return pt.X == sgm1.X;

				// if segment is horizontal
				if (sgm1.Y == sgm2.Y)
					return pt.Y == sgm1.Y;

				// The final cross-product test is exact with no tolerance, so a point only
				// slightly off the line is rejected.
				if (pt.Equals(sgm1)) return true;
				if (pt.Equals(sgm2)) return true;

				// do an xy on point to determine if it is on the segment
				return (pt.X - sgm1.X) * (sgm2.Y - sgm1.Y) == (pt.Y - sgm1.Y) * (sgm2.X - sgm1.X);
			} else
				// the segment and the point are not close enough
				return false;
		}

		/// <summary>
		/// Checks if the line segments specified by the 4 points intersect.	
		/// </summary>
		/// <param name="p1">First point of first segment.</param>
		/// <param name="p2">Second point of first segment.</param>
		/// <param name="p3">First point of second segment.</param>
		/// <param name="p4">Second point of first second.</param>
		/// <returns>True if the segments intersect.</returns>
		public static bool Intersect(Point p1, Point p2, Point p3, Point p4) {
			// Each segment must have the other's endpoints on different sides. Ccw never returns
			// 0, so collinear endpoints both give -1. Their product is 1, which counts as no
			// intersection.
			return Ccw(p1, p2, p3) * Ccw(p1, p2, p4) <= 0 &&
				 Ccw(p3, p4, p1) * Ccw(p3, p4, p2) <= 0;
		}

		/// <summary>
		/// Computes the determinant of the orientation matrix.
		/// </summary>
		/// <param name="p0">The common vertex of the 2 line segments.</param>
		/// <param name="p1">The second point of the first segment.</param>
		/// <param name="p2">The second point of the second segment.</param>
		/// <returns>The orientation of the 2 segments
		/// (1 for clockwise, else -1).</returns>
		public static int Ccw(Point p0, Point p1, Point p2) {
			double dx1 = p1.X - p0.X;
			double dx2 = p2.X - p0.X;
			double dy1 = p1.Y - p0.Y;
			double dy2 = p2.Y - p0.Y;

			// Returns only 1 or -1. Collinear points, where both products are equal, give -1.
			return dx1 * dy2 > dy1 * dx2 ? 1 : -1;
		}

		#endregion

		#region Adjacent polygons

		/// <summary>
		/// Checks if the polygons are adjacent to each other.
		/// </summary>
		/// <param name="polygon1">First polygon.</param>
		/// <param name="polygon2">Second polygon.</param>
		/// <returns>True if the polygons are adjacent,
		/// false otherwise.</returns>
		public static bool AdjacentPolygons(Polygon polygon1, Polygon polygon2) {
			// first check the bounding box of the polygons
			if (!polygon1.BoundingBox.Intersects(polygon2.BoundingBox))
				return false;

			// create a bounding box which will be inside both polygons
			Rect box = polygon1.BoundingBox.Intersect(polygon2.BoundingBox);
			IList<Point> points1 = polygon1.Points;
			IList<Point> points2 = polygon2.Points;

			// if the descompostion of the polygons is too detailed,
			// we get the points that are inside this bounding box
			long size = (long)points1.Count * points2.Count;
			// Both point lists are first trimmed to the overlap of the two bounding boxes.
			if (size > cmpMax || size < 0) {
				points1 = PointsInRect(points1, box);
				points2 = PointsInRect(points2, box);
			}

			return AdjacentPolygons(box, points1, points2);
		}


		/// <summary>
		/// Used by the AdjacentPolygons method.
		/// </summary>
		private static bool AdjacentPolygons(Rect bounds,
			IList<Point> points1, IList<Point> points2) {
			// if the polygons are defined with too many points
			// we divide the bounding box in four rects and check each
			long size = (long)points1.Count * points2.Count;
			if (size > cmpMax || size < 0) {
				// Recurses into sub-rectangles until the count product is at most cmpMax. It
				// returns on the first region where adjacency is found.
				Rect[] rects = bounds.Divide();
				foreach (Rect rect in rects) {
					IList<Point> points1_ = PointsInRect(points1, rect);
					IList<Point> points2_ = PointsInRect(points2, rect);
					if (AdjacentPolygons(rect, points1_, points2_))
						return true;
				}
			} else {
				// If either side has no points in this region, they cannot share a vertex here.
				if ((points1.Count) * (points2.Count) == 0)
					return false;

				// polygons are divided, we just check to see if any two points are
				// the same and the polygons are adjacent also they can not overlap
				foreach (Point p1 in points1) {
					// Adjacency means some pair of vertices lies closer than 0.00001 apart. Edges
					// that touch without sharing a vertex are not detected.
					foreach (Point p2 in points2) {
						// determine if the points are pretty much the same
						if (p1.Distance(p2) < 0.00001)
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		///  Gets the points which are inside the rect.
		/// </summary>
		/// <param name="points">The points of the polygon</param>
		/// <param name="rect">The rect.</param>
		private static IList<Point> PointsInRect(IList<Point> points, Rect rect) {
			IList<Point> retVal = new List<Point>();
			foreach (Point p in points) {
				if (rect.ContainsPoint(p))
					retVal.Add(p);
			}
			return retVal;
		}
		#endregion

		#region Compute distance

		/// <summary>
		/// Computes the distance from the point to the passed polyline.
		/// </summary>
		/// <param name="point">Given point.</param>
		/// <param name="points">Given polyline.</param>
		/// <returns>The distance.</returns>
		public static double DistToPolyline(Point point, IList<Point> points) {
			int segmNum = 0;
			return DistToPolyline(point, points, ref segmNum);
		}

		/// <summary>
		/// Computes the distance from the point to the passed polyline. 
		/// Also returns the number of the closest line segment.
		/// </summary>
		/// <param name="pt">Given point.</param>
		/// <param name="line_pts">Given polyline.</param>
		/// <param name="segmNum">Number of the closest line segment of the found polyline to the given point.</param>
		/// <returns>The distance.</returns>
		public static double DistToPolyline(Point pt,
			IList<Point> line_pts, ref int segmNum) {
			double cur_dist, dist = Double.MaxValue;
			// An empty or single-point polyline returns Double.MaxValue with segmNum 0.
			segmNum = 0;

			for (int i = 0; i < line_pts.Count - 1; i++) {
				Point p1 = line_pts[i];
				Point p2 = line_pts[i + 1];

				cur_dist = DistToLineSegment(pt, p1, p2);

				// The strict less-than keeps the earliest segment when distances tie.
				if (cur_dist < dist) {
					dist = cur_dist;
					segmNum = i;
				}
			}

			return dist;
		}

		/// <summary>
		/// Computes the distance from the point pt to the line segment, defined by p1 and p2
		/// For this method to work properly, there are some assumptions that must hold on:
		/// 1) all input points are not null values;
		/// 2) p1 and p2 define an actual line segment, not a single point
		/// </summary>
		/// <param name="pt">Given point.</param>
		/// <param name="p1">First segnent point.</param>
		/// <param name="p2">Second segment point.</param>
		public static double DistToLineSegment(Point pt, Point p1, Point p2) {
			Point closest = DistancePoint(pt, p1, p2);
			return pt.Distance(closest);
		}

		internal static Point DistancePoint(Point p, Point a, Point b) {
			if (a == b)
				return a;

			double Dx = b.X - a.X;
			double Dy = b.Y - a.Y;

			// t is the dot product of p-a and b-a. A negative value means p projects before a, so
			// a is the closest point.
			double t = (p.X - a.X) * Dx + (p.Y - a.Y) * Dy;

			if (t < 0)
				return a;

			// A negative second dot product means p projects past b. Example: a=(0,0), b=(10,0),
			// p=(12,3) gives first t=120 and second t=-20, so b is returned.
			t = (b.X - p.X) * Dx + (b.Y - p.Y) * Dy;
			if (t < 0) return b;

			// A perpendicular to ab is drawn through p. Its intersection with line ab is the foot
			// of the perpendicular. Left turns (x,y) into (y,-x), for example (1,0) into (0,-1).
			Vector v = Left(new Vector(a.X - b.X, a.Y - b.Y));
			Point p3 = new Point(p.X + v.X, p.Y + v.Y);
			return LineIntersectNaN(a, b, p, p3);
		}

		internal static Vector Left(Vector v) {
			return new Vector(v.Y, -v.X);
		}

		public static Point LineIntersectNaN(Point m1, Point m2, Point n1, Point n2) {
			Point res = new Point(double.NaN, double.NaN);

			// If both lines are vertical, a point with NaN coordinates is returned. Parallel
			// non-vertical lines divide by a zero slope difference further down.
			if (m1.X == m2.X && n1.X == n2.X)
				return res;

			if (m1.X == m2.X) {
				// Line n is written as y = cn*x + cn2, evaluated at the vertical line's X.
				double cn = (n1.Y - n2.Y) / (n1.X - n2.X);
				double cn2 = (n1.X * n2.Y - n2.X * n1.Y) / (n1.X - n2.X);

				res.X = m1.X;
				res.Y = cn * res.X + cn2;
				return res;
			}

			if (n1.X == n2.X) {
				double cm = (m1.Y - m2.Y) / (m1.X - m2.X);
				double cm2 = (m1.X * m2.Y - m2.X * m1.Y) / (m1.X - m2.X);
				res.X = n1.X;
				res.Y = cm * res.X + cm2;
				return res;
			}

			double cm1 = (m1.Y - m2.Y) / (m1.X - m2.X);
			double cm3 = (m1.X * m2.Y - m2.X * m1.Y) / (m1.X - m2.X);

			double cn1 = (n1.Y - n2.Y) / (n1.X - n2.X);
			double cn3 = (n1.X * n2.Y - n2.X * n1.Y) / (n1.X - n2.X);

			res.X = (cn3 - cm3) / (cm1 - cn1);

			res.Y = cm1 * (cn3 - cm3) / (cm1 - cn1) + cm3;

			return res;
		}
		///
		/// Get a bounding box by examining all the Points in the polyline.
		/// 
		internal static Rect GetBoundingBox(IList<Point> points) {
			// Returns null for an empty list, so callers must check the result.
			if (points.Count == 0)
				return null;

			// Initalize the bounding box values absurdly high/low - 
			// each Point will modify them as it is examined.
			double minLat = Double.MaxValue, minLon = Double.MaxValue;
			double maxLat = Double.MinValue, maxLon = Double.MinValue;

			// examine each Point - modify bounding box as appropriate
			foreach (Point p in points) {
				// X goes into the "Lat" variables and Y into the "Lon" variables. The Rect
				// receives minX, minY, maxX, maxY.
				minLat = Math.Min(p.X, minLat);
				minLon = Math.Min(p.Y, minLon);
				maxLat = Math.Max(p.X, maxLat);
				maxLon = Math.Max(p.Y, maxLon);
			}

			// Create rectangle
			return new Rect(minLat, minLon, maxLat, maxLon);
		}

		#endregion
	}
}
