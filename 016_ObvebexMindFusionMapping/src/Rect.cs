using System.IO;
using System;

namespace Obvebex.MindFusion.Mapping
{
    /// <summary>
    /// A very simple class that represents a rectangle.
    /// </summary>
    public class Rect
    {
        #region Construction

        /// <summary>
        /// Constructs a rectangle given its coordinates.
        /// </summary>
        /// <param name="xMin">Left border of the rectangle.</param>
        /// <param name="yMin">Bottom border of the rectangle.</param>
        /// <param name="xMax">Right border of the rectangle.</param>
        /// <param name="yMax">Top border of the rectangle.</param>
        public Rect(double xMin, double yMin, double xMax, double yMax)
        {
            XMin = xMin;
            YMin = yMin;
            XMax = xMax;
            YMax = yMax;
        }

        /// <summary>
        /// Constructs a rectangle given two points.
        /// </summary>
        /// <param name="point1">One corner of the rectangle.</param>
        /// <param name="point2">Another corner of the rectangle, diagonal to
        /// the first one.</param>
        public Rect(Point point1, Point point2)
        {
            XMin = Math.Min(point1.X, point2.X);
            YMin = Math.Min(point1.Y, point2.Y);
            XMax = Math.Max(point1.X, point2.X);
            YMax = Math.Max(point1.Y, point2.Y);
        }

        /// <summary>
        /// Constructs a rectangle from a binary resource.
        /// </summary>
        /// <param name="reader">The instance of <see cref="BinaryReader"/>
        /// holding the data to initialize this rectangle with.</param>
        public Rect(BinaryReader reader)
        {
            XMin = reader.ReadDouble();
            YMin = reader.ReadDouble();
            XMax = reader.ReadDouble();
            YMax = reader.ReadDouble();
        }

        #endregion

        public void SaveTo(BinaryWriter writer)
        {
            writer.Write(XMin);
            writer.Write(YMin);
            writer.Write(XMax);
            writer.Write(YMax);
        }

        /// <summary>
        /// Determines whether a point lies inside this rectangle.
        /// </summary>
        /// <param name="point">The point to test.</param>
        /// <returns>True if point is inside the rectangle.</returns>
        public bool ContainsPoint(Point point)
        {
            return XMin <= point.X && YMin <= point.Y &&
                XMax >= point.X && YMax >= point.Y;
        }

        /// <summary>
        /// Determines whether a point lies inside or near this rectangle.
        /// </summary>
        /// <param name="point">The point to test.</param>
        /// <param name="threshold">The distance in world units within which to test.</param>
        /// <returns>True if point is inside the rectangle.</returns>
        public bool ContainsPoint(Point point, double threshold)
        {
            // Expands every side by threshold, so a point up to threshold outside any edge,
            // including near a corner, counts as contained.
            return XMin - threshold <= point.X && YMin - threshold <= point.Y &&
                XMax + threshold >= point.X && YMax + threshold >= point.Y;
        }

        /// <summary>
        /// Determines whether this rectangle and another one intersect.
        /// </summary>
        /// <param name="rect">The other rectangle.</param>
        /// <returns>True if the two rectangles intersect.</returns>
        public bool Intersects(Rect rect)
        {
            // Edges that only touch count as intersecting.
            return XMin <= rect.XMax && XMax >= rect.XMin &&
                YMin <= rect.YMax && YMax >= rect.YMin;
        }

        /// <summary>
        /// Calculates intersection of two rectangles.
        /// </summary>
        /// <param name="rect">One bounding box to intersect.</param>
        /// <returns>Their intersection.</returns>
        public Rect Intersect(Rect rect)
        {
            // If the rectangles do not overlap, the result has Min greater than Max and a negative
            // Width or Height.
            return new Rect(Math.Max(XMin, rect.XMin), Math.Max(YMin, rect.YMin),
                Math.Min(XMax, rect.XMax), Math.Min(YMax, rect.YMax));
        }

        /// <summary>
        /// Divides this rectanble in four equal sub-rectangles.
        /// </summary>
        /// <returns>An array with the four sub-rectangles.</returns>
        public Rect[] Divide()
        {
            var xc = (XMin + XMax) / 2;
            var yc = (YMin + YMax) / 2;
            // The quadrants are ordered bottom-left, bottom-right, top-left, top-right. For
            // example, (0,0,4,2) yields (0,0,2,1), (2,0,4,1), (0,1,2,2) and (2,1,4,2).
            Rect[] rects = new Rect[] {
                new Rect(XMin, YMin, xc, yc),
                new Rect(xc, YMin, XMax, yc),
                new Rect(XMin, yc, xc, YMax),
                new Rect(xc, yc, XMax, YMax)
            };

            return rects;
        }

        /// <summary>
        /// Creates a copy of this rectangle.
        /// </summary>
        /// <returns>The new rectangle.</returns>
        public Rect Clone()
        {
            return new Rect(XMin, YMin, XMax, YMax);
        }

        /// <summary>
        /// Gets the width of this rectangle.
        /// </summary>
        public double Width => XMax - XMin;

        /// <summary>
        /// Gets the height of this rectangle.
        /// </summary>
        public double Height => YMax - YMin;

        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }

        public Point GetCenter()
        {
            return new Point((XMin + XMax) / 2, (YMin + YMax) / 2);
        }

        public Point GetLocation()
        {
            return new Point(XMin, YMin);
        }

        public static Rect Union(Rect rect1, Rect rect2)
        {
            return new Rect(Math.Min(rect1.XMin, rect2.XMin), Math.Min(rect1.YMin, rect2.YMin),
                Math.Max(rect1.XMax, rect2.XMax), Math.Max(rect1.YMax, rect2.YMax));
        }

        /// <summary>
        /// Sets the center of the bounding box.
        /// </summary>
        public void SetCenter(Point point)
        {
            // The size is read before any edge is moved, so width and height are kept.
            var width = Width;
            var height = Height;
            XMin = point.X - width / 2;
            YMin = point.Y - height / 2;
            XMax = point.X + width / 2;
            YMax = point.Y + height / 2;
        }

        /// <summary>
        /// Moves the bounding box object by given horizontal and vertical distance.
        /// </summary>
        /// <param name="x">The horizontal distance to move.</param>
        /// <param name="y">The vertical distance to move.</param>
        public void Offset(double x, double y)
        {
            XMin += x;
            YMin += y;
            XMax += x;
            YMax += y;
        }
    }
}
