using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Obvebex.MindFusion.Drawing;
using Brush = System.Drawing.Brush;
using Pen = System.Drawing.Pen;

namespace Obvebex.MindFusion
{
	/// <summary>
	/// Provides helper methods for coordinate conversion, drawing, geometry and file handling.
	/// </summary>
	public sealed class Utilities
	{
		/// <summary>
		/// The private constructor blocks instances; all members are static.
		/// </summary>
		private Utilities(){}

		// helper
		private static PointF[] CornerPoints(RectangleF rect)
		{
			var p1 = new PointF(rect.Left, rect.Top);
			var p2 = new PointF(rect.Right, rect.Top);
			var p3 = new PointF(rect.Right, rect.Bottom);
			var p4 = new PointF(rect.Left, rect.Bottom);
			return new PointF[] {p1, p2, p3, p4};
		}

        ///////////////////////////////////////////////////////////
		// Drawing

		/// <summary>
		/// Converts a rectangle from one coordinate space to another.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="r"></param>
		/// <param name="destSpace"></param>
		/// <param name="srcSpace"></param>
		/// <returns></returns>
		public static RectangleF TransformRect(Graphics g, Rectangle r, 
			CoordinateSpace destSpace, CoordinateSpace srcSpace)
		{	// helper
			PointF[] points = CornerPoints(r);

			// transform the points
			g.TransformPoints(destSpace, srcSpace, points);

			// return rect containing points
			return RectangleF.FromLTRB(points[0].X, points[0].Y, 
				points[2].X, points[2].Y);
		}

		/// <summary>
		/// Converts a rectangle from one coordinate space to another.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="r"></param>
		/// <param name="destSpace"></param>
		/// <param name="srcSpace"></param>
		/// <returns></returns>
		public static RectangleF TransformRect(Graphics g, RectangleF r, 
			CoordinateSpace destSpace, CoordinateSpace srcSpace)
		{	// helper
			PointF[] points = CornerPoints(r);

			// transform the points
			g.TransformPoints(destSpace, srcSpace, points);

			// return rect containing points
			return RectangleF.FromLTRB(points[0].X, points[0].Y, 
				points[2].X, points[2].Y);
		}

		/// <summary>
		/// Transforms a document coordinate pt into its device coordinates equivalent.
		/// </summary>
		/// <param name="graphics">Graphics object.</param>
		/// <param name="docPt">Point in document coordinates.</param>
		/// <returns>Point in device coordinates.</returns>
		public static Point DocToDevice(IGraphics graphics, PointF docPt)
		{
			PointF[] points = new PointF[]{new PointF(docPt.X, docPt.Y)};
			
			graphics.TransformPoints(CoordinateSpace.Device, CoordinateSpace.World, points);
			
			// The point is rounded to the nearest pixel, while the ref overload and the rectangle
			// overloads truncate toward zero.
			return new Point((int)Math.Round(points[0].X), (int)Math.Round(points[0].Y));
		}

		/// <summary>
		/// Converts document units into device units
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="docPt"></param>
		/// <returns></returns>
		public static PointF DocToDeviceF(IGraphics graphics, PointF docPt)
		{
			PointF[] points = new PointF[]{docPt};
			
			graphics.TransformPoints(CoordinateSpace.Device, CoordinateSpace.World, points);
			return points[0];
		}

		/// <summary>
		/// Converts document units into device units
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="size"></param>
		/// <returns></returns>
		public static SizeF DocToDeviceF(IGraphics graphics, SizeF size)
		{
			PointF[] points = new PointF[]{new PointF(0,0), new PointF(size.Width, size.Height)};
			
			graphics.TransformPoints(CoordinateSpace.Device, CoordinateSpace.World, points);
			// A size maps as the difference of two transformed points, so translation cancels. For
			// example, at 2x zoom with an offset of 10, (0,0)→(10,10) and (3,4)→(16,18) give a
			// size of 6 by 8.
			return new SizeF(points[1].X - points[0].X, points[1].Y - points[0].Y);
		}

		/// <summary>
		/// Converts document units into device units
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="docX"></param>
		/// <param name="docY"></param>
		/// <param name="devX"></param>
		/// <param name="devY"></param>
		public static void DocToDevice(IGraphics graphics, float docX, float docY, 
			ref int devX, ref int devY)
		{
			PointF[] points = new PointF[]{new PointF(docX, docY)};
			
			graphics.TransformPoints(CoordinateSpace.Device, CoordinateSpace.World, points);
			devX = (int)points[0].X;
			devY = (int)points[0].Y;
		}

		/// <summary>
		/// Converts a rectangle from document to device coordinate spaces.
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="r"></param>
		/// <returns></returns>
		public static Rectangle DocToDevice(IGraphics graphics, RectangleF r)
		{	// helper
			PointF[] points = CornerPoints(r);

			// transform
			graphics.TransformPoints(CoordinateSpace.Device, 
				CoordinateSpace.World, points);
			
			// return
			return Rectangle.FromLTRB((int)points[0].X, (int)points[0].Y, 
				(int)points[2].X, (int)points[2].Y);
		}

		/// <summary>
		/// Converts a rectangle from document to device coordinate spaces.
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="r"></param>
		/// <returns></returns>
		public static Rectangle DocToDevice(Obvebex.MindFusion.Drawing.IGraphics graphics, Rectangle r)
		{	// helper
			Point[] points = new Point[4];
			points[0].X = r.Left;
			points[0].Y = r.Top;
			points[1].X = r.Right;
			points[1].Y = r.Top;
			points[2].X = r.Right;
			points[2].Y = r.Bottom;
			points[3].X = r.Left;
			points[3].Y = r.Bottom;

			// transform
			graphics.TransformPoints(CoordinateSpace.Device, 
				CoordinateSpace.World, points);
			
			// return
			return Rectangle.FromLTRB(points[0].X, points[0].Y, 
				points[2].X, points[2].Y);
		}

		/// <summary>
		/// Converts a rectangle from device to document coordinate spaces.
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="r"></param>
		/// <returns></returns>
		public static RectangleF DeviceToDoc(Obvebex.MindFusion.Drawing.IGraphics graphics, Rectangle r)
		{	// helper
			PointF[] points = new PointF[4];
			points[0].X = r.Left;
			points[0].Y = r.Top;
			points[1].X = r.Right;
			points[1].Y = r.Top;
			points[2].X = r.Right;
			points[2].Y = r.Bottom;
			points[3].X = r.Left;
			points[3].Y = r.Bottom;

			// transform
			graphics.TransformPoints(CoordinateSpace.World, CoordinateSpace.Device, points);

			// Elements[1] and [2] are the shear/rotation terms. When both are zero the corners
			// stay axis-aligned and plain LTRB works; otherwise the size is taken from edge
			// lengths, anchored at the transformed top-left corner.
			if(graphics.Transform.Elements[1] == 0 &&
				graphics.Transform.Elements[2] == 0)
				return RectangleF.FromLTRB(points[0].X, points[0].Y, points[2].X, points[2].Y);

			float width = (float)Math.Sqrt(Math.Pow(points[1].X - points[0].X, 2) + 
				Math.Pow(points[1].Y - points[0].Y, 2));
			float height = (float)Math.Sqrt(Math.Pow(points[2].X - points[1].X, 2) + 
				Math.Pow(points[2].Y- points[1].Y, 2));

			return new RectangleF(points[0], new SizeF(width, height));
		}


		/// <summary>
		/// Converts a rectangle from device to document coordinate spaces.
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="r"></param>
		/// <returns></returns>
		public static RectangleF DeviceToDoc(Obvebex.MindFusion.Drawing.IGraphics graphics, RectangleF r)
		{	// helper
			PointF[] points = CornerPoints(r);

			// transform
			graphics.TransformPoints(CoordinateSpace.World, CoordinateSpace.Device, points);
			
			// Same axis-aligned shortcut as the Rectangle overload; under rotation the result is
			// an unrotated box built from the true edge lengths.
			if(graphics.Transform.Elements[1] == 0 &&
				graphics.Transform.Elements[2] == 0)
				return RectangleF.FromLTRB(points[0].X, points[0].Y, points[2].X, points[2].Y);

			float width = (float)Math.Sqrt(Math.Pow(points[1].X - points[0].X, 2) + 
				Math.Pow(points[1].Y - points[0].Y, 2));
			float height = (float)Math.Sqrt(Math.Pow(points[2].X - points[1].X, 2) + 
				Math.Pow(points[2].Y- points[1].Y, 2));

			return new RectangleF(points[0], new SizeF(width, height));
		}


        /// <summary>
        /// Converts a point from device to document coordinate spaces using the current Graphics transform.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="devX"></param>
        /// <param name="devY"></param>
        public static PointF DeviceToDoc(IGraphics graphics, float devX, float devY)
        {
            PointF[] points = new PointF[] { new PointF(devX, devY) };

            graphics.TransformPoints(CoordinateSpace.World, CoordinateSpace.Device, points);
            
            return points[0];
        }

		/// <summary>
		/// Converts a point from device to document coordinate spaces using the
		/// graphics context.
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="devPoint"></param>
		/// <returns></returns>
		public static PointF DeviceToDoc(IGraphics graphics, PointF devPoint)
		{	// helper
			PointF[] points = new PointF[]{new PointF(devPoint.X, devPoint.Y)};

			// transform
			graphics.TransformPoints(CoordinateSpace.World, CoordinateSpace.Device, points);
			
			// return
			return points[0];
		}

		// Converts a length value expressed in device coordinates into document coordinates.
		public static float DeviceToDocLen(Graphics graphics, int len)
		{	// helper
			PointF[] points = new PointF[2];
			points[0].X = 0; points[0].Y = 0; 
			points[1].X = len;
			points[1].Y = 0;

			// transform
			graphics.TransformPoints(CoordinateSpace.World, 
				CoordinateSpace.Device, points);
			// Without rotation a device length maps to a horizontal offset only; otherwise the
			// Euclidean length is used. For example, at 2x zoom a length of 1 device pixel becomes
			// 0.5 document units.
			if(points[0].Y == points[1].Y)
				return Math.Abs(points[1].X - points[0].X);
			else
				return Distance(points[0], points[1]);
		}

		// Converts a length value expressed in device coordinates into document coordinates.
		public static float DeviceToDocLen(IGraphics graphics, int len)
		{	// helper
			PointF[] points = new PointF[2];
			points[0].X = 0; points[0].Y = 0; 
			points[1].X = len;
			points[1].Y = 0;

			// transform
			graphics.TransformPoints(CoordinateSpace.World, 
				CoordinateSpace.Device, points);
			if(points[0].Y == points[1].Y)
				return Math.Abs(points[1].X - points[0].X);
			else
				return Distance(points[0], points[1]);
		}

		// helper
		public static float AdjustPenWidth(float penWidth, IGraphics graphics)
		{
			// Width 0 means a one-device-pixel line. It is converted to document units so the line
			// keeps a visible width at any zoom, and only for GdiGraphics.
			if(penWidth == 0 && graphics is GdiGraphics)
				penWidth = Utilities.DeviceToDocLen(graphics, 1);
			return penWidth;
		}

		// helper
		public static Pen NewPen(Color color, float width, IGraphics graphics)
		{	// adjust pen to draw thin lines
			if(width == 0 && graphics is GdiGraphics)
				width = Utilities.DeviceToDocLen(graphics, 1);
			return new Pen(color, width);
		}

		// helper
		public static Pen NewPen(Brush brush, float width, IGraphics graphics)
		{	// adjust pen to draw thin lines
			if(width == 0 && graphics is GdiGraphics)
				width = Utilities.DeviceToDocLen(graphics, 1);
			return new Pen(brush, width);
		}

		// helper
		public static Pen NewPen(Color color, float width, Graphics graphics)
		{	// adjust pen to draw thin lines
			// Here any non-null Graphics gets the one-pixel conversion, while the IGraphics
			// overloads limit it to GdiGraphics.
			if(width == 0 && graphics != null)
				width = Utilities.DeviceToDocLen(graphics, 1);
			return new Pen(color, width);
		}

		// helper
		public static Pen NewPen(Brush brush, float width, Graphics graphics)
		{	// adjust pen to draw thin lines
			if(width == 0 && graphics != null)
				width = Utilities.DeviceToDocLen(graphics, 1);
			return new Pen(brush, width);
		}

		/// <summary>
		/// Helper
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="pict"></param>
		/// <param name="rect"></param>
		/// <param name="imageAlign"></param>
		public static void DrawImage(IGraphics graphics, Image pict, 
			RectangleF rect, ImageAlign imageAlign)
		{
			DrawImage(graphics, pict, rect, imageAlign, 0, PointF.Empty);
		}

		/// <summary>
		/// Helper
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="pict"></param>
		/// <param name="rect"></param>
		/// <param name="imageAlign"></param>
		/// <param name="rotationAngle"></param>
		/// <param name="pivot"></param>
		public static void DrawImage(IGraphics graphics, Image pict, 
			RectangleF rect, ImageAlign imageAlign, float rotationAngle, PointF pivot)
		{
			DrawImage(graphics, pict, rect, imageAlign, rotationAngle, pivot, RectangleF.Empty);
		}

		/// <summary>
		/// Helper
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="pict"></param>
		/// <param name="rect"></param>
		/// <param name="imageAlign"></param>
		/// <param name="rotationAngle"></param>
		/// <param name="pivot"></param>
		/// <param name="clip"></param>
		public static void DrawImage(IGraphics graphics, Image pict, 
			RectangleF rect, ImageAlign imageAlign, float rotationAngle, PointF pivot, RectangleF clip)
		{
			DrawImage(graphics, pict, rect, imageAlign, rotationAngle, pivot, clip, 1f);
		}

		/// <summary>
		/// Helper
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="pict"></param>
		/// <param name="rect"></param>
		/// <param name="imageAlign"></param>
		/// <param name="rotationAngle"></param>
		/// <param name="pivot"></param>
		/// <param name="clip"></param>
		public static void DrawImage(IGraphics graphics, Image pict, 
			RectangleF rect, ImageAlign imageAlign, float rotationAngle, PointF pivot, RectangleF clip, float scale)
		{
			ImageAlign i_align = imageAlign;
			float x = 0, y = 0, l = 0, t = 0;
			// The natural image size in device pixels is its pixel count divided by its own DPI
			// and multiplied by the target DPI and scale. For example, 96 px at 96 dpi on a 192
			// dpi target with scale 1 gives 192.
			RectangleF picSizeRc = RectangleF.FromLTRB(0, 0, 
				pict.Size.Width/(float)pict.HorizontalResolution*graphics.DpiX*scale,
				pict.Size.Height/pict.VerticalResolution*graphics.DpiY*scale);
            
			// convert to doc coords
			picSizeRc = DeviceToDoc(graphics, picSizeRc);

			// width and height of the picture
			float w = picSizeRc.Width;
            float h = picSizeRc.Height;
            
		    PointF ptPictureDev; PointF ptPictureDoc;
			switch(i_align)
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
					x = (rect.Right + rect.Left - w)/2;
					y = (rect.Bottom + rect.Top - h)/2;
					break;
				case ImageAlign.TopCenter:
					x = rect.X + rect.Width/2 - w/2;
					y = rect.Y;
					break;
				case ImageAlign.BottomCenter:
					x = rect.X + rect.Width/2 - w/2;
					y = rect.Bottom - h;
					break;
				case ImageAlign.MiddleLeft:
					x = rect.X;
					y = rect.Y + rect.Height/2 - h/2;
					break;
				case ImageAlign.MiddleRight:
					x = rect.Right - w;
					y = rect.Y + rect.Height/2 - h/2;
					break;
				case ImageAlign.Fit:
				case ImageAlign.FitLeft:
				case ImageAlign.FitTop:
				case ImageAlign.FitRight:
				case ImageAlign.FitBottom:
				{	
					float rectHeight = rect.Bottom-rect.Top;
					float rectWidth = rect.Right-rect.Left;
					// A zero-height rectangle leaves x, y at 0 and w, h at the natural size.
					if(rectHeight == 0)
						break;
					float r1 = rectWidth/rectHeight;
					double aux1 = w/(double)h;
					float r2 = (float)aux1;
					// A rectangle relatively wider than the image means height is the limit and
					// the image is centered horizontally; otherwise width is the limit. Sizes are
					// truncated to whole units.
					if(r1 > r2)
					{	
						h = (int)rectHeight;
						w = (int)(r2*h);
						y = rect.Top;
						x = (rect.Right+rect.Left-w)/2f;
						if(imageAlign == ImageAlign.FitLeft)
							x = rect.Left;
						if(imageAlign == ImageAlign.FitRight)
							x = rect.Right - w;
					}
					else
					{	
						w = (int)(rectWidth);
						// A zero image aspect would divide by zero; the step stops with h
						// unchanged.
						if(r2 == 0)
							break;
						aux1 = w/r2;
						h = (int)aux1;
						x = rect.Left;
						y = (rect.Bottom+rect.Top-h)/2f;
						if(imageAlign == ImageAlign.FitTop)
							y = rect.Top;
						if(imageAlign == ImageAlign.FitBottom)
							y = rect.Bottom - h;
					}
				}break;
				case ImageAlign.Stretch:
					w = rect.Right - rect.Left;
					h = rect.Bottom - rect.Top;
					x = rect.Left;
					y = rect.Top;
					break;
				case ImageAlign.Tile:
					x = rect.Left;
					y = rect.Top;
					// Tile counts are rounded up by truncating and adding one, so the last row and
					// column may overflow rect; any clipping is left to the caller.
					l = (int)(((rect.Right - rect.Left)/(float)w)) + 1;
					t = (int)(((rect.Bottom - rect.Top)/(float)h)) + 1;
					break;
			}
			
			// convert back to device coords
			ptPictureDev = DocToDevice(graphics,
				new PointF(x, y));
			
			// snap to pixels, otherwise there will be artifacts
			// when zoom is applied
			ptPictureDoc = DeviceToDoc(graphics, ptPictureDev);
            x = ptPictureDoc.X; 
            y = ptPictureDoc.Y;
            
                        
			if(i_align != ImageAlign.Tile)
			{
				if(rotationAngle != 0)
				{
					// The rotation about the pivot is undone after drawing in reverse, so the
					// caller's transform is restored on the normal path. An exception from
					// DrawImage would leave it rotated.
					graphics.TranslateTransform(pivot.X, pivot.Y);
					graphics.RotateTransform(rotationAngle);
					graphics.TranslateTransform(-pivot.X, -pivot.Y);
				}
				
				Region oldClip = null;

				if(!clip.IsEmpty)
				{
					// The previous clip is restored after drawing, and the temporary clip region
					// is disposed first.
					oldClip = graphics.Clip;
					graphics.SetClip(clip, CombineMode.Intersect);
				}
				
				graphics.DrawImage(pict, x, y, w, h);

				if(!clip.IsEmpty)
				{
					if(graphics.Clip != null)
						graphics.Clip.Dispose();
					graphics.Clip = oldClip;
				}
				
				if(rotationAngle != 0)
				{
					graphics.TranslateTransform(pivot.X, pivot.Y);
					graphics.RotateTransform(-rotationAngle);
					graphics.TranslateTransform(-pivot.X, -pivot.Y);
				}
			}
			else
			{
				// Tiles use the ceiling of the device size and PageScale instead of scale, so
				// adjacent tiles overlap by less than a pixel rather than leaving gaps.
				RectangleF pictSizeRc = RectangleF.FromLTRB(0, 0, 
					(float)Math.Ceiling(pict.Size.Width/(float)pict.HorizontalResolution*
					graphics.DpiX * graphics.PageScale),
					(float)Math.Ceiling(pict.Size.Height/(float)pict.VerticalResolution*
					graphics.DpiY * graphics.PageScale));

				pictSizeRc = DeviceToDoc(graphics, pictSizeRc);
				float cw = pictSizeRc.Width;
				float ch = pictSizeRc.Height;

				if(rotationAngle != 0)
				{
					graphics.TranslateTransform(pivot.X, pivot.Y);
					graphics.RotateTransform(rotationAngle);
					graphics.TranslateTransform(-pivot.X, -pivot.Y);
				}
				for(int i = 0; i < l; i++)
				{
					for(int j = 0; j < t; j++)
						graphics.DrawImage(pict, x + i * cw, y + j * ch, cw, ch);
				}
				if(rotationAngle != 0)
				{
					graphics.TranslateTransform(pivot.X, pivot.Y);
					graphics.RotateTransform(-rotationAngle);
					graphics.TranslateTransform(-pivot.X, -pivot.Y);
				}
			}
		}

		#region Geometry

		public static bool PointInSegment(PointF pt, PointF sgm1, PointF sgm2)
		{	// helper
			RectangleF rc = RectangleF.FromLTRB(Math.Min(sgm1.X, sgm2.X),
				Math.Min(sgm1.Y, sgm2.Y), Math.Max(sgm1.X, sgm2.X), 
				Math.Max(sgm1.Y, sgm2.Y));

			// return
			if(pt.X >= rc.Left && pt.X <= rc.Right && 
				pt.Y >= rc.Top && pt.Y <= rc.Bottom)
			{
				// Axis-aligned segments are tested by exact equality; a diagonal one uses the
				// cross-product collinearity test inside the bounding box. Float input rarely hits
				// it exactly except at the end points.
				if(sgm1.X == sgm2.X)
				{
					return pt.X == sgm1.X;
				}
				else if(sgm1.Y == sgm2.Y)
				{
					return pt.Y == sgm1.Y;
				}
				else if(pt.Equals(sgm1)){
					return true;
				}
				else if(pt.Equals(sgm2)){
					return true;
				}
				else
				{
					return (pt.X - sgm1.X) * (sgm2.Y - sgm1.Y) == 
						(pt.Y - sgm1.Y) * (sgm2.X - sgm1.X);
				}
			}
			else
				return false;
		}

		public static bool PointInEllipse(PointF pt, RectangleF rc)
		{	// helper
			RectangleF r = NormalizeRect(rc);

			// width and height of the ellipse
			float w = (r.Right - r.Left) / 2;
			float h = (r.Bottom - r.Top) / 2;

			// pt
			PointF pt1 = new PointF(pt.X - (r.Left + r.Right) / 2, 
									pt.Y - (r.Top + r.Bottom) / 2);

			// is in ellipse
			return pt1.X * pt1.X / (w * w) + pt1.Y * pt1.Y / (h * h) <= 1.0f;
		}

		// helper
		public static bool PointInPolygon(PointF[] poly, PointF ptTest)
		{	// helper
			RectangleF rect = new RectangleF(0,0,0,0);
			int i;
			PointF lp;
			int nRayIntersections = 0;

			// in bounding box?
			if (!PointInPolyRect(poly, ptTest, ref rect))
				return false;

			// right boundary of bounding box is left-most possible ray endpoint.
			lp = ptTest;
			// The ray runs horizontally to the right, ending 50 units past the bounding box so it
			// clears every edge.
			lp.X = rect.Right + 50;

			for (i = 0; i < poly.Length - 1; i++)
			{
				if (PointInSegment(ptTest, poly[i], poly[i + 1]))
					return true;
				if (Intersect(ptTest, lp, poly[i], poly[i + 1]))
					nRayIntersections++;
			}
			// The closing edge from the last vertex back to the first is tested separately. A
			// point on any edge counts as inside.
			if (PointInSegment(ptTest, poly[poly.Length - 1], poly[0]))
				return true;
			if (Intersect(ptTest, lp, poly[poly.Length - 1], poly[0]))
				nRayIntersections++;

			// Even-odd rule: an odd crossing count means inside.
			return (nRayIntersections % 2 > 0);
		}

		// helper
		public static bool PointInPolyRect(PointF[] poly, PointF ptTest, ref RectangleF rBound)
		{	// helper
			float xmin, ymin, xmax, ymax;
			// The int limits only seed min and max. An empty poly leaves an inverted box, and
			// PointInPolygon would then index poly[-1].
			xmin = ymin = int.MaxValue;
			xmax = ymax = int.MinValue;

			for (int i = 0; i < poly.Length; i++)
			{
				PointF pt = poly[i];
				if (pt.X < xmin)
					xmin = pt.X;
				if (pt.X > xmax)
					xmax = pt.X;
				if (pt.Y < ymin)
					ymin = pt.Y;
				if (pt.Y > ymax)
					ymax = pt.Y;
			}
			rBound.X = xmin;
			rBound.Y = ymin;
			rBound.Width = xmax - xmin;
			rBound.Height = ymax - ymin;
			return PointInRect(ptTest, rBound);
		}

		/// <summary>
		/// Helper
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public static PointF AddPoints(PointF p1, PointF p2)
		{	// return
			return new PointF(p1.X + p2.X, p1.Y + p2.Y);
		}

		/// <summary>
		/// Line segments intersection helper
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <param name="p3"></param>
		/// <param name="p4"></param>
		/// <returns></returns>
		public static bool Intersect(PointF p1, PointF p2, PointF p3, PointF p4)
		{	// helpers
			int p1p2p3 = Ccw(p1, p2, p3), p1p2p4 = Ccw(p1, p2, p4);
			int p3p4p1 = Ccw(p3, p4, p1), p3p4p2 = Ccw(p3, p4, p2);

			// return
			return (p1p2p3 * p1p2p4 <= 0) && !(p3p4p1 * p3p4p2 > 0);
		}

		// helper
		public static int Ccw(PointF p0, PointF p1, PointF p2)
		{	// helper
			float dx1 = p1.X - p0.X;
			float dx2 = p2.X - p0.X;
			float dy1 = p1.Y - p0.Y;
			float dy2 = p2.Y - p0.Y;

			// return
			return (dx1*dy2 > dy1*dx2) ? 1 : -1; // clockwise = 1, counterclockwise = -1
		}

		// Helper
		public static PointF LineIntersect(PointF m1, PointF m2,
			PointF n1, PointF n2)
		{	// helper
			// float.MinValue in both coordinates marks no intersection: parallel verticals, or
			// equal slopes in the regular case.
			PointF ptIntr = new PointF(float.MinValue, float.MinValue);

			// check special cases first
			if(m1.X == m2.X && n1.X == n2.X)
				return ptIntr;	// lines are parallel, no intersection point

			// helpers
			float Am = 0, Bm = 0, An = 0, Bn = 0;
			
			if(m1.X == m2.X)
			{	
				Am = (n1.Y - n2.Y) / (n1.X - n2.X);
				Bm = (n1.X * n2.Y - n2.X * n1.Y) / (n1.X - n2.X);
				ptIntr.X = m1.X;
				ptIntr.Y = Am * ptIntr.X + Bm;
				return ptIntr;
			}
			else if(n1.X == n2.X)
			{ 
				An = (m1.Y - m2.Y) / (m1.X - m2.X);
				Bn = (m1.X * m2.Y - m2.X * m1.Y) / (m1.X - m2.X);
				ptIntr.X = n1.X;
				ptIntr.Y = An * ptIntr.X + Bn;
				return ptIntr;
			}

			// regular case, calculate intersection
			Am = (m1.Y - m2.Y) / (m1.X - m2.X);
			Bm = (m1.X * m2.Y - m2.X * m1.Y) / (m1.X - m2.X);
			An = (n1.Y - n2.Y) / (n1.X - n2.X);
			Bn = (n1.X * n2.Y - n2.X * n1.Y) / (n1.X - n2.X);
			if(Am != An)
			{
				ptIntr.X = (Bn - Bm) / (Am - An);
				ptIntr.Y = Am * (Bn - Bm) / (Am - An) + Bm;
			}
			return ptIntr;
		}


		public static PointD LineIntersect(PointD m1, PointD m2, PointD n1, PointD n2)
		{	// helper
			PointD ptIntr = new PointD(double.MinValue, double.MinValue);

			// check special cases first
			if(m1.X == m2.X && n1.X == n2.X)
				return ptIntr;	// lines are parallel, no intersection point

			// helpers
			double Am = 0, Bm = 0, An = 0, Bn = 0;
			
			if(m1.X == m2.X)
			{	
				Am = (n1.Y - n2.Y) / (n1.X - n2.X);
				Bm = (n1.X * n2.Y - n2.X * n1.Y) / (n1.X - n2.X);
				ptIntr.X = m1.X;
				ptIntr.Y = Am * ptIntr.X + Bm;
				return ptIntr;
			}
			else if(n1.X == n2.X)
			{ 
				An = (m1.Y - m2.Y) / (m1.X - m2.X);
				Bn = (m1.X * m2.Y - m2.X * m1.Y) / (m1.X - m2.X);
				ptIntr.X = n1.X;
				ptIntr.Y = An * ptIntr.X + Bn;
				return ptIntr;
			}

			// regular case, calculate intersection
			Am = (m1.Y - m2.Y) / (m1.X - m2.X);
			Bm = (m1.X * m2.Y - m2.X * m1.Y) / (m1.X - m2.X);
			An = (n1.Y - n2.Y) / (n1.X - n2.X);
			Bn = (n1.X * n2.Y - n2.X * n1.Y) / (n1.X - n2.X);
			if(Am != An)
			{
				ptIntr.X = (Bn - Bm) / (Am - An);
				ptIntr.Y = Am * (Bn - Bm) / (Am - An) + Bm;
			}
			return ptIntr;
		}

		/// <summary>
		/// Returns a point P2 such that P, P2 and projection of P on the line between
		/// linePoint1 and linePoint2 lie on a line that is perpedicular to the line
		/// between linePoint1 and linePoints, and the segment P, P2 is bisected by the
		/// line between linePoints1 and linePoints2.
		/// </summary>
		/// <param name="linePoint1">First point of the line.</param>
		/// <param name="linePoint2">Second point of the line.</param>
		/// <param name="p">Given point, for which symmetric point is needed.</param>
		/// <returns>Symmetric point.</returns>
		internal static PointF GetSymmetricPoint(PointF linePoint1, 
			PointF linePoint2, PointF p)
		{
			PointF p2 = LineIntersectNaN(linePoint1, linePoint2, 
				p, Add(p, Perpendicular(Subtract(linePoint1, linePoint2))));
			// Reflection: p2 is the foot of the perpendicular from p, and p + 2*(p2 - p) mirrors p
			// across the line.
			return Add(p2, Subtract(p2, p));
		}

		/// <summary>
		/// Subtracts the values of two points.
		/// </summary>
		/// <param name="p1">First point.</param>
		/// <param name="p2">Second point.</param>
		/// <returns>Difference between two points.</returns>
		private static Vector Subtract(PointF p1, PointF p2)
		{
			return new Vector(p1.X - p2.X, p1.Y - p2.Y);
		}

		/// <summary>
		/// Adds a vector to given point and returns the result.
		/// </summary>
		/// <param name="p">Point.</param>
		/// <param name="v">Vector.</param>
		/// <returns>Result of adding the vector to the given point.</returns>
		private static PointF Add(PointF p, Vector v)
		{
			return new PointF(p.X + v.X, p.Y + v.Y);
		}

		/// <summary>
		/// Get a vector perpendicular to the given one.
		/// </summary>
		/// <param name="v">Vector.</param>
		/// <returns>Perpendicular vector.</returns>
		private static Vector Perpendicular(Vector v)
		{
			return Left(v);
		}

		/// <summary>
		/// Left vector.
		/// </summary>
		/// <param name="v">Vector.</param>
		/// <returns>v rotated on 90grad CCW.</returns>
		private static Vector Left(Vector v)
		{
			return new Vector(v.Y, -v.X);
		}

		/// <summary>
		/// Structure describing a vector in two-dimensional space.
		/// </summary>
		private struct Vector
		{
			/// <summary>			
			/// X component of the vector.
			/// </summary>
			public float X;

			/// <summary>
			/// Y component of the vector.
			/// </summary>
			public float Y;

			/// <summary>
			/// Initializes the vector with given coordinates.
			/// </summary>
			/// <param name="x">X component.</param>
			/// <param name="y">Y component.</param>
			public Vector(float x, float y)
			{
				this.X = x;
				this.Y = y;
			}
		}

		public static PointF LineIntersectNaN(PointF m1, PointF m2,
			PointF n1, PointF n2)
		{	// helper
			PointF ptIntr = new PointF(float.NaN, float.NaN);

			// check special cases first
			if(m1.X == m2.X && n1.X == n2.X)
				return ptIntr;	// lines are parallel, no intersection point

			// helpers
			float Am = 0, Bm = 0, An = 0, Bn = 0;
			
			if(m1.X == m2.X)
			{	
				Am = (n1.Y - n2.Y) / (n1.X - n2.X);
				Bm = (n1.X * n2.Y - n2.X * n1.Y) / (n1.X - n2.X);
				ptIntr.X = m1.X;
				ptIntr.Y = Am * ptIntr.X + Bm;
				return ptIntr;
			}
			else if(n1.X == n2.X)
			{ 
				An = (m1.Y - m2.Y) / (m1.X - m2.X);
				Bn = (m1.X * m2.Y - m2.X * m1.Y) / (m1.X - m2.X);
				ptIntr.X = n1.X;
				ptIntr.Y = An * ptIntr.X + Bn;
				return ptIntr;
			}

			// regular case, calculate intersection
			Am = (m1.Y - m2.Y) / (m1.X - m2.X);
			Bm = (m1.X * m2.Y - m2.X * m1.Y) / (m1.X - m2.X);
			An = (n1.Y - n2.Y) / (n1.X - n2.X);
			Bn = (n1.X * n2.Y - n2.X * n1.Y) / (n1.X - n2.X);
			// Unlike LineIntersect there is no Am != An guard. Parallel non-vertical lines divide
			// by zero, giving infinity or NaN; callers test X for NaN.
			ptIntr.X = (Bn - Bm) / (Am - An);
			ptIntr.Y = Am * (Bn - Bm) / (Am - An) + Bm;
			return ptIntr;
		}

		/// <summary>
		/// Segment intersection helper
		/// </summary>
		/// <param name="s1"></param>
		/// <param name="s2"></param>
		/// <param name="l1"></param>
		/// <param name="l2"></param>
		/// <returns></returns>
		public static bool SegmentIntersect(PointF s1, PointF s2,
			PointF l1, PointF l2, ref PointF pt)
		{   // helper
			PointD intr = LineIntersect((PointD) s1, (PointD) s2, (PointD) l1, (PointD) l2);
			pt = (PointF) intr;
			// The product is non-positive when the intersection lies between the end points on
			// that axis; 0.0001 allows for rounding. A no-intersection marker gives huge positive
			// products and fails.
			double dx0 = (intr.X - s1.X) * (intr.X - s2.X);
			double dy0 = (intr.Y - s1.Y) * (intr.Y - s2.Y);
			if((dx0 > 0.0001) || (dy0 > 0.0001))	// > 0
				return false;

			// helpers
			double dx1 = (intr.X - l1.X) * (intr.X - l2.X);
			double dy1 = (intr.Y - l1.Y) * (intr.Y - l2.Y);

			// return
			if((dx1 > 0.0001) || (dy1 > 0.0001))		// > 0
				return false;

			// return
			return true;
		}

		// helper
		private static bool SegmentIntersectsRect(RectangleF rc, PointF pt1, 
			PointF pt2)
		{	// helpers
			if(rc.Contains(pt1))
				return true;
			if(rc.Contains(pt2))
				return true;
			
			PointF[] corners = CornerPoints(rc);

			// segment intersects one of the sides?
			for(int i = 0; i < 4; i++)
			{
				// CornerPoints lists corners in the order TL, TR, BR, BL, so i to (i+1)%4 walks
				// all four sides including the closing one.
				int j = (i + 1) % 4;	// counterclockwise order
				PointF l1 = corners[i];
				PointF l2 = corners[j];
				if(Intersect(l1, l2, pt1, pt2))
					return true;
			}
			// else
			return false;
		}

		// Helper
		public static bool PolylineIntersectsRect(RectangleF rc, 
			IList<PointF> points)
		{	// test all polyline segments
			for(int i = 0; i < points.Count - 1; i++)
			{
				if(SegmentIntersectsRect(rc, points[i], points[i+1]))
					return true;
			}

			// return
			return false;
		}

		// helper
		public static float PolylineRectOverlapLen(IList<PointF> points, RectangleF rect)
		{	
			if(points.Count < 2)
                return 0.0f;

			float len = 0.0f;
			for(int i = 0; i < points.Count - 1; i++)
			{
				len += SegmentRectOverlapLen(points[i], points[i+1], rect);
			}
			return len;
		}

        // helper
        static float LenEpsilon = 0.000001f;
		
		/// <summary>
		/// Returns the value of the segment that belongs to rect.
		/// </summary>
		/// <param name="point1"></param>
		/// <param name="point2"></param>
		/// <param name="rect"></param>
		/// <returns></returns>
		public static float SegmentRectOverlapLen(PointF point1, PointF point2, RectangleF rect)
		{
			// helpers
			IList<PointF> pts = InternalOrClippedPoints(point1, point2, rect);

            if (pts.Count < 2) // one straight-line segment ?
            {
                RectangleF rectInt = rect;
                // A segment lying on a rect edge can miss Contains because Right and Bottom are
                // exclusive; a slightly inflated rect picks it up.
                rectInt.Inflate(LenEpsilon, LenEpsilon);
                pts = InternalOrClippedPoints(point1, point2, rectInt);
            }

			if(pts.Count < 2)
				return 0.0F;

			// return
			return Distance(pts[0], pts[1]); 
		}

		/// <summary>
		/// Returns intersection points on or inside the rect.
		/// </summary>
		/// <param name="point1"></param>
		/// <param name="point2"></param>
		/// <param name="rect"></param>
		/// <returns></returns>
		private static IList<PointF> InternalOrClippedPoints(
			PointF point1, PointF point2, RectangleF rect)
		{
			List<PointF> pts = new List<PointF>();
            
			// Both ends inside means the whole segment counts.
			if(rect.Contains(point1) && rect.Contains(point2))
			{
				pts.Add(point1);
				pts.Add(point2);
				return pts;
			}

			return ClippedPoints(point1, point2, rect);
		}


        private static List<PointF> ClippedPoints(
			PointF point1, PointF point2, RectangleF rect)
		{	// helpers
			List<PointF> pts = new List<PointF>();
			
			// edge-cases
			if(rect.Contains(point1))
			{
				PointF pt;
				pt = point2;
				Utilities.GetRectIntr(rect, point1, point2, ref pt);

				pts.Add(point1);
				pts.Add(pt);
				return pts;
			}
			else if(rect.Contains(point2))
			{
				PointF pt;
				pt = point1;
				Utilities.GetRectIntr(rect, point2, point1, ref pt);

				pts.Add(point2);
				pts.Add(pt);		// intersection
				return pts;
			}

			// helpers
			PointF[] corners = CornerPoints(rect);

			// calc intersections with the four edges
			for(int i = 0; i < 4; i++)
			{
				int j = (i + 1) % 4;	// counterclockwise order
				PointF l1 = corners[i];
				PointF l2 = corners[j];
				// A segment through a corner may be counted on two sides, so more than two points
				// can result; only the first two are used by the caller.
				if(Intersect(l1, l2, point1, point2))
				{	// calc intersection
					PointF pt = Utilities.LineIntersectNaN(l1, l2, point1, point2);
					if(!float.IsNaN(pt.X))
						pts.Add(pt);
				}
			}

			// return
			return pts;
		}

		/// <summary>
		/// Evaluates the power-basis cubic at u. s receives the squared distance from (x4, y4) to
		/// the curve point, and z receives the dot product of the offset and the tangent, which is
		/// half the derivative of s and is zero at a local extreme of the distance.
		/// </summary>
		public static void CalcBezierCoef(ref double a0, ref double a1, ref double a2,
			ref double a3, ref double b0, ref double b1, ref double b2, ref double b3, 
			ref double u, ref double s, ref double z, ref double x4, ref double y4)
		{
			// helpers
			double x = a0 + u * (a1 + u * (a2 + u * a3));
			double y = b0 + u * (b1 + u * (b2 + u * b3));
			double ax = x - x4;
			double ay = y - y4;
			double bx = a1 + u * (2 * a2 + 3 * u * a3);
			double by = b1 + u * (2 * b2 + 3 * u * b3);

			// calc dist
			z = bx * ax + by * ay;
			s = ax * ax + ay * ay;
		}

		// Helper
		public static float DistToBezier(PointF pt, IList bez_pts, int nPoints)
		{	// helpers
			// Each segment uses 4 points and shares its end point with the next, so nPoints must
			// be 3*n+1; a trailing partial segment is ignored.
			int nSegments = nPoints / 3;

			// helper
			float dist_min = 1000000;
			for (int i = 0; i < nSegments; i++) 
			{
				//Get current segment
				double a0 = ((PointF)bez_pts[i * 3]).X;
				double b0 = ((PointF)bez_pts[i * 3]).Y;
				double a1 = ((PointF)bez_pts[i * 3 + 1]).X;
				double b1 = ((PointF)bez_pts[i * 3 + 1]).Y;
				double a2 = ((PointF)bez_pts[i * 3 + 2]).X;
				double b2 = ((PointF)bez_pts[i * 3 + 2]).Y;
				double a3 = ((PointF)bez_pts[i * 3 + 3]).X;
				double b3 = ((PointF)bez_pts[i * 3 + 3]).Y;

				//Converting polynomial coef. from Bezier to Power-Basis form
				double ax = (a3 - a0 + 3.0 * (a1 - a2))/ 8.0;
				double ay = (b3 - b0 + 3.0 * (b1 - b2))/ 8.0;
				double bx = (a0 + a3 - a1 - a2)* 3.0 / 8.0;
				double by = (b0 + b3 - b1 - b2)* 3.0 / 8.0;
				double cx = (a3 - a0) / 2.0 - ax;
				double cy = (b3 - b0) / 2.0 - ay;
				double dx = (a0 + a3) / 2.0 - bx;
				double dy = (b0 + b3) / 2.0 - by;

				double x4 = pt.X;
				double y4 = pt.Y;

				// Use Newton-Raphson to find minimum distance to curve
				// First use callback to find starting points
				double c = 0, minCoef = 0.0;
				double minS, prevS;
				double minDistSq = 0;
				double z = 0;
				double prevCoef;
				prevCoef = minCoef = -1;
				minS = prevS = 0;
				// Sample spacing over the domain u in [-1, 1]; 2/9 gives ten samples from -1.0 up
				// to about 0.78, so u = 1.0 itself is never sampled in this loop.
				double aStep = 0.2222222222222222; //That is 2/9, 2/3 / 3.  
				double u = 0.0;

				// note: we cannot test loop variable of type double for equality
				for (u = -1.0; u < 1.0; u += aStep) 
				{
					// Argument order matters: the z slot receives the squared distance and the c
					// slot receives the derivative term, so after this call z is the distance
					// squared and c is the slope of half that function.
					CalcBezierCoef(ref dx, ref cx, ref bx, ref ax, ref dy, ref cy, ref by, ref ay, 
                        ref u, ref z, ref c, ref x4, ref y4);
					if (Math.Abs(z) < 0.00001) 
					{

						minCoef = u;
						minS = c;
					    minDistSq = z;
						break;

					} 
					else if (Math.Abs(u + 1.0) < 0.00001) 
					{ // u = -1.0
						minCoef = u;
						minS = c;
                        minDistSq = z;
						
					} 
					else if (z < minDistSq) 
					{
						minCoef = u;
						minS = c;
                        minDistSq = z;

					}

				}//end first iteration
				// Refinement runs only when the sampled minimum is not already a hit. The secant
				// step drives the derivative term toward zero, starting between the best sample
				// and the next one.
				if (Math.Abs(minDistSq) > 0.00001) 
				{
					u = minCoef + aStep;
					if (u > 1.0) 
						u = 1.0 - aStep; // avoid indexing beyond end of arrays
					for (int j = 0; j < 20; j++) 
					{
						CalcBezierCoef(ref dx, ref cx, ref bx, ref ax, ref dy, ref cy, ref by, ref ay, 
                            ref u, ref z, ref c, ref x4, ref y4);
						if (Math.Abs(z) < 0.00001) 
						{			
							break;
						}
						if (Math.Abs(c) < 0.00001) 
						{
							break;
						}
						prevCoef = u;
						prevS = c;
						double delta = prevS - minS;
						if (Math.Abs(delta) > 0.00001) 
							u = ((prevS * minCoef) - (minS * prevCoef)) / delta;
                            
						else
							u = (minCoef + prevCoef)/ 2;

						if (u > 1.0) 
							u = 1.0;
						else 
							if (u < -1) 
								u = -1;
						if (Math.Abs(u - prevCoef) < 0.0001) 
						{
							break;
						}
						minCoef = prevCoef;
						minS = prevS;
					}

				}
				// z holds the last computed squared distance, not the best sample, so the result
				// is taken from wherever the refinement stopped.
				if (dist_min > Math.Sqrt(z))
					dist_min = (float)Math.Sqrt(z);

				// An exact hit cannot be improved, so the remaining segments are skipped.
				if(dist_min == 0)
					return 0f;
			}
			return dist_min;
		}
		#endregion

		#region rounded rects
		public static GraphicsPath GetRoundRect(float x, float y, float width, float height, float r)
		{
			GraphicsPath gp = new GraphicsPath();

			return AddRoundRect(x, y, width, height, r, gp);
		}

		public static GraphicsPath AddRoundRect(float x, float y, float width, float height, float r, GraphicsPath gp)
		{
			try
			{
				// The corner diameter is capped by the smaller side, so radii never overlap.
				// Straight sides are skipped when the arcs consume them fully, as in a circle.
				float d = (float)Math.Min(2*r, Math.Min(width, height));
				r = d/2;
				if(d < width)
					gp.AddLine(x + r, y, x + width - r, y);
				if(r > 0)
					gp.AddArc(x+width-d, y, d, d, 270, 90);
				if(d < height)
					gp.AddLine(x + width, y + r, x + width, y + height - r);
				if(r > 0)
					gp.AddArc(x+width-d, y+height-d, d, d, 0, 90);
				if(d < width)
					gp.AddLine(x + width - r, y + height, x + r, y + height);
				if(r > 0)
					gp.AddArc(x, y+height-d, d, d, 90, 90);
				if(d < height)
					gp.AddLine(x, y + height - r, x, y + r);
				if(r > 0)
					gp.AddArc(x, y, d, d, 180, 90);
				gp.CloseFigure();
			}
			catch(Exception)
			{
				gp.AddRectangle(new RectangleF(x, y, width, height));
			}
			return gp;
		}
		#endregion

		// Helper
		public static float DistToLineSegment(PointF pt, PointF p1, PointF p2)
		{	// helpers
			return Distance(pt, DistancePoint(pt, p1, p2));
		}

		/// <summary>	
		/// Gets the point on one of the line segments which are closest to the given
		/// point.
		/// </summary>
		/// <param name="pt">The reference point.</param>
		/// <param name="p1">The edge point of the line segment.</param>
		/// <param name="p2">The first edge point of the line segment.</param>
		/// <returns>The point.</returns>
		public static PointF DistancePoint(PointF pt, PointF p1, PointF p2)
		{	// helpers
			double x1 = p1.X, x2 = p2.X, y1 = p1.Y, y2 = p2.Y;

			double A = (y1 - y2);
			double B = (x2 - x1);

			double C = x1 * y2 - y1 * x2;
			PointF retVal;

			retVal = new PointF();

			// A zero-length segment collapses to p1.
			if(Math.Abs(A) < 0.00001 && Math.Abs(B) < 0.00001)
			{
				retVal = p1;
			}
			else if(Math.Abs(A) < 0.00001)
			{
				// For a horizontal segment, a point beyond both ends snaps to the nearer end;
				// otherwise the foot is directly above or below.
				if((pt.X > x1) && (pt.X > x2) || (pt.X < x1) && (pt.X < x2))
				{
					if(Distance(p1, pt) < Distance(p2, pt))
						retVal = p1;
					else
						retVal = p2;
				}
				else
				{
					retVal.X = pt.X;
					retVal.Y = (float)y1;
				}
			}
			else
			{	//Solving:
				// The foot of the perpendicular on Ax + By + C = 0, kept only if it lies within
				// the segment's extent; otherwise the nearer end point is used.
				double Yp = (A * A * pt.Y - A * B * pt.X - B * C) / (A * A + B * B);
				double Xp = (-C - B * Yp) / A;

				if((Xp - x1) * (Xp - x2) <= 0 && (Yp - y1) * (Yp - y2) <= 0)
				{
					retVal.X = (float)Xp;
					retVal.Y = (float)Yp;
				}
				else
				{
					if(Distance(p1, pt) < Distance(p2, pt))
						retVal = p1;
					else
						retVal = p2;
				}
			}
			return retVal;
		}


		// helper
		internal static bool IsCloser(PointF pivot, PointF p1, PointF p2)
		{
			return DistanceSq(pivot, p1) < DistanceSq(pivot, p2);
		}


		/// <summary>
		/// Helper
		/// </summary>
		/// <param name="pivot"></param>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public static PointF Closer(PointF pivot, PointF p1, PointF p2)
		{
			return (DistanceSq(pivot, p1) < DistanceSq(pivot, p2))?p1:p2;
		}

		// Helper
		public static float DistToRect(PointF pt, RectangleF r)
		{	// helpers
			PointF p1 = new PointF(r.Left, r.Top), p2 = new PointF(r.Right, r.Top);
			PointF p3 = new PointF(r.Right, r.Bottom), p4 = new PointF(r.Left, r.Bottom);

			// calc four distances and return minimal
			return (float)Math.Min
				   (Math.Min(DistToLineSegment(pt, p1, p2), DistToLineSegment(pt, p2, p3)),
				    Math.Min(DistToLineSegment(pt, p3, p4), DistToLineSegment(pt, p4, p1)));
		}

        // Helper
        public static float DistToPolyline(PointF pt, IList line_pts, int nPoints)
		{	// helper
			int segmNum = 0;
			return DistToPolyline(pt, line_pts, nPoints, ref segmNum);
		}
        
		// Helper
		public static float DistToPolyline(PointF pt, IList line_pts, int nPoints, 
			ref int segmNum)
		{	// helper
			float dist;
			float dist_min = 1000000;
			segmNum = 0;

			// caclulate distance to all line segments and return minimal
			for(int i = 0; i < nPoints - 1; i++)
			{
				// helpers
				PointF p1 = (PointF)line_pts[i], p2 =  (PointF)line_pts[i+1];

				// new distance
				dist = Utilities.DistToLineSegment(pt, p1, p2);
				
				// smaller distance?
				if(dist < dist_min)
				{
					dist_min = dist;
					segmNum = i;
				}
			}

			// return
			return dist_min;
		}

		
		public static PointF GetNearestPt(PointF pt, PointF segPt1, PointF segPt2)
		{	// helpers
			double x1 = segPt1.X, x2 = segPt2.X, y1 = segPt1.Y, y2 = segPt2.Y;
			double A = (y1 - y2);
			double B = (x2 - x1);
			double C = x1 * y2 - y1 * x2;
			PointF retVal = new PointF(0,0);

			if(Math.Abs(A) < 0.00001 && Math.Abs(B) < 0.00001)
				retVal = segPt1;
			else if(Math.Abs(A) < 0.00001)
			{
				if((pt.X > x1 && pt.X > x2) || (pt.X < x1 && pt.X < x2))
				{	
					if(Distance((float)(x1 - pt.X), (float)(y1 - pt.Y)) < Distance((float)(x2 - pt.X), (float)(y2 - pt.Y)))
						retVal = segPt1;
					else
						retVal = segPt2;
				}
				else
				{
					retVal = segPt1;
					retVal.X = pt.X;
				}
			}
			else
			{//Solving:
				// Unlike DistancePoint this returns the foot on the infinite line, not clamped to
				// the segment.
				double Yp = (A * A * pt.Y - A * B * pt.X - B * C) / (A * A + B * B);
				double Xp = (-C - B * Yp) / A;
				retVal.X = (float)Xp;
				retVal.Y = (float)Yp;
			}
			return retVal;
		}


		public static float Distance(PointF pt1, PointF pt2)
		{
			return (float) Math.Sqrt((pt1.X - pt2.X) * (pt1.X - pt2.X) + 
				(pt1.Y - pt2.Y) * (pt1.Y - pt2.Y));
		}

		public static float Distance(float x, float y)
		{
			return (float) Math.Sqrt((x * x) + (y * y));
		}

		public static float DistanceSq(PointF pt1, PointF pt2)
		{
			return ((pt1.X - pt2.X) * (pt1.X - pt2.X) + 
				(pt1.Y - pt2.Y) * (pt1.Y - pt2.Y));
		}

		// helper
		public static void GetRectIntr(RectangleF rcBox, PointF pt1, PointF pt2, ref PointF pt)
		{	// helpers
			// rc is the segment's bounding box. A candidate crossing must lie on both rcBox's edge
			// and within the segment; if none qualifies, pt keeps the last candidate tried.
			RectangleF rc = RectangleF.FromLTRB(pt1.X, pt1.Y, pt2.X, pt2.Y);
			rc = NormalizeRect(rc);
			float x1 = pt1.X, y1 = pt1.Y;
			float x2 = pt2.X, y2 = pt2.Y;

			if(x1 == x2)
			{	
				pt.X = x1;
				pt.Y = rcBox.Top;
				if((pt.X >= rcBox.Left) && (pt.X <= rcBox.Right) &&
					(pt.Y >= rc.Top) && (pt.Y <= rc.Bottom))
					return;
				pt.Y = rcBox.Bottom;
				if((pt.X >= rcBox.Left) && (pt.X <= rcBox.Right) &&
					(pt.Y >= rc.Top) && (pt.Y <= rc.Bottom))
					return;
			}
			else if(y1 == y2)
			{
				pt.Y = y1;
				pt.X = rcBox.Left;
				if((pt.Y >= rcBox.Top) && (pt.Y <= rcBox.Bottom) && 
					(pt.X >= rc.Left) && (pt.X <= rc.Right))
					return;
				pt.X = rcBox.Right;
				if((pt.Y >= rcBox.Top) && (pt.Y <= rcBox.Bottom) && 
					(pt.X >= rc.Left) && (pt.X <= rc.Right))
					return;
			}
			else
			{	// helpers
				// Line y = A*x + B through both points; x1 != x2 is guaranteed by the branches
				// above.
				float A = (y1 - y2) / (x1 - x2);
				float B = (x1 * y2 - x2 * y1) / (x1 - x2);

				//////////////////
				// X
				pt.Y = rcBox.Top;
				pt.X = (pt.Y - B) / A;
				if((pt.X >= rcBox.Left) && (pt.X <= rcBox.Right) &&
					(pt.Y <= rcBox.Bottom) &&
					(pt.Y >= rc.Top) && (pt.Y <= rc.Bottom))
					return;
				//
				pt.Y = rcBox.Bottom;
				pt.X = (pt.Y - B) / A;
				if((pt.X >= rcBox.Left) && (pt.X <= rcBox.Right) &&
					(pt.Y >= rcBox.Top) &&
					(pt.Y >= rc.Top) && (pt.Y <= rc.Bottom))
					return;
				

				//////////////////
				// Y
				pt.X = rcBox.Left;
				pt.Y = A * pt.X + B;
				if((pt.Y >= rcBox.Top) && (pt.Y <= rcBox.Bottom) &&
					(pt.X <= rcBox.Right) &&
					(pt.X >= rc.Left) && (pt.X <= rc.Right))
					return;
				//
				pt.X = rcBox.Right;
				pt.Y = A * pt.X + B;
				if((pt.Y >= rcBox.Top) && (pt.Y <= rcBox.Bottom) &&
					(pt.X >= rcBox.Left) &&
					(pt.X >= rc.Left) && (pt.X <= rc.Right))
					return;
			}	
		}

		// helper
		public static void GetEllipseIntr(RectangleF rcBox, PointF pt1, PointF pt2, ref PointF pt)
		{	// helpers
			RectangleF rc = RectangleF.FromLTRB(pt1.X, pt1.Y, pt2.X, pt2.Y);
			rc = NormalizeRect(rc);
			float x1 = pt1.X, y1 = pt1.Y;
			float x2 = pt2.X, y2 = pt2.Y;

			if(Math.Abs(x1 - x2) > 0.0001)
			{	// helpers
				float Xc = (rcBox.Left + rcBox.Right) / 2;
				float Yc = (rcBox.Top + rcBox.Bottom) / 2;
				float R = (rcBox.Right - rcBox.Left) / 2;
				float R1 = (rcBox.Bottom - rcBox.Top) / 2;
				float A = (y1 - y2) / (x1 - x2);
				float B = (x1 * y2 - x2 * y1) / (x1 - x2);
				// Substituting y = A*x + B into the ellipse equation gives S1*x^2 + S2*x + S3 = 0.
				// A line that misses the ellipse has a negative discriminant, so F is NaN.
				double S1 = (double) R1 * R1 + A * A * R * R;
				double S2 = 2f * A * (B - Yc) * R * R - 2f * Xc * R1 * R1;
				double S3 = (double)R1 * R1 * Xc * Xc + R * R * (B - Yc) * (B - Yc) - R * R * R1 * R1;
				float p4, q4, u4, u44;
				double F = Math.Sqrt(S2 * S2 - 4 * S1 * S3);
				p4 = (float)((-S2 + F) / (2 * S1));
				q4 = (float)((-S2 - F) / (2 * S1));
				u4 = A * p4 + B;
				u44 = A * q4 + B;
				pt.X = p4;
				pt.Y = u4;
				if((pt.X >= rc.Left) && (pt.X <= rc.Right) &&
					(pt.Y >= rc.Top) && (pt.Y <= rc.Bottom))
					return;
				pt.X = q4;
				pt.Y = u44;
				if((pt.X >= rc.Left) && (pt.X <= rc.Right) &&
					(pt.Y >= rc.Top) && (pt.Y <= rc.Bottom))
					return;
			}
			else			////vertical segment
			{	// helpers
				float Xc = (rcBox.Left + rcBox.Right) / 2;
				float Yc = (rcBox.Top + rcBox.Bottom) / 2;
				float R = (rcBox.Right - rcBox.Left) / 2;
				float R1 = (rcBox.Bottom - rcBox.Top) / 2;
				float p4 = x1;
				// On the vertical line x = p4 the ellipse gives y = Yc ± R1*sqrt(1 -
				// ((p4-Xc)/R)^2); outside the ellipse the result is NaN.
				float q4 = Yc - (float)Math.Sqrt((1 - (p4 - Xc) * (p4 - Xc) / (R * R)) * R1 * R1);
				float u4 = Yc + (float)Math.Sqrt((1 - (p4 - Xc) * (p4 - Xc) / (R * R)) * R1 * R1);
				pt.X = p4;
				pt.Y = q4;
				if((pt.X >= rc.Left) && (pt.X <= rc.Right) &&
					(pt.Y >= rc.Top) && (pt.Y <= rc.Bottom))
					return;
				pt.X = p4;
				pt.Y = u4;
				if((pt.X >= rc.Left) && (pt.X <= rc.Right) &&
					(pt.Y >= rc.Top) && (pt.Y <= rc.Bottom))
					return;
			}	
		}

		// Helper
		public static PointF GetBezierPt(IList points, int segment, float t)
		{	// helpers
			float x1, y1, cx1, cy1, cx2, cy2, x2, y2;
			x1 = ((PointF)points[segment * 3]).X;
			y1 = ((PointF)points[segment * 3]).Y;
			cx1 = ((PointF)points[segment * 3 + 1]).X;
			cy1 = ((PointF)points[segment * 3 + 1]).Y;
			cx2 = ((PointF)points[segment * 3 + 2]).X;
			cy2 = ((PointF)points[segment * 3 + 2]).Y;
			x2 = ((PointF)points[segment * 3 + 3]).X;
			y2 = ((PointF)points[segment * 3 + 3]).Y;

			// helpers
			float tc = t;
            float bc0 = (1 - tc) * (1 - tc) * (1 - tc);
            float bc1 = 3 * tc * (1 - tc) * (1 - tc);
            float bc2 = 3 * tc * tc * (1 - tc);
            float bc3 = tc * tc * tc;

			// result points
			float resX;
            float resY;

            resX = bc0 * x1 + bc1 * cx1 + bc2 * cx2 + bc3 * x2;
            resY = bc0 * y1 + bc1 * cy1 + bc2 * cy2 + bc3 * y2;

			  // return
			  return new PointF(resX, resY);
		}

		public static System.Drawing.PointF[] ApproxBezier(System.Drawing.PointF[] points, 
			int startIdx, int quality)
		{	// helpers
			ArrayList pts = new ArrayList();
			// The step is 1/quality; a zero quality gives an infinite step and a single point.
			// Float accumulation may stop just short of t = 1, so the last end point can be
			// missing.
			double quał = 1.0 / quality;
			float x1 = points[startIdx].X, y1 = points[startIdx].Y;
			float x2 = points[1 + startIdx].X, y2 = points[1 + startIdx].Y;
			float x3 = points[2 + startIdx].X, y3 = points[2 + startIdx].Y;
			float x4 = points[3 + startIdx].X, y4 = points[3 + startIdx].Y;

			// calc points
			for (double t = 0;	t <= 1;	t += quał)
			{	
				// helpers
                double bc0 = (1 - t) * (1 - t) * (1 - t);
                double bc1 = 3 * t * (1 - t) * (1 - t);
                double bc2 = 3 * t * t * (1 - t);
                double bc3 = t * t * t;

                double resX = bc0 * x1 + bc1 * x2 + bc2 * x3 + bc3 * x4;
                double resY = bc0 * y1 + bc1 * y2 + bc2 * y3 + bc3 * y4;

				// add point
				pts.Add(new PointF((float)resX, (float)resY));
			}

			// return
			return (PointF[])pts.ToArray(typeof(PointF));
		}

		public static Rectangle NormalizeRect(Rectangle rc)
		{
			Rectangle r = new Rectangle(0,0,0,0);
			r.X = Math.Min(rc.Left, rc.Right);
			r.Width = Math.Abs(rc.Width);
			r.Y = Math.Min(rc.Top, rc.Bottom);
			r.Height = Math.Abs(rc.Height);
			return r;
		}

		public static RectangleF NormalizeRect(RectangleF rc)
		{
			RectangleF r = new RectangleF(0,0,0,0);
			r.X = Math.Min(rc.Left, rc.Right);
			r.Width = Math.Abs(rc.Width);
			r.Y = Math.Min(rc.Top, rc.Bottom);
			r.Height = Math.Abs(rc.Height);
			return r;
		}

		// helper
		public static bool PointInRect(PointF pt, RectangleF rc)
		{	// return
			return rc.Contains(pt);
		}

		// helper
		public static long CompareFiles(string file1, string file2)
		{	// helpers
			// FileMode.Open fails if either file is absent.
			using (FileStream fs1 = new FileStream(file1, FileMode.Open))
			using (FileStream fs2 = new FileStream(file2, FileMode.Open))
			{
				return CompareStreams(fs1, fs2);
			}
		}

		// helper
		public static long CompareStreams(Stream s1, Stream s2)
		{	// helpers
			int b1, b2;

			// begin test
			long bytesRead = 0;
            for (;;)
			{				
				// read bytes
				b1 = s1.ReadByte();
				b2 = s2.ReadByte();

				// test EOF
				if(b1 == -1 || b2 == -1)
				{
					// Returns -1 when both streams end together with equal content; otherwise
					// returns the offset of the first difference, or the shorter length.
					return b1 == b2 ? -1 : bytesRead;
				}

				// test content
				if(b1 != b2)
					return bytesRead;
				
				// continue read
				bytesRead++;
			}
		}

		// helper
		public static void SaveToFile(string filename, byte[] content)
		{	// helper
			// FileMode.Create truncates an existing file.
			using(System.IO.FileStream fs = new FileStream(filename, FileMode.Create))
			{
				fs.Write(content, 0, content.Length);
			}
		}

		// helper
		public static void SaveToFile(string filename, string content, Encoding encoding)
		{	// helper
			using (System.IO.StreamWriter sw = new StreamWriter(filename, false, encoding))
			{
				sw.Write(content);
			}			
		}

        /// <summary>
        /// Allows disabling of all explicit Collect() calls
        /// </summary>
        public static void CollectGarbage()
        {
            // When DisableExplicitGC is set, every call through this method becomes a no-op.
            if(!DisableExplicitGC)
                GC.Collect();
        }

        public static bool DisableExplicitGC { get; set; }
	}
}
