/*
 * Builds a flushing-sequence report for one zone in a new, visible Excel workbook. It reads the
 * zone's sequence records from the UDF sequence table, the valves for each sequence from the
 * sequence-valve table, and, if the UDFNODE shapefile exists under the project's output folder,
 * the model results for each sequence. The method first picks unit labels and conversion factors
 * from the output unit settings. It then writes a header row and one block of rows per sequence: a
 * description, the valves to operate, the hydrants to open, nine parameter labels and their model
 * values. Any exception is caught and discarded, and the finally block resets both tables on every
 * exit path.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Editing.Templates;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Controls;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Events;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Layouts;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using Microsoft.VisualBasic;
using System;
using System.Data;
using System.Threading.Tasks;

namespace NorvaTix.HaUDFSrv
{
    public partial class mdlHaUDFSrv
    {
        /// <summary>
        /// Declared async void, so callers cannot await it or observe its failures; every exception
        /// raised inside the try block is swallowed by the empty catch, and the worksheet is left
        /// as far as it had been filled.
        /// </summary>
        public static async void OnCreateFlushingValveReport(string sZone)
        {
            int i;
            int j;
            string sPressureUnits;
            string sFlowUnits;
            string sLengthUnits;
            string sVolumeUnits;
            string sPipeId;
            string sHydrant1;
            string sHydrant2;
            int dKey;
            // Sequence records for the zone, filled by the first Query and read with 1-based
            // indices up to the count Query returns.
            Obvebex.DataAccess.HnRecSet pHydrants;
            // Valve records, reused and refilled by a new Query for each sequence.
            Obvebex.DataAccess.HnRecSet pValves;
            Obvebex.DataAccess.HnRecord pHydrant;
            Obvebex.DataAccess.HnRecord pValve;
            int nNumberOfHydrants;
            int nNumberOfValves;
            int k;
            int nRow;
            // Multiplier applied to the two flushing-volume values read from the shapefile.
            double dFlushingvolumeConvertFactor;
            Microsoft.Office.Interop.Excel.Application pExcelApp = null;
            CHaUDFInfo udfInfo;
            // Multiplier applied to the discharge and available flow values read from the
            // shapefile.
            double dFlowConvertFactor;
            string sProject;
            Obvebex.HaTools.CHaWinAPI pFSvr;
            ArcGIS.Core.Data.FeatureClass? pSourceHydTable;
            ArcGIS.Core.Data.Feature pHydFeature;
            Obvebex.DataAccess.XDBTable pZoneTable = null;
            Obvebex.DataAccess.XDBTable pFlushingValveTable = null;
            int nPipesFld;
            int nPipes2Fld;
            int nHydrant1Fld;
            int nHydrant2Fld;
            int nValveIDFld;
            int nStatusFld;
            string sValveId;

            // Holds the feature cursor shared between this method and ds.MoveNext, which runs on
            // the MCT, so the search result and the advance act on the same object.
            HydrantCursorState ds = new();
            try
            {
                // An empty zone ends the method before any table is opened or Excel is started; a
                // null zone throws here and the exception is absorbed by the catch.
                if (sZone.Length < 1)
                {
                    return;
                }
                (ZentaRio.HaMapSrv.CHaMapSrv.Instance).AoApp.SetMouseCursor(2);
                // If the sequence table cannot be opened the method returns without a message; the
                // finally block still runs.
                pZoneTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, -999, -999);
                if (pZoneTable is null)
                {
                    return;
                }

                pHydrants = new Obvebex.DataAccess.HnRecSet();
                nNumberOfHydrants = 0;
                // Single quotes in the zone are doubled so that the value stays inside the SQL
                // string literal. Records come back ordered by SEQ, so sequence number k in the
                // loop below follows that order.
                nNumberOfHydrants = pZoneTable.Query("RUN='" + sZone.Replace("'", "''") + " '", "SEQ", pHydrants, 1, true);
                // Zero matching sequence records produces an error dialog that names the zone, and
                // nothing is written to Excel.
                if (nNumberOfHydrants < 1)
                {
                    Obvebex.Common.Core.CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_NO_SEQUENCE_HAS_BEEN_FOUND_IN_ZONE + sZone + "'.",
                        Obvebex.Common.CHaMsgInfo.MsgType.mtError, Obvebex.Common.CHaMsgInfo.MsgPlace.ppDialog, MsgBoxStyle.ApplicationModal, false, true, "");
                    return;
                }

                // The valve table is opened only after sequences are known to exist, so an empty
                // zone never touches it.
                pFlushingValveTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoSEQValve, -999, -999);
                if (pFlushingValveTable is null)
                {
                    return;
                }

                // Excel is started only after both tables are available, so a missing table never
                // leaves an empty workbook behind.
                pExcelApp = GetExcelApp();
                if (pExcelApp == null)
                {
                    Obvebex.Common.Core.CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_LAUNCH_MICROSOFT_EXCEL,
                        Obvebex.Common.CHaMsgInfo.MsgType.mtWarning, Obvebex.Common.CHaMsgInfo.MsgPlace.ppTable, MsgBoxStyle.ApplicationModal, false, true, "");
                    return;
                }
                // The workbook is made visible and stays open for the user; the finally block
                // drops only this reference to it.
                pExcelApp.Visible = true;
                // Adding a workbook makes its first sheet the ActiveSheet that all later Select
                // and ActiveCell calls write to.
                pExcelApp.Workbooks.Add();
                i = 0;
                j = 0;
                sFlowUnits = "";
                sPressureUnits = "";
                sVolumeUnits = "";
                sLengthUnits = "";
                // i is treated below as the flow unit index and j as the pressure unit index; both
                // start at 0 before GetOutputUnit fills them.
                GetOutputUnit(ref i, ref j);
                udfInfo = GetUDFInfo();
                // The factor is computed first and is then overridden in the gallon case below.
                dFlushingvolumeConvertFactor = GetVolumeConvertFactor(i, udfInfo.m_bUseGallon);
                // Flow unit indices up to 4 select feet and US volume labels; any higher index
                // selects metric labels.
                if (i <= 4)
                {
                    sLengthUnits = "ft";
                    if (udfInfo.m_bUseGallon)
                    {
                        sVolumeUnits = "gal";
                    }
                    else
                    {
                        sVolumeUnits = "ft^3";
                    }

                    if (udfInfo.m_bUseGallon)
                    {
                        // When gallons are used, the fixed factor 7.481 replaces whatever
                        // GetVolumeConvertFactor returned, so volumes match the "gal" label.
                        dFlushingvolumeConvertFactor = 7.481;
                    }
                }
                else
                {
                    sLengthUnits = "m";
                    sVolumeUnits = "m^3";
                }

                dFlowConvertFactor = 0.0;
                dFlowConvertFactor = GetFlowUnitConvertFactor(i, udfInfo.m_bUseFixFlowUnit);
                // With a fixed flow unit, the label depends only on the US/metric split, not on
                // the exact flow unit index.
                if (udfInfo.m_bUseFixFlowUnit)
                {
                    if (i <= 4)
                    {
                        sFlowUnits = "gpm";
                    }
                    else
                    {
                        sFlowUnits = "lps";
                    }
                }
                else
                {
                    // An index that matches none of these cases leaves sFlowUnits empty, so the
                    // flow labels later read "Discharge Flow ()".
                    switch (i)
                    {
                        case (int)Obvebex.Common.GlobalEnum.FlowUnitType.fuCFS:
                            sFlowUnits = "cfs";
                            break;

                        case (int)Obvebex.Common.GlobalEnum.FlowUnitType.fuGPM:
                            sFlowUnits = "gpm";
                            break;

                        case (int)Obvebex.Common.GlobalEnum.FlowUnitType.fuMGD:
                            sFlowUnits = "mgd";
                            break;

                        case (int)Obvebex.Common.GlobalEnum.FlowUnitType.fuIMGD:
                            sFlowUnits = "imgd";
                            break;

                        case (int)Obvebex.Common.GlobalEnum.FlowUnitType.fuAFD:
                            sFlowUnits = "afd";
                            break;

                        case (int)Obvebex.Common.GlobalEnum.FlowUnitType.fuLPS:
                            sFlowUnits = "lps";
                            break;

                        case (int)Obvebex.Common.GlobalEnum.FlowUnitType.fuLPM:
                            sFlowUnits = "lpm";
                            break;

                        case (int)Obvebex.Common.GlobalEnum.FlowUnitType.fuMLD:
                            sFlowUnits = "mld";
                            break;

                        case (int)Obvebex.Common.GlobalEnum.FlowUnitType.fuCMH:
                            sFlowUnits = "cmh";
                            break;

                        case (int)Obvebex.Common.GlobalEnum.FlowUnitType.fuCMD:
                            sFlowUnits = "cmd";
                            break;
                    }
                }

                // A pressure index other than 0, 1 or 2 leaves sPressureUnits empty in both
                // pressure labels.
                switch (j)
                {
                    case 0:
                        sPressureUnits = "psi";
                        break;

                    case 1:
                        sPressureUnits = "kPa";
                        break;

                    case 2:
                        sPressureUnits = "Meter";
                        break;
                }

                ((Microsoft.Office.Interop.Excel._Worksheet)pExcelApp.ActiveSheet).PageSetup.Orientation = Microsoft.Office.Interop.Excel.XlPageOrientation.xlPortrait;
                // Column A is formatted as text ("@") so that sequence numbers are stored as
                // typed.
                Microsoft.Office.Interop.Excel.Range col1 = (Microsoft.Office.Interop.Excel.Range)pExcelApp.Columns["A:A", Type.Missing];
                col1.NumberFormat = "@";
                col1.ColumnWidth = 5;
                // Each header is written by selecting a cell and then setting ActiveCell, and the
                // font is taken from the same Selection. Changing this order would write to or
                // style the wrong cell.
                pExcelApp.get_Range("A1", Type.Missing).Select();
                pExcelApp.ActiveCell.FormulaR1C1 = "Seq.";
                Microsoft.Office.Interop.Excel.Font pFontA = ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font;
                pFontA.Name = "Arial";
                pFontA.FontStyle = "Bold";
                pFontA.Size = 10;
                pFontA.Strikethrough = false;
                pFontA.Superscript = false;
                pFontA.Subscript = false;
                pFontA.OutlineFont = false;
                pFontA.Shadow = false;
                pFontA.Underline = Microsoft.Office.Interop.Excel.XlUnderlineStyle.xlUnderlineStyleNone;
                // Header text uses palette colour index 5; the parameter labels below reuse the
                // same index.
                pFontA.ColorIndex = 5;
                ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Columns["B:B", Type.Missing]).ColumnWidth = 40;
                pExcelApp.get_Range("B1", Type.Missing).Select();
                pExcelApp.ActiveCell.FormulaR1C1 = "Description";
                Microsoft.Office.Interop.Excel.Font pFontB = ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font;
                pFontB.Name = "Arial";
                pFontB.FontStyle = "Bold";
                pFontB.Size = 10;
                pFontB.Strikethrough = false;
                pFontB.Superscript = false;
                pFontB.Subscript = false;
                pFontB.OutlineFont = false;
                pFontB.Shadow = false;
                pFontB.ColorIndex = 5;
                // Column C is text-formatted so valve and hydrant IDs made of digits are not
                // turned into numbers.
                Microsoft.Office.Interop.Excel.Range col2 = (Microsoft.Office.Interop.Excel.Range)pExcelApp.Columns["C:C", Type.Missing];
                col2.ColumnWidth = 15;
                col2.NumberFormat = "@";
                pExcelApp.get_Range("C1", Type.Missing).Select();
                pExcelApp.ActiveCell.FormulaR1C1 = "Valve/Hydrant ID";
                Microsoft.Office.Interop.Excel.Font pFontC = ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font;
                pFontC.Name = "Arial";
                pFontC.FontStyle = "Bold";
                pFontC.Size = 10;
                pFontC.Strikethrough = false;
                pFontC.Superscript = false;
                pFontC.Subscript = false;
                pFontC.OutlineFont = false;
                pFontC.Shadow = false;
                pFontC.ColorIndex = 5;
                ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Columns["D:D", Type.Missing]).ColumnWidth = 25;
                pExcelApp.get_Range("D1", Type.Missing).Select();
                pExcelApp.ActiveCell.FormulaR1C1 = "Parameters";
                Microsoft.Office.Interop.Excel.Font pFontD = ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font;
                pFontD.Name = "Arial";
                pFontD.FontStyle = "Bold";
                pFontD.Size = 10;
                pFontD.Strikethrough = false;
                pFontD.Superscript = false;
                pFontD.Subscript = false;
                pFontD.OutlineFont = false;
                pFontD.Shadow = false;
                pFontD.ColorIndex = 5;
                Microsoft.Office.Interop.Excel.Range pE5 = (Microsoft.Office.Interop.Excel.Range)pExcelApp.Columns["E:E", Type.Missing];
                pE5.ColumnWidth = 15;
                // Model results in column E show one decimal place under this number format.
                pE5.NumberFormat = "#######.#";
                pExcelApp.get_Range("E1", Type.Missing).Select();
                pExcelApp.ActiveCell.FormulaR1C1 = "Model Results";
                Microsoft.Office.Interop.Excel.Font pFontE = ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font;
                pFontE.Name = "Arial";
                pFontE.FontStyle = "Bold";
                pFontE.Size = 10;
                pFontE.Strikethrough = false;
                pFontE.Superscript = false;
                pFontE.Subscript = false;
                pFontE.OutlineFont = false;
                pFontE.Shadow = false;
                pFontE.ColorIndex = 5;
                ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Columns["F:F", Type.Missing]).ColumnWidth = 15;
                pExcelApp.get_Range("F1", Type.Missing).Select();
                pExcelApp.ActiveCell.FormulaR1C1 = "Field Data";
                Microsoft.Office.Interop.Excel.Font pFontF = ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font;
                pFontF.Name = "Arial";
                pFontF.FontStyle = "Bold";
                pFontF.Size = 10;
                pFontF.Strikethrough = false;
                pFontF.Superscript = false;
                pFontF.Subscript = false;
                pFontF.OutlineFont = false;
                pFontF.Shadow = false;
                pFontF.ColorIndex = 5;

                dKey = 0;
                nRow = 0;
                sProject = "";
                sPipeId = "";
                sHydrant1 = "";
                sHydrant2 = "";
                // Row 1 holds the headers, so the first sequence block starts at row 2.
                nRow = 2;

                // Field positions are looked up once by name and reused for every record in the
                // loop.
                nPipesFld = pZoneTable.FindField("PIPES");
                nPipes2Fld = pZoneTable.FindField("PIPES2");
                nHydrant1Fld = pZoneTable.FindField("HYDRANT1");
                nHydrant2Fld = pZoneTable.FindField("HYDRANT2");

                // sValveId and the valve field positions are set before the loop because every
                // sequence's valve query reads the same columns.
                nValveIDFld = 0;
                nStatusFld = 0;
                sValveId = "";
                nValveIDFld = pFlushingValveTable.FindField("VALVE_ID");
                nStatusFld = pFlushingValveTable.FindField("STATUS");
                pValves = new Obvebex.DataAccess.HnRecSet();
                nNumberOfValves = 0;
                pSourceHydTable = null;

                nRow = 2;
                // The project key is used as a path prefix, so model results are looked for at
                // <key>.OUT\UDF\UDFNODE.SHP.
                sProject = Obvebex.Common.Core.CHaPrjSrv.GetPrjKey();
                pFSvr = new Obvebex.HaTools.CHaWinAPI();
                ds.pFeatureCursor = null;

                // Without this shapefile pSourceHydTable stays null and the Model Results column
                // is left empty for every sequence.
                if (pFSvr.FileExists(sProject + ".OUT\\UDF\\UDFNODE.SHP"))
                {
                    pSourceHydTable = (ArcGIS.Core.Data.FeatureClass)await Obvebex.Common.Core.CHaCommonMapUtl.GetITable(sProject + ".OUT\\UDF", "UDFNODE", "Shapefile Feature Class", true);
                }

                // For each seq
                for (k = 1; k <= nNumberOfHydrants; k++)
                {
                    int n;

                    // k is both the 1-based record index and the sequence number written in column
                    // A and used in the valve and feature queries.
                    pHydrant = pHydrants.Item(k);
                    pExcelApp.get_Range("A" + nRow.ToString(), Type.Missing).Select();
                    pExcelApp.ActiveCell.FormulaR1C1 = k.ToString();
                    pExcelApp.get_Range("B" + nRow.ToString(), Type.Missing).Select();
                    sHydrant1 = Obvebex.HaTools.CHaStrHandle.StrTrim(pHydrant.Item(nHydrant1Fld).Value);
                    sHydrant2 = Obvebex.HaTools.CHaStrHandle.StrTrim(pHydrant.Item(nHydrant2Fld).Value);
                    // A record without a first hydrant gets "Undefined." as its description, but
                    // its valve rows, Open Hydrant(s) row and parameter labels are still written.
                    if (sHydrant1.Length < 1)
                    {
                        pExcelApp.ActiveCell.FormulaR1C1 = "Undefined.";
                    }
                    else
                    {
                        sPipeId = Obvebex.HaTools.CHaStrHandle.StrTrim(pHydrant.Item(nPipesFld).Value);
                        // PIPES2 is appended only when FindField returned a position above 0, and
                        // the two pipe strings are joined with no separator.
                        if (nPipes2Fld > 0)
                        {
                            sPipeId = sPipeId + Obvebex.HaTools.CHaStrHandle.StrTrim(pHydrant.Item(nPipes2Fld).Value);
                        }

                        // The description has four forms: pipes with two hydrants, pipes with one,
                        // two hydrants only, and one hydrant only.
                        if (sPipeId.Length > 0)
                        {
                            if (sHydrant2.Length > 0)
                            {
                                pExcelApp.ActiveCell.FormulaR1C1 = "Flush pipe(s) " + sPipeId + " using hydrants " + sHydrant1 + " and " + sHydrant2 + ".";
                            }
                            else
                            {
                                pExcelApp.ActiveCell.FormulaR1C1 = "Flush pipe(s) " + sPipeId + " using hydrant " + sHydrant1 + ".";
                            }
                        }
                        else if (sHydrant2.Length > 0)
                        {
                            pExcelApp.ActiveCell.FormulaR1C1 = "Flush hydrants " + sHydrant1 + " and " + sHydrant2 + ".";
                        }
                        else
                        {
                            pExcelApp.ActiveCell.FormulaR1C1 = "Flush hydrant " + sHydrant1 + ".";
                        }
                    }

                    // dKey remembers the sequence's first row; the parameter labels and results
                    // are placed relative to it, whatever number of valve rows follow.
                    dKey = nRow;
                    // Valves for sequence k are found by an ID of the form <zone>_<k>; for
                    // example, zone "Z1" and k = 3 query ID "Z1_3".
                    nNumberOfValves = pFlushingValveTable.Query("ID='" + sZone.Replace("'", "''") + "_" + k.ToString() + " '", "SEQ", pValves, 1, true);
                    for (n = 1; n <= nNumberOfValves; n++)
                    {
                        pValve = pValves.Item(n);
                        sValveId = Obvebex.HaTools.CHaStrHandle.StrTrim(pValve.Item(nValveIDFld).Value);
                        // A valve record with a blank ID is skipped and takes no row.
                        if (sValveId.Length > 0)
                        {
                            nRow = nRow + 1;
                            pExcelApp.get_Range("B" + nRow.ToString(), Type.Missing).Select();
                            // STATUS 0 writes "Open Valve" with the ID in colour index 10. Any
                            // other status writes "Close Valve" with the ID in colour index 3.
                            if (pValve.Item(nStatusFld).ToInt32 == 0)
                            {
                                pExcelApp.ActiveCell.FormulaR1C1 = "Open Valve";
                                pExcelApp.get_Range("C" + nRow.ToString(), Type.Missing).Select();
                                pExcelApp.ActiveCell.FormulaR1C1 = sValveId;
                                ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font.ColorIndex = 10;
                            }
                            else
                            {
                                pExcelApp.ActiveCell.FormulaR1C1 = "Close Valve";
                                pExcelApp.get_Range("C" + nRow.ToString(), Type.Missing).Select();
                                pExcelApp.ActiveCell.FormulaR1C1 = sValveId;
                                ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font.ColorIndex = 3;
                            }
                        }
                    }

                    // The Open Hydrant(s) row always follows the last valve row, and its IDs use
                    // colour index 10.
                    nRow = nRow + 1;
                    pExcelApp.get_Range("B" + nRow.ToString(), Type.Missing).Select();
                    pExcelApp.ActiveCell.FormulaR1C1 = "Open Hydrant(s)";
                    pExcelApp.get_Range("C" + nRow.ToString(), Type.Missing).Select();
                    if (sHydrant2.Length > 0)
                    {
                        pExcelApp.ActiveCell.FormulaR1C1 = sHydrant1 + ", " + sHydrant2;
                    }
                    else
                    {
                        pExcelApp.ActiveCell.FormulaR1C1 = sHydrant1;
                    }

                    ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font.ColorIndex = 10;
                    // Each block is padded to span at least rows dKey to dKey+9 so the nine
                    // parameter labels fit beside it. For example, with dKey = 2 and no valves,
                    // nRow is 3 here, 3 - 2 = 1, so nRow becomes 3 + 8 = 11. With nine valves nRow
                    // is 12, so no padding is added.
                    if (nRow - dKey < 9)
                    {
                        nRow = nRow + (9 - (nRow - dKey));
                    }

                    // The parameter labels go in column D on rows dKey+1 to dKey+9. They can share
                    // rows with the valve and hydrant rows, which are written in columns B and C.
                    pExcelApp.get_Range("D" + (dKey + 1).ToString(), Type.Missing).Select();
                    pExcelApp.ActiveCell.FormulaR1C1 = "Static Pressure (" + sPressureUnits + ")";
                    ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font.ColorIndex = 5;
                    pExcelApp.get_Range("D" + (dKey + 2).ToString(), Type.Missing).Select();
                    pExcelApp.ActiveCell.FormulaR1C1 = "Residual Pressure (" + sPressureUnits + ")";
                    ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font.ColorIndex = 5;
                    pExcelApp.get_Range("D" + (dKey + 3).ToString(), Type.Missing).Select();
                    pExcelApp.ActiveCell.FormulaR1C1 = "Discharge Flow (" + sFlowUnits + ")";
                    ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font.ColorIndex = 5;
                    pExcelApp.get_Range("D" + (dKey + 4).ToString(), Type.Missing).Select();
                    pExcelApp.ActiveCell.FormulaR1C1 = "Available Flow (" + sFlowUnits + ")";
                    ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font.ColorIndex = 5;
                    pExcelApp.get_Range("D" + (dKey + 5).ToString(), Type.Missing).Select();
                    pExcelApp.ActiveCell.FormulaR1C1 = "Total Flushing Pipe Length (" + sLengthUnits + ")";
                    ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font.ColorIndex = 5;
                    pExcelApp.get_Range("D" + (dKey + 6).ToString(), Type.Missing).Select();
                    pExcelApp.ActiveCell.FormulaR1C1 = "Min. Flushing Volume (" + sVolumeUnits + ")";
                    ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font.ColorIndex = 5;
                    pExcelApp.get_Range("D" + (dKey + 7).ToString(), Type.Missing).Select();
                    pExcelApp.ActiveCell.FormulaR1C1 = "Min. Flushing Time (min.)";
                    ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font.ColorIndex = 5;
                    pExcelApp.get_Range("D" + (dKey + 8).ToString(), Type.Missing).Select();
                    pExcelApp.ActiveCell.FormulaR1C1 = "Desired Flushing Volume (" + sVolumeUnits + ")";
                    ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font.ColorIndex = 5;
                    pExcelApp.get_Range("D" + (dKey + 9).ToString(), Type.Missing).Select();
                    pExcelApp.ActiveCell.FormulaR1C1 = "Desired Flushing Time (min.)";
                    ((Microsoft.Office.Interop.Excel.Range)pExcelApp.Selection).Font.ColorIndex = 5;
                    // Results are filled only when the shapefile was opened; otherwise column E is
                    // left blank for this block.
                    if (pSourceHydTable != null)
                    {
                        // The feature is matched on zone and sequence number k. Its values are
                        // read after ds.MoveNext runs on the MCT through QueuedTask, from the
                        // cursor's Current feature.
                        ds.pFeatureCursor = await Obvebex.Common.Core.CHaMapSelection.SearchFeatures(
                            pSourceHydTable, "ZONE='" + sZone.Replace("'", "''") + "' and SEQ=" + k.ToString(), "", true);
                        // Only the first feature the cursor returns is used; any further matches
                        // for the same zone and sequence are ignored.
                        if (ds.pFeatureCursor != null)
                        {
                            await QueuedTask.Run(ds.MoveNext, System.Threading.Tasks.TaskCreationOptions.None);
                            pHydFeature = (ArcGIS.Core.Data.Feature)ds.pFeatureCursor.Current;
                            // If the search found no feature, Current is null after MoveNext and
                            // column E stays empty for this sequence.
                            if (pHydFeature != null)
                            {
                                pExcelApp.get_Range("E" + (dKey + 1).ToString(), Type.Missing).Select();
                                // Feature values are read by position, fields 6 to 14, in the same
                                // order as the labels in rows dKey+1 to dKey+9. Reordering the
                                // shapefile's fields would shift the values.
                                pExcelApp.ActiveCell.FormulaR1C1 = pHydFeature[6];
                                pExcelApp.get_Range("E" + (dKey + 2).ToString(), Type.Missing).Select();
                                pExcelApp.ActiveCell.FormulaR1C1 = pHydFeature[7];
                                pExcelApp.get_Range("E" + (dKey + 3).ToString(), Type.Missing).Select();
                                // Only the two flow values and the two flushing volumes are
                                // converted. Pressures, pipe length and times are written as
                                // stored.
                                pExcelApp.ActiveCell.FormulaR1C1 = Obvebex.HaTools.CHaStrHandle.Obj2Dbl(pHydFeature[8]) * dFlowConvertFactor;
                                pExcelApp.get_Range("E" + (dKey + 4).ToString(), Type.Missing).Select();
                                pExcelApp.ActiveCell.FormulaR1C1 = Obvebex.HaTools.CHaStrHandle.Obj2Dbl(pHydFeature[9]) * dFlowConvertFactor;
                                pExcelApp.get_Range("E" + (dKey + 5).ToString(), Type.Missing).Select();
                                pExcelApp.ActiveCell.FormulaR1C1 = pHydFeature[10];
                                pExcelApp.get_Range("E" + (dKey + 6).ToString(), Type.Missing).Select();
                                pExcelApp.ActiveCell.FormulaR1C1 = Obvebex.HaTools.CHaStrHandle.Obj2Dbl(pHydFeature[11]) * dFlushingvolumeConvertFactor;
                                pExcelApp.get_Range("E" + (dKey + 7).ToString(), Type.Missing).Select();
                                pExcelApp.ActiveCell.FormulaR1C1 = pHydFeature[12];
                                pExcelApp.get_Range("E" + (dKey + 8).ToString(), Type.Missing).Select();
                                pExcelApp.ActiveCell.FormulaR1C1 = Obvebex.HaTools.CHaStrHandle.Obj2Dbl(pHydFeature[13]) * dFlushingvolumeConvertFactor;
                                pExcelApp.get_Range("E" + (dKey + 9).ToString(), Type.Missing).Select();
                                pExcelApp.ActiveCell.FormulaR1C1 = pHydFeature[14];
                            }

                            // The cursor is disposed inside the loop so that each sequence's
                            // search releases its cursor before the next search begins.
                            ds.pFeatureCursor.Dispose();
                        }
                    }

                    // Adds one blank row after the block. In the dKey = 2 example, nRow goes from
                    // 11 to 13, so the next sequence starts at row 13 and row 12 stays empty.
                    nRow = nRow + 2;
                }
                // These references are cleared only on the normal path; early returns and
                // exceptions skip this and rely on the finally block.
                ds = null;
                pHydrants = null;
                sFlowUnits = null;
                sPressureUnits = null;
                sVolumeUnits = null;
                sLengthUnits = null;
                pValves = null;
                pSourceHydTable = null;
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs after every return inside the try block and after a caught exception. The
                // null-conditional calls cover the case where a table was never opened.
                pZoneTable?.Reset();
                pZoneTable = null;
                pFlushingValveTable?.Reset();
                pFlushingValveTable = null;
                // Only the local reference is dropped; Excel and the report workbook stay open and
                // visible.
                pExcelApp = null;
            }
        }
    }
}
