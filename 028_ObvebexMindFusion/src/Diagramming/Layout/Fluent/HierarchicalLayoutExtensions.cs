/*
 * Chainable setters for HierarchicalLayout; each assigns one property and returns the same
 * instance.
 */
using Obvebex.MindFusion.Diagramming.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout.Fluent
{
    public static class HierarchicalLayoutExtensions
    {
        /// <summary>
        /// Returns HierarchicalLayout, not the caller's subclass type, unlike LevelDistance and
        /// LinkBendFactor below.
        /// </summary>
        public static HierarchicalLayout Orientation(this HierarchicalLayout hierarchicalLayout, Orientation value)
        {
            hierarchicalLayout.Orientation = value;
            return hierarchicalLayout;
        }

        public static T LevelDistance<T>(this T hierarchicalLayout, float value)
            where T : HierarchicalLayout
        {
            hierarchicalLayout.LevelDistance = value;
            return hierarchicalLayout;
        }

        /// <summary>
        /// The factor is a float and is stored without a range check.
        /// </summary>
        public static T LinkBendFactor<T>(this T hierarchicalLayout, float value)
            where T : HierarchicalLayout
        {
            hierarchicalLayout.LinkBendFactor = value;
            return hierarchicalLayout;
        }
    }
}
