/*
 * A Windows Forms dialog for editing allocation options held in a CHaAllocInfo object that the
 * caller passes to Init. Init runs InitData, InitControl and ReadData in turn and stops at the
 * first one that returns false. InitControl centres the form and fills the demand set combo, and
 * ReadData copies the options into the check boxes and combo. OK writes the controls back into the
 * same object through SaveData and then closes, while Cancel only closes. Init must run before the
 * buttons are used, because every handler reads m_oAllocInfo or m_oDataCombo.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Obvebex.Common;
using Obvebex.Common.Core.Classes;
using Obvebex.HaTools;
using ZentaRio.Common;

namespace NorvaTix.HaAllocSrv
{
	[DesignerGenerated]
	public class frmAddAllocatorOptions : Form
	{
		private static frmAddAllocatorOptions defaultInstance;

		/// <summary>
		/// The caller's options object. SaveData writes to it directly, so the caller sees every
		/// saved change without a copy.
		/// </summary>
		private CHaAllocInfo m_oAllocInfo;

		/// <summary>
		/// Created in InitControl and bound to cmbDemandSet. It stays null until Init has run.
		/// </summary>
		private CHaDataCombo m_oDataCombo;

		public ToolTip ToolTip1;

		public Button cmdDemandSet;

		public ComboBox cmbDemandSet;

		public CheckBox chkDistributeDemand;

		public Button cmdPurge;

		public CheckBox chkEditPolyAttribute;

		public Button cmdLabelPolygon;

		public CheckBox chkOverwriteDemand;

		public CheckBox chkOverwriteJuntionID;

		public GroupBox fraSample4;

		public Panel picOptions2;

		public GroupBox fraSample3;

		public Panel picOptions1;

		public GroupBox fraSample2;

		public Panel picOptions0;

		public Button cmdCancel;

		public Button cmdOK;

		public Label Label2;

		public Label Label1;

		private IContainer components;

		public static frmAddAllocatorOptions Default
		{
			get
			{
				if (defaultInstance == null)
				{
					defaultInstance = new frmAddAllocatorOptions();
					// Clearing the field when the form closes makes the next Default access build
					// a new form instead of returning the closed one.
					defaultInstance.FormClosed += defaultInstance_FormClosed;
				}
				return defaultInstance;
			}
		}

		private static void defaultInstance_FormClosed(object sender, FormClosedEventArgs e)
		{
			defaultInstance = null;
		}

		private bool InitData()
		{
			return true;
		}

		private bool InitControl()
		{
			bool result = false;
			try
			{
				result = false;
				// Only the location is set, so the zero sizes are ignored. For example, a
				// 1920-wide screen and a 400-wide form give x = (1920 - 400) / 2 = 760.
				base.SetBounds((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - Width) / 2, (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - Height) / 2, 0, 0, BoundsSpecified.Location);
				m_oDataCombo = new CHaDataCombo();
				cmbDemandSet.Items.Clear();
				// The placeholder is added before m_oDataCombo fills the list, so SelectedIndex 0
				// picks it unless ReadData selects another set.
				cmbDemandSet.Items.Add("*Active Demand Set*");
				if (m_oDataCombo.Init(cmbDemandSet, 17, true, false, false))
				{
					if (cmbDemandSet.Items.Count > 0)
					{
						cmbDemandSet.SelectedIndex = 0;
					}
					result = true;
					return result;
				}
				result = false;
			}
			catch (Exception expr_70)
			{
				// The exception is shown in a modal message box and then swallowed, so Init
				// returns false.
				Obvebex.Common.Core.CMsgSrv.SysMsg("Initialize Control: " + expr_70.ToString(), CHaMsgInfo.MsgType.Err, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true, "");
				ProjectData.SetProjectError(expr_70);
				ProjectData.ClearProjectError();
			}
			return result;
		}

		private bool UpdateData(bool bSaveValidate)
		{
			// True copies the controls into m_oAllocInfo, and false copies m_oAllocInfo into the
			// controls.
			return bSaveValidate ? SaveData() : ReadData();
		}

		private bool ReadData()
		{
			bool result = false;
			try
			{
				chkOverwriteJuntionID.CheckState = (m_oAllocInfo.m_bOverwriteJnt ? CheckState.Checked : CheckState.Unchecked);
				chkOverwriteDemand.CheckState = (m_oAllocInfo.m_bOverwriteDmd ? CheckState.Checked : CheckState.Unchecked);
				chkEditPolyAttribute.CheckState = (m_oAllocInfo.m_bEditPolyAttribute ? CheckState.Checked : CheckState.Unchecked);
				chkDistributeDemand.CheckState = (m_oAllocInfo.m_bDistributeDemand ? CheckState.Checked : CheckState.Unchecked);
				m_oDataCombo.SelectItem(m_oAllocInfo.m_sDemandSet);
				result = true;
			}
			catch (Exception expr_70)
			{
				ProjectData.SetProjectError(expr_70);
				ProjectData.ClearProjectError();
			}
			if (Information.Err().Number != 0)
			{
				Obvebex.Common.Core.CMsgSrv.SysMsg("Read Data: " + Information.Err().Description, CHaMsgInfo.MsgType.Err, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true, "");
			}
			return result;
		}

		private bool SaveData()
		{
			bool result = false;
			try
			{
				result = false;
				CHaStrHandle cHaStrHandle = new CHaStrHandle();
				m_oAllocInfo.m_bOverwriteJnt = (chkOverwriteJuntionID.CheckState == CheckState.Checked);
				m_oAllocInfo.m_bOverwriteDmd = (chkOverwriteDemand.CheckState == CheckState.Checked);
				m_oAllocInfo.m_bEditPolyAttribute = (chkEditPolyAttribute.CheckState == CheckState.Checked);
				m_oAllocInfo.m_bDistributeDemand = (chkDistributeDemand.CheckState == CheckState.Checked);
				// Taking the first comma token keeps the stored name in the same form that
				// cmdDemandSet_Click passes to Hx_EditDataSet.
				m_oAllocInfo.m_sDemandSet = cHaStrHandle.GetFirstToken(cmbDemandSet.Text, ",");
				result = true;
			}
			catch (Exception expr_B2)
			{
				ProjectData.SetProjectError(expr_B2);
				ProjectData.ClearProjectError();
			}
			return result;
		}

		public void cmdCancel_Click(object eventSender, EventArgs eventArgs)
		{
			Close();
		}

		public void cmdDemandSet_Click(object eventSender, EventArgs eventArgs)
		{
			string sDemandSetName = new CHaStrHandle().GetFirstToken(cmbDemandSet.GetItemText(cmbDemandSet.Items[cmbDemandSet.SelectedIndex]).Trim(), ",");
			HxDll.Hx_EditDataSet(Handle.ToInt32(), 0, sDemandSetName);
			// After the edit, the list is rebuilt with the placeholder first, and the edited set
			// is selected again by name so it stays chosen.
			cmbDemandSet.Items.Clear();
			cmbDemandSet.Items.Add("*Active Demand Set*");
			m_oDataCombo.Refresh(true, "", false, false);
			m_oDataCombo.SelectItem(sDemandSetName);
		}

		public void cmdLabelPolygon_Click(object eventSender, EventArgs eventArgs)
		{
		}

		public void cmdOK_Click(object eventSender, EventArgs eventArgs)
		{
			// IsInputValid always returns true, so the dialog closes whenever SaveData succeeds
			// and stays open when it fails.
			if (IsInputValid() && UpdateData(true))
			{
				Close();
			}
		}

		public bool Init(CHaAllocInfo oAllocInfo)
		{
			m_oAllocInfo = oAllocInfo;
			// Each later step runs only if every earlier step returned true.
			bool flag = InitData();
			if (flag)
			{
				flag = InitControl();
			}
			if (flag)
			{
				flag = UpdateData(false);
			}
			return flag;
		}

		private bool IsInputValid()
		{
			return true;
		}

		private bool IsFieldValid(string sField)
		{
			return true;
		}

		public void cmdPurge_Click(object eventSender, EventArgs eventArgs)
		{
			Cursor current = Cursor.Current;
			try
			{
				current = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				Enabled = false;
				// Saving first makes the purge use the demand set chosen right now. m_oAllocInfo
				// keeps these values even if the dialog is later cancelled.
				UpdateData(true);
				mdlHaAllocSrv.PurgeAllDemands(m_oAllocInfo.m_sDemandSet, true);
			}
			catch (Exception expr_36)
			{
				ProjectData.SetProjectError(expr_36);
				ProjectData.ClearProjectError();
			}
			// The form is enabled again and the cursor restored after both success and a swallowed
			// exception.
			Enabled = true;
			Cursor.Current = current;
		}

		public void frmAddAllocatorOptions_KeyUp(object eventSender, KeyEventArgs eventArgs)
		{
			if (eventArgs.KeyCode == Keys.F1)
			{
				// KeyPreview is set in InitializeComponent, so the form receives F1 even when a
				// child control has focus.
				HxDll.Hx_RunHelpEx(Handle, m_oAllocInfo.m_sHelpFile, 15, 1802);
			}
		}

		[DebuggerNonUserCode]
		public frmAddAllocatorOptions()
		{
			InitializeComponent();
		}

		[DebuggerNonUserCode]
		protected override void Dispose(bool Disposing)
		{
			// components owns ToolTip1, so disposing the container also releases the tooltip.
			if (Disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(Disposing);
		}

		/// <summary>
		/// Texts, positions and sizes come from the form's resources. AcceptButton and CancelButton
		/// make Enter and Esc act as the OK and Cancel buttons.
		/// </summary>
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(frmAddAllocatorOptions));
			ToolTip1 = new ToolTip(components);
			cmdDemandSet = new Button();
			cmbDemandSet = new ComboBox();
			chkDistributeDemand = new CheckBox();
			cmdPurge = new Button();
			chkEditPolyAttribute = new CheckBox();
			cmdLabelPolygon = new Button();
			chkOverwriteDemand = new CheckBox();
			chkOverwriteJuntionID = new CheckBox();
			picOptions2 = new Panel();
			fraSample4 = new GroupBox();
			picOptions1 = new Panel();
			fraSample3 = new GroupBox();
			picOptions0 = new Panel();
			fraSample2 = new GroupBox();
			cmdCancel = new Button();
			cmdOK = new Button();
			Label2 = new Label();
			Label1 = new Label();
			picOptions2.SuspendLayout();
			picOptions1.SuspendLayout();
			picOptions0.SuspendLayout();
			SuspendLayout();
			cmdDemandSet.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(cmdDemandSet, "cmdDemandSet");
			cmdDemandSet.ForeColor = SystemColors.ControlText;
			cmdDemandSet.Name = "cmdDemandSet";
			cmdDemandSet.UseVisualStyleBackColor = false;
			cmdDemandSet.Click += cmdDemandSet_Click;
			cmbDemandSet.BackColor = SystemColors.Window;
			cmbDemandSet.DropDownStyle = ComboBoxStyle.DropDownList;
			componentResourceManager.ApplyResources(cmbDemandSet, "cmbDemandSet");
			cmbDemandSet.ForeColor = SystemColors.WindowText;
			cmbDemandSet.Name = "cmbDemandSet";
			chkDistributeDemand.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(chkDistributeDemand, "chkDistributeDemand");
			chkDistributeDemand.ForeColor = SystemColors.ControlText;
			chkDistributeDemand.Name = "chkDistributeDemand";
			chkDistributeDemand.UseVisualStyleBackColor = false;
			cmdPurge.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(cmdPurge, "cmdPurge");
			cmdPurge.ForeColor = SystemColors.ControlText;
			cmdPurge.Name = "cmdPurge";
			cmdPurge.UseVisualStyleBackColor = false;
			cmdPurge.Click += cmdPurge_Click;
			chkEditPolyAttribute.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(chkEditPolyAttribute, "chkEditPolyAttribute");
			chkEditPolyAttribute.ForeColor = SystemColors.ControlText;
			chkEditPolyAttribute.Name = "chkEditPolyAttribute";
			chkEditPolyAttribute.UseVisualStyleBackColor = false;
			cmdLabelPolygon.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(cmdLabelPolygon, "cmdLabelPolygon");
			cmdLabelPolygon.ForeColor = SystemColors.ControlText;
			cmdLabelPolygon.Name = "cmdLabelPolygon";
			cmdLabelPolygon.UseVisualStyleBackColor = false;
			cmdLabelPolygon.Click += cmdLabelPolygon_Click;
			chkOverwriteDemand.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(chkOverwriteDemand, "chkOverwriteDemand");
			chkOverwriteDemand.ForeColor = SystemColors.ControlText;
			chkOverwriteDemand.Name = "chkOverwriteDemand";
			chkOverwriteDemand.UseVisualStyleBackColor = false;
			chkOverwriteJuntionID.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(chkOverwriteJuntionID, "chkOverwriteJuntionID");
			chkOverwriteJuntionID.ForeColor = SystemColors.ControlText;
			chkOverwriteJuntionID.Name = "chkOverwriteJuntionID";
			chkOverwriteJuntionID.UseVisualStyleBackColor = false;
			picOptions2.BackColor = SystemColors.Control;
			picOptions2.Controls.Add(fraSample4);
			picOptions2.ForeColor = SystemColors.ControlText;
			componentResourceManager.ApplyResources(picOptions2, "picOptions2");
			picOptions2.Name = "picOptions2";
			picOptions2.Tag = 2;
			fraSample4.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(fraSample4, "fraSample4");
			fraSample4.ForeColor = SystemColors.ControlText;
			fraSample4.Name = "fraSample4";
			fraSample4.TabStop = false;
			picOptions1.BackColor = SystemColors.Control;
			picOptions1.Controls.Add(fraSample3);
			picOptions1.ForeColor = SystemColors.ControlText;
			componentResourceManager.ApplyResources(picOptions1, "picOptions1");
			picOptions1.Name = "picOptions1";
			picOptions1.Tag = 1;
			fraSample3.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(fraSample3, "fraSample3");
			fraSample3.ForeColor = SystemColors.ControlText;
			fraSample3.Name = "fraSample3";
			fraSample3.TabStop = false;
			picOptions0.BackColor = SystemColors.Control;
			picOptions0.Controls.Add(fraSample2);
			picOptions0.ForeColor = SystemColors.ControlText;
			componentResourceManager.ApplyResources(picOptions0, "picOptions0");
			picOptions0.Name = "picOptions0";
			picOptions0.Tag = 0;
			fraSample2.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(fraSample2, "fraSample2");
			fraSample2.ForeColor = SystemColors.ControlText;
			fraSample2.Name = "fraSample2";
			fraSample2.TabStop = false;
			cmdCancel.BackColor = SystemColors.Control;
			cmdCancel.DialogResult = DialogResult.Cancel;
			componentResourceManager.ApplyResources(cmdCancel, "cmdCancel");
			cmdCancel.ForeColor = SystemColors.ControlText;
			cmdCancel.Name = "cmdCancel";
			cmdCancel.UseVisualStyleBackColor = false;
			cmdCancel.Click += cmdCancel_Click;
			cmdOK.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(cmdOK, "cmdOK");
			cmdOK.ForeColor = SystemColors.ControlText;
			cmdOK.Name = "cmdOK";
			cmdOK.UseVisualStyleBackColor = false;
			cmdOK.Click += cmdOK_Click;
			Label2.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(Label2, "Label2");
			Label2.ForeColor = SystemColors.ControlText;
			Label2.Name = "Label2";
			Label1.BackColor = SystemColors.Control;
			componentResourceManager.ApplyResources(Label1, "Label1");
			Label1.ForeColor = SystemColors.ControlText;
			Label1.Name = "Label1";
			base.AcceptButton = cmdOK;
			componentResourceManager.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Control;
			base.CancelButton = cmdCancel;
			base.Controls.Add(cmdDemandSet);
			base.Controls.Add(cmbDemandSet);
			base.Controls.Add(chkDistributeDemand);
			base.Controls.Add(cmdPurge);
			base.Controls.Add(chkEditPolyAttribute);
			base.Controls.Add(cmdLabelPolygon);
			base.Controls.Add(chkOverwriteDemand);
			base.Controls.Add(chkOverwriteJuntionID);
			base.Controls.Add(picOptions2);
			base.Controls.Add(picOptions1);
			base.Controls.Add(picOptions0);
			base.Controls.Add(cmdCancel);
			base.Controls.Add(cmdOK);
			base.Controls.Add(Label2);
			base.Controls.Add(Label1);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.KeyPreview = true;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "frmAddAllocatorOptions";
			base.ShowInTaskbar = false;
			base.KeyUp += frmAddAllocatorOptions_KeyUp;
			picOptions2.ResumeLayout(false);
			picOptions1.ResumeLayout(false);
			picOptions0.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
