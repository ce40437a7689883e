using System.Drawing;

using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Diagramming.Manipulators
{
	/// <summary>
	/// Contains the arguments passed to handlers of the button drawing event.
	/// </summary>
	public class DrawButtonEventArgs : DrawManipulatorEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DrawButtonEventArgs"/> class.
		/// </summary>
		public DrawButtonEventArgs( IGraphics graphics, Manipulator manipulator,
			RectangleF bounds, ButtonState state )
			: base(graphics, manipulator, bounds)
		{
			// This is the state at the moment of drawing, so handlers can pick their look without
			// access to the protected State property.
			this.state = state;
		}

		#region Fields

		private ButtonState state;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the current state of the button.
		/// </summary>
		public ButtonState State
		{
			get { return this.state; }
		}

		#endregion
	}
}
