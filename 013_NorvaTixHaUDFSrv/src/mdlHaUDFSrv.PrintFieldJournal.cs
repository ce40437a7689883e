/*
 * Builds and prints a field journal for the active flushing zone. It reads that zone's sequence
 * records and the valve lists for each sequence from UDF tables. Then, for each sequence in the
 * range the user picks, it redraws the map, reads the UDFNODE results, looks up the display
 * symbols, exports a GIF snapshot and fills one UDFSequenceInfo. The sequence record set, the
 * valve dictionary, the unit labels and the conversion factors are all gathered before the
 * per-sequence loop, which then reads them. CHnPrintSrv.SetSequence has to run before both loops,
 * because it sets m_nFromSeq and m_nToSeq, which bound them. The finished list goes to RunCmd2,
 * and the saved map extent is restored in finally whenever it was captured.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Controls;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Layouts;

using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.Common.ProUI;
using Obvebex.DataAccess;
using Obvebex.HaTools;

using ZentaRio.Common;
using ZentaRio.HaMapSrv;

using NorvaTix.HaUDFPublisher;
using NorvaTix.HaUDFSrv.Controls;
using NorvaTix.HaUDFSrv.Properties;

using Microsoft.VisualBasic;

using HaMapSrv = ZentaRio.HaMapSrv;

namespace NorvaTix.HaUDFSrv
{
    public partial class mdlHaUDFSrv
    {
        /// <summary>
        /// Prints the field journal for the active flushing zone. Returns true only after the
        /// report printer has run. Any exception is swallowed and returns false. The finally block
        /// always restores the saved map extent and releases the tables and cursor.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> PrintFieldJournal2()
        {
            // This is the single result flag returned on every exit path. It is set to true in one
            // place only, right after RunCmd2 returns.
            bool bFunResult = false;
            // Declared outside the try so that finally can dispose the last cursor opened by the
            // second loop. Each sequence's result query replaces it.
            RowCursor pFeatureCursor = default;

            // Both tables are declared outside the try so finally can reset them. Each one is also
            // reset and set to null as soon as it is no longer needed, and then finally's
            // null-conditional calls do nothing for it.
            XDBTable oUDFSeqTable = default;
            XDBTable oSEQValveTable = default;

            // Stays null if the method returns before the view is captured, and in that case
            // finally skips the zoom back.
            Envelope defaultExtent = null;
            try
            {
                // Without a focus map nothing can be drawn or exported, so the method returns
                // false before it touches the view or any table.
                ArcGIS.Desktop.Mapping.Map pMap = ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetAoFocusMap();
                if (pMap == null)
                    return bFunResult;

                DocWinUDFViewModel.Show();
                // 备份地图视角信息
                await QueuedTask.Run(() =>
                {
                    // The extent is copied into a new envelope that carries the map's spatial
                    // reference. The per-sequence redraws and exports change
                    // MapView.Active.Extent, so this copy is what finally zooms back to. The call
                    // runs inside QueuedTask.Run because MapView access in ArcGIS Pro must run on
                    // its worker thread.
                    defaultExtent = EnvelopeBuilderEx.CreateEnvelope(MapView.Active.Extent, MapView.Active.Map.SpatialReference);
                });

                // These UDF settings drive everything that follows: the gallon and fixed-flow
                // flags choose units, the valve option chooses the valve symbol source, and the
                // labeling fields decide whether IDs are replaced. A null result returns false.
                CHaUDFInfo oUDFInfo = mdlHaUDFSrv.GetUDFInfo();
                if (oUDFInfo == null)
                    return bFunResult;

                string sZone = null;
                // Length is read directly, so an empty zone returns false. A null zone would
                // throw, land in the catch and also give false.
                sZone = conDocWin.Default.GetActiveFlush();
                if (sZone.Length < 1)
                    return bFunResult;
                // The zone is escaped for the SQL filters by doubling single quotes.
                string sZoneSql = sZone.Replace("'", "''");

                // The sequence table is opened first. If it is null the method returns before
                // anything else is opened, and finally has nothing to release except the extent.
                oUDFSeqTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, -999, -999);
                if (oUDFSeqTable == null)
                    return bFunResult;

                HnRecSet oRecSet = new HnRecSet();
                int nCount = 0;
                // The filter has a space before the closing quote, so it matches RUN values stored
                // with a trailing space. The records come back sorted by SEQ, and nCount is also
                // the upper bound given to the printer.
                nCount = oUDFSeqTable.Query("RUN='" + sZoneSql + " '", "SEQ", oRecSet, 1, true);
                // When the zone has no sequence records, an application-modal error box names the
                // zone and the method returns false. The sequence table is then released by
                // finally.
                if (nCount < 1)
                {
                    CMsgSrv.SysMsg($"{Resources.STR_NO_SEQUENCE_HAS_BEEN_FOUND_IN_ZONE}" + sZone + "'.",
                        Obvebex.Common.CHaMsgInfo.MsgType.msgERROR,
                        Obvebex.Common.CHaMsgInfo.MsgPlace.msgBOX, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
                    return bFunResult;
                }

                // The valve table is opened only after the zone is known to have sequences. If it
                // fails, finally releases the sequence table that is still open.
                oSEQValveTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoSEQValve, -999, -999);
                if (oSEQValveTable == null)
                {
                    return bFunResult;
                }

                // The scroll bar position on the document window is the sequence offered to the
                // printer as the start of the range.
                int nActiveSeq = conDocWin.Default.scbSeq.Value;

                int nFlowUnit = 0, nPressureUnit = 0;
                nFlowUnit = 0;
                nPressureUnit = 0;
                string sFlowUnit = "";
                string sPressUnit = "";
                string sVolumeUnit = "";
                string sLenUnit = "";

                int nDecimal = 0;
                // This system-wide decimal count is used for pressures, flows, volumes and the
                // turbidity and DIR values. Pipe length and times always use one decimal instead.
                nDecimal = HxDll.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.DefaultNumberDecimalPlace);

                // Both codes are filled by reference. They start at 0, so if they were left
                // untouched the US branch and the psi label below would be chosen.
                GetOutputUnit(ref nFlowUnit, ref nPressureUnit);

                // This factor multiplies the minimum and desired flushing volumes read from the
                // result rows. It depends on the flow code and the gallon flag.
                double rVolConvertFactor = GetVolumeConvertFactor(nFlowUnit, oUDFInfo.m_bUseGallon);
                // Flow unit codes 0-4 are treated as US units (ft, gal or ft^3); higher codes are
                // treated as SI units (m, m^3).
                if (nFlowUnit <= 4)
                {
                    sLenUnit = "ft";
                    if (oUDFInfo.m_bUseGallon)
                    {
                        sVolumeUnit = "gal";
                    }
                    else
                    {
                        sVolumeUnit = "ft^3";
                    }
                }
                else
                {
                    sLenUnit = "m";
                    sVolumeUnit = "m^3";
                }

                double rFlowConvertFactor = 0;
                // This factor multiplies the discharge and available flows. It takes the same
                // fixed-unit flag as the label choice below, so each flow value and its label
                // agree. For example, flow code 6 with the fixed unit set gives the labels "m",
                // "m^3" and "lps".
                rFlowConvertFactor = GetFlowUnitConvertFactor(nFlowUnit, oUDFInfo.m_bUseFixFlowUnit);
                // With a fixed flow unit, only gpm or lps is used, chosen by the same US/SI split.
                // Otherwise the label follows the model's flow unit.
                if (oUDFInfo.m_bUseFixFlowUnit == true)
                {
                    if (nFlowUnit <= 4)
                    {
                        sFlowUnit = "gpm";
                    }
                    else
                    {
                        sFlowUnit = "lps";
                    }
                }
                else
                {
                    // The numeric code is cast to FlowUnitType. A code that matches none of these
                    // cases leaves sFlowUnit empty, and flows then print with only a trailing
                    // space after the number.
                    switch ((Obvebex.Common.GlobalEnum.FlowUnitType)nFlowUnit)
                    {
                        case Obvebex.Common.GlobalEnum.FlowUnitType.cfs:
                            sFlowUnit = "cfs";
                            break;
                        case Obvebex.Common.GlobalEnum.FlowUnitType.gpm:
                            sFlowUnit = "gpm";
                            break;
                        case Obvebex.Common.GlobalEnum.FlowUnitType.mgd:
                            sFlowUnit = "mgd";
                            break;
                        case Obvebex.Common.GlobalEnum.FlowUnitType.@imgd:
                            sFlowUnit = "imgd";
                            break;
                        case Obvebex.Common.GlobalEnum.FlowUnitType.afd:
                            sFlowUnit = "afd";
                            break;
                        case Obvebex.Common.GlobalEnum.FlowUnitType.lps:
                            sFlowUnit = "lps";
                            break;
                        case Obvebex.Common.GlobalEnum.FlowUnitType.lpm:
                            sFlowUnit = "lpm";
                            break;
                        case Obvebex.Common.GlobalEnum.FlowUnitType.mld:
                            sFlowUnit = "mld";
                            break;
                        case Obvebex.Common.GlobalEnum.FlowUnitType.cmh:
                            sFlowUnit = "cmh";
                            break;
                        case Obvebex.Common.GlobalEnum.FlowUnitType.cmd:
                            sFlowUnit = "cmd";
                            break;
                    }
                }


                // Codes 0, 1 and 2 set the pressure label. Any other code leaves it empty.
                switch (nPressureUnit)
                {
                    case 0: // psi
                        sPressUnit = "psi";
                        break;
                    case 1: // kPa
                        sPressUnit = "kPa";
                        break;
                    case 2: // Meter
                        sPressUnit = "Meter";
                        break;
                }

                // Field indexes are looked up once by name and reused for every record of oRecSet
                // in the second loop. Only PRE_CLOSEV and PIPES2 are checked for a value above 0
                // before use; the other indexes are used as returned.
                int nFldPipes1 = 0, nFldPipes2 = 0, nFldHydrant1 = 0, nFldHydrant2 = 0, nFldDate = 0, nFldStartTime = 0;
                int nFldDuration = 0, nFlushTimeOpt = 0, nFldPrevClosedValves = 0;
                nFldPipes1 = oUDFSeqTable.FindField("PIPES");
                nFldPipes2 = oUDFSeqTable.FindField("PIPES2");
                nFldHydrant1 = oUDFSeqTable.FindField("HYDRANT1");
                nFldHydrant2 = oUDFSeqTable.FindField("HYDRANT2");
                nFldDate = oUDFSeqTable.FindField("DATE");
                nFldStartTime = oUDFSeqTable.FindField("START_TIME");
                nFldDuration = oUDFSeqTable.FindField("DURATION");
                nFlushTimeOpt = oUDFSeqTable.FindField("MIN_TIME");
                nFldPrevClosedValves = oUDFSeqTable.FindField("PRE_CLOSEV");

                // The sequence table is released once the field indexes are known. oRecSet still
                // holds its records for the print loop.
                oUDFSeqTable?.Reset();
                oUDFSeqTable = null;

                // These valve table indexes are read for every valve record in the first pass and
                // are not needed once that pass ends.
                int nFldValveID = 0, nFldStatus = 0;
                string sValveID = "";
                nFldValveID = oSEQValveTable.FindField("VALVE_ID");
                nFldStatus = oSEQValveTable.FindField("STATUS");


                // i is the sequence number in both passes, and j is the 1-based record position
                // inside the valve record set.
                int i = 0, j = 0;
                // The same record set is passed to every valve query in the first pass and is
                // reset once after that pass.
                HnRecSet oValveRecset = new HnRecSet();
                int nRecordcount = 0;

                string sPrjKey = "";
                // The project key is the path prefix for the .OUT UDF result shapefiles and for
                // the .IWDB icon and map folders written below.
                sPrjKey = CHaPrjSrv.GetPrjKey();

                CHaWinAPI oAPI = new CHaWinAPI();
                CHaMaths oMath = new CHaMaths();

                FeatureClass pFeatureClass = null;
                ArcGIS.Core.Data.Feature pFeature = null;

                // UDFNODE is opened only if the shapefile exists on disk. Otherwise pFeatureClass
                // stays null and the warning below ends the method.
                if (oAPI.FileExists(sPrjKey + ".OUT\\UDF\\UDFNODE.SHP"))
                {
                    // GetITable is awaited and its result cast to FeatureClass. The folder passed
                    // is the UDF output directory under the project key.
                    pFeatureClass = (FeatureClass)await CHaCommonMapUtl.GetITable(sPrjKey + ".OUT\\UDF",
                        "UDFNODE", "Shapefile Feature Class", true);
                }

                if (pFeatureClass == null)
                {
                    // This warning goes both to a message box and to the log. The method then
                    // releases the valve table and returns false.
                    CMsgSrv.SysMsg(Resources.STR_COULD_NOT_ACCESS_UDF_OUTPUT_FILES,
                        Obvebex.Common.CHaMsgInfo.MsgType.msgWARNING,
                        Obvebex.Common.CHaMsgInfo.MsgPlace.msgBOX | Obvebex.Common.CHaMsgInfo.MsgPlace.msgLOG, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
                    oSEQValveTable.Reset();
                    oSEQValveTable = null;
                    return bFunResult;
                }

                // The print service reads its settings from the project's Project.ini in the
                // project database folder.
                CHnPrintSrv oPrintSrv = new CHnPrintSrv();

                string sIniFile = "";
                sIniFile = CHaPrjSrv.GetPrjDBPath() + "\\Project.ini";
                oPrintSrv.m_sIniFile = sIniFile;

                // The handler is subscribed on this local print service instance and is not
                // removed in this method.
                oPrintSrv.OnChangeSequence += OPrintSrv_OnChangeSequence;
                // Asks the printer for the range of sequences to print, starting from the active
                // one. If the user cancels, the function returns false.
                if (!oPrintSrv.SetSequence(nActiveSeq, nCount, nCount))
                {
                    // The user cancelled the sequence range, so the valve table is released here
                    // and the method returns false without printing.
                    oSEQValveTable.Reset();
                    oSEQValveTable = null;
                    return bFunResult;
                }

                // The focus map is handed to the print service as its map source.
                oPrintSrv.MapSource = pMap;

                // One UDFSequenceInfo is appended per sequence, in sequence order, and the whole
                // list is handed to the printer at the end.
                IList<UDFSequenceInfo> oSeqInfoList = new List<UDFSequenceInfo>();

                double mapWindowWidth = System.Windows.Application.Current.MainWindow.Width;
                double mapWindowHeight = System.Windows.Application.Current.MainWindow.Height;

                // Maps "zone_seq" keys to a small dictionary holding the "OpenValves" and
                // "CloseValves" strings. For example, zone Z1 and sequence 3 give "Z1_3". The
                // second loop rebuilds the same key to read both lists back.
                IDictionary<string, IDictionary<string, object>> valveDict = new Dictionary<string, IDictionary<string, object>>();

                string sOpenValves = "";
                string sCloseValves = "";
                string sPrevCloseValves = "";

                // The first pass collects valve lists for every sequence in the printer's range.
                // It runs before any redraw so that the valve table can be released early. The
                // keys are "zone_seq", and a duplicate sequence number would make Add throw.
                for (i = oPrintSrv.m_nFromSeq; i <= oPrintSrv.m_nToSeq; i++)
                {
                    // The key is built from the raw zone, not the escaped one, so it matches the
                    // key rebuilt in the second pass.
                    string valveInfoID = sZone + "_" + i;
                    valveDict.Add(valveInfoID, new Dictionary<string, object>());

                    // The ID value carries a trailing space before the closing quote, matching the
                    // RUN filter above; changing it changes which rows match.
                    nRecordcount = oSEQValveTable.Query("ID='" + sZoneSql + "_" + i + " '", "SEQ", oValveRecset, 1, true);

                    // Both lists are cleared for each sequence, so valves from one sequence never
                    // carry over into the next.
                    sOpenValves = "";
                    sCloseValves = "";
                    j = 1;
                    // Records are addressed from 1 up to the count Query returned. A count of 0
                    // skips the loop, and both lists are then stored as empty strings.
                    while (j <= nRecordcount)
                    {
                        HnRecord oRecord = oValveRecset.Item(j);
                        {
                            // The ID is trimmed before the length check, so an ID made only of
                            // padding is skipped. For example, records V1 with status 0, V2 with
                            // status 1 and V3 with status 1 give OpenValves "V1" and CloseValves
                            // "V2, V3".
                            sValveID = CHaStrHandle.StrTrim(oRecord.Item(nFldValveID).Value);

                            if (sValveID.Length > 0)
                            {
                                // STATUS 0 marks a valve to open; every other value marks a valve
                                // to close. Blank valve IDs are skipped. Each list is
                                // comma-separated.
                                if (oRecord.Item(nFldStatus).ToInt32 == 0)
                                {
                                    //OPEN VALVE
                                    if (sOpenValves.Length > 0)
                                    {
                                        sOpenValves = sOpenValves + ", " + sValveID;
                                    }
                                    else
                                    {
                                        sOpenValves = sValveID;
                                    }
                                }
                                else
                                {
                                    if (sCloseValves.Length > 0)
                                    {
                                        sCloseValves = sCloseValves + ", " + sValveID;
                                    }
                                    else
                                    {
                                        sCloseValves = sValveID;
                                    }
                                }
                            }
                        }
                        // Each record is reset and dropped as soon as its two fields are read.
                        oRecord.Reset();
                        oRecord = null;
                        j++;
                    }
                    // Both keys are added even when their lists are empty, so the lookups in the
                    // second pass always find them.
                    valveDict[valveInfoID].Add("OpenValves", sOpenValves);
                    valveDict[valveInfoID].Add("CloseValves", sCloseValves);
                }
                // The valve record set and table are released once every sequence's lists are
                // stored. From here on finally sees a null valve table.
                oValveRecset?.Reset();
                oSEQValveTable?.Reset();
                oSEQValveTable = null;

                // The second pass redraws the map for each sequence before reading its results, so
                // that the exported snapshot shows that sequence.
                for (i = oPrintSrv.m_nFromSeq; i <= oPrintSrv.m_nToSeq; i++)
                {
                    await QueuedTask.Run(async () =>
                    {
                        // The lambda runs before the loop moves on, so i still holds the current
                        // sequence here.
                        await UpdateSequence(i);
                        await MapView.Active.RedrawAsync(true);
                    });

                    // A new info object is made for each sequence. Any field that no branch below
                    // sets keeps UDFSequenceInfo's default.
                    UDFSequenceInfo oSeqInfo = new UDFSequenceInfo();
                    // query the sequence details.
                    var oQuery = await Obvebex.Common.Core.CHaMapSelection.SearchFeatures(pFeatureClass, "ZONE='" + sZoneSql + "' and SEQ=" + i.ToString(), "", true);
                    pFeatureCursor = oQuery;
                    if (pFeatureCursor != null)
                    {
                        // Only the first result row is taken here. A second row, if any, is read
                        // later from the same cursor. If the cursor is null, pFeature stays null,
                        // because it was cleared at the end of the previous sequence.
                        var oRow = await Obvebex.Common.Core.CHaLayerSrv.GetFirstRow(pFeatureCursor);
                        pFeature = (Feature)oRow;
                    }

                    // Cleared for each sequence before it may be filled from PRE_CLOSEV.
                    sPrevCloseValves = "";
                    // oRecSet is indexed by the loop's sequence number. This assumes the zone's
                    // sequence records, sorted by SEQ, sit at positions m_nFromSeq..m_nToSeq of
                    // the record set.
                    HnRecord oRec = oRecSet.Item(i);
                    // The PRE_CLOSEV text is read only when that column was found above index 0.
                    // It becomes this sequence's list of previously closed valves.
                    if (nFldPrevClosedValves > 0)
                    {
                        string sValName = oRec.Item(nFldPrevClosedValves).ToString();

                        if (sPrevCloseValves != "")
                        {
                            sPrevCloseValves = sPrevCloseValves + " ";
                        }

                        if (sValName != "")
                        {
                            sPrevCloseValves = sPrevCloseValves + sValName;
                        }
                    }

                    // Six symbols are looked up from layer renderers for each sequence. Each stays
                    // null when its layer is missing or its renderer is not of the expected type.
                    CIMSymbolReference oFlushingHydrantSym = null, oClosedValSym = null, oClosingValSym = null,
                        oOpenValveSym = null, oFlushedPipeSym = null, oFlushingPipeSym = null;

                    int nMapIndex = 0;
                    FeatureLayer pGeoFeatureLayer = null;
                    CIMRenderer pRenderer = null;
                    CIMSimpleRenderer pSimpleRender = null;
                    // Obtain symbol for Flushing Hydrant
                    nMapIndex = await mdlHaUDFSrv.GetLayerPathMapIndex(pMap, sPrjKey + ".OUT\\UDF",
                        "UDFNODE", esriGeometryType.esriGeometryPoint, "");

                    // All layer, renderer, labeling, icon and export work for a sequence runs
                    // inside this one worker-thread lambda. The outer await lets the sequence
                    // finish before its info is added to the list.
                    await QueuedTask.Run(async () =>
                    {
                        // The index is used directly as a position in the map's top-level Layers
                        // and cast to FeatureLayer. A value of -1 means the layer was not found.
                        if (nMapIndex > -1)
                        {
                            pGeoFeatureLayer = (FeatureLayer)pMap.Layers[nMapIndex];

                            if (pGeoFeatureLayer != null)
                            {
                                pRenderer = pGeoFeatureLayer.GetRenderer();
                                // Only a simple renderer yields a single hydrant symbol here. Any
                                // other renderer type leaves the symbol null, and on the first
                                // sequence an error box is shown.
                                if (pRenderer != null && pRenderer is CIMSimpleRenderer)
                                {
                                    pSimpleRender = (CIMSimpleRenderer)pRenderer;
                                }
                            }
                        }

                        if (pSimpleRender != null)
                        {
                            oFlushingHydrantSym = pSimpleRender.Symbol;
                        }

                        // Missing-symbol messages appear only on the first sequence, so they are
                        // not repeated once per sequence.
                        if (oFlushingHydrantSym == null && i == oPrintSrv.m_nFromSeq)
                        {
                            CMsgSrv.SysMsg(Resources.STR_FLUSHING_HYDRANT_SYMBOL_COULD_NOT_BE,
                                Obvebex.Common.CHaMsgInfo.MsgType.msgERROR,
                                Obvebex.Common.CHaMsgInfo.MsgPlace.msgBOX, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
                        }


                        // Check for closed/open valves
                        string sValveFile = "";
                        // The valve symbol layer is picked only when the project map geodatabase
                        // exists. Option 1 uses Junction, option 2 uses Valve, and any other value
                        // uses the user-chosen layer path.
                        if (oAPI.FileExists(CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.gdb"))
                        {
                            if (oUDFInfo.m_nValveOption == 1)
                            {
                                sValveFile = CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.gdb\\Junction";
                            }
                            else if (oUDFInfo.m_nValveOption == 2)
                            {
                                sValveFile = CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.gdb\\Valve";
                            }
                            else
                            {
                                sValveFile = oUDFInfo.m_sValveLayer;
                            }
                        }

                        // An empty path, which happens when Map.gdb is absent or the user layer
                        // setting is empty, skips all three valve symbol lookups. No valve icons
                        // are written and no valve messages appear.
                        if (sValveFile.Length > 0)
                        {
                            // The renderer variable is cleared before each lookup. Otherwise a
                            // failed lookup would pick up the symbol of the previous layer.
                            pSimpleRender = null;
                            // The same valve source is searched three times, each time for a valve
                            // layer with a different name: closed, closing and open.
                            nMapIndex = await Obvebex.Common.Core.CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sValveFile, 1, "UDF Operation Valve (Closed)");
                            if (nMapIndex > -1)
                            {
                                pGeoFeatureLayer = (FeatureLayer)pMap.Layers[nMapIndex];
                                if (pGeoFeatureLayer != null)
                                {
                                    pRenderer = pGeoFeatureLayer.GetRenderer();
                                    if (pRenderer != null && pRenderer is CIMSimpleRenderer)
                                    {
                                        pSimpleRender = (CIMSimpleRenderer)pRenderer;
                                    }
                                }
                            }

                            if (pSimpleRender != null)
                            {
                                oClosedValSym = pSimpleRender.Symbol;
                            }

                            if (oClosedValSym == null && i == oPrintSrv.m_nFromSeq)
                            {
                                CMsgSrv.SysMsg(Resources.STR_CLOSED_VALVE_SYMBOL_COULD_NOT_BE_FOUND,
                                    Obvebex.Common.CHaMsgInfo.MsgType.msgERROR,
                                    Obvebex.Common.CHaMsgInfo.MsgPlace.msgBOX, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
                            }

                            pSimpleRender = null;
                            nMapIndex = await Obvebex.Common.Core.CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sValveFile, 1, "UDF Operation Valve (Closing)");
                            if (nMapIndex > -1)
                            {
                                pGeoFeatureLayer = (FeatureLayer)pMap.Layers[nMapIndex];
                                if (pGeoFeatureLayer != null)
                                {
                                    pRenderer = pGeoFeatureLayer.GetRenderer();
                                    if (pRenderer != null && pRenderer is CIMSimpleRenderer)
                                    {
                                        pSimpleRender = (CIMSimpleRenderer)pRenderer;
                                    }
                                }
                            }

                            if (pSimpleRender != null)
                            {
                                oClosingValSym = pSimpleRender.Symbol;
                            }

                            if (oClosingValSym == null && i == oPrintSrv.m_nFromSeq)
                            {
                                CMsgSrv.SysMsg(Resources.STR_CLOSED_VALVE_SYMBOL_COULD_NOT_BE_FOUND,
                                    Obvebex.Common.CHaMsgInfo.MsgType.msgERROR,
                                    Obvebex.Common.CHaMsgInfo.MsgPlace.msgBOX, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
                            }

                            pSimpleRender = null;
                            nMapIndex = await Obvebex.Common.Core.CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sValveFile, 1, "UDF Operation Valve (Open)");
                            if (nMapIndex > -1)
                            {
                                pGeoFeatureLayer = (FeatureLayer)pMap.Layers[nMapIndex];
                                if (pGeoFeatureLayer != null)
                                {
                                    pRenderer = pGeoFeatureLayer.GetRenderer();
                                    if (pRenderer != null && pRenderer is CIMSimpleRenderer)
                                    {
                                        pSimpleRender = (CIMSimpleRenderer)pRenderer;
                                    }
                                }
                            }

                            if (pSimpleRender != null)
                            {
                                oOpenValveSym = pSimpleRender.Symbol;
                            }

                            if (oOpenValveSym == null && i == oPrintSrv.m_nFromSeq)
                            {
                                CMsgSrv.SysMsg(Resources.STR_OPEN_VALVE_SYMBOL_COULD_NOT_BE_FOUND,
                                    Obvebex.Common.CHaMsgInfo.MsgType.msgERROR,
                                    Obvebex.Common.CHaMsgInfo.MsgPlace.msgBOX, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
                            }
                        }

                        // The link layer must use a unique value renderer. Any other renderer
                        // leaves both pipe symbols null.
                        CIMUniqueValueRenderer pUVRenderer = null;

                        nMapIndex = await GetLayerPathMapIndex(pMap, sPrjKey + ".OUT\\UDF", "UDFLINK",
                            esriGeometryType.esriGeometryPolyline, "");
                        // link
                        if (nMapIndex > -1)
                        {
                            pGeoFeatureLayer = (FeatureLayer)pMap.Layers[nMapIndex];
                            if (pGeoFeatureLayer != null)
                            {
                                pRenderer = pGeoFeatureLayer.GetRenderer();
                                if (pRenderer != null && pRenderer is CIMUniqueValueRenderer)
                                {
                                    pUVRenderer = (CIMUniqueValueRenderer)pRenderer;
                                }
                            }
                        }

                        if (pUVRenderer != null)
                        {
                            // Flushed pipes take the renderer's default symbol, the one used for
                            // values that fall in no class.
                            oFlushedPipeSym = pUVRenderer.DefaultSymbol;
                            // The flushing pipe symbol comes from the first class of the first
                            // group. This needs the UDFLINK renderer to have at least one group
                            // and one class.
                            oFlushingPipeSym = pUVRenderer.Groups[0].Classes[0].Symbol;
                        }

                        if (oFlushedPipeSym == null && i == oPrintSrv.m_nFromSeq)
                        {
                            CMsgSrv.SysMsg(Resources.STR_FLUSHED_PIPE_SYMBOL_COULD_NOT_BE_FOUND,
                                Obvebex.Common.CHaMsgInfo.MsgType.msgERROR,
                                Obvebex.Common.CHaMsgInfo.MsgPlace.msgBOX, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
                        }

                        if (oFlushingPipeSym == null && i == oPrintSrv.m_nFromSeq)
                        {
                            CMsgSrv.SysMsg(Resources.STR_FLUSHING_PIPE_SYMBOL_COULD_NOT_BE,
                                Obvebex.Common.CHaMsgInfo.MsgType.msgERROR,
                                Obvebex.Common.CHaMsgInfo.MsgPlace.msgBOX, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true);
                        }

                        // printing

                        string sSelectedHydrantID = "";
                        FeatureLayer pValveLayer = null, pHydrantLayer = null;
                        FeatureClass pValveFeatureClass = null, pHydrantFeatureClass = null;
                        int nValveLabelingIDFldIndex = 0;
                        int nHydrantLabelingIDFldIndex = 0;

                        nValveLabelingIDFldIndex = -1;
                        nHydrantLabelingIDFldIndex = -1;
                        // A labeling ID is used only when five conditions all hold: the journal
                        // option is on, the field name is not empty, the UDF layer exists, its
                        // feature class exists, and the field is found.
                        bool bUseValveLabel = false, bUseHydrantLabel = false;
                        bUseValveLabel = false;
                        bUseHydrantLabel = false;

                        if (oUDFInfo.m_bFieldJournalListLabelID)
                        {
                            if (oUDFInfo.m_sValveIDLabelingFld.Length > 0)
                            {
                                // The layer returned by GetUDFLayer is cast to FeatureLayer. A
                                // null layer leaves the feature class null and the labels off.
                                pValveLayer = (FeatureLayer)await GetUDFLayer(pMap, UDFElmType.UDFTypeValve);
                                if (pValveLayer != null)
                                {
                                    pValveFeatureClass = pValveLayer.GetFeatureClass();
                                }
                                if (pValveFeatureClass != null)
                                {
                                    nValveLabelingIDFldIndex = pValveFeatureClass.GetDefinition().FindField(oUDFInfo.m_sValveIDLabelingFld);
                                    // Index 0 counts as not found here, just as -1 does, so a
                                    // labeling field in the first column is never used.
                                    bUseValveLabel = (nValveLabelingIDFldIndex > 0 ? true : false);
                                }

                            }

                            if (oUDFInfo.m_sHydrantIDLabelingFld.Length > 0)
                            {
                                pHydrantLayer = (FeatureLayer)await GetUDFLayer(pMap, UDFElmType.UDFTypeHydrant);
                                if (pHydrantLayer != null)
                                {
                                    pHydrantFeatureClass = pHydrantLayer.GetFeatureClass();
                                }
                                if (pHydrantFeatureClass != null)
                                {
                                    nHydrantLabelingIDFldIndex = pHydrantFeatureClass.GetDefinition().FindField(oUDFInfo.m_sHydrantIDLabelingFld);
                                    bUseHydrantLabel = (nHydrantLabelingIDFldIndex > 0 ? true : false);
                                }

                            }
                        }

                        // Pipe and hydrant colors come from the UDF settings. The closed valve
                        // color comes from GetPointHighlightColor.
                        if (oUDFInfo != null)
                        {
                            oSeqInfo._helpfile = oUDFInfo.m_sHelpFile;
                            oSeqInfo._flushedPipe_Color = oUDFInfo.m_nFlushedColor;
                            oSeqInfo._flushingPipe_Color = oUDFInfo.m_nFlushingColor;
                            oSeqInfo._flushingHyd_Color = oUDFInfo.m_nHydrantColor;
                            oSeqInfo._closedVal_Color = GetPointHighlightColor();
                        }


                        // generate icons as pictures for element highlight indication
                        string sIconDir = sPrjKey + ".IWDB\\UDF\\Icon";
                        // Icons use fixed file names in the project's .IWDB\UDF\Icon folder, so
                        // each print overwrites the icons written by the last one.
                        string flushHydrantIconPath = sIconDir + "\\flush_hydrant.png";
                        string closedValveIconPath = sIconDir + "\\closed_valve.png";
                        string openValveIconPath = sIconDir + "\\open_valve.png";
                        string closingValveIconPath = sIconDir + "\\closing_valve.png";
                        string flushedPipeIconPath = sIconDir + "\\flushed_pipe.png";
                        string flushingPipeIconPath = sIconDir + "\\flushing_pipe.png";


                        // Symbol icons are written only on the first sequence. Later sequences
                        // reuse the same file paths, even if a symbol was missing and no icon was
                        // written.
                        if (i == oPrintSrv.m_nFromSeq)
                        {

                            // An icon is written only when both the symbol reference and the
                            // symbol inside it exist.
                            if (oFlushingHydrantSym != null && oFlushingHydrantSym.Symbol != null)
                            {
                                GenerateSymbolIcon(flushHydrantIconPath, oFlushingHydrantSym.Symbol);
                            }

                            if (oClosedValSym != null && oClosedValSym.Symbol != null)
                            {
                                GenerateSymbolIcon(closedValveIconPath, oClosedValSym.Symbol);
                            }

                            if (oClosingValSym != null && oClosingValSym.Symbol != null)
                            {
                                GenerateSymbolIcon(closingValveIconPath, oClosingValSym.Symbol);
                            }

                            if (oOpenValveSym != null && oOpenValveSym.Symbol != null)
                            {
                                GenerateSymbolIcon(openValveIconPath, oOpenValveSym.Symbol);
                            }

                            if (oFlushedPipeSym != null && oFlushedPipeSym.Symbol != null)
                            {
                                GenerateSymbolIcon(flushedPipeIconPath, oFlushedPipeSym.Symbol);
                            }

                            if (oFlushingPipeSym != null && oFlushingPipeSym.Symbol != null)
                            {
                                GenerateSymbolIcon(flushingPipeIconPath, oFlushingPipeSym.Symbol);
                            }

                        }

                        // The paths are stored for every sequence, including paths for which no
                        // icon was generated.
                        oSeqInfo._flushHyrantIconPath = flushHydrantIconPath;
                        oSeqInfo._closedValveIconPath = closedValveIconPath;
                        oSeqInfo._closingValveIconPath = closingValveIconPath;
                        oSeqInfo._openValveIconPath = openValveIconPath;
                        oSeqInfo._flushedPipeIconPath = flushedPipeIconPath;
                        oSeqInfo._flushingPipeIconPath = flushingPipeIconPath;

                        // The zone is stored unescaped and the sequence as its decimal text.
                        oSeqInfo._zone = sZone;
                        oSeqInfo._sequence = i.ToString();
                        // Date and start time are copied as trimmed text from the sequence record,
                        // with no date parsing.
                        oSeqInfo._dateFlush = CHaStrHandle.StrTrim(oRec.Item(nFldDate).Value);
                        oSeqInfo._startTime = CHaStrHandle.StrTrim(oRec.Item(nFldStartTime).Value);
                        // When MIN_TIME is 1, the duration is taken from the sequence table.
                        // Otherwise the UDFNODE result time in field 14 is used. If there is no
                        // result feature, the duration is left unset.
                        if (oRec.Item(nFlushTimeOpt).ToInt32 == 1)
                        {

                            oSeqInfo._duration = CHaStrHandle.StrTrim(oRec.Item(nFldDuration).Value);
                        }
                        else if (pFeature != null)
                        {
                            // The result duration is formatted with one decimal and the " min."
                            // suffix. When MIN_TIME is not 1 and there is no result row, the
                            // duration keeps its default.
                            oSeqInfo._duration = oMath.ToDecimal(pFeature[14], 1) + " min.";
                        }
                        oSeqInfo._hydrantToOpen = CHaStrHandle.StrTrim(oRec.Item(nFldHydrant1).Value);
                        oSeqInfo._hydrantToOpen2 = CHaStrHandle.StrTrim(oRec.Item(nFldHydrant2).Value);
                        // The key is rebuilt exactly as in the first pass, so the dictionary
                        // lookup finds this sequence's lists.
                        var valveInfoID = sZone + "_" + i;

                        // The raw valve IDs are the default. Labeling IDs replace them only when
                        // valve labels are on and the list is not empty.
                        sOpenValves = valveDict[valveInfoID]["OpenValves"].ToString();
                        oSeqInfo._valvesToOpen = sOpenValves;
                        if (bUseValveLabel && sOpenValves.Length > 0)
                        {
                            oSeqInfo._valvesToOpen = await GetLabelingIDs(pValveFeatureClass, oUDFInfo.m_sValveIDFld, nValveLabelingIDFldIndex, sOpenValves);
                        }

                        sCloseValves = valveDict[valveInfoID]["CloseValves"].ToString();
                        oSeqInfo._valvesToClose = sCloseValves;
                        if (bUseValveLabel && sCloseValves.Length > 0)
                        {
                            oSeqInfo._valvesToClose = await GetLabelingIDs(pValveFeatureClass, oUDFInfo.m_sValveIDFld, nValveLabelingIDFldIndex, sCloseValves);
                        }
                        // Previously closed valves are turned into labeling IDs and then added
                        // after the closing valves in parentheses. For example, "V1, V2(V9)".
                        if (sPrevCloseValves != "")
                        {
                            // The previously closed list goes through GetLabelingIDs whenever it
                            // is not empty, whether or not valve labels are on.
                            sPrevCloseValves = await GetLabelingIDs(pValveFeatureClass, oUDFInfo.m_sValveIDFld, nValveLabelingIDFldIndex, sPrevCloseValves);

                        }

                        if (sPrevCloseValves != "")
                        {
                            // When there are no valves to close, the text is only the
                            // parenthesised previously closed valves.
                            oSeqInfo._valvesToClose = oSeqInfo._valvesToClose + "(" + sPrevCloseValves + ")";
                        }
                        // The trimmed PIPES text is the base of the pipe list.
                        oSeqInfo._pipesToFlush = CHaStrHandle.StrTrim(oRec.Item(nFldPipes1).Value);
                        if (nFldPipes2 > 0)
                        {
                            // PIPES2 continues the text of PIPES; it is appended directly with no
                            // separator.
                            oSeqInfo._pipesToFlush = oSeqInfo._pipesToFlush + CHaStrHandle.StrTrim(oRec.Item(nFldPipes2).Value);
                        }

                        // The notes come from record field 1 by position. The text is trimmed and
                        // passed to GetNoteText, and a null result becomes an empty string.
                        oSeqInfo._notes = GetNoteText(CHaStrHandle.StrTrim(oRec.Item(1).Value)) ?? "";

                        // Blank numeric results print as empty text instead of zero.
                        if (oRec.Item(21).m_bBlank == true)
                            oSeqInfo._iniTurbidityNTD = "";
                        else
                            oSeqInfo._iniTurbidityNTD = oMath.ToDecimal(oRec.Item(21).Value, nDecimal);
                        if (oRec.Item(22).m_bBlank == true)
                            oSeqInfo._finalTurbidityNTD = "";
                        else
                            oSeqInfo._finalTurbidityNTD = oMath.ToDecimal(oRec.Item(22).Value, nDecimal);
                        if (oRec.Item(24).m_bBlank == true)
                            oSeqInfo._DIRIniValue = "";
                        else
                            oSeqInfo._DIRIniValue = oMath.ToDecimal(oRec.Item(24).Value, nDecimal);
                        if (oRec.Item(25).m_bBlank == true)
                            oSeqInfo._DIRFinalValue = "";
                        else
                            oSeqInfo._DIRFinalValue = oMath.ToDecimal(oRec.Item(25).Value, nDecimal);

                        // The water quality values are copied as trimmed text, with no blank check
                        // and no decimal formatting.
                        oSeqInfo._WQIniValue = CHaStrHandle.StrTrim(oRec.Item(27).Value);
                        oSeqInfo._WQFinalValue = CHaStrHandle.StrTrim(oRec.Item(28).Value);

                        // The UDFNODE query can return up to two hydrant rows per sequence. Each
                        // row is matched by ID (field 2) to HYDRANT1 or HYDRANT2 and fills the
                        // matching set of results. A row that matches neither is ignored.
                        if (pFeature != null)
                        {
                            sSelectedHydrantID = CHaStrHandle.StrTrim(pFeature[2]);
                            // The comparison is exact and case-sensitive. It happens before the
                            // hydrant IDs are replaced by labeling IDs further down, so it
                            // compares raw IDs.
                            if (sSelectedHydrantID == oSeqInfo._hydrantToOpen)
                            {
                                oSeqInfo._staticPressure = oMath.ToDecimal(pFeature[6], nDecimal) + " " + sPressUnit;
                                oSeqInfo._resPressure = oMath.ToDecimal(pFeature[7], nDecimal) + " " + sPressUnit;
                                // Flows and volumes are scaled into the chosen output unit.
                                // Pressures, pipe length and times are written as stored. Times
                                // are always shown with one decimal.
                                oSeqInfo._dischargeFlow = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[8]) * rFlowConvertFactor, nDecimal) + " " + sFlowUnit;
                                oSeqInfo._availableFlow = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[9]) * rFlowConvertFactor, nDecimal) + " " + sFlowUnit;
                                oSeqInfo._totalFlushingPipeLen = oMath.ToDecimal(pFeature[10], 1) + " " + sLenUnit;
                                // Volumes are scaled by the volume factor and labelled with the
                                // volume unit. For example, a stored value v prints as v times the
                                // factor, formatted to the system decimals, then a space and a
                                // label such as "gal".
                                oSeqInfo._minFlushingVol = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[11]) * rVolConvertFactor, nDecimal) + " " + sVolumeUnit;
                                oSeqInfo._desiredFlushingVol = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[13]) * rVolConvertFactor, nDecimal) + " " + sVolumeUnit;
                                oSeqInfo._minFlushingTime = oMath.ToDecimal(pFeature[12], 1) + " min.";
                                oSeqInfo._desiredFlushingTime = oMath.ToDecimal(pFeature[14], 1) + " min.";
                            }
                            else if (sSelectedHydrantID == oSeqInfo._hydrantToOpen2)
                            {
                                // These second set fields are filled only when the row's ID equals
                                // HYDRANT2, which is checked only after HYDRANT1 fails to match.
                                oSeqInfo._staticPressure2 = oMath.ToDecimal(pFeature[6], nDecimal) + " " + sPressUnit;
                                oSeqInfo._resPressure2 = oMath.ToDecimal(pFeature[7], nDecimal) + " " + sPressUnit;
                                oSeqInfo._dischargeFlow2 = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[8]) * rFlowConvertFactor, nDecimal) + " " + sFlowUnit;
                                oSeqInfo._availableFlow2 = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[9]) * rFlowConvertFactor, nDecimal) + " " + sFlowUnit;
                                oSeqInfo._totalFlushingPipeLen2 = oMath.ToDecimal(pFeature[10], 1) + " " + sLenUnit;
                                oSeqInfo._minFlushingVol2 = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[11]) * rVolConvertFactor, nDecimal) + " " + sVolumeUnit;
                                oSeqInfo._desiredFlushingVol2 = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[13]) * rVolConvertFactor, nDecimal) + " " + sVolumeUnit;
                                oSeqInfo._minFlushingTime2 = oMath.ToDecimal(pFeature[12], 1) + " min.";
                                oSeqInfo._desiredFlushingTime2 = oMath.ToDecimal(pFeature[14], 1) + " min.";
                            }
                            // The second row, if there is one, is read from the same cursor after
                            // the first.
                            pFeatureCursor.MoveNext();
                            // The second row goes through the same ID matching as the first. If
                            // both rows match the same hydrant, the second row's values overwrite
                            // the first's. For example, with HYDRANT1 "H10" and HYDRANT2 "H11",
                            // rows H11 then H10 fill the second set and then the first.
                            pFeature = (Feature)pFeatureCursor.Current;

                            if (pFeature != null)
                            {
                                sSelectedHydrantID = CHaStrHandle.StrTrim(pFeature[2]);
                                if (sSelectedHydrantID == oSeqInfo._hydrantToOpen)
                                {
                                    oSeqInfo._staticPressure = oMath.ToDecimal(pFeature[6], nDecimal) + " " + sPressUnit;
                                    oSeqInfo._resPressure = oMath.ToDecimal(pFeature[7], nDecimal) + " " + sPressUnit;
                                    oSeqInfo._dischargeFlow = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[8]) * rFlowConvertFactor, nDecimal) + " " + sFlowUnit;
                                    oSeqInfo._availableFlow = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[9]) * rFlowConvertFactor, nDecimal) + " " + sFlowUnit;
                                    oSeqInfo._totalFlushingPipeLen = oMath.ToDecimal(pFeature[10], 1) + " " + sLenUnit;
                                    oSeqInfo._minFlushingVol = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[11]) * rVolConvertFactor, nDecimal) + " " + sVolumeUnit;
                                    oSeqInfo._desiredFlushingVol = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[13]) * rVolConvertFactor, nDecimal) + " " + sVolumeUnit;
                                    oSeqInfo._minFlushingTime = oMath.ToDecimal(pFeature[12], 1) + " min.";
                                    oSeqInfo._desiredFlushingTime = oMath.ToDecimal(pFeature[14], 1) + " min.";
                                }
                                else if (sSelectedHydrantID == oSeqInfo._hydrantToOpen2)
                                {
                                    oSeqInfo._staticPressure2 = oMath.ToDecimal(pFeature[6], nDecimal) + " " + sPressUnit;
                                    oSeqInfo._resPressure2 = oMath.ToDecimal(pFeature[7], nDecimal) + " " + sPressUnit;
                                    oSeqInfo._dischargeFlow2 = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[8]) * rFlowConvertFactor, nDecimal) + " " + sFlowUnit;
                                    oSeqInfo._availableFlow2 = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[9]) * rFlowConvertFactor, nDecimal) + " " + sFlowUnit;
                                    oSeqInfo._totalFlushingPipeLen2 = oMath.ToDecimal(pFeature[10], 1) + " " + sLenUnit;
                                    oSeqInfo._minFlushingVol2 = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[11]) * rVolConvertFactor, nDecimal) + " " + sVolumeUnit;
                                    oSeqInfo._desiredFlushingVol2 = oMath.ToDecimal(CHaStrHandle.Obj2Dbl(pFeature[13]) * rVolConvertFactor, nDecimal) + " " + sVolumeUnit;
                                    oSeqInfo._minFlushingTime2 = oMath.ToDecimal(pFeature[12], 1) + " min.";
                                    oSeqInfo._desiredFlushingTime2 = oMath.ToDecimal(pFeature[14], 1) + " min.";

                                }
                            }

                        }

                        // Hydrant IDs are replaced by labeling IDs only after the result matching
                        // above, because that matching needs the raw IDs.
                        if (bUseHydrantLabel && Strings.Len(oSeqInfo._hydrantToOpen) > 0)
                        {
                            oSeqInfo._hydrantToOpen = await GetLabelingIDs(pHydrantFeatureClass, oUDFInfo.m_sHydrantIDFld, nHydrantLabelingIDFldIndex, oSeqInfo._hydrantToOpen);
                        }
                        if (bUseHydrantLabel && Strings.Len(oSeqInfo._hydrantToOpen2) > 0)
                        {
                            oSeqInfo._hydrantToOpen2 = await GetLabelingIDs(pHydrantFeatureClass, oUDFInfo.m_sHydrantIDFld, nHydrantLabelingIDFldIndex, oSeqInfo._hydrantToOpen2);
                        }

                        // The snapshot for each sequence is written as "zone_seq.gif" and
                        // overwrites any earlier file.
                        var sMapDir = sPrjKey + ".IWDB\\UDF\\Map";
                        // The map folder is created the first time it is needed.
                        if (!oAPI.FileExists(sMapDir))
                        {
                            System.IO.Directory.CreateDirectory(sMapDir);
                        }
                        var sMapFile = sMapDir + "\\" + sZone + "_" + i + ".gif";
                        // An existing snapshot is deleted first, so the export always writes a new
                        // file.
                        if (oAPI.FileExists(sMapFile))
                        {
                            System.IO.File.Delete(sMapFile);
                        }

                        double hydrantMapRatio = 0;
                        // The ratio depends on whether a second hydrant is set. The property read
                        // here, HydrantToOpen2, is checked after the optional label replacement.
                        if (string.IsNullOrEmpty(oSeqInfo.HydrantToOpen2))
                        {
                            hydrantMapRatio = oPrintSrv.m_nOneHydrantMapRatio;
                        }
                        else
                        {
                            hydrantMapRatio = oPrintSrv.m_nTwoHydrantMapRatio;
                        }

                        // The captured map is shaped to the printer's aspect ratio for one or two
                        // hydrants. If the view is narrower than the ratio, the width is stretched
                        // from the height; otherwise the height is derived from the width. For
                        // example, a 1000x600 view with ratio 2.0 gives 1200x600. A ratio of 0
                        // keeps the view size and avoids a division by zero.
                        if (MapView.Active.Extent.Width / MapView.Active.Extent.Height < hydrantMapRatio)
                        {
                            mapWindowWidth = hydrantMapRatio != 0 ? MapView.Active.GetViewSize().Height * hydrantMapRatio : MapView.Active.GetViewSize().Width;
                            mapWindowHeight = MapView.Active.GetViewSize().Height;
                        }
                        else
                        {
                            mapWindowWidth = MapView.Active.GetViewSize().Width;
                            mapWindowHeight = hydrantMapRatio != 0 ? MapView.Active.GetViewSize().Width / hydrantMapRatio : MapView.Active.GetViewSize().Height;
                        }

                        // The snapshot is an 8-bit adaptive GIF. Its pixel size comes from the
                        // width and height chosen above.
                        GIFFormat gifFormat = new GIFFormat();
                        gifFormat.ColorMode = GIFColorMode.EightBitAdaptive;
                        gifFormat.Resolution = 300;
                        // The view size is in 96-dpi units and the GIF is written at 300 dpi, so
                        // sizes scale by 300/96. For example, 1200 px becomes 3750 px.
                        gifFormat.Width = mapWindowWidth * gifFormat.Resolution / 96;
                        gifFormat.Height = mapWindowHeight * gifFormat.Resolution / 96;
                        gifFormat.OutputFileName = sMapFile;
                        // The export runs on the worker thread, after the redraw done earlier for
                        // this sequence.
                        MapView.Active.Export(gifFormat);

                        var sMapFilePortrait = string.Empty;
                        // The TwoPages template also exports a second image for the same view. Any
                        // previous portrait file is deleted first.
                        if (oPrintSrv.PaperInfo.Template == UDFReportTemplate.TwoPages)
                        {
                            sMapFilePortrait = sMapDir + "\\" + sZone + "_" + i + "_portrait.gif";

                            if (oAPI.FileExists(sMapFilePortrait))
                            {
                                System.IO.File.Delete(sMapFilePortrait);
                            }

                            GIFFormat gifFormatPO = new GIFFormat();
                            gifFormatPO.ColorMode = GIFColorMode.EightBitAdaptive;
                            gifFormatPO.Resolution = 300;
                            gifFormatPO.Width = mapWindowWidth * 300 / 96;
                            // Both the width and the height of the portrait image come from
                            // mapWindowWidth, so the portrait capture is square.
                            gifFormatPO.Height = mapWindowWidth * 300 / 96;
                            gifFormatPO.OutputFileName = sMapFilePortrait;
                            MapView.Active.Export(gifFormatPO);
                        }

                        // Only a customized template in portrait orientation uses the portrait
                        // image; every other case uses the standard snapshot.
                        if (oPrintSrv.PaperInfo.Template == UDFReportTemplate.TwoPages && oPrintSrv.PaperInfo.Orientation == UDFPaperOrientation.Portrait)
                        {
                            oSeqInfo._sequenceMapPath = sMapFilePortrait;
                        }
                        else
                        {
                            oSeqInfo._sequenceMapPath = sMapFile;
                        }
                        return true;
                    });
                    // The info is added only after the lambda finishes, so the list order follows
                    // the sequence numbers from m_nFromSeq upward.
                    oSeqInfoList.Add(oSeqInfo);

                    // The feature is disposed and cleared so that the next sequence starts with
                    // null when its cursor comes back null.
                    pFeature?.Dispose();
                    pFeature = null;
                }

                // A short wait before the printer runs, so the last map export has time to finish.
                await System.Threading.Tasks.Task.Delay(1500);
                // The printer gets the complete list before RunCmd2 runs, so it sees every
                // sequence of the chosen range at once.
                oPrintSrv.m_UDFSeqInfoList = oSeqInfoList;
                oPrintSrv.RunCmd2();
                bFunResult = true;
            }
            catch (Exception)
            {
                // Any exception from the steps above ends here with false. The finally block still
                // runs.
                return bFunResult;
            }
            finally
            {
                //按原来的信息重设
                if (defaultExtent != null)
                {
                    // Restores the saved view on every exit path, including early returns and
                    // exceptions.
                    await QueuedTask.Run(async () =>
                    {
                        await MapView.Active.ZoomToAsync(defaultExtent);
                    });
                }
                // Disposes the cursor from the last sequence processed. Tables already released
                // along the way are null here and skipped.
                pFeatureCursor?.Dispose();
                pFeatureCursor = null;
                oUDFSeqTable?.Reset();
                oUDFSeqTable = null;
                oSEQValveTable?.Reset();
                oSEQValveTable = null;
            }

            // Reached only when the try block runs to its end, so the value returned here is true.
            return bFunResult;
        }
    }
}
