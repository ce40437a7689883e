/*
 * Draws a text string inside its Bounds with a font, a StringFormat, a text colour and an optional
 * background brush. The file also holds two event-argument types that carry an old and a new text.
 * GetDesiredSize measures the text through the graphics object unless both dimensions are fixed.
 * Draw paints the background and then the text into the Bounds the component was given. Binary,
 * XML and JSON save and load pairs persist the five text settings, each calling the base class
 * first and then handling the fields in the same order.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;
using Brush = Obvebex.MindFusion.Drawing.Brush;

///<exclude/>

namespace Obvebex.MindFusion.Diagramming.Components
{
	/// <summary>
	/// A simple component that draws a single line text.
	/// </summary>
	public class TextComponent : ComponentBase
	{
		/// <summary>
		/// Constructs a new TextComponent.
		/// </summary>
		public TextComponent()
		{
			// Defaults are empty text, 10-point Arial, text centred both horizontally and
			// vertically, black, and no background brush.
			text = "";
			font = new Font("Arial", 10);
			textFormat = new StringFormat();
			textFormat.Alignment = StringAlignment.Center;
			textFormat.LineAlignment = StringAlignment.Center;
			textColor = Color.Black;

			// The component starts with IsHitTestVisible turned off.
			this.IsHitTestVisible = false;
		}

		/// <include file='CodeDoc/Components.xml' path='//Member[@name="M:ComponentBase.SaveTo(System.IO.BinaryWriter,DiagramControl)"]/*'/>
		/// 
		protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
		{
			base.SaveTo(writer, context);

			// LoadFrom reads these back in the same order (text, font, format, colour, then
			// background), so the two lists must stay in step.
			writer.Write(text);
			context.SaveFont(font);
			context.SaveStringFormat(textFormat);
			context.SaveColor(textColor);
			// The background goes out through SaveObject and comes back through LoadObject<Brush>.
			// It is null unless a brush was assigned.
			SaveObject(background, writer, context);
		}

		/// <include file='CodeDoc/Components.xml' path='//Member[@name="M:ComponentBase.LoadFrom(System.IO.BinaryReader,DiagramControl)"]/*'/>
		/// 
		protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
		{
			base.LoadFrom(reader, context);

			text = reader.ReadString();
			font = context.LoadFont();
			textFormat = context.LoadStringFormat();
			textColor = context.LoadColor();
			background = LoadObject<Brush>(reader, context);
		}

		/// <include file='CodeDoc/Components.xml' path='//Member[@name="M:ComponentBase.SaveToXml(System.Xml.XmlElement,XmlPersistContext)"]/*'/>
		/// 
		protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);

			context.WriteString(text, "Text", xmlElement);
			context.WriteFont(font, "Font", xmlElement);
			context.WriteStringFormat(textFormat, "TextFormat", xmlElement);
			context.WriteColor(textColor, "TextColor", xmlElement);
			context.WriteBrush(background, "Background", xmlElement);
		}

		/// <include file='CodeDoc/Components.xml' path='//Member[@name="M:ComponentBase.LoadFromXml(System.Xml.XmlElement,XmlPersistContext)"]/*'/>
		/// 
		protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);

			text = context.ReadString("Text", xmlElement);
			font = context.ReadFont("Font", xmlElement);
			textFormat = context.ReadStringFormat("TextFormat", xmlElement);
			textColor = context.ReadColor("TextColor", xmlElement);
			background = context.ReadBrush("Background", xmlElement);
		}

		/// <summary>
		/// Serializes the component to a JsonObject.
		/// </summary>
		protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);

			obj.Add("text", text);
			obj.Add("font", context.WriteFont(font));
			obj.Add("textFormat", context.WriteStringFormat(textFormat));
			obj.Add("textColor", context.WriteColor(textColor));
			obj.Add("background", context.WriteBrush(background));
		}

		/// <summary>
		/// Deserializes the component from a JsonObject.
		/// </summary>
		protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			// Every key is optional. A missing key keeps the value already held, such as a
			// constructor default.
			if (obj.GetValue("text") != null)
				text = (string)obj["text"];
			if (obj.GetValue("font") != null)
				font = context.ReadFont((JsonObject)obj["font"]);
			if (obj.GetValue("textFormat") != null)
				textFormat = context.ReadStringFormat(obj["textFormat"]);
			if (obj.GetValue("textColor") != null)
				textColor = context.ReadColor(obj["textColor"]);
			if (obj.GetValue("background") != null)
				background = context.ReadBrush(obj["background"]);
		}

		/// <include file='CodeDoc/Components.xml' path='//Member[@name="M:ComponentBase.Draw(Obvebex.MindFusion.Drawing.IGraphics,RenderOptions)"]/*'/>
		/// 
		public override void Draw(IGraphics graphics, RenderOptions options)
		{
			// Nothing is drawn for a hidden component or for bounds that are empty or inverted.
			if (!Visible)
				return;

			if (Bounds.Width <= 0 || Bounds.Height <= 0)
				return;

			if (background != null)
			{
				// A GDI brush is built from the background for the current Bounds and is disposed
				// right after the fill.
				using (System.Drawing.Brush brush = background.CreateGdiBrush(Bounds))
				{
					graphics.FillRectangle(brush, Bounds);
				}
			}

			// Text is painted only when the render scale is greater than 1. At scale 1 or below,
			// only the background is drawn.
			if (options.Scale > 1)
			{
				using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(TextColor))
				{
					graphics.DrawString(text, font, brush, Bounds, textFormat);
				}
			}
		}

		/// <include file='CodeDoc/Components.xml' path='//Member[@name="M:ComponentBase.GetDesiredSize(System.Drawing.SizeF,Obvebex.MindFusion.Drawing.IGraphics)"]/*'/>
		/// 
		public override SizeF GetDesiredSize(SizeF availableSize, IGraphics graphics)
		{
			// A fixed Width or Height (any value but NaN) replaces the matching constraint, so the
			// text is measured against the fixed size.
			if (!float.IsNaN(Width))
				availableSize.Width = Width;
			if (!float.IsNaN(Height))
				availableSize.Height = Height;

			// When both dimensions are fixed there is nothing to measure, and the fixed size is
			// returned directly.
			if (!float.IsNaN(Width) && !float.IsNaN(Height))
				return new SizeF(Width, Height);

			SizeF size = graphics.MeasureString(text, font, availableSize, textFormat);
			// A fixed dimension also overrides the measured one. For example, Width 50 with Height
			// unset yields (50, measured height).
			if (!float.IsNaN(Width))
				size.Width = Width;
			if (!float.IsNaN(Height))
				size.Height = Height;

			return size;
		}

		/// <summary>
		/// Gets or sets the text of this TextComponent.
		/// </summary>
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		/// <summary>
		/// Gets or sets the font of the text.
		/// </summary>
		public Font Font
		{
			get { return font; }
			set { font = value; }
		}

		/// <summary>
		/// Gets or sets a string format object used when rendering the text.
		/// </summary>
		public StringFormat TextFormat
		{
			get { return textFormat; }
			set { textFormat = value; }
		}

		/// <exclude/>
		[Obsolete("Use the TextFormat property instead.")]
		public StringAlignment TextAlignment
		{
			// These accessors read and write the same StringFormat object that TextFormat holds,
			// so changes made through them show up in TextFormat as well.
			get { return textFormat.Alignment; }
			set { textFormat.Alignment = value; }
		}

		/// <exclude/>
		[Obsolete("Use the TextFormat property instead.")]
		public StringAlignment LineAlignment
		{
			get { return textFormat.LineAlignment; }
			set { textFormat.LineAlignment = value; }
		}

		/// <summary>
		/// Gets or sets the color of the text.
		/// </summary>
		public Color TextColor
		{
			get { return textColor; }
			set { textColor = value; }
		}

		/// <summary>
		/// Gets or sets the background brush for this component's bounds.
		/// </summary>
		public Brush Background
		{
			get { return background; }
			set { background = value; }
		}

		private string text;
		private Font font;
		private StringFormat textFormat;
		private Color textColor;
		private Brush background;
	}

	/// <exclude/>
	public class TextEventArgs : ComponentEventArgs
	{
		/// <summary>
		/// Carries an EditComponent together with the text before and after a change. Both text
		/// values stay writable after construction.
		/// </summary>
		public TextEventArgs(EditComponent component, string oldText, string newText)
			: base(component)
		{
			this.oldText = oldText;
			this.newText = newText;
		}

		public string OldText
		{
			get { return oldText; }
			set { oldText = value; }
		}

		public string NewText
		{
			get { return newText; }
			set { newText = value; }
		}

		private string oldText;
		private string newText;
	}

	/// <exclude/>
	public class TextValidationEventArgs : TextEventArgs
	{
		public TextValidationEventArgs(EditComponent component, string oldText, string newText)
			: base(component, oldText, newText)
		{
			// Cancel starts false and changes only through its setter.
			cancel = false;
		}

		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}

		private bool cancel;
	}
}
