/*
 * Ties a ZoneConnection to the UI objects that draw it: the UI of both zones, the element UIs
 * along the connection, and the diagram links between them.
 */
using System.Collections.Generic;
using Obvebex.MindFusion.Diagramming;
using NorvaTix.HaPZMSrv.Schematic.Element;

namespace NorvaTix.HaPZMSrv.Schematic.UI
{
    public class ZoneConnectionUI
    {
        public string ID { get; set; }
        public ZoneConnection Connection { get; set; }
        public PressureZoneUI StartZoneUI { get; set; }
        public PressureZoneUI EndZoneUI { get; set; }
        public List<NetWorkElementUI> ElementsUI { get; set; }
        public List<DiagramLink> Links { get; set; }
    }
}
