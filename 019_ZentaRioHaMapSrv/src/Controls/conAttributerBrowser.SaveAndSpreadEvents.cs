/*
 * Edits element attributes in six FarPoint spreads, one per element type: index 0 junction, 1
 * pipe, 2 pump, 3 tank, 4 valve and 5 opermeas, per the case labels. Each spread is split into
 * sections, and the first row of each section is kept in m_nSectionStartIndex[spread, section].
 * ReadDefaultElm fills a spread from default records in the XDB table service, and ReadOutput adds
 * simulation output below the attribute rows through the HxDll native calls. Edits in column 1 set
 * per-section flags in m_bSectionDirty. SaveSpd then saves only the dirty sections, in the order
 * 0, 2, 1, and clears the flags. Combo changes in a spread's first adjustment row lock or unlock
 * the rows that depend on it.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;

namespace ZentaRio.HaMapSrv.Controls
{
    public partial class conAttributerBrowser : UserControl
    {
        /// <summary>
        /// Shows the default record of one element type in its spread, after hiding all six
        /// spreads. Sections are addressed through m_nSectionStartIndex: index 0 is the header
        /// section, index 1 is the adjustment table nAdjTab, and index 2 is the table nIdTab, whose
        /// field 2 is the ID. When bBlank is true, every field from index 2 up is flagged m_bBlank
        /// before the values are read. Any exception is reported through CMsgSrv.SysMsg instead of
        /// being thrown, so the spreads can be left part-filled and hidden.
        /// </summary>
        public void ReadDefaultElm(int nElmType, bool bBlank)
        {
            var utilSrv = new CHaStrHandle();
            try
            {
                int nIdTab = 0;
                int nAdjTab = 0;
                int nSpdIndex = 0;
                int nFieldIndex;
                // Hides spreads 0–5 and disables toolbar items 1–6, so the toolbar index is always
                // the spread index plus one.
                for (nFieldIndex = 0; nFieldIndex <= 5; nFieldIndex++)
                {
                    spdEdit[nFieldIndex].Visible = false;
                    tbrEdit.Items[nFieldIndex + 1].Visible = false;
                    tbrEdit.Items[nFieldIndex + 1].Enabled = false;
                }

                cmbHistory.SelectedIndex = -1;
                // Surge toolbar items from index 3 onward are disabled, and any that are
                // ToolStripButtons are unchecked. Items 0–2 keep their state.
                for (nFieldIndex = 3; nFieldIndex < tbarSurge.Items.Count; nFieldIndex++)
                {
                    tbarSurge.Items[nFieldIndex].Enabled = false;
                    if (typeof(ToolStripButton) == tbarSurge.Items[nFieldIndex].GetType())
                    {
                        ((ToolStripButton)tbarSurge.Items[nFieldIndex]).Checked = false;
                    }
                }

                // Maps the element type to its ID table, its adjustment table and its spread. The
                // spread index always equals nElmType. Any type outside 0–5 returns early, leaving
                // every spread hidden.
                switch (nElmType)
                {
                    case 0: // junction
                        {
                            nIdTab = 35;
                            nAdjTab = 16;
                            nSpdIndex = 0;
                            break;
                        }

                    case 1: // pipe
                        {
                            nIdTab = 101;
                            nAdjTab = 102;
                            nSpdIndex = 1;
                            break;
                        }

                    case 2: // pump
                        {
                            nIdTab = 85;
                            nAdjTab = 86;
                            nSpdIndex = 2;
                            break;
                        }

                    case 3: // tank
                        {
                            nIdTab = 74;
                            nAdjTab = 75;
                            nSpdIndex = 3;
                            break;
                        }

                    case 4: // valve
                        {
                            nIdTab = 106;
                            nAdjTab = 107;
                            nSpdIndex = 4;
                            break;
                        }

                    case 5: // opermeas
                        {
                            nIdTab = 63;
                            nAdjTab = 66;
                            nSpdIndex = 5;
                            break;
                        }

                    default:
                        {
                            return;
                        }
                }

                {
                    // Column 1 holds the values. Row 0 gets a text marker in place of an element
                    // ID, and the two rows after the header-section start are cleared.
                    var withBlock = spdEdit[nSpdIndex];
                    int nCol = 1;
                    int nRow = 0;

                    // dynamic section
                    withBlock.ActiveSheet.Cells[nRow, nCol].Text = "*Default*";
                    nRow = m_nSectionStartIndex[nSpdIndex, 0] + 1;
                    withBlock.ActiveSheet.Cells[nRow, nCol].Text = "";
                    nRow = m_nSectionStartIndex[nSpdIndex, 0] + 2;
                    withBlock.ActiveSheet.Cells[nRow, nCol].Text = "";

                    // adjustment section
                    {
                        var withBlock1 = Obvebex.Common.Core.CHaXDBSrv.Instance.TableInfo(nAdjTab);
                        var recAdj = withBlock1.GetDefaultRec();
                        if (bBlank == true)
                        {
                            {
                                var withBlock2 = recAdj;
                                // Flags each field from 2 through Count, inclusive, as blank.
                                // Fields 0 and 1 are never written to the grid.
                                for (nFieldIndex = 2; nFieldIndex <= withBlock2.Count; nFieldIndex++)
                                    withBlock2.Item(nFieldIndex).m_bBlank = true;
                            }
                        }

                        // Adjustment field n goes to row start1 + n - 1, so field 2 sits right
                        // under the section start. For example, with start1 = 10, field 2 lands on
                        // row 11 and field 5 on row 14.
                        for (nFieldIndex = 2; nFieldIndex <= withBlock1.m_nTotalFields; nFieldIndex++)
                        {
                            nRow = m_nSectionStartIndex[nSpdIndex, 1] + nFieldIndex - 1;
                            var field = recAdj.Item(nFieldIndex);
                            string Itemdata;
                            if (field.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_BOOL)
                            {
                                // Booleans are shown through a two-item combo: true selects index
                                // 0 and false selects index 1. SaveElmRec reverses this mapping.
                                SetSpdComboCurSel(withBlock, nRow, nCol, Convert.ToBoolean(field.Value) ? 0 : 1);
                            }
                            else if (field.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_STRING)
                            {
                                // For strings, directly assign the value
                                if (!withBlock1.ItemEx(nFieldIndex).m_bComboType)
                                {
                                    withBlock.ActiveSheet.Cells[nRow, nCol].Text = Convert.ToString(field.Value);
                                }
                                else
                                {
                                    // For combo-type string fields, the stored value is read
                                    // through ToInt32 and used as the combo index.
                                    SetSpdComboCurSel(withBlock, nRow, nCol, field.ToInt32);
                                }
                            }
                            else if (field.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_TABLELKP)
                            {
                                // For lookup tables, read the original value (could be ID or Name) and try to select it in the combo box
                                if (withBlock1.ItemEx(nFieldIndex).m_nLookUpFlag == Obvebex.DataAccess.DBConst.DBFieldLookUpFlag.XDB_BYTEXTFIXED || withBlock1.ItemEx(nFieldIndex).m_nLookUpFlag == Obvebex.DataAccess.DBConst.DBFieldLookUpFlag.XDB_BYTEXTCHANGE)
                                {
                                    // First read the original value (could be ID or Name)
                                    Itemdata = CHaStrHandle.StrTrim(field.Value);
                                    // Reset the current selection of the combo box to the first item
                                    SetSpdComboCurSel(withBlock, nRow, nCol, 0);
                                    // Select the value that matches the original value (could be ID or Name) in the combo box
                                    SelectComboStr(withBlock, nRow, nCol, Itemdata);
                                }
                                else
                                {
                                    // For other lookup tables, assign directly
                                    withBlock.ActiveSheet.Cells[nRow, nCol].Text = Convert.ToString(field.Value);
                                }
                            }
                            else
                            {
                                withBlock.ActiveSheet.Cells[nRow, nCol].Text = Convert.ToString(field.Value);
                            }
                        }
                    }

                    // dynamic section
                    {
                        var withBlock3 = Obvebex.Common.Core.CHaXDBSrv.Instance.TableInfo(nIdTab);
                        var recDyn = withBlock3.GetDefaultRec();
                        if (bBlank == true)
                        {
                            {
                                var withBlock4 = recDyn;
                                for (nFieldIndex = 2; nFieldIndex <= withBlock4.Count; nFieldIndex++)
                                    withBlock4.Item(nFieldIndex).m_bBlank = true;
                            }
                        }

                        // Field 2 of the ID table is the element ID. It is right-trimmed and
                        // written to row 1, which spdEdit_Change and SaveElmRec treat as part of
                        // section 2.
                        string sID = Microsoft.VisualBasic.Strings.RTrim(Convert.ToString(recDyn.Item(2).Value));
                        nRow = 1;
                        withBlock.ActiveSheet.Cells[nRow, nCol].Text = sID;

                        for (nFieldIndex = 3; nFieldIndex <= withBlock3.m_nTotalFields; nFieldIndex++)
                        {
                            // Fields of the ID table start at 3 and go to row start2 + n - 2. With
                            // start2 = 20, field 3 lands on row 21.
                            nRow = m_nSectionStartIndex[nSpdIndex, 2] + nFieldIndex - 2;
                            var field = recDyn.Item(nFieldIndex);
                            if (field.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_BOOL)
                            {
                                SetSpdComboCurSel(withBlock, nRow, nCol, Convert.ToBoolean(field.Value) ? 0 : 1);
                            }
                            else if (field.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_STRING)
                            {
                                if (withBlock3.ItemEx(nFieldIndex).m_bComboType)
                                {
                                    // Combo-type strings are stored as the cell Value, as the
                                    // string form of Str2Lng's result, rather than as Text.
                                    withBlock.ActiveSheet.Cells[nRow, nCol].Value = utilSrv.Str2Lng(Convert.ToString(field.Value)).ToString();
                                }
                                else
                                {
                                    withBlock.ActiveSheet.Cells[nRow, nCol].Text = Convert.ToString(field.Value);
                                }
                            }
                            else if (field.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_TABLELKP)
                            {
                                withBlock.ActiveSheet.Cells[nRow, nCol].Text = CHaStrHandle.StrTrim(field.Value);
                            }
                            else
                            {
                                withBlock.ActiveSheet.Cells[nRow, nCol].Text = Convert.ToString(field.Value);
                            }
                        }

                        // Cuts the sheet back to the end of the attribute rows, dropping any
                        // output rows left from an earlier ReadOutput. The header rows are then
                        // locked before the spread is shown.
                        withBlock.ActiveSheet.RowCount = m_nSectionStartIndex[nSpdIndex, 3] + 1;
                        UpdateSpdEditStatus(nSpdIndex, true);
                        withBlock.Visible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Obvebex.Common.Core.CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.MT_ERROR, CHaMsgInfo.MsgPlace.MP_FILE_INTER, MsgBoxStyle.Information, false, true, "");
            }
        }
        /// <summary>
        /// Reloads output for the first visible spread, searched in index order. If no spread is
        /// visible, it does nothing.
        /// </summary>
        public void RefreshOutput()
        {
            int nType = -1;
            for (int i = 0; i <= 5; i++)
            {
                if (spdEdit[i].Visible)
                {
                    nType = i;
                    break;
                }
            }

            if (nType < 0)
            {
                return;
            }

            // The ID is read from row 0, column 1. The spread index is passed as both element type
            // and spread, since the two match by construction.
            string sID = CHaStrHandle.StrTrim(spdEdit[nType].ActiveSheet.Cells[0, 1].Text);
            ReadOutput(nType, sID, nType);
        }

        /// <summary>
        /// Appends the simulation output fields of one element below row start3, as static
        /// name/value rows. It records the end of the output in m_nSectionStartIndex[spread, 4].
        /// Errors are reported through CMsgSrv.SysMsg, not thrown.
        /// </summary>
        private void ReadOutput(int nElmType, string sID, int nSpdIndex)
        {
            try
            {
                int nTotalFields = 0;
                // Asks HxDll to load the element's data at the current output time index. Only
                // when that call returns a true HxDll bool is the field count read, so a failed
                // lookup leaves nTotalFields at 0.
                if ((HxDll.IsHxfBool(HxDll.Hx_SetElementDataByID(nElmType, sID, CHaOutputControl.Instance.GetOutputTimeIndex(), true, true))))
                {
                    nTotalFields = HxDll.Hx_GetElementDataFieldCount();
                }

                int nIndex;
                bool bOverLine;
                int lRow;
                {
                    var withBlock = spdEdit[nSpdIndex];
                    int lViewRow;
                    int lActiveRow;
                    int lActiveCol;
                    // The viewport top row and the active cell are captured here, so they can be
                    // restored after the row count changes.
                    lViewRow = withBlock.GetViewportTopRow(0);
                    lActiveRow = withBlock.ActiveSheet.ActiveRow.Index;
                    lActiveCol = withBlock.ActiveSheet.ActiveColumn.Index;
                    if (nTotalFields < 1)
                    {
                        // With no output fields, only the attribute rows stay, and section 4
                        // starts right after them. The return happens before the saved view is
                        // restored.
                        withBlock.ActiveSheet.RowCount = m_nSectionStartIndex[nSpdIndex, 3] + 1;
                        m_nSectionStartIndex[nSpdIndex, 4] = m_nSectionStartIndex[nSpdIndex, 3] + 1;
                        return;
                    }

                    // The sheet is first cut back to start3 + 1 rows and then grown by
                    // nTotalFields. For example, start3 = 30 with 5 fields gives rows 31–35,
                    // RowCount 36, and section 4 starting at 36.
                    withBlock.ActiveSheet.RowCount = m_nSectionStartIndex[nSpdIndex, 3] + 1;
                    withBlock.ActiveSheet.RowCount = m_nSectionStartIndex[nSpdIndex, 3] + nTotalFields + 1;
                    m_nSectionStartIndex[nSpdIndex, 4] = m_nSectionStartIndex[nSpdIndex, 3] + 1 + nTotalFields;
                    for (nIndex = 0; nIndex <= nTotalFields - 1; nIndex++)
                    {
                        lRow = m_nSectionStartIndex[nSpdIndex, 3] + 1 + nIndex;
                        int lCol = 0;
                        var celltypeName = new TextCellType();
                        celltypeName.Static = true;
                        withBlock.ActiveSheet.Cells[lRow, lCol].CellType = celltypeName;
                        // Field tags and values come from native memory as ANSI strings, fetched
                        // by the field's position.
                        string fieldName = Marshal.PtrToStringAnsi(HxDll.Hx_GetElementDataFieldTag(nIndex));
                        withBlock.ActiveSheet.Cells[lRow, lCol].Text = fieldName;
                        bOverLine = false;
                        // bold total flow
                        if (fieldName == "Total Flow")
                        {
                            bOverLine = true;
                            // This style is set on the spread control's Font property.
                            withBlock.Font = new Font(withBlock.Font, FontStyle.Bold);
                        }

                        lCol = 1;
                        celltypeName = new TextCellType();
                        celltypeName.MaxLength = 100;
                        celltypeName.Static = true;
                        withBlock.ActiveSheet.Cells[lRow, lCol].CellType = celltypeName;
                        withBlock.ActiveSheet.Cells[lRow, lCol].ForeColor = Color.Blue;
                        var fValue = Marshal.PtrToStringAnsi(HxDll.Hx_GetElementDataFieldValue(nIndex));
                        withBlock.ActiveSheet.Cells[lRow, lCol].Text = fValue;
                        if (bOverLine)
                        {
                            withBlock.Font = new Font(withBlock.Font, FontStyle.Bold);
                        }
                    }

                    // The saved top row and active cell are restored only while the sheet still
                    // has at least that many rows. The active cell is reset only when it was in
                    // column 0 or 1.
                    if (withBlock.ActiveSheet.RowCount >= lViewRow)
                    {
                        withBlock.SetViewportTopRow(0, lViewRow);
                    }

                    if (withBlock.ActiveSheet.RowCount >= lActiveRow)
                    {
                        if (lActiveCol == 0 || lActiveCol == 1)
                        {
                            withBlock.ActiveSheet.SetActiveCell(lActiveRow, lActiveCol);
                        }
                    }

                    // Every row is set to 1.1 times the preferred height of row 0, truncated to an
                    // int. A preferred height of 20 gives 22.
                    withBlock.ActiveSheet.SetMultipleRowHeights(0, withBlock.ActiveSheet.RowCount, (int)(withBlock.ActiveSheet.Rows[0].GetPreferredHeight() * 1.1));
                }
            }
            catch (Exception ex)
            {
                Obvebex.Common.Core.CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.MT_ERROR, CHaMsgInfo.MsgPlace.MP_FILE_INTER, MsgBoxStyle.Information, false, true, "");
            }
        }

        /// <summary>
        /// Moves sItem to the top of cmbHistory. If sItem is already the first entry, nothing
        /// changes.
        /// </summary>
        private void UpdateToHistory(string sItem, bool bSetFirst)
        {
            int nTotal = cmbHistory.Items.Count;
            int nIndex;
            bool bFromList = false;
            if (nTotal > 0 && sItem == cmbHistory.GetItemText(cmbHistory.Items[0]))
            {
                return; // same as last time
            }

            // The duplicate scan runs only when there are at least two entries. A single entry
            // that differs from sItem was already ruled out by the check above.
            if (nTotal > 1)
            {
                var lstSame = new List<object>();
                for (nIndex = 0; nIndex <= nTotal - 1; nIndex++)
                {
                    if (sItem == cmbHistory.Items[nIndex].ToString())
                    {
                        lstSame.Add(cmbHistory.Items[nIndex]);
                        bFromList = true;
                    }
                }
            }

            if (bFromList == false)
            {
                cmbHistory.Items.Insert(0, sItem);
            }
            else
            {
                // For an existing entry, the first occurrence is removed and sItem is inserted
                // again at index 0.
                int nStart = cmbHistory.Items.IndexOf(sItem);
                cmbHistory.Items.RemoveAt(nStart);
                cmbHistory.Items.Insert(0, sItem);
            }

            if (bSetFirst)
            {
                cmbHistory.SelectedIndex = 0;
            }

            // nTotal is the count taken before the insert. For example, 51 entries plus a new item
            // gives 52, and the entry at index 50 is removed.
            if (nTotal > 50)
            {
                cmbHistory.Items.RemoveAt(nTotal - 1);
            }
        }

        /// <summary>
        /// Copies spread values into the in-memory default record of the table behind this tab and
        /// section. GetTableInfoIndex must return a positive index, and the table and default
        /// record must exist; otherwise it returns false.
        /// </summary>
        private bool SaveElmAsDefaultEx(int nTabIndex, int nSectionIndex)
        {
            bool rtnSaveElm = false;
            rtnSaveElm = false;
            int nInfoIndex = GetTableInfoIndex(nTabIndex, nSectionIndex);
            if (nInfoIndex <= 0)
            {
                return rtnSaveElm;
            }

            HnTableInfo tableInfo;
            HnRecord record;
            tableInfo = Obvebex.Common.Core.CHaXDBSrv.Instance.TableInfo(nInfoIndex);
            if (tableInfo is null)
            {
                return rtnSaveElm;
            }

            record = tableInfo.GetDefaultRec();
            if (record is null)
            {
                return rtnSaveElm;
            }

            // The result is SaveElmRec's return value. Exceptions from reading the cells are not
            // caught here.
            rtnSaveElm = SaveElmRec(record, nInfoIndex, nTabIndex, nSectionIndex);
            return rtnSaveElm;
        }

        /// <summary>
        /// Saves one section of the element sID. It checks the same table index and table info as
        /// the default save, then awaits AdSaveElmRec with the tab, section and ID.
        /// </summary>
        public async Task<bool> SaveElmEx(string sID, int nTabIndex, int nSectionIndex)
        {
            bool rtnSaveElm = false;
            rtnSaveElm = false;
            int nInfoIndex = GetTableInfoIndex(nTabIndex, nSectionIndex);
            if (nInfoIndex <= 0)
            {
                return rtnSaveElm;
            }

            var tableInfo = Obvebex.Common.Core.CHaXDBSrv.Instance.TableInfo(nInfoIndex);
            if (tableInfo is null)
            {
                return rtnSaveElm;
            }

            rtnSaveElm = await AdSaveElmRec(nTabIndex, nSectionIndex, sID);
            return rtnSaveElm;
        }

        /// <summary>
        /// Writes each field from 2 upward of table nTableInfo into oRec from column 1 of spread
        /// nTabIndex. It uses the same row layout ReadDefaultElm fills, and it always returns true
        /// once the loop ends.
        /// </summary>
        private bool SaveElmRec(HnRecord oRec, int nTableInfo, int nTabIndex, int nSectionIndex)
        {
            int nIndex;
            HnTableInfo tableInfo;
            HnFieldInfoEx fieldInfo;
            var utilSrv = new CHaStrHandle();
            tableInfo = Obvebex.Common.Core.CHaXDBSrv.Instance.TableInfo(nTableInfo);
            for (nIndex = 2; nIndex <= tableInfo.m_nTotalFields; nIndex++)
            {
                int nSelected;
                int nCol;
                int nRow;
                var withBlock = spdEdit[nTabIndex];
                nCol = 1;
                // In section 2, field 2 is the ID in row 1 and later fields are at start + n - 2.
                // In other sections, field n is at start + n - 1.
                if (nIndex == 2 && nSectionIndex == 2)
                {
                    nRow = 1;
                }
                else if (nSectionIndex == 2)
                {
                    nRow = m_nSectionStartIndex[nTabIndex, nSectionIndex] + nIndex - 2;
                }
                else
                {
                    nRow = m_nSectionStartIndex[nTabIndex, nSectionIndex] + nIndex - 1;
                }

                fieldInfo = tableInfo.ItemEx(nIndex);
                // The lookup flag is tested before the field type, so a lookup field is saved by
                // its lookup rule whatever its stored type.
                if (fieldInfo.m_nLookUpFlag == Obvebex.DataAccess.DBConst.DBFieldLookUpFlag.XDB_BYBOOL)
                {
                    nSelected = GetSpdComboCurSel(withBlock, nRow, nCol);
                    // Combo index 0 becomes "TRUE" and any other index becomes "FALSE", the
                    // reverse of how ReadDefaultElm displays booleans.
                    oRec.Item(nIndex).Value = nSelected == 0 ? "TRUE" : "FALSE";
                }
                else if (fieldInfo.m_nLookUpFlag == Obvebex.DataAccess.DBConst.DBFieldLookUpFlag.XDB_BYTABLEFIXED)
                {
                    nSelected = GetSpdComboCurSel(withBlock, nRow, nCol);
                    oRec.Item(nIndex).Value = nSelected;
                }
                else if (fieldInfo.m_nLookUpFlag == Obvebex.DataAccess.DBConst.DBFieldLookUpFlag.XDB_BYTEXTFIXED || fieldInfo.m_nLookUpFlag == Obvebex.DataAccess.DBConst.DBFieldLookUpFlag.XDB_BYTEXTCHANGE)
                {
                    // Only the text before the first comma is kept, in upper case. For example,
                    // "p1,Main" is saved as "P1".
                    oRec.Item(nIndex).Value = Strings.UCase(utilSrv.GetFirstToken(withBlock.ActiveSheet.Cells[nRow, nCol].Text, ","));
                }
                else if (oRec.Item(nIndex).m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_BOOL)
                {
                    nSelected = GetSpdComboCurSel(withBlock, nRow, nCol);
                    oRec.Item(nIndex).Value = nSelected == 0 ? "TRUE" : "FALSE";
                }
                else if (oRec.Item(nIndex).m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_REAL)
                {
                    oRec.Item(nIndex).Value = withBlock.ActiveSheet.Cells[nRow, nCol].Value;
                }
                else if (oRec.Item(nIndex).m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_TIME)
                {
                    if (withBlock.ActiveSheet.Cells[nRow, nCol].Text != "")
                    {
                        // A non-empty time cell must hold a DateTime Value. It is stored as
                        // yyyyMMdd, and an empty cell stores an empty string.
                        oRec.Item(nIndex).Value = ((DateTime)withBlock.ActiveSheet.Cells[nRow, nCol].Value).ToString("yyyyMMdd");
                    }
                    else
                    {
                        oRec.Item(nIndex).Value = "";
                    }
                }
                else
                {
                    oRec.Item(nIndex).Value = CHaStrHandle.StrTrim(withBlock.ActiveSheet.Cells[nRow, nCol].Text);
                }
            }

            return true;
        }

        /// <summary>
        /// Lets the user pick an element type, and optionally a blank record, in frmElmSelector,
        /// then loads that type's default record. Nothing happens if Init fails or the dialog is
        /// not confirmed.
        /// </summary>
        private void OpenDefaultRecord()
        {
            int nType;
            bool bBlank;
            var frmList = new frmElmSelector();
            frmList.m_nElmType = GetActiveElmType();
            if (!frmList.Init())
            {
                return;
            }

            frmList.ShowDialog();
            if (!frmList.m_bOk)
            {
                return;
            }

            nType = frmList.m_nElmType; // 0-jun, 1-pipe, 2-pump, 3-tank, 4-valve
            bBlank = frmList.m_bBlank;
            ReadDefaultElm(nType, bBlank);
        }

        /// <summary>
        /// Saves the active spread into the default records. Section 2 is saved first, and section
        /// 1 is saved only if section 2 succeeds. Section 0 is not saved here. It returns false
        /// when there is no active element type.
        /// </summary>
        private bool SaveSpdAsDefault()
        {
            bool rtnSaveBtn = false;
            rtnSaveBtn = false;
            int nType = GetActiveElmType();
            if (nType < 0)
            {
                return rtnSaveBtn;
            }

            bool bRet = true;
            if (bRet == true)
            {
                // Moves the active cell before reading the grid, so a value still being typed
                // reaches the cell first.
                MoveActiveCell(nType);
                bRet = SaveElmAsDefaultEx(nType, 2);
                if (bRet == true)
                {
                    bRet = SaveElmAsDefaultEx(nType, 1);
                }
            }

            rtnSaveBtn = bRet;
            return rtnSaveBtn;
        }

        /// <summary>
        /// When the active cell is in the value column, it is moved to column 0 of the same row and
        /// back. This ends any edit in progress, and the viewport top row is restored afterwards so
        /// the view does not scroll.
        /// </summary>
        private void MoveActiveCell(int nSpdIndex)
        {
            int nRow = 0;
            int nCol = 0;
            int lTopRow = 0;
            var withBlock = spdEdit[(short)nSpdIndex];
            nCol = withBlock.ActiveSheet.ActiveColumn.Index;
            lTopRow = withBlock.GetViewportTopRow(0);
            if (nCol == 1) // if in the value cell 
            {
                nRow = withBlock.ActiveSheet.ActiveRow.Index;
                withBlock.ActiveSheet.SetActiveCell(nRow, 0);
                withBlock.ActiveSheet.SetActiveCell(nRow, nCol);
                withBlock.SetViewportTopRow(0, lTopRow);
            }
        }

        // save the rec if required
        public async Task SaveChange()
        {
            await SaveSpd(true);
        }

        /// <summary>
        /// Saves the dirty sections of the map's active element. When bForceSave is false, the save
        /// happens only if the SV_B_UPDATEELM system flag is set, and it returns true when the flag
        /// is off.
        /// </summary>
        public async Task<bool> SaveSpd(bool bForceSave)
        {
            bool bSaveData;
            int nType;
            bool bCont = false;
            string sID = "";
            if (bForceSave)
            {
                bSaveData = true;
            }
            else
            {
                bSaveData = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysBool(GlobalEnum.EMSystemVarType.SV_B_UPDATEELM);
            }

            if (bSaveData == false)
            {
                return true;
            }

            var actElm = CHaMapSrv.Instance.ActiveElement;
            bCont = true;
            // With no active element or no shape, bCont stays true and nothing is saved. An
            // unknown element type (-1) or an empty ID returns false.
            if (actElm is object && actElm.m_oShape is object)
            {
                nType = ZentaRio.HaServices.CHaModelSrv.Instance.IDType2ElmType(actElm.m_nType);
                bCont = nType > -1;
                if (bCont)
                {
                    sID = actElm.m_sID;
                    bCont = sID.Length > 0;
                }

                if (bCont)
                {
                    MoveActiveCell(nType); // in case that on editing
                    bCont = await SaveElm(sID, nType);
                }
            }

            return bCont;
        }

        /// <summary>
        /// Saves dirty sections in the order 0, 2, 1. Each later save runs only if the earlier ones
        /// succeeded.
        /// </summary>
        private async Task<bool> SaveElm(string sID, int nSpdIndex)
        {
            bool bRet = true;
            if (m_bSectionDirty[nSpdIndex, 0]) // dynamic sec
            {
                bRet = await SaveElmEx(sID, nSpdIndex, 0);
            }

            if (bRet && m_bSectionDirty[nSpdIndex, 2]) // attributes section
            {
                bRet = await SaveElmEx(sID, nSpdIndex, 2);
            }

            if (bRet && m_bSectionDirty[nSpdIndex, 1]) // adjustment sec
            {
                bRet = await SaveElmEx(sID, nSpdIndex, 1);
            }

            // All three dirty flags are cleared whether or not the saves succeeded.
            m_bSectionDirty[nSpdIndex, 0] = false;
            m_bSectionDirty[nSpdIndex, 2] = false;
            m_bSectionDirty[nSpdIndex, 1] = false;
            return bRet;
        }

        private void UpdateToolBar(bool bIsNode)
        {
        }

        /// <summary>
        /// Locks or unlocks the two rows after the start of section 0. For spread 5, the
        /// section-start row itself is also set.
        /// </summary>
        private void UpdateSpdEditStatus(int nSpdIndex, bool bLock)
        {
            var withBlock = spdEdit[nSpdIndex];
            int nRow = m_nSectionStartIndex[nSpdIndex, 0] + 1;
            withBlock.ActiveSheet.Rows[nRow].Locked = bLock;
            nRow = m_nSectionStartIndex[nSpdIndex, 0] + 2;
            withBlock.ActiveSheet.Rows[nRow].Locked = bLock;
            if (nSpdIndex == 5)
            {
                // locked no ID
                nRow = m_nSectionStartIndex[nSpdIndex, 0];
                withBlock.ActiveSheet.Rows[nRow].Locked = bLock;
            }
        }

        /// <summary>
        /// Marks a section dirty when its value column changes. The ranges exclude the
        /// section-start rows, so a change on a start row sets only m_bDirty. For example, with
        /// start0 = 2 and start1 = 6, rows 3–5 mark section 0.
        /// </summary>
        private void spdEdit_Change(object sender, ChangeEventArgs e)
        {
            int lCol = e.Column;
            int nIndex;
            int lRow = e.Row;
            nIndex = spdEdit.IndexOf((FpSpread)sender);
            if (lCol != 1)
            {
                return;
            }
            // if value column change, mark it as changed.
            if (lRow > m_nSectionStartIndex[nIndex, 0] && lRow < m_nSectionStartIndex[nIndex, 1])
            {
                m_bSectionDirty[nIndex, 0] = true;
            }
            else if (lRow > m_nSectionStartIndex[nIndex, 1] && lRow < m_nSectionStartIndex[nIndex, 2])
            {
                m_bSectionDirty[nIndex, 1] = true;
            }
            else if (lRow == 1 || lRow > m_nSectionStartIndex[nIndex, 2] && lRow < m_nSectionStartIndex[nIndex, 3])
            {
                // Row 1 holds the ID from the section-2 table, so a change there marks section 2
                // even though it lies above that section.
                m_bSectionDirty[nIndex, 2] = true;
            }

            m_bDirty = true;
        }

        public void UpdateSpd()
        {
            ReadElm();
            Form_Resize();
        }

        public void ReReadElmInfo(bool bResetSreads)
        {
            if (bResetSreads)
            {
                RefreshSpd();
            }

            ReadElm();
            Form_Resize();
        }

        public void SelectTab(short nTabIndex)
        {
        }

        /// <summary>
        /// Any click activates the attribute browser dock pane, found by its ArcGIS Pro ID, and
        /// does nothing more if that pane is not found. Only spread 5 reacts further.
        /// </summary>
        private void spdEdit_CellClick(object sender, CellClickEventArgs e)
        {
            // bring dockpane into focus
            var attrPane = ArcGIS.Desktop.Framework.FrameworkApplication.DockPaneManager.Find("Obvebex_Common_ProUI_DocWinAttrBrowser");
            if (attrPane == null)
                return;

            attrPane.Activate(true);

            string sCd;
            string sCd2;
            int nIndex;
            int lCol = e.Column;
            int lRow = e.Row;
            nIndex = spdEdit.IndexOf((FpSpread)sender);
            if (nIndex != 5)
            {
                return;
            }

            // Clicking row 2, column 1 swaps the trimmed texts of rows 3 and 4 in column 1 and
            // marks section 0 dirty. For example, "A" and "B" become "B" and "A".
            if (lCol == 1 && lRow == 2) // pattern curve
            {
                {
                    var withBlock = spdEdit[nIndex];
                    sCd = CHaStrHandle.StrTrim(withBlock.ActiveSheet.Cells[3, 1].Text);
                    sCd2 = CHaStrHandle.StrTrim(withBlock.ActiveSheet.Cells[4, 1].Text);
                    withBlock.ActiveSheet.Cells[3, 1].Text = sCd2;
                    withBlock.ActiveSheet.Cells[4, 1].Text = sCd;
                    m_bSectionDirty[nIndex, 0] = true;
                }
            }
        }

        /// <summary>
        /// When the combo in column 1 of a spread's first adjustment row changes, its selected
        /// index lOper sets which later adjustment rows are locked. Spreads 0 and 5 have no such
        /// rules.
        /// </summary>
        private void spdEdit_ComboSelChange(object sender, EditorNotifyEventArgs e)
        {
            int nIndex;
            int lCol = e.Column;
            int lPC;
            int lRow = e.Row;
            nIndex = spdEdit.IndexOf((FpSpread)sender);

            if (nIndex == 3) // tank 
            {
                if (lCol == 1 && lRow == m_nSectionStartIndex[3, 1] + 1)
                {
                    // the first adjustment row
                    FpSpread spdReadOnly;
                    int lOper;
                    {
                        var withBlock = spdEdit[3];
                        spdReadOnly = withBlock;
                        lOper = 0;
                        lPC = lCol;
                        lRow = lRow;
                        lOper = GetSpdComboCurSel(spdReadOnly, lRow, lPC);
                        lPC = -1;
                        // rightfront 
                        lRow = m_nSectionStartIndex[3, 1] + 4;
                        // For tanks, row +4 is editable only for index 0, and rows +5, +8 and +9
                        // only for index 2. Rows +6 and +7 are locked for 0 or 3, and row +10 is
                        // editable only for 3. For example, lOper = 2 leaves rows +5 to +9
                        // editable.
                        withBlock.ActiveSheet.Rows[lRow].Locked = lOper != 0;
                        lRow = m_nSectionStartIndex[3, 1] + 5;
                        withBlock.ActiveSheet.Rows[lRow].Locked = !(lOper == 2);
                        lRow = m_nSectionStartIndex[3, 1] + 6;
                        withBlock.ActiveSheet.Rows[lRow].Locked = lOper == 0 || lOper == 3;
                        // predefined
                        lRow = m_nSectionStartIndex[3, 1] + 7;
                        withBlock.ActiveSheet.Rows[lRow].Locked = lOper == 0 || lOper == 3;
                        lRow = m_nSectionStartIndex[3, 1] + 8;
                        withBlock.ActiveSheet.Rows[lRow].Locked = !(lOper == 2);
                        lRow = m_nSectionStartIndex[3, 1] + 9;
                        withBlock.ActiveSheet.Rows[lRow].Locked = !(lOper == 2);
                        lRow = m_nSectionStartIndex[3, 1] + 10;
                        withBlock.ActiveSheet.Rows[lRow].Locked = !(lOper == 3);
                    }
                }
            }
            else if (nIndex == 4) // valve
            {

                if (lCol == 1 && lRow == m_nSectionStartIndex[4, 1] + 1)
                {
                    // the first adjustment row
                    FpSpread spdReadOnly;
                    int lOper;
                    {
                        var withBlock = spdEdit[4];
                        spdReadOnly = withBlock;
                        lOper = 0;
                        lPC = lCol;
                        lRow = lRow;
                        lOper = GetSpdComboCurSel(spdReadOnly, lRow, lPC);
                        lPC = -1;
                        // For valves, the RemoteValveControl tool is enabled only for index 0 or
                        // 1. Rows +4 and +5 lock for 5 or 6, row +6 opens for 4, 5 or 6, and rows
                        // +7 to +9 open only for 6.
                        tbrEdit.Items["RemoteValveControl"].Enabled = (lOper is 0 or 1);
                        // timer
                        lRow = m_nSectionStartIndex[4, 1] + 4;
                        withBlock.ActiveSheet.Rows[lRow].Locked = (lOper is 5 or 6);
                        lRow = m_nSectionStartIndex[4, 1] + 5;
                        withBlock.ActiveSheet.Rows[lRow].Locked = (lOper is 5 or 6);
                        // setting
                        lRow = m_nSectionStartIndex[4, 1] + 6;
                        withBlock.ActiveSheet.Rows[lRow].Locked = lOper != 4 && lOper != 5 && lOper != 6;
                        // technical period
                        lRow = m_nSectionStartIndex[4, 1] + 7;
                        withBlock.ActiveSheet.Rows[lRow].Locked = !(lOper == 6);
                        lRow = m_nSectionStartIndex[4, 1] + 8;
                        withBlock.ActiveSheet.Rows[lRow].Locked = !(lOper == 6);
                        // rightfront 
                        lRow = m_nSectionStartIndex[4, 1] + 9;
                        withBlock.ActiveSheet.Rows[lRow].Locked = !(lOper == 6);
                    }
                }
            }
            else if (nIndex == 1) // pipe
            {
                if (lCol == 1 && lRow == m_nSectionStartIndex[1, 1] + 1)
                {
                    // the first adjustment row
                    FpSpread spdReadOnly;
                    int lOper;
                    {
                        var withBlock = spdEdit[1];
                        spdReadOnly = withBlock;
                        lOper = 0;
                        lPC = lCol;
                        lRow = lRow;
                        lOper = GetSpdComboCurSel(spdReadOnly, lRow, lPC);
                        lPC = -1;
                        // predefined power
                        lRow = m_nSectionStartIndex[1, 1] + 6;
                        // For pipes, rows +6 and +7 lock when index 1 is chosen, and row +8 locks
                        // when index 0 is chosen.
                        withBlock.ActiveSheet.Rows[lRow].Locked = lOper == 1;
                        lRow = m_nSectionStartIndex[1, 1] + 7;
                        withBlock.ActiveSheet.Rows[lRow].Locked = lOper == 1;
                        // setting power
                        lRow = m_nSectionStartIndex[1, 1] + 8;
                        withBlock.ActiveSheet.Rows[lRow].Locked = lOper == 0;
                    }
                }
            }
            else if (nIndex == 2) // pump
            {
                if (lCol == 1 && lRow == m_nSectionStartIndex[2, 1] + 1)
                {
                    // the first adjustment row
                    FpSpread spdReadOnly;
                    int lOper;
                    {
                        var withBlock = spdEdit[2];
                        spdReadOnly = withBlock;
                        lOper = 0;
                        lPC = lCol;
                        lRow = lRow;
                        lOper = GetSpdComboCurSel(spdReadOnly, lRow, lPC);
                        lPC = -1;
                        // setting speed
                        lRow = m_nSectionStartIndex[2, 1] + 3;
                        // For pumps, row +3 locks when index 0 is chosen.
                        withBlock.ActiveSheet.Rows[lRow].Locked = lOper == 0;
                    }
                }
            }
        }

        /// <summary>
        /// Double-clicking an unlocked name cell in column 0 opens an editor for the value beside
        /// it. The rows are fixed per spread, and a picker launched from the switch below marks
        /// section 1 dirty.
        /// </summary>
        private void spdEdit_CellDblClick(object sender, CellClickEventArgs e)
        {
            int lCol = e.Column;
            int nIndex;
            int lRow = e.Row;
            nIndex = spdEdit.IndexOf((FpSpread)sender);
            if (lCol != 0)
            {
                return;
            }

            if (spdEdit[nIndex].ActiveSheet.Rows[lRow].Locked)
            {
                return;
            }

            int nCode;
            int lCol1;
            int lRow1;
            double dValue;
            var utilSrv = new CHaStrHandle();
            if (nIndex == 5) // opermeas
            {
                // For opermeas, rows start1 + 3 and start1 + 4 open the native value editor with
                // code 502 or 503. Only when that editor returns true is the new number written
                // back and section 1 marked dirty. Both rows return here.
                if (lRow == m_nSectionStartIndex[5, 1] + 3 | lRow == m_nSectionStartIndex[5, 1] + 4)
                {
                    {
                        var withBlock = spdEdit[5];
                        lRow1 = lRow;
                        lCol1 = 1;
                        dValue = utilSrv.Str2Dbl(withBlock.ActiveSheet.Cells[lRow1, lCol1].Text);
                        if (lRow == m_nSectionStartIndex[5, 1] + 3)
                        {
                            nCode = 502;
                        }
                        else
                        {
                            nCode = 503;
                        }

                        if (HxDll.IsHxfBool(HxDll.Hx_RunEditValue(IntPtr.Zero, nCode, ref dValue)))
                        {
                            spdEdit[5].ActiveSheet.Cells[lRow1, lCol1].Text = dValue.ToString();
                            m_bSectionDirty[5, 1] = true;
                        }
                    }

                    return;
                }
            }

            // The rows below are absolute row indexes, not offsets from section starts. Junction
            // uses odd rows 7–25, pipe 13, pump 8, tank 15 or 16, and valve 11. Section 1 is
            // marked dirty even if the picker is cancelled.
            switch (nIndex)
            {
                case 0:
                    {
                        if (lRow == 7 || lRow == 9 || lRow == 11 || lRow == 13 || lRow == 15 || lRow == 17 || lRow == 19 || lRow == 21 || lRow == 23 || lRow == 25)
                        {
                            EditSbreadPatnCurve(true, spdEdit[nIndex], 1, lRow);
                            m_bSectionDirty[nIndex, 1] = true;
                        }

                        break;
                    }

                case 1:
                    {
                        if (lRow == 13)
                        {
                            EditSbreadPatnCurve(false, spdEdit[nIndex], 1, lRow);
                            m_bSectionDirty[nIndex, 1] = true;
                        }

                        break;
                    }

                case 2:
                    {
                        if (lRow == 8)
                        {
                            EditSbreadPatnCurve(true, spdEdit[nIndex], 1, lRow);
                            m_bSectionDirty[nIndex, 1] = true;
                        }

                        break;
                    }

                case 3:
                    {
                        if (lRow == 15 | lRow == 16)
                        {
                            EditSbreadPatnCurve(false, spdEdit[nIndex], 1, lRow);
                            m_bSectionDirty[nIndex, 1] = true;
                        }

                        break;
                    }

                case 4:
                    {
                        if (lRow == 11)
                        {
                            EditSbreadPatnCurve(false, spdEdit[nIndex], 1, lRow);
                            m_bSectionDirty[nIndex, 1] = true;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Opens the native ID selector for the cell's current value. If the selector succeeds and
        /// returns an ID that differs ignoring case, that ID is selected in the cell's combo.
        /// Locked cells are ignored.
        /// </summary>
        private void EditSbreadPatnCurve(bool bISPattern, FpSpread spd, int nCol, int nRow)
        {
            string sCd;
            string sCd2 = "";
            bool bRet;
            int nType;
            var utilSrv = new CHaStrHandle();
            if (spd.ActiveSheet.Cells[nRow, nCol].Locked)
            {
                return;
            }

            // Only the text before the first comma is taken as the current ID. It seeds a
            // 100-character buffer that Hx_RunSelectID overwrites with the choice.
            sCd = utilSrv.GetFirstToken(spd.ActiveSheet.Cells[nRow, nCol].Text, ",");
            var sBuf = new System.Text.StringBuilder(100);
            sBuf.Append(sCd);
            // The selector kind is 101 when bISPattern is true, else 102.
            nType = bISPattern ? 101 : 102;
            bRet = HxDll.Hx_RunSelectID(IntPtr.Zero, nType, false, sBuf);
            if (bRet == false)
            {
                return;
            }

            if ((bRet))
            {
                sCd2 = sBuf.ToString();
            }

            if (Strings.UCase(sCd) != Strings.UCase(sCd2))
            {
                SelectComboStr(spd, nRow, nCol, sCd2);
            }
        }

        /// <summary>
        /// Shifts the previous m_sLastText into m_sFirstText and records the active cell's text. It
        /// also attaches the key-preview handler to the editor control while editing is on.
        /// </summary>
        private void spdEdit_EditModeOn(object sender, EventArgs e)
        {
            int nIndex = spdEdit.IndexOf((FpSpread)sender);
            this.m_sFirstText = this.m_sLastText;
            var withBlock = this.spdEdit[nIndex];
            withBlock.EditingControl.PreviewKeyDown += new PreviewKeyDownEventHandler(this.OSpd_PreviewKeyDown);
            this.m_sLastText = withBlock.ActiveSheet.ActiveCell.Text;
            withBlock.EditMode = true;
        }

        private void spdEdit_EditModeOff(object sender, EventArgs e)
        {
            int nIndex = spdEdit.IndexOf((FpSpread)sender);
            this.m_sFirstText = this.m_sLastText;
            var withBlock = this.spdEdit[nIndex];
            // Removing a new delegate for the same target and method detaches the handler added in
            // spdEdit_EditModeOn.
            withBlock.EditingControl.PreviewKeyDown -= new PreviewKeyDownEventHandler(this.OSpd_PreviewKeyDown);
            this.m_sLastText = withBlock.ActiveSheet.ActiveCell.Text;
            withBlock.EditMode = false;
        }
    }
}
