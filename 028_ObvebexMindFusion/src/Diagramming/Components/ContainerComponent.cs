using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Diagramming;
using System.Linq;
using Obvebex.MindFusion.Json;

namespace Obvebex.MindFusion.Diagramming.Components
{
	/// <summary>
	/// Provides the base class for all components capable of holding other components as child elements.
	/// </summary>
	/// <remarks>
	/// This component class provides a base for all derived component classes that can contain a collection of child components.
	/// </remarks>
	public abstract class ContainerComponent : ComponentBase, IAddChild
	{
		/// <summary>
		/// The collection is created once and never replaced, so the change handler wired in the
		/// constructor stays attached for the component's lifetime.
		/// </summary>
		private readonly ObservableCollection<ComponentBase> components;


		/// <summary>
		/// Initializes a new instance of the ContainerComponent class.
		/// </summary>
		protected ContainerComponent() : base()
		{
			this.components = new ObservableCollection<ComponentBase>();
			// Every add or remove goes through OnComponentsChanged, which sets or clears Parent;
			// adding a child that already has a parent throws there.
			this.components.CollectionChanged += OnComponentsChanged;
		}


		#region IAddChild Members

		/// <summary>
		/// Accepts the specified child to the container.
		/// </summary>
		/// <param name="child">The child to add.</param>
		/// <exception cref="ArgumentException"> <paramref name="child"/> is not valid because it does not derive from <see cref="ComponentBase"/>.</exception>
		void IAddChild.AddChild(object child)
		{
			ComponentBase component = child as ComponentBase;
			if (component == null)
				throw new ArgumentException("The specified child is not a component and cannot be added to a ContainerComponent.", "child");
			this.components.Add(component);
		}

		#endregion


		#region Basic Operations

		/// <summary>
		/// Saves the component to the specified stream.
		/// </summary>
		/// <param name="writer">The binary stream writer used to save the component.</param>
		/// <param name="context">The context used to save the component.</param>
		protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
		{
			base.SaveTo(writer, context);

			// When subcomponents are not serialized a zero count is still written, so LoadFrom
			// always finds an Int32 at this position.
			if (SerializeSubcomponents())
			{
				writer.Write(this.components.Count);
				foreach (ComponentBase child in this.components)
				{
					// The full type name precedes each child's data; loading uses it to create the
					// instance before that child reads its own fields.
					writer.Write(child.GetType().FullName);
					child.SaveTo(writer, context);
				}
			}
			else
				writer.Write(0);
		}


		/// <summary>
		/// Loads the component from the specified stream.
		/// </summary>
		/// <param name="reader">The binary stream reader used to load the component.</param>
		/// <param name="context">The context used to load the component.</param>
		protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
		{
			base.LoadFrom(reader, context);

			// The count is always present; when SerializeSubcomponents returns false it is read and
			// discarded, so the stream stays in step.
			if (SerializeSubcomponents())
			{
				// Clearing first detaches the existing children through the change handler before
				// the loaded ones are added.
				this.components.Clear();
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					string typeName = reader.ReadString();
					Type type = InternalUtils.GetLoadedType(typeName);
					ComponentBase child = CreateComponent(type);
					child.LoadFrom(reader, context);
					this.components.Add(child);
				}
			}
			else
				reader.ReadInt32();
		}


		/// <summary>
		/// Saves the component to the specified XML element.
		/// </summary>
		/// <param name="xmlElement">The XML element to which to save the component.</param>
		/// <param name="context">The context used to save the component.</param>
		protected internal override void SaveToXml(System.Xml.XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);
			SaveComponents(xmlElement, context);
		}


		/// <summary>
		/// Loads the component from the specified XML element.
		/// </summary>
		/// <param name="xmlElement">The XML element from which to load the component.</param>
		/// <param name="context">The context used to load the component.</param>
		protected internal override void LoadFromXml(System.Xml.XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);
			LoadComponents(xmlElement, context);
		}


		/// <summary>
		/// Writes a "Components" element with a Count attribute and one "Component" child per
		/// element, each tagged with its full type name.
		/// </summary>
		internal void SaveComponents(System.Xml.XmlElement xmlElement, XmlPersistContext context)
		{
			System.Xml.XmlElement xmlChildren = context.AddChildElement("Components", xmlElement);
			xmlChildren.SetAttribute("Count", Converter.FromInt32(this.components.Count));
			foreach (ComponentBase child in this.components)
			{
				System.Xml.XmlElement xmlChild = context.AddChildElement("Component", xmlChildren);
				xmlChild.SetAttribute("Type", child.GetType().FullName);
				child.SaveToXml(xmlChild, context);
			}
		}


		internal void LoadComponents(System.Xml.XmlElement xmlElement, XmlPersistContext context)
		{
			// Any current children are dropped even if the element has no "Components" node, so
			// loading an element without children leaves the container empty.
			this.components.Clear();
			// Only the "Type" attribute and the child's own data are read; the Count attribute
			// written on save is not consulted.
			System.Xml.XmlNodeList childrenNodes = xmlElement.SelectNodes("Components/Component");
			foreach (System.Xml.XmlElement xmlChild in childrenNodes)
			{
				string typeName = xmlChild.GetAttribute("Type");
				Type type = InternalUtils.GetLoadedType(typeName);
				ComponentBase child = CreateComponent(type);
				child.LoadFromXml(xmlChild, context);
				this.components.Add(child);
			}
		}

		/// <summary>
		/// Saves the component to the specified json element.
		/// </summary>
		/// <param name="obj">The json element to which to save the component.</param>
		/// <param name="context">The context used to save the component.</param>
		protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);
			SaveComponents(obj, context);
		}

		/// <summary>
		/// Loads the component from the specified json element.
		/// </summary>
		/// <param name="obj">The json element from which to load the component.</param>
		/// <param name="context">The context used to load the component.</param>
		protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);
			LoadComponents(obj, context);
		}

		/// <summary>
		/// The "components" array is always written, empty when there are no children.
		/// </summary>
		internal void SaveComponents(JsonObject obj, JsonPersistContext context)
		{
			ArrayList jsonChildren = new ArrayList();
			foreach (ComponentBase child in this.components)
			{
				var jsonChild = new JsonObject();
				jsonChild.Add("typeName", child.GetType().FullName);
				child.SaveToJson(jsonChild, context);
				jsonChildren.Add(jsonChild);
			}
			obj.Add("components", new JsonValue(jsonChildren));

		}


		internal void LoadComponents(JsonObject obj, JsonPersistContext context)
		{
			this.components.Clear();
			// Data without a "components" entry loads as an empty container, since the list has
			// already been cleared.
			if (obj.GetValue("components") != null)
			{
				ArrayList jsonComponents = obj["components"].ToArrayList();
				for (int i = 0; i < jsonComponents.Count; i++)
				{
					JsonObject jsonChild = (JsonObject)jsonComponents[i];
					string typeName = (string)jsonChild["typeName"];
					Type type = InternalUtils.GetLoadedType(typeName);
					ComponentBase child = CreateComponent(type);
					child.LoadFromJson(jsonChild, context);
					this.components.Add(child);
				}
			}
		}


		private static ComponentBase CreateComponent(Type type)
		{
			// A type that resolved but does not derive from ComponentBase is rejected before an
			// instance is created; a null type goes on to Activator.CreateInstance.
			if (type != null && !typeof(ComponentBase).IsAssignableFrom(type))
				throw new InvalidDataException("The stored type is not a component type.");
			return Activator.CreateInstance(type) as ComponentBase;
		}

		#endregion

		#region Layout & Rendering

		/// <summary>
		/// Draws the component using the specified graphics context.
		/// </summary>
		/// <param name="graphics">The graphics context to use to draw the component.</param>
		/// <param name="options">Specifies how the component is to be rendered.</param>
		public override void Draw(IGraphics graphics, RenderOptions options)
		{
			if (!Visible)
				return;

			// The translation applies only to children; restoring the saved state keeps the
			// parent's transform unchanged for siblings drawn afterwards.
			GraphicsState saved = graphics.Save();

            PointF new_Location = Bounds.Location;

			// Children are positioned relative to this container's top-left corner, so their
			// Bounds are in local coordinates.
			graphics.TranslateTransform(new_Location.X, new_Location.Y);

			foreach (ComponentBase child in this.components)
				child.Draw(graphics, options);

			graphics.Restore(saved);
		}


		/// <summary>
		/// Arranges the components in the specified available space.
		/// </summary>
		/// <param name="availableSpace">The available space in which to arrange the component.</param>
		/// <param name="graphics">The graphics context to use to arrange the component.</param>
		public override void ArrangeComponents(RectangleF availableSpace, IGraphics graphics)
		{
			// Each child is arranged within its own current size at the local origin, so the
			// container's available space does not limit the children.
			RectangleF space = new RectangleF(new PointF(0, 0), availableSpace.Size);
			foreach (ComponentBase child in this.components)
			{
				space = new RectangleF(new PointF(0, 0), child.Bounds.Size);
				child.ArrangeComponents(space, graphics);
			}
		}
			
		#endregion

		#region Navigation

		/// <summary>
		/// Children are visited only when EnterVisit returns true, and LeaveVisit is then called
		/// after all of them.
		/// </summary>
		internal override void Accept(IComponentVisitor visitor)
		{
			if (visitor.EnterVisit(this))
			{
				foreach (ComponentBase child in this.components)
					child.Accept(visitor);
				visitor.LeaveVisit(this);
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Removed items are detached before new ones are checked, so moving a component within the
		/// same change can re-parent it.
		/// </summary>
		private void OnComponentsChanged(object sender, NotifyCollectionChangedEventArgs<ComponentBase> e)
		{
			if (e.OldItems != null)
			{
                foreach (ComponentBase component in e.OldItems)
						component.Parent = null;
			}

			if (e.NewItems != null)
			{
				foreach (ComponentBase component in e.NewItems)
				{
					if (component.Parent != null)
						throw new InvalidOperationException("The component already has a parent.");
					component.Parent = this;
				}
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the child components contained in this container.
		/// </summary>
		/// <value>The collection of child containers.</value>
		public IList<ComponentBase> Components
		{
			get { return this.components; }
		}


		/// <summary>
		/// Gets the number of child components contained in this container.
		/// </summary>
		public override int ChildCount
		{
			get { return this.components.Count; }
		}
		
		#endregion
	}
}
