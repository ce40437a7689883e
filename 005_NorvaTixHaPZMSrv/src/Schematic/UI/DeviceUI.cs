/*
 * Groups one or more network elements under a single diagram shape node, with an ID and a
 * schematic item type.
 */
using System.Collections.Generic;
using NorvaTix.HaPZMSrv.Schematic.Element;
using Obvebex.MindFusion.Diagramming;

namespace NorvaTix.HaPZMSrv.Schematic.UI
{
    public class DeviceUI
    {
        public string ID { get; set; }
        public PZMSchematicUIItemType Type { get; set; }
        public IList<NetworkElement> NetWorkElements { get; set; }
        public ShapeNode DeviceNode { get; set; }
    }
}
