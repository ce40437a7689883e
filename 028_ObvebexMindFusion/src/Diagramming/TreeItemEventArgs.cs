using System;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for tree item events.
	/// </summary>
	public class TreeItemEventArgs : EventArgs
	{
		#region Fields

		/// <summary>
		/// All three fields are set once in the constructor and exposed read-only.
		/// </summary>
		private TreeViewItem item;
		private PointF mousePosition;
		private MouseButton mouseButton;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="TreeItemEventArgs"/> class.
		/// </summary>
		/// <param name="item">The item in question.</param>
		/// <param name="mouseButton">The mouse button that was pressed.</param>
		/// <param name="mousePosition">Current mouse (cursor) position.</param>
		public TreeItemEventArgs(TreeViewItem item, MouseButton mouseButton, PointF mousePosition)
		{
			// Stored as given; a null item is not rejected.
			this.item = item;
			this.mouseButton = mouseButton;
			this.mousePosition = mousePosition;
		}

		/// <summary>
		/// Gets the <see cref="TreeViewItem">TreeViewItem</see> in question.
		/// </summary>
		/// <value>The <see cref="TreeViewItem">TreeViewItem</see>.</value>
		public TreeViewItem Item
		{
			get { return item; }
		}

		/// <summary>
		/// Gets the mouse button that was pressed.
		/// </summary>
		/// <value>The mouse button.</value>
		public MouseButton MouseButton
		{
			get { return mouseButton; }
		}

		/// <summary>
		/// Gets current mouse (cursor) position.
		/// </summary>
		/// <value>The mouse position.</value>
		public PointF MousePosition
		{
			// Position is copied by value, since PointF is a struct.
			get { return mousePosition; }
		}
	}

}
