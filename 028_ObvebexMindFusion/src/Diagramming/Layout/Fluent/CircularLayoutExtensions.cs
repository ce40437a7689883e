/*
 * Chainable setters for CircularLayout: each assigns one property and returns the instance it was
 * given.
 */
using Obvebex.MindFusion.Diagramming.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout.Fluent
{
    public static class CircularLayoutExtensions
    {
        public static T Radius<T>(this T circularLayout, float value)
            where T : CircularLayout
        {
            circularLayout.Radius = value;
            return circularLayout;
        }

        /// <summary>
        /// The number of rounds is an int and is stored without a range check.
        /// </summary>
        public static T SiftingRounds<T>(this T circularLayout, int value)
            where T : CircularLayout
        {
            circularLayout.SiftingRounds = value;
            return circularLayout;
        }

        public static T AutoRadiusFactor<T>(this T circularLayout, float value)
            where T : CircularLayout
        {
            circularLayout.AutoRadiusFactor = value;
            return circularLayout;
        }

        /// <summary>
        /// Not generic, so it returns CircularLayout even when called on a subclass, and any later
        /// call in the chain sees only the base type.
        /// </summary>
        public static CircularLayout SplitGraph(this CircularLayout circularLayout, bool value)
        {
            circularLayout.SplitGraph = value;
            return circularLayout;
        }
    }
}
