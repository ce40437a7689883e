using System.Drawing;


namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for item click events.
	/// </summary>
	public class TreeItemValidationEventArgs : TreeItemEventArgs
	{
		#region Fields

		/// <summary>
		/// Starts false so the click proceeds unless a handler vetoes it.
		/// </summary>
		private bool cancel;

		#endregion 

		/// <summary>
		/// Initializes a new instance of the <see cref="TreeItemValidationEventArgs"/> class.
		/// </summary>
		/// <param name="item">The item in question.</param>
		/// <param name="mouseButton">The mouse button that was pressed.</param>
		/// <param name="mousePosition">Current mouse (cursor) position.</param>
		public TreeItemValidationEventArgs(TreeViewItem item, MouseButton mouseButton, PointF mousePosition)
			: base(item, mouseButton, mousePosition)
		{
			// Explicit reset; base data is set by the TreeItemEventArgs constructor.
			cancel = false;
		}


		/// <summary>
		/// Gets or sets a value indicating whether to cancel the item click operation.
		/// </summary>
		/// <value>
		/// <b>true</b> to cancel the operation; otherwise <b>false</b>.
		/// </value>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}
	}
}
