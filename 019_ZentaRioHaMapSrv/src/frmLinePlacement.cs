/*
 * A modal dialog that collects a line placement choice (on, above or below, with Tags 0 to 2) and
 * a numeric Y offset. Init loads the current option and offset into the controls. OK parses the
 * text box into m_rYOffset and sets m_bOk, while Cancel only closes the form. The caller reads
 * m_bOk, m_nLinePlaceOption and m_rYOffset after the form closes.
 */
namespace ZentaRio.HaMapSrv
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class frmLinePlacement : System.Windows.Forms.Form
	{


		public bool m_bOk;
		public int m_nLinePlaceOption;
		/// <summary>
		/// Only Save writes this, so it keeps its previous value unless OK is pressed.
		/// </summary>
		public double m_rYOffset;
		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.TextBox txtOffset;
		public System.Windows.Forms.RadioButton optPlaceBelow;
		public System.Windows.Forms.RadioButton optPlaceAbove;
		public System.Windows.Forms.RadioButton optPlaceOn;
		public System.Windows.Forms.Panel Picture1;
		public System.Windows.Forms.GroupBox fraNOL;
		public System.Windows.Forms.Button cmdOK;
		public System.Windows.Forms.Button cmdCancel;
		public System.Windows.Forms.Label Label2;
		public System.Windows.Forms.Label Label1;
		private System.ComponentModel.IContainer components;

		public bool Init(short nPlaceOption, double rOffset)
		{
			this.txtOffset.Text = System.Convert.ToString(rOffset);
			System.Windows.Forms.RadioButton opt = null;
			switch (nPlaceOption)
			{
				case 0:
					opt = optPlaceOn;
					break;
				case 1:
					opt = optPlaceAbove;
					break;
				case 2:
					opt = optPlaceBelow;
					break;
			}
			// The designer starts with optPlaceOn checked, so for option 0, setting Checked raises
			// no CheckedChanged event. The explicit call makes sure m_nLinePlaceOption is written
			// in every case.
			opt.Checked = true;
			optPlace_CheckedChanged(opt, new System.EventArgs());
			return true;
		}

		private bool Save()
		{

			Obvebex.HaTools.CHaStrHandle argoHaStrHand = new Obvebex.HaTools.CHaStrHandle();
			// The offset text is parsed here rather than on each keystroke, so edits are only read
			// when OK is pressed.
			m_rYOffset = argoHaStrHand.Str2Dbl(txtOffset.Text);
			return true;
		}
		public void optPlace_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			System.Windows.Forms.RadioButton opt = (System.Windows.Forms.RadioButton)eventSender;
			if (opt.Checked)
			{
				short Index = System.Convert.ToInt16(opt.Tag);
				m_nLinePlaceOption = Index;
			}
		}
		public void cmdCancel_Click(System.Object eventSender, System.EventArgs eventArgs)
		{

			this.Close();
		}

		public void cmdOK_Click(System.Object eventSender, System.EventArgs eventArgs)
		{

			m_bOk = Save();
			this.Close();
		}
		[System.Diagnostics.DebuggerNonUserCode()]
		public frmLinePlacement() : base()
		{
			InitializeComponent();
		}
		//Form overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool Disposing)
		{
			if (Disposing)
			{
				if (components is not null)
				{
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLinePlacement));
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.txtOffset = new System.Windows.Forms.TextBox();
			this.fraNOL = new System.Windows.Forms.GroupBox();
			this.Picture1 = new System.Windows.Forms.Panel();
			this.optPlaceBelow = new System.Windows.Forms.RadioButton();
			this.optPlaceAbove = new System.Windows.Forms.RadioButton();
			this.optPlaceOn = new System.Windows.Forms.RadioButton();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.fraNOL.SuspendLayout();
			this.Picture1.SuspendLayout();
			this.SuspendLayout();
			//
			//txtOffset
			//
			this.txtOffset.AcceptsReturn = true;
			this.txtOffset.BackColor = System.Drawing.SystemColors.Window;
			this.txtOffset.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtOffset, "txtOffset");
			this.txtOffset.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtOffset.Name = "txtOffset";
			//
			//fraNOL
			//
			this.fraNOL.BackColor = System.Drawing.SystemColors.Control;
			this.fraNOL.Controls.Add(this.Picture1);
			this.fraNOL.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.fraNOL.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.fraNOL, "fraNOL");
			this.fraNOL.Name = "fraNOL";
			this.fraNOL.TabStop = false;
			//
			//Picture1
			//
			this.Picture1.BackColor = System.Drawing.SystemColors.Control;
			this.Picture1.Controls.Add(this.optPlaceBelow);
			this.Picture1.Controls.Add(this.optPlaceAbove);
			this.Picture1.Controls.Add(this.optPlaceOn);
			resources.ApplyResources(this.Picture1, "Picture1");
			this.Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Picture1.Name = "Picture1";
			this.Picture1.TabStop = true;
			//
			//optPlaceBelow
			//
			this.optPlaceBelow.BackColor = System.Drawing.SystemColors.Control;
			this.optPlaceBelow.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPlaceBelow, "optPlaceBelow");
			this.optPlaceBelow.Name = "optPlaceBelow";
			this.optPlaceBelow.TabStop = true;
			this.optPlaceBelow.Tag = 2;
			this.optPlaceBelow.UseVisualStyleBackColor = false;
			this.optPlaceBelow.CheckedChanged += new System.EventHandler(this.optPlace_CheckedChanged);
			//
			//optPlaceAbove
			//
			this.optPlaceAbove.BackColor = System.Drawing.SystemColors.Control;
			this.optPlaceAbove.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPlaceAbove, "optPlaceAbove");
			this.optPlaceAbove.Name = "optPlaceAbove";
			this.optPlaceAbove.TabStop = true;
			this.optPlaceAbove.Tag = 1;
			this.optPlaceAbove.UseVisualStyleBackColor = false;
			this.optPlaceAbove.CheckedChanged += new System.EventHandler(this.optPlace_CheckedChanged);
			//
			//optPlaceOn
			//
			this.optPlaceOn.BackColor = System.Drawing.SystemColors.Control;
			this.optPlaceOn.Checked = true;
			this.optPlaceOn.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPlaceOn, "optPlaceOn");
			this.optPlaceOn.Name = "optPlaceOn";
			this.optPlaceOn.TabStop = true;
			this.optPlaceOn.Tag = 0;
			this.optPlaceOn.UseVisualStyleBackColor = false;
			this.optPlaceOn.CheckedChanged += new System.EventHandler(this.optPlace_CheckedChanged);
			//
			//cmdOK
			//
			this.cmdOK.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdOK, "cmdOK");
			this.cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.UseVisualStyleBackColor = false;
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			//
			//cmdCancel
			//
			this.cmdCancel.BackColor = System.Drawing.SystemColors.Control;
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.cmdCancel, "cmdCancel");
			this.cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.UseVisualStyleBackColor = false;
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			//
			//Label2
			//
			this.Label2.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label2, "Label2");
			this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label2.Name = "Label2";
			//
			//Label1
			//
			this.Label1.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label1, "Label1");
			this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label1.Name = "Label1";
			//
			//frmLinePlacement
			//
			this.AcceptButton = this.cmdOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.cmdCancel;
			this.Controls.Add(this.txtOffset);
			this.Controls.Add(this.fraNOL);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmLinePlacement";
			this.ShowInTaskbar = false;
			this.fraNOL.ResumeLayout(false);
			this.Picture1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
