/*
 * Chainable setters for OneWayLayout; each assigns one property and returns the same instance.
 */
using Obvebex.MindFusion.Diagramming.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout.Fluent
{
    public static class OneWayLayoutExtensions
    {
        public static T RoundedLinks<T>(this T oneWayLayout, bool value)
            where T : OneWayLayout
        {
            oneWayLayout.RoundedLinks = value;
            return oneWayLayout;
        }

        /// <summary>
        /// Orientation and NodeDistance return OneWayLayout itself, so a subclass's static type is
        /// lost after them, unlike after RoundedLinks.
        /// </summary>
        public static OneWayLayout Orientation(this OneWayLayout oneWayLayout, Orientation value)
        {
            oneWayLayout.Orientation = value;
            return oneWayLayout;
        }

        public static OneWayLayout NodeDistance(this OneWayLayout oneWayLayout, float value)
        {
            oneWayLayout.NodeDistance = value;
            return oneWayLayout;
        }
    }
}
