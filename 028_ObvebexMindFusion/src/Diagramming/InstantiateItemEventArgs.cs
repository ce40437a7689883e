using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for the item instantiation events.
	/// </summary>
	public class InstantiateItemEventArgs : EventArgs
	{
		#region Fields

		/// <summary>
		/// Starts null; if no handler sets Item, the caller receives null for this class name.
		/// </summary>
		private DiagramItem item;
		private string itemClass;

		#endregion 

		/// <summary>
		/// Initializes a new instance of the <see cref="InstantiateItemEventArgs"/> class.
		/// </summary>
		/// <param name="itemClass">The item class in question.</param>
		public InstantiateItemEventArgs(string itemClass)
		{
			// ItemClass is fixed at construction; only Item can be changed by handlers.
			this.itemClass = itemClass;
			this.item = null;
		}

		/// <summary>
		/// Gets or sets the <see cref="DiagramItem">DiagramItem</see> returned by the event handler.
		/// </summary>
		public DiagramItem Item
		{
			get { return item; }
			set { item = value; }
		}

		/// <summary>
		/// Gets the item class name of the requested item.
		/// </summary>
		public string ItemClass
		{
			get { return itemClass; }
		}
	}
}
