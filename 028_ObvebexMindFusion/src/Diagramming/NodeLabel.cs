using System;
using System.Drawing;
using System.IO;
using System.Xml;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents an item label attached to a node.
	/// </summary>
	public class NodeLabel : ItemLabel
	{
		#region IPersistable Members

		/// <summary>
		/// Saves the item's properties to an xml element.
		/// </summary>
		public override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);

			context.WriteEnum(relativeTo, "RelativeTo", xmlElement);
		}

		/// <summary>
		/// Loads the label's properties from an xml element.
		/// </summary>
		public override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);

			relativeTo = (RelativeToNode)context.ReadEnum(
				"RelativeTo", xmlElement);
		}

		#endregion

		/// <summary>
		/// Creates a new instance of the NodeLabel class.
		/// </summary>
		public NodeLabel()
		{
		}

		/// <summary>
		/// Creates a new instance of the NodeLabel class.
		/// </summary>
		/// <param name="node">The node that owns the label.</param>
		public NodeLabel(DiagramNode node) : base(node)
		{
			horizontalAlign = StringAlignment.Center;
			verticalAlign = StringAlignment.Center;
			relativeTo = RelativeToNode.Center;
			index = 8;
		}

		/// <summary>
		/// Creates a new instance of the NodeLabel class.
		/// </summary>
		/// <param name="node">The node that owns the label.</param>
		/// <param name="text">Initial label text.</param>
		public NodeLabel(DiagramNode node, string text)
			: this(node)
		{
			this.text = text;
		}

		/// <summary>
		/// Creates a copy of the label.
		/// </summary>
		public NodeLabel Clone()
		{
			// The copy shares the same item, brushes and font objects as this label instead of
			// copying them.
			NodeLabel label = new NodeLabel();

			label.item = Item;
			label.text = Text;
			label.index = Index;
			label.relativeTo = RelativeTo;
			label.horizontalOffset = HorizontalOffset;
			label.verticalOffset = VerticalOffset;
			label.margin = Margin;
			label.horizontalAlign = HorizontalAlign;
			label.verticalAlign = VerticalAlign;
			label.enableWrap = EnableWrap;
			label.maxWidth = MaxWidth;

			label.textBrush = TextBrush;
			label.brush = Brush;
			label.font = Font;

			return label;
		}

		/// <summary>
		/// Positions the label at an edge of the owner node.
		/// </summary>
		/// <param name="edge">Specifies the edge.
		/// <para><img src="edges-corners.jpg"/></para></param>
		/// <param name="dx">The horizontal distance from the reference point.</param>
		/// <param name="dy">The vertical distance from the reference point.</param>
		public void SetEdgePosition(int edge, float dx, float dy)
		{
			relativeTo = RelativeToNode.Edge;
			index = edge;
			horizontalOffset = dx;
			verticalOffset = dy;
			Invalidate();
		}

		/// <summary>
		/// Positions the label at a corner of the owner node.
		/// </summary>
		/// <param name="cornerPoint">Specifies the corner.
		/// <para><img src="edges-corners.jpg"/></para></param>
		/// <param name="dx">The horizontal distance from the reference point.</param>
		/// <param name="dy">The vertical distance from the reference point.</param>
		public void SetCornerPosition(int cornerPoint, float dx, float dy)
		{
			relativeTo = RelativeToNode.Corner;
			index = cornerPoint;
			horizontalOffset = dx;
			verticalOffset = dy;
			Invalidate();
		}

		/// <summary>
		/// Positions the label at the center of the owner node.
		/// </summary>
		/// <param name="dx">The horizontal distance from the reference point.</param>
		/// <param name="dy">The vertical distance from the reference point.</param>
		public void SetCenterPosition(float dx, float dy)
		{
			relativeTo = RelativeToNode.Center;
			// Index 8 selects the center entry of the handle positions used by GetPivotPoint.
			index = 8;
			horizontalOffset = dx;
			verticalOffset = dy;
			Invalidate();
		}

		internal override PointF GetPivotPoint()
		{
			float mil;
			PointF[] knobs;
			PointF point;

			switch (relativeTo)
			{
				case RelativeToNode.Edge:
					mil = Constants.GetMillimeter(Node.Parent.MeasureUnit);
					knobs = InternalUtils.GetHandlePositions(Node.Bounds, mil);
					// Edge indices are stored from 0 but the edge handles follow the four corner
					// handles, so 4 is added; edge 1 reads entry 5.
					point = knobs[Index + 4];
					return new PointF(
						point.X + HorizontalOffset,
						point.Y + VerticalOffset);

				case RelativeToNode.Corner:
				case RelativeToNode.Center:
					mil = Constants.GetMillimeter(Node.Parent.MeasureUnit);
					knobs = InternalUtils.GetHandlePositions(Node.Bounds, mil);
					// Corner and center indices address the handle array directly.
					point = knobs[Index];
					return new PointF(
						point.X + HorizontalOffset,
						point.Y + VerticalOffset);

				default:
					return PointF.Empty;
			}
		}

		internal override PointF GetUnrotatedPoint(PointF point)
		{
			RectangleF bounds = Node.GetBounds();

			// Rotates by the negative node angle around the node center to map a point back into
			// unrotated node space.
			return InternalUtils.RotatePointAt(point,
				new PointF(
					bounds.X + bounds.Width / 2,
					bounds.Y + bounds.Height / 2),
					-Node.GetRotationAngle());
		}

		internal PointF[] GetOutline()
		{
			RectangleF outline = GetLayoutRect();
			PointF[] corners = InternalUtils.RectangleToPoints(outline);

			RectangleF nodeBounds = Node.GetBounds();
			// The layout rectangle is unrotated, so its corners are rotated by the node angle
			// around the node center.
			InternalUtils.RotatePointsAt(corners, new PointF(
				nodeBounds.X + nodeBounds.Width / 2,
				nodeBounds.Y + nodeBounds.Height / 2),
				Node.GetRotationAngle());

			return corners;
		}

		internal RectangleF GetRotatedBounds()
		{
			RectangleF bounds = Node.GetBounds();
			return DiagramNode.GetRotatedBounds(GetLayoutRect(),
				new PointF(bounds.X + bounds.Width / 2,
					bounds.Y + bounds.Height / 2),
					Node.GetRotationAngle());
		}

		#region Persistence

		internal void SaveTo(BinaryWriter writer, PersistContext context)
		{
			// Binary field order must match LoadFrom exactly.
			writer.Write(text);
			writer.Write((int)relativeTo);
			writer.Write(index);
			writer.Write(horizontalOffset);
			writer.Write(verticalOffset);
			writer.Write((int)horizontalAlign);
			writer.Write((int)verticalAlign);
			writer.Write(enableWrap);
			writer.Write(maxWidth);
			context.SaveFont(font);
			context.SaveBrush(textBrush);
			context.SaveBrush(brush);
			context.SaveThickness(margin);
		}

		internal void LoadFrom(BinaryReader reader, PersistContext context)
		{
			text = reader.ReadString();
			relativeTo = (RelativeToNode)reader.ReadInt32();
			index = reader.ReadInt32();
			horizontalOffset = reader.ReadSingle();
			verticalOffset = reader.ReadSingle();
			horizontalAlign = (StringAlignment)reader.ReadInt32();
			verticalAlign = (StringAlignment)reader.ReadInt32();
			enableWrap = reader.ReadBoolean();
			maxWidth = reader.ReadSingle();
			font = context.LoadFont();
			textBrush = context.LoadBrush();
			brush = context.LoadBrush();
			margin = context.LoadThickness();
		}

		#endregion

		#region Persistence

		#region Json

		internal protected override void SaveToJson(JsonObject obj,
			JsonPersistContext context)
		{
			base.SaveToJson(obj, context);

			obj.Add("relativeTo", context.WriteEnum(RelativeTo));
		}

		internal protected override void LoadFromJson(JsonObject obj,
			JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			// Older JSON may lack relativeTo; the current value is kept then.
			if (obj.GetValue("relativeTo") != null)
				relativeTo = (RelativeToNode)context.ReadEnum(obj["relativeTo"]);
		}

		#endregion

		#endregion

		/// <summary>
		/// Gets or sets the node owning this label.
		/// </summary>
		public DiagramNode Node
		{
			get
			{
				return Item as DiagramNode;
			}
			set
			{
				// Setting Item directly skips the DiagramNode check in the getter, which returns
				// null for any other item type.
				Item = value;
				Invalidate();
			}
		}

		RelativeToNode relativeTo;
		/// <summary>
		/// Gets or sets the node element relative to which
		/// this label is positioned.
		/// </summary>
		public RelativeToNode RelativeTo
		{
			get
			{
				return relativeTo;
			}
			set
			{
				if (relativeTo == value)
					return;

				relativeTo = value;
				Invalidate();
			}
		}
	}
}
