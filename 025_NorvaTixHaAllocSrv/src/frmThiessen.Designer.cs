#pragma warning disable
using System;
using System.Windows.Forms;

namespace NorvaTix.HaAllocSrv
{
    public partial class frmThiessen
    {
        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.CheckBox chkApplyDomain;
        public System.Windows.Forms.CheckBox chkJntID;
        public System.Windows.Forms.Button cmdShapefile;
        public System.Windows.Forms.TextBox txtFile;
        public System.Windows.Forms.RadioButton optBoundryConvex;
        public System.Windows.Forms.TextBox txtPercentage;
        public System.Windows.Forms.Button cmdPickBoundry;
        public System.Windows.Forms.RadioButton optBoundryUserPolygon;
        public System.Windows.Forms.RadioButton optBoundryBackLayer;
        public System.Windows.Forms.Button cmdSelectArea;
        public System.Windows.Forms.RadioButton optBoundryPolygonLayer;
        public System.Windows.Forms.ComboBox cmbPolyLayer;
        public System.Windows.Forms.Label Label2;
        public System.Windows.Forms.Panel Picture1;
        public System.Windows.Forms.GroupBox Frame1;
        public System.Windows.Forms.Button cmdOK;
        public System.Windows.Forms.Button cmdCancel;
        public System.Windows.Forms.Label Label1;
        private System.ComponentModel.IContainer components;

        [System.Diagnostics.DebuggerNonUserCode]
        public frmThiessen()
        {
            InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(Disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmThiessen));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkApplyDomain = new System.Windows.Forms.CheckBox();
            this.chkJntID = new System.Windows.Forms.CheckBox();
            this.cmdShapefile = new System.Windows.Forms.Button();
            this.txtFile = new System.Windows.Forms.TextBox();
            this.Frame1 = new System.Windows.Forms.GroupBox();
            this.Picture1 = new System.Windows.Forms.Panel();
            this.optBoundryConvex = new System.Windows.Forms.RadioButton();
            this.txtPercentage = new System.Windows.Forms.TextBox();
            this.cmdPickBoundry = new System.Windows.Forms.Button();
            this.optBoundryUserPolygon = new System.Windows.Forms.RadioButton();
            this.optBoundryBackLayer = new System.Windows.Forms.RadioButton();
            this.cmdSelectArea = new System.Windows.Forms.Button();
            this.optBoundryPolygonLayer = new System.Windows.Forms.RadioButton();
            this.cmbPolyLayer = new System.Windows.Forms.ComboBox();
            this.Label2 = new System.Windows.Forms.Label();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.Label1 = new System.Windows.Forms.Label();
            this.Frame1.SuspendLayout();
            this.Picture1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkApplyDomain
            // 
            this.chkApplyDomain.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.chkApplyDomain, "chkApplyDomain");
            this.chkApplyDomain.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkApplyDomain.Name = "chkApplyDomain";
            this.chkApplyDomain.UseVisualStyleBackColor = false;
            // 
            // chkJntID
            // 
            this.chkJntID.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.chkJntID, "chkJntID");
            this.chkJntID.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkJntID.Name = "chkJntID";
            this.chkJntID.UseVisualStyleBackColor = false;
            // 
            // cmdShapefile
            // 
            this.cmdShapefile.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdShapefile, "cmdShapefile");
            this.cmdShapefile.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdShapefile.Name = "cmdShapefile";
            this.cmdShapefile.UseVisualStyleBackColor = false;
            this.cmdShapefile.Click += new System.EventHandler(this.cmdShapefile_Click);
            // 
            // txtFile
            // 
            this.txtFile.AcceptsReturn = true;
            this.txtFile.BackColor = System.Drawing.SystemColors.Window;
            this.txtFile.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtFile, "txtFile");
            this.txtFile.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtFile.Name = "txtFile";
            // 
            // Frame1
            // 
            this.Frame1.BackColor = System.Drawing.SystemColors.Control;
            this.Frame1.Controls.Add(this.Picture1);
            this.Frame1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.Frame1, "Frame1");
            this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame1.Name = "Frame1";
            this.Frame1.TabStop = false;
            // 
            // Picture1
            // 
            this.Picture1.BackColor = System.Drawing.SystemColors.Control;
            this.Picture1.Controls.Add(this.optBoundryConvex);
            this.Picture1.Controls.Add(this.txtPercentage);
            this.Picture1.Controls.Add(this.cmdPickBoundry);
            this.Picture1.Controls.Add(this.optBoundryUserPolygon);
            this.Picture1.Controls.Add(this.optBoundryBackLayer);
            this.Picture1.Controls.Add(this.cmdSelectArea);
            this.Picture1.Controls.Add(this.optBoundryPolygonLayer);
            this.Picture1.Controls.Add(this.cmbPolyLayer);
            this.Picture1.Controls.Add(this.Label2);
            resources.ApplyResources(this.Picture1, "Picture1");
            this.Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Picture1.Name = "Picture1";
            this.Picture1.TabStop = true;
            // 
            // optBoundryConvex
            // 
            this.optBoundryConvex.BackColor = System.Drawing.SystemColors.Control;
            this.optBoundryConvex.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optBoundryConvex, "optBoundryConvex");
            this.optBoundryConvex.Name = "optBoundryConvex";
            this.optBoundryConvex.TabStop = true;
            this.optBoundryConvex.Tag = 0;
            this.optBoundryConvex.UseVisualStyleBackColor = false;
            this.optBoundryConvex.CheckedChanged += new System.EventHandler(this.optBoundry_CheckedChanged);
            // 
            // txtPercentage
            // 
            this.txtPercentage.AcceptsReturn = true;
            this.txtPercentage.BackColor = System.Drawing.SystemColors.Window;
            this.txtPercentage.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtPercentage, "txtPercentage");
            this.txtPercentage.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtPercentage.Name = "txtPercentage";
            // 
            // cmdPickBoundry
            // 
            this.cmdPickBoundry.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdPickBoundry, "cmdPickBoundry");
            this.cmdPickBoundry.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdPickBoundry.Name = "cmdPickBoundry";
            this.cmdPickBoundry.UseVisualStyleBackColor = false;
            this.cmdPickBoundry.Click += new System.EventHandler(this.cmdPickBoundry_Click);
            // 
            // optBoundryUserPolygon
            // 
            this.optBoundryUserPolygon.BackColor = System.Drawing.SystemColors.Control;
            this.optBoundryUserPolygon.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optBoundryUserPolygon, "optBoundryUserPolygon");
            this.optBoundryUserPolygon.Name = "optBoundryUserPolygon";
            this.optBoundryUserPolygon.TabStop = true;
            this.optBoundryUserPolygon.Tag = 1;
            this.optBoundryUserPolygon.UseVisualStyleBackColor = false;
            this.optBoundryUserPolygon.CheckedChanged += new System.EventHandler(this.optBoundry_CheckedChanged);
            // 
            // optBoundryBackLayer
            // 
            this.optBoundryBackLayer.BackColor = System.Drawing.SystemColors.Control;
            this.optBoundryBackLayer.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optBoundryBackLayer, "optBoundryBackLayer");
            this.optBoundryBackLayer.Name = "optBoundryBackLayer";
            this.optBoundryBackLayer.TabStop = true;
            this.optBoundryBackLayer.Tag = 2;
            this.optBoundryBackLayer.UseVisualStyleBackColor = false;
            this.optBoundryBackLayer.CheckedChanged += new System.EventHandler(this.optBoundry_CheckedChanged);
            // 
            // cmdSelectArea
            // 
            this.cmdSelectArea.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdSelectArea, "cmdSelectArea");
            this.cmdSelectArea.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdSelectArea.Name = "cmdSelectArea";
            this.cmdSelectArea.UseVisualStyleBackColor = false;
            this.cmdSelectArea.Click += new System.EventHandler(this.cmdSelectArea_Click);
            // 
            // optBoundryPolygonLayer
            // 
            this.optBoundryPolygonLayer.BackColor = System.Drawing.SystemColors.Control;
            this.optBoundryPolygonLayer.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optBoundryPolygonLayer, "optBoundryPolygonLayer");
            this.optBoundryPolygonLayer.Name = "optBoundryPolygonLayer";
            this.optBoundryPolygonLayer.TabStop = true;
            this.optBoundryPolygonLayer.Tag = 3;
            this.optBoundryPolygonLayer.UseVisualStyleBackColor = false;
            this.optBoundryPolygonLayer.CheckedChanged += new System.EventHandler(this.optBoundry_CheckedChanged);
            // 
            // cmbPolyLayer
            // 
            this.cmbPolyLayer.BackColor = System.Drawing.SystemColors.Window;
            this.cmbPolyLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbPolyLayer, "cmbPolyLayer");
            this.cmbPolyLayer.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbPolyLayer.Name = "cmbPolyLayer";
            this.cmbPolyLayer.SelectedIndexChanged += new System.EventHandler(this.cmbPolyLayer_SelectedIndexChanged);
            // 
            // Label2
            // 
            this.Label2.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label2, "Label2");
            this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label2.Name = "Label2";
            // 
            // cmdOK
            // 
            this.cmdOK.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.UseVisualStyleBackColor = false;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.BackColor = System.Drawing.SystemColors.Control;
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.UseVisualStyleBackColor = false;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // Label1
            // 
            this.Label1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label1, "Label1");
            this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label1.Name = "Label1";
            // 
            // frmThiessen
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.chkApplyDomain);
            this.Controls.Add(this.chkJntID);
            this.Controls.Add(this.cmdShapefile);
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.Frame1);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.Label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmThiessen";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmThiessen_FormClosed);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmThiessen_KeyUp);
            this.Frame1.ResumeLayout(false);
            this.Picture1.ResumeLayout(false);
            this.Picture1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
