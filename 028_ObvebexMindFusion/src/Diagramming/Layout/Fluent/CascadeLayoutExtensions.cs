/*
 * Chainable setters for CascadeLayout's orientation and padding; each assigns the property and
 * returns the same instance, typed as the caller's CascadeLayout subclass.
 */
using Obvebex.MindFusion.Diagramming.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout.Fluent
{
    public static class CascadeLayoutExtensions
    {
        public static T Orientation<T>(this T cascadeLayout, Orientation value)
            where T : CascadeLayout
        {
            cascadeLayout.Orientation = value;
            return cascadeLayout;
        }

        public static T Padding<T>(this T cascadeLayout, float value)
            where T : CascadeLayout
        {
            cascadeLayout.Padding = value;
            return cascadeLayout;
        }
    }
}
