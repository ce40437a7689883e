using Microsoft.VisualBasic.CompilerServices;

namespace Obvebex.Common.Core
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class frmSpatialReference : System.Windows.Forms.Form
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		public frmSpatialReference()
		{
			InitializeComponent();
		}

		//Form overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool Disposing)
		{
			if (Disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(Disposing);
		}

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
            this.cmbGeoDBType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
			this.Frame1 = new System.Windows.Forms.GroupBox();
			this.Picture1 = new System.Windows.Forms.Panel();
			this.optSameAsActive = new System.Windows.Forms.RadioButton();
			this.optCreateNew = new System.Windows.Forms.RadioButton();
			this.cmdEdit = new System.Windows.Forms.Button();
			this.optExtractFromExisted = new System.Windows.Forms.RadioButton();
			this.cmdEPANET = new System.Windows.Forms.Button();
			this.chkImportDB = new System.Windows.Forms.CheckBox();
			this.optArcGISDefault = new System.Windows.Forms.RadioButton();
			this.cmdEditSpatialReference = new System.Windows.Forms.Button();
			this.txtDetail = new System.Windows.Forms.TextBox();
			this.Label1 = new System.Windows.Forms.Label();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.Frame1.SuspendLayout();
			this.Picture1.SuspendLayout();
			this.SuspendLayout();
			this.Frame1.BackColor = System.Drawing.SystemColors.Control;
			this.Frame1.Controls.Add(this.Picture1);
			this.Frame1.Controls.Add(this.cmdEditSpatialReference);
			this.Frame1.Controls.Add(this.txtDetail);
			this.Frame1.Controls.Add(this.Label1);
			this.Frame1.Cursor = System.Windows.Forms.Cursors.Default;
            this.Frame1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame1.Location = new System.Drawing.Point(0, 2);
            this.Frame1.Name = "Frame1";
            this.Frame1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Frame1.TabStop = false;
            this.Frame1.Text = "新建 GeoDatabase 要使用的 Coordinate 系统";
            this.Frame1.Size = new System.Drawing.Size(380, 315);
			this.Picture1.BackColor = System.Drawing.SystemColors.Control;
			this.Picture1.Controls.Add(this.optSameAsActive);
			this.Picture1.Controls.Add(this.optCreateNew);
			this.Picture1.Controls.Add(this.cmdEdit);
			this.Picture1.Controls.Add(this.optExtractFromExisted);
			this.Picture1.Controls.Add(this.cmdEPANET);
			this.Picture1.Controls.Add(this.chkImportDB);
			this.Picture1.Controls.Add(this.optArcGISDefault);
			this.Picture1.Cursor = System.Windows.Forms.Cursors.Default;
			this.Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Picture1.Location = new System.Drawing.Point(8, 16);
			this.Picture1.Name = "Picture1";
			this.Picture1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.Picture1.Size = new System.Drawing.Size(358, 134);
			this.Picture1.TabStop = true;
			this.optSameAsActive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.optSameAsActive.BackColor = System.Drawing.SystemColors.Control;
			this.optSameAsActive.Cursor = System.Windows.Forms.Cursors.Default;
			this.optSameAsActive.ForeColor = System.Drawing.SystemColors.ControlText;
			this.optSameAsActive.Location = new System.Drawing.Point(8, 32);
			this.optSameAsActive.Name = "optSameAsActive";
			this.optSameAsActive.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.optSameAsActive.Size = new System.Drawing.Size(342, 22);
			this.optSameAsActive.TabIndex = 2;
			this.optSameAsActive.TabStop = true;
			this.optSameAsActive.Tag = 1;
			this.optSameAsActive.Text = "使用交互数据框中的坐标体系";
			this.optSameAsActive.UseVisualStyleBackColor = false;
			this.optSameAsActive.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
			this.optCreateNew.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.optCreateNew.BackColor = System.Drawing.SystemColors.Control;
			this.optCreateNew.Cursor = System.Windows.Forms.Cursors.Default;
			this.optCreateNew.ForeColor = System.Drawing.SystemColors.ControlText;
			this.optCreateNew.Location = new System.Drawing.Point(8, 64);
			this.optCreateNew.Name = "optCreateNew";
			this.optCreateNew.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.optCreateNew.Size = new System.Drawing.Size(342, 22);
			this.optCreateNew.TabIndex = 13;
			this.optCreateNew.TabStop = true;
			this.optCreateNew.Tag = 2;
			this.optCreateNew.Text = "创建新的坐标体系";
			this.optCreateNew.UseVisualStyleBackColor = false;
			this.optCreateNew.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
			this.cmdEdit.BackColor = System.Drawing.SystemColors.Control;
			this.cmdEdit.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmdEdit.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdEdit.Location = new System.Drawing.Point(344, 64);
			this.cmdEdit.Name = "cmdEdit";
			this.cmdEdit.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cmdEdit.Size = new System.Drawing.Size(10, 18);
			this.cmdEdit.TabIndex = 4;
			this.cmdEdit.Text = "...";
			this.cmdEdit.UseVisualStyleBackColor = false;
			this.cmdEdit.Click += new System.EventHandler(this.cmdEdit_Click);
			this.optExtractFromExisted.BackColor = System.Drawing.SystemColors.Control;
			this.optExtractFromExisted.Cursor = System.Windows.Forms.Cursors.Default;
			this.optExtractFromExisted.ForeColor = System.Drawing.SystemColors.ControlText;
			this.optExtractFromExisted.Location = new System.Drawing.Point(8, 96);
			this.optExtractFromExisted.Name = "optExtractFromExisted";
			this.optExtractFromExisted.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.optExtractFromExisted.Size = new System.Drawing.Size(216, 22);
			this.optExtractFromExisted.TabIndex = 6;
			this.optExtractFromExisted.TabStop = true;
			this.optExtractFromExisted.Tag = 3;
			this.optExtractFromExisted.Text = "从外部项目中提取坐标系统";
			this.optExtractFromExisted.UseVisualStyleBackColor = false;
			this.optExtractFromExisted.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
			this.cmdEPANET.BackColor = System.Drawing.SystemColors.Control;
			this.cmdEPANET.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmdEPANET.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdEPANET.Location = new System.Drawing.Point(344, 96);
			this.cmdEPANET.Name = "cmdEPANET";
			this.cmdEPANET.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cmdEPANET.Size = new System.Drawing.Size(10, 18);
			this.cmdEPANET.TabIndex = 8;
			this.cmdEPANET.Text = "...";
			this.cmdEPANET.UseVisualStyleBackColor = false;
			this.cmdEPANET.Click += new System.EventHandler(this.cmdEPANET_Click);
			this.chkImportDB.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.chkImportDB.BackColor = System.Drawing.SystemColors.Control;
			this.chkImportDB.Checked = true;
			this.chkImportDB.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkImportDB.Cursor = System.Windows.Forms.Cursors.Default;
			this.chkImportDB.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkImportDB.Location = new System.Drawing.Point(232, 104);
			this.chkImportDB.Name = "chkImportDB";
			this.chkImportDB.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.chkImportDB.Size = new System.Drawing.Size(120, 18);
			this.chkImportDB.TabIndex = 14;
			this.chkImportDB.Text = "复制外部项目数据";
			this.chkImportDB.UseVisualStyleBackColor = false;
			this.optArcGISDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.optArcGISDefault.BackColor = System.Drawing.SystemColors.Control;
			this.optArcGISDefault.Cursor = System.Windows.Forms.Cursors.Default;
			this.optArcGISDefault.ForeColor = System.Drawing.SystemColors.ControlText;
			this.optArcGISDefault.Location = new System.Drawing.Point(8, 6);
			this.optArcGISDefault.Name = "optArcGISDefault";
			this.optArcGISDefault.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.optArcGISDefault.Size = new System.Drawing.Size(342, 22);
			this.optArcGISDefault.TabIndex = 15;
			this.optArcGISDefault.TabStop = true;
			this.optArcGISDefault.Tag = 0;
			this.optArcGISDefault.Text = "使用 ArcGIS 默认的坐标体系";
			this.optArcGISDefault.UseVisualStyleBackColor = false;
			this.optArcGISDefault.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
			this.cmdEditSpatialReference.BackColor = System.Drawing.SystemColors.Control;
			this.cmdEditSpatialReference.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmdEditSpatialReference.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdEditSpatialReference.Location = new System.Drawing.Point(360, 240);
			this.cmdEditSpatialReference.Name = "cmdEditSpatialReference";
			this.cmdEditSpatialReference.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cmdEditSpatialReference.Size = new System.Drawing.Size(10, 18);
			this.cmdEditSpatialReference.TabIndex = 10;
			this.cmdEditSpatialReference.Text = "...";
			this.cmdEditSpatialReference.UseVisualStyleBackColor = false;
			this.cmdEditSpatialReference.Click += new System.EventHandler(this.cmdEditSpatialReference_Click);
			this.txtDetail.AcceptsReturn = true;
			this.txtDetail.BackColor = System.Drawing.SystemColors.Window;
			this.txtDetail.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtDetail.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtDetail.Location = new System.Drawing.Point(8, 160);
			this.txtDetail.Multiline = true;
			this.txtDetail.Name = "txtDetail";
			this.txtDetail.ReadOnly = true;
			this.txtDetail.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.txtDetail.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDetail.Size = new System.Drawing.Size(366, 148);
			this.txtDetail.TabIndex = 16;
            this.txtDetail.WordWrap = false;
			this.Label1.BackColor = System.Drawing.SystemColors.Control;
			this.Label1.Cursor = System.Windows.Forms.Cursors.Default;
			this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label1.Location = new System.Drawing.Point(8, 144);
			this.Label1.Name = "Label1";
			this.Label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.Label1.Size = new System.Drawing.Size(268, 16);
			this.Label1.TabIndex = 17;
			this.Label1.Text = "该新建项目空间参考系统详细设定参数:";
			this.cmdCancel.BackColor = System.Drawing.SystemColors.Control;
			this.cmdCancel.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdCancel.Location = new System.Drawing.Point(128, 390);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cmdCancel.Size = new System.Drawing.Size(73, 25);
			this.cmdCancel.TabIndex = 1;
			this.cmdCancel.Text = "取消";
			this.cmdCancel.UseVisualStyleBackColor = false;
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdOK.BackColor = System.Drawing.SystemColors.Control;
			this.cmdOK.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdOK.Location = new System.Drawing.Point(36, 390);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cmdOK.Size = new System.Drawing.Size(73, 25);
			this.cmdOK.TabIndex = 0;
			this.cmdOK.Text = "确定";
			this.cmdOK.UseVisualStyleBackColor = false;
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            this.cmbGeoDBType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGeoDBType.FormattingEnabled = true;
            this.cmbGeoDBType.Location = new System.Drawing.Point(156, 355);
            this.cmbGeoDBType.Name = "cmbGeoDBType";
            this.cmbGeoDBType.Size = new System.Drawing.Size(210, 20);
            this.cmbGeoDBType.TabIndex = 9;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(44, 355);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(87, 12);
            this.label2.TabIndex = 8;
            this.label2.Text = "GeoDB类型设置";
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 12.0F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(394, 429);
			this.Controls.Add(this.Frame1);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbGeoDBType);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.Location = new System.Drawing.Point(11, 11);
			this.Name = "frmSpatialReference";
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.ShowInTaskbar = false;
			this.Text = "坐标体系设定";
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmSptatialReference_KeyUp);
			this.Frame1.ResumeLayout(false);
			this.Frame1.PerformLayout();
			this.Picture1.ResumeLayout(false);
			this.Picture1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.RadioButton optArcGISDefault;
        public System.Windows.Forms.RadioButton optSameAsActive;
        public System.Windows.Forms.RadioButton optCreateNew;
        public System.Windows.Forms.Button cmdEdit;
        public System.Windows.Forms.RadioButton optExtractFromExisted;
        public System.Windows.Forms.Button cmdEPANET;
        public System.Windows.Forms.CheckBox chkImportDB;
        public System.Windows.Forms.Panel Picture1;
        public System.Windows.Forms.Button cmdEditSpatialReference;
        public System.Windows.Forms.TextBox txtDetail;
        public System.Windows.Forms.Label Label1;
        public System.Windows.Forms.GroupBox Frame1;
        public System.Windows.Forms.Button cmdCancel;
        public System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.ComboBox cmbGeoDBType;
        private System.Windows.Forms.Label label2;
	}
}
