/*
 * Connects the map service to the attribute browser control, map theme display, an authentication
 * token timer, an analytics tracker, diagnostics loaders and facility domain editing.
 * GetMapDisplayWorkflow reads the project's ini file and decides whether RefreshModelData and
 * SetMapSourceData work through geodatabase synchronization or through the in-memory map display.
 * The three domain methods queue work on the ArcGIS worker thread and rewrite a mode attribute
 * with SQL inside edit operations. They then save edits, clear cached domain tables, redraw the
 * affected layers and bring the ribbon state in line with HasDomain. RefreshTokenTimer starts a
 * timer whose handler fetches a token and schedules its own next run before the token expires.
 */
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.HaTools;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obvebex.HaSrvReg;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core.Geoprocessing;
using ArcGIS.Desktop.Editing;
using ZentaRio.HaServices;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using System.Diagnostics;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Catalog;
using System.Windows;
using System.Data.Common;
using ArcGIS.Desktop.Internal.AGPP.Utility;
using System.Data;
using MessageBox = System.Windows.MessageBox;
using ZentaRio.HaMapSrv.Controls;
using ZentaRio.HaLiveDataSrv;
using System.Timers;
using System.Windows.Forms;
using Button = System.Windows.Controls.Button;
using Timer = System.Timers.Timer;
using System.Runtime.InteropServices;
using ZentaRio.HaMapSrv.MapDisplay.Strategies;
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;
using ZentaRio.HaMapSrv.Services;
using ZentaRio.HaMapSrv.CriticalityAnalysis.Views;

using MessageBoxStyle = Microsoft.VisualBasic.MsgBoxStyle;
namespace ZentaRio.HaMapSrv
{
    public partial class CHaMapSrv : CHaMapBaseSrv, IHaMapSrv
    {
        #region "Refresh Module Data in MAP"

        /// <summary>
        /// Refresh model data behind map according to an element list
        /// </summary>
        /// <param name="elemList">element list</param>
        public async Task RefreshModelData(IList<int> elemList = null)
        {
            // Maps each element type (0 to 5) to the pair of table kinds 0 and 1 to synchronize;
            // both workflows below receive this same table.
            IDictionary<int, IList<int>> elementTable = new Dictionary<int, IList<int>>();
            // A null list refreshes every element type 0 through 5; otherwise only the listed
            // types are refreshed, each with kinds 0 and 1. Example: [2, 5] gives {2: [0,1], 5:
            // [0,1]}. A type repeated in the list makes Dictionary.Add throw ArgumentException,
            // and an empty list yields an empty table that is passed on unchanged.
            if (elemList == null)
                elementTable = new Dictionary<int, IList<int>>
                {
                    { 0, [0, 1] },
                    { 1, [0, 1] },
                    { 2, [0, 1] },
                    { 3, [0, 1] },
                    { 4, [0, 1] },
                    { 5, [0, 1] }
                };
            else
                foreach (var element in elemList)
                    elementTable.Add(element, new List<int>() { 0, 1 });

            // GetMapDisplayWorkflow reads the project ini on each call. A project whose setting is
            // "FALSE" goes to geodatabase sync, and any other setting goes to the in-memory table.
            if (GetMapDisplayWorkflow() == MapDisplayWorkflowType.Default)
            {
                await SrvGeodatabaseSync.SynchronizeDataParallel(null, elementTable);
            }
            else if (GetMapDisplayWorkflow() == MapDisplayWorkflowType.PluginDataSource)
            {
                // This call is not awaited, so the method does not wait on the in-memory
                // synchronization.
                CHaSrvMapDisplay.Instance.SynchronizeInMemoryTable(elementTable);
            }
            
        }
        #endregion

        #region "Attribute Browser"

        /// <summary>
        /// Awaits the attribute browser's own save, so the returned task completes only after that
        /// control's save has run.
        /// </summary>
        public async Task SaveAttributeBrowserChanges() => await conDocWin.Default.SaveChange();

        /// <summary>
        /// Retrieves the parent form of the attribute browser control.
        /// </summary>
        /// <returns>Returns the parent form of the attribute browser control, or null if it does not exist or an exception occurs.</returns>
        public System.Windows.Forms.Form GetAttrBrowserForm()
        {
            // The result stays null when the control has no parent. If the parent is not a Windows
            // Forms Form, the cast throws InvalidCastException, which is only traced, so null is
            // returned then too.
            System.Windows.Forms.Form returnValue = null;
            try
            {
                if (conDocWin.Default.Parent != null)
                    returnValue = (System.Windows.Forms.Form)conDocWin.Default.Parent;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            return returnValue;
        }

        /// <summary>
        /// get the attribute browser control
        /// </summary>
        /// <returns>the attribute browser control</returns>
        public System.Windows.Forms.UserControl GetAttrBrowserControl()
        {
            System.Windows.Forms.UserControl returnValue = null;
            try
            {
                // Returns the shared conDocWin.Default instance itself, or null when no instance
                // exists; any exception raised while reaching it is traced and null is returned.
                if (conDocWin.Default != null)
                    returnValue = conDocWin.Default;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            return returnValue;
        }

        #endregion
        #region Attribute Browser(GarsaLor Compatibility)
        
        /// <summary>
        /// These compatibility members pass their arguments straight to the shared attribute
        /// browser control and make no checks of their own, so they depend on conDocWin.Default
        /// existing when they are called.
        /// </summary>
        public void UpdatePipeLen(string sID, double rLen)
        {
            conDocWin.Default.UpdatePipeLen(sID, rLen);
        }
        public void ActivateElmIDProp(bool bIsNode, string sID)
        {
            conDocWin.Default.ActivateElmID(bIsNode, sID);
        }
        public void UpdateSpd()
        {
            conDocWin.Default.UpdateSpd();
        }
        public void RemoveHistoryItem(bool bIsNode, string sID)
        {
            conDocWin.Default.RemoveHistoryItem(bIsNode, sID);
        }

        public void RefreshGeoData(int nElmType, string vaFromX, string vaToY)
        {
            conDocWin.Default.RefreshGeoData(nElmType, vaFromX, vaToY);
        }

        #endregion

        #region Utility APIs

        private int m_nCacheID0 = -1;
        private int m_nCacheID1 = -1;
        private int m_nCacheID2 = -1;

        /// <summary>
        /// Imports a spatial reference from a file path
        /// </summary>
        /// <param name="sFileName">file path</param>
        public async Task<SpatialReference> ImportSpatialReference(string sFileName, bool bH2OMAP)
        {
            SpatialReference returnValue = null;

            try
            {
                // Any failure while reading the projection file is traced and the method yields
                // null rather than throwing, so callers must check the result for null.
                returnValue = await CHaMapExtent.GetPrjFileSpatialReference(sFileName);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            return returnValue;
        }
        /// <summary>
        /// Changes the current project's spatial reference to a new type.
        /// </summary>
        public static async Task PrjChangeSpatialRef()
        {
            var pMap = CHaMapBaseSrv.Instance.GetAoFocusMap();
            // Without a focus map there is nothing to reproject, so the method ends before any
            // dialog is built.
            if (pMap == null) return;

            SpatialReference mapSpatialRef = await CHaMapExtent.GetPrjMapSpatialRef();

            var frmSpatialRef = new Obvebex.Common.Core.Forms.frmChangeSpatialRef();
            // Init receives the map's present spatial reference; when Init returns false, the
            // dialog is never shown.
            if (!frmSpatialRef.Init(mapSpatialRef))
                return;

            frmSpatialRef.ShowDialog();
            // m_bOk is read only after the modal ShowDialog returns. Only then is m_pNewSpatialRef
            // applied to the map, and the user is told of success or failure through a map
            // message.
            if (frmSpatialRef.m_bOk)
            {
                if (await CHaMapExtent.ChangePrjSpatialRef(pMap, frmSpatialRef.m_pNewSpatialRef))
                    CMsgSrv.SysMsg("The current project spatial reference has been changed.", CHaMsgInfo.MsgType.Map, CHaMsgInfo.MsgPlace.Ui);
                else
                    CMsgSrv.SysMsg("Could not change the current project spatial reference.", CHaMsgInfo.MsgType.Map, CHaMsgInfo.MsgPlace.Ui);
            }
        }

        #endregion

        #region "Gainsight Analytics"

        /// <summary>
        /// To determine if the Gainsight is initialized.
        /// </summary>
        public bool GainsightInitialized { get; set; }

        /// <summary>
        /// Initializes the Gainsight info for the current project.
        /// </summary>
        public void InitializeGainsightInfo()
        {
            // Replaces any earlier tracker with a new one. GainsightInitialized records whether
            // Initialize succeeded, but TrackGainsightEvents does not consult it.
            m_gainsight = new CHaGainsight();
            GainsightInitialized = m_gainsight.Initialize();
        }

        /// <summary>
        /// Tracks Gainsight events based on the specified event type and data.
        /// </summary>
        /// <param name="eventType">The type of Gainsight event to track.</param>
        /// <param name="eventData">The data associated with the event.</param>
        public void TrackGainsightEvents(GainsightEventType eventType, object eventData = null)
        {
            // Uses the tracker created by InitializeGainsightInfo, so that method must run first.
            // The gateway case records the event only when eventData is a
            // CHaGainsightGISGatewayEvent; other data and other event types are ignored without
            // any message.
            switch (eventType)
            {
                case GainsightEventType.GainsightEventApplicationOpen:
                    m_gainsight.TrackApplicationOpen();
                    break;
                case GainsightEventType.GainsightEventGISGatewayExchange:
                    if (eventData is CHaGainsightGISGatewayEvent gatewayEvent)
                    {
                        m_gainsight.TrackGISGatewayExchange(gatewayEvent);
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Hydraulic Diagonistics
    
        /// <summary>
        /// Applies Diagnostics Data to Map
        /// </summary>
        public async Task<bool> LoadTroubleshootingData()
        {
            bool returnValue = false;
            try
            {
                // The result is true only when a troubleshooting file path was found and read
                // without an exception. No file gives false without a message, while a read error
                // is reported to the user and also gives false.
                CHaHydraulicDiagonistics Diag = new CHaHydraulicDiagonistics();
                string TroubleshootingFile = Diag.GetTroubleshootingFile();

                if (string.IsNullOrEmpty(TroubleshootingFile))
                    return returnValue;

                await Diag.ReadDiagonisticsInfo(TroubleshootingFile);

                returnValue = true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Read diagnostic data error! " + ex.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Ui);
            }

            return returnValue;
        }

        #endregion

        #region "Fireflow Diagonistics"
        /// <summary>
        /// Loads the fireflow diagnostics data.
        /// </summary>
        public async Task<bool> LoadFireflowDiagnosticsData()
        {
            bool returnValue = false;

            try
            {
                // Same flow as LoadTroubleshootingData: an empty file path returns false quietly,
                // a parse error is reported with its message and returns false, and only a
                // completed parse returns true.
                CHaFireflowDiagonistics fireflowDiagonistics = new CHaFireflowDiagonistics();
                string fireflowDiagnosticsFile = fireflowDiagonistics.GetFireflowDiagnosticsFile();

                if (string.IsNullOrEmpty(fireflowDiagnosticsFile))
                    return returnValue;

                await fireflowDiagonistics.ParseFireflowDiagonisticsInfo(fireflowDiagnosticsFile);

                returnValue = true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Read fireflow diagnostics data error! " + ex.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Ui);
            }

            return returnValue;
        }
        #endregion

        #region "MapDisplay"
        public override async Task<bool> SetMapSourceData(string sDBPath, string sOriginalDBPath, bool isSyncData = false)
        {
            // Only the plugin data source workflow touches map theme data here; in both workflows
            // the base class call at the end still sets the source data.
            if (GetMapDisplayWorkflow() == MapDisplayWorkflowType.PluginDataSource)
            {
                // A path ending in the project folder extension for the current application type
                // persists the theme data and passes isSyncData on. Any other path first removes a
                // theme group that no longer applies, then unpersists the theme data.
                if (sDBPath.EndsWith(GlobalConst.PRJ_FOLDEREXT(CHaBase.AppType)))
                {
                    await CHaSrvMapDisplay.Instance.PersistMapThemeData(isSyncData);
                }
                else
                {
                    // Layer access has to run on the ArcGIS worker thread, hence QueuedTask.Run.
                    // The task is awaited, so the removal finishes before UnpersistMapThemeData
                    // starts.
                    await QueuedTask.Run(() =>
                    {
                        var map = Instance.GetAoFocusMap();
                        if (map != null)
                        {
                            // Finds the first group layer named "Map Theme" at any nesting depth,
                            // comparing names without regard to case.
                            var groupLayer = (from gl in map.GetLayersAsFlattenedList().OfType<GroupLayer>()
                                              where gl.Name.ToUpper() == "Map Theme".ToUpper()
                                              select gl).FirstOrDefault();

                            var isEditingProject = Instance.IsMapPrjReady;
                            var currentMode = GetMapDisplayWorkflow();
                            var settingMode = GetMapDisplayWorkflow();
                            // The theme group is removed only when no map project is being edited,
                            // the two workflow readings differ and the group exists. The message
                            // is shown before the layer is removed.
                            if (!isEditingProject && currentMode != settingMode && groupLayer != null)
                            {
                                CMsgSrv.SysMsg("Reset map theme because current map display mode is different from global settings. ", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Ui, MessageBoxStyle.ApplicationModal);
                                map.RemoveLayer(groupLayer);
                            }
                        }
                    });
                    await CHaSrvMapDisplay.Instance.UnpersistMapThemeData();
                }
            }
            return await base.SetMapSourceData(sDBPath, sOriginalDBPath, isSyncData);
        }

        /// <summary>
        /// Refresh the countdown timer of the authentication token.
        /// </summary>
        public void RefreshTokenTimer()
        {
            // The timer is created and wired to RefreshTokenElapsed only on the first call; later
            // calls reuse it.
            if (m_tokenRefreshTimer == null)
            {
                m_tokenRefreshTimer = new Timer();
                m_tokenRefreshTimer.Elapsed += RefreshTokenElapsed;
            }

            // Runs the refresh at once on the calling thread instead of waiting for the timer; the
            // handler then sets the interval and starts the timer.
            RefreshTokenElapsed(null, null);
        }

        /// <summary>
        /// Refresh the authentication token.
        /// </summary>        
        private void RefreshTokenElapsed(object sender, ElapsedEventArgs e)
        {
            var info = CHaLiveDataSrv.Instance.LoadLoginInfoFromFile();
            // A token refresh happens only when saved login info exists and its login kind matches
            // this value regardless of case; in every other case the timer is stopped, so no
            // further refreshes run.
            if (info != null && info.Login.ToLower() == "forge")
            {
                // A 4096-byte unmanaged buffer receives the token as a null-terminated ANSI string
                // from the message call. The buffer is freed right after the string is copied into
                // managed memory.
                IntPtr ptrToken = Marshal.AllocHGlobal(4096);
                IntPtr wParam = new IntPtr(HNMSG_SWCPKG_ID_TOKEN);
                ZentaRio.Common.HxDll.Hx_UtilSendSrvMsg("Lanbevel External Data Source Extension Package", wParam, ptrToken);
                string authenticationToken = Marshal.PtrToStringAnsi(ptrToken);
                Marshal.FreeHGlobal(ptrToken);

                // An empty or whitespace token leaves the timer as it is, neither restarted nor
                // stopped.
                if (!string.IsNullOrWhiteSpace(authenticationToken))
                {
                    // The handler can run before RefreshTokenTimer has created the timer, so it
                    // creates one here. An existing timer is stopped so that the new interval
                    // takes effect from a fresh start.
                    if (m_tokenRefreshTimer == null)
                    {
                        m_tokenRefreshTimer = new Timer();
                        m_tokenRefreshTimer.Elapsed += RefreshTokenElapsed;
                    }
                    else
                    {
                        m_tokenRefreshTimer.Stop();
                    }

                    // RefreshToken returns the token's expiry time or null; with null, the
                    // interval the timer already had is kept.
                    var expirationTime = CHaLiveDataSrv.Instance.GetLoginSrv().RefreshToken(authenticationToken);
                    if (expirationTime != null)
                    {
                        // Schedules the next refresh five minutes before expiry. Example: expiry
                        // at 10:00 with the time now 9:00 gives 55 minutes, an interval of
                        // 3,300,000 ms. Math.Abs turns a negative difference into a positive
                        // interval, since Timer.Interval must be greater than zero.
                        var timeDiff = expirationTime.Value.AddMinutes(-5) - DateTime.Now;
                        m_tokenRefreshTimer.Interval =  Math.Abs(timeDiff.TotalMilliseconds);
                    }

                    m_tokenRefreshTimer.Start();
                }
            }
            else
            {
                // The null-conditional call covers the case where no timer has been created yet.
                m_tokenRefreshTimer?.Stop();
            }
        }



        /// <summary>
        /// Shows the dialog window for setting the current map theme.
        /// </summary>
        /// <returns>True if the theme was successfully set, false otherwise.</returns>
        public async Task<bool> ShowMapThemeDialog(ZentaRio.HaMapSrv.MapDisplay.UI.Models.MapTheme theme = null)
        {
            // Without a given theme, one is chosen: the theme named in the "Last Map Theme" data
            // bag entry, matched regardless of case, or else the first loaded theme.
            if (theme == null)
            {
                var themes = CHaSrvMapDisplay.Instance.LoadAllMapThemes();
                // When no themes exist, the operation control's add-map-display flow runs instead
                // of the dialog, and its result is returned.
                if (themes == null || themes.Count == 0)
                {
                    return await conDocWin.Default.ctlOperation.AddMapDisplayExternal();
                }

                // The empty default means no stored name, in which case the name lookup is skipped
                // and the first theme is used.
                var themeName = ZentaRio.Common.HxDll.DataBagGetString(1, "General", "Last Map Theme", "");
                if (!string.IsNullOrEmpty(themeName))
                {
                    theme = themes.Where(t => t.Name.ToUpper() == themeName.ToUpper()).FirstOrDefault();
                }

                if (theme == null)
                {
                    theme = themes[0];
                }
            }
            

            // The theme reaches StandardMapDisplay through this parameter dictionary under the key
            // "mapTheme".
            var parameters = new Dictionary<string, object>();
            parameters.Add("mapTheme", theme);

            var context = new MapDisplayContext(new StandardMapDisplay(parameters));
            // The dialog is modal and owned by the application main window; it is awaited, so the
            // node refresh below runs only after it closes.
            var dialogResult = await context.ShowDialog(System.Windows.Application.Current.MainWindow);

            // The map display node is refreshed whether the dialog returned true or false.
            conDocWin.Default.ctlOperation.RefreshMapDisplayNode();

            return dialogResult;
        }

        #endregion

        /// <summary>
        /// Gets the current focus map in ArcGIS
        /// </summary>
        public Map GetFocusMap()
        {
            IHaApplication pApp = CHaMapBaseSrv.Instance.AoApp;
            // Returns null when no application object is registered; otherwise returns that
            // application's focus map.
            if (pApp == null)
                return null;

            return pApp.FocusMap;
        }

        /// <summary>
        /// Retrieves the map display type from the project INI file.
        /// </summary>
        /// <returns>The map display type as a MapDisplayWorkflowType enum value.</returns>
        public MapDisplayWorkflowType GetMapDisplayWorkflow()
        {
            try
            {
                // PluginDataSource is the fallback whenever no setting can be read: with no
                // project path, with no Project.ini, or after an exception.
                var prjPath = CHaPrjSrv.GetPrjDBPath();

                if (string.IsNullOrEmpty(prjPath))
                    return MapDisplayWorkflowType.PluginDataSource;

                var sPrjFile = prjPath + @"\Project.ini";
                var winTool = new CHaWinAPI();
                if (!winTool.FileExists(sPrjFile))
                    return MapDisplayWorkflowType.PluginDataSource;

                // Reads "In Memory Map Display" from the General section with a 1024-character
                // buffer and an empty default. Only the text FALSE, in any case, selects Default:
                // "false" gives Default, while "TRUE", "0" or a missing key give PluginDataSource.
                var sMapDisplayMode = winTool.GetIniStr(sPrjFile, "General", "In Memory Map Display", 1024, "");
                if (!string.IsNullOrEmpty(sMapDisplayMode) && sMapDisplayMode.ToUpper() == "FALSE")
                {
                    return MapDisplayWorkflowType.Default;
                }
            }
            catch (Exception ex)
            {
                // The error is reported through the basic message place, and the method then falls
                // through to PluginDataSource.
                CMsgSrv.SysMsg("Get MapDisplay Information error: " + ex.Message, CHaMsgInfo.MsgType.Error
                  , CHaMsgInfo.MsgPlace.Basic, MessageBoxStyle.Information, false, true, "GarsaLor Pro");
            }

            return MapDisplayWorkflowType.PluginDataSource;
        }

        /// <summary>
        /// Displays the critical analysis window for the element.
        /// </summary>
        public void CriticalityAnalysis()
        {
            // The window is modal and owned by the main window, so this call blocks until the user
            // closes it.
            var winView = new CriticalityAnalysisMainView
            {
                Owner = System.Windows.Application.Current.MainWindow
            };

            winView.ShowDialog();
        }

        /// <summary>
        /// Applies a map theme based on the specified element types.
        /// </summary>
        /// <param name="elementStr">The element types to apply the map theme to.</param>
        public void ApplyMapThemeWithElementTypes(string elementStr)
        {
            // Names are split on commas and matched regardless of case but not trimmed, so " pipe"
            // maps to -1 and is dropped. Example: "Pipe,,tank,Hydrant" gives [5, 1], skipping the
            // empty entry and the unknown name; repeated names are kept. A null string throws
            // NullReferenceException.
            var elementList = elementStr.Split(',');
            IList<int> types = new List<int>();
            foreach (var element in elementList)
            {
                if (string.IsNullOrEmpty(element))
                    continue;

                // Maps each name to its element type number, the same 0 to 5 numbers used as
                // element types elsewhere here, with -1 marking an unknown name.
                var index = element.ToLower() switch
                {
                    "junction" => 0,
                    "reservoir" => 2,
                    "tank" => 1,
                    "pipe" => 5,
                    "pump" => 3,
                    "valve" => 4,
                    _ => -1
                };
                if (index >= 0)
                {
                    types.Add(index);
                }
            }

            // The list is passed on even when it is empty because no name matched.
            SrvRenderer.UpdateMap(types);
        }

        /// <summary>
        /// Retrieves a list of model tables for different element types and table types.
        /// </summary>
        /// <returns>A list of tuples, where each tuple contains the table name and its description.</returns>
        public IList<(string tableName, string description)> ListModelTables()
        {
            // Produces 18 entries: element types 0 to 5, each with three table kinds in order, so
            // the entry at index 3 * elementType + tableType belongs to that pair.
            var modelTables = new List<(string tableName, string description)>();
            for (int elementType = 0; elementType <= 5; elementType++)
            {
                for (int tableType = 0; tableType < 3; tableType++)
                {
                    // TableName is called with 1 to 3 while tableType runs 0 to 2, and only the
                    // first kind gets the "_h" suffix appended to its table name.
                    var modelTableName = CHaModelBaseSrv.Instance.ElmProperties[elementType]
                    .TableName(tableType + 1);
                    var layerName = CHaModelBaseSrv.Instance.ElmType2LayerName(elementType);
                    if (tableType == 0)
                        modelTableName += "_h";

                    // Kind 0 is information, kind 1 is demand data for element type 0 and
                    // hydraulic data for all other types, and kind 2 is simulation results. The
                    // default branch is not reached in this loop because tableType stays below 3.
                    var description = tableType switch
                    {
                        0 => $"{layerName} Information",
                        1 => elementType == 0 ? $"{layerName} Demand (Modeling) Data" : $"{layerName} Hydraulic (Modeling) Data",
                        2 => $"{layerName} Simulation Result",
                        _ => $"{layerName} Other Data",
                    };
                    (string tableName, string description) modelTable = (modelTableName, description);
                    modelTables.Add(modelTable);
                }
            }
            return modelTables;
        }

        #region "Facility Domain APIs"
        /// <summary>
        /// Adds elements to the domain.
        /// </summary>
        /// <param name="idDict">A dictionary containing the element IDs.</param>
        public void AddElementsToDomain(IDictionary<int, IList<string>> idDict)
        {
            // Null or empty input returns at once, before any work is queued.
            if (idDict == null || idDict.Count == 0)
                return;

            // The queued task is not awaited, so the method returns before the update, save and
            // redraw finish, and errors from the task do not reach the caller.
            QueuedTask.Run(async () =>
            {
                // Uses the active map view's map and falls back to the registered focus map; with
                // neither, nothing is changed.
                var currentMap = MapView.Active?.Map;
                if (currentMap == null) currentMap = GetFocusMap();

                if (currentMap != null)
                {

                    List<int> domainIndexList = new List<int>();

                    foreach (var id in idDict)
                    {
                        // Each ID is wrapped in single quotes, with any single quote inside it
                        // doubled. For example, IDs P1 and O'Neil become 'P1','O''Neil' in the IN
                        // list.
                        var statementArray = id.Value.Select(id => $"\'{id?.Replace("'", "''")}\'");
                        var statement = string.Join(",", statementArray);

                        // Only rows still in the current mode are moved into the domain mode; rows
                        // in any other mode are left alone.
                        var currentMode = CHaModelSrv.Instance.CurrentMode;
                        var domainMode = CHaModelSrv.HG_FACILITY_DOMAIN_MODE;

                        var elementFC = await CHaModelSrv.Instance.GetFeatureClassByElmType(currentMap, id.Key);
                        if (elementFC != null)
                        {
                            // One UPDATE runs per dictionary key: the key selects the element
                            // type's feature class and its values select rows by ID.
                            var sSql = $"UPDATE {elementFC.GetName()} SET {ATTR_MOTYPE} = {domainMode} WHERE {ATTR_MOTYPE} = {currentMode} AND {ATTR_ID} IN ({statement})";
                            using var datastore = elementFC.GetDatastore();
                            if (datastore is Geodatabase geodatabase)
                            {
                                // The statement runs inside an edit operation callback tied to the
                                // feature class, so it joins the ArcGIS edit session that
                                // SaveEditsAsync saves later.
                                EditOperation edit = new EditOperation();
                                edit.ShowProgressor = false;
                                edit.Callback((context) =>
                                {
                                    DatabaseClient.ExecuteStatement(geodatabase, sSql);
                                }, elementFC);

                                // Only element types whose edit succeeded are recorded for saving
                                // and redraw. A failed type is reported with the edit's error
                                // message, and the loop moves on to the next key.
                                bool isExecute = edit.Execute();

                                if (isExecute == true)
                                    domainIndexList.Add(id.Key);
                                else
                                    CMsgSrv.SysMsg(edit.ErrorMessage, CHaMsgInfo.MsgType.Error
                                          , CHaMsgInfo.MsgPlace.Basic, MessageBoxStyle.Information, false, true, GlobalConst.HSTITLE_INFOMSGBOX);
                            }
                        }
                    }

                    // After at least one success, edits are saved first and only then are the
                    // cached domain tables cleared.
                    if (domainIndexList.Count > 0)
                    {
                        await ArcGIS.Desktop.Core.Project.Current.SaveEditsAsync();

                        CHaFacilityDomainSrv.Instance.ClearDomainTables();

                        // Refresh map
                        var pView = MapView.Active;
                        if (pView != null)
                        {
                            foreach (var domainIndex in domainIndexList)
                            {
                                if (CHaModelSrv.Instance.GetLayerByElmType(currentMap, domainIndex) is FeatureLayer featureLayer)
                                {
                                    // Clearing the display cache before Invalidate makes the layer
                                    // redraw from the updated rows over its full extent.
                                    featureLayer.ClearDisplayCache();
                                    pView.Invalidate(featureLayer, featureLayer.QueryExtent());
                                }
                            }
                        }

                        RefreshDomainRibbonCondition();
                    }
                    else
                    {
                        // When no update succeeded, the cached tables and ribbon state are reset
                        // only if a domain already exists.
                        if (CHaFacilityDomainSrv.Instance.HasDomain())
                        {
                            CHaFacilityDomainSrv.Instance.ClearDomainTables();
                            RefreshDomainRibbonCondition();
                        }

                    }

                    currentMap = null;
                }
            });
        }

        /// <summary>
        /// Clears the elements from the domain.
        /// </summary>
        public void ClearElementsFromDomain()
        {
            // Unlike the add and remove methods, there is no ID filter, and the modes come from
            // GlobalConst for the application type. Every row of element types 0 to 5 that is in
            // the domain mode goes back to the active mode. The whole task is wrapped so that any
            // exception becomes a map message.
            QueuedTask.Run(async () =>
               {
                   try
                   {
                       var currentMap = MapView.Active?.Map;
                       if (currentMap == null) currentMap = GetFocusMap();

                       if (currentMap != null)
                       {
                           List<int> domainIndexList = new List<int>();

                           var currentMode = GlobalConst.TYPE_ACTIVE(CHaBase.AppType);
                           var domainMode = GlobalConst.TYPE_DOMAIN(CHaBase.AppType);
                           for (int domainIndex = 0; domainIndex <= 5; domainIndex++)
                           {
                               // Each feature class, along with its datastore below, is disposed
                               // at the end of its loop pass.
                               using var elementFC = await CHaModelSrv.Instance.GetFeatureClassByElmType(currentMap, domainIndex);
                               if (elementFC != null)
                               {
                                   var sSql = $"UPDATE {elementFC.GetName()} SET {ATTR_MOTYPE} = {currentMode} WHERE {ATTR_MOTYPE} = {domainMode}";
                                   using var datastore = elementFC.GetDatastore();
                                   if (datastore is Geodatabase geodatabase)
                                   {
                                       // Execute the SQL statement
                                       EditOperation edit = new EditOperation();
                                       edit.ShowProgressor = false;

                                       edit.Callback((context) =>
                                       {
                                           DatabaseClient.ExecuteStatement(geodatabase, sSql);
                                       }, elementFC);

                                       bool isExecute = edit.Execute();

                                       // Failures here are shown as map messages rather than in
                                       // the error box used by the add and remove methods.
                                       if (isExecute == true)
                                           domainIndexList.Add(domainIndex);
                                       else
                                           CMsgSrv.SysMsg(edit.ErrorMessage, CHaMsgInfo.MsgType.Map, CHaMsgInfo.MsgPlace.Ui);
                                   }
                               }
                           }

                           // Follows the same save, clear, redraw and ribbon sequence as
                           // AddElementsToDomain.
                           if (domainIndexList.Count > 0)
                           {
                               await ArcGIS.Desktop.Core.Project.Current.SaveEditsAsync();
                               CHaFacilityDomainSrv.Instance.ClearDomainTables();

                               // Refresh map
                               var pView = MapView.Active;
                               if (pView != null)
                               {
                                   foreach (var domainIndex in domainIndexList)
                                   {
                                       if (CHaModelBaseSrv.Instance.GetLayerByElmType(currentMap, domainIndex) is FeatureLayer featureLayer)
                                       {
                                           featureLayer.ClearDisplayCache();
                                           pView.Invalidate(featureLayer, featureLayer.QueryExtent());
                                       }
                                   }
                               }

                               RefreshDomainRibbonCondition();
                           }
                           else
                           {
                               if (CHaFacilityDomainSrv.Instance.HasDomain())
                               {
                                   CHaFacilityDomainSrv.Instance.ClearDomainTables();
                                   RefreshDomainRibbonCondition();
                               }

                           }

                           currentMap = null;
                       }
                   }
                   catch (Exception ex)
                   {
                       CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.Map, CHaMsgInfo.MsgPlace.Ui);
                   }
               });
        }

        /// <summary>
        /// Removes elements from the domain based on the provided dictionary of IDs.
        /// </summary>
        /// <param name="idDict">The dictionary of IDs representing the elements to be removed from the domain.</param>
        public void RemoveElementsFromDomain(IDictionary<int, IList<string>> idDict)
        {
            // The reverse of AddElementsToDomain: the same quoted ID list selects the rows, but
            // rows in the domain mode are set back to the current mode.
            if (idDict == null || idDict.Count == 0)
                return;

            QueuedTask.Run(async () =>
            {
                var currentMap = MapView.Active?.Map;
                if (currentMap == null) currentMap = GetFocusMap();

                if (currentMap != null)
                {

                    List<int> domainIndexList = new List<int>();

                    foreach (var id in idDict)
                    {
                        var statementArray = id.Value.Select(id => $"\'{id?.Replace("'", "''")}\'");
                        var statement = string.Join(",", statementArray);

                        var currentMode = CHaModelSrv.Instance.CurrentMode;
                        var domainMode = CHaModelSrv.HG_FACILITY_DOMAIN_MODE;

                        var elementFC = await CHaModelSrv.Instance.GetFeatureClassByElmType(currentMap, id.Key);
                        if (elementFC != null)
                        {
                            // Rows already outside the domain mode are untouched, so removing IDs
                            // that were never added changes nothing for them.
                            var sSql = $"UPDATE {elementFC.GetName()} SET {ATTR_MOTYPE} = {currentMode} WHERE {ATTR_MOTYPE} = {domainMode} AND {ATTR_ID} IN ({statement})";
                            using var datastore = elementFC.GetDatastore();
                            if(datastore is Geodatabase geodatabase)
                            {
                                // Execute the SQL statement
                                EditOperation edit = new EditOperation();
                                edit.ShowProgressor = false;

                                edit.Callback((context) =>
                                {
                                    DatabaseClient.ExecuteStatement(geodatabase, sSql);
                                }, elementFC);

                                bool isExecute = edit.Execute();

                                if (isExecute == true)
                                    domainIndexList.Add(id.Key);
                                else
                                    CMsgSrv.SysMsg(edit.ErrorMessage, CHaMsgInfo.MsgType.Error
                                          , CHaMsgInfo.MsgPlace.Basic, MessageBoxStyle.Information, false, true, GlobalConst.HSTITLE_INFOMSGBOX);
                            }
                        }
                    }

                    // After at least one success, edits are saved, cached domain tables are
                    // cleared, the changed layers are redrawn and the ribbon state is updated, in
                    // that order.
                    if (domainIndexList.Count > 0)
                    {
                        await ArcGIS.Desktop.Core.Project.Current.SaveEditsAsync();

                        CHaFacilityDomainSrv.Instance.ClearDomainTables();
                        // Refresh map
                        var pView = MapView.Active;
                        if (pView != null)
                        {
                            foreach (var domainIndex in domainIndexList)
                            {
                                if (CHaModelSrv.Instance.GetLayerByElmType(currentMap, domainIndex) is FeatureLayer featureLayer)
                                {
                                    featureLayer.ClearDisplayCache();
                                    pView.Invalidate(featureLayer, featureLayer.QueryExtent());
                                }
                            }
                        }

                        RefreshDomainRibbonCondition();
                    }
                    else
                    {
                        if (CHaFacilityDomainSrv.Instance.HasDomain())
                        {
                            CHaFacilityDomainSrv.Instance.ClearDomainTables();
                            RefreshDomainRibbonCondition();
                        }

                    }
                    currentMap = null;
             
                }
            });
        }

        private static void RefreshDomainRibbonCondition()
        {
            // The "GarsaLor_Project_HasDomain" state controls ribbon conditions. It is activated
            // or deactivated only when it differs from HasDomain, so repeated calls change
            // nothing.
            if (CHaFacilityDomainSrv.Instance.HasDomain())
            {
                if (!FrameworkApplication.State.Contains("GarsaLor_Project_HasDomain"))
                    FrameworkApplication.State.Activate("GarsaLor_Project_HasDomain");
            }
            else
            {
                if (FrameworkApplication.State.Contains("GarsaLor_Project_HasDomain"))
                    FrameworkApplication.State.Deactivate("GarsaLor_Project_HasDomain");
            }
        }
        #endregion

        #region filtering

        protected IList<IDisposable> m_lstCloseStatusObjs = new List<IDisposable>();
        /// <summary>
        /// Check Valve Direction Status Objects
        /// </summary>
        protected IList<IDisposable> m_lstCVDirectionObjs = new List<IDisposable>();

        #endregion filtering
    }
}
