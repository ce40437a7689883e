/*
 * Edits two valve attribute tables side by side in a two-tab form, with one FarPoint grid per
 * table. Init runs InitData, InitControls and ReadData in that order and stops at the first that
 * fails. ReadData and SaveData move values between grid cells and record fields using the layout
 * InitControls builds: column 1 is a change flag, column 2 the valve ID, and column 1 + k holds
 * field k. Cell edits, row deletes and block edits set m_bDirty, and the closing handler checks it
 * before offering a save. SaveData rewrites both tables in full from the grids, and
 * AppendDefaultRecords saves, adds default records for valves found on the map layer, then reloads
 * through ReadData.
 */
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using static Obvebex.Common.CHaMsgInfo;
using static ZentaRio.Common.HxDll;
using static NorvaTix.HaUDFSrv.mdlHaUDFSrv;

namespace NorvaTix.HaUDFSrv
{
    /// <summary>
    /// Form that owns the two grids and the dirty flag; the constructor only creates the controls,
    /// and Init must then be called to build the columns and load the rows.
    /// </summary>
    internal class frmValveAttribute : Form
    {
        /// <summary>
        /// Set by cell changes, successful row deletes and block edits; cleared by InitData and by
        /// a successful SaveData. FormClosing prompts for a save only while it is true.
        /// </summary>
        private bool m_bDirty;
        /// <summary>
        /// Wrappers for fpSpread1 and fpSpread2, created in InitControls; index 0 is the first
        /// valve table and index 1 the second. DoTask, ZoomElmemnt and BlockEditing index this list
        /// with sstab.SelectedIndex, so tab order must match list order.
        /// </summary>
        private List<FpSpreadWrap> spd;

        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.TabPage _sstab_TabPage0;
        public System.Windows.Forms.TabPage _sstab_TabPage1;
        public System.Windows.Forms.TabControl sstab;
        public System.Windows.Forms.Button cmdClose;
        public System.Windows.Forms.ImageList imglist;
        public System.Windows.Forms.ToolStripButton _tBar_Button1;
        public System.Windows.Forms.ToolStripSeparator _tBar_Button2;
        public System.Windows.Forms.ToolStripButton _tBar_Button3;
        public System.Windows.Forms.ToolStripButton _tBar_Button4;
        public System.Windows.Forms.ToolStripSeparator _tBar_Button5;
        public System.Windows.Forms.ToolStripButton _tBar_Button6;
        public System.Windows.Forms.ToolStripButton _tBar_Button7;
        public System.Windows.Forms.ToolStripSeparator _tBar_Button8;
        public System.Windows.Forms.ToolStripButton _tBar_Button9;
        public System.Windows.Forms.ToolStripButton _tBar_Button10;
        public System.Windows.Forms.ToolStripSeparator _tBar_Button11;
        public System.Windows.Forms.ToolStripButton _tBar_Button12;
        public System.Windows.Forms.ToolStripButton _tBar_Button13;
        public System.Windows.Forms.ToolStripSeparator _tBar_Button14;
        public System.Windows.Forms.ToolStripButton _tBar_Button15;
        public System.Windows.Forms.ToolStrip tBar;
        private System.ComponentModel.IContainer components;
        private FarPoint.Win.Spread.FpSpread fpSpread1;
        private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;
        private FarPoint.Win.Spread.FpSpread fpSpread2;
        private FarPoint.Win.Spread.SheetView fpSpread2_Sheet1;

        /// <summary>
        /// Maps a field name from the first valve table to its grid column, which is always field
        /// index plus one. ReadData uses this map for the first tab only; on the second tab it
        /// places field k in column 1 + k.
        /// </summary>
        private IDictionary<string, int> m_fieldMapping = new Dictionary<string, int>();

        /// <summary>
        /// Returns true only when all three steps succeed; each step runs only if the previous one
        /// returned true, since ReadData writes into columns that InitControls creates.
        /// </summary>
        public bool Init()
        {
            var functionReturnValue = false;
            functionReturnValue = InitData();
            if (functionReturnValue)
            {
                functionReturnValue = InitControls();
            }

            if (functionReturnValue)
            {
                functionReturnValue = ReadData();
            }

            return functionReturnValue;
        }

        private bool InitData()
        {
            m_bDirty = false;
            return true;
        }

        /// <summary>
        /// Lays out both grids from the definitions of the two valve tables. Returns false if
        /// either definition is missing or an exception occurs, in which case the exception text is
        /// shown in a message box.
        /// </summary>
        private bool InitControls()
        {
            var functionReturnValue = false;

            try
            {
                functionReturnValue = false;

                spd = new List<FpSpreadWrap>();
                spd.Add(new FpSpreadWrap(fpSpread1));
                spd.Add(new FpSpreadWrap(fpSpread2));

                var pMet = new CHaSysMatrics();
                double nWidth;
                var nDecPrec = 0;

                // Decimal places for float columns come from a system setting, not from the field
                // definition.
                nDecPrec = Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.DefaultNumberDecimalPlace);

                var pTblDef = GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve);
                if (pTblDef == null)
                {
                    return functionReturnValue;
                }

                var pTblDef2 = GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo.TableInfoISPValve);
                if (pTblDef2 == null)
                {
                    return functionReturnValue;
                }

                // i = 0 lays out the first grid from pTblDef, and i = 1 lays out the second from
                // pTblDef2.
                for (short i = 0; i <= 1; i++)
                {
                    var pspd = spd[i];
                    pspd.Init(false);
                    pspd.SetAlternateColor();

                    // Freezing two columns keeps the flag column and the valve ID in view while
                    // scrolling sideways.
                    pspd.ColsFrozen = 2; //Clmn1 + Clmn2

                    // Column 1 is the change flag: a locked grey checkbox with a blank title.
                    // Titles are written with Row at 0, and the column-wide cell type and colour
                    // with Row at -1.
                    pspd.Col = 1;
                    pspd.Row = 0;
                    pspd.Text = " ";
                    pspd.Row = -1;
                    pspd.BackColor = System.Drawing.ColorTranslator
                        .FromOle((int)Information.RGB(192, 192, 192));
                    pspd.CellType = FpSpreadWrap.CellTypeCheckBox;
                    pspd.TypeCheckCenter = true;
                    pspd.Lock = true;

                    // Column 2 shows the valve ID, which is record field 1, as static text.
                    pspd.Row = 0;
                    pspd.Col = 2;
                    pspd.Row = 0;
                    pspd.Text = "Valve ID";
                    pspd.Row = -1;
                    pspd.CellType = FpSpreadWrap.CellTypeStaticText;
                    pspd.BackColor = System.Drawing.ColorTranslator
                        .FromOle((int)Information.RGB(192, 192, 192));

                    HnTableInfo pTbl;

                    if (i == 0)
                    {
                        pTbl = pTblDef;
                    }
                    else
                    {
                        pTbl = pTblDef2;
                    }

                    // Field 1 is the ID already shown in column 2, so the loop starts at field 2
                    // and puts field k in column 1 + k; with 5 fields, fields 2 to 5 fill columns
                    // 3 to 6.
                    for (short k = 2;

                         k <= pTbl.m_nTotalFields;

                         k++)
                    {
                        var pFld = pTbl.field(k);
                        // Only the first table fills the name map, and a repeated field name keeps
                        // the column of its first occurrence.
                        if (i == 0 && !m_fieldMapping.ContainsKey(pFld.m_strName))
                        {
                            m_fieldMapping[pFld.m_strName] = 1 + k;
                        }

                        pspd.Col = 1 + k;
                        pspd.Row = 0;
                        pspd.Text = pFld.m_sTitle;
                        pspd.Row = -1;
                        // Logical fields become a Yes/No combo, so combo index 0 means true and
                        // index 1 means false in ReadData and SaveData. Float fields get the
                        // system decimal places. Integer fields get a combo when the extended
                        // field info carries combo tags, otherwise an integer cell. Other types
                        // keep the default cell type.
                        if (pFld.m_nType == DBConst.XDBFieldType.FT_Logical)
                        {
                            pspd.CellType = FpSpreadWrap.CellTypeComboBox;
                            pspd.TypeComboBoxList = "Yes\tNo";
                        }
                        else if (pFld.m_nType == DBConst.XDBFieldType.FT_Float)
                        {
                            pspd.CellType = FpSpreadWrap.CellTypeFloat;
                            pspd.TypeFloatDecimalPlaces = Convert.ToInt16(nDecPrec);
                        }
                        else if (pFld.m_nType == DBConst.XDBFieldType.FT_Integer)
                        {
                            if (pTbl.ItemEx(k).m_bComboType)
                            {
                                pspd.CellType = FpSpreadWrap.CellTypeComboBox;
                                pspd.TypeComboBoxList = pTbl.ItemEx(k).m_sComboTypeTags;
                            }
                            else
                            {
                                pspd.CellType = FpSpreadWrap.CellTypeInteger;
                            }
                        }
                    }

                    // After the loop, Col still holds the last column written, 1 + m_nTotalFields
                    // (6 in the example above). With fewer than two fields the loop never runs and
                    // MaxCols stays at 2.
                    pspd.MaxCols = pspd.Col;
                    // Column 1 gets a thirtieth of the inner width and every other column an
                    // eighth; for an inner width of 600 that is 20 and 75.
                    nWidth = pspd.InnerWidth();
                    pspd.set_ColWidth(1, nWidth / 30);

                    for (var k = 2; k <= pspd.MaxCols; k++)
                    {
                        pspd.set_ColWidth(k, nWidth / 8);
                    }

                    // Fits the header row height to the titles just written.
                    pspd.set_RowHeight(0, pspd.fpspd.ActiveSheet.ColumnHeader.Rows[0].GetPreferredHeight());
                }

                functionReturnValue = true;
            }
            catch (System.Exception ex)
            {
                CMsgSrv.SysMsg(ex.ToString(), MsgType.MSG_EXCLAMATION, MsgPlace.MSG_BOX, MsgBoxStyle.ApplicationModal,
                    false,
                    true);
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Loads both tables into their grids from the first record onward, one grid row per record
        /// with a non-blank ID. Returns true only when both tables open, and resets whichever
        /// tables were opened before returning.
        /// </summary>
        private bool ReadData()
        {
            var functionReturnValue = false;
            functionReturnValue = false;

            XDBTable pTab = null;
            XDBTable pTab2 = null;

            pTab = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve, -999, -999);
            if (pTab != null)
            {
                pTab.RecTop();
                pTab2 = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoISPValve, -999, -999);
                if (pTab2 != null)
                {
                    pTab2.RecTop();
                    var pRec = new HnRecord();
                    var i = 0;
                    XDBTable pCurTab = null;

                    for (short j = 0; j <= 1; j++)
                    {
                        i = 0;
                        // Rows are allocated in blocks of 500: the 501st record with an ID grows
                        // the grid to 1000 rows, and after the loop MaxRows is cut back to the
                        // number of rows actually filled.
                        spd[j].MaxRows = 500;
                        if (j == 0)
                        {
                            pCurTab = pTab;
                        }
                        else
                        {
                            pCurTab = pTab2;
                            // The same HnRecord is reused for the second table, so it is reset
                            // before fetching from that table.
                            pRec.Reset();
                        }

                        // The current record is fetched before the first RecSkip, so the loop
                        // reads the record RecTop positioned on and ends when a skip fails.
                        do
                        {
                            if (pCurTab.FetchRecord(pRec, true))
                            {
                                var pspd = spd[j];

                                var sVal = CHaStrHandle.StrTrim(pRec.Item(1).Value);
                                // Records whose trimmed ID is empty are skipped and take no grid
                                // row.
                                if (sVal.Length > 0)
                                {
                                    i++;

                                    if (i > spd[j].MaxRows)
                                    {
                                        spd[j].MaxRows = spd[j].MaxRows + 500;
                                    }

                                    pspd.Row = i;
                                    pspd.Col = 2;
                                    pspd.Value = sVal;

                                    for (short k = 2; k <= pRec.Count; k++)
                                    {
                                        // The second grid places field k at column 1 + k by
                                        // position. The first grid places it by name through
                                        // m_fieldMapping and ignores fields whose names are not in
                                        // the map.
                                        if (j == 1 || m_fieldMapping.ContainsKey(pRec.Item(k).m_strName))
                                        {
                                            pspd.Col = j == 1 ? 1 + k : m_fieldMapping[pRec.Item(k).m_strName];
                                            var nType = pRec.Item(k).m_nType;

                                            if (nType == DBConst.XDBFieldType.FT_String)
                                            {
                                                pspd.Value = CHaStrHandle.StrTrim(pRec.Item(k).Value);
                                            }
                                            else if (nType == DBConst.XDBFieldType.FT_Logical)
                                            {
                                                // true maps to index 0 (Yes) and false to index 1
                                                // (No) of the combo list set in InitControls.
                                                pspd.TypeComboBoxCurSel = (short)(!pRec.Item(k).ToBool ? 1 : 0);
                                            }
                                            else
                                            {
                                                pspd.Value = pRec.Item(k).ToString();
                                            }
                                        }
                                    }
                                }
                            }
                        } while (pCurTab.RecSkip(1, 1));

                        // Trims the unused rows of the last 500-row block, so SaveData loops only
                        // over filled rows.
                        spd[j].MaxRows = i;
                        pCurTab?.Reset();
                        pCurTab = null;
                    }

                    functionReturnValue = true;
                }
            }

            // Reached on every path, including when the second table failed to open.
            pTab?.Reset();
            pTab = null;

            pTab2?.Reset();
            pTab2 = null;

            return functionReturnValue;
        }

        /// <summary>
        /// Runs the toolbar command named by a button's Tag; sorting, delete and block editing act
        /// on the grid of the selected tab. An unknown tag does nothing.
        /// </summary>
        private void DoTask(string sTask)
        {
            var i = sstab.SelectedIndex;

            switch (sTask)
            {
                case "Save":
                    SaveData();
                    break;
                case "Ascending":
                    FpSpreadWrap.SortSpread(spd[i].fpspd, true);
                    break;
                case "Descending":
                    FpSpreadWrap.SortSpread(spd[i].fpspd, false);
                    break;
                case "BlockEditing":
                    BlockEditing();
                    break;
                case "ZoomElm":
                    ZoomElmemnt();
                    break;
                case "Delete":
                    // Only a delete that DeleteRows reports as done marks the form dirty; sorting
                    // never does.
                    if (FpSpreadWrap.DeleteRows(spd[i].fpspd))
                    {
                        m_bDirty = true;
                    }

                    break;
                case "Help":
                    LaunchHelp();
                    break;
                case "AppendDefault":
                    AppendDefaultRecords();
                    break;
            }
        }

        /// <summary>
        /// Opens the help file named in the UDF info and does nothing when that info is missing.
        /// </summary>
        private void LaunchHelp()
        {
            var pUDFInfo = mdlHaUDFSrv.GetUDFInfo();
            if (pUDFInfo != null)
            {
                Hx_RunHelpEx(Handle, pUDFInfo.m_sHelpFile, 15, 125);
            }
        }

        /// <summary>
        /// Flashes the valve whose ID is in column 2 of the active row of the current tab, passing
        /// true as the last FlashUDFElement argument where the cell click passes false. An empty ID
        /// is ignored and any exception is swallowed.
        /// </summary>
        private void ZoomElmemnt()
        {
            var sID = "";
            try
            {
                var pspd = spd[sstab.SelectedIndex];
                pspd.Row = pspd.ActiveRow;
                pspd.Col = 2;
                sID = pspd.Text;
                if (sID.Length < 1)
                {
                    return;
                }

                FlashUDFElement(mdlHaUDFSrv.UDFElmType.UDFTypeValve, sID, true);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Writes both grids back to their tables, replacing every record: each table is emptied
        /// with Zap, then every grid row from 1 to MaxRows is appended. Column k goes to record
        /// field k - 1, the inverse of the InitControls layout. Returns false if a table cannot be
        /// opened or an exception occurs, and rows appended before a failure stay in the table. The
        /// finally block resets all table handles on every exit, including the early returns.
        /// </summary>
        private bool SaveData()
        {
            var functionReturnValue = false;
            functionReturnValue = false;

            XDBTable pTab = null;
            XDBTable pTab1 = null;
            XDBTable pTab2 = null;

            try
            {
                pTab1 = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve, -999, -999);
                if (pTab1 == null)
                {
                    return false;
                }

                pTab2 = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoISPValve, -999, -999);
                if (pTab2 == null)
                {
                    return false;
                }

                var i = 0;
                HnRecord pRec = new();

                for (short j = 0; j <= 1; j++)
                {
                    if (j == 0)
                    {
                        pTab = pTab1;
                    }
                    else
                    {
                        pTab = pTab2;
                    }

                    // Zap empties the table, so rows removed from the grid are also gone from the
                    // table after saving.
                    pTab.Zap();

                    // BlankRecord shapes pRec to this table's fields; the record is then reused
                    // for every row, with each column overwriting its field.
                    pTab.BlankRecord(pRec);

                    for (i = 1; i <= spd[j].MaxRows; i++)
                    {
                        var pspd = spd[j];

                        pspd.Row = i;
                        pspd.Col = 2;
                        CHaStrHandle.StrTrim(pspd.Value);

                        for (var k = 2; k <= pspd.MaxCols; k++)
                        {
                            pspd.Col = k;
                            // A logical field stores true when the combo shows index 0 (Yes).
                            if (pRec.Item(k - 1).m_nType == DBConst.XDBFieldType.FT_Logical)
                            {
                                pRec.Item(k - 1).Value = pspd.TypeComboBoxCurSel == 0;
                            }
                            else
                            {
                                pRec.Item(k - 1).Value = pspd.Value;
                            }
                        }

                        pTab.AppendRecord(pRec, true);
                        // Resets the flag column that spd_Change sets when a cell changes.
                        pspd.Col = 1;
                        pspd.Value = 0.ToString();
                    }
                }

                m_bDirty = false;

                functionReturnValue = true;
            }
            catch (System.Exception ex)
            {
                CMsgSrv.SysMsg(ex.ToString(), MsgType.MSG_EXCLAMATION, MsgPlace.MSG_BOX, MsgBoxStyle.ApplicationModal,
                    false,
                    true);
            }
            finally
            {
                pTab?.Reset();
                pTab = null;

                pTab1?.Reset();
                pTab1 = null;

                pTab2?.Reset();
                pTab2 = null;
            }

            return functionReturnValue;
        }

        public void cmdClose_Click(object eventSender, EventArgs eventArgs)
        {
            Close();
        }

        /// <summary>
        /// Asks to save only when m_bDirty is set. Yes saves and keeps the form open if saving
        /// fails, Cancel keeps it open, and No closes without saving. Starting from
        /// eventArgs.Cancel keeps any cancel that was already requested.
        /// </summary>
        private void frmValveAttribute_FormClosing(object eventSender, FormClosingEventArgs eventArgs)
        {
            var bCancel = eventArgs.Cancel;

            if (m_bDirty)
            {
                switch (Interaction.MsgBox(NorvaTix.HaUDFSrv.Properties.Resources.STR_VALVE_DATA_HAS_BEEN_CHANGED_DO_YOU_WANT, MsgBoxStyle.YesNoCancel,
                            NorvaTix.HaUDFSrv.Properties.Resources.STR_CONFIRMATION))
                {
                    case MsgBoxResult.No:
                        break;
                    case MsgBoxResult.Yes:
                        bCancel = !SaveData();
                        break;
                    case MsgBoxResult.Cancel:
                        bCancel = true;
                        break;
                }
            }

            eventArgs.Cancel = bCancel;
        }

        /// <summary>
        /// Shared by both grids: any cell change sets the dirty flag and writes 1 to the first
        /// sheet column of the changed row.
        /// </summary>
        private void spd_Change(object sender, FarPoint.Win.Spread.ChangeEventArgs e)
        {
            m_bDirty = true;
            ((FarPoint.Win.Spread.FpSpread)sender).ActiveSheet.Cells[e.Row, 0].Value = 1;
        }

        /// <summary>
        /// Shared by both grids: passes the text of the clicked cell to FlashUDFElement, with false
        /// as the last argument. Nothing happens on an empty sheet or an empty cell.
        /// </summary>
        private void spd_ClickEvent(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            var sID = "";
            var pspd = (FarPoint.Win.Spread.FpSpread)sender;
            if (pspd.ActiveSheet.Rows.Count == 0)
            {
                return;
            }

            sID = pspd.ActiveSheet.Cells[e.Row, e.Column].Text;
            if (sID.Length < 1)
            {
                return;
            }

            FlashUDFElement(mdlHaUDFSrv.UDFElmType.UDFTypeValve, sID, false);
        }

        /// <summary>
        /// Toolbar items without a Tag, which include the separators and two of the buttons, are
        /// ignored.
        /// </summary>
        public void tBar_ButtonClick(object eventSender, EventArgs eventArgs)
        {
            var sender = (ToolStripItem)eventSender;
            if (sender.Tag != null)
            {
                DoTask((string)sender.Tag);
            }
        }

        /// <summary>
        /// Block-edits the selection, starting at its first column. A RowCount of -1 is treated as
        /// all rows of the sheet; otherwise the range runs from Row to Row + RowCount - 1, so Row 3
        /// with RowCount 4 edits rows 3 to 6. Nothing happens without a block selection.
        /// </summary>
        private void BlockEditing()
        {
            var pspd = spd[sstab.SelectedIndex].fpspd;

            if (pspd.ActiveSheet.IsBlockSelected)
            {
                var pRange = pspd.ActiveSheet.GetSelection(0);
                if (pRange != null)
                {
                    if (pRange.RowCount >= 1 || pRange.RowCount == -1)
                    {
                        var startRow = pRange.Row;
                        var rowCount = pRange.RowCount;

                        if (pRange.RowCount == -1)
                        {
                            startRow = 0;
                            rowCount = pspd.ActiveSheet.RowCount;
                        }

                        if (FpSpreadWrap.BlockEdit(pspd, pRange.Column, startRow, startRow + rowCount - 1))
                        {
                            m_bDirty = true;
                        }
                    }
                }
            }
        }

        public void frmValveAttribute_Resize(object eventSender, EventArgs eventArgs)
        {
        }

        /// <summary>
        /// F1 uses fixed help arguments rather than the help file from the UDF info that LaunchHelp
        /// passes.
        /// </summary>
        public void frmValveAttribute_KeyUp(object eventSender, KeyEventArgs eventArgs)
        {
            if (eventArgs.KeyCode == Keys.F1)
            {
                Hx_RunHelp(Handle, 15, 5004);
            }
        }

        /// <summary>
        /// Adds a record with default values to both valve tables for each valve on the map layer
        /// that has none. It asks for confirmation, then saves the grids first so that no edits are
        /// lost when ReadData reloads them at the end. Feature access runs inside QueuedTask.Run,
        /// as ArcGIS Pro requires. Being async void, the call from DoTask returns at the first
        /// await.
        /// </summary>
        private async void AppendDefaultRecords()
        {
            if (!CHaEditingSrv.GetComfirmed(NorvaTix.HaUDFSrv.Properties.Resources.STR_ABOUT_TO_INSERT_DEFAULT_RECORDS_FOR))
            {
                return;
            }

            if (!SaveData())
            {
                return;
            }

            var pUDFInfo = mdlHaUDFSrv.GetUDFInfo();
            if (pUDFInfo == null)
            {
                return;
            }

            Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap == null)
            {
                return;
            }

            var e = await GetUDFLayer(pMap, UDFElmType.UDFTypeValve);
            FeatureLayer pFeatureLayer = (FeatureLayer)e;
            if (pFeatureLayer == null)
            {
                return;
            }

            RowCursor pFeatureCursor = null;
            FeatureClass pFeatureClass = null;
            Feature pFeature = null;

            XDBTable pTable = null;
            XDBTable pTableISP = null;
            XDBTable pTblSet = null;

            try
            {
                // Only the first feature is read here, to detect an empty layer; the cursor stays
                // open, and the loop below continues from this feature.
                await QueuedTask.Run(() =>
                {
                    pFeatureClass = pFeatureLayer.GetFeatureClass();
                    pFeatureCursor = pFeatureClass.Search(null, false);
                    pFeatureCursor.MoveNext();

                    pFeature = (Feature)pFeatureCursor.Current;
                });

                if (pFeature == null)
                {
                    CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_NO_VALVE_EXISTS_IN_THE_LAYER_SPECIFIED, MsgType.ERR_LONGLONG, MsgPlace.ERR_POPUP);
                    return;
                }

                // Valve options 1 and 2 limit the valves to those in a named selection set, opened
                // as the ANODE table under the project's SELECT folder. If that set cannot be
                // opened, the method ends.
                if (pUDFInfo.m_nValveOption == 1)
                {
                    pTblSet = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(Obvebex.Common.Core.CHaPrjSrv.GetPrjDBPath() + "\\SELECT\\" + pUDFInfo.m_sJunctionValveSelSet + "\\ANODE");

                    if (pTblSet == null)
                    {
                        return;
                    }
                }
                else if (pUDFInfo.m_nValveOption == 2)
                {
                    pTblSet = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(Obvebex.Common.Core.CHaPrjSrv.GetPrjDBPath() + "\\SELECT\\" + pUDFInfo.m_sControlValveSelSet + "\\ANODE");

                    if (pTblSet == null)
                    {
                        return;
                    }
                }

                string sFld = "";
                var nUDFFld = 0;

                // With a selection set, the ID is read from feature field index 2. Otherwise it
                // comes from the field named in m_sValveIDFld, and the method stops if that name
                // is empty or the field is not found.
                if (pUDFInfo.m_nValveOption == 1 || pUDFInfo.m_nValveOption == 2)
                {
                    nUDFFld = 2;
                }
                else
                {
                    sFld = pUDFInfo.m_sValveIDFld;

                    if (sFld.Length < 1)
                    {
                        CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_VALVE_ID_ASSOCIATED_FIELD_IS_EMPTY, MsgType.ERR_LONGLONG, MsgPlace.ERR_POPUP);
                        return;
                    }

                    var nFld = await Obvebex.Common.Core.CHaLayerSrv.FindField(pFeature, sFld);

                    if (nFld < 0)
                    {
                        return;
                    }

                    nUDFFld = nFld;
                }

                var sNodeID = "";
                pTable = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve, -999, -999);

                if (pTable == null)
                {
                    return;
                }

                pTableISP = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoISPValve, -999, -999);
                if (pTableISP == null)
                {
                    return;
                }

                var pInfo = GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve);

                var pInfoISP = GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo.TableInfoISPValve);

                HnRecord pRec = new();
                HnRecord pRecISP = new();

                // Each template record is blanked to its table's structure and filled with the
                // table defaults once. Inside the loop only field 1 changes, so every appended
                // record carries the same defaults.
                pTable.BlankRecord(pRec);
                pTableISP.BlankRecord(pRecISP);

                var bOk = false;

                if (pInfo != null)
                {
                    pInfo.FillDefaultValues(pRec);
                }

                if (pInfoISP != null)
                {
                    pInfoISP.FillDefaultValues(pRecISP);
                }

                await QueuedTask.Run(() =>
                {
                    // Walks the remaining features and ends when Current becomes null after
                    // MoveNext.
                    while (pFeature != null)
                    {
                        sNodeID = CHaStrHandle.StrTrim(pFeature[nUDFFld]);
                        bOk = sNodeID.Length > 0;
                        if (bOk)
                        {
                            if (pUDFInfo.m_nValveOption == 1 || pUDFInfo.m_nValveOption == 2)
                            {
                                // With a selection set, a valve is added only if its ID is found
                                // in that set.
                                bOk = pTblSet.RecSeek(sNodeID, 1);
                            }
                        }

                        if (bOk)
                        {
                            // REC_ALL also finds deleted records. A deleted record is recalled
                            // instead of appended, and a live record is left unchanged, so running
                            // the command again adds no duplicates.
                            if (pTable.RecSeek(sNodeID, DBConst.XDBRecAccept.REC_ALL))
                            {
                                if (pTable.IsRecDeleted())
                                {
                                    pTable.RecallRec();
                                }
                            }
                            else
                            {
                                pRec.Item(1).Value = sNodeID;
                                pTable.AppendRecord(pRec, true);
                            }

                            if (pTableISP.RecSeek(sNodeID, DBConst.XDBRecAccept.REC_ALL))
                            {
                                if (pTableISP.IsRecDeleted())
                                {
                                    pTableISP.RecallRec();
                                }
                            }
                            else
                            {
                                pRecISP.Item(1).Value = sNodeID;
                                pTableISP.AppendRecord(pRecISP, true);
                            }
                        }

                        pFeatureCursor.MoveNext();
                        pFeature = (Feature)pFeatureCursor.Current;
                    }
                });

                // Tables are reset before ReadData, which opens them itself. The finally block
                // resets them only if they are still set, so after these nulls it does nothing
                // more for them.
                pTable?.Reset();
                pTable = null;
                pTblSet?.Reset();
                pTblSet = null;
                pTableISP?.Reset();
                pTableISP = null;
                ReadData();

            }
            finally
            {
                // Disposes the cursor on every exit, including the early returns inside the try.
                pFeatureCursor?.Dispose();

                pTable?.Reset();
                pTable = null;
                pTblSet?.Reset();
                pTblSet = null;
                pTableISP?.Reset();
                pTableISP = null;
            }
        }

        public frmValveAttribute()
        {

            InitializeComponent();
        }

        protected override void Dispose(bool Disposing)
        {
            if (Disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(Disposing);
        }

        /// <summary>
        /// Designer layout: both grids share spd_Change and spd_ClickEvent, the toolbar button Tags
        /// supply the command names DoTask switches on, and KeyPreview lets the form's KeyUp see F1
        /// before the focused control does.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmValveAttribute));
            ToolTip1 = new System.Windows.Forms.ToolTip(components);
            sstab = new System.Windows.Forms.TabControl();
            _sstab_TabPage0 = new System.Windows.Forms.TabPage();
            fpSpread1 = new FarPoint.Win.Spread.FpSpread((FarPoint.Win.Spread.LegacyBehaviors)29);
            fpSpread1_Sheet1 = new FarPoint.Win.Spread.SheetView();
            _sstab_TabPage1 = new System.Windows.Forms.TabPage();
            fpSpread2 = new FarPoint.Win.Spread.FpSpread();
            fpSpread2_Sheet1 = new FarPoint.Win.Spread.SheetView();
            cmdClose = new System.Windows.Forms.Button();
            imglist = new System.Windows.Forms.ImageList(components);
            tBar = new System.Windows.Forms.ToolStrip();
            _tBar_Button1 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button2 = new System.Windows.Forms.ToolStripSeparator();
            _tBar_Button3 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button4 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button5 = new System.Windows.Forms.ToolStripSeparator();
            _tBar_Button6 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button7 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button8 = new System.Windows.Forms.ToolStripSeparator();
            _tBar_Button9 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button10 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button11 = new System.Windows.Forms.ToolStripSeparator();
            _tBar_Button12 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button13 = new System.Windows.Forms.ToolStripButton();
            _tBar_Button14 = new System.Windows.Forms.ToolStripSeparator();
            _tBar_Button15 = new System.Windows.Forms.ToolStripButton();
            sstab.SuspendLayout();
            _sstab_TabPage0.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)fpSpread1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)fpSpread1_Sheet1).BeginInit();
            _sstab_TabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)fpSpread2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)fpSpread2_Sheet1).BeginInit();
            tBar.SuspendLayout();
            SuspendLayout();
            //
            // sstab
            //
            sstab.Controls.Add(_sstab_TabPage0);
            sstab.Controls.Add(_sstab_TabPage1);
            resources.ApplyResources(sstab, "sstab");
            sstab.Name = "sstab";
            sstab.SelectedIndex = 0;
            //
            // _sstab_TabPage0
            //
            _sstab_TabPage0.Controls.Add(fpSpread1);
            resources.ApplyResources(_sstab_TabPage0, "_sstab_TabPage0");
            _sstab_TabPage0.Name = "_sstab_TabPage0";
            //
            // fpSpread1
            //
            resources.ApplyResources(fpSpread1, "fpSpread1");
            fpSpread1.Name = "fpSpread1";
            fpSpread1.RowHeaderAutoWidthMax = -1;
            fpSpread1.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { fpSpread1_Sheet1 });
            fpSpread1.Change += new FarPoint.Win.Spread.ChangeEventHandler(spd_Change);
            fpSpread1.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(spd_ClickEvent);
            //
            // fpSpread1_Sheet1
            //
            fpSpread1_Sheet1.Reset();
            fpSpread1_Sheet1.SheetName = "Sheet1";
            fpSpread1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            fpSpread1_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
            fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
            fpSpread1_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
            fpSpread1_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.DefaultStyle.Locked = false;
            fpSpread1_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.FilterBar.DefaultStyle.Locked = false;
            fpSpread1_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.FilterBarHeaderStyle.Locked = false;
            fpSpread1_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.RowHeader.DefaultStyle.Locked = false;
            fpSpread1_Sheet1.Rows.Default.Height = 33F;
            fpSpread1_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread1_Sheet1.SheetCornerStyle.Locked = false;
            fpSpread1_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            fpSpread1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            //
            // _sstab_TabPage1
            //
            _sstab_TabPage1.Controls.Add(fpSpread2);
            resources.ApplyResources(_sstab_TabPage1, "_sstab_TabPage1");
            _sstab_TabPage1.Name = "_sstab_TabPage1";
            //
            // fpSpread2
            //
            resources.ApplyResources(fpSpread2, "fpSpread2");
            fpSpread2.Name = "fpSpread2";
            fpSpread2.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { fpSpread2_Sheet1 });
            fpSpread2.Change += new FarPoint.Win.Spread.ChangeEventHandler(spd_Change);
            fpSpread2.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(spd_ClickEvent);
            //
            // fpSpread2_Sheet1
            //
            fpSpread2_Sheet1.Reset();
            fpSpread2_Sheet1.SheetName = "Sheet1";
            fpSpread2_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            fpSpread2_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
            fpSpread2_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
            fpSpread2_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
            fpSpread2_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.DefaultStyle.Locked = false;
            fpSpread2_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.FilterBar.DefaultStyle.Locked = false;
            fpSpread2_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.FilterBarHeaderStyle.Locked = false;
            fpSpread2_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.RowHeader.DefaultStyle.Locked = false;
            fpSpread2_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            fpSpread2_Sheet1.SheetCornerStyle.Locked = false;
            fpSpread2_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            fpSpread2_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            //
            // cmdClose
            //
            resources.ApplyResources(cmdClose, "cmdClose");
            cmdClose.BackColor = System.Drawing.SystemColors.Control;
            cmdClose.ForeColor = System.Drawing.SystemColors.ControlText;
            cmdClose.Name = "cmdClose";
            cmdClose.UseVisualStyleBackColor = false;
            cmdClose.Click += new System.EventHandler(cmdClose_Click);
            //
            // imglist
            //
            imglist.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            imglist.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imglist.ImageStream");
            imglist.TransparentColor = System.Drawing.Color.FromArgb(0, 128, 128);
            imglist.Images.SetKeyName(0, "");
            imglist.Images.SetKeyName(1, "");
            imglist.Images.SetKeyName(2, "");
            imglist.Images.SetKeyName(3, "");
            imglist.Images.SetKeyName(4, "");
            imglist.Images.SetKeyName(5, "");
            imglist.Images.SetKeyName(6, "");
            imglist.Images.SetKeyName(7, "");
            imglist.Images.SetKeyName(8, "");
            imglist.Images.SetKeyName(9, "");
            imglist.Images.SetKeyName(10, "");
            imglist.Images.SetKeyName(11, "");
            //
            // tBar
            //
            tBar.ImageList = imglist;
            tBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
            {
                _tBar_Button1, _tBar_Button2, _tBar_Button3, _tBar_Button4, _tBar_Button5,
                _tBar_Button6, _tBar_Button7, _tBar_Button8, _tBar_Button9, _tBar_Button10,
                _tBar_Button11, _tBar_Button12, _tBar_Button13, _tBar_Button14, _tBar_Button15
            });
            resources.ApplyResources(tBar, "tBar");
            tBar.Name = "tBar";
            //
            // _tBar_Button1
            //
            resources.ApplyResources(_tBar_Button1, "_tBar_Button1");
            _tBar_Button1.Name = "_tBar_Button1";
            _tBar_Button1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            _tBar_Button1.Tag = "Save";
            _tBar_Button1.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // _tBar_Button2
            //
            _tBar_Button2.Name = "_tBar_Button2";
            resources.ApplyResources(_tBar_Button2, "_tBar_Button2");
            _tBar_Button2.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // _tBar_Button3
            //
            resources.ApplyResources(_tBar_Button3, "_tBar_Button3");
            _tBar_Button3.Name = "_tBar_Button3";
            _tBar_Button3.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            _tBar_Button3.Tag = "Ascending";
            _tBar_Button3.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // _tBar_Button4
            //
            resources.ApplyResources(_tBar_Button4, "_tBar_Button4");
            _tBar_Button4.Name = "_tBar_Button4";
            _tBar_Button4.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            _tBar_Button4.Tag = "Descending";
            _tBar_Button4.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // _tBar_Button5
            //
            _tBar_Button5.Name = "_tBar_Button5";
            resources.ApplyResources(_tBar_Button5, "_tBar_Button5");
            _tBar_Button5.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // _tBar_Button6
            //
            resources.ApplyResources(_tBar_Button6, "_tBar_Button6");
            _tBar_Button6.Name = "_tBar_Button6";
            _tBar_Button6.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            _tBar_Button6.Tag = "AppendDefault";
            _tBar_Button6.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // _tBar_Button7
            //
            resources.ApplyResources(_tBar_Button7, "_tBar_Button7");
            _tBar_Button7.Name = "_tBar_Button7";
            _tBar_Button7.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            _tBar_Button7.Tag = "BlockEditing";
            _tBar_Button7.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // _tBar_Button8
            //
            _tBar_Button8.Name = "_tBar_Button8";
            resources.ApplyResources(_tBar_Button8, "_tBar_Button8");
            _tBar_Button8.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // _tBar_Button9
            //
            resources.ApplyResources(_tBar_Button9, "_tBar_Button9");
            _tBar_Button9.Name = "_tBar_Button9";
            _tBar_Button9.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            _tBar_Button9.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // _tBar_Button10
            //
            resources.ApplyResources(_tBar_Button10, "_tBar_Button10");
            _tBar_Button10.Name = "_tBar_Button10";
            _tBar_Button10.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            _tBar_Button10.Tag = "Delete";
            _tBar_Button10.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // _tBar_Button11
            //
            _tBar_Button11.Name = "_tBar_Button11";
            resources.ApplyResources(_tBar_Button11, "_tBar_Button11");
            _tBar_Button11.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // _tBar_Button12
            //
            resources.ApplyResources(_tBar_Button12, "_tBar_Button12");
            _tBar_Button12.Name = "_tBar_Button12";
            _tBar_Button12.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            _tBar_Button12.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // _tBar_Button13
            //
            resources.ApplyResources(_tBar_Button13, "_tBar_Button13");
            _tBar_Button13.Name = "_tBar_Button13";
            _tBar_Button13.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            _tBar_Button13.Tag = "ZoomElm";
            _tBar_Button13.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // _tBar_Button14
            //
            _tBar_Button14.Name = "_tBar_Button14";
            resources.ApplyResources(_tBar_Button14, "_tBar_Button14");
            _tBar_Button14.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // _tBar_Button15
            //
            resources.ApplyResources(_tBar_Button15, "_tBar_Button15");
            _tBar_Button15.Name = "_tBar_Button15";
            _tBar_Button15.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            _tBar_Button15.Tag = "Help";
            _tBar_Button15.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // frmValveAttribute
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Control;
            Controls.Add(sstab);
            Controls.Add(cmdClose);
            Controls.Add(tBar);
            KeyPreview = true;
            Name = "frmValveAttribute";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(frmValveAttribute_FormClosing);
            KeyUp += new System.Windows.Forms.KeyEventHandler(frmValveAttribute_KeyUp);
            Resize += new System.EventHandler(frmValveAttribute_Resize);
            sstab.ResumeLayout(false);
            _sstab_TabPage0.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)fpSpread1).EndInit();
            ((System.ComponentModel.ISupportInitialize)fpSpread1_Sheet1).EndInit();
            _sstab_TabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)fpSpread2).EndInit();
            ((System.ComponentModel.ISupportInitialize)fpSpread2_Sheet1).EndInit();
            tBar.ResumeLayout(false);
            tBar.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
