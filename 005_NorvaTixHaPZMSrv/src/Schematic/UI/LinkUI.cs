/*
 * Holds a diagram link drawn between two shape nodes, together with the connect pipes that the
 * link stands for.
 */
using System.Collections.Generic;
using Obvebex.MindFusion.Diagramming;
using NorvaTix.HaPZMSrv.Schematic.Element;


namespace NorvaTix.HaPZMSrv.Schematic.UI
{
    public class LinkUI
    {
        public string ID { get; set; }
        public ShapeNode FromNode { get; set; }
        public ShapeNode ToNode { get; set; }
        public DiagramLink DeviceLink { get; set; }
        public IList<ConnectPipe> Pipes { get; set; }
    }
}
