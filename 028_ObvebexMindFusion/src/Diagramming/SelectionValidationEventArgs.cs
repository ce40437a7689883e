using System.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for validation of selection events.
	/// </summary>
	public class SelectionValidationEventArgs : SelectionEventArgs
	{
		/// <summary>
		/// Cancel and cancelDrag are separate: one vetoes the selecting, the other only the
		/// dragging.
		/// </summary>
		private bool cancel;
		private bool cancelDrag;

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectionValidationEventArgs"/> class.
		/// </summary>
		/// <param name="mousePosition">Absolute world coords of the mouse.</param>
		/// <param name="adjustmentHandle">Adjustment handle being moved/resized.</param>
		public SelectionValidationEventArgs(PointF mousePosition, AdjustmentHandle adjustmentHandle)
			: base(mousePosition, adjustmentHandle)
		{
			this.cancel = false;
			this.cancelDrag = false;
		}

		/// <summary>
		/// Prevents the selection from being dragged.
		/// </summary>
		public void CancelDrag()
		{
			// One-way latch with no public reset; once set, the drag stays cancelled for this
			// event instance.
			cancelDrag = true;
		}

		/// <summary>
		/// Internal read of the latch, so a handler can request the cancel but never undo it.
		/// </summary>
		internal bool ShouldCancelDrag()
		{
			return cancelDrag;
		}

		/// <summary>
		/// Gets or sets a value indicating whether selecting should be canceled.
		/// </summary>
		/// <value>
		/// <b>true</b> to cancel selecting; otherwise <b>false</b>.
		/// </value>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}
	}
}
