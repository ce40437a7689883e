/*
 * Represents multi-part lines that are either read from a binary shape record or built from a
 * street shape, with variants that add per-point measures, or Z values plus measures. The reading
 * constructor loads a bounding box, the part and point counts, a part offset array and the point
 * array. It validates the counts and offsets, then splits the points into one list per part, and
 * the drawing, highlight and hit-test methods work on those lists. A simplified copy of each part
 * drops points closer together than one canvas pixel; it is cached on first use and discarded by
 * ClearCache. Subclasses extend both the constructor and SaveTo, appending their fields after the
 * base record.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Obvebex.MindFusion.Mapping
{
    internal class PolyLine : Shape
    {
        #region Fields

        public Rect BoundingBox;
        public int NumParts;
        public int NumPoints;
        /// <summary>
        /// Start index into Points for each part; part i ends where part i+1 starts, and the last
        /// part ends at NumPoints.
        /// </summary>
        public int[] Parts;
        public Point[] Points;
        /// <summary>
        /// One list of points per part, filled by GetParts or by the street-shape constructor;
        /// Polygon reads it directly for areas and hit tests.
        /// </summary>
        protected List<IList<Point>> partPoints;
        /// <summary>
        /// Copy of partPoints simplified to the canvas pixel size; it is null until GetCachedParts
        /// builds it and again after ClearCache.
        /// </summary>
        private List<IList<Point>> cachedPartPoints;

        #endregion

        #region Construction

        public PolyLine(int id, BinaryReader reader)
            : base(id)
        {
            BoundingBox = new Rect(reader);
            NumParts = reader.ReadInt32();
            NumPoints = reader.ReadInt32();
            // Negative counts are rejected before any array is allocated from them.
            if (NumParts < 0 || NumPoints < 0)
                throw new InvalidDataException("Invalid part or point count.");
            var stream = reader.BaseStream;
            // On a seekable stream, the remaining bytes must cover 4 per part offset and 16 per
            // point. The counts are widened to long so a huge count cannot overflow the product.
            // E.g. 2 parts and 5 points need 8 + 80 = 88 bytes. Non-seekable streams skip this
            // check.
            if (stream.CanSeek &&
                (long)NumParts * sizeof(int) + (long)NumPoints * 2 * sizeof(double) >
                stream.Length - stream.Position)
                throw new InvalidDataException("Part or point count exceeds the available data.");
            Parts = SerializationHelper.ReadIntArray(NumParts, reader);
            Points = SerializationHelper.ReadPointArray(NumPoints, reader);
            // Must run after Parts and Points are read, since it slices Points by the offsets in
            // Parts.
            GetParts();
        }

        public PolyLine(int id, StreetShape shape)
            : base(id)
        {
            // A street shape always becomes one part that holds all of its points.
            NumParts = 1;
            NumPoints = shape.Points.Length;
            Points = shape.Points;
            partPoints = new List<IList<Point>>();
            partPoints.Add(shape.Points);
            // Min and Max throw on an empty sequence, so the street shape must carry at least one
            // point.
            double xmin = Points.Min(p => p.X);
            double ymin = Points.Min(p => p.Y);
            double xmax = Points.Max(p => p.X);
            double ymax = Points.Max(p => p.Y);
            BoundingBox = new Rect(xmin, ymin, xmax, ymax);
            Label = new Label(shape.Label);
            Label.Rotate = shape.LabelRotate;
            Label.WordWrap = false;
            PenKey = shape.PenKey;
            ZIndex = 1;
            IsStreetShape = true;
        }

        #endregion

        public override void SaveTo(BinaryWriter writer)
        {
            // Writes fields in the order the reading constructor expects: box, counts, offsets,
            // then points.
            BoundingBox.SaveTo(writer);
            writer.Write(NumParts);
            writer.Write(NumPoints);
            SerializationHelper.WriteIntArray(Parts, writer);
            SerializationHelper.WritePointArray(Points, writer);
        }

        #region Drawing

        protected internal override void Draw(ICanvas canvas)
        {
            // Street lines draw the full Points array as one polyline with their pen. Other shapes
            // draw each simplified part on its own, so separate parts are not joined.
            if (IsStreetShape)
            {
                canvas.SetPen(PenKey);
                canvas.DrawPolyline(Points);
            }
            else
            {
                canvas.SetLineColor();
                var parts = GetCachedParts(canvas);
                for (int i = 0; i < NumParts; i++)
                    canvas.DrawPolyline(parts[i]);
            }
        }

        protected internal void DrawBorder(ICanvas canvas)
        {
            if (IsStreetShape)
            {
                // Follows the same path as Draw, except that the pen is requested with the extra
                // true argument.
                canvas.SetPen(PenKey, true);
                canvas.DrawPolyline(Points);
            }
            else
            {
                canvas.SetLineColor();
                var parts = GetCachedParts(canvas);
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
                // Street labels switch to the pen of a feature named "system" before drawing.
                // Other labels are centered, given the box's (XMin, YMin) corner as their location
                // and the box itself.
                canvas.SetPen(new MapFeature("system"));
                canvas.DrawLabel(Label);
            }
            else            
            {
                canvas.SetTextAlignment(TextAlignment.Center,
                    TextAlignment.Center);
                canvas.DrawString(Label.Text, BoundingBox.GetLocation(), BoundingBox, Label.FontName, Label.FontSize);
            }
        }

        protected internal override void Highlight(ICanvas canvas)
        {
            canvas.SetHighlightColor();

            // Highlights always use the simplified parts, even for street shapes.
            var parts = GetCachedParts(canvas);
            for (int i = 0; i < NumParts; i++)
                canvas.DrawPolyline(parts[i]);
        }

        protected internal override bool HitTest(Point point, ITransform transform)
        {
            // The cheap box test, widened by HitTestDistance, runs first so the segment distance
            // is only computed near the line. For street shapes everything is converted to device
            // coordinates first, so the tolerance is in screen units; otherwise it is in world
            // units.
            if (IsStreetShape)
            {
                var pointOnScreen = transform.WorldToDevice(point);
                var bbOnScreen = transform.WorldToDevice(BoundingBox);

                if (!bbOnScreen.ContainsPoint(pointOnScreen, HitTestDistance))
                    return false;

                var polyOnScreen = transform.WorldToDevice(Points);

                return Geometry.DistToPolyline(
                    pointOnScreen, polyOnScreen) <=
                    HitTestDistance;
            }

            if (!BoundingBox.ContainsPoint(point, HitTestDistance))
                return false;

            return Geometry.DistToPolyline(point, Points) <=
                HitTestDistance;
        }

        public override Point GetCenter()
        {
            // Center of the stored bounding box, not of the points; for a street shape that box
            // comes from the point extremes found in the constructor.
            return BoundingBox.GetCenter();
        }

        public override Rect GetBoundingBox()
        {
            return BoundingBox;
        }

        public override List<Point> GetPoints()
        {
            // Returns a new list on each call over the same Point objects, so editing the list
            // leaves Points alone, but editing a point does not.
            return Points.ToList();
        }

        #endregion
        
        /// <summary>
        /// With one part, the Points array itself becomes the part without copying; otherwise each
        /// part is a copied range. E.g. NumPoints 5 with Parts {0, 3} gives points 0–2 and 3–4.
        /// </summary>
        private void GetParts()
        {
            partPoints = new List<IList<Point>>();
            if (NumParts == 1)
            {
                partPoints.Add(Points);
            }
            else
            {
                var points = new List<Point>(Points);
                for (var i = 0; i < NumParts; i++)
                {
                    var first = Parts[i];
                    var last = i == NumParts - 1
                        ? NumPoints
                        : Parts[i + 1];

                    // Rejects offsets that are negative, that decrease, or that run past the point
                    // count, before GetRange is called with them.
                    if (first < 0 || last < first || last > points.Count)
                        throw new InvalidDataException("Invalid part offset.");

                    var part = points.GetRange(first, last - first);
                    partPoints.Add(part);
                }
            }
        }

        protected List<IList<Point>> GetCachedParts(ICanvas canvas)
        {
            // With caching off, the raw parts are returned unsimplified on every call.
            if (!RuntimePolicy.UseCaching)
                return partPoints;

            // Built once, with the pixel size of the first canvas passed in; later calls reuse it
            // whatever the zoom, until ClearCache resets it.
            if (cachedPartPoints == null)
            {
                cachedPartPoints = new List<IList<Point>>();
                // Remove points that are closer together than the canvas pixel size.
                var threshold = canvas.GetPixelSize();

                for (var j = 0; j < NumParts; j++)
                {
                    var points = partPoints[j];
                    var cleaned = new List<Point>();

                    foreach (var point in points)
                    {
                        // For the first point of a part, a sentinel at (-100000, -100000) serves
                        // as the previous kept point, so that first point normally passes the
                        // threshold test.
                        var prev = cleaned.Count == 0
                            ? new Point(-100000, -100000)
                            : cleaned[cleaned.Count - 1];

                        // A point is kept only if it lies farther than the threshold from the last
                        // kept point. E.g. with a threshold of 1, the points (0,0), (0.5,0) and
                        // (2,0) keep (0,0) and (2,0).
                        if (prev.Distance(point) > threshold)
                            cleaned.Add(point);
                    }

                    // Pads collapsed parts to at least three points for polygon filling. A part
                    // that cleans down to zero points is left empty.
                    while (cleaned.Count > 0 && cleaned.Count < 3)
                        cleaned.Add(cleaned[0]);

                    cachedPartPoints.Add(cleaned);
                }
            }

            return cachedPartPoints;
        }

        protected internal override void ClearCache()
        {
            // Dropping the cache makes the next draw rebuild it with the canvas pixel size at that
            // time.
            cachedPartPoints = null;

            if (Label != null)
                Label.Invalidate();
        }

        public override ShapeType Type => ShapeType.PolyLine;
    }

    internal class PolyLineM : PolyLine
    {
        #region Fields

        public double MMin;
        public double MMax;
        public double[] Measures;

        #endregion

        #region Construction

        public PolyLineM(int id, BinaryReader reader)
            : base(id, reader)
        {
            // The measure range and per-point measures follow the whole base record, in the order
            // SaveTo writes them.
            MMin = reader.ReadDouble();
            MMax = reader.ReadDouble();
            // Holds one measure per point, so the count comes from the NumPoints read by the base
            // constructor.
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

        public override ShapeType Type => ShapeType.PolyLineM;
    }

    internal class PolyLineZ : PolyLine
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

        public PolyLineZ(int id, BinaryReader reader)
            : base(id, reader)
        {
            // The Z range and Z values come first, then the measure range and measures; each array
            // is sized by NumPoints.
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

        public override ShapeType Type => ShapeType.PolyLineZ;
    }
}
