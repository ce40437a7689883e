#pragma warning disable CS1591
namespace Obvebex.Common.Core
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class frmSelectClosestJunction : global::System.Windows.Forms.Form
	{
		private Classes.CHaMapSettings m_oMapSettings;

		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.CheckBox chkAddDomain;
		public System.Windows.Forms.RadioButton optClosestToPipe;
		public System.Windows.Forms.RadioButton optDistanceToPipe;
		public System.Windows.Forms.TextBox txtDistance;
		public System.Windows.Forms.Button cmdDistance;
		public System.Windows.Forms.Panel Picture1;
		public System.Windows.Forms.GroupBox Frame1;
		public System.Windows.Forms.Button cmdSelectPipe;
		public System.Windows.Forms.Button cmdClose;
		private global::System.ComponentModel.IContainer components;

		public void cmdClose_Click(object eventSender, global::System.EventArgs eventArgs)
		{
			base.Close();
		}

		public void cmdDistance_Click(object eventSender, global::System.EventArgs eventArgs)
		{
			try
			{

				CMsgSrv.SysMsg(global::Obvebex.Common.Core.Properties.Resources.STR_Please_specify_the_distance_by, CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MessageBox, global::Microsoft.VisualBasic.MsgBoxStyle.Information);

				global::ArcGIS.Core.Geometry.Geometry oGeometry = CHaMapSelection.GetHotSelectObject(GlobalEnum.HotSelMode.HotSelModeCircle, this.Handle);

				if (oGeometry != null && !oGeometry.IsEmpty == true)
				{

					double r = (oGeometry.Extent.Width + oGeometry.Extent.Height) / 4;
					txtDistance.Text = r.ToString();

				}

			}
			catch (global::System.Exception e)
			{
				Obvebex.Common.Core.CMsgSrv.SysMsg("Get Polygon: " + e.ToString(), CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MessageBox, global::Microsoft.VisualBasic.MsgBoxStyle.Information);
			}
			finally
			{
				global::Obvebex.HaTools.CHaWinAPI.EnableWin(this.Handle, true);
			}
		}

		public bool Init(Classes.CHaMapSettings oMapSettings)
		{
			// Get project settings

			m_oMapSettings = oMapSettings;

			txtDistance.Text = m_oMapSettings.m_rJunctionSeachingDist.ToString();
			if (m_oMapSettings.m_bJunctionSeachingClosest == true) this.optClosestToPipe.Checked = true; else this.optDistanceToPipe.Checked = true;
			this.chkAddDomain.CheckState = m_oMapSettings.m_bJunctionSearchingToDomain == true ? global::System.Windows.Forms.CheckState.Checked : global::System.Windows.Forms.CheckState.Unchecked;

			return true;
		}

		public void cmdSelectPipe_Click(object eventSender, global::System.EventArgs eventArgs)
		{

		}

		void frmSelectClosestJunction_FormClosed(object eventSender, global::System.Windows.Forms.FormClosedEventArgs eventArgs)
		{

			global::Obvebex.HaTools.CHaStrHandle oHandle = new global::Obvebex.HaTools.CHaStrHandle();

			// Read control values and put them in project settings

			m_oMapSettings.m_bJunctionSeachingClosest = this.optClosestToPipe.Checked;
			m_oMapSettings.m_rJunctionSeachingDist = oHandle.Str2Dbl(txtDistance.Text);
			m_oMapSettings.m_bJunctionSearchingToDomain = chkAddDomain.CheckState == global::System.Windows.Forms.CheckState.Checked;


			CHaMapBaseSrv.Instance.EnableApplication(global::System.IntPtr.Zero);
			CHaMapSelection.ResetSelection(true);
		}

		public void opt_CheckedChanged(object eventSender, global::System.EventArgs eventArgs)
		{
			var index = ((global::System.Windows.Forms.RadioButton)eventSender);
			if (index.Checked)
			{
				short Index = global::System.Convert.ToInt16(index.Tag);
				txtDistance.Enabled = Index == 1;
				cmdDistance.Enabled = Index == 1;
			}
		}

		public void frmSelectClosestJunction_KeyUp(object eventSender, global::System.Windows.Forms.KeyEventArgs eventArgs)
		{
			if (eventArgs.KeyCode == global::System.Windows.Forms.Keys.F1)
			{
				Common.Interfaces.IHaSysCallSrv srvSysCalls = (Common.Interfaces.IHaSysCallSrv)HaSrvReg.CHaSrvMgr.Instance.GetSrv(typeof(Common.Interfaces.IHaSysCallSrv));
				srvSysCalls.Hx_RunHelp(this.Handle, 15, 113);
			}
		}

		[global::System.Diagnostics.DebuggerNonUserCode()]
		public frmSelectClosestJunction()
		{
			this.InitializeComponent();
		}
		//Form overrides dispose to clean up the component list.
		[global::System.Diagnostics.DebuggerNonUserCode()]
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
		[global::System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new global::System.ComponentModel.Container();
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(frmSelectClosestJunction));
			this.ToolTip1 = new global::System.Windows.Forms.ToolTip(this.components);
			this.chkAddDomain = new global::System.Windows.Forms.CheckBox();
			this.Frame1 = new global::System.Windows.Forms.GroupBox();
			this.Picture1 = new global::System.Windows.Forms.Panel();
			this.optClosestToPipe = new global::System.Windows.Forms.RadioButton();
			this.optDistanceToPipe = new global::System.Windows.Forms.RadioButton();
			this.txtDistance = new global::System.Windows.Forms.TextBox();
			this.cmdDistance = new global::System.Windows.Forms.Button();
			this.cmdSelectPipe = new global::System.Windows.Forms.Button();
			this.cmdClose = new global::System.Windows.Forms.Button();
			this.Frame1.SuspendLayout();
			this.Picture1.SuspendLayout();
			this.SuspendLayout();
			//
			//chkAddDomain
			//
			this.chkAddDomain.BackColor = global::System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.chkAddDomain, "chkAddDomain");
			this.chkAddDomain.ForeColor = global::System.Drawing.SystemColors.ControlText;
			this.chkAddDomain.Name = "chkAddDomain";
			this.chkAddDomain.UseVisualStyleBackColor = false;
			//
			//Frame1
			//
			this.Frame1.BackColor = global::System.Drawing.SystemColors.Control;
			this.Frame1.Controls.Add(this.Picture1);
			this.Frame1.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.Frame1, "Frame1");
			this.Frame1.ForeColor = global::System.Drawing.SystemColors.ControlText;
			this.Frame1.Name = "Frame1";
			this.Frame1.TabStop = false;
			//
			//Picture1
			//
			this.Picture1.BackColor = global::System.Drawing.SystemColors.Control;
			this.Picture1.Controls.Add(this.optClosestToPipe);
			this.Picture1.Controls.Add(this.optDistanceToPipe);
			this.Picture1.Controls.Add(this.txtDistance);
			this.Picture1.Controls.Add(this.cmdDistance);
			resources.ApplyResources(this.Picture1, "Picture1");
			this.Picture1.ForeColor = global::System.Drawing.SystemColors.ControlText;
			this.Picture1.Name = "Picture1";
			this.Picture1.TabStop = true;
			//
			//optClosestToPipe
			//
			resources.ApplyResources(this.optClosestToPipe, "optClosestToPipe");
			this.optClosestToPipe.BackColor = global::System.Drawing.SystemColors.Control;
			this.optClosestToPipe.ForeColor = global::System.Drawing.SystemColors.ControlText;
			this.optClosestToPipe.Name = "optClosestToPipe";
			this.optClosestToPipe.TabStop = true;
			this.optClosestToPipe.Tag = 0;
			this.optClosestToPipe.UseVisualStyleBackColor = false;
			this.optClosestToPipe.CheckedChanged += new global::System.EventHandler(opt_CheckedChanged);
			//
			//optDistanceToPipe
			//
			resources.ApplyResources(this.optDistanceToPipe, "optDistanceToPipe");
			this.optDistanceToPipe.BackColor = global::System.Drawing.SystemColors.Control;
			this.optDistanceToPipe.ForeColor = global::System.Drawing.SystemColors.ControlText;
			this.optDistanceToPipe.Name = "optDistanceToPipe";
			this.optDistanceToPipe.TabStop = true;
			this.optDistanceToPipe.Tag = 1;
			this.optDistanceToPipe.UseVisualStyleBackColor = false;
			this.optDistanceToPipe.CheckedChanged += new global::System.EventHandler(opt_CheckedChanged);
			//
			//txtDistance
			//
			this.txtDistance.AcceptsReturn = true;
			this.txtDistance.BackColor = global::System.Drawing.SystemColors.Window;
			this.txtDistance.Cursor = global::System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtDistance, "txtDistance");
			this.txtDistance.ForeColor = global::System.Drawing.SystemColors.WindowText;
			this.txtDistance.Name = "txtDistance";
			//
			//cmdDistance
			//
			this.cmdDistance.BackColor = global::System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdDistance, "cmdDistance");
			this.cmdDistance.ForeColor = global::System.Drawing.SystemColors.ControlText;
			this.cmdDistance.Name = "cmdDistance";
			this.cmdDistance.UseVisualStyleBackColor = false;
			this.cmdDistance.Click += new global::System.EventHandler(cmdDistance_Click);
			//
			//cmdSelectPipe
			//
			this.cmdSelectPipe.BackColor = global::System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdSelectPipe, "cmdSelectPipe");
			this.cmdSelectPipe.ForeColor = global::System.Drawing.SystemColors.ControlText;
			this.cmdSelectPipe.Name = "cmdSelectPipe";
			this.cmdSelectPipe.UseVisualStyleBackColor = false;
			this.cmdSelectPipe.Click += new global::System.EventHandler(cmdSelectPipe_Click);
			//
			//cmdClose
			//
			this.cmdClose.BackColor = global::System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdClose, "cmdClose");
			this.cmdClose.ForeColor = global::System.Drawing.SystemColors.ControlText;
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.UseVisualStyleBackColor = false;
			this.cmdClose.Click += new global::System.EventHandler(cmdClose_Click);
			//
			//frmSelectClosestJunction
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = global::System.Drawing.SystemColors.Control;
			this.Controls.Add(this.chkAddDomain);
			this.Controls.Add(this.Frame1);
			this.Controls.Add(this.cmdSelectPipe);
			this.Controls.Add(this.cmdClose);
			this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSelectClosestJunction";
			this.ShowInTaskbar = false;
			this.FormClosed += frmSelectClosestJunction_FormClosed;
			this.KeyUp += frmSelectClosestJunction_KeyUp;
			this.Frame1.ResumeLayout(false);
			this.Picture1.ResumeLayout(false);
			this.Picture1.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
#pragma warning restore CS1591
