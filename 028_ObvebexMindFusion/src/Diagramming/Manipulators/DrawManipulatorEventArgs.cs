using System;
using System.Drawing;

using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Diagramming.Manipulators
{
	/// <summary>
	/// Contains the arguments passed to handlers of manipulator drawing events.
	/// </summary>
	public class DrawManipulatorEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DrawManipulatorEventArgs"/> class.
		/// </summary>
		public DrawManipulatorEventArgs( IGraphics graphics, Manipulator manipulator, RectangleF bounds )
		{
			// The event args only capture these values; the bounds are a copy made for this one
			// draw call.
			this.graphics = graphics;
			this.manipulator = manipulator;
			this.bounds = bounds;
		}

		#region Fields

		private IGraphics graphics;
		private Manipulator manipulator;
		private RectangleF bounds;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the graphics surface to draw on.
		/// </summary>
		public IGraphics Graphics
		{
			get { return this.graphics; }
		}

		/// <summary>
		/// Gets the manipulator being drawn.
		/// </summary>
		public Manipulator Manipulator
		{
			get { return this.manipulator; }
		}

		/// <summary>
		/// Gets the manipulator bounds in diagram coordinates.
		/// </summary>
		public RectangleF Bounds
		{
			get { return this.bounds; }
		}

		#endregion
	}
}
