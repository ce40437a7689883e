using System.Collections.Generic;
using System.Windows.Forms;
using Obvebex.DataAccess;
using Microsoft.VisualBasic.CompilerServices;

namespace NorvaTix.HaAllocSrv
{
    [DesignerGenerated]
    public partial class frmAddOnAllocate : Form
    {
        private XDBTable[] m_oTable = new XDBTable[2];
        private CHaAllocInfo m_oAllocInfo;
        public string m_sActiveLyr;
        public bool m_bClosestPipeAbout;

        public List<FarPoint.Win.Spread.FpSpread> spd;
        public List<RadioButton> optDemandSource;
        int nUsageFld;

        [System.Diagnostics.DebuggerNonUserCode]
        public frmAddOnAllocate()
        {
            InitializeComponent();
            // Close saves, then closes the form itself: with a DialogResult (which the cancel button
            // is given) Mono closes the form, releasing its tables, before the Click handler saves.
            cmdClose.DialogResult = DialogResult.None;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddOnAllocate));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ssTab = new System.Windows.Forms.TabControl();
            this._ssTab_TabPage0 = new System.Windows.Forms.TabPage();
            this.lblMeterAssign = new System.Windows.Forms.Label();
            this.chkDomain = new System.Windows.Forms.CheckBox();
            this.frmPolygon = new System.Windows.Forms.GroupBox();
            this.cmbPopulation = new System.Windows.Forms.ComboBox();
            this.cmbBuildoutFld = new System.Windows.Forms.ComboBox();
            this.cmbSecondaryLayer = new System.Windows.Forms.ComboBox();
            this.cmbPrimaryLayer = new System.Windows.Forms.ComboBox();
            this.cmbIntersectedLayer = new System.Windows.Forms.ComboBox();
            this.lblPopulation = new System.Windows.Forms.Label();
            this.lblBuildoutFld = new System.Windows.Forms.Label();
            this.lblSecondaryLayer = new System.Windows.Forms.Label();
            this.lblPrimaryLayer = new System.Windows.Forms.Label();
            this.lblIntersectedLayer = new System.Windows.Forms.Label();
            this.frmMeter = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cmdLatreralDistance = new System.Windows.Forms.Button();
            this.chkConsiderLateral = new System.Windows.Forms.CheckBox();
            this.txtLateralDistance = new System.Windows.Forms.TextBox();
            this.cmdPurgePipeIDs = new System.Windows.Forms.Button();
            this.cmdNewPipeField = new System.Windows.Forms.Button();
            this.cmbPipeFld = new System.Windows.Forms.ComboBox();
            this.cmdPurgeJntIDs = new System.Windows.Forms.Button();
            this.cmdNewJntField = new System.Windows.Forms.Button();
            this.cmbLateralLayer = new System.Windows.Forms.ComboBox();
            this.cmbDmdFld = new System.Windows.Forms.ComboBox();
            this.cmbUsageFld = new System.Windows.Forms.ComboBox();
            this.cmbMeterLayer = new System.Windows.Forms.ComboBox();
            this.cmbJntFld = new System.Windows.Forms.ComboBox();
            this.lblPipeFld = new System.Windows.Forms.Label();
            this.lblDmdFld = new System.Windows.Forms.Label();
            this.lblUsageFld = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblMeterLayer = new System.Windows.Forms.Label();
            this.lblJntFld = new System.Windows.Forms.Label();
            this.Frame2 = new System.Windows.Forms.GroupBox();
            this._optDemandSource_5 = new System.Windows.Forms.RadioButton();
            this.imgMethod = new System.Windows.Forms.PictureBox();
            this._optDemandSource_0 = new System.Windows.Forms.RadioButton();
            this._optDemandSource_4 = new System.Windows.Forms.RadioButton();
            this._optDemandSource_6 = new System.Windows.Forms.RadioButton();
            this._optDemandSource_1 = new System.Windows.Forms.RadioButton();
            this._optDemandSource_3 = new System.Windows.Forms.RadioButton();
            this._optDemandSource_2 = new System.Windows.Forms.RadioButton();
            this.cmbMeterAssign = new System.Windows.Forms.ComboBox();
            this.chkNodeDomain = new System.Windows.Forms.CheckBox();
            this.frmMeterPipeAssignment = new System.Windows.Forms.GroupBox();
            this.Picture2 = new System.Windows.Forms.Panel();
            this.optMeterPipeAssignmentSpatial = new System.Windows.Forms.RadioButton();
            this.optMeterPipeAssignmentLocal = new System.Windows.Forms.RadioButton();
            this.cmdDistance = new System.Windows.Forms.Button();
            this.txtDistance = new System.Windows.Forms.TextBox();
            this.lblSearchDistance = new System.Windows.Forms.Label();
            this._ssTab_TabPage1 = new System.Windows.Forms.TabPage();
            this.Frame1 = new System.Windows.Forms.GroupBox();
            this.cmbAllocationBasis = new System.Windows.Forms.ComboBox();
            this.Label4 = new System.Windows.Forms.Label();
            this.spd2 = new FarPoint.Win.Spread.FpSpread((FarPoint.Win.Spread.LegacyBehaviors)29);
            this.spd2_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.spd1 = new FarPoint.Win.Spread.FpSpread((FarPoint.Win.Spread.LegacyBehaviors)29);
            this.spd1_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.cmbDefaultDmdFld1 = new System.Windows.Forms.ComboBox();
            this.txtDefaultDuty = new System.Windows.Forms.TextBox();
            this.cmbDefaultDmdFld0 = new System.Windows.Forms.ComboBox();
            this.tbar = new System.Windows.Forms.ToolStrip();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.Append = new System.Windows.Forms.ToolStripButton();
            this.Insert = new System.Windows.Forms.ToolStripButton();
            this.SetRow = new System.Windows.Forms.ToolStripButton();
            this.Delete = new System.Windows.Forms.ToolStripButton();
            this.BlockEdit = new System.Windows.Forms.ToolStripButton();
            this._tbar_Button6 = new System.Windows.Forms.ToolStripSeparator();
            this.Ascending = new System.Windows.Forms.ToolStripButton();
            this.Descending = new System.Windows.Forms.ToolStripButton();
            this._tbar_Button9 = new System.Windows.Forms.ToolStripSeparator();
            this.LoadButton = new System.Windows.Forms.ToolStripButton();
            this.Save = new System.Windows.Forms.ToolStripButton();
            this._tbar_Button12 = new System.Windows.Forms.ToolStripSeparator();
            this.CheckUT = new System.Windows.Forms.ToolStripButton();
            this.UsageCalculate = new System.Windows.Forms.ToolStripButton();
            this._tbar_Button15 = new System.Windows.Forms.ToolStripSeparator();
            this.EditPattern = new System.Windows.Forms.ToolStripButton();
            this.lblDefaultDmdFld1 = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.lblDefaultDmdFld0 = new System.Windows.Forms.Label();
            this.ImgLstMethod = new System.Windows.Forms.ImageList(this.components);
            this.cmdOptions = new System.Windows.Forms.Button();
            this.cmdClose = new System.Windows.Forms.Button();
            this.cmdAllocateDmd = new System.Windows.Forms.Button();
            this.Label2 = new System.Windows.Forms.Label();
            this.txtScalingFactor = new System.Windows.Forms.TextBox();
            this.vScrollScalingFactor = new System.Windows.Forms.VScrollBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ssTab.SuspendLayout();
            this._ssTab_TabPage0.SuspendLayout();
            this.frmPolygon.SuspendLayout();
            this.frmMeter.SuspendLayout();
            this.Frame2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgMethod)).BeginInit();
            this.frmMeterPipeAssignment.SuspendLayout();
            this.Picture2.SuspendLayout();
            this._ssTab_TabPage1.SuspendLayout();
            this.Frame1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spd2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spd2_Sheet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spd1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spd1_Sheet1)).BeginInit();
            this.tbar.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ssTab
            // 
            this.ssTab.Controls.Add(this._ssTab_TabPage0);
            this.ssTab.Controls.Add(this._ssTab_TabPage1);
            resources.ApplyResources(this.ssTab, "ssTab");
            this.ssTab.Name = "ssTab";
            this.ssTab.SelectedIndex = 0;
            this.ssTab.SelectedIndexChanged += new System.EventHandler(this.ssTab_SelectedIndexChanged);
            // 
            // _ssTab_TabPage0
            // 
            this._ssTab_TabPage0.Controls.Add(this.lblMeterAssign);
            this._ssTab_TabPage0.Controls.Add(this.chkDomain);
            this._ssTab_TabPage0.Controls.Add(this.frmPolygon);
            this._ssTab_TabPage0.Controls.Add(this.frmMeter);
            this._ssTab_TabPage0.Controls.Add(this.Frame2);
            this._ssTab_TabPage0.Controls.Add(this.cmbMeterAssign);
            this._ssTab_TabPage0.Controls.Add(this.chkNodeDomain);
            this._ssTab_TabPage0.Controls.Add(this.frmMeterPipeAssignment);
            resources.ApplyResources(this._ssTab_TabPage0, "_ssTab_TabPage0");
            this._ssTab_TabPage0.Name = "_ssTab_TabPage0";
            // 
            // lblMeterAssign
            // 
            this.lblMeterAssign.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblMeterAssign, "lblMeterAssign");
            this.lblMeterAssign.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblMeterAssign.Name = "lblMeterAssign";
            // 
            // chkDomain
            // 
            this.chkDomain.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.chkDomain, "chkDomain");
            this.chkDomain.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkDomain.Name = "chkDomain";
            this.chkDomain.UseVisualStyleBackColor = false;
            // 
            // frmPolygon
            // 
            resources.ApplyResources(this.frmPolygon, "frmPolygon");
            this.frmPolygon.BackColor = System.Drawing.SystemColors.Control;
            this.frmPolygon.Controls.Add(this.cmbPopulation);
            this.frmPolygon.Controls.Add(this.cmbBuildoutFld);
            this.frmPolygon.Controls.Add(this.cmbSecondaryLayer);
            this.frmPolygon.Controls.Add(this.cmbPrimaryLayer);
            this.frmPolygon.Controls.Add(this.cmbIntersectedLayer);
            this.frmPolygon.Controls.Add(this.lblPopulation);
            this.frmPolygon.Controls.Add(this.lblBuildoutFld);
            this.frmPolygon.Controls.Add(this.lblSecondaryLayer);
            this.frmPolygon.Controls.Add(this.lblPrimaryLayer);
            this.frmPolygon.Controls.Add(this.lblIntersectedLayer);
            this.frmPolygon.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.frmPolygon.ForeColor = System.Drawing.SystemColors.ControlText;
            this.frmPolygon.Name = "frmPolygon";
            this.frmPolygon.TabStop = false;
            // 
            // cmbPopulation
            // 
            resources.ApplyResources(this.cmbPopulation, "cmbPopulation");
            this.cmbPopulation.BackColor = System.Drawing.SystemColors.Window;
            this.cmbPopulation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPopulation.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbPopulation.Name = "cmbPopulation";
            // 
            // cmbBuildoutFld
            // 
            this.cmbBuildoutFld.BackColor = System.Drawing.SystemColors.Window;
            this.cmbBuildoutFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbBuildoutFld, "cmbBuildoutFld");
            this.cmbBuildoutFld.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbBuildoutFld.Name = "cmbBuildoutFld";
            // 
            // cmbSecondaryLayer
            // 
            resources.ApplyResources(this.cmbSecondaryLayer, "cmbSecondaryLayer");
            this.cmbSecondaryLayer.BackColor = System.Drawing.SystemColors.Window;
            this.cmbSecondaryLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSecondaryLayer.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbSecondaryLayer.Name = "cmbSecondaryLayer";
            this.cmbSecondaryLayer.SelectedIndexChanged += new System.EventHandler(this.cmbSecondaryLayer_SelectedIndexChanged);
            // 
            // cmbPrimaryLayer
            // 
            resources.ApplyResources(this.cmbPrimaryLayer, "cmbPrimaryLayer");
            this.cmbPrimaryLayer.BackColor = System.Drawing.SystemColors.Window;
            this.cmbPrimaryLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrimaryLayer.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbPrimaryLayer.Name = "cmbPrimaryLayer";
            this.cmbPrimaryLayer.SelectedIndexChanged += new System.EventHandler(this.cmbPrimaryLayer_SelectedIndexChanged);
            // 
            // cmbIntersectedLayer
            // 
            resources.ApplyResources(this.cmbIntersectedLayer, "cmbIntersectedLayer");
            this.cmbIntersectedLayer.BackColor = System.Drawing.SystemColors.Window;
            this.cmbIntersectedLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbIntersectedLayer.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbIntersectedLayer.Name = "cmbIntersectedLayer";
            this.cmbIntersectedLayer.SelectedIndexChanged += new System.EventHandler(this.cmbIntersectedLayer_SelectedIndexChanged);
            // 
            // lblPopulation
            // 
            this.lblPopulation.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblPopulation, "lblPopulation");
            this.lblPopulation.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPopulation.Name = "lblPopulation";
            // 
            // lblBuildoutFld
            // 
            this.lblBuildoutFld.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblBuildoutFld, "lblBuildoutFld");
            this.lblBuildoutFld.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblBuildoutFld.Name = "lblBuildoutFld";
            // 
            // lblSecondaryLayer
            // 
            this.lblSecondaryLayer.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblSecondaryLayer, "lblSecondaryLayer");
            this.lblSecondaryLayer.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSecondaryLayer.Name = "lblSecondaryLayer";
            // 
            // lblPrimaryLayer
            // 
            this.lblPrimaryLayer.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblPrimaryLayer, "lblPrimaryLayer");
            this.lblPrimaryLayer.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPrimaryLayer.Name = "lblPrimaryLayer";
            // 
            // lblIntersectedLayer
            // 
            this.lblIntersectedLayer.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblIntersectedLayer, "lblIntersectedLayer");
            this.lblIntersectedLayer.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblIntersectedLayer.Name = "lblIntersectedLayer";
            // 
            // frmMeter
            // 
            resources.ApplyResources(this.frmMeter, "frmMeter");
            this.frmMeter.BackColor = System.Drawing.SystemColors.Control;
            this.frmMeter.Controls.Add(this.label5);
            this.frmMeter.Controls.Add(this.cmdLatreralDistance);
            this.frmMeter.Controls.Add(this.chkConsiderLateral);
            this.frmMeter.Controls.Add(this.txtLateralDistance);
            this.frmMeter.Controls.Add(this.cmdPurgePipeIDs);
            this.frmMeter.Controls.Add(this.cmdNewPipeField);
            this.frmMeter.Controls.Add(this.cmbPipeFld);
            this.frmMeter.Controls.Add(this.cmdPurgeJntIDs);
            this.frmMeter.Controls.Add(this.cmdNewJntField);
            this.frmMeter.Controls.Add(this.cmbLateralLayer);
            this.frmMeter.Controls.Add(this.cmbDmdFld);
            this.frmMeter.Controls.Add(this.cmbUsageFld);
            this.frmMeter.Controls.Add(this.cmbMeterLayer);
            this.frmMeter.Controls.Add(this.cmbJntFld);
            this.frmMeter.Controls.Add(this.lblPipeFld);
            this.frmMeter.Controls.Add(this.lblDmdFld);
            this.frmMeter.Controls.Add(this.lblUsageFld);
            this.frmMeter.Controls.Add(this.label3);
            this.frmMeter.Controls.Add(this.lblMeterLayer);
            this.frmMeter.Controls.Add(this.lblJntFld);
            this.frmMeter.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.frmMeter.ForeColor = System.Drawing.SystemColors.ControlText;
            this.frmMeter.Name = "frmMeter";
            this.frmMeter.TabStop = false;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Name = "label5";
            // 
            // cmdLatreralDistance
            // 
            resources.ApplyResources(this.cmdLatreralDistance, "cmdLatreralDistance");
            this.cmdLatreralDistance.BackColor = System.Drawing.SystemColors.Control;
            this.cmdLatreralDistance.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdLatreralDistance.Name = "cmdLatreralDistance";
            this.cmdLatreralDistance.UseVisualStyleBackColor = false;
            this.cmdLatreralDistance.Click += new System.EventHandler(this.cmdDistance_Click);
            // 
            // chkConsiderLateral
            // 
            resources.ApplyResources(this.chkConsiderLateral, "chkConsiderLateral");
            this.chkConsiderLateral.Name = "chkConsiderLateral";
            this.chkConsiderLateral.UseVisualStyleBackColor = true;
            this.chkConsiderLateral.CheckedChanged += new System.EventHandler(this.chkConsiderLateral_CheckedChanged);
            // 
            // txtLateralDistance
            // 
            this.txtLateralDistance.AcceptsReturn = true;
            resources.ApplyResources(this.txtLateralDistance, "txtLateralDistance");
            this.txtLateralDistance.BackColor = System.Drawing.SystemColors.Window;
            this.txtLateralDistance.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtLateralDistance.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtLateralDistance.Name = "txtLateralDistance";
            // 
            // cmdPurgePipeIDs
            // 
            resources.ApplyResources(this.cmdPurgePipeIDs, "cmdPurgePipeIDs");
            this.cmdPurgePipeIDs.BackColor = System.Drawing.SystemColors.Control;
            this.cmdPurgePipeIDs.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdPurgePipeIDs.Name = "cmdPurgePipeIDs";
            this.cmdPurgePipeIDs.UseVisualStyleBackColor = false;
            this.cmdPurgePipeIDs.Click += new System.EventHandler(this.cmdPurgePipeIDs_Click);
            // 
            // cmdNewPipeField
            // 
            resources.ApplyResources(this.cmdNewPipeField, "cmdNewPipeField");
            this.cmdNewPipeField.BackColor = System.Drawing.SystemColors.Control;
            this.cmdNewPipeField.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdNewPipeField.Name = "cmdNewPipeField";
            this.cmdNewPipeField.UseVisualStyleBackColor = false;
            this.cmdNewPipeField.Click += new System.EventHandler(this.cmdNewPipeField_Click);
            // 
            // cmbPipeFld
            // 
            this.cmbPipeFld.BackColor = System.Drawing.SystemColors.Window;
            this.cmbPipeFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbPipeFld, "cmbPipeFld");
            this.cmbPipeFld.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbPipeFld.Name = "cmbPipeFld";
            // 
            // cmdPurgeJntIDs
            // 
            resources.ApplyResources(this.cmdPurgeJntIDs, "cmdPurgeJntIDs");
            this.cmdPurgeJntIDs.BackColor = System.Drawing.SystemColors.Control;
            this.cmdPurgeJntIDs.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdPurgeJntIDs.Name = "cmdPurgeJntIDs";
            this.cmdPurgeJntIDs.UseVisualStyleBackColor = false;
            this.cmdPurgeJntIDs.Click += new System.EventHandler(this.cmdPurgeJntIDs_Click);
            // 
            // cmdNewJntField
            // 
            resources.ApplyResources(this.cmdNewJntField, "cmdNewJntField");
            this.cmdNewJntField.BackColor = System.Drawing.SystemColors.Control;
            this.cmdNewJntField.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdNewJntField.Name = "cmdNewJntField";
            this.cmdNewJntField.UseVisualStyleBackColor = false;
            this.cmdNewJntField.Click += new System.EventHandler(this.cmdNewJntField_Click);
            // 
            // cmbLateralLayer
            // 
            resources.ApplyResources(this.cmbLateralLayer, "cmbLateralLayer");
            this.cmbLateralLayer.BackColor = System.Drawing.SystemColors.Window;
            this.cmbLateralLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLateralLayer.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbLateralLayer.Name = "cmbLateralLayer";
            this.cmbLateralLayer.SelectedIndexChanged += new System.EventHandler(this.cmbMeterLayer_SelectedIndexChanged);
            // 
            // cmbDmdFld
            // 
            this.cmbDmdFld.BackColor = System.Drawing.SystemColors.Window;
            this.cmbDmdFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbDmdFld, "cmbDmdFld");
            this.cmbDmdFld.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbDmdFld.Name = "cmbDmdFld";
            // 
            // cmbUsageFld
            // 
            resources.ApplyResources(this.cmbUsageFld, "cmbUsageFld");
            this.cmbUsageFld.BackColor = System.Drawing.SystemColors.Window;
            this.cmbUsageFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUsageFld.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbUsageFld.Name = "cmbUsageFld";
            // 
            // cmbMeterLayer
            // 
            resources.ApplyResources(this.cmbMeterLayer, "cmbMeterLayer");
            this.cmbMeterLayer.BackColor = System.Drawing.SystemColors.Window;
            this.cmbMeterLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMeterLayer.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbMeterLayer.Name = "cmbMeterLayer";
            this.cmbMeterLayer.SelectedIndexChanged += new System.EventHandler(this.cmbMeterLayer_SelectedIndexChanged);
            // 
            // cmbJntFld
            // 
            this.cmbJntFld.BackColor = System.Drawing.SystemColors.Window;
            this.cmbJntFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbJntFld, "cmbJntFld");
            this.cmbJntFld.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbJntFld.Name = "cmbJntFld";
            // 
            // lblPipeFld
            // 
            this.lblPipeFld.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblPipeFld, "lblPipeFld");
            this.lblPipeFld.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPipeFld.Name = "lblPipeFld";
            // 
            // lblDmdFld
            // 
            this.lblDmdFld.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblDmdFld, "lblDmdFld");
            this.lblDmdFld.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblDmdFld.Name = "lblDmdFld";
            // 
            // lblUsageFld
            // 
            this.lblUsageFld.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblUsageFld, "lblUsageFld");
            this.lblUsageFld.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblUsageFld.Name = "lblUsageFld";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label3.Name = "label3";
            // 
            // lblMeterLayer
            // 
            this.lblMeterLayer.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblMeterLayer, "lblMeterLayer");
            this.lblMeterLayer.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblMeterLayer.Name = "lblMeterLayer";
            // 
            // lblJntFld
            // 
            this.lblJntFld.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblJntFld, "lblJntFld");
            this.lblJntFld.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblJntFld.Name = "lblJntFld";
            // 
            // Frame2
            // 
            this.Frame2.BackColor = System.Drawing.SystemColors.Control;
            this.Frame2.Controls.Add(this._optDemandSource_5);
            this.Frame2.Controls.Add(this.imgMethod);
            this.Frame2.Controls.Add(this._optDemandSource_0);
            this.Frame2.Controls.Add(this._optDemandSource_4);
            this.Frame2.Controls.Add(this._optDemandSource_6);
            this.Frame2.Controls.Add(this._optDemandSource_1);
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
            resources.ApplyResources(this._optDemandSource_5, "_optDemandSource_5");
            this._optDemandSource_5.ForeColor = System.Drawing.SystemColors.ControlText;
            this._optDemandSource_5.Name = "_optDemandSource_5";
            this._optDemandSource_5.TabStop = true;
            this._optDemandSource_5.UseVisualStyleBackColor = false;
            this._optDemandSource_5.CheckedChanged += new System.EventHandler(this.optDemandSource_CheckedChanged);
            // 
            // imgMethod
            // 
            resources.ApplyResources(this.imgMethod, "imgMethod");
            this.imgMethod.Name = "imgMethod";
            this.imgMethod.TabStop = false;
            // 
            // _optDemandSource_0
            // 
            this._optDemandSource_0.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this._optDemandSource_0, "_optDemandSource_0");
            this._optDemandSource_0.ForeColor = System.Drawing.SystemColors.ControlText;
            this._optDemandSource_0.Name = "_optDemandSource_0";
            this._optDemandSource_0.TabStop = true;
            this._optDemandSource_0.UseVisualStyleBackColor = false;
            this._optDemandSource_0.CheckedChanged += new System.EventHandler(this.optDemandSource_CheckedChanged);
            // 
            // _optDemandSource_4
            // 
            this._optDemandSource_4.BackColor = System.Drawing.SystemColors.Control;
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
            resources.ApplyResources(this._optDemandSource_6, "_optDemandSource_6");
            this._optDemandSource_6.ForeColor = System.Drawing.SystemColors.ControlText;
            this._optDemandSource_6.Name = "_optDemandSource_6";
            this._optDemandSource_6.TabStop = true;
            this._optDemandSource_6.UseVisualStyleBackColor = false;
            this._optDemandSource_6.CheckedChanged += new System.EventHandler(this.optDemandSource_CheckedChanged);
            // 
            // _optDemandSource_1
            // 
            this._optDemandSource_1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this._optDemandSource_1, "_optDemandSource_1");
            this._optDemandSource_1.ForeColor = System.Drawing.SystemColors.ControlText;
            this._optDemandSource_1.Name = "_optDemandSource_1";
            this._optDemandSource_1.TabStop = true;
            this._optDemandSource_1.UseVisualStyleBackColor = false;
            this._optDemandSource_1.CheckedChanged += new System.EventHandler(this.optDemandSource_CheckedChanged);
            // 
            // _optDemandSource_3
            // 
            this._optDemandSource_3.BackColor = System.Drawing.SystemColors.Control;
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
            resources.ApplyResources(this._optDemandSource_2, "_optDemandSource_2");
            this._optDemandSource_2.ForeColor = System.Drawing.SystemColors.ControlText;
            this._optDemandSource_2.Name = "_optDemandSource_2";
            this._optDemandSource_2.TabStop = true;
            this._optDemandSource_2.UseVisualStyleBackColor = false;
            this._optDemandSource_2.CheckedChanged += new System.EventHandler(this.optDemandSource_CheckedChanged);
            // 
            // cmbMeterAssign
            // 
            resources.ApplyResources(this.cmbMeterAssign, "cmbMeterAssign");
            this.cmbMeterAssign.BackColor = System.Drawing.SystemColors.Window;
            this.cmbMeterAssign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMeterAssign.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbMeterAssign.Name = "cmbMeterAssign";
            this.cmbMeterAssign.SelectedIndexChanged += new System.EventHandler(this.cmbMeterAssign_SelectedIndexChanged);
            // 
            // chkNodeDomain
            // 
            this.chkNodeDomain.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.chkNodeDomain, "chkNodeDomain");
            this.chkNodeDomain.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkNodeDomain.Name = "chkNodeDomain";
            this.chkNodeDomain.UseVisualStyleBackColor = false;
            // 
            // frmMeterPipeAssignment
            // 
            resources.ApplyResources(this.frmMeterPipeAssignment, "frmMeterPipeAssignment");
            this.frmMeterPipeAssignment.BackColor = System.Drawing.SystemColors.Control;
            this.frmMeterPipeAssignment.Controls.Add(this.Picture2);
            this.frmMeterPipeAssignment.Controls.Add(this.cmdDistance);
            this.frmMeterPipeAssignment.Controls.Add(this.txtDistance);
            this.frmMeterPipeAssignment.Controls.Add(this.lblSearchDistance);
            this.frmMeterPipeAssignment.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.frmMeterPipeAssignment.ForeColor = System.Drawing.SystemColors.ControlText;
            this.frmMeterPipeAssignment.Name = "frmMeterPipeAssignment";
            this.frmMeterPipeAssignment.TabStop = false;
            // 
            // Picture2
            // 
            this.Picture2.BackColor = System.Drawing.SystemColors.Control;
            this.Picture2.Controls.Add(this.optMeterPipeAssignmentSpatial);
            this.Picture2.Controls.Add(this.optMeterPipeAssignmentLocal);
            resources.ApplyResources(this.Picture2, "Picture2");
            this.Picture2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Picture2.Name = "Picture2";
            this.Picture2.TabStop = true;
            // 
            // optMeterPipeAssignmentSpatial
            // 
            this.optMeterPipeAssignmentSpatial.BackColor = System.Drawing.SystemColors.Control;
            this.optMeterPipeAssignmentSpatial.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optMeterPipeAssignmentSpatial, "optMeterPipeAssignmentSpatial");
            this.optMeterPipeAssignmentSpatial.Name = "optMeterPipeAssignmentSpatial";
            this.optMeterPipeAssignmentSpatial.TabStop = true;
            this.optMeterPipeAssignmentSpatial.Tag = 0;
            this.optMeterPipeAssignmentSpatial.UseVisualStyleBackColor = false;
            // 
            // optMeterPipeAssignmentLocal
            // 
            this.optMeterPipeAssignmentLocal.BackColor = System.Drawing.SystemColors.Control;
            this.optMeterPipeAssignmentLocal.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optMeterPipeAssignmentLocal, "optMeterPipeAssignmentLocal");
            this.optMeterPipeAssignmentLocal.Name = "optMeterPipeAssignmentLocal";
            this.optMeterPipeAssignmentLocal.TabStop = true;
            this.optMeterPipeAssignmentLocal.Tag = 1;
            this.optMeterPipeAssignmentLocal.UseVisualStyleBackColor = false;
            // 
            // cmdDistance
            // 
            resources.ApplyResources(this.cmdDistance, "cmdDistance");
            this.cmdDistance.BackColor = System.Drawing.SystemColors.Control;
            this.cmdDistance.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdDistance.Name = "cmdDistance";
            this.cmdDistance.UseVisualStyleBackColor = false;
            this.cmdDistance.Click += new System.EventHandler(this.cmdDistance_Click);
            // 
            // txtDistance
            // 
            this.txtDistance.AcceptsReturn = true;
            resources.ApplyResources(this.txtDistance, "txtDistance");
            this.txtDistance.BackColor = System.Drawing.SystemColors.Window;
            this.txtDistance.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtDistance.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtDistance.Name = "txtDistance";
            // 
            // lblSearchDistance
            // 
            this.lblSearchDistance.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblSearchDistance, "lblSearchDistance");
            this.lblSearchDistance.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSearchDistance.Name = "lblSearchDistance";
            // 
            // _ssTab_TabPage1
            // 
            this._ssTab_TabPage1.Controls.Add(this.Frame1);
            resources.ApplyResources(this._ssTab_TabPage1, "_ssTab_TabPage1");
            this._ssTab_TabPage1.Name = "_ssTab_TabPage1";
            // 
            // Frame1
            // 
            resources.ApplyResources(this.Frame1, "Frame1");
            this.Frame1.BackColor = System.Drawing.SystemColors.Control;
            this.Frame1.Controls.Add(this.cmbAllocationBasis);
            this.Frame1.Controls.Add(this.Label4);
            this.Frame1.Controls.Add(this.spd2);
            this.Frame1.Controls.Add(this.spd1);
            this.Frame1.Controls.Add(this.cmbDefaultDmdFld1);
            this.Frame1.Controls.Add(this.txtDefaultDuty);
            this.Frame1.Controls.Add(this.cmbDefaultDmdFld0);
            this.Frame1.Controls.Add(this.tbar);
            this.Frame1.Controls.Add(this.lblDefaultDmdFld1);
            this.Frame1.Controls.Add(this.Label1);
            this.Frame1.Controls.Add(this.lblDefaultDmdFld0);
            this.Frame1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame1.Name = "Frame1";
            this.Frame1.TabStop = false;
            // 
            // cmbAllocationBasis
            // 
            this.cmbAllocationBasis.BackColor = System.Drawing.SystemColors.Window;
            this.cmbAllocationBasis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbAllocationBasis, "cmbAllocationBasis");
            this.cmbAllocationBasis.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbAllocationBasis.Name = "cmbAllocationBasis";
            this.cmbAllocationBasis.SelectedIndexChanged += new System.EventHandler(this.cmbAllocationBasis_SelectedIndexChanged);
            // 
            // Label4
            // 
            this.Label4.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label4, "Label4");
            this.Label4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label4.Name = "Label4";
            // 
            // spd2
            // 
            resources.ApplyResources(this.spd2, "spd2");
            this.spd2.Name = "spd2";
            this.spd2.RowHeaderAutoWidthMax = -1;
            this.spd2.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.spd2_Sheet1 });
            // 
            // spd2_Sheet1
            // 
            this.spd2_Sheet1.Reset();
            this.spd2_Sheet1.SheetName = "Sheet1";
            this.spd2_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.spd2_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
            this.spd2_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
            this.spd2_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
            this.spd2_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.DefaultStyle.Locked = false;
            this.spd2_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.FilterBar.DefaultStyle.Locked = false;
            this.spd2_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.FilterBarHeaderStyle.Locked = false;
            this.spd2_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.RowHeader.DefaultStyle.Locked = false;
            this.spd2_Sheet1.Rows.Default.Height = 33F;
            this.spd2_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd2_Sheet1.SheetCornerStyle.Locked = false;
            this.spd2_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.spd2_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // spd1
            // 
            resources.ApplyResources(this.spd1, "spd1");
            this.spd1.Name = "spd1";
            this.spd1.RowHeaderAutoWidthMax = -1;
            this.spd1.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.spd1_Sheet1 });
            // 
            // spd1_Sheet1
            // 
            this.spd1_Sheet1.Reset();
            this.spd1_Sheet1.SheetName = "Sheet1";
            this.spd1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.spd1_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
            this.spd1_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
            this.spd1_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
            this.spd1_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.DefaultStyle.Locked = false;
            this.spd1_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.FilterBar.DefaultStyle.Locked = false;
            this.spd1_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.FilterBarHeaderStyle.Locked = false;
            this.spd1_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.RowHeader.DefaultStyle.Locked = false;
            this.spd1_Sheet1.Rows.Default.Height = 33F;
            this.spd1_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd1_Sheet1.SheetCornerStyle.Locked = false;
            this.spd1_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.spd1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // cmbDefaultDmdFld1
            // 
            resources.ApplyResources(this.cmbDefaultDmdFld1, "cmbDefaultDmdFld1");
            this.cmbDefaultDmdFld1.BackColor = System.Drawing.SystemColors.Window;
            this.cmbDefaultDmdFld1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDefaultDmdFld1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbDefaultDmdFld1.Name = "cmbDefaultDmdFld1";
            this.cmbDefaultDmdFld1.Tag = 1;
            // 
            // txtDefaultDuty
            // 
            this.txtDefaultDuty.AcceptsReturn = true;
            resources.ApplyResources(this.txtDefaultDuty, "txtDefaultDuty");
            this.txtDefaultDuty.BackColor = System.Drawing.SystemColors.Window;
            this.txtDefaultDuty.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtDefaultDuty.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtDefaultDuty.Name = "txtDefaultDuty";
            // 
            // cmbDefaultDmdFld0
            // 
            resources.ApplyResources(this.cmbDefaultDmdFld0, "cmbDefaultDmdFld0");
            this.cmbDefaultDmdFld0.BackColor = System.Drawing.SystemColors.Window;
            this.cmbDefaultDmdFld0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDefaultDmdFld0.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbDefaultDmdFld0.Name = "cmbDefaultDmdFld0";
            this.cmbDefaultDmdFld0.Tag = 0;
            // 
            // tbar
            // 
            this.tbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tbar.ImageList = this.imgList;
            this.tbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Append,
            this.Insert,
            this.SetRow,
            this.Delete,
            this.BlockEdit,
            this._tbar_Button6,
            this.Ascending,
            this.Descending,
            this._tbar_Button9,
            this.LoadButton,
            this.Save,
            this._tbar_Button12,
            this.CheckUT,
            this.UsageCalculate,
            this._tbar_Button15,
            this.EditPattern});
            resources.ApplyResources(this.tbar, "tbar");
            this.tbar.Name = "tbar";
            // 
            // imgList
            // 
            this.imgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
            this.imgList.TransparentColor = System.Drawing.Color.FromArgb(0, 128, 128);
            this.imgList.Images.SetKeyName(0, "");
            this.imgList.Images.SetKeyName(1, "");
            this.imgList.Images.SetKeyName(2, "");
            this.imgList.Images.SetKeyName(3, "");
            this.imgList.Images.SetKeyName(4, "");
            this.imgList.Images.SetKeyName(5, "");
            this.imgList.Images.SetKeyName(6, "");
            this.imgList.Images.SetKeyName(7, "");
            this.imgList.Images.SetKeyName(8, "");
            this.imgList.Images.SetKeyName(9, "");
            this.imgList.Images.SetKeyName(10, "");
            this.imgList.Images.SetKeyName(11, "");
            // 
            // Append
            // 
            resources.ApplyResources(this.Append, "Append");
            this.Append.Name = "Append";
            this.Append.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // Insert
            // 
            resources.ApplyResources(this.Insert, "Insert");
            this.Insert.Name = "Insert";
            this.Insert.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // SetRow
            // 
            resources.ApplyResources(this.SetRow, "SetRow");
            this.SetRow.Name = "SetRow";
            this.SetRow.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // Delete
            // 
            resources.ApplyResources(this.Delete, "Delete");
            this.Delete.Name = "Delete";
            this.Delete.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // BlockEdit
            // 
            resources.ApplyResources(this.BlockEdit, "BlockEdit");
            this.BlockEdit.Name = "BlockEdit";
            this.BlockEdit.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // _tbar_Button6
            // 
            this._tbar_Button6.Name = "_tbar_Button6";
            resources.ApplyResources(this._tbar_Button6, "_tbar_Button6");
            this._tbar_Button6.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // Ascending
            // 
            resources.ApplyResources(this.Ascending, "Ascending");
            this.Ascending.Name = "Ascending";
            this.Ascending.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // Descending
            // 
            resources.ApplyResources(this.Descending, "Descending");
            this.Descending.Name = "Descending";
            this.Descending.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // _tbar_Button9
            // 
            this._tbar_Button9.Name = "_tbar_Button9";
            resources.ApplyResources(this._tbar_Button9, "_tbar_Button9");
            this._tbar_Button9.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // LoadButton
            // 
            resources.ApplyResources(this.LoadButton, "LoadButton");
            this.LoadButton.Name = "LoadButton";
            this.LoadButton.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // Save
            // 
            resources.ApplyResources(this.Save, "Save");
            this.Save.Name = "Save";
            this.Save.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // _tbar_Button12
            // 
            this._tbar_Button12.Name = "_tbar_Button12";
            resources.ApplyResources(this._tbar_Button12, "_tbar_Button12");
            this._tbar_Button12.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // CheckUT
            // 
            resources.ApplyResources(this.CheckUT, "CheckUT");
            this.CheckUT.Name = "CheckUT";
            this.CheckUT.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // UsageCalculate
            // 
            resources.ApplyResources(this.UsageCalculate, "UsageCalculate");
            this.UsageCalculate.Name = "UsageCalculate";
            this.UsageCalculate.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // _tbar_Button15
            // 
            this._tbar_Button15.Name = "_tbar_Button15";
            resources.ApplyResources(this._tbar_Button15, "_tbar_Button15");
            this._tbar_Button15.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // EditPattern
            // 
            resources.ApplyResources(this.EditPattern, "EditPattern");
            this.EditPattern.Name = "EditPattern";
            this.EditPattern.Click += new System.EventHandler(this.tBar_ButtonClick);
            // 
            // lblDefaultDmdFld1
            // 
            resources.ApplyResources(this.lblDefaultDmdFld1, "lblDefaultDmdFld1");
            this.lblDefaultDmdFld1.BackColor = System.Drawing.SystemColors.Control;
            this.lblDefaultDmdFld1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblDefaultDmdFld1.Name = "lblDefaultDmdFld1";
            this.lblDefaultDmdFld1.Tag = 1;
            // 
            // Label1
            // 
            resources.ApplyResources(this.Label1, "Label1");
            this.Label1.BackColor = System.Drawing.SystemColors.Control;
            this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label1.Name = "Label1";
            // 
            // lblDefaultDmdFld0
            // 
            resources.ApplyResources(this.lblDefaultDmdFld0, "lblDefaultDmdFld0");
            this.lblDefaultDmdFld0.BackColor = System.Drawing.SystemColors.Control;
            this.lblDefaultDmdFld0.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblDefaultDmdFld0.Name = "lblDefaultDmdFld0";
            this.lblDefaultDmdFld0.Tag = 0;
            // 
            // ImgLstMethod
            // 
            this.ImgLstMethod.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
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
            // cmdOptions
            // 
            resources.ApplyResources(this.cmdOptions, "cmdOptions");
            this.cmdOptions.BackColor = System.Drawing.SystemColors.Control;
            this.cmdOptions.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdOptions.Name = "cmdOptions";
            this.cmdOptions.UseVisualStyleBackColor = false;
            this.cmdOptions.Click += new System.EventHandler(this.cmdOptions_Click);
            // 
            // cmdClose
            // 
            resources.ApplyResources(this.cmdClose, "cmdClose");
            this.cmdClose.BackColor = System.Drawing.SystemColors.Control;
            this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdClose.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.UseVisualStyleBackColor = false;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // cmdAllocateDmd
            // 
            resources.ApplyResources(this.cmdAllocateDmd, "cmdAllocateDmd");
            this.cmdAllocateDmd.BackColor = System.Drawing.SystemColors.Control;
            this.cmdAllocateDmd.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdAllocateDmd.Name = "cmdAllocateDmd";
            this.cmdAllocateDmd.UseVisualStyleBackColor = false;
            this.cmdAllocateDmd.Click += new System.EventHandler(this.cmdAllocateDmd_Click);
            // 
            // Label2
            // 
            resources.ApplyResources(this.Label2, "Label2");
            this.Label2.BackColor = System.Drawing.SystemColors.Control;
            this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label2.Name = "Label2";
            // 
            // txtScalingFactor
            // 
            resources.ApplyResources(this.txtScalingFactor, "txtScalingFactor");
            this.txtScalingFactor.Name = "txtScalingFactor";
            // 
            // vScrollScalingFactor
            // 
            resources.ApplyResources(this.vScrollScalingFactor, "vScrollScalingFactor");
            this.vScrollScalingFactor.LargeChange = 1;
            this.vScrollScalingFactor.Maximum = 1000;
            this.vScrollScalingFactor.Name = "vScrollScalingFactor";
            this.vScrollScalingFactor.Value = 500;
            this.vScrollScalingFactor.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollScalingFactor_Scroll);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.txtScalingFactor);
            this.panel1.Controls.Add(this.vScrollScalingFactor);
            this.panel1.Controls.Add(this.Label2);
            this.panel1.Controls.Add(this.cmdAllocateDmd);
            this.panel1.Controls.Add(this.cmdOptions);
            this.panel1.Controls.Add(this.cmdClose);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // frmAddOnAllocate
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cmdClose;
            this.Controls.Add(this.ssTab);
            this.Controls.Add(this.panel1);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddOnAllocate";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmAddOnAllocate_FormClosed);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmAddOnAllocate_KeyUp);
            this.ssTab.ResumeLayout(false);
            this._ssTab_TabPage0.ResumeLayout(false);
            this.frmPolygon.ResumeLayout(false);
            this.frmMeter.ResumeLayout(false);
            this.frmMeter.PerformLayout();
            this.Frame2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgMethod)).EndInit();
            this.frmMeterPipeAssignment.ResumeLayout(false);
            this.frmMeterPipeAssignment.PerformLayout();
            this.Picture2.ResumeLayout(false);
            this._ssTab_TabPage1.ResumeLayout(false);
            this.Frame1.ResumeLayout(false);
            this.Frame1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spd2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spd2_Sheet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spd1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spd1_Sheet1)).EndInit();
            this.tbar.ResumeLayout(false);
            this.tbar.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #region Auto-generated...

        public ToolTip ToolTip1;
        public Label lblMeterAssign;
        public CheckBox chkDomain;
        public ComboBox cmbPopulation;
        public ComboBox cmbBuildoutFld;
        public ComboBox cmbSecondaryLayer;
        public ComboBox cmbPrimaryLayer;
        public ComboBox cmbIntersectedLayer;
        public Label lblPopulation;
        public Label lblBuildoutFld;
        public Label lblSecondaryLayer;
        public Label lblPrimaryLayer;
        public Label lblIntersectedLayer;
        public GroupBox frmPolygon;
        public Button cmdPurgePipeIDs;
        public Button cmdNewPipeField;
        public ComboBox cmbPipeFld;
        public Button cmdPurgeJntIDs;
        public Button cmdNewJntField;
        public ComboBox cmbDmdFld;
        public ComboBox cmbUsageFld;
        public ComboBox cmbMeterLayer;
        public ComboBox cmbJntFld;
        public Label lblPipeFld;
        public Label lblDmdFld;
        public Label lblUsageFld;
        public Label lblMeterLayer;
        public Label lblJntFld;
        public GroupBox frmMeter;
        public ImageList ImgLstMethod;
        public PictureBox imgMethod;
        public GroupBox Frame2;
        public ComboBox cmbMeterAssign;
        public CheckBox chkNodeDomain;
        public RadioButton optMeterPipeAssignmentSpatial;
        public RadioButton optMeterPipeAssignmentLocal;
        public Panel Picture2;
        public Button cmdDistance;
        public TextBox txtDistance;
        public Label lblSearchDistance;
        public GroupBox frmMeterPipeAssignment;
        public TabPage _ssTab_TabPage0;
        public ComboBox cmbDefaultDmdFld1;
        public ComboBox cmbAllocationBasis;
        public TextBox txtDefaultDuty;
        public ComboBox cmbDefaultDmdFld0;
        public ToolStripButton Append;
        public ToolStripButton Insert;
        public ToolStripButton SetRow;
        public ToolStripButton Delete;
        public ToolStripButton BlockEdit;
        public ToolStripSeparator _tbar_Button6;
        public ToolStripButton Ascending;
        public ToolStripButton Descending;
        public ToolStripSeparator _tbar_Button9;
        public ToolStripButton LoadButton;
        public ToolStripButton Save;
        public ToolStripSeparator _tbar_Button12;
        public ToolStripButton CheckUT;
        public ToolStripButton UsageCalculate;
        public ToolStripSeparator _tbar_Button15;
        public ToolStripButton EditPattern;
        public ToolStrip tbar;
        public ImageList imgList;
        public Label lblDefaultDmdFld1;
        public Label Label4;
        public Label Label1;
        public Label lblDefaultDmdFld0;
        public GroupBox Frame1;
        public TabPage _ssTab_TabPage1;
        public TabControl ssTab;
        public Button cmdOptions;
        public Button cmdClose;
        public Button cmdAllocateDmd;
        public Label Label2;
        private System.ComponentModel.IContainer components;
        public RadioButton _optDemandSource_5;
        public RadioButton _optDemandSource_0;
        public RadioButton _optDemandSource_4;
        public RadioButton _optDemandSource_6;
        public RadioButton _optDemandSource_1;
        public RadioButton _optDemandSource_3;
        public RadioButton _optDemandSource_2;
        private TextBox txtScalingFactor;
        private VScrollBar vScrollScalingFactor;
        private FarPoint.Win.Spread.FpSpread spd1;

        private FarPoint.Win.Spread.SheetView spd1_Sheet1;

        private FarPoint.Win.Spread.FpSpread spd2;


        private FarPoint.Win.Spread.SheetView spd2_Sheet1;
        private CheckBox chkConsiderLateral;
        public ComboBox cmbLateralLayer;
        public Label label3;
        public Label label5;
        public TextBox txtLateralDistance;
        public Button cmdLatreralDistance;
        private Panel panel1;

        #endregion
    }
}
