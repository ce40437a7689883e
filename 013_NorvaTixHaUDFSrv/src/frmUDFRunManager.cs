/*
 * Edits the list of UDF runs, which the code also calls flush zones. Each run is a record in the
 * UDF run table and is shown as one item in lstView, with its ID and description. Init fills the
 * list in ZONE_SEQ order. Clicking an item first writes the edited values of the previous item
 * back to its record (SaveItem), then loads the new item's fields into the text boxes. Toolbar
 * buttons pass their Tag string to DoTask, which creates, clones, renames, deletes or saves runs.
 * OK writes the list order back into ZONE_SEQ. AutoCreate builds one zone and one selection set
 * for each polygon of a chosen region layer.
 */
#pragma warning disable CA1416
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obvebex.DataAccess;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Forms;
using Obvebex.Common.Core.Classes;
using Obvebex.HaTools;
using Obvebex.Common;
using ZentaRio.Common;
using ZentaRio.HaServices;
using NorvaTix.HaUDFSrv.Properties;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ZentaRio.HaMapSrv;
using Microsoft.VisualBasic;

namespace NorvaTix.HaUDFSrv
{
    internal partial class frmUDFRunManager : System.Windows.Forms.Form
    {
        /// <summary>
        /// ID of the run whose values are on screen. A caller can set it before Init so that
        /// ReadData preselects that run, matching without regard to case. lstView_ItemClick updates
        /// it each time it loads an item.
        /// </summary>
        public string m_sActiveFlush = "";

        /// <summary>
        /// Set to true only by the OK task, after IsInputValid, SaveItem and SaveData have run and
        /// SaveData succeeded. Init resets it to false, and Cancel closes the form without changing
        /// it.
        /// </summary>
        public bool m_bOk;
        /// <summary>
        /// Only lstView_ItemClick reads this flag, and it returns at once while the flag is true.
        /// Init sets it to false before anything is loaded.
        /// </summary>
        private bool m_bBeingEdit; //To prevent some subroutine runs twice
        /// <summary>
        /// List item whose record the text boxes currently show. lstView_ItemClick saves into this
        /// item's record before it loads another item, and the OK and Save tasks also save it.
        /// </summary>
        private ListViewItem m_oActLstItem;
        /// <summary>
        /// Wraps cmbSelSet. InitControl creates it, lstView_ItemClick uses it to select a run's
        /// stored selection set, and cmdSelSet_Click and AutoCreate refresh it.
        /// </summary>
        private CHaDataCombo m_oDataCombo;

        /// <summary>
        /// Runs InitData, InitControl and ReadData in that order and stops at the first one that
        /// returns false. The form is usable only when this returns true, because ReadData is what
        /// fills the list and picks the active run.
        /// </summary>
        public bool Init()
        {
            bool functionReturnValue = false;
            m_bBeingEdit = false;
            m_bOk = false;
            bool bOk;
            // InitData has no work to do and returns true, so in practice InitControl decides
            // whether setup goes on.
            bOk = InitData();
            if (bOk)
            {
                bOk = InitControl();
            }
            if (bOk)
            {
                bOk = ReadData();
            }
            functionReturnValue = bOk;
            return functionReturnValue;
        }

        //-----------------------------------------------------------------------------
        //---- Name:          InitData()                      07/05/2001
        //---- Input:         nope
        //              nope
        //---- Reason:        This routine will init all data
        //---- Excption:      Will trap errors.
        //-----------------------------------------------------------------------------
        private bool InitData()
        {
            // Placeholder: it does nothing, so Init always goes on to InitControl.
            return true;
        }

        //-----------------------------------------------------------------------------
        //---- Name:          InitControl()                      07/05/2001
        //---- Input:         nope
        //              nope
        //---- Reason:        This routine will init all data
        //---- Excption:      Will trap errors.
        //-----------------------------------------------------------------------------
        private bool InitControl()
        {
            // Creates the two list columns and the selection-set combo wrapper. It then disables
            // the zone-specific controls, because no run is active yet.
            bool functionReturnValue = false;
            lstView.Columns.Clear();
            // The columns share the list width one third to two thirds, using integer division: a
            // width of 301 gives 100 for ID and 200 for Description.
            lstView.Columns.Add("ID", "ID", lstView.Width / 3);
            lstView.Columns.Add("Description", "Description", 2 * lstView.Width / 3);
            m_oDataCombo = new CHaDataCombo();
            // If the combo wrapper fails to initialise, this returns false and Init does not go on
            // to read data.
            if (!m_oDataCombo.Init(cmbSelSet, 98, true, false, true))
            {
                return functionReturnValue;
            }
            // These controls stay disabled until lstView_ItemClick loads a run and enables them
            // again.
            cmbSelSet.Enabled = false;
            cmdSelSet.Enabled = false;
            cmdHighlight.Enabled = false;
            cmdReset.Enabled = false;
            txtZoneValves.Enabled = false;
            cmdAddValve.Enabled = false;
            return true;
        }

        //-----------------------------------------------------------------------------
        //---- Name:          ReadData()                  07/05/2001
        //---- Input:         nope
        //              nope
        //---- Reason:        This routine will read all the data
        //---- Excption:      Will trap errors.
        //-----------------------------------------------------------------------------
        private bool ReadData()
        {
            // Rebuilds lstView from the UDF run table, sorted by ZONE_SEQ, then makes one item
            // active: the one whose ID matches m_sActiveFlush, or else the first item. Returns
            // true only when the table could be opened and read.
            bool functionReturnValue = false;
            XDBTable oTable = null;
            bool bActFindFlag = false;
            try
            {
                functionReturnValue = false;
                lstView.Items.Clear();
                // Focus is set before items are selected so that the item selected below shows as
                // focused.
                lstView.Focus();
                HnRecSet oSet = new HnRecSet();
                int i = 0;
                int j = 0;
                string sTmp = "";
                // The two -999 arguments are passed the same way at every call site in this class.
                oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
                if (!(oTable is null))
                {
                    // Query returns the number of rows it put in oSet. Rows and fields are indexed
                    // from 1: field 1 is the run ID and field 2 its description.
                    i = oTable.Query("ID<>' '", "ZONE_SEQ", oSet, 1, true);
                    for (j = 1; j <= i; j++)
                    {
                        // The ID is trimmed first, and rows whose ID is blank after trimming get
                        // no list item.
                        sTmp = CHaStrHandle.StrTrim(oSet.Item(j).Item(1).Value);
                        if (sTmp.Length > 0)
                        {
                            ListViewItem oLstItem = lstView.Items.Add(sTmp);
                            oLstItem.Selected = false;
                            oLstItem.Focused = false;
                            // A new item has only its Text subitem, so the description goes in as
                            // subitem 1 here. Other code reads SubItems[1] and relies on it being
                            // present.
                            if (oLstItem.SubItems.Count > 1)
                            {
                                oLstItem.SubItems[1].Text = oSet.Item(j).Item(2).ToString();
                            }
                            else
                            {
                                oLstItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, oSet.Item(j).Item(2).ToString()));
                            }
                            // Match ignores case: with m_sActiveFlush set to "z2", the row "Z2"
                            // becomes active.
                            if (sTmp.ToUpper() == m_sActiveFlush.ToUpper())
                            {
                                oLstItem.Selected = true;
                                oLstItem.Focused = true;
                                // Besides loading this run's fields, lstView_ItemClick first saves
                                // the previously active item, which is null on a first load, so
                                // nothing is saved.
                                lstView_ItemClick(oLstItem);
                                bActFindFlag = true;
                            }
                        }
                    }
                    // The table is reset and cleared here, on the success path, so the cleanup
                    // below sees null and does not reset it a second time.
                    oTable.Reset();
                    oTable = null;
                    // If no ID matched m_sActiveFlush, the first row in ZONE_SEQ order becomes the
                    // active run. With an empty list nothing is selected and the zone controls
                    // stay disabled.
                    if (lstView.Items.Count > 0 && !bActFindFlag)
                    {
                        lstView.Items[0].Selected = true;
                        lstView_ItemClick(lstView.Items[0]);
                    }
                    // When OpenUDFTable returns null, control skips this block and the method
                    // returns false without showing a message.
                    functionReturnValue = true;
                    return functionReturnValue;
                }
            }
            catch
            {
            }
            // Runs after an exception too, because the catch block is empty and execution falls
            // through to this point.
            if (!(oTable is null))
            {
                oTable.Reset();
            }
            oTable = null;
            // When the Visual Basic Err object holds a nonzero number, its description is shown in
            // a message box.
            if (Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg("Read Data: " + Information.Err().Description, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
            }
            return functionReturnValue;
        }

        //-----------------------------------------------------------------------------
        //---- Name:          SaveData()                 07/09/2001
        //---- Input:         nope
        //              nope
        //---- Reason:        Save everything to database
        //---- Excption:      Will trap errors.
        //-----------------------------------------------------------------------------
        private bool SaveData()
        {
            // Stores the on-screen order of runs: each listed run's ZONE_SEQ field gets its
            // 0-based list position. The OK task, cmdClose_Click and cmdBatchRun_Click call this
            // method. Returns true unless the table cannot be opened or an exception is thrown.
            bool functionReturnValue = false;
            XDBTable oTable = null;
            try
            {
                functionReturnValue = false;
                int locLstViewIdx = 0;
                locLstViewIdx = lstView.Items.Count;
                int i = 0;
                string sTmp = "";
                HnField oField = new HnField();
                // An empty list opens no table and still returns true.
                if (locLstViewIdx > 0)
                {
                    oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
                    if (oTable is null)
                    {
                        return functionReturnValue;
                    }
                    int nSeqFld = 0;
                    // The field index is looked up once and then used for every record in the
                    // loop.
                    nSeqFld = oTable.FindField("ZONE_SEQ");
                    i = 0;
                    // Example: with list order Z3, Z1, Z2, ZONE_SEQ becomes 0 for Z3, 1 for Z1 and
                    // 2 for Z2. The next ReadData sorts on these numbers and shows the same order.
                    for (i = 0; i < locLstViewIdx; i++)
                    {
                        sTmp = CHaStrHandle.StrTrim(lstView.Items[i].Text);
                        if (sTmp.Length > 0)
                        {
                            // A run that RecSeek cannot find, or whose field cannot be fetched, is
                            // skipped without any error, and the loop goes on with the next item.
                            if (oTable.RecSeek(sTmp, 1) && oTable.FetchField(nSeqFld, oField))
                            {
                                oField.Value = i;
                                oTable.UpdateField(nSeqFld, oField);
                            }
                        }
                    }
                }
                // Reached even when some IDs were not found. Only an exception or a null table
                // leaves the result false.
                functionReturnValue = true;
            }
            catch
            {
            }
            if (!(oTable is null))
            {
                oTable.Reset();
            }
            oTable = null;
            return functionReturnValue;
        }

        //Default suggested ID format is YYYYMMDDHHMMSS
        //bInsert: True: insert before selected, False: Add to the end
        private void CreateRun(bool bInsert = false)
        {
            // Adds a new run: it asks for an ID through frmIDSuggestion, appends a record and adds
            // a list item, then makes that item active. With bInsert set and an item selected, the
            // new item is placed in front of the selected one; otherwise it goes at the end of the
            // list.
            XDBTable oTable = null;
            try
            {
                string sID = "";
                string sDescript = "";
                // The same ID type settings are used by ChangeID, cmdClone_Click and
                // EditDescription.
                frmIDSuggestion frmID = new frmIDSuggestion
                {
                    m_nIDType = 37,
                    m_nIDType2 = -1,
                    m_bGetDescription = false
                };
                // If the dialog fails to initialise or the user does not confirm, the method
                // returns before any table is opened.
                if (frmID.Init())
                {
                    frmID.ShowDialog(this);
                    if (frmID.m_bOK)
                    {
                        sID = frmID.m_sID;
                        sDescript = frmID.m_sDescript;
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
                HnRecord oRec = new HnRecord();
                oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
                // BlankRecord fills oRec with an empty record laid out like the run table's
                // records. The record is only built when the table opened.
                if (oTable is not null && oTable.BlankRecord(oRec))
                {
                    if (mdlHaUDFSrv.GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun) is not null)
                    {
                        // SaveItemRec copies the values now in the form's text boxes, combo and
                        // colour box into the blank record. So a new run starts with the criteria
                        // of the run currently on screen.
                        SaveItemRec(oRec);
                        //Show default value
                    }
                    // ID and description are set after SaveItemRec so that they are not
                    // overwritten.
                    oRec.Item(1).Value = sID;
                    oRec.Item(2).Value = sDescript;
                    // The list is changed only if the append succeeds, so a failed append leaves
                    // the list as it was.
                    if (oTable.AppendRecord(oRec, true, true))
                    {
                        ListViewItem oLstItem;
                        // The single & means both conditions are evaluated. Example: with item 2
                        // selected and bInsert true, the new item goes in at index 2 and the old
                        // item moves to index 3, losing its selection.
                        if (lstView.SelectedItems.Count > 0 & bInsert)
                        {
                            oLstItem = lstView.Items.Insert(lstView.SelectedItems[0].Index, sID);
                            lstView.SelectedItems[0].Selected = false;
                        }
                        else
                        {
                            oLstItem = lstView.Items.Add(sID);
                        }
                        if (oLstItem.SubItems.Count > 1)
                        {
                            oLstItem.SubItems[1].Text = sDescript;
                        }
                        else
                        {
                            oLstItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sDescript));
                        }
                        oLstItem.Selected = true;
                        oLstItem.Focused = true;
                        // The table is released before lstView_ItemClick runs, because that method
                        // opens the run table itself, first to save the previous item and then to
                        // load this one.
                        if (!(oTable is null))
                        {
                            oTable.Reset();
                        }
                        oTable = null;
                        // This first saves the previously active run from the text boxes, then
                        // loads the new record, which holds those same values.
                        lstView_ItemClick(oLstItem);
                    }
                }
            }
            catch
            {
            }
            if (!(oTable is null))
            {
                oTable.Reset();
            }
            oTable = null;
        }

        //To change run naeme
        private void ChangeID()
        {
            // Renames the selected run. The new ID, and the description if one is given, go into
            // the run record and the list item. Sequence records then have field 4 changed from
            // the old run ID to the new one and their own ID rebuilt as newID_sequence.
            // Sequence-valve records whose ID is oldID_sequence are renamed the same way.
            XDBTable oTable = null;
            try
            {
                ListViewItem oLstItem;
                string sRecID = "";
                // With no selection or a blank ID, nothing is opened and nothing changes.
                if (lstView.SelectedItems.Count == 0)
                {
                    return;
                }
                oLstItem = lstView.SelectedItems[0];
                sRecID = oLstItem.Text.Trim();
                if (sRecID.Length < 1)
                {
                    return;
                }
                string sID = "";
                string sDescript = "";
                frmIDSuggestion frmID = new frmIDSuggestion
                {
                    m_nIDType = 37,
                    m_nIDType2 = -1,
                    m_bGetDescription = false
                };
                if (frmID.Init())
                {
                    frmID.ShowDialog(this);
                    if (frmID.m_bOK)
                    {
                        sID = frmID.m_sID;
                        sDescript = frmID.m_sDescript;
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
                HnRecord oRec = new HnRecord();
                oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
                if (oTable is null)
                {
                    return;
                }
                // If the old ID cannot be found, an error is shown and the method returns before
                // any related table is touched.
                if (!oTable.SeekRecord(sRecID, oRec, DBConst.XDBRecAccept.ACCEPT_FORWARD, true))
                {
                    CMsgSrv.SysMsg("Could not locate Flush Zone '" + sRecID + "' in DB.", CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
                    oTable.Reset();
                    oTable = null;
                    return;
                }
                oRec.Item(1).Value = sID;
                // An empty description from the dialog keeps the stored description and the text
                // already shown in the list.
                if (sDescript.Length > 0)
                {
                    oRec.Item(2).Value = sDescript;
                }
                // Dependent tables are updated only after the run record itself was renamed. If
                // that update fails, the method returns with nothing else changed.
                if (oTable.UpdateRecord(oRec, true, false, false))
                {
                    oLstItem.Text = sID;
                    if (sDescript.Length > 0)
                    {
                        oLstItem.SubItems[1].Text = sDescript;
                    }
                }
                else
                {
                    oTable.Reset();
                    oTable = null;
                    return;
                }

                //Update the run ID where it is used
                HnField oField = new HnField();
                // The sequence table is walked from its first record to its last with RecTop and
                // RecSkip. Field 4 holds the owning run ID and field 5 the sequence number.
                XDBTable oSeqTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, -999, -999);
                //Change UDFSeq
                if (oSeqTable.RecTop(1))
                {
                    do
                    {
                        oSeqTable.FetchField(4, oField);
                        // An exact, case-sensitive match against the trimmed value of field 4.
                        if (((string)oField.Value).Trim() == sRecID)
                        {
                            oField.Value = sID;
                            oSeqTable.UpdateField(4, oField);
                            oSeqTable.FetchField(5, oField);    //SEQUENCE
                            int nSeq = (int)oField.Value;
                            oSeqTable.FetchField(1, oField);    //ID
                            // Example: renaming run R1 to R2 turns a sequence record with sequence
                            // 3 from ID R1_3 into R2_3, and its field 4 from R1 into R2.
                            oField.Value = sID + "_" + nSeq.ToString();
                            oSeqTable.UpdateField(1, oField);
                        }
                    }
                    while (oSeqTable.RecSkip(1, 1));
                }
                //Change UDFSValve
                XDBTable oSValveTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoSEQValve, -999, -999);
                // Sequence-valve records hold their sequence number in field 5 and their ID in
                // field 1. Their IDs are compared with oldID_sequence built from that number.
                if (oSValveTable.RecTop(1))
                {
                    do
                    {
                        oSValveTable.FetchField(5, oField); //SEQUENCE
                        int nSeq = (int)oField.Value;
                        oSValveTable.FetchField(1, oField);     //ID
                        // Example: for sequence 3, a record whose ID is R1_3 is renamed to R2_3.
                        // Records with other IDs are left as they are.
                        if (((string)oField.Value).Trim() == sRecID + "_" + nSeq.ToString())
                        {
                            oField.Value = sID + "_" + nSeq.ToString();
                            oSValveTable.UpdateField(1, oField);
                        }
                    }
                    while (oSValveTable.RecSkip(1, 1));
                }
            }
            catch
            {
            }
            // Only the run table is reset here. The sequence and sequence-valve tables are not.
            if (!(oTable is null))
            {
                oTable.Reset();
            }
            oTable = null;
        }

        //---- Icon:           cmdBatchRun_Click                      07/10/2001
        //---- Inputs:         nope
        //---- Outputs:        nope
        //---- Reason:         batch run
        //---- Excption:       none
        private void cmdBatchRun_Click()
        {
            // After the user confirms with OK, only SaveData runs, which stores the list order.
            if (Interaction.MsgBox(Properties.Resources.STR_ABOUT_TO_BATCH_RUN_UDF_SIMULATIONS, Microsoft.VisualBasic.MsgBoxStyle.OkCancel, Properties.Resources.STR_CONFIRMATION) == Microsoft.VisualBasic.MsgBoxResult.Ok)
            {
                SaveData();
            }
        }

        public async void cmdAddValve_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // Without UDF info there is nothing to select from, so the click does nothing.
            CHaUDFInfo oUDFInfo = mdlHaUDFSrv.GetUDFInfo();
            if (oUDFInfo is null)
            {
                return;
            }
            string sValve = "";
            // The await frees the UI thread while the user picks a valve. An empty result means
            // nothing was selected.
            sValve = await mdlHaUDFSrv.SelectUDFValve(oUDFInfo, Handle, Properties.Resources.STR_PLEASE_SELECT_ZONE_VALVE, false);
            // Valves are kept as one comma-separated string: an empty box with V7 picked becomes
            // "V7", and then picking V9 gives "V7,V9". Duplicates are not checked.
            if (sValve.Length > 0)
            {
                string sOldValves = "";
                sOldValves = (txtZoneValves.Text.Trim());
                if (sOldValves.Length < 1)
                {
                    txtZoneValves.Text = sValve;
                }
                else
                {
                    txtZoneValves.Text = (sOldValves + "," + sValve);
                }
            }
        }

        public void cmdClose_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // The form closes only if the list order was saved. Otherwise a warning goes to the
            // status bar and the form stays open.
            if (SaveData())
            {
                Close();
            }
            else
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_SAVE_DATA, CHaMsgInfo.MsgType.WRN, CHaMsgInfo.MsgPlace.StatusBar);
            }
        }

        //---- Icon:           cmdDel_Click                      07/08/2001
        //---- Inputs:         nope
        //---- Outputs:        nope
        //---- Reason:         Delete a flush zone
        //---- Excption:       none
        private void DeleteRun()
        {
            // Deletes the selected run after the user confirms. It removes the run record, its
            // sequences, its sequence valves and its note files, then removes the list item and
            // activates another item. Exceptions are only written to the trace output.
            try
            {
                ListViewItem oLstItem = null;
                int nIdx = 0;
                string sID = "";
                if (lstView.SelectedItems.Count == 0)
                {
                    return;
                }
                oLstItem = lstView.SelectedItems[0];
                sID = oLstItem.Text.Trim();
                if (sID.Length < 1)
                {
                    return;
                }
                // If the user declines, nothing is deleted.
                if (!CHaEditingSrv.GetComfirmed(Properties.Resources.STR_ABOUT_TO_DELETE_FLUSHING_ZONE + sID + "'..."))
                {
                    return;
                }

                //---Delete all flush zone information
                mdlHaUDFSrv.DeleteUDFRecord(sID, CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, true);
                // Passing true makes both helpers pack their tables, whatever the auto-pack system
                // setting is.
                DeleteZoneSequences(sID, true);
                DeleteZoneValves(sID, true);
                //---End of deleting all flush zone information

                DeleteNotesByZone(sID);

                //---Delete the item
                nIdx = oLstItem.Index;
                // Example: deleting index 3 of five items selects index 2. Deleting index 0 or 1
                // selects the last remaining item instead.
                lstView.Items.RemoveAt(nIdx);
                if (lstView.Items.Count > 0)
                {
                    // Selecting the neighbour also calls lstView_ItemClick, which loads that run's
                    // values into the form.
                    if (nIdx > 1)
                    {
                        lstView.Items[nIdx - 1].Selected = true;
                        lstView_ItemClick(lstView.Items[nIdx - 1]);
                    }
                    else
                    {
                        lstView.Items[lstView.Items.Count - 1].Selected = true;
                        lstView_ItemClick(lstView.Items[lstView.Items.Count - 1]);
                    }
                }
                //---End of deleting the item
                lstView.Focus();
            }
            catch (Exception ex)
            {
                // Errors are logged to trace only, so the user sees no message if a step fails.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        private void DeleteNotesByZone(string sID)
        {            
            try
            {                
                // Removes every file in the project's UDF folder whose name is the run ID followed
                // by an underscore and ends in .txt: for run Z3, files such as Z3_1.txt. Any
                // exception is swallowed, so this step cannot interrupt DeleteRun.
                Microsoft.VisualBasic.FileSystem.Kill(CHaPrjSrv.GetPrjDBPath() + @"\UDF\" + sID + "_*.txt");
            }
            catch (Exception) { }
        }

        //Deletes the sequences that are part of the passed flush zone
        private void DeleteZoneSequences(string sZone, bool bAutoPack)
        {
            // Deletes every sequence record whose field 4, trimmed and compared without regard to
            // case, equals sZone. It then packs the table when asked to or when the auto-pack
            // setting is on.
            XDBTable oTable = null;
            try
            {
                oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, -999, -999);
                if (oTable is null)
                {
                    return;
                }

                if (oTable.RecTop(1))
                {
                    // Without a forced pack, packing follows the auto-pack system setting read
                    // through HxDll.
                    if (!bAutoPack)
                    {
                        // When the caller did not force packing, the system auto-pack setting
                        // decides whether to pack.
                        bAutoPack = HxDll.Hx_GetSysBool((int)GlobalEnum.EMSystemVarType.SYSVAR_AUTO_PACK);
                    }
                    HnField oField = new HnField();
                    do
                    {
                        if (oTable.FetchField(4, oField))
                        {
                            // Deleted records are skipped over by RecSkip and removed for good
                            // only by Pack below.
                            if (CHaStrHandle.StrTrim(oField.Value).ToUpper() == sZone.ToUpper())
                            {
                                oTable.DeleteRec(1);
                            }
                        }
                    }
                    while (oTable.RecSkip(1, 1));
                    // The table is packed once, after all deletions, not after each record.
                    if (bAutoPack)
                    {
                        oTable.Pack();
                    }
                }
            }
            catch
            {
            }
            if (!(oTable is null))
            {
                oTable.Reset();
            }
            oTable = null;
            if (Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
            }
        }

        //Deletes valves which are part of the passed flush zone
        private void DeleteZoneValves(string sZone, bool bAutoPack)
        {
            // Deletes sequence-valve records that belong to sZone. A record matches when its ID
            // equals sZone, an underscore and the record's own sequence number, compared without
            // regard to case.
            XDBTable oTable = null;
            try
            {
                oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoSEQValve, -999, -999);
                if (oTable is null)
                {
                    return;
                }
                if (oTable.RecTop(1))
                {
                    if (!bAutoPack)
                    {
                        bAutoPack = HxDll.Hx_GetSysBool((int)GlobalEnum.EMSystemVarType.SYSVAR_AUTO_PACK);
                    }
                    HnField oField = new HnField();
                    int i = 0;
                    do
                    {
                        if (oTable.FetchField(5, oField))
                        {
                            // Field 5 is read first, because the ID to match is built from this
                            // sequence number.
                            i = oField.ToInt32;
                            if (oTable.FetchField(1, oField))   //ID field
                            {
                                // Example: zone "z1" and sequence 2 give "Z1_2", which matches a
                                // stored ID of "z1_2" once both sides are uppercased.
                                if (CHaStrHandle.StrTrim(oField.Value).ToUpper() == sZone.ToUpper() + "_" + i.ToString())
                                {
                                    // A message box is shown for each deleted record, before that
                                    // record is deleted.
                                    CMsgSrv.SysMsg(CHaStrHandle.StrTrim(oField.Value) + " deleted", CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
                                    oTable.DeleteRec(1);
                                }
                            }
                        }
                    }
                    while (oTable.RecSkip(1, 1));
                    if (bAutoPack)
                    {
                        oTable.Pack();
                    }
                }
            }
            catch
            {
            }
            if (!(oTable is null))
            {
                oTable.Reset();
            }
            oTable = null;
            if (Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
            }
        }

        //----Edit value description
        private void EditDescription()
        {
            // Asks for a new description for the selected run and stores it in the run record. The
            // list item is updated only when mdlHaUDFSrv.EditUDFDescription reports success.
            ListViewItem oLstItem;
            string sID = "";
            if (lstView.SelectedItems.Count == 0)
            {
                return;
            }
            oLstItem = lstView.SelectedItems[0];
            sID = oLstItem.Text.Trim();
            if (sID.Length < 1)
            {
                return;
            }

            //Get new description
            string sDescript = "";

            // The dialog opens with the current description already filled in, so the user edits
            // it rather than retyping it.
            frmIDSuggestion frmID = new frmIDSuggestion
            {
                m_nIDType = 37,
                m_nIDType2 = -1,
                m_bGetDescription = true,
                m_sDescript = oLstItem.SubItems[1].Text
            };
            // If the dialog fails to initialise, it is not shown and sDescript stays empty for the
            // update below. A cancelled dialog returns without any change.
            if (frmID.Init())
            {
                frmID.ShowDialog(this);
                if (!frmID.m_bOK)
                {
                    return;
                }
                sDescript = frmID.m_sDescript;
            }

            // The database is updated first, so the list never shows a description that was not
            // stored.
            if (mdlHaUDFSrv.EditUDFDescription(sID, CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, sDescript))
            {
                if (oLstItem.SubItems.Count > 1)
                {
                    oLstItem.SubItems[1].Text = sDescript;
                }
                else
                {
                    oLstItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sDescript));
                }
            }
        }

        public void cmdDown_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // Moves the selected run one place down the list. The new order reaches the database
            // only when SaveData runs, for example from the OK task.
            if (lstView.SelectedItems.Count == 0)
            {
                return;
            }
            ListViewItem oLstItem = lstView.SelectedItems[0];
            if (lstView.Items.Count < 2)
            {
                return;
            }
            int i = oLstItem.Index;
            // The last item cannot move down.
            if (i >= lstView.Items.Count - 1)
            {
                return;
            }
            // Focus is given to the list before the item is removed and reinserted.
            lstView.Focus(); //Failure safe runtime error

            //----Get item information and delete it
            string sID = "";
            string sDescript = "";
            sID = oLstItem.Text;
            sDescript = oLstItem.SubItems[1].Text;
            // After the item at i is removed, inserting at i + 1 puts the run one place further
            // down: index 2 of five goes to index 3, past the item that was at 3.
            lstView.Items.RemoveAt(i);

            //----Insert an item and put back the removed one
            oLstItem = lstView.Items.Insert(i + 1, sID);
            if (oLstItem.SubItems.Count > 1)
            {
                oLstItem.SubItems[1].Text = sDescript;
            }
            else
            {
                oLstItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sDescript));
            }
            // Changing the selection raises SelectedIndexChanged, which goes through
            // lstView_DoubleClick to lstView_ItemClick for this item.
            oLstItem.Selected = true;
            oLstItem.Focused = true;
        }

        //---- Icon:           JctHighlight                      07/09/2001
        //---- Inputs:         sPressSetName - selection set name
        //              nColor        - color
        //---- Outputs:        bool
        //---- Reason:         Highlight a junction selection set
        //---- Excption:       Log errors.
        public async void cmdHighlight_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // Highlights on the map the selection set named in cmbSelSet, in the colour of
            // picHighlightColor.
            CHaStrHandle oStrH = new CHaStrHandle();
            int nColor = 0;
            // The combo text can hold more than the name, so only the part before the first comma
            // is used: "SS1_A, Area" gives "SS1_A".
            string sSelSet = (oStrH.GetFirstToken(cmbSelSet.Text, ","));
            // The colour is converted to the OLE integer form, the same form used for the COLOR
            // field.
            nColor = ColorTranslator.ToOle(picHighlightColor.BackColor);
            await CHaMapSelection.SS2Selection(sSelSet, nColor, true);
        }

        //Clears all highlighting
        public void cmdResetMap_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // Removes all highlighting from the map, including what cmdHighlight_Click drew.
            CHaMapBaseSrv.Instance.ClearEventGeometry();
        }

        public void cmdSelSet_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // The builder starts with the current selection-set name, and Hx_RunSelectID may write
            // a new name into it.
            System.Text.StringBuilder sInit = new System.Text.StringBuilder(100);
            string strRetSel = "";
            CHaStrHandle oStrH = new CHaStrHandle();
            strRetSel = (oStrH.GetFirstToken(cmbSelSet.Text, ","));
            sInit.Append(strRetSel);
            // Only when the call returns true is the edited text taken. Otherwise the name from
            // the combo is kept.
            if (HxDll.Hx_RunSelectID(Handle, 106, false, sInit))
            {
                strRetSel = sInit.ToString();
            }
            // The combo is reloaded so that new or renamed sets show up, and strRetSel is passed
            // in as well.
            m_oDataCombo.Refresh(true, strRetSel, false, true);
        }

        //---- Icon:           cmdUp_Click                      07/08/2001
        //---- Inputs:         nope
        //---- Outputs:        nope
        //---- Reason:         Move up ahead of the previous item
        //---- Excption:       none
        public void cmdUp_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // Mirror of cmdDown_Click: it moves the selected run one place up, and only in the
            // list until SaveData stores the order.
            if (lstView.SelectedItems.Count == 0)
            {
                return;
            }
            ListViewItem oLstItem = lstView.SelectedItems[0];
            if (lstView.Items.Count < 2)
            {
                return;
            }
            int i = oLstItem.Index;
            // The first item cannot move up.
            if (i < 1)
            {
                return;
            }
            lstView.Focus(); //Failure safe runtime error

            //----Get item information and delete it
            string sID = "";
            string sDescript = "";
            sID = oLstItem.Text;
            sDescript = oLstItem.SubItems[1].Text;
            // After the removal, inserting at i - 1 puts the run in front of its former upper
            // neighbour: index 2 goes to index 1.
            lstView.Items.RemoveAt(i);

            //----Insert an item and put back the removed one
            oLstItem = lstView.Items.Insert(i - 1, sID);
            if (oLstItem.SubItems.Count > 1)
            {
                oLstItem.SubItems[1].Text = sDescript;
            }
            else
            {
                oLstItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sDescript));
            }
            oLstItem.Selected = true;
            oLstItem.Focused = true;
        }

        //---- Name:          cmdClone_Click()                 07/09/2001
        //---- Input:         nope
        private void cmdClone_Click()
        {
            // Copies the selected run's record under a new ID and description from
            // frmIDSuggestion, adds the copy at the end of the list and makes it active. All other
            // stored fields are copied as they are.
            XDBTable oTable = null;
            ListViewItem oLstItem;
            string sRecID = "";
            if (lstView.SelectedItems.Count == 0)
            {
                return;
            }
            oLstItem = lstView.SelectedItems[0];
            sRecID = oLstItem.Text.Trim();
            if (sRecID.Length < 1)
            {
                return;
            }
            try
            {
                string sID = "";
                string sDescript = "";
                frmIDSuggestion frmID = new frmIDSuggestion
                {
                    m_nIDType = 37,
                    m_nIDType2 = -1,
                    m_bGetDescription = false
                };
                if (frmID.Init())
                {
                    frmID.ShowDialog(this);
                    if (frmID.m_bOK)
                    {
                        sID = frmID.m_sID;
                        sDescript = frmID.m_sDescript;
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

                //---Clone
                HnRecord oRec = new HnRecord();
                // The original record is fetched with SeekRecord and then appended again with only
                // fields 1 and 2 changed.
                oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
                if (!(oTable is null))
                {
                    //get original record
                    if (oTable.SeekRecord(sRecID, oRec, DBConst.XDBRecAccept.ACCEPT_FORWARD, true))
                    {
                        oRec.Item(1).Value = sID;
                        oRec.Item(2).Value = sDescript;
                        if (oTable.AppendRecord(oRec, true, true))
                        {
                            // The clone always goes to the end of the list, unlike CreateRun in
                            // insert mode.
                            oLstItem = lstView.Items.Add(sID);
                            if (oLstItem.SubItems.Count > 1)
                            {
                                oLstItem.SubItems[1].Text = sDescript;
                            }
                            else
                            {
                                oLstItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sDescript));
                            }
                            oLstItem.Selected = true;
                            oLstItem.Focused = true;
                            if (!(oTable is null))
                            {
                                oTable.Reset();
                            }
                            oTable = null;
                            // The table is reset before this call for the same reason as in
                            // CreateRun: lstView_ItemClick opens the run table itself.
                            lstView_ItemClick(oLstItem);
                        }
                    }
                }
            }
            catch
            {
            }
            if (!(oTable is null))
            {
                oTable.Reset();
            }
            oTable = null;
        }

        private void frmUDFRunManager_FormClosed(System.Object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
        {
            // Drops the form's references to the active item and the combo wrapper.
            m_oActLstItem = null;
            m_oDataCombo = null;
        }

        public void lstView_DoubleClick(System.Object eventSender, System.EventArgs eventArgs)
        {
            // This handler is wired to both SelectedIndexChanged and DoubleClick on lstView. A
            // selection change that leaves nothing selected returns here.
            if (lstView.SelectedItems.Count == 0)
            {
                return;
            }
            lstView_ItemClick(lstView.SelectedItems[0]);
        }

        //---- Name:          lstView_ItemClick()                 07/09/2001
        //---- Input:         nope
        private void lstView_ItemClick(ListViewItem Item)
        {
            XDBTable oTable = null;
            try
            {
                // While this flag is true, clicks neither save nor load anything.
                if (m_bBeingEdit)
                {
                    return;
                }
                ListViewItem oLstItem;
                string sID = "";
                oLstItem = Item;
                if (oLstItem is null)
                {
                    return;
                }
                sID = oLstItem.Text.Trim();
                if (sID.Length < 1)
                {
                    return;
                }

                //---Save anything I need to save
                if (!(m_oActLstItem is null))
                {
                    // The outgoing run is saved before any field of the new run is loaded. Loading
                    // first would overwrite the edits before they could be saved.
                    SaveItem(m_oActLstItem);
                }
                //---Show new data
                HnRecord oRec = new HnRecord();
                int nIdx = 0;
                oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
                // If the record is not found, the text boxes keep their old values, but the item
                // still becomes active below.
                if (!(oTable is null) && oTable.SeekRecord(sID, oRec, DBConst.XDBRecAccept.ACCEPT_FORWARD, true))
                {
                    //---Flush location
                    nIdx = oRec.FindField("ZONE_SEQ");
                    // Field indexes start at 1, so a FindField result of 0 or less means the
                    // column is missing, and that box is left unchanged.
                    if (nIdx > 0)
                    {
                        // The box bound to ZONE_SEQ is txtLocation, and SaveItemRec writes it back
                        // only when it holds a number.
                        txtLocation.Text = oRec.Item(nIdx).ToString();
                    }
                    nIdx = oRec.FindField("DATE");
                    if (nIdx > 0)
                    {
                        txtDate.Text = CHaStrHandle.StrTrim(oRec.Item(nIdx).Value);
                    }
                    nIdx = oRec.FindField("TIME");
                    if (nIdx > 0)
                    {
                        txtTime.Text = CHaStrHandle.StrTrim(oRec.Item(nIdx).Value);
                    }
                    nIdx = oRec.FindField("MIN_FLOW");
                    if (nIdx > 0)
                    {
                        txtMinAllowedFlow.Text = oRec.Item(nIdx).ToString();
                    }
                    nIdx = oRec.FindField("MIN_VELOC");
                    if (nIdx > 0)
                    {
                        txtMinAllowedValocity.Text = oRec.Item(nIdx).ToString();
                    }
                    nIdx = oRec.FindField("MAX_VOLUME");
                    if (nIdx > 0)
                    {
                        txtMaxAllowedVolume.Text = oRec.Item(nIdx).ToString();
                    }
                    nIdx = oRec.FindField("MAX_LENGTH");
                    if (nIdx > 0)
                    {
                        txtMaxAllowedLength.Text = oRec.Item(nIdx).ToString();
                    }
                    //---Distribution system location
                    nIdx = oRec.FindField("MIN_PRESS");
                    if (nIdx > 0)
                    {
                        txtMinResPressure.Text = oRec.Item(nIdx).ToString();
                    }
                    nIdx = oRec.FindField("CHK_PRESS");
                    if (nIdx > 0)
                    {
                        txtMinValPressure.Text = oRec.Item(nIdx).ToString();
                    }
                    nIdx = oRec.FindField("JCT_SELSET");
                    if (nIdx > 0)
                    {
                        // The stored selection-set name is trimmed and then selected in the combo
                        // through the wrapper.
                        m_oDataCombo.SelectItem(CHaStrHandle.StrTrim(oRec.Item(nIdx).Value));
                    }
                    nIdx = oRec.FindField("COLOR");
                    if (nIdx > 0)
                    {
                        // COLOR holds an OLE colour integer, the same form that SaveItemRec
                        // writes, so colours survive a save and reload.
                        picHighlightColor.BackColor = ColorTranslator.FromOle(oRec.Item(nIdx).ToInt32);
                    }
                    nIdx = oRec.FindField("ZONE_VALVE");
                    if (nIdx > 0)
                    {
                        txtZoneValves.Text = CHaStrHandle.StrTrim(oRec.Item(nIdx).Value);
                    }
                    nIdx = oRec.FindField("STRESS");
                    if (nIdx > 0)
                    {
                        txtMinShearStress.Text = oRec.Item(nIdx).ToString();
                    }
                    nIdx = oRec.FindField("MAX_PRESS");
                    if (nIdx > 0)
                    {
                        txtMaxValPressure.Text = oRec.Item(nIdx).ToString();
                    }
                    nIdx = oRec.FindField("MAX_VEL");
                    if (nIdx > 0)
                    {
                        txtMaxAllowedValocity.Text = oRec.Item(nIdx).ToString();
                    }
                }

                // From here on, this item is the one that SaveItem, OK and Save write to.
                m_oActLstItem = Item;
                m_sActiveFlush = sID;
                // These controls need an active run, and InitControl disabled them.
                cmbSelSet.Enabled = true;
                cmdSelSet.Enabled = true;
                cmdHighlight.Enabled = true;
                cmdReset.Enabled = true;
                txtZoneValves.Enabled = true;
                cmdAddValve.Enabled = true;
            }
            catch
            {
            }
            if (!(oTable is null))
            {
                oTable.Reset();
            }
            oTable = null;
            // The Err check works as in ReadData.
            if (Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
            }
        }

        public void picHighlightColor_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // The current colour is passed to the colour dialog as ARGB, and the returned ARGB
            // value becomes the new highlight colour.
            ColorDialog oDlg = new ColorDialog();
            picHighlightColor.BackColor = Color.FromArgb(CHaColor.GetCommDlgColor(oDlg, picHighlightColor.BackColor.ToArgb(), true));
        }

        public void tBar_ButtonClick(System.Object eventSender, System.EventArgs eventArgs)
        {
            // The Tag string chooses the task. The separator has no Tag and is ignored.
            ToolStripItem oButton = (ToolStripItem)eventSender;
            if (oButton.Tag is not null)
            {
                DoTask(oButton.Tag.ToString());
            }
        }

        //---- Name:          SaveItem                 07/05/2001
        //---- Input:         nope
        //              nope
        //---- Reason:        save item data
        //---- Excption:      Will trap errors.
        private bool SaveItem(ListViewItem oItem)
        {
            // Writes the form's current values into the stored record of oItem. Returns true when
            // the lookup ran without an exception, even if no record matched.
            bool functionReturnValue = false;
            XDBTable oTable = null;
            try
            {
                functionReturnValue = false;
                if (oItem is null)
                {
                    return functionReturnValue;
                }
                string sFlushName = "";
                // The item text is used as it is, without trimming, unlike the IDs used elsewhere
                // in this class.
                sFlushName = oItem.Text;
                if (sFlushName.Length < 1)
                {
                    return functionReturnValue;
                }
                oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
                if (oTable is null)
                {
                    return functionReturnValue;
                }
                HnRecord oRec = new HnRecord();
                // SaveItemRec is called and the record updated only when the record is found.
                if (oTable.SeekRecord(sFlushName, oRec, DBConst.XDBRecAccept.ACCEPT_FORWARD, true))
                {
                    if (SaveItemRec(oRec))
                    {
                        oTable.UpdateRecord(oRec, true, false, false);
                    }
                }
                // Set even when SeekRecord found nothing, so a true result does not mean a record
                // was written.
                functionReturnValue = true;
            }
            catch
            {
            }
            if (!(oTable is null))
            {
                oTable.Reset();
            }
            oTable = null;
            return functionReturnValue;
        }

        private bool SaveItemRec(HnRecord oRec)
        {
            // Invoke runs the body on the thread that owns the form. This is needed because
            // AutoCreate calls this method from inside QueuedTask.Run, off the UI thread, and the
            // body reads text boxes and the combo.
            Invoke(new System.Action(() =>
            {
                CHaStrHandle oStrH = new CHaStrHandle();
                int nIdx = 0;
                nIdx = oRec.FindField("ZONE_SEQ");
                // ZONE_SEQ is written only when txtLocation holds a number. Convert.ToInt16 throws
                // for a number outside -32768 to 32767, such as 40000.
                if (nIdx > 0 && Information.IsNumeric(txtLocation.Text.Trim()))
                {
                    oRec.Item(nIdx).Value = Convert.ToInt16(txtLocation.Text.Trim());
                }

                nIdx = oRec.FindField("DATE");
                if (nIdx > 0)
                {
                    oRec.Item(nIdx).Value = txtDate.Text.Trim();
                }

                nIdx = oRec.FindField("TIME");
                if (nIdx > 0)
                {
                    oRec.Item(nIdx).Value = txtTime.Text.Trim();
                }

                nIdx = oRec.FindField("MIN_FLOW");
                if (nIdx > 0)
                {
                    // An empty box marks the field blank instead of storing zero. Other text is
                    // stored as the number Str2Dbl returns.
                    if (txtMinAllowedFlow.Text.Trim().Length > 0)
                        oRec.Item(nIdx).Value = oStrH.Str2Dbl(txtMinAllowedFlow.Text);
                    else
                        oRec.Item(nIdx).m_bBlank = true;
                }

                nIdx = oRec.FindField("MIN_VELOC");
                if (nIdx > 0)
                {
                    if (txtMinAllowedValocity.Text.Trim().Length > 0)
                        oRec.Item(nIdx).Value = oStrH.Str2Dbl(txtMinAllowedValocity.Text);
                    else
                        oRec.Item(nIdx).m_bBlank = true;
                }

                nIdx = oRec.FindField("MAX_VOLUME");
                if (nIdx > 0)
                {
                    if (txtMaxAllowedVolume.Text.Trim().Length > 0)
                        oRec.Item(nIdx).Value = oStrH.Str2Dbl(txtMaxAllowedVolume.Text);
                    else
                        oRec.Item(nIdx).m_bBlank = true;
                }

                nIdx = oRec.FindField("MAX_LENGTH");
                if (nIdx > 0)
                {
                    if (txtMaxAllowedLength.Text.Trim().Length > 0)
                        oRec.Item(nIdx).Value = oStrH.Str2Dbl(txtMaxAllowedLength.Text);
                    else
                        oRec.Item(nIdx).m_bBlank = true;
                }

                nIdx = oRec.FindField("MIN_PRESS");
                if (nIdx > 0)
                {
                    if (txtMinResPressure.Text.Trim().Length > 0)
                        oRec.Item(nIdx).Value = oStrH.Str2Dbl(txtMinResPressure.Text);
                    else
                        oRec.Item(nIdx).m_bBlank = true;
                }

                nIdx = oRec.FindField("CHK_PRESS");
                if (nIdx > 0)
                {
                    if (txtMinValPressure.Text.Trim().Length > 0)
                        oRec.Item(nIdx).Value = oStrH.Str2Dbl(txtMinValPressure.Text);
                    else
                        oRec.Item(nIdx).m_bBlank = true;
                }

                nIdx = oRec.FindField("JCT_SELSET");
                if (nIdx > 0)
                {
                    // Only the selection-set name before the first comma is stored, the same rule
                    // cmdHighlight_Click uses.
                    oRec.Item(nIdx).Value = oStrH.GetFirstToken(cmbSelSet.Text.Trim(), ",");
                }

                nIdx = oRec.FindField("COLOR");
                if (nIdx > 0)
                {
                    // The colour is stored as an OLE integer, the form that lstView_ItemClick
                    // reads back with FromOle.
                    oRec.Item(nIdx).Value = ColorTranslator.ToOle(picHighlightColor.BackColor);
                }

                nIdx = oRec.FindField("ZONE_VALVE");
                if (nIdx > 0)
                {
                    oRec.Item(nIdx).Value = txtZoneValves.Text.Trim();
                }

                nIdx = oRec.FindField("STRESS");
                if (nIdx > 0)
                {
                    // STRESS is stored as the first comma token of the text, not through Str2Dbl,
                    // and an empty box stores an empty string, not a blank.
                    oRec.Item(nIdx).Value = oStrH.GetFirstToken(txtMinShearStress.Text.Trim(), ",");
                }

                nIdx = oRec.FindField("MAX_PRESS");
                if (nIdx > 0)
                {
                    if (txtMaxValPressure.Text.Trim().Length > 0)
                        oRec.Item(nIdx).Value = oStrH.Str2Dbl(txtMaxValPressure.Text);
                    else
                        oRec.Item(nIdx).m_bBlank = true;
                }

                nIdx = oRec.FindField("MAX_VEL");
                if (nIdx > 0)
                {
                    if (txtMaxAllowedValocity.Text.Trim().Length > 0)
                        oRec.Item(nIdx).Value = oStrH.Str2Dbl(txtMaxAllowedValocity.Text);
                    else
                        oRec.Item(nIdx).m_bBlank = true;
                }
            }));
            // Returns true whenever the delegate ran without an exception. Callers that test the
            // result only see false if that changes.
            return true;
        }

        private bool SaveItemDefault()
        {
            // Fills the table's default record with the form's current values. Returns false when
            // there is no table info or no default record.
            bool functionReturnValue = false;
            functionReturnValue = false;
            HnRecord oRec;
            HnTableInfo oInfo = mdlHaUDFSrv.GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun);
            if (oInfo is null)
            {
                return functionReturnValue;
            }
            // Each field SaveItemRec finds is written into the record returned here, with no seek
            // or update on the run table.
            oRec = oInfo.GetDefaultRec();
            if (oRec is null)
            {
                return functionReturnValue;
            }
            functionReturnValue = SaveItemRec(oRec);
            return functionReturnValue;
        }

        //----Do Task
        private void DoTask(string sTask)
        {
            // A null task becomes an empty string, which matches no case and does nothing.
            switch (sTask ?? "")
            {
                case "New":
                    {
                        CreateRun();
                        break;
                    }

                case "Insert":
                    {
                        CreateRun(true);
                        break;
                    }

                case "AutoCreate":
                    {
                        AutoCreate();
                        break;
                    }

                case "Description":
                    {
                        EditDescription();
                        break;
                    }

                case "Delete":
                    {
                        DeleteRun();
                        break;
                    }

                case "OK":
                    {
                        // Invalid input stops OK before anything is saved, and the form stays
                        // open.
                        if (!IsInputValid())
                        {
                            break;
                        }
                        // The active run's fields are saved first, then SaveData stores the list
                        // order. The form closes, with m_bOk set, only if SaveData succeeds.
                        SaveItem(m_oActLstItem);
                        if (SaveData())
                        {
                            m_bOk = true;
                            this.Close();
                        }

                        break;
                    }

                case "Save":
                    {
                        // Save writes only the active run's fields. The list order is stored only
                        // by OK or cmdClose_Click.
                        SaveItem(m_oActLstItem);
                        break;
                    }

                case "SaveDefault":
                    {
                        SaveItemDefault();
                        break;
                    }

                case "Cancel":
                    {
                        // Closes without saving the current edits or the list order, and m_bOk
                        // stays false.
                        Close();
                        break;
                    }

                case "ChangeID":
                    {
                        ChangeID();
                        break;
                    }
            }
        }

        //See if all fields have been setup correctly
        private bool IsInputValid()
        {
            // Checks the minimum allowed velocity of the active run. With no active run there is
            // nothing to check and the result is true.
            bool functionReturnValue = false;
            functionReturnValue = false;
            if (!(m_oActLstItem is null))
            {
                // Examples: "abc" is not numeric and "-1" is negative, so both warn in the status
                // bar and put focus in the box. "0" and "2.5" pass.
                if (txtMinAllowedValocity.Text.Trim().Length > 0)
                {
                    if (!Information.IsNumeric(txtMinAllowedValocity.Text.Trim()))
                    {
                        CMsgSrv.SysMsg(Properties.Resources.STR_INVALID_MIN_ALLOWED_FLUSH_VELOCITY, CHaMsgInfo.MsgType.WRN, CHaMsgInfo.MsgPlace.StatusBar);
                        txtMinAllowedValocity.Focus();
                        return functionReturnValue;
                    }
                    // double.Parse parses the untrimmed text, while IsNumeric above was given the
                    // trimmed text.
                    if (double.Parse(txtMinAllowedValocity.Text) < 0)
                    {
                        CMsgSrv.SysMsg(Properties.Resources.STR_INVALID_MIN_ALLOWED_FLUSH_VELOCITY, CHaMsgInfo.MsgType.WRN, CHaMsgInfo.MsgPlace.StatusBar);
                        txtMinAllowedValocity.Focus();
                        return functionReturnValue;
                    }
                }
                else
                {
                    // An empty minimum velocity is rejected, but unlike the other checks this one
                    // does not move focus.
                    CMsgSrv.SysMsg(Properties.Resources.STR_MIN_ALLOWED_FLUSH_VELOCITY_CANNOT_BE, CHaMsgInfo.MsgType.WRN, CHaMsgInfo.MsgPlace.StatusBar);
                    return functionReturnValue;
                }
            }
            // Reached when no run is active or when the velocity passed every check.
            functionReturnValue = true;
            return functionReturnValue;
        }

        //---- Procedure:     frmUDFRunManager_KeyUp                 07/17/2000
        //---- Inputs:        eventSender: the sender of the event
        //              eventArgs    : the argument with the event
        //---- Outputs:       nope
        //---- Reason:        Capture Key Event(Press F1)
        //---- Excption:      none
        //-----------------------------------------------------------------------------
        public void frmUDFRunManager_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
        {
            // KeyPreview is on for this form, so F1 opens help even when a child control has
            // focus.
            if (eventArgs.KeyCode == Keys.F1)
            { //Help key - F1
                HxDll.Hx_RunHelp(Handle, 15, 5011);
            }
        }

        private async void AutoCreate()
        {
            // Builds flush zones from a polygon layer. Each polygon's shape is buffered by the
            // search distance, and every network element inside the buffer is collected into a new
            // selection set. A zone record that points to that set is appended. Existing zones or
            // sets with the same names need the user's Yes, No or Cancel. When the work is done,
            // the combo and the list are reloaded.
            frmRegionZone frm = new frmRegionZone();

            if (!await frm.Init())
            {
                return;
            }
            if (frm.ShowDialog(this) == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            // Buffer distance, read from the dialog and applied to every polygon below.
            double rDist = frm.SearchDistance;

            CHaWinAPI oApi = new CHaWinAPI();
            XDBTable oSelTable = null;
            XDBTable oALinkTable = null;
            XDBTable oANodeTable = null;
            XDBTable oActTable = null;
            XDBTable oUDFRunTable = null;

            Geometry pGeo;
            Geometry pSelGeo;
            FeatureClass pFeatureClass;
            Feature pFeature;

            string sSelSet = "";
            string sZoneID = "";
            string sRegionID = "";
            int iCount = 0;

            HnRecord oRec = new HnRecord();

            // Characters that are passed to CHaStrHandle.Replace when a region ID is turned into
            // part of a zone or selection-set name.
            char[] separators = new char[] { ' ', ';', ',', '\r', '\t', '\n', '\'', '@', '#', '$', '%', '&',
                    '*', '(', ')'
                };

            ArcGIS.Core.Data.RowCursor pFeatureCursor = null;
            Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
            // A negative index means the chosen polygon layer is not in the focus map, and the
            // method stops with an error.
            int i = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, frm.PolygonLayer, 4, "");
            if (i < 0)
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_INVALID_POLYGON_LAYER + frm.PolygonLayer, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
                return;
            }

            SpatialReference pSP = null;
            // The map's spatial reference is used for projection only when its name is not
            // "Unknown". Otherwise shapes are buffered as they are stored.
            if (pMap.SpatialReference.Name != "Unknown")
            {
                pSP = pMap.SpatialReference;
            }

            FeatureLayer pFeatureLayer = (FeatureLayer)pMap.Layers[i];
            ArcGIS.Core.Data.RowCursor pFeatureRegionCursor = null;
            FeatureClass pFeatureRegionClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);
            // The hourglass cursor is set before the long search starts.
            CHaMapSrv.Instance.AoApp.SetMouseCursor(2);//esriCursorHourglass
            try
            {
                // The GIS work runs inside QueuedTask.Run. A return inside this lambda ends only
                // the lambda, so the combo refresh and ReadData after the await still run, even
                // after Cancel.
                await QueuedTask.Run(async () => //Move everthing to QueuedTask
                {
                    // A null filter returns every polygon in the layer.
                    pFeatureRegionCursor = pFeatureRegionClass.Search(null, false); //search all features of the polygon layer
                    if (pFeatureRegionCursor is null)
                    {
                        CMsgSrv.SysMsg(Properties.Resources.STR_FAILED_TO_SEARCH_POLYGON_LAYER + frm.PolygonLayer, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
                        return;
                    }
                    //Get the first feature.
                    pFeatureRegionCursor.MoveNext(); //move cursor to the next feature

                    Feature pFeatureRegion = (Feature)pFeatureRegionCursor.Current; //get current feature
                    if (pFeatureRegion is null)
                    {
                        CMsgSrv.SysMsg(Properties.Resources.STR_THE_POLYGON_LAYER_HAS_NO_FEATURE, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
                        return;
                    }
                    // The ID field comes from the dialog. It is looked up once on the first
                    // polygon and used for all the others.
                    int iIDField = pFeatureRegion.FindField(frm.IDField);
                    if (iIDField < 0)
                    {
                        CMsgSrv.SysMsg(Properties.Resources.STR_THE_POLYGON_LAYER_HAS_INVALID_ID_FIELD, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
                        return;
                    }

                    // Each element type's feature layer is found once, before the loop, and reused
                    // for every polygon.
                    Dictionary<CHaElmProperty, FeatureLayer> lstLayer = new Dictionary<CHaElmProperty, FeatureLayer>();
                    int nLay;
                    FeatureLayer pLayTmp;
                    foreach (CHaElmProperty oProp in CHaModelSrv.Instance.ElmProperties)
                    {
                        nLay = oProp.LayerIndex;
                        pLayTmp = (FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, nLay, "");
                        lstLayer.Add(oProp, pLayTmp);
                    }

                    //Open Zone table
                    oUDFRunTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
                    // Without the run table no zone can be written, so nothing is created.
                    if (oUDFRunTable is null)
                    {
                        CMsgSrv.SysMsg(Properties.Resources.STR_UNABLE_TO_OPEN_UDF_RUN_TABLE, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
                        return;
                    }
                    // Every zone record needs this column to point at its selection set, so a
                    // missing column aborts the run.
                    int nFldSelSet = oUDFRunTable.FindField("JCT_SELSET");
                    if (nFldSelSet < 0)
                    {
                        CMsgSrv.SysMsg(Properties.Resources.STR_INVALID_SELECTION_SET_COLUMN_IN_UDF, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
                        return;
                    }
                    int nSeqFld = 0;
                    nSeqFld = oUDFRunTable.FindField("ZONE_SEQ");

                    //Open Selection.DBF
                    oSelTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoSelSet, -999, -999); //Open Selection.dbf
                    // This table lists the selection sets, and a new set is added to it by
                    // CreateSelectionSet.
                    if (oSelTable is null)
                    {
                        return;
                    }
                    string sPrjDBPath = CHaPrjSrv.GetPrjDBPath();
                    DialogResult dlgResult = DialogResult.None;

                    // One pass per polygon. The loop ends when the cursor's Current becomes null.
                    while (pFeatureRegion is not null)
                    {
                        sSelSet = "";
                        dlgResult = DialogResult.None;
                        // iCount goes up for every polygon, including ones that are skipped or
                        // whose buffer is null, so names follow the polygons' order in the layer.
                        iCount += 1;

                        pGeo = pFeatureRegion.GetShape();
                        if (pSP is not null)
                        {
                            // The shape is projected into the map's spatial reference before
                            // buffering, so rDist is applied in those units.
                            pGeo = CHaGeometry.Project(pGeo, pSP);
                        }
                        // A null buffer skips naming and searching for this polygon, but the
                        // cursor still moves on below.
                        pSelGeo = await CHaCommonMapUtl.GetBuffer(pGeo, rDist);
                        if (pSelGeo is not null)
                        {
                            bool bSkipRegion = false;
                            sRegionID = CHaStrHandle.Obj2Str(pFeatureRegion[iIDField]);
                            // Example: the third polygon gets SS3_ and Z3_ followed by its region
                            // ID after Replace, so names stay unique even when two polygons share
                            // a region ID.
                            sSelSet = string.Format("SS{0}_{1}", iCount, CHaStrHandle.Replace(sRegionID, separators));
                            sZoneID = string.Format("Z{0}_{1}", iCount, CHaStrHandle.Replace(sRegionID, separators));
                            // An existing zone asks Yes (overwrite), No (skip this polygon) or
                            // Cancel (stop everything left).
                            if (oUDFRunTable.RecSeek(sZoneID, 1))
                            {
                                dlgResult = MessageBox.Show("Zone " + sZoneID + Properties.Resources.STR_ALREADY_EXISTS_DO_YOU_WANT_TO_CONTINUE, Obvebex.Common.GlobalConst.APP_TITLE, System.Windows.Forms.MessageBoxButtons.YesNoCancel);
                                if (dlgResult == DialogResult.No)
                                {
                                    bSkipRegion = true;
                                }
                                else if (dlgResult == DialogResult.Cancel)
                                {
                                    return;
                                }
                                else
                                { //dlgResult == Yes
                                    // With Yes, the current record found by RecSeek is deleted so
                                    // that the new one can be appended later.
                                    oUDFRunTable.DeleteRec(-1); //Overwrite zone record
                                }
                            }
                            if (!bSkipRegion && oSelTable.RecSeek(sSelSet, 1))
                            {
                                // If the zone question was already answered for this polygon, that
                                // answer is reused for the selection set without asking again.
                                if (dlgResult == DialogResult.None)
                                {
                                    dlgResult = MessageBox.Show("Selection set " + sSelSet + Properties.Resources.STR_ALREADY_EXISTS_DO_YOU_WANT_TO_CONTINUE, Obvebex.Common.GlobalConst.APP_TITLE, System.Windows.Forms.MessageBoxButtons.YesNoCancel);
                                }
                                if (dlgResult == DialogResult.No)
                                {
                                    bSkipRegion = true;
                                }
                                else if (dlgResult == DialogResult.Cancel)
                                {
                                    return;
                                }
                                else
                                { //dlgResult == Yes
                                    // Overwriting a set also deletes its folder, which
                                    // CreateSelectionSet then builds again.
                                    oSelTable.DeleteRec(-1); //Overwrite selection record
                                                             //Delete selection data
                                    oApi.DeleteDir(sPrjDBPath + @"\Select\" + sSelSet);
                                }
                            }
                            if (!bSkipRegion)
                            {
                                // The tables are cleared so that the first layer with a hit in
                                // this polygon creates the set and the zone record, and later
                                // layers reuse them.
                                oANodeTable = null;
                                oALinkTable = null;

                                foreach (KeyValuePair<CHaElmProperty, FeatureLayer> oPair in lstLayer)
                                {
                                    pFeatureClass = oPair.Value.GetFeatureClass();
                                    if (pFeatureCursor is not null)
                                    {
                                        pFeatureCursor.Dispose();
                                    }
                                    // Only features that lie completely inside the buffer are
                                    // returned, and the earlier cursor is disposed first.
                                    pFeatureCursor = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatureClass, pSelGeo, SpatialRelationship.Contains, false, "", false, 3);
                                    if (pFeatureCursor is not null)
                                    {
                                        pFeatureCursor.MoveNext();
                                        pFeature = (Feature)pFeatureCursor.Current;
                                        if (pFeature is not null)
                                        {
                                            // Both tables are still null only for the first layer
                                            // with a hit, so the set and the zone record are
                                            // created once per polygon. A polygon with no hits in
                                            // any layer creates neither.
                                            if (oANodeTable is null && oALinkTable is null)
                                            {
                                                // CreateSelectionSet returns true whenever it
                                                // finishes, and its failures surface as exceptions
                                                // caught below.
                                                if (!CreateSelectionSet(oSelTable, sSelSet))
                                                {
                                                    continue;
                                                }
                                                oANodeTable = CHaXDBSrv.Instance.OpenTable(sPrjDBPath + @"\Select\" + sSelSet + @"\ANODE", -999, -999);
                                                oALinkTable = CHaXDBSrv.Instance.OpenTable(sPrjDBPath + @"\Select\" + sSelSet + @"\ALINK", -999, -999);
                                                if (oANodeTable is null || oALinkTable is null)
                                                {
                                                    CMsgSrv.SysMsg(Properties.Resources.STR_ERROR_OPENING_SELECTION_SET + sSelSet, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
                                                    break;
                                                }
                                                // The copied node and link tables are emptied, so
                                                // the set holds only the features found here.
                                                oANodeTable.Zap();
                                                oALinkTable.Zap();

                                                //Append one record into zone/region table
                                                oUDFRunTable.BlankRecord(oRec);
                                                // The zone gets the built ID, the raw region ID as
                                                // its description, and iCount as its sequence when
                                                // the column exists.
                                                oRec.Item(1).Value = sZoneID;
                                                oRec.Item(2).Value = sRegionID;
                                                if (nSeqFld > 0)
                                                {
                                                    oRec.Item(nSeqFld).Value = iCount;
                                                }
                                                // SaveItemRec fills the remaining fields from the
                                                // form's current values, so every new zone takes on
                                                // the criteria shown on screen.
                                                if (!SaveItemRec(oRec))
                                                {
                                                    CMsgSrv.SysMsg(Properties.Resources.STR_FAILED_TO_SAVE_UDF_RECORD_FOR_ZONE + sZoneID, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
                                                    break;
                                                }
                                                // JCT_SELSET is set after SaveItemRec, because
                                                // SaveItemRec writes the combo's set name into that
                                                // same field.
                                                oRec.Item(nFldSelSet).Value = sSelSet;
                                                oUDFRunTable.AppendRecord(oRec);
                                            }

                                            // Node layers go into ANODE and all other layers into
                                            // ALINK.
                                            if (oPair.Key.IsNode)
                                            {
                                                oActTable = oANodeTable;
                                            }
                                            else
                                            {
                                                oActTable = oALinkTable;
                                            }

                                            //Append all records into selection set table
                                            oActTable.BlankRecord(oRec);
                                            // Each found feature adds one record, holding the
                                            // value of the feature's field 2, until the cursor
                                            // runs out.
                                            while (pFeature is not null)
                                            {
                                                oRec.Item(1).Value = Convert.ToString(pFeature[2]);
                                                oActTable.AppendRecord(oRec);
                                                pFeatureCursor.MoveNext();
                                                pFeature = (Feature)pFeatureCursor.Current;
                                            }
                                            // The cursor is disposed and cleared so the next
                                            // layer's search starts without it.
                                            pFeatureCursor.Dispose();
                                            pFeatureCursor = null;
                                        }
                                    }
                                }
                            }
                            // The node and link tables are reset after each polygon, so the next
                            // polygon opens its own set.
                            if (oANodeTable is not null)
                            {
                                oANodeTable.Reset();
                            }

                            oANodeTable = null;
                            if (oALinkTable is not null)
                            {
                                oALinkTable.Reset();
                            }

                            oALinkTable = null;
                            if (pFeatureCursor is not null)
                            {
                                pFeatureCursor.Dispose();
                            }

                            pFeatureCursor = null;
                        }
                        // The cursor moves to the next polygon even when this one was skipped.
                        pFeatureRegionCursor.MoveNext(); //move cursor to the next feature

                        pFeatureRegion = (Feature)pFeatureRegionCursor.Current;
                    }
                    pFeatureRegionCursor.Dispose();
                    pFeatureRegionCursor = null;
                    lstLayer.Clear();
                });
                // After the background work, the combo is reloaded to list the new sets and
                // ReadData rebuilds the run list.
                m_oDataCombo.Refresh(true, "", false, true);
                ReadData();
            }
            catch (Exception ex)
            {
                // Any exception, including one from inside the queued task, is shown in full in a
                // message box.
                CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.MsgBox);
            }
            finally
            {
                // Cursors are disposed and tables reset whatever path the method took.
                if (pFeatureCursor is not null)
                {
                    pFeatureCursor.Dispose();
                }
                pFeatureCursor = null;
                if (pFeatureRegionCursor is not null)
                {
                    pFeatureRegionCursor.Dispose();
                }
                pFeatureRegionCursor = null;
                if (oSelTable is not null)
                {
                    oSelTable.Reset();
                }
                oSelTable = null;
                if (oUDFRunTable is not null)
                {
                    oUDFRunTable.Reset();
                }
                oUDFRunTable = null;
                if (oActTable is not null)
                {
                    oActTable.Reset();
                }
                oActTable = null;
                if (oANodeTable is not null)
                {
                    oANodeTable.Reset();
                }

                oANodeTable = null;
                if (oALinkTable is not null)
                {
                    oALinkTable.Reset();
                }

                oANodeTable = null;
            }
        }

        private bool CreateSelectionSet(XDBTable oSelTable, string sSelSetID)
        {
            // Registers a selection set and prepares its folder: it appends a Selection record
            // with the set ID, creates Select\<ID> under the project database, and copies the
            // project's ANODE and ALINK tables and indexes into it.
            string sPrjDBPath = CHaPrjSrv.GetPrjDBPath();

            //Create a sub-directory for the new selection set
            string sSelDir = sPrjDBPath + @"\Select\" + sSelSetID;

            //Insert a new record into Selection.DBF
            HnRecord oRecTmp = new HnRecord();
            // The record is appended before the folder exists, and only field 1, the ID, is
            // filled.
            oSelTable.BlankRecord(oRecTmp);
            oRecTmp.Item(1).Value = sSelSetID;
            oSelTable.AppendRecord(oRecTmp);

            // An existing folder, such as one kept after a No answer, is reused.
            if (!System.IO.Directory.Exists(sSelDir))
            {
                System.IO.Directory.CreateDirectory(sSelDir);
            }

            // The copies overwrite any files already there. They give the set the same table
            // layout, and AutoCreate empties them afterwards.
            System.IO.File.Copy(sPrjDBPath + @"\ANODE.DBF", sSelDir + @"\ANODE.DBF", true);
            System.IO.File.Copy(sPrjDBPath + @"\ANODE.MDX", sSelDir + @"\ANODE.MDX", true);
            System.IO.File.Copy(sPrjDBPath + @"\ALINK.DBF", sSelDir + @"\ALINK.DBF", true);
            System.IO.File.Copy(sPrjDBPath + @"\ALINK.MDX", sSelDir + @"\ALINK.MDX", true);

            // Returns true whenever it finishes. A failure to copy or create the folder throws
            // instead.
            return true;
        }

        //=============================================
        #region UI code
        [System.Diagnostics.DebuggerNonUserCode]
        public frmUDFRunManager() : base()
        {
            // Builds the controls, so fields and handlers exist before a caller sets
            // m_sActiveFlush and calls Init.
            InitializeComponent();
        }

        /// <summary>
        /// Holds the components created with a container, such as the tooltip and the image list,
        /// and is disposed by Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion
    }
}
#pragma warning restore CA1416
