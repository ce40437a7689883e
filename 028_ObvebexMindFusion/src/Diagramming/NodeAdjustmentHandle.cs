using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides flags that identify special adjustment handles of a node .
	/// </summary>
	public class NodeAdjustmentHandle : AdjustmentHandle
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="MindFusion.Diagramming.NodeAdjustmentHandle"/> class.
		/// </summary>
		/// <param name="handleType">Type of the handle.</param>
		public NodeAdjustmentHandle(NodeHandleType handleType)
		{
			HandleType = handleType;
		}

		/// <summary>
		/// Gets type of the node adjustment handle.
		/// </summary>
		/// <value>Zero or NodeHandleType enum value.</value>
		public NodeHandleType HandleType { get; set; }

		internal override bool IsRotationHandle()
		{
			return HandleType == NodeHandleType.Rotate;
		}

		internal override bool IsResizeHandle()
		{
			// Anything other than Rotate or Move counts as a resize handle, including a zero or
			// unnamed HandleType value.
			return HandleType != NodeHandleType.Rotate && HandleType != NodeHandleType.Move;
		}

		/// <summary>
		/// Determines whether this is a move handle.
		/// </summary>
		/// <returns></returns>
		public override bool IsMoveHandle()
		{
			return HandleType == NodeHandleType.Move;
		}

		internal override AdjustmentHandles ToAdjustmentHandles()
		{
			// The cast keeps the numeric value, so this maps correctly only while both enums give
			// each handle the same number.
			return (AdjustmentHandles)HandleType;
		}

		/// <summary>
		/// A node adjustment handle used to move the node.
		/// </summary>
		public static NodeAdjustmentHandle Move = new NodeAdjustmentHandle(NodeHandleType.Move);

		/// <summary>
		/// A node adjustment handle used to resize the node.
		/// </summary>
		internal static NodeAdjustmentHandle ResizeTopLeft = new NodeAdjustmentHandle(NodeHandleType.ResizeTopLeft);

		/// <summary>
		/// A node adjustment handle used to resize the node.
		/// </summary>
		public static NodeAdjustmentHandle ResizeBottomRight = new NodeAdjustmentHandle(NodeHandleType.ResizeBottomRight);
	}
}
