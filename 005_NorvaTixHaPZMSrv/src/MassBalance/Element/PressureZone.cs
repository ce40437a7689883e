/*
 * Holds one pressure zone's summary figures and four lists of the boundary elements around it,
 * grouped as in, out, bottom and top.
 */
using System.Collections.Generic;

namespace NorvaTix.HaPZMSrv.MassBalance.Element
{
    public class PressureZone
    {
        /// <summary>
        /// Chains to the parameterless constructor first, so the four element lists exist before
        /// ZoneID is set, and each zone gets its own empty lists.
        /// </summary>
        public PressureZone(string ID)
            : this()
        {
            ZoneID = ID;
        }

        public PressureZone()
        {
            InElements = new List<BoundaryElement>();
            OutElements = new List<BoundaryElement>();
            BottomElements = new List<BoundaryElement>();
            TopElements = new List<BoundaryElement>();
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
        public double Inflow { get; set; }
        public double Outflow { get; set; }
        public int TotalNodes { get; set; }
        public int TotalLinks { get; set; }
        public string OutTime { get; set; }
        /// <summary>
        /// These bounds are nullable, so a zone can have no pressure, head or quality bound at all,
        /// which is different from a bound of zero.
        /// </summary>
        public double? MaxPressure { get; set; }
        public double? MinPressure { get; set; }
        public string StartNode { get; set; }
        public int Color { get; set; }
        public int NoElevationNodes { get; set; }
        public int NoDemandNodes { get; set; }
        public double? MaxHead { get; set; }
        public double? MinHead { get; set; }
        public double? MinQuality { get; set; }
        public double? MaxQuality { get; set; }

        /// <summary>
        /// The lists have public setters, so callers can replace them after construction; the
        /// constructor only makes sure they start out empty.
        /// </summary>
        public IList<BoundaryElement> InElements { get; set; }

        public IList<BoundaryElement> OutElements { get; set; }

        public IList<BoundaryElement> BottomElements { get; set; }

        public IList<BoundaryElement> TopElements { get; set; }

    }

}
