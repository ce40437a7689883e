/*
 * Manages attribute joins between the network layers of the focus map and their property tables,
 * and checks whether tables or feature classes exist in a geodatabase. Join state is read by
 * walking each feature class's join chain inside QueuedTask.Run, and CHaProGeoDBSrv does the
 * actual add, remove, copy and index work. JoinAllTables drives the bulk path: for each
 * element-type layer it joins missing property tables through JoinGeodatabaseTable. That method
 * first drops any existing join of the same name, copies the source table into a per-scenario
 * geodatabase under the project DB folder, rebuilds the attribute index on the join field and then
 * joins the copy. The scenario name comes from a native call into HiHxfSvr.dll.
 */
using System;
using System.Threading.Tasks;
using Obvebex.HaSrvReg;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.Mapping;
using Microsoft.VisualBasic;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Core.CIM;
using Obvebex.HaTools;
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;
using Obvebex.DataAccess;
using ArcGIS.Core.Data.Exceptions;
using ArcGIS.Core.Data.DataStoreAdministration;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Core.Data.Realtime;
using ArcGIS.Desktop.Editing;

namespace Obvebex.Common.Core
{
  /// <summary>
  /// Static helpers only; the inherited CHaBase supplies ModelSrv, which ClearJoinTables and
  /// JoinAllTables cast to CHaModelBaseSrv to reach the property table names of each element type.
  /// </summary>
  public class CHaFeatureTblSrv : CHaBase
  {
        /// <summary>
        /// Native entry point that returns a pointer to an ANSI string; ScnGetActiveDataSet turns
        /// it into a managed string for the requested data set type.
        /// </summary>
        [DllImport("HiHxfSvr.dll", EntryPoint = "Hx_ScnGetActiveDataSet", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr Hx_ScnGetActiveDataSet(int nDataSetType);
        /// <summary>
        /// Reports whether the layer's table carries a join; a layer with no table counts as
        /// unjoined. GetTable is called inside QueuedTask.Run because the ArcGIS Pro SDK requires
        /// data access on that thread.
        /// </summary>
        public static async Task<bool> HasTableJoined(FeatureLayer pFLayer)
        {
            return await QueuedTask.Run(() =>
            {
                bool returnValue = false;
                ArcGIS.Core.Data.Table pTable = pFLayer.GetTable();
                if (pTable != null)
                    returnValue = pTable.IsJoinedTable();
                else
                    returnValue = false;
                return returnValue;
            });
        }
        /// <summary>
        /// Scans element types 0 to 5 in the focus map and stops at the first layer found joined;
        /// with no focus map, or no joined layer, the result is false.
        /// </summary>
        public static async Task<bool> HasJoinedTables()
        {
            Map pMap = CHaMapBaseSrv.Instance.GetAoFocusMap();
            if (pMap == null)
                return false;
            for (int i = 0; i <= 5; i++)
            {
                FeatureLayer pGeoFeatureLayer = (FeatureLayer)ModelSrv.GetLayerByElmType(pMap, i);
                if (pGeoFeatureLayer != null && await HasTableJoined(pGeoFeatureLayer))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Walks the join chain outward from the layer's feature class: at each level it tests the
        /// destination table's name, then steps to the origin table, until it reaches a level that
        /// is not joined. The name test is a substring match, so a destination named PIPE_h matches
        /// sTableName PIPE, which lets JoinAllTables recognise the tables it renamed with the _h
        /// suffix.
        /// </summary>
        public static async Task<bool> HasTableJoinedToFeatureLayer(FeatureLayer pFLayer, string sTableName)
        {
            return await QueuedTask.Run(async () =>
            {
                bool returnValue = false;
                ArcGIS.Core.Data.Table pTable = pFLayer.GetFeatureClass();
                try
                {
                    // With no feature class, all joins on the layer are removed by name before
                    // returning false.
                    if (pTable == null)
                    {
                        await CHaProGeoDBSrv.RemoveAllJoin(pFLayer.Name);
                        return false;
                    }
                    // Each pass moves pTable one level inward; the loop ends at a name match or at
                    // the first level that is not a joined table.
                    while (pTable.IsJoinedTable())
                    {
                        var join = pTable.GetJoin();
                        Dataset pJoinTable = join.GetDestinationTable();
                        if (pJoinTable.GetName().Contains(sTableName))
                        {
                            returnValue = true;
                            break;
                        }
                        pTable = join.GetOriginTable();
                    }
                    return returnValue;
                }
                finally
                {
                    // Only the table held when the walk stopped is disposed here.
                    if (pTable != null)
                    {
                        pTable.Dispose();
                        pTable = null;
                    }
                }

            });
        }
        public static bool ResetTableJoinPath(FeatureLayer pFLayer, string sPath)
        {
            return false;
        }
        /// <summary>
        /// For each element type 0 to 5 whose layer is in the active map, removes the join of each
        /// of its property tables 1 to 4 that HasTableJoinedToFeatureLayer reports. RemoveJoin
        /// works by layer name, which is taken from ElmType2LayerName rather than from the layer
        /// object.
        /// </summary>
        public static async Task<bool> ClearJoinTables()
        {
            return await QueuedTask.Run(async () =>
            {
                if (MapView.Active == null)
                    return false;
                bool returnValue = false;
                CHaModelBaseSrv oModelSrv = (CHaModelBaseSrv)Obvebex.HaSrvReg.CHaBase.ModelSrv;
                for (int step = 0, i = 0; i <= 5; i++)
                {
                    string sLayerName = CHaModelBaseSrv.Instance.ElmType2LayerName(i);
                    Layer pLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(MapView.Active.Map, i);
                    if (pLayer != null)
                    {
                        FeatureLayer pGeoFeatureLayer = (FeatureLayer)pLayer;
                        for (int j = 1; j <= 4; j++)
                        {
                            string sTableName = oModelSrv.ElmProperties[i].TableName(j);
                            if (await HasTableJoinedToFeatureLayer(pGeoFeatureLayer, sTableName))
                            {
                                await CHaProGeoDBSrv.RemoveJoin(sLayerName, sTableName);
                            }
                        }
                        step++;
                    }
                }
               return returnValue;
            });
        }
        public static bool ClearJoinTablesEx(int nElmType)
        {
            return false;
        }
        /// <summary>
        /// True only when the layer's feature class is joined and the layer is not drawn by a
        /// unique value renderer whose first field name contains MOTYPE; an unjoined class never
        /// needs a rebuild.
        /// </summary>
        public static async Task<bool> NeedRebuildIndex(FeatureLayer pFeatLyr)
        {
            return await QueuedTask.Run(() =>
            {
                using (FeatureClass pFeatCls = pFeatLyr.GetFeatureClass())
                {
                    if (!pFeatCls.IsJoinedTable())
                        return false;

                    CIMRenderer pRender = pFeatLyr.GetRenderer();
                    if (pRender is CIMUniqueValueRenderer && (pRender as CIMUniqueValueRenderer).Fields[0].Contains("MOTYPE"))
                        return false;

                    return true;
                }
            });
        }
        /// <summary>
        /// Rebuilds the attribute index on sField of a file-based table. The index file checked
        /// sits beside the table as name.field.atx; for example, sTable D:\Prj\PIPE.DBF with sField
        /// ID gives D:\Prj\PIPE.ID.atx. When that file exists, the old index is removed before the
        /// new one is added. Any exception yields false.
        /// </summary>
        public static async Task<bool> BuildAttributeIndex(string sTable, string sField)
        {
            bool returnValue = false;
            try
            {
                CHaWinAPI oWinAPISrv = new CHaWinAPI();
                string sInterestField = Path.GetDirectoryName(sTable) + "\\" + Path.GetFileNameWithoutExtension(sTable) + "." + sField + ".atx";
                if (oWinAPISrv.FileExists(sInterestField) == true)
                    await CHaProGeoDBSrv.RemoveAttributeIndex(sTable, sField);
                await CHaProGeoDBSrv.AddAttributeIndex(sTable, sField);
                returnValue=true;
            }
            catch (System.Exception ex)
            {
                return returnValue;
            }
            return returnValue;
        }
        public static void AddIndexToFeatureClass(FeatureClass featureClass, string indexName, string nameOfField)
        {

        }
        public static bool IsFieldIndexed(string sField, ArcGIS.Core.Data.Table pTable)
        {
            return false;
        }
        public static void RemoveFieldIndex(string sField, ArcGIS.Core.Data.Table pTable)
        {

        }
        /// <summary>
        /// Indexes the join field of the join table, then joins that table to the layer by name
        /// inside QueuedTask.Run. Exceptions are written to trace output.
        /// </summary>
        public static async Task<bool> JoinATable(string sLayerName, string sInField, string sJoinTable, string sJoinField, bool bReset)
        {
            bool returnValue = false;
            try
            {
                await BuildAttributeIndex(sJoinTable, sJoinField);
                await QueuedTask.Run(async () =>
                {
                    returnValue = await CHaProGeoDBSrv.JoinTable(sLayerName, sInField, sJoinTable, sJoinField, true);
                });
                return returnValue;
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.Write(ex.ToString());
            }
            // If an exception was caught, the method returns false.
            returnValue = false;
            return returnValue;
        }
        /// <summary>
        /// For each element type 0 to 5 present in pMap, joins property tables 1 to 3 that are not
        /// yet joined. The join uses MOID on the layer and ID on a .DBF table of the same name in
        /// the project DB folder. The progress bar advances once per table considered, whether or
        /// not that table is joined. When bResetRender is set and the layer has its default
        /// renderer, that renderer is captured before joining and put back afterwards.
        /// </summary>
        public static async Task<bool> JoinAllTables(Map pMap, bool bResetRender)
        {
            bool returnValue = true;
            CHaProgressBarSrv.Instance.InitProBar("Joining Tables to Network Layers", 0, 24, 0, 0, 24);
            int step = 0;
            CHaModelBaseSrv oModelSrv = (CHaModelBaseSrv)Obvebex.HaSrvReg.CHaBase.ModelSrv;
            Obvebex.HaSrvReg.CHaSrvMgr.Instance.GetSrv("Map Service");
            for (int i = 0; i <= 5; i++)
            {

                Layer pLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, i);
                if (pLayer == null)
                    continue;
                FeatureLayer pGeoFeatureLayer = (FeatureLayer)pLayer;
                string sLayerName = CHaModelBaseSrv.Instance.ElmType2LayerName(i);
                CIMRenderer pRenderer = null;
                if (bResetRender && await CHaSrvRendererBase.Instance.IsDefaultRenderer(pGeoFeatureLayer)) {
                    await QueuedTask.Run(() =>
                    {
                        pRenderer = pGeoFeatureLayer.GetRenderer();
                    });
                }
                for (int j = 1; j < 4; j++)
                {
                    string sTableName = oModelSrv.ElmProperties[i].TableName(j);
                    if (!(await HasTableJoinedToFeatureLayer(pGeoFeatureLayer, sTableName)))
                    {
                        // Example: project DB path D:\Prj and table name PIPE give D:\Prj\PIPE.DBF
                        // and the join name PIPE.
                        string sJoinTableFullPath = CHaPrjSrv.GetPrjDBPath() + "\\" + sTableName + ".DBF";
                        string sJoinTableName = Path.GetFileNameWithoutExtension(sJoinTableFullPath).ToUpper();
                        // A join name equal to the upper-cased layer name gets an _h suffix; for
                        // example, layer Pipe with table PIPE gives PIPE_h. The substring match in
                        // HasTableJoinedToFeatureLayer still finds this join on a later run.
                        if (sJoinTableName.Equals(sLayerName.ToUpper()))
                            sJoinTableName += "_h";
                        // The string overload looks the layer up again by name and copies the
                        // table into the scenario's file geodatabase.
                        await JoinGeodatabaseTable(sLayerName, "MOID", sJoinTableFullPath, sJoinTableName, "ID");
                    }
                    CHaProgressBarSrv.Instance.StepProBar(step,false);
                    step++;
                }
                // Putting the captured renderer back after the joins keeps the layer on the
                // renderer it had before them.
                if (pRenderer != null) {
                    await QueuedTask.Run(() =>
                    {
                        pGeoFeatureLayer.SetRenderer(pRenderer);
                    });
                }
            }
            CHaProgressBarSrv.Instance.ResetProBar();
            return returnValue;
        }
        public static bool UpdateSpatialIndex(bool bReset)
        {
            return false;
        }
        public static bool JoinDBTablesEx(Map pMap, string sDBPath, bool bReset, int nElmType, bool bAddIndex, bool bResetIndex, bool bForceJoin)
        {
            return false;
        }
        /// <summary>
        /// Rejoins all tables of the focus map only when bForceJoin is true; otherwise it does
        /// nothing.
        /// </summary>
        public static async Task ResetTableJoin(bool bResetRender = false, bool bForceJoin = false)
        {
            if (bForceJoin == true)
            {
                Map pMap = CHaMapBaseSrv.Instance.GetAoFocusMap();
                if (pMap == null)
                    return;
                string sDBPath = CHaPrjSrv.GetPrjDBPath();
                //Join DB to featureLayer
                await CHaFeatureTblSrv.JoinAllTables(pMap, bResetRender);
            }
        }
        public static void ResetTableJoinEx(int nElmType, bool bAddIndex)
        {
            Map pMap = CHaMapBaseSrv.Instance.GetAoFocusMap();
            if (pMap == null)
                return;
            string sDBPath = CHaPrjSrv.GetPrjDBPath();
            JoinDBTablesEx(pMap, sDBPath, true, nElmType, bAddIndex, bAddIndex, false);
        }
        public static FeatureClass SpatialJoin(FeatureLayer pJoinFeatureLayer, FeatureLayer pSourceFeatureLayer, ref string sJoinLayer, double rDistance = -1, bool LeftOuter = true)
        {
            return null;
        }

        /// <summary>
        /// Copies the source table into the memory workspace under sTableName. If the copy fails,
        /// it reports the error and returns false; otherwise it joins memory\sTableName to the
        /// layer.
        /// </summary>
        public static async Task<bool> JoinMemoryGeodatabaseTable(string sLayerName, string sInField, string sJoinTableFullPath, string sTableName, string sJoinField)
        {
            bool returnValue = true;
            returnValue = await CHaProGeoDBSrv.TableToTable(sJoinTableFullPath, "memory", sTableName);
            if (!returnValue)
            {
                CMsgSrv.SysMsg("Import table failed! ", CHaMsgInfo.MsgType.MsgError, CHaMsgInfo.MsgPlace.MsgOnly, MsgBoxStyle.ApplicationModal, false, true, "");
                return returnValue;
            }
            returnValue = await CHaProGeoDBSrv.JoinTable(sLayerName, sInField, "memory\\" + sTableName, sJoinField, true);
            return returnValue;
        }
        public static string ScnGetActiveDataSet(int nDataSetType)
        {
            return( Marshal.PtrToStringAnsi(Hx_ScnGetActiveDataSet(nDataSetType)));
        }
        /// <summary>
        /// Drops an existing join whose destination name contains sTableName, and gives up if that
        /// removal fails, so a new join is not added on top of an old one. It then picks the
        /// copy-and-join routine that matches gdbType. Mobile and file geodatabases are named after
        /// the active data set string returned for type 16.
        /// </summary>
        public static async Task<bool> JoinGeodatabaseTable(FeatureLayer pFeatureLayer, string sInField, string sJoinTableFullPath,string sTableName, string sJoinField, GeodatabaseType gdbType = GeodatabaseType.FileGeodatabase)
        {
            bool returnValue = false;
            if (pFeatureLayer == null)
                return returnValue;
            else {
                if (await HasTableJoinedToFeatureLayer(pFeatureLayer, sTableName))
                {
                    returnValue = await CHaProGeoDBSrv.RemoveJoin(pFeatureLayer.Name, sTableName);
                    if (!returnValue)
                        return returnValue;
                }
            }
            String sScenarioName = ScnGetActiveDataSet(16);
            if( gdbType == GeodatabaseType.MobileGeodatabase)
            {
                returnValue = await JoinMobileGeodatabaseTable(sScenarioName, pFeatureLayer.Name, sInField, sJoinTableFullPath, sTableName, sJoinField);
            }
            else if(gdbType == GeodatabaseType.FileGeodatabase)
            {
                returnValue = await JoinFileGeodatabaseTable(sScenarioName, pFeatureLayer.Name, sInField, sJoinTableFullPath, sTableName, sJoinField);
            }
            else if(gdbType == GeodatabaseType.MemoryGeodatabase)
            {
                returnValue = await JoinMemoryGeodatabaseTable(pFeatureLayer.Name, sInField, sJoinTableFullPath, sTableName, sJoinField);
            }
            else if (gdbType == GeodatabaseType.DBFTable)
            {
                // The DBF branch joins the source file directly, so here sTableName serves only
                // the earlier removal check.
                returnValue = await JoinATable(pFeatureLayer.Name, sInField, sJoinTableFullPath, sJoinField, true);
            }
            // For a gdbType that no branch handles, the result is whatever the removal step left:
            // true if a join was removed, otherwise false.
            return returnValue;
        }

        /// <summary>
        /// Resolves the layer from its name through its element type in the focus map. A missing
        /// layer, or one that is not a FeatureLayer, arrives as null and yields false.
        /// </summary>
        public static async Task<bool> JoinGeodatabaseTable(string sLayerName,string sInField,string sJoinTableFullPath,string sTableName,string sJoinField)
        {
            int nElmType=CHaModelBaseSrv.Instance.LayerName2IDType(sLayerName);
            Map pMap=CHaMapBaseSrv.Instance.GetAoFocusMap();
            return await JoinGeodatabaseTable(CHaModelBaseSrv.Instance.GetLayerByElmType(pMap,nElmType) as FeatureLayer,
                                   sInField, sJoinTableFullPath, sTableName, sJoinField);
        }

        /// <summary>
        /// Copies the join table into the mobile geodatabase &lt;project
        /// DB&gt;\Map\Display\&lt;scenario&gt;.geodatabase, rebuilds the index on the join field
        /// and joins the copy to the layer. A failed copy, index add or join returns false at once.
        /// The handle from GetMobileGeodatabase is held for the whole sequence and disposed after
        /// the join.
        /// </summary>
        public static async Task<bool> JoinMobileGeodatabaseTable(string sScenarioName, string sLayerName, string sInField, string sJoinTableFullPath, string sTableName, string sJoinField)
        {
            bool returnValue = true;
            string sGdbLocation = CHaPrjSrv.GetPrjDBPath() + @"\Map\Display";
            if (!Directory.Exists(sGdbLocation))
                Directory.CreateDirectory(sGdbLocation);

            using (Geodatabase mobileGeodatabase = await CHaProGeoDBSrv.GetMobileGeodatabase(sGdbLocation, sScenarioName))
            {
                string sMobileGeodatabasePath = sGdbLocation + "\\" + sScenarioName + ".geodatabase";
                returnValue = await CHaProGeoDBSrv.TableToTable(sJoinTableFullPath, sMobileGeodatabasePath, sTableName);
                if (!returnValue)
                {
                    return returnValue;
                }
                string sGdbTableFullName = sMobileGeodatabasePath + "\\" + sTableName;
                // The result of the removal is not checked; only the result of the add decides
                // whether the join goes ahead.
                await CHaProGeoDBSrv.RemoveAttributeIndex(sGdbTableFullName, sJoinField);
                returnValue = await CHaProGeoDBSrv.AddAttributeIndex(sGdbTableFullName, sJoinField);
                if (!returnValue)
                {
                    return returnValue;
                }
                returnValue = await CHaProGeoDBSrv.JoinTable(sLayerName, sInField, sGdbTableFullName, sJoinField, true);
                return returnValue;
            }
        }

        /// <summary>
        /// Runs the same sequence as JoinMobileGeodatabaseTable against the file geodatabase
        /// &lt;project DB&gt;\Map\Display\&lt;scenario&gt;.gdb. For example, DB path D:\Prj,
        /// scenario Base and table PIPE give the copy D:\Prj\Map\Display\Base.gdb\PIPE.
        /// </summary>
        public static async Task<bool> JoinFileGeodatabaseTable(string sScenarioName, string sLayerName, string sInField, string sJoinTableFullName,  string sTableName, string sJoinField)
        {
            bool returnValue = true;
            if (!returnValue)
            {
                return returnValue;
            }
            string sGdbLocation = CHaPrjSrv.GetPrjDBPath() + @"\Map\Display";
            if (!Directory.Exists(sGdbLocation))
                Directory.CreateDirectory(sGdbLocation);

            using (Geodatabase fileGeodatabase = await CHaProGeoDBSrv.GetFileGeodatabase(sGdbLocation, sScenarioName))
            {
                string sFileGeodatabasePath = sGdbLocation + "\\" + sScenarioName + ".gdb";
                returnValue = await CHaProGeoDBSrv.TableToTable(sJoinTableFullName, sFileGeodatabasePath, sTableName);
                if (!returnValue)
                {
                    return returnValue;
                }
                string sGdbTableFullName = sFileGeodatabasePath + "\\" + sTableName;
                await CHaProGeoDBSrv.RemoveAttributeIndex(sGdbTableFullName, sJoinField);
                returnValue = await CHaProGeoDBSrv.AddAttributeIndex(sGdbTableFullName, sJoinField);
                if (!returnValue)
                {
                    return returnValue;
                }
                returnValue = await CHaProGeoDBSrv.JoinTable(sLayerName, sInField, sGdbTableFullName, sJoinField, true);
                return returnValue;
            }
        }
        /// <summary>
        /// Treats the path's folder as a file geodatabase and its last segment, without extension,
        /// as the table name; D:\Prj\Map\Display\Base.gdb\PIPE opens Base.gdb and looks for PIPE.
        /// An empty path or a missing folder gives false before any geodatabase is opened.
        /// </summary>
        public static bool TableExists(string tableFullPath)
        {
            if (string.IsNullOrEmpty(tableFullPath))
            {
                return false;
            }
            string sGdbLocation = System.IO.Path.GetDirectoryName(tableFullPath);
            if (!Directory.Exists(sGdbLocation)) { return false; }
            string sTableName = System.IO.Path.GetFileNameWithoutExtension(tableFullPath);

            using (var geodatabase = new Geodatabase(new FileGeodatabaseConnectionPath(new System.Uri(sGdbLocation))))
            {
                return TableExists(geodatabase, sTableName);
            }
        }
        /// <summary>
        /// Existence is tested by asking for the table definition, and any exception, including the
        /// one for a missing table, counts as absent. The definition is disposed at once because
        /// only its existence matters.
        /// </summary>
        public static bool TableExists(Geodatabase geodatabase, string tableName)
        {
            try
            {
                TableDefinition tableDefinition = geodatabase.GetDefinition<TableDefinition>(tableName);
                tableDefinition.Dispose();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Splits the path the same way as TableExists, but checks for a feature class definition
        /// instead.
        /// </summary>
        public static bool FeatureClassExists(string featureClassFullPath)
        {
            if (string.IsNullOrEmpty(featureClassFullPath))
            {
                return false;
            }
            string sGdbLocation = System.IO.Path.GetDirectoryName(featureClassFullPath);
            if (!Directory.Exists(sGdbLocation)) { return false; }
            string sTableName = System.IO.Path.GetFileNameWithoutExtension(featureClassFullPath);

            using (var geodatabase = new Geodatabase(new FileGeodatabaseConnectionPath(new System.Uri(sGdbLocation))))
            {
                return FeatureClassExists(geodatabase, sTableName);
            }
        }
        /// <summary>
        /// As in TableExists, any exception from GetDefinition counts as absent.
        /// </summary>
        public static bool FeatureClassExists(Geodatabase geodatabase, string featureClassName)
        {
            try
            {
                FeatureClassDefinition featureClassDefinition = geodatabase.GetDefinition<FeatureClassDefinition>(featureClassName);
                featureClassDefinition.Dispose();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
 }
