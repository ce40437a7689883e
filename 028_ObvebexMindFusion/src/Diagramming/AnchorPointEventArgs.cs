using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for anchor point events.
	/// </summary>
	public class AnchorPointEventArgs : EventArgs
	{
		#region Fields

		private DiagramLink link;
		/// <summary>
		/// Both indices are stored as given and never range-checked here.
		/// </summary>
		private int oldAnchorIndex;
		private int newAnchorIndex;

		#endregion 

		/// <summary>
		/// Initializes a new instance of the <see cref="AnchorPointEventArgs"/> class.
		/// </summary>
		/// <param name="link">The diagram link in question.</param>
		/// <param name="oldAnchorIndex">The old connection point index.</param>
		/// <param name="newAnchorIndex">The new connection point index.</param>
		public AnchorPointEventArgs(DiagramLink link, int oldAnchorIndex, int newAnchorIndex)
		{
			// The link is stored as given; null is not rejected.
			this.link = link;
			this.oldAnchorIndex = oldAnchorIndex;
			this.newAnchorIndex = newAnchorIndex;
		}

		/// <summary>
		/// Gets the <see cref="DiagramLink">DiagramLink</see> in question.
		/// </summary>
		public DiagramLink Link
		{
			get { return link; }
		}

		/// <summary>
		/// Gets the old connection point index.
		/// </summary>
		public int OldAnchorIndex
		{
			get { return oldAnchorIndex; }
		}

		/// <summary>
		/// Gets the new connection point index.
		/// </summary>
		public int NewAnchorIndex
		{
			get { return newAnchorIndex; }
		}
	}
}
