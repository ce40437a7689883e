/*
 * Declares an internal class with no members in the criticality Utils namespace, visible only
 * within its assembly.
 */
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Editing;
using Obvebex.Common.Core;

namespace ZentaRio.HaMapSrv.CriticalityAnalysis.Utils
{
    internal class CriticalityConverters
    {
    }
}
