/*
 * Chainable setters for OrthogonalRouter; each writes one property and returns the same router so
 * the calls can be strung together. Most grid and spacing setters return OrthogonalRouter itself,
 * while the generic ones keep the caller's subclass type. No value is checked here.
 */
using Obvebex.MindFusion.Diagramming.Layout;

namespace Obvebex.MindFusion.Diagramming.Layout.Fluent
{
    public static class OrthogonalRouterExtensions
    {
        /// <summary>
        /// Generic, so on a subclass the returned type stays the subclass.
        /// </summary>
        public static T BendDistance<T>(this T orthogonalRouter, float value)
            where T : OrthogonalRouter
        {
            orthogonalRouter.BendDistance = value;
            return orthogonalRouter;
        }

        /// <summary>
        /// Returns OrthogonalRouter, so calls after it in a chain see only the base type.
        /// </summary>
        public static OrthogonalRouter GridSize(this OrthogonalRouter orthogonalRouter, float value)
        {
            orthogonalRouter.GridSize = value;
            return orthogonalRouter;
        }

        /// <summary>
        /// The seed is stored as given; no value is reserved or checked here.
        /// </summary>
        public static OrthogonalRouter RandomSeed(this OrthogonalRouter orthogonalRouter, int value)
        {
            orthogonalRouter.RandomSeed = value;
            return orthogonalRouter;
        }

        public static OrthogonalRouter Orientation(this OrthogonalRouter orthogonalRouter, Orientation value)
        {
            orthogonalRouter.Orientation = value;
            return orthogonalRouter;
        }

        /// <summary>
        /// Direction and Orientation are separate properties, each set by its own call.
        /// </summary>
        public static OrthogonalRouter Direction(this OrthogonalRouter orthogonalRouter, Direction value)
        {
            orthogonalRouter.Direction = value;
            return orthogonalRouter;
        }

        public static OrthogonalRouter LayerDistance(this OrthogonalRouter orthogonalRouter, float value)
        {
            orthogonalRouter.LayerDistance = value;
            return orthogonalRouter;
        }

        public static OrthogonalRouter NodeDistance(this OrthogonalRouter orthogonalRouter, float value)
        {
            orthogonalRouter.NodeDistance = value;
            return orthogonalRouter;
        }

        /// <summary>
        /// The flag is stored as passed; a later call in the chain replaces it.
        /// </summary>
        public static T PutEndPointsAtNodeBorders<T>(this T orthogonalRouter, bool value)
            where T : OrthogonalRouter
        {
            orthogonalRouter.PutEndPointsAtNodeBorders = value;
            return orthogonalRouter;
        }

        /// <summary>
        /// The type is written with its full name here, so it refers to the Orientation in
        /// Obvebex.MindFusion.Diagramming.
        /// </summary>
        public static T StartOrientation<T>(this T orthogonalRouter, Obvebex.MindFusion.Diagramming.Orientation value)
            where T : OrthogonalRouter
        {
            orthogonalRouter.StartOrientation = value;
            return orthogonalRouter;
        }

        /// <summary>
        /// Uses the same fully qualified Orientation as StartOrientation and sets the end
        /// independently of the start.
        /// </summary>
        public static T EndOrientation<T>(this T orthogonalRouter, Obvebex.MindFusion.Diagramming.Orientation value)
            where T : OrthogonalRouter
        {
            orthogonalRouter.EndOrientation = value;
            return orthogonalRouter;
        }
    }
}
