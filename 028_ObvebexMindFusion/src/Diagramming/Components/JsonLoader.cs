/*
 * Converts a tree of diagram components into a JSON template string and builds a component tree
 * back from such a template. GenerateTemplate walks the tree through SerializeComponent, which
 * writes each component's common and type-specific properties and then recurses into its children.
 * Load parses the text and recursively calls LoadComponent, which creates each component by name,
 * applies its keys through explicit cases and reflection, and attaches its children. Both
 * directions use matching spellings, such as Near and Far for alignments, a scaled font size, and
 * a child margin in place of a border's padding, so a written template can be read back. Brushes,
 * pens and colors go through the shared JsonPersistContext in both directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using Obvebex.MindFusion.Json;
using Obvebex.MindFusion.Drawing;
using ImageAlign = Obvebex.MindFusion.Drawing.ImageAlign;

namespace Obvebex.MindFusion.Diagramming.Components
{
	/// <summary>
	/// Holds one JsonPersistContext per call; because the constructor is private, instances come
	/// only from the static GenerateTemplate and Load entry points.
	/// </summary>
	public sealed class JsonLoader
	{
		/// <summary>
		/// Used for every brush, pen and color conversion while writing or reading.
		/// </summary>
		JsonPersistContext context;

		private JsonLoader(JsonPersistContext context)
		{
			this.context = context;
		}

		/// <summary>
		/// Builds the JSON object tree for the component and all its descendants first, then turns
		/// the whole tree into text with the same context.
		/// </summary>
		public static string GenerateTemplate(ComponentBase component, JsonPersistContext context)
		{
			JsonLoader loader = new JsonLoader(context);
			JsonObject obj = loader.SerializeComponent(component);

			Serializer serializer = new Serializer();
			return serializer.Serialize(obj, context);
		}

		/// <summary>
		/// Recursive step: writes the component's own keys, then its children, which call back into
		/// this method for each nested component.
		/// </summary>
		JsonObject SerializeComponent(ComponentBase component)
		{
			JsonObject obj = new JsonObject();
			SerializeProperties(component, obj);
			SerializeChildren(component, obj);
			return obj;
		}

		/// <summary>
		/// Writes only values that differ from what the loader assumes when a key is absent: unset
		/// (NaN) sizes, Stretch alignments, zero grid cells, empty names, false AutoProperty and
		/// visible components are left out.
		/// </summary>
		void SerializeProperties(ComponentBase component, JsonObject obj)
		{
			// component common properties
			string key = component.GetType().FullName.Substring(GetType().FullName.LastIndexOf('.') + 1);
			// A ContentComponent is written as Border, and removing Component gives short names
			// such as TextComponent -> Text and BorderComponent -> Border, which TypeFromName
			// accepts.
			if (key == "ContentComponent")
				key = "Border";

			obj.Add("component", key.Replace("Component", ""));

			if (!double.IsNaN(component.Width))
				obj.Add("width", component.Width);
			if (!double.IsNaN(component.Height))
				obj.Add("height", component.Height);

			if (component.HorizontalAlignment != Obvebex.MindFusion.Diagramming.Components.HorizontalAlignment.Stretch)
			{
				// Left and Right become Near and Far; LoadProperties maps them back, so Center
				// passes through unchanged both ways.
				string name = component.HorizontalAlignment.ToString();
				if (name == "Left")
					name = "Near";
				if (name == "Right")
					name = "Far";
				obj.Add("horizontalAlignment", name);
			}

			if (component.VerticalAlignment != Obvebex.MindFusion.Diagramming.Components.VerticalAlignment.Stretch)
			{
				// Top and Bottom are written as Near and Far, matching the reverse mapping in
				// LoadProperties.
				string name = component.VerticalAlignment.ToString();
				if (name == "Top")
					name = "Near";
				if (name == "Bottom")
					name = "Far";
				obj.Add("verticalAlignment", name);
			}

			if (!String.IsNullOrEmpty(component.Name))
				obj.Add("name", component.Name);

			if (component.AutoProperty)
				obj.Add("autoProperty", component.AutoProperty);

			if (component.GridRow != 0)
				obj.Add("gridRow", component.GridRow);
			if (component.GridColumn != 0)
				obj.Add("gridColumn", component.GridColumn);

			// Only the hidden state is stored; a missing visibility key means visible.
			if (!component.Visible)
				obj.Add("visibility", "Hidden");

			// component specific properties
			if (component is GridPanel)
			{
				// Absolute heights are written as numbers and every other length type as "*"; when
				// loading, a "*" entry fails to parse and leaves the new row at its default
				// height.
				ArrayList rows = new ArrayList();
				foreach (GridRow row in ((GridPanel)component).Rows)
				{
					if (row.Height.Type == LengthType.Absolute)
						rows.Add(row.Height.Value);
					else
						rows.Add("*");
				}
				obj.Add("rowDefinitions", new JsonValue(rows));

				// Same encoding as the rows: absolute widths as numbers, any other length type as
				// "*".
				ArrayList cols = new ArrayList();
				foreach (GridColumn col in ((GridPanel)component).Columns)
				{
					if (col.Width.Type == LengthType.Absolute)
						cols.Add(col.Width.Value);
					else
						cols.Add("*");
				}
				obj.Add("columnDefinitions", new JsonValue(cols));
			}

			if (component is StackPanel)
			{
				obj.Add("orientation", ((StackPanel)component).Orientation.ToString());
			}

			// A border with content has its padding written as the child's margin instead.
			if (component is ContentComponent && !(component is BorderComponent && ((ContentComponent)component).Content != null))
			{
				obj.Add("padding", WritePadding(((ContentComponent)component).Padding));
			}

			if (component is BorderComponent)
			{
				// Border background, the optional pen with its width as strokeThickness, and the
				// outline flag; LoadProperties applies strokeThickness to the loaded pen after the
				// pen itself is set.
				obj.Add("brush", context.WriteBrush(((BorderComponent)component).Background));
				if (((BorderComponent)component).Pen != null)
				{
					obj.Add("pen", context.WritePen(((BorderComponent)component).Pen));
					obj.Add("strokeThickness", ((BorderComponent)component).Pen.Width);
				}
				obj.Add("isOutline", ((BorderComponent)component).IsOutline);
			}

			if (component is TextComponent)
			{
				obj.Add("text", ((TextComponent)component).Text);
				// Text color is stored under the pen key; LoadProperties reads pen back as
				// TextColor for a TextComponent.
				obj.Add("pen", context.WriteColor(((TextComponent)component).TextColor));
				obj.Add("font", WriteFont(((TextComponent)component).Font));
			}

			if (component is ShapeComponent)
			{
				// The shape id is written only when a shape is set; on load a missing id leaves
				// the Rectangle default.
				if (((ShapeComponent)component).Shape != null)
					obj.Add("id", ((ShapeComponent)component).Shape.Id);
				obj.Add("brush", context.WriteBrushColor(((ShapeComponent)component).Brush));
				if (((ShapeComponent)component).Pen != null)
				{
					obj.Add("pen", context.WritePen(((ShapeComponent)component).Pen));
					obj.Add("strokeThickness", ((ShapeComponent)component).Pen.Width);
				}
				obj.Add("isOutline", ((ShapeComponent)component).IsOutline);
			}

			if (component is ImageComponent)
			{
				obj.Add("location", ((ImageComponent)component).ImageUrl);
				obj.Add("imageAlign", ((ImageComponent)component).ImageAlign.ToString());
			}

			if (component is ButtonComponent)
			{
				// Button brush and pen; the button's text or image content is folded into its own
				// keys by SerializeChildren.
				obj.Add("brush", context.WriteBrush(((ButtonComponent)component).Brush));
				if (((ButtonComponent)component).Pen != null)
				{
					obj.Add("pen", context.WritePen(((ButtonComponent)component).Pen));
					obj.Add("strokeThickness", ((ButtonComponent)component).Pen.Width);
				}
			}
		}

		/// <summary>
		/// Containers write each child in order as a children array, and an empty container writes
		/// no key. Content components write their single child, either folded into a button's keys
		/// or as a one-element children array.
		/// </summary>
		void SerializeChildren(ComponentBase component, JsonObject obj)
		{
			// serialize child components
			if (component is ContainerComponent)
			{
				if (((ContainerComponent)component).Components.Count > 0)
				{
					ArrayList jsons = new ArrayList();
					foreach (ComponentBase child in ((ContainerComponent)component).Components)
					{
						jsons.Add(SerializeComponent(child));
					}
					obj.Add("children", new JsonValue(jsons));
				}
			}

			if (component is ContentComponent)
			{
				ComponentBase child = ((ContentComponent)component).Content;
				if (child != null)
				{
					if (component is ButtonComponent)
					{
						// A button's image or text child is not written as a nested object;
						// LoadProperties rebuilds it from imageLocation or text. Other child types
						// of a button write nothing.
						if (child is ImageComponent)
						{
							obj.Add("imageLocation", ((ImageComponent)child).ImageUrl);
							obj.Add("imageAlign", ((ImageComponent)child).ImageAlign.ToString());
						}
						else if (child is TextComponent)
						{
							obj.Add("text", ((TextComponent)child).Text);
							obj.Add("font", WriteFont(((TextComponent)child).Font));
						}
					}
					else
					{
						ArrayList children = new ArrayList();
						JsonObject json = SerializeComponent(child);
						// A border's padding moves onto the child as margin, which LoadComponent
						// turns back into a ContentComponent wrapper around that child. A padding
						// whose text is "0" is left out.
						if (component is BorderComponent)
						{
							string thickness = (string)WritePadding(((BorderComponent)component).Padding);
							if (thickness != "0")
								json.Add("margin", new JsonValue(thickness));
						}
						children.Add(json);
						obj.Add("children", new JsonValue(children));
					}
				}
			}
		}

		/// <summary>
		/// Formats the thickness with ThicknessConverter; ReadPadding expects either one number or
		/// four comma-separated numbers.
		/// </summary>
		JsonValue WritePadding(Thickness padding)
		{
			ThicknessConverter converter = new ThicknessConverter();
			return new JsonValue(converter.ConvertToString(padding));
		}

		/// <summary>
		/// Writes name, scaled size and style words separated by spaces. The size is points times
		/// 4/10, so 10 pt becomes 4 and 12 pt becomes 4.8, giving for example "Arial 4.8 bold";
		/// ReadFont multiplies by 10/4 to get the points back. A zero size writes 4, which reads
		/// back as 10 pt. A null font writes a null value.
		/// </summary>
		JsonValue WriteFont(Font font)
		{
			if (font == null)
				return new JsonValue(null);

			float em = 4;
			if (font.SizeInPoints != 0)
				em = font.SizeInPoints * 4 / 10;

			string wpfFont = font.Name + " " + em.ToString();
			if (font.Bold)
				wpfFont += " bold";
			if (font.Italic)
				wpfFont += " italic";
			if (font.Underline)
				wpfFont += " underline";

			return new JsonValue(wpfFont);
		}

		/// <summary>
		/// Parses the template into one root object and builds the component tree from it; an
		/// unknown component name throws from LoadComponent.
		/// </summary>
		public static ComponentBase Load(string template, JsonPersistContext context)
		{
			Parser parser = new Parser();
			JsonObject obj = parser.ReadJsonObject(template, context);

			JsonLoader loader = new JsonLoader(context);
			return loader.LoadComponent(obj);
		}

		/// <summary>
		/// Creates the component named by the component key and returns either it or a wrapper
		/// holding it. A margin key becomes a ContentComponent whose Padding is the margin. Every
		/// wrapper copies GridRow and GridColumn from the inner component, so a parent grid places
		/// the wrapper in the same cell.
		/// </summary>
		ComponentBase LoadComponent(JsonObject obj)
		{
			ComponentBase component = ComponentFromName((string)obj["component"]);
			if (component == null)
				throw new Exception(string.Format("The specified name was not recognized as a component: {0}.", obj["component"]));

			// A border's children load into a new SimplePanel that becomes its content, rather
			// than into the border itself.
			if (component is BorderComponent)
			{
				if (obj.ContainsKey("margin"))
				{
					ContentComponent content = new ContentComponent();
					content.Padding = ReadPadding(obj["margin"]);

					LoadProperties(component, obj);

					SimplePanel panel = new SimplePanel();
					LoadChildren(panel, obj);
					((BorderComponent)component).Content = panel;

					content.Content = component;
					content.GridRow = component.GridRow;
					content.GridColumn = component.GridColumn;
					return content;
				}
				else
				{
					LoadProperties(component, obj);

					SimplePanel panel = new SimplePanel();
					LoadChildren(panel, obj);
					((BorderComponent)component).Content = panel;

					return component;
				}
			}
			else if (component is ButtonComponent)
			{
				// With cornerRadius, the button's pen and brush move to a RoundRect shape placed
				// in a SimplePanel together with the button, and the button's own pen and brush
				// are cleared. The shape is added before the button in the panel's list. The
				// radius value itself is not read, and this path returns before any margin or
				// children handling.
				if (obj.ContainsKey("cornerRadius"))
				{
					SimplePanel panel = new SimplePanel();
					ShapeComponent shape = new ShapeComponent();

					// LoadProperties must run first so that the pen and brush copied to the shape
					// are the ones read from the template.
					LoadProperties(component, obj);

					shape.Shape = Shapes.RoundRect;
					shape.Pen = ((ButtonComponent)component).Pen;
					shape.Brush = ((ButtonComponent)component).Brush;

					panel.HorizontalAlignment = HorizontalAlignment.Left;
					panel.VerticalAlignment = VerticalAlignment.Top;

					((ButtonComponent)component).Pen = null;
					((ButtonComponent)component).Brush = null;

					panel.Components.Add(shape);
					panel.Components.Add(component);

					panel.GridRow = component.GridRow;
					panel.GridColumn = component.GridColumn;

					return panel;
				}
			}
			
			// All other components, and buttons without cornerRadius, load properties and children
			// directly, wrapped for a margin in the same way as borders.
			if (obj.ContainsKey("margin"))
			{
				ContentComponent content = new ContentComponent();
				content.Padding = ReadPadding(obj["margin"]);

				LoadProperties(component, obj);
				LoadChildren(component, obj);

				content.Content = component;
				content.GridRow = component.GridRow;
				content.GridColumn = component.GridColumn;
				return content;
			}
			else
			{
				LoadProperties(component, obj);
				LoadChildren(component, obj);

				return component;
			}
		}

		/// <summary>
		/// Applies type defaults first, then each key in the object's key order, then
		/// strokeThickness. The default blocks compare exact types, so a subclass of a listed
		/// component gets none of them. A key that matches a property by name, with its first
		/// letter upper-cased, is assigned through reflection.
		/// </summary>
		void LoadProperties(object component, JsonObject obj)
		{
			Type componentType = component.GetType();
			if (componentType == typeof(ShapeComponent))
			{
				((ShapeComponent)component).Shape = Shape.FromId("Rectangle");
			}

			if (componentType == typeof(TextComponent))
			{
				((TextComponent)component).TextAlignment = StringAlignment.Near;
				((TextComponent)component).LineAlignment = StringAlignment.Near;
			}

			if (componentType == typeof(BorderComponent))
			{
				// Without a pen key the border gets a black pen; with one, the key loop below
				// replaces it.
				if (!obj.ContainsKey("pen"))
					((BorderComponent)component).Pen = new Obvebex.MindFusion.Drawing.Pen(Color.Black);

				if (obj.ContainsKey("brush"))
					((BorderComponent)component).Background = context.ReadBrush(obj["brush"]);
			}

			// Buttons default to Left and Top instead of Stretch; alignment keys read in the loop
			// override this.
			if (componentType == typeof(ButtonComponent))
			{
				((ButtonComponent)component).HorizontalAlignment = HorizontalAlignment.Left;
				((ButtonComponent)component).VerticalAlignment = VerticalAlignment.Top;

				// Rebuilds the text or image content that SerializeChildren folded into the
				// button's keys. Text wins when both keys exist, and either child is centered.
				if (obj.ContainsKey("text"))
				{
					TextComponent text = new TextComponent();
					text.Text = (string)obj["text"];
					text.TextAlignment = StringAlignment.Center;
					text.LineAlignment = StringAlignment.Center;
					if(obj.ContainsKey("textColor"))
						text.TextColor = context.ReadColor(obj["textColor"]);
					if(obj.ContainsKey("font"))
						text.Font = ReadFont(obj["font"]);

					((ButtonComponent)component).Content = text;
				}
				else if (obj.ContainsKey("imageLocation"))
				{
					ImageComponent image = new ImageComponent();
					image.ImageUrl = (string)obj["imageLocation"];
					image.ImageAlign = ImageAlign.Center;
					((ButtonComponent)component).Content = image;
				}

				// A button without a pen key gets a transparent pen, and one without a brush key
				// gets no brush.
				if (!obj.ContainsKey("pen"))
					((ButtonComponent)component).Pen = new Obvebex.MindFusion.Drawing.Pen(Color.Transparent);
				if(!obj.ContainsKey("brush"))
					((ButtonComponent)component).Brush = null;
			}

			foreach (string key in obj.Keys)
			{
				JsonValue property = obj[key];

				if (componentType == typeof(GridPanel))
				{
					// Each entry is read as a string. One that parses as a float becomes an
					// absolute height, and anything else, such as "*", keeps the new row's
					// default. Rows are appended in entry order.
					if (key == "rowDefinitions")
					{
						ArrayList rows = property.ToArrayList();
						for (int i = 0; i < rows.Count; i++)
						{
							string height = (string)rows[i];

							GridRow row = new GridRow();
							float rowHeight;
							if (float.TryParse(height, out rowHeight))
								row.Height = new Length(rowHeight);

							((GridPanel)component).Rows.Add(row);
						}
					}
					if (key == "columnDefinitions")
					{
						ArrayList cols = property.ToArrayList();
						for (int i = 0; i < cols.Count; i++)
						{
							string width = (string)cols[i];

							GridColumn col = new GridColumn();
							float colWidth;
							if (float.TryParse(width, out colWidth))
								col.Width = new Length(colWidth);
							
							((GridPanel)component).Columns.Add(col);
						}
					}
				}

				if (componentType == typeof(ShapeComponent))
				{
					if (key == "id")
						((ShapeComponent)component).Shape= Shape.FromId((string)property);
				}

				if (componentType == typeof(TextComponent))
				{
					// For text, the pen key carries the text color written by SerializeProperties.
					if (key == "pen")
						((TextComponent)component).TextColor = context.ReadColor((string)property);
				}

				if (componentType == typeof(ImageComponent))
				{
					if (key == "location")
					{
						((ImageComponent)component).ImageUrl = (string)property;
					}
				}

				// Maps a JSON key to a property name by upper-casing its first character, for
				// example gridRow to GridRow and isOutline to IsOutline; a key with no such
				// property is skipped here.
				PropertyInfo pinfo = componentType.GetProperty(char.ToUpper(key[0]) + key.Substring(1));
				if (pinfo != null)
				{
					// Pen, brush, font, orientation and image alignment need dedicated readers;
					// every other matched key goes through AssignPropertyFromString.
					if (key == "pen")
						pinfo.SetValue(component, context.ReadPen(property), null);
					else if (key == "brush")
						pinfo.SetValue(component, context.ReadBrush(property), null);
					else if (key == "font")
						pinfo.SetValue(component, ReadFont(property), null);
					else if (key == "orientation")
						pinfo.SetValue(component, Enum.Parse(typeof(Orientation), (string)property), null);
					else if (key == "imageAlign")
						pinfo.SetValue(component, Enum.Parse(typeof(ImageAlign), (string)property), null);
					else if (key == "horizontalAlignment")
					{
						// Reverses the Near/Far spelling written by SerializeProperties before the
						// enum name is parsed.
						if ((string)property == "Near")
							property = "Left";
						if ((string)property == "Far")
							property = "Right";
						pinfo.SetValue(component, Enum.Parse(typeof(HorizontalAlignment), (string)property), null);
					}
					else if (key == "verticalAlignment")
					{
						if ((string)property == "Near")
							property = "Top";
						if ((string)property == "Far")
							property = "Bottom";
						pinfo.SetValue(component, Enum.Parse(typeof(VerticalAlignment), (string)property), null);
					}
					else
						AssignPropertyFromString(component, pinfo, (string)property);

				}

			}

			// custom attributes
			if(obj.ContainsKey("strokeThickness"))
			{
				// Runs after the key loop so the width lands on the pen read from the pen key, or
				// on the default pen set above; a null Pen is left unchanged.
				PropertyInfo pinfo = componentType.GetProperty("Pen");
				if (pinfo != null)
				{
					Obvebex.MindFusion.Drawing.Pen pen = (Obvebex.MindFusion.Drawing.Pen)pinfo.GetValue(component, null);
					if (pen != null)
						pen.Width = (float)obj["strokeThickness"];
				}
			}
		}

		/// <summary>
		/// Converts the string according to the property's type through ObjectFromTypeAndValue,
		/// which throws when no conversion applies.
		/// </summary>
		void AssignPropertyFromString(object obj, PropertyInfo targetProperty, string value)
		{
			object property = ObjectFromTypeAndValue(targetProperty.PropertyType, value);
			targetProperty.SetValue(obj, property, null);
		}

		/// <summary>
		/// Parses the WriteFont format. The first word starts the name, style words set flags, each
		/// number sets the size to value times 10/4 so the last one wins, and any other word is
		/// appended to the name. "Segoe UI 4.8 italic" gives Segoe UI at 12 pt, italic. Without a
		/// number the size stays 10.
		/// </summary>
		Font ReadFont(JsonValue value)
		{
			string[] parts = ((string)value).Split(' ');
			string name = parts[0];
			float size = 10;
			bool bold = false;
			bool italic = false;
			bool underline = false;

			for (int i = 1; i < parts.Length; i++)
			{
				float parsedSize;
				if (parts[i] == "bold")
					bold = true;
				else if (parts[i] == "italic")
					italic = true;
				else if (parts[i] == "underline")
					underline = true;
				else if (float.TryParse(parts[i], out parsedSize))
					size = parsedSize * 10 / 4;
				else
					name += " " + parts[i];
			}

			FontStyle style = FontStyle.Regular;
			if (bold)
				style |= FontStyle.Bold;
			if (italic)
				style |= FontStyle.Italic;
			if (underline)
				style |= FontStyle.Underline;

			return new Font(name, size, style);
		}

		/// <summary>
		/// One number gives the same thickness on all sides, and four give left, top, right and
		/// bottom in that order. Any other count, such as two, yields a default Thickness.
		/// float.Parse throws on a part that is not a number.
		/// </summary>
		Thickness ReadPadding(JsonValue value)
		{
			string[] numbers = ((string)value).Split(',');
			if (numbers.Length == 1)
			{
				float left = float.Parse(numbers[0]);
				return new Thickness(left);
			}
			else if (numbers.Length == 4)
			{
				float left = float.Parse(numbers[0]);
				float top = float.Parse(numbers[1]);
				float right = float.Parse(numbers[2]);
				float bottom = float.Parse(numbers[3]);
				return new Thickness(left, top, right, bottom);
			}
			else
				return new Thickness();
		}

		/// <summary>
		/// Loads each entry of the children array recursively and hands it to the parent through
		/// IAddChild when the parent implements it, otherwise through IList; a parent with neither
		/// receives nothing. A missing or empty array leaves the parent unchanged.
		/// </summary>
		void LoadChildren(object component, JsonObject obj)
		{
			if (!obj.ContainsKey("children"))
				return;

			ArrayList children = obj["children"].ToArrayList();
			if (children.Count == 0)
				return;

			foreach (object o in children)
			{
				JsonObject child = (JsonObject)o;
				object subcomponent = LoadComponent(child);
				if (subcomponent == null)
					continue;

				IAddChild addChild = component as IAddChild;
				if (addChild != null)
				{
					addChild.AddChild(subcomponent);
				}
				else
				{
					IList list = component as IList;
					if (list != null)
					{
						list.Add(subcomponent);
					}
				}
			}
		}

		/// <summary>
		/// Resolves short and full spellings, plus Rect as a border, to known types. Any other name
		/// goes to TypeLoader.Load, and a null result makes ObjectFromName return null.
		/// </summary>
		Type TypeFromName(string name)
		{
			switch (name)
			{
				case "Border":
				case "BorderComponent":
				case "Rect":
					return typeof(BorderComponent);
				case "Text":
				case "TextComponent":
					return typeof(TextComponent);
				case "Button":
				case "ButtonComponent":
					return typeof(ButtonComponent);
				case "CheckBox":
				case "CheckBoxComponent":
					return typeof(CheckBoxComponent);
				case "SimplePanel":
					return typeof(SimplePanel);
				case "StackPanel":
					return typeof(StackPanel);
				case "GridPanel":
					return typeof(GridPanel);
				case "Image":
				case "ImageComponent":
					return typeof(ImageComponent);
				case "Shape":
				case "ShapeComponent":
					return typeof(ShapeComponent);
				case "Edit":
				case "EditComponent":
					return typeof(EditComponent);
				case "GridRow":
					return typeof(GridRow);
				case "GridColumn":
					return typeof(GridColumn);
				case "Slider":
				case "SliderComponent":
					return typeof(SliderComponent);
				case "Spinner":
				case "SpinnerComponent":
					return typeof(SpinnerComponent);
				case "NumericEdit":
				case "NumericEditComponent":
					return typeof(NumericEditComponent);
				default:
					return TypeLoader.Load(name);
			}
		}


		/// <summary>
		/// Creates the instance through its parameterless constructor.
		/// </summary>
		object ObjectFromName(string name)
		{
			Type type = TypeFromName(name);
			if (type == null)
				return null;

			return Activator.CreateInstance(type);
		}

		/// <summary>
		/// Tries conversions in a fixed order and returns the first that succeeds: primitive change
		/// with the invariant culture, a color string to Pen or SolidBrush, text to a
		/// TextComponent, the type's TypeConverter, a case-insensitive enum parse, and then a
		/// constructor taking one string. If none of these works, it throws.
		/// </summary>
		object ObjectFromTypeAndValue(Type type, string value)
		{
			// first try change type
			try
			{
				object res1 = null;
				if (TryChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture, out res1))
					return res1;
			}
			catch
			{
			}

			// common types and values
			if (type == typeof(Obvebex.MindFusion.Drawing.Pen) || type == typeof(Obvebex.MindFusion.Drawing.Brush))
			{
				// A color string, such as a known color name, becomes a Pen of width 0 or a
				// SolidBrush; a conversion failure falls through to the next steps.
				ColorConverter converter = new ColorConverter();
				if (converter.CanConvertFrom(value.GetType()))
				{
					try
					{
						Color color = (Color)converter.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, value);
						if (type == typeof(Obvebex.MindFusion.Drawing.Pen))
							return new Obvebex.MindFusion.Drawing.Pen(color, 0);
						else if(type==typeof(Obvebex.MindFusion.Drawing.Brush))
							return new Obvebex.MindFusion.Drawing.SolidBrush(color);
					}
					catch
					{
					}
				}
			}
			// A string assigned to a ComponentBase property becomes a TextComponent showing that
			// text.
			if (type == typeof(ComponentBase))
			{
				TextComponent text = new TextComponent();
				text.Text = value;
				return text;
			}

			// use type converter
			TypeConverter conv = TypeDescriptor.GetConverter(type);
			// The converter is called with the invariant culture; an exception thrown here is not
			// caught and leaves this method.
			if (conv != null)
			{
				if (conv.CanConvertFrom(value.GetType()))
				{
					object result = conv.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, value);
					return result;
				}
			}

			if (type.IsEnum)
			{
				try
				{
					object result = System.Enum.Parse(type, value, true);
					return result;
				}
				catch
				{
				}
			}

			// last try create by string constructor
			try
			{
				object result = Activator.CreateInstance(type, new object[] { value });
				return result;
			}
			catch
			{
			}

			throw new Exception(string.Format("Unable to convert {0} to {1}.", value, type));
		}


		/// <summary>
		/// Indexed by TypeCode value, so ConvertTypes[(int)TypeCode.Int32] is typeof(int) and index
		/// 1 is object; TryChangeType compares the target type against these entries.
		/// </summary>
		private static Type[] ConvertTypes = new Type[] {
		null, // TypeCode.Empty
		typeof(object),
		typeof(DBNull),
		typeof(bool),
		typeof(char),
		typeof(sbyte),
		typeof(byte),
		typeof(short),
		typeof(ushort),
		typeof(int),
		typeof(uint),
		typeof(long),
		typeof(ulong),
		typeof(float),
		typeof(double),
		typeof(decimal),
		typeof(DateTime),
		typeof(object),
		typeof(string)
		};

		/// <summary>
		/// Converts through IConvertible with the given provider and reports whether the target
		/// type was handled. A null target fails, and a null value succeeds as null only for
		/// reference types. A value that is not IConvertible succeeds only when it already has the
		/// exact target type. For handled primitive targets the ToX call may throw, for example on
		/// bad format or overflow, and the exception reaches the caller. Targets outside the table,
		/// such as enums, return false.
		/// </summary>
		private static bool TryChangeType(object value, Type conversionType, IFormatProvider provider, out object result)
		{
			if (null == conversionType)
			{
				result = null;
				return false;
			}
			if (null == value)
			{
				if (conversionType.IsValueType)
				{
					result = null;
					return false;
				}
				else
				{
					result = null;
					return true;
				}
			}

			IConvertible ic = value as IConvertible;
			if (null == ic)
			{
				if (value.GetType() != conversionType)
				{
					result = null;
					return false;
				}
				else
				{
					result = value;
					return true;
				}
			}

			if (conversionType == ConvertTypes[(int)TypeCode.Boolean])
			{
				result = ic.ToBoolean(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[(int)TypeCode.Char])
			{
				result = ic.ToChar(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[(int)TypeCode.SByte])
			{
				result = ic.ToSByte(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[(int)TypeCode.Byte])
			{
				result = ic.ToByte(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[(int)TypeCode.Int16])
			{
				result = ic.ToInt16(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[(int)TypeCode.UInt16])
			{
				result = ic.ToUInt16(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[(int)TypeCode.Int32])
			{
				result = ic.ToInt32(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[(int)TypeCode.UInt32])
			{
				result = ic.ToUInt32(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[(int)TypeCode.Int64])
			{
				result = ic.ToInt64(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[(int)TypeCode.UInt64])
			{
				result = ic.ToUInt64(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[(int)TypeCode.Single])
			{
				result = ic.ToSingle(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[(int)TypeCode.Double])
			{
				result = ic.ToDouble(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[(int)TypeCode.Decimal])
			{
				result = ic.ToDecimal(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[(int)TypeCode.DateTime])
			{
				result = ic.ToDateTime(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[(int)TypeCode.String])
			{
				result = ic.ToString(provider);
				return true;
			}
			else if (conversionType == ConvertTypes[1])
			{
				// An object target takes the value unchanged.
				result = value;
				return true;
			}

			result = null;
			return false;
		}

		ComponentBase ComponentFromName(string name)
		{
			// Returns null both for an unknown name and for a created object that is not a
			// ComponentBase; LoadComponent turns that null into an exception.
			return ObjectFromName(name) as ComponentBase;
		}
	}
}
