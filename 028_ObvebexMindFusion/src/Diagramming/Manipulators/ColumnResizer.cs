using System.ComponentModel;
using System.Drawing;

using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Diagramming.Commands;

namespace Obvebex.MindFusion.Diagramming.Manipulators
{
	/// <summary>
	/// Provides resizing of table columns.
	/// </summary>
	[ToolboxItem(false)]
	internal sealed class ColumnResizer : Manipulator
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ColumnResizer"/> class.
		/// </summary>
		public ColumnResizer( TableNode node, int columnIndex )
			: base(node)
		{ 
			// The column object and its starting width and style are captured now, so Cancel can
			// restore them exactly.
			this.node = node;
			this.columnIndex = columnIndex;
			this.column = node.Columns[columnIndex];
			this.startWidth = this.column.Width;
			this.autoWidth = (this.column.ColumnStyle ==
				ColumnStyle.AutoWidth);
		}

		/// <summary>
		/// Called when the user clicks the manipulator.
		/// </summary>
		/// <remarks>
		/// A column resizer does not support a mouse click.
		/// </remarks>
		public override void OnClick( PointF pt )
		{
		}

		/// <summary>
		/// Checks if the given point is within managed region.
		/// </summary>
		/// <remarks>
		/// The point is assumed in diagram coordinates.
		/// </remarks>
		public override bool HitTest( PointF point )
		{
			// Returning false means hit testing never selects this resizer; it works only after
			// the caller routes mouse messages to it.
			return false;
		}
		
		/// <summary>
		/// Draws the manipulator.
		/// </summary>
		/// <remarks>
		/// A column resizer does not have a visual image.
		/// </remarks>
		public override void Draw( IGraphics graphics )
		{
		}
		
		/// <summary>
		/// Expands a specified rectangle by the region repainted by this
		/// diagram item, so that it completely covers this region.
		/// </summary>
		/// <remarks>
		/// As table column resizers do not have a visual image, 
		/// no repaint is required.
		/// </remarks>
		public override void AddToRepaintRect( ref RectangleF rect )
		{
		}

		/// <summary>
		/// Checks if this manipulator wants messages for mouse operations.
		/// </summary>
		/// <remarks>
		/// An OnMouseDown message is generated only if the point satisfies <see cref="HitTest"/>.
		/// </remarks>
		public override bool NeedsMouseMessages(PointF point)
		{
			return true;
		}
		
		/// <summary>
		/// Returns the new mouse cursor the user is over the manipulator.
		/// </summary>
		public override CursorHint SetMouseCursor(PointF point)
		{
			if (this.node.GetRotationAngle() != 0)
			{
				// the angle is expected in range [-180, 180]
				float angle = this.node.GetRotationAngle();
				// Each 45 degree band maps to the cursor that matches the rotated column edge; for
				// example, -100 degrees gives a vertical resize cursor.
				if (angle >= -180 && angle < -135) return CursorHint.DiagonalResize;
				else if (angle >= -135 && angle < -90) return CursorHint.VerticalResize;
				else if (angle >= -90 && angle < -45) return CursorHint.CounterDiagonalResize;
				else if (angle >= -45 && angle < 0) return CursorHint.HorizontalResize;
				else if (angle >= 0 && angle < 45) return CursorHint.DiagonalResize;
				else if (angle >= 45 && angle < 90) return CursorHint.VerticalResize;
				else if (angle >= 90 && angle < 135) return CursorHint.CounterDiagonalResize;
				else return CursorHint.HorizontalResize;
			}
			else return CursorHint.HorizontalResize;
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

		/// <summary>
		/// Called when the user presses a mouse button.
		/// </summary>
		/// <param name="mousePosition">Mouse position in diagram coordinates.</param>
		public override void OnMouseDown( PointF mousePosition )
		{
			base.OnMouseDown( mousePosition);

			// Positions are kept in node-local X so that dragging stays along the column axis even
			// when the table is rotated.
			PointF pt = this.node.TranslatePointToLocal(mousePosition);
			this.mouseDown = true;
			this.current = this.last = pt.X;
		}
		
		/// <summary>
		/// Called when the user moves the mouse over the manipulator.
		/// </summary>
		/// <param name="mousePosition">Mouse position in diagram coordinates.</param>
		public override void OnMouseMove( PointF mousePosition )
		{
			base.OnMouseMove(mousePosition);

			if (!this.mouseDown) return;

			PointF pt = this.node.TranslatePointToLocal( mousePosition );
			this.current = pt.X;

			if (!this.resizing)
			{
				float mm = Constants.GetMillimeter(this.node.MeasureUnit);
				// Resizing starts only after the pointer moves at least one millimetre, so a plain
				// click does not create an undo command.
				if (System.Math.Abs(this.current - this.last) >= mm)
				{
					this.resizing = true;
					// The command is created before the first width change, so it can record the
					// width the column had before the drag.
					this.cmd = new ResizeTableColumnCmd(this.node, this.column);
				}
			}

			if (this.resizing)
			{
				// Dragging makes an auto-width column fixed, because otherwise its width would be
				// recalculated and the drag would be lost.
				if (this.column.ColumnStyle == ColumnStyle.AutoWidth)
					this.column.ColumnStyle = ColumnStyle.FixedWidth;

				float oldWidth = this.column.Width;
				// Width never drops below one millimetre; for example, width 3 with a delta of -5
				// is clamped to 1 mm instead of -2.
				this.column.Width = System.Math.Max(
					Constants.GetMillimeter(this.node.Parent.MeasureUnit),
					this.column.Width + (this.current - this.last) );
 
				bool cancel;
				// When the resizing event rejects the move, the width is restored but the drag
				// goes on; a cancel request from the event ends the whole operation.
				if (!node.Parent.RaiseTableColumnResizingEvent(
					this.node, this.columnIndex, mousePosition, MouseButton.None,
					out cancel))
						this.column.Width = oldWidth;
				if (cancel) this.Cancel();

				// The reference point moves only when the width actually changed, so movement that
				// was clamped or rejected adds up until it takes effect.
				if (oldWidth != this.column.Width)
					this.last = this.current;
			}
		}

		/// <summary>
		/// Called when the user releases a mouse button.
		/// </summary>
		/// <param name="mousePosition">Mouse position in diagram coordinates.</param>
		public override void OnMouseUp( PointF mousePosition )
		{
			base.OnMouseUp( mousePosition );

			if (this.resizing)
			{
				// The command is executed only at mouse-up, so the whole drag becomes one undo
				// step.
				this.node.Parent.UndoManager.ExecuteCommand(this.cmd);
				this.node.Parent.RaiseTableColumnResizedEvent(
					this.node, this.columnIndex, mousePosition,
					MouseButton.None);
			}

			this.mouseDown = false;
			this.resizing = false;
		}
					
		/// <summary>
		/// Cancel current manipulator operation.
		/// </summary>
		public override void Cancel()
		{
			base.Cancel();

			// Cancel before the drag threshold does nothing, because the column has not been
			// changed yet.
			if (this.resizing)
			{
				this.mouseDown = false;
				this.resizing = false;
				// The column is restored to its width and style from construction time, not from
				// the start of the current drag.
				this.column.Width = this.startWidth;
				if (this.autoWidth)
					this.column.ColumnStyle = ColumnStyle.AutoWidth;
				this.cmd = null;
			}
		}

		#region Fields
		
		private int columnIndex;

		private TableNode node;
		private TableNode.Column column;
		private float startWidth;
		private float last;
		private float current;

		private bool mouseDown;
		private bool resizing;
		private bool autoWidth;
		private ResizeTableColumnCmd cmd = null;
		#endregion
	}
}
