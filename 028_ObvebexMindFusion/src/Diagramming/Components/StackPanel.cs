/*
 * Lays child components out one after another, either top to bottom or left to right, with a fixed
 * gap between neighbours. GetDesiredSize measures the stack by summing the children along the
 * stacking axis and taking the largest child across it. ArrangeComponents then gives each child
 * its Bounds and recurses into that child. Orientation and Spacing are the panel's only state of
 * its own. Three matching save and load pairs (binary, XML and JSON) write and read them, and each
 * pair first defers to the base class.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;

///<exclude/>

namespace Obvebex.MindFusion.Diagramming.Components
{
	/// <summary>
	/// A simple component that stacks its children vertically or horizontally.
	/// </summary>
	public class StackPanel : ContainerComponent
	{
		/// <summary>
		/// Constructs a new StackPanel.
		/// </summary>
		public StackPanel()
		{
			// Spacing keeps its default of zero, so a new panel stacks its children vertically
			// with no gap.
			orientation = Orientation.Vertical;
		}

		/// <include file='CodeDoc/Components.xml' path='//Member[@name="M:ComponentBase.SaveTo(System.IO.BinaryWriter,DiagramControl)"]/*'/>
		/// 
		protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
		{
			base.SaveTo(writer, context);

			// LoadFrom reads these two values back in this exact order, orientation as an int and
			// then spacing as a float, so the two methods must change together.
			writer.Write((int)orientation);
			writer.Write(spacing);
		}

		/// <include file='CodeDoc/Components.xml' path='//Member[@name="M:ComponentBase.LoadFrom(System.IO.BinaryReader,DiagramControl)"]/*'/>
		/// 
		protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
		{
			base.LoadFrom(reader, context);

			orientation = (Orientation)reader.ReadInt32();
			spacing = reader.ReadSingle();
		}

		/// <include file='CodeDoc/Components.xml' path='//Member[@name="M:ComponentBase.SaveToXml(System.Xml.XmlElement,XmlPersistContext)"]/*'/>
		/// 
		protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);

			context.WriteInt((int)orientation, "Orientation", xmlElement);
			context.WriteFloat(spacing, "Spacing", xmlElement);
		}

		/// <include file='CodeDoc/Components.xml' path='//Member[@name="M:ComponentBase.LoadFromXml(System.Xml.XmlElement,XmlPersistContext)"]/*'/>
		/// 
		protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);

			orientation = (Orientation)context.ReadInt("Orientation", xmlElement);
			spacing = context.ReadFloat("Spacing", xmlElement);
		}

		/// <summary>
		/// Serializes the component and all inner components to a JsonObject.
		/// </summary>
		protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);

			obj.Add("orientation", context.WriteEnum(orientation));
			obj.Add("spacing", spacing);
		}

		/// <summary>
		/// Deserializes the component and all inner components from a JsonObject.
		/// </summary>
		protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			// Each key is optional. When a key is missing, the value already held, from the
			// constructor or from a property set earlier, is kept.
			if (obj.GetValue("orientation") != null)
				orientation = (Orientation)context.ReadEnum(obj["orientation"]);
			if (obj.GetValue("spacing") != null)
				spacing = (float)obj["spacing"];
		}

		/// <include file='CodeDoc/Components.xml' path='//Member[@name="M:ComponentBase.ArrangeComponents(System.Drawing.RectangleF,Obvebex.MindFusion.Drawing.IGraphics)"]/*'/>
		/// 
		public override void ArrangeComponents(RectangleF availableSpace, IGraphics graphics)
		{
			// Children are placed at offsets counted from zero, not from availableSpace's origin.
			// Each child is measured with the panel's full extent across the stacking axis and
			// unlimited length along it.
			if (orientation == Orientation.Vertical)
			{
				SizeF constraint = new SizeF(availableSpace.Width, float.PositiveInfinity);
				float y = 0;

				foreach (var component in Components)
				{
					var desiredSize = component.GetDesiredSize(constraint, graphics);

					// The child's alignment sets its position across the stacking axis. For
					// example, with a width of 100 and a desired width of 40, Left gives x 0,
					// Center gives 30 and Right gives 60. An alignment that matches no case leaves
					// the child's Bounds as they were.
					switch (component.HorizontalAlignment)
					{
						case HorizontalAlignment.Left:
							component.Bounds = new RectangleF(0, y, desiredSize.Width, desiredSize.Height);
							break;
						case HorizontalAlignment.Center:
							component.Bounds = new RectangleF(availableSpace.Width / 2 - desiredSize.Width / 2, y, desiredSize.Width, desiredSize.Height);
							break;
						case HorizontalAlignment.Right:
							component.Bounds = new RectangleF(availableSpace.Width - desiredSize.Width, y, desiredSize.Width, desiredSize.Height);
							break;
						case HorizontalAlignment.Stretch:
							// Stretch fills the whole width only when the child has no explicit
							// Width (NaN). When a Width is set, the child is centred as with
							// Center.
							if (float.IsNaN(component.Width))
								component.Bounds = new RectangleF(0, y, availableSpace.Width, desiredSize.Height);
							else
								component.Bounds = new RectangleF(availableSpace.Width / 2 - desiredSize.Width / 2, y, desiredSize.Width, desiredSize.Height);
							break;
					}

					// The child lays out its own content inside the rectangle it was just given,
					// so this call must follow the Bounds assignment.
					component.ArrangeComponents(component.Bounds, graphics);

					// The next child starts below this one plus the gap. Heights 20 and 30 with
					// spacing 5 put the children at y 0 and y 25.
					y += component.Bounds.Height + spacing;
					availableSpace.Y += component.Bounds.Height + spacing;
					availableSpace.Height -= component.Bounds.Height + spacing;
				}
			}
			else // horizontal
			{
				// Mirrors the vertical case with the axes swapped: the width is unlimited, the
				// panel's height is the constraint, and VerticalAlignment chooses the y position.
				SizeF constraint = new SizeF(float.PositiveInfinity, availableSpace.Height);
				float x = 0;

				foreach (var component in Components)
				{
					var desiredSize = component.GetDesiredSize(constraint, graphics);

					switch (component.VerticalAlignment)
					{
						case VerticalAlignment.Top:
							component.Bounds = new RectangleF(x, 0, desiredSize.Width, desiredSize.Height);
							break;
						case VerticalAlignment.Center:
							component.Bounds = new RectangleF(x, availableSpace.Height / 2 - desiredSize.Height / 2, desiredSize.Width, desiredSize.Height);
							break;
						case VerticalAlignment.Bottom:
							component.Bounds = new RectangleF(x, availableSpace.Height - desiredSize.Height, desiredSize.Width, desiredSize.Height);
							break;
						case VerticalAlignment.Stretch:
							// Same rule as horizontal Stretch: the child gets the full height only
							// when Height is NaN, and is centred otherwise.
							if (float.IsNaN(component.Height))
								component.Bounds = new RectangleF(x, 0, desiredSize.Width, availableSpace.Height);
							else
								component.Bounds = new RectangleF(x, availableSpace.Height / 2 - desiredSize.Height / 2, desiredSize.Width, desiredSize.Height);
							break;
					}

					component.ArrangeComponents(component.Bounds, graphics);

					x += component.Bounds.Width + spacing;
					availableSpace.X += component.Bounds.Width + spacing;
					availableSpace.Width -= component.Bounds.Width + spacing;
				}
			}
		}

		/// <include file='CodeDoc/Components.xml' path='//Member[@name="M:ComponentBase.GetDesiredSize(System.Drawing.SizeF,Obvebex.MindFusion.Drawing.IGraphics)"]/*'/>
		/// 
		public override SizeF GetDesiredSize(SizeF availableSize, IGraphics graphics)
		{
			float width = 0;
			float height = 0;

			// With no children the loop is skipped and the size is (0, 0).
			for (int i = 0; i < Components.Count; i++)
			{
				ComponentBase component = Components[i];

				var desiredSize = component.GetDesiredSize(availableSize, graphics);
				if (orientation == Orientation.Vertical)
				{
					width = Math.Max(width, desiredSize.Width);
					height += desiredSize.Height;
					// Spacing is added only between children, never after the last one. Heights
					// 10, 20 and 30 with spacing 5 give 10+5+20+5+30 = 70.
					if (i != Components.Count - 1)
						height += spacing;

					// Each later child is measured against what is left of the available length
					// after the earlier children and their gaps.
					availableSize.Height -= desiredSize.Height + spacing;
				}
				else
				{
					height = Math.Max(height, desiredSize.Height);
					width += desiredSize.Width;
					if (i != Components.Count - 1)
						width += spacing;

					availableSize.Width -= desiredSize.Width + spacing;
				}
			}

			return new SizeF(width, height);
		}

		/// <summary>
		/// Gets or sets a value determining how child components are arranged - either vertically or horizontally.
		/// </summary>
		public Orientation Orientation
		{
			get { return orientation; }
			set { orientation = value; }
		}

		/// <summary>
		/// Gets or sets spacing between child components.
		/// </summary>
		public float Spacing
		{
			get { return spacing; }
			set { spacing = value; }
		}

		private Orientation orientation;
		private float spacing;
	}
}
