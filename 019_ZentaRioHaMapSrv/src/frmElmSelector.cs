/*
 * A small modal dialog that lets the caller pick one of six element kinds by radio button and set
 * an optional blank flag. The caller sets m_nElmType, calls Init to show it in the buttons, shows
 * the form, and reads m_bOk, m_nElmType and m_bBlank after it closes. Each radio button's Tag (0
 * to 5) is the value that the shared CheckedChanged handler copies into m_nElmType.
 */
namespace ZentaRio.HaMapSrv
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class frmElmSelector : System.Windows.Forms.Form
	{


		/// <summary>
		/// Init sets this to false and only the OK handler sets it to true, so closing the window
		/// any other way reports a cancel.
		/// </summary>
		public bool m_bOk;
		public bool m_bBlank;
		public int m_nElmType;
		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.RadioButton optJunction;
		public System.Windows.Forms.RadioButton optTank;
		public System.Windows.Forms.RadioButton optReservoir;
		public System.Windows.Forms.RadioButton optPump;
		public System.Windows.Forms.RadioButton optValve;
		public System.Windows.Forms.RadioButton optPipe;
		public System.Windows.Forms.Panel Picture1;
		public System.Windows.Forms.CheckBox chkBlank;
		public System.Windows.Forms.Button cmdOK;
		private System.ComponentModel.IContainer components;

		public bool Init()
		{
			m_bOk = false;
			System.Windows.Forms.RadioButton opt = null;
			// Values outside 0 to 5 fall back to the junction button; if that button was not
			// already checked, the handler then rewrites m_nElmType to 0, so a value of 9 comes
			// back as 0.
			switch (m_nElmType)
			{
				case 0:
					opt = optJunction;
					break;
				case 1:
					opt = optTank;
					break;
				case 2:
					opt = optReservoir;
					break;
				case 3:
					opt = optPump;
					break;
				case 4:
					opt = optValve;
					break;
				case 5:
					opt = optPipe;
					break;
				default:
					opt = optJunction;
					break;
			}
			opt.Checked = true;
			chkBlank.CheckState = System.Windows.Forms.CheckState.Unchecked;
			return true;

		}
		public void cmdOK_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			m_bBlank = chkBlank.CheckState == System.Windows.Forms.CheckState.Checked;
			m_bOk = true;
			this.Close();
		}

		public void opt_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			System.Windows.Forms.RadioButton opt = (System.Windows.Forms.RadioButton)eventSender;
			if (opt.Checked)
			{
				short Index = System.Convert.ToInt16(opt.Tag);
				m_nElmType = Index;
			}
		}
		[System.Diagnostics.DebuggerNonUserCode()]
		public frmElmSelector() : base()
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmElmSelector));
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.Picture1 = new System.Windows.Forms.Panel();
			this.optJunction = new System.Windows.Forms.RadioButton();
			this.optTank = new System.Windows.Forms.RadioButton();
			this.optReservoir = new System.Windows.Forms.RadioButton();
			this.optPump = new System.Windows.Forms.RadioButton();
			this.optValve = new System.Windows.Forms.RadioButton();
			this.optPipe = new System.Windows.Forms.RadioButton();
			this.chkBlank = new System.Windows.Forms.CheckBox();
			this.cmdOK = new System.Windows.Forms.Button();
			this.Picture1.SuspendLayout();
			this.SuspendLayout();
			//
			//Picture1
			//
			this.Picture1.BackColor = System.Drawing.SystemColors.Control;
			this.Picture1.Controls.Add(this.optJunction);
			this.Picture1.Controls.Add(this.optTank);
			this.Picture1.Controls.Add(this.optReservoir);
			this.Picture1.Controls.Add(this.optPump);
			this.Picture1.Controls.Add(this.optValve);
			this.Picture1.Controls.Add(this.optPipe);
			resources.ApplyResources(this.Picture1, "Picture1");
			this.Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Picture1.Name = "Picture1";
			this.Picture1.TabStop = true;
			//
			//optJunction
			//
			this.optJunction.BackColor = System.Drawing.SystemColors.Control;
			this.optJunction.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optJunction, "optJunction");
			this.optJunction.Name = "optJunction";
			this.optJunction.TabStop = true;
			this.optJunction.Tag = 0;
			this.optJunction.UseVisualStyleBackColor = false;
			this.optJunction.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
			//
			//optTank
			//
			this.optTank.BackColor = System.Drawing.SystemColors.Control;
			this.optTank.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optTank, "optTank");
			this.optTank.Name = "optTank";
			this.optTank.TabStop = true;
			this.optTank.Tag = 1;
			this.optTank.UseVisualStyleBackColor = false;
			this.optTank.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
			//
			//optReservoir
			//
			this.optReservoir.BackColor = System.Drawing.SystemColors.Control;
			this.optReservoir.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optReservoir, "optReservoir");
			this.optReservoir.Name = "optReservoir";
			this.optReservoir.TabStop = true;
			this.optReservoir.Tag = 2;
			this.optReservoir.UseVisualStyleBackColor = false;
			this.optReservoir.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
			//
			//optPump
			//
			this.optPump.BackColor = System.Drawing.SystemColors.Control;
			this.optPump.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPump, "optPump");
			this.optPump.Name = "optPump";
			this.optPump.TabStop = true;
			this.optPump.Tag = 3;
			this.optPump.UseVisualStyleBackColor = false;
			this.optPump.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
			//
			//optValve
			//
			this.optValve.BackColor = System.Drawing.SystemColors.Control;
			this.optValve.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optValve, "optValve");
			this.optValve.Name = "optValve";
			this.optValve.TabStop = true;
			this.optValve.Tag = 4;
			this.optValve.UseVisualStyleBackColor = false;
			this.optValve.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
			//
			//optPipe
			//
			this.optPipe.BackColor = System.Drawing.SystemColors.Control;
			this.optPipe.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPipe, "optPipe");
			this.optPipe.Name = "optPipe";
			this.optPipe.TabStop = true;
			this.optPipe.Tag = 5;
			this.optPipe.UseVisualStyleBackColor = false;
			this.optPipe.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
			//
			//chkBlank
			//
			this.chkBlank.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.chkBlank, "chkBlank");
			this.chkBlank.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkBlank.Name = "chkBlank";
			this.chkBlank.UseVisualStyleBackColor = false;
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
			//frmElmSelector
			//
			this.AcceptButton = this.cmdOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.Picture1);
			this.Controls.Add(this.chkBlank);
			this.Controls.Add(this.cmdOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmElmSelector";
			this.ShowInTaskbar = false;
			this.Picture1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
