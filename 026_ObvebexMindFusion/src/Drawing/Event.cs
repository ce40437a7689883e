namespace Obvebex.MindFusion.Drawing
{
	/// <summary>
	/// Represents a method that handles the BrushAdded event.
	/// </summary>
	public delegate void BrushAddedEventHandler(object sender, BrushEventArgs e);


	/// <summary>
	/// Represents a method that handles the BrushChanged event.
	/// </summary>
	public delegate void BrushChangedEventHandler(object sender, BrushEventArgs e);


	/// <summary>
	/// Represents a method that handles the BrushRemoved event.
	/// </summary>
	public delegate void BrushRemovedEventHandler(object sender, BrushEventArgs e);
}
