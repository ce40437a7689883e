namespace Obvebex.MindFusion.Diagramming.Layout
{
	/// <summary>
	/// Defines properties of diagram top-down and bottom-up layouts.
	/// </summary>
	static class OneWayLayoutDefaults
	{
	    /// <summary>
	    /// Default gap between adjacent nodes.
	    /// </summary>
	    public const float NodeDistance = 20;
	}
}
