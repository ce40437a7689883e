/*
 * Collects a start and end sequence number through a modal dialog. The caller sets m_nFromSeq,
 * m_nToSeq and m_nSeqCount, calls Init to copy the first two into the text boxes, then shows the
 * form and reads m_bOk afterwards. OK runs IsInputValid and, only if it passes, SaveData, which
 * writes the parsed text back into the two fields before the form closes. Cancel clears m_bOk and
 * closes. A failed check shows a message, focuses the box at fault and leaves the dialog open.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.VisualBasic;
using System.Data.SqlTypes;
using Obvebex.Common.Core;
using Obvebex.Common;
using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using Obvebex.DataAccess;
using NorvaTix.HaUDFSrv.Properties;
 
namespace NorvaTix.HaUDFSrv
{
	internal class frmBatchRun : Form
	{
		public ToolTip ToolTip1;
		public TextBox txtToSeq;
		public TextBox txtFromSeq;
		public Button cmdCancel;
		public Button cmdOK;
		public Label Label2;
		public Label Label1;
		private IContainer components;

		[DebuggerNonUserCode]
		public frmBatchRun()
		{
			InitializeComponent();
		}

		[DebuggerNonUserCode]
		protected override void Dispose(bool Disposing)
		{
			// components owns the tooltip, so disposing it here releases that tooltip along with
			// the form.
			if (Disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(Disposing);
		}

		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmBatchRun));
			ToolTip1 = new ToolTip(components);
			txtToSeq = new TextBox();
			txtFromSeq = new TextBox();
			cmdCancel = new Button();
			cmdOK = new Button();
			Label2 = new Label();
			Label1 = new Label();
			this.SuspendLayout();
			//
			// txtToSeq
			//
			txtToSeq.AcceptsReturn = true;
			txtToSeq.BackColor = SystemColors.Window;
			txtToSeq.Cursor = Cursors.IBeam;
			resources.ApplyResources(txtToSeq, "txtToSeq");
			txtToSeq.ForeColor = SystemColors.WindowText;
			txtToSeq.Name = "txtToSeq";
			//
			// txtFromSeq
			//
			txtFromSeq.AcceptsReturn = true;
			txtFromSeq.BackColor = SystemColors.Window;
			txtFromSeq.Cursor = Cursors.IBeam;
			resources.ApplyResources(txtFromSeq, "txtFromSeq");
			txtFromSeq.ForeColor = SystemColors.WindowText;
			txtFromSeq.Name = "txtFromSeq";
			//
			// cmdCancel
			//
			cmdCancel.BackColor = SystemColors.Control;
			cmdCancel.Cursor = Cursors.Default;
			cmdCancel.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(cmdCancel, "cmdCancel");
			cmdCancel.ForeColor = SystemColors.ControlText;
			cmdCancel.Name = "cmdCancel";
			cmdCancel.UseVisualStyleBackColor = false;
			cmdCancel.Click += new EventHandler(cmdCancel_Click);
			//
			// cmdOK
			//
			cmdOK.BackColor = SystemColors.Control;
			cmdOK.Cursor = Cursors.Default;
			resources.ApplyResources(cmdOK, "cmdOK");
			cmdOK.ForeColor = SystemColors.ControlText;
			cmdOK.Name = "cmdOK";
			cmdOK.UseVisualStyleBackColor = false;
			cmdOK.Click += new EventHandler(cmdOK_Click);
			//
			// Label2
			//
			Label2.BackColor = SystemColors.Control;
			Label2.Cursor = Cursors.Default;
			resources.ApplyResources(Label2, "Label2");
			Label2.ForeColor = SystemColors.ControlText;
			Label2.Name = "Label2";
			//
			// Label1
			//
			Label1.BackColor = SystemColors.Control;
			Label1.Cursor = Cursors.Default;
			resources.ApplyResources(Label1, "Label1");
			Label1.ForeColor = SystemColors.ControlText;
			Label1.Name = "Label1";
			//
			// frmBatchRun
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Control;
			this.CancelButton = cmdCancel;
			this.Controls.Add(txtToSeq);
			this.Controls.Add(txtFromSeq);
			this.Controls.Add(cmdCancel);
			this.Controls.Add(cmdOK);
			this.Controls.Add(Label2);
			this.Controls.Add(Label1);
			this.Cursor = Cursors.Default;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBatchRun";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Escape also triggers this handler because the button is the form's CancelButton, so
		/// closing by keyboard leaves m_bOk false too.
		/// </summary>
		public void cmdCancel_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			m_bOk = false;
			this.Close();
		}
#region Variable initialization
		/// <summary>
		/// The start defaults to 1 while the end defaults to 0, so a caller that never sets
		/// m_nToSeq gets 0 shown in the end box.
		/// </summary>
		public int m_nFromSeq = 1;
		public int m_nToSeq;
		/// <summary>
		/// Upper limit for the end sequence; if it stays at 0, every positive end value fails
		/// validation.
		/// </summary>
		public int m_nSeqCount;
		public bool m_bOk;
#endregion
#region Dialog behavior defined Functions

		public bool Init()
		{
			return ReadData();
		}

		public bool ReadData()
		{
			// To fill the Edit control with the current value.
			txtFromSeq.Text = m_nFromSeq.ToString();
			txtToSeq.Text = m_nToSeq.ToString();
			return true;
		}


		/// <summary>
		/// Called only from cmdOK_Click, after IsInputValid has returned true.
		/// </summary>
		public bool SaveData()
		{
			// To save contents of Edit controls to the local variables.
			CHaStrHandle oStringFunc = new CHaStrHandle();
			m_nFromSeq = oStringFunc.Str2Lng(txtFromSeq.Text.ToString());
			m_nToSeq = oStringFunc.Str2Lng(txtToSeq.Text.ToString());
			return true;
		}
#endregion

		/// <summary>
		/// Checks the start box first, then the end box, and stops at the first failure, returning
		/// false with focus on that box.
		/// </summary>
		private bool IsInputValid()
		{
			bool IsInputValidRet = false;
			//---------------------------
			//    Validating FROM 
			//---------------------------
			int i = 0;
			IsInputValidRet = false;
			if (txtFromSeq.Text.Trim().Length > 0)
			{
				if (Information.IsNumeric(txtFromSeq.Text.Trim()) == false)
				{
					CMsgSrv.SysMsg(Resources.STR_INVALID_START_SEQUENCE, CHaMsgInfo.MsgType.Stop, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true);
					txtFromSeq.Focus();
					return IsInputValidRet;
				}
				else
				{
					//--- assign value
					i = (int) Convert.ToDouble(txtFromSeq.Text, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
					if (i < 0)
					{
						//--- error message
						CMsgSrv.SysMsg(Resources.STR_INVALID_START_SEQUENCE, CHaMsgInfo.MsgType.Stop, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true);
						txtFromSeq.Focus();
						return IsInputValidRet;
					}
				}
			}
			else
			{
				CMsgSrv.SysMsg(Resources.STR_THE_START_SEQUENCE_CANNOT_BE_BLANK, CHaMsgInfo.MsgType.Stop, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true);
				txtFromSeq.Focus();
				return IsInputValidRet;
			}

			//---------------------------
			//    Validating To 
			//---------------------------
			if (txtToSeq.Text.Trim().Length > 0)
			{
				if (Information.IsNumeric(txtToSeq.Text.Trim()) == false)
				{
					CMsgSrv.SysMsg(Resources.STR_INVALID_END_SEQUENCE, CHaMsgInfo.MsgType.Stop, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true);
					txtToSeq.Focus();
					return IsInputValidRet;
				}
				else
				{
					//--- assign value
					i = (int) Convert.ToDouble(txtToSeq.Text, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
					if (i < 0)
					{
						//--- error message
						CMsgSrv.SysMsg(Resources.STR_INVALID_END_SEQUENCE, CHaMsgInfo.MsgType.Stop, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true);
						txtToSeq.Focus();
						return IsInputValidRet;
					}
					else if (i < double.Parse(txtFromSeq.Text))
					{
						//--- error message
						CMsgSrv.SysMsg(Resources.STR_END_SEQUENCE_CANNOT_BE_LESS_THAN_START, CHaMsgInfo.MsgType.Stop, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true);
						txtToSeq.Focus();
						return IsInputValidRet;
					}
					// Only the end is checked against m_nSeqCount; the start is bounded only
					// indirectly, through the start-not-after-end check.
					if (i > m_nSeqCount)
					{
						//--- error message
						CMsgSrv.SysMsg(Resources.STR_END_SEQUENCE_CANNOT_BE_GREATER_THAN, CHaMsgInfo.MsgType.Stop, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true);
						txtToSeq.Focus();
						return IsInputValidRet;
					}
				}
			}
			else
			{
				CMsgSrv.SysMsg(Resources.STR_THE_END_SEQUENCE_CANNOT_BE_BLANK, CHaMsgInfo.MsgType.Stop, CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.ApplicationModal, false, true);
				txtToSeq.Focus();
				return IsInputValidRet;
			}
			IsInputValidRet = true;
			return IsInputValidRet;
		}

		public void cmdOK_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// The && short-circuits, so the fields change only when validation has succeeded.
			if (IsInputValid() && SaveData())
			{
				m_bOk = true;
				this.Close();
			}
		}
	}
}
