/*
 * Geometry helpers for the SVG renderer: they turn an SVG elliptical arc given by its endpoints
 * into a GDI+ arc, convert between polar and Cartesian points, intersect lines and ellipses, and
 * build placed marker shapes for a path. DrawArc finds the ellipse center from the endpoints,
 * radii, rotation and flags, adds an axis-aligned arc and then rotates the path about that center.
 * PreDrawMarkers picks the start, mid and end markers and hands each to PreDrawMarker.
 * PreDrawMarker positions, scales and orients copies of the marker path at path vertices and
 * appends them to the element's Markers list. GetBoundingPathCoef uses GetDistance and
 * GetEllipseIntr to compare a rectangle's farthest corner with the ellipse inscribed in a path's
 * bounds.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using Geometry2D = Obvebex.MindFusion.Geometry.Geometry2D;

namespace Obvebex.MindFusion.Svg
{
	internal class GdiHelper
	{
		public GdiHelper()
		{
			
		}

		public static double DegToRad(double degrees)
		{
			// The constant is pi/180, so 180 degrees gives about 3.14159 radians.
			double result = 0.01745329251994329500*degrees;
			return result;
		}		

		/// <summary>
		/// fi is the ellipse rotation in degrees, because the private sin and cos helpers take
		/// degrees. fa is the large-arc flag and fs is the sweep flag; fa is only compared with fs
		/// and with zero.
		/// </summary>
		public void DrawArc(GraphicsPath path, PointF startPoint, PointF endPoint, PointF radius, float fi, int fa, int fs)
		{
			float x0 = startPoint.X;
			float y0 = startPoint.Y;
			float x1 = endPoint.X;
			float y1 = endPoint.Y;
			float rx = radius.X;
			float ry = radius.Y;
			// Half of the start-to-end vector is rotated by -fi, so the ellipse axes line up with
			// x and y in the coordinates that follow.
			double x1_ = cos(fi)*((x0-x1)/2)+sin(fi)*((y0-y1)/2);
			double y1_ = -sin(fi)*((x0-x1)/2)+cos(fi)*((y0-y1)/2);
			// lambda above 1 means the given radii are too small to reach both endpoints, so both
			// radii are scaled by sqrt(lambda) until the ellipse just spans them.
			double lambda = (x1_*x1_)/(rx*rx)+(y1_*y1_)/(ry*ry);
			if (lambda > 1)
			{
				rx *= (float)Math.Sqrt(lambda);
				ry *= (float)Math.Sqrt(lambda);
			}
			// Abs keeps the radicand non-negative against rounding once the radii span the chord,
			// so a center is still produced.
			double pow = Math.Sqrt(Math.Abs((rx*rx*ry*ry-rx*rx*y1_*y1_-ry*ry*x1_*x1_)/(rx*rx*y1_*y1_+ry*ry*x1_*x1_)));
			// Of the two possible centers, the flags choose the one on the far side of the chord:
			// equal flags take the negative root.
			if (fa == fs) pow = -pow;
			double cx_ = pow*(rx*y1_/ry);
			double cy_ = -pow*(ry*x1_/rx);	

			// The center is rotated back by fi and shifted by the chord midpoint, returning to
			// path coordinates.
			double cx =cos(fi)*cx_-sin(fi)*cy_+(x0+x1)/2;
			double cy =sin(fi)*cx_+cos(fi)*cy_+(y0+y1)/2;

			float r=0, a=0, ar=0, ar1=0;		

			Geometry2D.Convert.CartesianToPolar(new PointF((float)cx,(float)cy), startPoint, ref r, ref a);
			Geometry2D.Convert.CartesianToPolar(new PointF((float)cx,(float)cy), endPoint, ref ar, ref ar1);
			// The first value each conversion fills is negated and offset by -fi to give the start
			// angle r and end angle ar used by GraphicsPath.AddArc.
			ar = -ar-fi;
			r = -r-fi;

			while (ar < r) ar+=360; 
			float diff = ar-r;
			while (diff > 360) diff-=360;
			while (diff < -360) diff+=360;

			// A large arc needs a sweep of at least 180 degrees, so a shorter sweep is replaced by
			// its complement in the other direction. For example, a sweep of 90 becomes
			// (360-90)*-1 = -270.
			if (fa != 0)
			{
				if (Math.Abs(diff)<180)
					diff = (360-Math.Abs(diff))*-Math.Sign(diff);
			}
			else
			{
				// A small arc keeps the sweep within 180 degrees. For example, 270 becomes
				// (360-270)*-1 = -90.
				if (Math.Abs(diff) > 180)
					diff = (360-Math.Abs(diff))*-Math.Sign(diff);
			}
			
			// The arc is added on an unrotated bounding box of the ellipse, and the matrix below
			// then rotates it by fi about the center.
			RectangleF rect = new RectangleF((float)(cx-rx), (float)(cy-ry), rx*2, ry*2);
			path.AddArc(rect, r, diff);

			System.Drawing.Drawing2D.Matrix mtx = new System.Drawing.Drawing2D.Matrix(); 
			mtx.Translate((float)cx,(float)cy);
			mtx.Rotate(fi);
			mtx.Translate((float)-cx,(float)-cy);
			path.Transform(mtx);
		}

		private double sin(double d)		// degrees
		{
			return Math.Sin(d/180d*Math.PI);
		}

		private double cos(double d)		// degrees
		{
			return Math.Cos(d/180d*Math.PI);
		}	

		/// <summary>
		/// Gives the Euclidean distance in double precision. For example, (0,0) to (3,4) gives 5.
		/// </summary>
		public static double GetDistance(PointF point1, PointF point2)
		{
			double dx=(double)(point2.X-point1.X);
			double dy=(double)(point2.Y-point1.Y);
			return Math.Sqrt(dx*dx+dy*dy);
		}

		/// <summary>
		/// The GetAngle returns clockwise angle
		/// </summary>
		/// <param name="point1">start point</param>
		/// <param name="point2">current point</param>
		/// <returns>the clockwise angle in deg</returns>
		internal static float GetAngle(PointF point1, PointF point2)
		{
			// Atan2 works on screen coordinates, where y grows downward, so the result lies in
			// -180 to 180 and grows clockwise on screen. For example, (0,0) to (0,10) gives 90.
			double dx=(double)(point2.X-point1.X);
			double dy=(double)(point2.Y-point1.Y);
			double angleRad = Math.Atan2(dy, dx);
			return (float)(angleRad * 180 / Math.PI);
		}

		
	
		/// <summary>
		/// Returns the ratio of the farthest rect corner's distance from the bounds center to the
		/// distance of the inscribed ellipse along the same ray, plus 2. For example, 100x100
		/// bounds at the origin with the same rect give 70.71/50 + 2, which is about 3.414.
		/// </summary>
		public static float GetBoundingPathCoef(GraphicsPath path, RectangleF rect)
		{
			RectangleF bounds = path.GetBounds();
			PointF center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
			float xRad = bounds.Width;
			float yRad = bounds.Height;

			PointF ptLeftTop = new PointF(rect.Left, rect.Top);
			PointF ptRightTop = new PointF(rect.Right, rect.Top);
			PointF ptLeftBottom = new PointF(rect.Left, rect.Bottom);
			PointF ptRightBottom = new PointF(rect.Right, rect.Bottom);

			double dist1 = GetDistance(ptLeftTop, center);
			double dist2 = GetDistance(ptRightTop, center);
			double dist3 = GetDistance(ptLeftBottom, center);
			double dist4 = GetDistance(ptRightBottom, center);

			// Keys are distances, so a corner equally far as an earlier one replaces it. The last
			// index is the farthest corner.
			SortedList sort = new SortedList();
			sort[dist1] = ptLeftTop;
			sort[dist2] = ptRightTop;
			sort[dist3] = ptLeftBottom;
			sort[dist4] = ptRightBottom;

			// Despite its name, this holds whichever corner is farthest from the center;
			// GetEllipseIntr then intersects the ray toward it with the ellipse inscribed in
			// bounds.
			PointF rightBottom = (PointF)sort.GetByIndex(sort.Count - 1);
			PointF pt = PointF.Empty;
			GetEllipseIntr(bounds, center, rightBottom, ref pt);

			float dist5 = (float)GetDistance(center, rightBottom);
			float dist6 = (float)GetDistance(center, pt);

			// xRad and yRad are the full width and height, so r2.Width / bounds.Width reduces to
			// dist5 / dist6.
			float xRad2 = xRad * (dist5 / dist6);
			float yRad2 = yRad * (dist5 / dist6);

			RectangleF r2 = new RectangleF
				(new PointF(center.X - xRad2 / 2, center.Y - yRad2 / 2), new SizeF(xRad2, yRad2));

			float coef = r2.Width / bounds.Width + 2;
			return coef;
		}

		#region Complete

		/// <summary>
		/// Converts rectangular coordinates to the polar form
		/// </summary>
		/// <param name="coordCenter">Start Point</param>
		/// <param name="cartesian">End Point</param>
		/// <param name="r">Radius</param>
		/// <param name="a">Angle</param>
		public static void CartesianToPolar(PointF coordCenter, PointF cartesian, ref float a, ref float r)
		{
			if (coordCenter == cartesian)
			{
				a=0;
				r=0;
			}
			else
			{
				float x=cartesian.X-coordCenter.X;
				float y=cartesian.Y-coordCenter.Y;
				r=(float)(Math.Sqrt(Math.Pow(x,2)+Math.Pow(y,2)));
				// y is negated so that an angle counts counterclockwise as seen on screen. Adding
				// 180 when x < 0 covers the left half, so results fall in -90 to 270. When x is 0,
				// -y/x becomes an infinity, and Atan gives exactly 90 or -90.
				a=(float)(Math.Atan(-y/x)*180/Math.PI);
				if (x<0) a=a+180;
			}
		}

		/// <summary>
		/// Convert from polar to cartesian coordinates
		/// </summary>
		/// <param name="coordCenter">point at (0,0) in pixel cartesian coordinates </param>
		/// <param name="a">geometric angle (degree) </param>
		/// <param name="r">length in pixel</param>
		/// <param name="cartesian">starting point</param>
		public static void PolarToCartesian(PointF coordCenter, float a, float r, ref PointF cartesian)
		{	
			// A radius too small to matter returns the center unchanged; otherwise Y is
			// subtracted, which mirrors CartesianToPolar's screen-up angle.
			if (Math.Abs(r)<float.Epsilon)
			{
				cartesian = coordCenter;
			}
			else
			{
				cartesian.X=(float)(coordCenter.X+Math.Cos(a*Math.PI/180)*r);
				cartesian.Y=(float)(coordCenter.Y-Math.Sin(a*Math.PI/180)*r);
			}
		}

		/// <summary>
		/// Calculates intersection of two lines.
		/// </summary>
		/// <param name="m1">Point of first line.</param>
		/// <param name="m2">Point of first line.</param>
		/// <param name="n1">Point of second line.</param>
		/// <param name="n2">Point of second line.</param>
		/// <returns>Point of intersection, if lines are parallel return (float.MinValue; float.MinValue).</returns>
        public static PointF LineIntersect(PointF m1, PointF m2, PointF n1, PointF n2)
		{
			PointF result = new PointF(float.MinValue, float.MinValue);

			// Lines are handled in slope-intercept form, y = kx + b, so each vertical line takes
			// its own branch. Two vertical lines return the float.MinValue marker.
			if ((m1.X == m2.X) && (n1.X == n2.X))
				return result;
			else if (m1.X == m2.X)
			{
				float k2 = (n1.Y - n2.Y) / (n1.X - n2.X);
				float b2 = (n1.X * n2.Y - n2.X * n1.Y) / (n1.X - n2.X);
				
				result.X = m1.X;
				result.Y = k2 * result.X + b2;

				return result;
			}
			else if (n1.X == n2.X)
			{
				float k1 = (m1.Y - m2.Y) / (m1.X - m2.X);
				float b1 = (m1.X * m2.Y - m2.X * m1.Y) / (m1.X - m2.X);
				
				result.X = n1.X;
				result.Y = k1 * result.X + b1;

				return result;
			}

			// b comes from (x1*y2 - x2*y1)/(x1 - x2). For example, (0,0)-(2,2) and (0,2)-(2,0)
			// give k1=1, b1=0, k2=-1, b2=2, which meet at (1,1).
			float k1_ = (m1.Y - m2.Y) / (m1.X - m2.X);
			float b1_ = (m1.X * m2.Y - m2.X * m1.Y) / (m1.X - m2.X);
			float k2_ = (n1.Y - n2.Y) / (n1.X - n2.X);
			float b2_ = (n1.X * n2.Y - n2.X * n1.Y) / (n1.X - n2.X);

			// Equal slopes, whether parallel or coincident, leave the result at the float.MinValue
			// marker.
			if (k1_ != k2_)
			{
				result.X = (b2_ - b1_) / (k1_ - k2_);
				result.Y = (k1_ * (b2_ - b1_) / (k1_ - k2_)) + b1_;
			}

			return result;
		}

		/// <summary>
		/// Calculate intersection of line and ellipse.
		/// </summary>
		/// <param name="rcBox">Boundary rectangle of Ellipse.</param>
		/// <param name="pt1">First point of line.</param>
		/// <param name="pt2">Second point of line.</param>
		/// <param name="pt">Point of intersection.</param>
		public static void GetEllipseIntr(RectangleF rcBox, PointF pt1, PointF pt2, ref PointF pt)
		{
			// FromLTRB does not reorder the coordinates, so the containment checks below can only
			// pass when pt2 is at or to the right of and below pt1.
			RectangleF line = RectangleF.FromLTRB(pt1.X, pt1.Y, pt2.X, pt2.Y);

			float x1 = pt1.X;
			float y1 = pt1.Y;
			float x2 = pt2.X;
			float y2 = pt2.Y;

			// Lines whose x values differ by more than 0.0001 are handled as y = kx + m. Closer x
			// values count as vertical and take the else branch.
			if ((Math.Abs(x1 - x2) > 0.0001))
			{
				float x0 =(rcBox.Left + rcBox.Right) / 2;
				float y0 =(rcBox.Top + rcBox.Bottom) / 2;

				float a = (rcBox.Right - rcBox.Left) / 2;
				float b = (rcBox.Bottom - rcBox.Top) / 2;

				float k = (y1 - y2) / (x1 - x2);
				float m = (x1 * y2 - x2 * y1) / (x1 - x2);

				// Putting y = kx + m into the ellipse equation with semi-axes a and b gives the
				// quadratic A*x^2 + B*x + C = 0 in x.
				double A = b * b + k * k * a * a;
				double B = 2 * k * (m - y0) * a * a - 2 * x0 * b * b;
				double C = b * b * x0 * x0 + a * a * (m - y0) * (m - y0) - a * a * b * b;

				float rx1,rx2,ry1,ry2;

				// When the line misses the ellipse, the discriminant is negative, Sqrt returns
				// NaN, and pt ends up as NaN.
				double sqrt = Math.Sqrt(B * B - 4 * A * C);

				rx1 = (float)((-B + sqrt) / (2 * A));
				rx2 = (float)((-B - sqrt) / (2 * A));
				ry1 = k * rx1 + m;
				ry2 = k * rx2 + m;

				// Each root is kept only if it lies inside the box spanned by the two line points.
				// If neither root does, pt keeps the second root.
				pt.X = rx1;
				pt.Y = ry1;

				if (pt.X >= line.Left && pt.X <= line.Right &&
					pt.Y >= line.Top && pt.Y <= line.Bottom)
					return;

				pt.X = rx2;
				pt.Y = ry2;

				if (pt.X >= line.Left && pt.X <= line.Right &&
					pt.Y >= line.Top && pt.Y <= line.Bottom)
					return;
			}
			else
			{
				float x0 =(rcBox.Left + rcBox.Right) / 2;
				float y0 =(rcBox.Top + rcBox.Bottom) / 2;

				float a = (rcBox.Right - rcBox.Left) / 2;
				float b = (rcBox.Bottom - rcBox.Top) / 2;

				float x = x1;
				// For a vertical line the ellipse equation is solved for y at x, which gives the
				// upper and lower crossings.
				float y1_ = y0 - (float)Math.Sqrt((1 - ((x - x0) * (x - x0) / (a * a))) * b * b);
                float y2_ = y0 + (float)Math.Sqrt((1 - ((x - x0) * (x - x0) / (a * a))) * b * b);
				
				pt.X = x;
				pt.Y = y1_;

				if (pt.X >= line.Left && pt.X <= line.Right &&
					pt.Y >= line.Top && pt.Y <= line.Bottom)
					return;

				pt.X = x;
				pt.Y = y2_;

				if (pt.X >= line.Left && pt.X <= line.Right &&
					pt.Y >= line.Top && pt.Y <= line.Bottom)
					return;
			}
		}

		#endregion

        internal static void PreDrawMarker(Obvebex.MindFusion.Drawing.IGraphics graphics, SvgElement element, SvgMarker marker, ArrayList points, string markerType)
        {
            // points holds PathDecriptorData items. A path counts as closed when its last point
            // equals its first point.
            if (points.Count == 0)
                return;

            bool isClosed = false;

            if (((PathDecriptorData)points[points.Count-1]).Point ==
                ((PathDecriptorData)points[0]).Point) //IsClosed?
                isClosed = true;

            float mul = 1.0f;
            // With markerUnits "strokeWidth" the marker size is multiplied by the pen width. For
            // example, a width of 3 with a pen width of 2 gives mw = 6.
            if (marker.MarkerUnits == "strokeWidth")
                mul = element.Pen.Width;

            float mw = marker.MarkerWidth * mul;
            float mh = marker.MarkerHeight * mul;

            RectangleF vRect = marker.ViewBox;
            if (vRect.IsEmpty)
                vRect = new RectangleF(0, 0, mw, mh);

            float widthScale = mw / vRect.Width;
            float heightScale = mh / vRect.Height;
            // The larger of the two scales is used for both axes. For example, mw = 6 and a 10x10
            // viewBox give a scale of 0.6.
            float cScale = System.Math.Max(widthScale, heightScale);

            PointF patRefPoint = PointF.Empty;
            switch (markerType)
            {
                // Mid markers go only on interior points of Line type.
                case "mid":
                    {
                        // Draw mid markers
                        for (int i = 1; i < points.Count-1; i++)
                        {
                            if (((PathDecriptorData)points[i]).Type != (int)PathPointType.Line)
                                continue;

                            GraphicsPath newMarkerPath = (GraphicsPath)marker.Path.Clone();
                            Matrix newMarkerMatrix = new Matrix();
							
                            PointF pt = ((PathDecriptorData)points[i]).Point;
                            // patRefPoint holds the last point that received a mid marker, so a
                            // vertex that repeats the one just before it gets only one marker.
                            if (pt == patRefPoint)
                                continue;

                            PointF nextPt = PointF.Empty;
                            // A duplicated neighbor is skipped so that the direction is taken from
                            // a real segment and not from a zero-length one.
                            if (i + 2 >= points.Count || ((PathDecriptorData)points[i+1]).Point != pt)
                                nextPt = ((PathDecriptorData)points[i+1]).Point;
                            else
                                nextPt = ((PathDecriptorData)points[i+2]).Point;

                            PointF prevPt = PointF.Empty;
                            if (i < 2 || ((PathDecriptorData)points[i-1]).Point != pt)
                                prevPt = ((PathDecriptorData)points[i-1]).Point;
                            else
                                prevPt = ((PathDecriptorData)points[i-2]).Point;

                            // Matrix calls prepend by default, so marker points are shifted by
                            // -RefX and -RefY first, then rotated, scaled and finally moved to pt.
                            newMarkerMatrix.Translate(pt.X, pt.Y);
                            newMarkerMatrix.Scale(cScale, cScale);

                            float angle = 0;
                            if (marker.Orient == "auto")
                            {
                                float angle1 = GetAngle(pt, nextPt);
                                float angle2 = GetAngle(prevPt, pt);
                                // The marker points along the bisector of the incoming and
                                // outgoing directions. Adding 180 handles the case where they
                                // straddle the ±180 wrap: incoming 170 and outgoing -170 average
                                // to 0, which the correction turns into 180.
                                angle = (angle1 + angle2) / 2;
                                if (Math.Abs(angle1 - angle2) > 180)
                                    angle += 180;
                            }
                            else
                                angle = SvgHelper.LengthToFloat(marker.Orient);

                            newMarkerMatrix.Rotate(angle);
                            newMarkerMatrix.Translate(-marker.RefX, -marker.RefY);

                            newMarkerPath.Transform(newMarkerMatrix);
                            newMarkerPath.Transform(TransformParser.GetTransform(element, true, false));

                            //Clone pen
                            Pen newPen = (Pen)marker.Pen.Clone();
                            TransformParser.ApplyPenTransform(newMarkerMatrix, newPen);
							
                            //New GdiMarker
                            GdiMarker newGdiMarker = new GdiMarker(marker,
                                (GraphicsPath)newMarkerPath.Clone(), newPen, marker.Brush,
                                newMarkerMatrix.Clone());
							
                            // GdiMarker receives clones of the path and matrix, so the local
                            // copies can be disposed right after.
                            element.Markers.Add(newGdiMarker);

                            newMarkerMatrix.Dispose();
                            newMarkerPath.Dispose();

                            patRefPoint = pt;
                        }
                        break;
                    }
                default:
                    {
                        // Drawing start marker
                        GraphicsPath newMarkerPath = (GraphicsPath)marker.Path.Clone();
                        Matrix newMarkerMatrix = new Matrix();
						
                        // This branch serves both "start" and "end". It needs at least two points,
                        // or three when points[1] repeats points[0].
                        PointF ptFirst = ((PathDecriptorData)points[0]).Point;
                        PointF ptSecond = PointF.Empty;
                        PointF ptThird = PointF.Empty;

                        if (((PathDecriptorData)points[1]).Point != ptFirst)
                            ptSecond = ((PathDecriptorData)points[1]).Point;
                        else
                            ptSecond = ((PathDecriptorData)points[2]).Point;

                        newMarkerMatrix.Translate(ptFirst.X, ptFirst.Y);
                        newMarkerMatrix.Scale(cScale, cScale);

                        // A closed path also uses the point before the last entry. The last entry
                        // always equals ptFirst here, so ptThird becomes points[Count-2], and the
                        // angle becomes the bisector at the join.
                        if (isClosed)
                        {
                            if (((PathDecriptorData)points[points.Count-1]).Point != ptFirst)
                                ptThird = ((PathDecriptorData)points[points.Count-1]).Point;
                            else
                                ptThird = ((PathDecriptorData)points[points.Count-2]).Point;
                        }

                        float angle = 0;
                        if (marker.Orient == "auto")
                        {
                            if (ptThird == PointF.Empty)
                            {
                                // For "end" the caller has reversed the points, so ptFirst is the
                                // path's last point and GetAngle(ptSecond, ptFirst) follows the
                                // path toward its end.
                                if (markerType == "start")
                                    angle = GetAngle(ptFirst, ptSecond);
                                else
                                    angle = GetAngle(ptSecond, ptFirst);
                            }
                            else
                            {
                                float angle1 = markerType == "start" ? GetAngle(ptFirst, ptSecond) : GetAngle(ptSecond, ptFirst);
                                float angle2 = markerType == "start" ? GetAngle(ptThird, ptFirst) : GetAngle(ptFirst, ptThird);
                                angle = (angle1 + angle2) / 2;
                                if (Math.Abs(angle1 - angle2) > 180)
                                    angle += 180;
                            }
                        }
                        else
                            angle = SvgHelper.LengthToFloat(marker.Orient);

                        newMarkerMatrix.Rotate(angle);
                        newMarkerMatrix.Translate(-marker.RefX, -marker.RefY);

                        newMarkerPath.Transform(newMarkerMatrix);
                        newMarkerPath.Transform(TransformParser.GetTransform(element, true, false));
                        //Clone pen
                        Pen newPen = (Pen)marker.Pen.Clone();
                        TransformParser.ApplyPenTransform(newMarkerMatrix, newPen);
							
                        //New GdiMarker
                        GdiMarker newGdiMarker = new GdiMarker(marker,
                            (GraphicsPath)newMarkerPath.Clone(), newPen, marker.Brush,
                            newMarkerMatrix.Clone());
							
                        element.Markers.Add(newGdiMarker);

                        newMarkerMatrix.Dispose();
                        newMarkerPath.Dispose();

                        break;
                    }
            }
        }

        internal static void PreDrawMarkers(Obvebex.MindFusion.Drawing.IGraphics graphics, SvgElement element)
        {
            SvgMarker startMarker = null;
            SvgMarker midMarker = null;
            SvgMarker endMarker = null;
            // points is the element's own PathDescriptor list, so changes made to it here are seen
            // by the element.
            ArrayList points = element.PathDescriptor;

            // Each specific marker takes precedence over the generic Marker, which fills any
            // position left unset.
            if (element.MarkerStart != null)
                startMarker = element.MarkerStart;
            else if (element.Marker != null)
                startMarker = element.Marker;			

            if (element.MarkerEnd != null)
                endMarker = element.MarkerEnd;
            else if (element.Marker != null)
                endMarker = element.Marker;			

            if (element.MarkerMid != null)
                midMarker = element.MarkerMid;
            else if (element.Marker != null)
                midMarker = element.Marker;			

            if (startMarker != null)
                PreDrawMarker(graphics, element, startMarker,points, "start");			

            if (midMarker != null)
                PreDrawMarker(graphics, element, midMarker,points, "mid");			

            if (endMarker != null)
            {
                // ArrayList.Reverse works in place, so the end marker is built from the reversed
                // list. The element's PathDescriptor stays reversed after this method returns,
                // which is why the end marker is built last.
                points.Reverse();
                PreDrawMarker(graphics, element, endMarker,points, "end");			
            }
        }
    }

} //Namespace
