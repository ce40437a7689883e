/*
 * Gives criticality themes their own type on top of StandardSubTheme, adding no members.
 */
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;

namespace ZentaRio.HaMapSrv.CriticalityAnalysis.Models
{
    public class CriticalityTheme : StandardSubTheme
    {
        public CriticalityTheme() : base()
        {
        }
    }
}
