using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for the layer events.
	/// </summary>
	public class LayerEventArgs : EventArgs
	{
		#region Fields

		/// <summary>
		/// Both values are settable, so handlers can change them after construction.
		/// </summary>
		private Layer layer;
		private int index;

		#endregion 

		/// <summary>
		/// Initializes a new instance of the <see cref="LayerEventArgs"/> class.
		/// </summary>
		/// <param name="layer">The layer in question.</param>
		/// <param name="index">The layer index.</param>
		public LayerEventArgs(Layer layer, int index)
		{
			this.layer = layer;
			this.index = index;
		}

		/// <summary>
		/// Gets or sets the <see cref="Layer">Layer</see> in question.
		/// </summary>
		public Layer Layer
		{
			get { return layer; }
			set { layer = value; }
		}

		/// <summary>
		/// Gets or sets the layer index.
		/// </summary>
		public int Index
		{
			get { return index; }
			set { index = value; }
		}
	}
}
