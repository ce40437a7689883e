/*
 * Static helpers for the diagram's geometry and rendering. It rotates rectangles and points about
 * a pivot with GDI+ matrices, builds regions, paths, gradients and alpha-adjusted brushes,
 * positions and tiles images, and solves arc, ellipse, Bezier and polyline distance problems. Node
 * handles are drawn and hit-tested from the same ten positions produced by GetHandlePositions, so
 * index i means mask bit 1<<i and handleTypes[i] everywhere. Rotated drawing is done in two ways:
 * by rotating the shapes' points, or by temporarily rotating the graphics transform and undoing it
 * afterwards. The static state (handleTypes, IdentityMatrix, FLT_EPSILON) is only read by the
 * shown code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using Obvebex.MindFusion.Drawing;

using Brush = System.Drawing.Brush;
using Pen = System.Drawing.Pen;
using LinearGradientBrush = Obvebex.MindFusion.Drawing.LinearGradientBrush;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// A repository of utility functions.
	/// </summary>
	public sealed class InternalUtils
	{
		/// <summary>
		/// A 96.0 constant; the float literal widens exactly to the double 96.0.
		/// </summary>
		internal const double PixelsPerInch = 96.0f;
		/// <summary>
		/// Absolute tolerance used by DrawRoundedPolyline: a smaller radius means no rounding, and
		/// closer points count as equal when detecting closed polylines, skipping duplicates and
		/// discarding zero-size arcs.
		/// </summary>
		internal const double Epsilon = 1E-06;

        /// <summary>
        /// Entry i is the handle type for position i of GetHandlePositions, and PointInHandle tests
        /// mask bit 1&lt;&lt;i for the same i. Reordering this array breaks that mapping for
        /// hit-testing.
        /// </summary>
        static NodeHandleType[] handleTypes = new NodeHandleType[]{
			NodeHandleType.ResizeTopLeft, NodeHandleType.ResizeTopRight, NodeHandleType.ResizeBottomRight,
			NodeHandleType.ResizeBottomLeft, NodeHandleType.ResizeTopCenter, NodeHandleType.ResizeMiddleRight,
			NodeHandleType.ResizeBottomCenter, NodeHandleType.ResizeMiddleLeft, NodeHandleType.Move, NodeHandleType.Rotate};


        /// <summary>
        /// The private constructor keeps the class from being instantiated; every member is static.
        /// </summary>
        private InternalUtils()
        {
        }

		/// <summary>
		/// Returns a new four-corner path rotated by angle degrees about pivot, as Matrix.RotateAt
		/// takes degrees. The caller owns the path and must dispose it; the matrix is disposed here
		/// once the path is transformed.
		/// </summary>
		internal static GraphicsPath RotateRectAt(
            RectangleF rc,
            PointF pivot,
			float angle)
		{
            GraphicsPath result = new GraphicsPath();
            result.AddRectangle(rc);

            Matrix rotate = new Matrix();
            rotate.RotateAt(angle, pivot);
            result.Transform(rotate);

            rotate.Dispose();
            return result;
		}

		internal static PointCollection RotateRectPoints(
			RectangleF rc,
			PointF pivot,
			float angle)
		{
			// Corners in the order top-left, top-right, bottom-right, bottom-left, the same order
			// RectangleToPoints and GetHandlePositions use for indexes 0 to 3.
			PointF[] pts = new PointF[4] {
				new PointF(rc.Left, rc.Top),
				new PointF(rc.Right, rc.Top),
				new PointF(rc.Right, rc.Bottom),
				new PointF(rc.Left, rc.Bottom)};

			// A zero angle skips the matrix and returns the unrotated corners.
			if (angle != 0)
				RotatePointsAt(pts, pivot, angle);

			return new PointCollection(pts);
		}

		/// <summary>
		/// Each rectangle is rotated about its own center. The child counts as contained only when
		/// all four of its rotated corners pass Utilities.PointInPolygon against the parent's
		/// rotated corners. This is enough because both shapes are convex.
		/// </summary>
		internal static bool RotatedRectContains(
			RectangleF parentBounds, float parentAngle,
            RectangleF childBounds, float childAngle)
		{
			PointF[] parent = RotateRectPoints(parentBounds, GetCenter(parentBounds), parentAngle).GetArray();
			PointCollection child = RotateRectPoints(childBounds, GetCenter(childBounds), childAngle);

			foreach (PointF pt in child)
			{
				if (!Utilities.PointInPolygon(parent, pt))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns the axis-aligned bounds of the rotated rectangle. For example, a 10 by 20
		/// rectangle rotated 90 degrees about its center gives a 20 by 10 box with the same center.
		/// </summary>
		internal static RectangleF RotateRect(RectangleF rc, PointF pivot, float angle)
		{
            if (angle == 0)
                return rc;

			return RotateRectAt(rc, pivot, angle).GetBounds();
		}

		/// <summary>
		/// Matrix.TransformPoints only works on arrays, so the single point is wrapped, transformed
		/// and unwrapped.
		/// </summary>
		internal static PointF RotatePointAt(PointF point, PointF pivot, float angle)
		{
			PointF[] pts = new PointF[1] {point};

			Matrix rotate = new Matrix();
			rotate.RotateAt(angle, pivot);
			rotate.TransformPoints(pts);
			rotate.Dispose();

			return pts[0];
		}

		internal static void RotatePointsAt(PointF[] points, PointF pivot, float angle)
		{
			Matrix rotate = new Matrix();
			rotate.RotateAt(angle, pivot);
			rotate.TransformPoints(points);
			rotate.Dispose();
		}

		internal static void RotatePointsAt(PointCollection points, PointF pivot, float angle)
		{
			// The collection is copied into an array, rotated, then written back entry by entry,
			// so the caller's collection is changed in place.
			PointF[] pts = points.GetArray();
			RotatePointsAt(pts, pivot, angle);
			for (int i=0; i<points.Count; i++)
				points[i] = pts[i];
		}

		/// <summary>
		/// Rotates a point given in percent coordinates (0 to 100 on each axis) by a quarter turn.
		/// For example, (20, 30) becomes (70, 20) at 90, (80, 70) at 180 and (30, 80) at 270. Any
		/// angle other than 0, 90 or 180 takes the 270 branch.
		/// </summary>
		internal static PointF GetRotatedPt(PointF pt, float rotation)
		{
			PointF result = pt;

			if (rotation == 0)
			{
				return result;
			}
			else if (rotation == 90)
			{
				result.X = 100f - pt.Y;
				result.Y = pt.X;
			}
			else if (rotation == 180)
			{
				result.X = 100f - pt.X;
				result.Y = 100f - pt.Y;
			}
			else //Rotation == 270
			{
				result.X = pt.Y;
				result.Y = 100f - pt.X;
			}

			return result;
		}

		/// <summary>
		/// Translates a graphics path.
		/// </summary>
		public static void OffsetPath(GraphicsPath path, float dx, float dy)
		{
			// The path is changed in place through a translation matrix, which is disposed right
			// after.
			Matrix m = new Matrix();
			m.Translate(dx, dy);
			path.Transform(m);
			m.Dispose();
		}

		/// <summary>
		/// Gets a graphics path forming a rectangle with rounded edges.
		/// </summary>
		public static GraphicsPath GetRoundRect(float x, float y, float width, float height, float r)
		{
			return Utilities.GetRoundRect(x, y, width, height, r);
		}

		/// <summary>
		/// The left half is built from straight edges: from the bottom midpoint to the bottom-left,
		/// up to the top-left, then to the top midpoint. The arc then sweeps 180 degrees from the
		/// top through the right side of the ellipse inscribed in rc, so the right half is that
		/// ellipse's right half.
		/// </summary>
		internal static GraphicsPath GetDelaySymbol(RectangleF rc)
		{
			float width = rc.Right - rc.Left;
			GraphicsPath result = new GraphicsPath();

			result.AddLine(rc.X + width / 2, rc.Bottom, rc.X, rc.Bottom);
			result.AddLine(rc.X, rc.Bottom, rc.X, rc.Top);
			result.AddLine(rc.X, rc.Top, rc.X + width / 2, rc.Top);
			result.AddArc(rc.Left, rc.Top, width, rc.Height, -90, 180);
			// CloseFigure joins the arc's end at the bottom midpoint back to the first point.
			result.CloseFigure();
			return result;
		}

		/// <summary>
		/// Converts a rectangle to a <see cref="System.Drawing.Region"/>
		/// using an elliptic path.
		/// </summary>
		public static Region CreateEllipticRgn(RectangleF rc)
		{
			// The ellipse path is only needed to construct the region and is disposed before
			// returning. The caller owns the returned Region.
			GraphicsPath p = new GraphicsPath();
			p.AddEllipse(rc);
			Region result = new Region(p);
			p.Dispose();
			return result;
		}

		/// <summary>
		/// Converts a rectangle to a <see cref="System.Drawing.Region"/>
		/// using an rounded rectangle path.
		/// </summary>
		public static Region CreateRoundRectRgn(RectangleF rc, float r)
		{
			GraphicsPath p = GetRoundRect(rc.X, rc.Y, rc.Width, rc.Height, r);
			Region result = new Region(p);
			p.Dispose();
			return result;
		}

		/// <summary>
		/// Converts an array of points to a <see cref="System.Drawing.Region"/> object.
		/// </summary>
		public static Region CreatePolygonRgn(PointF[] poly)
		{
			// Adds every edge explicitly and then a closing edge from the last point to the first.
			// A single point produces one zero-length edge, and an empty array throws when index
			// -1 is read on the closing edge.
			GraphicsPath p = new GraphicsPath();
			for(int i=0;i<poly.Length-1;i++)
				p.AddLine(poly[i],poly[i+1]);

			p.AddLine(poly[poly.Length-1], poly[0]);
			p.CloseFigure();

			Region result = new Region(p);
			p.Dispose();

			return result;
		}

		/// <summary>
		/// Draws a filled and framed rectangle.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
		public static void DrawRect(IGraphics graphics, Pen p, Brush b, float x, float y, float width, float height)
		{
			// The fill comes first so the outline is painted on top of it and stays visible.
			graphics.FillRectangle(b, x, y, width, height);
			graphics.DrawRectangle(p, x, y, width, height);
		}


		// Visual Helper Functions

		internal static PointF [] GetHandlePositions(RectangleF nodeRect, float millimeter)
		{
			// Index layout: 0 to 3 are the corners (top-left, top-right, bottom-right,
			// bottom-left), 4 to 7 are the edge midpoints (top, right, bottom, left), and 8 is the
			// center used for moving. Index 9 is the rotation handle, six millimeters above the
			// top center, where millimeter is the length of one mm in the caller's unit.
			PointF mid = GetCenter(nodeRect);

			PointF[] pos = new PointF [10];
			pos[0] = new PointF(nodeRect.Left,nodeRect.Top);
			pos[1] = new PointF(nodeRect.Right,nodeRect.Top);
			pos[2] = new PointF(nodeRect.Right,nodeRect.Bottom);
			pos[3] = new PointF(nodeRect.Left,nodeRect.Bottom);
			pos[4] = new PointF(mid.X,nodeRect.Top);
			pos[5] = new PointF(nodeRect.Right,mid.Y);
			pos[6] = new PointF(mid.X,nodeRect.Bottom);
			pos[7] = new PointF(nodeRect.Left,mid.Y);
			pos[8] = mid;
			// For example, with millimeter 1 and a top edge at y = 10, the rotation handle sits at
			// y = 4. Positions are unrotated; callers rotate them about the center.
			pos[9] = new PointF(mid.X, nodeRect.Top - 6 * millimeter);

			return pos;
		}

		/// <summary>
		/// Computes the unrotated position first, then rotates it about the rectangle's center by
		/// the node's angle.
		/// </summary>
		internal static PointF GetHandlePosition(AdjustmentHandle handle, float rotationAngle, RectangleF nodeRect, float millimeter)
		{
			PointF pos = GetHandlePosition(handle, nodeRect, millimeter);
			return RotatePointAt(pos, GetCenter(nodeRect), rotationAngle);
		}

		/// <summary>
		/// Single-handle version of GetHandlePositions with the same coordinates. Handle values
		/// that match no case fall back to the center.
		/// </summary>
		internal static PointF GetHandlePosition(AdjustmentHandle handle, RectangleF nodeRect, float millimeter)
		{
			PointF mid = GetCenter(nodeRect);
			switch (handle.ToAdjustmentHandles())
			{
				case AdjustmentHandles.ResizeTopLeft: return new PointF(nodeRect.Left, nodeRect.Top);
				case AdjustmentHandles.ResizeTopRight: return new PointF(nodeRect.Right, nodeRect.Top);
				case AdjustmentHandles.ResizeBottomRight: return new PointF(nodeRect.Right, nodeRect.Bottom);
				case AdjustmentHandles.ResizeBottomLeft: return new PointF(nodeRect.Left, nodeRect.Bottom);

				case AdjustmentHandles.ResizeTopCenter: return new PointF(mid.X, nodeRect.Top);
				case AdjustmentHandles.ResizeMiddleRight: return new PointF(nodeRect.Right, mid.Y);
				case AdjustmentHandles.ResizeBottomCenter: return new PointF(mid.X, nodeRect.Bottom);
				case AdjustmentHandles.ResizeMiddleLeft: return new PointF(nodeRect.Left, mid.Y);

				case AdjustmentHandles.Move: return mid;
				case AdjustmentHandles.Rotate: return new PointF(mid.X, nodeRect.Top - 6 * millimeter);
			}

			return mid;
		}

		/// <summary>
		/// The pens come from the styles once and are disposed at the end. Each brush is created
		/// per handle from that handle's own bounds, so gradient brushes span the handle and not
		/// the whole node. Resize and square move handles are size-by-size squares. The EasyMove
		/// move handle is a circle of diameter 2*size, and the rotation handle is a circle of
		/// diameter 1.4*size.
		/// </summary>
		internal static void DrawSquareHandles(IGraphics graphics,
			AdjustmentHandles mask, HandlesVisualStyle enabledStyle, HandlesVisualStyle disabledStyle, bool showDsbl, 
			RectangleF rc, float rotationAngle, HandlesStyle st, float size, RenderOptions options)
		{
			PointF center = GetCenter(rc);
			Pen enabledPen = enabledStyle.HandlePen.CreateGdiPen(graphics);
			Pen disabledPen = disabledStyle.HandlePen.CreateGdiPen(graphics);

			// Uses the same positions as PointInHandle, rotated about the rectangle center so they
			// follow the node's rotation.
			PointF[] pos = GetHandlePositions(rc, Constants.GetMillimeter(options.MeasureUnit));
			// rotate handles
			if (rotationAngle != 0)
			{
				Matrix m = new Matrix();
				m.RotateAt(rotationAngle, center);
				m.TransformPoints(pos);
				m.Dispose();
			}

			// paint handles
			float halfSz = size / 2;
			// halfSz centers each square on its position. For example, size 6 puts a handle at
			// p.X-3 to p.X+3.
			for(int i=0; i <= 9; i++)
			{
				MindFusion.Drawing.Brush brush;
				Pen pen = null;
				bool draw = true;
				// Bit i of the mask enables handle i; enabled handles use the enabled style's
				// brush and pen.
				bool enabled = (mask & (AdjustmentHandles)(1 << i)) != 0;
				if (enabled)
				{
					brush = enabledStyle.HandleBrush;
					pen = enabledPen;
				}
				else
				{
					brush = disabledStyle.HandleBrush;
					pen = disabledPen;
					// Disabled handles are painted only when showDsbl is set, and a disabled
					// rotation handle is not painted even then.
					draw = showDsbl && (i != 9);
				}

				if (draw)
				{
					PointF p = pos[i];
					if (i < 8) // resize handle
					{
						Brush b = brush.CreateGdiBrush(new RectangleF(p.X - halfSz, p.Y - halfSz, size, size));
						graphics.FillRectangle(b, p.X - halfSz, p.Y - halfSz, size, size);
						graphics.DrawRectangle(pen, p.X - halfSz, p.Y - halfSz, size, size);
						b.Dispose();
					}
					else if (i == 8) // move handle
					{
						// Only EasyMove and SquareHandles paint a move handle. For the other
						// styles routed here, such as SquareHandles2 or the hatch styles, index 8
						// draws nothing.
						if (st == HandlesStyle.EasyMove)
						{
							Brush b = brush.CreateGdiBrush(new RectangleF(p.X - size, p.Y - size, 2*size, 2*size));
							graphics.FillEllipse(b, p.X - size, p.Y - size, 2f*size, 2f*size);
							graphics.DrawEllipse(pen, p.X - size, p.Y - size, 2f*size, 2f*size);
							b.Dispose();
						}
						if (st == HandlesStyle.SquareHandles)
						{
							Brush b = brush.CreateGdiBrush(new RectangleF(p.X - halfSz, p.Y - halfSz, size, size));
							graphics.FillRectangle(b, p.X - halfSz, p.Y - halfSz, size, size);
							graphics.DrawRectangle(pen, p.X - halfSz, p.Y - halfSz, size, size);
							b.Dispose();
						}
					}
					else if (i == 9) // rotate handle
					{
						// An enabled rotation handle prefers the dedicated RotationHandleBrush
						// when one is set; otherwise it keeps the regular handle brush chosen
						// above.
						if (enabled && enabledStyle.RotationHandleBrush != null)
							brush = enabledStyle.RotationHandleBrush;

						// The rotation circle has diameter 2.8*size/2 = 1.4*size, centered on p.
						// For example, size 6 gives a diameter of 8.4 and an offset of 4.2.
						Brush b = brush.CreateGdiBrush(new RectangleF(p.X - 2.8f*size/4f, p.Y - 2.8f*size/4f, 2.8f*size/2f, 2.8f*size/2f));
						graphics.FillEllipse(b, p.X - 2.8f*size/4f, p.Y - 2.8f*size/4f, 2.8f*size/2f, 2.8f*size/2f);
						graphics.DrawEllipse(pen, p.X - 2.8f*size/4f, p.Y - 2.8f*size/4f, 2.8f*size/2f, 2.8f*size/2f);
						// Dotted connector from the rotation handle to the already rotated
						// top-center position pos[4], using a pen built from the same GDI brush.
						// The pen is disposed before the brush it was made from.
						Pen p2 = Utilities.NewPen(b, 0, graphics);
						p2.DashStyle = DashStyle.Dot;
						graphics.DrawLine(p2, p, pos[4]);
						p2.Dispose();
						b.Dispose();
					}
				}
			}

			enabledPen.Dispose();
			disabledPen.Dispose();
		}

		/// <summary>
		/// Corners are circles of diameter 1.4*size, while the side and move handles are
		/// size-by-size squares. The rotation handle is a 1.4*size circle.
		/// </summary>
		internal static void DrawRoundAndSquareHandles(IGraphics graphics,
            AdjustmentHandles mask, HandlesVisualStyle enabledStyle, HandlesVisualStyle disabledStyle, bool showDsbl, 
			RectangleF rc, float rotationAngle, HandlesStyle st, float size, RenderOptions options)
		{
			PointF center = GetCenter(rc);

			// RoundAndSquare2 paints the dashed frame first, so the handles drawn afterwards sit
			// on top of it.
			if (st == HandlesStyle.RoundAndSquare2)
				DrawDashFrame(graphics, enabledStyle, rc, rotationAngle, center);

			Pen enabledPen = enabledStyle.HandlePen.CreateGdiPen(graphics);
			Pen disabledPen = disabledStyle.HandlePen.CreateGdiPen(graphics);

			PointF[] pos = GetHandlePositions(rc, Constants.GetMillimeter(options.MeasureUnit));
			// rotate handles
			if (rotationAngle != 0)
			{
				Matrix m = new Matrix();
				m.RotateAt(rotationAngle, center);
				m.TransformPoints(pos);
				m.Dispose();
			}

			// paint handles
			float sz = size / 2;
			// szCorner is the corner and rotation circle diameter. For example, size 10 gives
			// circles 14 across, offset 7 from the handle center.
			float szCorner = 1.4f * size;
			float szCornerHalf = szCorner / 2;
			for(int i=0; i <= 9; i++)
			{
				MindFusion.Drawing.Brush brush;
				Pen pen = null;
				bool draw = true;
				// Same enable and visibility rules as DrawSquareHandles: bit i enables handle i,
				// and a disabled rotation handle is never drawn.
				bool enabled = (mask & (AdjustmentHandles)(1 << i)) != 0;
				if (enabled)
				{
					brush = enabledStyle.HandleBrush;
					pen = enabledPen;
				}
				else
				{
					brush = disabledStyle.HandleBrush;
					pen = disabledPen;
					draw = showDsbl && (i != 9);
				}

				if (draw)
				{
					PointF p = pos[i];
					if (i < 4) // corners - circles
					{
						Brush b = brush.CreateGdiBrush(new RectangleF(p.X - szCornerHalf, p.Y - szCornerHalf, szCorner, szCorner));
						graphics.FillEllipse(b, p.X - szCornerHalf, p.Y - szCornerHalf, szCorner, szCorner);
						graphics.DrawEllipse(pen, p.X - szCornerHalf, p.Y - szCornerHalf, szCorner, szCorner);
						b.Dispose();
					}
					else if (i < 8) // sides - squares
					{
						Brush b = brush.CreateGdiBrush(new RectangleF(p.X - sz, p.Y - sz, size, size));
						graphics.FillRectangle(b, p.X - sz, p.Y - sz, size, size);
						graphics.DrawRectangle(pen, p.X - sz, p.Y - sz, size, size);
						b.Dispose();
					}
					else if (i == 8) // move handle
					{
						// Unlike DrawSquareHandles, this style paints the move handle as a square
						// whenever it is drawn, regardless of st.
						Brush b = brush.CreateGdiBrush(new RectangleF(p.X - sz, p.Y - sz, size, size));
						graphics.FillRectangle(b, p.X - sz, p.Y - sz, size, size);
						graphics.DrawRectangle(pen, p.X - sz, p.Y - sz, size, size);
						b.Dispose();
					}
					else if (i == 9) // rotate handle
					{
						if (enabled && enabledStyle.RotationHandleBrush != null)
							brush = enabledStyle.RotationHandleBrush;

						Brush b = brush.CreateGdiBrush(new RectangleF(p.X - szCornerHalf, p.Y - szCornerHalf, szCorner, szCorner));
						graphics.FillEllipse(b, p.X - szCornerHalf, p.Y - szCornerHalf, szCorner, szCorner);
						graphics.DrawEllipse(pen, p.X - szCornerHalf, p.Y - szCornerHalf, szCorner, szCorner);
						Pen p2 = Utilities.NewPen(b, 0, graphics);
						p2.DashStyle = DashStyle.Dot;
						graphics.DrawLine(p2, p, pos[4]);
						p2.Dispose();
						b.Dispose();
					}
				}
			}

			enabledPen.Dispose();
			disabledPen.Dispose();
		}

		/// <summary>
		/// Draws only the rotation handle and its dotted stem, and nothing at all unless the mask
		/// has the Rotate bit. Only the enabled style is used; disabledStyle and showDsbl are not
		/// consulted.
		/// </summary>
		internal static void DrawRotationHandle(IGraphics graphics, 
			HandlesVisualStyle enabledStyle, HandlesVisualStyle disabledStyle, 
			RectangleF rc, float rotationAngle, AdjustmentHandles mask, bool showDsbl, float size, RenderOptions options)
		{
			if ((mask & AdjustmentHandles.Rotate) != 0)
			{
				Pen enabledPen = enabledStyle.HandlePen.CreateGdiPen(graphics);

				// The brush is built from the whole node rectangle, not the handle's bounds, so a
				// gradient spans the node.
				Brush brush = (enabledStyle.RotationHandleBrush != null) 
					? enabledStyle.RotationHandleBrush.CreateGdiBrush(rc)
					: enabledStyle.HandleBrush.CreateGdiBrush(rc);

				PointF center = GetCenter(rc);

				// The handle center and the top-center stem end are rotated together about the
				// node center so the stem stays attached to the rotated top edge.
				PointF [] pos = new PointF[2] {
					new PointF(center.X, rc.Top - 6 * Constants.GetMillimeter(options.MeasureUnit)),
					new PointF(center.X, rc.Top)
				};

				// rotate handles
				if (rotationAngle != 0)
				{
					Matrix m = new Matrix();
					m.RotateAt(rotationAngle, center);
					m.TransformPoints(pos);
					m.Dispose();
				}

				PointF p = pos[0];
				// The same 1.4*size circle as the rotation handle in DrawSquareHandles.
				graphics.FillEllipse(brush, p.X - 2.8f*size/4f, p.Y - 2.8f*size/4f, 2.8f*size/2f, 2.8f*size/2f);
				graphics.DrawEllipse(enabledPen, p.X - 2.8f*size/4f, p.Y - 2.8f*size/4f, 2.8f*size/2f, 2.8f*size/2f);
				Pen p2 = Utilities.NewPen(brush, 0, graphics);
				p2.DashStyle = DashStyle.Dot;
				graphics.DrawLine(p2, p, pos[1]);
				p2.Dispose();

				enabledPen.Dispose();
				brush.Dispose();
			}
		}

		/// <summary>
		/// Paints selection markers around a rectangle.
		/// </summary>
		public static void DrawSelHandles(IGraphics graphics, 
            HandlesVisualStyle enabledStyle, HandlesVisualStyle disabledStyle,
			RectangleF rc, float rotationAngle,
			AdjustmentHandles mask, bool showDsbl, HandlesStyle st, float size, RenderOptions options)
		{
			// Dispatches on the handle style. Invisible styles paint nothing, square and
			// round-and-square styles go to their helpers, and frame and hatch styles are drawn
			// here.
			if (st == HandlesStyle.Invisible ||
				st == HandlesStyle.InvisibleMove)
				return;

			if (st == HandlesStyle.SquareHandles ||
				st == HandlesStyle.SquareHandles2 || 
				st == HandlesStyle.EasyMove)
			{
				DrawSquareHandles(graphics, mask, enabledStyle, disabledStyle, showDsbl, rc, rotationAngle, st, size, options);
			}
			else if (st == HandlesStyle.RoundAndSquare ||
				     st == HandlesStyle.RoundAndSquare2)
			{
				DrawRoundAndSquareHandles(graphics, mask, enabledStyle, disabledStyle, showDsbl, rc, rotationAngle, st, size, options);
			}
			else
			{
				PointF center = GetCenter(rc);

				// DashFrame draws only a dashed outline plus the rotation handle; no resize
				// handles are drawn.
				if (st == HandlesStyle.DashFrame)
				{
					DrawDashFrame(graphics, enabledStyle, rc, rotationAngle, center);

					DrawRotationHandle(graphics, enabledStyle, disabledStyle, rc, rotationAngle, mask, showDsbl, size, options);
				}
				else if (st == HandlesStyle.HatchFrame)
				{
					// rc is a local copy, so inflating it does not affect the caller. Inflating by
					// size/2 makes each band of width size straddle the original edge. The top and
					// bottom bands are shortened by size at each end so the side bands fill the
					// corners. For example, with rc at 0,0,100,50 and size 6, rc becomes
					// -3,-3,106,56, the top band spans x 3 to 97, and the left band spans x -3 to
					// 3 over the full height.
					rc.Inflate(size / 2, size / 2);
					Brush brush = enabledStyle.HatchBrush.CreateGdiBrush(rc);
                    RectangleF[] rects = new RectangleF[4] {
						new RectangleF(rc.Left + size, rc.Top, rc.Width - 2*size, size),
						new RectangleF(rc.Left + size, rc.Bottom - size, rc.Width - 2*size, size),
						new RectangleF(rc.Left, rc.Top, size, rc.Height),
						new RectangleF(rc.Right - size, rc.Top, size, rc.Height)
					};

                    // Rotated bands are filled as paths rotated about the original center;
                    // inflating is symmetric, so that center is unchanged.
                    if (rotationAngle == 0)
                    {
                        for (int i = 0; i < 4; i++)
                            graphics.FillRectangle(brush, rects[i]);
                    }
                    else
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            GraphicsPath p = RotateRectAt(rects[i], center, rotationAngle);
                            graphics.FillPath(brush, p);
                            p.Dispose();
                        }
                    }

					brush.Dispose();

					// The rotation handle is given the inflated rectangle, so its stem starts at
					// the band's outer top edge.
					DrawRotationHandle(graphics, enabledStyle, disabledStyle, rc, rotationAngle, mask, showDsbl, size, options);
				}
				else if (st == HandlesStyle.HatchHandles || 
						 st == HandlesStyle.HatchHandles2 ||
					     st == HandlesStyle.HatchHandles3 || 
						 st == HandlesStyle.MoveOnly)
				{
					// The band here is half the handle size wide and centered on the edge: the
					// rectangle grows by size/4, and size*2/4 equals size/2. For example, size 8
					// grows r by 2 and gives bands 4 wide, from 2 outside to 2 inside each edge.
					RectangleF r = rc;
					r.Inflate(size / 4, size / 4);
					Brush brush = null;
					// HatchHandles3 and MoveOnly fill the band with the pattern brush; the other
					// hatch styles use the hatch brush.
					if (st == HandlesStyle.HatchHandles3 || st == HandlesStyle.MoveOnly)
						brush = enabledStyle.PatternBrush.CreateGdiBrush(r);
					else
						brush = enabledStyle.HatchBrush.CreateGdiBrush(r);

					RectangleF[] rects = new RectangleF[4] {
						new RectangleF(r.Left + size*2/4, r.Top, r.Width - size, size*2/4),
						new RectangleF(r.Left + size*2/4, r.Bottom - size*2/4, r.Width - size, size*2/4),
						new RectangleF(r.Left, r.Top, size*2/4, r.Height),
						new RectangleF(r.Right - size*2/4, r.Top, size*2/4, r.Height)
					};

					if (rotationAngle == 0)
					{
						for (int i=0; i<4; i++)
							graphics.FillRectangle(brush, rects[i]);
					}
					else
					{
						for (int i=0; i<4;i++)
						{
							GraphicsPath p = RotateRectAt(rects[i], center, rotationAngle);
							graphics.FillPath(brush, p);
							p.Dispose();
						}
					}

					brush.Dispose();

					// MoveOnly stops after the band. The other hatch styles add square handles on
					// the original rc, where the move handle is not painted because st is neither
					// EasyMove nor SquareHandles.
					if (st == HandlesStyle.MoveOnly)
						return;

					DrawSquareHandles(graphics, mask, enabledStyle, disabledStyle, showDsbl, rc, rotationAngle, st, size, options);
				}
			}
		}

		private static void DrawDashFrame(IGraphics graphics, HandlesVisualStyle enabledStyle, RectangleF rc, float rotationAngle, PointF center)
		{
			// Antialiasing is turned off while the dashed outline is drawn and then restored to
			// the caller's mode.
			SmoothingMode smoothingMode = graphics.SmoothingMode;
			graphics.SmoothingMode = SmoothingMode.None;

			try
			{
				Pen pen = enabledStyle.DashPen.CreateGdiPen(graphics);

				if (rotationAngle == 0)
				{
					graphics.DrawRectangle(pen, rc.X, rc.Y, rc.Width, rc.Height);
				}
				else
				{
					GraphicsPath p = RotateRectAt(rc, center, rotationAngle);
					graphics.DrawPath(pen, p);
					p.Dispose();
				}

				pen.Dispose();
			}
			catch (Exception)
			{
				// Any exception from creating the pen or drawing is swallowed after forcing a
				// garbage collection, so the smoothing mode below is still restored.
				Utilities.CollectGarbage();
			}

			graphics.SmoothingMode = smoothingMode;
		}

		/// <summary>
		/// Renders an image.
		/// </summary>
		internal static void DrawImage(IGraphics graphics, Image pict, 
            RectangleF rect, ImageAlign ppos, float scale)
		{
			// Convenience overload with no rotation; the pivot is ignored when the angle is 0.
			DrawImage(graphics, pict, rect, ppos, 0, PointF.Empty, scale);
		}

		/// <summary>
		/// Renders an image.
		/// </summary>
		internal static void DrawImage(IGraphics graphics, Image pict, 
			RectangleF rect, ImageAlign imageAlign,
			float rotationAngle, PointF pivot, float scale)
		{
			// scale is a percentage, so 100 draws the image at its natural physical size.
			scale /= 100;
			ImageAlign align = imageAlign;

			float x=0, y=0;
			int nHor=0, nVer=0;

			// Natural size in device pixels: pixels divided by the image resolution gives inches,
			// times the graphics DPI gives device pixels. For example, a 200-pixel-wide image at
			// 96 dpi on a 96 dpi surface at scale 100 is 200 pixels wide. DeviceToDoc then
			// converts the size into document units.
			RectangleF bounds = RectangleF.FromLTRB(0, 0, 
				((pict.Width / pict.HorizontalResolution) * graphics.DpiX) * scale,
				((pict.Height / pict.VerticalResolution) * graphics.DpiY) * scale);
			RectangleF docBounds = Utilities.DeviceToDoc(graphics, bounds);
			float w = docBounds.Width;
			float h = docBounds.Height;

			switch (align)
			{
				case ImageAlign.TopLeft:
					x = rect.Left;
					y = rect.Top;
					break;
				case ImageAlign.BottomLeft:
					x = rect.Left;
					y = rect.Bottom - h;
					break;
				case ImageAlign.TopRight:
					x = rect.Right - w;
					y = rect.Top;
					break;
				case ImageAlign.BottomRight:
					x = rect.Right - w;
					y = rect.Bottom - h;
					break;
				case ImageAlign.Center:
					x = (rect.Right + rect.Left - w) / 2;
					y = (rect.Bottom + rect.Top - h) / 2;
					break;
				case ImageAlign.Top:
					x = rect.X + rect.Width / 2 - w / 2;
					y = rect.Y;
					break;
				case ImageAlign.Bottom:
					x = rect.X + rect.Width / 2 - w / 2;
					y = rect.Bottom - h;
					break;
				case ImageAlign.Left:
					x = rect.X;
					y = rect.Y + rect.Height / 2 - h / 2;
					break;
				case ImageAlign.Right:
					x = rect.Right - w;
					y = rect.Y + rect.Height / 2 - h / 2;
					break;
				case ImageAlign.ProportionalTopLeft:
				case ImageAlign.ProportionalTopRight:
				case ImageAlign.ProportionalBottomRight:
				case ImageAlign.ProportionalBottomLeft:
				case ImageAlign.Proportional:
					// The proportional alignments fit the image inside rect while keeping its
					// aspect ratio. A zero-height layout breaks out with x and y at 0 and the
					// natural size.
					float layoutHeight = rect.Bottom - rect.Top;
					float layoutWidth = rect.Right - rect.Left;
					if (layoutHeight == 0)
						break;

					float layoutAspect = layoutWidth / layoutHeight;
					float imageAspect = w / h;

					// When the layout is relatively wider than the image, the height fills the
					// layout and the width follows from the aspect ratio, with both truncated to
					// whole units. For example, a 200 by 100 layout and a square image give h =
					// 100, w = 100 and x = left + 50. ProportionalTopLeft moves x to rect.Left,
					// and ProportionalBottomLeft moves x to rect.Right - w.
					if (layoutAspect > imageAspect)
					{
						h = (int)layoutHeight;
						w = (int)(imageAspect * h);
						y = rect.Top;
						x = (rect.Right + rect.Left - w) / 2;
						if (imageAlign == ImageAlign.ProportionalTopLeft)
							x = rect.Left;
						if (imageAlign == ImageAlign.ProportionalBottomLeft)
							x = rect.Right - w;
					}
					else
					{
						// Otherwise the width fills the layout and the height follows.
						// ProportionalTopRight pins the image to the top and
						// ProportionalBottomRight to the bottom; the other variants are centered
						// vertically. A zero image aspect breaks before the division, leaving x
						// and y at 0.
						w = (int)layoutWidth;
						if (imageAspect == 0)
							break;

						h = (int)(w / imageAspect);
						x = rect.Left;
						y = (rect.Bottom + rect.Top - h) / 2;
						if (imageAlign == ImageAlign.ProportionalTopRight)
							y = rect.Top;
						if (imageAlign == ImageAlign.ProportionalBottomRight)
							y = rect.Bottom - h;
					}
					
					break;
				case ImageAlign.Stretch:
					w = rect.Right - rect.Left;
					h = rect.Bottom - rect.Top;
					x = rect.Left;
					y = rect.Top;
					break;
				case ImageAlign.Tile:
					x = rect.Left;
					y = rect.Top;
					break;
			}

			// The top-left corner is passed through DocToDevice and back through DeviceToDoc, so
			// the drawn origin is whatever those conversions give for the device position of the
			// computed point.
			PointF topLeft = Utilities.DocToDevice(graphics, new PointF(x, y));
			PointF P2 = Utilities.DeviceToDoc(graphics, topLeft);
			x = P2.X;
			y = P2.Y;

			if (align != ImageAlign.Tile)
			{
				// The image is rotated about pivot by translating, rotating and translating back
				// on the graphics transform. The block after the draw applies the exact inverse
				// steps in reverse, so later drawing sees the original transform.
				if (rotationAngle != 0)
				{
					graphics.TranslateTransform(pivot.X, pivot.Y);
					graphics.RotateTransform(rotationAngle);
					graphics.TranslateTransform(-pivot.X, -pivot.Y);
				}

				graphics.DrawImage(pict, x, y, w, h);

				if (rotationAngle != 0)
				{
					graphics.TranslateTransform(pivot.X, pivot.Y);
					graphics.RotateTransform(-rotationAngle);
					graphics.TranslateTransform(-pivot.X, -pivot.Y);
				}
			}
			else
			{
				// The single tile size is rounded up to whole device pixels with Math.Ceiling
				// before being converted back to document units. The tiles are laid out on that
				// rounded step.
				RectangleF bounds2 = RectangleF.FromLTRB(0, 0, 
					(float)Math.Ceiling((pict.Size.Width / pict.HorizontalResolution) * graphics.DpiX * scale),
					(float)Math.Ceiling((pict.Size.Height / pict.VerticalResolution) * graphics.DpiY * scale));
				RectangleF docBounds2 = Utilities.DeviceToDoc(graphics, bounds2);
				float wOnePict = docBounds2.Width;
				float hOnePict = docBounds2.Height;

				if (rotationAngle != 0)
				{
					graphics.TranslateTransform(pivot.X, pivot.Y);
					graphics.RotateTransform(rotationAngle);
					graphics.TranslateTransform(-pivot.X, -pivot.Y);
				}

				// The tile counts use the natural size plus one to cover a partial last tile. For
				// example, a 100-wide rect with w = 30 gives 4 columns covering 120. Tiles that
				// extend past rect are not clipped here.
				nHor = (int)(rect.Width / w) + 1;
				nVer = (int)(rect.Height / h) + 1;

				for(int i=0;i<nHor;i++)
					for(int j=0;j<nVer;j++)
						graphics.DrawImage(pict, x + i * wOnePict, y + j * hOnePict, wOnePict, hOnePict);
					
				if (rotationAngle != 0)
				{
					graphics.TranslateTransform(pivot.X, pivot.Y);
					graphics.RotateTransform(-rotationAngle);
					graphics.TranslateTransform(-pivot.X, -pivot.Y);
				}
			}
		}

		/// <summary>
		/// Scales the image uniformly so it fits rect, which can enlarge or shrink it, then places
		/// the result by alignment. TopLeft, Tile and any unlisted value keep rect's origin, and
		/// Stretch replaces the size with rect's. For example, rect 100x50 and image 40x40 give
		/// scale min(2.5, 1.25) = 1.25, a 50x50 result, and Center adds 25 to X.
		/// </summary>
		internal static RectangleF AlignRect(SizeF imageSize, RectangleF rect, ImageAlign imageAlign)
		{
			float scale = GetFitScale(rect.Size, imageSize);
			float width = imageSize.Width * scale;
			float height = imageSize.Height * scale;
			RectangleF result = new RectangleF(rect.X, rect.Y, width, height);

			switch(imageAlign)
			{
				case ImageAlign.BottomLeft:
					result.Y = rect.Bottom - height;
					break;
				case ImageAlign.TopRight:
					result.X = rect.Right - width;
					break;
				case ImageAlign.BottomRight:
					result.X = rect.Right - width;
					result.Y = rect.Bottom - height;
					break;
				case ImageAlign.Top:
					result.X = rect.X + rect.Width / 2 - width / 2;
					break;
				case ImageAlign.Bottom:
					result.X = rect.X + rect.Width / 2 - width / 2;
					result.Y = rect.Bottom - height;
					break;
				case ImageAlign.Left:
					result.Y = rect.Y + rect.Height / 2 - height / 2;
					break;
				case ImageAlign.Right:
					result.X = rect.Right - width;
					result.Y = rect.Y + rect.Height / 2 - height / 2;
					break;
				case ImageAlign.Center:
				case ImageAlign.Proportional:
					result.X += (rect.Width - result.Width) / 2;
					result.Y += (rect.Height - result.Height) / 2;
					break;
				case ImageAlign.Stretch:
					result.Width = rect.Width;
					result.Height = rect.Height;
					break;
			}

			return result;
		}

		/// <summary>
		/// Takes the smaller of the two ratios so both dimensions fit. A zero inner dimension makes
		/// that ratio infinite through float division, so the other ratio wins.
		/// </summary>
		internal static float GetFitScale(SizeF outer, SizeF inner)
		{
			float xScale = outer.Width / inner.Width;
			float yScale = outer.Height / inner.Height;

			return Math.Min(xScale, yScale);
		}

		/// <summary>
		/// Converts an endpoint-style elliptical arc into a center, start angle and sweep angle.
		/// The points are first mapped into a space where the ellipse becomes a circle of radius
		/// radiusY: they are rotated by -angleRotation and x is scaled by radiusY/radiusX. The
		/// center is found there and mapped back at the end. The start and sweep angles stay in
		/// that circle space.
		/// </summary>
		internal static void GetArcParams(
            PointF pt1, 
            PointF pt2, 
            bool isLargeArc, 
			bool isCounterclockwise,
            float radiusX, 
            float radiusY, 
            float angleRotation, 
            out PointF centerPt, 
            out float startAngle, 
            out float sweepAngle)
		{
			Matrix m = new Matrix();
			m.Rotate(-angleRotation);
			m.Scale(radiusY/radiusX, 1);

			pt1 = TransformPoint(m, pt1);
			pt2 = TransformPoint(m, pt2);

			// In circle space the center lies on the perpendicular bisector of the chord, at
			// sqrt(r² - (d/2)²) from the chord midpoint.
			PointF midPt = new PointF((pt1.X+pt2.X)/2,(pt1.Y+pt2.Y)/2);
			Vector halfLine = new Vector(pt2.X - pt1.X, pt2.Y - pt1.Y);
			double distToMid = halfLine.Length / 2;

			Vector normal;
			// The large-arc and counterclockwise flags choose which side of the chord the center
			// is on: (-dy, dx) when the flags are equal, and the opposite normal otherwise.
			if (isLargeArc == isCounterclockwise)
				normal = new Vector(-halfLine.Y, halfLine.X);
			else
				normal = new Vector(halfLine.Y, -halfLine.X);
			normal.Normalize();
			double aa = radiusY*radiusY - distToMid*distToMid;
			// A radius too small to span the chord gives a negative aa, and the center then falls
			// on the chord midpoint.
			double lenToCenter = (aa > 0) ? Math.Sqrt(aa) : 0;
			Vector normalLenToCenter = (float)lenToCenter * normal;
			
			PointF center = midPt;
			center.X += normalLenToCenter.X;
			center.Y += normalLenToCenter.Y;

			double angle1 = Math.Atan2(pt1.Y-center.Y,pt1.X-center.X);
			double angle2 = Math.Atan2(pt2.Y-center.Y,pt2.X-center.X);
			// When the large-arc flag disagrees with whether the raw angle difference is under π,
			// 2π is added to the smaller angle so the arc goes around the other way.
			if (isLargeArc == (Math.Abs(angle2-angle1) < Math.PI))
			{
				if (angle1 < angle2)
					angle1 += 2*Math.PI;
				else
					angle2 += 2*Math.PI;
			}
			// C# % keeps the sign of the dividend, so negative start angles survive here and are
			// mapped into 0..360 two lines below.
			startAngle = (float)((angle1 * 180 / Math.PI) % 360);
			if (isCounterclockwise)
			{
				angle1 = (angle1 < 0) ? (2*Math.PI - Math.Abs(angle1)) : angle1;
				angle2 = (angle2 < 0) ? (2*Math.PI - Math.Abs(angle2)) : angle2;
			}
			sweepAngle = (float)(((angle2-angle1) * 180 / Math.PI) % 360);
			startAngle = (startAngle < 0) ? (360 - Math.Abs(startAngle)) : startAngle; // in case we are doing counter clockwise
			if (!isCounterclockwise)
			{
				sweepAngle = (sweepAngle < 0) ? (360 - Math.Abs(sweepAngle)) : sweepAngle;
			}

			// A short arc whose sweep came out above 180 is turned into the equivalent negative
			// sweep, for example 270 becomes -90.
			if (sweepAngle > 180 && !isLargeArc)
				sweepAngle = sweepAngle - 360;

			// Inverting the same matrix maps the circle-space center back to the original
			// coordinates; the matrix is disposed afterwards.
			m.Invert();
			centerPt = TransformPoint(m, center);
			m.Dispose();
		}

		internal static PointF ArcPoint(RectangleF r, double angle)
		{
			// Returns the point where a ray from the center of r, at angle degrees, meets the
			// ellipse inscribed in r. The angle is polar, not the ellipse's parametric angle, and
			// y grows downward, so positive angles go down on screen.
			double rad = Rad(angle);

			double cos_t = Math.Cos(rad);
			double w = r.Width / 2.0f;
			double h = r.Height / 2.0f;

			double x;
			double y;

			// With a cosine of exactly zero the ray is vertical and the point is straight above or
			// below the center.
			if (cos_t == 0) 
			{
				x = 0.0f;
				y = h * Math.Sin(rad);
			} 
			else 
			{
				double sin_t = Math.Sin(rad);
				// mag is the ellipse radius along the ray, 1/sqrt((cos/w)² + (sin/h)²). For
				// example, with r at 0,0,200,100 and angle 0, mag is 100 and the result is (200,
				// 50).
				double mag = 1.0f / Math.Sqrt(Sqr(cos_t / w) + Sqr(sin_t / h));

				x = mag * cos_t;
				y = mag * sin_t;
			}

			return new PointF((float) (r.Left + w + x), (float) (r.Top + h + y));
		}

		private static double Sqr(double d)
		{
			return d*d;
		}

		/// <summary>
		/// Single-point wrapper around Matrix.TransformPoints, which only accepts arrays.
		/// </summary>
		private static PointF TransformPoint(Matrix matrix, PointF point)
		{
			PointF[] pts = new PointF[1] {point};
			matrix.TransformPoints(pts);
			return pts[0];
		}

		/// <summary>
		/// Returns the bouding RectangleF of two rectangles. Rectangles with
		/// either dimension equal to zero are supported.
		/// </summary>
		public static RectangleF UnionRects(RectangleF a,RectangleF b)
		{
			// Delegates to RectangleF.Union, the smallest box holding both rectangles, including
			// degenerate ones.
			return RectangleF.Union( a, b );
		}

		/// <summary>
		/// Returns the bounding RectangleF of two rectangles. Rectangles with
		/// either dimension equal to zero are neglected.
		/// </summary>
		public static RectangleF UnionNonEmptyRects(RectangleF rc1, RectangleF rc2)
		{
			// Only rc1 is checked: a zero-width or zero-height rc1 returns rc2 unchanged, while a
			// degenerate rc2 is still included in the union.
			if(rc1.Width==0 || rc1.Height==0)
				return rc2;
			else
				return UnionRects(rc1, rc2);
		}

		/// <summary>
		/// Returns the bounding RectangleF of two rectangles.
		/// </summary>
		internal static RectangleF UnionAccumulator(RectangleF rect1, RectangleF rect2)
		{
			// Empty means all four fields are zero. This lets an accumulator start from
			// RectangleF.Empty without dragging the union toward the origin.
			if (rect1.IsEmpty)
				return rect2;
			
			return RectangleF.Union(rect1, rect2);
		}

		/// <summary>
		/// Determines whether a point is inside the bounding rectangle.
		/// </summary>
		public static bool PointInRect(PointF pt, RectangleF rc)
		{
			// Normalizing first lets rectangles with negative width or height still contain
			// points. Contains includes the left and top edges but excludes the right and bottom
			// edges.
			return NormalizeRect(rc).Contains(pt);
		}

		/// <summary>
		/// Determines whether a point is inside the bounding rectangle.
		/// </summary>
		public static bool PointInRect(Point pt, Rectangle rc)
		{
			return NormalizeRect(rc).Contains(pt);
		}

		/// <summary>
		/// Determines whether all points in a <see cref="PointCollection"/> collection are inside the bounding rectangle.
		/// </summary>
		public static bool PointsInRect(PointCollection points, RectangleF rect)
		{
			// This overload does not normalize rect. An empty collection returns true.
			foreach (PointF p in points)
				if (!rect.Contains(p))
					return false;
			return true;
		}

		internal static PointF SymmetricPt(PointF pt, PointF ptCenter)
		{
			// Point reflection through ptCenter. For example, (3, 4) about (5, 5) gives (7, 6).
			PointF res = new PointF(0,0);
			float x = pt.X - ptCenter.X;
			float y = pt.Y - ptCenter.Y;
			res.X = ptCenter.X - x;
			res.Y = ptCenter.Y - y;
			return res;
		}

		internal static PointF GetCenter(RectangleF rect)
		{
			return new PointF(rect.X+rect.Width/2, rect.Y+rect.Height/2);
		}

        internal static void GetPathIntersection(
			GraphicsPath path,
			PointF org,
			PointF end, 
			ref PointF result)
		{
			// Treats the path's PathPoints as a closed polygon, including the wrap edge from the
			// last point to the first. Curve control points are used as they are, without
			// flattening.
			ArrayList arr = new ArrayList();
			PointF[] flatChart = path.PathPoints;
			for (int i=0 ; i < flatChart.GetLength(0); i++)
			{
				PointF ptn = new PointF(0,0);
				// Each polygon edge is tested against the segment org-end, and every hit is
				// collected.
				if (Utilities.SegmentIntersect(flatChart[i],flatChart[(i+1)%flatChart.GetLength(0)],org,end,ref ptn))
				{
					arr.Add(ptn);
				}
			}
			// Keeps the hit nearest to end, not to org. With no hits, result keeps the value the
			// caller passed in.
			float minDist = float.MaxValue;
			while (arr.Count > 0)
			{
				PointF tmp = (PointF)arr[0];
				float dist = (float)Math.Sqrt((tmp.X-end.X)*(tmp.X-end.X)+(tmp.Y-end.Y)*(tmp.Y-end.Y));
				if (dist < minDist)
				{
					minDist = dist;
					result = tmp;
				}
				arr.RemoveAt(0);
			}
		}

        public static void GetEllipseIntr(
            RectangleF rcBox,
            PointF pt1,
            PointF pt2,
            ref PointF pt)
        {
            // The box spanned by pt1 and pt2 is used to pick the intersection lying between them.
            RectangleF rect = RectangleF.FromLTRB(pt1.X, pt1.Y, pt2.X, pt2.Y);
            rect = NormalizeRect(rect);

			double x1 = (double) pt1.X;
			double y1 = (double) pt1.Y;
			double x2 = (double) pt2.X;
			double y2 = (double) pt2.Y;
            // Intersects the infinite line through pt1 and pt2 with the ellipse inscribed in
            // rcBox. Nearly vertical lines (|x1 - x2| <= 0.0001) use the second branch, which
            // avoids dividing by a near-zero run.
            if (Math.Abs(x1-x2) > 0.0001) 
            {
                # region (x2 != x1)

                // bounding rectangle must be valid!
                double cx = (rcBox.Left + rcBox.Right)/2.0f;
				double cy = (rcBox.Top + rcBox.Bottom)/2.0f;
                double Rx = (rcBox.Right - rcBox.Left)/2.0f;
				double Ry = (rcBox.Bottom - rcBox.Top)/2.0f;

				// (y - y1) = ((y2 - y1)/(x2 - x1)) * (x - x1)
				// (x - cx)^2/Rx^2 + (y - cy)^2/Ry^2 = 1
				// line through (x1, y1), (x2, y2), (x, y)
				// ellipse of rcBox

                //
				// solve the system
				//

				double a = (y1-y2)/(x1-x2);
				// The line is written as y = a*x + b. Substituting it into the ellipse equation
				// gives A*x² + B*x + C = 0.
				double b = (x1*y2-x2*y1)/(x1-x2);

				double A = Ry*Ry + a*a*Rx*Rx;
				double B = 2*a*(b-cy)*Rx*Rx - 2*cx*Ry*Ry;
				double C = Ry*Ry*cx*cx + Rx*Rx*(b-cy)*(b-cy) - Rx*Rx*Ry*Ry;

				double x, x_, y, y_;

				// A negative discriminant, where the line misses the ellipse, makes Math.Sqrt
				// return NaN, and pt then ends up NaN.
				double discr = Math.Sqrt(B*B - 4*A*C);
				x = (-B + discr) / (2*A);
				x_ = (-B - discr) / (2*A);
				y = a*x + b;
				y_ = a*x_ + b;
               
				pt.X = (float)x;
				pt.Y = (float)y;
				// For example, a circle box 0,0,100,100 and a line from (50,50) to (150,50) give a
				// = 0, b = 50, A = 2500, B = -250000, C = 0, and roots x = 100 and x = 0. (100,
				// 50) lies in the segment box and is returned.
				if (pt.X >= rect.Left && 
					pt.X <= rect.Right &&
					pt.Y >= rect.Top && 
					pt.Y <= rect.Bottom)
                    return;

				// The second root is tried when the first lies outside the segment box. If neither
				// fits, pt still holds this second root on return.
				pt.X = (float)x_;
				pt.Y = (float)y_;
				if (pt.X >= rect.Left && 
					pt.X <= rect.Right &&
					pt.Y >= rect.Top && 
					pt.Y <= rect.Bottom)
                    return;
                # endregion
            }
			else
            {
                # region (x2 == x1)
                double cx = (rcBox.Left + rcBox.Right)/2.0f;
				double cy = (rcBox.Top + rcBox.Bottom)/2.0f;
                double Rx = (rcBox.Right - rcBox.Left)/2.0f;
				double Ry = (rcBox.Bottom - rcBox.Top)/2.0f;

				double x = x1;
				// In the vertical branch, y is the upper intersection and y_ the lower one; the
				// upper one is tried first.
				double y = cy - Math.Sqrt((1 - ((x - cx)*(x - cx))/(Rx*Rx))*Ry*Ry);
				double y_ = cy + Math.Sqrt((1 - ((x - cx)*(x - cx))/(Rx*Rx))*Ry*Ry);

				pt.X = (float)x;
				pt.Y = (float)y;
				if (pt.X >= rect.Left && 
					pt.X <= rect.Right &&
					pt.Y >= rect.Top && 
					pt.Y <= rect.Bottom)
                    return;

				pt.X = (float)x;
				pt.Y = (float)y_;
				if (pt.X >= rect.Left && 
					pt.X <= rect.Right &&
					pt.Y >= rect.Top && 
					pt.Y <= rect.Bottom)
                    return;
                # endregion
            }
		}

        internal static void GetProjections(
            PointF pt, 
            RectangleF rc,
            PointF[] proj)
		{
			PointF[] arr = proj;
			// Each of the four entries starts as pt, then one coordinate is snapped to an edge
			// line: 0 top, 1 bottom, 2 right, 3 left. proj must hold at least four points and is
			// filled in place.
			arr[0] = arr[1] = arr[2] = arr[3] = pt;
			proj[0].Y = rc.Top;
			proj[1].Y = rc.Bottom;
			proj[2].X = rc.Right;
			proj[3].X = rc.Left;
		}

        internal static PointF BezierPoint(PointF[] points, float t)
        {
			// http://mathworld.wolfram.com/BezierCurve.html
            float x0 = points[0].X;
            float y0 = points[0].Y;
            float x1 = points[1].X;
            float y1 = points[1].Y;
            float x2 = points[2].X;
            float y2 = points[2].Y;
            float x3 = points[3].X;
            float y3 = points[3].Y;
            
            // Cubic Bernstein form of the curve. t = 0 gives points[0] and t = 1 gives points[3];
            // only the first four points are read.
            float u = t;
            float pow31 = (1 - u)*(1 - u)*(1 - u);
            float pow32 = 3*u*(1 - u)*(1 - u);
            float pow33 = 3*u*u*(1 - u);
            float pow34 = u*u*u;
            float x = pow31*x0 + pow32*x1 + pow33*x2 + pow34*x3;
            float y = pow31*y0 + pow32*y1 + pow33*y2 + pow34*y3;
            return new PointF(x, y);
        }

        public static PointCollection ApproxBezier(PointF[] points, int startIdx, int quality)
        {
            return new PointCollection(Utilities.ApproxBezier(points, startIdx, quality));
        }

		internal static PointCollection ConvertPolylineToBezier(PointCollection points)
		{
			// Builds a cubic Bezier control list that passes through the midpoints of the interior
			// segments, with both control points of each piece placed on the original vertex.
			PointCollection res = new PointCollection(0);

			res.Add(points[0]);
			// For example, the polyline A,B,C,D gives A, B,B,mid(B,C), C,C,D: one start point plus
			// three points per piece. The last piece ends on the final point instead of a
			// midpoint.
			for (int i=0; i<points.Count-2; i++)
			{
				PointF p2 = points[i+1];
				PointF p3 = points[i+2];

				PointF bm = new PointF((p2.X + p3.X) / 2, (p2.Y + p3.Y) / 2);

				res.Add(p2);

				if (i < points.Count-3)
				{
					res.Add(p2);
					res.Add(bm);
				}
				else
				{
					res.Add(p2);
					res.Add(p3);
				}
			}

			// Sequence of 2 points
			if (res.Count == 1)
			{
				// With two points the loop adds nothing, so a straight Bezier p1, mid, mid, p2 is
				// built instead. A single point gives four copies of it, and an empty collection
				// throws at points[0].
				res = new PointCollection(4);
				PointF p1 = points[0];
				PointF p2 = points[points.Count-1];
				PointF bm = new PointF((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
				res[0] = p1;
				res[1] = bm;
				res[2] = bm;
				res[3] = p2;
			}

			return res;
		}

        /// <summary>
        /// De Casteljau subdivision that returns the part of the cubic from 0 to t as p1, p12,
        /// p123, p1234. For example, x values 0, 0, 10, 10 at t = 0.5 give 0, 0, 2.5, 5.
        /// </summary>
        static PointF[] SubBezier(PointF p1, PointF p2, PointF p3, PointF p4, float t)
        {
            float x1, y1, x2, y2, x3, y3, x4, y4;
            x1 = p1.X;
            y1 = p1.Y;
            x2 = p2.X;
            y2 = p2.Y;
            x3 = p3.X;
            y3 = p3.Y;
            x4 = p4.X;
            y4 = p4.Y;

            float x12 = (x2 - x1)*t + x1;
            float y12 = (y2 - y1)*t + y1;
        
            float x23 = (x3 - x2)*t + x2;
            float y23 = (y3 - y2)*t + y2;
            
            float x34 = (x4 - x3)*t + x3;
            float y34 = (y4 - y3)*t + y3;
        
            float x123 = (x23 - x12)*t + x12;
            float y123 = (y23 - y12)*t + y12;
        
            float x234 = (x34 - x23)*t + x23;
            float y234 = (y34 - y23)*t + y23;
        
            float x1234 = (x234 - x123)*t + x123;
            float y1234 = (y234 - y123)*t + y123;

			p2.X = x12;
			p2.Y = y12;
			
			p3.X = x123;
			p3.Y = y123;

			p4.X = x1234;
			p4.Y = y1234;

			return new PointF[] { p1, p2, p3, p4 };
        }

        internal static PointF[][] SplitBezier(PointF[] bezier, float t)
        {
            PointF[][] subdivs = new PointF[2][];

            subdivs[0] = SubBezier(bezier[0], bezier[1], bezier[2], bezier[3], t);
            // The part from t to 1 comes from running the same routine on the reversed control
            // points with 1 - t, then reversing the result. Both halves meet at the split point.
            subdivs[1] = SubBezier(bezier[3], bezier[2], bezier[1], bezier[0], 1 - t);
			Array.Reverse(subdivs[1]);

            return subdivs;
        }

        internal static float NearestPointBezierParam(PointF[] bezier, PointF target, int steps)
        {
            // Brute-force search that samples t from 0 in steps of 1/steps and keeps the sample
            // with the smallest squared distance. t = 0 is always sampled, so the result is one of
            // the sampled values.
            float step = 1f / steps;
            float minParam = float.MaxValue;
            float minDist = float.MaxValue;
            for (float t = 0; t <= 1; t += step)
            {
                PointF pt = BezierPoint(bezier, t);
                
                float dist = Utilities.DistanceSq(target, pt);
                if (dist < minDist)
                {
                    minDist = dist;
                    minParam = t;
                }
            }

            return minParam;
        }

        internal static double DistToBezier(PointF pt, IList bezier, out int segment)
        {
            // bezier holds 3m+1 points for m cubic segments that share endpoints. Each segment is
            // searched separately, and the nearest one wins and is reported through segment. With
            // fewer than three points, m is 0 and double.MaxValue is returned with segment 0.
            const int i_steps = 9;
			int n = bezier.Count, m = n / 3;
			double dMin = double.MaxValue;
			segment = 0;

			for(int j = 0; j < m; j++)
			{
				double  x = ((PointF)bezier[j*3+0]).X,      y = ((PointF)bezier[j*3+0]).Y,
					    x1 = ((PointF)bezier[j*3+1]).X,     y1 = ((PointF)bezier[j*3+1]).Y,
					    x2 = ((PointF)bezier[j*3+2]).X,     y2 = ((PointF)bezier[j*3+2]).Y,
					    x3 = ((PointF)bezier[j*3+3]).X,     y3 = ((PointF)bezier[j*3+3]).Y;
				// Rewrites the segment as a polynomial in u over -1..1, where u = 2t - 1: P(u) = A
				// + a*u + b*u² + c*u³. Ax and Ay are the segment midpoint at u = 0.
				double  cx = (x3 - x + 3*(x1 - x2)) / 8;
				double  cy = (y3 - y + 3*(y1 - y2)) / 8;
				double  bx = (x3 + x - x1 - x2) * 3 / 8;
				double  by = (y3 + y - y1 - y2) * 3 / 8;
				double  ax = (x3 - x) / 2 - cx;
				double  ay = (y3 - y) / 2 - cy;
				double  Ax = (x3 + x) / 2 - bx;
				double  Ay = (y3 + y) / 2 - by;

				double Px = pt.X, Py = pt.Y;
				// minD receives the squared distance at u, and oldD receives z, half the
				// derivative of that squared distance. tMin and oldT track the best sample and its
				// z value.
				double d, minD = 0, t, oldT = 0, oldD = 0, tMin = -1f, dT = 2 / (double)i_steps, dD = 0, root, denom;
				double u;

				// A coarse scan of the 9 steps of width 2/9 keeps the u with the smallest squared
				// distance and stops early on an exact hit.
				for(u = -1; u < 1; u += dT)
				{
					CalcBezierCoef(ref Ax, ref ax, ref bx, ref cx, ref Ay, ref ay, ref by, ref cy, ref u, ref minD, ref oldD, ref Px, ref Py);
					if(Math.Abs(minD) < 0.00001)
					{
						tMin = u;
						oldT = oldD;
						dD = minD;
						break;
					}
					else if(Math.Abs(u + 1) < 0.00001) // the first iteration
					{
						tMin = u;
						oldT = oldD;
						dD = minD;
					}
					
					if (minD < dD)
					{
						tMin = u;
						oldT = oldD;
						dD = minD;
					}
				}

				// Refinement runs only when the scan did not land on the point. It looks for the u
				// where z = 0, starting one step past the best sample and pulled back inside the
				// range at the top end.
				if(Math.Abs(dD) > 0.00001)
				{
					// newton-raphson iteration
					u = tMin + dT;
					if (u > 1) u = 1 - dT;
					// At most 20 iterations. Each one stops on a zero distance, a zero z, or a
					// step shorter than 0.0001.
					for(int i = 0; i < 20; i++)
					{
						CalcBezierCoef(ref Ax, ref ax, ref bx, ref cx, ref Ay, ref ay, ref by, ref cy, ref u, ref minD, ref oldD, ref Px, ref Py);
						if(Math.Abs(minD) < 0.00001)
							break;

						if(Math.Abs(oldD) < 0.00001)
							break;

						t = u;
						d = oldD;

						// denum DOESN'T depend on Px, Py
						denom = d - oldT;
						// Secant update: u becomes the root of the line through (tMin, oldT) and
						// (t, d). When the two z values nearly coincide, the midpoint of the two u
						// values is taken instead.
						if(Math.Abs(denom) > 0.00001)
							u = (d*tMin - oldT*t) / denom;
						else
							u = (tMin + t) / 2;

						// u is clamped to the segment's parameter range, so the search never
						// leaves the curve piece.
						if(u > 1) u = 1; else if (u < -1) u = -1;

						// criterion of exiting
						if(Math.Abs(u - t) < 0.0001)
							break;

						// The last point moves into the older slot for the next secant step.
						tMin = t;
						oldT = d;
					}
				}

				// The distance is the square root of minD at the last evaluated u.
				root = Math.Sqrt(minD);
				if(dMin > root)
				{
					dMin = root;
					segment = j;
					// An exact hit returns 0 at once, with segment already set to this piece.
					if(dMin == 0) return 0;						
				}
			}

			return dMin;
		} // DistToBezier

		private static void CalcBezierCoef(ref double a0, ref double a1, ref double a2, ref double a3,
										   ref double b0, ref double b1, ref double b2, ref double b3,
										   ref double u, ref double s, ref double z, ref double x4, ref double y4)
		{
			// function
			double a = a0 + u*(a1 + u*(a2 + u*a3));
			// Horner evaluation of the x and y polynomials at u; a0 to a3 are the constant,
			// linear, quadratic and cubic coefficients.
			double b = b0 + u*(b1 + u*(b2 + u*b3));

			// contracted function
			double v = a - x4;
			double f = b - y4;

			// first derivative (v, f)
			double v0 = a1 + u*(2*a2 + 3*u*a3);
			double f0 = b1 + u*(2*b2 + 3*u*b3);

			// z is the dot product of the tangent with the offset from the target (x4, y4), which
			// is zero at a closest point. s is the squared distance. Only s and z are written.
			z = v0*v + f0*f;
			s = v*v + f*f;
		} // CalcBezierCoef

        public static PointCollection ApproxEllipse(RectangleF rect, int quality)
        {
			PointCollection arr = new PointCollection(0);

			// Samples the parametric ellipse at angle steps of 1/quality radians, from 0 up to
			// 6.283. For example, quality 10 gives a step of 0.1 and about 63 points. The last
			// sample falls short of 2π, so the first point is not repeated at the end.
			float step = (float)1.0f / quality;

			float Rx = rect.Width / 2;
			float Ry = rect.Height / 2;

			float cx = rect.X + Rx;
			float cy = rect.Y + Ry;

            // (x - cx)^2/Rx^2 + (y - cy)^2/Ry^2 = 1
			for (float t = 0; t <= 6.283f; t += step)
			{
                float x = (float)(cx + Rx * Math.Cos(t));
				float y = (float)(cy + Ry * Math.Sin(t));

                arr.Add(new PointF(x, y));
			}

			return arr;
        }

		public static PointF MidPoint(PointF pt1, PointF pt2)
		{
			return new PointF((pt1.X + pt2.X) / 2, (pt1.Y + pt2.Y) / 2);
		}

        internal static double Rad(double degree)
        {
            return Math.PI * degree / 180;
        }

        internal static double Deg(double radians)
        {
            return 180 * radians / Math.PI;
        }

#pragma warning disable 419
        /// <summary>
		/// Calculates distance to polyline.
		/// </summary>
		/// <param name="pt">The PointF.</param>
		/// <param name="line_pts">The polyline.</param>
        public static float DistToPolyline(PointF pt, IList line_pts, int nPoints)
        {
			// Convenience overload that throws away the nearest-segment index.
			int b = 0;
			return DistToPolyline(pt, line_pts, nPoints, ref b);
		}

		/// <summary>
		/// Calculates distance to polyline.
		/// </summary>
		/// <param name="pt">The PointF.</param>
		/// <param name="line_pts">The polyline.</param>
		/// <param name="segmNum">Gets the number of nearest line segment.</param>
        public static float DistToPolyline(PointF pt, IList line_pts, int nPoints, ref int segmNum)
        {
			float t;
			float dMin = float.MaxValue;
			segmNum = 0;
			// Only the first nPoints entries are used, even if the list is longer. With nPoints
			// below 2 the result is float.MaxValue and segmNum stays 0.
			for (int i=0; i<nPoints-1; i++)
			{
				PointF p1 = (PointF)line_pts[i]; 
				PointF p2 = (PointF)line_pts[i + 1];
				t = Utilities.DistToLineSegment(pt, p1, p2);
				if (t < dMin) 
				{
					dMin = t;
					segmNum = i;
				}
			}
			return dMin;
		}

		internal static bool DistancePoints(PointF p1, PointF p2, PointF p3, PointF p4, 
			ref PointF line1Point, ref PointF line2Point)
		{
			// don't calc min distance in case of intersection
			PointF pIntr = new PointF();
			// Finds the closest pair of points between segments p1-p2 and p3-p4. If they cross,
			// both outputs are set to the crossing point and true is returned.
			if (Utilities.SegmentIntersect(p1, p2, p3, p4, ref pIntr))
			{
				line1Point = line2Point = pIntr;
				return true;
			}

			// For segments that do not cross, the minimum distance is reached from one segment's
			// endpoint to the other segment, so four endpoint tests are enough. line1Point ends on
			// p1-p2 and line2Point on p3-p4, which is why the ref arguments switch order for the
			// last two calls.
			double min = double.PositiveInfinity;

			MinDist(p3, p1, p2, ref min, ref line2Point, ref line1Point);   // point 1
			MinDist(p4, p1, p2, ref min, ref line2Point, ref line1Point);   // point 2
			MinDist(p1, p3, p4, ref min, ref line1Point, ref line2Point);   // point 3
			MinDist(p2, p3, p4, ref min, ref line1Point, ref line2Point);   // point 4

			return false;
		}

		static void MinDist(PointF p, PointF a, PointF b, ref double min, ref PointF minPoint1, ref PointF minPoint2)
		{
			// h is the point Utilities.DistancePoint returns for p on segment a-b. Only a strictly
			// smaller squared distance replaces the current best, so ties keep the earlier pair.
			PointF h = Utilities.DistancePoint(p, a, b);
			double dist = DistanceSq(p, h);
			if (dist < min)
			{
				minPoint1 = p;
				minPoint2 = h;
				min = dist;
			}
		}

		/// <summary>
		/// Returns the distance between two points. The distance is calculated
		/// with the formula: <c>(x1-x2)*(x1-x2) + (y1-y2)*(y1-y2)</c>.
		/// </summary>
		public static float DistanceSq(PointF pt1,PointF pt2)
		{
			// The value is squared and no root is taken, so compare it only with other squared
			// values or squared thresholds.
			return (pt1.X-pt2.X)*(pt1.X-pt2.X)+(pt1.Y-pt2.Y)*(pt1.Y-pt2.Y);
		}

		/// <summary>
		/// Returns the distance between two points. 
		/// </summary>
		public static int Distance(Point point1, Point point2)
		{
			// The root is truncated toward zero. For example, (0,0) to (1,1) gives 1.
			int d_x = point1.X - point2.X;
			int d_y = point1.Y - point2.Y;

			return (int)Math.Sqrt(d_x*d_x + d_y*d_y);
		}
#pragma warning restore 419

		/// <summary>
		/// Normalizes a rectangle. Normally the Top property should be greater
		/// than the Bottom property, and the Left property should be greater
		/// than the <see cref="System.Drawing.Rectangle.Right"/> property. Invocations
		/// of this methods convert a rectangle to the one with identical coordinates,
		/// but with appropriate properties, i.e. Top and Left should be smaller.
		/// </summary>
		/// <returns>The normalized rectangle.</returns>
		public static Rectangle NormalizeRect(Rectangle rc)
		{
			// Right is X + Width, so a negative width puts Right left of X; Min and Abs flip it
			// back. For example, X = 10 and Width = -4 become X = 6 and Width = 4. X and Y are
			// read from rc before anything is assigned.
			return new Rectangle(0,0,0,0) 
			{
				X = Math.Min(rc.Left, rc.Right),
				Width = Math.Abs(rc.Width),
				Y = Math.Min(rc.Top, rc.Bottom),
				Height = Math.Abs(rc.Height)
			};
		}

		/// <summary>
		/// Normalizes a rectangle. Normally the Top property should be greater
		/// than the <see cref="System.Drawing.Rectangle.Bottom"/> property, and the Left property should be greater
		/// than the Right property. Invocations
		/// of this methods convert a rectangle to the one with identical coordinates,
		/// but with appropriate properties, i.e. Top and Left should be smaller.
		/// </summary>
		/// <returns>The normalized rectangle.</returns>
		public static RectangleF NormalizeRect(RectangleF rc)
		{
			return new RectangleF(0, 0, 0, 0) 
			{
				X = Math.Min(rc.Left, rc.Right),
				Width = Math.Abs(rc.Width),
				Y = Math.Min(rc.Top, rc.Bottom),
				Height = Math.Abs(rc.Height)
			};
		}

		internal static bool GetTextEllipsis(StringFormat textFormat)
		{
			// A null format counts as no ellipsis trimming.
			if (textFormat == null) return false;
			return (textFormat.Trimming == StringTrimming.EllipsisCharacter ||
					textFormat.Trimming == StringTrimming.EllipsisWord || 
					textFormat.Trimming == StringTrimming.EllipsisPath);
		}

		/// <summary>
		/// Finds a loaded type by full name and assembly name.
		/// </summary>
		/// <remarks>
		/// This method searches in all AppDomains and should
		/// be used instead of <see cref="System.Type.GetType(string)"/>
		/// when the specified type is known to exist and none
		/// of its assemblies is known to be loaded. In this case,
		/// <see cref="System.Type.GetType(string)"/> fails, because
		/// it searches only the assembly from which it is called,
		/// on the current load context.
		/// </remarks>
		public static Type GetLoadedType(string typeName, string asmName)
		{
			// Searches the assemblies loaded into the current AppDomain for one whose simple name
			// equals asmName. The first match's GetType result is returned even if it is null, so
			// later assemblies with the same simple name are not tried. The false argument makes a
			// missing type return null instead of throwing.
			AppDomain appd = AppDomain.CurrentDomain;
			Assembly[] loaded = appd.GetAssemblies();

			foreach (Assembly asm in loaded)
				if (asm.GetName().Name == asmName)
					return asm.GetType(typeName, false);

			return null;
		}

		/// <summary>
		/// Gets an assembly from the list of all assemblies.
		/// </summary>
		/// <remarks>
		/// This method searches in all AppDomains and should
		/// be used instead of <see cref="System.Reflection.Assembly.LoadFrom(string)"/>
		/// when assembly to be loaded already exists in the current context
		/// and would result in a new assembly object being created if
		/// <see cref="System.Reflection.Assembly.LoadFrom(string)"/> or
		/// <see cref="System.Reflection.Assembly.Load(string)"/> is used.
		/// </remarks>
		public static Assembly GetLoadedAssembly(string asmName)
		{
			AppDomain appd = AppDomain.CurrentDomain;
			Assembly[] loaded = appd.GetAssemblies();

			// Compares the full display name exactly, so version, culture and public key token
			// must all match the string given.
			foreach (Assembly asm in loaded)
				if (asm.FullName == asmName)
					return asm;

			return null;
		}

		/// <summary>
		/// Finds a loaded type by full name, while searching in all AppDomains.
		/// </summary>
		/// <remarks>
		/// This method should be used instead of <see cref="System.Type.GetType(string)"/>
		/// when the specified type is known to exist and none of its assemblies
		/// is known to be loaded. In this case, <see cref="System.Type.GetType(string)"/>
		/// fails, because it searches only the assembly from which it is called,
		/// on the current load context.
		/// </remarks>
		public static Type GetLoadedType(string typeName)
		{
			// Type.GetType is tried first so assembly-qualified names resolve directly. After
			// that, every loaded assembly is asked for the type, and the first one that has it
			// wins.
			Type result = Type.GetType(typeName);
			if (result != null)
				return result;

			AppDomain appd = AppDomain.CurrentDomain;
			Assembly[] loaded = appd.GetAssemblies();

			foreach (Assembly asm in loaded)
			{
				result = asm.GetType(typeName);
				if (result != null)
					return result;
			}

			return null;
		}

		internal static PointF GetRectPtPercent(PointF pt, RectangleF rc)
		{
            // Converts a point into percent coordinates of rc. For example, (30, 20) in a rect at
            // 10,10 sized 40x20 becomes (50, 50). RectPtFromPercent is the inverse.
            PointF result = new PointF(50, 50);
			float width = rc.Right - rc.Left;
			float height =  rc.Bottom - rc.Top;

            // Default value [50,50] results additional moves.
            if ((width != 0) && (height != 0))
            {
                result.X = (pt.X - rc.Left) * 100 / width;
                result.Y = (pt.Y - rc.Top) * 100 / height;
            }

			return result;
		}

		internal static PointF RectPtFromPercent(PointF ptPer, RectangleF rc)
		{
			PointF result = new PointF(0,0); 
			float width = rc.Right - rc.Left;
			float height = rc.Bottom - rc.Top;

			// For example, (25, 100) in a rect at 0,0 sized 80x40 becomes (20, 40).
			result.X = rc.Left + ptPer.X * width / 100;
			result.Y = rc.Top + ptPer.Y * height / 100;

			return result;
		}

		internal static NodeAdjustmentHandle PointInHandle(
			PointF pt, RectangleF rc, float rotationAngle,
			AdjustmentHandles mask, float ht, HandlesStyle st, float handleSize, MeasureUnit measureUnit) 
		{
			// The point is rotated back by the node's angle, so all handle tests below run in the
			// unrotated frame, matching GetHandlePositions.
			if (rotationAngle != 0)
				pt = RotatePointAt(pt, GetCenter(rc), -rotationAngle);

			// In the move-only styles any point inside the rectangle means move, if the mask
			// allows it; otherwise nothing is hit.
			if (st == HandlesStyle.MoveOnly || st == HandlesStyle.InvisibleMove)
			{
				return (rc.Contains(pt) && (mask & AdjustmentHandles.Move) != 0) ?
					new NodeAdjustmentHandle(NodeHandleType.Move) : null;
			}

			float mm = Constants.GetMillimeter(measureUnit);

			// For these styles, the enabled handle whose half-size box contains the point is
			// chosen, ranked by straight-line distance to its position.
			if (st == HandlesStyle.SquareHandles ||
				st == HandlesStyle.HatchHandles ||
				st == HandlesStyle.EasyMove ||
				st == HandlesStyle.RoundAndSquare ||
				st == HandlesStyle.RoundAndSquare2)
			{
				float min = float.MaxValue;
				NodeAdjustmentHandle elected = null;
				PointF[] pos = GetHandlePositions(rc, mm);

				// move takes precedence from corners up to a threshold

				float dist = Utilities.Distance(pos[8], pt);
				// EasyMove seeds min with the distance to the center and a null result when the
				// point is within 1.5 handle sizes of it. Unless some handle box contains the
				// point and is strictly closer, the call then returns null.
				if (st == HandlesStyle.EasyMove && dist < 1.5 * handleSize)
				{
					if (dist < min)
					{
						min = dist;
						elected = null;
					}
				}

				// then nearest handle is found
				for(int i=0;i<10;i++)
				{
					// The box test compares each axis with handleSize/2. All ten positions take
					// part, including the rotation handle at index 9.
					if (Math.Abs(pos[i].X - pt.X) <= handleSize/2 &&
						Math.Abs(pos[i].Y - pt.Y) <= handleSize/2 && 
						(mask & (AdjustmentHandles)(1 << i)) != 0)
					{
						dist = Utilities.Distance(pos[i], pt);
						if (dist < min)
						{
							min = dist;
                            elected = new NodeAdjustmentHandle(handleTypes[i]);
						}
					}
				}

				// Any recorded minimum returns the elected handle, which can be null as noted
				// above. After that, EasyMove treats any other point inside the rectangle as a
				// move.
				if (min < float.MaxValue)
					return elected;

				// then if no handle is near, move takes precedence from corners up to size / 2
				if (st == HandlesStyle.EasyMove &&
					rc.Contains(pt) &&
					(mask & AdjustmentHandles.Move) != 0) 
				{
					return new NodeAdjustmentHandle(NodeHandleType.Move);
				}

				// The rectangle is inflated by half a handle size and then deflated by a whole
				// one. HatchHandles therefore treats a band from handleSize/2 outside to
				// handleSize/2 inside each edge as move, and the interior as nothing. For example,
				// with handleSize 6 and an edge at x = 0, the band runs from -3 to 3.
				rc.Inflate(handleSize / 2, handleSize / 2);
				if (st == HandlesStyle.HatchHandles &&
					rc.Contains(pt) &&
					(mask & AdjustmentHandles.Move) != 0) 
				{
					rc.Inflate(-handleSize, -handleSize);
					return rc.Contains(pt) ?
						null : new NodeAdjustmentHandle(NodeHandleType.Move);
				}
			}
			else
			{
				// The remaining styles test the corners first, in top-left, top-right,
				// bottom-right, bottom-left order, and the first corner whose box contains the
				// point wins.
				PointF[] handles = new PointF [4];

				// corners
				handles[0].X = rc.Left;
				handles[0].Y = rc.Top;
				handles[1].X = rc.Right;
				handles[1].Y = rc.Top;
				handles[2].X = rc.Right;
				handles[2].Y = rc.Bottom;
				handles[3].X = rc.Left;
				handles[3].Y = rc.Bottom;

				for(int i=0;i<4;i++)
				{
					if (Math.Abs(handles[i].X - pt.X)<=handleSize/2 &&
						Math.Abs(handles[i].Y - pt.Y)<=handleSize/2 && 
						(mask & (AdjustmentHandles)(1 << i))!=0)
					{
                        return new NodeAdjustmentHandle(handleTypes[i]);
					}
				}

				// Side handles are matched anywhere along an edge, not only at its midpoint. This
				// is checked only when the point is within twice the selection tolerance of the
				// rectangle, in the order top, right, bottom, left.
				float size = 2 * Constants.GetSelPtTest(measureUnit);
				rc.Inflate(size, size);
				if (Utilities.PointInRect(pt,rc))
				{
					rc.Inflate(-size, -size);
					if (Math.Abs(rc.Top-pt.Y)<=handleSize/2 && 
						(mask & AdjustmentHandles.ResizeTopCenter)!=0 )
                        return new NodeAdjustmentHandle(NodeHandleType.ResizeTopCenter);

					if (Math.Abs(rc.Right-pt.X)<=handleSize/2 && 
						(mask & AdjustmentHandles.ResizeMiddleRight)!=0)
                        return new NodeAdjustmentHandle(NodeHandleType.ResizeMiddleRight);

					if (Math.Abs(rc.Bottom-pt.Y)<=handleSize/2 && 
						(mask & AdjustmentHandles.ResizeBottomCenter)!=0)
                        return new NodeAdjustmentHandle(NodeHandleType.ResizeBottomCenter);

					if (Math.Abs(rc.Left-pt.X)<=handleSize/2 && 
						(mask & AdjustmentHandles.ResizeMiddleLeft)!=0)
                        return new NodeAdjustmentHandle(NodeHandleType.ResizeMiddleLeft);
				}

				// rotate 
				PointF[] rt = {new PointF((handles[0].X + handles[1].X)/2, handles[0].Y - 6 * mm)};
				// The rotation handle is tested at the same place GetHandlePositions puts it: six
				// millimeters above the top center.
				if ( Math.Abs(rt[0].X - pt.X) <= handleSize/2 &&
					Math.Abs(rt[0].Y - pt.Y) <= handleSize/2 && 
					(mask & AdjustmentHandles.Rotate)!=0 )
				{
                    return new NodeAdjustmentHandle(NodeHandleType.Rotate);
				}

				// move
				RectangleF testrc = rc;
				// A nonzero ht restricts the move area to a strip of that height from the top,
				// across the full width. Otherwise the rectangle shrinks by two handle sizes on
				// each side, so the edges stay free for resizing.
				if (ht != 0)
					testrc.Height = ht;
				else
					testrc.Inflate(-handleSize*2, -handleSize*2);

				// When the move area is under one millimeter in either dimension, it is grown by
				// one handle size for points inside the rectangle, so small nodes can still be
				// moved.
				if ((testrc.Width < mm || testrc.Height < mm) && Utilities.PointInRect(pt,rc))
					testrc.Inflate(handleSize, handleSize);

				if (Utilities.PointInRect(pt, testrc) && 
					(mask & AdjustmentHandles.Move)!=0)
				{
                    return new NodeAdjustmentHandle(NodeHandleType.Move);
				}
			}

			return null;
		}

		/// <summary>
		/// Adds the specified amounts to the <see cref="System.Drawing.Rectangle.Width"/> and
		/// <see cref="System.Drawing.Rectangle.Height"/> properties of the specified rectangle. If
		/// <paramref name="w"/> or <paramref name="h"/> is negative, the amounts
		/// will be deducted from <see cref="System.Drawing.Rectangle.X"/> and
		/// <see cref="System.Drawing.Rectangle.Y"/>, so that the altered edge
		/// will always be the <see cref="System.Drawing.Rectangle.Right"/>
		/// and the <see cref="System.Drawing.Rectangle.Bottom"/>.
		/// </summary>
		public static void AddToRect(ref RectangleF rect, float w, float h)
		{
			// A positive amount moves the right or bottom edge outward. A zero or negative amount
			// moves the left or top edge instead: X += w moves it left and Width -= w grows the
			// width. For example, X = 10, Width = 20 and w = -5 give X = 5 and Width = 25, with
			// the right edge still at 30. Zero leaves the rectangle unchanged.
			if (w > 0) {
				rect.Width += w;
			} else {
				rect.X += w;
				rect.Width -= w;
			}

			if (h > 0) {
				rect.Height += h;
			} else {
				rect.Y += h;
				rect.Height -= h;
			}
		}

		/// <summary>
		/// Converts a <see cref="System.Drawing.RectangleF"/> structure
		/// to an array of 4 points.
		/// </summary>
        public static PointF[] RectangleToPoints(RectangleF r)
        {
			// Same corner order as RotateRectPoints: top-left, top-right, bottom-right,
			// bottom-left.
			PointF[] tmp = new PointF [4];
            tmp[0].X = r.Left;
            tmp[0].Y = r.Top;
            tmp[1].X = r.Right;
            tmp[1].Y = r.Top;
            tmp[2].X = r.Right;
            tmp[2].Y = r.Bottom;
            tmp[3].X = r.Left;
            tmp[3].Y = r.Bottom;

			return  tmp;
		}

		internal static RectangleF RectFromPoints(PointF point1, PointF point2)
		{
			// The two points can be any opposite corners; the result always has a non-negative
			// width and height.
			float left = Math.Min(point1.X, point2.X);
			float right = Math.Max(point1.X, point2.X);
			float top = Math.Min(point1.Y, point2.Y);
			float bottom = Math.Max(point1.Y, point2.Y);
			return RectangleF.FromLTRB(left, top, right, bottom);
		}

		/// <summary>
		/// Draws an expand / collapse button.
		/// </summary>
		public static void DrawExpandButton(IGraphics graphics, bool expanded, RectangleF bounds, MeasureUnit measureUnit, MindFusion.Drawing.Brush shadowBrush)
		{
			Brush brush;
			// delta insets the plus and minus strokes by a quarter of the width from each side.
			// The vertical stroke uses the same width-based inset.
			float delta = bounds.Width / 4;

			// The shadow is the bounds offset by one pixel in the measure unit and is painted
			// first, so the button covers it except along the offset edges.
			if (shadowBrush != null)
			{
				RectangleF shadowBounds = bounds;
				float delta2 = Constants.GetPixel(measureUnit);
				shadowBounds.Offset(delta2, delta2);
				brush = shadowBrush.CreateGdiBrush(shadowBounds);
				graphics.FillRectangle(brush, shadowBounds);
				brush.Dispose();
			}

			// The fill is skipped for zero or negative sizes, because a GDI+ gradient brush cannot
			// be built from an empty rectangle.
			if (bounds.Width > 0f && bounds.Height > 0f)
			{
				brush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, Color.White, Color.FromArgb(198, 206, 218), 60f);
				graphics.FillRectangle(brush, bounds);
				brush.Dispose();
			}

			using (Pen pen = new Pen(Color.FromArgb(128, 128, 128), Utilities.AdjustPenWidth(0, graphics)))
			{
				graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
			}
			
			using (Pen pen = new Pen(Color.Black, Utilities.AdjustPenWidth(0, graphics)))
			{
				graphics.DrawLine(pen, bounds.Left + delta, bounds.Y + bounds.Height/2, bounds.Right - delta, bounds.Y + bounds.Height/2);
				// Both states draw the horizontal stroke; only the collapsed state adds the
				// vertical stroke, turning the minus into a plus.
				if (!expanded)
				{
					graphics.DrawLine(pen, bounds.X + bounds.Width/2, bounds.Top + delta, bounds.X + bounds.Width/2, bounds.Bottom - delta);
				}
			}
		}

		internal static RectangleF GetExpanderRect(RectangleF itemRect, IGraphics graphics, MeasureUnit unit)
		{
			// The icon square sits at the item's left edge, centered vertically. Both of its
			// corners are round-tripped through device coordinates so its size matches what the
			// graphics mapping produces.
			RectangleF result = itemRect;
			RectangleF bounds = GetIconRect(result, unit);
			PointF P1 = Utilities.DeviceToDoc(graphics, Utilities.DocToDevice(graphics, new PointF(bounds.Left, bounds.Top)));
			float expandIconSize = Constants.GetExpandIconSize(unit);
			PointF P2 = Utilities.DeviceToDoc(graphics, Utilities.DocToDevice(graphics, new PointF(P1.X + expandIconSize, P1.Y + expandIconSize)));
			bounds = new RectangleF(P1.X, P1.Y, P2.X - P1.X, P2.Y - P1.Y);
			return bounds;
		}

		internal static RectangleF GetIconRect(RectangleF nodeRect, MeasureUnit unit)
		{
			// For example, a node with top 0 and height 20 and an icon size of 4 puts the icon's
			// top at 8.
			float expandIconSize = Constants.GetExpandIconSize(unit);
			PointF pos = new PointF(nodeRect.X, nodeRect.Top + (nodeRect.Height - expandIconSize) / 2);
			return new RectangleF(pos, new SizeF(expandIconSize, expandIconSize));
		}

		internal static bool IsNullOrEmpty(string s)
		{
			// Same result as string.IsNullOrEmpty.
			return s == null || s == "";
		}

		internal static bool TextFormatsEqual(StringFormat sf1, StringFormat sf2)
		{
			// Only alignment, flags, line alignment and trimming are compared; other StringFormat
			// settings do not affect the result. Either argument being null throws.
			return sf1.Alignment == sf2.Alignment && 
				sf1.FormatFlags == sf2.FormatFlags && 
				sf1.LineAlignment == sf2.LineAlignment && 
				sf1.Trimming == sf2.Trimming;
		}

		/// <summary>
		/// Finds the closest pair of points in two lists.
		/// </summary>
		/// <returns>An array with indexes of the found pairs of points. For example
		/// if there are three points in nodeAnchorPoints and the result is [2,0,1]
		/// then point with index 2 from nodeAnchorPoints is nearest to the point
		/// with index 0 from fixedLinksAnchorPoints, point with index 0, is nearest
		/// to the point with index 1 from fixedLinksAnchorPoints, etc. If the lists
		/// of points are of different size, there will be less found pair than
		/// points in the second array.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
		public static int[] MatchPointsMinLength(PointF[] nodeAnchorPoints, int[] pointRealIndexes, PointF[] fixedLinksAnchorPoints, List<int> usedAnchorPointIndexes)
		{
			// Greedy matching: for each fixed point in turn, the nearest node anchor whose real
			// index is not yet in usedAnchorPointIndexes is chosen, and its real index is appended
			// to the result. For example, node anchors with real indexes [5, 7] and two fixed
			// points, where 7 is nearest to the first, give [7, 5].
			if(nodeAnchorPoints == null)
				return new int[0];
			if(fixedLinksAnchorPoints == null)
				return new int[0];

			// An empty input, or a mismatch between the anchor count and pointRealIndexes,
			// produces an empty result.
			if(nodeAnchorPoints.Length == 0 || fixedLinksAnchorPoints.Length == 0 ||
				nodeAnchorPoints.Length != pointRealIndexes.Length)
				return new int[0];

			List<int> pairedPointsIndexes = new List<int>(fixedLinksAnchorPoints.Length);
			// The caller's used list is changed in place: entries are added, replaced and cleared.
			// Passing null uses a private list instead.
			if(usedAnchorPointIndexes == null)
				usedAnchorPointIndexes = new List<int>(nodeAnchorPoints.Length);

			// initialAnchorPointsCount marks how many entries were pre-used by the caller. While
			// it is nonzero, the entries for this call are kept after those initial ones.
			int initialAnchorPointsCount = usedAnchorPointIndexes.Count;
			
			// find the closest pair of points from two arrays - fixedLinksAnchorPoints
			// is considered fixed point that is always search for pair
		    for(int k = 0; k < fixedLinksAnchorPoints.Length; k++)
			{
				// when there are more points clear once used points array
				if(k > 0 && k % nodeAnchorPoints.Length == 0)
					usedAnchorPointIndexes.Clear();

				// clear the used when last free point is about to be used and we are searching over used points
				if(initialAnchorPointsCount > 0)
				{
					// With pre-used entries, the used list is wiped once every real index is
					// taken, so matching can continue. The clear on a k that is a multiple of the
					// anchor count likewise lets anchors be reused in cycles when there are more
					// fixed points than anchors.
					bool hasFreePoint = false;
					foreach(int rpi in pointRealIndexes)
						if(!usedAnchorPointIndexes.Contains(rpi))
						{
							hasFreePoint = true;
							break;
						}

					if(!hasFreePoint)
						usedAnchorPointIndexes.Clear();
				}

				double minDistFound = double.MaxValue;
				for(int m = 0; m < nodeAnchorPoints.Length; m++)
				{
					// Anchors are skipped by real index, not by their position in
					// nodeAnchorPoints.
					if (usedAnchorPointIndexes.Contains(pointRealIndexes[m]))
						continue;

					if(Utilities.Distance(nodeAnchorPoints[m], fixedLinksAnchorPoints[k]) < minDistFound)
					{
						minDistFound = Utilities.Distance(nodeAnchorPoints[m], fixedLinksAnchorPoints[k]);

						// it found occurence of a point that has been used so far - replace the point at that position
						if(initialAnchorPointsCount > 0)
						{
							// Each closer candidate found for this k updates the same tentative
							// slot rather than adding a new one. The first candidate for k is
							// appended, and later, closer ones overwrite it, so each k leaves at
							// most one entry in both lists.
							if(k % nodeAnchorPoints.Length < usedAnchorPointIndexes.Count && k % nodeAnchorPoints.Length == usedAnchorPointIndexes.Count - initialAnchorPointsCount - 1)
								usedAnchorPointIndexes[k % nodeAnchorPoints.Length+initialAnchorPointsCount] = pointRealIndexes[m];
							else
								usedAnchorPointIndexes.Add(pointRealIndexes[m]);
						}
						else
							if(k % nodeAnchorPoints.Length < usedAnchorPointIndexes.Count)
								usedAnchorPointIndexes[k % nodeAnchorPoints.Length] = pointRealIndexes[m];
							else
								usedAnchorPointIndexes.Add(pointRealIndexes[m]);

						// set real index of anchor point instead array pair index
						if(k == pairedPointsIndexes.Count - 1)
							pairedPointsIndexes[k] = pointRealIndexes[m];
						else
						    pairedPointsIndexes.Add(pointRealIndexes[m]);
					}
				}
			}

			// One entry per fixed point that found a free anchor, in fixed-point order.
			return pairedPointsIndexes.ToArray();
		}
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
		public static bool CheckIntersect(PointF pt, RectangleF rc, float rad)
		{
		    // l, r, t and b are the rectangle's edges measured from the circle center, so their
		    // signs show which side of the rectangle the center lies on.
		    double l = rc.Left - pt.X;
		    double r = rc.Right - pt.X;
		    double t = rc.Top - pt.Y;
		    double b = rc.Bottom - pt.Y;

		    // When the center lies beyond a corner, the corner distance is compared with the
		    // radius. When it lies beside an edge, only the gap to that edge counts. A center
		    // inside the rectangle always intersects. The comparisons are strict, so a circle that
		    // only touches does not count.
		    if (r < 0)
		    {
		        if (t > 0)
		            return (r * r + t * t) < rad * rad;
		        else if (b < 0)
		            return (r * r + b * b) < rad * rad;
		        else
		            return Math.Abs(r) < rad;
		    }
		    else if (l > 0)
		    {
		        // For example, a center at (0,0) and a rectangle whose left and top are at 3 and 4
		        // give 9 + 16 = 25, so this returns true only for a radius above 5.
		        if (t > 0)
		            return (l * l + t * t) < rad * rad;
		        else if (b < 0)
		            return (l * l + b * b) < rad * rad;
		        else
		            return Math.Abs(l) < rad;
		    }
		    else
		    {
		        if (t > 0)
		            return Math.Abs(t) < rad;
		        else if (b < 0)
		            return Math.Abs(b) < rad;
		        else
		            return true;
		    }
		}

		/// <summary>
		/// Returns the distance between a point and its closest side of a rectangle.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
		public static float MinDistToRect(PointF pt, RectangleF rc)
		{
			// Each axis is clamped to the rectangle, so a point inside maps to itself and gives 0.
			// For example, (15, 5) and a 0,0,10,10 rect give (10, 5) and a distance of 5.
			PointF P1 = DistToRectPoint(pt, rc);
			return Utilities.Distance(pt, P1);
		}

		internal static bool BetweenOrEqual(float n, float boundary1, float boundary2)
		{
			// The boundaries can come in either order; both ends are inclusive.
			Sort(ref boundary1, ref boundary2);
			return BetweenOrEqualSorted(n, boundary1, boundary2);
		}

		internal static bool BetweenOrEqualSorted(float n, float boundary1, float boundary2)
		{
			return boundary1 <= n && n <= boundary2;
		}

		internal static float DistToRectSelect(float pointX, float rectX1, float rectX2)
		{
			float closer, farther;
			// Clamps one coordinate to the interval between the two edges: inside values are
			// returned unchanged, and outside values snap to the nearer edge.
			Closer(pointX, rectX1, rectX2, out closer, out farther);
				
			if (BetweenOrEqual(pointX, closer, farther))
				return pointX;
			else
				return closer;
		}

		/// <summary>
		/// Given a rectangle, transforms a point to the closest point on the rectangle.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
		public static PointF DistToRectPoint(PointF pt, RectangleF r)
		{
			return new PointF(
				DistToRectSelect(pt.X, r.Left, r.Right),
				DistToRectSelect(pt.Y, r.Top, r.Bottom)
				);
		}

		static void Swap(ref float a, ref float b)
		{
			float t = a;
			a = b;
			b = t;
		}

		static void Sort(ref float a, ref float b)
		{
			if (b < a)
				Swap(ref a, ref b);
		}

		private static void Closer(float pivot, float choice1, float choice2, out float closer, out float farther)
		{
			// The edges are sorted first. A pivot below the lower edge picks the lower one, and
			// above the upper edge picks the upper one. In between the nearer edge wins, and an
			// exact tie goes to the upper edge because the comparison is strict.
			Sort(ref choice1, ref choice2);
			
			bool chooseFirst;
			if (pivot < choice1)
				chooseFirst = true;
			else if (pivot > choice2)
				chooseFirst = false;
			else
				chooseFirst = (pivot - choice1) < (choice2 - pivot);
	
			if (chooseFirst)
			{
				closer = choice1;
				farther = choice2;
			}
			else
			{
				closer = choice2;
				farther = choice1;
			}
		}


		internal static PointF[] TransformPoints(PointF[] points, RectangleF rect)
		{
			// Same percent mapping as GetRectPtPercent, but without its zero-size guard: a zero
			// width or height yields infinite or NaN coordinates through float division.
			PointF[] pts = new PointF [points.Length];		
			for (int i=0; i<points.Length; i++)
			{
				pts[i].X = 100f * (points[i].X - rect.Left)/rect.Width;
				pts[i].Y = 100f * (points[i].Y - rect.Top)/rect.Height;
			}
			return pts;
		}

		internal static bool EqualEpsilon(double f1, double f2)
		{
			// An absolute tolerance of 1e-5 that does not scale with magnitude.
			return Math.Abs(f1 - f2) < 0.00001f;
		}

		internal static bool EqualEpsilon(PointF f1, PointF f2)
		{
			return EqualEpsilon(f1.X, f2.X) && EqualEpsilon(f1.Y, f2.Y);
		}

		/// <summary>
		/// Changes the alpha component of the brush.
		/// </summary>
		/// <remarks>
		/// By default the Alpha component of <see cref="System.Drawing.Color"/>
		/// is always 255. The <see cref="System.Drawing.Color.Transparent"/> value
		/// is a special one. It has all of its components equal to 0.
		/// This method produces brush object which fully supports the Alpha component.
		/// </remarks>
		public static MindFusion.Drawing.Brush SetBrushAlpha(MindFusion.Drawing.Brush brush, int alpha)
		{
			// Returns a new brush for the four known brush types and the same instance for any
			// other type. Only the alpha is replaced; the RGB values are kept. An alpha outside
			// 0..255 makes Color.FromArgb throw.
			if (brush is MindFusion.Drawing.SolidBrush)
			{
				MindFusion.Drawing.SolidBrush sb1 = brush as MindFusion.Drawing.SolidBrush;
				return new MindFusion.Drawing.SolidBrush(System.Drawing.Color.FromArgb(alpha, sb1.Color.R, sb1.Color.G, sb1.Color.B));
			}
			if (brush is MindFusion.Drawing.LinearGradientBrush)
			{
				MindFusion.Drawing.LinearGradientBrush lgb1 = brush as MindFusion.Drawing.LinearGradientBrush;
				// Both the base gradient colors and any interpolation colors get the new alpha.
				System.Drawing.Color[] parent = new System.Drawing.Color[lgb1.LinearColors.Length];
				for (int i = 0; i < lgb1.LinearColors.Length; i++)
					parent[i] = System.Drawing.Color.FromArgb(alpha, lgb1.LinearColors[i].R, lgb1.LinearColors[i].G, lgb1.LinearColors[i].B);
				MindFusion.Drawing.LinearGradientBrush lgb2 = lgb1.Clone() as MindFusion.Drawing.LinearGradientBrush;
				lgb2.LinearColors = parent;
				if (lgb1.InterpolationColors != null)
				{
					System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend(lgb1.InterpolationColors.Positions.Length);
					System.Drawing.Color[] arr = new System.Drawing.Color[lgb1.InterpolationColors.Colors.Length];
					for (int i = 0; i < arr.Length; i++)
					{
						arr[i] = System.Drawing.Color.FromArgb(alpha, lgb1.InterpolationColors.Colors[i].R, lgb1.InterpolationColors.Colors[i].G, lgb1.InterpolationColors.Colors[i].B);
					}
					blend.Colors = arr;
					// The positions array is assigned straight from the source blend, so no new
					// positions array is made here.
					blend.Positions = lgb1.InterpolationColors.Positions;
					lgb2.InterpolationColors = blend;
				}
				return lgb2;
			}
			if (brush is MindFusion.Drawing.PathGradientBrush)
			{
				MindFusion.Drawing.PathGradientBrush pgb1 = brush as MindFusion.Drawing.PathGradientBrush;
				// A path gradient changes only its center color and its single surrounding color.
				MindFusion.Drawing.PathGradientBrush pgb2 = pgb1.Clone() as MindFusion.Drawing.PathGradientBrush;
				pgb2.CenterColor = System.Drawing.Color.FromArgb(alpha, pgb1.CenterColor.R, pgb1.CenterColor.G, pgb1.CenterColor.B);
				pgb2.SurroundingColor = System.Drawing.Color.FromArgb(alpha, pgb1.SurroundingColor.R, pgb1.SurroundingColor.G, pgb1.SurroundingColor.B);
				return pgb2;
			}
			if (brush is MindFusion.Drawing.HatchBrush)
			{
				MindFusion.Drawing.HatchBrush hb1 = brush as MindFusion.Drawing.HatchBrush;
				MindFusion.Drawing.HatchBrush hb2 = hb1.Clone() as MindFusion.Drawing.HatchBrush;
				hb2.BackgroundColor = System.Drawing.Color.FromArgb(alpha, hb1.BackgroundColor.R, hb1.BackgroundColor.G, hb1.BackgroundColor.B);
				hb2.ForegroundColor = System.Drawing.Color.FromArgb(alpha, hb1.ForegroundColor.R, hb1.ForegroundColor.G, hb1.ForegroundColor.B);
				return hb2;
			}
			return brush;
		}

		/// <summary>
		/// Generates linear gradient brush (see example).
		/// </summary>
		/// <example>
		/// <code>
		/// // yellow to blue, center light green
		/// InternalUtils.LinearGradient(
		///   0, Color.Yellow, 0.5, Color.LightGreen, 1, "Blue")
		/// 
		/// // simple blue to red linear gradient
		/// InternalUtils.LinearGradient(0, "Blue", 1, Color.Red)
		/// </code>
		/// </example>
		public static LinearGradientBrush LinearGradient(params object[] positionsAndColors)
		{
			// Forwards with angle 0. The int 0 binds to the float angle overload, and the array is
			// passed through as its params argument.
			return LinearGradient(0, positionsAndColors);
		}

		/// <summary>
		/// Generates two-color linear gradient from one point to another.
		/// </summary>
		public static LinearGradientBrush LinearGradient(PointF a, PointF b, params object[] positionsAndColors)
		{
			float r = 0, angle = 0;
			// Only the direction from a to b is used; the radius output is ignored.
			Obvebex.MindFusion.Geometry.Geometry2D.Convert.CartesianToPolar(a, b, ref angle, ref r);
		    // The angle is brought into 0..360 and then mirrored with 360 - angle, so 30 becomes
		    // 330 and 90 becomes 270.
		    angle = 360 - ((angle + 360)%360);
			return LinearGradient(angle, positionsAndColors);
		}

		/// <summary>
		/// Generates multi-color linear gradient.
		/// </summary>
		/// <example>
		/// <code>
		/// // yellow to blue, center light green, along 45 degree angle
		/// Brush br = InternalUtils.LinearGradient(45, 
		///   0, Color.Yellow, 0.5, Color.LightGreen, 1, "Blue");
		/// </code>
		/// </example>
		public static LinearGradientBrush LinearGradient(float angle, params object[] positionsAndColors)
		{
			// The two base colors are transparent placeholders; the visible colors come entirely
			// from the blend assigned next.
			LinearGradientBrush b = new LinearGradientBrush(
				Color.Transparent, 
				Color.Transparent, 
				angle);

			b.InterpolationColors = Blend(positionsAndColors);
			return b;
		}

		/// <summary>
		/// Generates multi-color blend.
		/// </summary>
		/// <exception cref="ArgumentNullException">Parameter <paramref name="positionsAndColors"/> is null.</exception>
		/// <exception cref="ArgumentException">Invalid length of <paramref name="positionsAndColors"/> array.</exception>
		/// <exception cref="ArgumentException">There is invalid element (position or value) in <paramref name="positionsAndColors"/> array.</exception>
		/// <example>
		/// <code>
		/// // yellow to blue, center light green
		/// Blend(0, Color.Yellow, 0.5, Color.LightGreen, 1, "Blue")
		/// </code>
		/// </example>
		public static ColorBlend Blend(params object[] positionsAndColors)
		{
			List<float> positions = new List<float>();
			List<Color> colors = new List<Color>();

			// Arguments alternate position, color. Positions go through Convert.ToSingle, so
			// numbers and numeric strings are accepted. An odd count throws when reading the
			// missing color, and an empty list throws at positions[0].
			for (int i = 0; i < positionsAndColors.Length; i += 2)
			{
				positions.Add(Convert.ToSingle(positionsAndColors[i]));
				colors.Add(ToColor(positionsAndColors[i + 1]));
			}
			// The blend is padded to start at 0 and end at 1 by repeating the first and last
			// colors. For example, (0.5, Red) becomes positions 0, 0.5, 1 with Red three times.
			if (positions[0] != 0)
			{
				positions.Insert(0, 0);
				colors.Insert(0, colors[0]);
			}
			if (positions[positions.Count - 1] != 1)
			{
				positions.Add(1);
				colors.Add(colors[colors.Count - 1]);
			}

			ColorBlend b = new ColorBlend();
			b.Positions = positions.ToArray(); // may throw ArgumentException
			b.Colors = colors.ToArray(); // may throw ArgumentException
			return b;
		}

		internal static Color ToColor(object value)
		{
			// Color values pass through; anything else, such as a color name string, goes through
			// ColorConverter.
			if (value is Color)
				return (Color)value;
			ColorConverter c = new ColorConverter();
			return (Color)c.ConvertFrom(value); // may throw ArgumentException
		}

		internal static bool AreClose(float a, float b)
		{
			// Exact equality is checked first. Otherwise the tolerance is relative, (|a| + |b| +
			// 10) * FLT_EPSILON. For example, a and b near 1000 allow a difference of about
			// 2.4e-4, and values near 0 allow about 1.2e-6.
			if (a == b) 
				return true;

			float eps = (Math.Abs(a) + Math.Abs(b) + 10) * FLT_EPSILON;
			float delta = a - b;
			return (-eps < delta) && (eps > delta);
		}

		public static PointF PointAlongLength(float distance, IList<PointF> segments)
		{
			// Walks the polyline, adding up segment lengths until one segment contains distance,
			// then interpolates along it. For example, (0,0), (10,0), (10,10) at distance 15 gives
			// (10, 5).
			float currentLength = 0;
			for (int i = 0; i < segments.Count - 1; i++)
			{
				PointF p1 = segments[i];
				PointF p2 = segments[i + 1];
				float length = Utilities.Distance(p1, p2);

				if (currentLength + length > distance)
				{
					float deltaX = (p2.X - p1.X) / length;
					float deltaY = (p2.Y - p1.Y) / length;
					float remainingLength = distance - currentLength;
					return new PointF(p1.X + deltaX * remainingLength, p1.Y + deltaY * remainingLength);
				}

				currentLength += length;
			}

			// A distance equal to or beyond the total length falls through to the first point, not
			// the last.
			return segments[0];
		}

		internal static double Length(PointF[] straightSegs)
		{
			// Total length of the polyline, summed in double precision.
			double result = 0;
			for (int i = 0; i < straightSegs.Length - 1; i++)
			{
				PointF p1 = straightSegs[i];
				PointF p2 = straightSegs[i + 1];
				double deltaX = p1.X - p2.X;
				double deltaY = p1.Y - p2.Y;
				result += Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
			}
			return result;
		}

		public static float DistanceAlongLength(PointF point, IList<PointF> segments)
		{
			// Inverse of PointAlongLength. It picks the segment whose closest point to point is
			// nearest, then adds the earlier segment lengths to the distance along that segment.
			// For example, (12, 5) on (0,0), (10,0), (10,10) gives 10 + 5 = 15.
			PointF min = new PointF();
			int minSegmentIndex = 0;
			float minDist = float.MaxValue;
			for (int i = 0; i < segments.Count - 1; i++)
			{
				PointF p1 = segments[i];
				PointF p2 = segments[i + 1];
				PointF h = Utilities.DistancePoint(point, p1, p2);
				float dist = Utilities.Distance(h, point);
				if (dist < minDist)
				{
					minDist = dist;
					minSegmentIndex = i;
					min = h;
				}
			}

			float result = Utilities.Distance(segments[minSegmentIndex], min);
			for (int i = 0; i < minSegmentIndex; i++)
				result += Utilities.Distance(segments[i], segments[i + 1]);

			return result;
		}

		internal static T Clone<T>(T value) where T : class, ICloneable
		{
			// Null-safe clone: null stays null, and anything else goes through ICloneable.Clone.
			if (value == null)
				return null;

			return (T)value.Clone();
		}

		internal static bool IsColorEmpty(Color color)
		{
			// Besides Color.Empty, any color whose four ARGB components are all zero counts as
			// empty.
			return color.IsEmpty || (color.A == 0 && color.R == 0 && color.G == 0 && color.B == 0);
		}

		public static float ConvertUnits(float value, MeasureUnit srcUnit, MeasureUnit targetUnit)
		{
			// Conversion is done by MeasureUnit.Convert in double precision and narrowed to float.
			double result = srcUnit.Convert(value, targetUnit, null);
			return (float)result;
		}

		internal static string GetAbsolutePath(string relativePath, string rootPath)
		{
			// Path.Combine returns relativePath unchanged when it is rooted. The Uri and
			// GetFullPath steps then resolve "." and ".." segments into a full local path.
			return System.IO.Path.GetFullPath(new Uri(System.IO.Path.Combine(rootPath, relativePath)).LocalPath);
		}

		internal static string GetRelativePath(string absolutePath, string rootPath)
		{
			Uri targetUri = new Uri(absolutePath);
			// Without the trailing separator, MakeRelativeUri treats the root's last folder as a
			// file name and makes the result relative to its parent.
			if (!rootPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) rootPath += System.IO.Path.DirectorySeparatorChar.ToString();
			Uri rootUri = new Uri(rootPath);

			// The relative URI is unescaped (%20 becomes a space) and its forward slashes become
			// the platform separator. For example, a root of C:\a\b and a target of C:\a\b\c\d.png
			// give c\d.png.
			return Uri.UnescapeDataString(
				rootUri.MakeRelativeUri(targetUri)
					.ToString()
					.Replace('/', System.IO.Path.DirectorySeparatorChar)
				);
		}

		internal static string RelativeToExe(string absolutePath)
		{
			// Paths are made relative to the directory of the process's entry assembly.
			return GetRelativePath(absolutePath, System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
		}

		internal static string AbsoluteFromExe(string relativePath)
		{
			return GetAbsolutePath(relativePath, System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
		}

        /// <summary>
        /// The spacing between adjacent float values at 1.0; AreClose scales it to build its
        /// tolerance.
        /// </summary>
        static float FLT_EPSILON = 1.192092896e-07F;
        internal static bool IsPolygonal(GraphicsPath path)
        {
			// An empty path is not polygonal.
			if (path.PointCount == 0)
				return false;

			// The first point must be a plain start point, type 0.
			if (path.PathTypes[0] != 0)
				return false;

			// http://msdn2.microsoft.com/en-us/library/system.drawing.drawing2d.graphicspath.pathdata.aspx
			// PathPointType.CloseSubpath (0x80) = 128,
			// PathPointType.Line (0x1) = 1,
			// PathPointType.DashMode = (0x10) = 16,
			// PathPointType.PathTypeMask	(0x7)
			for (int i = 1; i < path.PointCount; i++)
			{
				// Only the low three type bits are compared with the line type, so close-subpath
				// and marker flags are allowed. Any Bezier point fails, and so does a second
				// figure, because its start point has type 0.
				if ((path.PathTypes[i] & 7) != 1)
					return false;
			}

			return true;
        }

		/// <summary>
		/// Shared transform passed to Flatten in DrawRoundedPolyline; the shown code never modifies
		/// it.
		/// </summary>
		static Matrix IdentityMatrix = new Matrix();

        static internal PointF DrawRoundedPolyline(IGraphics graphics, Pen pen, Brush brush, PointF[] points, float radius, bool closeUp, float pathThreshold, GraphicsPath aPath)
        {
			// Replaces each interior corner of the polyline with a circular arc tangent to both
			// adjacent segments. It either draws straight away or builds a GraphicsPath, and
			// returns the last point reached so the caller can continue from there. Below the
			// minimum radius, or with two or fewer points, it simply draws the lines (nothing when
			// pen is null) and returns the last point; brush is not used in that case.
			if (radius < Epsilon)
			{
                if (pen != null) graphics.DrawLines(pen, points);
				return points[points.Length-1];
			}

			if (points.Length <= 2)
			{
                if (pen != null) graphics.DrawLines(pen, points);
				return points[points.Length-1];
			}

            // A caller's path is always filled and left to the caller. Otherwise a private path is
            // used only when the pen is wider than pathThreshold, and the pieces are drawn
            // directly when pth is null.
            GraphicsPath pth = aPath != null ? 
                aPath : (((pen != null) ? pen.Width : 0) > pathThreshold ? new GraphicsPath() : null);

			// get two first sequential points that are not equal
			// duplicates are skipped
			PointF B = points[0], C, D, end;


			// find out if the polyline is closed
			// if it is add one more point in the middle
			// of segment that connect first and last points
			// and make that point new first point of the polyline
			// the algorithm assumes that the polyline is not closed
			if (Math.Abs(points[0].X - points[points.Length - 1].X) < Epsilon &&
				Math.Abs(points[0].Y - points[points.Length - 1].Y) < Epsilon)
			{
				// For example, a closed square A,B,C,D,A becomes M,B,C,D,A,M, where M is the
				// midpoint of A-B, so corner A sits between two segments and gets rounded too.
				PointF[] pts = new PointF[points.Length + 1];
				Array.Copy(points, pts, points.Length);
				pts[pts.Length - 1] = new PointF(points[0].X + (points[1].X - points[0].X) / 2, points[0].Y + (points[1].Y - points[0].Y) / 2);
				pts[0] = pts[pts.Length - 1];
				points = pts;
			}



			// C1 is where the next straight piece starts: the first point at first, then the
			// outgoing tangent point of each rounded corner.
			PointF C1 = points[0];


			for (int i = 0; i < points.Length - 2; i++)
			{
				// in 3 point, three are sequential, B is the middle one!
				B = points[i + 1];

				// find points AB and BC
				C = points[i];
				D = points[i + 1];
				end = points[i + 2];
				bool dup = false;
				// Points equal to B that follow it are skipped by advancing i. If that runs off
				// the end, the loop stops without rounding this corner.
				while (Math.Abs(D.X - end.X) + Math.Abs(D.Y - end.Y) < Epsilon)
				{
					// duplicates are skipped
					i++;
					if (i >= points.Length - 2)
					{
						dup = true;
						break;
					}
					end = points[i + 2];
				}

				if (dup)
				{
					break;
				}

                // http://www.w3.org/TR/SVG/paths.html
				// ARC, A - bx, by, radii, rotation, angle, arc flag, sweep flag, dx, dy

                float angleBase = 0, angle_A = 0, angle_C = 0, ang1 = 0;
                // CartesianToPolar fills in the direction first and then the distance, so angle_A
                // and ang1 hold the lengths from B to its previous and next points.
                Geometry.Geometry2D.Convert.CartesianToPolar(B, C, ref angleBase, ref angle_A);
                Geometry.Geometry2D.Convert.CartesianToPolar(B, end, ref angle_C, ref ang1);
                while (angleBase < 0) angleBase += 360;
                while (angle_C < 0) angle_C += 360;
                // Both directions are normalized to 0..360, with angle_C at or above angleBase, so
                // angleAngle, the turn between them, is in 0..360.
                if (angle_C < angleBase) angle_C += 360;

                float angleAngle = angle_C - angleBase;
                // Straight and fully reversed corners get no arc. C1 is not advanced, so the next
                // straight piece starts from the same point.
                if (angleAngle == 0 || angleAngle == 180)
                {
                    continue;
                }
                
                bool swapped = false;
                // An angle over 180 is measured from the other side by swapping the two directions
                // and their lengths, so the corner angle is at most 180. swapped remembers this so
                // the tangent points and the arc direction can be put back.
                if (angleAngle > 180)
                {
                    float tmpAngle = angleBase;
                    angleBase = angle_C;
                    angle_C = tmpAngle;

                    tmpAngle = angle_A;
                    angle_A = ang1;
                    ang1 = tmpAngle;

                    angleAngle = angle_C - angleBase;
                    while (angleAngle < 0) angleAngle += 360;

                    swapped = true;
                }

                // dLen is the distance from B to each tangent point: radius * cos(θ/2) / sin(θ/2)
                // for corner angle θ. For example, a 90-degree corner with radius 4 gives dLen =
                // 4.
                float baseLen = radius;
                float sinA = (float)Math.Sin(Rad(angleAngle / 2));
                float sinB = (float)Math.Sin(Rad(90 - angleAngle / 2));
                float dLen = sinB * baseLen / sinA;

                // dLen is capped at a third of the shorter adjacent segment and at 10, and the
                // radius shrinks to match (baseLen = dLen * tan(θ/2)). For example, 9-long
                // segments at 90 degrees cap dLen at 3, and the radius becomes 3.
                float minLen = Math.Min(angle_A, ang1);
                if (dLen > Math.Min(minLen / 3, 10))
                {
                    dLen = Math.Min(minLen / 3, 10);
                    baseLen = sinA * dLen / sinB;
                }

                PointF connA = new PointF(), connC = new PointF();
                Geometry.Geometry2D.Convert.PolarToCartesian(B, angleBase, dLen, ref connA);
                Geometry.Geometry2D.Convert.PolarToCartesian(B, angle_C, dLen, ref connC);

                // The arc center lies on the corner's bisector at the hypotenuse of dLen and the
                // radius from B.
                float dlen2 = (float)Math.Sqrt(Math.Pow(dLen, 2) + Math.Pow(baseLen, 2));
                PointF newC = new PointF();
                Geometry.Geometry2D.Convert.PolarToCartesian(B, angleBase + angleAngle / 2, dlen2, ref newC);

                float arcAngle = 0, arcLength = 0, arcLast = 0;
                float arc4 = 0;
                // The polar angles of the two tangent points, seen from the arc center, are
                // unwrapped to within 180 degrees of each other and sorted ascending.
                Geometry.Geometry2D.Convert.CartesianToPolar(newC, connA, ref arcAngle, ref arc4);
                Geometry.Geometry2D.Convert.CartesianToPolar(newC, connC, ref arcLast, ref arcLength);
                while (Math.Abs(arcLast - arcAngle) > 180)
                {
                    if (arcLast < arcAngle)
                        arcLast += 360;
                    else
                        arcAngle += 360;
                }
                if (arcLast < arcAngle) { float tmpA = arcLast; arcLast = arcAngle; arcAngle = tmpA; }

                // Swapping back restores connA to the incoming side, so the straight piece from C1
                // ends where the arc begins.
                if (swapped)
                {
                    PointF tmpConn = connA;
                    connA = connC;
                    connC = tmpConn;
                }

                // Into a path, straight pieces shorter than 0.1 in summed x and y distance are
                // left out.
                if (pth != null)
                {
                    // don't draw empty lines - they render badly (?)
                    if (Math.Abs(C1.X - connA.X) + Math.Abs(C1.Y - connA.Y) > 0.1)
                        pth.AddLine(C1, connA);
                }
                else if (pen != null)
                    graphics.DrawLine(pen, C1, connA);

                if (baseLen > 0)
                {
                    // The polar angles are mirrored into the arc's drawing angles with 360 - a,
                    // and the sweep is negative. In the unswapped case the arc starts at the other
                    // end with a positive sweep, reversing the direction of travel.
                    float angleStart = 360 - arcAngle;
                    float angleIncr = -(arcLast - arcAngle);
                    if (!swapped)
                    {
                        angleStart += angleIncr;
                        angleIncr = -angleIncr;
                    }

                    if (pth != null)
                    {
                        // An arc whose bounding square is below Epsilon in size is not added to
                        // the path.
                        if (Math.Abs(baseLen * 2) > Epsilon)
                            pth.AddArc( new RectangleF(
                                newC.X - baseLen, newC.Y - baseLen, baseLen * 2, baseLen * 2),
                                angleStart, angleIncr);
                    }
                    else
                    {
                        if (pen != null)
                            graphics.DrawArc(pen, new RectangleF(
                                newC.X - baseLen, newC.Y - baseLen, baseLen * 2, baseLen * 2),
                                angleStart, angleIncr);
                    }
                }

                // The next straight piece starts at this corner's outgoing tangent point.
                C1 = connC;
			}	// i loop

			// The final straight piece to the last point is added only when closeUp is set.
			// Without it, the polyline ends at C1 and the caller is expected to continue from the
			// returned point.
			if (closeUp)
			{
                if (pth != null)
                {
                    if (Math.Abs(C1.X - points[points.Length - 1].X) + Math.Abs(C1.Y - points[points.Length - 1].Y) > 0.1)
                        pth.AddLine(C1, points[points.Length - 1]);
                }
                else
                {
                    if (pen != null) graphics.DrawLine(pen, C1, points[points.Length - 1]);
                }
			}

            // A private path is flattened with a 0.05 tolerance, then filled, stroked and
            // disposed. A caller-supplied path is left undrawn for the caller to render and
            // dispose.
            if (pth != null && aPath == null)
            {
                pth.Flatten(IdentityMatrix, (float) 0.05f);
                if (brush != null) graphics.FillPath(brush, pth);
                if (pen != null) graphics.DrawPath(pen, pth);
                
                pth.Dispose();
            }

            return C1;
        }




		/// <summary>
		/// Same placement rules as DrawImage, but in layoutRect's own units, with no resolution
		/// scaling and without truncating sizes to whole units. Only the plain Proportional variant
		/// is handled. The other proportional alignments and unlisted values fall to x = y = 0 at
		/// natural size, as does a zero-height layout under Proportional.
		/// </summary>
		public static RectangleF ImageRect(ImageAlign align, RectangleF layoutRect, Size imageSize)
		{
			float x = 0;
			float y = 0;
			float width = imageSize.Width;
			float height = imageSize.Height;

			switch (align)
			{
				case ImageAlign.TopLeft:
					x = layoutRect.Left;
					y = layoutRect.Top;
					break;
				case ImageAlign.BottomLeft:
					x = layoutRect.Left;
					y = layoutRect.Bottom - height;
					break;
				case ImageAlign.TopRight:
					x = layoutRect.Right - width;
					y = layoutRect.Top;
					break;
				case ImageAlign.BottomRight:
					x = layoutRect.Right - width;
					y = layoutRect.Bottom - height;
					break;
				case ImageAlign.Center:
					x = (layoutRect.Right + layoutRect.Left - width) / 2;
					y = (layoutRect.Bottom + layoutRect.Top - height) / 2;
					break;
				case ImageAlign.Top:
					x = layoutRect.X + layoutRect.Width / 2 - width / 2;
					y = layoutRect.Y;
					break;
				case ImageAlign.Bottom:
					x = layoutRect.X + layoutRect.Width / 2 - width / 2;
					y = layoutRect.Bottom - height;
					break;
				case ImageAlign.Left:
					x = layoutRect.X;
					y = layoutRect.Y + layoutRect.Height / 2 - height / 2;
					break;
				case ImageAlign.Right:
					x = layoutRect.Right - width;
					y = layoutRect.Y + layoutRect.Height / 2 - height / 2;
					break;
				case ImageAlign.Proportional:
					float layoutHeight = layoutRect.Bottom - layoutRect.Top;
					if (layoutHeight == 0)
						break;
					float layoutAspect = (layoutRect.Right - layoutRect.Left) / layoutHeight;
					float imageAspect = width / height;
					if (layoutAspect > imageAspect)
					{
						height = layoutHeight;
						width = imageAspect * height;
						x = (layoutRect.Right + layoutRect.Left - width) / 2;
						y = layoutRect.Top;
					}
					else
					{
						width = layoutRect.Right - layoutRect.Left;
						if (imageAspect == 0)
							break;
						height = width / imageAspect;
						x = layoutRect.Left;
						y = (layoutRect.Bottom + layoutRect.Top - height) / 2;
					}
					break;
				case ImageAlign.Stretch:
					width = layoutRect.Right - layoutRect.Left;
					height = layoutRect.Bottom - layoutRect.Top;
					x = layoutRect.Left;
					y = layoutRect.Top;
					break;
				case ImageAlign.Tile:
					x = layoutRect.Left;
					y = layoutRect.Top;
					break;
			}

			// Tile returns one natural-size tile at the layout's top-left.
			return new RectangleF(x, y, width, height);
		}

		/// <summary>
		/// Checks c against a fixed list of single values and inclusive ranges, and returns true
		/// only for listed values. c is a full code point: entries above 0xFFFF can match only when
		/// the caller passes a combined surrogate pair, not a single UTF-16 char.
		/// </summary>
		internal static bool RightToLeftChar(int c)
		    {

		    // The outer test rejects everything below the first listed value and above the last
		    // one before any single entry is checked.
		    if (c >= 0x5be && c <= 0x10b7f)
		    {
		      // The table is split at 0x85e: this branch holds the lower entries, and the else
		      // branch holds one separate value plus every entry from 0xfb1d upward.
		      if (c <= 0x85e)
		      {
		       if (c == 0x5be)
		         return true;
		       if (c == 0x5c0)
		         return true;
		       if (c == 0x5c3)
		         return true;
		       if (c == 0x5c6)
		         return true;
		       if (0x5d0 <= c && c <= 0x5ea)
		         return true;
		       if (0x5f0 <= c && c <= 0x5f4)
		         return true;
		       if (c == 0x608)
		         return true;
		       if (c == 0x60b)
		         return true;
		       if (c == 0x60d)
		         return true;
		       if (c == 0x61b)
		         return true;
		       if (0x61e <= c && c <= 0x64a)
		         return true;
		       if (0x66d <= c && c <= 0x66f)
		         return true;
		       if (0x671 <= c && c <= 0x6d5)
		         return true;
		       if (0x6e5 <= c && c <= 0x6e6)
		         return true;
		       if (0x6ee <= c && c <= 0x6ef)
		         return true;
		       if (0x6fa <= c && c <= 0x70d)
		         return true;
		       if (c == 0x710)
		         return true;
		       if (0x712 <= c && c <= 0x72f)
		         return true;
		       if (0x74d <= c && c <= 0x7a5)
		         return true;
		       if (c == 0x7b1)
		         return true;
		       if (0x7c0 <= c && c <= 0x7ea)
		         return true;
		       if (0x7f4 <= c && c <= 0x7f5)
		         return true;
		       if (c == 0x7fa)
		         return true;
		       if (0x800 <= c && c <= 0x815)
		         return true;
		       if (c == 0x81a)
		         return true;
		       if (c == 0x824)
		         return true;
		       if (c == 0x828)
		         return true;
		       if (0x830 <= c && c <= 0x83e)
		         return true;
		       if (0x840 <= c && c <= 0x858)
		         return true;
		       if (c == 0x85e)
		         return true;
		      }
		      else
		      {
		       // The single value between the two groups is checked on its own before the upper
		       // group's lower bound.
		       if (c == 0x200f)
		         return true;
		       if (c >= 0xfb1d)
		       {
		        if (c == 0xfb1d)
		          return true;
		        if (0xfb1f <= c && c <= 0xfb28)
		          return true;
		        if (0xfb2a <= c && c <= 0xfb36)
		          return true;
		        if (0xfb38 <= c && c <= 0xfb3c)
		          return true;
		        if (c == 0xfb3e)
		          return true;
		        if (0xfb40 <= c && c <= 0xfb41)
		          return true;
		        if (0xfb43 <= c && c <= 0xfb44)
		          return true;
		        if (0xfb46 <= c && c <= 0xfbc1)
		          return true;
		        if (0xfbd3 <= c && c <= 0xfd3d)
		          return true;
		        if (0xfd50 <= c && c <= 0xfd8f)
		          return true;
		        if (0xfd92 <= c && c <= 0xfdc7)
		          return true;
		        if (0xfdf0 <= c && c <= 0xfdfc)
		          return true;
		        if (0xfe70 <= c && c <= 0xfe74)
		          return true;
		        if (0xfe76 <= c && c <= 0xfefc)
		          return true;
		        if (0x10800 <= c && c <= 0x10805)
		          return true;
		        if (c == 0x10808)
		          return true;
		        if (0x1080a <= c && c <= 0x10835)
		          return true;
		        if (0x10837 <= c && c <= 0x10838)
		          return true;
		        if (c == 0x1083c)
		          return true;
		        if (0x1083f <= c && c <= 0x10855)
		          return true;
		        if (0x10857 <= c && c <= 0x1085f)
		          return true;
		        if (0x10900 <= c && c <= 0x1091b)
		          return true;
		        if (0x10920 <= c && c <= 0x10939)
		          return true;
		        if (c == 0x1093f)
		          return true;
		        if (c == 0x10a00)
		          return true;
		        if (0x10a10 <= c && c <= 0x10a13)
		          return true;
		        if (0x10a15 <= c && c <= 0x10a17)
		          return true;
		        if (0x10a19 <= c && c <= 0x10a33)
		          return true;
		        if (0x10a40 <= c && c <= 0x10a47)
		          return true;
		        if (0x10a50 <= c && c <= 0x10a58)
		          return true;
		        if (0x10a60 <= c && c <= 0x10a7f)
		          return true;
		        if (0x10b00 <= c && c <= 0x10b35)
		          return true;
		        if (0x10b40 <= c && c <= 0x10b55)
		          return true;
		        if (0x10b58 <= c && c <= 0x10b72)
		          return true;
		        if (0x10b78 <= c && c <= 0x10b7f)
		          return true;
		       }
		      }
		    }
		    // Any value that matched no entry, including those inside the outer bounds but between
		    // listed ranges, returns false.
		    return false;
		   }
	}
}
