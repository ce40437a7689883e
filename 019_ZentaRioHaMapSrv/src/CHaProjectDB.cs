/*
 * Upgrades and maintains the project database: dBase tables, the Access map database, map layers
 * and facility data. UpgradePrjDB chains the table upgrades in a fixed order and stops the chain
 * at the first failing step. The table steps use the CHaXDBSrv singleton for table metadata and
 * the path from CHaPrjSrv.GetPrjDBPath. Most methods report failure through a bool result rather
 * than exceptions. Other methods repair hotlink records, remove map layers, refresh facility data
 * and run geoprocessing exports.
 */
using System;
using System.Diagnostics;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using Obvebex.DataAccess;
using System.Data.Odbc;
using Obvebex.HaSrvReg;
using Obvebex.Common.Interfaces;
using ArcGIS.Desktop.Mapping;
using ZentaRio.HaServices;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Microsoft.VisualBasic;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Core.Geoprocessing;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using System.Threading;
using ZentaRio.HaLiveDataSrv;
using Obvebex.Common.ProUI;
using System.Security.Cryptography;
using ArcGIS.Desktop.Framework.Contracts;

namespace ZentaRio.HaMapSrv
{
    /// <summary>
    /// InfoWorks GIS manage class; all subsystem used
    /// </summary>
    public class CHaProjectDB
    {
        public CHaProjectDB() { }

        /// <summary>
        /// Each step runs only if the one before it succeeded. rtn is set only inside the
        /// InfoWorksCS branch, so for other application types the result is true. The map display
        /// step's own outcome never changes the returned value.
        /// </summary>
        public static bool UpgradePrjDB()
        {
            bool rtn = true, bflag = true;

            if (CHaBase.AppType == GlobalEnum.ApplicationType.InfoWorksCS)
            {
                bflag = UpgradeGISGateTable();
                if (bflag)
                    bflag = UpgradeProtectorMsgTable();

                if (bflag)
                    bflag = UpgradeAllocatorLUCoeff2Table();

                rtn = bflag;
            }

            if (bflag)
                bflag = UpgradeMapDisplayTable();

            return rtn;
        }

        /// <summary>
        /// Update geodatabase column length(add or modify)
        /// </summary>
        /// <returns></returns>
        public static bool UpgradeGeodatabase()
        {
            // Opens the Access database named Map in the project's Map folder through the ODBC
            // Access driver with an empty user and password.
            OdbcConnection dbConn = new OdbcConnection("Driver={Microsoft Access Driver (*.mdb)};Dbq=Map;DefaultDir=" +
                                                        CHaPrjSrv.GetPrjDBPath() + "\\Map;Uid=;Pwd=;");
            OdbcCommand dbCmd = null;

            try
            {
                dbConn.Open();
                dbCmd = dbConn.CreateCommand();

                // Each statement widens MOID to TEXT(32) on one element table. A failure stops the
                // remaining statements, but statements already run stay applied.
                dbCmd.CommandText = "ALTER TABLE Junction ALTER COLUMN MOID TEXT(32)";
                dbCmd.ExecuteNonQuery();
                dbCmd.CommandText = "ALTER TABLE Tank ALTER COLUMN MOID TEXT(32)";
                dbCmd.ExecuteNonQuery();
                dbCmd.CommandText = "ALTER TABLE Reservoir ALTER COLUMN MOID TEXT(32)";
                dbCmd.ExecuteNonQuery();
                dbCmd.CommandText = "ALTER TABLE Pump ALTER COLUMN MOID TEXT(32)";
                dbCmd.ExecuteNonQuery();
                dbCmd.CommandText = "ALTER TABLE Valve ALTER COLUMN MOID TEXT(32)";
                dbCmd.ExecuteNonQuery();
                dbCmd.CommandText = "ALTER TABLE Pipe ALTER COLUMN MOID TEXT(32)";
                dbCmd.ExecuteNonQuery();

                return true;
            }
            catch (Exception)
            {
                // Any exception is swallowed here, and control falls through to return false after
                // finally closes the command and connection.
                ;
            }
            finally
            {
                if (dbCmd != null)
                    dbCmd.Dispose();
                dbConn.Close();
            }

            return false;
        }

        

        /// <summary>
        /// Unload InfoWorksBase map layer(Remove em layer)
        /// </summary>
        public static void UnloadMapLayers(global::ArcGIS.Desktop.Mapping.Map pMap, string sMapPath)
        {
            try
            {
                // An empty map returns at once; any exception in the loop is swallowed, and layers
                // removed before it stay removed.
                int cnt = pMap.Layers.Count;
                if (cnt < 1)
                    return;

                Layer pLayer = null;
                // Walks from the last index down, so removing a layer does not shift the indices
                // of layers still to be visited.
                for (int i = cnt - 1; i >= 0; i--)
                {
                    pLayer = pMap.Layers[i];
                    if (pLayer == null)
                        continue;
                    if (!(pLayer is ArcGIS.Desktop.Mapping.FeatureLayer))
                        continue;

                    // Names are compared in upper case, so "Pipe" and "PIPE" both match the fixed
                    // set of six names.
                    string sYea = pLayer.Name.ToUpper();
                    
                    if (sYea != "MANHOLE" && sYea != "CHAMBER"
                        && sYea != "OUTLET" && sYea != "PUMP" && sYea != "PIPE" && sYea != "FORCEMAIN")
                        continue;
                    

                    string sPath = CHaModelSrv.Instance.GetFeatureLayerFilePath((FeatureLayer)pLayer);
                    // A layer is removed only if its source path has more than 11 characters and
                    // equals sMapPath ignoring case.
                    if (sPath.Length <= 11 || sPath.ToUpper() != sMapPath.ToUpper())
                        continue;

                    pMap.RemoveLayer(pLayer);
                }
            }
            catch 
            {

            }
        }

        #region Private Method

        /// <summary>
        /// Upgrades the GisGate .dbf in place by adding six fields unless its record layout already
        /// has enough fields.
        /// </summary>
        private static bool UpgradeGISGateTable()
        {
            bool bRtn = false;

            XDBTable pTable =  CHaXDBSrv.Instance.OpenTableEx((int)DBConst.XDBTableType.GisGate);
            if (pTable == null)
                return bRtn;

            HnRecord pRecord = new HnRecord();
            // A blank record is used only to read the current field count; if it cannot be built,
            // the table is released and false is returned.
            if (!pTable.BlankRecord(pRecord))
            {
                pTable.Reset();
                return bRtn;
            }

            // A count of 23 or more fields is taken as already upgraded and returns true without
            // changing the file.
            if (pRecord.Count >= 23)
            {
                pTable.Reset();
                pTable = null;
                bRtn = true;
                return bRtn;
            }
            // The table is reset and released before the .dbf file is rewritten through its path
            // below.
            pTable.Reset();
            pTable = null;

            string sField, sPath = CHaXDBSrv.Instance.GetTablePath((int)DBConst.XDBTableType.GisGate) + ".dbf";
            // Each comma-separated entry gives name, type letter, width and, for numeric fields,
            // decimals, e.g. TYPE is numeric with width 4 and 0 decimals.
            sField = "RELATEID:C:20,BATCHEX:L:1,DOMAIN:L:1,TYPE:N:4:0,ACTIVE:L:1,FMTGUID:L:1";

            bRtn = global::ZentaRio.Common.HxDll.IsHxfBool(global::ZentaRio.Common.HxDll.Hx_DBModifyTable(sPath, "", sField, ""));
            return bRtn;
        }

        /// <summary>
        /// Success means only that the .dbf file exists afterwards, so an existing file counts as
        /// upgraded without its structure being checked.
        /// </summary>
        private static bool UpgradeProtectorMsgTable()
        {
            bool bRtn = false;
            CHaWinAPI pApi = new CHaWinAPI();
            HnTableInfo pInfo = CHaXDBSrv.Instance.TableInfo((int)DBConst.XDBTableType.ProtectorMsgTableType);
            // An unknown table type yields no table info and returns false before any file is
            // touched.
            if (pInfo == null)
                return bRtn;

            string sPath = CHaPrjSrv.GetPrjDBPath();
            bRtn = false;

            string sPathName = sPath + @"\" + pInfo.m_sName + ".dbf";
            // The table is created only when its .dbf file is missing; the result of
            // CreateDBFTable is not checked, only the later file test.
            if (pApi.FileExists(sPathName) == false)
                CHaXDBSrv.Instance.CreateDBFTable(pInfo, sPath, "");

            bRtn = pApi.FileExists(sPathName);

            return bRtn;
        }

        /// <summary>
        /// Same check-then-create pattern as UpgradeProtectorMsgTable, applied to the allocator
        /// coefficient table.
        /// </summary>
        private static bool UpgradeAllocatorLUCoeff2Table()
        {
            bool bRtn = false;
            CHaWinAPI pApi = new CHaWinAPI();
            HnTableInfo pInfo = CHaXDBSrv.Instance.TableInfo((int)DBConst.XDBTableType.Allocator_LUCoeff_Table);
            if (pInfo == null)
                return bRtn;

            string sPath = CHaPrjSrv.GetPrjDBPath();
            bRtn = false;

            string sPathName = sPath + @"\" + pInfo.m_sName + ".dbf";
            if (pApi.FileExists(sPathName) == false)
                CHaXDBSrv.Instance.CreateDBFTable(pInfo, sPath, "");

            bRtn = pApi.FileExists(sPathName);

            return bRtn;
        }

        /// <summary>
        /// Same check-then-create pattern as the two methods above, and also makes sure the MapDisp
        /// folder exists.
        /// </summary>
        private static bool UpgradeMapDisplayTable()
        {
            bool bRtn = false;
            CHaWinAPI pApi = new CHaWinAPI();
            HnTableInfo pInfo = CHaXDBSrv.Instance.TableInfo((int)DBConst.XDBTableType.MapDisplay);
            if (pInfo == null)
                return bRtn;

            string sPath = CHaPrjSrv.GetPrjDBPath();
            bRtn = false;

            string sPathName = sPath + @"\" + pInfo.m_sName + ".dbf";
            if (pApi.FileExists(sPathName) == false)
                CHaXDBSrv.Instance.CreateDBFTable(pInfo, sPath, "");

            bRtn = pApi.FileExists(sPathName);

            // The MapDisp folder is created even when the table file could not be created, and
            // this does not change the result.
            if(!System.IO.Directory.Exists(sPath + "\\MapDisp"))
                System.IO.Directory.CreateDirectory(sPath + "\\MapDisp");

            return bRtn;
        }

        /// <summary>
        /// Clears the join tables before refreshing facility data. An exception in either step is
        /// written to the trace output, skips the remaining work and returns false.
        /// </summary>
        public async static Task<bool> UpgradeVersion4DB()
        {
            bool bRtn = false;
            try
            {
                bRtn = false;
                await CHaFeatureTblSrv.ClearJoinTables();
                // Facility... + Customer Meter information are upgrade
                await CHaFacilityDomainSrv.Instance.RefreshFacility(true, true);

                bRtn = true;
            }
            catch (Exception ex) { Trace.WriteLine(ex.ToString()); }
            return bRtn;
        }
        #endregion


        /// <summary>
        /// Hotlink table error that is deleted from Tank/Reservoir(GarsaLor Only)
        /// </summary>
        public static void FixHotLinkTables()
        {
            // The four tables are kept in locals outside the nested checks so the cleanup at the
            // end can reset whichever of them were opened.
            XDBTable pHotLink = null;
            XDBTable pCoverage = null;
            XDBTable pTank = null;
            XDBTable pRsv = null;

            pHotLink = CHaXDBSrv.Instance.OpenTableEx((int)DBConst.XDBTableType.HotLink);
            // The repair runs only when all four tables open and RecTop succeeds on the hotlink
            // table; otherwise only the cleanup runs.
            if (pHotLink != null && pHotLink.RecTop(1))
            {
                pCoverage = CHaXDBSrv.Instance.OpenTableEx((int)DBConst.XDBTableType.ExServiceCoverage);
                if (pCoverage != null)
                {
                    pTank = CHaXDBSrv.Instance.OpenTableEx((int)DBConst.XDBTableType.TankTable);
                    if (pTank != null)
                    {
                        pRsv = CHaXDBSrv.Instance.OpenTableEx((int)DBConst.XDBTableType.ReservoirTable);
                        if (pRsv != null)
                        {
                            HnRecord pHotLinkData = new HnRecord();
                            string MOID;

                            while (true)
                            {
                                // A failed fetch skips the matching but still advances, so one
                                // unreadable record does not end the loop.
                                if (pHotLink.FetchRecord(pHotLinkData))
                                {
                                    // Field 1 of the hotlink record holds the element ID that is
                                    // looked up in the tank and reservoir tables.
                                    MOID = CHaStrHandle.StrTrim(pHotLinkData.Item(1).Value);
                                    // The tank table is checked first, and the reservoir table
                                    // only when there is no tank match, so each record is moved at
                                    // most once.
                                    if (pTank.RecSeek(MOID, 1))
                                    {
                                        pCoverage.AppendRecord(pHotLinkData);
                                        // The record is copied to the coverage table before being
                                        // marked deleted, so the data is preserved elsewhere
                                        // before removal.
                                        pHotLink.DeleteRec(1);
                                    }
                                    else if (pRsv.RecSeek(MOID, 1))
                                    {
                                        pCoverage.AppendRecord(pHotLinkData);
                                        pHotLink.DeleteRec(1);
                                    } 
                                }

                                // The loop ends when RecSkip cannot advance, i.e. after the last
                                // record has been processed.
                                if (!pHotLink.RecSkip(1))
                                    break;
                            }
                            // Pack runs after the loop so records marked deleted during the scan
                            // are removed from the file in one pass.
                            pHotLink.Pack();
                        }
                    }
                }
            }

            // Each table that was opened is reset and its reference dropped, whether or not the
            // repair ran.
            if (pHotLink != null)
                pHotLink.Reset();
            pHotLink = null;

            if (pCoverage != null)
                pCoverage.Reset();
            pCoverage = null;

            if (pTank != null)
                pTank.Reset();
            pTank = null;

            if (pRsv != null)
                pRsv.Reset();
            pRsv = null;
        }

        /// <summary>
        /// Refreshes facility and domain data, then deletes the Annoation and Contour folders under
        /// the project path; it always returns true when no exception escapes.
        /// </summary>
        public async static Task<bool> UpdateImportPrjDB()  
        {
            CHaWinAPI oApi = new CHaWinAPI();
            // Facility UI fixed + CommercialDomainAdd
            await CHaFacilityDomainSrv.Instance.RefreshFacility(false, false);
            await CHaFacilityDomainSrv.Instance.RefreshDomain(false);

            string sPath = CHaPrjSrv.GetPrjDBPath();
            oApi.DeleteDir(sPath + "\\Annoation");
            oApi.DeleteDir(sPath + "\\Contour");

            return true;
        }

        /// <summary>
        /// Always returns false and does not use its parameters, so callers always see this as not
        /// created.
        /// </summary>
        public static bool CreateGarsaLorFGDRepository(string sLocation, string sName)
        {
            // In GarsaLor, we did not use geodatabase, but we save geodatabase for nothing like is mysterious
            return false;
        }

        /// <summary>
        /// Exports a feature class from the project's Map.gdb to shapefile in sExportFolder on the
        /// ArcGIS worker thread.
        /// </summary>
        public async static Task<bool> ConvertMapLayerToShapefile(string sLayer, string sExportFolder, string sFileName, int nHandle)
        {
            bool bRtn = false;
            try
            {
                // The geoprocessing tool is awaited, so true means the export finished without
                // failing; sFileName and nHandle are not
                // used.
                bRtn = await QueuedTask.Run(async () =>
                {
                    // The input is built from the project path, so sLayer must be a feature class
                    // name inside Map\Map.gdb rather than a full path.
                    var inputLayer = CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.gdb\\" + sLayer;
                    var outputLayer = sExportFolder;
                  

                    var parameters = Geoprocessing.MakeValueArray(inputLayer, outputLayer);

                    var cts = new CancellationTokenSource();

                    // The progress callback ignores events. The flags add the export's outputs to
                    // the active map and record the run in the geoprocessing history.
                    var gpResult = await Geoprocessing.ExecuteToolAsync("Conversion.FeatureClassToShapefile", parameters, null, cts.Token,
                        (eventName, o) =>
                        {
                        },
                        GPExecuteToolFlags.AddOutputsToMap | GPExecuteToolFlags.AddToHistory);

                    return !gpResult.IsFailed;
                });

                return bRtn;
            }
            catch (Exception ex)
            {
                // Any exception is shown as an application-modal error dialog, and false is
                // returned.
                CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.ErrorMessage,
                    CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal,
                    false, true, "");
                return bRtn;
            }
        }
    }
}
