using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;

using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Svg
{
	/// <summary>
	/// Represents the SVG main element.
	/// </summary>
	public class Svg : SvgContainer
	{
		private List<SvgElement> visibleElements;
		
		private Hashtable styles;
		private float x;
		private float y;
		private float width;
		private float height;
		private RectangleF viewBox;
		private string preserveAspectRatio;
		private string parAlign;
		private string parMeetOrSlice;
		private bool isOutermost;

		/// <summary>
		/// Initializes a new instance of the Svg class.
		/// </summary>
		public Svg()
			: base(null)
		{
			VisibleElements = new List<SvgElement>();
			Elements = new List<SvgElement>();
			Styles = new Hashtable();
			TransformCommands = new ArrayList();
		}

		/// <summary>
		/// Clones the source Svg.
		/// </summary>
		/// <returns>The new Svg cloned from this Svg.</returns>
		public Svg Clone()
		{
			// Clone is shallow: the element objects are shared between the copies, and the Styles
			// table is shared by reference rather than copied.
			Svg copy = new Svg();
			copy.VisibleElements.AddRange(VisibleElements);
			copy.Elements.AddRange(Elements);
			copy.Styles = Styles;
			copy.TransformCommands.AddRange(TransformCommands);
			return copy;
		}

		/// <summary>
		/// Draws the Svg on the supplied IGraphics object.
		/// </summary>
		/// <param name="graphics">The IGraphics object.</param>
		public void Draw(IGraphics graphics)
		{
            Draw(graphics, width, height);
		}

        /// <summary>
        /// Draws the Svg on the supplied IGraphics object.
        /// </summary>
        /// <param name="graphics">The IGraphics object.</param>
		public void Draw(IGraphics graphics, float width, float height)
		{
            // Placement uses the stored width and height. A missing stored size falls back to
            // the width and height parameters.
            float saveWidth = this.width;
            float saveHeight = this.height;
            if (saveWidth == 0)
                saveWidth = width;
            if (saveHeight == 0)
                saveHeight = height;
                        
			GraphicsState graphicsState = graphics.Save();

            // The view-box mapping is applied only to nested Svg elements. An outermost Svg is
            // drawn in its own coordinates.
            if (!ViewBox.IsEmpty && !IsOutermost)
            {
                Matrix m = new Matrix();
                float scaleX = saveWidth / ViewBox.Width;
                float scaleY = saveHeight / ViewBox.Height;
                float scale = 1.0f;
                // "meet" fits the whole view box with the smaller scale. Anything else is treated
                // as slice. For a 200x100 box into a 100x100 viewport, meet gives 0.5, so the
                // content is 100x50, while slice gives 1.
                if (parMeetOrSlice == "meet") scale = Math.Min(scaleX, scaleY); else scale = Math.Max(scaleX, scaleY);
                float w = ViewBox.Width * scale;
                float h = ViewBox.Height * scale;
                // Each case puts the alignment offset in the viewport, then scales, then shifts
                // the view box origin to 0,0. Because of this order, the offset is in viewport
                // units and is not scaled.
                switch (parAlign)
                {
                    // For "none", x and y are stretched on their own to fill the viewport, so
                    // there is no centering offset.
                    case "none":
                        m.Scale(scaleX, scaleY);
                        m.Translate(-ViewBox.X, -ViewBox.Y);
                        break;
                    case "xMinYMin":
                        m.Scale(scale, scale);
						m.Translate(-ViewBox.X, -ViewBox.Y);
                        break;
                    case "xMidYMin":
                        m.Translate(saveWidth / 2 - w / 2, 0);
                        m.Scale(scale, scale);
						m.Translate(-ViewBox.X, -ViewBox.Y);
                        break;
                    case "xMaxYMin":
                        m.Translate(saveWidth - w, 0);
                        m.Scale(scale, scale);
						m.Translate(-ViewBox.X, -ViewBox.Y);
                        break;
                    case "xMinYMid":
                        m.Translate(0, saveHeight / 2 - h / 2);
                        m.Scale(scale, scale);
						m.Translate(-ViewBox.X, -ViewBox.Y);
                        break;
                    case "xMidYMid":
                        m.Translate(saveWidth / 2 - w / 2, saveHeight / 2 - h / 2);
                        m.Scale(scale, scale);
						m.Translate(-ViewBox.X, -ViewBox.Y);
                        break;
                    case "xMaxYMid":
                        m.Translate(saveWidth - w, saveHeight / 2 - h / 2);
                        m.Scale(scale, scale);
						m.Translate(-ViewBox.X, -ViewBox.Y);
                        break;
                    case "xMinYMax":
                        m.Translate(0, saveHeight - h);
                        m.Scale(scale, scale);
						m.Translate(-ViewBox.X, -ViewBox.Y);
                        break;
                    case "xMidYMax":
                        m.Translate(saveWidth / 2 - w / 2, saveHeight - h);
                        m.Scale(scale, scale);
						m.Translate(-ViewBox.X, -ViewBox.Y);
                        break;
                    case "xMaxYMax":
                        m.Translate(saveWidth - w, saveHeight - h);
                        m.Scale(scale, scale);
 						m.Translate(-ViewBox.X, -ViewBox.Y);
                        break;
                }
				foreach(SvgElement e in VisibleElements)
				{
					// This sets a pen transform for every visible element that has a pen. It uses
					// the Pen of this Svg, not the element's own pen.
					if (e.Pen != null)
						e.Pen.Transform = new System.Drawing.Drawing2D.Matrix(ViewBox.Width/ saveWidth/ Pen.Width, 0, 0, ViewBox.Height/ saveHeight/ Pen.Width, 0, 0);
				}
    	        // Prepend applies the view-box mapping to the drawing's coordinates before any
    	        // transform already set on the graphics.
    	        graphics.MultiplyTransform(m, MatrixOrder.Prepend);
            }
 
            Obvebex.MindFusion.Svg.DrawManager dm = new DrawManager(this);
   			dm.Draw(graphics);
			// Restores the state saved above, so the clip and transform set here do not leak to
			// the caller.
			graphics.Restore(graphicsState);
		}
		public void Draw00(IGraphics graphics, float width, float height)
		{
            float saveWidth = this.width;
            float saveHeight = this.height;

            // A missing stored size falls back to the size passed in. If both are zero, nothing is
            // drawn.
            if (saveWidth == 0)
                saveWidth = width;
            if (saveHeight == 0)
                saveHeight = height;

            if (saveWidth == 0 || saveHeight == 0)
                return;

            GraphicsState graphicsState = graphics.Save();
            // The clip is one unit larger than the viewport on each axis.
            graphics.SetClip(new RectangleF(x, y, saveWidth + 1, saveHeight + 1), CombineMode.Intersect);       
			RectangleF b = ViewBox;
            // With no view box, the content bounds are used as the source rectangle. They are
            // clipped to the viewport area unless both stored dimensions are zero.
            if (b.IsEmpty)
            {
                b = new RectangleF(x, y, saveWidth, saveHeight);
                if (this.width == 0 && this.height == 0)
                {
                    b = GetBounds();
                }
                else
                {
                    b = RectangleF.Intersect(b, GetBounds());
                }
            }
            else
            {
                b = RectangleF.Intersect(b, GetBounds());
            }            
                                   
            if (!b.IsEmpty)
            {
                // A non-empty rectangle can still have zero or negative size after Intersect;
                // drawing stops here, before the graphics state is restored.
                if (b.Width <= 0 || b.Height <= 0)
                    return;
                
                
                Matrix m = new Matrix();
				
                // The scale is non-uniform, so the source rectangle is stretched to fill the
                // viewport. For example, bounds of 50x25 into 100x100 give a scale of 2 by 4.
                float scaleX = saveWidth / b.Width;
                float scaleY = saveHeight / b.Height;
                
                m.Scale(scaleX, scaleY);
                m.Translate(-b.X, -b.Y);
                
                graphics.MultiplyTransform(m, MatrixOrder.Prepend);                
            }

            Obvebex.MindFusion.Svg.DrawManager dm = new DrawManager(this);
            dm.Draw(graphics);            
			graphics.Restore(graphicsState);
		}
		/// <summary>
		/// Gets an SvgElement by its id.
		/// </summary>
		/// <param name="id">The id pointing to SvgElement.</param>
		/// <returns>The SvgElement pointed by the supplied id.</returns>
		public SvgElement GetElementById(string id)
		{
			// Elements is searched before VisibleElements. The first match wins when ids repeat.
			foreach (SvgElement element in Elements)
			{
				if (element.Id == id)
					return element;
			}
			foreach (SvgElement element in VisibleElements)
				if (element.Id == id)
					return element;
			return null;
		}

		/// <summary>
		/// Gets an SvgElement by its XmlElement.
		/// </summary>
		/// <param name="element">The XmlElement pointed by the supplied id.</param>
		/// <returns>SvgElement.</returns>
		public SvgElement GetElement(XmlElement element)
		{
			foreach (SvgElement e in Elements)
			{
				if (e.xmlElement == element)
					return e;
			}			
			return null;
		}

		/// <summary>
		/// Loads the Svg part form XmlElement.
		/// </summary>
		/// <returns>True if the Svg is loaded.</returns>
		public override bool LoadFromXml(XmlElement xmlElement)
		{
            // A nested Svg takes its position from x and y; the outermost one is always placed at
            // 0,0.
            if (!isOutermost)
            {
                X = SvgHelper.LengthToFloat(xmlElement.GetAttribute("x"));
                Y = SvgHelper.LengthToFloat(xmlElement.GetAttribute("y"));
            }
            else
            {
                X = 0;
                Y = 0;                
            }
			Width = SvgHelper.LengthToFloat(xmlElement.GetAttribute("width"), 0);
			// A width or height of exactly 1 is treated as unset, like 0, so Draw00 falls back to
			// the size passed in.
			if (Width == 1)
				Width = 0;
			Height = SvgHelper.LengthToFloat(xmlElement.GetAttribute("height"), 0);
			if (Height == 1)
				Height = 0;
			string xmlViewBox = xmlElement.GetAttribute("viewBox");
			if (xmlViewBox != "")
			{
				// The four view box numbers may be separated by spaces, commas or both. Fewer than
				// four numbers makes the indexing throw.
				xmlViewBox = xmlViewBox.Replace(" ", ",");
				string[] a = xmlViewBox.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
				ViewBox = new RectangleF(Convert.ToSingle(a[0], CultureInfo.InvariantCulture), Convert.ToSingle(a[1], CultureInfo.InvariantCulture),
					Convert.ToSingle(a[2], CultureInfo.InvariantCulture), Convert.ToSingle(a[3], CultureInfo.InvariantCulture));
			}
			PreserveAspectRatio = xmlElement.GetAttribute("preserveAspectRatio");
			string[] p = PreserveAspectRatio.Split(new char[]{',',' '}, StringSplitOptions.RemoveEmptyEntries);
			int i = 0;
			// A leading "defer" is skipped. The next token is the alignment, defaulting to
			// "xMidYMid", and the one after it is meet or slice, defaulting to "meet".
			if (i < p.Length && p[i] == "defer")
				i++;
			if (i < p.Length) 
				parAlign = p[i];
			else 
				parAlign = "xMidYMid";
			i++;
			if (i < p.Length) 
				parMeetOrSlice = p[i];
			else 
				parMeetOrSlice = "meet";

			return base.LoadFromXml(xmlElement);
		}

		/// <summary>
		/// Gets the Svg bounds.
		/// </summary>
		/// <returns>The bounds of the SVG element.</returns>
		public override RectangleF GetBounds()
		{
			RectangleF elementBounds = RectangleF.Empty;
			// Only the VisibleElements list is measured. Elements with empty bounds are skipped,
			// so a drawing with no measurable elements returns RectangleF.Empty.
			foreach (SvgElement element in VisibleElements)
			{				
				RectangleF bounds = element.GetBounds();
				if (bounds.IsEmpty)
				{					
					continue;
				}
				if (elementBounds.IsEmpty)
					elementBounds = bounds;
				else
					elementBounds = RectangleF.Union(elementBounds, bounds);
			}
			return elementBounds;
		}

		/// <summary>
		/// Gets a Hashtable containing all the element's classes.
		/// </summary>
		public Hashtable Styles
		{
			get{return styles;}
			set{styles = value;}
		}
		/// <summary>
		/// Gets or sets the x coordinate of the Svg.
		/// </summary>
		public float X
		{
			get{return x;}
			set{x = value;}
		}
		/// <summary>
		/// Gets or sets the y coordinate of the Svg.
		/// </summary>
		public float Y
		{
			get{return y;}
			set{y = value;}
		}
		/// <summary>
		/// Gets or sets the width of the Svg.
		/// </summary>
		public float Width
		{
			get{return width;}
			set{width = value;}
		}
		/// <summary>
		/// Gets or sets the height of the Svg.
		/// </summary>
		public float Height
		{
			get{return height;}
			set{height = value;}
		}
		/// <summary>
		/// Gets or sets the view box of the Svg.
		/// </summary>
		public RectangleF ViewBox
		{
			get{return viewBox;}
			set{viewBox = value;}
		}
		/// <summary>
		/// Gets or sets the preserveAspectRatio attribute value.
		/// </summary>
		public string PreserveAspectRatio
		{
			get{return preserveAspectRatio;}
			set{preserveAspectRatio = value;}
		}
		/// <summary>
		/// Gets or sets the list of visible elements.
		/// </summary>
		public List<SvgElement> VisibleElements
		{
			get{return visibleElements;}
			set{visibleElements = value;}
		}
        /// <summary>
        /// Gets or sets whether this is the outermost Svg element.
        /// </summary>
		internal bool IsOutermost
		{
			get{return isOutermost;}
			set{isOutermost = value;}
		}
	}
}
