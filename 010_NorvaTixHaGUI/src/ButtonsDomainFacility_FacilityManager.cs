using System;
using System.Windows;
using System.Windows.Interop;
using ArcGIS.Desktop.Framework.Contracts;
using Obvebex.Common.Core;

namespace NorvaTix.HaGUI
{
    //------------------------------------------------------------------------------
    class ButtonsDomainFacility_FacilityManager : Button
    //------------------------------------------------------------------------------
    {
        /// <summary>
        /// Opens the facility manager parented to the Pro main window; like the domain buttons
        /// it does nothing while g_oSrv is null.
        /// </summary>
        protected override void OnClick()
        {
            if (mdlHaGUI.g_oSrv == null)
                return;

            mdlHaGUI.FixAttributeBrowserEditingIssue();

            var p = new WindowInteropHelper(Application.Current.MainWindow);
                
            IntPtr h = p.Handle;
            mdlHaGUI.g_oSrv.FacilityManager(h);
        }
    }
}
