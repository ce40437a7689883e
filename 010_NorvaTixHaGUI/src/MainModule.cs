/*
 * Pro module that ties the shared service object mdlHaGUI.g_oSrv to the project lifecycle. Its
 * static constructor finds the native Bin folder from an ini file and starts a native routine
 * before the module is used. Initialize creates the services once and subscribes handlers for
 * project open, close and save and for pane changes; Uninitialize removes them again. Saving runs
 * in two steps: OnProjectSaving saves the project data on Pro's queued thread and sets m_bSaving,
 * and OnProjectSaved acts only while that flag is still set. On exit the services are reset and
 * native code is unloaded.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Core.Events;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Events;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Framework.Utilities;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using Obvebex.Common.ProUI;
using Obvebex.Common;
using Obvebex.HaTools;
using System.Windows;
using Obvebex.HaSrvReg;
using Microsoft.VisualBasic;
using NorvaTix.HaGUI.Properties;
using Obvebex.Common.Core;
using static ArcGIS.Desktop.Framework.Utilities.EventLog;
using System.Windows.Threading;
using ZentaRio.HaMapSrv;
using NorvaTix.HaGUI.Sync;
using Windows.Win32;

namespace NorvaTix.HaGUI
{
    /// <summary>
    /// This is the MainModule module class that exposes some key lifecycle events - Initialize/Uninitialize, for our module
    /// </summary>
    internal class MainModule : BaseModule
    {
        /// <summary>
        /// Set by OnProjectSaving once a ready project begins saving and cleared when the map
        /// source update succeeds. As a result, OnProjectSaved does its work only for saves that
        /// went through OnProjectSaving.
        /// </summary>
        private bool m_bSaving = false;
        private bool m_bProjectClosing = false;
        internal static bool RegisteringPlugin { get; set; }

        private static MainModule _this = null;

        [DllImport("HnGeoCore", CallingConvention = CallingConvention.StdCall, SetLastError = false, ThrowOnUnmappableChar = false)]
        private static extern bool HxInitRclone();
        [DllImport("HnGeoCore", CallingConvention = CallingConvention.StdCall, SetLastError = false, ThrowOnUnmappableChar = false)]
        private static extern bool HxFreeRclone();

        /// <summary>
        /// Runs once, before the first use of the class. It reads the Home key of the General
        /// section from INFOWRPR.ini in the app ini folder and appends Bin. If reading throws, the
        /// error is logged and native setup is skipped entirely.
        /// </summary>
        static MainModule()
        {
            string sBinPath;
            try
            {
                sBinPath = System.IO.Path.Combine(mdlHaGUI.GetAppIniFolder(), "INFOWRPR.ini");
                char[] sValue = new char[8 * 1024];
                // The call returns the count of characters copied into the 8K buffer, and only
                // that many are turned into the string.
                var nRet = PInvoke.GetPrivateProfileString(
                   "General", "Home", String.Empty, sValue, sBinPath);
                sBinPath = System.IO.Path.Combine(new string(sValue, 0, (int)nRet), "Bin");
            }
            catch (Exception arg)
            {
                Write(EventLog.EventType.Error, arg.ToString(), false);
                return;
            }

            try
            {
                // The Bin folder must be on the DLL search path before the first HnGeoCore call,
                // because the DllImport library is located on first use.
                PInvoke.SetDllDirectory(sBinPath);
                // The matching free routine is hooked to the application Exit event, so it runs
                // when WPF shuts down.
                HxInitRclone();
                // Add cleanup on exit
                System.Windows.Application.Current.Exit += (_, _) => { HxFreeRclone(); };
            }
            catch (Exception arg)
            {
                Write(EventLog.EventType.Error, arg.ToString(), false);
            }
        }
        /// <summary>
        /// Retrieve the singleton instance to this module here
        /// </summary>
        public static MainModule Current
        {
            get
            {
                // Looked up by module ID on first access and reused afterwards.
                return _this ?? (_this = (MainModule)FrameworkApplication.FindModule("NorvaTix.HaGUI_Module"));
            }
        }

        #region Overrides
        /// <summary>
        /// Called by Framework when ArcGIS Pro is closing
        /// </summary>
        /// <returns>False to prevent Pro from closing, otherwise True</returns>
        protected override bool CanUnload()
        {
            return true;
        }

        /// <summary>
        /// Called by Framework when the module is initialized
        /// </summary>
        protected override bool Initialize()
        {
            // Resets the flags and activates the state condition so commands gated on it become
            // available. The Exit handler added here is not removed by Uninitialize.
            m_bSaving = false;
            m_bProjectClosing = false;
            System.Windows.Application.Current.Exit += new System.Windows.ExitEventHandler(OnExit);
            ProjectOpenedEvent.Subscribe(OnProjectOpened);
            ProjectClosedEvent.Subscribe(OnProjectClosed);
            ProjectSavedEvent.Subscribe(OnProjectSaved);
            ProjectSavingEvent.Subscribe(OnProjectSaving);
            MapViewCameraChangedEvent.Subscribe(OnMapViewRangeChanged);
            ActivePaneChangedEvent.Subscribe(OnActivePaneChanged);
            FrameworkApplication.State.Activate("GarsaLor_Project_CanBeInit");
            // The services are created and registered once for the session; ButtonInitialize then
            // starts the application and the project on them.
            if (mdlHaGUI.g_oSrv == null)
            {
                mdlHaGUI.g_oSrv = new ZentaRio.HaServiceController.CHaServices();
                mdlHaGUI.g_oSrv.Init();
            }
            return true;
        }
        /// <summary>
        /// The services check the incoming map only on a switch to a map pane that does not come
        /// from a table pane, with the application and project both ready. Because this is async
        /// void, an exception from the check is not caught here.
        /// </summary>
        private async void OnActivePaneChanged(PaneEventArgs args)
        {
            Pane objOutgoingPane = args.OutgoingPane;
            Pane objIncomigPane = args.IncomingPane;
            if (null == objIncomigPane)
                return;
            if (!(objIncomigPane is IMapPane))
                return;
            if (objOutgoingPane is ITablePane)
                return;
            if (mdlHaGUI.g_oSrv == null)
                return;
            if (!mdlHaGUI.g_oSrv.AppReady)
                return;
            if (!mdlHaGUI.g_oSrv.PrjReady)
                return;
            var pMapPane = objIncomigPane as IMapPane;
            if (pMapPane.MapView == null)
                return;

            var pActiveMap = pMapPane.MapView.Map;
            if (pActiveMap == null)
                return;
            await mdlHaGUI.g_oSrv.EnsureMapIntegrity(pActiveMap);
        }
        /// <summary>
        /// Resets the services for the current app type, drops them, uninitializes the desktop
        /// assistant helper and unloads the loader DLL. Any exception is shown in a message box
        /// instead of escaping during shutdown.
        /// </summary>
        private void OnExit(object sender, System.Windows.ExitEventArgs e)
        {
            try
            {
                if (mdlHaGUI.g_oSrv != null)
                {
                    mdlHaGUI.g_oSrv.Reset(CHaBase.AppType);
                }
                mdlHaGUI.g_oSrv = null;
                CHaADPDesktop.UnInitialize();
                UnloadDlls(true);
            }
            catch (System.Exception exc)
            {
                System.Windows.MessageBox.Show("Shutdown: " + exc.ToString(), "GarsaLor Pro");
            }
        }
        internal void UnloadDlls(bool bUnloadC4dll)
        {
            CHaWinAPI tmpAPI = new CHaWinAPI();
            // Zero means no loader DLL is held; the address is cleared after unloading so a
            // repeated call does nothing.
            if (mdlHaGUI.m_nLoaderDllAddress != 0)
            {
                tmpAPI.UnloadDlls(mdlHaGUI.m_nLoaderDllAddress);
                mdlHaGUI.m_nLoaderDllAddress = 0;
            }
        }

        /// <summary>
        /// Called by Framework when ArcGIS Pro is uninitializing
        /// </summary>
        protected override void Uninitialize()
        {
            // Removes the six event handlers that Initialize subscribed.
            base.Uninitialize();
            ProjectOpenedEvent.Unsubscribe(OnProjectOpened);
            ProjectClosedEvent.Unsubscribe(OnProjectClosed);
            ProjectSavedEvent.Unsubscribe(OnProjectSaved);
            ProjectSavingEvent.Unsubscribe(OnProjectSaving);
            MapViewCameraChangedEvent.Unsubscribe(OnMapViewRangeChanged);
            ActivePaneChangedEvent.Unsubscribe(OnActivePaneChanged);
        }
        #endregion Overrides
        private void OnActivePanelActivated(ActivePaneInitializedEventArgs args)
        {
        }
        /// <summary>
        /// Completes a save started in OnProjectSaving by pointing the map source at the project
        /// database path and the folder name PrjKey + "." + extension; for example, key "Demo" with
        /// extension "XYZ" gives "Demo.XYZ". The flag is cleared on success or on an exception, and
        /// stays set when the call returns false.
        /// </summary>
        private async void OnProjectSaved(ProjectEventArgs args)
        {
            try
            {
                if (!m_bSaving)
                    return;
                if (mdlHaGUI.g_oSrv == null)
                    return;
                var pMap = MapView.Active?.Map;
                if (await mdlHaGUI.g_oSrv.SetMapSourceData(mdlHaGUI.g_oSrv.PrjDBPath, mdlHaGUI.g_oSrv.PrjKey + "." + GlobalConst.PRJ_FOLDEREXT(CHaBase.AppType)))
                    m_bSaving = false;
                return;
            }
            catch (System.Exception)
            {
            }
            m_bSaving = false;
        }
        private Task OnProjectSaving(ProjectEventArgs args)
        {
            // The work runs on Pro's queued thread, and the task is returned so the caller can
            // await it.
            return QueuedTask.Run(async () =>
            {
                try
                {
                    if (mdlHaGUI.g_oSrv != null && mdlHaGUI.g_oSrv.PrjReady)
                    {
                        string sNewDbPath = args.ProjectPath;
                        string sPrjKey = mdlHaGUI.g_oSrv.PrjKey;
                        // An empty path, or one containing ".backups", is skipped, and m_bSaving
                        // is left unchanged.
                        if (string.IsNullOrEmpty(sNewDbPath))
                            return;
                        if (sNewDbPath.Contains(".backups"))
                            return;
                        m_bSaving = true;
                        GlobalEnum.ApplicationType nAppType = CHaBase.AppType;
                        var pMap = MapView.Active?.Map;
                        // After a successful save to a non-virtual database, the key before and
                        // after is compared. An unchanged key means the save is done; a changed
                        // key repoints the map source from the new folder name to the old key with
                        // ".IWDB". A virtual database or a failed save falls through to the reset
                        // below.
                        if (await mdlHaGUI.g_oSrv.SavePrj(sNewDbPath))
                        {
                            if (!mdlHaGUI.g_oSrv.PrjVirtualDB)
                            {
                                // Both sides are upper-cased, so "net1" and "NET1" count as the
                                // same key.
                                if (sPrjKey.ToUpper() == Strings.UCase(mdlHaGUI.g_oSrv.PrjKey))
                                {
                                    m_bSaving = false;
                                    return;
                                }
                                else
                                {
                                    await mdlHaGUI.g_oSrv.SetMapSourceData(mdlHaGUI.g_oSrv.PrjKey + "." + GlobalConst.PRJ_FOLDEREXT(nAppType), sPrjKey + ".IWDB", true);
                                    m_bSaving = false;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Without a project key the generic message is shown; otherwise the
                            // key is inserted into the message.
                            if (Strings.Len(mdlHaGUI.g_oSrv.PrjKey) < 1) mdlHaGUI.g_oSrv.UtlSysMsg(Resources.STR_PROJECT_COULD_NOT_SAVE_PROPERLY, 2, 8, -1, false, true, "");
                            else
                                mdlHaGUI.g_oSrv.UtlSysMsg(Resources.STR_PROJECT1 + mdlHaGUI.g_oSrv.PrjKey + Resources.STR_COULD_NOT_SAVE_PROPERLY, 2, 8, -1, false, true, "");
                        }
                        // Reached after a failed save or a successful save of a virtual database.
                        // The map source goes back to the project database path, and the project
                        // is then pushed through the sync service.
                        await mdlHaGUI.g_oSrv.SetMapSourceData(mdlHaGUI.g_oSrv.PrjKey + "." + GlobalConst.PRJ_FOLDEREXT(nAppType), CHaPrjSrv.GetPrjDBPath(), true);
                        // Dispatcher.Invoke runs the lambda on the UI thread and hands back the
                        // Push task, which is awaited here from the queued thread.
                        await System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            var service = new CHaSyncService();
                            return service.Push(args.ProjectPath);
                        });
                    }
                    if (m_bProjectClosing)
                        m_bSaving = false;
                    m_bProjectClosing = false;
                }
                catch (System.Exception)
                {
                }
                return;
            });
   
        }
        /// <summary>
        /// Re-enables the initialize condition and brings the add-in's ribbon tab forward for the
        /// newly opened project.
        /// </summary>
        private void OnProjectOpened(ProjectEventArgs args)
        {
            FrameworkApplication.State.Activate("GarsaLor_Project_CanBeInit");
            FrameworkApplication.ActivateTab("HaGUI_Tab1"); // 程序集名 + Tab ID
        }
        /// <summary>
        /// After the services close a ready project, each of the four project-related state
        /// conditions is deactivated if present and the schematic control is reset. None of this
        /// runs when the services are missing or not ready.
        /// </summary>
        private async void OnProjectClosed(ProjectEventArgs args)
        {
			// The assistant panel is torn down on every project close, before the readiness checks
			// below.
			DocWinAssistantViewModel.Uninitialize();
			if (mdlHaGUI.g_oSrv == null)
                return;
            if (!mdlHaGUI.g_oSrv.AppReady)
                return;
            if (!mdlHaGUI.g_oSrv.PrjReady)
                return;
            await mdlHaGUI.g_oSrv.ClosePrj();
            if (FrameworkApplication.State.Contains("GarsaLor_Project_Ready"))
                FrameworkApplication.State.Deactivate("GarsaLor_Project_Ready");
            if (FrameworkApplication.State.Contains("GarsaLor_Project_Suite_Ready"))
                FrameworkApplication.State.Deactivate("GarsaLor_Project_Suite_Ready");
            if (FrameworkApplication.State.Contains("GarsaLor_OneClickRun_Ready"))
                FrameworkApplication.State.Deactivate("GarsaLor_OneClickRun_Ready");
            if (FrameworkApplication.State.Contains("GarsaLor_OneClickResults_Ready"))
                FrameworkApplication.State.Deactivate("GarsaLor_OneClickResults_Ready");
            NorvaTix.HaPZMSrv.Controls.conDocWinSchematic.Reset();
        }
        public async void OnMapViewRangeChanged(MapViewCameraChangedEventArgs args)
        {
            if (CHaMapSrv.Instance == null)
                return;
            var pRenderer = CHaSrvRendererBase.Instance;
            if (pRenderer == null)
                return;
            var pActiveMap = MapView.Active;
		}
	}
}
