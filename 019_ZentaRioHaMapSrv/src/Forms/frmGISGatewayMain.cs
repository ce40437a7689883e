/*
 * Shows the rows of the GIS gateway table in a list of ID and description, ordered by SEQ, and
 * shows the full settings of the selected row in a read-only text box. Call Init before showing
 * the form. It fills 29 shared data-source slots, sets up the list columns and reads the table.
 * Add, clone, edit, description and delete work on the table straight away. Moving rows up or down
 * changes only the list order, and SaveData writes that order back later. Close, load, save and
 * both batch buttons call SaveData first and stop with a message if it fails. Each handler opens
 * the table itself and resets it in its finally block.
 */
#pragma warning disable IDE1006
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.Common.Core.Forms;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.Properties;
using ZentaRio.HaMapSrv.Services;
using ZentaRio.HaServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;


namespace ZentaRio.HaMapSrv.Forms
{
    /// <summary>
    /// The list holds only each row's ID and description. Every other field is read from the table
    /// again by trimmed ID whenever it is needed.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmGISGatewayMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Each slot is filled once in InitData. The same array goes unchanged to the add/edit
        /// dialog, the exchange dialog and BatchExchangeEx.
        /// </summary>
        private CHaExgDataSource[] m_oDataSource = new CHaExgDataSource[29];
        /// <summary>
        /// This flag is true while EditExchange has the edit dialog open. While it is set,
        /// lstView_ItemClick returns without touching the table or the detail box.
        /// </summary>
        private bool m_bBeingEdit;
        private System.ComponentModel.IContainer components;
        [DebuggerNonUserCode()]
        public frmGISGatewayMain()
        {
            InitializeComponent();
        }
        [DebuggerNonUserCode()]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(Disposing);
        }
        /// <summary>
        /// Sizes, texts and images come from the form's resources through ApplyResources. The cmdUp
        /// and cmdDown images that InitData casts to Bitmap are not set anywhere else here.
        /// AcceptButton and CancelButton are both cmdClose, so Enter and Esc also run
        /// cmdClose_Click and therefore SaveData. KeyPreview lets the form's KeyUp handler see F1
        /// whichever control has focus.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmGISGatewayMain));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmdBatchImport = new System.Windows.Forms.Button();
            this.cmdBatchExport = new System.Windows.Forms.Button();
            this.cmdClose = new System.Windows.Forms.Button();
            this.Frame2 = new System.Windows.Forms.GroupBox();
            this.cmdClone = new System.Windows.Forms.Button();
            this.cmdDescription = new System.Windows.Forms.Button();
            this.cmdUp = new System.Windows.Forms.Button();
            this.cmdDown = new System.Windows.Forms.Button();
            this.cmdDelete = new System.Windows.Forms.Button();
            this.cmdEdit = new System.Windows.Forms.Button();
            this.cmdAdd = new System.Windows.Forms.Button();
            this.lstView = new System.Windows.Forms.ListView();
            this.frmDetails = new System.Windows.Forms.GroupBox();
            this.txtDetail = new System.Windows.Forms.TextBox();
            this.cmdSave = new System.Windows.Forms.Button();
            this.cmdLoad = new System.Windows.Forms.Button();
            this.Frame2.SuspendLayout();
            this.frmDetails.SuspendLayout();
            this.SuspendLayout();
            this.cmdBatchImport.BackColor = System.Drawing.SystemColors.Control;
            this.cmdBatchImport.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdBatchImport, "cmdBatchImport");
            this.cmdBatchImport.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdBatchImport.Name = "cmdBatchImport";
            this.cmdBatchImport.UseVisualStyleBackColor = false;
            this.cmdBatchImport.Click += new System.EventHandler(this.cmdBatchImport_Click);
            this.cmdBatchExport.BackColor = System.Drawing.SystemColors.Control;
            this.cmdBatchExport.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdBatchExport, "cmdBatchExport");
            this.cmdBatchExport.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdBatchExport.Name = "cmdBatchExport";
            this.cmdBatchExport.UseVisualStyleBackColor = false;
            this.cmdBatchExport.Click += new System.EventHandler(this.cmdBatchExport_Click);
            this.cmdClose.BackColor = System.Drawing.SystemColors.Control;
            this.cmdClose.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cmdClose, "cmdClose");
            this.cmdClose.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.UseVisualStyleBackColor = false;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            this.Frame2.BackColor = System.Drawing.SystemColors.Control;
            this.Frame2.Controls.Add(this.cmdClone);
            this.Frame2.Controls.Add(this.cmdDescription);
            this.Frame2.Controls.Add(this.cmdUp);
            this.Frame2.Controls.Add(this.cmdDown);
            this.Frame2.Controls.Add(this.cmdDelete);
            this.Frame2.Controls.Add(this.cmdEdit);
            this.Frame2.Controls.Add(this.cmdAdd);
            this.Frame2.Controls.Add(this.lstView);
            this.Frame2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.Frame2, "Frame2");
            this.Frame2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame2.Name = "Frame2";
            this.Frame2.TabStop = false;
            this.cmdClone.BackColor = System.Drawing.SystemColors.Control;
            this.cmdClone.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdClone, "cmdClone");
            this.cmdClone.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdClone.Name = "cmdClone";
            this.cmdClone.UseVisualStyleBackColor = false;
            this.cmdClone.Click += new System.EventHandler(this.cmdClone_Click);
            this.cmdDescription.BackColor = System.Drawing.SystemColors.Control;
            this.cmdDescription.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdDescription, "cmdDescription");
            this.cmdDescription.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdDescription.Name = "cmdDescription";
            this.cmdDescription.UseVisualStyleBackColor = false;
            this.cmdDescription.Click += new System.EventHandler(this.cmdDescription_Click);
            this.cmdUp.BackColor = System.Drawing.SystemColors.Control;
            this.cmdUp.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdUp, "cmdUp");
            this.cmdUp.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdUp.Name = "cmdUp";
            this.cmdUp.UseVisualStyleBackColor = false;
            this.cmdUp.Click += new System.EventHandler(this.cmdUp_Click);
            this.cmdDown.BackColor = System.Drawing.SystemColors.Control;
            this.cmdDown.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdDown, "cmdDown");
            this.cmdDown.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdDown.Name = "cmdDown";
            this.cmdDown.UseVisualStyleBackColor = false;
            this.cmdDown.Click += new System.EventHandler(this.cmdDown_Click);
            this.cmdDelete.BackColor = System.Drawing.SystemColors.Control;
            this.cmdDelete.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdDelete, "cmdDelete");
            this.cmdDelete.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdDelete.Name = "cmdDelete";
            this.cmdDelete.UseVisualStyleBackColor = false;
            this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
            this.cmdEdit.BackColor = System.Drawing.SystemColors.Control;
            this.cmdEdit.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdEdit, "cmdEdit");
            this.cmdEdit.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdEdit.Name = "cmdEdit";
            this.cmdEdit.UseVisualStyleBackColor = false;
            this.cmdEdit.Click += new System.EventHandler(this.cmdEdit_Click);
            this.cmdAdd.BackColor = System.Drawing.SystemColors.Control;
            this.cmdAdd.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdAdd, "cmdAdd");
            this.cmdAdd.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdAdd.Name = "cmdAdd";
            this.cmdAdd.UseVisualStyleBackColor = false;
            this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
            this.lstView.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.lstView, "lstView");
            this.lstView.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lstView.FullRowSelect = true;
            this.lstView.HideSelection = false;
            this.lstView.Name = "lstView";
            this.lstView.UseCompatibleStateImageBehavior = false;
            this.lstView.View = System.Windows.Forms.View.Details;
            this.lstView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lstView_ItemSelectionChanged);
            this.lstView.DoubleClick += new System.EventHandler(this.lstView_DoubleClick);
            this.frmDetails.BackColor = System.Drawing.SystemColors.Control;
            this.frmDetails.Controls.Add(this.txtDetail);
            this.frmDetails.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.frmDetails, "frmDetails");
            this.frmDetails.ForeColor = System.Drawing.SystemColors.ControlText;
            this.frmDetails.Name = "frmDetails";
            this.frmDetails.TabStop = false;
            this.txtDetail.AcceptsReturn = true;
            this.txtDetail.BackColor = System.Drawing.SystemColors.Window;
            this.txtDetail.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtDetail, "txtDetail");
            this.txtDetail.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtDetail.Name = "txtDetail";
            this.txtDetail.ReadOnly = true;
            this.cmdSave.BackColor = System.Drawing.SystemColors.Control;
            this.cmdSave.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdSave, "cmdSave");
            this.cmdSave.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.UseVisualStyleBackColor = false;
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.cmdLoad.BackColor = System.Drawing.SystemColors.Control;
            this.cmdLoad.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdLoad, "cmdLoad");
            this.cmdLoad.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdLoad.Name = "cmdLoad";
            this.cmdLoad.UseVisualStyleBackColor = false;
            this.cmdLoad.Click += new System.EventHandler(this.cmdLoad_Click);
            this.AcceptButton = this.cmdClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cmdClose;
            this.Controls.Add(this.cmdBatchImport);
            this.Controls.Add(this.cmdBatchExport);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.Frame2);
            this.Controls.Add(this.frmDetails);
            this.Controls.Add(this.cmdSave);
            this.Controls.Add(this.cmdLoad);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGISGatewayMain";
            this.ShowInTaskbar = false;
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmGISGatewayMain_KeyUp);
            this.Frame2.ResumeLayout(false);
            this.frmDetails.ResumeLayout(false);
            this.frmDetails.PerformLayout();
            this.ResumeLayout(false);
        }
        /// <summary>
        /// This is the renderer passed to Init. It is only forwarded to frmGISExchange in LoadSave.
        /// </summary>
        private CHaSrvRenderer m_oGISGatewayInfo;
        public ToolTip ToolTip1;
        public Button cmdBatchImport;
        public Button cmdBatchExport;
        public Button cmdClose;
        public GroupBox Frame2;
        public Button cmdClone;
        public Button cmdDescription;
        public Button cmdUp;
        public Button cmdDown;
        public Button cmdDelete;
        public Button cmdEdit;
        public Button cmdAdd;
        public ListView lstView;
        public GroupBox frmDetails;
        public TextBox txtDetail;
        public Button cmdSave;
        public Button cmdLoad;
        /// <summary>
        /// Runs InitData, InitControl and ReadData in that order, and each step runs only if the
        /// one before returned true. The result is false from the first step that fails.
        /// PopulateReferenceLayerFields runs whatever the result.
        /// </summary>
        public bool Init(CHaSrvRenderer oGISGatewayInfo)
        {
            m_oGISGatewayInfo = oGISGatewayInfo;
            m_bBeingEdit = false;
            bool iniWS = InitData();
            if (iniWS == true)
            {
                iniWS = InitControl();
            }
            if (iniWS == true)
            {
                iniWS = ReadData();
            }
            ZentaRio.HaMapSrv.Services.CHaSrvCriticalityAnalysis.PopulateReferenceLayerFields();
            return iniWS;
        }
        private bool InitData()
        {
            // The button image is taken to be a Bitmap. Every pixel with the same colour as its
            // top-left pixel becomes transparent.
            Bitmap oImage = (Bitmap)(this.cmdUp.Image);
            oImage.MakeTransparent(oImage.GetPixel(0, 0));
            this.cmdUp.Image = (Image)oImage;
            oImage = (Bitmap)(this.cmdDown.Image);
            oImage.MakeTransparent(oImage.GetPixel(0, 0));
            this.cmdDown.Image = (Image)oImage;
            // A new object is put in each slot before PopulateExgDataSource fills them. Its return
            // value becomes InitData's result.
            for (int oCounter = 0; oCounter <= m_oDataSource.Length - 1; oCounter++)
            {
                m_oDataSource[oCounter] = new CHaExgDataSource();
            }
            return CHaDataExchange.Instance.PopulateExgDataSource(m_oDataSource);
        }
        private bool InitControl()
        {
            this.lstView.Columns.Clear();
            // Columns take one third and two thirds of the list width, cut to whole pixels. For
            // example, a width of 301 gives 100 and 200.
            this.lstView.Columns.Add("ID", "ID", (int)((double)this.lstView.Width / 3));
            this.lstView.Columns.Add("Description", "Description", (int)(2.0 * (double)this.lstView.Width / 3));
            return true;
        }
        private bool ReadData()
        {
            var functionReturnValue = default(bool);
            Obvebex.DataAccess.XDBTable oTable = null;
            try
            {
                functionReturnValue = false;
                this.lstView.Items.Clear();
                Obvebex.DataAccess.HnRecSet oRset = new Obvebex.DataAccess.HnRecSet();
                // If the table cannot be opened, the method returns false and leaves the list
                // empty.
                oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoGISGate);
                if (oTable == null)
                    return functionReturnValue;
                // Rows come back sorted by SEQ. The returned count drives a loop over oRset, whose
                // rows are 1-based. Field 1 is the ID and field 2 the description.
                int oRecordCount = oTable.Query("ID<>' '", "SEQ", oRset, 1);
        
                for (int oCounter = 1; oCounter <= oRecordCount; oCounter++)
                {
                    string sID = CHaStrHandle.StrTrim(oRset.Item(oCounter + 0).Item(1).Value);
                    // Rows whose trimmed ID is empty are skipped, so list positions can differ
                    // from record positions.
                    if (sID.Length > 0)
                    {
                        var oItem = this.lstView.Items.Add(sID);
                        // An item added with only its text has one subitem, so the description is
                        // normally inserted at index 1 through the else branch.
                        if (oItem.SubItems.Count > 1)
                            oItem.SubItems[1].Text = Convert.ToString(oRset.Item(oCounter + 0).Item(2).Value);
                        else
                            oItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, Convert.ToString(oRset.Item(oCounter + 0).Item(2).Value)));
                    }
                }
                // The table is released here and set to null, so the finally block does not reset
                // it a second time.
                if (oTable != null)
                    oTable.Reset();
                oTable = null;
                if (this.lstView.Items.Count > 0)
                {
                    // The first row is selected and its details are built straight away, so the
                    // detail box is filled when the form opens.
                    this.lstView.Items[0].Selected = true;
                    this.lstView_ItemClick(this.lstView.Items[0]);
                }
        
                functionReturnValue = true;
                return functionReturnValue;
            }
            catch (Exception exc)
            {
                // The error is reported and the method returns false, because the return value
                // only becomes true after the whole list has loaded.
                CMsgSrv.SysMsg("Read Data: " + exc.ToString(), CHaMsgInfo.MsgType.ex, CHaMsgInfo.MsgPlace.client, global::Microsoft.VisualBasic.Constants.vbInformation);
            }
            finally
            {
                if (oTable != null)
                    oTable.Reset();
                oTable = null;
            }
            return functionReturnValue;
        }
        /// <summary>
        /// Persists the list order. Each item's trimmed ID is looked up with RecSeek on key 1, and
        /// its zero-based list index is written into field 3. For example, a list B, A, C stores 0
        /// for B, 1 for A and 2 for C. IDs that are not found are skipped without notice. An empty
        /// list returns true without opening the table. Exceptions are only traced and give false.
        /// </summary>
        private bool SaveData()
        {
            Obvebex.DataAccess.XDBTable oTable = null;
            var functionReturnValue = default(bool);
            try
            {
                functionReturnValue = false;
                int oRecordCount = this.lstView.Items.Count;
                Obvebex.DataAccess.HnField oField = new Obvebex.DataAccess.HnField();
                if (oRecordCount > 0)
                {
                    oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoGISGate);
                    if (oTable == null)
                        return functionReturnValue;
                    for (int oCounter = 0; oCounter <= oRecordCount - 1; oCounter++)
                    {
                        string sID = CHaStrHandle.StrTrim(this.lstView.Items[oCounter].Text);
                        if ((sID.Length > 0) && oTable.RecSeek(sID, 1) && oTable.FetchField(3, oField, false))
                        {
                            oField.Value = oCounter;
                            oTable.UpdateField(3, oField);
                        }
                    }
                }
                functionReturnValue = true;
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }
            finally
            {
                if (oTable != null)
                    oTable.Reset();
                oTable = null;
            }
            return functionReturnValue;
        }
        /// <summary>
        /// Gets a new ID of type 37 from frmIDSuggestion and stops if that dialog fails to
        /// initialise or is cancelled. It then builds a blank record and lets frmGISGatewayAddFile
        /// work on it. The row is added to the list only when that dialog returns OK and
        /// AppendRecord succeeds. Because the method is async void, the try block also catches
        /// exceptions thrown after the await.
        /// </summary>
        public async void cmdAdd_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            XDBTable oTable = null;
            try
            {
                frmIDSuggestion frmSuggestion = new frmIDSuggestion();
                frmSuggestion.m_nIDType = 37;
                frmSuggestion.m_nIDType2 = -1;
                frmSuggestion.m_bGetDescription = false;
                string sID = null;
                string sDescript = null;
                if (frmSuggestion.Init())
                {
                    frmSuggestion.ShowDialog();
                    if (frmSuggestion.m_bOK)
                    {
                        sID = frmSuggestion.m_sID;
                        sDescript = frmSuggestion.m_sDescript;
                    }
                    else
                        return;
                }
                else
                    return;
                HnRecord oRec = new HnRecord();
                oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoGISGate);
                // BlankRecord shapes oRec for the table. Table defaults are applied next, and then
                // fields 1 to 3 are overwritten.
                if (oTable != null && oTable.BlankRecord(oRec))
                {
                    HnTableInfo tableInfo = CHaXDBSrv.Instance.TableInfo(GlobalEnum.TableInfo.TableInfoGISGate);
                    if (tableInfo != null)
                        tableInfo.FillDefaultValues(oRec);
                    oRec.Item(1).Value = sID;
                    oRec.Item(2).Value = sDescript;
                    // The new row's position is one past the current count. For example, with four
                    // rows listed it stores 5.
                    oRec.Item(3).Value = this.lstView.Items.Count + 1;
                    frmGISGatewayAddFile frmGIS = new frmGISGatewayAddFile();
                    frmGIS.m_oRec = oRec;
                    // The same oRec object is handed to the dialog and is the one appended after
                    // the dialog closes.
                    if (await frmGIS.Init(m_oDataSource))
                    {
                        frmGIS.ShowDialog();
                        if (frmGIS.m_bOk && oTable.AppendRecord(oRec, true))
                        {
                            ListViewItem oItem = this.lstView.Items.Add(sID);
                            if (oItem.SubItems.Count > 1)
                                oItem.SubItems[1].Text = sDescript;
                            else
                                oItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sDescript));
                            // The ID is marked consumed only after a successful append, so a
                            // cancelled add leaves the suggested ID unused.
                            CHaMapIDSuggest.IDConsumed(37, sID);
                            oItem.Selected = true;
                            oItem.Focused = true;
                            // The table is released before lstView_ItemClick opens it again. The
                            // finally block then sees null.
                            if (oTable != null)
                                oTable.Reset();
                            oTable = null;
                            lstView_ItemClick(oItem);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }
            finally
            {
                if (oTable != null)
                    oTable.Reset();
                oTable = null;
            }
        }
        /// <summary>
        /// A negative result from the project version check ends the export without a message.
        /// After the user confirms, SaveData stores the current order before BatchExchangeEx runs
        /// with false. The import handler below passes true and has no version check.
        /// </summary>
        public void cmdBatchExport_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            if (HxDll.Hx_PrjCheckVersionEx(true) < 0)
                return;
            if (Interaction.MsgBox(Resources.STR_ABOUT_TO_BATCH_EXPORT, MsgBoxStyle.OkCancel, Resources.STR_CONFIRMATION) == MsgBoxResult.Ok)
            {
                if (SaveData())
                {
                    CHaDataExchange.Instance.BatchExchangeEx(false, m_oDataSource);
                }
                else
                    CMsgSrv.SysMsg(Resources.STR_UNABLE_TO_SAVE_DATA, CHaMsgInfo.MsgType.db, CHaMsgInfo.MsgPlace.database, MsgBoxStyle.ApplicationModal);
            }
        }
        public void cmdBatchImport_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            if (Interaction.MsgBox(Resources.STR_ABOUT_TO_BATCH_IMPORT, MsgBoxStyle.OkCancel, Resources.STR_CONFIRMATION) == MsgBoxResult.Ok)
            {
                if (SaveData())
                {
                    CHaDataExchange.Instance.BatchExchangeEx(true, m_oDataSource);
                }
                else
                    CMsgSrv.SysMsg(Resources.STR_COULD_NOT_SAVE_DATA, CHaMsgInfo.MsgType.db, CHaMsgInfo.MsgPlace.database, MsgBoxStyle.ApplicationModal);
            }
        }
        /// <summary>
        /// The form closes only when SaveData succeeds. Otherwise a database message is shown.
        /// </summary>
        public void cmdClose_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            if (SaveData())
                this.Close();
            else
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_SAVE_DATA, CHaMsgInfo.MsgType.db, CHaMsgInfo.MsgPlace.database, MsgBoxStyle.ApplicationModal);
        }
        /// <summary>
        /// Deletes the selected row's record by trimmed ID using DeleteRecord with 32, then removes
        /// the row from the list and clears the details. The next selection is the previous row
        /// when the removed index was above 1, and otherwise the last row. For example, removing
        /// index 3 of five rows selects index 2. Removing index 1 selects the new last row.
        /// </summary>
        public void cmdDelete_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            try
            {
                if (this.lstView.SelectedItems.Count <= 0)
                    return;
                ListViewItem oItem = this.lstView.SelectedItems[0];
                if (oItem == null)
                    return;
                string sID = oItem.Text.Trim();
                // The row is removed from the list next, and DeleteRecord's return value is not
                // read.
                CHaXDBSrv.Instance.DeleteRecord(sID, 32, false);
                int nIndex = oItem.Index;
                this.lstView.Items.RemoveAt(nIndex);
                this.txtDetail.Text = "";
                if (this.lstView.Items.Count > 0)
                {
                    if (nIndex > 1)
                        this.lstView.Items[nIndex - 1].Selected = true;
                    else
                        this.lstView.Items[this.lstView.Items.Count - 1].Selected = true;
                }
                // Details are rebuilt for whatever row is now selected, and focus returns to the
                // list.
                if (this.lstView.SelectedItems.Count > 0)
                {
                    this.lstView_ItemClick(this.lstView.SelectedItems[0]);
                    this.lstView.Focus();
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }
        }
        /// <summary>
        /// Opens frmIDSuggestion in description mode, prefilled from the row's second column. The
        /// new text is stored with EditDescription using 32, and the list cell changes only when
        /// that call returns true. A blank ID, a failed Init or a cancel ends the method with no
        /// change.
        /// </summary>
        public void cmdDescription_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            if (this.lstView.SelectedItems.Count <= 0)
                return;
            ListViewItem oItem = this.lstView.SelectedItems[0];
            if (oItem == null)
                return;
            string sID = oItem.Text.Trim();
            if (sID.Length < 1)
                return;
            string sDescript = "";
            frmIDSuggestion frmSuggestion = new frmIDSuggestion();
            frmSuggestion.m_nIDType = 37;
            frmSuggestion.m_nIDType2 = -1;
            frmSuggestion.m_bGetDescription = true;
            frmSuggestion.m_sDescript = oItem.SubItems[1].Text;
            if (frmSuggestion.Init())
            {
                frmSuggestion.ShowDialog();
                if (!frmSuggestion.m_bOK)
                    return;
                sDescript = frmSuggestion.m_sDescript;
            }
            else
                return;
            if (CHaXDBSrv.Instance.EditDescription(sID, 32, sDescript))
            {
                if (oItem.SubItems.Count > 1)
                    oItem.SubItems[1].Text = sDescript;
                else
                    oItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sDescript));
            }
        }
        /// <summary>
        /// Needs a selected row, at least two rows, and a selection that is not the last row. The
        /// row is removed and a new item with the same ID and description is inserted one place
        /// lower. For example, moving A in A, B, C gives B, C after the removal and B, A, C after
        /// inserting at index 1. Only the list changes here. SaveData stores the new order later.
        /// </summary>
        public void cmdDown_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            if (this.lstView.SelectedItems.Count <= 0)
                return;
            ListViewItem oItem = this.lstView.SelectedItems[0];
            if (oItem == null)
                return;
            if (this.lstView.Items.Count <= 1)
                return;
            int nIndex = oItem.Index;
            if (nIndex == this.lstView.Items.Count - 1)
                return;

            this.lstView.Focus();
            string sID = oItem.Text;
            string sDescript = oItem.SubItems[1].Text;
            this.lstView.Items.RemoveAt(nIndex);
            oItem = this.lstView.Items.Insert(nIndex + 1, sID);
            if (oItem.SubItems.Count > 1)
                oItem.SubItems[1].Text = sDescript;
            else
                oItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sDescript));
            oItem.Selected = true;
            oItem.Focused = true;
        }
        /// <summary>
        /// If frm.Init is still pending, EditExchange returns here at its await while m_bBeingEdit
        /// is true, so this refresh returns early. EditExchange refreshes the details again itself
        /// once the dialog is done.
        /// </summary>
        public void cmdEdit_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            EditExchange();
            if (this.lstView.SelectedItems.Count <= 0)
                return;
            this.lstView_ItemClick(this.lstView.SelectedItems[0]);
        }
        /// <summary>
        /// Looks up the selected row's record by trimmed ID and passes it to frmGISGatewayAddFile.
        /// If the dialog returns OK, the same record object is written back with UpdateRecord. The
        /// table stays open while the dialog is shown.
        /// </summary>
        async void EditExchange()
        {
            Obvebex.DataAccess.XDBTable oTable = null;
            try
            {
                if (this.lstView.SelectedItems.Count <= 0)
                    return;
                ListViewItem oItem = this.lstView.SelectedItems[0];
                if (oItem == null)
                    return;
                string sID = oItem.Text.Trim();
                if (sID.Length < 1)
                    return;
                Obvebex.DataAccess.HnRecord oRec = new Obvebex.DataAccess.HnRecord();
                // The flag is raised before the dialog, so selection changes during the edit do
                // not call lstView_ItemClick's table lookup.
                m_bBeingEdit = true;
                oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoGISGate);
                if (oTable != null && oTable.SeekRecord(sID, oRec))
                {
                    frmGISGatewayAddFile frm = new frmGISGatewayAddFile();
                    frm.m_oRec = oRec;
                    if (await frm.Init(m_oDataSource))
                    {
                        frm.ShowDialog();
                        if (frm.m_bOk)
                        {
                            oTable.UpdateRecord(oRec, true);
                        }
                    }
                }
                // The table is released and the flag cleared before the refresh, because
                // lstView_ItemClick does nothing while the flag is set.
                if (oTable != null)
                    oTable.Reset();
                oTable = null;
                m_bBeingEdit = false;
                if (this.lstView.SelectedItems.Count > 0)
                    this.lstView_ItemClick(this.lstView.SelectedItems[0]);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }
            finally
            {
                // The flag is also cleared here, so an exception cannot leave detail refreshing
                // turned off.
                m_bBeingEdit = false;
                if (oTable != null)
                    oTable.Reset();
                oTable = null;
            }
        }
        /// <summary>
        /// Saves the list order first. The exchange dialog opens in load mode only if that save
        /// succeeds.
        /// </summary>
        public void cmdLoad_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            if (SaveData())
                LoadSave(true);
            else
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_SAVE_DATA, CHaMsgInfo.MsgType.db, CHaMsgInfo.MsgPlace.database, MsgBoxStyle.ApplicationModal);
        }
        /// <summary>
        /// Opens frmGISExchange with the shared data sources and the renderer, in load mode or save
        /// mode as bLoad says. Only a load that sets m_bUpdated raises OnDataChanged for 29 and 28
        /// and resets the feature table join. If the dialog's Init fails, nothing is shown.
        /// </summary>
        private void LoadSave(bool bLoad)
        {
            frmGISExchange frm = new frmGISExchange();
            frm.m_bLoad = bLoad;
            if (frm.Init(m_oDataSource, m_oGISGatewayInfo))
            {
                frm.ShowDialog(this);
                if (bLoad && frm.m_bUpdated)
                {
                    mdlHaCallBack.OnDataChanged(29);
                    mdlHaCallBack.OnDataChanged(28);
                    CHaFeatureTblSrv.ResetTableJoin();
                }
            }
            else
                return;
        }
        /// <summary>
        /// Uses the same version check as batch export, then saves the order before opening the
        /// exchange dialog in save mode.
        /// </summary>
        public void cmdSave_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            if (HxDll.Hx_PrjCheckVersionEx(true) < 0)
                return;
            if (SaveData())
                LoadSave(false);
            else
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_SAVE_DATA, CHaMsgInfo.MsgType.db, CHaMsgInfo.MsgPlace.database, MsgBoxStyle.ApplicationModal);
        }
        /// <summary>
        /// Mirrors cmdDown_Click, moving the row one place higher. For example, moving C in A, B, C
        /// gives A, B after the removal and A, C, B after inserting at index 1. The first row
        /// cannot move.
        /// </summary>
        public void cmdUp_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            if (this.lstView.SelectedItems.Count <= 0)
                return;
            ListViewItem oItem = this.lstView.SelectedItems[0];
            if (oItem == null)
                return;
            if (this.lstView.Items.Count <= 1)
                return;
            int nIndex = oItem.Index;
            if (nIndex <= 0)
                return;

            this.lstView.Focus();
            string sID = oItem.Text;
            string sDescript = oItem.SubItems[1].Text;
            this.lstView.Items.RemoveAt(nIndex);
            oItem = this.lstView.Items.Insert(nIndex - 1, sID);
            if (oItem.SubItems.Count > 1)
                oItem.SubItems[1].Text = sDescript;
            else
                oItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sDescript));
            oItem.Selected = true;
            oItem.Focused = true;

        }

        /// <summary>
        /// Copies the selected row's record under a new ID of type 37. The source is looked up by
        /// its old ID. Fields 1 to 3 are replaced with the new ID, the new description and a
        /// position one past the current count, and the result is appended as a new record.
        /// CloneRecords then gets the old ID, the new ID and 33. That happens only after the append
        /// succeeds and the table has been released.
        /// </summary>
        public void cmdClone_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            if (this.lstView.SelectedItems.Count <= 0)
                return;
            ListViewItem oItem = this.lstView.SelectedItems[0];
            if (oItem == null)
                return;
            string sID = oItem.Text.Trim();
            if (sID.Length < 1)
                return;
            Obvebex.DataAccess.XDBTable oTable = null;
            try
            {
                frmIDSuggestion frmSuggestion = new frmIDSuggestion();
                frmSuggestion.m_nIDType = 37;
                frmSuggestion.m_nIDType2 = -1;
                frmSuggestion.m_bGetDescription = false;
                string sNID = null;
                string sDescript = null;
                if (frmSuggestion.Init())
                {
                    frmSuggestion.ShowDialog();
                    if (frmSuggestion.m_bOK)
                    {
                        sNID = frmSuggestion.m_sID;
                        sDescript = frmSuggestion.m_sDescript;
                    }
                    else
                        return;
                }
                else
                    return;
                Obvebex.DataAccess.HnRecord oRec = new Obvebex.DataAccess.HnRecord();
                oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoGISGate);
                if (oTable != null && oTable.SeekRecord(sID, oRec))
                {
                    oRec.Item(1).Value = sNID;
                    oRec.Item(2).Value = sDescript;
                    oRec.Item(3).Value = this.lstView.Items.Count + 1;
                    if (oTable.AppendRecord(oRec, true))
                    {
                        oItem = this.lstView.Items.Add(sNID);
                        if (oItem.SubItems.Count > 1)
                            oItem.SubItems[1].Text = sDescript;
                        else
                            oItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sDescript));
                        CHaMapIDSuggest.IDConsumed(37, sNID);
                        oItem.Selected = true;
                        oItem.Focused = true;
                        if (oTable != null)
                            oTable.Reset();
                        oTable = null;
                        lstView_ItemClick(oItem);
                        CHaXDBSrv.Instance.CloneRecords(sID, sNID, 33);
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }
            finally
            {
                if (oTable != null)
                    oTable.Reset();
                oTable = null;
            }
        }
        /// <summary>
        /// A double-click does the same as the Edit button.
        /// </summary>
        public void lstView_DoubleClick(System.Object eventSender, System.EventArgs eventArgs)
        {
            EditExchange();
            if (this.lstView.SelectedItems.Count <= 0)
                return;
            this.lstView_ItemClick(this.lstView.SelectedItems[0]);
        }
        /// <summary>
        /// Builds the detail text from the record's fields 4 to 9. Fields 4 to 6 are shown trimmed
        /// as data source, dataset and category. Field 7 is shown as text from GetStringElmType.
        /// Field 8 is mapped as 0 to Bi-Direction, 1 to Load Only and 2 to Save Only. Field 9 equal
        /// to 1 gives Spatial Join, and any other value gives Tabular Join.
        /// </summary>
        private void lstView_ItemClick(ListViewItem Item)
        {
            Obvebex.DataAccess.XDBTable oTable = null;
            try
            {
                // During an edit, this returns before the detail box is cleared, so the previous
                // details stay on screen.
                if (m_bBeingEdit == true)
                    return;

                // The box is cleared first, so an empty ID or a record that is not found leaves it
                // blank.
                this.txtDetail.Text = "";
                ListViewItem oItem = Item;
                if (oItem == null)
                    return;

                string sID = oItem.Text.Trim();
                if (sID.Length < 1)
                    return;
                Obvebex.DataAccess.HnRecord oRec = new Obvebex.DataAccess.HnRecord();
                string sDetail = "";
                oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoGISGate);
                if (oTable != null && oTable.SeekRecord(sID, oRec))
                {
                    sDetail = "Data Source: " + CHaStrHandle.StrTrim(oRec.Item(4).Value);
                    sDetail = sDetail + "\r\nDataset: " + CHaStrHandle.StrTrim(oRec.Item(5).Value);
                    sDetail = sDetail + "\r\nCategory: " + CHaStrHandle.StrTrim(oRec.Item(6).Value);
                    string sElmType = CHaModelSrv.Instance.GetStringElmType(oRec.Item(7).ToInt32);
                    sDetail = sDetail + Constants.vbCrLf + GlobalConst.APP_TITLE + " Data Type: " + sElmType;
                    if (oRec.Item(8).ToInt32 == 0)
                        sElmType = "Bi-Direction";
                    else if (oRec.Item(8).ToInt32 == 1)
                        sElmType = "Load Only";
                    else if (oRec.Item(8).ToInt32 == 2)
                        sElmType = "Save Only";
                    sDetail = sDetail + Constants.vbCrLf + "Update Direction: " + sElmType;
                    if (oRec.Item(9).ToInt32 == 1)
                        sElmType = "Spatial Join";
                    else
                        sElmType = "Tabular Join";
                    sDetail = sDetail + Constants.vbCrLf + "Relate Type: " + sElmType;
                    this.txtDetail.Text = sDetail;
                }
            }
            catch (Exception exc)
            {
                // Unlike the other handlers, this one both traces the error and shows it to the
                // user.
                Trace.WriteLine(exc.ToString());
                CMsgSrv.SysMsg(exc.ToString(), CHaMsgInfo.MsgType.ex, CHaMsgInfo.MsgPlace.client, global::Microsoft.VisualBasic.Constants.vbInformation);
            }
            finally
            {
                if (oTable != null)
                    oTable.Reset();
                oTable = null;
            }
        }
        /// <summary>
        /// F1 opens help through Hx_RunHelp, with this form's handle and the values 15 and 140.
        /// </summary>
        public void frmGISGatewayMain_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
        {
            var KeyCode = eventArgs.KeyCode;
            if (KeyCode == System.Windows.Forms.Keys.F1)
            {
                HxDll.Hx_RunHelp(this.Handle, 15, 140);
            }
        }

        /// <summary>
        /// e.IsSelected is not checked, so deselecting a row also rebuilds the details for the row
        /// that lost the selection.
        /// </summary>
        private void lstView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            lstView_ItemClick(e.Item);
        }
    }
}
