/*
 * Pairs a network element with the diagram shape node that draws it and an index.
 */
using Obvebex.MindFusion.Diagramming;

namespace NorvaTix.HaPZMSrv.Schematic.Element
{
    public class NetWorkElementUI
    {
        public ShapeNode ElementShapeNode { get; set; }
        public NetworkElement Element { get; set; }
        public int Index { get; set; }
    }
}
