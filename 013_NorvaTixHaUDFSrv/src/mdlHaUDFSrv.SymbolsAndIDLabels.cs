/*
 * Exports the valve and hydrant records of one zone from the UDF tables into two Excel workbooks,
 * and styles, tags and labels the hydrant and valve layers of the focused map. ExportToExcel
 * drives Excel through COM: GetExcelApp starts the instance, each table is read record by record
 * into its own workbook, and ReleaseExcelObject frees each COM reference in a finally block.
 * PopulateUDFNodeData writes a UDFTYPE code onto junction features, and SetUDFSymbol builds
 * unique-value renderers that pick a symbol from that same code. ColorCodeFlushZones, IDLabeling
 * and ClearIDLabel read the run table or the UDF field settings and pass the map work on to the
 * map, selection and layer services.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Obvebex.DataAccess;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Microsoft.Office.Interop.Excel;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using ZentaRio.HaMapSrv;
using System.IO;
using NorvaTix.HaGUI.Frms;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;

namespace NorvaTix.HaUDFSrv;

public static partial class mdlHaUDFSrv
{
    /// <summary>
    /// Builds the valve workbook first and the hydrant workbook second, each from a full pass over
    /// its UDF table, keeping only records whose NETID equals sZone. If the export control's output
    /// path is empty, Excel is shown with both workbooks left open. Otherwise the valve workbook is
    /// saved to that path and both workbooks are closed. A failed save offers one retry that
    /// rebuilds everything. Any exception is swallowed, so a failure simply ends the export. The
    /// finally block quits a hidden Excel and releases the COM references.
    /// </summary>
    public static async void ExportToExcel(string sZone)
    {
        // Each COM object gets its own variable, set to null before the try, so the finally block
        // can release whichever ones were actually created, however far the export got.
        Excel.Application excelApp = null;
        Excel.Workbooks excelWorkbooks = null;
        Excel._Workbook excelWorkbookValve = null;
        Excel.Sheets excelSheetsValve = null;
        Excel._Worksheet excelSheetValve = null;
        Excel._Workbook excelWorkbookHydrant = null;
        Excel.Sheets excelSheetsHydrant = null;
        Excel._Worksheet excelSheetHydrant = null;
        // Holds the valve table during the first pass and the hydrant table during the second; it
        // is reset before each reuse.
        XDBTable oTable = null;

        try
        {
            // Create new Excel
            excelApp = GetExcelApp();

            // GetExcelApp returns null instead of throwing when Excel can't be started; this
            // return still runs the finally block, which then has nothing to quit or release.
            if (excelApp == null)
                return;

            // Get Valve Data
            oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve, -999, -999);
            // Without the valve table nothing is written, and the empty Excel instance is quit by
            // the finally block.
            if (oTable == null)
                return;

            // The Workbooks collection is kept in its own variable so it can be released
            // separately in the finally block.
            excelWorkbooks = excelApp.Workbooks;

            // Valves and hydrants go into two separate workbooks, not two sheets of one; only the
            // first worksheet of each is used.
            excelWorkbookValve = excelWorkbooks.Add(1);
            excelSheetsValve = excelWorkbookValve.Worksheets;
            excelSheetValve = (Excel._Worksheet)excelSheetsValve.get_Item(1);
            // RecTop positions on the first record. False means there is nothing to read, and the
            // method leaves with an empty workbook that the hidden Excel discards on quit.
            if (!oTable.RecTop(1))
                return;

            // One record buffer is reused for every row; FetchRecord overwrites it on each pass of
            // the loop below.
            HnRecord oRec = new();
            int nFldValveID = -1;
            int nFldNetID = -1;
            int nFldValveType = -1;
            int nFldPipeID1 = -1;
            int nFldControlStatus = -1;
            int nFldSetting = -1;
            int nFldDescription = -1;
            int nFldInstallDate = -1;
            int nFldLastMaintDate = -1;
            int nFldMaintType = -1;
            int nFldBuiltDwg = -1;
            int nFldNotes = -1;

            // FindField returns the position of each column; the check below treats any position
            // under 1 as a missing column.
            nFldValveID = oTable.FindField("VALVE_ID");
            nFldNetID = oTable.FindField("NETID");
            nFldValveType = oTable.FindField("VALVE_TYPE");
            nFldPipeID1 = oTable.FindField("PIPE_ID1");
            nFldControlStatus = oTable.FindField("CTRL_STATUS");
            nFldSetting = oTable.FindField("VALVE_SETTING");
            nFldDescription = oTable.FindField("DESCRIPTION");
            nFldInstallDate = oTable.FindField("INS_DATE");
            nFldLastMaintDate = oTable.FindField("LAST_MDATE");
            nFldMaintType = oTable.FindField("MAINTENANCE");
            nFldBuiltDwg = oTable.FindField("DWG_NE");
            nFldNotes = oTable.FindField("NOTES");
            // Only VALVE_ID, NETID and CTRL_STATUS are required. The other positions are used as
            // FindField returned them.
            if (nFldValveID < 1 || nFldNetID < 1 || nFldControlStatus < 1)
                return;

            // Jump to Start and Create Header for Excel
            excelSheetValve.Range["A1"].EntireRow.Insert();

            Excel.Range cellRange;
            // Inserting an empty row at the top makes row 1 the header, so data starts at row 2.
            // A1:L1 spans exactly the 12 valve columns.
            cellRange = excelSheetValve.get_Range("A1", "L1");
            cellRange.Interior.ColorIndex = 4;
            cellRange.Font.ColorIndex = 2;
            cellRange.AutoFormat(Excel.XlRangeAutoFormat.xlRangeAutoFormatColor1);

            // Some header texts differ from the table field names (PIPE_ID1 becomes PIPE_ID,
            // INS_DATE becomes INSTALL_DATE, DWG_NE becomes BUILT_DWG). The column numbers here
            // must match the column numbers in the data writes below.
            excelSheetValve.Cells[1, 1] = "VALVE_ID";
            excelSheetValve.Cells[1, 2] = "NETID";
            excelSheetValve.Cells[1, 3] = "VALVE_TYPE";
            excelSheetValve.Cells[1, 4] = "PIPE_ID";
            excelSheetValve.Cells[1, 5] = "CTRL_STATUS";
            excelSheetValve.Cells[1, 6] = "VALVE_SETTING";
            excelSheetValve.Cells[1, 7] = "DESCRIPTION";
            excelSheetValve.Cells[1, 8] = "INSTALL_DATE";
            excelSheetValve.Cells[1, 9] = "LAST_MAINT_DATE";
            excelSheetValve.Cells[1, 10] = "MAINT_TYPE";
            excelSheetValve.Cells[1, 11] = "BUILT_DWG";
            excelSheetValve.Cells[1, 12] = "NOTES";

            // Loop Until End of File
            int nRow = 1;
            // A do-while is used because RecTop already sits on the first record. A continue in a
            // do-while jumps to the while condition, so a failed fetch or a record from another
            // zone still advances with RecSkip(1, 1). The loop ends when RecSkip returns false.
            do
            {
                if (!oTable.FetchRecord(oRec, true))
                    continue;

                // The zone filter compares the trimmed Value, while the cells below are written
                // from DefValue. For example, with sZone "Z1", a NETID of " Z1 " is written out
                // and a NETID of "Z2" is skipped.
                if (nFldNetID != -999)
                {
                    if (oRec.Item(nFldNetID).Value.ToString().Trim() != sZone)
                        continue;
                }

                // nRow starts at 1 for the header and is raised only for records that pass the
                // filter. The first match lands on row 2 and the third on row 4, so skipped
                // records leave no blank rows.
                nRow = nRow + 1;

                // Every cell is assigned trimmed text from DefValue, so Excel receives strings
                // rather than typed numbers or dates.
                excelSheetValve.Cells[nRow, 1] = oRec.Item(nFldValveID).DefValue.ToString().Trim();
                excelSheetValve.Cells[nRow, 2] = oRec.Item(nFldNetID).DefValue.ToString().Trim();
                excelSheetValve.Cells[nRow, 3] = oRec.Item(nFldValveType).DefValue.ToString().Trim();
                excelSheetValve.Cells[nRow, 4] = oRec.Item(nFldPipeID1).DefValue.ToString().Trim();
                excelSheetValve.Cells[nRow, 5] = oRec.Item(nFldControlStatus).DefValue.ToString().Trim();
                excelSheetValve.Cells[nRow, 6] = oRec.Item(nFldSetting).DefValue.ToString().Trim();
                excelSheetValve.Cells[nRow, 7] = oRec.Item(nFldDescription).DefValue.ToString().Trim();
                excelSheetValve.Cells[nRow, 8] = oRec.Item(nFldInstallDate).DefValue.ToString().Trim();
                excelSheetValve.Cells[nRow, 9] = oRec.Item(nFldLastMaintDate).DefValue.ToString().Trim();
                excelSheetValve.Cells[nRow, 10] = oRec.Item(nFldMaintType).DefValue.ToString().Trim();
                excelSheetValve.Cells[nRow, 11] = oRec.Item(nFldBuiltDwg).DefValue.ToString().Trim();
                excelSheetValve.Cells[nRow, 12] = oRec.Item(nFldNotes).DefValue.ToString().Trim();
            }
            while (oTable.RecSkip(1, 1));

            // Autofit the Columns
            cellRange = excelSheetValve.UsedRange;
            // The columns are fitted once, after all rows are written, so each width covers the
            // longest value in that column.
            cellRange.Columns.AutoFit();

            /// HYD STRUCTURE
            oTable.Reset();
            // The valve table is reset before the variable is pointed at the hydrant table, which
            // is opened with the same arguments.
            oTable = null;
            oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, -999, -999);
            if (oTable == null)
                return;

            // The hydrant workbook is added to the same Workbooks collection, so one Excel
            // instance holds both results.
            excelWorkbookHydrant = excelWorkbooks.Add(1);
            excelSheetsHydrant = excelWorkbookHydrant.Worksheets;
            excelSheetHydrant = (Excel._Worksheet)excelSheetsHydrant.get_Item(1);
            // An empty hydrant table ends the export before the save step, so the finished valve
            // workbook is never written to disk.
            if (!oTable.RecTop(1))
                return;

            // A fresh buffer is used so no valve fields carry over into hydrant reads.
            oRec = new HnRecord();

            int nFldHydId = -1;
            int nFldHydNetId = -1;
            int nFldHydName = -1;
            int nFldHydPipeId = -1;
            int nFldAssetStatus = -1;
            int nFldHydInstallDate = -1;
            int nFldHydLastMaintDate = -1;
            int nFldHydMaintenance = -1;
            int nFldHydBuiltDwg = -1;
            int nFldHydDescription = -1;
            int nFldHydLocationDescription = -1;
            int nFldHydLatitude = -1;
            int nFldHydLongitude = -1;
            int nFldHydOriginMuni = -1;
            int nFldHydVectorId = -1;
            int nFldHydPhysicalLink = -1;
            int nFldHydReferenceMark = -1;
            int nFldHydLifeCycle = -1;
            int nFldHydProjectNumber = -1;
            int nFldHydEdu = -1;
            int nFldHydNotes = -1;

            // The hydrant lookups follow the same rule as the valves: the check below accepts only
            // positions of 1 or more.
            nFldHydId = oTable.FindField("HYD_ID");
            nFldHydNetId = oTable.FindField("NETID");
            nFldHydName = oTable.FindField("HYD_NAME");
            nFldHydPipeId = oTable.FindField("PIPE_ID1");
            nFldAssetStatus = oTable.FindField("ASSET_STAT");
            nFldHydInstallDate = oTable.FindField("INS_DATE");
            nFldHydLastMaintDate = oTable.FindField("LAST_MDATE");
            nFldHydMaintenance = oTable.FindField("MAINTENANCE");
            nFldHydBuiltDwg = oTable.FindField("DWG_NE");
            nFldHydDescription = oTable.FindField("DESCRIPTION");
            nFldHydLocationDescription = oTable.FindField("LOC_DES");
            nFldHydLatitude = oTable.FindField("LATITUDE");
            nFldHydLongitude = oTable.FindField("LONGITUDE");
            nFldHydOriginMuni = oTable.FindField("ORG_MUNI");
            nFldHydVectorId = oTable.FindField("VECTOR_ID");
            nFldHydPhysicalLink = oTable.FindField("NW_PLINK");
            nFldHydReferenceMark = oTable.FindField("REF_MARK");
            nFldHydLifeCycle = oTable.FindField("LIFE_CYCL");
            nFldHydProjectNumber = oTable.FindField("PROJ_NUM");
            nFldHydEdu = oTable.FindField("HEDU");
            nFldHydNotes = oTable.FindField("NOTES");
            // The hydrant ID, NETID, LATITUDE and LONGITUDE columns are required. Leaving here
            // also drops the valve workbook, because the hidden Excel is quit without saving.
            if (nFldHydId < 1 || nFldHydNetId < 1 || nFldHydLatitude < 1 || nFldHydLongitude < 1)
                return;

            // Jump to Start and Create Header for Excel
            excelSheetHydrant.Range["A1"].EntireRow.Insert();

            // The header row is styled in the same way as the valve sheet.
            cellRange = excelSheetHydrant.get_Range("A1", "T1");
            cellRange.Interior.ColorIndex = 4;
            cellRange.Font.ColorIndex = 2;
            cellRange.AutoFormat(Excel.XlRangeAutoFormat.xlRangeAutoFormatColor1);

            // Header texts again differ from some field names: MAINTENANCE is shown as
            // MAINTAINER_INIT and DWG_NE as DRAWING_NO. Keep these column numbers in step with the
            // writes in the loop below.
            excelSheetHydrant.Cells[1, 1] = "HYD_ID";
            excelSheetHydrant.Cells[1, 2] = "NETID";
            excelSheetHydrant.Cells[1, 3] = "HYD_NAME";
            excelSheetHydrant.Cells[1, 4] = "PIPE_ID";
            excelSheetHydrant.Cells[1, 5] = "ASSET_STATUS";
            excelSheetHydrant.Cells[1, 6] = "INS_DATE";
            excelSheetHydrant.Cells[1, 7] = "LAST_MAINT_DATE";
            excelSheetHydrant.Cells[1, 8] = "MAINTAINER_INIT";
            excelSheetHydrant.Cells[1, 9] = "DRAWING_NO";
            excelSheetHydrant.Cells[1, 10] = "DESCRIPTION";
            excelSheetHydrant.Cells[1, 11] = "LOC_DES";
            excelSheetHydrant.Cells[1, 12] = "LATITUDE";
            excelSheetHydrant.Cells[1, 13] = "LONGITUDE";
            excelSheetHydrant.Cells[1, 14] = "ORG_MUNI";
            excelSheetHydrant.Cells[1, 15] = "VECTOR_ID";
            excelSheetHydrant.Cells[1, 16] = "NW_PLINK";
            excelSheetHydrant.Cells[1, 17] = "REF_MARK";
            excelSheetHydrant.Cells[1, 18] = "LIFE_CYCL";
            excelSheetHydrant.Cells[1, 19] = "PROJ_NUM";
            excelSheetHydrant.Cells[1, 20] = "HEDU";
            excelSheetHydrant.Cells[1, 21] = "NOTES";

            // Loop Until End of File
            nRow = 1;
            // Same scan as the valve loop: failed fetches and records from other zones fall
            // through to RecSkip, and the loop stops when RecSkip returns false.
            do
            {
                if (!oTable.FetchRecord(oRec, true))
                    continue;

                if (nFldHydNetId != -999)
                {
                    if (oRec.Item(nFldHydNetId).Value.ToString().Trim() != sZone)
                        continue;
                }

                // The hydrant row counter restarts at 1, so hydrant data also begins at row 2 of
                // its own sheet.
                nRow = nRow + 1;

                excelSheetHydrant.Cells[nRow, 1] = oRec.Item(nFldHydId).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 2] = oRec.Item(nFldHydNetId).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 3] = oRec.Item(nFldHydName).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 4] = oRec.Item(nFldHydPipeId).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 5] = oRec.Item(nFldAssetStatus).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 6] = oRec.Item(nFldHydInstallDate).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 7] = oRec.Item(nFldHydLastMaintDate).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 8] = oRec.Item(nFldHydMaintenance).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 9] = oRec.Item(nFldHydBuiltDwg).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 10] = oRec.Item(nFldHydDescription).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 11] = oRec.Item(nFldHydLocationDescription).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 12] = oRec.Item(nFldHydLatitude).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 13] = oRec.Item(nFldHydLongitude).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 14] = oRec.Item(nFldHydOriginMuni).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 15] = oRec.Item(nFldHydVectorId).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 16] = oRec.Item(nFldHydPhysicalLink).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 17] = oRec.Item(nFldHydReferenceMark).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 18] = oRec.Item(nFldHydLifeCycle).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 19] = oRec.Item(nFldHydProjectNumber).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 20] = oRec.Item(nFldHydEdu).DefValue.ToString().Trim();
                excelSheetHydrant.Cells[nRow, 21] = oRec.Item(nFldHydNotes).DefValue.ToString().Trim();

            }
            while (oTable.RecSkip(1, 1));

            // Autofit the Columns
            cellRange = excelSheetHydrant.UsedRange;
            // The hydrant columns are fitted after the last row, as on the valve sheet.
            cellRange.Columns.AutoFit();

            // Auto Save File and Close
            if (NorvaTix.HaUDFSrv.Controls.conExportToExcel.Default.txtOutputFile.Text.Length < 1)
            {
                // An empty output path means no file is written. Excel is made visible and the
                // method returns. Because Visible is now true, the finally block leaves Excel
                // running and the user owns both workbooks.
                excelApp.Visible = true;
                return;
            }
            // GetFullPath turns a relative entry into an absolute path. It sits outside the inner
            // try, so an invalid path reaches the outer catch and ends the export silently.
            string sExcelFile = System.IO.Path.GetFullPath(NorvaTix.HaUDFSrv.Controls.conExportToExcel.Default.txtOutputFile.Text);
            // Only directory creation and saving are guarded here, so a locked or unwritable
            // target leads to the retry prompt instead of a silent exit.
            try
            {
                //create the directory
                System.IO.Directory.CreateDirectory(Path.GetDirectoryName(sExcelFile));

                // The valve workbook is written under the chosen name. Both workbooks are then
                // closed, leaving an empty Excel that the finally block quits.
                excelWorkbookValve.SaveAs2(sExcelFile);
                excelWorkbookValve.Close();
                excelWorkbookHydrant.Close();
            }
            catch
            {
                // The prompt tells the user to close the file and choose Retry; the full path is
                // shown first so the user can tell which file to close.
                NAlertResultEx sAlertResult = CHaStd.ShowMessageBoxEx(sExcelFile + System.Environment.NewLine + System.Environment.NewLine +
                    "Current file is already opened (Please close file then click Retry) or all information will not get exported.", 3, 0, 6);
                // Clicked == 1 is taken as the Retry choice. Any other answer falls through to the
                // finally block, and the hidden Excel is quit without saving.
                if (sAlertResult.Clicked == 1)
                {
                    // The retry runs the whole export one more time with new workbooks and freshly
                    // opened tables, then tries the save once. A second failure is not caught here
                    // and ends in the outer catch.
                    excelWorkbooks = excelApp.Workbooks;

                    excelWorkbookValve = excelWorkbooks.Add(1);
                    excelSheetsValve = excelWorkbookValve.Worksheets;
                    excelSheetValve = (Excel._Worksheet)excelSheetsValve.get_Item(1);
                    // At this point oTable still holds the hydrant table from the first pass, so
                    // it is reset before the valve table is reopened.
                    oTable.Reset();
                    oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve, -999, -999);
                    if (oTable == null)
                        return;
                    if (!oTable.RecTop(1))
                        return;

                    oRec = new HnRecord();

                    // The field positions are reset and looked up again from the reopened table,
                    // with the same names and required columns as the first pass.
                    nFldValveID = -1;
                    nFldNetID = -1;
                    nFldValveType = -1;
                    nFldPipeID1 = -1;
                    nFldControlStatus = -1;
                    nFldSetting = -1;
                    nFldDescription = -1;
                    nFldInstallDate = -1;
                    nFldLastMaintDate = -1;
                    nFldMaintType = -1;
                    nFldBuiltDwg = -1;
                    nFldNotes = -1;

                    nFldValveID = oTable.FindField("VALVE_ID");
                    nFldNetID = oTable.FindField("NETID");
                    nFldValveType = oTable.FindField("VALVE_TYPE");
                    nFldPipeID1 = oTable.FindField("PIPE_ID1");
                    nFldControlStatus = oTable.FindField("CTRL_STATUS");
                    nFldSetting = oTable.FindField("VALVE_SETTING");
                    nFldDescription = oTable.FindField("DESCRIPTION");
                    nFldInstallDate = oTable.FindField("INS_DATE");
                    nFldLastMaintDate = oTable.FindField("LAST_MDATE");
                    nFldMaintType = oTable.FindField("MAINTENANCE");
                    nFldBuiltDwg = oTable.FindField("DWG_NE");
                    nFldNotes = oTable.FindField("NOTES");
                    // The same three required valve columns are checked as in the first pass.
                    // Leaving here goes straight to the finally block.
                    if (nFldValveID < 1 || nFldNetID < 1 || nFldControlStatus < 1)
                        return;

                    // Jump to Start and Create Header for Excel
                    excelSheetValve.Range["A1"].EntireRow.Insert();

                    // The header is rebuilt on the new sheet exactly as in the first pass, so both
                    // passes give the same layout.
                    cellRange = excelSheetValve.get_Range("A1", "L1");
                    cellRange.Interior.ColorIndex = 4;
                    cellRange.Font.ColorIndex = 2;
                    cellRange.AutoFormat(Excel.XlRangeAutoFormat.xlRangeAutoFormatColor1);

                    excelSheetValve.Cells[1, 1] = "VALVE_ID";
                    excelSheetValve.Cells[1, 2] = "NETID";
                    excelSheetValve.Cells[1, 3] = "VALVE_TYPE";
                    excelSheetValve.Cells[1, 4] = "PIPE_ID";
                    excelSheetValve.Cells[1, 5] = "CTRL_STATUS";
                    excelSheetValve.Cells[1, 6] = "VALVE_SETTING";
                    excelSheetValve.Cells[1, 7] = "DESCRIPTION";
                    excelSheetValve.Cells[1, 8] = "INSTALL_DATE";
                    excelSheetValve.Cells[1, 9] = "LAST_MAINT_DATE";
                    excelSheetValve.Cells[1, 10] = "MAINT_TYPE";
                    excelSheetValve.Cells[1, 11] = "BUILT_DWG";
                    excelSheetValve.Cells[1, 12] = "NOTES";

                    // Loop Until End of File
                    nRow = 1;
                    // The loop pattern and zone filter match the first valve pass, with nRow
                    // restarted at 1.
                    do
                    {
                        if (!oTable.FetchRecord(oRec, true))
                            continue;

                        if (nFldNetID != -999)
                        {
                            if (oRec.Item(nFldNetID).Value.ToString().Trim() != sZone)
                                continue;
                        }

                        // The first matching record again lands on row 2, under the header.
                        nRow = nRow + 1;

                        excelSheetValve.Cells[nRow, 1] = oRec.Item(nFldValveID).DefValue.ToString().Trim();
                        excelSheetValve.Cells[nRow, 2] = oRec.Item(nFldNetID).DefValue.ToString().Trim();
                        excelSheetValve.Cells[nRow, 3] = oRec.Item(nFldValveType).DefValue.ToString().Trim();
                        excelSheetValve.Cells[nRow, 4] = oRec.Item(nFldPipeID1).DefValue.ToString().Trim();
                        excelSheetValve.Cells[nRow, 5] = oRec.Item(nFldControlStatus).DefValue.ToString().Trim();
                        excelSheetValve.Cells[nRow, 6] = oRec.Item(nFldSetting).DefValue.ToString().Trim();
                        excelSheetValve.Cells[nRow, 7] = oRec.Item(nFldDescription).DefValue.ToString().Trim();
                        excelSheetValve.Cells[nRow, 8] = oRec.Item(nFldInstallDate).DefValue.ToString().Trim();
                        excelSheetValve.Cells[nRow, 9] = oRec.Item(nFldLastMaintDate).DefValue.ToString().Trim();
                        excelSheetValve.Cells[nRow, 10] = oRec.Item(nFldMaintType).DefValue.ToString().Trim();
                        excelSheetValve.Cells[nRow, 11] = oRec.Item(nFldBuiltDwg).DefValue.ToString().Trim();
                        excelSheetValve.Cells[nRow, 12] = oRec.Item(nFldNotes).DefValue.ToString().Trim();
                    }
                    while (oTable.RecSkip(1, 1));

                    // Autofit the Columns
                    cellRange = excelSheetValve.UsedRange;
                    cellRange.Columns.AutoFit();

                    /// HYD STRUCTURE
                    oTable.Reset();
                    // The reopened valve table is reset and replaced by a fresh hydrant table.
                    oTable = null;
                    oTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, -999, -999);
                    if (oTable == null)
                        return;

                    // A new hydrant workbook is added beside the new valve workbook.
                    excelWorkbookHydrant = excelWorkbooks.Add(1);
                    excelSheetsHydrant = excelWorkbookHydrant.Worksheets;
                    excelSheetHydrant = (Excel._Worksheet)excelSheetsHydrant.get_Item(1);
                    if (!oTable.RecTop(1))
                        return;

                    oRec = new HnRecord();

                    nFldHydId = -1;
                    nFldHydNetId = -1;
                    nFldHydName = -1;
                    nFldHydPipeId = -1;
                    nFldAssetStatus = -1;
                    nFldHydInstallDate = -1;
                    nFldHydLastMaintDate = -1;
                    nFldHydMaintenance = -1;
                    nFldHydBuiltDwg = -1;
                    nFldHydDescription = -1;
                    nFldHydLocationDescription = -1;
                    nFldHydLatitude = -1;
                    nFldHydLongitude = -1;
                    nFldHydOriginMuni = -1;
                    nFldHydVectorId = -1;
                    nFldHydPhysicalLink = -1;
                    nFldHydReferenceMark = -1;
                    nFldHydLifeCycle = -1;
                    nFldHydProjectNumber = -1;
                    nFldHydEdu = -1;
                    nFldHydNotes = -1;

                    nFldHydId = oTable.FindField("HYD_ID");
                    nFldHydNetId = oTable.FindField("NETID");
                    nFldHydName = oTable.FindField("HYD_NAME");
                    nFldHydPipeId = oTable.FindField("PIPE_ID1");
                    nFldAssetStatus = oTable.FindField("ASSET_STAT");
                    nFldHydInstallDate = oTable.FindField("INS_DATE");
                    nFldHydLastMaintDate = oTable.FindField("LAST_MDATE");
                    nFldHydMaintenance = oTable.FindField("MAINTENANCE");
                    nFldHydBuiltDwg = oTable.FindField("DWG_NE");
                    nFldHydDescription = oTable.FindField("DESCRIPTION");
                    nFldHydLocationDescription = oTable.FindField("LOC_DES");
                    nFldHydLatitude = oTable.FindField("LATITUDE");
                    nFldHydLongitude = oTable.FindField("LONGITUDE");
                    nFldHydOriginMuni = oTable.FindField("ORG_MUNI");
                    nFldHydVectorId = oTable.FindField("VECTOR_ID");
                    nFldHydPhysicalLink = oTable.FindField("NW_PLINK");
                    nFldHydReferenceMark = oTable.FindField("REF_MARK");
                    nFldHydLifeCycle = oTable.FindField("LIFE_CYCL");
                    nFldHydProjectNumber = oTable.FindField("PROJ_NUM");
                    nFldHydEdu = oTable.FindField("HEDU");
                    nFldHydNotes = oTable.FindField("NOTES");
                    // The same four hydrant columns are required as in the first pass.
                    if (nFldHydId < 1 || nFldHydNetId < 1 || nFldHydLatitude < 1 || nFldHydLongitude < 1)
                        return;

                    // Jump to Start and Create Header for Excel
                    excelSheetHydrant.Range["A1"].EntireRow.Insert();

                    // The hydrant header is styled the same way as in the first pass.
                    cellRange = excelSheetHydrant.get_Range("A1", "T1");
                    cellRange.Interior.ColorIndex = 4;
                    cellRange.Font.ColorIndex = 2;
                    cellRange.AutoFormat(Excel.XlRangeAutoFormat.xlRangeAutoFormatColor1);

                    excelSheetHydrant.Cells[1, 1] = "HYD_ID";
                    excelSheetHydrant.Cells[1, 2] = "NETID";
                    excelSheetHydrant.Cells[1, 3] = "HYD_NAME";
                    excelSheetHydrant.Cells[1, 4] = "PIPE_ID";
                    excelSheetHydrant.Cells[1, 5] = "ASSET_STATUS";
                    excelSheetHydrant.Cells[1, 6] = "INS_DATE";
                    excelSheetHydrant.Cells[1, 7] = "LAST_MAINT_DATE";
                    excelSheetHydrant.Cells[1, 8] = "MAINTAINER_INIT";
                    excelSheetHydrant.Cells[1, 9] = "DRAWING_NO";
                    excelSheetHydrant.Cells[1, 10] = "DESCRIPTION";
                    excelSheetHydrant.Cells[1, 11] = "LOC_DES";
                    excelSheetHydrant.Cells[1, 12] = "LATITUDE";
                    excelSheetHydrant.Cells[1, 13] = "LONGITUDE";
                    excelSheetHydrant.Cells[1, 14] = "ORG_MUNI";
                    excelSheetHydrant.Cells[1, 15] = "VECTOR_ID";
                    excelSheetHydrant.Cells[1, 16] = "NW_PLINK";
                    excelSheetHydrant.Cells[1, 17] = "REF_MARK";
                    excelSheetHydrant.Cells[1, 18] = "LIFE_CYCL";
                    excelSheetHydrant.Cells[1, 19] = "PROJ_NUM";
                    excelSheetHydrant.Cells[1, 20] = "HEDU";
                    excelSheetHydrant.Cells[1, 21] = "NOTES";

                    // Loop Until End of File
                    nRow = 1;
                    // The hydrant loop repeats the first pass unchanged: failed fetches and other
                    // zones are skipped, and RecSkip ends the loop.
                    do
                    {
                        if (!oTable.FetchRecord(oRec, true))
                            continue;

                        if (nFldHydNetId != -999)
                        {
                            if (oRec.Item(nFldHydNetId).Value.ToString().Trim() != sZone)
                                continue;
                        }

                        nRow = nRow + 1;

                        excelSheetHydrant.Cells[nRow, 1] = oRec.Item(nFldHydId).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 2] = oRec.Item(nFldHydNetId).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 3] = oRec.Item(nFldHydName).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 4] = oRec.Item(nFldHydPipeId).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 5] = oRec.Item(nFldAssetStatus).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 6] = oRec.Item(nFldHydInstallDate).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 7] = oRec.Item(nFldHydLastMaintDate).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 8] = oRec.Item(nFldHydMaintenance).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 9] = oRec.Item(nFldHydBuiltDwg).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 10] = oRec.Item(nFldHydDescription).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 11] = oRec.Item(nFldHydLocationDescription).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 12] = oRec.Item(nFldHydLatitude).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 13] = oRec.Item(nFldHydLongitude).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 14] = oRec.Item(nFldHydOriginMuni).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 15] = oRec.Item(nFldHydVectorId).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 16] = oRec.Item(nFldHydPhysicalLink).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 17] = oRec.Item(nFldHydReferenceMark).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 18] = oRec.Item(nFldHydLifeCycle).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 19] = oRec.Item(nFldHydProjectNumber).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 20] = oRec.Item(nFldHydEdu).DefValue.ToString().Trim();
                        excelSheetHydrant.Cells[nRow, 21] = oRec.Item(nFldHydNotes).DefValue.ToString().Trim();

                    }
                    while (oTable.RecSkip(1, 1));

                    // Autofit the Columns
                    cellRange = excelSheetHydrant.UsedRange;
                    cellRange.Columns.AutoFit();

                    // This second save targets the same full path as the first attempt.
                    excelWorkbookValve.SaveAs2(sExcelFile);
                    excelWorkbookValve.Close();
                    excelWorkbookHydrant.Close();
                }
            }
        }
        catch
        {
        }
        finally
        {
            // Excel is left running only when it was shown to the user.
            try
            {
                // Visible is true only on the empty-path branch. In every other case Excel is quit
                // with DisplayAlerts off, so open or unsaved workbooks are dropped without a
                // prompt. Errors from Quit are swallowed so the releases below still run.
                if (excelApp != null && !excelApp.Visible)
                {
                    excelApp.DisplayAlerts = false;
                    excelApp.Quit();
                }
            }
            catch
            {
            }
            // References are released children first: sheets, then sheet collections, workbooks,
            // the Workbooks collection and finally the application. Each call tolerates a null
            // variable.
            ReleaseExcelObject(excelSheetHydrant);
            ReleaseExcelObject(excelSheetsHydrant);
            ReleaseExcelObject(excelWorkbookHydrant);
            ReleaseExcelObject(excelSheetValve);
            ReleaseExcelObject(excelSheetsValve);
            ReleaseExcelObject(excelWorkbookValve);
            ReleaseExcelObject(excelWorkbooks);
            ReleaseExcelObject(excelApp);
        }

        // This cleanup sits after the try/finally, so it runs only when the try ends without an
        // early return.
        if (oTable != null)
        {
            oTable.Reset();
        }
        oTable = null;
    }

    /// <summary>
    /// Creates Excel through COM late binding. The CLSID is resolved to a Type,
    /// Activator.CreateInstance starts the server, and the object is cast to the interop
    /// Application interface. Any failure is swallowed and null is returned, which ExportToExcel
    /// treats as a reason to stop.
    /// </summary>
    private static Excel.Application GetExcelApp()
    {
        Excel.Application excelApp = null;

        try
        {
            // Get the class type and instantiate Excel.
            Type excelType = Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"));
            excelApp = (Excel.Application)Activator.CreateInstance(excelType);
        }
        catch
        {
        }

        return excelApp;
    }

    /// <summary>
    /// Calls Marshal.ReleaseComObject, which lowers the runtime-callable wrapper's reference count
    /// so the Excel process can end once every reference is gone. Non-COM and null arguments are
    /// ignored, and errors are swallowed so one failed release doesn't stop the rest.
    /// </summary>
    private static void ReleaseExcelObject(object o)
    {
        try
        {
            if (o != null && Marshal.IsComObject(o))
                Marshal.ReleaseComObject(o);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Applies unique-value renderers to the hydrant layer, the valve layer, or both, as the flags
    /// ask. The method returns quietly if the map service, the focused map or the UDF settings are
    /// missing. Each flag is handled on its own, and a layer that isn't a FeatureLayer is skipped.
    /// </summary>
    public static async Task SetUDFSymbol(bool bSetHydrantSymbol, bool bSetValveSymbol)
    {
        CHaMapSrv pMapSrv = CHaMapSrv.Instance;
        if (pMapSrv == null)
            return;
        ArcGIS.Desktop.Mapping.Map pMap = pMapSrv.GetAoFocusMap();
        if (pMap == null)
            return;
        if (GetUDFInfo() is null)
            return;

        if (bSetHydrantSymbol)
        {
            // The `as` cast turns a missing layer or a non-feature layer into null, which the
            // check below skips.
            Layer pHydrantLayer = await GetUDFLayer(pMap, UDFElmType.UDFTypeHydrant);
            FeatureLayer pHydrantFeatureLayer = pHydrantLayer as FeatureLayer;

            if (pHydrantFeatureLayer is not null)
            {
                CIMSymbol pHydrantSymbol = pMapSrv.LoadSymbol(UDFElmType.UDFTypeHydrant);

                // The hydrant layer is rendered on UDFTYPE with class 0 for junctions and class 1
                // for hydrants.
                await SetJunctionHydrantSymbol(pHydrantFeatureLayer, pHydrantSymbol);
            }
        }

        if (bSetValveSymbol)
        {
            Layer pValveLayer = await GetUDFLayer(pMap, UDFElmType.UDFTypeValve);
            FeatureLayer pValveFeatureLayer = pValveLayer as FeatureLayer;

            if (pValveFeatureLayer is not null)
            {
                CIMSymbol pValveSymbol = pMapSrv.LoadSymbol(UDFElmType.UDFTypeValve);

                // The valve layer is rendered on UDFTYPE with class 0 for control valves and class
                // 2 for system valves.
                await SetSystemValveSymbol(pValveFeatureLayer, pValveSymbol);
            }
        }
    }

    /// <summary>
    /// Marks the junction features whose node ID is in the ANODE table of selection set sSelSetID
    /// by writing nType into their UDFTYPE field. Returns true only after every feature has been
    /// visited. It returns false for an empty set ID, a table that won't open, or any exception; a
    /// null sSelSetID throws on Length and is caught.
    /// </summary>
    public static async Task<bool> PopulateUDFNodeData(FeatureLayer pJunctionFeatureLayer, string sSelSetID, int nType, bool bResetValue)
    {
        bool returnValue = false;
        XDBTable? oTable = null;
        try
        {
            returnValue = false;
            if (sSelSetID.Length < 1)
                return returnValue;

            string sPrjPath = "";
            sPrjPath = CHaPrjSrv.GetPrjDBPath();

            // The path is built as project database path, then SELECT, then the set ID, then
            // ANODE. The set ID is inserted unchanged.
            oTable = CHaXDBSrv.Instance.OpenTable(sPrjPath + @"\SELECT\" + sSelSetID + @"\ANODE", -999, -999);
            if (oTable == null)
                return returnValue;

            // Reads and edits of feature classes in ArcGIS Pro must run on the thread that
            // QueuedTask provides, so the whole scan happens inside this call.
            await QueuedTask.Run(() =>
            {
                RowCursor pDataCursor = null;
                Feature pFeature;

                string sNodeID = "";

                // Search() without a filter returns every feature of the layer's feature class.
                // The first MoveNext positions the cursor before Current is read.
                pDataCursor = pJunctionFeatureLayer.GetFeatureClass().Search();
                pDataCursor.MoveNext();
                pFeature = (Feature)pDataCursor.Current;
                // The UDFTYPE position is taken once from the first feature, because every row of
                // the feature class shares the same schema.
                int nFldNode = pFeature.FindField("UDFTYPE");
                while (pFeature != null)
                {
                    // The value at field position 2 is trimmed and used as the key that RecSeek
                    // looks up in the selection-set table.
                    sNodeID = Obvebex.HaTools.CHaStrHandle.StrTrim(pFeature[2]);
                    // Example with nType 1 and bResetValue true: a node found in the set gets 1,
                    // which the hydrant renderer draws as a hydrant. Any other node gets 0, which
                    // is the junction class. With bResetValue false, nodes not in the set keep
                    // their current value.
                    if (oTable.RecSeek(sNodeID, 1))
                    {
                        pFeature[nFldNode] = nType;
                    }
                    else if (bResetValue)
                    {
                        pFeature[nFldNode] = 0;
                    }
                    // Store is called on every feature, even when nothing changed, so the scan
                    // writes each row once.
                    pFeature.Store();

                    pDataCursor.MoveNext();
                    // The loop ends when Current is null after the last MoveNext.
                    pFeature = (Feature)pDataCursor.Current;
                }
                pDataCursor.Dispose();
            });

            // True is set only after the QueuedTask finishes without throwing.
            returnValue = true;
        }
        catch
        {
        }
        // The catch swallows errors, so the table is reset whether the scan succeeded or not.
        if (oTable != null)
        {
            oTable.Reset();
        }
        oTable = null;

        return returnValue;
    }

    /// <summary>
    /// Set Junction Layer Symbol based on User Defined Field
    ///  Label                | Value
    ///  ---------------------------------
    ///  All other values     | 
    ///  JUNCTION             | 0
    ///  HYDRANT              | 1
    /// </summary>
    /// <param name="pGeoFeatureLayer"></param>
    /// <param name="pHydrantSymbol"></param>
    /// <returns></returns>
    private static async Task SetJunctionHydrantSymbol(FeatureLayer pGeoFeatureLayer, CIMSymbol pHydrantSymbol)
    {
        CHaMapSrv pMapSrv = CHaMapSrv.Instance;
        if (pMapSrv == null)
            return;

        await QueuedTask.Run(() =>
        {
            // The same default symbol serves both unmatched values and the Junction class. Value 0
            // and unknown codes therefore look alike on the map but appear as separate legend
            // entries.
            CIMSymbol pDefaultSymbol = pMapSrv.DefaultSymbol(0);

            /// Setup Junction Renderer
            CIMUniqueValueRenderer pJunctionRenderer = new CIMUniqueValueRenderer();
            // The renderer matches the field "Junction.UDFTYPE" against string values. A feature
            // with UDFTYPE 1 matches "1" and gets the hydrant symbol, while a value of 2 falls to
            // the default.
            pJunctionRenderer.Fields = new string[] { "Junction.UDFTYPE" };
            pJunctionRenderer.UseDefaultSymbol = true;
            pJunctionRenderer.DefaultLabel = "<All other values>";
            pJunctionRenderer.DefaultSymbol = new CIMSymbolReference { Symbol = pDefaultSymbol };

            // Create the CIMUniqueValueClass collection.
            List<CIMUniqueValueClass> pUniqueValueClassList = new List<CIMUniqueValueClass>();


            /// Setup Junction
            List<CIMUniqueValue> pUniqueValueList = new List<CIMUniqueValue>();
            pUniqueValueList.Add(new CIMUniqueValue { FieldValues = new string[] { "0" } });

            CIMUniqueValueClass pJunctionClass = new CIMUniqueValueClass
            {
                Values = pUniqueValueList.ToArray(),
                Label = "Junction",
                Visible = true,
                Editable = true,
                Symbol = new CIMSymbolReference { Symbol = pDefaultSymbol }
            };
            // Classes appear in the order they are added, so the legend lists Junction before
            // Hydrant.
            pUniqueValueClassList.Add(pJunctionClass);

            /// Setup Hydrant
            pUniqueValueList = [new CIMUniqueValue { FieldValues = new string[] { "1" } }];

            // The hydrant class is the only one that uses the symbol passed in by the caller.
            CIMUniqueValueClass pHydrantClass = new CIMUniqueValueClass
            {
                Values = pUniqueValueList.ToArray(),
                Label = "Hydrant",
                Visible = true,
                Editable = true,
                Symbol = new CIMSymbolReference { Symbol = pHydrantSymbol }
            };
            pUniqueValueClassList.Add(pHydrantClass);

            //// Create a new CIMUniqueValueGroup with one UniqueValueClass for each field value
            CIMUniqueValueGroup pUniqueValueGroup = new CIMUniqueValueGroup();
            // Heading is the group title shown in the layer's legend.
            pUniqueValueGroup.Heading = "UDFTYPE";
            pUniqueValueGroup.Classes = pUniqueValueClassList.ToArray();

            //// assign the classes to the renderer as a UniqueValueGroup
            //// note, if working with multiple fields, you'll need to set the
            //// fields property of the renderer.
            pJunctionRenderer.Groups = new CIMUniqueValueGroup[] { pUniqueValueGroup };

            //// Apply our new renderer!
            pGeoFeatureLayer.SetRenderer(pJunctionRenderer);
        });
    }

    /// <summary>
    /// Set Junction Layer Symbol based on User Defined Field
    ///  Label                | Value
    ///  ---------------------------------
    ///  All other values     | 
    ///  JUNCTION             | 0
    ///  SYSTEM VALVE         | 2
    /// </summary>
    /// <param name="pGeoFeatureLayer"></param>
    /// <param name="pValveSymbol"></param>
    /// <returns></returns>
    private static async Task SetJunctionValveSymbol(FeatureLayer pGeoFeatureLayer, CIMSymbol pValveSymbol)
    {
        CHaMapSrv pMapSrv = CHaMapSrv.Instance;
        if (pMapSrv == null)
            return;

        await QueuedTask.Run(() =>
        {
            // The default symbol again covers value 0 and every value without a class of its own.
            CIMSymbol pDefaultSymbol = pMapSrv.DefaultSymbol(0);

            /// Setup Junction Renderer
            CIMUniqueValueRenderer pJunctionRenderer = new CIMUniqueValueRenderer();
            // The same junction field is used as in the hydrant renderer, so junctions with
            // UDFTYPE 1 fall to the default symbol here.
            pJunctionRenderer.Fields = new string[] { "Junction.UDFTYPE" };
            pJunctionRenderer.UseDefaultSymbol = true;
            pJunctionRenderer.DefaultLabel = "<All other values>";
            pJunctionRenderer.DefaultSymbol = new CIMSymbolReference { Symbol = pDefaultSymbol };

            // Create the CIMUniqueValueClass collection.
            List<CIMUniqueValueClass> pUniqueValueClassList = new List<CIMUniqueValueClass>();


            /// Setup Junction
            List<CIMUniqueValue> pUniqueValueList = new List<CIMUniqueValue>
            {
                new CIMUniqueValue { FieldValues = new string[] { "0" } }
            };

            CIMUniqueValueClass pJunctionClass = new CIMUniqueValueClass
            {
                Values = pUniqueValueList.ToArray(),
                Label = "Junction",
                Visible = true,
                Editable = true,
                Symbol = new CIMSymbolReference { Symbol = pDefaultSymbol }
            };
            pUniqueValueClassList.Add(pJunctionClass);

            /// Setup System Valve
            pUniqueValueList = new List<CIMUniqueValue>
            {
                new CIMUniqueValue { FieldValues = new string[] { "2" } }
            };

            // Only value "2" gets the valve symbol passed in.
            CIMUniqueValueClass pValveClass = new CIMUniqueValueClass
            {
                Values = pUniqueValueList.ToArray(),
                Label = "System Valve",
                Visible = true,
                Editable = true,
                Symbol = new CIMSymbolReference { Symbol = pValveSymbol }
            };
            // The legend order is Junction, then System Valve.
            pUniqueValueClassList.Add(pValveClass);

            //// Create a new CIMUniqueValueGroup with one UniqueValueClass for each field value
            CIMUniqueValueGroup pUniqueValueGroup = new CIMUniqueValueGroup();
            pUniqueValueGroup.Heading = "UDFTYPE";
            pUniqueValueGroup.Classes = pUniqueValueClassList.ToArray();

            //// assign the classes to the renderer as a UniqueValueGroup
            //// note, if working with multiple fields, you'll need to set the
            //// fields property of the renderer.
            pJunctionRenderer.Groups = new CIMUniqueValueGroup[] { pUniqueValueGroup };

            //// Junction.UDFTYPE = 2 (System Valve)

            //// Apply our new renderer!
            pGeoFeatureLayer.SetRenderer(pJunctionRenderer);
        });
    }

    /// <summary>
    /// Set Junction Layer Symbol based on User Defined Field
    ///  Label                | Value
    ///  ---------------------------------
    ///  All other values     | 
    ///  JUNCTION             | 0
    ///  HYDRANT              | 1
    ///  SYSTEM VALVE         | 2
    /// </summary>
    /// <param name="pGeoFeatureLayer"></param>
    /// <param name="pHydrantSymbol"></param>
    /// <param name="pValveSymbol"></param>
    /// <returns></returns>
    private static async Task SetJunctionHydrantValveSymbol(FeatureLayer pGeoFeatureLayer, CIMSymbol pHydrantSymbol, CIMSymbol pValveSymbol)
    {
        CHaMapSrv pMapSrv = CHaMapSrv.Instance;
        if (pMapSrv == null)
            return;

        await QueuedTask.Run(() =>
        {
            // This renderer merges the two junction variants: 0 gets the default symbol, 1 the
            // hydrant symbol and 2 the valve symbol.
            CIMSymbol pDefaultSymbol = pMapSrv.DefaultSymbol(0);

            /// Setup Junction Renderer
            CIMUniqueValueRenderer pJunctionRenderer = new CIMUniqueValueRenderer();
            // Any UDFTYPE other than 0, 1 or 2 is drawn with the default symbol under "<All other
            // values>".
            pJunctionRenderer.Fields = new string[] { "Junction.UDFTYPE" };
            pJunctionRenderer.UseDefaultSymbol = true;
            pJunctionRenderer.DefaultLabel = "<All other values>";
            pJunctionRenderer.DefaultSymbol = new CIMSymbolReference { Symbol = pDefaultSymbol };

            // Create the CIMUniqueValueClass collection.
            List<CIMUniqueValueClass> pUniqueValueClassList = new List<CIMUniqueValueClass>();


            /// Setup Junction
            List<CIMUniqueValue> pUniqueValueList = new List<CIMUniqueValue>
            {
                new CIMUniqueValue { FieldValues = new string[] { "0" } }
            };
            CIMUniqueValueClass pJunctionClass = new CIMUniqueValueClass
            {
                Values = pUniqueValueList.ToArray(),
                Label = "Junction",
                Visible = true,
                Editable = true,
                Symbol = new CIMSymbolReference { Symbol = pDefaultSymbol }
            };
            pUniqueValueClassList.Add(pJunctionClass);

            /// Setup Hydrant
            pUniqueValueList = new List<CIMUniqueValue>
            {
                new CIMUniqueValue { FieldValues = new string[] { "1" } }
            };
            CIMUniqueValueClass pHydrantClass = new CIMUniqueValueClass
            {
                Values = pUniqueValueList.ToArray(),
                Label = "Hydrant",
                Visible = true,
                Editable = true,
                Symbol = new CIMSymbolReference { Symbol = pHydrantSymbol }
            };
            pUniqueValueClassList.Add(pHydrantClass);

            /// Setup System Valve
            pUniqueValueList = new List<CIMUniqueValue>
            {
                new CIMUniqueValue { FieldValues = new string[] { "2" } }
            };
            CIMUniqueValueClass pValveClass = new CIMUniqueValueClass
            {
                Values = pUniqueValueList.ToArray(),
                Label = "System Valve",
                Visible = true,
                Editable = true,
                Symbol = new CIMSymbolReference { Symbol = pValveSymbol }
            };
            // Three classes are added in the order Junction, Hydrant, System Valve, which is also
            // the legend order.
            pUniqueValueClassList.Add(pValveClass);

            /// Create a new CIMUniqueValueGroup with one UniqueValueClass for each field value
            CIMUniqueValueGroup pUniqueValueGroup = new CIMUniqueValueGroup();
            pUniqueValueGroup.Heading = "UDFTYPE";
            pUniqueValueGroup.Classes = pUniqueValueClassList.ToArray();

            /// assign the classes to the renderer as a UniqueValueGroup
            /// note, if working with multiple fields, you'll need to set the
            /// fields property of the renderer.
            pJunctionRenderer.Groups = new CIMUniqueValueGroup[] { pUniqueValueGroup };

            /// Apply our new renderer!
            pGeoFeatureLayer.SetRenderer(pJunctionRenderer);
        });
    }

    /// <summary>
    /// Set Valve Layer Symbol based on User Defined Field
    /// Label           | Value
    /// ---------------------------------
    ///  All other values     | -----
    ///  CONTROL VALVE        | 0
    ///  SYSTEM VALVE         | 2
    /// </summary>
    /// <param name="pGeoFeatureLayer"></param>
    /// <param name="pValveSymbol"></param>
    /// <returns></returns>
    private static async Task SetSystemValveSymbol(FeatureLayer pGeoFeatureLayer, CIMSymbol pValveSymbol)
    {
        CHaMapSrv pMapSrv = CHaMapSrv.Instance;
        if (pMapSrv == null)
            return;

        await QueuedTask.Run(() =>
        {
            // The valve layer takes its default from DefaultSymbol(4) instead of the
            // DefaultSymbol(0) used for junction layers. That symbol covers both unmatched values
            // and Control Valve.
            CIMSymbol pDefaultSymbol = pMapSrv.DefaultSymbol(4);

            /// Setup Junction Renderer
            CIMUniqueValueRenderer pJunctionRenderer = new CIMUniqueValueRenderer();
            // This renderer keys on "Valve.UDFTYPE", so a valve with value 1 has no class of its
            // own and is drawn with the default.
            pJunctionRenderer.Fields = new string[] { "Valve.UDFTYPE" };
            pJunctionRenderer.UseDefaultSymbol = true;
            pJunctionRenderer.DefaultLabel = "<All other values>";
            pJunctionRenderer.DefaultSymbol = new CIMSymbolReference { Symbol = pDefaultSymbol };

            // Create the CIMUniqueValueClass collection.
            List<CIMUniqueValueClass> pUniqueValueClassList = new List<CIMUniqueValueClass>();


            /// Setup Control Valve
            List<CIMUniqueValue> pUniqueValueList = new List<CIMUniqueValue>
            {
                new CIMUniqueValue { FieldValues = new string[] { "0" } }
            };

            // Control Valve (value 0) shares the default symbol, so the passed-in valve symbol
            // marks only system valves.
            CIMUniqueValueClass pControlClass = new CIMUniqueValueClass
            {
                Values = pUniqueValueList.ToArray(),
                Label = "Control Valve",
                Visible = true,
                Editable = true,
                Symbol = new CIMSymbolReference { Symbol = pDefaultSymbol }
            };
            pUniqueValueClassList.Add(pControlClass);

            /// Setup System Valve
            pUniqueValueList = [new CIMUniqueValue { FieldValues = new string[] { "2" } }];

            CIMUniqueValueClass pSystemClass = new CIMUniqueValueClass
            {
                Values = pUniqueValueList.ToArray(),
                Label = "System Valve",
                Visible = true,
                Editable = true,
                Symbol = new CIMSymbolReference { Symbol = pValveSymbol }
            };
            // Only two classes exist here, Control Valve and System Valve.
            pUniqueValueClassList.Add(pSystemClass);

            //// Create a new CIMUniqueValueGroup with one UniqueValueClass for each field value
            CIMUniqueValueGroup pUniqueValueGroup = new CIMUniqueValueGroup();
            pUniqueValueGroup.Heading = "UDFTYPE";
            pUniqueValueGroup.Classes = pUniqueValueClassList.ToArray();

            //// assign the classes to the renderer as a UniqueValueGroup
            //// note, if working with multiple fields, you'll need to set the
            //// fields property of the renderer.
            pJunctionRenderer.Groups = new CIMUniqueValueGroup[1] { pUniqueValueGroup };

            //// Valve.UDFTYPE = 0 , 2

            //// Apply our new renderer!
            pGeoFeatureLayer.SetRenderer(pJunctionRenderer);
        });
    }

    /// <summary>
    /// Draws one colored set per run-table record by sending its junction selection set and COLOR
    /// to the selection service, then refreshes the map. The doc window is disabled for the whole
    /// run. Every error is swallowed, so the code after the try always re-enables the window and
    /// resets the table.
    /// </summary>
    public static async void ColorCodeFlushZones()
    {
        XDBTable pTable = null;

        try
        {
            // Disabling the doc window keeps the user from starting another action while the
            // awaited selection calls are still running.
            NorvaTix.HaUDFSrv.Controls.conDocWin.Default.Enabled = false;

            HnRecord pRec = new HnRecord();
            int nFldSelSet = 0;
            int nFldColor = 0;

            // A missing or empty run table skips the whole body, and the window is still
            // re-enabled below.
            pTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
            if (pTable != null && pTable.RecTop(1))
            {
                nFldSelSet = pTable.FindField("JCT_SELSET");
                nFldColor = pTable.FindField("COLOR");
                // Both JCT_SELSET and COLOR must exist; otherwise nothing is drawn and the map is
                // not refreshed.
                if (nFldSelSet >= 1 && nFldColor >= 1)
                {
                    // Event geometry left over from earlier runs is cleared once, before any sets
                    // are drawn.
                    CHaMapBaseSrv.Instance.ClearEventGeometry();

                    string sSelSet = "";
                    int nColor = 0;
                    // Records are fetched with the same do-while and RecSkip pattern as the
                    // export, and rows that fail to fetch are passed over.
                    do
                    {
                        if (pTable.FetchRecord(pRec, true))
                        {
                            sSelSet = Obvebex.HaTools.CHaStrHandle.StrTrim(pRec.Item(nFldSelSet).Value);
                            // COLOR is read as an integer and passed on unchanged; its meaning is
                            // left to the selection service.
                            nColor = pRec.Item(nFldColor).ToInt32;

                            // Records with a blank selection-set name are skipped.
                            if (sSelSet.Length > 0)
                            {
                                // Each set is passed twice with the same color, first with true
                                // and then with false. The calls are awaited one after another, so
                                // records are handled strictly in table order.
                                await CHaMapSelection.SS2SelectionEx(true, sSelSet, nColor, false);
                                await CHaMapSelection.SS2SelectionEx(false, sSelSet, nColor, false);
                            }
                        }
                    } while (pTable.RecSkip(1, 1));

                    // The map is refreshed once, after all sets are processed, and not once per
                    // record.
                    CHaCommonMapUtl.RefreshMap(0, null, null, true);
                }
            }
        }
        catch
        {
        }

        if (pTable != null)
            pTable.Reset();
        // This line is outside the try, so the window is enabled again even after an exception.
        NorvaTix.HaUDFSrv.Controls.conDocWin.Default.Enabled = true;
    }

    /// <summary>
    /// Labels the hydrant or valve layer with the UDF ID field of that type. The method returns
    /// without change when there is no focused map, no UDF settings, no configured field name or no
    /// layer. The labeling itself is done by CHaLayerSrv.LabelField.
    /// </summary>
    public static async Task IDLabeling(bool bHydrant)
    {
        ArcGIS.Desktop.Mapping.Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
        if (pMap == null)
            return;
        if (GetUDFInfo() is null)
            return;

        string sField = string.Empty;
        if (bHydrant)
        {
            // The field name comes from GetUDFFieldName with the flag set to true; an empty result
            // means there is nothing to label.
            sField = GetUDFFieldName(UDFElmType.UDFTypeHydrant, true);
        }
        else
        {
            sField = GetUDFFieldName(UDFElmType.UDFTypeValve, true);
        }
        if (sField.Length < 1)
            return;

        FeatureLayer pGeoFeatureLayer;
        if (bHydrant)
        {
            // The direct cast passes a null layer through to the check below, but throws if the
            // layer found is not a FeatureLayer.
            pGeoFeatureLayer = (FeatureLayer)await GetUDFLayer(pMap, UDFElmType.UDFTypeHydrant);
        }
        else
        {
            pGeoFeatureLayer = (FeatureLayer)await GetUDFLayer(pMap, UDFElmType.UDFTypeValve);
        }
        if (pGeoFeatureLayer is null)
            return;

        // The chosen field is handed to the layer service, which sets up the labeling.
        await CHaLayerSrv.LabelField(pGeoFeatureLayer, sField);
    }

    /// <summary>
    /// Turns labeling off on the hydrant or valve layer. Unlike IDLabeling, it doesn't check the
    /// UDF settings before looking up the layer. As an async void method, its caller can't await it
    /// or catch its errors.
    /// </summary>
    public static async void ClearIDLabel(bool bHydrant)
    {
        ArcGIS.Desktop.Mapping.Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
        if (pMap == null)
            return;

        FeatureLayer pGeoFeatureLayer;
        if (bHydrant)
        {
            // A missing layer becomes null and ends the method; a non-feature layer makes the cast
            // throw.
            pGeoFeatureLayer = (FeatureLayer)await GetUDFLayer(pMap, UDFElmType.UDFTypeHydrant);
        }
        else
        {
            pGeoFeatureLayer = (FeatureLayer)await GetUDFLayer(pMap, UDFElmType.UDFTypeValve);
        }
        if (pGeoFeatureLayer is null)
            return;

        // CHaLayerSrv.DisableLabel switches off the labels set by IDLabeling.
        await CHaLayerSrv.DisableLabel(pGeoFeatureLayer);
    }
}
