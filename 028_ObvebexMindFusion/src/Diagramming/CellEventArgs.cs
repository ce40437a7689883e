using System;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Contains event data for cell mouse events.
	/// </summary>
	public class CellEventArgs : System.EventArgs
	{
		/// <summary>
		/// Column and row are stored apart from the cell.
		/// </summary>
		public CellEventArgs(TableNode.Cell cell, MouseButton mouseButton, PointF mousePosition, int column, int row)
		{
			this.cell = cell;
			this.mouseButton = mouseButton;
			this.mousePosition = mousePosition;
			this.column = column;
			this.row = row;
		}

		public TableNode Table
		{
			// Throws if the cell is null.
			get { return cell.Table; }
		}

		public TableNode.Cell Cell
		{
			get { return cell; }
		}

		public MouseButton MouseButton
		{
			get { return mouseButton; }
		}

		public PointF MousePosition
		{
			get { return mousePosition; }
		}

		public int Column
		{
			get { return column; }
		}

		public int Row
		{
			get { return row; }
		}

		/// <summary>
		/// A flag for handlers; the code shown here never sets or reads it.
		/// </summary>
		public bool PreventNodeEvent { get; set; }

		TableNode.Cell cell;
		MouseButton mouseButton;
		PointF mousePosition;
		int column;
		int row;
	}

	/// <summary>
	/// Enables to cancel a cell mouse event.
	/// </summary>
	public class CellValidationEventArgs : CellEventArgs
	{
		public CellValidationEventArgs(TableNode.Cell cell, MouseButton mouseButton, PointF mousePosition, int column, int row) : base(cell, mouseButton, mousePosition, column, row)
		{}


		public void CancelDrag()
		{
			this.cancelDrag = true;
		}
		/// <summary>
		/// Read by the caller after the event to decide whether dragging stops.
		/// </summary>
		internal bool ShouldCancelDrag()
		{
			return cancelDrag;
		}	
		/// <summary>
		/// Gets or sets a value indicating whether the event should be canceled.
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}

		bool cancel = false;
		bool cancelDrag = false;
	}
}
