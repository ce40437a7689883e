/*
 * Chainable setters for FlowchartLayout; each writes one property and hands back the same object.
 */
using Obvebex.MindFusion.Diagramming.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout.Fluent
{
    public static class FlowchartLayoutExtensions
    {
        /// <summary>
        /// This method, Orientation and LinkPadding are not generic and return FlowchartLayout, so
        /// after them a chain on a subclass continues with the base type.
        /// </summary>
        public static FlowchartLayout SplitGraph(this FlowchartLayout flowchartLayout, bool value)
        {
            flowchartLayout.SplitGraph = value;
            return flowchartLayout;
        }

        public static FlowchartLayout Orientation(this FlowchartLayout flowchartLayout, Orientation value)
        {
            flowchartLayout.Orientation = value;
            return flowchartLayout;
        }

        /// <summary>
        /// Generic, so the caller's subclass type survives into the next call of the chain.
        /// </summary>
        public static T BranchPadding<T>(this T flowchartLayout, float value)
            where T : FlowchartLayout
        {
            flowchartLayout.BranchPadding = value;
            return flowchartLayout;
        }

        public static FlowchartLayout LinkPadding(this FlowchartLayout flowchartLayout, float value)
        {
            flowchartLayout.LinkPadding = value;
            return flowchartLayout;
        }

        public static T NodeDistance<T>(this T flowchartLayout, float value)
            where T : FlowchartLayout
        {
            flowchartLayout.NodeDistance = value;
            return flowchartLayout;
        }

        /// <summary>
        /// The flag is stored as passed; calling it twice keeps the last value.
        /// </summary>
        public static T IgnoreRepeatingLinks<T>(this T flowchartLayout, bool value)
            where T : FlowchartLayout
        {
            flowchartLayout.IgnoreRepeatingLinks = value;
            return flowchartLayout;
        }
    }
}
