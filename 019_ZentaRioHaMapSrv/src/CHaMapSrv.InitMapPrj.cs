/*
 * Initializes the map service for one project and reports whether the project became active. It
 * picks a map from the active view, the first map item in the current ArcGIS Pro project, or a
 * newly created one. It then loads Project.ini settings into this service, the renderer, the
 * output service and the network builder, and hands them to the shared output control. Next it
 * creates or reloads the project's Map.gdb, upgrades the project database and refreshes display
 * watchers, the document window and active elements. Each step runs only while bRet is still true,
 * so the first failure skips most of what follows.
 */
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;

#region Using directives

using System;
using System.Linq;
using System.Windows;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Interop;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.Internal.Data;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Core.Geoprocessing;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Editing.Templates;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using ArcGIS.Desktop.Mapping.GeoprocessingUI;
using ArcGIS.Desktop.Mapping.Hyperlinks;
using ArcGIS.Desktop.Mapping.Syncronize;
using ArcGIS.Core.Internal.Editing;
using Obvebex.Common;
using Obvebex.Common.Core;
using static Obvebex.Common.GlobalEnum;
using Obvebex.Common.Interfaces;
using Obvebex.Common.ProUI;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.FrameworkStartup;

using ZentaRio.HaMapSrv.Controls;
using ZentaRio.HaMapSrv.Properties;
using ZentaRio.HaMapSrv.Services;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using FarPoint.Win.Spread;
using ArcGIS.Core.Internal.DDX;
using ArcGIS.Desktop.Internal.Catalog.PropertyPages;
using ArcGIS.Desktop.Internal.Mapping;
using ArcGIS.Desktop.Editing.Events;
using System.Runtime.InteropServices;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using ArcGIS.Core.Internal.Geometry;
using ArcGIS.Desktop.Internal.Layouts.Utilities;
using ArcGIS.Core.Internal.CIM;
using ArcGIS.Desktop.Layouts;
using ArcGIS.Desktop.Extensions;
using ArcGIS.Desktop.Internal.Mapping.Events;
using ZentaRio.HaMapSrv;
using Obvebex.HaSrvReg;
using System.Windows.Media.Animation;
using ArcGIS.Desktop.Core.Portal;
using System.CodeDom.Compiler;
using ArcGIS.Desktop.Mapping.LabelEngine;
using System.Data.Common;
using System.Net.WebSockets;
using System.Text.Json.Nodes;

#endregion

namespace ZentaRio.HaMapSrv
{
    public partial class CHaMapSrv: CHaMapBaseSrv, IHaMapSrv
    {

        #region Event Handlers
        /// <summary>
        /// When the caller passes no spatial reference, a new project's map is created with
        /// bUnitMiles set to true. If the map already existed, the argument is replaced by the
        /// active map's spatial reference before anything is created.
        /// </summary>
        public async Task<bool> InitMapPrj(CHaPrjSrv oPrj, bool bUpgradedb = false, SpatialReference ?pSpatialRefernce = null, Envelope? pExtent = null, string strMapIni = "", ApplicationType eAppType = ApplicationType.Legacy
            , bool tryingToRemoveLock = false)
        {
            // The value returned. It stays false until every step has run and is then copied from
            // bRet.
            bool bPrjActive = false;
            try
            {
                if (oPrj == null) { return false; }
                bool bRet = false;
                bool bNewMap = false;
                ArcGIS.Desktop.Mapping.Map? pMap;
                // The map is chosen in order: the active view's map, then the first
                // MapProjectItem, and only if there is none, a newly created map.
                if (ArcGIS.Desktop.Mapping.MapView.Active != null)
                {
                    pMap = ArcGIS.Desktop.Mapping.MapView.Active.Map;
                }
                else
                {
                    ArcGIS.Desktop.Mapping.MapProjectItem? pMapProjItem = ArcGIS.Desktop.Core.Project.Current.GetItems<ArcGIS.Desktop.Mapping.MapProjectItem>().FirstOrDefault();
                    if (pMapProjItem == null) 
                    {
                        // bNewMap keeps the caller's spatial reference for the create step,
                        // because only an existing map has its reference read back.
                        bNewMap = true;
                        pMap = await CreateInfoMap();
                    }
                    else
                    {
                        // GetMap has to run on the QueuedTask thread, so the call is wrapped and
                        // awaited here.
                        pMap = await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() => { return pMapProjItem.GetMap(); });
                    }
                }
                if (pMap == null) { return false; }

                // The same Project.ini path is read later by the renderer, the output service and
                // the active element loader.
                string strMapPath = $"{oPrj.DBPath}\\Project.ini";
                CHaWinAPI haWinAPI = new CHaWinAPI();
                System.Diagnostics.Trace.WriteLine("InitMapPrj...");
                bRet = LoadData($"{oPrj.DBPath}\\Project.ini");
                // A missing renderer counts as a failure even when this service's own settings
                // loaded.
                if (bRet)
                    bRet = SrvRenderer != null;

                if (bRet)
                {
                    // Default symbols are set up before the renderer reads its settings from
                    // Project.ini.
                    bRet = await SrvRenderer.InitDefaultSymbol();
                }
                if (bRet)
                    bRet = SrvRenderer.LoadData(strMapPath);
                // The output service is optional. When it is null, this step is skipped and bRet
                // keeps its value.
                if (bRet && m_oSrvOutput != null)
                    bRet = m_oSrvOutput.LoadData(strMapPath);
                if (bRet && NetworkBuilder != null)
                {
                    // The network builder reads its own ini file, and its result does not affect
                    // bRet.
                    NetworkBuilder.LoadData($"{oPrj.DBPath}\\NetworkBuilder.ini");
                }

                if (bRet)
                {
                    // The output control needs both services attached before Init is called.
                    CHaOutputControl.Instance.SetOutputSrv(m_oSrvOutput);
                    CHaOutputControl.Instance.SetRndSettings(SrvRenderer);
                    bRet = CHaOutputControl.Instance.Init();
                    //CHaOutputControl.Instance.IsRefreshOutput prevoiusly stored in saveout.ini is just used by old Output Management Only
                    //here we need to set it true since all visibilities are save in visitem.ini by Pro Style Output Management
                    if (m_oSrvOutput != null)
                        CHaOutputControl.Instance.IsRefreshOutput = m_oSrvOutput.m_bSaveOutputData;
                }

                // Import map
                Envelope? extent = null;
                // CreateMaps always receives a null extent and an empty map path from this method.
                string? strESRIMapPath = "";
                ApplicationType appType = Obvebex.HaSrvReg.CHaBase.AppType;
                bool hasLegacyFile = false;
                bool breakResetDefRender = false;
                if (oPrj.IsNewProject)
                {
                    DirectoryInfo dirMap = new DirectoryInfo(oPrj.DBPath + @"\Map\Map.gdb");
                    // GetLength(0) counts only the files directly in Map.gdb. For example, a
                    // folder with 3 files is deleted and then created again below, while one with
                    // 5 or more is kept and only loaded.
                    if (dirMap.Exists && dirMap.GetFiles().GetLength(0) < 5)
                    {
                        //in case of deleted folder remaining leftover
                        //delete folder again
                        dirMap.Delete(true);
                        // Refresh updates the cached Exists flag so the deletion above is seen by
                        // the next check.
                        dirMap.Refresh();
                    }
                    if (!dirMap.Exists)
                    {
                        extent = null;
                        bool bUnitMiles = false;
                        bUnitMiles = pSpatialRefernce == null;
                        strESRIMapPath = "";
                        if (!bNewMap)
                        {
                            pSpatialRefernce = await GetActiveMapSpatialReference(pMap);
                        }
                        bRet = await CreateMaps(pMap, $"{oPrj.DBPath}\\Map", "Map.gdb", "Network", extent, pSpatialRefernce, strESRIMapPath, bUnitMiles);

                        // The reference is read again after CreateMaps, so Reference.gdb matches
                        // the map that was actually built.
                        pSpatialRefernce = await GetActiveMapSpatialReference(pMap);
                        //Initialize Criticality Reference GDB
                        await ZentaRio.HaMapSrv.Services.CHaSrvCriticalityAnalysis.Instance.InitializeReferenceGDB($@"{CHaPrjSrv.GetPrjDBPath()}\Map", @"Reference.gdb", false, pSpatialRefernce);
                    }
                    // If Map.gdb already existed, bRet still holds the result of the output
                    // control step.
                    if (bRet)
                    {
                        bRet = await LoadMaps(pMap, CHaPrjSrv.GetPrjMapPath());
                    }
                    if (bRet)
                    {
                        bRet = await RendResetDefaultRender(pMap);
                    }
                }
                else
                {
                    // The geodatabase path is built from oPrj.Key plus the folder extension for
                    // the current application type. Duplicate layers are unloaded first, so
                    // loading does not add the same sources twice.
                    if (haWinAPI.FileExists($"{oPrj.Key}.{GlobalConst.PRJ_FOLDEREXT(appType)}\\Map\\Map.gdb"))
                    {
                        await CHaProGeoDBSrv.UnloadDuplcatedLayers(pMap, $"{oPrj.Key}.{GlobalConst.PRJ_FOLDEREXT(appType)}\\Map\\Map.gdb");
                        bRet = await LoadMaps(pMap, $"{oPrj.Key}.{GlobalConst.PRJ_FOLDEREXT(appType)}\\Map\\Map.gdb");
                    }
                    else
                    {
                        // No geodatabase was found, so one is created again under oPrj.DBPath with
                        // bUnitMiles set to false, and hasLegacyFile makes the upgrade steps below
                        // run.
                        await CHaProGeoDBSrv.UnloadDuplcatedLayers(pMap, $"{oPrj.Key}.{GlobalConst.PRJ_FOLDEREXT(appType)}\\Map\\Map.gdb");
                        pSpatialRefernce = await GetActiveMapSpatialReference(pMap);
                        //2024-05-02.  the original create map will fail at the first time if projects path is not English
                        //so as the events appears to be in time order, so let's create the map again
                        bRet = await CreateMaps(pMap, $"{oPrj.DBPath}\\Map", "Map.gdb", "Network", extent, pSpatialRefernce, strESRIMapPath, false);
                        if (bRet)
                        {
                            bRet = await LoadMaps(pMap, CHaPrjSrv.GetPrjMapPath());
                        }
                        hasLegacyFile = true;//there was a Map folder some time, but then it was deleted.  2024-4-19, rode this to force full network again.
                    }
                    if (bRet)
                    {
                        if (hasLegacyFile)
                        {
                            //here is legacy upgrade
                            //dirty upgrade codes  2024-4-19, forcing in full network to adopt to the wrong LCM restrictions when system is down in middle of migration
                            //dirty upgrade codes  LCMs were not overwritten in case of system down, so When lcm exists, it will be skipped -_-||
                            await CHaDataExchange.Instance.ForceFullNetwork(true);
                            // The network is forced twice, with true and then false, before
                            // domains and facilities are refreshed for the rebuilt data.
                            await CHaDataExchange.Instance.ForceFullNetwork(false);
                            await CHaFacilityDomainSrv.Instance.RefreshDomain(false);
                            await CHaFacilityDomainSrv.Instance.RefreshFacility(false);//added udpate all facility domains for the project, 2024-4-22
                            await RendResetDefaultRender(pMap);//need to reset the FGDB, since we will call set map sorce later.
                        }
                        haWinAPI.LogMsg("Succeeded.", "C:\\Program Files\\GarsaLor\\Bin\\Log.txt");
                        haWinAPI.LogMsg("Set Map Source...", "C:\\Program Files\\GarsaLor\\Bin\\Log.txt");
                    }
                    if (bRet)
                    {
                        //Port Old Layers
                        bRet = await SetMapSourceData(oPrj.DBPath, $"{oPrj.Key}.{GlobalConst.PRJ_FOLDEREXT(appType)}", true);
                    }

                    //Initialize or update if necessary
                    pSpatialRefernce = await GetActiveMapSpatialReference(pMap);
                    // This runs whether or not the earlier steps succeeded in this branch.
                    await ZentaRio.HaMapSrv.Services.CHaSrvCriticalityAnalysis.Instance.InitializeReferenceGDB($@"{CHaPrjSrv.GetPrjDBPath()}\Map", @"Reference.gdb", false, pSpatialRefernce);
                }
                if (bRet)
                {
                    haWinAPI.LogMsg("Succeeded.", "C:\\Program Files\\GarsaLor\\Bin\\Log.txt");
                    haWinAPI.LogMsg("Upgrading DB...", "C:\\Program Files\\GarsaLor\\Bin\\Log.txt");
                }
                if (bRet)
                {
                    // The result of UpgradePrjDB is not checked. Only the version 1 upgrade below
                    // can change the flow.
                    CHaProjectDB.UpgradePrjDB();
                    if (m_nMapDBVersion < 1)
                    {
                        // Two new table fields were added in version 1.  (_IsMultiSession, _Time.)
                        if (await CHaProjectDB.UpgradeVersion4DB())
                        {
                            if (!oPrj.IsNewProject)
                            {
                                // An existing project whose tables were just upgraded has its
                                // renderer reset once more below, while a new project was already
                                // reset above.
                                breakResetDefRender = true;
                            }
                            // Setting the field to 1 skips this upgrade on later calls for as long
                            // as the field keeps that value.
                            m_nMapDBVersion = 1;
                        }

                    }

                }
                // This flag is set only inside a successful branch, so the reset runs only after
                // the upgrade succeeded.
                if (breakResetDefRender)
                {
                    await RendResetDefaultRender(pMap);
                }
                if (bRet)
                {
                    // AoApp may be null, and then marking the project as modified is skipped.
                    CHaMapSrv.Instance.AoApp?.SetDirty();
                }
                if (bRet)
                {
                    haWinAPI.LogMsg("Succeeded.", "C:\\Program Files\\GarsaLor\\Bin\\Log.txt");
                    haWinAPI.LogMsg("Updating Tabs...", "C:\\Program Files\\GarsaLor\\Bin\\Log.txt");
                }
                if(bRet)
                {
                    //Parse Legacy Layer Files
                    ZentaRio.HaMapSrv.Services.CHaSrvMapDisplay.Instance.ParseAllLegacyLayerFile();
                    // Legacy layer files are parsed before the model data watchers start, and both
                    // happen only on success.
                    ZentaRio.HaMapSrv.Services.CHaSrvMapDisplay.Instance.InitModelDataWatchers();
                }

                if (bRet)
                    bRet = ZentaRio.HaMapSrv.Controls.conDocWin.Default.UpdateForm(false);

                if (bRet)
                {
                    haWinAPI.LogMsg("Succeeded.", "C:\\Program Files\\GarsaLor\\Bin\\Log.txt");
                }
                // The active element reads Project.ini, and its outcome is not checked.
                if (bRet && m_oActElm != null)
                    await m_oActElm.LoadData(strMapPath);

                WindowInteropHelper main = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);
                // The main window is brought to the front whether or not initialization succeeded.
                CHaWinAPI.SetForegroundWindow(main.Handle);

                if (bRet)
                {
                    // The token timer is refreshed only for a project that became active.
                    RefreshTokenTimer();
                }

                // From here on, bPrjActive holds the final result, and the remaining lines only
                // write to the log.
                bPrjActive = bRet;

                if (bRet)
                {
                    haWinAPI.LogMsg("Succeeded in initializing map service.", "C:\\Program Files\\GarsaLor\\Bin\\Log.txt");
                }
                else
                {
                    haWinAPI.LogMsg(Resources.STR_FAILED_IN_INITIALIZING_MAP_SERVICE, "C:\\Program Files\\GarsaLor\\Bin\\Log.txt");
                }
                return bPrjActive;
            }
            catch (Exception ex)            
            {
                // Any exception is shown as a system error message. The method then returns
                // bPrjActive, which is false unless the exception happened after it was assigned.
                Obvebex.Common.Core.CMsgSrv.SysMsg(@"Initialize Map: "+ ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.ErrMsg, Obvebex.Common.CHaMsgInfo.MsgPlace.ErrMsg, MsgBoxStyle.Information, false);
            }

            return bPrjActive;
        }

        #endregion

	}
}
