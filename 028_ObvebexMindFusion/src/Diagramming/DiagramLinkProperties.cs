/*
 * Plain field container, extending DiagramItemProperties, that groups a link's pens, end and
 * intermediate shapes with their sizes, routing and snapping flags, text style, selection handles,
 * labels and crossing settings; it has no methods, so callers read and write the fields directly.
 */
using System.Collections.Generic;
using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
    public class DiagramLinkProperties : DiagramItemProperties
    {
        internal Pen HeadPen;

        public bool AllowMoveStart;

        public bool AllowMoveEnd;

        public Shape HeadShape;

        public Shape BaseShape;

        public Shape IntermediateShape;

        public bool AutoRoute;

        public bool Dynamic;

        public float HeadShapeSize;

        public float BaseShapeSize;

        public float IntermediateShapeSize;

        public Orientation CascadeOrientation;

        public bool RetainForm;

        internal LinkTextStyle TextStyle;

        internal CustomDraw CustomDraw;

        public bool AutoSnapToNode;

        internal HandlesStyle SelStyle;

        public bool DrawCrossings;

        public float CrossingRadius;

        /// <summary>
        /// Assigning this field shares the list reference, so the list's items are not duplicated.
        /// </summary>
        public List<LinkLabel> labels;
    }
}
