/*
 * Compile-time defaults for several layout algorithms, grouped in one internal static class per
 * layout, plus the public Direction enum. Being const, each value is compiled into the code that
 * uses it.
 */
namespace Obvebex.MindFusion.Diagramming.Layout
{
	internal static class AnnealLayoutDefaults
	{
		/// <summary>
		/// CrossingLinksCost (120000) is eight times NodeLinkCrossingCost (15000), and
		/// DistributionFactor (40000) is twice NodeLinkDistFactor (20000).
		/// </summary>
		public const double DistributionFactor = 40000;
		public const double BoundaryFactor = 3000;
		public const double LinkLengthFactor = 0.25;
		public const double NodeLinkDistFactor = 20000;
		public const double CrossingLinksCost = 120000;
		public const double NodeLinkCrossingCost = 15000;
	}

	internal static class CascadeLayoutDefaults
	{
		public const float Padding = 15f;
	}

	internal static class CircularLayoutDefaults
	{
		public const float Radius = 60f;
	}

	internal static class DecisionLayoutDefaults
	{
		public const float HorizontalPadding = 15f;
		public const float VerticalPadding = 15f;
		public const float LinkPadding = 2f;
	}

	/// <summary>
	/// Straight is 0, so it is the default of an unset Direction field.
	/// </summary>
	public enum Direction
	{
		Straight,
		Reversed
	}

	internal static class FlowChartLayoutDefaults
	{
		public const float BranchPadding = 12f;
		public const float LinkPadding = 4f;
		public const float NodeDistance = 20f;
	}

	internal static class GridLayoutDefaults
	{
		public const float GridSize = 25f;
	}
}
