/*
 * Shows a flushing sequence's valve states on an ArcGIS Pro map, and checks a sequence's hydraulic
 * results against zone limits. DrawClosingValves loads a SEQVALVE dBase file into a DuckDB table
 * and replays its open/close history to find the valves still closed before a given step.
 * DrawOpenValves2 takes its valve IDs from a list instead. Both methods pick the valve feature
 * class from the project's Map.mdb or Map.gdb and reuse or create a layer with a fixed title,
 * first removing same-titled layers through RemoveDuplicateUDFLayer. They then filter that layer
 * to the chosen IDs and apply symbols and labels. QuerySeqStatus compares the first UDFNODE row
 * and the UDFLINK pipe rows for a zone and sequence with limits from the UDF run table, and
 * reports problems as messages and a 0/1/2 code.
 */
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaMapSrv.Data;
using ZentaRio.HaServices;
using NorvaTix.HaUDFSrv.Properties;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;
using System.Text;
using System.Threading.Tasks;
using static Obvebex.Common.CHaMsgInfo;
using static NorvaTix.HaUDFSrv.mdlHaUDFSrv;

namespace NorvaTix.HaUDFSrv
{
    public partial class mdlHaUDFSrv
    {
        /// <summary>
        /// Given Sequence ID, display previously closed valves with labels.
        /// </summary>
        public static async Task<bool> DrawClosingValves(Map pMap, string zoneID, int seq)
        {
            // Every early return before the final assignment yields false, so false covers both
            // missing configuration and any failure.
            bool returnValue = false;
            XDBTable oCloseVlvTable = null;
            HnField oFld = new HnField();
            // Holds the valve IDs considered closed when step seq starts; being a set, repeated
            // closes of one valve collapse, so a single later open removes it.
            HashSet<string> valveSet = new HashSet<string>();
            string sFilter = string.Empty;
            // make sure pointers are fine.
            CHaUDFInfo oUDFInfo = GetUDFInfo();
            // Without the UDF settings there is no valve option or layer path to resolve, so
            // nothing is drawn.
            if (oUDFInfo == null) return returnValue;

            // sField is the valve ID field used to build the layer filter; without it no filter
            // can be written.
            string sField = GetUDFFieldName(UDFElmType.UDFTypeValve, false);
            if (string.IsNullOrEmpty(sField)) return returnValue;

            try
            {
                // use DuckDB to read dataframe.
                using (var duckDB = new CHaDuckDatabase())
                using (var command = duckDB.CreateCommand())
                {
                    var sb = new StringBuilder();
                    // CREATE OR REPLACE lets the load succeed even when a SEQVALVE table already
                    // exists in this database.
                    sb.Append("CREATE OR REPLACE TABLE SEQVALVE AS ");
                    // The DBF path is bound as a parameter, so backslashes or quotes in the path
                    // need no escaping in the SQL text; ST_Read is the DuckDB spatial reader.
                    command.Parameters.Add(new DuckDB.NET.Data.DuckDBParameter("table", mdlHaUDFSrv.GetUDFDBPath() +"\\SEQVALVE" + ".DBF"));
                    sb.Append("SELECT * FROM ST_Read($table); ");

                    if (sb.Length > 0)
                    {
                        command.CommandText = sb.ToString();
                        command.ExecuteNonQuery();
                    }

                    // The $table binding is cleared so that only $zone and $seq are bound for the
                    // two queries that follow.
                    command.Parameters.Clear();
                    // The zone is matched as a prefix followed by an underscore, so IDs such as
                    // "Z1_003" belong to zone "Z1". An underscore inside zoneID itself is matched
                    // literally.
                    command.Parameters.Add(new DuckDB.NET.Data.DuckDBParameter("zone", zoneID + "_"));
                    // seq is bound as an integer, and ORDER is double-quoted because it is a
                    // reserved SQL keyword.
                    command.Parameters.Add(new DuckDB.NET.Data.DuckDBParameter("seq", seq));
                    // 따옴표는 quote_marker 처리를 못하지만
                    // 안해주면 order 대소비교를 string으로 시행함.
                    command.CommandText = "SELECT VALVE_ID, STATUS FROM SEQVALVE WHERE starts_with(ID, $zone) AND \"ORDER\" < $seq ORDER BY \"ORDER\"";
                    // Rows arrive in ascending ORDER, so the loop replays the history step by step
                    // and the last status before seq decides. Example: V7 closed (1) at order 2
                    // and opened (0) at order 4; with seq 5 it is added then removed, with seq 3
                    // only the close is read and V7 stays.
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (reader.Read())
                        {
                            string valveID = reader.GetString(0); // 컬럼 1 (index 0)
                            int status = reader.GetInt32(1);  // 컬럼 2 (index 1)

                            if (!string.IsNullOrEmpty(valveID))
                            {
                                // Status values other than 0 and 1 leave the set unchanged.
                                if (status == 0) valveSet.Remove(valveID);
                                else if (status == 1) valveSet.Add(valveID);
                            }
                        }
                    }

                    command.CommandText = "SELECT VALVE_ID FROM SEQVALVE WHERE starts_with(ID, $zone) AND \"ORDER\" = $seq";
                    // Any valve that appears at step seq itself is dropped whatever its status
                    // there, so the layer shows only closures carried over from earlier steps.
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (reader.Read())
                        {
                            string valveID = reader.GetString(0); // 컬럼 1 (index 0)
                            if (!string.IsNullOrEmpty(valveID))
                                valveSet.Remove(valveID);
                        }
                    }

                    // Valves listed in the close-valve table are removed from the set too; field 1
                    // of each record is read as the valve ID.
                    oCloseVlvTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoCloseVlv, -999, -999);
                    if (oCloseVlvTable != null)
                    {
                        // RecTop(1) positions on the first record and RecSkip(1) advances until it
                        // returns false; when RecTop fails the walk is skipped.
                        if (oCloseVlvTable.RecTop(1))
                        {
                            do
                            {
                                if (oCloseVlvTable.FetchField(1, oFld))
                                {
                                    // The value is trimmed before it is compared with the IDs read
                                    // from DuckDB.
                                    string sValveId = CHaStrHandle.StrTrim(oFld.Value);
                                    if (!string.IsNullOrEmpty(sValveId) && valveSet.Contains(sValveId))
                                        valveSet.Remove(sValveId);
                                }
                            } while (oCloseVlvTable.RecSkip(1));
                        }
                    }

                    // Make Valve Selection SQL.
                    StringBuilder sbFlt = new StringBuilder();
                    foreach(string valveID in valveSet)
                    {
                        // Single quotes are doubled for SQL. Example: {A, O'B} yields "'A',
                        // 'O''B', ".
                        sbFlt.Append($"'{valveID.Replace("'", "''")}', ");
                    }
                    if(sbFlt.Length > 0)
                    {
                        // ToString(0, Length - 2) drops the trailing ", ", giving for the example
                        // above "FIELD IN ('A', 'O''B')".
                        sFilter = sField + " IN (" + sbFlt.ToString(0, sbFlt.Length - 2) + ")";
                    }
                    else
                    {
                        // With no valve left, an IS NULL test keeps the definition expression a
                        // valid, non-empty filter.
                        sFilter = sField + " IS NULL";
                    }
                    
                    // Get set valve layer info.
                    string sPrjPath = CHaPrjSrv.GetPrjDBPath();
                    string valveFile = "";
                    // The presence of Map.mdb chooses between the personal and file geodatabase.
                    // Option 1 uses Junction and option 2 uses Valve; any other value takes
                    // m_sValveLayer as it stands.
                    if (new CHaWinAPI().FileExists(sPrjPath + "\\Map\\Map.mdb") == true)
                    {
                        if (oUDFInfo.m_nValveOption == 1)
                        {
                            valveFile = sPrjPath + "\\Map\\Map.mdb\\Junction";
                        }
                        else if (oUDFInfo.m_nValveOption == 2)
                        {
                            valveFile = sPrjPath + "\\Map\\Map.mdb\\Valve";
                        }
                        else
                        {
                            valveFile = oUDFInfo.m_sValveLayer;
                        }
                    }
                    else
                    {
                        if (oUDFInfo.m_nValveOption == 1)
                        {
                            valveFile = sPrjPath + "\\Map\\Map.gdb\\Junction";
                        }
                        else if (oUDFInfo.m_nValveOption == 2)
                        {
                            valveFile = sPrjPath + "\\Map\\Map.gdb\\Valve";
                        }
                        else
                        {
                            valveFile = oUDFInfo.m_sValveLayer;
                        }
                    }

                    // Check map layer, if not exists, add layer.
                    bool bUpdateToc = false;
                    IDictionary<string, object> labelSettings = null;
                    // The layer is matched by data source path and title; a negative index means
                    // it is not in the map.
                    int nLayer = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap,
                        valveFile, 1, "UDF Operation Valve (Previous Closed)");

                    if (nLayer < 0)
                    {
                        // 5.92확장 pMap.Layers 가 Basemap을 포함하여 index 밀림.
                        var vlvLayer = pMap.Layers.Where(l => l.Name.Equals("Valve")).FirstOrDefault();
                        // A new layer is inserted at the index of the layer named "Valve", or at
                        // index 4 when none has that name.
                        if (vlvLayer != null)
                            nLayer = pMap.Layers.IndexOf(vlvLayer);
                        else
                            nLayer = 4;
                        // Stray layers carrying the same title are removed before the new one is
                        // added, so the map never holds two of them. This call is awaited, so
                        // removal has finished when the add starts.
                        await RemoveDuplicateUDFLayer(pMap, "UDF Operation Valve (Previous Closed)");

                        // If the layer cannot be added, false is returned before any filter or
                        // symbol is applied.
                        if (!await AddUDFValve(pMap, nLayer, "UDF Operation Valve (Previous Closed)"))
                            return returnValue;
                        bUpdateToc = true;
                    }
                    else
                    {
                        // For a layer already in the map, its current label settings are read and
                        // later passed to AddValveLabel together with bUpdateToc false.
                        labelSettings = new Dictionary<string, object>();
                        await GetLabelSettings((FeatureLayer)pMap.Layers[nLayer], labelSettings);
                    }

                    // The index is looked up again because adding or removing layers may shift
                    // positions, and AddUDFValve returns only success, not the new index.
                    nLayer = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap,
                        valveFile, 1, "UDF Operation Valve (Previous Closed)");
                    if (nLayer < 0)
                        return returnValue;

                    FeatureLayer pFeatureLayer = (FeatureLayer)pMap.Layers[nLayer];

                    // The definition expression limits the layer to the valves left in valveSet.
                    await CHaLayerSrv.SetDefinitionExpression(pFeatureLayer, sFilter);
                    string sLabelField = "";
                    // The configured labeling field wins; otherwise labels use the same valve ID
                    // field as the filter.
                    if (oUDFInfo.m_sValveIDLabelingFld.Length > 0)
                    {
                        sLabelField = oUDFInfo.m_sValveIDLabelingFld;
                    }
                    else
                    {

                        sLabelField = GetUDFFieldName(UDFElmType.UDFTypeValve, false);
                    }

                    // The cyan renderer is applied only to a newly added layer, so an existing
                    // layer keeps its current symbology.
                    if (bUpdateToc == true)
                    {
                        await AddValveRender(oUDFInfo, pFeatureLayer, System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(0, 255, 255)));
                    }

                    await AddValveLabel(oUDFInfo, pFeatureLayer, sLabelField, bUpdateToc, labelSettings);
                    if (bUpdateToc == true)
                    {
                        // The table of contents is refreshed only when a layer was added.
                        CHaAppSrv.Instance.UpdateTOC();
                    }
                }
            }
            catch
            {
                // Any exception from DuckDB, the tables or the layer calls ends in false without a
                // message.
                return returnValue;
            }
            finally
            {
                // Close tables
                if (oCloseVlvTable != null)
                    oCloseVlvTable.Reset();
                oCloseVlvTable = null;
            }
            // True is returned once the valves are drawn; an error while drawing returns false.
            returnValue = true;
            return returnValue;
        }

        /// <summary>
        /// Callers can await this method, and any exception it throws is handled
        /// only by its own catch block.
        /// </summary>
        private static async Task RemoveDuplicateUDFLayer(Map pMap, string sLayerTitle)
        {
            try
            {
                int i = 0;
                // Every feature layer whose name equals the title, compared in upper case on both
                // sides, is removed, not only extra copies.
                for (i = 0; i <= pMap.Layers.Count - 1; i++)
                {
                    Obvebex.Common.Core.CHaModelBaseSrv _Instance = ZentaRio.HaServices.CHaModelSrv.Instance;
                    Layer pLayer = pMap.Layers[i];
                    if ((pLayer != null) && pLayer is FeatureLayer)
                    {
                        await _Instance.GetFeatureLayerFileName((FeatureLayer)pLayer, false);
                        if ((sLayerTitle.Length > 0) && sLayerTitle.ToUpper() == Strings.UCase(pLayer.Name))
                        {
                            pMap.RemoveLayer(pLayer);
                        }
                    }
                }
            }
            catch
            {
                // Errors are reported through the message service and swallowed, so the caller
                // goes on to add its layer.
                if (Information.Err().Number != 0)
                {
                    CMsgSrv.SysMsg(Information.Err().Description, MsgType.InitCritical, MsgPlace.Suspended);
                }
            }
        }

        public static async Task<bool> DrawOpenValves(Map pMap, bool bResetMap, Obvebex.Common.HnStrList oList)
        {
            return false;
        }

        /// <summary>
        /// Filters the "UDF Operation Valve (Open)" layer to the IDs in oList and draws it in
        /// green; true means the filter and labels were applied.
        /// </summary>
        public static async Task<bool> DrawOpenValves2(Map pMap, bool bResetMap, Obvebex.Common.HnStrList oList, bool bForceResetSymbol)
        {
            bool returnValue = false;
            // bResetMap is not used
            returnValue = false;
            CHaUDFInfo oUDFInfo = GetUDFInfo();
            if (oUDFInfo == null)
                return returnValue;

            // A null list returns false, while an empty list still proceeds with the fixed filter
            // below.
            if (oList == null)
                return returnValue;

            string sField = "";
            sField = GetUDFFieldName(UDFElmType.UDFTypeValve, false);
            if (sField.Length < 1)
                return returnValue;

            string sFilter = "";
            int i = 0;
            // HnStrList items are read from index 1 to Count; a null Str is treated as an empty
            // string.
            for (i = 1; i <= oList.Count; i++)
            {
                if (sFilter.Length > 0)
                {
                    // Each ID becomes an equality test joined with "or". Example: [A, B] gives
                    // "FLD='A' or FLD='B'".
                    sFilter = sFilter + " or " + sField + "='" + (oList.Item(i).Str ?? "").Replace("'", "''") + "'";
                }
                else
                {
                    sFilter = sField + "='" + (oList.Item(i).Str ?? "").Replace("'", "''") + "'";
                }
            }

            if (sFilter.Length < 1)
            {
                // With an empty list the field is compared with one fixed literal, so the
                // expression is never empty.
                sFilter = sField + "='UDFC7923-04B0-40E5-ADF6-573A6703127F'";
            }

            string sPrjKey = "";
            sPrjKey = CHaPrjSrv.GetPrjDBPath();
            string sFile = "";
            // The same geodatabase and valve-option rules as in DrawClosingValves choose the
            // feature class path.
            if (new CHaWinAPI().FileExists(sPrjKey + "\\Map\\Map.mdb") == true)
            {
                if (oUDFInfo.m_nValveOption == 1)
                {
                    sFile = sPrjKey + "\\Map\\Map.mdb\\Junction";
                }
                else if (oUDFInfo.m_nValveOption == 2)
                {
                    sFile = sPrjKey + "\\Map\\Map.mdb\\Valve";
                }
                else
                {
                    sFile = oUDFInfo.m_sValveLayer;
                }
            }
            else
            {
                if (oUDFInfo.m_nValveOption == 1)
                {
                    sFile = sPrjKey + "\\Map\\Map.gdb\\Junction";
                }
                else if (oUDFInfo.m_nValveOption == 2)
                {
                    sFile = sPrjKey + "\\Map\\Map.gdb\\Valve";
                }
                else
                {
                    sFile = oUDFInfo.m_sValveLayer;
                }
            }

            if (sFile.Length < 0)
                return returnValue;

            // Clear previous graphics
            IDictionary<string, object> labelSettings = null;
            bool bUpdateToc = false;
            bUpdateToc = false;
            int nLayer = 0;
            nLayer = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sFile, 1, "UDF Operation Valve (Open)");
            if (nLayer < 0)
            {
                await RemoveDuplicateUDFLayer(pMap, "UDF Operation Valve (Open)");
                // A missing layer is added at fixed index 5 after same-titled layers are removed.
                if (!await AddUDFValve(pMap, 5, "UDF Operation Valve (Open)"))
                    return returnValue;
                bUpdateToc = true;
            }
            else
            {
                labelSettings = new Dictionary<string, object>();
                await GetLabelSettings((FeatureLayer)pMap.Layers[nLayer], labelSettings);
            }

            // The index is looked up again, since adding the layer can shift positions.
            nLayer = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sFile, 1, "UDF Operation Valve (Open)");
            if (nLayer < 0)
                return returnValue;

            FeatureLayer pFeatureLayer = (FeatureLayer)pMap.Layers[nLayer];
            
            await CHaLayerSrv.SetDefinitionExpression(pFeatureLayer, sFilter);

            // When m_bVavleLabel is false, sLabelField stays empty and that empty name is what
            // AddValveLabel receives.
            bool bLabeling = oUDFInfo.m_bVavleLabel;
            string sLabelField = "";

            if (bLabeling == true)
            {
                if (oUDFInfo.m_sValveIDLabelingFld.Length > 0)
                {
                    sLabelField = oUDFInfo.m_sValveIDLabelingFld;
                }
                else
                {
                    sLabelField = sField;
                }
            }

            // bForceResetSymbol lets a caller reapply the green renderer and labels on a layer
            // that already exists.
            if (bUpdateToc == true || bForceResetSymbol == true)
            {
                await AddValveRender(oUDFInfo, pFeatureLayer, System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(0, 255, 0)));
            }

            await AddValveLabel(oUDFInfo, pFeatureLayer, sLabelField, bUpdateToc || bForceResetSymbol, labelSettings);

            if (bUpdateToc)
            {
                CHaAppSrv.Instance.UpdateTOC();
            }
            returnValue = true;
            return returnValue;
        }
        /// <summary>
        /// Returns 0 when every check passes, 1 when at least one warning was found, and 2 when the
        /// check could not run. Exceptions raised inside the try reach the caller after cleanup.
        /// </summary>
        public static async Task<int> QuerySeqStatus(Map pMap, string sZone, int nSeq, bool bShowMessage = false)
        {
            int returnValue = 0;
            int returnValueFailed = 2;
            if (pMap == null)
            {
                return returnValueFailed;
            }

            string sWarning = "";
            // Prefix shared by every message. Example: nSeq 3 gives "Sequence 3: ".
            sWarning = "Sequence " + nSeq.ToString() + ": ";
            string sPrjKey = CHaPrjSrv.GetPrjKey();

            string sFilter = "";
            // Example: sZone "Z1" and nSeq 3 give "ZONE='Z1' and SEQ=3"; quotes in the zone are
            // doubled.
            sFilter = "ZONE='" + (sZone ?? "").Replace("'", "''") + "' and SEQ=" + nSeq.ToString();

            // The node shapefile must exist in the ".OUT\UDF" folder beside the project key,
            // otherwise the result is 2.
            if (new CHaWinAPI().FileExists(sPrjKey + ".OUT\\UDF\\UDFNODE.SHP") == false)
            {
                return returnValueFailed;
            }

            RowCursor pHydrantFeatureCursor = null;
            RowCursor pPipeFeatureCursor = null;
            XDBTable oTable = null;
            try
            {
                // Query in Hydrant/Junction Shape
                var node = (FeatureClass)await CHaCommonMapUtl.GetITable(sPrjKey + ".OUT\\UDF", "UDFNODE", "Shapefile Feature Class");
                if (node == null)
                    return returnValueFailed;

                var NodeCursor = await CHaMapSelection.SearchFeatures(node, sFilter);
                pHydrantFeatureCursor = NodeCursor;
                if (pHydrantFeatureCursor == null)
                {
                    return returnValueFailed;
                }

                // Only the first node row matching zone and sequence is examined; no row gives 2.
                var firstRow = await CHaLayerSrv.GetFirstRow(pHydrantFeatureCursor);
                Feature pHydrantFeature = (Feature)firstRow;
                if (pHydrantFeature == null)
                {
                    return returnValueFailed;
                }

                // Node 
                int nEngineStatus = 0;
                // Node fields are read by fixed position: 5 is the engine status, and 15, 18 and
                // 19 hold text lists. Positions 7, 10, 12 and 13 are compared with the pressure,
                // length, time and volume limits below.
                nEngineStatus = CHaStrHandle.Obj2Int(pHydrantFeature[5]);
                if (nEngineStatus == 2) // Not Run, 고정수압
                {
                    return returnValueFailed;
                }

                string sTextMsg = "";
                sTextMsg = CHaStrHandle.StrTrim(pHydrantFeature[15]);
                // A non-empty text marks a warning, and the text itself is inserted into the
                // message.
                if (sTextMsg.Length > 0)
                {
                    if (bShowMessage == true)
                    {
                        // The engine status only chooses the wording. returnValue becomes 1 either
                        // way, and with bShowMessage false only the code is set.
                        if (nEngineStatus == 1) // Hydraulic Engine Run OK.
                        {
                            CMsgSrv.SysMsg(sWarning + Resources.STR_HYDRAULIC_ENGINE_WARNING_AND + sTextMsg + Resources.STR_IS_BELOW_MINIMUM_SYSTEM_PRESSURE, MsgType.InitCritical, MsgPlace.Suspended);
                        }
                        else
                        {
                            CMsgSrv.SysMsg(sWarning + "Pressure of junctions (" + sTextMsg + Resources.STR_IS_BELOW_MINIMUM_SYSTEM_PRESSURE, MsgType.InitCritical, MsgPlace.Suspended);
                        }
                    }
                    returnValue = 1;
                }

                // Fields 18 and 19 are read only when the row has more than 18 fields; rows with
                // fewer skip these checks.
                if (await CHaLayerSrv.GetFieldCount(pHydrantFeature) > 18)
                {
                    sTextMsg = CHaStrHandle.StrTrim(pHydrantFeature[18]);
                    if (sTextMsg.Length > 0)
                    {
                        if (bShowMessage == true)
                        {
                            if (nEngineStatus == 1) // Hydraulic Engine Run OK.
                            {
                                CMsgSrv.SysMsg(sWarning + Resources.STR_HYDRAULIC_ENGINE_WARNING_AND + sTextMsg + " are above maximun system pressure.", MsgType.InitCritical, MsgPlace.Suspended);
                            }
                            else
                            {
                                CMsgSrv.SysMsg(sWarning + "Pressure of junctions (" + sTextMsg + ") are above maximun system pressure.", MsgType.InitCritical, MsgPlace.Suspended);
                            }
                        }
                        returnValue = 1;
                    }

                    sTextMsg = CHaStrHandle.StrTrim(pHydrantFeature[19]);
                    if (sTextMsg.Length > 0)
                    {
                        if (bShowMessage == true)
                        {
                            if (nEngineStatus == 1) // Hydraulic Engine Run OK.
                            {
                                CMsgSrv.SysMsg(sWarning + Resources.STR_HYDRAULIC_ENGINE_WARNING_AND + sTextMsg + " The velocity values are higher than the maximum velocity.", MsgType.InitCritical, MsgPlace.Suspended);
                            }
                            else
                            {
                                CMsgSrv.SysMsg(sWarning + "Velocity of junctions (" + sTextMsg + ") are higher than the maximum velocity.", MsgType.InitCritical, MsgPlace.Suspended);
                            }
                        }
                        returnValue = 1;
                    }
                }
                int nFldPos = 0;
                HnField oFld = new HnField();
                // Without the run table, the code found so far is returned, so warnings from node
                // fields still count.
                oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
                if (oTable == null)
                {
                    return returnValue;
                }

                // Gather Seq's and hydrans in map with more residual pressure than allowed pressure
                double dValue = 0;
                // Initial Hydrants Minimum Residual Pressure
                dValue = 20;
                // The zone's MIN_PRESS value replaces the default of 20 when the record and field
                // are found; a position of 0 or less is treated as missing.
                if (oTable.RecSeek(sZone, 1))
                {
                    nFldPos = oTable.FindField("MIN_PRESS");
                    if (nFldPos > 0)
                    {
                        if (oTable.FetchField(nFldPos, oFld))
                        {
                            dValue = oFld.ToDouble;
                        }
                    }
                }

                // Example: field 7 is 18.5 and MIN_PRESS is absent, so 18.5 < 20 raises the
                // residual pressure warning.
                if (CHaStrHandle.Obj2Dbl(pHydrantFeature[7]) < dValue)
                {
                    if (bShowMessage == true)
                    {
                        if (nEngineStatus == 1) // Hydraulic Engine Run OK.
                        {
                            CMsgSrv.SysMsg(sWarning + Resources.STR_HYDRAULIC_ENGINE_WARNING_AND1, MsgType.InitCritical, MsgPlace.Suspended);
                        }
                        else
                        {
                            CMsgSrv.SysMsg(sWarning + "Residual pressure of the flushing hydrant is below minimum residual pressure.", MsgType.InitCritical, MsgPlace.Suspended);
                        }
                    }
                    returnValue = 1;
                }

                // Get Flush Length	
                double dValue1 = 0;
                dValue1 = 0;
                if (oTable.RecSeek(sZone, 1))
                {
                    nFldPos = oTable.FindField("MAX_LENGTH");
                    if (nFldPos > 0)
                    {
                        if (oTable.FetchField(nFldPos, oFld))
                        {
                            dValue1 = oFld.ToDouble;
                        }
                    }
                }

                // A limit of 0, from a missing record or field, disables the check. Example:
                // MAX_LENGTH 300 and field 10 of 320 give a warning.
                if (dValue1 > 0 && CHaStrHandle.Obj2Dbl(pHydrantFeature[10]) > dValue1)
                {
                    if (bShowMessage == true)
                    {
                        if (nEngineStatus == 1) // Hydraulic Engine Run OK.
                        {
                            CMsgSrv.SysMsg(sWarning + Resources.STR_HYDRAULIC_ENGINE_WARNING_AND_FLUSH, MsgType.InitCritical, MsgPlace.Suspended);
                        }
                        else
                        {
                            CMsgSrv.SysMsg(sWarning + Resources.STR_FLUSH_LENGTH_EXCEEDS_THE_MAXIMUM, MsgType.InitCritical, MsgPlace.Suspended);
                        }
                    }
                    returnValue = 1;
                }

                // Get Flush Volume
                double dFlshVolSum = 0;
                dFlshVolSum = 0;
                if (oTable.RecSeek(sZone, 1))
                {
                    nFldPos = oTable.FindField("MAX_VOLUME");
                    if (nFldPos > 0)
                    {
                        // Max Flush Volume
                        if (oTable.FetchField(nFldPos, oFld))
                        {
                            dFlshVolSum = CHaStrHandle.Obj2Dbl(oFld.Value);
                        }
                    }
                }

                // As with length, a missing or zero MAX_VOLUME disables the comparison with field
                // 13.
                if (dFlshVolSum > 0 && CHaStrHandle.Obj2Dbl(pHydrantFeature[13]) > dFlshVolSum)
                {
                    if (bShowMessage == true)
                    {
                        if (nEngineStatus == 1) // Hydraulic Engine Run OK.
                        {
                            CMsgSrv.SysMsg(sWarning + Resources.STR_HYDRAULIC_ENGINE_WARNING_AND_FLUSH1, MsgType.InitCritical, MsgPlace.Suspended);
                        }
                        else
                        {
                            CMsgSrv.SysMsg(sWarning + Resources.STR_FLUSH_VOLUME_IS_GREATER_THAN_THE, MsgType.InitCritical, MsgPlace.Suspended);
                        }
                    }
                    returnValue = 1;
                }

                // Get Flush Time				
                double dFlshTmSum = 0;
                dFlshTmSum = 0;
                // The flush time limit comes from GetFlushTime for this zone and sequence; a value
                // of 0 or less skips the check.
                dFlshTmSum = GetFlushTime(sZone, nSeq);
                if (dFlshTmSum > 0 && CHaStrHandle.Obj2Dbl(pHydrantFeature[12]) > dFlshTmSum)
                {
                    if (bShowMessage == true)
                    {
                        if (nEngineStatus == 1) // Hydraulic Engine Run OK.
                        {
                            CMsgSrv.SysMsg(sWarning + Resources.STR_HYDRAULIC_ENGINE_WARNING_AND_FLUSH2, MsgType.InitCritical, MsgPlace.Suspended);
                        }
                        else
                        {
                            CMsgSrv.SysMsg(sWarning + Resources.STR_FLUSH_TIME_IS_LESS_THAN_THE_REQUIRED, MsgType.InitCritical, MsgPlace.Suspended);
                        }
                    }
                    returnValue = 1;
                }

                // Gather Seq's and jucntions with slower velocity than required velocity
                sFilter = "ZONE='" + (sZone ?? "").Replace("'", "''") + "' and SEQ=" + nSeq.ToString() + " and FLUSH=0";
                // Get Milliing Velocity.
                var link =  await CHaCommonMapUtl.GetITable(sPrjKey + ".OUT\\UDF", "UDFLINK", "Shapefile Feature Class");
                FeatureClass pPipeFeatureClass = (FeatureClass)link;
                if (pPipeFeatureClass == null)
                {
                    // A missing link feature class ends the checks, returning the code found so
                    // far rather than 2.
                    return returnValue;
                }

                var seg = await CHaMapSelection.SearchFeatures(pPipeFeatureClass, sFilter);
                pPipeFeatureCursor = seg;
                if (pPipeFeatureCursor == null)
                {
                    return returnValue;
                }

                Feature pPipeFeature = null;
                // Cursor stepping runs inside QueuedTask.Run because ArcGIS Pro needs geodatabase
                // cursors used on its main CIM thread; only the first row is read.
                await QueuedTask.Run(() =>
                {
                    pPipeFeatureCursor.MoveNext();
                    pPipeFeature = (Feature)pPipeFeatureCursor.Current;
                });

                if (pPipeFeature != null)
                {
                    if (bShowMessage == true)
                    {
                        if (nEngineStatus == 1) // Hydraulic Engine Run OK.
                        {
                            CMsgSrv.SysMsg(sWarning + Resources.STR_HYDRAULIC_ENGINE_WARNING_AND2, MsgType.InitCritical, MsgPlace.Suspended);
                        }
                        else
                        {
                            CMsgSrv.SysMsg(sWarning + "Velocity of a flushing pipe falls below the required minimum flush velocity.", MsgType.InitCritical, MsgPlace.Suspended);
                        }
                    }
                    returnValue = 1;
                }

                // Gather Seq's and Pipe with small shear stress
                // Get Required Shear Stress.
                double dShrStress = 0;
                dShrStress = 0;
                // A blank STRESS value means 0.2, and a missing record or field leaves 0, which
                // skips the shear check.
                if (oTable.RecSeek(sZone, 1))
                {
                    nFldPos = oTable.FindField("STRESS");
                    if (nFldPos > 0)
                    {
                        if (oTable.FetchField(nFldPos, oFld))
                        {
                            if (oFld.m_bBlank == true)
                            {
                                dShrStress = 0.2;
                            }
                            else
                            {
                                dShrStress = CHaStrHandle.Obj2Dbl(oFld.Value);
                            }
                        }
                    }
                }
                if (dShrStress > 0)
                {
                    if (pPipeFeatureCursor != null)
                    {
                        // The first pipe cursor is disposed before the variable is reused, since
                        // the finally block only disposes whatever cursor the variable holds last.
                        pPipeFeatureCursor.Dispose();
                    }

                    // InvariantCulture keeps the decimal point as '.', so 0.2 becomes "STRESS<0.2"
                    // even where the locale uses a comma.
                    seg = await CHaMapSelection.SearchFeatures(pPipeFeatureClass, "ZONE='" + (sZone ?? "").Replace("'", "''") + "' and SEQ=" + nSeq.ToString() + " and STRESS<" + dShrStress.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    pPipeFeatureCursor = seg;
                    if (pPipeFeatureCursor == null)
                    {
                        return returnValue;
                    }

                    await QueuedTask.Run(() =>
                    {
                        pPipeFeatureCursor.MoveNext();
                        pPipeFeature = (Feature)pPipeFeatureCursor.Current;
                    });

                    if (pPipeFeature != null)
                    {
                        if (bShowMessage == true)
                        {
                            if (nEngineStatus == 1) // Hydraulic Engine Run OK.
                            {
                                CMsgSrv.SysMsg(sWarning + Resources.STR_HYDRAULIC_ENGINE_WARNING_AND_SHEAR, MsgType.InitCritical, MsgPlace.Suspended);
                            }
                            else
                            {
                                CMsgSrv.SysMsg(sWarning + Resources.STR_SHEAR_STRESS_OF_FLUSHING_PIPE_IS_BELOW, MsgType.InitCritical, MsgPlace.Suspended);
                            }
                        }
                        returnValue = 1;
                    }
                }


            }
            catch (Exception pEx)
            {
                throw pEx;
            }
            finally
            {
                // On every exit path the run table is reset and both cursors are disposed,
                // including after the early returns.
                if (oTable != null)
                    oTable.Reset();
                oTable = null;
                // Free GIS Pointers
                if (pHydrantFeatureCursor != null)
                {
                    pHydrantFeatureCursor.Dispose();
                }
                pHydrantFeatureCursor = null;

                if (pPipeFeatureCursor != null)
                {
                    pPipeFeatureCursor.Dispose();
                }
                pPipeFeatureCursor = null;
            }
            return returnValue;
        }
    }
}
