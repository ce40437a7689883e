/*
 * A single chainable setter that assigns FractalLayout's Root node and returns the same layout
 * instance.
 */
using Obvebex.MindFusion.Diagramming.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout.Fluent
{
    public static class FractalLayoutExtensions
    {
        public static FractalLayout Root(this FractalLayout fractalLayout, DiagramNode value)
        {
            fractalLayout.Root = value;
            return fractalLayout;
        }
    }
}
