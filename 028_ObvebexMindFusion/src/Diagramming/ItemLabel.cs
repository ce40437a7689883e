using System;
using System.Drawing;
using Obvebex.MindFusion.Drawing;
using Brush = Obvebex.MindFusion.Drawing.Brush;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents an editable text label attached to a diagram item.
	/// </summary>
	public class ItemLabel : InplaceEditable
	{
		internal StringAlignment horizontalAlign;
		internal StringAlignment verticalAlign;
		internal DiagramItem item;
		/// <summary>
		/// RectangleF.Empty marks the layout as not yet computed, and Invalidate resets it to that.
		/// A computed rectangle that is all zeros is measured again on every call.
		/// </summary>
		internal RectangleF cachedLayoutRect = RectangleF.Empty;
		internal Thickness margin = new Thickness(2);
		internal float horizontalOffset;
		internal float verticalOffset;
		internal int index;
		internal Brush textBrush;
		internal Brush brush;
		internal string text;
		internal Font font;
		internal bool enableWrap;
		internal float maxWidth;

		// MouseOp
		internal PointF startPoint;
		internal bool mouseDown;

		/// <summary>
		/// Initializes a new instance of the <see cref="ItemLabel"/> class.
		/// </summary>
		public ItemLabel() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ItemLabel"/> class.
		/// </summary>
		/// <param name="item">The diagram item ItemLabel instance is attached to.</param>
		public ItemLabel(DiagramItem item)
		{
			this.item = item;
			this.horizontalOffset = 0;
			this.verticalOffset = 0;
			this.enableWrap = false;
			// float.MaxValue means no width limit; the value only takes effect when EnableWrap is
			// true.
			this.maxWidth = float.MaxValue;
		}

		/// <summary>
		/// Saves the diagram item label to XML.
		/// </summary>
		/// <param name="xmlElement">The XmlElement to be filled with label data.</param>
		/// <param name="context">Serialization context.</param>
		public virtual void SaveToXml(System.Xml.XmlElement xmlElement, XmlPersistContext context)
		{
			// LoadFromXml treats a missing Version as 1, in which Margin was stored as a single
			// float.
			xmlElement.SetAttribute("Version", "2");
			context.WriteString(text, "Text", xmlElement);
			context.WriteInt(index, "Index", xmlElement);
			context.WriteFloat(horizontalOffset, "HorizontalOffset", xmlElement);
			context.WriteFloat(verticalOffset, "VerticalOffset", xmlElement);
			context.WriteThickness(margin, "Margin", xmlElement);
			// Version 2: added Thickness margin
			context.WriteEnum(horizontalAlign, "HorizontalAlign", xmlElement);
			context.WriteEnum(verticalAlign, "VerticalAlign", xmlElement);
			context.WriteBool(enableWrap, "EnableWrap", xmlElement);
			context.WriteFloat(maxWidth, "MaxWidth", xmlElement);
			context.WriteBrush(textBrush, "TextBrush", xmlElement);
			context.WriteBrush(brush, "Brush", xmlElement);
			context.WriteFont(font, "Font", xmlElement);
		}

		/// <summary>
		/// Loads the diagram item label from XML.
		/// </summary>
		/// <param name="xmlElement">The XmlElement containing the value of the saved label.</param>
		/// <param name="context">Serialization context.</param>
		public virtual void LoadFromXml(System.Xml.XmlElement xmlElement, XmlPersistContext context)
		{
			int version = 1;
			System.Xml.XmlAttribute ver = xmlElement.Attributes["Version"];
			if (ver != null)
				version = int.Parse(ver.Value);
			
			text = context.ReadString("Text", xmlElement);
			index = context.ReadInt("Index", xmlElement);
			horizontalOffset = context.ReadFloat("HorizontalOffset", xmlElement);
			verticalOffset = context.ReadFloat("VerticalOffset", xmlElement);
			// Version 2: added Thickness margin
			margin = version < 2 ? new Thickness(context.ReadFloat("Margin", xmlElement)) : context.ReadThickness("Margin", xmlElement);
			horizontalAlign = (StringAlignment)context.ReadEnum("HorizontalAlign", xmlElement);
			verticalAlign = (StringAlignment)context.ReadEnum("VerticalAlign", xmlElement);
			enableWrap = context.ReadBool("EnableWrap", xmlElement);
			maxWidth = context.ReadFloat("MaxWidth", xmlElement);
			textBrush = context.ReadBrush("TextBrush", xmlElement);
			brush = context.ReadBrush("Brush", xmlElement);
			font = context.ReadFont("Font", xmlElement);
		}

		/// <summary>
		/// Saves the ItemLabel to a JSON object.
		/// </summary>
		/// <param name="obj">The Json object.</param>
		/// <param name="context">Serialization context.</param>

		protected internal virtual void SaveToJson(Json.JsonObject obj, JsonPersistContext context)
		{
			obj.Add("enableWrap", EnableWrap);
			obj.Add("font", context.WriteFont(Font));
			obj.Add("horizontalAlign", context.WriteEnum(HorizontalAlign));
			obj.Add("horizontalOffset", HorizontalOffset);
			obj.Add("index", Index);
			obj.Add("margin", context.WriteThickness(Margin));
			obj.Add("maxWidth", MaxWidth);
			obj.Add("text", Text);
			obj.Add("textColor", context.WriteBrushColor(TextBrush));
			obj.Add("verticalAlign", context.WriteEnum(VerticalAlign));
			obj.Add("verticalOffset", VerticalOffset);

			// A null background writes no key at all, and on load an absent key leaves Brush as it
			// was.
			if (Brush != null)
				obj.Add("brush", context.WriteBrush(Brush));
		}

		/// <summary>
		/// Loads the ItemLabel instance from a JSON object.
		/// </summary>
		/// <param name="obj">The JSON object containing the ItemLabel saved data.</param>
		/// <param name="context">Serialization context.</param>

		protected internal virtual void LoadFromJson(Json.JsonObject obj, JsonPersistContext context)
		{

			// Every key is optional and an absent key keeps the current value. Assigning through
			// the properties invalidates the cached layout for each changed value.
			if (obj.GetValue("enableWrap") != null) EnableWrap = (bool)obj["enableWrap"];
			if (obj.GetValue("font") != null) Font = context.ReadFont((Json.JsonObject)obj["font"]);
			if (obj.GetValue("horizontalAlign") != null) HorizontalAlign = (StringAlignment)context.ReadEnum(obj["horizontalAlign"]);
			if (obj.GetValue("horizontalOffset") != null) HorizontalOffset = (float)(float)obj["horizontalOffset"];
			if (obj.GetValue("index") != null) Index = (int)obj["index"];
			if (obj.GetValue("margin") != null) Margin = context.ReadThickness(obj["margin"]);
			if (obj.GetValue("maxWidth") != null) MaxWidth = (float)(float)obj["maxWidth"];
			if (obj.GetValue("text") != null) Text = obj["text"].ToString();
			if (obj.GetValue("textColor") != null) TextBrush = context.ReadBrushColor(obj["textColor"]);
			if (obj.GetValue("verticalAlign") != null) VerticalAlign = (StringAlignment)context.ReadEnum(obj["verticalAlign"]);
			if (obj.GetValue("verticalOffset") != null) VerticalOffset = (float)(float)obj["verticalOffset"];
			if (obj.GetValue("brush") != null) Brush = context.ReadBrush(obj["brush"]);
		}

		/// <summary>
		/// Point the layout is anchored to. The base returns the origin, so without an override the
		/// label is placed relative to (0,0).
		/// </summary>
		internal virtual PointF GetPivotPoint()
		{
			return PointF.Empty;
		}

		/// <summary>
		/// Draws the diagram item label.
		/// </summary>
		/// <param name="graphics">An IGraphics instance the label will be drawn with.</param>
		public virtual void Draw(IGraphics graphics)
		{
			// Requires Item to be set, because layout measuring goes through item.Parent.
			RectangleF layout = GetLayoutRect();

			System.Drawing.Brush gdiItemLabelBrush;
			// The background is inflated by one millimeter in the item's measure unit on every
			// side, so it extends past the text rectangle.
			if (brush != null)
			{
				RectangleF IlRectInflated = layout;
				IlRectInflated.Inflate(Constants.GetMillimeter(this.item.MeasureUnit), Constants.GetMillimeter(this.item.MeasureUnit));

				gdiItemLabelBrush = brush.CreateGdiBrush(IlRectInflated);

				graphics.FillRectangle(gdiItemLabelBrush, IlRectInflated);
				gdiItemLabelBrush.Dispose();
			}

			// A null TextBrush or Font falls back to the item's effective value.
			Brush itemTextBrush = textBrush ?? item.EffectiveTextBrush;
			using (System.Drawing.Brush gdiItemTextBrush = itemTextBrush.CreateGdiBrush(layout))
			{
				StringFormat format = new StringFormat();
				format.Alignment = horizontalAlign;
				format.LineAlignment = verticalAlign;

				graphics.DrawString(text, font ?? item.EffectiveFont,
					gdiItemTextBrush, layout, format);
			}
		}

		// Calculate the bounding rectangle for the label 
		internal RectangleF GetLayoutRect()
		{
			// The cached result is returned as is, so anything that changes measuring or placement
			// must clear the cache first.
			if (cachedLayoutRect != RectangleF.Empty) return cachedLayoutRect;

			PointF center = GetPivotPoint();

			StringFormat format = new StringFormat();
			format.Alignment = horizontalAlign;
			format.LineAlignment = verticalAlign;

			IGraphics measureGraphics = item.Parent.CreateMeasureGraphics();
			// Without wrapping the width is unbounded. With wrapping, MaxWidth is truncated to
			// int; for example 120.7 becomes 120.
			SizeF sizeF = measureGraphics.MeasureString(text,
				font ?? item.EffectiveFont,
				enableWrap ? (int)maxWidth : int.MaxValue,
				format);
			measureGraphics.Dispose();

			float left = 0.0f;
			// Near and Far keep the margin between pivot and text, and Center ignores margins.
			// Example: pivot X 50, width 20, margins 2 give left 52, 40 and 28.
			switch (horizontalAlign)
			{
				case StringAlignment.Near:
					left = center.X + margin.Left;
					break;
				case StringAlignment.Center:
					left = center.X - sizeF.Width / 2;
					break;
				case StringAlignment.Far:
					left = center.X - sizeF.Width - margin.Right;
					break;
			}

			float top = 0.0f;
			switch (verticalAlign)
			{
				case StringAlignment.Near:
					top = center.Y + margin.Top;
					break;
				case StringAlignment.Center:
					top = center.Y - sizeF.Height / 2;
					break;
				case StringAlignment.Far:
					top = center.Y - sizeF.Height - margin.Bottom;
					break;
			}

			cachedLayoutRect = new RectangleF(left, top, sizeF.Width, sizeF.Height);

			return cachedLayoutRect;
		}

		/// <summary>
		/// Re-centers the cached rectangle on center without measuring. The size stays as last
		/// computed, or zero if the cache was empty.
		/// </summary>
		internal RectangleF UpdateRect(PointF center)
		{
			cachedLayoutRect.Location = new PointF(
				center.X - cachedLayoutRect.Width / 2,
				center.Y - cachedLayoutRect.Height / 2);
			return cachedLayoutRect;
		}

		/// <summary>
		/// Forces the label text to be rearranged when the diagram is redrawn.
		/// </summary>
		internal void InvalidateLayout()
		{
			// Unlike Invalidate, this clears the cache even when no item is attached.
			cachedLayoutRect = RectangleF.Empty;
		}

		internal virtual void Invalidate()
		{
			// Without an item the cache is left as is. The Item setter calls this after assigning,
			// so attaching a label clears it.
			if (item != null)
			{
				cachedLayoutRect = RectangleF.Empty;
			}
		}

		/// <summary>
		/// Gets or sets the diagram item the label is attached to.
		/// </summary>
		public DiagramItem Item
		{
			get { return item; }
			set
			{
				item = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the displayed text.
		/// </summary>
		public String Text
		{
			get { return text; }
			set
			{
				if (text != value)
				{
					// Null is stored as an empty string. SetEditedText assigns its argument
					// without this mapping.
					if (value == null) text = "";
					else text = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Used for grouping several labels together for easier access.
		/// </summary>
		public int Index
		{
			get { return index; }
			set
			{
				if (index != value)
				{
					index = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Controls the color of the label text.
		/// </summary>
		public Brush TextBrush
		{
			get { return textBrush; }
			set
			{
				if (textBrush == value) return;
				textBrush = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the Brush instance used to fill the background of the label.
		/// </summary>
		public Brush Brush
		{
			get { return brush; }
			set
			{
				if (brush == value) return;
				brush = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the font used to display the text.
		/// </summary>
		public Font Font
		{
			get { return font; }
			set
			{
				// There is no equality check, so setting the same font still drops the cached
				// layout.
				font = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the spacing between the text and its pivot point.
		/// </summary>
		public Thickness Margin
		{
			get { return margin; }
			set
			{
				if (!margin.Equals(value))
				{
					margin = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the horizontal alignment of the text.
		/// </summary>
		public StringAlignment HorizontalAlign
		{
			get { return horizontalAlign; }
			set
			{
				if (horizontalAlign == value) return;
				horizontalAlign = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the vertical alignment of the text.
		/// </summary>
		public StringAlignment VerticalAlign
		{
			get { return verticalAlign; }
			set
			{
				if (verticalAlign == value) return;
				verticalAlign = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the horizontal offset.
		/// </summary>
		public float HorizontalOffset
		{
			get { return horizontalOffset; }
			set
			{
				if (horizontalOffset != value)
				{
					horizontalOffset = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the vertical offset.
		/// </summary>
		public float VerticalOffset
		{
			get { return verticalOffset; }
			set
			{
				if (verticalOffset != value)
				{
					verticalOffset = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the item label supports breaking text by words.
		/// </summary>
		public bool EnableWrap
		{
			get { return enableWrap; }
			set
			{
				if (enableWrap != value)
				{
					enableWrap = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the maximum width of the label.
		/// </summary>
		public float MaxWidth
		{
			get { return maxWidth; }
			set
			{
				if (maxWidth != value)
				{
					maxWidth = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Returns the text that should be edited when the label is clicked.
		/// </summary>
		public string GetTextToEdit()
		{
			return text;
		}

		/// <summary>
		/// Sets the new text of the item label.
		/// </summary>
		/// <param name="newText">The new text.</param>
		public void SetEditedText(string newText)
		{
			if (text != newText)
			{
				text = newText;
				Invalidate();
			}
		}

		/// <summary>
		/// Returns the rectangle that the label editor is positioned to, 
		/// depending on the position of the clicked label.
		/// </summary>
		/// <param name="item">The item the label is attached to.</param>
		/// <param name="mousePosition">The position of the clicked label.</param>
		public RectangleF GetEditRect(DiagramItem item, PointF mousePosition)
		{
			// The editor takes the label's size, centered on the click and grown by the font size
			// on each side. Example: a 40x10 label with font size 8 gives 56x26.
			RectangleF layoutRect = this.GetLayoutRect();
			RectangleF rectF = new RectangleF(
				mousePosition.X - layoutRect.Width / 2,
				mousePosition.Y - layoutRect.Height / 2,
				layoutRect.Width, layoutRect.Height);

			Font itemFont = item.EffectiveFont;
			return RectangleF.Inflate(rectF, (font != null) ? font.Size : itemFont.Size, (font != null) ? font.Size : itemFont.Size);
		}

		/// <summary>
		/// Starts moving the label with the mouse.
		/// </summary>
		/// <param name="mousePosition">The position of the clicked item.</param>
		public virtual void OnMouseDown(PointF mousePosition)
		{
			// startPoint holds the click minus the current offsets, so the difference in
			// UpdateValue is the total offset, not a delta. Example: offset 5, press at 100 and
			// move to 110 give offset 15.
			mouseDown = true;
			startPoint = GetUnrotatedPoint(mousePosition);
			startPoint.X -= horizontalOffset;
			startPoint.Y -= verticalOffset;
		}

		/// <summary>
		/// Updates the label offsets while the mouse is pressed.
		/// </summary>
		/// <param name="mousePosition">The position of the clicked item plus the specified offsets.</param>
		public virtual void OnMouseMove(PointF mousePosition)
		{
			// Moves are ignored unless OnMouseDown came first.
			if (!mouseDown) return;
			UpdateValue(mousePosition);
		}

		/// <summary>
		/// Ends moving the label.
		/// </summary>
		/// <param name="mousePosition">The position of the clicked item plus the specified offsets.</param>
		public virtual void OnMouseUp(PointF mousePosition)
		{
			mouseDown = false;
		}

		/// <summary>
		/// Sets the appropriate mouse cursor when the user is in the current item.
		/// </summary>
		/// <param name="point">The diagram item label.</param>
		/// <returns>The cursor hint.</returns>
		public CursorHint SetMouseCursor(PointF point)
		{
			return CursorHint.Move;
		}

		/// <summary>
		/// Both startPoint and UpdateValue pass through this, which keeps the drag arithmetic in
		/// one coordinate frame. The base leaves the point unchanged.
		/// </summary>
		internal virtual PointF GetUnrotatedPoint(PointF point)
		{
			return point;
		}

		/// <summary>
		/// Sets the label offsets from the current mouse position.
		/// </summary>
		/// <param name="current">The position of the clicked item plus the specified offsets.</param>
		public virtual void UpdateValue(PointF current)
		{
			PointF currentUnrotated = GetUnrotatedPoint(current);

			this.HorizontalOffset = currentUnrotated.X - startPoint.X;
			this.VerticalOffset = currentUnrotated.Y - startPoint.Y;
		}

		/// <summary>
		/// Cancels editing.
		/// </summary>
		public virtual void Cancel()
		{
		}
	}
}
