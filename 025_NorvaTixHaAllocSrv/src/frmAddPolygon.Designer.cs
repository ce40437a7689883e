using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace NorvaTix.HaAllocSrv
{
	public partial class frmAddPolygon
	{
		public ToolTip ToolTip1;
		public TextBox txtID;
		public Button cmdOK;
		public Button cmdCancle;
		public Button cmdID;
		public ComboBox cmbUsage;
		public Label lblID;
		public Label lblUsage;
		private IContainer components;

		protected override void Dispose(bool Disposing)
		{
			if (Disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(Disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmAddPolygon));
			this.ToolTip1 = new ToolTip(this.components);
			this.txtID = new TextBox();
			this.cmdOK = new Button();
			this.cmdCancle = new Button();
			this.cmdID = new Button();
			this.cmbUsage = new ComboBox();
			this.lblID = new Label();
			this.lblUsage = new Label();
			this.SuspendLayout();
			// 
			// txtID
			// 
			this.txtID.AcceptsReturn = true;
			this.txtID.BackColor = SystemColors.Window;
			this.txtID.Cursor = Cursors.IBeam;
			resources.ApplyResources(this.txtID, "txtID");
			this.txtID.ForeColor = SystemColors.WindowText;
			this.txtID.Name = "txtID";
			this.txtID.Enter += new System.EventHandler(this.txtID_Enter);
			// 
			// cmdOK
			// 
			this.cmdOK.BackColor = SystemColors.Control;
			this.cmdOK.Cursor = Cursors.Default;
			resources.ApplyResources(this.cmdOK, "cmdOK");
			this.cmdOK.ForeColor = SystemColors.ControlText;
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.UseVisualStyleBackColor = false;
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancle
			// 
			this.cmdCancle.BackColor = SystemColors.Control;
			this.cmdCancle.Cursor = Cursors.Default;
			resources.ApplyResources(this.cmdCancle, "cmdCancle");
			this.cmdCancle.ForeColor = SystemColors.ControlText;
			this.cmdCancle.Name = "cmdCancle";
			this.cmdCancle.UseVisualStyleBackColor = false;
			this.cmdCancle.Click += new System.EventHandler(this.cmdCancle_Click);
			// 
			// cmdID
			// 
			this.cmdID.BackColor = SystemColors.Control;
			this.cmdID.Cursor = Cursors.Default;
			resources.ApplyResources(this.cmdID, "cmdID");
			this.cmdID.ForeColor = SystemColors.ControlText;
			this.cmdID.Name = "cmdID";
			this.cmdID.UseVisualStyleBackColor = false;
			this.cmdID.Click += new System.EventHandler(this.cmdID_Click);
			// 
			// cmbUsage
			// 
			this.cmbUsage.BackColor = SystemColors.Window;
			this.cmbUsage.Cursor = Cursors.Default;
			resources.ApplyResources(this.cmbUsage, "cmbUsage");
			this.cmbUsage.ForeColor = SystemColors.WindowText;
			this.cmbUsage.Name = "cmbUsage";
			// 
			// lblID
			// 
			this.lblID.BackColor = SystemColors.Control;
			this.lblID.Cursor = Cursors.Default;
			resources.ApplyResources(this.lblID, "lblID");
			this.lblID.ForeColor = SystemColors.ControlText;
			this.lblID.Name = "lblID";
			// 
			// lblUsage
			// 
			this.lblUsage.BackColor = SystemColors.Control;
			this.lblUsage.Cursor = Cursors.Default;
			resources.ApplyResources(this.lblUsage, "lblUsage");
			this.lblUsage.ForeColor = SystemColors.ControlText;
			this.lblUsage.Name = "lblUsage";
			// 
			// frmAddPolygon
			// 
			this.AcceptButton = this.cmdOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Control;
			this.Controls.Add(this.txtID);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdCancle);
			this.Controls.Add(this.cmdID);
			this.Controls.Add(this.cmbUsage);
			this.Controls.Add(this.lblID);
			this.Controls.Add(this.lblUsage);
			this.Cursor = Cursors.Default;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAddPolygon";
			this.ShowInTaskbar = false;
			this.FormClosed += new FormClosedEventHandler(this.frmAddPolygon_FormClosed);
			this.Load += new System.EventHandler(this.frmAddPolygon_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
