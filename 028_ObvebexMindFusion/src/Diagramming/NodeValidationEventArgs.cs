using System.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Enables to cancel the event.
	/// </summary>
	public class NodeValidationEventArgs : NodeEventArgs
	{
        /// <summary>
        /// Initializes a new instance of the NodeValidationEventArgs class.
        /// </summary>
        /// <param name="node">The node being involved in the event.</param>
        public NodeValidationEventArgs(DiagramNode node) : this(node, PointF.Empty, AdjustmentHandles.None)
        {
        }

        /// <summary>
        /// Empty until a handler sets bounds to use.
        /// </summary>
        RectangleF overrideBounds = RectangleF.Empty;

		/// <summary>
		/// Initializes a new instance of the NodeValidationEventArgs class.
		/// </summary>
		/// <param name="node">The node being involved in the event.</param>
		/// <param name="mousePosition">The current position of the mouse.</param>
		/// <param name="adjustmentHandle">The adjustment handle of the node.</param>
		public NodeValidationEventArgs(DiagramNode node, PointF mousePosition, AdjustmentHandles adjustmentHandle) : base(node, mousePosition, adjustmentHandle)
		{
			selectionRectangle = RectangleF.Empty;
		}
		/// <summary>
		/// The short constructor chains to the full one first, so this assignment wins over its
		/// reset to empty.
		/// </summary>
		public NodeValidationEventArgs(DiagramNode node, RectangleF selectionRectangle) : this(node)
		{
			this.selectionRectangle = selectionRectangle;
		}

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

		public RectangleF SelectionRectangle
		{
			get { return selectionRectangle; }
		}

        public RectangleF OverrideBounds
        {
            get { return overrideBounds; }
            set { overrideBounds = value; }
        }

        /// <summary>
        /// Gets the overlay label.
        /// </summary>
        public NodeLabel Label { get; set; }

		RectangleF selectionRectangle;
		bool cancel = false;
		bool cancelDrag = false;
	}
}
