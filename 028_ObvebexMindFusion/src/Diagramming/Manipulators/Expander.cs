using System.Drawing;

using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Diagramming.Manipulators
{
	/// <summary>
	/// A visual button to expand or collapse a tree node.
	/// </summary>
	/// <remarks>
	/// This manipulator displays a plus/minus button next to the parent node,
	/// at the position specified by the diagram's expand button position, so that
	/// the node can be collapsed or expanded at the user's request.
	/// </remarks>
	internal sealed class Expander : Manipulator
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Expander"/> class.
		/// </summary>
		public Expander( DiagramItem item )
			: base(item)
		{
		}

		#region Implemented abstract members

		/// <summary>
		/// Draws the manipulator.
		/// </summary>
		public override void Draw (IGraphics graphics)
		{
			RectangleF bounds = Item.GetRotatedBounds();
			RectangleF iconRect = this.GetIconRect( bounds );
			
			// Rounding the corner through device coordinates and back snaps the icon to whole
			// pixels, which keeps the plus and minus lines sharp.
			PointF p1 = Utilities.DeviceToDoc(graphics,
				Utilities.DocToDevice(graphics,
				new PointF( iconRect.Left, iconRect.Top ) ));

			float size = Constants.GetExpandIconSize(Item.Parent.MeasureUnit);

			// The far corner is snapped separately, so the icon is a whole number of pixels wide
			// at the current zoom.
			PointF p2 = Utilities.DeviceToDoc(graphics,
				Utilities.DocToDevice(graphics,
				new PointF( p1.X + size, p1.Y + size ) ));

			iconRect = new RectangleF(p1.X, p1.Y,
				p2.X - p1.X, p2.Y - p1.Y );

			InternalUtils.DrawExpandButton(graphics,
				(Item as DiagramNode).Expanded, iconRect, Item.Parent.MeasureUnit, Item.EffectiveShadowBrush);
		}
		
		/// <summary>
		/// Expands a specified rectangle by the region repainted by this
		/// diagram item, so that it completely covers this region.
		/// </summary>
		public override void AddToRepaintRect( ref RectangleF rect )
		{
			// Without a parent diagram neither the position nor the unit is known, so the repaint
			// area is left as it is.
			if (this.Item.Parent == null) return;
			// The icon size plus its one-third gap from the node; for an icon of 3 units this
			// extends the area by 4 units on the button's side.
			float dimension = 
				(Constants.GetExpandIconSize(Item.Parent.MeasureUnit) * 4.0f) / 3.0f;

			switch (this.Item.Parent.ExpandButtonPosition)
			{
				case ExpandButtonPosition.OuterRight:
				case ExpandButtonPosition.OuterLowerRight:
				case ExpandButtonPosition.OuterUpperRight: rect.Width += dimension; break;
				case ExpandButtonPosition.OuterBottom: rect.Height += dimension; break;
				case ExpandButtonPosition.OuterLeft:
				case ExpandButtonPosition.OuterLowerLeft:
				case ExpandButtonPosition.OuterUpperLeft:
					rect.X -= dimension; rect.Width += dimension; break;
				case ExpandButtonPosition.OuterTop:
					rect.Y -= dimension; rect.Height += dimension; break;
			}
		}
			
		private PointF GetIconPos( RectangleF nodeRect )
		{
			float iconSize = Constants.GetExpandIconSize(Item.MeasureUnit);
			PointF iconPos = PointF.Empty;

			// Items not yet added to a diagram use the outer-right position.
			ExpandButtonPosition pos = Item.Parent != null
				? Item.Parent.ExpandButtonPosition
				: ExpandButtonPosition.OuterRight;

			switch (pos)
			{
				case ExpandButtonPosition.OuterRight:
					// Every outer position leaves a gap of a third of the icon size between the
					// node edge and the icon.
					iconPos.X = nodeRect.Right + iconSize / 3;
					iconPos.Y = nodeRect.Top + nodeRect.Height / 2 - iconSize / 2;
					break;
				case ExpandButtonPosition.OuterLowerRight:
					iconPos.X = nodeRect.Right + iconSize / 3;
					iconPos.Y = nodeRect.Bottom - iconSize;
					break;
				case ExpandButtonPosition.OuterUpperRight:
					iconPos.X = nodeRect.Right + iconSize / 3;
					iconPos.Y = nodeRect.Top;
					break;
				case ExpandButtonPosition.OuterBottom:
					iconPos.X = nodeRect.Left + nodeRect.Width / 2 - iconSize / 2;
					iconPos.Y = nodeRect.Bottom + iconSize / 3;
					break;
				case ExpandButtonPosition.OuterLeft:
					iconPos.X = nodeRect.Left - iconSize / 3 - iconSize;
					iconPos.Y = nodeRect.Top + nodeRect.Height / 2 - iconSize / 2;
					break;
				case ExpandButtonPosition.OuterLowerLeft:
					iconPos.X = nodeRect.Left - iconSize / 3 - iconSize;
					iconPos.Y = nodeRect.Bottom - iconSize;
					break;
				case ExpandButtonPosition.OuterUpperLeft:
					iconPos.X = nodeRect.Left - iconSize / 3 - iconSize;
					iconPos.Y = nodeRect.Top;
					break;
				case ExpandButtonPosition.OuterTop:
					iconPos.X = nodeRect.Left + nodeRect.Width / 2 - iconSize / 2;
					iconPos.Y = nodeRect.Top - iconSize / 3 - iconSize;
					break;
			}
			return iconPos;
		}

		private RectangleF GetIconRect( RectangleF nodeRect )
		{
			float iconSize = Constants.GetExpandIconSize(Item.MeasureUnit);
			return new RectangleF(
				this.GetIconPos(nodeRect),
				new SizeF(iconSize, iconSize));
		}
		
		/// <summary>
		/// Called when the user clicks the manipulator.
		/// </summary>
		public override void OnClick( PointF point )
		{
			RectangleF rotated = Item.GetRotatedBounds();
			RectangleF iconRect = this.GetIconRect(rotated);

			// Because Expander does not draw in local coordinates, the click point arrives in
			// diagram coordinates and can be tested against the rotated bounds.
			if (Utilities.PointInRect(point, iconRect))
			{
				Diagram d = Item.Parent;
				DiagramNode item = Item as DiagramNode;

				if (d.ExpandButtonAction == ExpandButtonAction.ExpandTreeBranch)
				{
					// The start and end calls around the expand or collapse let the undo manager
					// treat the whole branch change as one step.
					d.UndoManager.OnStartExpand();

					if (item.Expanded)
					{
						item.DoCollapse();
						d.RaiseTreeCollapsed( item );
					}
					else
					{
						item.DoExpand();
						d.RaiseTreeExpanded( item );
					}
					
					d.UndoManager.OnEndExpand();
				}

				// In event-only mode the flag is flipped without expanding or collapsing anything;
				// acting on the click is left to the event handlers.
				if (d.ExpandButtonAction == ExpandButtonAction.RaiseEvents)
				{
					item.SetExpandedFlag( !item.IsExpanded() );

					d.RaiseExpandButtonClicked(item);
				}
			}
		}
		
		/// <summary>
		/// Checks if the given point is within managed region.
		/// </summary>
		/// <remarks>
		/// The point is assumed in diagram coordinates.
		/// </remarks>
		public override bool HitTest( PointF pt )
		{
			if (Utilities.PointInRect(pt, this.GetBounds()))
				return true;
			return false;
		}
		
		/// <summary>
		/// Returns the expander icon bounding box in document coordinates.
		/// </summary>
		public RectangleF GetBounds()
		{
			RectangleF rotated = this.Item.GetRotatedBounds();
			return this.GetIconRect(rotated);
		}

		/// <summary>
		/// Checks whether this manipulator will be painted in node local coordinates.
		/// </summary>
		/// <remarks>
		/// This method should return <b>true</b> if the manipulator will be painted
		/// relative to node position and size. Otherwise the manipulator won't be translated according
		/// to node placement before it gets painted.
		/// </remarks>
		public override bool DrawsInLocalCoordinates()
		{
			// The icon sits outside the node and follows the rotated bounds, so it is drawn in
			// diagram coordinates instead of node-local ones.
			return false;
		}

		/// <summary>
		/// Checks whether this manipulator respects clipping.
		/// </summary>
		/// <remarks>
		/// If this method returns <b>false</b>, the <see cref="Draw"/> method
		/// will be called even if the manipulator bounding box is outside
		/// the clipping region.
		/// </remarks>
		public override bool SupportClipping()
		{
			return false;
		}

		#endregion
	}
}
