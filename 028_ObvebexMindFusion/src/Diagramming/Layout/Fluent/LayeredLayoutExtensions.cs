/*
 * Chainable setters for LayeredLayout. Each method assigns one property on the given instance and
 * returns that instance, so a layout can be configured in one expression before it runs. The
 * generic methods keep the static type of a LayeredLayout subclass through the chain. The
 * non-generic ones return LayeredLayout, after which only members visible on the base type apply.
 * No argument is validated here.
 */
using Obvebex.MindFusion.Diagramming.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout.Fluent
{
    public static class LayeredLayoutExtensions
    {
        /// <summary>
        /// Non-generic: returns LayeredLayout whatever subclass it is called on.
        /// </summary>
        public static LayeredLayout Orientation(this LayeredLayout layeredLayout, Orientation value)
        {
            layeredLayout.Orientation = value;
            return layeredLayout;
        }

        /// <summary>
        /// Direction is a separate type from Orientation and is set independently of it.
        /// </summary>
        public static T Direction<T>(this T layeredLayout, Direction value)
            where T : LayeredLayout
        {
            layeredLayout.Direction = value;
            return layeredLayout;
        }

        public static T LayerDistance<T>(this T layeredLayout, float value)
            where T : LayeredLayout
        {
            layeredLayout.LayerDistance = value;
            return layeredLayout;
        }

        /// <summary>
        /// Also non-generic, as are TimeLimit, Root, LinkPadding, StartNode and EndNode below.
        /// </summary>
        public static LayeredLayout NodeDistance(this LayeredLayout layeredLayout, float value)
        {
            layeredLayout.NodeDistance = value;
            return layeredLayout;
        }

        public static T SplitLayers<T>(this T layeredLayout, bool value)
            where T : LayeredLayout
        {
            layeredLayout.SplitLayers = value;
            return layeredLayout;
        }

        public static T LinksCompactFactor<T>(this T layeredLayout, float value)
            where T : LayeredLayout
        {
            layeredLayout.LinksCompactFactor = value;
            return layeredLayout;
        }

        /// <summary>
        /// Takes a long; int arguments widen implicitly.
        /// </summary>
        public static LayeredLayout TimeLimit(this LayeredLayout layeredLayout, long value)
        {
            layeredLayout.TimeLimit = value;
            return layeredLayout;
        }

        public static T SwapPairsIterations<T>(this T layeredLayout, int value)
            where T : LayeredLayout
        {
            layeredLayout.SwapPairsIterations = value;
            return layeredLayout;
        }

        /// <summary>
        /// The node reference is stored as given; null is not rejected here.
        /// </summary>
        public static LayeredLayout Root(this LayeredLayout layeredLayout, DiagramNode value)
        {
            layeredLayout.Root = value;
            return layeredLayout;
        }

        public static T IgnoreNodeSize<T>(this T layeredLayout, bool value)
            where T : LayeredLayout
        {
            layeredLayout.IgnoreNodeSize = value;
            return layeredLayout;
        }

        public static T EnableCustomLayers<T>(this T layeredLayout, bool value)
            where T : LayeredLayout
        {
            layeredLayout.EnableCustomLayers = value;
            return layeredLayout;
        }

        /// <summary>
        /// Takes the LayeredLayoutLinkType enum, which is distinct from the SpringLayoutLinkType
        /// used by the spring layout setters.
        /// </summary>
        public static T LinkType<T>(this T layeredLayout, LayeredLayoutLinkType value)
            where T : LayeredLayout
        {
            layeredLayout.LinkType = value;
            return layeredLayout;
        }

        public static LayeredLayout LinkPadding(this LayeredLayout layeredLayout, float value)
        {
            layeredLayout.LinkPadding = value;
            return layeredLayout;
        }

        public static T KeepRootPosition<T>(this T layeredLayout, bool value)
            where T : LayeredLayout
        {
            layeredLayout.KeepRootPosition = value;
            return layeredLayout;
        }

        public static T EnforceLinkFlow<T>(this T layeredLayout, bool value)
            where T : LayeredLayout
        {
            layeredLayout.EnforceLinkFlow = value;
            return layeredLayout;
        }

        public static T StraightenLongLinks<T>(this T layeredLayout, bool value)
            where T : LayeredLayout
        {
            layeredLayout.StraightenLongLinks = value;
            return layeredLayout;
        }

        public static T StableSort<T>(this T layeredLayout, bool value)
            where T : LayeredLayout
        {
            layeredLayout.StableSort = value;
            return layeredLayout;
        }

        /// <summary>
        /// StartNode and EndNode are separate assignments, so setting one leaves the other
        /// unchanged.
        /// </summary>
        public static LayeredLayout StartNode(this LayeredLayout layeredLayout, DiagramNode value)
        {
            layeredLayout.StartNode = value;
            return layeredLayout;
        }

        public static LayeredLayout EndNode(this LayeredLayout layeredLayout, DiagramNode value)
        {
            layeredLayout.EndNode = value;
            return layeredLayout;
        }

        /// <summary>
        /// Flags like this one overwrite earlier values, so the last call in a chain decides.
        /// </summary>
        public static T KeepLinkShapes<T>(this T layeredLayout, bool value)
            where T : LayeredLayout
        {
            layeredLayout.KeepLinkShapes = value;
            return layeredLayout;
        }
    }
}
