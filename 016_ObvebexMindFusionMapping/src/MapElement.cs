namespace Obvebex.MindFusion.Mapping
{
    /// <summary>
    /// Represents the base class for map elements.
    /// </summary>
    public abstract class MapElement
    {
        /// <summary>
        /// Draws the map element on the specified canvas.
        /// </summary>
        /// <param name="canvas">Destination canvas.</param>
        protected internal abstract void Draw(ICanvas canvas);

        /// <summary>
        /// Tests whether the specified point hits the shape.
        /// </summary>
        /// <param name="point">The test point.</param>
        /// <param name="transform">Transform to be applied to the test point.</param>
        /// <returns>True if the point hits the shape, otherwise false.</returns>
        protected internal abstract bool HitTest(Point point, ITransform transform);

        /// <summary>
        /// Highlights the shape by drawing with markers.
        /// </summary>
        /// <param name="canvas">Destination canvas.</param>
        protected internal virtual void Highlight(ICanvas canvas)
        {
        }

        /// <summary>
        /// Draws the text on the map.
        /// </summary>
        /// <param name="canvas">Destination canvas.</param>
        protected internal virtual void DrawLabel(ICanvas canvas)
        {
        }

        /// <summary>
        /// Gets or sets the Label object associated with the map element.
        /// </summary>
        public Label Label { get; set; }
    }
}
