using ArcGIS.Desktop.Framework.Contracts;
using Obvebex.Common.Core;

namespace NorvaTix.HaGUI
{
    //------------------------------------------------------------------------------
    class ButtonsDomainFacility_ResetFacility :  Button
    //------------------------------------------------------------------------------
    {
        /// <summary>
        /// Resets facilities through the services object, which must already exist.
        /// </summary>
        protected override void OnClick()
        {
            mdlHaGUI.g_oSrv.FacilityReset();
        }
    }
}
