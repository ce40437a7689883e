namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Defines properties of a diagram tree layout.
	/// </summary>
	static class TreeLayoutDefaults
	{
	    /// <summary>
	    /// Default gaps between tree levels and between sibling nodes.
	    /// </summary>
	    public const float LevelDistance = 10;
	    public const float NodeDistance = 10;
	}
}
