/*
 * Reads hydraulic UDF settings from project tables and acts on the map. The lateral-drawing
 * routine walks all hydrant features and looks up each hydrant's pipe in the UDF hydrant table.
 * For each match it writes a straight line from the hydrant to the nearest point on that pipe into
 * a LATERAL shapefile under the project's .OUT\UDF folder, and adds a red layer for it when the
 * map has none. The unit helpers read FLOW_UNIT and PRESS_UNIT from the run-option record of the
 * Ini table and turn the codes into labels or factors. The zone helpers seek a zone, or a
 * zone_sequence key, in the UDF run and sequence tables. The zoom helpers turn a UDF element or a
 * sequence into a map extent and zoom to it.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;
using NorvaTix.HaGUI;
using Microsoft.VisualBasic;
using System;
using System.Threading.Tasks;
using AoColor = ArcGIS.Core.CIM.CIMColor;

namespace NorvaTix.HaUDFSrv;

public partial class mdlHaUDFSrv {
    /// <summary>
    /// Rebuilds the lateral shapefile on every run: its old rows are deleted before any hydrant is
    /// read, so afterwards it holds lines only for hydrants whose ID, PIPE_ID and pipe feature all
    /// resolve. Problems before the loop end the method early, some silently and some after a
    /// message. Exceptions are reported by the catch block, and the finally block releases cursors
    /// and resets the UDF table on every exit path.
    /// </summary>
    public static async Task DrawHydrantPipeLinkage() {
        // Declared outside the try so the finally block can release whatever was opened before an
        // exception or an early return.
        Obvebex.DataAccess.XDBTable? oTable = null;
        ArcGIS.Core.Data.RowCursor? pLateralFeatureCursor = null;
        ArcGIS.Core.Data.RowCursor? pHydrantFeatureCursor = null;

        try {
            var pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap is null)
                return;

            // The layer is looked up by UDF element type; a missing layer is reported and ends the
            // method before any file work starts.
            var pHydrantLayer = (FeatureLayer)await GetUDFLayer(pMap, UDFElmType.UDFTypeHydrant);
            if (pHydrantLayer is null) {
                CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_LOCATE_HYDRANT_LAYER,
                               CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.GUIUnlockEdit,
                               Constants.vbApplicationModal, false, true, "");
                return;
            }

            var pHydrantFeatureClass = await CHaLayerSrv.GetFeatureClass(pHydrantLayer);
            if (pHydrantFeatureClass is null)
                return;

            var sField = "";
            // An empty field name ends the method, because without it no hydrant ID column can be
            // located.
            sField = GetUDFFieldName(UDFElmType.UDFTypeHydrant, false);
            if (sField.Length < 1)
                return;
            var nFldIndex = 0;
            var nTotal = 0;
            ArcGIS.Core.Data.Feature? pHydrantFeature = null;

            // The SDK runs geodatabase calls on its worker thread, so this block runs there. It
            // reads the ID field index, opens a cursor over every hydrant row (null filter), reads
            // the first row and gets the row count. The cursor stays open, and the drawing loop
            // further down continues from this first row.
            await QueuedTask.Run(() => {
                                     nFldIndex = pHydrantFeatureClass.GetDefinition()
                                                                     .FindField(sField);
                                     pHydrantFeatureCursor = pHydrantFeatureClass.Search(null);
                                     pHydrantFeatureCursor.MoveNext();
                                     pHydrantFeature
                                         = (ArcGIS.Core.Data.Feature?)pHydrantFeatureCursor.Current;
                                     // The count sets the progress bar's upper bound; it is cast
                                     // to int here.
                                     nTotal = (int)pHydrantFeatureClass.GetCount();
                                 });

            // No first row means the hydrant class is empty, so there is nothing to draw.
            if (pHydrantFeature is null)
                return;

            // Any index below 1, including the -1 that FindField returns for an absent name, ends
            // the method.
            if (nFldIndex < 1)
                return;

            var sPrjKey = "";
            sPrjKey = CHaPrjSrv.GetPrjKey();
            var oWinAPI = new CHaWinAPI();
            // The folder is created only when it is missing. A failed creation is reported but
            // does not stop the method; the shapefile step below then decides whether to go on.
            if (!oWinAPI.FileExists(sPrjKey + ".OUT\\UDF") &&
                !oWinAPI.MakeDir(sPrjKey + ".OUT\\UDF\\"))
                CMsgSrv.SysMsg(Properties.Resources.STR_COUNT_NOT_CREATE_FOLDER + sPrjKey +
                               ".OUT\\UDF'.", CHaMsgInfo.MsgType.Exception,
                               CHaMsgInfo.MsgPlace.AddInResult, Constants.vbApplicationModal,
                               false, true, "");

            FeatureClass? pLateralFeatureClass = null;
            // A missing LATERAL.SHP is created in the project map's spatial reference and then
            // opened. If either step fails, the class stays null and the method stops with a
            // message.
            if (!oWinAPI.FileExists(sPrjKey + ".OUT\\UDF\\LATERAL.SHP")) {
                if (await CreateUDFLateralShapefile(await CHaMapExtent.GetPrjMapSpatialRef(),
                                                    sPrjKey + ".OUT\\UDF", "LATERAL")) {
                    pLateralFeatureClass
                        = await CHaProGeoDBSrv.OpenShapefile(sPrjKey + ".OUT\\UDF", "LATERAL");
                }

                if (pLateralFeatureClass is null) {
                    CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_CREATE_LATERAL_SHAPEFILE,
                                   CHaMsgInfo.MsgType.Exception, CHaMsgInfo.MsgPlace.AddInResult,
                                   Constants.vbApplicationModal, false, true, "");
                    return;
                }
            }
            else {
                // An existing shapefile is opened as a table and cast to a feature class; a failed
                // open or cast leaves null and stops the method with a message.
                var pTmpTa = await CHaCommonMapUtl.GetITable(sPrjKey + ".OUT\\UDF", "LATERAL",
                                                             "Shapefile Feature Class");

                pLateralFeatureClass = (FeatureClass?)pTmpTa;
                if (pLateralFeatureClass is null) {
                    CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_OPEN_LATERAL_SHAPEFILE,
                                   CHaMsgInfo.MsgType.Exception, CHaMsgInfo.MsgPlace.AddInResult,
                                   Constants.vbApplicationModal, false, true, "");
                    return;
                }
            }

            CHaMapSrv.Instance.AoApp.SetMouseCursor((int)DBConst.MapMouseCursor.HOURGLASS);

            // Deleting old rows first makes the output reflect only the current hydrant-to-pipe
            // assignments, not a mix with earlier runs.
            if (await CHaLayerSrv.GetCount(pLateralFeatureClass) > 0)
                await CHaLayerSrv.DeleteAllRows(pLateralFeatureClass);

            pLateralFeatureCursor?.Dispose();
            pLateralFeatureCursor = null;

            // Pipes are found by model element type, not through the UDF layer lookup used for
            // hydrants.
            var pPipeLayer
                = (FeatureLayer?)CHaModelSrv.Instance.GetLayerByElmType(pMap,
                                                                        (int)DBConst.ElmType
                                                                            .ELM_PIPE);
            if (pPipeLayer is null)
                return;

            var pPipeFeatureClass = await CHaLayerSrv.GetFeatureClass(pPipeLayer);
            if (pPipeFeatureClass is null)
                return;

            // The UDF hydrant table supplies, per hydrant ID, the PIPE_ID and the LAT_ values
            // written into each lateral row.
            oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr);
            if (oTable is null)
                return;

            var nPipeIndex = 0;
            var nLenIndex = 0;
            var nDiaIndex = 0;
            var nRoughIndex = 0;
            var nMinorIndex = 0;
            // These column indexes are looked up once and reused for every hydrant in the loop.
            nPipeIndex = oTable.FindField("PIPE_ID");
            nLenIndex = oTable.FindField("LAT_LEN");
            nDiaIndex = oTable.FindField("LAT_DIA");
            nRoughIndex = oTable.FindField("LAT_ROUGH");
            nMinorIndex = oTable.FindField("LAT_MINOR");

            await QueuedTask.Run(async () => {
                                     // The bar runs from 0 to the hydrant count and is stepped
                                     // once per hydrant, whether or not that hydrant gets a line.
                                     CHaProgressBarSrv.Instance.InitProBar(
                                         "Draw Hydrant-Pipe Linkage", 0, nTotal, 0, 0, 100);

                                     var sHydrantID = "";
                                     var sPipeID = "";
                                     var oFld = new HnField();
                                     // A single row buffer is refilled for each lateral, and
                                     // CreateRow stores a new row from its current values each
                                     // time.
                                     var pLateralFeature
                                         = pLateralFeatureClass.CreateRowBuffer();
                                     // The shape column name is read from the class definition so
                                     // the geometry lands in the right column.
                                     var sShapeFld = pLateralFeatureClass.GetDefinition()
                                                                         .GetShapeField();
                                     var nCount = 0;
                                     while (pHydrantFeature is not null) {
                                         // A DBNull ID becomes an empty string, and the length
                                         // check below then skips that hydrant; other values are
                                         // trimmed.
                                         sHydrantID = Information.IsDBNull(pHydrantFeature[nFldIndex])
                                                          ? ""
                                                          : CHaStrHandle.StrTrim(pHydrantFeature[nFldIndex]);

                                         // The conditions short-circuit in order: a blank ID skips
                                         // the seek, and a failed seek skips the fetch. oFld is
                                         // shared by every FetchField call, so the PIPE_ID text is
                                         // copied into sPipeID before the LAT_ fetches overwrite
                                         // it.
                                         if (sHydrantID.Length > 0 && oTable.RecSeek(sHydrantID,1) &&
                                             oTable.FetchField(nPipeIndex, oFld)) {
                                             sPipeID = CHaStrHandle.StrTrim(oFld.Value);
                                             if (sPipeID.Length > 0) {
                                                 // Apostrophes are doubled for the SQL literal, so a
                                                 // pipe ID of A'7 gives the filter MOID='A''7'. Only
                                                 // the cursor's first matching pipe is used.
                                                 var pPipeFeatureCursor
                                                     = await CHaMapSelection.SearchFeatures(
                                                           pPipeFeatureClass,
                                                           "MOID='" + sPipeID.Replace("'", "''") + "'", "", true);

                                                 if (pPipeFeatureCursor is not null) {
                                                     pPipeFeatureCursor.MoveNext();
                                                     var pPipeFeature
                                                         = (ArcGIS.Core.Data.Feature?)
                                                           pPipeFeatureCursor.Current;

                                                     if (pPipeFeature is not null) {
                                                         var pHydrantPoint
                                                             = (MapPoint)
                                                               pHydrantFeature.GetShape();

                                                         var pPipePolyline
                                                             = (Polyline)
                                                               pPipeFeature.GetShape();

                                                         // The hydrant is projected into the pipe's spatial
                                                         // reference so that NearestPoint compares
                                                         // coordinates in one system.
                                                         pHydrantPoint
                                                             = CHaGeometry.Project(
                                                                       pHydrantPoint,
                                                                       pPipePolyline
                                                                           .SpatialReference) as
                                                                   MapPoint;

                                                         // The proximity result's Point is the closest
                                                         // location on the polyline. For example, a hydrant
                                                         // at (10, 5) beside a pipe from (0, 0) to (20, 0)
                                                         // gives (10, 0), and the lateral runs from (10, 5)
                                                         // to (10, 0).
                                                         var pNearestPoint
                                                             = GeometryEngine.Instance
                                                                             .NearestPoint(
                                                                                 pPipePolyline,
                                                                                 pHydrantPoint)
                                                                             .Point;

                                                         if (pNearestPoint is not null) {
                                                             var pBuilderEx =
                                                                 new PolylineBuilderEx(
                                                                     CHaGeometry.CreatePolyline(
                                                                         pHydrantPoint,
                                                                         pNearestPoint));

                                                             // Clearing HasZ makes the stored lateral a 2D line,
                                                             // whatever the Z-awareness of the input geometries.
                                                             pBuilderEx.HasZ = false;
                                                             pLateralFeature[sShapeFld]
                                                                 = pBuilderEx.ToGeometry();

                                                             // Columns are written by fixed position: 2 takes the
                                                             // hydrant ID, and 3 to 6 take LAT_LEN, LAT_DIA,
                                                             // LAT_ROUGH and LAT_MINOR as doubles. Each LAT_
                                                             // value is written only when its fetch succeeds, and
                                                             // these positions must match the column order the
                                                             // shapefile was created with.
                                                             pLateralFeature[2]
                                                                 = sHydrantID;

                                                             if (oTable.FetchField(nLenIndex,
                                                                                   oFld))
                                                                 pLateralFeature[3]
                                                                     = oFld.ToDouble;

                                                             if (oTable.FetchField(nDiaIndex,
                                                                                   oFld))
                                                                 pLateralFeature[4]
                                                                     = oFld.ToDouble;

                                                             if (oTable.FetchField(nRoughIndex,
                                                                                   oFld))
                                                                 pLateralFeature[5]
                                                                     = oFld.ToDouble;

                                                             if (oTable.FetchField(nMinorIndex,
                                                                                   oFld))
                                                                 pLateralFeature[6]
                                                                     = oFld.ToDouble;

                                                             // Inserts one lateral row from the buffer's current
                                                             // values.
                                                             pLateralFeatureClass.CreateRow(
                                                                 pLateralFeature);
                                                         }
                                                     }

                                                     // The pipe cursor is released for each hydrant,
                                                     // whether or not a lateral was written.
                                                     pPipeFeatureCursor.Dispose();
                                                 }
                                             }
                                         }

                                         // Advancing past the last row leaves Current null, which
                                         // ends the while loop.
                                         pHydrantFeatureCursor.MoveNext();
                                         pHydrantFeature
                                             = (ArcGIS.Core.Data.Feature?)
                                               pHydrantFeatureCursor.Current;

                                         // The step uses the count from before the increment, so
                                         // the first hydrant steps with 0.
                                         CHaProgressBarSrv.Instance.StepProBar(nCount, false);
                                         nCount++;
                                     }
                                 });

            // The hydrant cursor is released once the loop ends, before the layer is added to the
            // map.
            pHydrantFeatureCursor?.Dispose();
            pLateralFeatureCursor?.Dispose();
            pLateralFeatureCursor = null;

            // A negative map index means no layer in the map points at the LATERAL shapefile yet,
            // so only then is a layer created; repeated runs do not add duplicates.
            if (await CHaLayerSrv.GetLayerPathMapIndex(pMap, sPrjKey + ".OUT\\UDF", "LATERAL",
                                                       3) < 0) {
                await QueuedTask.Run(() => {
                                         // MapMemberIndex sets where the new layer is inserted
                                         // among the map's members.
                                         var pLayerParams
                                             = new FeatureLayerCreationParams(
                                                 pLateralFeatureClass) { MapMemberIndex = 6 };

                                         var pFeatureLayer = LayerFactory.Instance
                                             .CreateLayer<ArcGIS.Desktop.Mapping.FeatureLayer>(
                                                 pLayerParams, pMap);

                                         pFeatureLayer.SetName("Hydrant Lateral");
                                         // The new layer's default simple renderer keeps its
                                         // settings but has its symbol replaced with a red line
                                         // symbol, and it is then set back on the layer.
                                         var symbol
                                             = SymbolFactory.Instance.ConstructLineSymbol(
                                                 ColorFactory.Instance.RedRGB);

                                         var renderer
                                             = pFeatureLayer.GetRenderer() as
                                                       CIMSimpleRenderer;

                                         renderer.Symbol = symbol.MakeSymbolReference();

                                         pFeatureLayer.SetRenderer(renderer);
                                     });
            }
        }
        catch (Exception ex) {
            // Any exception from the steps above is shown as a message rather than passed on to
            // the caller.
            CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.Exception,
                           CHaMsgInfo.MsgPlace.AddInResult, Constants.vbApplicationModal,
                           false, true, "");
        }
        finally {
            pHydrantFeatureCursor?.Dispose();
            pLateralFeatureCursor?.Dispose();
            // Resetting the UDF table here releases it on every exit path, including the early
            // returns.
            oTable?.Reset();
            oTable = null;
        }

        // This line runs after normal completion or a caught exception. The early returns above
        // leave before it, but all of them happen before the progress bar is set up.
        CHaProgressBarSrv.Instance.ResetProBar();

        // Caught exceptions are reported in the catch block; the VB Err object is also checked
        // here.
        if (Information.Err().Number != 0)
            CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.Exception,
                           CHaMsgInfo.MsgPlace.AddInResult, Constants.vbApplicationModal,
                           false, true, "");
    }

    /// <summary>
    /// Fills the velocity and pressure labels from the run-option record chosen by the system
    /// string. It returns false when the record is not found, leaving both refs untouched, or when
    /// anything throws, in which case a ref may already be set. Otherwise it returns true, even
    /// when a field is missing and its ref keeps the caller's value.
    /// </summary>
    public static bool GetUDFOutputUnit(ref string sVelocity, ref string sPressure) {
        var ret = false;
        XDBTable? oTb = null;

        try {
            ret = false;
            // The Ini table holds the run-option records; the finally block resets it whether or
            // not the seek succeeds.
            oTb = CHaXDBSrv.Instance.OpenTableEx((int)DBConst.XDBTableAccept.XDBTable_Ini);
            string? sRecID = null;
            sRecID = HxDll.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVRunOptionSet);
            var oRec = new HnRecord();
            if (!oTb.SeekRecord(sRecID, oRec))
                return ret;

            var nIndex = 0;
            nIndex = oRec.FindField("FLOW_UNIT");
            if (nIndex > 0) {
                // Any flow code at or below AFD gives ft/s and every higher code gives m/s, so the
                // enum order splits the two unit systems.
                if (oRec.Item(nIndex).ToInt32 <= (int)GlobalEnum.FlowUnitType.AFD) {
                    sVelocity = "ft/s";
                }
                else {
                    sVelocity = "m/s";
                }
            }

            var nPresUnitCode = 0;
            nIndex = oRec.FindField("PRESS_UNIT");
            if (nIndex > 0) {
                nPresUnitCode = oRec.Item(nIndex).ToInt32;
                // A pressure code outside these three cases leaves sPressure as the caller passed
                // it.
                switch (nPresUnitCode) {
                    case (int)GlobalEnum.PressUnitType.PSI:
                        sPressure = "psi";
                        break;
                    case (int)GlobalEnum.PressUnitType.kPa:
                        sPressure = "kPa";
                        break;
                    case (int)GlobalEnum.PressUnitType.Meter:
                        sPressure = "Meter";
                        break;
                }
            }

            ret = true;
        }
        catch {
        }
        finally {
            oTb?.Reset();
        }

        return ret;
    }

    /// <summary>
    /// Returns 7.481 only when the flow code is at or below AFD and bUseGallon is set; every other
    /// combination returns 1.0.
    /// </summary>
    public static double GetVolumeConvertFactor(int nFlowUnit, bool bUseGallon) {
        var dConvertFactor = 1.0;
        if (nFlowUnit <= (int)GlobalEnum.FlowUnitType.AFD) {
            if (bUseGallon)
                dConvertFactor = 7.481;
        }

        return dConvertFactor;
    }

    /// <summary>
    /// Returns the table factor for the given flow unit only when bFixUnit is set. Otherwise, and
    /// for any code outside the listed units, it returns 1.0. The factor turns a flow in the given
    /// unit into gpm (US units) or L/s (SI units); for example, CFS with bFixUnit gives 448.8.
    /// </summary>
    public static double GetFlowUnitConvertFactor(int nFlowUnit, bool bFixUnit) {
        var dConvertFactor = 1.0;
        if (bFixUnit) {
            switch ((GlobalEnum.FlowUnitType)nFlowUnit) {
                case GlobalEnum.FlowUnitType.GPM:
                    dConvertFactor = 1.0;
                    break;
                case GlobalEnum.FlowUnitType.CFS:
                    dConvertFactor = 448.8;
                    break;
                case GlobalEnum.FlowUnitType.MGD:
                    dConvertFactor = 694.4;
                    break;
                case GlobalEnum.FlowUnitType.IMGD:
                    dConvertFactor = 833.28;
                    break;
                case GlobalEnum.FlowUnitType.AFD:
                    dConvertFactor = 226.3;
                    break;
                case GlobalEnum.FlowUnitType.LPS:
                    dConvertFactor = 1.0;
                    break;
                case GlobalEnum.FlowUnitType.LPM:
                    dConvertFactor = 0.01667;
                    break;
                case GlobalEnum.FlowUnitType.MLD:
                    dConvertFactor = 11.57;
                    break;
                case GlobalEnum.FlowUnitType.CMH:
                    dConvertFactor = 0.2778;
                    break;
                case GlobalEnum.FlowUnitType.CMD:
                    dConvertFactor = 0.01157;
                    break;
            }
        }

        return dConvertFactor;
    }

    /// <summary>
    /// Reads the same run-option record as GetUDFOutputUnit but returns the raw flow and pressure
    /// codes. A missing field leaves its ref unchanged, a missing record returns false with neither
    /// ref touched, and exceptions are swallowed with a false result.
    /// </summary>
    public static bool GetOutputUnit(ref int nFlowUnit, ref int nPressureUnit) {
        var ret = false;
        XDBTable? oTb = null;

        try {
            ret = false;
            oTb = CHaXDBSrv.Instance.OpenTableEx((int)DBConst.XDBTableAccept.XDBTable_Ini);
            string? sRecID = null;
            sRecID = HxDll.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVRunOptionSet);
            var oRec = new HnRecord();
            if (!oTb.SeekRecord(sRecID, oRec))
                return ret;

            var nIndex = 0;
            nIndex = oRec.FindField("FLOW_UNIT");
            if (nIndex > 0)
                nFlowUnit = oRec.Item(nIndex).ToInt32;

            nIndex = oRec.FindField("PRESS_UNIT");
            if (nIndex > 0)
                nPressureUnit = oRec.Item(nIndex).ToInt32;

            ret = true;
        }
        catch {
        }
        finally {
            oTb?.Reset();
        }

        return ret;
    }

    public static string GetUDFHelpFile() {
        var sHelpFile = "";
        // With no UDF info available, the help file is an empty string.
        var pInfo = GetUDFInfo();
        if (pInfo is not null)
            sHelpFile = pInfo.m_sHelpFile;

        return sHelpFile;
    }

    public static double GetMinPress(string sZone) {
        double d;
        XDBTable? pXTable = null;
        var nIndex = 0;
        var pField = new HnField();

        // 20.0 is returned unchanged when the run table cannot be opened, the zone has no record,
        // MIN_PRESS is absent or its fetch fails.
        d = 20.0;
        pXTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun);

        if (pXTable is not null) {
            // The run table is keyed by zone name alone; the sequence table used below is keyed by
            // zone and sequence together.
            if (pXTable.RecSeek(sZone, 1)) {
                nIndex = pXTable.FindField("MIN_PRESS");
                if (nIndex > 0 && pXTable.FetchField(nIndex, pField))
                    d = pField.ToDouble;
            }

            // The field and table are reset only when the table was opened; when it was not, no
            // reset is needed.
            pField.Reset();
            pXTable.Reset();
            pXTable = null;
        }

        return d;
    }

    /// <summary>
    /// Returns the trimmed ZONE_VALVE text for the zone, or an empty string when the table, the
    /// record or the field is missing. Exceptions are passed to the caller, and the finally block
    /// resets the field and the table either way.
    /// </summary>
    public static string GetZoneValves(string sZone) {
        var sValves = "";
        sValves = "";
        XDBTable? pXTable = null;
        var nIndex = 0;
        var pField = new HnField();

        try {
            pXTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun);

            if (pXTable is not null)
                if (pXTable.RecSeek(sZone, 1)) {
                    nIndex = pXTable.FindField("ZONE_VALVE");
                    if (nIndex > 0 && pXTable.FetchField(nIndex, pField))
                        sValves = CHaStrHandle.StrTrim(pField.Value);
                }

            return sValves;
        }
        catch (Exception exp) {
            throw exp;
        }
        finally {
            if (pField is not null)
                pField.Reset();

            pField = null;
            if (pXTable is not null)
                pXTable.Reset();

            pXTable = null;
        }
    }

    public static double GetFlushTime(string sZone, int nSeq) {
        double d;
        XDBTable? pXTable = null;
        var nIndex = 0;
        var pField = new HnField();
        d = 0.0;
        var pString = new CHaStrHandle();
        var sSeqKey = "";

        // The sequence key joins zone and number with an underscore, so zone North with sequence 2
        // looks up North_2.
        sSeqKey = sZone + "_" + nSeq;
        pXTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq);

        if (pXTable is not null) {
            if (pXTable.RecSeek(sSeqKey, 1)) {
                nIndex = pXTable.FindField("MIN_TIME");
                if (nIndex > 0) {
                    pXTable.FetchField(nIndex, pField);
                    // DURATION is returned only when MIN_TIME parses to 1; any other MIN_TIME
                    // value, or a missing record or field, gives 0.0.
                    if (pString.Str2Lng(CHaStrHandle.StrTrim(pField.Value)) == 1) {
                        nIndex = pXTable.FindField("DURATION");
                        if (nIndex > 0 && pXTable.FetchField(nIndex, pField))
                            d = pField.ToDouble;
                    }
                    else {
                        d = 0.0;
                    }
                }
            }

            pField.Reset();
            pField = null;
            pXTable.Reset();
            pXTable = null;
        }

        return d;
    }

    /// <summary>
    /// Zooms the map to the element's geometry extent enlarged by 20%. An empty ID, no focus map or
    /// an element not found ends the method without changing the view.
    /// </summary>
    public static async Task FlashUDFElement(UDFElmType nElmType, string sID,
                                             bool bZoomToElm = false) {
        if (sID.Length < 1)
            return;

        var pMap = CHaMapSrv.Instance.GetAoFocusMap();
        if (pMap is null)
            return;

        var pGeometry = await GetUDFGeometryByID(pMap, nElmType, sID);
        if (pGeometry is null)
            return;

        Envelope? pBuffExtent = null;

        // Expand with ratio true scales the extent about its centre, so an envelope 100 wide and
        // 50 high becomes 120 by 60 with the same centre. The extent is read on the worker thread.
        await QueuedTask.Run(() => pBuffExtent = pGeometry.Extent.Expand(1.2, 1.2, true));

        await CHaZoom.ZoomToExtent(pBuffExtent, true);
    }

    /// <summary>
    /// Zooms to the pipes of one zone sequence found in the UDFLINK shapefile. If none match there,
    /// it uses the model pipe layer with a filter from GetTargetPipeIDFilter. The box comes from
    /// the sequence table's stored extent when ZOOMOPT is set and the box is valid; otherwise it is
    /// the union of the matching pipes' extents and the sequence's valve points.
    /// </summary>
    public static async Task ZoomSequence(string sZone, int nSeq) {
        var pUDFInfo = GetUDFInfo();
        if (pUDFInfo is null)
            return;

        // Check for existing map.
        var pMap = CHaMapSrv.Instance.GetAoFocusMap();
        if (pMap is null)
            return;

        var pWinAPI = new CHaWinAPI();
        var sPrjKey = "";
        sPrjKey = CHaPrjSrv.GetPrjKey();

        // Without UDFLINK.SHP the method returns without zooming, even if the pipe layer could
        // supply the features.
        if (!pWinAPI.FileExists(sPrjKey + ".OUT\\UDF\\UDFLINK.SHP"))
            return;

        var pPipeTmpTable = await CHaCommonMapUtl.GetITable(sPrjKey + ".OUT\\UDF", "UDFLINK",
                                                            "Shapefile Feature Class");

        var pPipeFeatureClass = (FeatureClass?)pPipeTmpTable;
        if (pPipeFeatureClass is null)
            return;

        var oStr = new CHaStrHandle();
        // Apostrophes in the zone are doubled, so zone A'1 with sequence 3 gives ZONE='A''1' and
        // SEQ=3; a null zone gives ZONE='' because concatenating null yields an empty string.
        var sFilter = "ZONE='" + sZone?.Replace("'", "''") + "' and SEQ=" + nSeq;
        ArcGIS.Core.Data.RowCursor? pFeatureCursor = null;
        ArcGIS.Core.Data.RowCursor? pValveFeatureCursor = null;

        try {
            pFeatureCursor = await CHaMapSelection.SearchFeatures(pPipeFeatureClass, sFilter);

            // All cursor reads and the zoom run inside one worker-thread task, so the fallback
            // search can reassign the cursor and feature class before the extent is built.
            await QueuedTask.Run(async () => {
                                     pFeatureCursor.MoveNext();
                                     var pFeature
                                         = (ArcGIS.Core.Data.Feature) pFeatureCursor.Current;

                                     // No UDFLINK match switches to the model pipe layer with a
                                     // filter built for this zone and sequence. An empty filter,
                                     // or no match there either, ends the method without zooming.
                                     if (pFeature is null) {
                                         sFilter = GetTargetPipeIDFilter(sZone, nSeq);
                                         if (sFilter.Length < 1)
                                             return;

                                         var pPipeLayer
                                             = (FeatureLayer)CHaModelSrv.Instance
                                                                        .GetLayerByElmType(
                                                                             pMap,
                                                                             (int)DBConst.ElmType
                                                                                 .ELM_PIPE);

                                         pPipeFeatureClass = pPipeLayer.GetFeatureClass();
                                         pFeatureCursor = await CHaMapSelection.SearchFeatures(
                                                              pPipeFeatureClass, sFilter);

                                         pFeatureCursor.MoveNext();
                                         pFeature = (ArcGIS.Core.Data.Feature?)
                                                    pFeatureCursor.Current;
                                     }

                                     if (pFeature is null)
                                         return;

                                     // The first feature's extent seeds the box before the loop
                                     // widens it.
                                     var pEnvelop = pFeature.GetShape().Extent;

                                     var nZoomOpt = 0;
                                     double rMinX = 0, rMaxX = 0, rMinY = 0, rMaxY = 0;
                                     // The sequence record keyed zone_sequence supplies ZOOMOPT
                                     // and a stored box. Any missing field leaves its value at 0,
                                     // which sends the code to the computed extent below.
                                     var pXTable = OpenUDFTable(
                                         CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq);

                                     var nIndex = -1;
                                     if (pXTable is not null) {
                                         var pRecord = new HnRecord();
                                         if (pXTable.SeekRecord(sZone + "_" + nSeq, pRecord)) {
                                             nIndex = pRecord.FindField("ZOOMOPT");
                                             if (nIndex > 0)
                                                 nZoomOpt
                                                     = oStr.Str2Lng(
                                                           CHaStrHandle.StrTrim(pRecord
                                                                   .Item(nIndex)
                                                                   .Value));

                                             nIndex = pRecord.FindField("X_MAX");
                                             if (nIndex > 0)
                                                 rMaxX = oStr.Str2Dbl(
                                                     CHaStrHandle.StrTrim(pRecord.Item(nIndex)
                                                                                 .Value));

                                             nIndex = pRecord.FindField("X_MIN");
                                             if (nIndex > 0)
                                                 rMinX = oStr.Str2Dbl(
                                                     CHaStrHandle.StrTrim(pRecord.Item(nIndex)
                                                                                 .Value));

                                             nIndex = pRecord.FindField("Y_MAX");
                                             if (nIndex > 0)
                                                 rMaxY = oStr.Str2Dbl(
                                                     CHaStrHandle.StrTrim(pRecord.Item(nIndex)
                                                                                 .Value));

                                             nIndex = pRecord.FindField("Y_MIN");
                                             if (nIndex > 0)
                                                 rMinY = oStr.Str2Dbl(
                                                     CHaStrHandle.StrTrim(pRecord.Item(nIndex)
                                                                                 .Value));
                                         }

                                         pRecord.Reset();
                                         pRecord = null;
                                         pXTable.Reset();
                                         pXTable = null;
                                     }

                                     // Check for Zoom extent.
                                     if (nZoomOpt == 0 || rMaxX - rMinX == 0 ||
                                         rMaxY - rMinY == 0) {
                                         // This branch is reached when ZOOMOPT is 0 or the stored
                                         // box has zero width or height; for example, ZOOMOPT 1
                                         // with X_MIN and X_MAX both 500 still rebuilds the box
                                         // from the features.
                                         rMinX = pEnvelop.XMin;
                                         rMaxX = pEnvelop.XMax;
                                         rMinY = pEnvelop.YMin;
                                         rMaxY = pEnvelop.YMax;

                                         // The loop starts again from the current feature, so the
                                         // first pipe is counted twice, which does not change the
                                         // min/max. It then widens the box with every remaining
                                         // match from the cursor.
                                         while (pFeature is not null) {
                                             pEnvelop = pFeature.GetShape().Extent;
                                             if (rMinX > pEnvelop.XMin) rMinX = pEnvelop.XMin;

                                             if (rMaxX < pEnvelop.XMax) rMaxX = pEnvelop.XMax;

                                             if (rMinY > pEnvelop.YMin) rMinY = pEnvelop.YMin;

                                             if (rMaxY < pEnvelop.YMax) rMaxY = pEnvelop.YMax;

                                             pFeatureCursor.MoveNext();
                                             pFeature = (ArcGIS.Core.Data.Feature?)
                                                        pFeatureCursor.Current;
                                         }

                                         // Valve point coordinates widen the box further, so
                                         // valves lying beyond the pipes' extents stay in view.
                                         pValveFeatureCursor = await GetValveFeatureCursor(pMap, sZone, nSeq);

                                         if (pValveFeatureCursor is not null) {
                                             pValveFeatureCursor.MoveNext();
                                             pFeature = (ArcGIS.Core.Data.Feature?)pValveFeatureCursor.Current;

                                             while (pFeature is not null) {
                                                 var pValvePoint = (MapPoint)pFeature.GetShape();
                                                 if (rMinX > pValvePoint.X)
                                                     rMinX = pValvePoint.X;
                                                 if (rMaxX < pValvePoint.X)
                                                     rMaxX = pValvePoint.X;

                                                 if (rMinY > pValvePoint.Y)
                                                     rMinY = pValvePoint.Y;
                                                 if (rMaxY < pValvePoint.Y)
                                                     rMaxY = pValvePoint.Y;

                                                 pValveFeatureCursor.MoveNext();
                                                 pFeature
                                                     = (ArcGIS.Core.Data.Feature?)
                                                       pValveFeatureCursor.Current;
                                             }
                                         }
                                     }

                                     // The configured minimum zoom scale is passed only when
                                     // m_bMinZoomScale is set; otherwise -1.0 is passed.
                                     await CHaZoom.ZoomToBox(rMinX, rMinY, rMaxX, rMaxY, true,true,
                                                          pUDFInfo.m_bMinZoomScale
                                                              ? pUDFInfo.m_rMinZoomScale
                                                              : -1.0);
                                 }
            );
        }
        finally {
            // Both cursors are released here, including the one the fallback search assigned
            // inside the task.
            pFeatureCursor?.Dispose();
            pFeatureCursor = null;
            pValveFeatureCursor?.Dispose();
            pValveFeatureCursor = null;
        }
    }
}
