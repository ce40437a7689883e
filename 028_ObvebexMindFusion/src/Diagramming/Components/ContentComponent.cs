using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Diagramming;
using Obvebex.MindFusion.Json;

namespace Obvebex.MindFusion.Diagramming.Components
{
	/// <summary>
	/// Provides the base class for all components that capable of holding other components as content.
	/// </summary>
	/// <remarks>
	/// This component class provides a base for all derived components classes that can contain a child component in its content.
	/// </remarks>
	public class ContentComponent : ComponentBase, IAddChild
	{
		/// <summary>
		/// Holds at most one child; its Parent is kept pointing at this component by the Content
		/// setter and AddChild.
		/// </summary>
		private ComponentBase content;
		private Thickness padding;
		
		/// <summary>
		/// Initializes a new instance of the ContentComponent class.
		/// </summary>
		public ContentComponent()
		{
		}


		/// <summary>
		/// Saves the component to the specified stream.
		/// </summary>
		/// <param name="writer">The binary stream writer used to save the component.</param>
		/// <param name="context">The context used to save the component.</param>
		protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
		{
			base.SaveTo(writer, context);
			// Padding is written before the child count, and LoadFrom reads them back in that same
			// order.
			context.SaveThickness(this.padding);

			if (content != null && SerializeSubcomponents())
			{
				// The value 1 marks that a type name and child data follow; 0 means no content is
				// stored.
				writer.Write(1); // positive child count
				writer.Write(this.content.GetType().FullName);
				this.content.SaveTo(writer, context);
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
			padding = context.LoadThickness();
			// Any positive count is read as exactly one child; the binary format carries no more
			// than that.
			if(reader.ReadInt32() > 0)
			{
				string typeName = reader.ReadString();
				// Like the JSON loader this resolves the name among the loaded assemblies.
				Type type = InternalUtils.GetLoadedType(typeName);
				ComponentBase child = CreateComponent(type);
				child.LoadFrom(reader, context);
				// Assigned straight to the field, so the loaded child's Parent is not set here as
				// it would be through the Content property.
				this.content = child;
			}
		}


		/// <summary>
		/// Saves the component to the specified XML element.
		/// </summary>
		/// <param name="xmlElement">The XML element to which to save the component.</param>
		/// <param name="context">The context used to write to the stream.</param>
		protected internal override void SaveToXml(System.Xml.XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);

			context.WriteThickness(padding, "Padding", xmlElement);

			// The "Content" element is written even when empty, and loading looks for
			// "Content/Component" under it.
			System.Xml.XmlElement xmlChild = context.AddChildElement("Content", xmlElement);
			if (content != null && SerializeSubcomponents())
			{
				System.Xml.XmlElement xmlContentChild = context.AddChildElement("Component", xmlChild);
				xmlContentChild.SetAttribute("Type", content.GetType().FullName);
				content.SaveToXml(xmlContentChild, context);
			}
		}


		/// <summary>
		/// Loads the component from the specified XML element.
		/// </summary>
		/// <param name="xmlElement">The XML element from which to load the component.</param>
		/// <param name="context">The context used to read from the stream.</param>
		protected internal override void LoadFromXml(System.Xml.XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);

			this.padding = context.ReadThickness("Padding", xmlElement);
			// When no stored child is found the current content is kept rather than cleared.
			System.Xml.XmlElement xmlContentChild = xmlElement.SelectSingleNode("Content/Component") as System.Xml.XmlElement;
			if (xmlContentChild != null)
			{
				string typeName = xmlContentChild.GetAttribute("Type");
				Type type = InternalUtils.GetLoadedType(typeName);
				ComponentBase child = CreateComponent(type);
				child.LoadFromXml(xmlContentChild, context);
				this.content = child;
            }
		}

		/// <summary>
		/// Saves the component to the specified json element.
		/// </summary>
		/// <param name="obj">The json element to which to save the component.</param>
		/// <param name="context">The context used to write to the stream.</param>
		protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);

			// Padding is written under "padding" unconditionally, and LoadFromJson reads that key
			// without checking for it first.
			obj.Add("padding", context.WriteThickness(padding));

			// The "content" key is left out when there is no content, which LoadFromJson reads as
			// "keep the current content".
			if (content != null && SerializeSubcomponents())
			{
				var jsonChild = new JsonObject();
				jsonChild.Add("typeName", content.GetType().FullName);
				content.SaveToJson(jsonChild, context);
				obj.Add("content", jsonChild);
			}
		}


		/// <summary>
		/// Loads the component from the specified json element.
		/// </summary>
		/// <param name="obj">The json element from which to load the component.</param>
		/// <param name="context">The context used to read from the stream.</param>
		protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			this.padding = context.ReadThickness(obj["padding"]);
			if (obj.GetValue("content") != null)
			{
				var jsonChild = (JsonObject)obj["content"];
				string typeName = (string)jsonChild["typeName"];
				Type type = InternalUtils.GetLoadedType(typeName);
				ComponentBase child = CreateComponent(type);
				child.LoadFromJson(jsonChild, context);
				this.content = child;
			}
		}


		private static ComponentBase CreateComponent(Type type)
		{
			if (type != null && !typeof(ComponentBase).IsAssignableFrom(type))
				throw new InvalidDataException("The stored type is not a component type.");
			return Activator.CreateInstance(type) as ComponentBase;
		}



		#region IAddChild Members

		/// <summary>
		/// Sets the specified graphical element as the content of the container.
		/// </summary>
		/// <param name="child">The element to add as content.</param>
		/// <exception cref="ArgumentException"> <paramref name="child"/> is not valid because it does not derive from <see cref="ComponentBase"/>.</exception>
		/// <exception cref="InvalidOperationException">The content cannot be set because the container already has content. Because <see cref="ContentComponent"/> allows only one child element, its content cannot be replaced or set to null. </exception>
		void IAddChild.AddChild(object child)
		{
			ComponentBase component = child as ComponentBase;
			if (component == null)
				throw new ArgumentException("The specified child is not a component and cannot be set as content to a ContentComponent.", "child");
			// Only one child is accepted; a second AddChild throws instead of replacing the first.
			if (this.content != null)
				throw new InvalidOperationException("ContentComponent can have only one child.");
			this.content = component;
			// The component was checked for null above, so this condition always holds.
			if (this.content != null)
			{
				if (this.content.Parent != null)
					throw new InvalidOperationException("The component already has a parent.");
				this.content.Parent = this;
			}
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

			if (this.content != null)
			{
				GraphicsState saved = graphics.Save();

				PointF new_Location = Bounds.Location;

                // Drawing happens in local coordinates, so the clip rectangle below is anchored at
                // (0,0) with this component's size.
                graphics.TranslateTransform(new_Location.X, new_Location.Y);
				RectangleF clip = this.Bounds;
				clip.X = 0; clip.Y = 0;
				// Negative sizes are clamped to zero so an undersized component clips its content
				// away completely.
				if (clip.Width < 0) clip.Width = 0;
				if (clip.Height < 0) clip.Height = 0;
				Region region = new Region(clip);
				// Intersecting with the existing clip keeps the content inside any clip an
				// ancestor has set, as well as inside this component.
				if(graphics.Clip != null)
					region.Intersect(graphics.Clip);
				Region saveClip = graphics.Clip;
				graphics.Clip = region;
				this.content.Draw(graphics, options);

				// Restoring the saved state also puts back the previous transform, so nothing set
				// here carries over to later drawing.
				graphics.Restore(saved);
			}
		}


		/// <summary>
		/// Arranges the contentss in the specified available space.
		/// </summary>
		/// <param name="availableSpace">The available space in which to arrange the content.</param>
		/// <param name="graphics">The graphics context to use to arrange the component.</param>
		public override void ArrangeComponents(RectangleF availableSpace, IGraphics graphics)
		{
			if (this.content != null)
			{
				// GetThickness lets derived classes supply their own padding in place of the
				// stored field.
				Thickness padding = GetThickness();
				// The origin is set to the padding rather than shifted by it, so layout is local
				// to this component whatever X and Y were passed in.
				availableSpace.X = padding.Left;
				// Example: width 100 with left 5 and right 10 leaves 85 for the content, starting
				// at x = 5.
				availableSpace.Width -= padding.Left + padding.Right;
				availableSpace.Y = padding.Top;
				availableSpace.Height -= padding.Top + padding.Bottom;

				content.Bounds = this.content.CalcBounds(availableSpace, graphics);
				this.content.ArrangeComponents(content.Bounds, graphics);
			}
		}


		/// <summary>
		/// Calculates the desired layout size of the component using the specified available size and graphics context.
		/// </summary>
		/// <param name="availableSize">The available space that a parent component can give to the child component.</param>
		/// <param name="graphics">The graphics context to use to get the desired size.</param>
		/// <returns>Returns the desired size of the component.</returns>
		public override SizeF GetDesiredSize(SizeF availableSize, IGraphics graphics)
		{
			Thickness padding = GetThickness();
			// Padding is taken off before measuring the content and added back afterwards, so the
			// result includes the padding.
			availableSize.Width -= padding.Left + padding.Right;
			availableSize.Height -= padding.Top + padding.Bottom;			
            SizeF new_DesiredSize = SizeF.Empty;

			if (this.content != null)
                new_DesiredSize = this.content.GetDesiredSize(availableSize, graphics);

        	// With no content the desired size is just the padding; for example left 4 and right 6
        	// give a width of 10.
        	new_DesiredSize.Width += padding.Left + padding.Right;
			new_DesiredSize.Height += padding.Top + padding.Bottom;
			// An explicit Width or Height that is not NaN overrides the measured value, padding
			// included.
			if (!float.IsNaN(Width))
				new_DesiredSize.Width = Width;
			if (!float.IsNaN(Height))
				new_DesiredSize.Height = Height;
			return new_DesiredSize;
		}


		/// <summary>
		/// Gets the current padding for content component.
		/// </summary>
		/// <returns>The current padding. The default is null.</returns>
		protected virtual Thickness GetThickness()
		{
			return padding;
		}
		#endregion

		#region Navigation

		internal override void Accept(IComponentVisitor visitor)
		{
			if (visitor.EnterVisit(this))
			{
				if (this.content != null)
					this.content.Accept(visitor);
				visitor.LeaveVisit(this);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the content child component.
		/// </summary>
		/// <value>The component to use as content.</value>
		public ComponentBase Content
		{
			get { return this.content; }
			set
			{
				// The old content is detached before the new one is checked, so if the new value
				// already has a parent the setter throws with no content attached.
				if (this.content != null)
					this.content.Parent = null;
				this.content = value;
				if (this.content != null)
				{
					if (this.content.Parent != null)
						throw new InvalidOperationException("The component already has a parent.");
					this.content.Parent = this;
				}
			}
		}


		/// <summary>
		/// Gets or sets the padding inside the content.
		/// </summary>
		/// <value>A <see cref="Thickness"/> instance that represents the padding.</value>
		public Thickness Padding
		{
			get { return this.padding; }
			set { this.padding = value; }
		}


		/// <summary>
		/// Gets the number of child components contained in this component.
		/// </summary>
		public override int ChildCount
		{
			get 
			{
				int childCount = 0;
				if (this.content != null)
					childCount = 1;
				return childCount;
			}
		}

		#endregion
	}
}
