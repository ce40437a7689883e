using System;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for selection events.
	/// </summary>
	public class SelectionEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SelectionEventArgs"/> class.
		/// </summary>
		/// <param name="mousePosition">Absolute world coords of the mouse.</param>
		/// <param name="adjustmentHandle">Adjustment handle being moved/resized.</param>
		public SelectionEventArgs(PointF mousePosition, AdjustmentHandle adjustmentHandle)
		{
			// This constructor leaves Selection null; only the internal constructor sets it.
			MousePosition = mousePosition;
			AdjustmentHandle = adjustmentHandle;
		}

		/// <summary>
		/// This path leaves MousePosition empty and AdjustmentHandle null, so handlers must not
		/// rely on both sets of data at once.
		/// </summary>
		internal SelectionEventArgs(Selection selection)
		{
			Selection = selection;
		}

		/// <summary>
		/// Gets absolute world coordinates of the mouse.
		/// </summary>
		/// <value>The mouse position.</value>
		public PointF MousePosition { get; internal set; }

		/// <summary>
		/// Gets the adjustment handle being moved or resized.
		/// </summary>
		/// <value>The adjustment handle.</value>
		public AdjustmentHandle AdjustmentHandle { get; internal set; }

		/// <summary>
		/// Gets a <see cref="Selection"/> object associated with this event.
		/// </summary>
		public Selection Selection { get; internal set; }
	}
}
