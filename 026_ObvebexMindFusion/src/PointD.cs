using System.Drawing;

namespace Obvebex.MindFusion
{
  /// <summary>
  /// Represents a 2D point with double-precision coordinates.
  /// </summary>
  public struct PointD
  {
    /// <summary>
    /// Gets or sets the X-coordinate of the point.
    /// </summary>
    public double X;
    /// <summary>
    /// Gets or sets the Y-coordinate of the point.
    /// </summary>
    public double Y;

    ///<summary>
    /// Initializes a new instance of the <b>PointD</b> struct.
    ///</summary>
    public PointD(double x, double y)
    {
      X = x;
      Y = y;
    }

    // Converts a PointF structure to a PointD
    public static implicit operator PointD(PointF point)
    {
      return new PointD(point.X, point.Y);
    }

    // Converts this PointD to a PointF structure
    public static implicit operator PointF(PointD point)
    {
      // Narrowing each double to float drops precision, so converting to PointF and back can give
      // different coordinates.
      return new PointF((float)point.X, (float)point.Y);
    }
  }
}
