using System;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Contains event data for node selection events.
	/// </summary>
	public class NodeEventArgs : System.EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the NodeEventArgs class.
		/// </summary>
		/// <param name="node">The node being selected.</param>
		public NodeEventArgs(DiagramNode node)
			: this(node, PointF.Empty, AdjustmentHandles.None)
		{
		}

		/// <summary>
		/// Initializes a new instance of the NodeEventArgs class.
		/// </summary>
		/// <param name="node">The node being selected.</param>
		/// <param name="mousePosition">The current position of the mouse.</param>
		/// <param name="adjustmentHandle">The adjustment handle of the node.</param>
		public NodeEventArgs(DiagramNode node, PointF mousePosition, AdjustmentHandles adjustmentHandle)
		{
			// Handle-based node events carry no mouse button.
			this.node = node;
			this.mousePosition = mousePosition;
			this.adjustmentHandle = adjustmentHandle;
			this.mouseButton = Diagramming.MouseButton.None;
		}

		public NodeEventArgs(DiagramNode node, MouseButton mouseButton, PointF mousePosition)
		{
			this.node = node;
			this.mouseButton = mouseButton;
			this.mousePosition = mousePosition;
            // Button events use None in place of a handle.
            adjustmentHandle = AdjustmentHandles.None;
		}

		/// <summary>
		/// Gets the selected node.
		/// </summary>
		public DiagramNode Node
		{
			get { return node; }
		}

		/// <summary>
		/// Gets or sets the current position of the mouse.
		/// </summary>
		public PointF MousePosition
		{
			get { return mousePosition; }
			set { mousePosition = value; }
		}

		/// <summary>
		/// Gets the mouse button.
		/// </summary>
        public MouseButton MouseButton
		{
			get { return mouseButton; }
		}

		/// <summary>
		/// Gets or sets an action, corresponding to the adjustment handle, 
		/// that will be performed when mouse button is pressed.
		/// </summary>
		public AdjustmentHandles AdjustmentHandle
		{
			get { return adjustmentHandle; }
			set { adjustmentHandle = value; }
		}

		private DiagramNode node;
		private PointF mousePosition;
        private MouseButton mouseButton;
        private AdjustmentHandles adjustmentHandle;
	}
}
