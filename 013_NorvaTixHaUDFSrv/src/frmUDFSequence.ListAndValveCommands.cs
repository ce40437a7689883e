/*
 * Edits the pipe list and the valve-operation grid of the sequence form, and lists the valves left
 * closed before a chosen step. Open, close and remove pick a valve through
 * mdlHaUDFSrv.SelectUDFValve and find its row by the ID in grid column 1; an open or close writes
 * the operation into the column 2 combo. Pipe picks come from CHaMapSelection and are kept unique
 * in lstPipe. ValidatePipeSequence rebuilds lstPipe from spanning-tree walks that start at the two
 * end nodes of the first listed pipe. Each database table these handlers open is released with
 * Reset after the try/catch.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using FarPoint.Win.Spread;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Forms;
using Obvebex.Common.Graph;
using Obvebex.DataAccess;
using static Obvebex.DataAccess.DBConst;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using Obvebex.Common.ProUI;
using ZentaRio.HaMapSrv;

namespace NorvaTix.HaUDFSrv
{
    internal partial class frmUDFSequence : Form
    {
        /// <summary>
        /// Prints to the message bar the IDs of valves still closed before the selected step, using
        /// the active flush and the step number in m_oActLstItem. Any exception is swallowed by the
        /// empty catch, so a failure shows no message.
        /// </summary>
        public void cmdListValve_Click(object eventSender, EventArgs eventArgs)
        {
            XDBTable oXDBTable = null;
            try
            {
                string sFlushID;
                sFlushID = NorvaTix.HaUDFSrv.Controls.conDocWin.Default.GetActiveFlush();

                if (sFlushID.Length < 1)
                {
                    return;
                }

                int nItemIndex;
                // A step text that is not an integer makes int.Parse throw; the catch then ends
                // the handler silently.
                nItemIndex = int.Parse(m_oActLstItem.Text);

                // Valves are looked up for the step before this one (nItemIndex - 1), so the first
                // step has nothing earlier to check. For example, step 3 lists valves from step 2.
                if (nItemIndex < 2)
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_LOCATE_VALVES_REMAINING, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MsgDlg, MsgBoxStyle.ApplicationModal, false);
                    return;
                }

                string sValveList;
                sValveList = mdlHaUDFSrv.GetZoneValves(sFlushID);

                // GetUDFClosedValvesEx gets the zone valve list of the flush and fills the
                // close-valve table that is opened next; a false result stops the handler before
                // the table is read.
                if (!mdlHaUDFSrv.GetUDFClosedValvesEx(sFlushID, nItemIndex - 1, sValveList, null))
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_LOCATE_VALVES_REMAINING, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MsgDlg, MsgBoxStyle.ApplicationModal, false);
                    return;
                }

                oXDBTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoCloseVlv);

                if (oXDBTable == null)
                {
                    return;
                }

                // RecTop returns false when the close-valve table has no rows, which is reported
                // as "no valves remaining closed".
                if (oXDBTable.RecTop() == false)
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_THERE_ARE_NO_VALVES_REMAINING_CLOSED, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MsgDlg, MsgBoxStyle.ApplicationModal, false);
                }
                else
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_VALVES_REMAINING_CLOSED_FROM + (nItemIndex - 1).ToString() + "':", CHaMsgInfo.MsgType.Send2Msg, CHaMsgInfo.MsgPlace.MessageBar, MsgBoxStyle.ApplicationModal, false);

                    string sValveID;
                    sValveID = "";

                    var oField = new HnField();
                    do
                    {
                        // Field 1 of each row holds the valve ID; empty or blank IDs are skipped,
                        // and RecSkip(1) moves on until it returns false.
                        if (oXDBTable.FetchField(1, oField, false))
                        {
                            sValveID = CHaStrHandle.StrTrim(oField.Value);

                            if (sValveID.Length > 0)
                            {
                                CMsgSrv.SysMsg(sValveID, CHaMsgInfo.MsgType.Send2Msg, CHaMsgInfo.MsgPlace.MessageBar, MsgBoxStyle.ApplicationModal, false);
                            }
                        }
                    }
                    while (oXDBTable.RecSkip(1) == true);
                }
            }
            catch
            {
            }

            // The table is reset after the catch as well, so it is released whether the loop
            // finished or threw.
            if (oXDBTable != null)
            {
                oXDBTable.Reset();
            }

            oXDBTable = null;
        }


        /// <summary>
        /// Marks a picked valve as opened in spdValveOp, either in the first empty row or in the
        /// row that already holds that valve.
        /// </summary>
        public async void cmdOpenValve_Click(object eventSender, EventArgs eventArgs)
        {
            // When m_bHideSeqMgrDuringSelection is set, the form's Handle is passed to the
            // selection; otherwise IntPtr.Zero is passed. An empty ID means nothing was picked.
            string sValveID = m_oUDFInfo.m_bHideSeqMgrDuringSelection ? await mdlHaUDFSrv.SelectUDFValve(m_oUDFInfo, Handle, Properties.Resources.STR_PLEASE_SELECT_VALVE_TO_OPERATE,false) : await mdlHaUDFSrv.SelectUDFValve(m_oUDFInfo, IntPtr.Zero, Properties.Resources.STR_PLEASE_SELECT_VALVE_TO_OPERATE, false);
            if (sValveID.Length > 0)
            {

                // An inoperable valve can still be used if the user answers Yes to the warning.
                if (mdlHaUDFSrv.IsOperableValve(sValveID) == false)
                {
                    if (CMsgSrv.SysMsg(Properties.Resources.STR_VALVE1 + sValveID + Properties.Resources.STR_IS_INOPERABLE_OR_NOT_AVAILABLE_FOR_UDF, CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MsgDlg, MsgBoxStyle.YesNo, false) == MsgBoxResult.No)
                    {
                        return;
                    }
                }

                // Col and Row choose the cell that Value and TypeComboBoxCurSel read and write, so
                // Col must be set back to 1 before the next row's ID is read.
                spdValveOp.Col = 1;

                int i;
                string sWork;

                // Grid rows start at 1. The scan stops at the first empty row, so a valve listed
                // below an empty row is not found. If no row is empty and none matches, nothing
                // changes.
                for (i = 1; i <= spdValveOp.MaxRows; i++)
                {
                    spdValveOp.Row = i;
                    sWork = CHaStrHandle.StrTrim(spdValveOp.Value);

                    if (sWork.Length < 1)
                    {
                        spdValveOp.Value = sValveID;

                        spdValveOp.Col = 2;
                        // Combo index 0 is the open operation, as the "already open" prompt at
                        // index 0 shows; the close handler uses index 1.
                        spdValveOp.TypeComboBoxCurSel = 0;
                        spdValveOp.Col = 1;

                        spdValveOp.ActiveCol = 1;
                        spdValveOp.ActiveRow = i;

                        // A new row passes true to UpdateValveStatus; a row that already holds the
                        // valve passes false.
                        UpdateValveStatus(sValveID, true);
                        break;
                    }
                    else if (sWork == sValveID)
                    {
                        spdValveOp.Col = 2;

                        // Asking again only when the row is already set to open lets a closed
                        // entry be switched to open without a prompt.
                        if (spdValveOp.TypeComboBoxCurSel == 0)
                        {
                            if (CMsgSrv.SysMsg(Properties.Resources.STR_VALVE1 + sValveID + " is already open. Do you want to continue?", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MsgDlg, MsgBoxStyle.YesNo, false) == MsgBoxResult.No)
                            {
                                return;
                            }
                        }

                        spdValveOp.TypeComboBoxCurSel = 0;
                        spdValveOp.Col = 1;
                        spdValveOp.ActiveCol = 1;
                        spdValveOp.ActiveRow = i;
                        UpdateValveStatus(sValveID, false);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Removes from lstPipe the first entry equal to the pipe ID picked on the map; an empty
        /// pick or an ID not in the list changes nothing.
        /// </summary>
        public void cmdRemovePipe_Click(object eventSender, EventArgs eventArgs)
        {
            string sPipeID = m_oUDFInfo.m_bHideSeqMgrDuringSelection ? CHaMapSelection.GetHotSelectID(32, Handle, true) : CHaMapSelection.GetHotSelectID(32, IntPtr.Zero, true);
            if (sPipeID.Length > 0)
            {
                int i;
                bool bFound = false;
                int nIndex = 0;

                for (i = 0; i <= (lstPipe.Items.Count - 1); i++)
                {
                    if (sPipeID == lstPipe.Items[i].ToString())
                    {
                        bFound = true;
                        nIndex = i;
                        break;
                    }
                }

                if (bFound)
                {
                    lstPipe.Items.RemoveAt(nIndex);
                }
            }
        }

        /// <summary>
        /// Deletes the grid row whose column 1 matches the picked valve. Unlike open and close,
        /// this scan does not stop at empty rows.
        /// </summary>
        public async void cmdRemoveValve_Click(object eventSender, EventArgs eventArgs)
        {
            string sValveID = m_oUDFInfo.m_bHideSeqMgrDuringSelection ? await mdlHaUDFSrv.SelectUDFValve(m_oUDFInfo, Handle, Properties.Resources.STR_PLEASE_SELECT_VALVE_TO_REMOVE, false) : await mdlHaUDFSrv.SelectUDFValve(m_oUDFInfo, IntPtr.Zero, Properties.Resources.STR_PLEASE_SELECT_VALVE_TO_REMOVE, false);
            if (sValveID.Length > 0)
            {
                spdValveOp.Col = 1;

                int i;
                string sWork;

                for (i = 1; i <= spdValveOp.MaxRows; i++)
                {
                    spdValveOp.Row = i;
                    sWork = CHaStrHandle.StrTrim(spdValveOp.Value);

                    if (sWork == sValveID)
                    {
                        // Row is 1-based while the sheet's Rows collection is 0-based, so grid row
                        // 3 is removed as sheet index 2.
                        spdValveOp.fpspd.ActiveSheet.Rows.Remove(i - 1, 1);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the pipes picked on the map to lstPipe, skipping IDs already present, and keeps the
        /// earlier list entries.
        /// </summary>
        public void cmdSelectPipe_Click(object eventSender, EventArgs eventArgs)
        {
            string sSelectIDs;
            string sPipeID;
            string sWorkID;

            sSelectIDs = "";
            var oMathH = new CHaStrHandle();

            object pMap = CHaMapSrv.Instance.AoApp;

            // Clears the current map selection before the new pick is taken.
            CHaMapSelection.ResetSelection(true);

            if (m_oUDFInfo.m_bHideSeqMgrDuringSelection)
            {
                sSelectIDs = CHaMapSelection.GetHotSelectIDs(32, Handle);
            }
            else
            {
                sSelectIDs = CHaMapSelection.GetHotSelectIDs(32, IntPtr.Zero);
            }

            sWorkID = sSelectIDs;

            // The pick string is split on commas one token per pass: GetFirstToken takes the
            // current token and AfterFirstToken leaves the rest, until nothing remains. Pipes
            // added earlier in the same pass count as present, so "P1,P2,P1" adds P1 and P2 once
            // each.
            while (sWorkID.Length > 0)
            {
                bool bFound = false;
                sPipeID = oMathH.GetFirstToken(sWorkID, ",");

                if (sPipeID.Length > 0)
                {
                    int i;
                    for (i = 0; i <= (lstPipe.Items.Count - 1); i++)
                    {
                        if (sPipeID == lstPipe.Items[i].ToString())
                        {
                            bFound = true;
                            break;
                        }
                    }

                    if (bFound == false)
                    {
                        lstPipe.Items.Add(sPipeID);
                    }
                }

                sWorkID = oMathH.AfterFirstToken(sWorkID, ",");
            }
        }

        /// <summary>
        /// Marks a picked valve as closed (combo index 1) in spdValveOp, with the same row search,
        /// prompts and UpdateValveStatus calls as the open handler.
        /// </summary>
        public async void cmdCloseValve_Click(object eventSender, EventArgs eventArgs)
        {
            string sValveID = m_oUDFInfo.m_bHideSeqMgrDuringSelection ? await mdlHaUDFSrv.SelectUDFValve(m_oUDFInfo, Handle, Properties.Resources.STR_PLEASE_SELECT_VALVE_TO_OPERATE, false) : await mdlHaUDFSrv.SelectUDFValve(m_oUDFInfo, IntPtr.Zero, Properties.Resources.STR_PLEASE_SELECT_VALVE_TO_OPERATE, false);
            if (sValveID.Length > 0)
            {
                if (mdlHaUDFSrv.IsOperableValve(sValveID) == false)
                {
                    if (CMsgSrv.SysMsg(Properties.Resources.STR_VALVE1 + sValveID + Properties.Resources.STR_IS_INOPERABLE_OR_NOT_AVAILABLE_FOR_UDF, CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MsgDlg, MsgBoxStyle.YesNo, false) == MsgBoxResult.No)
                    {
                        return;
                    }
                }

                spdValveOp.Col = 1;

                int i;
                string sWork;

                for (i = 1; i <= spdValveOp.MaxRows; i++)
                {
                    spdValveOp.Row = i;
                    sWork = CHaStrHandle.StrTrim(spdValveOp.Value);

                    if (sWork.Length < 1)
                    {
                        spdValveOp.Value = sValveID;

                        spdValveOp.Col = 2;
                        spdValveOp.TypeComboBoxCurSel = 1;
                        spdValveOp.Col = 1;

                        spdValveOp.ActiveCol = 1;
                        spdValveOp.ActiveRow = i;

                        UpdateValveStatus(sValveID, true);
                        break;
                    }
                    else
                    {
                        if (sWork == sValveID)
                        {
                            spdValveOp.Col = 2;

                            // Index 1 is the closed state, so the prompt appears only when the row
                            // is already closed.
                            if (spdValveOp.TypeComboBoxCurSel == 1)
                            {
                                if (CMsgSrv.SysMsg(Properties.Resources.STR_VALVE1 + sValveID + " is already closed. Do you want to continue?", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MsgDlg, MsgBoxStyle.YesNo, false) == MsgBoxResult.No)
                                {
                                    return;
                                }
                            }

                            spdValveOp.TypeComboBoxCurSel = 1;
                            spdValveOp.ActiveCol = 1;
                            spdValveOp.ActiveRow = i;
                            UpdateValveStatus(sValveID, false);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the selected lstView row up one place, carrying its text and its second column.
        /// </summary>
        public void cmdUp_Click(object eventSender, EventArgs eventArgs)
        {
            if (lstView.SelectedItems.Count == 0)
            {
                return;
            }

            var oItem = lstView.SelectedItems[0];
            if (lstView.Items.Count < 2)
            {
                return;
            }

            var nItemIndex = oItem.Index;
            // Rows 0 and 1 are never moved, and no row can move into index 0, so the first row
            // stays in place.
            if (nItemIndex < 2)
            {
                return;
            }

            lstView.Focus();

            string sWork;
            string sWork2;
            sWork = oItem.Text;
            sWork2 = oItem.SubItems[1].Text;
            // ListView has no move, so the row is removed and a new item is inserted one index
            // higher with the same values. Example: the row at index 4 is reinserted at index 3.
            lstView.Items.RemoveAt(nItemIndex);
            oItem = lstView.Items.Insert(nItemIndex - 1, sWork);

            // A freshly inserted item usually holds only its text, so the second column is
            // normally added through Insert.
            if (oItem.SubItems.Count > 1)
            {
                oItem.SubItems[1].Text = sWork2;
            }
            else
            {
                oItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sWork2));
            }

            oItem.Selected = true;
            oItem.Focused = true;
        }

        /// <summary>
        /// Copies the selected flush sequence under a new ID and description taken from
        /// frmIDSuggestion, adds the copy to lstView and loads it.
        /// </summary>
        private void cmdClone_Click()
        {
            XDBTable oXDBTable = null;
            ListViewItem lstItem;
            string sFlushID = "";

            if (lstView.SelectedItems.Count == 0)
            {
                return;
            }

            lstItem = lstView.SelectedItems[0];
            sFlushID = lstItem.Text.Trim();

            if (sFlushID.Length < 1)
            {
                return;
            }

            try
            {
                string sNewFlushID;
                string sNewFlushDesc;

                using (var SeqForm = new frmIDSuggestion() { m_nIDType = 37, m_nIDType2 = -1, m_bGetDescription = false })
                {
                    // If Init fails or the dialog is not confirmed, the handler returns; the using
                    // block disposes the dialog in either case.
                    if (SeqForm.Init())
                    {
                        SeqForm.ShowDialog(this);
                        if (SeqForm.m_bOK == true)
                        {
                            sNewFlushID = SeqForm.m_sID;
                            sNewFlushDesc = SeqForm.m_sDescript;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }


                var oRecord = new HnRecord();

                oXDBTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq);

                if (oXDBTable != null)
                {
                    // The record found for the selected flush has its first two fields replaced by
                    // the new ID and description and is appended as a new row. Its other fields
                    // are carried into the copy unchanged.
                    if (oXDBTable.SeekRecord(sFlushID, oRecord, XDBRecAccept.REC_NEW) == true)
                    {
                        oRecord.Item(1).Value = sNewFlushID;
                        oRecord.Item(2).Value = sNewFlushDesc;

                        if (oXDBTable.AppendRecord(oRecord) == true)
                        {
                            lstItem = lstView.Items.Add(sNewFlushID);

                            if (lstItem.SubItems.Count > 1)
                            {
                                lstItem.SubItems[1].Text = sNewFlushDesc;
                            }
                            else
                            {
                                lstItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sNewFlushDesc));
                            }

                            lstItem.Selected = true;
                            lstItem.Focused = true;

                            // The table is released before lstView_ItemClick runs, and nulling it
                            // makes the cleanup after the catch skip a second Reset.
                            if (oXDBTable != null)
                            {
                                oXDBTable.Reset();
                            }

                            oXDBTable = null;
                            lstView_ItemClick(lstItem);
                        }
                    }
                }
            }
            catch
            {
            }

            if (oXDBTable != null)
            {
                oXDBTable.Reset();
            }

            oXDBTable = null;
        }

        /// <summary>
        /// Reorders the listed pipes and then highlights them on the map. The result of
        /// ValidatePipeSequence is not used here.
        /// </summary>
        public void cmdValidate_Click(object eventSender, EventArgs eventArgs)
        {
            ValidatePipeSequence();
            cmdHighlightPipes_Click(cmdHighlightPipes, new EventArgs());
        }

        /// <summary>
        /// Rebuilds lstPipe as a chain through the first listed pipe, which serves as the anchor.
        /// Each pipe's two end nodes are read from fields 2 and 3 of the link table. Every pipe
        /// except the anchor is added to a CHnSpanningTree, and the tree is walked from each end
        /// node of the anchor. Pipes that neither walk reports, or whose link row is not found,
        /// drop out of the list.
        /// </summary>
        private bool ValidatePipeSequence()
        {
            bool result = false;
            XDBTable oXDBTable = null;

            try
            {
                result = false;
                int nPipeCount;

                nPipeCount = lstPipe.Items.Count;

                if (nPipeCount < 1)
                {
                    return result;
                }

                oXDBTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink);

                if (oXDBTable == null)
                {
                    return result;
                }

                var oTree = new CHnSpanningTree();
                oTree.ReportNodeID = true;

                int i;
                string sPipeID = "";

                string sWork = "";
                string sN1 = "";
                string sN2 = "";
                string sStopN = "";
                string sStopBD = "";
                string sStopSD = "";

                var oField = new HnField();


                for (i = 0; i <= (nPipeCount - 1); i++)
                {
                    sPipeID = lstPipe.Items[i].ToString();

                    if (oXDBTable.RecSeek(sPipeID) == true)
                    {
                        // If a field cannot be fetched, sN1 or sN2 keeps the value from the
                        // previous pipe.
                        if (oXDBTable.FetchField(2, oField, false))
                        {
                            sN1 = CHaStrHandle.StrTrim(oField.Value);
                        }

                        if (oXDBTable.FetchField(3, oField, false))
                        {
                            sN2 = CHaStrHandle.StrTrim(oField.Value);
                        }

                        // The anchor is kept out of the tree, so each walk starts at one of its
                        // end nodes and can only go outward through the other pipes.
                        if (i == 0)
                        {
                            sStopSD = sPipeID;
                            sStopN = sN1;
                            sStopBD = sN2;
                        }
                        else
                        {
                            oTree.AddNode(sN1);
                            oTree.AddNode(sN2);
                            oTree.AddLink(ref sPipeID, ref sN1, ref sN2);
                        }
                    }
                }

                int nFirstCount;
                nFirstCount = 0;
                // Both arrays are filled from index 1, so each side holds up to 1000 link IDs.
                // More would throw before lstPipe is cleared, leaving the list unchanged.
                string[] nFirstN = new string[1001];
                int nSecondCount;
                nSecondCount = 0;
                string[] nSecondN = new string[1001];
                CHnSTNode oNode;
                string sNodeID;
                string sLkID;
                // Each GetDFNextNode step is followed by GetCurrentLinkID. A link ID is stored
                // only when it differs from the last one stored, so repeats in a row are not
                // recorded twice.
                oNode = oTree.GetDFNextNode(sStopN);
                sLkID = oTree.GetCurrentLinkID();
                while (oNode != null)
                {
                    sNodeID = oNode.ID;
                    sLkID = oTree.GetCurrentLinkID();

                    if (nFirstCount == 0)
                    {
                        nFirstCount += 1;
                        nFirstN[nFirstCount] = sLkID;
                    }
                    else
                    {
                        if (nFirstN[nFirstCount] != sLkID)
                        {
                            nFirstCount += 1;
                            nFirstN[nFirstCount] = sLkID;
                        }
                    }

                    oNode = oTree.GetDFNextNode(sNodeID);
                }

                oNode = oTree.GetDFNextNode(sStopBD);
                while (oNode != null)
                {
                    sNodeID = oNode.ID;
                    sLkID = oTree.GetCurrentLinkID();

                    if (nSecondCount == 0)
                    {
                        nSecondCount += 1;
                        nSecondN[nSecondCount] = sLkID;
                    }
                    else
                    {
                        if (nSecondN[nSecondCount] != sLkID)
                        {
                            nSecondCount += 1;
                            nSecondN[nSecondCount] = sLkID;
                        }
                    }

                    oNode = oTree.GetDFNextNode(sNodeID);
                }

                // The shorter side is written in reverse, then the anchor, then the longer side in
                // walk order; on a tie the first-node side is reversed. Example: first side a,b,c
                // and second side x gives x, anchor, a, b, c.
                lstPipe.Items.Clear();
                if (nFirstCount > nSecondCount)
                {
                    for (i = nSecondCount; i >= 1; i += -1)
                    {
                        lstPipe.Items.Add(nSecondN[i]);
                    }

                    lstPipe.Items.Add(sStopSD);

                    for (i = 1; i <= nFirstCount; i++)
                    {
                        lstPipe.Items.Add(nFirstN[i]);
                    }
                }
                else
                {
                    for (i = nFirstCount; i >= 1; i += -1)
                    {
                        lstPipe.Items.Add(nFirstN[i]);
                    }

                    lstPipe.Items.Add(sStopSD);

                    for (i = 1; i <= nSecondCount; i++)
                    {
                        lstPipe.Items.Add(nSecondN[i]);
                    }
                }
            }
            catch
            {
            }

            if (oXDBTable != null)
            {
                oXDBTable.Reset();
            }

            oXDBTable = null;
            return result;
        }

        private void frmUDFSequence_FormClosed(object eventSender, FormClosedEventArgs eventArgs)
        {
            // Clearing m_instance on close stops it from referring to this closed form.
            m_instance = null;
        }

        public void lstPipe_SelectedIndexChanged(object eventSender, EventArgs eventArgs)
        {
            int i;
            string sPipeID = "";

            // SelectedIndex is -1 when nothing is selected, for example after lstPipe is cleared,
            // and then nothing is flashed.
            i = lstPipe.SelectedIndex;

            if (i > -1)
            {
                sPipeID = lstPipe.Items[i].ToString();
                mdlHaUDFSrv.FlashUDFElement(mdlHaUDFSrv.UDFElmType.UDFTypePipe, sPipeID);
            }
        }

        /// <summary>
        /// Loads the double-clicked sequence through lstView_ItemClick, but only while m_bOk is
        /// true.
        /// </summary>
        public async void lstView_DoubleClick(object eventSender, EventArgs eventArgs)
        {
            if (lstView.SelectedItems.Count == 0)
            {
                return;
            }

            if (m_bOk == false)
            {
                return;
            }

            // The list is disabled while the load is awaited, so further clicks cannot start
            // another load; it is enabled again only if lstView_ItemClick completes without
            // throwing.
            lstView.Enabled = false;
            await lstView_ItemClick(lstView.SelectedItems[0]);
            lstView.Enabled = true;
        }
    }
}
