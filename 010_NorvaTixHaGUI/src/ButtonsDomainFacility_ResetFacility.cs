using ArcGIS.Desktop.Framework.Contracts;
using Obvebex.Common.Core;

namespace NorvaTix.HaGUI
{
    //------------------------------------------------------------------------------
    class ButtonsDomainFacility_ResetFacility :  Button
    //------------------------------------------------------------------------------
    {
        /// <summary>
        /// Resets facilities through the services object, if it exists.
        /// </summary>
        protected override void OnClick()
        {
            mdlHaGUI.g_oSrv?.FacilityReset();
        }
    }
}
