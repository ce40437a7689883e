using System;
using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for item drawing events.
	/// </summary>
	public class DrawItemEventArgs : EventArgs
	{
		#region Fields

		/// <summary>
		/// Both fields are set only in the constructor and exposed read-only.
		/// </summary>
		private IGraphics graphics;
		private DiagramItem item;

		#endregion 

		/// <summary>
		/// Initializes a new instance of the <see cref="DrawItemEventArgs"/> class.
		/// </summary>
		/// <param name="graphics">The graphics.</param>
		/// <param name="item">The item.</param>
		public DrawItemEventArgs(IGraphics graphics, DiagramItem item)
		{
			this.graphics = graphics;
			this.item = item;
		}

		/// <summary>
		/// Gets the <see cref="IGraphics">Graphics</see> that is used for drawing in the Diagram.
		/// </summary>
		public IGraphics Graphics
		{
			// The graphics object is handed over as given; this class does not own or release it.
			get { return graphics; }
		}

		/// <summary>
		/// Gets the <see cref="DiagramItem">DiagramItem</see> that triggered the painting of the cache image overlay.
		/// </summary>
		public DiagramItem Item
		{
			get { return item; }
		}

	}
}
