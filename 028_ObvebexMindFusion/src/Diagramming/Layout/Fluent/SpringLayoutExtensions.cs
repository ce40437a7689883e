/*
 * Chainable setters for SpringLayout: each assigns one property on the given layout and returns
 * that same layout, so settings can be chained. The generic methods keep the caller's subclass
 * type, while several others return SpringLayout itself. No value is checked here.
 */
using Obvebex.MindFusion.Diagramming.Layout;
using System.Drawing;
using Obvebex.MindFusion.Layout;
using Obvebex.MindFusion.Layout.Layout3D;

namespace Obvebex.MindFusion.Diagramming.Layout.Fluent
{
    public static class SpringLayoutExtensions
    {
        /// <summary>
        /// Stretch and RepulsionFactor take double, so float and int arguments widen without a
        /// cast.
        /// </summary>
        public static T Stretch<T>(this T springLayout, double value)
            where T : SpringLayout
        {
            springLayout.Stretch = value;
            return springLayout;
        }

        /// <summary>
        /// The iteration count is an int and is stored as passed.
        /// </summary>
        public static T IterationCount<T>(this T springLayout, int value)
            where T : SpringLayout
        {
            springLayout.IterationCount = value;
            return springLayout;
        }

        /// <summary>
        /// Returns SpringLayout, so from here a chain on a subclass continues with the base type.
        /// </summary>
        public static SpringLayout NodeDistance(this SpringLayout springLayout, float value)
        {
            springLayout.NodeDistance = value;
            return springLayout;
        }

        public static T MinimizeCrossings<T>(this T springLayout, bool value)
            where T : SpringLayout
        {
            springLayout.MinimizeCrossings = value;
            return springLayout;
        }

        public static T EnableClusters<T>(this T springLayout, bool value)
            where T : SpringLayout
        {
            springLayout.EnableClusters = value;
            return springLayout;
        }

        public static SpringLayout SplitGraph(this SpringLayout springLayout, bool value)
        {
            springLayout.SplitGraph = value;
            return springLayout;
        }

        public static T RepulsionFactor<T>(this T springLayout, double value)
            where T : SpringLayout
        {
            springLayout.RepulsionFactor = value;
            return springLayout;
        }

        /// <summary>
        /// RandomSeed and Randomize are separate properties, each set by its own call.
        /// </summary>
        public static SpringLayout RandomSeed(this SpringLayout springLayout, int value)
        {
            springLayout.RandomSeed = value;
            return springLayout;
        }

        public static SpringLayout Randomize(this SpringLayout springLayout, bool value)
        {
            springLayout.Randomize = value;
            return springLayout;
        }

        /// <summary>
        /// RectangleF is a struct, so the layout keeps a copy of the area passed in.
        /// </summary>
        public static SpringLayout LayoutArea(this SpringLayout springLayout, RectangleF value)
        {
            springLayout.LayoutArea = value;
            return springLayout;
        }

        public static T LayoutMethod<T>(this T springLayout, SpringLayoutMethod value)
            where T : SpringLayout
        {
            springLayout.LayoutMethod = value;
            return springLayout;
        }

        public static SpringLayout Root(this SpringLayout springLayout, DiagramNode value)
        {
            springLayout.Root = value;
            return springLayout;
        }

        /// <summary>
        /// Layout3D and Surface are set independently; setting one does not change the other.
        /// </summary>
        public static T Layout3D<T>(this T springLayout, bool value)
            where T : SpringLayout
        {
            springLayout.Layout3D = value;
            return springLayout;
        }

        public static T Surface<T>(this T springLayout, Surface value)
            where T : SpringLayout
        {
            springLayout.Surface = value;
            return springLayout;
        }

        /// <summary>
        /// Takes SpringLayoutLinkType, which is distinct from the LayeredLayoutLinkType enum of the
        /// layered setters.
        /// </summary>
        public static T LinkType<T>(this T springLayout, SpringLayoutLinkType value)
            where T : SpringLayout
        {
            springLayout.LinkType = value;
            return springLayout;
        }
    }
}
