/*
 * Fills and maintains the attribute browser's sheets and toolbars for the map's active element.
 * ReadElm is the main path. It hides every sheet, reads the element's geometry, modeling and
 * information records from three tables, and writes them into the section rows of the sheet for
 * its element type. It then enables the toolbar items that apply and, in solver mode, refreshes
 * the surge, initial-status and control button states. The section start rows in
 * m_nSectionStartIndex tie this together: header-row clicks expand or collapse the rows up to the
 * next section, and ReadElm places each field by its offset from those starts. History entries
 * that ReadElm writes as "TYPE: ID, note" are the text RemoveHistoryItem later parses.
 */
namespace ZentaRio.HaMapSrv.Controls
{
    public partial class conAttributerBrowser : global::System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Shows or hides the rows of one section when the column-0 cell of its header row is
        /// clicked. Row must equal one of the first four section start rows; the section then runs
        /// to the row before the next start. Example: if one section starts at row 10 and the next
        /// at row 20, a click on row 10 gives j = 19, so rows 11 to 19 take the cell's checked
        /// value as their visibility. A click on any other row returns without change.
        /// </summary>
        private void spdEdit_ButtonClicked(int Index, int Col, int Row)
        {
            if (Col == 0)
            {
                bool bCheckStatus;
                int Index1;
                int i = Row;
                int j = 0;
                if (Row == GetSectionStartIndex(Index, 0))
                {
                    j = GetSectionStartIndex(Index, 1) - 1;
                }
                else if (Row == GetSectionStartIndex(Index, 1))
                {
                    j = GetSectionStartIndex(Index, 2) - 1;
                }
                else if (Row == GetSectionStartIndex(Index, 2))
                {
                    j = GetSectionStartIndex(Index, 3) - 1;
                }
                else if (Row == GetSectionStartIndex(Index, 3))
                {
                    j = GetSectionStartIndex(Index, 4) - 1;
                }
                else
                    return;

                // Requires a header beyond row 0 and a non-empty range. If the next section starts
                // right after this one (at i + 1), then j = i and nothing is toggled.
                if (i > 0 && j > 0 && j > i)
                {

                    // The header cell in column 0 must hold a boolean value for this cast to
                    // succeed.
                    bCheckStatus = (bool)this.spdEdit[Index].ActiveSheet.Cells[Row, Col].Value;
                    for (Index1 = i + 1; Index1 <= j; Index1++)
                    {
                        // Stops at the sheet's last row, because the next section's start can lie
                        // past RowCount when ReadElm has cut the sheet short at section 3.
                        if (spdEdit[Index].ActiveSheet.Rows.Count <= Index1)
                        {
                            break;
                        }
                        spdEdit[Index].ActiveSheet.Rows[Index1].Visible = bCheckStatus;
                    }
                }
            }
        }

        /// <summary>
        /// Event entry shared by all spdEdit sheets. The sender's position in the spdEdit
        /// collection becomes the sheet index passed to the overload above, and clicks outside
        /// column 0 are dropped here.
        /// </summary>
        private void spdEdit_ButtonClicked(object sender, global::FarPoint.Win.Spread.EditorNotifyEventArgs e)
        {
            int Row, Col, Index;

            Col = e.Column;
            Row = e.Row;
            Index = this.spdEdit.IndexOf((global::FarPoint.Win.Spread.FpSpread)sender);

            if (Col != 0)
                return;

            spdEdit_ButtonClicked(Index, Col, Row);
        }

        /// <summary>
        /// Sets the InitialStatus toolbar button's check from whether the active sheet's element ID
        /// has a record in a status table. Element type 5 uses the link status table and every
        /// other type uses the node status table. sID is passed back through ref, so the caller
        /// receives the ID read from the sheet; it stays unchanged when the type is negative. Any
        /// exception is written to the trace output and not rethrown.
        /// </summary>
        private void CheckInitStatus(ref string sID)
        {
            try
            {
                int nType = GetActiveElmType();
                if (nType < 0)
                    return;

                sID = GetActiveSpdID(nType);

                // An empty ID stops here, before any table is opened.
                if (sID.Length < 1)
                    return;

                global::Obvebex.DataAccess.XDBTable oTable = null;
                if (nType == 5) /* Pipe */
                {
                    oTable = global::Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoLkStatus, -999, -999);
                }
                else
                {
                    oTable = global::Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoNdStatus, -999, -999);
                }
                // Only the presence of a record decides the check; none of the record's fields are
                // read.
                if (oTable.RecSeek(sID, 1))
                {
                    (this.tbrEdit.Items["InitialStatus"] as global::System.Windows.Forms.ToolStripButton).Checked = true;
                }
                else
                {
                    (this.tbrEdit.Items["InitialStatus"] as global::System.Windows.Forms.ToolStripButton).Checked = false;
                }
                // Reset is called on the opened table before leaving, as the other table readers
                // in this file do.
                if (oTable != null)
                    oTable.Reset();
            }
            catch (global::System.Exception ex)
            {
                global::System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Does the same lookup as CheckInitStatus, then writes the result into the map's feature
        /// class for this one element. A found record whose STATUS field is 0 sets DSPCODE to 11.
        /// Any other STATUS value sets "NULL", and so does a missing record. The symbol refresh and
        /// map redraw are awaited only after that update has finished. Errors go to the trace
        /// output.
        /// </summary>
        private async global::System.Threading.Tasks.Task RefreshStatus()
        {
            try
            {
                int nType = GetActiveElmType();
                if (nType < 0)
                    return;

                string sID = GetActiveSpdID(nType);

                if (sID.Length < 1)
                    return;

                global::Obvebex.DataAccess.XDBTable oTable = null;
                if (nType == 5) /* Pipe */
                {
                    oTable = global::Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoLkStatus, -999, -999);
                }
                else
                {
                    oTable = global::Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoNdStatus, -999, -999);
                }

                if (oTable.RecSeek(sID, 1))
                {
                    (this.tbrEdit.Items["InitialStatus"] as global::System.Windows.Forms.ToolStripButton).Checked = true;

                    global::Obvebex.DataAccess.HnField oField = new global::Obvebex.DataAccess.HnField();
                    int nFieldIndex = oTable.FindField("STATUS");

                    // If the STATUS field cannot be fetched, DSPCODE is left as it is, but the
                    // symbol and map refresh below still run.
                    if (oTable.FetchField(nFieldIndex, oField, false))
                    {
                        if (oField.ToInt32 == 0)
                            await global::Obvebex.Common.Core.CHaGeoDBSyncBaseSrv.Instance.UpdateElementFeatureClassValue(nType, new global::System.Collections.Generic.List<string>() { sID }, "DSPCODE", 11);
                        else
                            await global::Obvebex.Common.Core.CHaGeoDBSyncBaseSrv.Instance.UpdateElementFeatureClassValue(nType, new global::System.Collections.Generic.List<string>() { sID }, "DSPCODE", "NULL");
                    }
                }
                else
                {
                    (this.tbrEdit.Items["InitialStatus"] as global::System.Windows.Forms.ToolStripButton).Checked = false;
                    await global::Obvebex.Common.Core.CHaGeoDBSyncBaseSrv.Instance.UpdateElementFeatureClassValue(nType, new global::System.Collections.Generic.List<string>() { sID }, "DSPCODE", "NULL");
                }
                if (oTable != null)
                    oTable.Reset();
                oTable = null;
                // Runs after both branches, so the redraw follows whichever DSPCODE update was
                // made.
                await CHaMapSrv.Instance.RefreshSymbol(false);
                await global::Obvebex.Common.Core.CHaCommonMapUtl.RefreshMapEx(false);
            }
            catch (global::System.Exception ex)
            {
                global::System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Follows the same pattern as CheckInitStatus but uses the control tables and the Control
        /// button. Type 5 reads the link control table and other types read the node control table.
        /// The button is checked only when the ID has a control record.
        /// </summary>
        private void CheckControlStatus(ref string sID)
        {
            try
            {
                int nType = GetActiveElmType();
                if (nType < 0)
                    return;

                sID = GetActiveSpdID(nType);

                if (sID.Length < 1)
                    return;
                
                global::Obvebex.DataAccess.XDBTable oTable = null;
                if (nType == 5)
                {
                    oTable = global::Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoLkCtrl, -999, -999);
                }
                else
                {
                    oTable = global::Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoNdCtrl, -999, -999);
                }

                if (oTable.RecSeek(sID, 1))
                {
                    (this.tbrEdit.Items["Control"] as global::System.Windows.Forms.ToolStripButton).Checked = true;
                }
                else
                {
                    (this.tbrEdit.Items["Control"] as global::System.Windows.Forms.ToolStripButton).Checked = false;
                }
                
                if (oTable != null)
                    oTable.Reset();
            }
            catch (global::System.Exception ex)
            {
                global::System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Sets the two junction surge buttons from the surge engine's replies for this ID. Both
        /// buttons are first enabled and unchecked so that the state of the previous element does
        /// not carry over. A true junction-scenario reply checks DemandChange and disables
        /// SurgeProtectDevice. A true protective-device reply checks SurgeProtectDevice and
        /// disables DemandChange. If both replies are true, both buttons end checked and disabled,
        /// since the second block does not re-enable the first. When m_bSurgeEligible is false, the
        /// method returns at once and leaves the buttons untouched.
        /// </summary>
        private void CheckSurgeJunction(string sID)
        {
            if (!m_bSurgeEligible)
                return;

            byte nRetVal;

            (this.tbarSurge.Items["DemandChange"] as global::System.Windows.Forms.ToolStripButton).Enabled = true;
            (this.tbarSurge.Items["SurgeProtectDevice"] as global::System.Windows.Forms.ToolStripButton).Enabled = true;

            (this.tbarSurge.Items["DemandChange"] as global::System.Windows.Forms.ToolStripButton).Checked = false;
            (this.tbarSurge.Items["SurgeProtectDevice"] as global::System.Windows.Forms.ToolStripButton).Checked = false;

            nRetVal = ZentaRio.Common.HxDll.Hx_SurgeSendMsg(Obvebex.Common.GlobalEnum.EMSurgeMsgType.SURGE_JUNCTION_SCENARIO, 0, sID);

            if (ZentaRio.Common.HxDll.IsHxfBool(nRetVal))
            {
                (this.tbarSurge.Items["SurgeProtectDevice"] as global::System.Windows.Forms.ToolStripButton).Enabled = false;
                (this.tbarSurge.Items["DemandChange"] as global::System.Windows.Forms.ToolStripButton).Checked = true;
            }

            nRetVal = ZentaRio.Common.HxDll.Hx_SurgeSendMsg(Obvebex.Common.GlobalEnum.EMSurgeMsgType.SURGE_PROTECTIVE_DEVICE, 0, sID);

            if (ZentaRio.Common.HxDll.IsHxfBool(nRetVal))
            {
                (this.tbarSurge.Items["DemandChange"] as global::System.Windows.Forms.ToolStripButton).Enabled = false;
                (this.tbarSurge.Items["SurgeProtectDevice"] as global::System.Windows.Forms.ToolStripButton).Checked = true;
            }
        }

        /// <summary>
        /// Pump variant. PumpOptChange and PumpSurgeData are enabled and cleared, then each is
        /// checked when its own query (pump scenario, pump data sensitivity) replies true. Unlike
        /// the junction case, neither reply disables the other button.
        /// </summary>
        private void CheckSurgePump(string sID)
        {
            if (!m_bSurgeEligible)
                return;

            byte nRetVal;

            (this.tbarSurge.Items["PumpOptChange"] as global::System.Windows.Forms.ToolStripButton).Enabled = true;
            (this.tbarSurge.Items["PumpSurgeData"] as global::System.Windows.Forms.ToolStripButton).Enabled = true;

            (this.tbarSurge.Items["PumpOptChange"] as global::System.Windows.Forms.ToolStripButton).Checked = false;
            (this.tbarSurge.Items["PumpSurgeData"] as global::System.Windows.Forms.ToolStripButton).Checked = false;

            nRetVal = ZentaRio.Common.HxDll.Hx_SurgeSendMsg(Obvebex.Common.GlobalEnum.EMSurgeMsgType.SURGE_PUMP_SCENARIO, 0, sID);

            if (ZentaRio.Common.HxDll.IsHxfBool(nRetVal))
            {
                (this.tbarSurge.Items["PumpOptChange"] as global::System.Windows.Forms.ToolStripButton).Checked = true;
            }

            nRetVal = ZentaRio.Common.HxDll.Hx_SurgeSendMsg(Obvebex.Common.GlobalEnum.EMSurgeMsgType.SURGE_PUMP_DATA_SENSITIVITY, 0, sID);
            if (ZentaRio.Common.HxDll.IsHxfBool(nRetVal))
            {
                (this.tbarSurge.Items["PumpSurgeData"] as global::System.Windows.Forms.ToolStripButton).Checked = true;
            }
        }

        /// <summary>
        /// Valve variant, which asks about data sensitivity first. A true reply checks AVSurgeData,
        /// and a false one disables AVOptChange. The scenario query then checks AVOptChange on a
        /// true reply without enabling it again. So with sensitivity false and scenario true,
        /// AVOptChange ends checked but disabled.
        /// </summary>
        private void CheckSurgeValve(string sID)
        {
            if (!m_bSurgeEligible)
                return;

            byte nRetVal;
            (this.tbarSurge.Items["AVOptChange"] as global::System.Windows.Forms.ToolStripButton).Enabled = true;
            (this.tbarSurge.Items["AVSurgeData"] as global::System.Windows.Forms.ToolStripButton).Enabled = true;


            (this.tbarSurge.Items["AVOptChange"] as global::System.Windows.Forms.ToolStripButton).Checked = false;
            (this.tbarSurge.Items["AVSurgeData"] as global::System.Windows.Forms.ToolStripButton).Checked = false;

            nRetVal = ZentaRio.Common.HxDll.Hx_SurgeSendMsg(Obvebex.Common.GlobalEnum.EMSurgeMsgType.SURGE_AV_DATA_SENSITIVITY, 0, sID);           
            if (ZentaRio.Common.HxDll.IsHxfBool(nRetVal))
            {
                (this.tbarSurge.Items["AVSurgeData"] as global::System.Windows.Forms.ToolStripButton).Checked = true;
            }
            else
            {
                (this.tbarSurge.Items["AVOptChange"] as global::System.Windows.Forms.ToolStripButton).Enabled = false;
            }
            
            nRetVal = ZentaRio.Common.HxDll.Hx_SurgeSendMsg(Obvebex.Common.GlobalEnum.EMSurgeMsgType.SURGE_AV_SCENARIO, 0, sID);

            if (ZentaRio.Common.HxDll.IsHxfBool(nRetVal))
            {
                (this.tbarSurge.Items["AVOptChange"] as global::System.Windows.Forms.ToolStripButton).Checked = true;
            }
        }

        /// <summary>
        /// Pipe variant with a single button: PipeWaveSpeed is enabled, cleared, and checked when
        /// the pipe data-sensitivity query replies true.
        /// </summary>
        private void CheckSurgePipe(string sID)
        {
            if (!this.m_bSurgeEligible)
                return;
            (this.tbarSurge.Items["PipeWaveSpeed"] as global::System.Windows.Forms.ToolStripButton).Enabled = true;
            (this.tbarSurge.Items["PipeWaveSpeed"] as global::System.Windows.Forms.ToolStripButton).Checked = false;

            byte nRetVal = ZentaRio.Common.HxDll.Hx_SurgeSendMsg(Obvebex.Common.GlobalEnum.EMSurgeMsgType.SURGE_PIPE_DATA_SENSITIVITY, 0, sID);
            if (ZentaRio.Common.HxDll.IsHxfBool(nRetVal))
            {
                (this.tbarSurge.Items["PipeWaveSpeed"] as global::System.Windows.Forms.ToolStripButton).Checked = true;
            }
        }


        /// <summary>
        /// Removes every history combo entry for the given element, then selects the first
        /// remaining entry if anything was removed. Each entry is read as "TYPE: ID, ...": the text
        /// before the first ':' is the type, and the text after it up to the first ',' is the ID.
        /// The ID is compared upper-cased on both sides. A node removal matches entries whose type
        /// is not PIPE, and a link removal matches only PIPE entries. Called off the UI thread, it
        /// runs itself again synchronously through Invoke. Errors go to the status bar and are not
        /// rethrown.
        /// </summary>
        public void RemoveHistoryItem(bool bIsNode, string sID)
        {
            try
            {
                if (base.InvokeRequired)
                {
                    RemoveHisItmCtrlSafetyHandler m = new RemoveHisItmCtrlSafetyHandler(RemoveHistoryItem);
                    base.Invoke(m, new object[] { bIsNode, sID });
                }
                else
                {
                    // Returns at once on an empty list, which skips both the loop and the final
                    // reselection.
                    if (this.cmbHistory.Items.Count < 1)
                        return;

                    Obvebex.HaTools.CHaStrHandle oStrHandle = new Obvebex.HaTools.CHaStrHandle();
                    int Index;
                    string sItem;
                    bool bFound = false;

                    // The bound is re-read on every pass because items are removed inside the
                    // loop.
                    for (Index = 0; Index < this.cmbHistory.Items.Count; Index++)
                    {
                        sItem = this.cmbHistory.GetItemText(this.cmbHistory.Items[Index]);

                        if (sItem.Length > 0)
                        {
                            if (bIsNode)
                            {
                                if (global::Microsoft.VisualBasic.Strings.UCase(oStrHandle.GetFirstToken(sItem, ":")) != "PIPE")
                                {
                                    sItem = oStrHandle.AfterFirstToken(sItem, ":");
                                    // Only the ID is compared and the note after the comma is
                                    // ignored, so entries for the same ID with different notes are
                                    // all removed.
                                    if (global::Microsoft.VisualBasic.Strings.UCase(oStrHandle.GetFirstToken(sItem, ",")) == sID.ToUpper())
                                    {
                                        this.cmbHistory.Items.RemoveAt(Index);
                                        // Stepping back after RemoveAt makes the next pass look at
                                        // the item that slid into this position. Example: with
                                        // items A, B, C where A and B match, removing A moves B to
                                        // index 0. Index-- followed by ++ returns to 0, so B is
                                        // removed too instead of being skipped.
                                        Index--;
                                        bFound = true;
                                    }
                                }
                            }
                            else if (global::Microsoft.VisualBasic.Strings.UCase(oStrHandle.GetFirstToken(sItem, ":")) == "PIPE")
                            {
                                sItem = oStrHandle.AfterFirstToken(sItem, ":");
                                if (global::Microsoft.VisualBasic.Strings.UCase(oStrHandle.GetFirstToken(sItem, ",")) == sID.ToUpper())
                                {
                                    this.cmbHistory.Items.RemoveAt(Index);
                                    Index--;
                                    bFound = true;
                                }
                            }
                        }
                    }

                    // The selection is reset only when something was removed and entries remain.
                    // Removing the last entry leaves the combo empty with no new selection.
                    if (bFound && this.cmbHistory.Items.Count > 0)
                    {
                        this.cmbHistory.SelectedIndex = 0;
                        this.cmbHistory.Text = this.cmbHistory.GetItemText(this.cmbHistory.Items[0]);
                    }
                }
            }
            catch (global::System.Exception ex)
            {
                Obvebex.Common.Core.CMsgSrv.SysMsg(ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.StatusBar, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
            }

        }

        /// <summary>
        /// Loads the active map element into the sheet for its type and sets up the toolbars. All
        /// eleven sheets and the first eleven toolbar items are hidden first, so nothing from the
        /// previous element stays visible after an early return or failure. The three tables are
        /// opened in sequence, and each open is skipped once an earlier one has failed. The finally
        /// block resets whichever tables were opened. Called off the UI thread, the method runs
        /// itself again through Invoke.
        /// </summary>
        public void ReadElm()
        {
            int nXdbELM, nXdbELM_FullInfo, nDbELM_MODELING, nFieldIndex;
            global::Obvebex.DataAccess.XDBTable oTableELM_FullInfo = null;
            global::Obvebex.DataAccess.XDBTable oTableELM = null;
            global::Obvebex.DataAccess.XDBTable oTable_MODELING = null;
            global::Obvebex.DataAccess.HnRecord oRec = new Obvebex.DataAccess.HnRecord();
            global::Obvebex.DataAccess.HnRecord oRec_FullInfo = new Obvebex.DataAccess.HnRecord();
            global::Obvebex.DataAccess.HnRecord oRec_MODELING = new Obvebex.DataAccess.HnRecord();
            Obvebex.HaTools.CHaStrHandle oStrHandle = new Obvebex.HaTools.CHaStrHandle();

            try
            {
                int Index, nType, IndexType;
                string sID;
                string sNote, sText, sElmTypeName;
                bool bSuccess, bIsNode;
                Obvebex.Common.Core.CHaActElm oElm;
                int nStart, nCol;
                Obvebex.DataAccess.HnTableInfo oTableInfo;
                Obvebex.DataAccess.HnField oField;
                if (base.InvokeRequired)
                {
                    ReadElmCtrlSafetyHandler m = new ReadElmCtrlSafetyHandler(ReadElm);
                    base.Invoke(m);
                }
                else
                {
                    // Indices 0 to 10 cover the sheets and the matching toolbar items. Only the
                    // pair at IndexType is shown again further down.
                    for (Index = 0; Index <= 10; Index++)
                    {
                        this.spdEdit[Index].Visible = false;
                    }
                    for (Index = 0; Index <= 10; Index++)
                    {
                        this.tbrEdit.Items[Index].Visible = false;
                        this.tbrEdit.Items[Index].Enabled = false;
                    }

                    // While m_bNavigateList is set, the history combo keeps its selection.
                    // Otherwise it is cleared here and reselected after the new entry is added
                    // near the end.
                    if (!this.m_bNavigateList)
                    {
                        this.cmbHistory.SelectedIndex = -1;
                    }

                    oElm = CHaMapSrv.Instance.ActiveElement;

                    if (oElm == null)
                        return;

                    // An element without an ID or shape stops here, with the sheets already
                    // hidden.
                    if (oElm.m_sID.Length < 1 || oElm.m_oShape == null)
                        return;

                    sID = oElm.m_sID;
                    nType = oElm.m_nType;
                    bIsNode = oElm.IsNode();
                    // In solver mode, surge toolbar items from index 3 onward are disabled, and
                    // those whose runtime type is exactly ToolStripButton are unchecked. As a
                    // result, only the Check call for this element type below turns its own
                    // buttons back on. Items 0 to 2 are left alone.
                    if (Obvebex.HaSrvReg.CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.SOLVER)
                    {
                        for (Index = 3; Index < this.tbarSurge.Items.Count; Index++)

                        {
                            this.tbarSurge.Items[Index].Enabled = false;
                            if (typeof(global::System.Windows.Forms.ToolStripButton) == this.tbarSurge.Items[Index].GetType())
                            {
                                (this.tbarSurge.Items[Index] as global::System.Windows.Forms.ToolStripButton).Checked = false;
                            }
                        }
                    }
                    

                    // The geometry table number depends on whether the element is a node: nodes
                    // are read with X/Y fields and links with FROM/TO fields further down.
                    if (bIsNode)
                        nXdbELM_FullInfo = 51;
                    else
                        nXdbELM_FullInfo = 40;

                    // IndexType is the sheet and toolbar index for this element and also selects
                    // the row of m_nSectionStartIndex. nType stays in use as the ID type for
                    // messages, the surge checks and the status checks.
                    IndexType = ZentaRio.HaServices.CHaModelSrv.Instance.IDType2ElmType(nType);

                    Index = IndexType;

                    // The table from GetJoinTableInfo(0, ...) is opened as oTableELM, and its
                    // record fills the description and the information section. The table from
                    // GetJoinTableInfo(1, ...) is opened as oTable_MODELING, and its record fills
                    // the modeling section.
                    nDbELM_MODELING = ZentaRio.HaServices.CHaModelSrv.Instance.GetJoinTableInfo(0, IndexType);
                    nXdbELM = ZentaRio.HaServices.CHaModelSrv.Instance.GetJoinTableInfo(1, IndexType);
                    sElmTypeName = ZentaRio.HaServices.CHaModelSrv.Instance.ElmType2LayerName(IndexType).ToUpper();

                    // Surge state is queried only for ID types 0, 3, 4 and 5; any other type keeps
                    // the surge buttons as the loop above left them.
                    if (Obvebex.HaSrvReg.CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.SOLVER)
                    {
                        if (nType == 0) /* Junction */
                        {
                            CheckSurgeJunction(sID);
                        }
                        else if (nType == 3) /* Pump */
                        {
                            CheckSurgePump(sID);
                        }
                        else if (nType == 4) /* Valve */
                        {
                            CheckSurgeValve(sID);
                        }
                        else if (nType == 5) /* Pipe */
                        {
                            CheckSurgePipe(sID);
                        }
                    }

                    bSuccess = true;

                    oTableELM_FullInfo = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(nXdbELM_FullInfo, -999, -999);
                    if (oTableELM_FullInfo == null)
                        bSuccess = false;

                    if (bSuccess)
                    {
                        oTable_MODELING = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(nXdbELM, -999, -999);
                        if (oTable_MODELING == null)
                            bSuccess = false;
                    }
                    
                    if (bSuccess)
                    {
                        oTableELM = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(nDbELM_MODELING, -999, -999);
                        if (oTableELM == null)
                            bSuccess = false;
                    }

                    if (bSuccess)
                    {
                        // Each failed seek posts a warning naming the element type and ID to the
                        // status bar and returns, and the finally block still resets the tables.
                        // The seek order (geometry, modeling, information) decides which warning
                        // appears when several records are missing.
                        if (!oTableELM_FullInfo.SeekRecord(sID, oRec_FullInfo, Obvebex.DataAccess.DBConst.XDBRecAccept.XDB_REC_AFTER, true))
                        {
                            Obvebex.Common.Core.CMsgSrv.SysMsg(global::ZentaRio.HaMapSrv.Properties.Resources.STR_UNABLE_TO_LOCATE_GEOMETRY_DATA_FOR + ZentaRio.HaServices.CHaModelSrv.Instance.GetIDTypeTitle(nType) + " '" + sID + "'.", Obvebex.Common.CHaMsgInfo.MsgType.Warning, Obvebex.Common.CHaMsgInfo.MsgPlace.StatusBar, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
                            return;
                        }

                        if (!oTable_MODELING.SeekRecord(sID, oRec_MODELING, Obvebex.DataAccess.DBConst.XDBRecAccept.XDB_REC_AFTER, true))
                        {
                            Obvebex.Common.Core.CMsgSrv.SysMsg(global::ZentaRio.HaMapSrv.Properties.Resources.STR_UNABLE_TO_LOCATE_MODELING_DATA_FOR + ZentaRio.HaServices.CHaModelSrv.Instance.GetIDTypeTitle(nType) + " '" + sID + "'.", Obvebex.Common.CHaMsgInfo.MsgType.Warning, Obvebex.Common.CHaMsgInfo.MsgPlace.StatusBar, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
                            return;
                        }

                        if (!oTableELM.SeekRecord(sID, oRec, Obvebex.DataAccess.DBConst.XDBRecAccept.XDB_REC_AFTER, true))
                        {
                            Obvebex.Common.Core.CMsgSrv.SysMsg(global::ZentaRio.HaMapSrv.Properties.Resources.STR_UNABLE_TO_LOCATE_INFOMATION_DATA_FOR + ZentaRio.HaServices.CHaModelSrv.Instance.GetIDTypeTitle(nType) + " '" + sID + "'.", Obvebex.Common.CHaMsgInfo.MsgType.Warning, Obvebex.Common.CHaMsgInfo.MsgPlace.StatusBar, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
                            return;
                        }
                    }

                    if (!bSuccess)
                        return;

                    // Index still equals IndexType here, so this is the sheet shown at the end.
                    global::FarPoint.Win.Spread.FpSpread oSpread = this.spdEdit[Index];

                    nCol = 1;
                    int row_ID, row_X, row_Y;
                    int nRowCount;
                    row_ID = 0;
                    // Row 0 holds the ID, and column 1 is the value column for every row written
                    // below.
                    oSpread.ActiveSheet.Cells[row_ID, nCol].Text = sID;

                    // The two rows after section 0's start hold the geometry: X and Y for nodes,
                    // FROM and TO for links. Example: a start of 2 gives rows 3 and 4. If a field
                    // is not found (FindField not above 0), its cell is left unchanged.
                    row_X = m_nSectionStartIndex[IndexType, 0] + 1;

                    if (bIsNode)
                    {
                        nStart = oRec_FullInfo.FindField("X", 1);
                    }
                    else
                    {
                        nStart = oRec_FullInfo.FindField("FROM", 1);
                    }

                    if (nStart > 0)
                    {
                        oSpread.ActiveSheet.Cells[row_X, nCol].Text = Obvebex.HaTools.CHaStrHandle.StrTrim(oRec_FullInfo.Item(nStart).Value);
                    }

                    row_Y = m_nSectionStartIndex[IndexType, 0] + 2;
                    if (bIsNode)
                    {
                        nStart = oRec_FullInfo.FindField("Y", 1);
                    }
                    else
                    {
                        nStart = oRec_FullInfo.FindField("TO", 1);
                    }

                    if (nStart > 0)
                    {
                        oSpread.ActiveSheet.Cells[row_Y, nCol].Text = Obvebex.HaTools.CHaStrHandle.StrTrim(oRec_FullInfo.Item(nStart).Value);
                    }

                    oTableInfo = Obvebex.Common.Core.CHaXDBSrv.Instance.TableInfo(nXdbELM);
                    // Modeling fields from 2 onward go to row section 1 start + field - 1, so
                    // field 2 lands on the first row after the header. Example: a start of 6 puts
                    // field 2 on row 7 and field 5 on row 10.
                    for (nFieldIndex = 2; nFieldIndex <= oTableInfo.m_nTotalFields; nFieldIndex++)
                    {
                        nRowCount = m_nSectionStartIndex[IndexType, 1] + nFieldIndex - 1;
                        oField = oRec_MODELING.Item(nFieldIndex);

                        if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_BOOL)
                        {
                            // A boolean field drives a two-item combo: true selects item 0 and
                            // false selects item 1.
                            nStart = (System.Int16)(System.Convert.ToBoolean(oField.Value) == true ? 0 : 1);
                            this.SetSpdComboCurSel(oSpread, nRowCount, nCol, nStart);
                        }
                        else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_CSTRING)
                        {
                            // A combo-type string field is converted with Convert.ToInt16 into an
                            // item index. A non-numeric value throws, and the outer catch reports
                            // it.
                            if (oTableInfo.ItemEx(nFieldIndex).m_bComboType)
                            {
                                SetSpdComboCurSel(oSpread, nRowCount, nCol, System.Convert.ToInt16(oField.Value));
                            }
                            else
                            {
                                oSpread.ActiveSheet.Cells[nRowCount, nCol].Text = System.Convert.ToString(oField.Value);
                            }
                        }
                        else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_LOOKUP2)
                        {
                            // For material lookup fields, non-empty text is written as it stands
                            // and empty text selects combo item 0. SelectComboStr then runs with
                            // the trimmed text in both cases.
                            if (oTableInfo.ItemEx(nFieldIndex).m_nLookUpFlag == Obvebex.DataAccess.DBConst.DBFieldLookUpFlag.ePipeMaterialLook || oTableInfo.ItemEx(nFieldIndex).m_nLookUpFlag == Obvebex.DataAccess.DBConst.DBFieldLookUpFlag.eServiceConnectionPipeMaterialLook)
                            {
                                sText = Obvebex.HaTools.CHaStrHandle.StrTrim(oField.Value);
                                if (sText.Length > 0)
                                {
                                    oSpread.ActiveSheet.Cells[nRowCount, nCol].Text = sText;
                                }
                                else
                                {
                                    SetSpdComboCurSel(oSpread, nRowCount, nCol, 0);
                                }

                                this.SelectComboStr(oSpread, nRowCount, nCol, sText);
                            }
                            else
                            {
                                oSpread.ActiveSheet.Cells[nRowCount, nCol].Text = System.Convert.ToString(oField.Value);
                            }
                        }
                        else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_DOUBLE)
                        {
                            oSpread.ActiveSheet.Cells[nRowCount, nCol].Value = oField.ToDouble;
                        }
                        else
                        {
                            oSpread.ActiveSheet.Cells[nRowCount, nCol].Text = System.Convert.ToString(oField.Value);
                        }
                    }

                    // Field 2 of the information record is the description. The right-trimmed form
                    // goes into row 1 and into the history text, and the fully trimmed form is
                    // stored on the element.
                    sNote = Microsoft.VisualBasic.Strings.RTrim(System.Convert.ToString(oRec.Item(2).Value));
                    oElm.m_sDescription = sNote.Trim();
                    nRowCount = 1;
                    oSpread.ActiveSheet.Cells[nRowCount, nCol].Text = sNote; //2: Description

                    oTableInfo = Obvebex.Common.Core.CHaXDBSrv.Instance.TableInfo(nDbELM_MODELING);
                    // Information fields start at 3 because field 2 already went into row 1. Each
                    // goes to row section 2 start + field - 2, so field 3 lands right after the
                    // header. Example: a start of 15 puts field 3 on row 16.
                    for (nFieldIndex = 3; nFieldIndex <= oTableInfo.m_nTotalFields; nFieldIndex++)
                    {
                        nRowCount = m_nSectionStartIndex[IndexType, 2] + nFieldIndex - 2;
                        oField = oRec.Item(nFieldIndex);

                        if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_BOOL)
                        {
                            this.SetSpdComboCurSel(oSpread, nRowCount, nCol, (System.Convert.ToBoolean(oField.Value) == true ? 0 : 1));
                        }
                        else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_CSTRING)
                        {
                            // Unlike the modeling section, combo strings here are written as the
                            // cell value text rather than converted to an item index.
                            if (oTableInfo.ItemEx(nFieldIndex).m_bComboType == true)
                            {
                                string tmpStr = System.Convert.ToString(oField.Value);
                                oSpread.ActiveSheet.Cells[nRowCount, nCol].Value = tmpStr;
                            }
                            else
                            {
                                oSpread.ActiveSheet.Cells[nRowCount, nCol].Text = System.Convert.ToString(oField.Value);
                            }
                        }
                        else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_LOOKUP2)
                        {
                            oSpread.ActiveSheet.Cells[nRowCount, nCol].Text = Obvebex.HaTools.CHaStrHandle.StrTrim(oField.Value);
                        }
                        else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_DOUBLE)
                        {
                            oSpread.ActiveSheet.Cells[nRowCount, nCol].Value = oField.ToDouble;
                        }
                        else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.XDB_DATETIME)
                        {
                            System.DateTime wDate;
                            // Dates are read as eight-digit yyyyMMdd text. A blank or unparseable
                            // value puts an empty string in the cell instead of throwing.
                            if (!oField.m_bBlank)
                            {
                                if (System.DateTime.TryParseExact(oField.ToString(), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out wDate))
                                    oSpread.ActiveSheet.Cells[nRowCount, nCol].Value = wDate;
                                else
                                    oSpread.ActiveSheet.Cells[nRowCount, nCol].Value = "";
                            }
                            else
                                oSpread.ActiveSheet.Cells[nRowCount, nCol].Value = "";
                        }
                        else
                            oSpread.ActiveSheet.Cells[nRowCount, nCol].Text = System.Convert.ToString(oField.Value);
                    }

                    // With output available, ReadOutput fills the result rows. Otherwise the sheet
                    // is cut so that it ends at section 3's start row, dropping the result rows.
                    // Example: a start of 30 gives RowCount 31, so row 30 is the last row.
                    if (CHaMapSrv.Instance.OutputOK())
                    {
                        ReadOutput(IndexType, sID, IndexType);
                    }
                    else
                    {
                        oSpread.ActiveSheet.RowCount = m_nSectionStartIndex[IndexType, 3] + 1;
                    }

                    // The history text is "TYPE: ID", plus ", description" when one exists;
                    // RemoveHistoryItem parses this same shape.
                    sText = sElmTypeName + ": " + sID;
                    if (sNote.Length > 0)
                        sText = sText + ", " + sNote;

                    UpdateSpdEditStatus(IndexType, false);

                    // Only this element type's sheet and toolbar item are shown again after the
                    // hide at the start.
                    this.spdEdit[IndexType].Visible = true;
                    this.tbrEdit.Items[IndexType].Visible = true;

                    this.tbrEdit.Items[IndexType].Enabled = true;
                    this.tbrEdit.Items["IDCounter"].Enabled = true;
                    this.tbrEdit.Items["Help"].Enabled = true;
                    this.tbrEdit.Items["Back"].Enabled = true;
                    this.tbrEdit.Items["Forward"].Enabled = true;
                    this.tbrEdit.Items["ClearHist"].Enabled = true;

                    // Toolbar items follow the sheet index. InitialStatus and Control are enabled
                    // for 3, 4 and 5, InitialWaterQuality for 0, 1 and 2, and VSPControl only for
                    // 3. The Msx_ items cover smaller subsets, and each Tools item copies its
                    // parent's enabled state.
                    this.tbrEdit.Items["InitialStatus"].Enabled = (IndexType == 5 || IndexType == 3 || IndexType == 4);
                    this.tbrEdit.Items["InitialWaterQuality"].Enabled = (IndexType == 0 || IndexType == 2 || IndexType == 1);
                    this.tbrEdit.Items["Control"].Enabled = (IndexType == 5 || IndexType == 3 || IndexType == 4);
                    this.tbrEdit.Items["VSPControl"].Enabled = (IndexType == 3);

                    this.tbrEdit.Items["Msx_Quality"].Enabled = (IndexType == 0 || IndexType == 1 || IndexType == 2 || IndexType == 5);
                    this.tbrEdit.Items["Msx_TankParam"].Enabled = (IndexType == 1 || IndexType == 2);
                    this.tbrEdit.Items["Msx_LinkParam"].Enabled = (IndexType == 5);
                    this.tbrEdit.Items["Msx_QualityTools"].Enabled = this.tbrEdit.Items["Msx_Quality"].Enabled;
                    this.tbrEdit.Items["Msx_TankParamTools"].Enabled = this.tbrEdit.Items["Msx_TankParam"].Enabled;
                    this.tbrEdit.Items["Msx_LinkParamTools"].Enabled = this.tbrEdit.Items["Msx_LinkParam"].Enabled;

                    // RemoteValveControl is always disabled here. The map link item is hidden and
                    // disabled only for sheet 5.
                    this.tbrEdit.Items["RemoteValveControl"].Enabled = false;
                    this.tbrEdit.Items["GoogleMapsLink"].Visible = !(IndexType == 5);
                    this.tbrEdit.Items["GoogleMapsLink"].Enabled = !(IndexType == 5);

                    if (!this.m_bNavigateList)
                    {
                        // FindString returns the first item that begins with this text, or -1. On
                        // -1 the selection is left as it is.
                        this.UpdateToHistory(sText, false);
                        int nIndex;
                        nIndex = this.cmbHistory.FindString(sText);
                        if (nIndex >= 0)
                        {
                            this.cmbHistory.SelectedIndex = nIndex;
                        }
                    }

                    if (Obvebex.HaSrvReg.CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.SOLVER)
                    {
                        switch (IndexType)
                        {
                            case 0: /* Junction */
                            case 5: /* Pipe */
                                break;
                            default:
                                {
                                    // For sheets other than 0 and 5, the combo-change handler is
                                    // called by hand for row section 1 start + 1, column 1. That
                                    // is the first modeling field's row, so the handler reacts to
                                    // the loaded value as if it had just been picked. The event
                                    // arguments carry no view or editor.
                                    global::FarPoint.Win.Spread.EditorNotifyEventArgs _e = new global::FarPoint.Win.Spread.EditorNotifyEventArgs((global::FarPoint.Win.Spread.SpreadView)null, (global::System.Windows.Forms.Control)null, m_nSectionStartIndex[IndexType, 1] + 1, 1);
                                    spdEdit_ComboSelChange(spdEdit[IndexType], _e);
                                    break;
                                }
                        }

                        // For pump, valve and pipe types, the InitialStatus and Control checks are
                        // refreshed. Both calls can overwrite sID with the ID read back from the
                        // active sheet.
                        if (nType == 3 || nType == 4 || nType == 5)
                        {
                            CheckInitStatus(ref sID);
                            CheckControlStatus(ref sID);
                        }
                    }

                }
                return;
            }
            catch (global::System.Exception ex)
            {
                // Exceptions are posted to the status bar as error messages and are not rethrown.
                Obvebex.Common.Core.CMsgSrv.SysMsg(ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.StatusBar, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
            }
            finally
            {
                // Runs on every exit (normal end, early return or exception) and resets each table
                // that was opened. Tables that were never opened are still null and are skipped.
                if (oTableELM_FullInfo != null)
                    oTableELM_FullInfo.Reset();
                oTableELM_FullInfo = null;

                if (oTableELM != null)
                    oTableELM.Reset();
                oTableELM = null;

                if (oTable_MODELING != null)
                    oTable_MODELING.Reset();
                oTable_MODELING = null;
            }
        }
    }
}
