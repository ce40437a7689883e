namespace Obvebex.MindFusion.Mapping
{
	/// <summary>
	/// Defines an interface of a canvas with color palette.
	/// </summary>
	public interface ICanvasWithPalette<TColor> : ICanvas
	{
		/// <summary>
		/// Gets or sets color palette used by this canvas.
		/// </summary>
		IPalette<TColor> Palette { get; set; }
	}

	/// <summary>
	/// Color palette use for rendering of vector maps.
	/// </summary>
	public interface IPalette<TColor>
	{
		/// <summary>
		/// Gets color of map area of specified color.
		/// </summary>
		TColor[] FillColors { get; set; }

		/// <summary>
		/// Gets color of map shapes.
		/// </summary>
		TColor LineColor { get; set; }

		/// <summary>
		/// Gets color of highlighted shapes.
		/// </summary>
		TColor HighlightColor { get; set; }
	}
}
