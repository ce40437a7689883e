namespace ZentaRio.HaMapSrv.Forms.Info360
{
    partial class frmExportToInfo360
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExportToInfo360));
            this.grdcLayers = new DevExpress.XtraGrid.GridControl();
            this.grdvLayers = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colChecked = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ExportEditor = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLayer = new DevExpress.XtraGrid.Columns.GridColumn();
            this.LayerEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.colIDField = new DevExpress.XtraGrid.Columns.GridColumn();
            this.IDFieldEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.colExportFile = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colAdvanced = new DevExpress.XtraGrid.Columns.GridColumn();
            this.AdvancedButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.AdvancedNoButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.label1 = new System.Windows.Forms.Label();
            this.lblSelectedModelScenario = new System.Windows.Forms.Label();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lblStageContent = new System.Windows.Forms.Label();
            this.lblTenant = new System.Windows.Forms.Label();
            this.lblStageTitle = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.chkExportAsset = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlCenter = new System.Windows.Forms.Panel();
            this.xtbctrlUpload = new DevExpress.XtraTab.XtraTabControl();
            this.xtbpInsight = new DevExpress.XtraTab.XtraTabPage();
            this.pnlInsightContent = new DevExpress.XtraEditors.PanelControl();
            this.pnlInsightTop = new DevExpress.XtraEditors.PanelControl();
            this.pnlInsightBottom = new System.Windows.Forms.Panel();
            this.btnModelUpload = new System.Windows.Forms.Button();
            this.chkExportInp = new System.Windows.Forms.CheckBox();
            this.chkExportMapping = new System.Windows.Forms.CheckBox();
            this.chkZip = new System.Windows.Forms.CheckBox();
            this.btnModelBrowseOutput = new System.Windows.Forms.Button();
            this.txtCSVOutputPath = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.xtbpAsset = new DevExpress.XtraTab.XtraTabPage();
            this.pnlAssetContent = new DevExpress.XtraEditors.PanelControl();
            this.grdcPipeCriticality = new DevExpress.XtraGrid.GridControl();
            this.grdvPipeCriticalitty = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colAssetName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colAssetLayer = new DevExpress.XtraGrid.Columns.GridColumn();
            this.AssetLayerEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.colAssetIDField = new DevExpress.XtraGrid.Columns.GridColumn();
            this.AssetIDFieldEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.colAssetExportFile = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colAssetAIDField = new DevExpress.XtraGrid.Columns.GridColumn();
            this.CustomAssetIDFieldEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.pnlAssetTop = new DevExpress.XtraEditors.PanelControl();
            this.label5 = new System.Windows.Forms.Label();
            this.pnlAssetBottom = new DevExpress.XtraEditors.PanelControl();
            this.btnAssetUpload = new System.Windows.Forms.Button();
            this.btnAssetBrowseOutput = new System.Windows.Forms.Button();
            this.txtAssetOutputPath = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grdcLayers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdvLayers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ExportEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayerEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.IDFieldEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AdvancedButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AdvancedNoButtonEdit)).BeginInit();
            this.pnlTop.SuspendLayout();
            this.pnlCenter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtbctrlUpload)).BeginInit();
            this.xtbctrlUpload.SuspendLayout();
            this.xtbpInsight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlInsightContent)).BeginInit();
            this.pnlInsightContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlInsightTop)).BeginInit();
            this.pnlInsightTop.SuspendLayout();
            this.pnlInsightBottom.SuspendLayout();
            this.xtbpAsset.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlAssetContent)).BeginInit();
            this.pnlAssetContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdcPipeCriticality)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdvPipeCriticalitty)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AssetLayerEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AssetIDFieldEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomAssetIDFieldEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlAssetTop)).BeginInit();
            this.pnlAssetTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlAssetBottom)).BeginInit();
            this.pnlAssetBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdcLayers
            // 
            this.grdcLayers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdcLayers.Location = new System.Drawing.Point(2, 55);
            this.grdcLayers.MainView = this.grdvLayers;
            this.grdcLayers.Name = "grdcLayers";
            this.grdcLayers.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.ExportEditor,
            this.LayerEdit,
            this.IDFieldEdit,
            this.AdvancedButtonEdit,
            this.AdvancedNoButtonEdit});
            this.grdcLayers.Size = new System.Drawing.Size(940, 250);
            this.grdcLayers.TabIndex = 0;
            this.grdcLayers.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdvLayers});
            // 
            // grdvLayers
            // 
            this.grdvLayers.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colChecked,
            this.colName,
            this.colLayer,
            this.colIDField,
            this.colExportFile,
            this.colAdvanced});
            this.grdvLayers.DetailHeight = 328;
            this.grdvLayers.GridControl = this.grdcLayers;
            this.grdvLayers.Name = "grdvLayers";
            this.grdvLayers.OptionsEditForm.PopupEditFormWidth = 330;
            this.grdvLayers.OptionsView.ShowGroupPanel = false;
            this.grdvLayers.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.grdvLayers_RowStyle);
            this.grdvLayers.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.grdvLayers_CustomRowCellEdit);
            this.grdvLayers.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdvLayers_ShowingEditor);
            this.grdvLayers.ShownEditor += new System.EventHandler(this.grdvLayers_ShownEditor);
            // 
            // colChecked
            // 
            this.colChecked.Caption = " ";
            this.colChecked.ColumnEdit = this.ExportEditor;
            this.colChecked.FieldName = "IsChecked";
            this.colChecked.MinWidth = 22;
            this.colChecked.Name = "colChecked";
            this.colChecked.Visible = true;
            this.colChecked.VisibleIndex = 0;
            this.colChecked.Width = 27;
            // 
            // ExportEditor
            // 
            this.ExportEditor.AutoHeight = false;
            this.ExportEditor.Name = "ExportEditor";
            // 
            // colName
            // 
            this.colName.Caption = "Asset Name";
            this.colName.FieldName = "Name";
            this.colName.MinWidth = 22;
            this.colName.Name = "colName";
            this.colName.OptionsColumn.AllowEdit = false;
            this.colName.Visible = true;
            this.colName.VisibleIndex = 1;
            this.colName.Width = 185;
            // 
            // colLayer
            // 
            this.colLayer.Caption = "Model Layer";
            this.colLayer.ColumnEdit = this.LayerEdit;
            this.colLayer.FieldName = "Layer";
            this.colLayer.MinWidth = 22;
            this.colLayer.Name = "colLayer";
            this.colLayer.Visible = true;
            this.colLayer.VisibleIndex = 2;
            this.colLayer.Width = 185;
            // 
            // LayerEdit
            // 
            this.LayerEdit.AutoHeight = false;
            this.LayerEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.LayerEdit.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name", "Layer", 70, DevExpress.Utils.FormatType.None, "", true, DevExpress.Utils.HorzAlignment.Default, DevExpress.Data.ColumnSortOrder.None, DevExpress.Utils.DefaultBoolean.Default)});
            this.LayerEdit.DisplayMember = "Name";
            this.LayerEdit.Name = "LayerEdit";
            this.LayerEdit.NullText = "";
            this.LayerEdit.ValueMember = "FullPath";
            this.LayerEdit.EditValueChanged += new System.EventHandler(this.LayerEdit_EditValueChanged);
            // 
            // colIDField
            // 
            this.colIDField.Caption = "ID Field";
            this.colIDField.ColumnEdit = this.IDFieldEdit;
            this.colIDField.FieldName = "IDField";
            this.colIDField.MinWidth = 22;
            this.colIDField.Name = "colIDField";
            this.colIDField.Visible = true;
            this.colIDField.VisibleIndex = 3;
            this.colIDField.Width = 185;
            // 
            // IDFieldEdit
            // 
            this.IDFieldEdit.AutoHeight = false;
            this.IDFieldEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.IDFieldEdit.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name", "ID Field", 17, DevExpress.Utils.FormatType.None, "", true, DevExpress.Utils.HorzAlignment.Default, DevExpress.Data.ColumnSortOrder.None, DevExpress.Utils.DefaultBoolean.Default)});
            this.IDFieldEdit.DisplayMember = "Name";
            this.IDFieldEdit.Name = "IDFieldEdit";
            this.IDFieldEdit.ValueMember = "Name";
            this.IDFieldEdit.EditValueChanged += new System.EventHandler(this.IDFieldEdit_EditValueChanged);
            // 
            // colExportFile
            // 
            this.colExportFile.Caption = "Export Layer";
            this.colExportFile.FieldName = "ExportFile";
            this.colExportFile.MinWidth = 22;
            this.colExportFile.Name = "colExportFile";
            this.colExportFile.Visible = true;
            this.colExportFile.VisibleIndex = 4;
            this.colExportFile.Width = 189;
            // 
            // colAdvanced
            // 
            this.colAdvanced.Caption = "Advanced...";
            this.colAdvanced.FieldName = "colAdvanced";
            this.colAdvanced.MinWidth = 22;
            this.colAdvanced.Name = "colAdvanced";
            this.colAdvanced.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.colAdvanced.Visible = true;
            this.colAdvanced.VisibleIndex = 5;
            this.colAdvanced.Width = 83;
            // 
            // AdvancedButtonEdit
            // 
            this.AdvancedButtonEdit.AutoHeight = false;
            this.AdvancedButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "More...", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.AdvancedButtonEdit.Name = "AdvancedButtonEdit";
            this.AdvancedButtonEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.AdvancedButtonEdit.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.AdvancedButtonEdit_ButtonClick);
            // 
            // AdvancedNoButtonEdit
            // 
            this.AdvancedNoButtonEdit.AutoHeight = false;
            this.AdvancedNoButtonEdit.Name = "AdvancedNoButtonEdit";
            this.AdvancedNoButtonEdit.ReadOnly = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.label1.Location = new System.Drawing.Point(10, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(98, 14);
            this.label1.TabIndex = 1;
            this.label1.Text = "Selected Scenario:";
            // 
            // lblSelectedModelScenario
            // 
            this.lblSelectedModelScenario.BackColor = System.Drawing.SystemColors.Info;
            this.lblSelectedModelScenario.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblSelectedModelScenario.Location = new System.Drawing.Point(127, 11);
            this.lblSelectedModelScenario.Name = "lblSelectedModelScenario";
            this.lblSelectedModelScenario.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.lblSelectedModelScenario.Size = new System.Drawing.Size(386, 30);
            this.lblSelectedModelScenario.TabIndex = 1;
            this.lblSelectedModelScenario.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.lblStageContent);
            this.pnlTop.Controls.Add(this.lblTenant);
            this.pnlTop.Controls.Add(this.lblSelectedModelScenario);
            this.pnlTop.Controls.Add(this.lblStageTitle);
            this.pnlTop.Controls.Add(this.label3);
            this.pnlTop.Controls.Add(this.label1);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(946, 58);
            this.pnlTop.TabIndex = 2;
            // 
            // lblStageContent
            // 
            this.lblStageContent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStageContent.BackColor = System.Drawing.SystemColors.Info;
            this.lblStageContent.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblStageContent.Location = new System.Drawing.Point(606, 11);
            this.lblStageContent.Name = "lblStageContent";
            this.lblStageContent.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.lblStageContent.Size = new System.Drawing.Size(50, 30);
            this.lblStageContent.TabIndex = 1;
            this.lblStageContent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStageContent.Visible = false;
            // 
            // lblTenant
            // 
            this.lblTenant.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTenant.BackColor = System.Drawing.SystemColors.Info;
            this.lblTenant.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblTenant.Location = new System.Drawing.Point(762, 11);
            this.lblTenant.Name = "lblTenant";
            this.lblTenant.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.lblTenant.Size = new System.Drawing.Size(174, 30);
            this.lblTenant.TabIndex = 1;
            this.lblTenant.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStageTitle
            // 
            this.lblStageTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStageTitle.AutoSize = true;
            this.lblStageTitle.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblStageTitle.Location = new System.Drawing.Point(559, 19);
            this.lblStageTitle.Name = "lblStageTitle";
            this.lblStageTitle.Size = new System.Drawing.Size(38, 14);
            this.lblStageTitle.TabIndex = 1;
            this.lblStageTitle.Text = "Stage:";
            this.lblStageTitle.Visible = false;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.label3.Location = new System.Drawing.Point(662, 19);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(68, 14);
            this.label3.TabIndex = 1;
            this.label3.Text = "Current Hub:";
            // 
            // chkExportAsset
            // 
            this.chkExportAsset.AutoSize = true;
            this.chkExportAsset.Checked = true;
            this.chkExportAsset.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkExportAsset.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.chkExportAsset.Location = new System.Drawing.Point(13, 8);
            this.chkExportAsset.Name = "chkExportAsset";
            this.chkExportAsset.Size = new System.Drawing.Size(178, 18);
            this.chkExportAsset.TabIndex = 2;
            this.chkExportAsset.Text = "Export network and asset layer";
            this.chkExportAsset.UseVisualStyleBackColor = true;
            this.chkExportAsset.CheckedChanged += new System.EventHandler(this.chkExportAsset_CheckedChanged);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.label2.Location = new System.Drawing.Point(13, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(73, 14);
            this.label2.TabIndex = 1;
            this.label2.Text = "Select layers:";
            // 
            // pnlCenter
            // 
            this.pnlCenter.Controls.Add(this.xtbctrlUpload);
            this.pnlCenter.Controls.Add(this.pnlTop);
            this.pnlCenter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCenter.Location = new System.Drawing.Point(0, 0);
            this.pnlCenter.Name = "pnlCenter";
            this.pnlCenter.Size = new System.Drawing.Size(946, 511);
            this.pnlCenter.TabIndex = 3;
            // 
            // xtbctrlUpload
            // 
            this.xtbctrlUpload.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtbctrlUpload.Location = new System.Drawing.Point(0, 58);
            this.xtbctrlUpload.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.xtbctrlUpload.Name = "xtbctrlUpload";
            this.xtbctrlUpload.SelectedTabPage = this.xtbpInsight;
            this.xtbctrlUpload.Size = new System.Drawing.Size(946, 453);
            this.xtbctrlUpload.TabIndex = 4;
            this.xtbctrlUpload.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtbpInsight,
            this.xtbpAsset});
            // 
            // xtbpInsight
            // 
            this.xtbpInsight.Controls.Add(this.pnlInsightContent);
            this.xtbpInsight.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.xtbpInsight.Name = "xtbpInsight";
            this.xtbpInsight.Size = new System.Drawing.Size(944, 428);
            this.xtbpInsight.Text = "Info360 Insight Upload";
            // 
            // pnlInsightContent
            // 
            this.pnlInsightContent.Controls.Add(this.grdcLayers);
            this.pnlInsightContent.Controls.Add(this.pnlInsightTop);
            this.pnlInsightContent.Controls.Add(this.pnlInsightBottom);
            this.pnlInsightContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlInsightContent.Location = new System.Drawing.Point(0, 0);
            this.pnlInsightContent.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.pnlInsightContent.Name = "pnlInsightContent";
            this.pnlInsightContent.Size = new System.Drawing.Size(944, 428);
            this.pnlInsightContent.TabIndex = 5;
            // 
            // pnlInsightTop
            // 
            this.pnlInsightTop.Controls.Add(this.chkExportAsset);
            this.pnlInsightTop.Controls.Add(this.label2);
            this.pnlInsightTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlInsightTop.Location = new System.Drawing.Point(2, 2);
            this.pnlInsightTop.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.pnlInsightTop.Name = "pnlInsightTop";
            this.pnlInsightTop.Size = new System.Drawing.Size(940, 53);
            this.pnlInsightTop.TabIndex = 5;
            // 
            // pnlInsightBottom
            // 
            this.pnlInsightBottom.Controls.Add(this.btnModelUpload);
            this.pnlInsightBottom.Controls.Add(this.chkExportInp);
            this.pnlInsightBottom.Controls.Add(this.chkExportMapping);
            this.pnlInsightBottom.Controls.Add(this.chkZip);
            this.pnlInsightBottom.Controls.Add(this.btnModelBrowseOutput);
            this.pnlInsightBottom.Controls.Add(this.txtCSVOutputPath);
            this.pnlInsightBottom.Controls.Add(this.label7);
            this.pnlInsightBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlInsightBottom.Location = new System.Drawing.Point(2, 305);
            this.pnlInsightBottom.Name = "pnlInsightBottom";
            this.pnlInsightBottom.Size = new System.Drawing.Size(940, 121);
            this.pnlInsightBottom.TabIndex = 3;
            // 
            // btnModelUpload
            // 
            this.btnModelUpload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnModelUpload.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnModelUpload.Location = new System.Drawing.Point(864, 80);
            this.btnModelUpload.Name = "btnModelUpload";
            this.btnModelUpload.Size = new System.Drawing.Size(66, 28);
            this.btnModelUpload.TabIndex = 28;
            this.btnModelUpload.Text = "Publish";
            this.btnModelUpload.UseVisualStyleBackColor = true;
            this.btnModelUpload.Click += new System.EventHandler(this.btnModelUpload_Click);
            // 
            // chkExportInp
            // 
            this.chkExportInp.AutoSize = true;
            this.chkExportInp.Checked = true;
            this.chkExportInp.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkExportInp.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.chkExportInp.Location = new System.Drawing.Point(10, 14);
            this.chkExportInp.Name = "chkExportInp";
            this.chkExportInp.Size = new System.Drawing.Size(105, 18);
            this.chkExportInp.TabIndex = 27;
            this.chkExportInp.Text = "Export model file";
            this.chkExportInp.UseVisualStyleBackColor = true;
            // 
            // chkExportMapping
            // 
            this.chkExportMapping.AutoSize = true;
            this.chkExportMapping.Checked = true;
            this.chkExportMapping.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkExportMapping.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.chkExportMapping.Location = new System.Drawing.Point(133, 14);
            this.chkExportMapping.Name = "chkExportMapping";
            this.chkExportMapping.Size = new System.Drawing.Size(143, 18);
            this.chkExportMapping.TabIndex = 27;
            this.chkExportMapping.Text = "Export live data mapping";
            this.chkExportMapping.UseVisualStyleBackColor = true;
            // 
            // chkZip
            // 
            this.chkZip.AutoSize = true;
            this.chkZip.Checked = true;
            this.chkZip.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkZip.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.chkZip.Location = new System.Drawing.Point(300, 14);
            this.chkZip.Name = "chkZip";
            this.chkZip.Size = new System.Drawing.Size(113, 18);
            this.chkZip.TabIndex = 27;
            this.chkZip.Text = "Group into .zip file";
            this.chkZip.UseVisualStyleBackColor = true;
            this.chkZip.Visible = false;
            // 
            // btnModelBrowseOutput
            // 
            this.btnModelBrowseOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnModelBrowseOutput.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnModelBrowseOutput.Location = new System.Drawing.Point(865, 35);
            this.btnModelBrowseOutput.Name = "btnModelBrowseOutput";
            this.btnModelBrowseOutput.Size = new System.Drawing.Size(64, 28);
            this.btnModelBrowseOutput.TabIndex = 26;
            this.btnModelBrowseOutput.Text = "Browse";
            this.btnModelBrowseOutput.UseVisualStyleBackColor = true;
            this.btnModelBrowseOutput.Click += new System.EventHandler(this.btnModelBrowseOutput_Click);
            // 
            // txtCSVOutputPath
            // 
            this.txtCSVOutputPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCSVOutputPath.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.txtCSVOutputPath.Location = new System.Drawing.Point(92, 40);
            this.txtCSVOutputPath.Name = "txtCSVOutputPath";
            this.txtCSVOutputPath.Size = new System.Drawing.Size(756, 19);
            this.txtCSVOutputPath.TabIndex = 25;
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.label7.Location = new System.Drawing.Point(10, 42);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(66, 14);
            this.label7.TabIndex = 24;
            this.label7.Text = "Output Path:";
            // 
            // xtbpAsset
            // 
            this.xtbpAsset.Controls.Add(this.pnlAssetContent);
            this.xtbpAsset.Controls.Add(this.pnlAssetBottom);
            this.xtbpAsset.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.xtbpAsset.Name = "xtbpAsset";
            this.xtbpAsset.Size = new System.Drawing.Size(944, 429);
            this.xtbpAsset.Text = "Info360 Asset Upload";
            // 
            // pnlAssetContent
            // 
            this.pnlAssetContent.Controls.Add(this.grdcPipeCriticality);
            this.pnlAssetContent.Controls.Add(this.pnlAssetTop);
            this.pnlAssetContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlAssetContent.Location = new System.Drawing.Point(0, 0);
            this.pnlAssetContent.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.pnlAssetContent.Name = "pnlAssetContent";
            this.pnlAssetContent.Size = new System.Drawing.Size(944, 308);
            this.pnlAssetContent.TabIndex = 2;
            // 
            // grdcPipeCriticality
            // 
            this.grdcPipeCriticality.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdcPipeCriticality.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.grdcPipeCriticality.Location = new System.Drawing.Point(2, 34);
            this.grdcPipeCriticality.MainView = this.grdvPipeCriticalitty;
            this.grdcPipeCriticality.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.grdcPipeCriticality.Name = "grdcPipeCriticality";
            this.grdcPipeCriticality.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.AssetLayerEdit,
            this.AssetIDFieldEdit,
            this.CustomAssetIDFieldEdit});
            this.grdcPipeCriticality.Size = new System.Drawing.Size(940, 272);
            this.grdcPipeCriticality.TabIndex = 3;
            this.grdcPipeCriticality.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdvPipeCriticalitty});
            // 
            // grdvPipeCriticalitty
            // 
            this.grdvPipeCriticalitty.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colAssetName,
            this.colAssetLayer,
            this.colAssetIDField,
            this.colAssetExportFile,
            this.colAssetAIDField});
            this.grdvPipeCriticalitty.DetailHeight = 128;
            this.grdvPipeCriticalitty.GridControl = this.grdcPipeCriticality;
            this.grdvPipeCriticalitty.Name = "grdvPipeCriticalitty";
            this.grdvPipeCriticalitty.OptionsEditForm.PopupEditFormWidth = 330;
            this.grdvPipeCriticalitty.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.grdvLayers_RowStyle);
            this.grdvPipeCriticalitty.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdvPipeCriticalitty_ShowingEditor);
            this.grdvPipeCriticalitty.ShownEditor += new System.EventHandler(this.grdvLayers_ShownEditor);
            // 
            // colAssetName
            // 
            this.colAssetName.Caption = "Name";
            this.colAssetName.FieldName = "Name";
            this.colAssetName.Name = "colAssetName";
            this.colAssetName.Visible = true;
            this.colAssetName.VisibleIndex = 0;
            this.colAssetName.Width = 77;
            // 
            // colAssetLayer
            // 
            this.colAssetLayer.Caption = "Pipe Layer";
            this.colAssetLayer.ColumnEdit = this.AssetLayerEdit;
            this.colAssetLayer.FieldName = "Layer";
            this.colAssetLayer.Name = "colAssetLayer";
            this.colAssetLayer.Visible = true;
            this.colAssetLayer.VisibleIndex = 1;
            this.colAssetLayer.Width = 77;
            // 
            // AssetLayerEdit
            // 
            this.AssetLayerEdit.AutoHeight = false;
            this.AssetLayerEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.AssetLayerEdit.DisplayMember = "Name";
            this.AssetLayerEdit.Name = "AssetLayerEdit";
            this.AssetLayerEdit.ValueMember = "FullPath";
            // 
            // colAssetIDField
            // 
            this.colAssetIDField.Caption = "ID Field";
            this.colAssetIDField.ColumnEdit = this.AssetIDFieldEdit;
            this.colAssetIDField.FieldName = "IDField";
            this.colAssetIDField.Name = "colAssetIDField";
            this.colAssetIDField.Visible = true;
            this.colAssetIDField.VisibleIndex = 2;
            this.colAssetIDField.Width = 77;
            // 
            // AssetIDFieldEdit
            // 
            this.AssetIDFieldEdit.AutoHeight = false;
            this.AssetIDFieldEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.AssetIDFieldEdit.DisplayMember = "Name";
            this.AssetIDFieldEdit.Name = "AssetIDFieldEdit";
            this.AssetIDFieldEdit.ValueMember = "Name";
            // 
            // colAssetExportFile
            // 
            this.colAssetExportFile.Caption = "Export Layer";
            this.colAssetExportFile.FieldName = "ExportFile";
            this.colAssetExportFile.Name = "colAssetExportFile";
            this.colAssetExportFile.Visible = true;
            this.colAssetExportFile.VisibleIndex = 3;
            this.colAssetExportFile.Width = 77;
            // 
            // colAssetAIDField
            // 
            this.colAssetAIDField.Caption = "Asset ID Field";
            this.colAssetAIDField.ColumnEdit = this.CustomAssetIDFieldEdit;
            this.colAssetAIDField.FieldName = "CustomIDField";
            this.colAssetAIDField.Name = "colAssetAIDField";
            this.colAssetAIDField.Visible = true;
            this.colAssetAIDField.VisibleIndex = 4;
            this.colAssetAIDField.Width = 77;
            // 
            // CustomAssetIDFieldEdit
            // 
            this.CustomAssetIDFieldEdit.AutoHeight = false;
            this.CustomAssetIDFieldEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.CustomAssetIDFieldEdit.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name", "Asset ID Field", 8, DevExpress.Utils.FormatType.None, "", true, DevExpress.Utils.HorzAlignment.Default, DevExpress.Data.ColumnSortOrder.None, DevExpress.Utils.DefaultBoolean.Default)});
            this.CustomAssetIDFieldEdit.DisplayMember = "Name";
            this.CustomAssetIDFieldEdit.Name = "CustomAssetIDFieldEdit";
            this.CustomAssetIDFieldEdit.ValueMember = "Name";
            // 
            // pnlAssetTop
            // 
            this.pnlAssetTop.Controls.Add(this.label5);
            this.pnlAssetTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAssetTop.Location = new System.Drawing.Point(2, 2);
            this.pnlAssetTop.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.pnlAssetTop.Name = "pnlAssetTop";
            this.pnlAssetTop.Size = new System.Drawing.Size(940, 32);
            this.pnlAssetTop.TabIndex = 2;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 10);
            this.label5.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(136, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "Upload Pipe Criticality Data";
            // 
            // pnlAssetBottom
            // 
            this.pnlAssetBottom.Controls.Add(this.btnAssetUpload);
            this.pnlAssetBottom.Controls.Add(this.btnAssetBrowseOutput);
            this.pnlAssetBottom.Controls.Add(this.txtAssetOutputPath);
            this.pnlAssetBottom.Controls.Add(this.label4);
            this.pnlAssetBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlAssetBottom.Location = new System.Drawing.Point(0, 308);
            this.pnlAssetBottom.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.pnlAssetBottom.Name = "pnlAssetBottom";
            this.pnlAssetBottom.Size = new System.Drawing.Size(944, 121);
            this.pnlAssetBottom.TabIndex = 0;
            // 
            // btnAssetUpload
            // 
            this.btnAssetUpload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAssetUpload.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnAssetUpload.Location = new System.Drawing.Point(867, 69);
            this.btnAssetUpload.Name = "btnAssetUpload";
            this.btnAssetUpload.Size = new System.Drawing.Size(66, 28);
            this.btnAssetUpload.TabIndex = 32;
            this.btnAssetUpload.Text = "Publish";
            this.btnAssetUpload.UseVisualStyleBackColor = true;
            this.btnAssetUpload.Click += new System.EventHandler(this.btnAssetUpload_Click);
            // 
            // btnAssetBrowseOutput
            // 
            this.btnAssetBrowseOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAssetBrowseOutput.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnAssetBrowseOutput.Location = new System.Drawing.Point(867, 24);
            this.btnAssetBrowseOutput.Name = "btnAssetBrowseOutput";
            this.btnAssetBrowseOutput.Size = new System.Drawing.Size(64, 28);
            this.btnAssetBrowseOutput.TabIndex = 31;
            this.btnAssetBrowseOutput.Text = "Browse";
            this.btnAssetBrowseOutput.UseVisualStyleBackColor = true;
            this.btnAssetBrowseOutput.Click += new System.EventHandler(this.btnAssetBrowseOutput_Click);
            // 
            // txtAssetOutputPath
            // 
            this.txtAssetOutputPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAssetOutputPath.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.txtAssetOutputPath.Location = new System.Drawing.Point(94, 28);
            this.txtAssetOutputPath.Name = "txtAssetOutputPath";
            this.txtAssetOutputPath.Size = new System.Drawing.Size(757, 19);
            this.txtAssetOutputPath.TabIndex = 30;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.label4.Location = new System.Drawing.Point(12, 31);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(66, 14);
            this.label4.TabIndex = 29;
            this.label4.Text = "Output Path:";
            // 
            // frmExportToInfo360
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(946, 511);
            this.Controls.Add(this.pnlCenter);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "frmExportToInfo360";
            this.ShowInTaskbar = false;
            this.Text = "Upload Model to Info360";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmExportToInfo360_FormClosed);
            this.Load += new System.EventHandler(this.frmExportToInfo360_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmExportToInfo360_KeyUp);
            ((System.ComponentModel.ISupportInitialize)(this.grdcLayers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdvLayers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ExportEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayerEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.IDFieldEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AdvancedButtonEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AdvancedNoButtonEdit)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlCenter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtbctrlUpload)).EndInit();
            this.xtbctrlUpload.ResumeLayout(false);
            this.xtbpInsight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlInsightContent)).EndInit();
            this.pnlInsightContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlInsightTop)).EndInit();
            this.pnlInsightTop.ResumeLayout(false);
            this.pnlInsightTop.PerformLayout();
            this.pnlInsightBottom.ResumeLayout(false);
            this.pnlInsightBottom.PerformLayout();
            this.xtbpAsset.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlAssetContent)).EndInit();
            this.pnlAssetContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdcPipeCriticality)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdvPipeCriticalitty)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AssetLayerEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AssetIDFieldEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomAssetIDFieldEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlAssetTop)).EndInit();
            this.pnlAssetTop.ResumeLayout(false);
            this.pnlAssetTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlAssetBottom)).EndInit();
            this.pnlAssetBottom.ResumeLayout(false);
            this.pnlAssetBottom.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraGrid.GridControl grdcLayers;
        private DevExpress.XtraGrid.Views.Grid.GridView grdvLayers;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblSelectedModelScenario;
        private DevExpress.XtraGrid.Columns.GridColumn colChecked;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit ExportEditor;
        private DevExpress.XtraGrid.Columns.GridColumn colName;
        private DevExpress.XtraGrid.Columns.GridColumn colLayer;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit LayerEdit;
        private DevExpress.XtraGrid.Columns.GridColumn colIDField;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit IDFieldEdit;
        private DevExpress.XtraGrid.Columns.GridColumn colExportFile;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlCenter;
        private System.Windows.Forms.Panel pnlInsightBottom;
        private System.Windows.Forms.CheckBox chkZip;
        private System.Windows.Forms.Button btnModelBrowseOutput;
        private System.Windows.Forms.TextBox txtCSVOutputPath;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button btnModelUpload;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chkExportInp;
        private System.Windows.Forms.CheckBox chkExportAsset;
        private System.Windows.Forms.CheckBox chkExportMapping;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblTenant;
        private System.Windows.Forms.Label lblStageTitle;
        private System.Windows.Forms.Label lblStageContent;
        private DevExpress.XtraGrid.Columns.GridColumn colAdvanced;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit AdvancedButtonEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit AdvancedNoButtonEdit;
        private DevExpress.XtraTab.XtraTabControl xtbctrlUpload;
        private DevExpress.XtraTab.XtraTabPage xtbpInsight;
        private DevExpress.XtraTab.XtraTabPage xtbpAsset;
        private DevExpress.XtraEditors.PanelControl pnlInsightContent;
        private DevExpress.XtraEditors.PanelControl pnlInsightTop;
        private DevExpress.XtraEditors.PanelControl pnlAssetBottom;
        private System.Windows.Forms.Button btnAssetUpload;
        private System.Windows.Forms.Button btnAssetBrowseOutput;
        private System.Windows.Forms.TextBox txtAssetOutputPath;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private DevExpress.XtraEditors.PanelControl pnlAssetTop;
        private DevExpress.XtraEditors.PanelControl pnlAssetContent;
        private DevExpress.XtraGrid.GridControl grdcPipeCriticality;
        private DevExpress.XtraGrid.Views.Grid.GridView grdvPipeCriticalitty;
        private DevExpress.XtraGrid.Columns.GridColumn colAssetName;
        private DevExpress.XtraGrid.Columns.GridColumn colAssetLayer;
        private DevExpress.XtraGrid.Columns.GridColumn colAssetIDField;
        private DevExpress.XtraGrid.Columns.GridColumn colAssetExportFile;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit AssetLayerEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit AssetIDFieldEdit;
        private DevExpress.XtraGrid.Columns.GridColumn colAssetAIDField;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit CustomAssetIDFieldEdit;
    }
}
