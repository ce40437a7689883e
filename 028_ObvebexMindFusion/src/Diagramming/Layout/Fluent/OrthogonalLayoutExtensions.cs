/*
 * Chainable setters for OrthogonalLayout: each assigns one property and returns the instance it
 * was called on.
 */
using Obvebex.MindFusion.Diagramming.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout.Fluent
{
    public static class OrthogonalLayoutExtensions
    {
        /// <summary>
        /// Generic, like the other setters here except Padding, so the caller's subclass type
        /// carries on to the next call.
        /// </summary>
        public static T Directed<T>(this T orthogonalLayout, bool value)
            where T : OrthogonalLayout
        {
            orthogonalLayout.Directed = value;
            return orthogonalLayout;
        }

        public static T Refine<T>(this T orthogonalLayout, bool value)
            where T : OrthogonalLayout
        {
            orthogonalLayout.Refine = value;
            return orthogonalLayout;
        }

        /// <summary>
        /// Returns OrthogonalLayout, so a chain started on a subclass continues with the base type.
        /// </summary>
        public static OrthogonalLayout Padding(this OrthogonalLayout orthogonalLayout, float value)
        {
            orthogonalLayout.Padding = value;
            return orthogonalLayout;
        }

        /// <summary>
        /// The lane size is a float and is stored without a range check.
        /// </summary>
        public static T MinLaneSize<T>(this T orthogonalLayout, float value)
            where T : OrthogonalLayout
        {
            orthogonalLayout.MinLaneSize = value;
            return orthogonalLayout;
        }

        public static T MinimizeLinkBends<T>(this T orthogonalLayout, bool value)
            where T : OrthogonalLayout
        {
            orthogonalLayout.MinimizeLinkBends = value;
            return orthogonalLayout;
        }
    }
}
