using System;
using System.Drawing;
using System.IO;
using System.Xml;
using Obvebex.MindFusion.Json;
#if forwpf
using System.Windows;
using System.Windows.Media;
#endif
namespace Obvebex.MindFusion.Diagramming.Lanes
{	
	internal class Cell : ICell, IPersists
	{
		public Cell()
		{
			style = new Style();
			style.Changed += new System.EventHandler(OnStyleChanged);
			text = string.Empty;
			textColor = Color.Black;
		}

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

        internal int GetClassId()
        {
            return 47;
        }

        internal void SaveTo(BinaryWriter writer, PersistContext ctx)
        {
            ctx.SaveReference(this, style, 1);
            writer.Write(text);
            ctx.SaveFont(textFont);
            ctx.SaveStringFormat(textFormat);
            ctx.SaveColor(textColor);
        }

        internal void SaveToXml(XmlElement element, XmlPersistContext context)
        {
            XmlElement childElement = context.AddChildElement("Style", element);
            style.SaveToXml(childElement, context);
            context.WriteString(text, "Text", element);
            context.WriteFont(textFont, "Font", element);
            context.WriteStringFormat(textFormat, "Format", element);
            context.WriteColor(textColor, "Color", element);
        }

        internal void LoadFrom(BinaryReader reader, PersistContext ctx)
        {
            ctx.LoadReference(this);

            if (ctx.FileVersion >= 40)
            {
                text = reader.ReadString();
                textFont = ctx.LoadFont();
                textFormat = ctx.LoadStringFormat();
                textColor = ctx.LoadColor();
            }
        }

        internal void LoadFromXml(XmlElement element, XmlPersistContext context)
        {
            XmlElement childElement = element.SelectSingleNode("Style") as XmlElement;
            style.LoadFromXml(childElement, context);
            text = context.ReadString("Text", element);
            textFont = context.ReadFont("Font", element);
            textFormat = context.ReadStringFormat("Format", element);
            textColor = context.ReadColor("Color", element);
        }

        internal void SaveToJson(JsonObject obj, JsonPersistContext context)
        {
            obj.Add("text", Text);
            obj.Add("textFont", context.WriteFont(textFont));
            obj.Add("textFormat", context.WriteStringFormat(textFormat));
            obj.Add("textColor", context.WriteColor(textColor));
            var style = new JsonObject();
            Style.SaveToJson(style, context);
            obj.Add("style", style);

        }

        internal void LoadFromJson(JsonObject obj, JsonPersistContext context)
        {
            if (obj.GetValue("text") != null)
                Text = (string)obj["text"];

            if (obj.GetValue("textFont") != null)
                TextFont = context.ReadFont((JsonObject)obj["textFont"]);

            if (obj.GetValue("textFormat") != null)
                TextFormat = context.ReadStringFormat(obj["textFormat"]);

            if (obj.GetValue("textColor") != null)
                TextColor = context.ReadColor(obj["textColor"]);

            if (obj.GetValue("style") != null)
                Style.LoadFromJson((JsonObject)obj["style"], context);
        }

        internal void SetReference(int refId, object obj)
        {
            switch (refId)
            {
                case 1:
                    style.Changed -= new System.EventHandler(OnStyleChanged);
                    style = obj as Style;
                    style.Changed += new System.EventHandler(OnStyleChanged);
                    break;
            }
        }

        private void OnStyleChanged(object sender, System.EventArgs e)
        {
            OnChanged(System.EventArgs.Empty);
        }

        private void OnChanged(System.EventArgs e)
		{
			if (Changed != null)
			{
				Changed(this, e);
			}
		}

		private void OnQueryDefaultFont(FontEventArgs e)
		{
			if (QueryDefaultFont != null)
			{
				QueryDefaultFont(this, e);
			}
		}

		private void OnQueryDefaultFormat(StringFormatEventArgs e)
		{
			if (QueryDefaultFormat != null)
			{
				QueryDefaultFormat(this, e);
			}
		}

		public Style Style
		{
			get{ return style; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "The style of a cell cannot be null.");
				}

				if (style == value)
				{
					return;
				}

				style.Changed -= new System.EventHandler(OnStyleChanged);
				style = value;
				style.Changed += new System.EventHandler(OnStyleChanged);
				OnChanged(System.EventArgs.Empty);
			}
		}

		public string Text
		{
			get{ return text; }
			set
			{
				if (text == value)
				{
					return;
				}

				text = value;
				OnChanged(System.EventArgs.Empty);
			}
		}

		private Font DefaultTextFont
		{
			get
			{
				FontEventArgs e = new FontEventArgs();
				OnQueryDefaultFont(e);
				return e.Font;
			}
		}

		public Font TextFont
		{
			get{ return textFont == null ? DefaultTextFont : textFont; }
			set
			{
				if (textFont == value)
				{
					return;
				}

				if (value != null)
				{
					textFont = value.Clone() as Font;
				}
				else
				{
					textFont = value;
				}

				OnChanged(System.EventArgs.Empty);
			}
		}

		private StringFormat DefaultTextFormat
		{
			get
			{
				StringFormatEventArgs e = new StringFormatEventArgs();
				OnQueryDefaultFormat(e);
				return e.Format;
			}
		}

		public StringFormat TextFormat
		{
			get{ return textFormat == null ? DefaultTextFormat : textFormat; }
			set
			{
				if (textFormat == value)
				{
					return;
				}

				if (value != null)
				{
					textFormat = value.Clone() as StringFormat;
				}
				else
				{
					textFormat = value;
				}

				OnChanged(System.EventArgs.Empty);
			}
		}

		public Color TextColor
		{
			get{ return textColor; }
			set
			{
				if (textColor == value)
				{
					return;
				}

				textColor = value;
				OnChanged(System.EventArgs.Empty);
			}
		}

		internal event System.EventHandler Changed;
		internal event System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.FontEventArgs> QueryDefaultFont;
		internal event System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.StringFormatEventArgs> QueryDefaultFormat;

		private Style style;
		private string text;
		private Font textFont;
		private StringFormat textFormat;
		private Color textColor;
	}
}
