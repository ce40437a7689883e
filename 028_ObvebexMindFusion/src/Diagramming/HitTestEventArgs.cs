using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for the hit test events.
	/// </summary>
	public class HitTestEventArgs : EventArgs
	{
		#region Fields

		private DiagramItem item;
		private PointF mousePosition;
		/// <summary>
		/// Null means no handle was hit; a handler writes a non-null value to report a hit.
		/// </summary>
		private AdjustmentHandle hitResult;

		#endregion 

		/// <summary>
		/// Initializes a new instance of the <see cref="HitTestEventArgs"/> class.
		/// </summary>
		/// <param name="item">The item being tested.</param>
		/// <param name="mousePosition">Current mouse (cursor) position.</param>
		public HitTestEventArgs(DiagramItem item, PointF mousePosition)
		{
			this.item = item;
			this.mousePosition = mousePosition;
			// Reset to null so an untouched event reports no hit.
			this.hitResult = null;
		}

		/// <summary>
		/// Gets the <see cref="DiagramItem">DiagramItem</see> being tested.
		/// </summary>
		public DiagramItem Item
		{
			get { return item; }
		}

		/// <summary>
		/// Gets current cursor position.
		/// </summary>
		public PointF MousePosition
		{
			get { return mousePosition; }
		}

		/// <summary>
		/// Gets or sets result of the hit test operation.
		/// </summary>
		public AdjustmentHandle HitResult
		{
			get { return hitResult; }
			set { hitResult = value; }
		}

	}
}
