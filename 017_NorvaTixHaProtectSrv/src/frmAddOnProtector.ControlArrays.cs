/*
 * Refreshes the status of previously sent messages, and maps integer indexes to the form's
 * numbered controls so other code can reach a group of similar controls by number.
 * UpdateMessageStatus opens the protector message table and checks the server name and port held
 * in m_oProtectInfo. It then connects through HnWinSock and walks every record, and for each
 * record whose status is not yet final it asks the server for a fresh status and writes that back
 * into the same row. Five click handlers forward a fixed index to cmdUpdateMap_Click. Each
 * Get...ByIndex method returns one control from a fixed set and falls back to the index-0 control
 * for any unmatched value.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace NorvaTix.HaProtectSrv
{
    public partial class frmAddOnProtector : System.Windows.Forms.Form
    {

        /// <summary>
        /// Nine slots, indexes 0 to 8, the same range that GetSelSetComboboxByIndex covers with
        /// cmbSelSet0 to cmbSelSet8; every element starts as null.
        /// </summary>
        private Obvebex.Common.Core.Classes.CHaDataCombo[] m_oDataCombo = new Obvebex.Common.Core.Classes.CHaDataCombo[9];

        [global::System.Diagnostics.DebuggerNonUserCode()]
        public frmAddOnProtector()
        {
            // The Get...ByIndex lookups below return control fields, so their results are only
            // meaningful once this call has run.
            InitializeComponent();
        }

        //Form overrides dispose to clean up the component list.
        [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override void Dispose(bool Disposing)
        {
            // Only an explicit dispose, passing true, releases the component container; the
            // finalizer path passes false and leaves managed objects alone.
            if (Disposing)
            {
                // A null container, meaning no components were registered, is skipped so Dispose
                // cannot throw here.
                if (components is object)
                {
                    components.Dispose();
                }
            }

            base.Dispose(Disposing);
        }

        // Status Check : tracks the status of sent messages
        private void UpdateMessageStatus()
        {
            // One field buffer is reused for every fetch and update inside the record loop, so
            // each FetchField overwrites what the previous one read.
            Obvebex.DataAccess.HnField oField = new Obvebex.DataAccess.HnField();
            int lIndex;
            Obvebex.DataAccess.XDBTable oTable = null;
            string sMSGId;

            // The connection object is created before the try so the catch block can always drop
            // its reference.
            HnWinSock oWSConnect = new HnWinSock();

            try
            {
                oTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoProtectorMsg, -999, -999);
                // If the table fails to open, nothing else has been acquired yet, so the method
                // only traces a message and returns.
                if (oTable is null)
                {
                    Obvebex.Common.Core.CMsgSrv.SysMsg(NorvaTix.HaProtectSrv.Properties.Resources.STR_FAILED_TO_CHECK_PREVIOUS_SENT, Obvebex.Common.CHaMsgInfo.MsgType.mExclaim, Obvebex.Common.CHaMsgInfo.MsgPlace.mTrace, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    return;
                }

                lIndex = oTable.FindField("STATUS");
                // Results of zero or below are treated as "no STATUS column". Field numbers here
                // start at 1, as the loop reads field 1 as the message id.
                if (lIndex <= 0)
                {
                    Obvebex.Common.Core.CMsgSrv.SysMsg(NorvaTix.HaProtectSrv.Properties.Resources.STR_UNABLE_TO_UPDATE_PREVIOUS_SENT, Obvebex.Common.CHaMsgInfo.MsgType.mExclaim, Obvebex.Common.CHaMsgInfo.MsgPlace.mTrace, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    // Every early exit after the table opens resets the table and clears the
                    // reference before returning, so later steps never run against a half-prepared
                    // state.
                    oTable.Reset();
                    oTable = null;
                    return;
                }

                // Server connection
                if (m_oProtectInfo.m_sCWServer == "")
                {
                    Obvebex.Common.Core.CMsgSrv.SysMsg(NorvaTix.HaProtectSrv.Properties.Resources.STR_INVALID_SERVER_UNABLE_TO_UPDATE, Obvebex.Common.CHaMsgInfo.MsgType.mExclaim, Obvebex.Common.CHaMsgInfo.MsgPlace.mTrace, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    oTable.Reset();
                    oTable = null;
                    return;
                }

                // IsNumeric only guards the short.Parse call below. A port such as 70000 or 1.5
                // passes this test but makes short.Parse throw, and that exception lands in the
                // catch block.
                if (Information.IsNumeric(m_oProtectInfo.m_sCWPort) == false)
                {
                    Obvebex.Common.Core.CMsgSrv.SysMsg(NorvaTix.HaProtectSrv.Properties.Resources.STR_INVALID_PORT_UNABLE_TO_UPDATE, Obvebex.Common.CHaMsgInfo.MsgType.mExclaim, Obvebex.Common.CHaMsgInfo.MsgPlace.mTrace, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    oTable.Reset();
                    oTable = null;
                    return;
                }

                Obvebex.Common.Core.CMsgSrv.SysMsg(NorvaTix.HaProtectSrv.Properties.Resources.STR_CONNECTING_TO_SERVER, Obvebex.Common.CHaMsgInfo.MsgType.mInfo, Obvebex.Common.CHaMsgInfo.MsgPlace.mSBar, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                // Connection happens only after every local check has passed. A false return ends
                // the method with the table reset and no record touched.
                if (oWSConnect.WSConnect(m_oProtectInfo.m_sCWServer, short.Parse(m_oProtectInfo.m_sCWPort), 200, 10000) == false)
                {
                    Obvebex.Common.Core.CMsgSrv.SysMsg(NorvaTix.HaProtectSrv.Properties.Resources.STR_UNABLE_TO_CONNECT_TO_SERVER_FAILED_TO, Obvebex.Common.CHaMsgInfo.MsgType.mExclaim, Obvebex.Common.CHaMsgInfo.MsgPlace.mTrace, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                    oTable.Reset();
                    oTable = null;
                    return;
                }

                Obvebex.Common.Core.CMsgSrv.SysMsg(NorvaTix.HaProtectSrv.Properties.Resources.STR_CHECKING_MESSAGE_STATUS, Obvebex.Common.CHaMsgInfo.MsgType.mInfo, Obvebex.Common.CHaMsgInfo.MsgPlace.mSBar, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                // RecTop positions on the first record and returns false for an empty table, which
                // skips the loop and goes straight to cleanup. The loop then continues for as long
                // as RecSkip reports another record.
                if (oTable.RecTop(1))
                {
                    do
                    {
                        // A record whose id or status cannot be fetched is silently skipped and
                        // the loop moves on.
                        if (oTable.FetchField(1, oField))
                        {
                            sMSGId = oField.ToString();
                            if (oTable.FetchField(lIndex, oField))
                            {
                                string sMSGStatus;
                                string sCurStatus = oField.ToString().ToUpper();
                                // IndexOf returns -1 when the text is absent, so "+ 1 == 0" means
                                // "not found". The status is uppercased first, so "Sent" is
                                // queried while "Complete" or "error 5" are left alone as final.
                                if (
                                    sCurStatus
                                        .IndexOf("COMPLETE") + 1 == 0
                                    && sCurStatus
                                        .IndexOf("ERROR") + 1 == 0
                                )
                                {
                                    // The request is the fixed prefix followed by the message id;
                                    // an id of 42 sends "NOTIFICATIONSTATUS>42" over the same open
                                    // connection used for every record.
                                    sMSGStatus = oWSConnect.WSSendData("NOTIFICATIONSTATUS>" + sMSGId, 200, 10000);
                                    sMSGStatus = sMSGStatus.Trim().ToUpper();
                                    // The prefix is 19 characters long, so only replies longer
                                    // than that carry a status. An empty reply, or one exactly 19
                                    // characters long, leaves the row unchanged.
                                    if (sMSGStatus != "" && sMSGStatus.Length > ("NOTIFICATIONSTATUS>").Length)
                                    {
                                        // Right drops the first 19 characters without checking
                                        // that they match the prefix. For example,
                                        // "NOTIFICATIONSTATUS>COMPLETE" is 27 characters, Right
                                        // keeps 8, and the result is "COMPLETE".
                                        sMSGStatus = Strings.Right(
                                            sMSGStatus,
                                            sMSGStatus.Length - ("NOTIFICATIONSTATUS>").Length
                                        );
                                        // The stored value is already trimmed and uppercased, so
                                        // on the next pass a "COMPLETE" or "ERROR" reply makes the
                                        // row final and stops further queries for it.
                                        oField.Value = sMSGStatus;
                                        oTable.UpdateField(lIndex, oField);
                                    }
                                }
                            }
                        }
                    }
                    while (oTable.RecSkip(1, 1));
                }

                // On the normal path the table is reset before the connection closes, and the
                // completion message is shown only after both are released.
                oTable.Reset();
                oTable = null;

                oWSConnect.WSCloseConnection();

                Obvebex.Common.Core.CMsgSrv.SysMsg(NorvaTix.HaProtectSrv.Properties.Resources.STR_MESSAGE_STATUS_CHECKING_COMPLETED, Obvebex.Common.CHaMsgInfo.MsgType.mInfo, Obvebex.Common.CHaMsgInfo.MsgPlace.mSBar, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                oWSConnect = null;

            }
            catch
            {
                // Any exception raised after the try begins ends here, including a failed port
                // parse or a failing table or socket call. The table is reset only if it was
                // opened, and both references are cleared.
                Obvebex.Common.Core.CMsgSrv.SysMsg(NorvaTix.HaProtectSrv.Properties.Resources.STR_UNABLE_TO_UPDATE_PREVIOUS_SENT1 + Microsoft.VisualBasic.Information.Err().Description, Obvebex.Common.CHaMsgInfo.MsgType.mExclaim, Obvebex.Common.CHaMsgInfo.MsgPlace.mTrace, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                if (oTable is object)
                    oTable.Reset();
                oTable = null;
                oWSConnect = null;
            }

        }

        /// <summary>
        /// The five handlers differ only in the index they pass, 0 to 4. They are async void
        /// because an event handler cannot return a Task yet still needs to await the shared
        /// routine.
        /// </summary>
        private async void _cmdUpdateMap_0_Click(object sender, System.EventArgs e)
        {
            await this.cmdUpdateMap_Click(0);
        }
        private async void _cmdUpdateMap_1_Click(object sender, System.EventArgs e)
        {
            await this.cmdUpdateMap_Click(1);
        }
        private async void _cmdUpdateMap_2_Click(object sender, System.EventArgs e)
        {
            await this.cmdUpdateMap_Click(2);
        }
        private async void _cmdUpdateMap_3_Click(object sender, System.EventArgs e)
        {
            await this.cmdUpdateMap_Click(3);
        }
        private async void _cmdUpdateMap_4_Click(object sender, System.EventArgs e)
        {
            await this.cmdUpdateMap_Click(4);
        }
        /// <summary>
        /// Indexes 0 to 8 map to cmbSelSet0 through cmbSelSet8. Any other value, including a
        /// negative one, returns cmbSelSet0 instead of throwing, so a bad index silently acts on
        /// the first combo.
        /// </summary>
        private System.Windows.Forms.ComboBox GetSelSetComboboxByIndex(int index)
        {

            System.Windows.Forms.ComboBox result;

            switch (index)
            {
                case 0:
                    {
                        result = cmbSelSet0;
                        break;
                    }

                case 1:
                    {
                        result = cmbSelSet1;
                        break;
                    }

                case 2:
                    {
                        result = cmbSelSet2;
                        break;
                    }

                case 3:
                    {
                        result = cmbSelSet3;
                        break;
                    }

                case 4:
                    {
                        result = cmbSelSet4;
                        break;
                    }

                case 5:
                    {
                        result = cmbSelSet5;
                        break;
                    }

                case 6:
                    {
                        result = cmbSelSet6;
                        break;
                    }

                case 7:
                    {
                        result = cmbSelSet7;
                        break;
                    }

                case 8:
                    {
                        result = cmbSelSet8;
                        break;
                    }

                // The fallback to index 0 means callers never get null from this lookup for any
                // input.
                default:
                    {
                        result = cmbSelSet0;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// Only indexes 0 to 2 have their own text box. For example, index 3 returns txtSource0, so
        /// a caller looping past 2 rewrites the first box.
        /// </summary>
        private System.Windows.Forms.TextBox GetSourceTextboxByIndex(int index)
        {

            System.Windows.Forms.TextBox result;

            switch (index)
            {
                case 0:
                    {
                        result = txtSource0;
                        break;
                    }

                case 1:
                    {
                        result = txtSource1;
                        break;
                    }

                case 2:
                    {
                        result = txtSource2;
                        break;
                    }

                default:
                    {
                        result = txtSource0;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// Four labels, indexes 0 to 3, exist here, and their field names use an underscore before
        /// the digit, unlike the other groups. Anything outside that range resolves to lblTime_0.
        /// </summary>
        private System.Windows.Forms.Label GetTimeLabelByIndex(int index)
        {

            System.Windows.Forms.Label result;

            switch (index)
            {
                case 0:
                    {
                        result = lblTime_0;
                        break;
                    }

                case 1:
                    {
                        result = lblTime_1;
                        break;
                    }

                case 2:
                    {
                        result = lblTime_2;
                        break;
                    }

                case 3:
                    {
                        result = lblTime_3;
                        break;
                    }

                default:
                    {
                        result = lblTime_0;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// Two check boxes, indexes 0 and 1. Any other index falls back to chkIncludeValves0.
        /// </summary>
        private System.Windows.Forms.CheckBox GetIncludedValvesCheckBoxByIndex(int index)
        {

            System.Windows.Forms.CheckBox result;

            switch (index)
            {
                case 0:
                    {
                        result = chkIncludeValves0;
                        break;
                    }

                case 1:
                    {
                        result = chkIncludeValves1;
                        break;
                    }

                default:
                    {
                        result = chkIncludeValves0;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// The same two-entry mapping as the valves lookup, returning chkIncludePumps0 for any
        /// index other than 1.
        /// </summary>
        private System.Windows.Forms.CheckBox GetIncludedPumpsCheckBoxByIndex(int index)
        {

            System.Windows.Forms.CheckBox result;

            switch (index)
            {
                case 0:
                    {
                        result = chkIncludePumps0;
                        break;
                    }

                case 1:
                    {
                        result = chkIncludePumps1;
                        break;
                    }

                default:
                    {
                        result = chkIncludePumps0;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// Indexes 0 and 1 map to the two extent check boxes, whose field names are used exactly as
        /// declared. Any other value yields the first one.
        /// </summary>
        private System.Windows.Forms.CheckBox GetExtentAffectedCheckBoxByIndex(int index)
        {

            System.Windows.Forms.CheckBox result;

            switch (index)
            {
                case 0:
                    {
                        result = chkExtentAffacted0;
                        break;
                    }

                case 1:
                    {
                        result = chkExtentAffacted1;
                        break;
                    }

                default:
                    {
                        result = chkExtentAffacted0;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// Three radio buttons, indexes 0 to 2. Because an unmatched index returns optFireNodes0,
        /// code that checks the returned button will select the first option for bad input.
        /// </summary>
        private System.Windows.Forms.RadioButton GetFireNodeRadioButtonByIndex(int index)
        {

            System.Windows.Forms.RadioButton result;

            switch (index)
            {
                case 0:
                    {
                        result = optFireNodes0;
                        break;
                    }

                case 1:
                    {
                        result = optFireNodes1;
                        break;
                    }

                case 2:
                    {
                        result = optFireNodes2;
                        break;
                    }

                default:
                    {
                        result = optFireNodes0;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// Indexes 0 to 2 map to the three pipe selection buttons. Any other index returns
        /// optPipeSel0.
        /// </summary>
        private System.Windows.Forms.RadioButton GetPipeSelRadioButtonByIndex(int index)
        {

            System.Windows.Forms.RadioButton result;

            switch (index)
            {
                case 0:
                    {
                        result = optPipeSel0;
                        break;
                    }

                case 1:
                    {
                        result = optPipeSel1;
                        break;
                    }

                case 2:
                    {
                        result = optPipeSel2;
                        break;
                    }

                default:
                    {
                        result = optPipeSel0;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// Only two event buttons exist, indexes 0 and 1. Index 2 or any other value returns
        /// optEvent0.
        /// </summary>
        private System.Windows.Forms.RadioButton GetEventRadioButtonByIndex(int index)
        {

            System.Windows.Forms.RadioButton result;

            switch (index)
            {
                case 0:
                    {
                        result = optEvent0;
                        break;
                    }

                case 1:
                    {
                        result = optEvent1;
                        break;
                    }

                default:
                    {
                        result = optEvent0;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// Three picture boxes, indexes 0 to 2, with picAffected0 returned for anything else.
        /// </summary>
        private System.Windows.Forms.PictureBox GetAffectedPictureBoxByIndex(int index)
        {

            System.Windows.Forms.PictureBox result;

            switch (index)
            {
                case 0:
                    {
                        result = picAffected0;
                        break;
                    }

                case 1:
                    {
                        result = picAffected1;
                        break;
                    }

                case 2:
                    {
                        result = picAffected2;
                        break;
                    }

                default:
                    {
                        result = picAffected0;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// This follows the same 0 to 2 range as the affected pictures, so an index that is valid
        /// for one lookup is valid for the other.
        /// </summary>
        private System.Windows.Forms.PictureBox GetSourcePictureBoxByIndex(int index)
        {

            System.Windows.Forms.PictureBox result;

            switch (index)
            {
                case 0:
                    {
                        result = picSource0;
                        break;
                    }

                case 1:
                    {
                        result = picSource1;
                        break;
                    }

                case 2:
                    {
                        result = picSource2;
                        break;
                    }

                default:
                    {
                        result = picSource0;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// Only indexes 0 and 1 exist for the closed pictures. An index of 2, which is valid for
        /// the affected and source lookups, falls back to picClosed0 here.
        /// </summary>
        private System.Windows.Forms.PictureBox GetClosedPictureBoxByIndex(int index)
        {

            System.Windows.Forms.PictureBox result;

            switch (index)
            {
                case 0:
                    {
                        result = picClosed0;
                        break;
                    }

                case 1:
                    {
                        result = picClosed1;
                        break;
                    }

                default:
                    {
                        result = picClosed0;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// Two radio buttons, indexes 0 and 1. Any other value returns optIsoClosablePipes0.
        /// </summary>
        private System.Windows.Forms.RadioButton GetIsoClosablePipesRadioButtonByIndex(int index)
        {

            System.Windows.Forms.RadioButton result;

            switch (index)
            {
                case 0:
                    {
                        result = optIsoClosablePipes0;
                        break;
                    }

                case 1:
                    {
                        result = optIsoClosablePipes1;
                        break;
                    }

                default:
                    {
                        result = optIsoClosablePipes0;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// The same two-entry mapping as the isolation lookup, returning optBreakClosablePipes0 for
        /// any index other than 1.
        /// </summary>
        private System.Windows.Forms.RadioButton GetBreakClosablePipesRadioButtonByIndex(int index)
        {

            System.Windows.Forms.RadioButton result;

            switch (index)
            {
                case 0:
                    {
                        result = optBreakClosablePipes0;
                        break;
                    }

                case 1:
                    {
                        result = optBreakClosablePipes1;
                        break;
                    }

                default:
                    {
                        result = optBreakClosablePipes0;
                        break;
                    }
            }

            return result;
        }
    }
}
