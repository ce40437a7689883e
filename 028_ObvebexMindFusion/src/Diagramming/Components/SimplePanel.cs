using System;
using System.Drawing;
using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Diagramming.Components
{
    /// <summary>
	/// Represents a panel, which occupies all available space and arranges its subcomponents by the settings of their alignments.
	/// </summary>
	public class SimplePanel : ContainerComponent
	{
		/// <summary>
		/// Creates a new instance of the class.
		/// </summary>
		public SimplePanel()
		{
		}

        /// <summary>
        /// Arranges the subcomponents in the specified space.
        /// </summary>
        /// <param name="availableSpace">Available space.</param>
        /// <param name="graphics">Graphics object.</param>
        public override void ArrangeComponents(RectangleF availableSpace, IGraphics graphics)
        {
            // Children are laid out in local coordinates starting at (0,0), not at the panel's own
            // position.
            RectangleF bounds = new RectangleF(new PointF(0, 0), availableSpace.Size);

            foreach (ComponentBase component in this.Components)
                component.Bounds = component.CalcBounds(bounds, graphics);

            base.ArrangeComponents(availableSpace, graphics);
        }

        /// <summary>
        /// Calculates and returns the size, which this component would like to take in the specified available 
        /// space and occupy during arrangement (if this component has HorzAlignment or VertAlignment different
        /// than Stretch).
        /// </summary>
        /// <param name="availableSize">Space, available for this component.</param>
        /// <param name="graphics">Graphics object.</param>
        public override SizeF GetDesiredSize(SizeF availableSize, IGraphics graphics)
        {
            float width = 0;
            float height = 0;

            for (int i = 0; i < Components.Count; ++i)
            {
                ComponentBase component = Components[i];

                // The desired size is the largest child size along each axis, so children overlap
                // rather than stack; with no children it is 0 by 0.
                SizeF sz = component.GetDesiredSize(availableSize, graphics);

                width = Math.Max(width, sz.Width);
                height = Math.Max(height, sz.Height);
            }

            // An explicit Width or Height replaces the measured size along that axis; NaN means
            // unset.
            if (!float.IsNaN(this.Width))
                width = this.Width;

            if (!float.IsNaN(this.Height))
                height = this.Height;

            return new SizeF(width, height);
        }
	}
}
