namespace NorvaTix.HaDMASrv
{
    partial class frmDemandMapping
    {
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.GroupBox Frame2;
        public System.Windows.Forms.RadioButton _optDemandSource_5;
        public System.Windows.Forms.PictureBox imgMethod;
        public System.Windows.Forms.RadioButton _optDemandSource_4;
        public System.Windows.Forms.RadioButton _optDemandSource_6;
        public System.Windows.Forms.RadioButton _optDemandSource_3;
        public System.Windows.Forms.RadioButton _optDemandSource_2;
        public System.Windows.Forms.GroupBox frmMeter;
        public System.Windows.Forms.Button cmdPurgeJntIDs;
        public System.Windows.Forms.Button cmdNewJntField;
        public System.Windows.Forms.ComboBox cmbMeterLayer;
        public System.Windows.Forms.ComboBox cmbJntFld;
        public System.Windows.Forms.Label lblMeterLayer;
        public System.Windows.Forms.Label lblJntFld;
        public System.Windows.Forms.CheckBox chkDomain;
        public System.Windows.Forms.ComboBox cmbPrimaryLayer;
        public System.Windows.Forms.Label lblPrimaryLayer;
        private System.Windows.Forms.Button btnRun;
        private System.Windows.Forms.Button cmdClose;
        public System.Windows.Forms.ImageList ImgLstMethod;
        public System.Windows.Forms.ComboBox cmbUsageFld;
        public System.Windows.Forms.Button cmdPurgePipeIDs;
        public System.Windows.Forms.Button cmdNewPipeField;
        public System.Windows.Forms.ComboBox cmbPipeFld;
        public System.Windows.Forms.Label lblPipeFld;
        public System.Windows.Forms.Button cmdDistance;
        public System.Windows.Forms.TextBox txtDistance;
        public System.Windows.Forms.Label lblSearchDistance;
        public System.Windows.Forms.ComboBox cmbPolyJID;
        public System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox FramePolygon;
        public System.Windows.Forms.ComboBox cmbMeterID;
        public System.Windows.Forms.Label label1;
        public System.Windows.Forms.ComboBox cmbUsagePolyLayer;
        public System.Windows.Forms.Label lblUsagePolyFld;
        public System.Windows.Forms.ComboBox cmbUsagePolyFld;
        private System.Windows.Forms.RadioButton radPolygonUsage;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radMeterUsage;
        private System.Windows.Forms.HelpProvider helpProvider1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDemandMapping));
            this.Frame2 = new System.Windows.Forms.GroupBox();
            this._optDemandSource_5 = new System.Windows.Forms.RadioButton();
            this.imgMethod = new System.Windows.Forms.PictureBox();
            this._optDemandSource_4 = new System.Windows.Forms.RadioButton();
            this._optDemandSource_6 = new System.Windows.Forms.RadioButton();
            this._optDemandSource_3 = new System.Windows.Forms.RadioButton();
            this._optDemandSource_2 = new System.Windows.Forms.RadioButton();
            this.frmMeter = new System.Windows.Forms.GroupBox();
            this.cmbMeterID = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cmdPurgePipeIDs = new System.Windows.Forms.Button();
            this.cmdNewPipeField = new System.Windows.Forms.Button();
            this.cmbPipeFld = new System.Windows.Forms.ComboBox();
            this.cmdPurgeJntIDs = new System.Windows.Forms.Button();
            this.cmdNewJntField = new System.Windows.Forms.Button();
            this.cmbMeterLayer = new System.Windows.Forms.ComboBox();
            this.cmbJntFld = new System.Windows.Forms.ComboBox();
            this.lblPipeFld = new System.Windows.Forms.Label();
            this.lblMeterLayer = new System.Windows.Forms.Label();
            this.lblJntFld = new System.Windows.Forms.Label();
            this.cmbUsageFld = new System.Windows.Forms.ComboBox();
            this.chkDomain = new System.Windows.Forms.CheckBox();
            this.cmbPrimaryLayer = new System.Windows.Forms.ComboBox();
            this.lblPrimaryLayer = new System.Windows.Forms.Label();
            this.btnRun = new System.Windows.Forms.Button();
            this.cmdClose = new System.Windows.Forms.Button();
            this.ImgLstMethod = new System.Windows.Forms.ImageList(this.components);
            this.cmdDistance = new System.Windows.Forms.Button();
            this.txtDistance = new System.Windows.Forms.TextBox();
            this.lblSearchDistance = new System.Windows.Forms.Label();
            this.cmbPolyJID = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.FramePolygon = new System.Windows.Forms.GroupBox();
            this.cmbUsagePolyLayer = new System.Windows.Forms.ComboBox();
            this.lblUsagePolyFld = new System.Windows.Forms.Label();
            this.cmbUsagePolyFld = new System.Windows.Forms.ComboBox();
            this.radPolygonUsage = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radMeterUsage = new System.Windows.Forms.RadioButton();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.Frame2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgMethod)).BeginInit();
            this.frmMeter.SuspendLayout();
            this.FramePolygon.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Frame2
            // 
            this.Frame2.BackColor = System.Drawing.SystemColors.Control;
            this.Frame2.Controls.Add(this._optDemandSource_5);
            this.Frame2.Controls.Add(this.imgMethod);
            this.Frame2.Controls.Add(this._optDemandSource_4);
            this.Frame2.Controls.Add(this._optDemandSource_6);
            this.Frame2.Controls.Add(this._optDemandSource_3);
            this.Frame2.Controls.Add(this._optDemandSource_2);
            this.Frame2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.Frame2, "Frame2");
            this.Frame2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame2.Name = "Frame2";
            this.Frame2.TabStop = false;
            // 
            // _optDemandSource_5
            // 
            this._optDemandSource_5.BackColor = System.Drawing.SystemColors.Control;
            this._optDemandSource_5.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this._optDemandSource_5, "_optDemandSource_5");
            this._optDemandSource_5.ForeColor = System.Drawing.SystemColors.ControlText;
            this._optDemandSource_5.Name = "_optDemandSource_5";
            this._optDemandSource_5.TabStop = true;
            this._optDemandSource_5.UseVisualStyleBackColor = false;
            this._optDemandSource_5.CheckedChanged += new System.EventHandler(this.optDemandSource_CheckedChanged);
            // 
            // imgMethod
            // 
            this.imgMethod.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.imgMethod, "imgMethod");
            this.imgMethod.Name = "imgMethod";
            this.imgMethod.TabStop = false;
            // 
            // _optDemandSource_4
            // 
            this._optDemandSource_4.BackColor = System.Drawing.SystemColors.Control;
            this._optDemandSource_4.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this._optDemandSource_4, "_optDemandSource_4");
            this._optDemandSource_4.ForeColor = System.Drawing.SystemColors.ControlText;
            this._optDemandSource_4.Name = "_optDemandSource_4";
            this._optDemandSource_4.TabStop = true;
            this._optDemandSource_4.UseVisualStyleBackColor = false;
            this._optDemandSource_4.CheckedChanged += new System.EventHandler(this.optDemandSource_CheckedChanged);
            // 
            // _optDemandSource_6
            // 
            this._optDemandSource_6.BackColor = System.Drawing.SystemColors.Control;
            this._optDemandSource_6.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this._optDemandSource_6, "_optDemandSource_6");
            this._optDemandSource_6.ForeColor = System.Drawing.SystemColors.ControlText;
            this._optDemandSource_6.Name = "_optDemandSource_6";
            this._optDemandSource_6.TabStop = true;
            this._optDemandSource_6.UseVisualStyleBackColor = false;
            this._optDemandSource_6.CheckedChanged += new System.EventHandler(this.optDemandSource_CheckedChanged);
            // 
            // _optDemandSource_3
            // 
            this._optDemandSource_3.BackColor = System.Drawing.SystemColors.Control;
            this._optDemandSource_3.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this._optDemandSource_3, "_optDemandSource_3");
            this._optDemandSource_3.ForeColor = System.Drawing.SystemColors.ControlText;
            this._optDemandSource_3.Name = "_optDemandSource_3";
            this._optDemandSource_3.TabStop = true;
            this._optDemandSource_3.UseVisualStyleBackColor = false;
            this._optDemandSource_3.CheckedChanged += new System.EventHandler(this.optDemandSource_CheckedChanged);
            // 
            // _optDemandSource_2
            // 
            this._optDemandSource_2.BackColor = System.Drawing.SystemColors.Control;
            this._optDemandSource_2.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this._optDemandSource_2, "_optDemandSource_2");
            this._optDemandSource_2.ForeColor = System.Drawing.SystemColors.ControlText;
            this._optDemandSource_2.Name = "_optDemandSource_2";
            this._optDemandSource_2.TabStop = true;
            this._optDemandSource_2.UseVisualStyleBackColor = false;
            this._optDemandSource_2.CheckedChanged += new System.EventHandler(this.optDemandSource_CheckedChanged);
            // 
            // frmMeter
            // 
            this.frmMeter.BackColor = System.Drawing.SystemColors.Control;
            this.frmMeter.Controls.Add(this.cmbMeterID);
            this.frmMeter.Controls.Add(this.label1);
            this.frmMeter.Controls.Add(this.cmdPurgePipeIDs);
            this.frmMeter.Controls.Add(this.cmdNewPipeField);
            this.frmMeter.Controls.Add(this.cmbPipeFld);
            this.frmMeter.Controls.Add(this.cmdPurgeJntIDs);
            this.frmMeter.Controls.Add(this.cmdNewJntField);
            this.frmMeter.Controls.Add(this.cmbMeterLayer);
            this.frmMeter.Controls.Add(this.cmbJntFld);
            this.frmMeter.Controls.Add(this.lblPipeFld);
            this.frmMeter.Controls.Add(this.lblMeterLayer);
            this.frmMeter.Controls.Add(this.lblJntFld);
            this.frmMeter.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.frmMeter, "frmMeter");
            this.frmMeter.ForeColor = System.Drawing.SystemColors.ControlText;
            this.frmMeter.Name = "frmMeter";
            this.frmMeter.TabStop = false;
            // 
            // cmbMeterID
            // 
            this.cmbMeterID.BackColor = System.Drawing.SystemColors.Window;
            this.cmbMeterID.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmbMeterID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbMeterID, "cmbMeterID");
            this.cmbMeterID.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbMeterID.Name = "cmbMeterID";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Name = "label1";
            // 
            // cmdPurgePipeIDs
            // 
            this.cmdPurgePipeIDs.BackColor = System.Drawing.SystemColors.Control;
            this.cmdPurgePipeIDs.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdPurgePipeIDs, "cmdPurgePipeIDs");
            this.cmdPurgePipeIDs.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdPurgePipeIDs.Name = "cmdPurgePipeIDs";
            this.cmdPurgePipeIDs.UseVisualStyleBackColor = false;
            this.cmdPurgePipeIDs.Click += new System.EventHandler(this.cmdPurgePipeIDs_Click);
            // 
            // cmdNewPipeField
            // 
            this.cmdNewPipeField.BackColor = System.Drawing.SystemColors.Control;
            this.cmdNewPipeField.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdNewPipeField, "cmdNewPipeField");
            this.cmdNewPipeField.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdNewPipeField.Name = "cmdNewPipeField";
            this.cmdNewPipeField.UseVisualStyleBackColor = false;
            this.cmdNewPipeField.Click += new System.EventHandler(this.cmdNewPipeField_Click);
            // 
            // cmbPipeFld
            // 
            this.cmbPipeFld.BackColor = System.Drawing.SystemColors.Window;
            this.cmbPipeFld.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmbPipeFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbPipeFld, "cmbPipeFld");
            this.cmbPipeFld.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbPipeFld.Name = "cmbPipeFld";
            // 
            // cmdPurgeJntIDs
            // 
            this.cmdPurgeJntIDs.BackColor = System.Drawing.SystemColors.Control;
            this.cmdPurgeJntIDs.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdPurgeJntIDs, "cmdPurgeJntIDs");
            this.cmdPurgeJntIDs.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdPurgeJntIDs.Name = "cmdPurgeJntIDs";
            this.cmdPurgeJntIDs.UseVisualStyleBackColor = false;
            this.cmdPurgeJntIDs.Click += new System.EventHandler(this.cmdPurgeJntIDs_Click);
            // 
            // cmdNewJntField
            // 
            this.cmdNewJntField.BackColor = System.Drawing.SystemColors.Control;
            this.cmdNewJntField.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdNewJntField, "cmdNewJntField");
            this.cmdNewJntField.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdNewJntField.Name = "cmdNewJntField";
            this.cmdNewJntField.UseVisualStyleBackColor = false;
            this.cmdNewJntField.Click += new System.EventHandler(this.cmdNewJntField_Click);
            // 
            // cmbMeterLayer
            // 
            this.cmbMeterLayer.BackColor = System.Drawing.SystemColors.Window;
            this.cmbMeterLayer.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmbMeterLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbMeterLayer, "cmbMeterLayer");
            this.cmbMeterLayer.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbMeterLayer.Name = "cmbMeterLayer";
            this.cmbMeterLayer.SelectedIndexChanged += new System.EventHandler(this.cmbMeterLayer_SelectedIndexChanged);
            // 
            // cmbJntFld
            // 
            this.cmbJntFld.BackColor = System.Drawing.SystemColors.Window;
            this.cmbJntFld.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmbJntFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbJntFld, "cmbJntFld");
            this.cmbJntFld.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbJntFld.Name = "cmbJntFld";
            // 
            // lblPipeFld
            // 
            this.lblPipeFld.BackColor = System.Drawing.SystemColors.Control;
            this.lblPipeFld.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.lblPipeFld, "lblPipeFld");
            this.lblPipeFld.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPipeFld.Name = "lblPipeFld";
            // 
            // lblMeterLayer
            // 
            this.lblMeterLayer.BackColor = System.Drawing.SystemColors.Control;
            this.lblMeterLayer.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.lblMeterLayer, "lblMeterLayer");
            this.lblMeterLayer.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblMeterLayer.Name = "lblMeterLayer";
            // 
            // lblJntFld
            // 
            this.lblJntFld.BackColor = System.Drawing.SystemColors.Control;
            this.lblJntFld.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.lblJntFld, "lblJntFld");
            this.lblJntFld.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblJntFld.Name = "lblJntFld";
            // 
            // cmbUsageFld
            // 
            this.cmbUsageFld.BackColor = System.Drawing.SystemColors.Window;
            this.cmbUsageFld.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmbUsageFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbUsageFld, "cmbUsageFld");
            this.cmbUsageFld.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbUsageFld.Name = "cmbUsageFld";
            this.cmbUsageFld.SelectedIndexChanged += new System.EventHandler(this.cmbUsageFld_SelectedIndexChanged);
            // 
            // chkDomain
            // 
            this.chkDomain.BackColor = System.Drawing.SystemColors.Control;
            this.chkDomain.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.chkDomain, "chkDomain");
            this.chkDomain.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkDomain.Name = "chkDomain";
            this.chkDomain.UseVisualStyleBackColor = false;
            // 
            // cmbPrimaryLayer
            // 
            this.cmbPrimaryLayer.BackColor = System.Drawing.SystemColors.Window;
            this.cmbPrimaryLayer.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmbPrimaryLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbPrimaryLayer, "cmbPrimaryLayer");
            this.cmbPrimaryLayer.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbPrimaryLayer.Name = "cmbPrimaryLayer";
            this.cmbPrimaryLayer.SelectedIndexChanged += new System.EventHandler(this.cmbPrimaryLayer_SelectedIndexChanged);
            // 
            // lblPrimaryLayer
            // 
            this.lblPrimaryLayer.BackColor = System.Drawing.SystemColors.Control;
            this.lblPrimaryLayer.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.lblPrimaryLayer, "lblPrimaryLayer");
            this.lblPrimaryLayer.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPrimaryLayer.Name = "lblPrimaryLayer";
            // 
            // btnRun
            // 
            resources.ApplyResources(this.btnRun, "btnRun");
            this.btnRun.Name = "btnRun";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // cmdClose
            // 
            resources.ApplyResources(this.cmdClose, "cmdClose");
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // ImgLstMethod
            // 
            this.ImgLstMethod.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImgLstMethod.ImageStream")));
            this.ImgLstMethod.TransparentColor = System.Drawing.Color.FromArgb(192, 192, 192);
            this.ImgLstMethod.Images.SetKeyName(0, "");
            this.ImgLstMethod.Images.SetKeyName(1, "");
            this.ImgLstMethod.Images.SetKeyName(2, "");
            this.ImgLstMethod.Images.SetKeyName(3, "");
            this.ImgLstMethod.Images.SetKeyName(4, "");
            this.ImgLstMethod.Images.SetKeyName(5, "");
            this.ImgLstMethod.Images.SetKeyName(6, "");
            // 
            // cmdDistance
            // 
            this.cmdDistance.BackColor = System.Drawing.SystemColors.Control;
            this.cmdDistance.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdDistance, "cmdDistance");
            this.cmdDistance.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdDistance.Name = "cmdDistance";
            this.cmdDistance.UseVisualStyleBackColor = false;
            this.cmdDistance.Click += new System.EventHandler(this.cmdDistance_Click);
            // 
            // txtDistance
            // 
            this.txtDistance.AcceptsReturn = true;
            this.txtDistance.BackColor = System.Drawing.SystemColors.Window;
            this.txtDistance.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtDistance, "txtDistance");
            this.txtDistance.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtDistance.Name = "txtDistance";
            // 
            // lblSearchDistance
            // 
            this.lblSearchDistance.BackColor = System.Drawing.SystemColors.Control;
            this.lblSearchDistance.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.lblSearchDistance, "lblSearchDistance");
            this.lblSearchDistance.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSearchDistance.Name = "lblSearchDistance";
            // 
            // cmbPolyJID
            // 
            this.cmbPolyJID.BackColor = System.Drawing.SystemColors.Window;
            this.cmbPolyJID.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmbPolyJID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbPolyJID, "cmbPolyJID");
            this.cmbPolyJID.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbPolyJID.Name = "cmbPolyJID";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.SystemColors.Control;
            this.label2.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label2.Name = "label2";
            // 
            // FramePolygon
            // 
            this.FramePolygon.Controls.Add(this.cmbPrimaryLayer);
            this.FramePolygon.Controls.Add(this.cmbPolyJID);
            this.FramePolygon.Controls.Add(this.lblPrimaryLayer);
            this.FramePolygon.Controls.Add(this.label2);
            resources.ApplyResources(this.FramePolygon, "FramePolygon");
            this.FramePolygon.Name = "FramePolygon";
            this.FramePolygon.TabStop = false;
            // 
            // cmbUsagePolyLayer
            // 
            this.cmbUsagePolyLayer.BackColor = System.Drawing.SystemColors.Window;
            this.cmbUsagePolyLayer.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmbUsagePolyLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbUsagePolyLayer, "cmbUsagePolyLayer");
            this.cmbUsagePolyLayer.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbUsagePolyLayer.Name = "cmbUsagePolyLayer";
            this.cmbUsagePolyLayer.SelectedIndexChanged += new System.EventHandler(this.cmbUsagePolyLayer_SelectedIndexChanged);
            // 
            // lblUsagePolyFld
            // 
            this.lblUsagePolyFld.BackColor = System.Drawing.SystemColors.Control;
            this.lblUsagePolyFld.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.lblUsagePolyFld, "lblUsagePolyFld");
            this.lblUsagePolyFld.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblUsagePolyFld.Name = "lblUsagePolyFld";
            // 
            // cmbUsagePolyFld
            // 
            this.cmbUsagePolyFld.BackColor = System.Drawing.SystemColors.Window;
            this.cmbUsagePolyFld.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmbUsagePolyFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbUsagePolyFld, "cmbUsagePolyFld");
            this.cmbUsagePolyFld.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbUsagePolyFld.Name = "cmbUsagePolyFld";
            // 
            // radPolygonUsage
            // 
            resources.ApplyResources(this.radPolygonUsage, "radPolygonUsage");
            this.radPolygonUsage.Name = "radPolygonUsage";
            this.radPolygonUsage.TabStop = true;
            this.radPolygonUsage.UseVisualStyleBackColor = true;
            this.radPolygonUsage.CheckedChanged += new System.EventHandler(this.radPolygonUsage_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radMeterUsage);
            this.groupBox1.Controls.Add(this.radPolygonUsage);
            this.groupBox1.Controls.Add(this.cmbUsageFld);
            this.groupBox1.Controls.Add(this.cmbUsagePolyFld);
            this.groupBox1.Controls.Add(this.lblUsagePolyFld);
            this.groupBox1.Controls.Add(this.cmbUsagePolyLayer);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // radMeterUsage
            // 
            resources.ApplyResources(this.radMeterUsage, "radMeterUsage");
            this.radMeterUsage.Name = "radMeterUsage";
            this.radMeterUsage.TabStop = true;
            this.radMeterUsage.UseVisualStyleBackColor = true;
            this.radMeterUsage.CheckedChanged += new System.EventHandler(this.radMeterUsage_CheckedChanged);
            // 
            // frmDemandMapping
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.FramePolygon);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.btnRun);
            this.Controls.Add(this.cmdDistance);
            this.Controls.Add(this.txtDistance);
            this.Controls.Add(this.lblSearchDistance);
            this.Controls.Add(this.chkDomain);
            this.Controls.Add(this.frmMeter);
            this.Controls.Add(this.Frame2);
            this.helpProvider1.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDemandMapping";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmDemandMapping_FormClosing);
            this.Load += new System.EventHandler(this.frmDemandMapping_Load);
            this.Resize += new System.EventHandler(this.frmDemandMapping_Resize);
            this.Frame2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgMethod)).EndInit();
            this.frmMeter.ResumeLayout(false);
            this.FramePolygon.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
