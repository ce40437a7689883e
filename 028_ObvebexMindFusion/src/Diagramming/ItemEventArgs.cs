using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for the item events.
	/// </summary>
	public class ItemEventArgs : EventArgs
	{
		#region Fields

		private DiagramItem item;
		/// <summary>
		/// -1 means no index is known until the raiser calls SetIndex.
		/// </summary>
		private int index;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ItemEventArgs"/> class.
		/// </summary>
		/// <param name="item">The item.</param>
		public ItemEventArgs(DiagramItem item)
		{
			this.item = item;
			index = -1;
		}

		/// <summary>
		/// Lets the raiser reuse one instance for several items instead of allocating per item.
		/// </summary>
		internal void SetItem(DiagramItem newItem)
		{
			item = newItem;
		}

		/// <summary>
		/// Index stays -1 unless this is called, so handlers should treat -1 as no index.
		/// </summary>
		internal void SetIndex(int newIndex)
		{
			index = newIndex;
		}

		/// <summary>
		/// Gets the <see cref="DiagramItem">DiagramItems</see> in question.
		/// </summary>
		public DiagramItem Item
		{
			get { return item; }
		}

		/// <summary>
		/// Gets the <see cref="DiagramNode">DiagramNode</see> index.
		/// </summary>
		public int Index
		{
			get { return index; }
		}
	}
}
