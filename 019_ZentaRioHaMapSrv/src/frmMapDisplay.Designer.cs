namespace ZentaRio.HaMapSrv
{
    public partial class frmMapDisplay
    {
        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.Button cmdSave;
        public System.Windows.Forms.TextBox txtArrowSize;
        public System.Windows.Forms.CheckBox chkShowFlowDirection;
        public System.Windows.Forms.Label Label1;
        public System.Windows.Forms.Label lblClasses;
        public System.Windows.Forms.RadioButton optDataSourceDatabase;
        public System.Windows.Forms.RadioButton optDataSourceOutput;
        public System.Windows.Forms.Panel Picture2;
        public System.Windows.Forms.GroupBox Frame2;
        public System.Windows.Forms.ComboBox cmbField0;
        public System.Windows.Forms.ComboBox cmbClasses;
        public System.Windows.Forms.Button cmdClassify;
        public System.Windows.Forms.RadioButton optRenderMethodColors;
        public System.Windows.Forms.RadioButton optRenderMethodSymbolSize;
        public System.Windows.Forms.Panel Picture3;
        public System.Windows.Forms.Button cmdSetSymSize;
        public System.Windows.Forms.Button cmdRampColor;
        public System.Windows.Forms.TextBox txtToSymSize;
        public System.Windows.Forms.TextBox txtFromSymSize;
        public System.Windows.Forms.PictureBox picTo;
        public System.Windows.Forms.PictureBox picFrom;
        public System.Windows.Forms.Label lblToSize;
        public System.Windows.Forms.Label lblFromSize;
        public System.Windows.Forms.Label lblToColor;
        public System.Windows.Forms.Label lblFromColor;
        public System.Windows.Forms.GroupBox Frame3;
        public System.Windows.Forms.ComboBox cmbField1;
        public System.Windows.Forms.PictureBox picSymbol;
        public System.Windows.Forms.Button cmdSetField;
        public System.Windows.Forms.TabPage _ssTab_TabPage0;
        public System.Windows.Forms.Button cmdReset;
        public System.Windows.Forms.Button cmdTextSymbol;
        public System.Windows.Forms.PictureBox picPreview;
        public System.Windows.Forms.Button cmdPlacement;
        public System.Windows.Forms.Label Label7;
        public System.Windows.Forms.GroupBox frmCaption;
        public System.Windows.Forms.CheckBox chkUnit;
        public System.Windows.Forms.TextBox txtPrefix;
        public System.Windows.Forms.TextBox txtSurfix;
        public System.Windows.Forms.Label lblPrefix;
        public System.Windows.Forms.Label lblSuffix;
        public System.Windows.Forms.GroupBox frmSomLabel;
        public System.Windows.Forms.CheckBox chkShowLabel;
        public System.Windows.Forms.TabPage _ssTab_TabPage1;
        public System.Windows.Forms.TabControl ssTab;
        public System.Windows.Forms.RadioButton optElmTypeJunction;
        public System.Windows.Forms.RadioButton optElmTypeTank;
        public System.Windows.Forms.RadioButton optElmTypeReservoir;
        public System.Windows.Forms.RadioButton optElmTypePump;
        public System.Windows.Forms.RadioButton optElmTypeValve;
        public System.Windows.Forms.RadioButton optElmTypePipe;
        public System.Windows.Forms.Panel Picture1;
        public System.Windows.Forms.GroupBox frmElmType;
        public System.Windows.Forms.Button cmdOK;
        public System.Windows.Forms.Button cmdCancel;
        public System.Windows.Forms.Button cmdApply;
        public System.Windows.Forms.OpenFileDialog cmmDlgOpen;
        public System.Windows.Forms.SaveFileDialog cmmDlgSave;
        public System.Windows.Forms.FontDialog cmmDlgFont;
        public System.Windows.Forms.ColorDialog cmmDlgColor;
        public System.Windows.Forms.PrintDialog cmmDlgPrint;
        public System.Windows.Forms.Label lblArrowSize;
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.CheckBox chkDomainOnly;
        public System.Windows.Forms.Button btnReset;
        private FarPoint.Win.Spread.FpSpread fpSpd;
        private FarPoint.Win.Spread.SheetView spd;
        public System.Windows.Forms.Button cmdApplyAll;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Panel pnlContent;
        private System.Windows.Forms.Panel pnlContentBottom;
        private System.Windows.Forms.TabPage _ssTab_TabPage2;
        public System.Windows.Forms.RadioButton optElmTypeFlowDirection;

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(Disposing);
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMapDisplay));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmdApply = new System.Windows.Forms.Button();
            this.cmdApplyAll = new System.Windows.Forms.Button();
            this.cmdSave = new System.Windows.Forms.Button();
            this.txtArrowSize = new System.Windows.Forms.TextBox();
            this.chkShowFlowDirection = new System.Windows.Forms.CheckBox();
            this.ssTab = new System.Windows.Forms.TabControl();
            this._ssTab_TabPage0 = new System.Windows.Forms.TabPage();
            this.fpSpd = new FarPoint.Win.Spread.FpSpread((FarPoint.Win.Spread.LegacyBehaviors)29);
            this.spd = new FarPoint.Win.Spread.SheetView();
            this.Label1 = new System.Windows.Forms.Label();
            this.lblClasses = new System.Windows.Forms.Label();
            this.Frame2 = new System.Windows.Forms.GroupBox();
            this.Picture2 = new System.Windows.Forms.Panel();
            this.optDataSourceDatabase = new System.Windows.Forms.RadioButton();
            this.optDataSourceOutput = new System.Windows.Forms.RadioButton();
            this.cmbField0 = new System.Windows.Forms.ComboBox();
            this.cmbClasses = new System.Windows.Forms.ComboBox();
            this.cmdClassify = new System.Windows.Forms.Button();
            this.Frame3 = new System.Windows.Forms.GroupBox();
            this.Picture3 = new System.Windows.Forms.Panel();
            this.optRenderMethodColors = new System.Windows.Forms.RadioButton();
            this.optRenderMethodSymbolSize = new System.Windows.Forms.RadioButton();
            this.cmdSetSymSize = new System.Windows.Forms.Button();
            this.cmdRampColor = new System.Windows.Forms.Button();
            this.txtToSymSize = new System.Windows.Forms.TextBox();
            this.txtFromSymSize = new System.Windows.Forms.TextBox();
            this.picTo = new System.Windows.Forms.PictureBox();
            this.picFrom = new System.Windows.Forms.PictureBox();
            this.lblToSize = new System.Windows.Forms.Label();
            this.lblFromSize = new System.Windows.Forms.Label();
            this.lblToColor = new System.Windows.Forms.Label();
            this.lblFromColor = new System.Windows.Forms.Label();
            this.cmbField1 = new System.Windows.Forms.ComboBox();
            this.picSymbol = new System.Windows.Forms.PictureBox();
            this.cmdSetField = new System.Windows.Forms.Button();
            this._ssTab_TabPage1 = new System.Windows.Forms.TabPage();
            this.chkShowLabel = new System.Windows.Forms.CheckBox();
            this.frmCaption = new System.Windows.Forms.GroupBox();
            this.cmdReset = new System.Windows.Forms.Button();
            this.cmdTextSymbol = new System.Windows.Forms.Button();
            this.picPreview = new System.Windows.Forms.PictureBox();
            this.cmdPlacement = new System.Windows.Forms.Button();
            this.Label7 = new System.Windows.Forms.Label();
            this.frmSomLabel = new System.Windows.Forms.GroupBox();
            this.chkUnit = new System.Windows.Forms.CheckBox();
            this.txtPrefix = new System.Windows.Forms.TextBox();
            this.txtSurfix = new System.Windows.Forms.TextBox();
            this.lblPrefix = new System.Windows.Forms.Label();
            this.lblSuffix = new System.Windows.Forms.Label();
            this._ssTab_TabPage2 = new System.Windows.Forms.TabPage();
            this.lblArrowSize = new System.Windows.Forms.Label();
            this.frmElmType = new System.Windows.Forms.GroupBox();
            this.Picture1 = new System.Windows.Forms.Panel();
            this.optElmTypeJunction = new System.Windows.Forms.RadioButton();
            this.optElmTypeTank = new System.Windows.Forms.RadioButton();
            this.optElmTypeReservoir = new System.Windows.Forms.RadioButton();
            this.optElmTypePump = new System.Windows.Forms.RadioButton();
            this.optElmTypeValve = new System.Windows.Forms.RadioButton();
            this.optElmTypeFlowDirection = new System.Windows.Forms.RadioButton();
            this.optElmTypePipe = new System.Windows.Forms.RadioButton();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmmDlgOpen = new System.Windows.Forms.OpenFileDialog();
            this.cmmDlgSave = new System.Windows.Forms.SaveFileDialog();
            this.cmmDlgFont = new System.Windows.Forms.FontDialog();
            this.cmmDlgColor = new System.Windows.Forms.ColorDialog();
            this.cmmDlgPrint = new System.Windows.Forms.PrintDialog();
            this.chkDomainOnly = new System.Windows.Forms.CheckBox();
            this.btnReset = new System.Windows.Forms.Button();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.pnlContentBottom = new System.Windows.Forms.Panel();
            this.ssTab.SuspendLayout();
            this._ssTab_TabPage0.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fpSpd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spd)).BeginInit();
            this.Frame2.SuspendLayout();
            this.Picture2.SuspendLayout();
            this.Frame3.SuspendLayout();
            this.Picture3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSymbol)).BeginInit();
            this._ssTab_TabPage1.SuspendLayout();
            this.frmCaption.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
            this.frmSomLabel.SuspendLayout();
            this._ssTab_TabPage2.SuspendLayout();
            this.frmElmType.SuspendLayout();
            this.Picture1.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlContent.SuspendLayout();
            this.pnlContentBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdApply
            // 
            resources.ApplyResources(this.cmdApply, "cmdApply");
            this.cmdApply.BackColor = System.Drawing.SystemColors.Control;
            this.cmdApply.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdApply.Name = "cmdApply";
            this.cmdApply.Tag = "0";
            this.ToolTip1.SetToolTip(this.cmdApply, resources.GetString("cmdApply.ToolTip"));
            this.cmdApply.UseVisualStyleBackColor = false;
            this.cmdApply.Click += new System.EventHandler(this.cmdApply_Click);
            // 
            // cmdApplyAll
            // 
            resources.ApplyResources(this.cmdApplyAll, "cmdApplyAll");
            this.cmdApplyAll.BackColor = System.Drawing.SystemColors.Control;
            this.cmdApplyAll.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdApplyAll.Name = "cmdApplyAll";
            this.ToolTip1.SetToolTip(this.cmdApplyAll, resources.GetString("cmdApplyAll.ToolTip"));
            this.cmdApplyAll.UseVisualStyleBackColor = false;
            this.cmdApplyAll.Click += new System.EventHandler(this.cmdApplyAll_Click);
            // 
            // cmdSave
            // 
            this.cmdSave.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdSave, "cmdSave");
            this.cmdSave.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.UseVisualStyleBackColor = false;
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            // 
            // txtArrowSize
            // 
            this.txtArrowSize.AcceptsReturn = true;
            this.txtArrowSize.BackColor = System.Drawing.SystemColors.Window;
            this.txtArrowSize.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtArrowSize, "txtArrowSize");
            this.txtArrowSize.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtArrowSize.Name = "txtArrowSize";
            // 
            // chkShowFlowDirection
            // 
            this.chkShowFlowDirection.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.chkShowFlowDirection, "chkShowFlowDirection");
            this.chkShowFlowDirection.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkShowFlowDirection.Name = "chkShowFlowDirection";
            this.chkShowFlowDirection.UseVisualStyleBackColor = false;
            // 
            // ssTab
            // 
            this.ssTab.Controls.Add(this._ssTab_TabPage0);
            this.ssTab.Controls.Add(this._ssTab_TabPage1);
            this.ssTab.Controls.Add(this._ssTab_TabPage2);
            resources.ApplyResources(this.ssTab, "ssTab");
            this.ssTab.Name = "ssTab";
            this.ssTab.SelectedIndex = 0;
            // 
            // _ssTab_TabPage0
            // 
            this._ssTab_TabPage0.Controls.Add(this.fpSpd);
            this._ssTab_TabPage0.Controls.Add(this.Label1);
            this._ssTab_TabPage0.Controls.Add(this.lblClasses);
            this._ssTab_TabPage0.Controls.Add(this.Frame2);
            this._ssTab_TabPage0.Controls.Add(this.cmbField0);
            this._ssTab_TabPage0.Controls.Add(this.cmbClasses);
            this._ssTab_TabPage0.Controls.Add(this.cmdClassify);
            this._ssTab_TabPage0.Controls.Add(this.Frame3);
            this._ssTab_TabPage0.Controls.Add(this.cmbField1);
            this._ssTab_TabPage0.Controls.Add(this.picSymbol);
            this._ssTab_TabPage0.Controls.Add(this.cmdSetField);
            resources.ApplyResources(this._ssTab_TabPage0, "_ssTab_TabPage0");
            this._ssTab_TabPage0.Name = "_ssTab_TabPage0";
            // 
            // fpSpd
            // 
            resources.ApplyResources(this.fpSpd, "fpSpd");
            this.fpSpd.Name = "fpSpd";
            this.fpSpd.RowHeaderAutoWidthMax = -1;
            this.fpSpd.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.spd });
            this.fpSpd.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.fpSpd_Change);
            this.fpSpd.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.fpSpd_CellClick);
            // 
            // spd
            // 
            this.spd.Reset();
            this.spd.SheetName = "Sheet1";
            this.spd.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.spd.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd.ColumnFooter.DefaultStyle.Locked = false;
            this.spd.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.spd.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd.ColumnFooterSheetCornerStyle.Locked = false;
            this.spd.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd.ColumnHeader.DefaultStyle.Locked = false;
            this.spd.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd.DefaultStyle.Locked = false;
            this.spd.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd.FilterBar.DefaultStyle.Locked = false;
            this.spd.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.spd.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd.FilterBarHeaderStyle.Locked = false;
            this.spd.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd.RowHeader.DefaultStyle.Locked = false;
            this.spd.Rows.Default.Height = 42F;
            this.spd.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.spd.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd.SheetCornerStyle.Locked = false;
            this.spd.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.spd.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // Label1
            // 
            this.Label1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label1, "Label1");
            this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label1.Name = "Label1";
            // 
            // lblClasses
            // 
            resources.ApplyResources(this.lblClasses, "lblClasses");
            this.lblClasses.BackColor = System.Drawing.SystemColors.Control;
            this.lblClasses.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblClasses.Name = "lblClasses";
            // 
            // Frame2
            // 
            resources.ApplyResources(this.Frame2, "Frame2");
            this.Frame2.BackColor = System.Drawing.SystemColors.Control;
            this.Frame2.Controls.Add(this.Picture2);
            this.Frame2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.Frame2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame2.Name = "Frame2";
            this.Frame2.TabStop = false;
            // 
            // Picture2
            // 
            resources.ApplyResources(this.Picture2, "Picture2");
            this.Picture2.BackColor = System.Drawing.SystemColors.Control;
            this.Picture2.Controls.Add(this.optDataSourceDatabase);
            this.Picture2.Controls.Add(this.optDataSourceOutput);
            this.Picture2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Picture2.Name = "Picture2";
            this.Picture2.TabStop = true;
            // 
            // optDataSourceDatabase
            // 
            this.optDataSourceDatabase.BackColor = System.Drawing.SystemColors.Control;
            this.optDataSourceDatabase.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optDataSourceDatabase, "optDataSourceDatabase");
            this.optDataSourceDatabase.Name = "optDataSourceDatabase";
            this.optDataSourceDatabase.TabStop = true;
            this.optDataSourceDatabase.Tag = 0;
            this.optDataSourceDatabase.UseVisualStyleBackColor = false;
            this.optDataSourceDatabase.CheckedChanged += new System.EventHandler(this.optDataSource_CheckedChanged);
            // 
            // optDataSourceOutput
            // 
            resources.ApplyResources(this.optDataSourceOutput, "optDataSourceOutput");
            this.optDataSourceOutput.BackColor = System.Drawing.SystemColors.Control;
            this.optDataSourceOutput.ForeColor = System.Drawing.SystemColors.ControlText;
            this.optDataSourceOutput.Name = "optDataSourceOutput";
            this.optDataSourceOutput.TabStop = true;
            this.optDataSourceOutput.Tag = 1;
            this.optDataSourceOutput.UseVisualStyleBackColor = false;
            this.optDataSourceOutput.CheckedChanged += new System.EventHandler(this.optDataSource_CheckedChanged);
            // 
            // cmbField0
            // 
            resources.ApplyResources(this.cmbField0, "cmbField0");
            this.cmbField0.BackColor = System.Drawing.SystemColors.Window;
            this.cmbField0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbField0.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbField0.Name = "cmbField0";
            this.cmbField0.Tag = 0;
            this.cmbField0.SelectedIndexChanged += new System.EventHandler(this.cmbField_SelectedIndexChanged);
            // 
            // cmbClasses
            // 
            resources.ApplyResources(this.cmbClasses, "cmbClasses");
            this.cmbClasses.BackColor = System.Drawing.SystemColors.Window;
            this.cmbClasses.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbClasses.Name = "cmbClasses";
            // 
            // cmdClassify
            // 
            resources.ApplyResources(this.cmdClassify, "cmdClassify");
            this.cmdClassify.BackColor = System.Drawing.SystemColors.Control;
            this.cmdClassify.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdClassify.Name = "cmdClassify";
            this.cmdClassify.UseVisualStyleBackColor = false;
            this.cmdClassify.Click += new System.EventHandler(this.cmdClassify_Click);
            // 
            // Frame3
            // 
            resources.ApplyResources(this.Frame3, "Frame3");
            this.Frame3.BackColor = System.Drawing.SystemColors.Control;
            this.Frame3.Controls.Add(this.Picture3);
            this.Frame3.Controls.Add(this.cmdSetSymSize);
            this.Frame3.Controls.Add(this.cmdRampColor);
            this.Frame3.Controls.Add(this.txtToSymSize);
            this.Frame3.Controls.Add(this.txtFromSymSize);
            this.Frame3.Controls.Add(this.picTo);
            this.Frame3.Controls.Add(this.picFrom);
            this.Frame3.Controls.Add(this.lblToSize);
            this.Frame3.Controls.Add(this.lblFromSize);
            this.Frame3.Controls.Add(this.lblToColor);
            this.Frame3.Controls.Add(this.lblFromColor);
            this.Frame3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.Frame3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame3.Name = "Frame3";
            this.Frame3.TabStop = false;
            // 
            // Picture3
            // 
            this.Picture3.BackColor = System.Drawing.SystemColors.Control;
            this.Picture3.Controls.Add(this.optRenderMethodColors);
            this.Picture3.Controls.Add(this.optRenderMethodSymbolSize);
            resources.ApplyResources(this.Picture3, "Picture3");
            this.Picture3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Picture3.Name = "Picture3";
            this.Picture3.TabStop = true;
            // 
            // optRenderMethodColors
            // 
            this.optRenderMethodColors.BackColor = System.Drawing.SystemColors.Control;
            this.optRenderMethodColors.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optRenderMethodColors, "optRenderMethodColors");
            this.optRenderMethodColors.Name = "optRenderMethodColors";
            this.optRenderMethodColors.TabStop = true;
            this.optRenderMethodColors.Tag = 0;
            this.optRenderMethodColors.UseVisualStyleBackColor = false;
            this.optRenderMethodColors.CheckedChanged += new System.EventHandler(this.optRenderMethod_CheckedChanged);
            // 
            // optRenderMethodSymbolSize
            // 
            this.optRenderMethodSymbolSize.BackColor = System.Drawing.SystemColors.Control;
            this.optRenderMethodSymbolSize.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optRenderMethodSymbolSize, "optRenderMethodSymbolSize");
            this.optRenderMethodSymbolSize.Name = "optRenderMethodSymbolSize";
            this.optRenderMethodSymbolSize.TabStop = true;
            this.optRenderMethodSymbolSize.Tag = 1;
            this.optRenderMethodSymbolSize.UseVisualStyleBackColor = false;
            this.optRenderMethodSymbolSize.CheckedChanged += new System.EventHandler(this.optRenderMethod_CheckedChanged);
            // 
            // cmdSetSymSize
            // 
            resources.ApplyResources(this.cmdSetSymSize, "cmdSetSymSize");
            this.cmdSetSymSize.BackColor = System.Drawing.SystemColors.Control;
            this.cmdSetSymSize.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdSetSymSize.Name = "cmdSetSymSize";
            this.cmdSetSymSize.UseVisualStyleBackColor = false;
            this.cmdSetSymSize.Click += new System.EventHandler(this.cmdSetSymSize_Click);
            // 
            // cmdRampColor
            // 
            resources.ApplyResources(this.cmdRampColor, "cmdRampColor");
            this.cmdRampColor.BackColor = System.Drawing.SystemColors.Control;
            this.cmdRampColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdRampColor.Name = "cmdRampColor";
            this.cmdRampColor.UseVisualStyleBackColor = false;
            this.cmdRampColor.Click += new System.EventHandler(this.cmdRampColor_Click);
            // 
            // txtToSymSize
            // 
            this.txtToSymSize.AcceptsReturn = true;
            resources.ApplyResources(this.txtToSymSize, "txtToSymSize");
            this.txtToSymSize.BackColor = System.Drawing.SystemColors.Window;
            this.txtToSymSize.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtToSymSize.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtToSymSize.Name = "txtToSymSize";
            // 
            // txtFromSymSize
            // 
            this.txtFromSymSize.AcceptsReturn = true;
            resources.ApplyResources(this.txtFromSymSize, "txtFromSymSize");
            this.txtFromSymSize.BackColor = System.Drawing.SystemColors.Window;
            this.txtFromSymSize.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtFromSymSize.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtFromSymSize.Name = "txtFromSymSize";
            // 
            // picTo
            // 
            resources.ApplyResources(this.picTo, "picTo");
            this.picTo.BackColor = System.Drawing.Color.Red;
            this.picTo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picTo.ForeColor = System.Drawing.Color.Red;
            this.picTo.Name = "picTo";
            this.picTo.TabStop = false;
            this.picTo.Click += new System.EventHandler(this.picTo_Click);
            // 
            // picFrom
            // 
            resources.ApplyResources(this.picFrom, "picFrom");
            this.picFrom.BackColor = System.Drawing.Color.Blue;
            this.picFrom.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picFrom.ForeColor = System.Drawing.SystemColors.ControlText;
            this.picFrom.Name = "picFrom";
            this.picFrom.TabStop = false;
            this.picFrom.Click += new System.EventHandler(this.picFrom_Click);
            // 
            // lblToSize
            // 
            resources.ApplyResources(this.lblToSize, "lblToSize");
            this.lblToSize.BackColor = System.Drawing.SystemColors.Control;
            this.lblToSize.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblToSize.Name = "lblToSize";
            // 
            // lblFromSize
            // 
            resources.ApplyResources(this.lblFromSize, "lblFromSize");
            this.lblFromSize.BackColor = System.Drawing.SystemColors.Control;
            this.lblFromSize.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblFromSize.Name = "lblFromSize";
            // 
            // lblToColor
            // 
            resources.ApplyResources(this.lblToColor, "lblToColor");
            this.lblToColor.BackColor = System.Drawing.SystemColors.Control;
            this.lblToColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblToColor.Name = "lblToColor";
            // 
            // lblFromColor
            // 
            resources.ApplyResources(this.lblFromColor, "lblFromColor");
            this.lblFromColor.BackColor = System.Drawing.SystemColors.Control;
            this.lblFromColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblFromColor.Name = "lblFromColor";
            // 
            // cmbField1
            // 
            resources.ApplyResources(this.cmbField1, "cmbField1");
            this.cmbField1.BackColor = System.Drawing.SystemColors.Window;
            this.cmbField1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbField1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbField1.Name = "cmbField1";
            this.cmbField1.Tag = 1;
            this.cmbField1.SelectedIndexChanged += new System.EventHandler(this.cmbField_SelectedIndexChanged);
            // 
            // picSymbol
            // 
            resources.ApplyResources(this.picSymbol, "picSymbol");
            this.picSymbol.BackColor = System.Drawing.SystemColors.Control;
            this.picSymbol.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picSymbol.ForeColor = System.Drawing.SystemColors.ControlText;
            this.picSymbol.Name = "picSymbol";
            this.picSymbol.TabStop = false;
            this.picSymbol.Paint += new System.Windows.Forms.PaintEventHandler(this.picSymbol_Paint);
            // 
            // cmdSetField
            // 
            resources.ApplyResources(this.cmdSetField, "cmdSetField");
            this.cmdSetField.BackColor = System.Drawing.SystemColors.Control;
            this.cmdSetField.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdSetField.Name = "cmdSetField";
            this.cmdSetField.UseVisualStyleBackColor = false;
            this.cmdSetField.Click += new System.EventHandler(this.cmdSetField_Click);
            // 
            // _ssTab_TabPage1
            // 
            this._ssTab_TabPage1.Controls.Add(this.chkShowLabel);
            this._ssTab_TabPage1.Controls.Add(this.frmCaption);
            this._ssTab_TabPage1.Controls.Add(this.frmSomLabel);
            resources.ApplyResources(this._ssTab_TabPage1, "_ssTab_TabPage1");
            this._ssTab_TabPage1.Name = "_ssTab_TabPage1";
            // 
            // chkShowLabel
            // 
            this.chkShowLabel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.chkShowLabel, "chkShowLabel");
            this.chkShowLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkShowLabel.Name = "chkShowLabel";
            this.chkShowLabel.UseVisualStyleBackColor = false;
            this.chkShowLabel.CheckStateChanged += new System.EventHandler(this.chkShowLabel_CheckStateChanged);
            // 
            // frmCaption
            // 
            this.frmCaption.BackColor = System.Drawing.SystemColors.Control;
            this.frmCaption.Controls.Add(this.cmdReset);
            this.frmCaption.Controls.Add(this.cmdTextSymbol);
            this.frmCaption.Controls.Add(this.picPreview);
            this.frmCaption.Controls.Add(this.cmdPlacement);
            this.frmCaption.Controls.Add(this.Label7);
            this.frmCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.frmCaption, "frmCaption");
            this.frmCaption.ForeColor = System.Drawing.SystemColors.ControlText;
            this.frmCaption.Name = "frmCaption";
            this.frmCaption.TabStop = false;
            // 
            // cmdReset
            // 
            this.cmdReset.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdReset, "cmdReset");
            this.cmdReset.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdReset.Name = "cmdReset";
            this.cmdReset.UseVisualStyleBackColor = false;
            this.cmdReset.Click += new System.EventHandler(this.cmdReset_Click);
            // 
            // cmdTextSymbol
            // 
            this.cmdTextSymbol.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdTextSymbol, "cmdTextSymbol");
            this.cmdTextSymbol.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdTextSymbol.Name = "cmdTextSymbol";
            this.cmdTextSymbol.UseVisualStyleBackColor = false;
            this.cmdTextSymbol.Click += new System.EventHandler(this.cmdTextSymbol_Click);
            // 
            // picPreview
            // 
            this.picPreview.BackColor = System.Drawing.SystemColors.Control;
            this.picPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.picPreview, "picPreview");
            this.picPreview.ForeColor = System.Drawing.SystemColors.ControlText;
            this.picPreview.Name = "picPreview";
            this.picPreview.TabStop = false;
            this.picPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.picPreview_Paint);
            // 
            // cmdPlacement
            // 
            this.cmdPlacement.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdPlacement, "cmdPlacement");
            this.cmdPlacement.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdPlacement.Name = "cmdPlacement";
            this.cmdPlacement.UseVisualStyleBackColor = false;
            this.cmdPlacement.Click += new System.EventHandler(this.cmdPlacement_Click);
            // 
            // Label7
            // 
            this.Label7.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label7, "Label7");
            this.Label7.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label7.Name = "Label7";
            // 
            // frmSomLabel
            // 
            this.frmSomLabel.BackColor = System.Drawing.SystemColors.Control;
            this.frmSomLabel.Controls.Add(this.chkUnit);
            this.frmSomLabel.Controls.Add(this.txtPrefix);
            this.frmSomLabel.Controls.Add(this.txtSurfix);
            this.frmSomLabel.Controls.Add(this.lblPrefix);
            this.frmSomLabel.Controls.Add(this.lblSuffix);
            this.frmSomLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.frmSomLabel, "frmSomLabel");
            this.frmSomLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.frmSomLabel.Name = "frmSomLabel";
            this.frmSomLabel.TabStop = false;
            // 
            // chkUnit
            // 
            this.chkUnit.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.chkUnit, "chkUnit");
            this.chkUnit.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkUnit.Name = "chkUnit";
            this.chkUnit.UseVisualStyleBackColor = false;
            // 
            // txtPrefix
            // 
            this.txtPrefix.AcceptsReturn = true;
            this.txtPrefix.BackColor = System.Drawing.SystemColors.Window;
            this.txtPrefix.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtPrefix, "txtPrefix");
            this.txtPrefix.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtPrefix.Name = "txtPrefix";
            // 
            // txtSurfix
            // 
            this.txtSurfix.AcceptsReturn = true;
            this.txtSurfix.BackColor = System.Drawing.SystemColors.Window;
            this.txtSurfix.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtSurfix, "txtSurfix");
            this.txtSurfix.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtSurfix.Name = "txtSurfix";
            // 
            // lblPrefix
            // 
            this.lblPrefix.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblPrefix, "lblPrefix");
            this.lblPrefix.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPrefix.Name = "lblPrefix";
            // 
            // lblSuffix
            // 
            this.lblSuffix.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblSuffix, "lblSuffix");
            this.lblSuffix.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSuffix.Name = "lblSuffix";
            // 
            // _ssTab_TabPage2
            // 
            this._ssTab_TabPage2.Controls.Add(this.chkShowFlowDirection);
            this._ssTab_TabPage2.Controls.Add(this.txtArrowSize);
            this._ssTab_TabPage2.Controls.Add(this.lblArrowSize);
            resources.ApplyResources(this._ssTab_TabPage2, "_ssTab_TabPage2");
            this._ssTab_TabPage2.Name = "_ssTab_TabPage2";
            this._ssTab_TabPage2.UseVisualStyleBackColor = true;
            // 
            // lblArrowSize
            // 
            this.lblArrowSize.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblArrowSize, "lblArrowSize");
            this.lblArrowSize.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblArrowSize.Name = "lblArrowSize";
            // 
            // frmElmType
            // 
            this.frmElmType.BackColor = System.Drawing.SystemColors.Control;
            this.frmElmType.Controls.Add(this.Picture1);
            resources.ApplyResources(this.frmElmType, "frmElmType");
            this.frmElmType.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.frmElmType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.frmElmType.Name = "frmElmType";
            this.frmElmType.TabStop = false;
            // 
            // Picture1
            // 
            this.Picture1.BackColor = System.Drawing.SystemColors.Control;
            this.Picture1.Controls.Add(this.optElmTypeJunction);
            this.Picture1.Controls.Add(this.optElmTypeTank);
            this.Picture1.Controls.Add(this.optElmTypeReservoir);
            this.Picture1.Controls.Add(this.optElmTypePump);
            this.Picture1.Controls.Add(this.optElmTypeValve);
            this.Picture1.Controls.Add(this.optElmTypeFlowDirection);
            this.Picture1.Controls.Add(this.optElmTypePipe);
            resources.ApplyResources(this.Picture1, "Picture1");
            this.Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Picture1.Name = "Picture1";
            this.Picture1.TabStop = true;
            // 
            // optElmTypeJunction
            // 
            this.optElmTypeJunction.BackColor = System.Drawing.SystemColors.Control;
            this.optElmTypeJunction.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optElmTypeJunction, "optElmTypeJunction");
            this.optElmTypeJunction.Name = "optElmTypeJunction";
            this.optElmTypeJunction.TabStop = true;
            this.optElmTypeJunction.Tag = 0;
            this.optElmTypeJunction.UseVisualStyleBackColor = false;
            this.optElmTypeJunction.CheckedChanged += new System.EventHandler(this.optElmType_CheckedChanged);
            // 
            // optElmTypeTank
            // 
            this.optElmTypeTank.BackColor = System.Drawing.SystemColors.Control;
            this.optElmTypeTank.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optElmTypeTank, "optElmTypeTank");
            this.optElmTypeTank.Name = "optElmTypeTank";
            this.optElmTypeTank.TabStop = true;
            this.optElmTypeTank.Tag = 1;
            this.optElmTypeTank.UseVisualStyleBackColor = false;
            this.optElmTypeTank.CheckedChanged += new System.EventHandler(this.optElmType_CheckedChanged);
            // 
            // optElmTypeReservoir
            // 
            this.optElmTypeReservoir.BackColor = System.Drawing.SystemColors.Control;
            this.optElmTypeReservoir.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optElmTypeReservoir, "optElmTypeReservoir");
            this.optElmTypeReservoir.Name = "optElmTypeReservoir";
            this.optElmTypeReservoir.TabStop = true;
            this.optElmTypeReservoir.Tag = 2;
            this.optElmTypeReservoir.UseVisualStyleBackColor = false;
            this.optElmTypeReservoir.CheckedChanged += new System.EventHandler(this.optElmType_CheckedChanged);
            // 
            // optElmTypePump
            // 
            this.optElmTypePump.BackColor = System.Drawing.SystemColors.Control;
            this.optElmTypePump.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optElmTypePump, "optElmTypePump");
            this.optElmTypePump.Name = "optElmTypePump";
            this.optElmTypePump.TabStop = true;
            this.optElmTypePump.Tag = 3;
            this.optElmTypePump.UseVisualStyleBackColor = false;
            this.optElmTypePump.CheckedChanged += new System.EventHandler(this.optElmType_CheckedChanged);
            // 
            // optElmTypeValve
            // 
            this.optElmTypeValve.BackColor = System.Drawing.SystemColors.Control;
            this.optElmTypeValve.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optElmTypeValve, "optElmTypeValve");
            this.optElmTypeValve.Name = "optElmTypeValve";
            this.optElmTypeValve.TabStop = true;
            this.optElmTypeValve.Tag = 4;
            this.optElmTypeValve.UseVisualStyleBackColor = false;
            this.optElmTypeValve.CheckedChanged += new System.EventHandler(this.optElmType_CheckedChanged);
            // 
            // optElmTypeFlowDirection
            // 
            resources.ApplyResources(this.optElmTypeFlowDirection, "optElmTypeFlowDirection");
            this.optElmTypeFlowDirection.BackColor = System.Drawing.SystemColors.Control;
            this.optElmTypeFlowDirection.Name = "optElmTypeFlowDirection";
            this.optElmTypeFlowDirection.TabStop = true;
            this.optElmTypeFlowDirection.Tag = "6";
            this.optElmTypeFlowDirection.UseVisualStyleBackColor = false;
            this.optElmTypeFlowDirection.CheckedChanged += new System.EventHandler(this.optElmType_CheckedChanged);
            // 
            // optElmTypePipe
            // 
            this.optElmTypePipe.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.optElmTypePipe, "optElmTypePipe");
            this.optElmTypePipe.Name = "optElmTypePipe";
            this.optElmTypePipe.TabStop = true;
            this.optElmTypePipe.Tag = 5;
            this.optElmTypePipe.UseVisualStyleBackColor = false;
            this.optElmTypePipe.CheckedChanged += new System.EventHandler(this.optElmType_CheckedChanged);
            // 
            // cmdOK
            // 
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.BackColor = System.Drawing.SystemColors.Control;
            this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.UseVisualStyleBackColor = false;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.BackColor = System.Drawing.SystemColors.Control;
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.UseVisualStyleBackColor = false;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // chkDomainOnly
            // 
            resources.ApplyResources(this.chkDomainOnly, "chkDomainOnly");
            this.chkDomainOnly.BackColor = System.Drawing.SystemColors.Control;
            this.chkDomainOnly.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkDomainOnly.Name = "chkDomainOnly";
            this.chkDomainOnly.UseVisualStyleBackColor = false;
            this.chkDomainOnly.CheckedChanged += new System.EventHandler(this.chkDomainOnly_CheckedChanged);
            // 
            // btnReset
            // 
            this.btnReset.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.btnReset, "btnReset");
            this.btnReset.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnReset.Name = "btnReset";
            this.btnReset.UseVisualStyleBackColor = false;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.cmdApplyAll);
            this.pnlBottom.Controls.Add(this.cmdApply);
            this.pnlBottom.Controls.Add(this.btnReset);
            this.pnlBottom.Controls.Add(this.cmdCancel);
            this.pnlBottom.Controls.Add(this.cmdOK);
            this.pnlBottom.Controls.Add(this.cmdSave);
            resources.ApplyResources(this.pnlBottom, "pnlBottom");
            this.pnlBottom.Name = "pnlBottom";
            // 
            // pnlContent
            // 
            this.pnlContent.Controls.Add(this.ssTab);
            this.pnlContent.Controls.Add(this.frmElmType);
            this.pnlContent.Controls.Add(this.pnlContentBottom);
            resources.ApplyResources(this.pnlContent, "pnlContent");
            this.pnlContent.Name = "pnlContent";
            // 
            // pnlContentBottom
            // 
            this.pnlContentBottom.Controls.Add(this.chkDomainOnly);
            resources.ApplyResources(this.pnlContentBottom, "pnlContentBottom");
            this.pnlContentBottom.Name = "pnlContentBottom";
            // 
            // frmMapDisplay
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlBottom);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMapDisplay";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmMapDisplay_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmMapDisplay_KeyUp);
            this.ssTab.ResumeLayout(false);
            this._ssTab_TabPage0.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fpSpd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spd)).EndInit();
            this.Frame2.ResumeLayout(false);
            this.Picture2.ResumeLayout(false);
            this.Frame3.ResumeLayout(false);
            this.Frame3.PerformLayout();
            this.Picture3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSymbol)).EndInit();
            this._ssTab_TabPage1.ResumeLayout(false);
            this.frmCaption.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
            this.frmSomLabel.ResumeLayout(false);
            this.frmSomLabel.PerformLayout();
            this._ssTab_TabPage2.ResumeLayout(false);
            this._ssTab_TabPage2.PerformLayout();
            this.frmElmType.ResumeLayout(false);
            this.Picture1.ResumeLayout(false);
            this.Picture1.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            this.pnlContent.ResumeLayout(false);
            this.pnlContentBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
