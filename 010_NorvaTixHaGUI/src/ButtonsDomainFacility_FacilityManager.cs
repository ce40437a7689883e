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
        /// Opens the facility manager parented to the Pro main window; unlike the domain buttons
        /// there is no null check on g_oSrv.
        /// </summary>
        protected override void OnClick()
        {
            mdlHaGUI.FixAttributeBrowserEditingIssue();

            var p = new WindowInteropHelper(Application.Current.MainWindow);
                
            IntPtr h = p.Handle;
            mdlHaGUI.g_oSrv.FacilityManager(h);
        }
    }
}
