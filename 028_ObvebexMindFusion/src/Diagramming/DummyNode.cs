using System.Drawing;
using System.Drawing.Drawing2D;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Common;

namespace Obvebex.MindFusion.Diagramming
{
	public class DummyNode : DiagramNode
	{
		/// <summary>
		/// Initializes a new instance of the DummyNode class.
		/// </summary>
		/// <param name="parent">The diagram the node belongs to.</param>
		public DummyNode(Diagram parent) : base(parent)
		{
		}

        public override void Draw(IGraphics graphics, RenderOptions options)
        {
            // This node is never visible, so do nothing here...
        }
        public override void DrawShadow(IGraphics graphics, RenderOptions options)
        {
            //This node is never visible
        }

        public override void DrawHandles(IGraphics graphics, HandlesVisualStyle style, RenderOptions options)
        {
            //This node is never visible
        }

		/// <summary>
		/// Kept out of bounds calculations and hit testing, so it cannot be found or picked.
		/// </summary>
		internal override bool ConsiderBounds()
        {
            return false;
        }

        public override bool ContainsPoint(System.Drawing.PointF point)
        {
            return false;
        }

        public override AdjustmentHandle HitTestHandle(System.Drawing.PointF point)
        {
		    return null;
        }

        public override ConnectionPoint CreateConnectionPoint(DiagramLink link, PointF pt, bool incoming)
        {
            // Link ends on this node become free points stored in the connection point.
            return new DummyConnectionPoint(link, incoming, pt);
        }

        public override PointF GetIntersection(PointF segmentStart, PointF segmentEnd)
        {
    		 return ptOrg;
        }

        public override PointF GetNearestBorderPoint(PointF point)
        {
		    // With no shape, the nearest border point is the query point itself.
		    return point;
        }
	}
}
