/*
 * Maintains the UDF working data of a project: it checks node results for low pressure, drops UDF
 * layers that point outside the project's UDF output folder, and upgrades the UDF dBASE tables in
 * place. UpgradeUDFDB drives the upgrade. It first makes sure the project has a UDF folder,
 * copying the application template when it does not. It then runs the per-table steps in a fixed
 * order and stops at the first one that fails. Each table step opens the table, looks for marker
 * fields, releases its handle, and then asks Hx_DBModifyTable to add the missing columns by file
 * path. PopulateFlowCoefficient picks the hydrant layer from the UDF settings and opens the flow
 * coefficient dialog on it.
 */
using System;
using System.Threading.Tasks;
using WinForms = System.Windows.Forms;
using Microsoft.VisualBasic;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;
using NorvaTix.HaUDFSrv.Properties;

namespace NorvaTix.HaUDFSrv
{
    public partial class mdlHaUDFSrv
    {
        /// <summary>
        /// Returns true when the first UDFNODE feature matching the zone and sequence has a
        /// non-blank sPIPEID (field 15) or a dPRESSURE (field 7) below GetMinPress for the zone.
        /// Only the first row of the cursor is read. A null map, a missing feature class, a null
        /// cursor or no matching row all give false.
        /// </summary>
        public static async Task<bool> HasLowPressureJunctions(Map pMap, string sZone, int nSeq)
        {
            bool functionReturnValue = false;

            // Does Map have any Low Pressure Junctions
            functionReturnValue = false;
            if (pMap == null)
            {
                return functionReturnValue;
            }

            string sPath = CHaPrjSrv.GetPrjKey();
            string sFilter = "";
            // Single quotes in the zone are doubled so that the value stays inside the SQL
            // literal. For example, zone A'B with sequence 3 gives ZONE='A''B' and SEQ=3, and a
            // null zone becomes ZONE='' and SEQ=3.
            sFilter = @"ZONE='" + (sZone ?? "").Replace("'", "''") + "' and SEQ=" + nSeq;
            // The UDFNODE shapefile is read from the project key plus .OUT\UDF, the same folder
            // that UnloadDuplcatedUDFLayers treats as the valid UDF location.
            var pFC = await CHaCommonMapUtl.GetITable(sPath + @".OUT\UDF", @"UDFNODE", @"Shapefile Feature Class", true) as FeatureClass;
            if (pFC == null)
            {
                return functionReturnValue;
            }

            RowCursor pFeatCur = null;
            pFeatCur = await CHaMapSelection.SearchFeatures(pFC, sFilter, "", true);
            if (pFeatCur == null)
            {
                return functionReturnValue;
            }

            // MoveNext is called once without checking its result. When no row matches, Current is
            // expected to be null, and the null check below then returns false.
            pFeatCur.MoveNext();
            Feature pFeat = pFeatCur.Current as Feature;
            if (pFeat == null)
            {
                // The cursor is disposed on this early return as well as at the end, so every path
                // that obtained a cursor releases it.
                pFeatCur.Dispose();
                return functionReturnValue;
            }

            string sPIPEID = "";
            sPIPEID = CHaStrHandle.StrTrim(pFeat[15]);

            double dPRESSURE = 0.0;
            dPRESSURE = CHaStrHandle.Obj2Dbl(pFeat[7]);

            // Either condition alone is enough. For example, a blank sPIPEID with a pressure of
            // 18.5 against a zone minimum of 20 gives true, while a blank sPIPEID with a pressure
            // of 25 gives false.
            functionReturnValue = (sPIPEID.Length > 0 || dPRESSURE < (double)GetMinPress(sZone));

            // Clean
            pFeatCur.Dispose();

            return functionReturnValue;
        }

        // Unload Duplicated UDF Layers
        public static bool UnloadDuplcatedUDFLayers()
        {
            // Removes every feature layer named UDFNODE, UDFLINK, FLUSHING HYDRANT or FLUSHING
            // PIPE (in any letter case) whose file path differs from the project's .OUT\UDF
            // folder. It returns true if at least one layer was removed. It returns false when
            // there is no focus map, the map has no layers, or any exception is thrown.
            try
            {
                Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
                if (pMap == null)
                {
                    return false;
                }

                bool bTemp = false;
                int nLayer = pMap.Layers.Count;
                if (nLayer < 1)
                {
                    return false;
                }

                string sPath = CHaPrjSrv.GetPrjKey() + ".OUT\\UDF";
                // The loop runs from the last layer down to index 0, so removing a layer never
                // shifts the positions of layers not yet visited.
                for (int i = nLayer - 1; i >= 0; i += -1)
                {
                    Layer pLayer = pMap.Layers[i];
                    if (pLayer == null)
                    {
                        continue;
                    }

                    if (!(pLayer is FeatureLayer))
                    {
                        continue;
                    }

                    // The name is upper-cased once, and the path comparison below is also
                    // upper-cased, so both checks ignore letter case.
                    string sTemp1 = Strings.UCase(pLayer.Name);
                    if ((sTemp1 ?? "") == "UDFNODE" || (sTemp1 ?? "") == "UDFLINK" || (sTemp1 ?? "") == "FLUSHING HYDRANT" || (sTemp1 ?? "") == "FLUSHING PIPE")
                    {
                        // Layers whose path matches the project folder are kept, so only copies
                        // loaded from other locations are removed.
                        if (CHaModelSrv.Instance.GetFeatureLayerFilePath(pLayer as FeatureLayer).ToUpper() != sPath.ToUpper())
                        {
                            pMap.RemoveLayer(pLayer);
                            bTemp = true;
                        }
                    }
                }

                return bTemp;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Upgrades the UDF database in a fixed order: UDFRUN, OUTLINK, UDFSEQ, the geodatabase
        /// step, the hydrant table, the valve table, and finally the link output shape. The first
        /// failing step shows its own error message and makes the method return false. Earlier
        /// changes stay in place, and later steps do not run. Every step checks for its columns
        /// before adding them, so running the upgrade again on a database that is already current
        /// adds nothing.
        /// </summary>
        public static bool UpgradeUDFDB()
        {
            bool functionReturnValue = false;

            // Check UDF Table first
            functionReturnValue = false;
            object pPrjPath = CHaPrjSrv.GetPrjDBPath();
            // Strings.Len on the object returns 0 for null or for an empty path, so both cases
            // stop here with an error.
            if (Strings.Len(pPrjPath) < 1)
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_PROJECT_DATABASE, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                return functionReturnValue;
            }

            string sPath = "";
            var pWinApi = new CHaWinAPI();
            // The template copy happens only when the project has no UDF folder yet. An existing
            // folder is left as it is and only gets missing columns added.
            if (!pWinApi.FileExists((pPrjPath != null ? pPrjPath.ToString() : null) + @"\UDF"))
            {
                sPath = HxDll.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVAppTemplateHomeDir) + @"\UDF";
                if (!pWinApi.FileExists(sPath))
                {
                    CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_UDF_TEMPLATE, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                    return functionReturnValue;
                }

                // A failed copy is treated like any other failed step: an error is reported and
                // false is returned before any table upgrade runs.
                if (!HxDll.IsHxfBool(HxDll.Hx_UtilCopyDir(sPath, (pPrjPath != null ? pPrjPath.ToString() : null) + @"\UDF", false, "", 1)))
                {
                    CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPGRADE_UDF_PROJECT, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                    return functionReturnValue;
                }
            }

            // UDFRUN.DBF
            if (!UpgradeZoneTable())
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPGRADE_UDF_DB, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                return functionReturnValue;
            }

            // UDFRUN.DBF
            if (!UpgradeZoneTable2())
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPGRADE_UDF_DB, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                return functionReturnValue;
            }

            if (!UpgradeZoneTable3())
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPGRADE_UDF_DB1, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                return functionReturnValue;
            }

            if (!UpgradeZoneTable4())
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPGRADE_UDF_DB1, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                return functionReturnValue;
            }

            // OUTLINK.DBF
            if (!UpgradePipeOutputTable())
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPGRADE_UDF_DB, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                return functionReturnValue;
            }

            // UDFSEQ.DBF
            if (!UpgradeSEQTable())
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPGRADE_UDF_DB, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                return functionReturnValue;
            }

            if (!UpgradeSEQTable2())
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPGRADE_UDF_SEQ_DB, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                return functionReturnValue;
            }

            if (!UpgradeSEQTable3())
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPGRADE_UDF_SEQ_DB, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                return functionReturnValue;
            }

            if (!UpgradeSEQTable4())
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPGRADE_UDF_SEQ_DB, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                return functionReturnValue;
            }

            if (!UpgradeSEQTable5())
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPGRADE_UDF_SEQ_DB, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                return functionReturnValue;
            }

            // Upgrade UDF Geodatabase
            if (!UpgradeUDGGeoDB())
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPGRADE_UDF_GEODATABASE, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                return functionReturnValue;
            }

            // Hydrant Table
            if (!UpgradeHydrantTable())
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPGRADE_UDF_HYDR_DB, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                return functionReturnValue;
            }

            // Valve Table
            if (!UpgradeValveTable())
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPGRADE_UDF_VALVE_DB, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
                return functionReturnValue;
            }

            // Not Important Step
            UpgradeLinkOutputShape();

            functionReturnValue = true;
            return functionReturnValue;
        }

        /// <summary>
        /// Adds ZONE_VALVE (character, width 254) to UDFRUN.DBF when OpenUDFTable shows no such
        /// field. A field counts as present when FindField returns a value above zero. When the
        /// table cannot be opened, or any exception is thrown, the method returns false and logs
        /// nothing.
        /// </summary>
        private static bool UpgradeZoneTable()
        {
            bool functionReturnValue = false;

            try
            {
                XDBTable pT = null;
                pT = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
                if (pT == null)
                {
                    return functionReturnValue;
                }

                if (pT.FindField("ZONE_VALVE") > 0)
                {
                    pT?.Reset();
                    pT = null;
                    functionReturnValue = true;
                    return functionReturnValue;
                }

                // The open table handle is reset and cleared before the DBF is changed by path
                // through HxDll.
                pT?.Reset();
                pT = null;
                string sFlds = "";
                string sUdfDBPath = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFRUN.DBF";
                // Field specs follow the pattern name:type:width, with an optional :decimals part
                // for numeric fields, for example C:254 or N:20:9. Several specs are joined with
                // commas.
                sFlds = "ZONE_VALVE:C:254";
                functionReturnValue = HxDll.IsHxfBool(HxDll.Hx_DBModifyTable(sUdfDBPath, "", sFlds, ""));
            }
            catch
            {
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Adds STRESS (numeric 20, with 9 decimals) to UDFRUN.DBF when it is absent. It follows
        /// the same open, check, reset and modify sequence as UpgradeZoneTable, and exceptions give
        /// false without a message.
        /// </summary>
        private static bool UpgradeZoneTable2()
        {
            bool functionReturnValue = false;

            try
            {
                XDBTable pT = null;
                pT = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
                if (pT == null)
                {
                    return functionReturnValue;
                }

                if (pT.FindField("STRESS") > 0)
                {
                    pT?.Reset();
                    pT = null;
                    functionReturnValue = true;
                    return functionReturnValue;
                }

                pT?.Reset();
                pT = null;
                string sFlds = "";
                string sUdfDBPath = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFRUN.DBF";
                sFlds = "STRESS:N:20:9";
                functionReturnValue = HxDll.IsHxfBool(HxDll.Hx_DBModifyTable(sUdfDBPath, "", sFlds, ""));
            }
            catch
            {
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Adds ZONE_SEQ (numeric 10, with 0 decimals) to UDFRUN.DBF when it is absent. Exceptions
        /// give false without a message.
        /// </summary>
        private static bool UpgradeZoneTable3()
        {
            bool functionReturnValue = false;

            try
            {
                XDBTable pT = null;
                pT = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
                if (pT == null)
                {
                    return functionReturnValue;
                }

                if (pT.FindField("ZONE_SEQ") > 0)
                {
                    pT?.Reset();
                    pT = null;
                    functionReturnValue = true;
                    return functionReturnValue;
                }

                pT?.Reset();
                pT = null;
                string sFlds = "";
                string sUdfDBPath = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFRUN.DBF";
                sFlds = "ZONE_SEQ:N:10:0";
                functionReturnValue = HxDll.IsHxfBool(HxDll.Hx_DBModifyTable(sUdfDBPath, "", sFlds, ""));
            }
            catch
            {
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Only MAX_PRESS is checked, but MAX_PRESS and MAX_VEL are added together in one call. A
        /// table that already has MAX_PRESS is therefore left unchanged, whether or not it has
        /// MAX_VEL.
        /// </summary>
        private static bool UpgradeZoneTable4()
        {
            bool functionReturnValue = false;

            // Just think it is done
            try
            {
                XDBTable pT = null;
                pT = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
                if (pT == null)
                {
                    return functionReturnValue;
                }

                if (pT.FindField("MAX_PRESS") > 0)
                {
                    pT?.Reset();
                    pT = null;
                    functionReturnValue = true;
                    return functionReturnValue;
                }

                pT?.Reset();
                pT = null;
                string sFlds = "";
                string sUdfDBPath = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFRUN.DBF";
                sFlds = "MAX_PRESS:N:20:9,MAX_VEL:N:20:9";
                functionReturnValue = HxDll.IsHxfBool(HxDll.Hx_DBModifyTable(sUdfDBPath, "", sFlds, ""));
            }
            catch
            {
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Adds STRESS to OUTLINK.DBF, opened through TableInfoOutLink, when it is absent. The spec
        /// is the same as the STRESS column in UDFRUN.
        /// </summary>
        private static bool UpgradePipeOutputTable()
        {
            bool functionReturnValue = false;

            // Just think it is done
            try
            {
                XDBTable pT = null;
                pT = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoOutLink, -999, -999);
                if (pT == null)
                {
                    return functionReturnValue;
                }

                if (pT.FindField("STRESS") > 0)
                {
                    pT?.Reset();
                    pT = null;
                    functionReturnValue = true;
                    return functionReturnValue;
                }

                pT?.Reset();
                pT = null;
                string sFlds = "";
                string sUdfDBPath = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\OUTLINK.DBF";
                sFlds = "STRESS:N:20:9";
                functionReturnValue = HxDll.IsHxfBool(HxDll.Hx_DBModifyTable(sUdfDBPath, "", sFlds, ""));
            }
            catch
            {
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Uses NTU_BEFOR2 as the marker for a block of 24 UDFSEQ.DBF columns that are added in one
        /// call. If the marker exists, none of the 24 are added, even if some others are missing.
        /// Unlike the UDFRUN steps, an exception here is reported with its full text, and the
        /// method then returns false.
        /// </summary>
        private static bool UpgradeSEQTable()
        {
            bool functionReturnValue = false;

            // Just think it is done
            try
            {
                XDBTable pT = null;
                pT = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, -999, -999);
                if (pT == null)
                {
                    return functionReturnValue;
                }

                if (pT.FindField("NTU_BEFOR2") > 0)
                {
                    // On this success path the handle is reset but the variable is not cleared.
                    // The method returns at once, so nothing else uses it.
                    pT?.Reset();
                    return true;
                }

                pT?.Reset();
                pT = null;
                string sUdfDBPath = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFSEQ.DBF";

                string sFlds = "";
                sFlds = "NTU_BEFOR2:N:20:9,NTU_AFTER2:N:20:9,DIS_NAME2:C:32,DIS_BEFOR2:N:20:9,DIS_AFTER2:N:20:9,WQ_NAME2:C:32,WQ_BEFORE2:C:20,WQ_AFTER2:C:20,M_PRESS2:N:20:9,M_R_PRESS2:N:20:9,M_FLOW2:N:20:9,M_F_LEN2:N:20:9,M_F_VOL2:N:20:9,M_MIN_TIM2:N:20:9,PH:C:20,IRON:C:20,ODER:C:20,HPC:C:20,COLOR:C:20,PH2:C:20,IRON2:C:20,ODER2:C:20,HPC2:C:20,COLOR2:C:20";
                functionReturnValue = HxDll.IsHxfBool(HxDll.Hx_DBModifyTable(sUdfDBPath, "", sFlds, ""));
            }
            catch (Exception exc)
            {
                CMsgSrv.SysMsg(exc.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Adds PRE_CLOSEV (character, width 254) to UDFSEQ.DBF when it is absent. Exceptions are
        /// reported and the method returns false.
        /// </summary>
        private static bool UpgradeSEQTable2()
        {
            bool functionReturnValue = false;

            // Just think it is done
            try
            {
                XDBTable pT = null;
                pT = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, -999, -999);
                if (pT == null)
                {
                    return functionReturnValue;
                }

                if (pT.FindField("PRE_CLOSEV") > 0)
                {
                    pT?.Reset();
                    return true;
                }

                pT?.Reset();
                pT = null;
                string sUdfDBPath = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFSEQ.DBF";

                //    PRE_CLOSEV C 254
                string sFlds = "";
                sFlds = "PRE_CLOSEV:C:254";
                functionReturnValue = HxDll.IsHxfBool(HxDll.Hx_DBModifyTable(sUdfDBPath, "", sFlds, ""));
            }
            catch (Exception exc)
            {
                CMsgSrv.SysMsg(exc.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Adds PIPES2 (character, width 254) to UDFSEQ.DBF when it is absent. It follows the same
        /// check-then-modify pattern as the other UDFSEQ steps.
        /// </summary>
        private static bool UpgradeSEQTable3()
        {
            bool functionReturnValue = false;

            // Just think it is done
            try
            {
                XDBTable pT = null;
                pT = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, -999, -999);
                if (pT == null)
                {
                    return functionReturnValue;
                }

                if (pT.FindField("PIPES2") > 0)
                {
                    pT?.Reset();
                    return true;
                }

                pT?.Reset();
                pT = null;
                string sUdfDBPath = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFSEQ.DBF";

                //    PIPES2 C 254
                string sFlds = "";
                sFlds = "PIPES2:C:254";
                functionReturnValue = HxDll.IsHxfBool(HxDll.Hx_DBModifyTable(sUdfDBPath, "", sFlds, ""));
            }
            catch (Exception exc)
            {
                CMsgSrv.SysMsg(exc.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Uses EMIT_MULT as the marker for seven UDFSEQ.DBF columns: EMIT_MULT, EMIT_MULT2,
        /// ZOOMOPT, X_MAX, X_MIN, Y_MAX and Y_MIN. All seven are added together only when EMIT_MULT
        /// is missing.
        /// </summary>
        private static bool UpgradeSEQTable4()
        {
            bool functionReturnValue = false;

            // Just think it is done
            try
            {
                XDBTable pT = null;
                pT = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, -999, -999);
                if (pT == null)
                {
                    return functionReturnValue;
                }

                if (pT.FindField("EMIT_MULT") > 0)
                {
                    pT?.Reset();
                    return true;
                }

                pT?.Reset();
                pT = null;
                string sUdfDBPath = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFSEQ.DBF";

                // EMIT_MULT N 20 9        Emitter Coeff Multipler
                // EMIT_MULT2 N 20 9       Emitter Coeff Multipler 2
                // ZOOMOPT N 4 Zoom Option: 0 - One zone; 1 - Replaced (default setting)
                // X_MAX N 20 9    It is expected to return to AutoCAD
                // X_MIN C 32      This is expected to go back to AutoCAD
                // Y_MAX N 20 9    It is expected to return to AutoCAD
                // Y_MIN N 20 9    It is expected to return to AutoCAD
                string sFlds = "";
                // X_MIN is declared as character with width 32, while X_MAX, Y_MAX and Y_MIN are
                // numeric 20 with 9 decimals, as the field notes above also list them.
                sFlds = "EMIT_MULT:N:20:9,EMIT_MULT2:N:20:9,ZOOMOPT:N:4:0,X_MAX:N:20:9,X_MIN:C:32,Y_MAX:N:20:9,Y_MIN:N:20:9";
                functionReturnValue = HxDll.IsHxfBool(HxDll.Hx_DBModifyTable(sUdfDBPath, "", sFlds, ""));
            }
            catch (Exception exc)
            {
                CMsgSrv.SysMsg(exc.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Adds SHOW_PREV (numeric 11, with 0 decimals) to UDFSEQ.DBF when it is absent. This is
        /// the last UDFSEQ step in the upgrade order.
        /// </summary>
        private static bool UpgradeSEQTable5()
        {
            bool functionReturnValue = false;

            // Just think it is done
            try
            {
                XDBTable pT = null;
                pT = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, -999, -999);
                if (pT == null)
                {
                    return functionReturnValue;
                }

                if (pT.FindField("SHOW_PREV") > 0)
                {
                    pT?.Reset();
                    return true;
                }

                pT?.Reset();
                pT = null;
                string sUdfDBPath = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFSEQ.DBF";

                string sFlds = "";
                sFlds = "SHOW_PREV:N:11:0";
                functionReturnValue = HxDll.IsHxfBool(HxDll.Hx_DBModifyTable(sUdfDBPath, "", sFlds, ""));
            }
            catch (Exception exc)
            {
                CMsgSrv.SysMsg(exc.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Returns true from inside the try block, so this step always passes in UpgradeUDFDB.
        /// </summary>
        private static bool UpgradeUDGGeoDB()
        {
            bool functionReturnValue = false;
            functionReturnValue = false;

            try
            {
                functionReturnValue = true;
                return functionReturnValue;
            }
            catch (Exception exc)
            {
                CMsgSrv.SysMsg(exc.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Returns true from inside the try block. UpgradeUDFDB ignores this value in any case.
        /// </summary>
        private static bool UpgradeLinkOutputShape()
        {
            bool functionReturnValue = false;

            // Output Shape
            try
            {
                functionReturnValue = true;
                return functionReturnValue;
            }
            catch
            {
            }

            if (Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Adds to UDFHYDR.DBF only the columns that the DBF lacks (FindField below zero) and that
        /// the table definition with id 1002 from CHaUDFDBSrv declares (FindField with flag 1 above
        /// zero). All missing columns are added in one Hx_DBModifyTable call. When nothing is
        /// missing, the file is not touched and the method returns true. A null service or a table
        /// that cannot be opened gives false.
        /// </summary>
        private static bool UpgradeHydrantTable()
        {
            bool functionReturnValue = false;
            XDBTable pT = null;
            try
            {
                CHaUDFDBSrv pSrv = GetUDFDBSrv();
                if (pSrv == null)
                {
                    return functionReturnValue;
                }

                HnTableInfo pTI = pSrv.TableInfo(1002);
                pT = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, -999, -999);
                if (pT == null)
                {
                    return functionReturnValue;
                }

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Each candidate column adds its spec plus a trailing comma, so the list is built
                // without tracking which entry comes first.
                if (pT.FindField("STRESS") < 0 && pTI.FindField("STRESS", 1) > 0)
                {
                    sb.Append("STRESS:N:20:9,");
                }

                if (pT.FindField("HX_DIST2PI") < 0 && pTI.FindField("HX_DIST2PI", 1) > 0)
                {
                    sb.Append("HX_DIST2PI:N:20:9,");
                }

                if (pT.FindField("HX_NEARND") < 0 && pTI.FindField("HX_NEARND", 1) > 0)
                {
                    sb.Append("HX_NEARND:C:32,");
                }

                if (pT.FindField("HX_DIST2ND") < 0 && pTI.FindField("HX_DIST2ND", 1) > 0)
                {
                    sb.Append("HX_DIST2ND:N:20:9,");
                }

                if (pT.FindField("HX_PIPECNT") < 0 && pTI.FindField("HX_PIPECNT", 1) > 0)
                {
                    sb.Append("HX_PIPECNT:N:11:0,");
                }

                pT?.Reset();
                pT = null;
                if (sb.Length > 0)
                {
                    string sFlds = "";
                    string pUdfDBF = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFHYDR.DBF";
                    // The final trailing comma is cut off. For example, with STRESS and HX_PIPECNT
                    // missing, the builder holds "STRESS:N:20:9,HX_PIPECNT:N:11:0," and the spec
                    // sent is "STRESS:N:20:9,HX_PIPECNT:N:11:0".
                    sFlds = sb.ToString(0, sb.Length - 1);
                    functionReturnValue = HxDll.IsHxfBool(HxDll.Hx_DBModifyTable(pUdfDBF, "", sFlds, ""));
                }
                else
                {
                    functionReturnValue = true;
                }
            }
            catch (Exception exc)
            {
                CMsgSrv.SysMsg(exc.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Works like UpgradeHydrantTable, but on UDFVALVE.DBF against table definition 1003, with
        /// four candidate columns and no STRESS. Here HX_PIPECNT is numeric 10 with 0 decimals,
        /// while in the hydrant table it is 11 with 0.
        /// </summary>
        private static bool UpgradeValveTable()
        {
            bool functionReturnValue = false;
            XDBTable pT = null;
            try
            {
                CHaUDFDBSrv pSrv = GetUDFDBSrv();
                if (pSrv == null)
                {
                    return functionReturnValue;
                }

                HnTableInfo pTI = pSrv.TableInfo(1003);
                pT = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve, -999, -999);
                if (pT == null)
                {
                    return functionReturnValue;
                }

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                if (pT.FindField("HX_DIST2PI") < 0 && pTI.FindField("HX_DIST2PI", 1) > 0)
                {
                    sb.Append("HX_DIST2PI:N:20:9,");
                }

                if (pT.FindField("HX_NEARND") < 0 && pTI.FindField("HX_NEARND", 1) > 0)
                {
                    sb.Append("HX_NEARND:C:32,");
                }

                if (pT.FindField("HX_DIST2ND") < 0 && pTI.FindField("HX_DIST2ND", 1) > 0)
                {
                    sb.Append("HX_DIST2ND:N:20:9,");
                }

                if (pT.FindField("HX_PIPECNT") < 0 && pTI.FindField("HX_PIPECNT", 1) > 0)
                {
                    sb.Append("HX_PIPECNT:N:10:0,");
                }

                pT?.Reset();
                pT = null;
                if (sb.Length > 0)
                {
                    string sFlds = "";
                    string pUdfDBF = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFVALVE.DBF";
                    sFlds = sb.ToString(0, sb.Length - 1);
                    functionReturnValue = HxDll.IsHxfBool(HxDll.Hx_DBModifyTable(pUdfDBF, "", sFlds, ""));
                }
                else
                {
                    functionReturnValue = true;
                }
            }
            catch (Exception exc)
            {
                CMsgSrv.SysMsg(exc.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.PersonalGeoDB, 0x0, false, true);
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Opens frmFlowFlowCoeff on the hydrant feature layer named in the UDF settings. The
        /// dialog is owned by the attribute browser form and is shown only when Init returns true.
        /// Because the method is async void, callers cannot await it or see its errors. Every
        /// exception, including one caused by a missing focus map, is swallowed by the empty catch.
        /// </summary>
        public static async void PopulateFlowCoefficient()
        {
            try
            {
                // Find mapping point layer for Hydrant
                string sLayer = "";
                CHaUDFInfo pUDF = GetUDFInfo();
                if (pUDF == null)
                {
                    return;
                }

                Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
                sLayer = pUDF.m_sHydrantLayer;
                int nIndex = 0;
                // When hydrants are modelled as junctions, the first layer in the map (index 0) is
                // used. A missing selection set id only raises a warning and does not stop the
                // method.
                if (pUDF.m_bJunctionHydrant)
                {
                    if (pUDF.m_sHydrantSelSetID.Length < 1)
                    {
                        CMsgSrv.SysMsg(Resources.STR_COULD_NOT_SPECIFY_EMITTER, CHaMsgInfo.MsgType.Warn, CHaMsgInfo.MsgPlace.UI, 0x0, false, true);
                    }

                    nIndex = 0;
                }
                else
                {
                    // Otherwise the layer is found by its path name. A negative index means it was
                    // not found, which gives a warning naming the layer and ends the method.
                    nIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayer, 1, "");
                    if (nIndex < 0)
                    {
                        CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_LAYER + sLayer + @"'.", CHaMsgInfo.MsgType.Warn, CHaMsgInfo.MsgPlace.UI, 0x0, false, true);
                        return;
                    }
                }

                // Count before inserting new items
                FeatureLayer pLayer = pMap.Layers[nIndex] as FeatureLayer;
                // The layer at the chosen index must be a feature layer. Any other kind of layer
                // ends the method silently.
                if (pLayer == null)
                {
                    return;
                }

                var frm = new frmFlowFlowCoeff();
                if (await frm.Init(pLayer))
                {
                    frm.ShowDialog((WinForms.IWin32Window)CHaMapSrv.Instance.GetAttrBrowserForm());
                }
            }
            catch
            {
            }
        }

        // ClearUDFMap
        public static void ClearUDFMap(bool bRefresh, bool bRemoveLayer)
        {
            // Reads the focus map from CHaMapSrv and returns without changing the map, whatever
            // the values of bRefresh and bRemoveLayer.
            var pMap = CHaMapSrv.Instance.GetAoFocusMap();
        }

        /// <summary>
        /// The body is empty, so calling this method has no side effect.
        /// </summary>
        public static void ClearUDFResults()
        {
        }
    }
}
