/*
 * Fluent setters for AnnealLayout: each method writes one property on the instance it was called
 * on and returns that same instance, so settings can be chained in one expression. All methods are
 * generic over T constrained to AnnealLayout, so a chain begun on a subclass keeps its static type
 * and its own members. No value is checked or converted on the way.
 */
using Obvebex.MindFusion.Diagramming.Layout;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming.Layout.Fluent
{
    public static class AnnealLayoutExtensions
    {
        /// <summary>
        /// The node reference is stored as given, null included.
        /// </summary>
        public static T Root<T>(this T annealLayout, DiagramNode value)
            where T : AnnealLayout
        {
            annealLayout.Root = value;
            return annealLayout;
        }

        /// <summary>
        /// The factor and cost settings take double, so float or int arguments widen without a
        /// cast.
        /// </summary>
        public static T DistributionFactor<T>(this T annealLayout, double value)
            where T : AnnealLayout
        {
            annealLayout.DistributionFactor = value;
            return annealLayout;
        }

        public static T BoundaryFactor<T>(this T annealLayout, double value)
            where T : AnnealLayout
        {
            annealLayout.BoundaryFactor = value;
            return annealLayout;
        }

        public static T LinkLengthFactor<T>(this T annealLayout, double value)
            where T : AnnealLayout
        {
            annealLayout.LinkLengthFactor = value;
            return annealLayout;
        }

        public static T CrossingLinksCost<T>(this T annealLayout, double value)
            where T : AnnealLayout
        {
            annealLayout.CrossingLinksCost = value;
            return annealLayout;
        }

        public static T NodeLinkCrossingCost<T>(this T annealLayout, double value)
            where T : AnnealLayout
        {
            annealLayout.NodeLinkCrossingCost = value;
            return annealLayout;
        }

        public static T NodeLinkDistFactor<T>(this T annealLayout, double value)
            where T : AnnealLayout
        {
            annealLayout.NodeLinkDistFactor = value;
            return annealLayout;
        }

        /// <summary>
        /// Takes a double like the cost settings. A chain may set it before or after
        /// TemperatureScale, since each call only assigns.
        /// </summary>
        public static T InitialTemperature<T>(this T annealLayout, double value)
            where T : AnnealLayout
        {
            annealLayout.InitialTemperature = value;
            return annealLayout;
        }

        public static T TemperatureScale<T>(this T annealLayout, double value)
            where T : AnnealLayout
        {
            annealLayout.TemperatureScale = value;
            return annealLayout;
        }

        /// <summary>
        /// Takes int, so a double argument needs an explicit cast.
        /// </summary>
        public static T IterationsPerStage<T>(this T annealLayout, int value)
            where T : AnnealLayout
        {
            annealLayout.IterationsPerStage = value;
            return annealLayout;
        }

        public static T Stages<T>(this T annealLayout, int value)
            where T : AnnealLayout
        {
            annealLayout.Stages = value;
            return annealLayout;
        }

        public static T ApproximateLinkLength<T>(this T annealLayout, bool value)
            where T : AnnealLayout
        {
            annealLayout.ApproximateLinkLength = value;
            return annealLayout;
        }

        /// <summary>
        /// RectangleF is a struct, so the layout keeps a copy, and later changes to the caller's
        /// rectangle do not reach it.
        /// </summary>
        public static T LayoutArea<T>(this T annealLayout, RectangleF value)
            where T : AnnealLayout
        {
            annealLayout.LayoutArea = value;
            return annealLayout;
        }

        /// <summary>
        /// Unlike the factors above, this ratio is a float, so a double argument needs a cast.
        /// </summary>
        public static T WidthHeightRatio<T>(this T annealLayout, float value)
            where T : AnnealLayout
        {
            annealLayout.WidthHeightRatio = value;
            return annealLayout;
        }

        /// <summary>
        /// This flag and the two below each overwrite the previous value; the last call in a chain
        /// wins.
        /// </summary>
        public static T Randomize<T>(this T annealLayout, bool value)
            where T : AnnealLayout
        {
            annealLayout.Randomize = value;
            return annealLayout;
        }

        public static T SplitGraph<T>(this T annealLayout, bool value)
            where T : AnnealLayout
        {
            annealLayout.SplitGraph = value;
            return annealLayout;
        }

        public static T GatherStatistics<T>(this T annealLayout, bool value)
            where T : AnnealLayout
        {
            annealLayout.GatherStatistics = value;
            return annealLayout;
        }
    }
}
