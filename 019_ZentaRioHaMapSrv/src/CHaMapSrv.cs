/*
 * Implements the map service singleton that the service manager registers and then drives through
 * command messages: it reacts to application start and exit, project load, close and save, resets
 * map rendering, and passes user actions such as preferences, element activation, network edits,
 * login dialogs and a 3D copy of the map on to helper services. Init builds the helper objects and
 * registers the service, and OnCmdMsg dispatches each CmdMsg from there. Project load marks the
 * map ready only when InitMapPrj succeeds, and skips initialisation while an import is running.
 * Saving writes several helpers' state into the project's Project.ini, each step running only
 * after the one before it succeeded. Work on ArcGIS map objects runs inside QueuedTask.Run, and
 * Reset drops the helpers again.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Core.Events;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Editing.Events;
using System;
using System.Threading.Tasks;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using ZentaRio.Common;
using ZentaRio.HaLiveDataSrv;
using ZentaRio.HaMapSrv.Controls;
using ZentaRio.HaMapSrv.Forms.Info360;
using ZentaRio.HaMapSrv.Properties;
using ZentaRio.HaMapSrv.Services;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.HaServices;

using System.Data.Common;
using System.Linq;
using static ZentaRio.HaMapSrv.Services.CHaSrvMapDisplay;

using ArcGIS.Desktop.Core.Geoprocessing;
using ArcGIS.Desktop.Layouts;
using System.Configuration.Assemblies;
using ArcGIS.Desktop.Catalog.ContentsDockPane;
using System.Text;
using System.Windows.Documents;
using System.Net.Http;
using System.Windows.Interop;
using System.Xml.Schema;

namespace ZentaRio.HaMapSrv
{
	public partial class CHaMapSrv : CHaMapBaseSrv, IHaMapSrv
    {
        /// <summary>
        /// Created in Init, asked to write its state by SaveMapPrj, and set to null by Reset;
        /// OutputSrv exposes it.
        /// </summary>
        private CHaSrvOutput m_oSrvOutput;
        private CHaNetworkBuilderInfo m_oNetworkBuilder;
        /// <summary>
        /// Cleared in Init and set to true when a project closes.
        /// </summary>
        private bool m_bBypassUserDraw;
        /// <summary>
        /// True only while PrjImportH2ONET or PrjImportH2OMAP is awaiting
        /// InitMapFromPropertyPagesAsync; OnCmdMsg reads it on PRJ_LOAD.
        /// </summary>
        private bool m_bImportingProject;
        /// <summary>
        /// Section of the project ini file that SaveData and LoadData use for the "Map DB Version"
        /// key.
        /// </summary>
        const string SECTION_NAME = "Map Setting";
        private static CHaMapSrv singleton;
        private static System.Timers.Timer m_pTimer;
        private CHaGainsight m_gainsight;
        /// <summary>
        /// Disposed and set to null in Reset; the null-conditional call covers a timer that was
        /// never created.
        /// </summary>
        private System.Timers.Timer m_tokenRefreshTimer;
        /// <summary>
        /// Disposed before being set to null in Reset, so the object it holds is released and not
        /// just dropped.
        /// </summary>
        private CHaOutputSource m_outputSource;
        private ZentaRio.HaMapSrv.Services.CHaSrvMapDisplay m_mapDisplay;
        private const int HNMSG_SWCPKG_ID_TOKEN = 33069;
        #region Constructor
        /// <summary>
        /// Creates the instance on first access. Construction alone builds no helpers; Init must
        /// still be called to create them and register the service.
        /// </summary>
        public static CHaMapSrv Instance
        {
            get
            {
                if (singleton is null)
                {
                    singleton = new CHaMapSrv();
                }

                return singleton;
            }
        }
		#endregion
		// - <summary>
		// - This function is the first call back function after the server is built. You can
		// - put the registration and other initializations in it.
		// - </summary>
		// - <param name="oSrvMgr">CHaSrvMgr</param>
		// - <returns>true or false</returns>
		#region Server Functions
		public override bool Init(Obvebex.HaSrvReg.CHaSrvMgr oSrvMgr)
        {
            // Stays false for a null manager, for an exception, or when the manager's AddSrv
            // refuses the service; otherwise the method returns what AddSrv returns.
            bool bAddSrv = false;

            try
            {
                if (oSrvMgr is null)
                    return bAddSrv;

                m_oSrvMgr = oSrvMgr;

                // The service registers itself; this local holds the current instance typed as the
                // base service class that AddSrv accepts.
                Obvebex.HaSrvReg.CHaSrv oSrv = this;
                m_oDigitizeLink = new Obvebex.Common.Core.CHaDigitizeLink();
                m_oActElm = new Obvebex.Common.Core.CHaActElm();
                m_oSrvRenderer = new CHaSrvRenderer();
                m_oSrvGeodatabaseSync = new CHaGeoDBSyncSrv();

                m_oSrvOutput = new CHaSrvOutput();
                m_oSrvHotSelect = new Obvebex.Common.Core.CHaSrvHotSelect();
                m_oMapSettings = new CHaMapSettings();
                m_oNetworkBuilder = new CHaNetworkBuilderInfo();

                // All state flags start cleared, so the map counts as not ready until a PRJ_LOAD
                // succeeds.
                m_bMapPrjReady = false;
                m_bBypassUserDraw = false;
                m_bImportingProject = false;
                SuspendCallBack = false;

                // - Decide what kind of operation system supported.
                m_bSewerInterface = true;

                // These three objects are created and their references dropped, so only the
                // effects of their constructors remain.
                new CHaDataExchange();
                new CHaMapEditNetwork();
                new CHaMapDBUtl();
                
                m_mapDisplay = new ZentaRio.HaMapSrv.Services.CHaSrvMapDisplay();

                // - Register the Server
                bAddSrv = m_oSrvMgr.AddSrv(oSrv);
                return bAddSrv;
            }
            catch(Exception ex) {
                System.Windows.MessageBox.Show(ex.ToString());
            }
            return bAddSrv;
        }

        /// <summary>
        /// Returns false, without acting, for messages aimed at another named service; an empty
        /// target is taken as addressed to this service. A null target throws on Length, and the
        /// catch block then returns false.
        /// </summary>
        public override async Task<bool> OnCmdMsg(CmdMsg nCmdMsg, string sTargetService, object vaData1, int nData2, Refer<object> vaOut)
        {
            bool returnValue = false;
            vaOut = null;

            try
            {
                var oNetworkType = CHaBase.NetworkType.NetworkNone;
                CHaWinAPI oWinAPI = new CHaWinAPI();
                CHaStrHandle oStrHandle = new CHaStrHandle();

                if (sTargetService.Length > 0 && sTargetService != "Map Service")
                    return returnValue;
                returnValue = false;
                switch (nCmdMsg)
                {
                    case CmdMsg.APP_INIT: // application calls init
                        // The integer argument carries the application type, cast to the enum the
                        // callback setup expects.
                        mdlHaCallBack.SetupCallBacks((Obvebex.Common.GlobalEnum.ApplicationType)nData2);
                        conDocWin.Default.AddSpd();
                        returnValue = true;
                        break;
                    case CmdMsg.APP_EXIT: // Application calls exit
                        mdlHaCallBack.CancelCallBacks(CHaBase.AppType);
                        returnValue = true;
                        break;
                    case CmdMsg.PRJ_LOAD:
                        // The first data argument must be the project service; any other type
                        // throws here, the error is logged, and the result is false.
                        CHaPrjSrv prjSrv = (CHaPrjSrv)vaData1;
                        // The ready flag is cleared before initialisation, so a failed InitMapPrj
                        // leaves the map marked not ready.
                        m_bMapPrjReady = false;
                        SuspendCallBack = false;

                        // While an import is running, PRJ_LOAD reports success without calling
                        // InitMapPrj, and m_bMapPrjReady stays false; the import code sets
                        // m_bImportingProject around the import so the load it triggers is skipped
                        // here.
                        if (m_bImportingProject)
                            returnValue = true;
                        else if (await InitMapPrj(prjSrv))
                        {
                            m_bMapPrjReady = true;
                            returnValue = true;
                        }
                        else
                        {
                            // couldn't initialize the map.
                            CMsgSrv.Instance.Msg("Could not initialize map.", CHaMsgInfo.MsgType.SendOnlyToList, CHaMsgInfo.MsgPlace.MessageListView, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
                        }
                        // The output control is told about new output information only after a
                        // successful load, and only when it exists.
                        if (returnValue &&  CHaOutputControl.Instance is not null)
                            CHaOutputControl.Instance.NotifyOutputInfo();
                        break;
                    case CmdMsg.PRJ_CLOSE:
                        // '-- Function for project closing
                        m_bBypassUserDraw = true;
                        // Join tables and event geometry are cleared first, then the forms and the
                        // active element are reset, and the message lists are emptied.
                        await CHaFeatureTblSrv.ClearJoinTables();
                        ClearEventGeometry();

                        // - Reset Swmm5 graph model form
                        conDocWin.Default.ResetForm();
                        CHaOutputControl.Instance.ResetForm();
                        m_oActElm.Reset();

                        // Each message list is cleared only when the message service holds a WPF
                        // ListView there; any other value is skipped.
                        if (CMsgSrv.Instance.MsgListView is System.Windows.Controls.ListView viewListMsg)
                            viewListMsg.Items.Clear();

                        if (CMsgSrv.Instance.MsgListViewDiagonistics is System.Windows.Controls.ListView viewListDiag)
                            viewListDiag.Items.Clear();

                        // Reset model data watchers for map services
                        CHaSrvMapDisplay.Instance.ResetModelDataWatchers();
                        // The map is marked not ready again, so later code sees no loaded project
                        // until the next PRJ_LOAD succeeds.
                        m_bMapPrjReady = false;
                        returnValue = true;
                        break;
                    case CmdMsg.PRJ_SAVE:
                        // The result of saving the map project becomes the result of the message.
                        returnValue = await SaveMapPrj();
                        break;
                    case CmdMsg.ACT_ELM_RESET:
                        returnValue = true;
                        break;
                    case CmdMsg.ACT_ELM_ACTIVATE:
                        conDocWin.Default.ReadElm();
                        returnValue = true;
                        break;
                    case CmdMsg.MAP_ON_FULL_EXTENT:
                        returnValue = true;
                        break;
                    case CmdMsg.GS_TRACK:
                        // Tracking is skipped when usage data may not be sent or the tracker is
                        // not set up; both paths leave the result false. The first data argument
                        // is expected to be a string.
                        if (!CHaADPDesktop.ReadySendUsageData() || !GainsightInitialized)
                        {
                            break;
                        }
                        m_gainsight.Track((string)vaData1);
                        break;
                    case CmdMsg.LDA_360_LOGIN:
                        // Returns the state of the login dialog; the connection mode is set to
                        // authenticated only when the user connected.
                        returnValue = PrjInfo360Login();
                        if (!returnValue)
                        {
                            break;
                        }

                        // set liveData connection mode to authenticated (0 local, 1 authenticated)
                        ZentaRio.Common.HxDll.Hx_DataBagSaveString(1, "LDA Options", "Connection Mode", "1");
                        break;
                    default:
                        // Messages not handled above report success without doing anything.
                        returnValue = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged to the message list, and the method returns whatever result it
                // had reached before the throw. For example, if NotifyOutputInfo throws after a
                // successful PRJ_LOAD, the result is still true.
                Obvebex.Common.Core.CMsgSrv.SysMsg("Sending message to map server: " + ex.ToString(), CHaMsgInfo.MsgType.SendOnlyToList, CHaMsgInfo.MsgPlace.MessageListView, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
            }
            return returnValue;
        }
        
        /// <summary>
        /// Restores default renderers and clears theme and event layers. It returns false when no
        /// renderer exists, when the default renderers cannot be reset, or when an exception is
        /// logged.
        /// </summary>
        public async override Task<bool> RendResetDefaultRender(Map pMap, bool isForceRefresh = false)
        {
            bool returnValue = false;
            try
            {
                returnValue = false;
                if (SrvRenderer is null)
                    return returnValue;

                // Joins are cleared before the renderers are reset; when the reset fails, the
                // method stops with false and does not touch selection, labels or layers.
                await CHaFeatureTblSrv.ClearJoinTables();
                if (!await SrvRenderer.ResetDefaultRenderers(pMap, false, CHaBase.AppType))
                    return returnValue;

                await SrvRenderer.RemoveFlowDirectionLayer(pMap);
                CHaMapSelection.ResetSelection(false);
                ClearEventGeometry();

                await QueuedTask.Run(() =>
                {
                    // Element types 0 to 5, six in all, have their labels hidden; a type with no
                    // layer in the map is skipped.
                    for (int i = 0; i <= 5; i++)
                    {
                        FeatureLayer pFeatureLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, i);
                        if (pFeatureLayer != null)
                        {
                            pFeatureLayer.SetLabelVisibility(false);
                        }
                    }

                    // Remove all of group layers
                    var groupLayer = pMap.GetLayersAsFlattenedList()
                                .OfType<GroupLayer>()
                                .Where(gl => gl.Name.ToUpper() == "Map Display".ToUpper()).FirstOrDefault();
                    if (groupLayer != null)
                    {
                        pMap.RemoveLayer(groupLayer);
                    }
                    var groupTheme = pMap.GetLayersAsFlattenedList()
                               .OfType<GroupLayer>()
                               .Where(gl => gl.Name.ToUpper() == "Map Theme".ToUpper()).FirstOrDefault();
                    if (groupTheme != null)
                    {
                        pMap.RemoveLayer(groupTheme);
                    }

                    // Remove event layers
                    var graphicsLayer = pMap.GetLayersAsFlattenedList()
                                .OfType<GraphicsLayer>()
                                .Where(gl => gl.Name.ToUpper() == "Graphics Layer".ToUpper()).FirstOrDefault();
                    if (graphicsLayer != null)
                    {
                        pMap.RemoveLayer(graphicsLayer);
                    }
                });

                // Symbols are refreshed last, after the layers have been removed, and the caller's
                // force flag is passed on.
                await RefreshSymbol(isForceRefresh);

                returnValue = true;
            }
            catch (Exception ex)
            {
                Obvebex.Common.Core.CMsgSrv.SysMsg("Reset Map Theme - " + ex.ToString(), CHaMsgInfo.MsgType.SendOnlyToList, CHaMsgInfo.MsgPlace.MessageListView, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the output service object, or null before Init or after Reset.
        /// </summary>
        public CHaSrvOutput OutputSrv
        {
            get
            {
                CHaSrvOutput oRt = null;
                if (m_oSrvOutput is not null)
                    oRt = m_oSrvOutput;
                return oRt;
            }
        }
        /// <summary>
        /// Returns null when no renderer exists; otherwise the renderer chooses the symbol for the
        /// element type.
        /// </summary>
        public CIMSymbol DefaultSymbol(int nElmType)
        {
            CIMSymbol pSymbol = null;
            if (!(SrvRenderer is null))
            {
                pSymbol = SrvRenderer.DefaultSymbol(nElmType);
            }
            return pSymbol;
        }

        #endregion
        #region Private Function for Project Management
        /// <summary>
        /// Creates a map with no basemap and opens a pane for it on the main CIM thread. The
        /// pane-creation task is not awaited, so the map may be returned before its pane is open.
        /// </summary>
        private async Task<Map> CreateInfoMap()
        {
            return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
            {
                // Create Map
                Map pMap = MapFactory.Instance.CreateMap("GarsaLor", ArcGIS.Core.CIM.MapType.Map, MapViewingMode.Map, Basemap.None);
                // - Create a map pane
                ArcGIS.Desktop.Core.FrameworkExtender.CreateMapPaneAsync(FrameworkApplication.Panes, pMap);
                return pMap;
            });
        }

        /// <summary>
        /// Reads the spatial reference from the map's CIM definition on the main CIM thread, which
        /// reading the definition requires.
        /// </summary>
        public async Task<SpatialReference> GetActiveMapSpatialReference(Map pMap)
        {
            return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() => 
            {
                return pMap.GetDefinition().SpatialReference; 
            });
        }

        /// <summary>
        /// Stores the map database version as text and always returns true.
        /// </summary>
        private bool SaveData(string sIniFile)
        {
            var oAPI = new CHaWinAPI();
            var sValue = m_nMapDBVersion.ToString();
            oAPI.WriteIniString(sIniFile, SECTION_NAME, "Map DB Version", sValue);
            return true;
        }
        // - <summary>
        // - Load map data from project.ini which saved in SaveData routine
        // - </summary>
        // - <param name="sIniFile"></param>
        // - <returns></returns>
        private bool LoadData(string sIniFile)
        {
            // Defaults apply before any file is read: version 0, and a dBase ODBC connection
            // string that keeps its $PATH placeholder.
            m_nMapDBVersion = 0;

            ConnectionDriver = "Provider=MSDASQL.1;Driver={Microsoft dBase Driver (*.dbf)};DBQ=$PATH;";
            string sValue;
            var oAPI = new CHaWinAPI();
            var oStrHandle = new CHaStrHandle();
            sValue = oAPI.GetIniStr(sIniFile, SECTION_NAME, "Map DB Version", 1024, "");
            if (sValue.Length > 0)
            {
                // Only the text before the first "|" is converted, so "3|x" yields version 3; text
                // that is not numeric makes Convert.ToInt32 throw.
                m_nMapDBVersion = Convert.ToInt32(oStrHandle.GetString(oStrHandle.GetFirstToken(sValue, "|"), 0.ToString()));
            }

            string iniFile = CHaAppSrv.GetAppIniFolder() + @"\INFOWR.ini";
            sValue = "";
            // The application-wide INFOWR.ini overrides the connection driver only when the file
            // exists and its value is not blank.
            if (oAPI.FileExists(iniFile))
            {
                sValue = oAPI.GetIniStr(iniFile, "General", "Connection Driver", 1024, "");
            }

            if (sValue.Trim().Length > 0)
            {
                ConnectionDriver = sValue;
            }
            return true;
        }
        /// <summary>
        /// Saves the map state into the project's Project.ini. Each step runs only while the
        /// previous ones succeeded, and the combined result is returned; an exception is logged and
        /// returns false.
        /// </summary>
        private async Task<bool> SaveMapPrj()
        {
            bool returnValue = false;
            returnValue = false;
            try
            {
                var oAPI = new CHaWinAPI();
                string sPrjDBPath = CHaPrjSrv.GetPrjDBPath();
                string sIniFile = sPrjDBPath + @"\" + "Project.ini";

                // The result of SaveData is replaced by the renderer's result whenever a renderer
                // exists.
                var bOk = SaveData(sIniFile);
                if (SrvRenderer is not null)
                {
                    bOk = SrvRenderer.SaveData(sIniFile);
                }

                if (bOk)
                    bOk = await SrvRenderer.SaveDefaultSymbol();

                if (bOk && m_oActElm is not null)
                {
                    bOk = m_oActElm.SaveData(sIniFile);
                }
                if (bOk && m_oSrvOutput is not null)
                {
                    bOk = m_oSrvOutput.SaveData(sIniFile);
                }

                // The network builder writes to its own NetworkBuilder.ini, and its result does
                // not affect bOk.
                if (bOk && NetworkBuilder is not null)
                {
                    NetworkBuilder.SaveData(sPrjDBPath + @"\" + "NetworkBuilder.ini");
                }

                // - remove added element table in the project database
                if (bOk)
                {
                    // Batch exchange runs only after every earlier save succeeded.
                    CHaDataExchange.Instance.BatchExchange(sIniFile, false, false);
                }

                if (bOk)
                {
                    var oAppType = CHaBase.AppType;
                    // Applies only to a virtual project database whose Map folder holds neither
                    // Map.ldb nor Map.mdb; the result of the join-table check is not used.
                    if (CHaPrjSrv.IsVirtualDB() && !oAPI.FileExists(CHaPrjSrv.GetPrjKey() + "." + Obvebex.Common.GlobalConst.PRJ_FOLDEREXT(oAppType) + @"\Map\Map.ldb") && !oAPI.FileExists(CHaPrjSrv.GetPrjKey() + "." + Obvebex.Common.GlobalConst.PRJ_FOLDEREXT(oAppType) + @"\Map\Map.mdb"))
                    {
                        await CHaFeatureTblSrv.HasJoinedTables();
                    }
                }

                returnValue = bOk;
                // Clears any leftover Visual Basic error state so it does not carry over to later
                // Err checks.
                if (Microsoft.VisualBasic.Information.Err().Number != 0)
                {
                    Microsoft.VisualBasic.Information.Err().Clear();
                }
            }
            catch (Exception ex)
            {
                Obvebex.Common.Core.CMsgSrv.SysMsg("Saving map project - " + ex.ToString(), CHaMsgInfo.MsgType.SendOnlyToList, CHaMsgInfo.MsgPlace.MessageListView, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
            }

            return returnValue;
        }
        // '-- Reset the setting for close an active project
        public override void Reset()
        {
            // Does nothing when no application object is held; because the same field is set to
            // null at the end, a second call is a no-op.
            if (m_pAoApp is null) return;

            // Callbacks are cancelled first, so none of them run while the helper objects are
            // being dropped.
            mdlHaCallBack.CancelCallBacks(CHaBase.AppType);

            m_oDigitizeLink = null;
            m_oActElm = null;
            m_oSrvRenderer = null;
            m_oSrvOutput = null;

            // The hot-select helper is reset before its reference is dropped, so it can undo its
            // own state.
            if (m_oSrvHotSelect is not null)
                m_oSrvHotSelect.Reset();

            m_oSrvHotSelect = null;
            m_oMapSettings = null;
            m_oNetworkBuilder = null;

            if (m_outputSource is not null)
            {
                m_outputSource.Dispose();
                m_outputSource = null;
            }

            m_oSrvGeodatabaseSync = null;
            m_mapDisplay = null;
            ClearEventGeometry();

            // remove to avoid dead lock issues during application restart.
            m_tokenRefreshTimer?.Dispose();
            m_tokenRefreshTimer = null;

            m_pAoApp = null;
            // Forces a garbage collection once the references have been released.
            GC.Collect();
        }

        public async Task PrjImportH2ONET()
        {
            // The flag stays set if the import throws, because it is not reset in a finally block;
            // PRJ_LOAD would then keep skipping map initialisation.
            m_bImportingProject = true;
            // The two import methods differ only in the flag they pass to
            // InitMapFromPropertyPagesAsync: false here and true for H2OMAP.
            await InitMapFromPropertyPagesAsync(false);
            m_bImportingProject = false;
        }
        public async Task PrjImportH2OMAP()
        {
            m_bImportingProject = true;
            await InitMapFromPropertyPagesAsync(true);
            m_bImportingProject = false;
        }

        /// <summary>
        /// Imports the given file into the project database and then rebuilds map data. It returns
        /// true only when the import call reports success; a failure names the file in the message
        /// list.
        /// </summary>
        private async Task<bool> ImportEPAPrjDB(string sEPAFile)
        {
            bool returnValue = false;
            try
            {
                returnValue = false;

                if (ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_DataImportDefaultModelData(sEPAFile, CHaPrjSrv.GetPrjDBPath())))
                {
                    AoApp.SetMouseCursor(2);

                    // - Attempt to run any class connected to a Hydraulic Exchanger
                    await CHaDataExchange.Instance.ForceFullNetwork(true); // Network Edit
                    await CHaDataExchange.Instance.ForceFullNetwork(false); // Model Layers

                    await CHaFeatureTblSrv.ResetTableJoin(false);
                    CHaZoom.SetFullExtent(true);

                    // - Updatet table information
                    if (CHaXDBSrv.Instance.UpdateTableInfo())
                    {
                        conDocWin.Default.RefreshSpd();
                    }

                    // Five data-change callbacks tell the other services about the new model data,
                    // and then the scenario list is refreshed.
                    mdlHaCallBack.OnDataChanged((int)HnCallBackType.CB_WATERQUALITY_ADD_SCENARIO);
                    mdlHaCallBack.OnDataChanged((int)HnCallBackType.CB_REFRESH_TANK_AUTOSIZE);
                    mdlHaCallBack.OnDataChanged((int)HnCallBackType.CB_REFRESH_TANK_VOLUME);
                    mdlHaCallBack.OnDataChanged((int)HnCallBackType.CB_REFRESH_VALVE_ESTIMATION);
                    mdlHaCallBack.OnDataChanged((int)HnCallBackType.CB_REFRESH_PIPE_COAGULANT);
                    CHaOutputControl.Instance.UpdateCmbScenario(true);

                    returnValue = true;
                    return returnValue;
                }
                else
                {
                    CMsgSrv.SysMsg(Resources.STR_COULD_NOT_IMPORT_EPANET_PROJECT + sEPAFile + "'.", CHaMsgInfo.MsgType.SendOnlyToList, CHaMsgInfo.MsgPlace.MessageListView, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true);
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Import EPANET project: " + ex.ToString(), CHaMsgInfo.MsgType.SendOnlyToList, CHaMsgInfo.MsgPlace.MessageListView, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true);
            }

            return returnValue;
        }
        #endregion

        public void PrjLiveDataAdapter()
        {
            // Returns quietly when no "Live Data Service" is registered or the registered service
            // is of another type.
            if (CHaSrvMgr.Instance.GetSrv("Live Data Service") is not CHaLiveDataSrv LiveDataService)
                return;
            LiveDataService.LaunchLiveDataConnection();
        }
        public void PrjPublishToInfo360()
        {
            var frm = new ZentaRio.HaMapSrv.Forms.Info360.frmExportToInfo360();
            frm.ShowDialog();
        }
        public void PrjControlOverview()
        {
			INFOTools.Framework.Shared.CursorHelper.SetDefaultCursor();
            // The main window's handle is passed as the dialog's owner.
            ZentaRio.Common.HxDll.Hx_RunDialog(new WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle, ZentaRio.Common.Dialogs.ID_PROJECT_CONTROL, 0, "");
        }

        /// <summary>
        /// Pending edits are saved before the dialog opens, and Tab chooses the page shown first.
        /// The dialog opens only when it initialises with the renderer, and element data is read
        /// again after it closes, whatever the user chose.
        /// </summary>
        public async Task PrjPreferences(int Tab = 0)
        {
            if (SrvRenderer is null) 
                return;

            await ZentaRio.HaMapSrv.Controls.conDocWin.Default.SaveChange();

            var frm = new frmPreferences();

            frm.SelectTabIndex = Tab;

            // set showmessage
            if (await frm.Init(SrvRenderer))
            {
                frm.ShowDialog();

                // re-read element data
                conDocWin.Default.ReReadElmInfo(true);
            }
        }

        #region Info360
        /// <summary>
        /// Shows the login dialog modally and reports whether a connection was made once it closes.
        /// </summary>
        public bool PrjInfo360Login()
        {
            var frm = new ZentaRio.HaMapSrv.Forms.Info360.frmInfo360Login();
            frm.ShowDialog();
            return frm.IsConnected;
        }
        #endregion

        #region Activate element function
        public async Task<bool> ActElmSelectAsync(Feature pReturnFeature, int nNetWorkType, Geometry pSearchEnvelop)
        {
            bool bRet = false;
            pReturnFeature = null;
            // The value 159 is treated as a request for all network types.
            if (nNetWorkType == 159)
                nNetWorkType = CHaBase.NetworkType.NetworkTypeAll;


            // Returns false without activating anything when no active-element object exists.
            if (m_oActElm is not null)
            {
                // wait for SWMM finish updating the form
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(async () =>
                {
                    await ZentaRio.HaMapSrv.Controls.conDocWin.Default.SaveSpd(false);

                }));

                bRet = await m_oActElm.ActivateElmAsync(pReturnFeature, nNetWorkType, pSearchEnvelop);
            }
            return bRet;
        }
        #endregion
 
        #region Edit Network
        public void EditResetTableJoin()
        {
            CHaFeatureTblSrv.ResetTableJoin();
        }
        public async Task<bool> EditNetworkAddElm(Geometry pGeometry, FeatureLayer pFeatureLayer, int nIDType, string sID, string sDescript, string sFromNode, string sToNode)
        {
            Geometry pNetWorkGeometry = null;
            bool bRet;

            // - Geometry Is Optional if nIDType=5 or sId ="",the latter will use project set grid size to create the new element.
            pNetWorkGeometry = pGeometry;
            // Routing depends on both arguments: nIDType 2 with an empty ID calls AddNodeElm,
            // while nIDType 5, or any type with a non-empty ID, calls AddElm with the from and to
            // nodes.
            if (nIDType != 5 && sID.Length < 1)
            {
                bRet = await CHaMapEditNetwork.Instance.AddNodeElm(pNetWorkGeometry, pFeatureLayer, nIDType, sID);
            }
            else
            {
                bRet = await CHaMapEditNetwork.Instance.AddElm(pNetWorkGeometry, pFeatureLayer, nIDType, sID, sDescript, sFromNode, sToNode, true);
            }
            return bRet;
        }
        public async Task<bool> EditNetworkRegrawLink(Geometry pGeometry, FeatureClass pFeatureClass, string sFromNode, string sToNode)
        {
            Geometry pNetWorkGeometry = null;
            FeatureClass pTargetFeatureClass = null;

            // - Geometry Is Optional if nIDType=5 or sId ="",the latter will use project set grid size to create the new element.
            pNetWorkGeometry = pGeometry;
            pTargetFeatureClass = pFeatureClass;
            // The geometry is cast to Polyline, so any other geometry type throws; otherwise the
            // method always returns true.
            await CHaMapEditNetwork.Instance.UpdateReshapeLink(pTargetFeatureClass, (Polyline)pNetWorkGeometry, sFromNode, sToNode);
            return true;
        }
        public async Task<bool> EditNetworkMoveNode(Map pMap, string sNodeID, MapPoint pNewPoint)
        {
            // Passes the call through and returns the result of dragging the node.
            return await CHaMapEditNetwork.Instance.UpdateDragNode(pMap, sNodeID, pNewPoint);
        }
        
        public async Task<bool> EditNetworkEditVertex(Map pMap, string sLinkId, Polyline pLine)
        {
            FeatureClass pFeatureClass = null;
            int nType = 0;
            // The feature class comes from the active element's ID type, so an element must have
            // been activated first; it is then resolved to the original feature class before the
            // link is reshaped.
            pFeatureClass = CHaModelSrv.Instance.GetFeatureClassByIDType(pMap, m_oActElm.m_nType);
            pFeatureClass = await CHaLayerSrv.GetOriginalFeatureClass(pFeatureClass);
            // The same ID type is converted to an element type, and the reshape call receives that
            // element type.
            nType = CHaBase.ModelSrv.IDType2ElmType(m_oActElm.m_nType);
            await CHaMapEditNetwork.Instance.UpdateReshapeLinkEx(pMap, nType, sLinkId, pFeatureClass, pLine);
            return true;
        }

        #endregion

        #region Map Display
        /// <summary>
        /// Declared async void, so callers cannot await it or catch exceptions from the theme
        /// dialog.
        /// </summary>
        public async void RendMapDisplay()
        {
            await ShowMapThemeDialog();
        }
        #endregion

        /// <summary>
        /// Returns false when no map view is active. Otherwise it copies the active map, switches
        /// the copy to a scene, and opens it in a new scene pane.
        /// </summary>
        public async Task<bool> Create3DView2()
        {
            return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(async () =>
            {
                if (MapView.Active == null) return false;

                // Create a copy of the active map
                Map sourceMap = MapView.Active.Map;
                Map map3D = MapFactory.Instance.CopyMap(sourceMap);

                CIMMap cimMap = map3D.GetDefinition();
                cimMap.MapType = ArcGIS.Core.CIM.MapType.Scene;
                map3D.SetDefinition(cimMap);

                // CIM Flattened is not handled well in ArcGIS Pro, so we need to turn it off
                foreach (FeatureLayer layer in map3D.GetLayersAsFlattenedList().OfType<FeatureLayer>())
                {
                    // Only visible feature layers whose definition is a basic feature layer have
                    // flattening turned off; every other layer keeps its definition.
                    if (!layer.IsVisible) continue;
                    if (layer.GetDefinition() is not CIMBasicFeatureLayer spatialCIM) continue;
                    spatialCIM.IsFlattened = false;
                    layer.SetDefinition(spatialCIM);
                }

                // The copy gets its own name, so it can be told apart from the source map in the
                // contents.
                map3D.SetName("GarsaLor 3D");

                // Create the map content in the Contents view (TOC)
                await ArcGIS.Desktop.Core.FrameworkExtender.CreateMapPaneAsync(FrameworkApplication.Panes, map3D, MapViewingMode.Scene);
                
                return true;

            });
        }
    }
}
