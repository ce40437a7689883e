/*
 * Converts a Diagram's items, headers, resources and loose values to and from XML elements in one
 * XmlDocument, with one context used for a whole save or load. On save, each item or header
 * element gets its registered class id and version, and the object then writes its own content
 * through the Write helpers. Brushes, styles, effects, images, SVGs, stencils and maps are handed
 * numeric ids in per-kind tables and emitted later, once each, by the section writers such as
 * WriteBrushes. On load, the section readers fill the same tables keyed by index. They need to run
 * before the elements that refer to them, or Id lookups fall back to defaults. Items are cached by
 * id so a reference and its definition share one instance, and InplaceResources switches every
 * resource to inline content instead of ids.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Globalization;
using System.Reflection;

using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Layout;
using Obvebex.MindFusion.Diagramming.Lanes;
using Obvebex.MindFusion.Mapping;
using Obvebex.MindFusion.Svg;
using Brush = Obvebex.MindFusion.Drawing.Brush;
using Pen = Obvebex.MindFusion.Drawing.Pen;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;
using LinearGradientBrush = Obvebex.MindFusion.Drawing.LinearGradientBrush;
using HatchBrush = Obvebex.MindFusion.Drawing.HatchBrush;
using PathGradientBrush = Obvebex.MindFusion.Drawing.PathGradientBrush;
using TextureBrush = Obvebex.MindFusion.Drawing.TextureBrush;
using Point3D = Obvebex.MindFusion.Layout.Point3D;

namespace Obvebex.MindFusion.Diagramming
{
	public class XmlPersistContext
	{
		/// <summary>
		/// Every item, header, group and reference method checks this first and throws
		/// InvalidOperationException when it is null, so a context without a diagram can only
		/// handle plain values and resources.
		/// </summary>
		private Diagram diagram;
		private XmlDocument document;
		/// <summary>
		/// Set to the diagram in the constructor. Its TypeTable maps a runtime type to its
		/// ClassDescriptor for writing, and its ClsidTable maps a stored class id back to a
		/// descriptor for reading.
		/// </summary>
		private IItemFactory factory;

		/// <summary>
		/// Used in both directions. While saving, the key is the resource object and the value its
		/// int id. While loading, the key is the int index read from the section and the value the
		/// rebuilt object. The other resource tables below follow the same two-way use.
		/// </summary>
		private Hashtable brushes;
		private Hashtable styles;
		private Hashtable effects;
		private Hashtable images;
		private Hashtable svgs;
		/// <summary>
		/// While saving, the key is the VisioStencil behind a VisioContent rather than the content
		/// itself, so every content drawn from one stencil shares a single stencil entry.
		/// </summary>
		private Hashtable stencils;
		private Hashtable maps;
		/// <summary>
		/// Handles every value that WriteObject cannot store as a primitive, both when serializing
		/// (type tag 0) and when ReadObject deserializes it again.
		/// </summary>
		private BinaryFormatter formatter;

		/// <summary>
		/// Maps the runtime Id read from the file to the DiagramItem built for it. It is filled
		/// both by full item definitions and by item references, whichever is met first.
		/// </summary>
		private Hashtable items;
		/// <summary>
		/// Version of the class whose content is being loaded, exposed through ClassVersion so
		/// LoadFromXml implementations can branch on it. Item and header loads overwrite it, while
		/// style and effect loads restore the previous value afterwards.
		/// </summary>
		private int classVersion;
		/// <summary>
		/// Only stored and exposed through IncludeUnalteredProperties. Nothing in this class reads
		/// it, so its effect lies in the SaveToXml implementations that query it.
		/// </summary>
		private bool includeUnalteredProperties;
		/// <summary>
		/// An empty value means BaseURI falls back to the XmlDocument's own BaseURI.
		/// </summary>
		private string baseURI;
		private int fileVersion;
		/// <summary>
		/// When true, every resource writer emits its content inside the referencing element and
		/// every section writer and reader returns at once, so no Id attributes or resource
		/// sections exist.
		/// </summary>
		private bool inplaceResources;

		/// <summary>
		/// Alias to enum type, used when reading property values whose Type attribute is "a:" plus
		/// an alias. rtypeMap is the reverse, rebuilt whenever TypeMap is assigned, and is used
		/// when writing.
		/// </summary>
		private IDictionary<string, Type> typeMap;
		private IDictionary<Type, string> rtypeMap;

		/// <summary>
		/// Starts with empty resource and item tables and shared (not inline) resources.
		/// IncludeUnalteredProperties starts as true, and BaseURI starts empty so it defers to the
		/// document.
		/// </summary>
		public XmlPersistContext(Diagram diagram, XmlDocument document, int fileVersion)
		{
			this.diagram = diagram;
			this.document = document;
			this.fileVersion = fileVersion;

			this.factory = diagram;
			this.includeUnalteredProperties = true;
			this.baseURI = string.Empty;

			brushes = new Hashtable();
			styles = new Hashtable();
			effects = new Hashtable();
			images = new Hashtable();
			svgs = new Hashtable();
			stencils = new Hashtable();
			maps = new Hashtable();

			items = new Hashtable();
			inplaceResources = false;

			formatter = new BinaryFormatter();
			// The binder wraps the diagram's SerializationBinder, or null when there is no
			// diagram, and governs type resolution for every formatter.Deserialize call made by
			// ReadObject.
			formatter.Binder = new DeserializationHack(diagram != null ? diagram.SerializationBinder : null);
		}

		#region Serialization

		#region Items

		/// <summary>
		/// Writes the Class, Id and Version attributes that LoadItemFromXml reads back. Id is the
		/// item's runtimeIndex, which is also what WriteItemReference stores, so references and
		/// definitions match on load. The item itself writes everything else, and an unregistered
		/// item type throws InvalidOperationException.
		/// </summary>
		internal void SaveItemToXml(DiagramItem item, XmlElement collectionElement, string elementName)
		{
			if (diagram == null)
				throw new InvalidOperationException("The underlying Diagram is null.");

			XmlElement itemElement = document.CreateElement(elementName);
			collectionElement.AppendChild(itemElement);

			ClassDescriptor descriptor = factory.TypeTable[item.GetType()] as ClassDescriptor;
			if (descriptor != null)
			{
				itemElement.SetAttribute("Class", descriptor.ClassId);
				itemElement.SetAttribute("Id", Converter.FromInt32(item.runtimeIndex));
				itemElement.SetAttribute("Version", Converter.FromInt32(descriptor.ClassVersion));
				item.SaveToXml(itemElement, this);
			}
			else
			{
				string message = item.ToString() + " cannot be serialized because its class hasn't been registered for serialization. Use RegisterItemClass to do that.";
				throw new InvalidOperationException(message);
			}
		}
		
		#endregion
		#region Headers

		/// <summary>
		/// Unlike items, headers get no Id attribute because nothing refers to them.
		/// LoadHeaderFromXml also accepts an element with no Class, building a plain Header in that
		/// case.
		/// </summary>
		internal void SaveHeaderToXml(Header header, XmlElement collectionElement, string elementName)
		{
			if (diagram == null)
				throw new InvalidOperationException("The underlying Diagram is null.");

			XmlElement itemElement = document.CreateElement(elementName);
			collectionElement.AppendChild(itemElement);

			ClassDescriptor descriptor = factory.TypeTable[header.GetType()] as ClassDescriptor;
			if (descriptor != null)
			{
				itemElement.SetAttribute("Class", descriptor.ClassId);
				itemElement.SetAttribute("Version", Converter.FromInt32(descriptor.ClassVersion));
				header.SaveToXml(itemElement, this);
			}
			else
			{
				throw new InvalidOperationException(
					header.ToString() + " cannot be serialized because its class hasn't been registered for serialization. Use Diagram.RegisterClass to do that.");
			}
		}
		
		#endregion
		#region Simple elements

		public XmlElement AddChildElement(string elementName, XmlElement parentElement)
		{
			XmlElement element = document.CreateElement(elementName);
			parentElement.AppendChild(element);
			return element;
		}

		public XmlElement AddChildElement(string elementName, XmlElement parentElement, string innerText)
		{
			XmlElement element = AddChildElement(elementName, parentElement);
			element.InnerText = innerText;
			return element;
		}

		/// <summary>
		/// The name is an XPath expression evaluated relative to the parent, and only the first
		/// match is returned. The result is null when nothing matches or when the match is not an
		/// element, for example an attribute.
		/// </summary>
		public XmlElement SelectNode(XmlElement parentElement, string name)
		{
			return parentElement.SelectSingleNode(name) as XmlElement;
		}

		public XmlNodeList SelectNodes(XmlElement parentElement, string name)
		{
			return parentElement.SelectNodes(name);
		}

		/// <summary>
		/// Null and empty strings both leave the element without text. ReadString then returns ""
		/// for it, so a null string comes back as empty rather than null.
		/// </summary>
		public XmlElement WriteString(string stringValue, string elementName, XmlElement parentElement)
		{
			XmlElement element = AddChildElement(elementName, parentElement);
			if (!string.IsNullOrEmpty(stringValue))
				element.InnerText = stringValue;
			return element;
		}

		public XmlElement WriteBool(bool boolValue, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, Converter.FromBoolean(boolValue));
		}

		public XmlElement WriteChar(char charValue, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, Converter.FromChar(charValue));
		}

		public XmlElement WriteDecimal(decimal decimalValue, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, Converter.FromDecimal(decimalValue));
		}

		public XmlElement WriteByte(byte byteValue, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, Converter.FromByte(byteValue));
		}

		[CLSCompliant(false)]
		public XmlElement WriteSByte(sbyte byteValue, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, Converter.FromSByte(byteValue));
		}

		public XmlElement WriteInt(int intValue, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, Converter.FromInt32(intValue));
		}

		public XmlElement WriteShort(short shortValue, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, Converter.FromInt16(shortValue));
		}

		public XmlElement WriteLong(long longValue, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, Converter.FromInt64(longValue));
		}

		[CLSCompliant(false)]
		public XmlElement WriteUInt(uint uintValue, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, Converter.FromUInt32(uintValue));
		}

		[CLSCompliant(false)]
		public XmlElement WriteUShort(ushort ushortValue, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, Converter.FromUInt16(ushortValue));
		}

		[CLSCompliant(false)]
		public XmlElement WriteULong(ulong ulongValue, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, Converter.FromUInt64(ulongValue));
		}

		public XmlElement WriteFloat(float floatValue, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, Converter.FromSingle(floatValue));
		}

		public XmlElement WriteDouble(double doubleValue, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, Converter.FromDouble(doubleValue));
		}		

		/// <summary>
		/// Stored as two invariant numbers separated by ", ". ReadSizeF splits on the comma and
		/// trims each part, so both sides must keep this order.
		/// </summary>
		public XmlElement WriteSizeF(SizeF size, string elementName, XmlElement parentElement)
		{
			string text = Converter.FromSingle(size.Width) + ", " +
				Converter.FromSingle(size.Height);
			return AddChildElement(elementName, parentElement, text);
		}

		public XmlElement WriteRectangleF(RectangleF rectangle, string elementName, XmlElement parentElement)
		{
			string text = Converter.FromSingle(rectangle.X) + ", " +
				Converter.FromSingle(rectangle.Y) + ", " +
				Converter.FromSingle(rectangle.Width) + ", " +
				Converter.FromSingle(rectangle.Height);
			return AddChildElement(elementName, parentElement, text);
		}

		public XmlElement WriteThickness(Thickness thickness, string elementName, XmlElement parentElement)
		{
			string text = Converter.FromSingle(thickness.Left) + ", " +
				Converter.FromSingle(thickness.Top) + ", " +
				Converter.FromSingle(thickness.Right) + ", " +
				Converter.FromSingle(thickness.Bottom);
			return AddChildElement(elementName, parentElement, text);
		}

		/// <summary>
		/// Text form "x, y", the same one ReadPointF parses first and ReadPointCollection expects
		/// in every Point child.
		/// </summary>
		public XmlElement WritePointF(PointF point, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, FromPointF(point));
		}

		/// <summary>
		/// Attribute form with separate x and y attributes. ReadPointF(XmlElement) accepts this
		/// form only when the element has no inner text.
		/// </summary>
		public XmlElement WritePointF(float x, float y, string elementName, XmlElement parentElement)
		{
			XmlElement element = AddChildElement(elementName, parentElement);
			element.SetAttribute("x", Converter.FromSingle(x));
			element.SetAttribute("y", Converter.FromSingle(y));
			return element;
		}

		private string FromPointF(PointF point)
		{
			return Converter.FromSingle(point.X) + ", " +
				Converter.FromSingle(point.Y);
		}

		private string FromPoint3D(Point3D point)
		{
			return Converter.FromSingle(point.X) + ", " +
				Converter.FromSingle(point.Y) + ", " +
				Converter.FromSingle(point.Z);
		}

		/// <summary>
		/// An empty Id marks a custom pattern whose points are written inline. A named pattern
		/// stores only its Id, which ReadAnchorPattern resolves through AnchorPattern.FromId. A
		/// null pattern writes nothing and returns null.
		/// </summary>
		public XmlElement WriteAnchorPattern(AnchorPattern anchorPattern, string elementName, XmlElement parentElement)
		{
			if (anchorPattern == null)
				return null;

			XmlElement anchorPatternElement = AddChildElement(elementName, parentElement);
			anchorPatternElement.SetAttribute("Id", anchorPattern.Id);

			if (anchorPattern.Id == "")
			{
				XmlElement pointsElement = AddChildElement("Points", anchorPatternElement);
				pointsElement.SetAttribute("Count", Converter.FromInt32(anchorPattern.Points.Count));

				foreach (AnchorPoint point in anchorPattern.Points)
				{
					XmlElement pointElement = AddChildElement("AnchorPoint", pointsElement);
					// When the point's type has no descriptor, the Class and Version attributes
					// are omitted, and CreateAnchorPoint then builds a plain AnchorPoint(0, 0)
					// before loading the saved content into it.
					ClassDescriptor pointClass = Diagram.TypeTable[point.GetType()] as ClassDescriptor;
					if (pointClass != null)
					{
						pointElement.SetAttribute("Class", pointClass.ClassId);
						pointElement.SetAttribute("Version", Converter.FromInt32(pointClass.ClassVersion));
					}
					point.SaveToXml(pointElement, this);
				}
			}

			return anchorPatternElement;
		}

		/// <summary>
		/// Only the shape's Id is persisted, with an empty Id stored as "Rectangle". ReadShape
		/// looks the Id up again through Shape.FromId.
		/// </summary>
		public XmlElement WriteShape(Shape shape, string elementName, XmlElement parentElement)
		{
			if (shape == null)
				return null;

			XmlElement shapeElement = AddChildElement(elementName, parentElement);
			shapeElement.SetAttribute("Id", shape.Id == "" ? "Rectangle" : shape.Id);

			return shapeElement;
		}

		/// <summary>
		/// Writes only identity: the Id that matches SaveItemToXml's Id, plus the class id under
		/// the attribute name "ClassId". ReadItemReference reads that name to create a placeholder
		/// instance when the item has not been loaded yet.
		/// </summary>
		public XmlElement WriteItemReference(DiagramItem item, string elementName, XmlElement parentElement)
		{
			if (diagram == null)
				throw new InvalidOperationException("The underlying Diagram is null.");

			if (item == null)
				return null;

			XmlElement itemElement = AddChildElement(elementName, parentElement);
			itemElement.SetAttribute("Id", Converter.FromInt32(item.runtimeIndex));

			ClassDescriptor descriptor = factory.TypeTable[item.GetType()] as ClassDescriptor;
			itemElement.SetAttribute("ClassId", descriptor.ClassId);
			itemElement.SetAttribute("Version", Converter.FromInt32(descriptor.ClassVersion));

			return itemElement;
		}

		/// <summary>
		/// Each point becomes its own "Point" child in "x, y" text form, and the point order is
		/// kept. A null collection writes nothing.
		/// </summary>
		public XmlElement WritePointCollection(PointCollection points, string elementName, XmlElement parentElement)
		{
			if (points == null)
				return null;

			XmlElement pointsElement = AddChildElement(elementName, parentElement);
			foreach (PointF point in points)
				WritePointF(point, "Point", pointsElement);
			
			return pointsElement;
		}

		/// <summary>
		/// Writes all points as one flat comma list using invariant formatting. For example, points
		/// (1, 2) and (3.5, 4) give "1,2,3.5,4", which ReadPointCoordinates splits back into pairs.
		/// The builder capacity assumes about 8 characters per point and only sizes the initial
		/// buffer.
		/// </summary>
		public XmlElement WritePointCoordinates(List<PointF> points, string elementName, XmlElement parentElement)
		{
			if (points == null)
				return null;

			StringBuilder builder = new StringBuilder(points.Count * 8);
			foreach (PointF point in points)
			{
				if (builder.Length > 0)
					builder.Append(",");

				builder.AppendFormat(CultureInfo.InvariantCulture, "{0},{1}", point.X, point.Y);
			}

			return AddChildElement(elementName, parentElement, builder.ToString());
		}

		#endregion
		#region Resource sections

		#region Brush

		/// <summary>
		/// In shared mode, each distinct brush gets the next id, equal to the table's current
		/// Count. The first new brush is 0 and the second 1, and writing the first again reuses 0
		/// by the Hashtable's key equality. Only the Id attribute is written here, and the content
		/// follows later from WriteBrushes.
		/// </summary>
		public XmlElement WriteBrush(Brush brush, string elementName, XmlElement parentElement)
		{
			if (brush == null)
				return null;

			XmlElement style = AddChildElement(elementName, parentElement);

			if (inplaceResources)
			{
				WriteBrushContent(style, brush);
				return style;
			}

			int id;
			if (brushes.Contains(brush))
				id = (int)brushes[brush];
			else
			{
				id = brushes.Count;
				brushes[brush] = id;
			}

			style.SetAttribute("Id", Converter.FromInt32(id));
			
			return style;
		}

		/// <summary>
		/// Needs to run after every WriteBrush call of the save, or brushes registered later get no
		/// definition. The Hashtable enumerates in no particular order, which is why each entry
		/// carries its Index rather than relying on position.
		/// </summary>
		internal void WriteBrushes(XmlElement parentElement)
		{
			if (inplaceResources)
				return;

			XmlElement brushesElement = AddChildElement("Brushes", parentElement);
			foreach (Brush brush in brushes.Keys)
			{				
				int index = (int)brushes[brush];
				XmlElement brushElement = AddChildElement("Brush", brushesElement);
				// Ids handed out by WriteBrush start at 0, so every entry produced there carries
				// an Index.
				if (index >= 0)
					brushElement.SetAttribute("Index", Converter.FromInt32(index));

				WriteBrushContent(brushElement, brush);
			}
		}

		/// <summary>
		/// The Type attribute picks the branch that ReadBrushContent takes on load. A brush of any
		/// other class writes the element with no Type, and ReadBrushContent returns null for it.
		/// </summary>
		internal void WriteBrushContent(XmlElement brushElement, Brush brush)
		{
			if (brush is SolidBrush)
			{
				SolidBrush solidBrush = brush as SolidBrush;
				brushElement.SetAttribute("Type", "Solid");
				WriteColor(solidBrush.Color, "Color", brushElement);
			}
			else if (brush is LinearGradientBrush)
			{
				LinearGradientBrush gradient = brush as LinearGradientBrush;
				brushElement.SetAttribute("Type", "Gradient");
				WriteFloat(gradient.Angle, "Angle", brushElement);

				// Blend and InterpolationColors are optional. Their child elements are written
				// only when set, and ReadBrushContent likewise assigns them only when those
				// elements are present.
				if (gradient.Blend != null)
				{
					XmlElement blend = AddChildElement("Blend", brushElement);
					WriteFloatArray(gradient.Blend.Positions, "Positions", "Pos", blend);
					WriteFloatArray(gradient.Blend.Factors, "Factors", "Fac", blend);
				}

				WriteColor(gradient.LinearColors[0], "Color1", brushElement);
				WriteColor(gradient.LinearColors[1], "Color2", brushElement);

				if (gradient.InterpolationColors != null)
				{
					XmlElement blend = AddChildElement("ColorBlend", brushElement);
					WriteFloatArray(gradient.InterpolationColors.Positions, "Positions", "Pos", blend);
					WriteColorArray(gradient.InterpolationColors.Colors, "Colors", "Color", blend);
				}
			}
			else if (brush is HatchBrush)
			{
				HatchBrush pattern = brush as HatchBrush;
				brushElement.SetAttribute("Type", "Pattern");
				WriteColor(pattern.ForegroundColor, "ForeColor", brushElement);
				WriteColor(pattern.BackgroundColor, "BackColor", brushElement);
				WriteEnum(pattern.HatchStyle, "Style", brushElement);
			}
			else if (brush is PathGradientBrush)
			{
				PathGradientBrush gradient = brush as PathGradientBrush;
				brushElement.SetAttribute("Type", "PathGradient");
				WritePointF(gradient.CenterPoint, "CenterPoint", brushElement);

				WriteColor(gradient.CenterColor, "CenterColor", brushElement);
				WriteColor(gradient.SurroundingColor, "SurroundingColor", brushElement);

				if (gradient.InterpolationColors != null)
				{
					XmlElement blend = AddChildElement("Blend", brushElement);
					WriteFloatArray(gradient.InterpolationColors.Positions, "Positions", "Pos", blend);
					WriteColorArray(gradient.InterpolationColors.Colors, "Colors", "Color", blend);
				}
			}
			else if (brush is TextureBrush)
			{
				TextureBrush texture = brush as TextureBrush;
				brushElement.SetAttribute("Type", "Texture");
				WriteEnum(texture.WrapMode, "WrapMode", brushElement);
				// The texture image goes through WriteImage, so in shared mode it lands in the
				// images table and the brush keeps only an image Id.
				WriteImage(texture.Image, "Image", brushElement);
			}
		}

		#endregion
		#region Style

		/// <summary>
		/// Shares styles by id in the same way WriteBrush shares brushes. Content is written inline
		/// only in InplaceResources mode, and otherwise later by WriteStyles.
		/// </summary>
		public XmlElement WriteStyle(Style style, string elementName, XmlElement parentElement)
		{
			if (style == null)
				return null;

			XmlElement styleElement = AddChildElement(elementName, parentElement);

			if (inplaceResources)
			{
				WriteStyleContent(styleElement, style);
				return styleElement;
			}

			int id;
			if (styles.Contains(style))
				id = (int)styles[style];
			else
			{
				id = styles.Count;
				styles[style] = id;
			}

			styleElement.SetAttribute("Id", Converter.FromInt32(id));

			return styleElement;
		}

		/// <summary>
		/// Like WriteBrushes, this needs to run after all WriteStyle calls, and it writes an Index
		/// for each entry because the enumeration order is arbitrary.
		/// </summary>
		internal void WriteStyles(XmlElement parentElement)
		{
			if (inplaceResources)
				return;

			XmlElement styleElement = AddChildElement("Styles", parentElement);
			foreach (Style style in styles.Keys)
			{
				int index = (int)styles[style];
				XmlElement element = AddChildElement("Style", styleElement);
				if (index >= 0)
					element.SetAttribute("Index", Converter.FromInt32(index));

				WriteStyleContent(element, style);
			}
		}

		/// <summary>
		/// Stores the style's Class and Version so ReadStyleContent can create the right type
		/// through InstantiateObject and set ClassVersion while the style loads. An unregistered
		/// style type throws InvalidOperationException.
		/// </summary>
		internal void WriteStyleContent(XmlElement styleElement, Style style)
		{
			ClassDescriptor descriptor = Diagram.TypeTable[style.GetType()] as ClassDescriptor;
			if (descriptor != null)
			{
				styleElement.SetAttribute("Class", descriptor.ClassId);
				styleElement.SetAttribute("Version", Converter.FromInt32(descriptor.ClassVersion));
				style.SaveToXml(styleElement, this);
			}
			else
			{
				throw new InvalidOperationException(
					style.ToString() + " cannot be serialized because its class hasn't been registered for serialization. Use RegisterClass to do that.");
			}
		}

		#endregion
		#region PropertyBag

		/// <summary>
		/// Skips properties that report no value and lists with no items, so they do not appear in
		/// the file at all. A null value still gets a Property element with its Name but no Value
		/// child, and ReadPropertyValue turns that into null on load.
		/// </summary>
		internal void WritePropertyBag(object holder, XmlElement element, PropertyBag bag)
		{
			foreach (IProperty property in bag.GetProperties())
			{
				if (!property.HasValue)
					continue;

				object value = property.GetValue();

				IList list = value as IList;
				if (list != null && list.Count == 0)
					continue;

				XmlElement propertyElement = AddChildElement("Property", element);
				propertyElement.SetAttribute("Name", property.Name);

				if (value == null)
					continue;

				WritePropertyValue(holder, value, "Value", propertyElement);
			}
		}

		/// <summary>
		/// Chooses a numeric Type tag that ReadPropertyValue switches on: 100 brush, 101 pen, 102
		/// image, 103 effect, 105 list. Registered enums use "a:" plus their alias instead.
		/// Anything else falls to WriteObject with errors suppressed, so a value the formatter
		/// cannot serialize is left out without an exception.
		/// </summary>
		private XmlElement WritePropertyValue(object holder, object value, string elementName, XmlElement parentElement)
		{
			if (value == null)
				return AddChildElement(elementName, parentElement);

			if (value is Brush)
			{
				XmlElement element = AddChildElement(elementName, parentElement);
				element.SetAttribute("Type", Converter.FromInt32(100));
				WriteBrush(value as Brush, "Brush", element);
				return element;
			}

			if (value is Pen)
			{
				XmlElement element = AddChildElement(elementName, parentElement);
				element.SetAttribute("Type", Converter.FromInt32(101));
				WritePen(value as Pen, "Pen", element);
				return element;
			}

			if (value is Image)
			{
				XmlElement element = AddChildElement(elementName, parentElement);
				element.SetAttribute("Type", Converter.FromInt32(102));
				WriteImage(value as Image, "Image", element);
				return element;
			}

			if (value is NodeEffect)
			{
				XmlElement element = AddChildElement(elementName, parentElement);
				element.SetAttribute("Type", Converter.FromInt32(103));
				WriteEffect(value as NodeEffect, "Effect", element);
				return element;
			}

			// Enums are tested before IList and after the resource types. WriteEnum unboxes the
			// value to int, so an enum whose underlying type is not int throws
			// InvalidCastException there before the alias check runs.
			if (value is Enum)
			{
				XmlElement element = WriteEnum(value, elementName, parentElement);
				string alias;
				// The enum type must be listed in TypeMap, whose setter fills rtypeMap. Otherwise,
				// or when TypeMap was never set, this throws.
				if (rtypeMap == null || !rtypeMap.TryGetValue(value.GetType(), out alias))
				{
					throw new InvalidOperationException(
						"The enum type '" + value.GetType().ToString() + "' is not registered for serialization.");
				}

				element.SetAttribute("Type", "a:" + alias);

				return element;
			}

			// Each list item is written recursively under Item/Value with the same rules, so items
			// can be brushes, enums or primitives. On load, items are read with no property, so a
			// list nested inside a list comes back as null.
			if (value is IList)
			{
				IList list = value as IList;
				XmlElement listElement = AddChildElement(elementName, parentElement);
				listElement.SetAttribute("Type", Converter.FromInt32(105));
				XmlElement arrayRoot = AddChildElement("List", listElement);
				for (int i = 0; i < list.Count; i++)
				{
					object item = list[i];
					XmlElement itemElement = AddChildElement("Item", arrayRoot);
					WritePropertyValue(holder, item, "Value", itemElement);
				}

				return listElement;
			}

			return WriteObject(value, elementName, parentElement, false);
		}
		#endregion

		#region Effects

		/// <summary>
		/// Unlike the other resource writers, a null effect still produces an empty element.
		/// ReadEffect maps that element back to null, because with no Id it goes to
		/// ReadEffectContent, which returns null when there is no Class.
		/// </summary>
		public XmlElement WriteEffect(NodeEffect effect, string elementName, XmlElement parentElement)
		{
			if (effect == null)
			{
				return AddChildElement(elementName, parentElement);
			}

			XmlElement effectElement = AddChildElement(elementName, parentElement);

			if (inplaceResources)
			{
				WriteEffectContent(effectElement, effect);
				return effectElement;
			}

			int id;
			if (effects.Contains(effect))
				id = (int)effects[effect];
			else
			{
				id = effects.Count;
				effects[effect] = id;
			}

			effectElement.SetAttribute("Id", Converter.FromInt32(id));

			return effectElement;
		}

		internal void WriteEffects(XmlElement parentElement)
		{
			if (inplaceResources)
				return;

			XmlElement effectRootElement = AddChildElement("Effects", parentElement);
			foreach (NodeEffect effect in effects.Keys)
			{
				int index = (int)effects[effect];

				XmlElement element = AddChildElement("Effect", effectRootElement);
				if (index >= 0)
					element.SetAttribute("Index", Converter.FromInt32(index));

				WriteEffectContent(element, effect);
			}
		}

		/// <summary>
		/// Stores Class and Version for ReadEffectContent, then lets the effect write its own
		/// settings. An unregistered effect type throws.
		/// </summary>
		private void WriteEffectContent(XmlElement effectElement, NodeEffect effect)
		{
			ClassDescriptor descriptor = Diagram.TypeTable[effect.GetType()] as ClassDescriptor;
			if (descriptor != null)
			{
				effectElement.SetAttribute("Class", descriptor.ClassId);
				effectElement.SetAttribute("Version", Converter.FromInt32(descriptor.ClassVersion));
				effect.SaveToXml(effectElement, this);
			}
			else
			{
				throw new InvalidOperationException(
					effect.ToString() + " cannot be serialized because its class hasn't been registered for serialization. Use RegisterClass to do that.");
			}
		}
		#endregion
		#endregion

		#region Nested objects

		/// <summary>
		/// One child per value, named by subElementName. ReadFloatArray sizes its result from the
		/// count of those children, so the length round-trips, and an empty array is written as an
		/// empty element.
		/// </summary>
		public XmlElement WriteFloatArray(float[] array, string elementName, string subElementName, XmlElement parentElement)
		{
			if (array == null)
				return null;

			XmlElement arrayElement = AddChildElement(elementName, parentElement);
			foreach (float item in array)
				WriteFloat(item, subElementName, arrayElement);

			return arrayElement;
		}

		public XmlElement WriteColorArray(Color[] array, string elementName, string subElementName, XmlElement parentElement)
		{
			if (array == null)
				return null;

			XmlElement arrayElement = AddChildElement(elementName, parentElement);
			foreach (Color item in array)
				WriteColor(item, subElementName, arrayElement);

			return arrayElement;
		}

		/// <summary>
		/// The pen's brush goes through WriteBrush and is shared in the brushes table like any
		/// other brush. The element name "LineJoint" must stay exactly as ReadPen expects it.
		/// </summary>
		public XmlElement WritePen(Pen pen, string elementName, XmlElement parentElement)
		{
			if (pen == null)
				return null;

			XmlElement penElement = AddChildElement(elementName, parentElement);
			WriteBrush(pen.Brush, "Brush", penElement);
			WriteColor(pen.Color, "Color", penElement);
			WriteFloatArray(pen.CompoundArray, "CompoundArray", "Pos", penElement);
			WriteFloat(pen.DashOffset, "DashOffset", penElement);
			WriteFloatArray(pen.DashPattern, "DashPattern", "Pos", penElement);
			WriteEnum(pen.DashStyle, "DashStyle", penElement);
			WriteEnum(pen.LineJoin, "LineJoint", penElement);
			WriteFloat(pen.MiterLimit, "MiterLimit", penElement);
			WriteFloat(pen.Width, "Width", penElement);

			return penElement;
		}

		/// <summary>
		/// Style flags are written as four separate bools, and ReadFont ORs them back into a
		/// FontStyle.
		/// </summary>
		public XmlElement WriteFont(Font font, string elementName, XmlElement parentElement)
		{
			if (font == null)
				return null;

			XmlElement fontElement = AddChildElement(elementName, parentElement);
			WriteString(font.Name, "Name", fontElement);
			WriteFloat(font.Size, "Size", fontElement);
			WriteEnum(font.Unit, "Unit", fontElement);
			WriteBool(font.Bold, "Bold", fontElement);
			WriteBool(font.Italic, "Italic", fontElement);
			WriteBool(font.Underline, "Underline", fontElement);
			WriteBool(font.Strikeout, "Strikeout", fontElement);
			WriteInt(font.GdiCharSet, "GdiCharSet", fontElement);

			return fontElement;
		}

		/// <summary>
		/// Unboxes the value as int, so only enums with an int underlying type, or boxed ints, are
		/// accepted. Anything else throws InvalidCastException.
		/// </summary>
		public XmlElement WriteEnum(object enumValue, string elementName, XmlElement parentElement)
		{
			return WriteInt((int)enumValue, elementName, parentElement);
		}

		public XmlElement WriteStream(Stream stream, string elementName, XmlElement parentElement)
		{
			return WriteString(Converter.FromStream(stream), elementName, parentElement);
		}
				
		/// <summary>
		/// Images are shared by id in the same way brushes are. The image bytes are written once by
		/// WriteImages, using the text form produced by Converter.FromImage.
		/// </summary>
		public XmlElement WriteImage(Image image, string elementName, XmlElement parentElement)
		{
			if (image == null)
				return null;

			XmlElement imageElement = AddChildElement(elementName, parentElement);

			if (inplaceResources)
			{
				WriteImageContent(imageElement, image);
				return imageElement;
			}

			int id;
			if (images.Contains(image))
				id = (int)images[image];
			else
			{
				id = images.Count;
				images[image] = id;
			}

			imageElement.SetAttribute("Id", Converter.FromInt32(id));

			return imageElement;
		}

		/// <summary>
		/// Also writes a Count attribute. ReadImages does not use it, because it iterates the Image
		/// children directly.
		/// </summary>
		internal void WriteImages(XmlElement parentElement)
		{
			if (inplaceResources)
				return;

			XmlElement imagesElement = AddChildElement("Images", parentElement);
			imagesElement.SetAttribute("Count", Converter.FromInt32(images.Count));
			foreach (Image image in images.Keys)
			{
				int index = (int)images[image];
				XmlElement imageElement = AddChildElement("Image", imagesElement);
				if (index >= 0)
					imageElement.SetAttribute("Index", Converter.FromInt32(index));

				WriteImageContent(imageElement, image);
			}
		}

		internal void WriteImageContent(XmlElement imageElement, Image image)
		{
			imageElement.InnerText = Converter.FromImage(image);
		}

		public XmlElement WriteSvg(SvgContent svg, string elementName, XmlElement parentElement)
		{
			if (svg == null)
				return null;

			XmlElement svgElement = AddChildElement(elementName, parentElement);

			if (inplaceResources)
			{
				WriteSvgContent(svgElement, svg);
				return svgElement;
			}

			int id;
			if (svgs.Contains(svg))
				id = (int)svgs[svg];
			else
			{
				id = svgs.Count;
				svgs[svg] = id;
			}

			svgElement.SetAttribute("Id", Converter.FromInt32(id));

			return svgElement;
		}

		internal void WriteSvgs(XmlElement parentElement)
		{
			if (inplaceResources)
				return;

			XmlElement svgsElement = AddChildElement("Svgs", parentElement);
			svgsElement.SetAttribute("Count", Converter.FromInt32(svgs.Count));
			foreach (SvgContent svg in svgs.Keys)
			{
				int index = (int)svgs[svg];
				XmlElement svgElement = AddChildElement("Svg", svgsElement);
				if (index >= 0)
					svgElement.SetAttribute("Index", Converter.FromInt32(index));

				WriteSvgContent(svgElement, svg);
			}
		}

		/// <summary>
		/// ImportNode makes a deep copy of the SVG element owned by this document, since
		/// XmlDocument only appends nodes it owns. The original element stays untouched.
		/// </summary>
		internal void WriteSvgContent(XmlElement svgElement, SvgContent svg)
		{
			svgElement.AppendChild(document.ImportNode(svg.SvgElement, true));
		}

		/// <summary>
		/// In shared mode, the stencil is registered by id and the element records the master's
		/// universal name plus the content's own local state as base64. In InplaceResources mode
		/// only an empty element is written, and ReadVisioContent returns null for such an element.
		/// </summary>
		public XmlElement WriteVisioContent(VisioContent content, string elementName, XmlElement parentElement)
		{
			if (content == null)
				return null;

			XmlElement visioElement = AddChildElement(elementName, parentElement);

			if (inplaceResources)
			{
				return visioElement;
			}

			int id;
			if (stencils.Contains(content.Stencil))
				id = (int)stencils[content.Stencil];
			else
			{
				id = stencils.Count;
				stencils[content.Stencil] = id;
			}

			visioElement.SetAttribute("Id", Converter.FromInt32(id));
			visioElement.SetAttribute("Name", content.Master.UniversalName);

			byte[] state = content.SaveLocalState();
			WriteString(Convert.ToBase64String(state), "State", visioElement);

			return visioElement;
		}

		/// <summary>
		/// Writes one Stencil element per registered stencil, and each stencil saves itself into
		/// its element.
		/// </summary>
		internal void WriteVisioStencils(XmlElement parentElement)
		{
			if (inplaceResources)
				return;

			XmlElement stencilsElement = AddChildElement("Stencils", parentElement);
			stencilsElement.SetAttribute("Count", Converter.FromInt32(stencils.Count));
			foreach (VisioStencil stencil in stencils.Keys)
			{
				int index = (int)stencils[stencil];
				XmlElement stencilElement = AddChildElement("Stencil", stencilsElement);
				if (index >= 0)
					stencilElement.SetAttribute("Index", Converter.FromInt32(index));

				WriteVisioStencil(stencilElement, stencil);
			}
		}

		private void WriteVisioStencil(XmlElement stencilElement, VisioStencil stencil)
		{
			stencil.SaveTo(stencilElement);
		}

		/// <summary>
		/// Maps are shared by id like brushes, and each map's content is written by the map itself
		/// through this context.
		/// </summary>
		public XmlElement WriteMap(MapContent map, string elementName, XmlElement parentElement)
		{
			if (map == null)
				return null;

			XmlElement mapElement = AddChildElement(elementName, parentElement);

			if (inplaceResources)
			{
				WriteMapContent(mapElement, map);
				return mapElement;
			}

			int id;
			if (maps.Contains(map))
				id = (int)maps[map];
			else
			{
				id = maps.Count;
				maps[map] = id;
			}

			mapElement.SetAttribute("Id", Converter.FromInt32(id));

			return mapElement;
		}

		internal void WriteMaps(XmlElement parentElement)
		{
			if (inplaceResources)
				return;

			XmlElement mapsElement = AddChildElement("Maps", parentElement);
			mapsElement.SetAttribute("Count", Converter.FromInt32(maps.Count));
			foreach (MapContent map in maps.Keys)
			{
				int index = (int)maps[map];
				XmlElement mapElement = AddChildElement("Map", mapsElement);
				if (index >= 0)
					mapElement.SetAttribute("Index", Converter.FromInt32(index));

				WriteMapContent(mapElement, map);
			}
		}

		internal void WriteMapContent(XmlElement mapElement, MapContent map)
		{
			map.SaveToXml(mapElement, this);
		}

		/// <summary>
		/// Themes are never shared. Their content is always written inline, whatever the
		/// InplaceResources setting.
		/// </summary>
		public XmlElement WriteTheme(Theme theme, string elementName, XmlElement parentElement)
		{
			if (theme == null)
				return null;

			XmlElement themeElement = AddChildElement(elementName, parentElement);
			WriteThemeContent(themeElement, theme);
			return themeElement;
		}

		internal void WriteThemeContent(XmlElement themeElement, Theme theme)
		{
			theme.SaveToXml(themeElement, this);
		}

		public XmlElement WriteColor(Color color, string elementName, XmlElement parentElement)
		{
			return AddChildElement(elementName, parentElement, Converter.FromColor(color));
		}

		#endregion

		#region Hashtable

		/// <summary>
		/// The four enum settings are written as ints. ReadStringFormat restores them onto a fresh
		/// StringFormat, so other StringFormat settings are not kept.
		/// </summary>
		public XmlElement WriteStringFormat(StringFormat stringFormat, string elementName, XmlElement parentElement)
		{
			if (stringFormat == null)
				return null;

			XmlElement stringFormatElement = AddChildElement(elementName, parentElement);
			WriteEnum(stringFormat.Alignment, "Alignment", stringFormatElement);
			WriteEnum(stringFormat.FormatFlags, "Flags", stringFormatElement);
			WriteEnum(stringFormat.LineAlignment, "LineAlignment", stringFormatElement);
			WriteEnum(stringFormat.Trimming, "Trimming", stringFormatElement);

			return stringFormatElement;
		}

		/// <summary>
		/// Stores the main item and each attached node as item references, not full items. The
		/// element order here mirrors what ReadGroup reads, and attachment traits go through
		/// WriteTraits after the PersistContext.GetSerializebleItems filter.
		/// </summary>
		public XmlElement WriteGroup(Group group, string elementName, XmlElement parentElement)
		{
			if (group == null)
				return null;

			XmlElement groupElement = AddChildElement(elementName, parentElement);
			WriteItemReference(group.MainItem, "MainItem", groupElement);
			XmlElement attachments = AddChildElement("Attachments", groupElement);
			foreach (Group.Attachment attachment in group.Attachments)
			{
				XmlElement attachmentElement = AddChildElement("Attachment", attachments);
				WriteItemReference(attachment.Node, "Item", attachmentElement);
				WriteEnum(attachment.Type, "Type", attachmentElement);
				WriteInt(attachment.Data, "Data", attachmentElement);
				WriteRectangleF(attachment.Percents, "Percents", attachmentElement);
				WriteTraits(PersistContext.GetSerializebleItems(attachment.traits), "Traits", attachmentElement);
			}

			WriteBool(group.Visible, "Visible", groupElement);
			WriteBool(group.AutoDeleteItems, "AutoDeleteItems", groupElement);
			WriteBool(group.Expandable, "Expandable", groupElement);
			WriteEnum(group.FollowMasterRotation, "FollowMasterRotation", groupElement);
			WriteTag(group, group.Tag, "Tag", groupElement);
			WritePointCollection(group.PrevPoints, "PrevPoints", groupElement);
			WriteRectangleF(group.PrevRect, "PrevRect", groupElement);
			WriteBool(group.FollowMasterContainment, "FollowMasterContainment", groupElement);

			return groupElement;
		}

		/// <summary>
		/// Keys whose type carries XmlElementNameAttribute are written with IsTraits as
		/// "attributeName:keyValue". For example, attribute name "std:View3D" and key Foo give
		/// "std:View3D:Foo". ReadHashtable splits at the last colon and resolves the prefix through
		/// GetType, so the attribute name must be one of the names that method lists.
		/// </summary>
		public XmlElement WriteTraits(Hashtable traits, string elementName, XmlElement parentElement)
		{
			if (traits == null)
				return null;

			XmlElement hashtableElement = AddChildElement(elementName, parentElement);
			foreach (DictionaryEntry pair in traits)
			{
				object key = pair.Key;
				object value = pair.Value;

				XmlElement pairElement = AddChildElement("Pair", hashtableElement);

				object[] attributes = key.GetType().GetCustomAttributes(typeof(XmlElementNameAttribute), false);
				if (attributes != null && attributes.Length > 0 && attributes[0] is XmlElementNameAttribute)
				{
					pairElement.SetAttribute("IsTraits", "1");
					string name = string.Format("{0}:{1}", (attributes[0] as XmlElementNameAttribute).Name, key);

					WriteString(name, "Key", pairElement);
					// Enum values are stored as ints and come back from ReadHashtable as boxed
					// ints, not as the original enum type. Point3D values use the "x, y, z" text
					// that ToPoint3D parses.
					if (value is Enum)
					{
						pairElement.SetAttribute("IsEnum", "1");
						WriteInt((int)value, "Value", pairElement);
					}
					else if (value is Point3D)
					{
						pairElement.SetAttribute("IsPoint3D", "1");
						WriteString(FromPoint3D((Point3D)value), "Value", pairElement);
					}
					else
					{
						this.WriteObject(value, "Value", pairElement);
					}
				}
				else
				{
					WriteObject(key, "Key", pairElement);
					WriteObject(value, "Value", pairElement);
				}
			}
			return hashtableElement;
		}

		/// <summary>
		/// Keys and values both go through the public WriteObject. A null value writes no Value
		/// element, and ReadHashtable then reads it back as null.
		/// </summary>
		public XmlElement WriteHashtable(Hashtable hashtable, string elementName, XmlElement parentElement)
		{
			if (hashtable == null)
				return null;

			XmlElement hashtableElement = AddChildElement(elementName, parentElement);
			foreach (object key in hashtable.Keys)
			{				
				object value = hashtable[key];
				XmlElement pairElement = AddChildElement("Pair", hashtableElement);
				WriteObject(key, "Key", pairElement);
				WriteObject(value, "Value", pairElement);
			}
			return hashtableElement;
		}

		#endregion

		#region Object

		/// <summary>
		/// Writes the value with the matching primitive writer and tags it with a Type number (1 to
		/// 14) that ReadObject switches on. Every other type goes through the binary formatter as
		/// type 0. A null value writes nothing and returns null.
		/// </summary>
		private XmlElement WriteObject(object objectValue, string elementName, XmlElement parentElement, bool raiseIfNotSerializable)
		{
			if (objectValue == null)
				return null;

			int type;
			XmlElement objectElement = null;

			if (objectValue is string)
			{
				type = 1;
				objectElement = WriteString(objectValue as string, elementName, parentElement);
			}
			else if (objectValue is bool)
			{
				type = 2;
				objectElement = WriteBool((bool)objectValue, elementName, parentElement);
			}
			else if (objectValue is byte)
			{
				type = 3;
				objectElement = WriteByte((byte)objectValue, elementName, parentElement);
			}
			else if (objectValue is char)
			{
				type = 4;
				objectElement = WriteChar((char)objectValue, elementName, parentElement);
			}
			else if (objectValue is decimal)
			{
				type = 5;
				objectElement = WriteDecimal((decimal)objectValue, elementName, parentElement);
			}
			else if (objectValue is double)
			{
				type = 6;
				objectElement = WriteDouble((double)objectValue, elementName, parentElement);
			}
			else if (objectValue is short)
			{
				type = 7;
				objectElement = WriteShort((short)objectValue, elementName, parentElement);
			}
			else if (objectValue is int)
			{
				type = 8;
				objectElement = WriteInt((int)objectValue, elementName, parentElement);
			}
			else if (objectValue is long)
			{
				type = 9;
				objectElement = WriteLong((long)objectValue, elementName, parentElement);
			}
			else if (objectValue is sbyte)
			{
				type = 10;
				objectElement = WriteSByte((sbyte)objectValue, elementName, parentElement);
			}
			else if (objectValue is float)
			{
				type = 11;
				objectElement = WriteFloat((float)objectValue, elementName, parentElement);
			}
			else if (objectValue is ushort)
			{
				type = 12;
				objectElement = WriteUShort((ushort)objectValue, elementName, parentElement);
			}
			else if (objectValue is uint)
			{
				type = 13;
				objectElement = WriteUInt((uint)objectValue, elementName, parentElement);
			}
			else if (objectValue is ulong)
			{
				type = 14;
				objectElement = WriteULong((ulong)objectValue, elementName, parentElement);
			}
			else
			{
				type = 0;
				MemoryStream stream = new MemoryStream();
				bool fail = false;

				// Only SerializationException is caught here. With raiseIfNotSerializable false
				// the value is dropped, nothing is appended, and the method returns null. With
				// true the stream is closed and the exception rethrown, and other exception types
				// always propagate.
				try 
				{
					formatter.Serialize(stream, objectValue);
				}
				catch (SerializationException) 
				{
					if (raiseIfNotSerializable)
					{
						stream.Close();
						throw;
					}
					fail = true;
				}

				if (!fail)
				{
					// Serialize leaves the position at the end of the written data, so it is reset
					// to 0 before the stream is handed to Converter.FromStream.
					stream.Position = 0;
					objectElement = WriteStream(stream, elementName, parentElement);
				}
			}

			if (objectElement != null)
				objectElement.SetAttribute("Type", Converter.FromInt32(type));
			return objectElement;
		}

		public XmlElement WriteObject(object objectValue, string elementName, XmlElement parentElement)
		{
			return WriteObject(objectValue, elementName, parentElement, true);
		}

		/// <summary>
		/// First offers the value to the diagram's tag serialization event, writing into a fresh
		/// element. If no handler reports it handled, that element is removed and the value is
		/// written through WriteObject with errors suppressed, so a tag the formatter cannot
		/// serialize is left out.
		/// </summary>
		public XmlElement WriteTag(object item, object tagValue, string elementName, XmlElement parentElement)
		{
			if (tagValue == null)
				return null;

			XmlElement tagElement = AddChildElement(elementName, parentElement);
			bool handled = false;

			// Raise the diagram event
			if (diagram != null)
				handled = diagram.RaiseSerializeTag(item, tagValue, elementName, tagElement, this);

			if (!handled)
			{
				// If save operation has not been overridden by the user,
				// then remove the newly-added element and use object serializer
				parentElement.RemoveChild(tagElement);
				WriteObject(tagValue, elementName, parentElement, false);
			}
			
			return tagElement;
		}
		#endregion

		#endregion
		#region Deserialization

		#region Items

		/// <summary>
		/// Tries the factory's CreateItem first, then a constructor taking a Diagram, then a
		/// parameterless one. If none gives a DiagramItem it throws. The new item's parent is set
		/// to this diagram before it is returned.
		/// </summary>
		private DiagramItem InstantiateItem(string classId)
		{
			if (diagram == null)
				throw new InvalidOperationException("The underlying Diagram is null.");

			DiagramItem item = factory.CreateItem(classId) as DiagramItem;
			ClassDescriptor classDescriptor = factory.ClsidTable[classId] as ClassDescriptor;
		
			if (item == null)
			{
				ConstructorInfo ctor = classDescriptor.ClassType.GetConstructor(new Type[]{ typeof(Diagram) });
				if (ctor != null)
					item = ctor.Invoke(new object[]{diagram}) as DiagramItem;

				if (item == null)
				{
					ctor = classDescriptor.ClassType.GetConstructor(Type.EmptyTypes);
					if (ctor != null)
						item = ctor.Invoke(new object[0]) as DiagramItem;
				}
			}

			if (item == null)
			{
				throw new InvalidOperationException(string.Format("Failed to instantiate item of type '{0}'.", classDescriptor.ClassType.FullName));
			}

			item.SetParent(diagram);
			return item;
		}

		/// <summary>
		/// If a reference to this Id was read earlier, the placeholder created then is reused and
		/// filled here, so every reference points to the same object. ClassVersion is set before
		/// LoadFromXml so the item can query it, and runtimeIndex is restored from the file
		/// afterwards.
		/// </summary>
		internal DiagramItem LoadItemFromXml(XmlElement itemElement)
		{
			string classId = itemElement.GetAttribute("Class");
			int id = Converter.ToInt32(itemElement.GetAttribute("Id"));
			int version = Converter.ToInt32(itemElement.GetAttribute("Version"));

			DiagramItem item;
			if (items.Contains(id))
			{
				item = items[id] as DiagramItem;
			}
			else
			{
				item = InstantiateItem(classId);
				items[id] = item;
			}

			classVersion = version;
			item.LoadFromXml(itemElement, this);
			item.runtimeIndex = id;
			return item;
		}

		#endregion
		#region Headers

		private Header InstantiateHeader(string classId)
		{
			return InstantiateObject<Header>(classId);
		}

		/// <summary>
		/// Only a parameterless constructor is used. When the created object is not a T, the "as"
		/// cast yields null and the method throws, as it does for an unregistered class id.
		/// </summary>
		private T InstantiateObject<T>(string classId) where T : class
		{
			T header = null;

			ClassDescriptor classDescriptor = Diagram.ClsidTable[classId] as ClassDescriptor;
			if (classDescriptor == null)
			{
				throw new InvalidOperationException(classId + " cannot be deserialized because its class hasn't been registered for serialization. Use RegisterClass to do that.");
			}

			ConstructorInfo ctor = classDescriptor.ClassType.GetConstructor(Type.EmptyTypes);
			if (ctor != null)
				header = ctor.Invoke(null) as T;

			if (header == null)
			{
				throw new InvalidOperationException(string.Format("Failed to instantiate object of type '{0}'.", classDescriptor.ClassType.FullName));
			}

			return header;
		}

		/// <summary>
		/// A header element without a Class gets a plain Header, and ClassVersion is then left
		/// unchanged. With a Class, a missing Version counts as 1.
		/// </summary>
		internal Header LoadHeaderFromXml(XmlElement element)
		{
			Header header = null;
			if (!element.HasAttribute("Class"))
			{
				header = new Header();
			}
			else
			{
				string classId = element.GetAttribute("Class");

				int version = 1;
				if (element.HasAttribute("Version"))
					version = Converter.ToInt32(element.GetAttribute("Version"));

				header = InstantiateHeader(classId);
				classVersion = version;
			}
			
			header.LoadFromXml(element, this);
			return header;
		}

		#endregion
		#region Simple types

		public string ReadString(string elementName, XmlElement parentElement)
		{
			return ReadString(elementName, parentElement, "");
		}

		/// <summary>
		/// The default applies only when the element is missing. A present but empty element
		/// returns "".
		/// </summary>
		public string ReadString(string elementName, XmlElement parentElement, string defaultValue)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return defaultValue;

			return element.InnerText;
		}

		public bool ReadBool(string elementName, XmlElement parentElement)
		{
			return ReadBool(elementName, parentElement, false);
		}

		public bool ReadBool(string elementName, XmlElement parentElement, bool defaultValue)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return defaultValue;

			return Converter.ToBoolean(element.InnerText);
		}

		public decimal ReadDecimal(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return 0m;

			return Converter.ToDecimal(element.InnerText);
		}

		public byte ReadByte(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return 0;

			return Converter.ToByte(element.InnerText);
		}

		[CLSCompliant(false)]
		public sbyte ReadSByte(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return 0;

			return Converter.ToSByte(element.InnerText);
		}

		/// <summary>
		/// Returns 'a' rather than '\0' when the element is missing.
		/// </summary>
		public char ReadChar(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return 'a';

			return Converter.ToChar(element.InnerText);
		}

		public int ReadInt(string elementName, XmlElement parentElement)
		{
			return ReadInt(elementName, parentElement, 0);
		}

		/// <summary>
		/// The default applies only when the element is missing. For a present element, its text
		/// goes to Converter.ToInt32 with 0, not defaultValue, as the second argument.
		/// </summary>
		public int ReadInt(string elementName, XmlElement parentElement, int defaultValue)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return defaultValue;

			return Converter.ToInt32(element.InnerText, 0);
		}

		public short ReadShort(string elementName, XmlElement parentElement)
		{
			return ReadShort(elementName, parentElement, 0);
		}

		public short ReadShort(string elementName, XmlElement parentElement, short defaultValue)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return defaultValue;

			return Converter.ToInt16(element.InnerText);
		}

		public long ReadLong(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return 0L;

			return Converter.ToInt64(element.InnerText);
		}

		[CLSCompliant(false)]
		public uint ReadUInt(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return 0;

			return Converter.ToUint32(element.InnerText);
		}

		[CLSCompliant(false)]
		public ushort ReadUShort(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return 0;

			return Converter.ToUint16(element.InnerText);
		}

		[CLSCompliant(false)]
		public ulong ReadULong(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return 0L;

			return Converter.ToUint64(element.InnerText);
		}

		public float ReadFloat(string elementName, XmlElement parentElement)
		{
			return ReadFloat(elementName, parentElement, 0f);
		}

		public float ReadFloat(string elementName, XmlElement parentElement, float defaultValue)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return defaultValue;

			return Converter.ToSingle(element.InnerText);
		}

		public double ReadDouble(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return 0;

			return Converter.ToDouble(element.InnerText);
		}

		public SizeF ReadSizeF(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return SizeF.Empty;

			// Expects at least two comma-separated numbers. Text with fewer parts throws
			// IndexOutOfRangeException, and extra parts are ignored.
			string[] numbers = element.InnerText.Split(',');
			return new SizeF(Converter.ToSingle(numbers[0].Trim()), Converter.ToSingle(numbers[1].Trim()));
		}

		public RectangleF ReadRectangleF(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return RectangleF.Empty;

			// Expects four comma-separated numbers, in X, Y, Width, Height order, as
			// WriteRectangleF stores them.
			string[] numbers = element.InnerText.Split(',');
			return new RectangleF(Converter.ToSingle(numbers[0].Trim()),
				Converter.ToSingle(numbers[1].Trim()),
				Converter.ToSingle(numbers[2].Trim()),
				Converter.ToSingle(numbers[3].Trim()));
		}

		public Thickness ReadThickness(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return new Thickness();

			string[] numbers = element.InnerText.Split(',');
			return new Thickness
			{
				Left = Converter.ToSingle(numbers[0].Trim()),
				Top = Converter.ToSingle(numbers[1].Trim()),
				Right = Converter.ToSingle(numbers[2].Trim()),
				Bottom = Converter.ToSingle(numbers[3].Trim())
			};
		}

		public PointF ReadPointF(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return PointF.Empty;

			return ReadPointF(element);
		}

		/// <summary>
		/// Text content wins when present. With no text and no x or y attribute the result is
		/// PointF.Empty. If only one attribute exists, the missing one reads as an empty string,
		/// which is passed to Converter.ToSingle as it is.
		/// </summary>
		public PointF ReadPointF(XmlElement element)
		{
			if (!string.IsNullOrEmpty(element.InnerText))
				return ToPointF(element.InnerText);
			else if (!element.HasAttribute("x") && !element.HasAttribute("y"))
				return PointF.Empty;
			else
			{
				float x = Converter.ToSingle(element.GetAttribute("x"));
				float y = Converter.ToSingle(element.GetAttribute("y"));
				return new PointF(x, y);
			}
		}

		private PointF ToPointF(string text)
		{
			string[] numbers = text.Split(',');
			return new PointF(Converter.ToSingle(numbers[0].Trim()),
				Converter.ToSingle(numbers[1].Trim()));
		}

		private Point3D ToPoint3D(string text)
		{
			string[] numbers = text.Split(',');
			Point3D pt = new Point3D
			{
				X = Converter.ToSingle(numbers[0].Trim()),
				Y = Converter.ToSingle(numbers[1].Trim()),
				Z = Converter.ToSingle(numbers[2].Trim())
			};
			return pt;
		}

		public AnchorPattern ReadAnchorPattern(string elementName, XmlElement parentElement, bool standalone)
		{
			XmlElement anchorPatternElement = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (anchorPatternElement == null)
				return null;

			string anchorPatternId = anchorPatternElement.GetAttribute("Id");

			// Standalone forces the inline form even for a named pattern. Since WriteAnchorPattern
			// writes no Points for named patterns, such an element returns null through the
			// missing Points check.
			if (anchorPatternId == "" | standalone)
			{
				AnchorPattern anchorPattern = new AnchorPattern();

				XmlElement arrayRoot = anchorPatternElement.SelectSingleNode("Points") as XmlElement;
				if (arrayRoot == null)
					return null;

				foreach (XmlElement pointElement in arrayRoot.SelectNodes("AnchorPoint"))
				{
					AnchorPoint point = CreateAnchorPoint(pointElement);

					point.LoadFromXml(pointElement, this);
					anchorPattern.Points.Add(point);
				}

				return anchorPattern;
			}
			else
			{
				return AnchorPattern.FromId(anchorPatternId);
			}
		}

		private AnchorPoint CreateAnchorPoint(XmlElement pointElement)
		{
			if (!pointElement.HasAttribute("Class"))
				return new AnchorPoint(0, 0);

			string classId = pointElement.GetAttribute("Class");
			return InstantiateObject<AnchorPoint>(classId);
		}

		/// <summary>
		/// Each Constraint child carries a Type code from "0" to "7" that selects which property
		/// its Value sets. Unknown codes are ignored, and properties without a Constraint keep
		/// NodeConstraints' own defaults.
		/// </summary>
		public NodeConstraints ReadNodeConstraints(string elementName, XmlElement parentElement)
		{
			XmlElement nodeConstraintsElement = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (nodeConstraintsElement == null)
				return null;

			NodeConstraints nc = new NodeConstraints();
			foreach (XmlElement con in nodeConstraintsElement.SelectNodes("Constraint"))
			{
				string type = con.GetAttribute("Type");
				switch (type)
				{
					case "0": nc.MoveDirection = (DirectionConstraint)this.ReadEnum("Value", con); break;
					case "1": nc.MinWidth = ReadFloat("Value", con); break;
					case "2": nc.MinHeight = ReadFloat("Value", con); break;
					case "3": nc.MaxWidth = ReadFloat("Value", con); break;
					case "4": nc.MaxHeight = ReadFloat("Value", con); break;
					case "5": nc.KeepInsideParent = ReadBool("Value", con); break;
					case "6": nc.KeepRatio = ReadBool("Value", con); break;
					case "7": nc.DisableMirroring = ReadBool("Value", con); break;
				}
			}

			return nc;
		}

		/// <summary>
		/// An Id that Shape.FromId does not know raises the diagram's shape-not-defined event. A
		/// handler can supply a shape through args.Shape, and otherwise the result is null.
		/// </summary>
		public Shape ReadShape(string elementName, XmlElement parentElement)
		{
			XmlElement shapeElement = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (shapeElement == null)
				return null;

			string shapeId = shapeElement.GetAttribute("Id");
			Shape shape = Shape.FromId(shapeId);
			if (shape == null)
			{
				ShapeEventArgs args = new ShapeEventArgs(null);
				args.UnknownId = shapeId;
				diagram.RaiseShapeNotDefined(args);
				shape = args.Shape;
			}
			return shape;
		}

		public DiagramItem ReadItemReference(string elementName, XmlElement parentElement)
		{
			XmlElement itemElement = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (itemElement == null)
				return null;

			return ReadItemReference(itemElement);
		}

		/// <summary>
		/// Returns the cached item for this Id, or creates an empty placeholder from the ClassId
		/// and caches it without loading any content. LoadItemFromXml fills that same instance when
		/// it reaches the item's definition.
		/// </summary>
		public DiagramItem ReadItemReference(XmlElement itemElement)
		{			
			int index = Converter.ToInt32(itemElement.GetAttribute("Id"));
			if (items.Contains(index))
				return items[index] as DiagramItem;
			
			string classId = itemElement.GetAttribute("ClassId");
			DiagramItem item = InstantiateItem(classId);
			items[index] = item;

			return item;
		}

		public PointCollection ReadPointCollection(string elementName, XmlElement parentElement)
		{
			XmlElement pointsElement = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (pointsElement == null)
				return null;

			// Parses only the "x, y" text form of each Point child, which is the form
			// WritePointCollection writes.
			PointCollection points = new PointCollection(0);
			XmlNodeList pointElements = pointsElement.SelectNodes("Point");
			foreach (XmlElement pointElement in pointElements)
				points.Add(ToPointF(pointElement.InnerText));

			return points;
		}

		public List<PointF> ReadPointCoordinates(string elementName, XmlElement parentElement)
		{
			XmlElement pointsElement = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (pointsElement == null)
				return null;

			List<PointF> points = new List<PointF>();
			// Values are consumed in pairs, and an unpaired trailing value is ignored. For
			// example, "1,2,3" yields the single point (1, 2). Empty text splits into one empty
			// string, so the loop does not run and the list is empty. Parsing uses the invariant
			// culture, matching WritePointCoordinates.
			string[] strings = pointsElement.InnerText.Split(new string[] { "," }, StringSplitOptions.None);
			for (int i = 0; i + 1 < strings.Length; i += 2)
			{
				string x = strings[i];
				string y = strings[i + 1];
				PointF point = new PointF(
					float.Parse(x, CultureInfo.InvariantCulture),
					float.Parse(y, CultureInfo.InvariantCulture));

				points.Add(point);
			}

			return points;
		}

		#endregion
		#region Resource sections

		#region Brush

		public Brush ReadBrush(string elementName, XmlElement parentElement)
		{
			return ReadBrush(elementName, parentElement, null);
		}
		
		/// <summary>
		/// With no Id, or in InplaceResources mode, the content is read from this element.
		/// Otherwise the Id is looked up in the table ReadBrushes filled, and defaultValue is
		/// returned when it is absent, for example when sections were not read first.
		/// </summary>
		public Brush ReadBrush(string elementName, XmlElement parentElement, Brush defaultValue)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return defaultValue;

			if (!element.HasAttribute("Id") || inplaceResources)
				return ReadBrushContent(element);

			int id = Converter.ToInt32(element.GetAttribute("Id"));
			if (!brushes.Contains(id))
				return defaultValue;

			return brushes[id] as Brush;
		}

		/// <summary>
		/// Unlike the style, effect, SVG, stencil and map sections, a missing Brushes section
		/// throws here. Brushes whose Type is unknown come back null and are not stored, so Ids
		/// pointing at them resolve to the caller's default.
		/// </summary>
		internal void ReadBrushes(XmlElement parentElement)
		{
			if (inplaceResources)
				return;

			XmlElement brushRootElement = parentElement.SelectSingleNode("Brushes") as XmlElement;
			if (brushRootElement == null)
				throw new Exception("Brushes section not found.");

			foreach (XmlElement element in brushRootElement.SelectNodes("Brush"))
			{
				int index = Converter.ToInt32(element.GetAttribute("Index"));
				Brush brush = ReadBrushContent(element);
				if (brush != null)
					brushes[index] = brush;
			}
		}

		/// <summary>
		/// Each branch builds the brush with placeholder arguments and then assigns every property
		/// from the child elements. A missing color reads as black through ReadColor's default, and
		/// an unknown or missing Type returns null.
		/// </summary>
		internal Brush ReadBrushContent(XmlElement brushElement)
		{
			Brush brush = null;
			string brushType = brushElement.GetAttribute("Type");
			switch (brushType)
			{
				case "Solid":
					SolidBrush solidBrush = new SolidBrush(Color.Empty);
					solidBrush.Color = ReadColor("Color", brushElement);
					brush = solidBrush;
					break;
				case "Gradient":
					LinearGradientBrush gradient = new LinearGradientBrush(Color.Empty, Color.Empty, 0f);
					gradient.Angle = ReadFloat("Angle", brushElement);
					
					XmlElement blendElement = brushElement.SelectSingleNode("Blend") as XmlElement;
					if (blendElement != null)
					{
						float[] positions = ReadFloatArray("Positions", "Pos", blendElement);
						float[] factors = ReadFloatArray("Factors", "Fac", blendElement);
						gradient.Blend = new Blend();
						gradient.Blend.Positions = positions;
						gradient.Blend.Factors = factors;
					}

					gradient.LinearColors[0] = ReadColor("Color1", brushElement);
					gradient.LinearColors[1] = ReadColor("Color2", brushElement);

					XmlElement blendElement2 = brushElement.SelectSingleNode("ColorBlend") as XmlElement;
					if (blendElement2 != null)
					{
						float[] positions = ReadFloatArray("Positions", "Pos", blendElement2);
						Color[] colors = ReadColorArray("Colors", "Color", blendElement2);
						gradient.InterpolationColors = new ColorBlend();
						gradient.InterpolationColors.Positions = positions;
						gradient.InterpolationColors.Colors = colors;
					}

					brush = gradient;
					break;
				case "Pattern":
					HatchBrush hatchBrush = new HatchBrush(HatchStyle.Percent50, Color.Empty);
					hatchBrush.ForegroundColor = ReadColor("ForeColor", brushElement);
					hatchBrush.BackgroundColor = ReadColor("BackColor", brushElement);
					hatchBrush.HatchStyle = (HatchStyle)ReadEnum("Style", brushElement);
					brush = hatchBrush;
					break;
				case "PathGradient":
					PathGradientBrush brush2 = new PathGradientBrush(Color.Empty, Color.Empty);
					brush2.CenterPoint = ReadPointF("CenterPoint", brushElement);

					brush2.CenterColor = ReadColor("CenterColor", brushElement);
					brush2.SurroundingColor = ReadColor("SurroundingColor", brushElement);

					XmlElement blendElement3 = brushElement.SelectSingleNode("Blend") as XmlElement;
					if (blendElement3 != null)
					{
						float[] positions = ReadFloatArray("Positions", "Pos", blendElement3);
						Color[] colors = ReadColorArray("Colors", "Color", blendElement3);
						brush2.InterpolationColors = new ColorBlend();
						brush2.InterpolationColors.Positions = positions;
						brush2.InterpolationColors.Colors = colors;
					}

					brush = brush2;
					break;
				case "Texture":
					// The texture image is resolved through ReadImage. In shared mode this only
					// works if the Images section was read before this brush.
					TextureBrush brush3 = new TextureBrush((Image)null);
					brush3.WrapMode = (WrapMode)ReadEnum("WrapMode", brushElement);
					brush3.Image = ReadImage("Image", brushElement);
					brush = brush3;
					break;
				default:
					break;
			}
			return brush;
		}

		#endregion
		#region Style

		/// <summary>
		/// Same lookup rules as ReadBrush, but a missing element or an Id not in the table gives
		/// null.
		/// </summary>
		public Style ReadStyle(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return null;

			if (!element.HasAttribute("Id") || inplaceResources)
				return ReadStyleContent(element);

			int id = Converter.ToInt32(element.GetAttribute("Id"));
			if (!styles.Contains(id))
				return null;

			return styles[id] as Style;
		}

		internal void ReadStyles(XmlElement parentElement)
		{
			if (inplaceResources)
				return;

			XmlElement styleRootElement = parentElement.SelectSingleNode("Styles") as XmlElement;
			if (styleRootElement == null)
				return;

			foreach (XmlElement element in styleRootElement.SelectNodes("Style"))
			{
				int index = Converter.ToInt32(element.GetAttribute("Index"));
				Style style = ReadStyleContent(element);
				if (style != null)
					styles[index] = style;
			}
		}

		/// <summary>
		/// Returns null when the element has no Class. The current classVersion is saved and
		/// restored around the style's load, so a style read inside an item's LoadFromXml does not
		/// change the version the item sees afterwards.
		/// </summary>
		internal Style ReadStyleContent(XmlElement styleElement)
		{
			if (!styleElement.HasAttribute("Class"))
				return null;

			string classId = styleElement.GetAttribute("Class");
			int version = 1;
			if (styleElement.HasAttribute("Version"))
				version = Converter.ToInt32(styleElement.GetAttribute("Version"));

			Style style = InstantiateObject<Style>(classId);
			if (style == null)
				return null;

			int prevVersion = classVersion;
			classVersion = version;
			style.LoadFromXml(styleElement, this);
			classVersion = prevVersion;
			return style;
		}
		#endregion
		#region PropertyBag

		/// <summary>
		/// Iterates every child node as an XmlElement, so the element is expected to hold only
		/// Property elements. A Property with no Value child sets the property to null.
		/// </summary>
		internal void ReadPropertyBag(XmlElement element, PropertyBag bag)
		{
			foreach (XmlElement propertyElement in element.ChildNodes)
			{
				string propertyName = propertyElement.GetAttribute("Name");
				
				IProperty property = bag.GetProperty(propertyName);
				if (property == null)
					continue;
				// Ignore the property if no longer declared in a property bag of the item class

				object readValue = ReadPropertyValue(property, "Value", propertyElement);
				property.SetValue(readValue);
			}
		}

		private object ReadPropertyValue(IProperty property, string elementName, XmlElement parentElement)
		{
			XmlElement valueElement = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (valueElement == null)
				return null;

			return ReadPropertyValue(property, valueElement, elementName, parentElement);
		}

		/// <summary>
		/// A Type starting with "a:" keeps type at -1 and is read as an aliased enum. Otherwise the
		/// numeric tag selects a resource reader, the list path, or falls through to ReadObject for
		/// primitive and binary values.
		/// </summary>
		private object ReadPropertyValue(IProperty property, XmlElement valueElement, string elementName, XmlElement parentElement)
		{
			if (!valueElement.HasAttribute("Type"))
				return null;

			string valueType = valueElement.GetAttribute("Type");

			int type = -1;
			if (!valueType.StartsWith("a:"))
				type = Converter.ToInt32(valueType, -1);

			if (type == 100)
			{
				return ReadBrush("Brush", valueElement);
			}
			
			if (type == 101)
			{
				return ReadPen("Pen", valueElement);
			}

			if (type == 102)
			{
				return ReadImage("Image", valueElement);
			}

			if (type == 103)
			{
				return ReadEffect("Effect", valueElement);
			}

			if (type == -1)
			{
				// Deserialize enum from string alias
				string alias = valueType.Substring(2);
				Type enumType = null;
				if (typeMap == null || !typeMap.TryGetValue(alias, out enumType))
				{
					throw new InvalidOperationException(
						"The alias '" + alias + "' is not registered for serialization.");
				}
				// Reads the stored int again from the Value element under the parent and converts
				// it to the registered enum type with Enum.ToObject. An alias missing from TypeMap
				// throws.
				return Enum.ToObject(enumType, ReadEnum(elementName, parentElement));
			}

			// Lists are refilled in place. The property's current list instance is cleared and
			// receives the read items, so the property needs to hold a list already. Items are
			// read with no property, so an item tagged 105 reaches ReadObject, which returns null
			// for it.
			if (type == 105 && property != null)
			{
				IList list = property.GetValue() as IList;
				list.Clear();

				XmlElement arrayRoot = valueElement.SelectSingleNode("List") as XmlElement;
				if (arrayRoot != null)
				{
					foreach (XmlElement itemElement in arrayRoot.ChildNodes)
					{
						object value = ReadPropertyValue(null, "Value", itemElement);
						list.Add(value);
					}
				}
				return list;
			}

			return ReadObject(elementName, parentElement);
		}

		#endregion
		#region Effects

		public NodeEffect ReadEffect(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return null;

			return ReadEffect(element);
		}

		/// <summary>
		/// Same rules as ReadBrush. An element without an Id, including the empty one WriteEffect
		/// writes for a null effect, is read inline and gives null when it has no Class.
		/// </summary>
		public NodeEffect ReadEffect(XmlElement element)
		{
			if (!element.HasAttribute("Id") || inplaceResources)
				return ReadEffectContent(element);

			int id = Converter.ToInt32(element.GetAttribute("Id"));
			if (!effects.Contains(id))
				return null;

			return effects[id] as NodeEffect;
		}

		internal void ReadEffects(XmlElement parentElement)
		{
			if (inplaceResources)
				return;

			XmlElement effectRootElement = parentElement.SelectSingleNode("Effects") as XmlElement; 
			if (effectRootElement == null)
				return;

			foreach (XmlElement element in effectRootElement.SelectNodes("Effect"))
			{
				int index = Converter.ToInt32(element.GetAttribute("Index"));
				NodeEffect effect = ReadEffectContent(element);
				if (effect != null)
					effects[index] = effect;
			}
		}

		/// <summary>
		/// Like ReadStyleContent, this creates the registered class and keeps the caller's
		/// classVersion intact around the effect's own load.
		/// </summary>
		private NodeEffect ReadEffectContent(XmlElement effectElement)
		{
			if (!effectElement.HasAttribute("Class"))
				return null;

			string classId = effectElement.GetAttribute("Class");
			int version = 1;
			if (effectElement.HasAttribute("Version"))
				version = Converter.ToInt32(effectElement.GetAttribute("Version"));

			NodeEffect effect = InstantiateObject<NodeEffect>(classId);
			if (effect == null)
				return null;

			int prevVersion = classVersion;
			classVersion = version;
			effect.LoadFromXml(effectElement, this);
			classVersion = prevVersion;
			return effect;
		}

		#endregion
		#endregion

		#region Simple types (cont.)

		/// <summary>
		/// The array length equals the number of matching children, so an empty element gives an
		/// empty array and a missing element gives null.
		/// </summary>
		public float[] ReadFloatArray(string elementName, string subElementName, XmlElement parentElement)
		{
			XmlElement arrayElement = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (arrayElement == null)
				return null;

			int i = 0;
			XmlNodeList list = arrayElement.SelectNodes(subElementName);
			float[] array = new float[list.Count];

			foreach (XmlElement element in list)
				array[i++] = Converter.ToSingle(element.InnerText);

			return array;
		}

		public Color[] ReadColorArray(string elementName, string subElementName, XmlElement parentElement)
		{
			XmlElement arrayElement = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (arrayElement == null)
				return null;

			int i = 0;
			XmlNodeList list = arrayElement.SelectNodes(subElementName);
			Color[] array = new Color[list.Count];

			foreach (XmlElement element in list)
				array[i++] = Converter.ToColor(element.InnerText);

			return array;
		}

		public Pen ReadPen(string elementName, XmlElement parentElement)
		{
			return ReadPen(elementName, parentElement, null);
		}

		/// <summary>
		/// Every property falls back to its reader's default when its child is missing: no brush,
		/// black color, null arrays and zero for the numbers. The brush is resolved through
		/// ReadBrush, so a shared pen brush needs the Brushes section to be read first.
		/// </summary>
		public Pen ReadPen(string elementName, XmlElement parentElement, Pen defaultPen)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return defaultPen;

			Pen pen = new Pen(Color.Empty);
			pen.Brush = ReadBrush("Brush", element);
			pen.Color = ReadColor("Color", element);
			pen.CompoundArray = ReadFloatArray("CompoundArray", "Pos", element);
			pen.DashOffset = ReadFloat("DashOffset", element);
			pen.DashPattern = ReadFloatArray("DashPattern", "Pos", element);
			pen.DashStyle = (DashStyle)ReadEnum("DashStyle", element);
			pen.LineJoin = (LineJoin)ReadEnum("LineJoint", element);
			pen.MiterLimit = ReadFloat("MiterLimit", element);
			pen.Width = ReadFloat("Width", element);

			return pen;
		}

		public Font ReadFont(string elementName, XmlElement parentElement)
		{
			return ReadFont(elementName, parentElement, null);
		}

		/// <summary>
		/// A missing Size uses the diagram's font size, so this needs a diagram with a Font. A
		/// stored unit of 7 is mapped to 3, and other values are cast unchanged. GdiCharSet is
		/// narrowed to a byte, so a stored 300 becomes 44.
		/// </summary>
		public Font ReadFont(string elementName, XmlElement parentElement, Font defaultFont)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return defaultFont;

			string name = ReadString("Name", element);
			float size = ReadFloat("Size", element, diagram.Font.Size);
			int iUnit = (int)ReadEnum("Unit", element);
			GraphicsUnit unit = (GraphicsUnit)(iUnit == 7 ? 3 : iUnit);
			bool bold = ReadBool("Bold", element);
			bool italic = ReadBool("Italic", element);
			bool underline = ReadBool("Underline", element);
			bool strikeout = ReadBool("Strikeout", element);
			byte gdiCharSet = (byte)ReadInt("GdiCharSet", element);

			FontStyle style = 0;
			if (bold)
				style |= FontStyle.Bold;
			if (italic)
				style |= FontStyle.Italic;
			if (underline)
				style |= FontStyle.Underline;
			if (strikeout)
				style |= FontStyle.Strikeout;

			return new Font(name, size, style, unit, gdiCharSet);
		}

		/// <summary>
		/// Returns a boxed int. Callers cast it straight to an enum type, which unboxing allows
		/// only for enums whose underlying type is int.
		/// </summary>
		public object ReadEnum(string elementName, XmlElement parentElement)
		{
			return ReadInt(elementName, parentElement);
		}
		
		public object ReadEnum(string elementName, XmlElement parentElement, object defaultValue)
		{
			return ReadInt(elementName, parentElement, (int)defaultValue);
		}

		public Stream ReadStream(string elementName, XmlElement parentElement)
		{
			return Converter.ToStream(ReadString(elementName, parentElement));
		}

		public Image ReadImage(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return null;
			
			return ReadImage(element);
		}

		internal Image ReadImage(XmlElement element)
		{
			if (!element.HasAttribute("Id") || inplaceResources)
				return ReadImageContent(element);

			int id = Converter.ToInt32(element.GetAttribute("Id"));
			if (!images.Contains(id))
				return null;

			return images[id] as Image;
		}

		/// <summary>
		/// Like ReadBrushes, a missing Images section throws. Content that Converter.ToImage
		/// returns as null is not stored, so Ids pointing at it later resolve to null.
		/// </summary>
		internal void ReadImages(XmlElement parentElement)
		{
			if (inplaceResources)
				return;

			XmlElement imagesRootElement = parentElement.SelectSingleNode("Images") as XmlElement;
			if (imagesRootElement == null)
				throw new Exception("Images section not found.");

			foreach (XmlElement element in imagesRootElement.SelectNodes("Image"))
			{
				int index = Converter.ToInt32(element.GetAttribute("Index"));
				Image image = ReadImageContent(element);
				if (image != null)
					images[index] = image;
			}
		}

		internal Image ReadImageContent(XmlElement imageElement)
		{
			return Converter.ToImage(imageElement.InnerText);
		}

		public SvgContent ReadSvg(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return null;

			if (!element.HasAttribute("Id") || inplaceResources)
				return ReadSvgContent(element);

			int id = Converter.ToInt32(element.GetAttribute("Id"));
			if (!svgs.Contains(id))
				return null;

			return svgs[id] as SvgContent;
		}

		internal void ReadSvgs(XmlElement parentElement)
		{
			if (inplaceResources)
				return;

			XmlElement svgsRootElement = parentElement.SelectSingleNode("Svgs") as XmlElement;
			if (svgsRootElement == null)
				return;

			foreach (XmlElement element in svgsRootElement.SelectNodes("Svg"))
			{
				int index = Converter.ToInt32(element.GetAttribute("Index"));
				SvgContent svg = ReadSvgContent(element);
				if (svg != null)
					svgs[index] = svg;
			}
		}

		/// <summary>
		/// An element with no child nodes, such as one written for inline mode with nothing in it,
		/// yields null. Otherwise all children are passed to SvgContent.Parse.
		/// </summary>
		internal SvgContent ReadSvgContent(XmlElement element)
		{
			if (element.ChildNodes.Count == 0)
				return null;

			SvgContent svg = new SvgContent();
			svg.Parse(element.ChildNodes);
			return svg;
		}

		internal void ReadVisioStencils(XmlElement parentElement)
		{
			if (inplaceResources)
				return;

			XmlElement stencilsRootElement = parentElement.SelectSingleNode("Stencils") as XmlElement;
			if (stencilsRootElement == null)
				return;

			foreach (XmlElement element in stencilsRootElement.SelectNodes("Stencil"))
			{
				int index = Converter.ToInt32(element.GetAttribute("Index"));
				VisioStencil stencil = ReadVisioStencil(element);
				if (stencil != null)
					stencils[index] = stencil;
			}
		}

		internal VisioStencil ReadVisioStencil(XmlElement stencilElement)
		{
			VisioStencil stencil = VisioStencil.Create();
			stencil.LoadFrom(stencilElement);
			return stencil;
		}

		/// <summary>
		/// Needs both Id and Name and a stencil already loaded by ReadVisioStencils, and returns
		/// null otherwise and in InplaceResources mode. The content is created from the stencil and
		/// master name, then its saved local state is decoded from base64 and applied.
		/// </summary>
		public VisioContent ReadVisioContent(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return null;

			if (!element.HasAttribute("Id") || !element.HasAttribute("Name") || inplaceResources)
				return null;

			int id = Converter.ToInt32(element.GetAttribute("Id"));
			if (!stencils.Contains(id))
				return null;

			string name = element.GetAttribute("Name");
			VisioStencil stencil = (VisioStencil)stencils[id];
			VisioContent content = VisioContent.Create(stencil, name);
			byte[] state = Convert.FromBase64String(ReadString("State", element));

			content.LoadLocalState(state);

			return content;
		}

		public MapContent ReadMap(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return null;

			if (!element.HasAttribute("Id") || inplaceResources)
				return ReadMapContent(element);

			int id = Converter.ToInt32(element.GetAttribute("Id"));
			if (!maps.Contains(id))
				return null;

			return maps[id] as MapContent;
		}

		internal void ReadMaps(XmlElement parentElement)
		{
			if (inplaceResources)
				return;

			XmlElement mapsRootElement = parentElement.SelectSingleNode("Maps") as XmlElement;
			if (mapsRootElement == null)
				return;

			foreach (XmlElement element in mapsRootElement.SelectNodes("Map"))
			{
				int index = Converter.ToInt32(element.GetAttribute("Index"));
				MapContent map = ReadMapContent(element);
				if (maps != null)
					maps[index] = map;
			}
		}

		/// <summary>
		/// A new MapContent is always returned, even when the element holds no map data.
		/// </summary>
		internal MapContent ReadMapContent(XmlElement element)
		{
			MapContent map = new MapContent();
			map.LoadFromXml(element, this);
			return map;
		}

		public Theme ReadTheme(string elementName, XmlElement parentElement)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return null;

			return ReadThemeContent(element);
		}

		/// <summary>
		/// Themes are always read from inline content, since WriteTheme never shares them by id.
		/// </summary>
		internal Theme ReadThemeContent(XmlElement element)
		{
			Theme theme = new Theme();
			theme.LoadFromXml(element, this);
			return theme;
		}

		public Color ReadColor(string elementName, XmlElement parentElement)
		{
			return ReadColor(elementName, parentElement, Color.Black);
		}

		public Color ReadColor(string elementName, XmlElement parentElement, Color defaultValue)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return defaultValue;
			
			return Converter.ToColor(element.InnerText);
		}

		public StringFormat ReadStringFormat(string elementName, XmlElement parentElement)
		{
			return ReadStringFormat(elementName, parentElement, null);
		}

		/// <summary>
		/// Builds a new StringFormat and overwrites its four enum settings, with missing children
		/// reading as 0. Other settings keep StringFormat's defaults.
		/// </summary>
		public StringFormat ReadStringFormat(string elementName, XmlElement parentElement, StringFormat defultFormat)
		{
			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return defultFormat;

			StringFormat format = new StringFormat();
			format.Alignment = (StringAlignment)ReadEnum("Alignment", element);
			format.FormatFlags = (StringFormatFlags)ReadEnum("Flags", element);
			format.LineAlignment = (StringAlignment)ReadEnum("LineAlignment", element);
			format.Trimming = (StringTrimming)ReadEnum("Trimming", element);

			return format;
		}

		public Group ReadGroup(string elementName, XmlElement parentElement)
		{
			if (diagram == null)
				throw new InvalidOperationException("The underlying Diagram is null.");

			XmlElement element = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (element == null)
				return null;

			// The group joins diagram.Groups before its attachments are read. Attached nodes come
			// back through ReadItemReference, so they may still be empty placeholders until their
			// own definitions load.
			Group group = new Group(diagram);
			diagram.Groups.Add(group);
			group.MainItem = ReadItemReference("MainItem", element);
			XmlElement attachments = element.SelectSingleNode("Attachments") as XmlElement;
			XmlNodeList attachmentItems = attachments.SelectNodes("Attachment");
			foreach (XmlElement itemElement in attachmentItems)
			{
				Group.Attachment attachment = new Group.Attachment();
				attachment.Node = ReadItemReference("Item", itemElement) as DiagramNode;
				attachment.Type = (AttachTo)ReadEnum("Type", itemElement);
				attachment.Data = ReadInt("Data", itemElement);
				attachment.Percents = ReadRectangleF("Percents", itemElement);
				// ReadHashtable restores trait keys as enums, but enum trait values come back as
				// boxed ints.
				attachment.traits = ReadHashtable("Traits", itemElement);
				group.AddAttachment(attachment, true);
			}
			group.Visible = ReadBool("Visible", element);
			group.AutoDeleteItems = ReadBool("AutoDeleteItems", element);
			group.Expandable = ReadBool("Expandable", element);

			// Before file format 15 this element is read as a bool, where true gives
			// RotateChildren and false or missing gives IgnoreRotation. From 15 on it holds the
			// GroupRotation value as an int.
			if (fileVersion < 15)
			{
				group.FollowMasterRotation = ReadBool("FollowMasterRotation", element, false) ? GroupRotation.RotateChildren : GroupRotation.IgnoreRotation;
			}
			else
			{
				group.FollowMasterRotation = (GroupRotation)ReadEnum("FollowMasterRotation", element);
			}

            group.Tag = ReadTag(group, "Tag", element);
			group.PrevPoints = ReadPointCollection("PrevPoints", element);
			group.PrevRect = ReadRectangleF("PrevRect", element);
			group.FollowMasterContainment = ReadBool("FollowMasterContainment", element, false);
			return group;
		}

		public Hashtable ReadHashtable(string elementName, XmlElement parentElement)
		{
			XmlElement hashtableElement = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (hashtableElement == null)
				return null;

			Hashtable hashtable = new Hashtable();
			XmlNodeList pairElements = hashtableElement.SelectNodes("Pair");
			foreach (XmlElement pairElement in pairElements)
			{
				object key = null, value = null;
				
				// Trait keys are split at the last colon, so "std:View3D:Foo" gives the type name
				// "std:View3D" and the member name "Foo". An unknown type name makes GetType
				// return null, and Enum.Parse then throws. A later pair with an equal key replaces
				// the earlier one.
				if (pairElement.HasAttribute("IsTraits"))
				{
					string name = ReadString("Key", pairElement);
					int colon = name.LastIndexOf(':');
					string ns = name.Substring(0, colon);
					string local = name.Substring(colon + 1);

					Type enumType = GetType(ns);
					key = Enum.Parse(enumType, local);
					if (pairElement.HasAttribute("IsEnum"))
						value = ReadInt("Value", pairElement);
					else if (pairElement.HasAttribute("IsPoint3D"))
						value = ToPoint3D(ReadString("Value", pairElement));
					else
						value = ReadObject("Value", pairElement);
				}
				else
				{
					key = ReadObject("Key", pairElement);
					value = ReadObject("Value", pairElement);
				}

				hashtable[key] = value;
			}

			return hashtable;
		}

		/// <summary>
		/// Resolves only the fixed names listed here and returns null for anything else. The names
		/// must match the XmlElementNameAttribute names that WriteTraits writes for trait keys.
		/// </summary>
		private static Type GetType(string name)
		{
			switch (name)
			{
				case "std:View3D": return typeof(View3D);
				case "std:FlowLayoutTraits": return typeof(Obvebex.MindFusion.Layout.FlowLayoutTraits);
				case "std:LayeredLayoutTraits": return typeof(Obvebex.MindFusion.Layout.LayeredLayoutTraits);
				case "std:SpringLayoutTraits": return typeof(Obvebex.MindFusion.Layout.SpringLayoutTraits);
				case "std:SwimlaneLayoutTraits": return typeof(Obvebex.MindFusion.Layout.SwimlaneLayoutTraits);
				case "std:HierarchicalLayoutTraits": return typeof(Obvebex.MindFusion.Layout.HierarchicalLayoutTraits);
				case "std:TreeLayoutTraits": return typeof(Obvebex.MindFusion.Layout.TreeLayoutTraits);
				case "std:TreeMapLayoutTraits": return typeof(Obvebex.MindFusion.Layout.TreeMapLayoutTraits);
				case "std:ContainmentKeys": return typeof(ContainmentKeys);
				default: return null;
			}
		}


		/// <summary>
		/// Switches on the Type tag written by WriteObject. Tag 0 is deserialized by the formatter
		/// and its binder, tags 1 to 14 reuse the primitive readers, and any other tag, including
		/// 105, returns null.
		/// </summary>
		public object ReadObject(string elementName, XmlElement parentElement)
		{
			XmlElement objectElement = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (objectElement == null)
				return null;

			int type = Converter.ToInt32(objectElement.GetAttribute("Type"));
			if (type == 0)
				return formatter.Deserialize(ReadStream(elementName, parentElement));
			else if (type == 1)
				return ReadString(elementName, parentElement);
			else if (type == 2)
				return ReadBool(elementName, parentElement);
			else if (type == 3)
				return ReadByte(elementName, parentElement);
			else if (type == 4)
				return ReadChar(elementName, parentElement);
			else if (type == 5)
				return ReadDecimal(elementName, parentElement);
			else if (type == 6)
				return ReadDouble(elementName, parentElement);
			else if (type == 7)
				return ReadShort(elementName, parentElement);
			else if (type == 8)
				return ReadInt(elementName, parentElement);
			else if (type == 9)
				return ReadLong(elementName, parentElement);
			else if (type == 10)
				return ReadSByte(elementName, parentElement);
			else if (type == 11)
				return ReadFloat(elementName, parentElement);
			else if (type == 12)
				return ReadUShort(elementName, parentElement);
			else if (type == 13)
				return ReadUInt(elementName, parentElement);
			else if (type == 14)
				return ReadULong(elementName, parentElement);
			return null;
		}

		/// <summary>
		/// The deserialize-tag event may supply the value through objectValue. If no handler
		/// reports it handled, the tag is read as a plain object through ReadObject.
		/// </summary>
		public object ReadTag(object item, string elementName, XmlElement parentElement)
		{
			XmlElement objectElement = parentElement.SelectSingleNode(elementName) as XmlElement;
			if (objectElement == null)
				return null;

			object objectValue = null;
			bool handled = false;
			if (diagram != null)
				handled = diagram.RaiseDeserializeTag(item, ref objectValue, elementName, objectElement, this);

			if (!handled)
				return ReadObject(elementName, parentElement);

			return objectValue;
		}

		#endregion

		#endregion

		/// <summary>
		/// Walks from the full path up to its root and inserts each file name at the front. The
		/// root's own file name is empty, so it is replaced with GetPathRoot. On Windows,
		/// "C:\a\b.xml" gives "C:\", "a", "b.xml".
		/// </summary>
		private static string[] SplitPath(string path)
		{
			string root = path;
			var list = new List<string>();

			while(path != null)
			{
				list.Insert(0, System.IO.Path.GetFileName(path));
				path = System.IO.Path.GetDirectoryName(path);
			}

			if (list.Count > 0 && list[0].Length == 0)
				list[0] = System.IO.Path.GetPathRoot(root);

			return list.ToArray();
		}

		/// <summary>
		/// Treats the last segment of BaseURI as a file. It counts the leading segments shared with
		/// path (compared case-insensitively), adds one ".." for each remaining base folder, and
		/// appends the rest of path joined with '/'. With base C:\d\x.xml, path C:\e\p.png gives
		/// "../e/p.png", and path C:\d\img\p.png gives "img/p.png". With no shared root, path is
		/// returned unchanged.
		/// </summary>
		public string ToRelativePath(string path)
		{
			string prefix = this.BaseURI;
			char sep = '/';

			string[] segments = SplitPath(path);
			string[] prefixes = SplitPath(prefix);

			int i = 0;
			int min = Math.Min(segments.Length, prefixes.Length);
			while (i < min && string.Compare(segments[i], prefixes[i], true) == 0)
				++i;

			if (i == 0)
				return path;

			var builder = new System.Text.StringBuilder();
			for (int j = i, en = prefixes.Length - 1; j < en; ++j)
				builder.Append((".." + sep));

			for (int j = i; j < segments.Length; ++j)
				builder.Append(segments[j] + sep);

			if (builder.Length > 0 && builder[builder.Length - 1] == sep)
				--builder.Length;

			return builder.ToString();
		}

		/// <summary>
		/// Rooted paths are returned as they are. A relative path is resolved against BaseURI and
		/// returned as a local file path.
		/// </summary>
		public string FromRelativePath(string path)
		{
			if (System.IO.Path.IsPathRooted(path))
				return path;

			UriBuilder builder = new UriBuilder(this.BaseURI);

			// Any fragment parsed from BaseURI is appended back onto the path and cleared, so text
			// after a '#' in the base stays part of the location the relative path is resolved
			// against.
			if (builder.Fragment != null)
			{
				builder.Path += builder.Fragment;
				builder.Fragment = null;
			}

			Uri uri = new Uri(builder.Uri, path);
			return uri.LocalPath;
		}

		public Diagram Diagram { get { return diagram; } }
		public XmlDocument XmlDocument { get { return document; } }
		/// <summary>
		/// Version of the class currently loading, as last set by LoadItemFromXml or
		/// LoadHeaderFromXml or while a style or effect loads.
		/// </summary>
		public int ClassVersion { get { return classVersion; } }
		public int FileVersion { get { return fileVersion; } }

		public bool IncludeUnalteredProperties
		{
			get { return includeUnalteredProperties; }
			set { includeUnalteredProperties = value; }
		}

		/// <summary>
		/// Returns the explicitly set base when it is non-empty, and otherwise the XmlDocument's
		/// BaseURI. ToRelativePath and FromRelativePath both resolve against this value.
		/// </summary>
		public string BaseURI
		{
			get 
			{
				if (!string.IsNullOrEmpty(baseURI))
					return baseURI;
				return document.BaseURI; 
			}
			set { baseURI = value; }
		}

		/// <summary>
		/// Needs to be set before any resource is written or read, because the choice between Id
		/// references and inline content is made per call.
		/// </summary>
		internal bool InplaceResources
		{
			get { return inplaceResources; }
			set { inplaceResources = value; }
		}

		internal IDictionary<string, Type> TypeMap
		{
			get { return typeMap; }
			// Rebuilds the reverse alias table from scratch on every assignment. Two aliases that
			// map to the same enum type make Dictionary.Add throw ArgumentException.
			set 
			{ 
				typeMap = value;
				rtypeMap = new Dictionary<Type, string>();
				foreach (var pair in typeMap)
					rtypeMap.Add(pair.Value, pair.Key);
			}
		}

		/// <summary>
		/// A public static field rather than a constant, so its value can be changed at run time by
		/// any caller.
		/// </summary>
		public static int LatestFormat = 18;
    }
}
