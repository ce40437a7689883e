/*
 * Groups an elevation, direction, in/out value and boundary element list; the constructor sets all
 * but Index, which stays zero until assigned.
 */
using NorvaTix.HaPZMSrv.MassBalance.Element;
using System.Collections;
using System.Collections.Generic;

namespace NorvaTix.HaPZMSrv.MassBalance
{
    public class AnchorInfo
    {
        public int Index { get; set; }
        public double Elevation { get; set; }
        public IList<BoundaryElement> Elements { get; }

        public ElementDirection Direction { get; set; }
        public PZMInOut InOut { get; set; }

        public AnchorInfo(double elev, ElementDirection direction, PZMInOut inout)
        {
            Elevation = elev;
            Direction = direction;
            InOut = inout;
            // Elements has no setter, so this empty list is its only instance.
            Elements = new List<BoundaryElement>();
        }
    }
}
