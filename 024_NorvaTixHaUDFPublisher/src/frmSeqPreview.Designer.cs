namespace NorvaTix.HaUDFPublisher
{
    partial class frmSeqPreview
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
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions2 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject5 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject6 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject7 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject8 = new DevExpress.Utils.SerializableAppearanceObject();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSeqPreview));
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.txtPaperWidth = new DevExpress.XtraEditors.TextEdit();
            this.txtPaperHeight = new DevExpress.XtraEditors.TextEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.optPortrait = new DevExpress.XtraEditors.CheckEdit();
            this.optLandscape = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.txtMarginLeft = new DevExpress.XtraEditors.TextEdit();
            this.txtMarginRight = new DevExpress.XtraEditors.TextEdit();
            this.txtMarginTop = new DevExpress.XtraEditors.TextEdit();
            this.txtMarginBottom = new DevExpress.XtraEditors.TextEdit();
            this.cbxCurrentSeq = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
            this.cbxPaperKind = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btnOK = new DevExpress.XtraEditors.ButtonEdit();
            this.btnCancel = new DevExpress.XtraEditors.ButtonEdit();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.cbxToSeq = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cbxFromSeq = new DevExpress.XtraEditors.ComboBoxEdit();
            this.pnlPreview = new DevExpress.XtraEditors.PanelControl();
            this.docSeqPreview = new DevExpress.XtraPrinting.Preview.DocumentViewer();
            this.grpnlTemplate = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lstTemplate = new DevExpress.XtraEditors.ListBoxControl();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.chk2Pages = new DevExpress.XtraEditors.CheckEdit();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.pnlBottom = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.txtPaperWidth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPaperHeight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optPortrait.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optLandscape.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginLeft.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginRight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginTop.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginBottom.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxCurrentSeq.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxPaperKind.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOK.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnCancel.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbxToSeq.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxFromSeq.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlPreview)).BeginInit();
            this.pnlPreview.SuspendLayout();
            this.grpnlTemplate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lstTemplate)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chk2Pages.Properties)).BeginInit();
            this.pnlContent.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(42, 86);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(8);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(57, 33);
            this.labelControl1.TabIndex = 10;
            this.labelControl1.Text = "Size:";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(42, 185);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(8);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(79, 33);
            this.labelControl2.TabIndex = 10;
            this.labelControl2.Text = "Width:";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(390, 185);
            this.labelControl3.Margin = new System.Windows.Forms.Padding(8);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(87, 33);
            this.labelControl3.TabIndex = 10;
            this.labelControl3.Text = "Height:";
            // 
            // txtPaperWidth
            // 
            this.txtPaperWidth.EditValue = "";
            this.txtPaperWidth.Enabled = false;
            this.txtPaperWidth.Location = new System.Drawing.Point(150, 175);
            this.txtPaperWidth.Margin = new System.Windows.Forms.Padding(8);
            this.txtPaperWidth.Name = "txtPaperWidth";
            this.txtPaperWidth.Properties.Appearance.Options.UseTextOptions = true;
            this.txtPaperWidth.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtPaperWidth.Size = new System.Drawing.Size(175, 48);
            this.txtPaperWidth.TabIndex = 11;
            this.txtPaperWidth.Tag = "PageWidth";
            this.txtPaperWidth.Enter += new System.EventHandler(this.txtFigure_Enter);
            this.txtPaperWidth.Leave += new System.EventHandler(this.txtFigure_Leave);
            // 
            // txtPaperHeight
            // 
            this.txtPaperHeight.EditValue = "";
            this.txtPaperHeight.Enabled = false;
            this.txtPaperHeight.Location = new System.Drawing.Point(490, 175);
            this.txtPaperHeight.Margin = new System.Windows.Forms.Padding(8);
            this.txtPaperHeight.Name = "txtPaperHeight";
            this.txtPaperHeight.Properties.Appearance.Options.UseTextOptions = true;
            this.txtPaperHeight.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtPaperHeight.Size = new System.Drawing.Size(175, 48);
            this.txtPaperHeight.TabIndex = 11;
            this.txtPaperHeight.Tag = "PageHeight";
            this.txtPaperHeight.Enter += new System.EventHandler(this.txtFigure_Enter);
            this.txtPaperHeight.Leave += new System.EventHandler(this.txtFigure_Leave);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(42, 58);
            this.labelControl4.Margin = new System.Windows.Forms.Padding(8);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(142, 33);
            this.labelControl4.TabIndex = 10;
            this.labelControl4.Text = "Orientation:";
            // 
            // optPortrait
            // 
            this.optPortrait.EditValue = true;
            this.optPortrait.Location = new System.Drawing.Point(245, 51);
            this.optPortrait.Margin = new System.Windows.Forms.Padding(8);
            this.optPortrait.Name = "optPortrait";
            this.optPortrait.Properties.Caption = "Portrait";
            this.optPortrait.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
            this.optPortrait.Properties.RadioGroupIndex = 1;
            this.optPortrait.Size = new System.Drawing.Size(188, 47);
            this.optPortrait.TabIndex = 12;
            this.optPortrait.CheckedChanged += new System.EventHandler(this.optOrientation_CheckedChanged);
            // 
            // optLandscape
            // 
            this.optLandscape.Location = new System.Drawing.Point(478, 51);
            this.optLandscape.Margin = new System.Windows.Forms.Padding(8);
            this.optLandscape.Name = "optLandscape";
            this.optLandscape.Properties.Caption = "Landscape";
            this.optLandscape.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
            this.optLandscape.Properties.RadioGroupIndex = 1;
            this.optLandscape.Size = new System.Drawing.Size(188, 47);
            this.optLandscape.TabIndex = 12;
            this.optLandscape.TabStop = false;
            this.optLandscape.CheckedChanged += new System.EventHandler(this.optOrientation_CheckedChanged);
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(42, 107);
            this.labelControl5.Margin = new System.Windows.Forms.Padding(8);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(55, 33);
            this.labelControl5.TabIndex = 10;
            this.labelControl5.Text = "Left:";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(390, 107);
            this.labelControl6.Margin = new System.Windows.Forms.Padding(8);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(72, 33);
            this.labelControl6.TabIndex = 10;
            this.labelControl6.Text = "Right:";
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(42, 206);
            this.labelControl7.Margin = new System.Windows.Forms.Padding(8);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(56, 33);
            this.labelControl7.TabIndex = 10;
            this.labelControl7.Text = "Top:";
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(390, 206);
            this.labelControl8.Margin = new System.Windows.Forms.Padding(8);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(97, 33);
            this.labelControl8.TabIndex = 10;
            this.labelControl8.Text = "Bottom:";
            // 
            // txtMarginLeft
            // 
            this.txtMarginLeft.EditValue = "0.4 \"";
            this.txtMarginLeft.Location = new System.Drawing.Point(150, 96);
            this.txtMarginLeft.Margin = new System.Windows.Forms.Padding(8);
            this.txtMarginLeft.Name = "txtMarginLeft";
            this.txtMarginLeft.Properties.Appearance.Options.UseTextOptions = true;
            this.txtMarginLeft.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtMarginLeft.Size = new System.Drawing.Size(175, 48);
            this.txtMarginLeft.TabIndex = 11;
            this.txtMarginLeft.Tag = "MarginLeft";
            this.txtMarginLeft.Enter += new System.EventHandler(this.txtFigure_Enter);
            this.txtMarginLeft.Leave += new System.EventHandler(this.txtFigure_Leave);
            // 
            // txtMarginRight
            // 
            this.txtMarginRight.EditValue = "0.4 \"";
            this.txtMarginRight.Location = new System.Drawing.Point(490, 96);
            this.txtMarginRight.Margin = new System.Windows.Forms.Padding(8);
            this.txtMarginRight.Name = "txtMarginRight";
            this.txtMarginRight.Properties.Appearance.Options.UseTextOptions = true;
            this.txtMarginRight.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtMarginRight.Size = new System.Drawing.Size(175, 48);
            this.txtMarginRight.TabIndex = 11;
            this.txtMarginRight.Tag = "MarginRight";
            this.txtMarginRight.Enter += new System.EventHandler(this.txtFigure_Enter);
            this.txtMarginRight.Leave += new System.EventHandler(this.txtFigure_Leave);
            // 
            // txtMarginTop
            // 
            this.txtMarginTop.EditValue = "0.4 \"";
            this.txtMarginTop.Location = new System.Drawing.Point(150, 195);
            this.txtMarginTop.Margin = new System.Windows.Forms.Padding(8);
            this.txtMarginTop.Name = "txtMarginTop";
            this.txtMarginTop.Properties.Appearance.Options.UseTextOptions = true;
            this.txtMarginTop.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtMarginTop.Size = new System.Drawing.Size(175, 48);
            this.txtMarginTop.TabIndex = 11;
            this.txtMarginTop.Tag = "MarginTop";
            this.txtMarginTop.Enter += new System.EventHandler(this.txtFigure_Enter);
            this.txtMarginTop.Leave += new System.EventHandler(this.txtFigure_Leave);
            // 
            // txtMarginBottom
            // 
            this.txtMarginBottom.EditValue = "0.4 \"";
            this.txtMarginBottom.Location = new System.Drawing.Point(490, 195);
            this.txtMarginBottom.Margin = new System.Windows.Forms.Padding(8);
            this.txtMarginBottom.Name = "txtMarginBottom";
            this.txtMarginBottom.Properties.Appearance.Options.UseTextOptions = true;
            this.txtMarginBottom.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtMarginBottom.Size = new System.Drawing.Size(175, 48);
            this.txtMarginBottom.TabIndex = 11;
            this.txtMarginBottom.Tag = "MarginBottom";
            this.txtMarginBottom.Enter += new System.EventHandler(this.txtFigure_Enter);
            this.txtMarginBottom.Leave += new System.EventHandler(this.txtFigure_Leave);
            // 
            // cbxCurrentSeq
            // 
            this.cbxCurrentSeq.Location = new System.Drawing.Point(468, 980);
            this.cbxCurrentSeq.Margin = new System.Windows.Forms.Padding(8);
            this.cbxCurrentSeq.Name = "cbxCurrentSeq";
            this.cbxCurrentSeq.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbxCurrentSeq.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbxCurrentSeq.Size = new System.Drawing.Size(175, 48);
            this.cbxCurrentSeq.TabIndex = 9;
            this.cbxCurrentSeq.SelectedIndexChanged += new System.EventHandler(this.cbxCurrentSeq_SelectedIndexChanged);
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(213, 988);
            this.labelControl9.Margin = new System.Windows.Forms.Padding(8);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(221, 33);
            this.labelControl9.TabIndex = 10;
            this.labelControl9.Text = "Current Sequence:";
            // 
            // labelControl11
            // 
            this.labelControl11.Location = new System.Drawing.Point(42, 76);
            this.labelControl11.Margin = new System.Windows.Forms.Padding(8);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(72, 33);
            this.labelControl11.TabIndex = 10;
            this.labelControl11.Text = "From:";
            // 
            // labelControl12
            // 
            this.labelControl12.Location = new System.Drawing.Point(390, 76);
            this.labelControl12.Margin = new System.Windows.Forms.Padding(8);
            this.labelControl12.Name = "labelControl12";
            this.labelControl12.Size = new System.Drawing.Size(41, 33);
            this.labelControl12.TabIndex = 10;
            this.labelControl12.Text = "To:";
            // 
            // cbxPaperKind
            // 
            this.cbxPaperKind.Location = new System.Drawing.Point(150, 79);
            this.cbxPaperKind.Margin = new System.Windows.Forms.Padding(8);
            this.cbxPaperKind.Name = "cbxPaperKind";
            this.cbxPaperKind.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbxPaperKind.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbxPaperKind.Size = new System.Drawing.Size(515, 48);
            this.cbxPaperKind.TabIndex = 9;
            this.cbxPaperKind.SelectedIndexChanged += new System.EventHandler(this.cbxPaperKind_SelectedIndexChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(1139, 25);
            this.btnOK.Margin = new System.Windows.Forms.Padding(8);
            this.btnOK.Name = "btnOK";
            this.btnOK.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "OK", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.btnOK.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.btnOK.Size = new System.Drawing.Size(185, 52);
            this.btnOK.TabIndex = 13;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(1357, 25);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Cancel", -1, true, true, false, editorButtonImageOptions2, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject5, serializableAppearanceObject6, serializableAppearanceObject7, serializableAppearanceObject8, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.btnCancel.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.btnCancel.Size = new System.Drawing.Size(185, 52);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbxPaperKind);
            this.groupBox1.Controls.Add(this.labelControl1);
            this.groupBox1.Controls.Add(this.labelControl2);
            this.groupBox1.Controls.Add(this.labelControl3);
            this.groupBox1.Controls.Add(this.txtPaperHeight);
            this.groupBox1.Controls.Add(this.txtPaperWidth);
            this.groupBox1.Location = new System.Drawing.Point(840, 213);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(8);
            this.groupBox1.Size = new System.Drawing.Size(702, 267);
            this.groupBox1.TabIndex = 14;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Paper";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtMarginRight);
            this.groupBox2.Controls.Add(this.labelControl5);
            this.groupBox2.Controls.Add(this.labelControl7);
            this.groupBox2.Controls.Add(this.labelControl8);
            this.groupBox2.Controls.Add(this.labelControl6);
            this.groupBox2.Controls.Add(this.txtMarginBottom);
            this.groupBox2.Controls.Add(this.txtMarginLeft);
            this.groupBox2.Controls.Add(this.txtMarginTop);
            this.groupBox2.Location = new System.Drawing.Point(840, 739);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(8);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(8);
            this.groupBox2.Size = new System.Drawing.Size(702, 300);
            this.groupBox2.TabIndex = 15;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Page Margins";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.cbxToSeq);
            this.groupBox3.Controls.Add(this.labelControl11);
            this.groupBox3.Controls.Add(this.cbxFromSeq);
            this.groupBox3.Controls.Add(this.labelControl12);
            this.groupBox3.Location = new System.Drawing.Point(840, 31);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(8);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(8);
            this.groupBox3.Size = new System.Drawing.Size(702, 168);
            this.groupBox3.TabIndex = 16;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Sequence Range";
            // 
            // cbxToSeq
            // 
            this.cbxToSeq.Location = new System.Drawing.Point(490, 66);
            this.cbxToSeq.Margin = new System.Windows.Forms.Padding(8);
            this.cbxToSeq.Name = "cbxToSeq";
            this.cbxToSeq.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbxToSeq.Size = new System.Drawing.Size(175, 48);
            this.cbxToSeq.TabIndex = 17;
            // 
            // cbxFromSeq
            // 
            this.cbxFromSeq.Location = new System.Drawing.Point(150, 66);
            this.cbxFromSeq.Margin = new System.Windows.Forms.Padding(8);
            this.cbxFromSeq.Name = "cbxFromSeq";
            this.cbxFromSeq.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbxFromSeq.Size = new System.Drawing.Size(175, 48);
            this.cbxFromSeq.TabIndex = 17;
            this.cbxFromSeq.SelectedIndexChanged += new System.EventHandler(this.cbxFromSeq_SelectedIndexChanged);
            // 
            // pnlPreview
            // 
            this.pnlPreview.Controls.Add(this.docSeqPreview);
            this.pnlPreview.Location = new System.Drawing.Point(40, 31);
            this.pnlPreview.Margin = new System.Windows.Forms.Padding(8);
            this.pnlPreview.Name = "pnlPreview";
            this.pnlPreview.Size = new System.Drawing.Size(785, 929);
            this.pnlPreview.TabIndex = 17;
            // 
            // docSeqPreview
            // 
            this.docSeqPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.docSeqPreview.HorizontalScrollBarVisibility = DevExpress.XtraEditors.ViewInfo.ScrollBarVisibility.Visible;
            this.docSeqPreview.IsMetric = false;
            this.docSeqPreview.Location = new System.Drawing.Point(3, 3);
            this.docSeqPreview.Margin = new System.Windows.Forms.Padding(20);
            this.docSeqPreview.Name = "docSeqPreview";
            this.docSeqPreview.Size = new System.Drawing.Size(779, 923);
            this.docSeqPreview.Status = "Loading Sequence...";
            this.docSeqPreview.TabIndex = 0;
            this.docSeqPreview.Load += new System.EventHandler(this.docSeqPreview_Load);
            // 
            // grpnlTemplate
            // 
            this.grpnlTemplate.Controls.Add(this.label1);
            this.grpnlTemplate.Controls.Add(this.lstTemplate);
            this.grpnlTemplate.Location = new System.Drawing.Point(1558, 31);
            this.grpnlTemplate.Margin = new System.Windows.Forms.Padding(8);
            this.grpnlTemplate.Name = "grpnlTemplate";
            this.grpnlTemplate.Padding = new System.Windows.Forms.Padding(8);
            this.grpnlTemplate.Size = new System.Drawing.Size(588, 888);
            this.grpnlTemplate.TabIndex = 18;
            this.grpnlTemplate.TabStop = false;
            this.grpnlTemplate.Text = "Template";
            this.grpnlTemplate.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(38, 53);
            this.label1.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(355, 34);
            this.label1.TabIndex = 3;
            this.label1.Text = "Choose the report template";
            this.label1.Visible = false;
            // 
            // lstTemplate
            // 
            this.lstTemplate.Items.AddRange(new object[] {
            "Default",
            "Template Without Water Quality Parameters",
            "Template Without Legend",
            "2 Pages"});
            this.lstTemplate.Location = new System.Drawing.Point(15, 102);
            this.lstTemplate.Margin = new System.Windows.Forms.Padding(8);
            this.lstTemplate.Name = "lstTemplate";
            this.lstTemplate.Size = new System.Drawing.Size(558, 734);
            this.lstTemplate.TabIndex = 2;
            this.lstTemplate.Visible = false;
            this.lstTemplate.SelectedIndexChanged += new System.EventHandler(this.lstTemplate_SelectedIndexChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.chk2Pages);
            this.groupBox4.Controls.Add(this.optLandscape);
            this.groupBox4.Controls.Add(this.optPortrait);
            this.groupBox4.Controls.Add(this.labelControl4);
            this.groupBox4.Location = new System.Drawing.Point(840, 495);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(8);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(8);
            this.groupBox4.Size = new System.Drawing.Size(702, 211);
            this.groupBox4.TabIndex = 19;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Layout";
            // 
            // chk2Pages
            // 
            this.chk2Pages.Location = new System.Drawing.Point(42, 147);
            this.chk2Pages.Margin = new System.Windows.Forms.Padding(8);
            this.chk2Pages.Name = "chk2Pages";
            this.chk2Pages.Properties.Caption = "Maximize Map (2-page Layout)";
            this.chk2Pages.Size = new System.Drawing.Size(435, 47);
            this.chk2Pages.TabIndex = 13;
            this.chk2Pages.CheckedChanged += new System.EventHandler(this.chk2Pages_CheckedChanged);
            // 
            // pnlContent
            // 
            this.pnlContent.Controls.Add(this.pnlPreview);
            this.pnlContent.Controls.Add(this.groupBox4);
            this.pnlContent.Controls.Add(this.cbxCurrentSeq);
            this.pnlContent.Controls.Add(this.grpnlTemplate);
            this.pnlContent.Controls.Add(this.labelControl9);
            this.pnlContent.Controls.Add(this.groupBox1);
            this.pnlContent.Controls.Add(this.groupBox3);
            this.pnlContent.Controls.Add(this.groupBox2);
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContent.Location = new System.Drawing.Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(1572, 1047);
            this.pnlContent.TabIndex = 20;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnOK);
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 1047);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(1572, 103);
            this.pnlBottom.TabIndex = 21;
            // 
            // frmSeqPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(15F, 33F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(1572, 1150);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("frmSeqPreview.IconOptions.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(8);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1900, 1600);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(1350, 1000);
            this.Name = "frmSeqPreview";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select Sequence Range";
            this.Load += new System.EventHandler(this.frmSeqPreview_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmSeqPreview_KeyUp);
            ((System.ComponentModel.ISupportInitialize)(this.txtPaperWidth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPaperHeight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optPortrait.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optLandscape.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginLeft.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginRight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginTop.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginBottom.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxCurrentSeq.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxPaperKind.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOK.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnCancel.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbxToSeq.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxFromSeq.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlPreview)).EndInit();
            this.pnlPreview.ResumeLayout(false);
            this.grpnlTemplate.ResumeLayout(false);
            this.grpnlTemplate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lstTemplate)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chk2Pages.Properties)).EndInit();
            this.pnlContent.ResumeLayout(false);
            this.pnlContent.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.TextEdit txtPaperWidth;
        private DevExpress.XtraEditors.TextEdit txtPaperHeight;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.CheckEdit optPortrait;
        private DevExpress.XtraEditors.CheckEdit optLandscape;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.TextEdit txtMarginLeft;
        private DevExpress.XtraEditors.TextEdit txtMarginRight;
        private DevExpress.XtraEditors.TextEdit txtMarginTop;
        private DevExpress.XtraEditors.TextEdit txtMarginBottom;
        private DevExpress.XtraEditors.ComboBoxEdit cbxCurrentSeq;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        private DevExpress.XtraEditors.LabelControl labelControl12;
        private DevExpress.XtraEditors.ComboBoxEdit cbxPaperKind;
        private DevExpress.XtraEditors.ButtonEdit btnOK;
        private DevExpress.XtraEditors.ButtonEdit btnCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private DevExpress.XtraEditors.ComboBoxEdit cbxFromSeq;
        private DevExpress.XtraEditors.ComboBoxEdit cbxToSeq;
        private DevExpress.XtraEditors.PanelControl pnlPreview;
        private DevExpress.XtraPrinting.Preview.DocumentViewer docSeqPreview;
        private System.Windows.Forms.GroupBox grpnlTemplate;
        private DevExpress.XtraEditors.ListBoxControl lstTemplate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox4;
        private DevExpress.XtraEditors.CheckEdit chk2Pages;
        private System.Windows.Forms.Panel pnlContent;
        private System.Windows.Forms.Panel pnlBottom;
    }
}
