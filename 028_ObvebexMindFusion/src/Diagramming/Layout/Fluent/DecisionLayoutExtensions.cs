/*
 * Chainable setters for DecisionLayout; each assigns one property and returns the same instance so
 * that calls can follow one another.
 */
using Obvebex.MindFusion.Diagramming.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout.Fluent
{
    public static class DecisionLayoutExtensions
    {
        /// <summary>
        /// Returns DecisionLayout rather than the caller's subclass type, unlike the generic
        /// setters below.
        /// </summary>
        public static DecisionLayout Orientation(this DecisionLayout decisionLayout, Orientation value)
        {
            decisionLayout.Orientation = value;
            return decisionLayout;
        }

        /// <summary>
        /// Stores the given node reference as is; null is not rejected here.
        /// </summary>
        public static T StartNode<T>(this T decisionLayout, DiagramNode value)
            where T : DecisionLayout
        {
            decisionLayout.StartNode = value;
            return decisionLayout;
        }

        /// <summary>
        /// The two padding setters are independent, so horizontal and vertical spacing can differ.
        /// </summary>
        public static T HorizontalPadding<T>(this T decisionLayout, float value)
            where T : DecisionLayout
        {
            decisionLayout.HorizontalPadding = value;
            return decisionLayout;
        }

        public static T VerticalPadding<T>(this T decisionLayout, float value)
            where T : DecisionLayout
        {
            decisionLayout.VerticalPadding = value;
            return decisionLayout;
        }

        public static T LinkPadding<T>(this T decisionLayout, float value)
            where T : DecisionLayout
        {
            decisionLayout.LinkPadding = value;
            return decisionLayout;
        }
    }
}
