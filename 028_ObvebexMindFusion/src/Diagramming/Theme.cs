/*
 * Holds one Style per target Type and reports changes through the internal Changed event, both
 * when a style is registered, replaced or removed and when a property of a held style changes. The
 * theme subscribes to PropertyChanged on each style it holds and unsubscribes when a style leaves
 * the map, so OnStylePropertyChanged can relay property edits with the owning type. It persists to
 * XML as a Theme root with one Style child per entry, keyed by the class id from the diagram's
 * type tables, and to JSON under fixed keys for twelve diagram, link and node types. GetStyles
 * walks a type's base-class chain so the most derived matching style comes first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents a <b>Diagram</b> theme.
	/// </summary>
	public class Theme
	{
		/// <summary>
		/// Written as the Version attribute on save and assumed when a loaded document has no
		/// Version attribute.
		/// </summary>
		private const int FileFormat = 1;

		/// <summary>
		/// Keys are exact types; inheritance is resolved only by GetStyles walking base types.
		/// </summary>
		private Dictionary<Type, Style> styles;

		/// <summary>
		/// Occurs when a new style is registered or an existing one is unregistered.
		/// </summary>
		internal event EventHandler<ThemeChangedEventArgs> Changed;

		/// <summary>
		/// Create a <see cref="Theme"/> instance.
		/// </summary>
		public Theme()
		{
			styles = new Dictionary<Type, Style>();
		}

		/// <summary>
		/// Save the theme to an XML file.
		/// </summary>
		public void SaveToXml(string fileName)
		{
			XmlDocument document = new XmlDocument();
			SaveToXml(document);
			document.Save(fileName);
		}

		/// <summary>
		/// Serialize the theme to an XML string.
		/// </summary>
		public string SaveToString()
		{
			XmlDocument document = new XmlDocument();
			SaveToXml(document);
			return document.OuterXml;
		}

		/// <summary>
		/// Save the theme to the specified XML document.
		/// </summary>
		internal void SaveToXml(XmlDocument document)
		{
			// The declaration is appended before the Theme root so it leads the document.
			XmlDeclaration xmldecl = document.CreateXmlDeclaration("1.0", null, null);
			document.AppendChild(xmldecl);

			// Save and load configure the context the same way, with in-place resources and the
			// style type map, so written content can be read back.
			XmlPersistContext context = new XmlPersistContext(null, document, FileFormat);
			context.InplaceResources = true;
			context.TypeMap = Style.TypeMap;

			XmlElement root = document.CreateElement("Theme");
			root.SetAttribute("Version", Converter.FromInt32(FileFormat));
			document.AppendChild(root);
			
			SaveToXml(root, context);
		}

		/// <summary>
		/// Serialize the theme to the specified xml element.
		/// </summary>
		internal void SaveToXml(XmlElement element, XmlPersistContext context)
		{
			foreach (Type type in styles.Keys)
			{
				Style style = styles[type];
				ClassDescriptor descriptor = Obvebex.MindFusion.Diagramming.Diagram.TypeTable[type] as ClassDescriptor;
				// Every key must be registered in Diagram.TypeTable; the first unregistered type
				// aborts the save with InvalidOperationException.
				if (descriptor == null)
				{
					throw new InvalidOperationException(type.ToString() + " is not registered for serialization. Use Diagram.RegisterClass to do that.");
				}

				XmlElement styleElement = context.AddChildElement("Style", element);
				styleElement.SetAttribute("TargetType", descriptor.ClassId);
				context.WriteStyleContent(styleElement, style);
			}
		}

		/// <summary>
		/// Load the theme from an XML file.
		/// </summary>
		public void LoadFromXml(string fileName)
		{
			XmlDocument document = new XmlDocument();
			// With no resolver, loading does not fetch external resources referenced by the
			// document.
			document.XmlResolver = null;
			document.Load(fileName);

			LoadFromXml(document);
		}

		/// <summary>
		/// Load the theme from an XML string.
		/// </summary>
		public void LoadFromString(string xml)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.LoadXml(xml);

			LoadFromXml(document);
		}

		/// <summary>
		/// Deserialize the theme from the specified XML document.
		/// </summary>
		internal void LoadFromXml(XmlDocument document)
		{
			// The query finds a root element named Theme; any other root makes the load fail with
			// FileLoadException.
			XmlElement root = document.SelectSingleNode("Theme") as XmlElement;
			if (root == null)
				throw new FileLoadException();

			// A missing Version attribute means the current format, 1.
			int fileVersion = FileFormat;
			if (root.HasAttribute("Version"))
				fileVersion = Converter.ToInt32(root.GetAttribute("Version"));

			XmlPersistContext context = new XmlPersistContext(null, document, fileVersion);
			context.InplaceResources = true;
			context.TypeMap = Style.TypeMap;

			LoadFromXml(root, context);
		}

		/// <summary>
		/// Deserialize the theme from the specified xml element.
		/// </summary>
		internal void LoadFromXml(XmlElement element, XmlPersistContext context)
		{
			// Handlers are detached before clearing, so discarded styles no longer raise Changed
			// through this theme; the XML load fills the map directly and raises no Changed
			// events.
			foreach (Style style in styles.Values)
				style.PropertyChanged -= OnStylePropertyChanged;

			styles.Clear();

			// Each child is cast to XmlElement, so the Theme element is expected to contain only
			// Style elements; ids missing from ClsidTable are skipped, and a repeated id replaces
			// the earlier style for that type.
			foreach (XmlElement styleElement in element.ChildNodes)
			{
				string typeId = styleElement.GetAttribute("TargetType");
				ClassDescriptor descriptor = Obvebex.MindFusion.Diagramming.Diagram.ClsidTable[typeId] as ClassDescriptor;
				if (descriptor != null)
				{
					Type type = descriptor.ClassType;

					Style style = context.ReadStyleContent(styleElement);
					style.PropertyChanged += OnStylePropertyChanged;
					styles[type] = style;
				}
			}
		}

		internal void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			// Each type maps to a fixed key that LoadFromJson reads back; GetStyle yields null for
			// types without a registered style.
			obj.Add("diagramStyle", context.WriteStyle(GetStyle(typeof(Diagram))));
			obj.Add("linkStyle", context.WriteStyle(GetStyle(typeof(DiagramLink))));
			obj.Add("nodeStyle", context.WriteStyle(GetStyle(typeof(DiagramNode))));
			obj.Add("shapeStyle", context.WriteStyle(GetStyle(typeof(ShapeNode))));
			obj.Add("tableStyle", context.WriteStyle(GetStyle(typeof(TableNode))));
			obj.Add("containerStyle", context.WriteStyle(GetStyle(typeof(ContainerNode))));
			obj.Add("freeformStyle", context.WriteStyle(GetStyle(typeof(FreeFormNode))));
			obj.Add("svgStyle", context.WriteStyle(GetStyle(typeof(SvgNode))));
			obj.Add("treeViewStyle", context.WriteStyle(GetStyle(typeof(TreeViewNode))));
			obj.Add("compositeStyle", context.WriteStyle(GetStyle(typeof(CompositeNode))));
			obj.Add("barcodeStyle", context.WriteStyle(GetStyle(typeof(BarcodeNode))));
			obj.Add("visioStyle", context.WriteStyle(GetStyle(typeof(VisioNode))));
		}

		internal void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			// After clearing, each RegisterStyle call below finds no previous style, so every key
			// present raises one Changed event with a null old style.
			foreach (Style style in styles.Values)
				style.PropertyChanged -= OnStylePropertyChanged;
			styles.Clear();

			if (obj.GetValue("diagramStyle") != null)
			{
				DiagramStyle diagramStyle = new DiagramStyle();
				// Diagram and link styles read themselves through their own LoadFromJson, while
				// node styles are filled by the context.
				diagramStyle.LoadFromJson((JsonObject)obj["diagramStyle"], context);
				RegisterStyle(typeof(Diagram), diagramStyle);
			}

			if (obj.GetValue("linkStyle") != null)
			{
				DiagramLinkStyle linkStyle = new DiagramLinkStyle();
				linkStyle.LoadFromJson((JsonObject)obj["linkStyle"], context);
				RegisterStyle(typeof(DiagramLink), linkStyle);
			}

			if (obj.GetValue("nodeStyle") != null)
			{
				// The generic "nodeStyle" entry is read into a ShapeNodeStyle but registered for
				// the DiagramNode base type.
				ShapeNodeStyle shapeStyle = new ShapeNodeStyle();
				context.ReadStyle(obj["nodeStyle"], shapeStyle);
				RegisterStyle(typeof(DiagramNode), shapeStyle);
			}

			if (obj.GetValue("shapeStyle") != null)
			{
				ShapeNodeStyle shapeStyle = new ShapeNodeStyle();
				context.ReadStyle(obj["shapeStyle"], shapeStyle);
				RegisterStyle(typeof(ShapeNode), shapeStyle);
			}

			if (obj.GetValue("tableStyle") != null)
			{
				TableNodeStyle tableStyle = new TableNodeStyle();
				context.ReadStyle(obj["tableStyle"], tableStyle);
				RegisterStyle(typeof(TableNode), tableStyle);
			}

			if (obj.GetValue("containerStyle") != null)
			{
				ContainerNodeStyle containerStyle = new ContainerNodeStyle();
				context.ReadStyle(obj["containerStyle"], containerStyle);
				RegisterStyle(typeof(ContainerNode), containerStyle);
			}

			if (obj.GetValue("freeformStyle") != null)
			{
				FreeFormNodeStyle freeFormStyle = new FreeFormNodeStyle();
				context.ReadStyle(obj["freeformStyle"], freeFormStyle);
				RegisterStyle(typeof(FreeFormNode), freeFormStyle);
			}

			if (obj.GetValue("svgStyle") != null)
			{
				SvgNodeStyle svgStyle = new SvgNodeStyle();
				context.ReadStyle(obj["svgStyle"], svgStyle);
				RegisterStyle(typeof(SvgNode), svgStyle);
			}

			if (obj.GetValue("treeViewStyle") != null)
			{
				TreeViewNodeStyle treeViewStyle = new TreeViewNodeStyle();
				context.ReadStyle(obj["treeViewStyle"], treeViewStyle);
				RegisterStyle(typeof(TreeViewNode), treeViewStyle);
			}

			if (obj.GetValue("compositeStyle") != null)
			{
				CompositeNodeStyle compositeStyle = new CompositeNodeStyle();
				context.ReadStyle(obj["compositeStyle"], compositeStyle);
				RegisterStyle(typeof(CompositeNode), compositeStyle);
			}

			if (obj.GetValue("barcodeStyle") != null)
			{
				BarcodeNodeStyle barcodeStyle = new BarcodeNodeStyle();
				context.ReadStyle(obj["barcodeStyle"], barcodeStyle);
				RegisterStyle(typeof(BarcodeNode), barcodeStyle);
			}

			if (obj.GetValue("visioStyle") != null)
			{
				VisioNodeStyle visioStyle = new VisioNodeStyle();
				context.ReadStyle(obj["visioStyle"], visioStyle);
				RegisterStyle(typeof(VisioNode), visioStyle);
			}
		}

		/// <summary>
		/// Register a style for the specidied type.
		/// </summary>
		public void RegisterStyle(Type type, Style style)
		{
			// Both arguments are required; a null for either throws ArgumentNullException before
			// anything changes.
			if (type == null)
				throw new ArgumentNullException("type");

			if (style == null)
				throw new ArgumentNullException("style");

			Style oldStyle = null;
			// A replaced style is unsubscribed so later edits to it stop raising Changed; the
			// event carries the old style, or null if none, and the new one.
			if (styles.TryGetValue(type, out oldStyle))
				oldStyle.PropertyChanged -= OnStylePropertyChanged;

			styles[type] = style;
			style.PropertyChanged += OnStylePropertyChanged;

			OnChanged(new ThemeChangedEventArgs(type, oldStyle, style));
		}

		/// <summary>
		/// Unregister the style of the specified type.
		/// </summary>
		public void UnregisterStyle(Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type");

			// Changed is raised even when nothing was registered, in which case both styles in the
			// event are null.
			Style style = GetStyle(type);

			if (style != null)
				style.PropertyChanged -= OnStylePropertyChanged;

			styles.Remove(type);

			OnChanged(new ThemeChangedEventArgs(type, style, null));
		}

		/// <summary>
		/// Retrieves the style registered for the specified type.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Style GetStyle(Type type)
		{
			Style style = null;
			// Only an exact type match counts; base types are not searched here, and an absent key
			// returns null.
			if (styles.TryGetValue(type, out style))
				return style;

			return null;
		}

		/// <summary>
		/// Returns an enumerator that iterates through all styles that are applicable
		/// to the specified object.
		/// </summary>
		internal IEnumerable<Style> GetStyles(Type type)
		{
			// Styles are yielded from the given type up through its base classes; for SvgNode, a
			// style registered for SvgNode comes before one registered for ShapeNode. The iterator
			// is lazy, so it reflects registrations at the time it is enumerated.
			while (type != null)
			{
				Style style = GetStyle(type);
				if (style != null)
				{
					yield return style;
				}

				type = type.BaseType;
			}
		}

		private void OnStylePropertyChanged(object sender, StylePropertyChangedEventArgs e)
		{
			Style style = sender as Style;
			Type type = null;

			// Reverse lookup by reference: if one style is registered for several types, only the
			// first key found is reported, and type stays null if the style is not in the map.
			foreach (var kvp in styles)
			{
				if (kvp.Value == style)
				{
					type = kvp.Key;
					break;
				}
			}

			OnChanged(new ThemeChangedEventArgs(type, style, e.Property, e.OldValue, e.NewValue));
		}

		/// <summary>
		/// Raises the Changed event.
		/// </summary>
		internal virtual void OnChanged(ThemeChangedEventArgs e)
		{
			// Nothing happens when no handler is attached.
			if (Changed != null)
				Changed(this, e);
		}
    }
}
