namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Defines properties of a diagram layered layout.
	/// </summary>
	static class LayeredLayoutDefaults
	{
	    /// <summary>
	    /// Default gap between layers, and between nodes within a layer.
	    /// </summary>
	    public const float LayerDistance = 25;
	    public const float NodeDistance = 20;
	}
}
