/*
 * Chainable setters for GridLayout: each assigns one property and returns the instance it
 * received. Some return GridLayout itself, while the generic ones keep the caller's subclass type
 * through the chain. No argument is checked here.
 */
using Obvebex.MindFusion.Diagramming.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout.Fluent
{
    public static class GridLayoutExtensions
    {
        /// <summary>
        /// Returns GridLayout, so when the chain starts on a subclass the following calls see the
        /// base type.
        /// </summary>
        public static GridLayout StartNode(this GridLayout gridLayout, DiagramNode value)
        {
            gridLayout.StartNode = value;
            return gridLayout;
        }

        public static T EndNode<T>(this T gridLayout, DiagramNode value)
            where T : GridLayout
        {
            gridLayout.EndNode = value;
            return gridLayout;
        }

        public static T Iterations<T>(this T gridLayout, int value)
            where T : GridLayout
        {
            gridLayout.Iterations = value;
            return gridLayout;
        }

        /// <summary>
        /// GridSize is a float; no check for zero or negative values is made here.
        /// </summary>
        public static T GridSize<T>(this T gridLayout, float value)
            where T : GridLayout
        {
            gridLayout.GridSize = value;
            return gridLayout;
        }

        public static T RandomSeed<T>(this T gridLayout, int value)
            where T : GridLayout
        {
            gridLayout.RandomSeed = value;
            return gridLayout;
        }

        public static GridLayout SplitGraph(this GridLayout gridLayout, bool value)
        {
            gridLayout.SplitGraph = value;
            return gridLayout;
        }

        /// <summary>
        /// Stores the node reference as given, null included, and returns the base GridLayout type.
        /// </summary>
        public static GridLayout Root(this GridLayout gridLayout, DiagramNode value)
        {
            gridLayout.Root = value;
            return gridLayout;
        }

        public static T UseLongestPath<T>(this T gridLayout, bool value)
            where T : GridLayout
        {
            gridLayout.UseLongestPath = value;
            return gridLayout;
        }

        /// <summary>
        /// The limit is a long, so int arguments widen implicitly.
        /// </summary>
        public static T TimeLimit<T>(this T gridLayout, long value)
            where T : GridLayout
        {
            gridLayout.TimeLimit = value;
            return gridLayout;
        }
    }
}
