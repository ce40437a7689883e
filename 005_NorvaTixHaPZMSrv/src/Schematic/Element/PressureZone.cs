/*
 * Holds the properties of one pressure zone, identified by the ID given at construction:
 * descriptive fields, elevation and demand figures, node and link counts, optional pressure, head
 * and quality ranges, and a boundary whose extents show whether the zone has been placed.
 */
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using Obvebex.MindFusion.Diagramming;

namespace NorvaTix.HaPZMSrv.Schematic.Element
{
    public class PressureZone
    {
        public PressureZone(string id)
        {
            ZoneID = id;
        }

        public string ZoneID { get; set; }

        public string AreaType { get; set; }

        public string Description { get; set; }

        public string LastRun { get; set; }

        public double MaxElevation { get; set; }

        public double MinElevation { get; set; }

        public double NegativeDemand { get; set; }

        public double PositiveDemand { get; set; }

        public double PipeLength { get; set; }

        public double Inflow {  get; set; }

        public double Outflow { get; set; }

        public int TotalNodes { get; set; }

        public int TotalLinks { get; set; }

        public string OutTime { get; set; }

        public double? MaxPressure { get; set; }

        public double? MinPressure { get; set; }

        public string StartNode { get; set; }

        public int Color { get; set; }
        
        public int NoElevationNodes { get; set; }

        public int NoDemandNodes { get; set; }

        public double? MaxHead {  get; set; }

        public double? MinHead { get; set; }

        public double? MinQuality { get; set; }
 
        public double? MaxQuality { get; set; }

        public ZoneBoundary Boundary { get; set; }

        /// <summary>
        /// True only when all four boundary extents are non-null; Boundary itself must be set
        /// first, or reading its members throws NullReferenceException.
        /// </summary>
        public bool Initialized()
        {
            return Boundary.XMax != null && Boundary.XMin != null && Boundary.YMin != null && Boundary.YMax != null;
        }
    }
}
