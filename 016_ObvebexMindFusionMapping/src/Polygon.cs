/*
 * Represents filled multi-part shapes whose parts are either outer rings or holes, decided by the
 * sign of each part's shoelace area. Variants append per-point measures, or Z values plus
 * measures, to the binary record. Both constructors classify every part and remember the largest
 * clockwise ring; the reading constructor also finds a label point inside that ring by casting a
 * vertical line through its middle. Drawing fills the clockwise rings while clipping out the
 * holes, then outlines every part, and hit testing treats a point inside any hole as a miss. A
 * list of holes derived from the simplified parts is cached alongside the parts cache, and
 * ClearCache drops both.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Obvebex.MindFusion.Mapping
{
	internal class Polygon : PolyLine
	{
        /// <summary>
        /// partsClockwise[i] is true for outer rings and false for holes, and is indexed in step
        /// with partPoints and the cached parts.
        /// </summary>
        private bool[] partsClockwise;
        private List<IList<Point>> cachedHolePoints;
        /// <summary>
        /// Label anchor for non-street polygons; only the reading constructor sets it.
        /// </summary>
        private Point center;
        /// <summary>
        /// Index of the clockwise part with the largest absolute area, or -1 when no part is
        /// clockwise.
        /// </summary>
        int maxPart = -1;
        /// <summary>
        /// Bounds of the largest clockwise part, assigned only when such a part exists.
        /// </summary>
        Rect labelBounds;

        #region Construction

        public Polygon(int id, BinaryReader reader)
            : base(id, reader)
        {
            // maxArea starts at 0 and only negative (clockwise) areas are considered, so any
            // clockwise part with a nonzero area beats the starting value.
            double maxArea = 0;
            partsClockwise = new bool[NumParts];
            for (var i = 0; i < NumParts; i++)
            {
                double area = SignedArea(i);
                var clockwise = IsClockwise(area);

                partsClockwise[i] = clockwise;
                if (clockwise && System.Math.Abs(area) > System.Math.Abs(maxArea))
                {
                    maxPart = i;
                    maxArea = area;
                }
            }

            // With no clockwise part, the label anchor falls back to the origin.
            center = maxPart > -1 ? PointInside(maxPart) : new Point(0, 0);
            if (maxPart > -1)
                labelBounds = Geometry.GetBoundingBox(partPoints[maxPart]);
        }

        public Polygon(int id, StreetShape shape)
            : base(id, shape)
        {
            double maxArea = 0;
            partsClockwise = new bool[NumParts];
            for (var i = 0; i < NumParts; i++)
            {
                double area = SignedArea(i);
                var clockwise = IsClockwise(area);

                partsClockwise[i] = clockwise;
                if (clockwise && System.Math.Abs(area) > System.Math.Abs(maxArea))
                {
                    maxPart = i;
                    maxArea = area;
                }
            }

            // Street polygons sit at ZIndex 0, below street lines and street points.
            ZIndex = 0;
            // The base constructor already created Label from the street shape; this line only
            // turns word wrapping on.
            Label.WordWrap = true;
            BrushKey = shape.BrushKey;
        }

        #endregion

        #region Drawing

        protected internal override void Draw(ICanvas canvas)
		{
            if (IsStreetShape)
            {
                // Street polygons are filled from the full Points array with their brush, and get
                // no outline.
                canvas.SetBrush(BrushKey);
                canvas.FillPolygon(Points);
            }
            else
            {
                canvas.SetFillColor(Color);
                canvas.SetLineColor();
                var parts = GetCachedParts(canvas);
                var holes = GetCachedHoles(canvas);

                // Holes are clipped out before filling, so an outer ring's fill leaves them empty.
                canvas.ClipExclude(holes);

                for (int i = 0; i < NumParts; i++)
                {
                    if (partsClockwise[i] == false)
                        continue; // Skip holes.

                    canvas.FillPolygon(parts[i]);
                }

                // The clip is reset before outlining, so every part, holes included, gets its
                // border drawn.
                canvas.ResetClip();

                for (int i = 0; i < NumParts; i++)
                    canvas.DrawPolyline(parts[i]);
            }
		}

		protected internal override void DrawLabel(ICanvas canvas)
		{
            if (IsStreetShape)
            {
                canvas.SetTextAlignment(TextAlignment.Near,
                    TextAlignment.Near);
                canvas.SetPen(new MapFeature("system"));
                canvas.DrawLabel(Label);
            }
            else
            {
                canvas.SetTextAlignment(TextAlignment.Center,
                    TextAlignment.Center);
                // Non-street labels are centered on the inside point found by PointInside, and the
                // bounding box is passed along with it.
                canvas.DrawString(Label.Text, center, BoundingBox, Label.FontName, Label.FontSize);
            }
		}

		protected internal override void Highlight(ICanvas canvas)
		{
			canvas.SetHighlightColor();
            var parts = GetCachedParts(canvas);

            for (int i = 0; i < NumParts; i++)
            {
                // Only outer rings are filled, and the hole clipping that Draw applies is not used
                // here.
                if (partsClockwise[i] == false)
                    continue; // Skip holes.

                canvas.FillPolygon(parts[i]);
            }
        }

        protected internal override bool HitTest(Point point, ITransform transform)
        {
            // For street shapes, a hit inside the device-space outline returns true at once, and a
            // point outside the widened device box returns false. A point inside that box but
            // outside the outline falls through to the world-space part test below.
            if (IsStreetShape)
            {
                var pointOnScreen = transform.WorldToDevice(point);
                var bbOnScreen = transform.WorldToDevice(BoundingBox);
                if (!bbOnScreen.ContainsPoint(pointOnScreen, HitTestDistance))
                    return false;
                var polyOnScreen = transform.WorldToDevice(Points);

                if (Geometry.PointInPolygon(polyOnScreen, bbOnScreen, pointOnScreen))
                    return true;
            }
            // This world-space box test has no tolerance, so only points inside or on the box go
            // on to the part test.
            if (!BoundingBox.ContainsPoint(point))
                return false;

            var hit = false;
            for (int i = 0; i < NumParts; i++)
            {
                var points = partPoints[i];
                var clockwise = partsClockwise[i];

                // Tests against the raw parts, not the simplified cache. Parts are checked in
                // order, and the first hole that contains the point ends the test with false, even
                // if an outer ring matched earlier.
                if (Geometry.PointInPolygon(points, BoundingBox, point))
                {
                    // If we found a hole, the polygon is not hit.
                    if (clockwise)
                        hit = true;
                    else
                        return false;
                }
            }
            return hit;
        }

        #endregion

        #region Helpers

        public bool IsClockwise(int part)
        {
            var area = SignedArea(part);
            return IsClockwise(area);
        }

        public bool IsClockwise(double area)
        {
            // Using the shoelace sum from SignedArea, a negative area means the vertices run
            // clockwise when Y grows upward.
            return area < 0;
        }

        public double SignedArea(int part)
        {
            var points = partPoints[part];
            var sum = 0.0;
            // The modulo wraps the last vertex back to the first, so a ring need not repeat its
            // first point; a repeated closing point only adds a zero term. E.g. for (0,0), (0,1),
            // (1,1), (1,0) the terms are 0, -1, -1 and 0, so the sum of -2 halves to an area of
            // -1, which is clockwise.
            for (int i = 0; i < points.Count; ++i)
            {
                var p0 = points[i];
                var p1 = points[(i + 1) % points.Count];
                sum += p0.X * p1.Y - p1.X * p0.Y;
            }

            return sum / 2.0;
        }

        private Point Centroid(int part, double area)
        {
            var points = partPoints[part];
            double cX = 0;
            double cY = 0;
            for (int i = 0; i < points.Count; ++i)
            {
                var point0 = points[i];
                var point1 = points[(i + 1) % points.Count];

                cX += (point0.X + point1.X) * (point0.X * point1.Y -
                    point1.X * point0.Y);
                cY += (point0.Y + point1.Y) * (point0.X * point1.Y -
                    point1.X * point0.Y);
            }

            // Dividing by six times the signed area gives the polygon centroid. The area must be
            // nonzero, and passing the signed value from SignedArea keeps its sign consistent with
            // these sums.
            cX /= 6 * area;
            cY /= 6 * area;

            return new Point(cX, cY);
        }

        private Point PointInside(int part)
        {
            var points = partPoints[part];
            var bounds = Geometry.GetBoundingBox(points);
            // Casts a vertical segment through the horizontal middle of the part's bounds,
            // reaching 1 unit past YMin and past YMax so it spans the whole part.
            var horizontalCenter = (bounds.XMin + bounds.XMax) / 2;
            var topPoint = new Point(horizontalCenter, bounds.YMin - 1);
            var bottomPoint = new Point(horizontalCenter, bounds.YMax + 1);
            var intersections = new List<Point>();
            for (var i = 0; i < points.Count; i++)
            {
                var ip0 = points[i];
                var ip1 = points[(i + 1) % points.Count];
                // Edges that start exactly at the segment's YMin-side endpoint are skipped.
                if (ip0.Equals(topPoint))
                    continue;

                if (Geometry.Intersect(topPoint, bottomPoint, ip0, ip1))
                    intersections.Add(Geometry.LineIntersectNaN(topPoint, bottomPoint, ip0, ip1));
            }

            // Sorting by Y lets consecutive pairs bound the runs of the segment that lie inside
            // the ring.
            intersections.Sort((p1, p2) => p1.Y.CompareTo(p2.Y));

            Point bestPoint = null;
            double bestYDist = double.MinValue;
            // Takes the intersections in pairs (0,1), (2,3) and so on, ignores an unpaired last
            // one, and keeps the midpoint of the longest pair. E.g. a square from (0,0) to (2,2)
            // gives crossings at Y 0 and 2 on X 1, so the point is (1,1). With fewer than two
            // crossings the method returns null.
            for (int i = 0; i < intersections.Count; i += 2)
            {
                if (!(i < intersections.Count - 1))
                    break;

                var p0 = intersections[i];
                var p1 = intersections[i + 1];
                var yDist = p1.Y - p0.Y;
                if (yDist > bestYDist)
                {
                    bestYDist = yDist;
                    bestPoint = new Point(horizontalCenter, (p0.Y + p1.Y) / 2);
                }
            }
            return bestPoint;
        }

        #endregion

        protected internal override void ClearCache()
        {
            // The base call clears the parts cache and invalidates the label; the holes list is
            // built from those parts, so it is dropped as well.
            base.ClearCache();

            cachedHolePoints = null;
            if (Label != null)
                Label.Invalidate();
        }

        protected List<IList<Point>> GetCachedHoles(ICanvas canvas)
        {
            // Built once from whatever GetCachedParts returns at that moment; with caching off
            // that is the raw parts, and the list is still kept until ClearCache.
            if (cachedHolePoints == null)
            {
                cachedHolePoints = new List<IList<Point>>();
                var parts = GetCachedParts(canvas);
                for (int i = 0; i < NumParts; i++)
                {
                    var points = parts[i];
                    if (partsClockwise[i] == false)
                        cachedHolePoints.Add(points);
                }
            }

            return cachedHolePoints;
        }

        public override ShapeType Type => ShapeType.Polygon;

        /// <summary>
        /// Area of the bounding box as a float; e.g. a 2 by 3 box gives 6.
        /// </summary>
        public override float Size => 
            (float)(BoundingBox.Width * BoundingBox.Height);

        /// <summary>
        /// Brush for street polygons, copied from the street shape; Draw uses it only when
        /// IsStreetShape is set.
        /// </summary>
        public MapFeature BrushKey { get; set; }
    }

    internal class PolygonM : Polygon
    {
        #region Fields

        public double MMin;
        public double MMax;
        public double[] Measures;

        #endregion

        #region Construction

        public PolygonM(int id, BinaryReader reader)
            : base(id, reader)
        {
            // The measures follow the complete polygon record, in the order SaveTo writes them.
            MMin = reader.ReadDouble();
            MMax = reader.ReadDouble();
            Measures = SerializationHelper.ReadDoubleArray(NumPoints, reader);
        }

        public override void SaveTo(BinaryWriter writer)
        {
            base.SaveTo(writer);

            writer.Write(MMin);
            writer.Write(MMax);
            SerializationHelper.WriteDoubleArray(Measures, writer);
        }

        #endregion

        public override ShapeType Type => ShapeType.PolygonM;
    }

    internal class PolygonZ : Polygon
    {
        #region Fields

        public double ZMin;
        public double ZMax;
        public double[] ZArray;
        public double MMin;
        public double MMax;
        public double[] Measures;

        #endregion

        #region Construction

        public PolygonZ(int id, BinaryReader reader)
            : base(id, reader)
        {
            // The Z range and values come before the measure range and values, and each array
            // holds NumPoints entries.
            ZMin = reader.ReadDouble();
            ZMax = reader.ReadDouble();
            ZArray = SerializationHelper.ReadDoubleArray(NumPoints, reader);

            MMin = reader.ReadDouble();
            MMax = reader.ReadDouble();
            Measures = SerializationHelper.ReadDoubleArray(NumPoints, reader);
        }

        public override void SaveTo(BinaryWriter writer)
        {
            base.SaveTo(writer);

            writer.Write(ZMin);
            writer.Write(ZMax);
            SerializationHelper.WriteDoubleArray(ZArray, writer);

            writer.Write(MMin);
            writer.Write(MMax);
            SerializationHelper.WriteDoubleArray(Measures, writer);
        }

        #endregion

        public override ShapeType Type => ShapeType.PolygonZ;
    }
}
