/*
 * Field-only extension of DiagramItemState recording a link's point collection, shape, cascade
 * start direction, and, for each end, its connection point, anchor index and coordinate.
 */
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
    public class DiagramLinkState : DiagramItemState
    {
        internal bool CascadeStartHorizontal;

        internal PointCollection Points;

        internal LinkShape Shape;

        internal ConnectionPoint OrgnConnectionPoint;

        internal int OrgnAnchor;

        internal ConnectionPoint DestConnectionPoint;

        internal int DestAnchor;

        internal PointF OrgnPoint;

        internal PointF DestPoint;
    }
}
