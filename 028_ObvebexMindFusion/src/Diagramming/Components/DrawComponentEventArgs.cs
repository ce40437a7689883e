using System.Drawing;
using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Diagramming.Components
{
	/// <summary>
	/// Provides information for the event raised when a component is drawn.
	/// </summary>
	public class DrawComponentEventArgs : ComponentEventArgs
	{
		/// <summary>
		/// Stored as given, without a null check; the Graphics property returns this same
		/// reference.
		/// </summary>
		private IGraphics graphics;
        /// <summary>
		/// Initializes a new instance of the DrawComponentEventArgs class.
		/// </summary>
		/// <param name="graphics">The graphics context that is drawing the component.</param>
		/// <param name="component">The component that is drawn.</param>
		public DrawComponentEventArgs(IGraphics graphics, ComponentBase component) : base(component)
		{
			this.graphics = graphics;
		}


		/// <summary>
		/// Gets the graphics context that draws the component.
		/// </summary>
		/// <value>The graphics context that draws the component.</value>
		public IGraphics Graphics
		{
			get
			{
				return this.graphics;
			}
		}
	}
}
