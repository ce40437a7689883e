/*
 * Pro application class that shows a message on startup. On exit it resets and drops the shared
 * service object and unloads the loader DLL, reporting any failure in a message box.
 */
using System;
using System.Windows;
using ArcGIS.Desktop.Framework;
using Obvebex.Common.Core;
using Obvebex.Common;
using Obvebex.HaTools;
using ArcGIS.Desktop.Framework.Dialogs;
using NorvaTix.HaGUI.Properties;
using Obvebex.HaSrvReg;
using ZentaRio.HaMapSrv;
using ArcGIS.Desktop.Mapping;

namespace NorvaTix.HaGUI
{
    /// <summary>
    /// Summary description for MainApp.
    /// </summary>
    internal class MainApp : FrameworkApplication
    {

        protected override void OnStartup(StartupEventArgs e)
        {
            ArcGIS.Desktop.Framework.Dialogs.MessageBox.Show("Startup!");
        }
        protected override void OnExit(ExitEventArgs e)
        {
            try
            {
                if (mdlHaGUI.g_oSrv != null)
                {
                    mdlHaGUI.g_oSrv.Reset(CHaBase.AppType);
                }
                mdlHaGUI.g_oSrv = null;
                UnloadDlls(true);
            }
            catch (System.Exception exc)
            {
                System.Windows.MessageBox.Show("IExtension_Shutdown: " + exc.ToString(), "InfoSWMM");
            }
        }
        internal void UnloadDlls(bool bUnloadC4dll)
        {
            CHaWinAPI tmpAPI = new CHaWinAPI();
            // An address of 0 means no loader DLL is held; resetting it after unloading makes a
            // second call do nothing.
            if (mdlHaGUI.m_nLoaderDllAddress != 0)
            {
                tmpAPI.UnloadDlls(mdlHaGUI.m_nLoaderDllAddress);
                mdlHaGUI.m_nLoaderDllAddress = 0;
            }
        }
    }
}
