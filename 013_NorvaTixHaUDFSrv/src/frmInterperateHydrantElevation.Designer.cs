namespace NorvaTix.HaUDFSrv
{
	internal partial class frmInterperateHydrantElevation : System.Windows.Forms.Form
	{
		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.CheckBox chkApplyBlankOnly;
		public System.Windows.Forms.CheckBox chkUpdateUDFDB;
		public System.Windows.Forms.ComboBox cmbHydantElevationField;
		public System.Windows.Forms.Button cmdClose;
		public System.Windows.Forms.Button cmdInterpolate;
		public System.Windows.Forms.CheckBox chkUpdateHydrantLayer;
		public System.Windows.Forms.Label Label1;
		private System.ComponentModel.IContainer components;

		[System.Diagnostics.DebuggerNonUserCode]
		public frmInterperateHydrantElevation()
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInterperateHydrantElevation));
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.chkApplyBlankOnly = new System.Windows.Forms.CheckBox();
			this.chkUpdateUDFDB = new System.Windows.Forms.CheckBox();
			this.cmbHydantElevationField = new System.Windows.Forms.ComboBox();
			this.cmdClose = new System.Windows.Forms.Button();
			this.cmdInterpolate = new System.Windows.Forms.Button();
			this.chkUpdateHydrantLayer = new System.Windows.Forms.CheckBox();
			this.Label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// chkApplyBlankOnly
			//
			this.chkApplyBlankOnly.BackColor = System.Drawing.SystemColors.Control;
			this.chkApplyBlankOnly.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.chkApplyBlankOnly, "chkApplyBlankOnly");
			this.chkApplyBlankOnly.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkApplyBlankOnly.Name = "chkApplyBlankOnly";
			this.chkApplyBlankOnly.UseVisualStyleBackColor = false;
			//
			// chkUpdateUDFDB
			//
			this.chkUpdateUDFDB.BackColor = System.Drawing.SystemColors.Control;
			this.chkUpdateUDFDB.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.chkUpdateUDFDB, "chkUpdateUDFDB");
			this.chkUpdateUDFDB.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkUpdateUDFDB.Name = "chkUpdateUDFDB";
			this.chkUpdateUDFDB.UseVisualStyleBackColor = false;
			//
			// cmbHydantElevationField
			//
			this.cmbHydantElevationField.BackColor = System.Drawing.SystemColors.Window;
			this.cmbHydantElevationField.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmbHydantElevationField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbHydantElevationField, "cmbHydantElevationField");
			this.cmbHydantElevationField.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbHydantElevationField.Name = "cmbHydantElevationField";
			//
			// cmdClose
			//
			this.cmdClose.BackColor = System.Drawing.SystemColors.Control;
			this.cmdClose.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.cmdClose, "cmdClose");
			this.cmdClose.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.UseVisualStyleBackColor = false;
			this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
			//
			// cmdInterpolate
			//
			this.cmdInterpolate.BackColor = System.Drawing.SystemColors.Control;
			this.cmdInterpolate.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cmdInterpolate, "cmdInterpolate");
			this.cmdInterpolate.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdInterpolate.Name = "cmdInterpolate";
			this.cmdInterpolate.UseVisualStyleBackColor = false;
			this.cmdInterpolate.Click += new System.EventHandler(this.cmdInterpolate_Click);
			//
			// chkUpdateHydrantLayer
			//
			this.chkUpdateHydrantLayer.BackColor = System.Drawing.SystemColors.Control;
			this.chkUpdateHydrantLayer.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.chkUpdateHydrantLayer, "chkUpdateHydrantLayer");
			this.chkUpdateHydrantLayer.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkUpdateHydrantLayer.Name = "chkUpdateHydrantLayer";
			this.chkUpdateHydrantLayer.UseVisualStyleBackColor = false;
			this.chkUpdateHydrantLayer.CheckStateChanged += new System.EventHandler(this.chkUpdateHydrantLayer_CheckStateChanged);
			//
			// Label1
			//
			this.Label1.BackColor = System.Drawing.SystemColors.Control;
			this.Label1.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.Label1, "Label1");
			this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label1.Name = "Label1";
			//
			// frmInterperateHydrantElevation
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.cmdClose;
			this.Controls.Add(this.chkApplyBlankOnly);
			this.Controls.Add(this.chkUpdateUDFDB);
			this.Controls.Add(this.cmbHydantElevationField);
			this.Controls.Add(this.cmdClose);
			this.Controls.Add(this.cmdInterpolate);
			this.Controls.Add(this.chkUpdateHydrantLayer);
			this.Controls.Add(this.Label1);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmInterperateHydrantElevation";
			this.ShowInTaskbar = false;
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmInterperateHydrantElevation_KeyUp);
			this.ResumeLayout(false);
		}
	}
}
