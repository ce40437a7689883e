/*
 * Stores two-dimensional map points, with variants that add a measure value or a Z value plus a
 * measure. They can be read from and written to a binary stream in a fixed field order, drawn,
 * highlighted and hit-tested on a canvas, and compared by value. The reading constructor takes X
 * then Y, and SaveTo writes them in that same order. Each derived class appends its extra doubles
 * after the base fields in both directions, so reading and writing stay symmetric. Points built
 * from a street shape set IsStreetShape, which makes drawing use the shape's pen key and hit
 * testing use device coordinates.
 */
using System.Collections.Generic;
using System.IO;

namespace Obvebex.MindFusion.Mapping
{
    /// <summary>
    /// Implements a point shape.
    /// </summary>
    public class Point : Shape
    {
        /// <summary>
        /// World coordinates, public and mutable; because GetHashCode is built from them, changing
        /// them after a point is stored as a hash key changes its hash.
        /// </summary>
        public double X;
        public double Y;

        #region Construction

        /// <summary>
        /// Construct a point from data read from a binary stream.
        /// </summary>
        /// <param name="id">The identifier of this point.</param>
        /// <param name="reader">The instance of <see cref="BinaryReader"/> holding the data.</param>
        public Point(int id, BinaryReader reader)
            : base(id)
        {
            // Reads exactly two doubles, X before Y; SaveTo writes them in this order, so the two
            // must change together.
            X = reader.ReadDouble();
            Y = reader.ReadDouble();
        }

        /// <summary>
        /// Constructs a point, initialized with data from a <see cref="StreetShape"/> object.
        /// </summary>
        /// <param name="id">The identifier for this shape.</param>
        /// <param name="shape">The <see cref="StreetShape"/> object used to construct this shape.</param>
        public Point(int id, StreetShape shape)
            : base(id)
        {
            // Takes only the first entry of shape.Points, so the street shape needs at least one
            // point; any further points are ignored.
            X = shape.Points[0].X;
            Y = shape.Points[0].Y;
            Label = new Label(shape.Label);
            Label.WordWrap = true;
            PenKey = shape.PenKey;
            // Street points get ZIndex 2, above the 1 used by street polylines and the 0 used by
            // street polygons.
            ZIndex = 2;
            IsStreetShape = true;
        }

        /// <summary>
        /// Constructs a point given its X- and Y-coordinates.
        /// </summary>
        /// <param name="x">X-coordinate of the point</param>
        /// <param name="y">Y-coordinate of the point.</param>
        public Point(double x, double y)
            : base(0)
        {
            // Id is 0 for points made from bare coordinates, such as Clone results and points
            // created inside Rect and the polygon helpers.
            X = x;
            Y = y;
        }

        #endregion

        /// <summary>
        /// Writes only the coordinates; the id given to the reading constructor is not part of this
        /// record.
        /// </summary>
        public override void SaveTo(BinaryWriter writer)
        {
            writer.Write(X);
            writer.Write(Y);
        }

        /// <summary>
        /// Calculates the distance between this and another point.
        /// </summary>
        /// <param name="point">The point which distance will be calculated.</param>
        /// <returns>The distance between this and the given point, represented in world coordinate system.</returns>
        public double Distance(Point point)
        {
            // Euclidean distance in whatever units both points share; e.g. (0,0) to (3,4) gives 5.
            // HitTest uses it for both world and device coordinates.
            double xDiff = X - point.X;
            double yDiff = Y - point.Y;
            return System.Math.Sqrt(xDiff * xDiff + yDiff * yDiff);
        }

        /// <summary>
        /// Calculates the angle between this and another point.
        /// </summary>
        /// <param name="point">The point which angle will be calculated.</param>
        /// <returns>The angle between this point and the given one.</returns>
        public double Angle(Point point)
        {
            // Takes the direction from the other point to this one in degrees, mirrors it as 180
            // minus that value, then turns anything strictly between 90 and 270 back by 180.
            // Because of the fold, swapping the points gives the same answer: this (1,0) with
            // point (0,0) gives atan2 0, then 180, folded to 0; this (0,0) with point (1,0) gives
            // atan2 180, then 0. Results fall in (-90, 90] or [270, 360).
            double dx = X - point.X;
            double dy = Y - point.Y;
            double angle = System.Math.Atan2(dy, dx) * 180 / System.Math.PI;
            angle = 180 - angle;
            if (angle > 90 && angle < 270)
                angle -= 180;

            return angle;
        }

        /// <summary>
        /// Creates a copy of this shape.
        /// </summary>
        public Point Clone()
        {
            // Copies only the coordinates: the copy has id 0, no label, and is not marked as a
            // street shape.
            return new Point(X, Y);
        }

        protected internal override void Draw(ICanvas canvas)
        {
            // Street points use the pen stored for their feature; other points use the canvas's
            // current line color.
            if (IsStreetShape)
                canvas.SetPen(PenKey);
            else
                canvas.SetLineColor();

            canvas.DrawPoint(this);
        }

        protected internal override void DrawLabel(ICanvas canvas)
        {
            canvas.SetTextAlignment(TextAlignment.Near,
                TextAlignment.Near);

            // Street labels are drawn through the Label object itself; other labels are drawn as
            // plain text anchored at this point, with no bounding rectangle.
            if (IsStreetShape)
            {
                canvas.SetPen(PenKey);
                canvas.DrawLabel(Label);
            }
            else
                canvas.DrawString(Label.Text, this, null, Label.FontName, Label.FontSize);
        }

        protected internal override void Highlight(ICanvas canvas)
        {
            canvas.SetHighlightColor();
            canvas.DrawPoint(this);
        }

        protected internal override bool HitTest(Point point, ITransform transform)
        {
            // Street points are compared after both positions are mapped to device coordinates, so
            // HitTestDistance acts as a screen distance. Other points compare world distance
            // against the same value.
            if (IsStreetShape)
            {
                Point pointOnScreen = transform.WorldToDevice(point);
                Point locationOnScreen = transform.WorldToDevice(this);

                return locationOnScreen.Distance(pointOnScreen) <=
                    HitTestDistance;
            }
            else
                return Distance(point) <= HitTestDistance;
        }

        public override Point GetCenter()
        {
            // Returns this instance, not a copy, so a caller that changes X or Y on the result
            // moves the point itself.
            return this;
        }

        public override Rect GetBoundingBox()
        {
            // A zero-size rectangle whose minimum and maximum corners are both this point.
            return new Rect(X, Y, X, Y);
        }

        public override List<Point> GetPoints()
        {
            return new List<Point> { this };
        }

        protected internal override void ClearCache()
        {
            // Points keep no geometry cache; only the label, which may be null, is invalidated.
            if (Label != null)
                Label.Invalidate();
        }

        #region Equality

        public override string ToString()
        {
            // E.g. X 1.5 and Y 2 give "1.5, 2"; the number formatting follows the current culture.
            return X + ", " + Y;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires the exact type Point, so this overload never treats a PointM or PointZ with
            // the same coordinates as equal to a plain Point.
            if (obj.GetType() != typeof(Point))
                return false;

            return Equals((Point)obj);
        }

        public bool Equals(Point other)
        {
            // Compares with ==, so a NaN coordinate never matches a different instance. A PointM
            // passed here is compared by X and Y alone.
            return
                other != null &&
                (ReferenceEquals(this, other) ||
                other.X == X &&
                other.Y == Y);
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so this is (hash of X times 397) XOR hash of
            // Y. Equal coordinates always give equal hashes, which keeps it consistent with
            // Equals.
            return X.GetHashCode() * 397 ^ Y.GetHashCode();
        }

        #endregion

        public override ShapeType Type => ShapeType.Point;
    }

    internal class PointM : Point
    {
        /// <summary>
        /// Extra value read after X and Y, and written after them by SaveTo.
        /// </summary>
        public double Measure;

        #region Construction

        public PointM(int id, BinaryReader reader)
            : base(id, reader)
        {
            // Read after the base constructor has consumed X and Y, matching the order in which
            // SaveTo writes.
            Measure = reader.ReadDouble();
        }

        PointM(double x, double y, double m)
            : base(x, y)
        {
            Measure = m;
        }

        #endregion

        public override void SaveTo(BinaryWriter writer)
        {
            base.SaveTo(writer);

            writer.Write(Measure);
        }

        public PointM Clone()
        {
            // The copy has id 0, as with Point.Clone, because this constructor goes through the
            // coordinate-only base constructor.
            return new PointM(X, Y, Measure);
        }

        #region Equality

        public override string ToString()
        {
            return X + ", " + Y + ": " + Measure;
        }

        /// <summary>
        /// base.Equals binds to Equals(Point), so X and Y are compared first, then Measure.
        /// </summary>
        public bool Equals(PointM other)
        {
            return
                other != null &&
                (ReferenceEquals(this, other) ||
                base.Equals(other) &&
                other.Measure == Measure);
        }

        /// <summary>
        /// An object that is not a PointM, including a plain Point with the same X and Y, becomes
        /// null in the as cast and so compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null &&
                (ReferenceEquals(this, obj) ||
                Equals(obj as PointM));
        }

        public override int GetHashCode()
        {
            // Extends the base hash with Measure, using the same multiply-by-397 and XOR step.
            return base.GetHashCode() * 397 ^ Measure.GetHashCode();
        }

        #endregion

        public override ShapeType Type => ShapeType.PointM;
    }

    internal class PointZ : Point
    {
        public double Z;
        public double Measure;

        #region Construction

        public PointZ(int id, BinaryReader reader)
            : base(id, reader)
        {
            // Z comes before Measure in the stream, and SaveTo writes them in that same order
            // after X and Y.
            Z = reader.ReadDouble();
            Measure = reader.ReadDouble();
        }

        PointZ(double x, double y, double z, double m)
            : base(x, y)
        {
            Z = z;
            Measure = m;
        }

        #endregion

        public override void SaveTo(BinaryWriter writer)
        {
            base.SaveTo(writer);

            writer.Write(Z);
            writer.Write(Measure);
        }

        public PointZ Clone()
        {
            return new PointZ(X, Y, Z, Measure);
        }

        #region Equality

        public override string ToString()
        {
            // E.g. X 1, Y 2, Z 3 and Measure 4 give "1, 2, 3: 4".
            return X + ", " + Y + ", " + Z + ": " + Measure;
        }

        public bool Equals(PointZ other)
        {
            return
                other != null &&
                (ReferenceEquals(this, other) ||
                base.Equals(other) &&
                other.Z == Z &&
                other.Measure == Measure);
        }

        public override bool Equals(object obj)
        {
            // As in PointM, any object that is not a PointZ, including a plain Point, compares
            // unequal.
            return obj != null &&
                (ReferenceEquals(this, obj) ||
                Equals(obj as PointZ));
        }

        public override int GetHashCode()
        {
            // Chains X, Y, Z and Measure with the same multiply-by-397 and XOR step, so equal
            // fields give equal hashes.
            int hash = base.GetHashCode();
            hash = hash * 397 ^ Z.GetHashCode();
            hash = hash * 397 ^ Measure.GetHashCode();
            return hash;
        }

        #endregion

        public override ShapeType Type => ShapeType.PointZ;
    }
}
