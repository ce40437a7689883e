namespace NorvaTix.HaUDFPublisher
{
    partial class frmReportSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            this.tabpnlSettings = new DevExpress.XtraBars.Navigation.TabPane();
            this.tbpLayout = new DevExpress.XtraBars.Navigation.TabNavigationPage();
            this.chkShowMapOnly = new DevExpress.XtraEditors.CheckEdit();
            this.lblLegendFontPreview = new DevExpress.XtraEditors.LabelControl();
            this.btnChangeContentFont = new DevExpress.XtraEditors.ButtonEdit();
            this.btnChangeLegendFont = new DevExpress.XtraEditors.ButtonEdit();
            this.meDescription = new DevExpress.XtraEditors.MemoEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.cbxDateDisplayFormat = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btnBrowseLogo = new DevExpress.XtraEditors.ButtonEdit();
            this.tbpHeader = new DevExpress.XtraBars.Navigation.TabNavigationPage();
            this.lblHeaderFontPreview = new DevExpress.XtraEditors.LabelControl();
            this.btnChangeHeaderFont = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.meRHeader = new DevExpress.XtraEditors.MemoEdit();
            this.meCHeader = new DevExpress.XtraEditors.MemoEdit();
            this.meLHeader = new DevExpress.XtraEditors.MemoEdit();
            this.chkEnableHeader = new DevExpress.XtraEditors.CheckEdit();
            this.tbpFooter = new DevExpress.XtraBars.Navigation.TabNavigationPage();
            this.lblFooterFontPreview = new DevExpress.XtraEditors.LabelControl();
            this.btnChangeFooterFont = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.meRFooter = new DevExpress.XtraEditors.MemoEdit();
            this.meCFooter = new DevExpress.XtraEditors.MemoEdit();
            this.meLFooter = new DevExpress.XtraEditors.MemoEdit();
            this.chkEnableFooter = new DevExpress.XtraEditors.CheckEdit();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnCancel = new DevExpress.XtraEditors.ButtonEdit();
            this.btnOK = new DevExpress.XtraEditors.ButtonEdit();
            this.lblContentFontPreview = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.tabpnlSettings)).BeginInit();
            this.tabpnlSettings.SuspendLayout();
            this.tbpLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkShowMapOnly.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnChangeContentFont.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnChangeLegendFont.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.meDescription.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxDateDisplayFormat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnBrowseLogo.Properties)).BeginInit();
            this.tbpHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnChangeHeaderFont.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.meRHeader.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.meCHeader.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.meLHeader.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEnableHeader.Properties)).BeginInit();
            this.tbpFooter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnChangeFooterFont.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.meRFooter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.meCFooter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.meLFooter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEnableFooter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnCancel.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOK.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tabpnlSettings
            // 
            this.tabpnlSettings.Controls.Add(this.tbpLayout);
            this.tabpnlSettings.Controls.Add(this.tbpHeader);
            this.tabpnlSettings.Controls.Add(this.tbpFooter);
            this.tabpnlSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabpnlSettings.Location = new System.Drawing.Point(0, 0);
            this.tabpnlSettings.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabpnlSettings.Name = "tabpnlSettings";
            this.tabpnlSettings.Pages.AddRange(new DevExpress.XtraBars.Navigation.NavigationPageBase[] {
            this.tbpLayout,
            this.tbpHeader,
            this.tbpFooter});
            this.tabpnlSettings.RegularSize = new System.Drawing.Size(551, 542);
            this.tabpnlSettings.SelectedPage = this.tbpLayout;
            this.tabpnlSettings.Size = new System.Drawing.Size(551, 542);
            this.tabpnlSettings.TabIndex = 0;
            this.tabpnlSettings.Text = "Header";
            // 
            // tbpLayout
            // 
            this.tbpLayout.Caption = "Layout";
            this.tbpLayout.Controls.Add(this.lblContentFontPreview);
            this.tbpLayout.Controls.Add(this.chkShowMapOnly);
            this.tbpLayout.Controls.Add(this.lblLegendFontPreview);
            this.tbpLayout.Controls.Add(this.btnChangeContentFont);
            this.tbpLayout.Controls.Add(this.btnChangeLegendFont);
            this.tbpLayout.Controls.Add(this.meDescription);
            this.tbpLayout.Controls.Add(this.labelControl6);
            this.tbpLayout.Controls.Add(this.labelControl4);
            this.tbpLayout.Controls.Add(this.labelControl3);
            this.tbpLayout.Controls.Add(this.labelControl2);
            this.tbpLayout.Controls.Add(this.labelControl1);
            this.tbpLayout.Controls.Add(this.cbxDateDisplayFormat);
            this.tbpLayout.Controls.Add(this.btnBrowseLogo);
            this.tbpLayout.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tbpLayout.Name = "tbpLayout";
            this.tbpLayout.Size = new System.Drawing.Size(551, 509);
            // 
            // chkShowMapOnly
            // 
            this.chkShowMapOnly.Location = new System.Drawing.Point(27, 370);
            this.chkShowMapOnly.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkShowMapOnly.Name = "chkShowMapOnly";
            this.chkShowMapOnly.Properties.Caption = "Show Map Only";
            this.chkShowMapOnly.Size = new System.Drawing.Size(131, 20);
            this.chkShowMapOnly.TabIndex = 8;
            // 
            // lblLegendFontPreview
            // 
            this.lblLegendFontPreview.Location = new System.Drawing.Point(232, 420);
            this.lblLegendFontPreview.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lblLegendFontPreview.Name = "lblLegendFontPreview";
            this.lblLegendFontPreview.Size = new System.Drawing.Size(0, 16);
            this.lblLegendFontPreview.TabIndex = 7;
            // 
            // btnChangeContentFont
            // 
            this.btnChangeContentFont.Location = new System.Drawing.Point(420, 417);
            this.btnChangeContentFont.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnChangeContentFont.Name = "btnChangeContentFont";
            this.btnChangeContentFont.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnChangeContentFont.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnChangeContentFont.Size = new System.Drawing.Size(56, 22);
            this.btnChangeContentFont.TabIndex = 6;
            this.btnChangeContentFont.Click += new System.EventHandler(this.btnChangeContentFont_Click);
            // 
            // btnChangeLegendFont
            // 
            this.btnChangeLegendFont.Location = new System.Drawing.Point(169, 416);
            this.btnChangeLegendFont.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnChangeLegendFont.Name = "btnChangeLegendFont";
            this.btnChangeLegendFont.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnChangeLegendFont.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnChangeLegendFont.Size = new System.Drawing.Size(56, 22);
            this.btnChangeLegendFont.TabIndex = 6;
            this.btnChangeLegendFont.Click += new System.EventHandler(this.btnChangeLegendFont_Click);
            // 
            // meDescription
            // 
            this.meDescription.EditValue = "";
            this.meDescription.Location = new System.Drawing.Point(169, 146);
            this.meDescription.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.meDescription.Name = "meDescription";
            this.meDescription.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.meDescription.Size = new System.Drawing.Size(356, 204);
            this.meDescription.TabIndex = 4;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(316, 420);
            this.labelControl6.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(98, 16);
            this.labelControl6.TabIndex = 3;
            this.labelControl6.Text = "Font for Content:";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(27, 420);
            this.labelControl4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(95, 16);
            this.labelControl4.TabIndex = 3;
            this.labelControl4.Text = "Font for Legend:";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(27, 148);
            this.labelControl3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(68, 16);
            this.labelControl3.TabIndex = 3;
            this.labelControl3.Text = "Description:";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(27, 95);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(56, 16);
            this.labelControl2.TabIndex = 3;
            this.labelControl2.Text = "Logo File:";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(27, 43);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(120, 16);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "Date Display Format:";
            // 
            // cbxDateDisplayFormat
            // 
            this.cbxDateDisplayFormat.EditValue = "dddd, MMMM dd, yyyy";
            this.cbxDateDisplayFormat.Location = new System.Drawing.Point(169, 39);
            this.cbxDateDisplayFormat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cbxDateDisplayFormat.Name = "cbxDateDisplayFormat";
            this.cbxDateDisplayFormat.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
            this.cbxDateDisplayFormat.Properties.Items.AddRange(new object[] {
            "dddd, MMMM dd, yyyy",
            "MMMM dd, yyyy",
            "d-MMMM-yyyy",
            "d-MMM",
            "M/d/yyyy",
            "M/d/yyyy, hh:mm tt",
            "hh:mm tt",
            "d-MMMM h:mm",
            "d-MMM h:mm tt"});
            this.cbxDateDisplayFormat.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cbxDateDisplayFormat.Size = new System.Drawing.Size(356, 22);
            this.cbxDateDisplayFormat.TabIndex = 0;
            // 
            // btnBrowseLogo
            // 
            this.btnBrowseLogo.EditValue = "";
            this.btnBrowseLogo.Location = new System.Drawing.Point(169, 91);
            this.btnBrowseLogo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnBrowseLogo.Name = "btnBrowseLogo";
            this.btnBrowseLogo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnBrowseLogo.Size = new System.Drawing.Size(356, 22);
            this.btnBrowseLogo.TabIndex = 2;
            this.btnBrowseLogo.Click += new System.EventHandler(this.btnBrowseLogo_Click);
            // 
            // tbpHeader
            // 
            this.tbpHeader.Caption = "Header";
            this.tbpHeader.Controls.Add(this.lblHeaderFontPreview);
            this.tbpHeader.Controls.Add(this.btnChangeHeaderFont);
            this.tbpHeader.Controls.Add(this.labelControl5);
            this.tbpHeader.Controls.Add(this.meRHeader);
            this.tbpHeader.Controls.Add(this.meCHeader);
            this.tbpHeader.Controls.Add(this.meLHeader);
            this.tbpHeader.Controls.Add(this.chkEnableHeader);
            this.tbpHeader.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tbpHeader.Name = "tbpHeader";
            this.tbpHeader.Size = new System.Drawing.Size(551, 509);
            // 
            // lblHeaderFontPreview
            // 
            this.lblHeaderFontPreview.Location = new System.Drawing.Point(219, 375);
            this.lblHeaderFontPreview.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lblHeaderFontPreview.Name = "lblHeaderFontPreview";
            this.lblHeaderFontPreview.Size = new System.Drawing.Size(0, 16);
            this.lblHeaderFontPreview.TabIndex = 9;
            // 
            // btnChangeHeaderFont
            // 
            this.btnChangeHeaderFont.Location = new System.Drawing.Point(156, 372);
            this.btnChangeHeaderFont.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnChangeHeaderFont.Name = "btnChangeHeaderFont";
            this.btnChangeHeaderFont.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnChangeHeaderFont.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnChangeHeaderFont.Size = new System.Drawing.Size(56, 22);
            this.btnChangeHeaderFont.TabIndex = 8;
            this.btnChangeHeaderFont.Click += new System.EventHandler(this.btnChangeHeaderFont_Click);
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(14, 375);
            this.labelControl5.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(95, 16);
            this.labelControl5.TabIndex = 7;
            this.labelControl5.Text = "Font for Header:";
            // 
            // meRHeader
            // 
            this.meRHeader.EditValue = "";
            this.meRHeader.Location = new System.Drawing.Point(14, 260);
            this.meRHeader.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.meRHeader.Name = "meRHeader";
            this.meRHeader.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.meRHeader.Size = new System.Drawing.Size(523, 98);
            this.meRHeader.TabIndex = 5;
            // 
            // meCHeader
            // 
            this.meCHeader.EditValue = "";
            this.meCHeader.Location = new System.Drawing.Point(14, 154);
            this.meCHeader.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.meCHeader.Name = "meCHeader";
            this.meCHeader.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.meCHeader.Size = new System.Drawing.Size(523, 98);
            this.meCHeader.TabIndex = 5;
            // 
            // meLHeader
            // 
            this.meLHeader.EditValue = "";
            this.meLHeader.Location = new System.Drawing.Point(14, 48);
            this.meLHeader.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.meLHeader.Name = "meLHeader";
            this.meLHeader.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.meLHeader.Size = new System.Drawing.Size(523, 98);
            this.meLHeader.TabIndex = 5;
            // 
            // chkEnableHeader
            // 
            this.chkEnableHeader.Location = new System.Drawing.Point(14, 17);
            this.chkEnableHeader.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkEnableHeader.Name = "chkEnableHeader";
            this.chkEnableHeader.Properties.Caption = "Show Page Header";
            this.chkEnableHeader.Size = new System.Drawing.Size(142, 20);
            this.chkEnableHeader.TabIndex = 0;
            this.chkEnableHeader.CheckedChanged += new System.EventHandler(this.chkEnableHeader_CheckedChanged);
            // 
            // tbpFooter
            // 
            this.tbpFooter.Caption = "Footer";
            this.tbpFooter.Controls.Add(this.lblFooterFontPreview);
            this.tbpFooter.Controls.Add(this.btnChangeFooterFont);
            this.tbpFooter.Controls.Add(this.labelControl8);
            this.tbpFooter.Controls.Add(this.meRFooter);
            this.tbpFooter.Controls.Add(this.meCFooter);
            this.tbpFooter.Controls.Add(this.meLFooter);
            this.tbpFooter.Controls.Add(this.chkEnableFooter);
            this.tbpFooter.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tbpFooter.Name = "tbpFooter";
            this.tbpFooter.Size = new System.Drawing.Size(551, 508);
            // 
            // lblFooterFontPreview
            // 
            this.lblFooterFontPreview.Location = new System.Drawing.Point(219, 375);
            this.lblFooterFontPreview.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lblFooterFontPreview.Name = "lblFooterFontPreview";
            this.lblFooterFontPreview.Size = new System.Drawing.Size(0, 16);
            this.lblFooterFontPreview.TabIndex = 12;
            // 
            // btnChangeFooterFont
            // 
            this.btnChangeFooterFont.Location = new System.Drawing.Point(156, 372);
            this.btnChangeFooterFont.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnChangeFooterFont.Name = "btnChangeFooterFont";
            this.btnChangeFooterFont.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnChangeFooterFont.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnChangeFooterFont.Size = new System.Drawing.Size(56, 22);
            this.btnChangeFooterFont.TabIndex = 11;
            this.btnChangeFooterFont.Click += new System.EventHandler(this.btnChangeFooterFont_Click);
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(14, 375);
            this.labelControl8.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(91, 16);
            this.labelControl8.TabIndex = 10;
            this.labelControl8.Text = "Font for Footer:";
            // 
            // meRFooter
            // 
            this.meRFooter.EditValue = "";
            this.meRFooter.Location = new System.Drawing.Point(14, 257);
            this.meRFooter.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.meRFooter.Name = "meRFooter";
            this.meRFooter.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.meRFooter.Size = new System.Drawing.Size(523, 98);
            this.meRFooter.TabIndex = 7;
            // 
            // meCFooter
            // 
            this.meCFooter.EditValue = "";
            this.meCFooter.Location = new System.Drawing.Point(14, 151);
            this.meCFooter.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.meCFooter.Name = "meCFooter";
            this.meCFooter.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.meCFooter.Size = new System.Drawing.Size(523, 98);
            this.meCFooter.TabIndex = 8;
            // 
            // meLFooter
            // 
            this.meLFooter.EditValue = "";
            this.meLFooter.Location = new System.Drawing.Point(14, 46);
            this.meLFooter.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.meLFooter.Name = "meLFooter";
            this.meLFooter.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.meLFooter.Size = new System.Drawing.Size(523, 98);
            this.meLFooter.TabIndex = 9;
            // 
            // chkEnableFooter
            // 
            this.chkEnableFooter.Location = new System.Drawing.Point(14, 15);
            this.chkEnableFooter.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkEnableFooter.Name = "chkEnableFooter";
            this.chkEnableFooter.Properties.Caption = "Show Page Footer";
            this.chkEnableFooter.Size = new System.Drawing.Size(142, 20);
            this.chkEnableFooter.TabIndex = 6;
            this.chkEnableFooter.CheckedChanged += new System.EventHandler(this.chkEnableHeader_CheckedChanged);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnCancel);
            this.panelControl1.Controls.Add(this.btnOK);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 490);
            this.panelControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(551, 52);
            this.panelControl1.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(441, 14);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
            this.btnCancel.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnCancel.Size = new System.Drawing.Size(84, 22);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.EditValue = "OK";
            this.btnOK.Location = new System.Drawing.Point(330, 14);
            this.btnOK.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "OK", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.btnOK.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnOK.Size = new System.Drawing.Size(84, 22);
            this.btnOK.TabIndex = 0;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblContentFontPreview
            // 
            this.lblContentFontPreview.Location = new System.Drawing.Point(482, 420);
            this.lblContentFontPreview.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lblContentFontPreview.Name = "lblContentFontPreview";
            this.lblContentFontPreview.Size = new System.Drawing.Size(0, 16);
            this.lblContentFontPreview.TabIndex = 9;
            // 
            // frmReportSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(551, 542);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.tabpnlSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmReportSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Report Settings";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmReportSettings_KeyUp);
            ((System.ComponentModel.ISupportInitialize)(this.tabpnlSettings)).EndInit();
            this.tabpnlSettings.ResumeLayout(false);
            this.tbpLayout.ResumeLayout(false);
            this.tbpLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkShowMapOnly.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnChangeContentFont.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnChangeLegendFont.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.meDescription.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxDateDisplayFormat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnBrowseLogo.Properties)).EndInit();
            this.tbpHeader.ResumeLayout(false);
            this.tbpHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnChangeHeaderFont.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.meRHeader.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.meCHeader.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.meLHeader.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEnableHeader.Properties)).EndInit();
            this.tbpFooter.ResumeLayout(false);
            this.tbpFooter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnChangeFooterFont.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.meRFooter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.meCFooter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.meLFooter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEnableFooter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnCancel.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOK.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraBars.Navigation.TabPane tabpnlSettings;
        private DevExpress.XtraBars.Navigation.TabNavigationPage tbpLayout;
        private DevExpress.XtraBars.Navigation.TabNavigationPage tbpHeader;
        private DevExpress.XtraBars.Navigation.TabNavigationPage tbpFooter;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit cbxDateDisplayFormat;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.ButtonEdit btnBrowseLogo;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.MemoEdit meDescription;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.ButtonEdit btnOK;
        private DevExpress.XtraEditors.ButtonEdit btnCancel;
        private DevExpress.XtraEditors.CheckEdit chkEnableHeader;
        private DevExpress.XtraEditors.MemoEdit meLHeader;
        private DevExpress.XtraEditors.MemoEdit meRHeader;
        private DevExpress.XtraEditors.MemoEdit meCHeader;
        private DevExpress.XtraEditors.MemoEdit meRFooter;
        private DevExpress.XtraEditors.MemoEdit meCFooter;
        private DevExpress.XtraEditors.MemoEdit meLFooter;
        private DevExpress.XtraEditors.CheckEdit chkEnableFooter;
        private DevExpress.XtraEditors.ButtonEdit btnChangeLegendFont;
        private DevExpress.XtraEditors.LabelControl lblLegendFontPreview;
        private DevExpress.XtraEditors.LabelControl lblHeaderFontPreview;
        private DevExpress.XtraEditors.ButtonEdit btnChangeHeaderFont;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl lblFooterFontPreview;
        private DevExpress.XtraEditors.ButtonEdit btnChangeFooterFont;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.CheckEdit chkShowMapOnly;
        private DevExpress.XtraEditors.ButtonEdit btnChangeContentFont;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl lblContentFontPreview;
    }
}
