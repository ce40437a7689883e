using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for node events.
	/// </summary>
	public class DiagramNodeEventArgs : EventArgs
	{
		#region Fields

		private DiagramNode node;
		/// <summary>
		/// -1 when no index is known, as set by the single-node constructor.
		/// </summary>
		private int index;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="DiagramNodeEventArgs"/> class.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="index">The node index.</param>
		public DiagramNodeEventArgs(DiagramNode node, int index)
		{
			this.node = node;
			this.index = index;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DiagramNodeEventArgs"/> class.
		/// </summary>
		/// <param name="node">The node.</param>
		public DiagramNodeEventArgs(DiagramNode node)
			: this(node, -1)
		{
		}

		/// <summary>
		/// Gets the <see cref="DiagramNode">DiagramNode</see> in question.
		/// </summary>
		/// <value>The node.</value>
		public DiagramNode Node
		{
			get { return node; }
		}

		/// <summary>
		/// Gets or sets the <see cref="DiagramNode">DiagramNode</see> index.
		/// </summary>
		/// <value>The node index.</value>
		public int Index
		{
			// Settable so the raiser can fill the index in after construction.
			get { return index; }
			set { index = value; }
		}
	}
}
