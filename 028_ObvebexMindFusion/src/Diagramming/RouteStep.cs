/*
 * Describes one route step as a kind plus an optional amount.
 */
namespace Obvebex.MindFusion.Diagramming
{
    public class RouteStep
    {
        internal RouteStepKind kind;
        internal float amount;        

        /// <summary>
        /// Leaves amount at its default of zero.
        /// </summary>
        public RouteStep(RouteStepKind kind)
        {
            this.kind = kind;
        }

        public RouteStep(RouteStepKind kind, float amount)
        {
            this.kind = kind;
            this.amount = amount;
        }        
    }    
}
