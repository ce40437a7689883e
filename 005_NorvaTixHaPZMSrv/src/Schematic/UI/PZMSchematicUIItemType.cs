/*
 * Lists the item kinds the schematic UI handles. The codes match the schematic element codes for
 * None through Zone, so casting between the two keeps the same names. Junction has no counterpart
 * here.
 */
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Dialogs;
using Obvebex.HaTools;
using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Diagramming;
using NorvaTix.HaPZMSrv.Schematic.Element;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace NorvaTix.HaPZMSrv.Schematic.UI
{
    public enum PZMSchematicUIItemType
    {
        None = -1,
        Tank = 1,
        Reservior = 2,
        Pump = 3,
        Valve = 4,
        Pipe = 5,
        Zone = 6
    }
}
