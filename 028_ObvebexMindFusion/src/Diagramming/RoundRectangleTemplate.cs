/*
 * Stores a rounded rectangle as x, y, w and h in percent of a node's rectangle, plus a radius r,
 * and turns it into real coordinates for drawing, path building and hit testing. Each of these
 * orients the percentages with OrientRect, scales them by rc.Width / 100 and rc.Height / 100, and
 * offsets them by rc's origin. The IPersists members forward to the ElementTemplate overrides.
 * Binary saving writes the base data and then x, y, w, h, r as doubles, and loading must read them
 * back in that same order. XML uses the attributes x, y, w, h and r.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
    /// Represents a template element that can draw a round rectangle.
	/// </summary>
    public class RoundRectangleTemplate : ElementTemplate, IPersists
	{
		/// <summary>
		/// x, y, w and h are percentages of the target rectangle, and OutsideBounds expects them
		/// within 0..100. r is passed on unscaled wherever the shape is built.
		/// </summary>
		private float x, y, w, h, r;
        /// <summary>
        /// This is the value GetClassId reports for binary persistence, so it must not collide with
        /// another template's id.
        /// </summary>
        internal const int ClassId = 53;

		/// <summary>
        /// Initializes a new instance of the RoundRectangleTemplate class.
		/// </summary>
        public RoundRectangleTemplate() { }
		
		/// <summary>
        /// Initializes a new instance of the RoundRectangleTemplate class from the 
        /// specified parameters.
		/// </summary>
        public RoundRectangleTemplate(float x, float y, float w, float h, float r)
		{
			this.x = x;
			this.y = y;
			this.w = w;
			this.h = h;
			this.r = r;
		}
		
		/// <summary>
        /// Initializes a new instance of the RoundRectangleTemplate class from the specified 
		/// parameters.
		/// </summary>
        public RoundRectangleTemplate(
			float x, 
			float y, 
			float w, 
			float h, 
			float r,
			Color color, 
			DashStyle dashStyle, 
			float width) : this(x, y, w, h, r)
		{
			// Color, DashStyle and Width are inherited from ElementTemplate and set after the
			// geometry constructor runs.
			Color = color;
			DashStyle = dashStyle;
			Width = width;
		}
		#region IPersists Members
		int IPersists.GetClassId()
		{
			return GetClassId();
		}

		void IPersists.SaveTo(BinaryWriter writer, PersistContext ctx)
		{
			SaveTo(writer, ctx);
		}

		void IPersists.LoadFrom(BinaryReader reader, PersistContext ctx)
		{
            LoadFrom(reader, ctx);
		}

		void IPersists.SetReference(int refId, object obj, PersistContext ctx)
		{
			SetReference(refId, obj);
		}
		#endregion

        #region ElementTemplate Members

        internal override int GetClassId()
        {
            return ClassId;
        }

        internal override void SaveTo(BinaryWriter writer, PersistContext ctx)
        {
            base.SaveTo(writer, ctx);

            // Each float is widened to a double for the file. LoadFrom narrows it back, and the
            // float-to-double-to-float round trip gives the same float.
            writer.Write((double)x);
            writer.Write((double)y);
            writer.Write((double)w);
            writer.Write((double)h);
            writer.Write((double)r);
        }

        internal override void LoadFrom(BinaryReader reader, PersistContext ctx)
        {
            // Files with FileVersion 30 or lower hold no base data before the five doubles, so
            // reading the base data for them would shift every value that follows. At version 30,
            // x is read straight from the current position.
            if (ctx.FileVersion > 30)
                base.LoadFrom(reader, ctx);

            x = (float)reader.ReadDouble();
            y = (float)reader.ReadDouble();
            w = (float)reader.ReadDouble();
            h = (float)reader.ReadDouble();
            r = (float)reader.ReadDouble();
        }

        internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);

            xmlElement.SetAttribute("x", Converter.FromSingle(x));
            xmlElement.SetAttribute("y", Converter.FromSingle(y));
            xmlElement.SetAttribute("w", Converter.FromSingle(w));
            xmlElement.SetAttribute("h", Converter.FromSingle(h));
            xmlElement.SetAttribute("r", Converter.FromSingle(r));
        }

        internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);

            x = Converter.ToSingle(xmlElement.GetAttribute("x"));
            y = Converter.ToSingle(xmlElement.GetAttribute("y"));
            w = Converter.ToSingle(xmlElement.GetAttribute("w"));
            h = Converter.ToSingle(xmlElement.GetAttribute("h"));
            r = Converter.ToSingle(xmlElement.GetAttribute("r"));
        }

        /// <summary>
        /// Creates a copy of this RoundRectangleTemplate instance.
        /// </summary>
        /// <returns>The created copy.</returns>
		public override object Clone()
		{
			// The copy carries the five geometry values and the Color, DashStyle and Width pen
			// settings.
			RoundRectangleTemplate clone = new RoundRectangleTemplate(x, y, w, h, r);
			clone.Color = Color;
			clone.DashStyle = DashStyle;
			clone.Width = Width;

			return clone;
		}

        internal override void AddToPath(GraphicsPath path, RectangleF rc, float orientation)
		{
			// Example: with x = 10, w = 50, rc.X = 200 and rc.Width = 80 (and no orientation
			// change), the left edge is 10 * 80 / 100 + 200 = 208 and the width is 50 * 80 / 100 =
			// 40.
			RectangleF rect = OrientRect(x, y, w, h, orientation);
			Utilities.AddRoundRect(
				rect.X * rc.Width / 100 + rc.X,
				rect.Y * rc.Height / 100 + rc.Y,
                rect.Width * rc.Width / 100,
                rect.Height * rc.Height / 100,
                r, path);
		}

		internal override bool OutsideBounds()
		{
            // This returns true when any edge leaves the 0..100 square. For example, x = 60 with w
            // = 50 reaches 110.
            if (!(x >= 0 && y >= 0 && x + w <= 100 && y + h <= 100))
				return true;
			return false;
		}
        
        /// <summary>
        /// Gets a RectangleF structure that represents the bounds of the rectangle.
        /// </summary>
		public RectangleF Bounds
		{
			get
			{
				return new RectangleF(x, y, w, h);
			}
		}

		/// <summary>
		/// Tests if the template has an element under the specified point
		/// </summary>
		/// <returns>True if the templates has an element under the specified position</returns>
        internal override bool HitTest(PointF point, RectangleF rc, float maxDist, float orientation)
		{
			// The point is tested against the scaled, oriented rectangle built the same way as in
			// AddToPath, and the radius r is not consulted.
			RectangleF rect = OrientRect(x, y, w, h, orientation);
			rect = new RectangleF(
				rect.X * rc.Width / 100 + rc.X,
				rect.Y * rc.Height / 100 + rc.Y,
				rect.Width * rc.Width / 100,
				rect.Height * rc.Height / 100);
			return Utilities.PointInRect(point, rect);
		}

		/// <summary>
		/// Tests if otherTemplate is the same element as the current one.
		/// </summary>
		/// <returns>True if it represents the same geometry.</returns>
		public override bool SameAs(ElementTemplate obj)
		{
			if(!(obj is RoundRectangleTemplate))
				return false;	

			RoundRectangleTemplate rect = (RoundRectangleTemplate)obj;
			// Each of the five values may differ by less than 0.0001 and still count as equal. Any
			// other template type is never the same.
			return Math.Abs(x - rect.x) < 0.0001
				&& Math.Abs(y - rect.y) < 0.0001
				&& Math.Abs(w - rect.w) < 0.0001
				&& Math.Abs(h - rect.h) < 0.0001
				&& Math.Abs(r - rect.r) < 0.0001;
		}

        /// <summary>
        /// Both StartPoint and EndPoint return the point (0, 0).
        /// </summary>
        internal override PointF StartPoint
        {
            get
            {
                return new PointF();
            }
        }

        internal override PointF EndPoint
        {
            get
            {
                return new PointF();
            }
        }

        internal override bool CanJoinDecorationPath
        {
            get { return false; }
        }

        internal override void Draw(Drawing.IGraphics graphics, Pen pen, RectangleF rc, float orientation)
        {
            Pen elementPen = GetElementPen(pen);
            // Winding fill mode is used for the path, and the path is disposed once it has been
            // drawn.
            using (GraphicsPath path = new GraphicsPath(FillMode.Winding))
            {
                RectangleF rect = OrientRect( x, y, w, h, orientation );
                Utilities.AddRoundRect(
                    rect.X * rc.Width / 100 + rc.X,
                    rect.Y * rc.Height / 100 + rc.Y,
                    rect.Width * rc.Width / 100,
                    rect.Height * rc.Height / 100,
                    r, path);
                graphics.DrawPath(elementPen, path);
            }

            // GetElementPen may return the caller's pen itself or a new pen. Only a pen created
            // here is disposed, because the caller still owns the one it passed in.
            if (!ReferenceEquals(elementPen, pen))
                elementPen.Dispose();
        }

        #endregion

        internal override string XmlName
        {
            get { return "round-rectangle"; }
        }

		/// <summary>
        /// Gets or sets the radius of the round rectangle.
		/// </summary>
		public float Radius
		{
			// The radius is stored as given and is scaled neither on read nor on write.
			get
			{
				return r;
			}
			set
			{
				r = value;
			}
		}
	}
}
