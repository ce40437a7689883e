/*
 * A dialog for editing a list of hot links (a file path or web address plus a description) for one
 * ID. The caller sets the public m_ fields, calls Init, shows the form, and reads m_bOk or
 * m_bErase after it closes. Init runs InitData, then InitControl, then UpdateData(false), which
 * fills the list view from m_oRecSet. The list view is the working copy while the dialog is open.
 * OK writes it back through SaveData, which grows or shrinks m_oRecSet to match the row count and
 * then copies every row into its record.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Obvebex.DataAccess;
using Obvebex.HaTools;

namespace Obvebex.Common.Core
{
	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class frmHotLink : System.Windows.Forms.Form
	{


		/// <summary>
		/// Set to true only after OK has saved successfully; Cancel and Escape leave it false.
		/// </summary>
		public bool m_bOk;
		/// <summary>
		/// Set by the Erase button, which closes the form without calling SaveData.
		/// </summary>
		public bool m_bErase;
		/// <summary>
		/// Must not be null, because InitControl reads its Length; SaveData writes it into the ID
		/// field of each saved record.
		/// </summary>
		public string m_sID;
		public string m_sDescription;
		/// <summary>
		/// Indexed from 1 to Count. It may be null, in which case SaveData creates a new set if the
		/// list has rows.
		/// </summary>
		public Obvebex.DataAccess.HnRecSet m_oRecSet;
		/// <summary>
		/// Record shown in the text boxes at start; SaveData also uses it as the source for new
		/// rows when the set is empty.
		/// </summary>
		public Obvebex.DataAccess.HnRecord m_oRec;
		/// <summary>
		/// When true, Erase is disabled and OK is captioned "Create".
		/// </summary>
		public bool m_bBlank;
		public int m_nDataTableInfo;
		/// <summary>
		/// Controls the form height, whether OK saves, and whether Escape closes the form.
		/// </summary>
		public bool m_bEditable;

		/// <summary>
		/// Row that Update and Delete act on and that the text boxes mirror; it is null when the
		/// list is empty or cleared.
		/// </summary>
		private ListViewItem m_oActItem = null;

		public System.Windows.Forms.TextBox txtDescription;
		public System.Windows.Forms.Button cmdClear;
		public System.Windows.Forms.Button cmdDelete;
		public System.Windows.Forms.Button cmdInsert;
		public System.Windows.Forms.Button cmdUpdate;
		public System.Windows.Forms.Button cmdLaunch;
		public System.Windows.Forms.CheckBox chkWebLink;
		public System.Windows.Forms.Button cmdHotLink;
		public System.Windows.Forms.TextBox txtHotLink;
		public System.Windows.Forms.Button cmdOk;
		public System.Windows.Forms.Button cmdCancel;
		public System.Windows.Forms.Button cmdErase;
		public System.Windows.Forms.ListView lstView;
		public System.Windows.Forms.Label Label2;
		public System.Windows.Forms.Label Label1;
		private System.ComponentModel.IContainer components;

		private bool InitData()
		{
			// Function to set up data variables for the first time

			m_bOk = false;
			m_bErase = false;

			// Acquire initial record
			if (m_oRecSet != null)
			{
				// First record, since the set is indexed from 1.
				m_oRec = m_oRecSet.Item(1);
			}

			return true;
		}
		private bool InitControl()
		{

			// Function to set up forms for the first time
			Obvebex.HaTools.CHaSysMatrics oSysMetrics = new Obvebex.HaTools.CHaSysMatrics();

			// Only X and Y are applied, so the zero width and height are ignored and the form is
			// centred on the primary screen.
			SetBounds((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2, 0, 0, BoundsSpecified.X | BoundsSpecified.Y);
			if (m_sID.Length == 0)
			{
				Text = "Hot Link";
			}
			else
			{
				Text = "Hot Link - " + m_sID;
				if (!(m_sDescription == null) && m_sDescription.Length > 0)
				{
					Text = Text + ", " + m_sDescription;
				}
			}
			// Two equal columns; the Description column is sub-item 1, which ReadData, SaveData
			// and the click handlers index directly.
			lstView.Columns.Add("", "Hot Link", Convert.ToInt32(lstView.Width / 2));
			lstView.Columns.Add("", "Description", Convert.ToInt32(lstView.Width / 2));

			InitAdditionalFormCtrl(this);

			// Call function to aset forms height based on form mode
			if (m_bEditable)
			{
				// Editable mode extends to the bottom of Erase plus a margin equal to the list's
				// top; read-only mode stops one margin below the list. For example, with Top 8,
				// list Height 100 and title 20, the read-only height is 8*2+100+20 = 136.
				Height = (cmdErase.Top + cmdErase.Height) + lstView.Top + oSysMetrics.nDlgTitleHeight;
			}
			else
			{
				Height = (2 * lstView.Top) + lstView.Height + oSysMetrics.nDlgTitleHeight;
			}
			return true;
		}
		public void InitAdditionalFormCtrl(frmHotLink frm)
		{
			frm.cmdErase.Enabled = !frm.m_bBlank;
			frm.cmdOk.Text = frm.m_bBlank ? "Create" : "Update";
		}
		private bool UpdateData(bool bSaveValidate)
		{

			// Function to save/read data from the form
			// (bSaveValidate = True)   => Save UI data to data variables
			// (bSaveValidate = False)  => Populate UI data from data variables

			bool b = false;
			b = false;

			if (bSaveValidate)
			{
				// Save data
				b = SaveData();
			}
			else
			{
				// Retrieve data
				b = ReadData();
			}

			return b;
		}
		private bool ReadData()
		{
			int iField;
			int iCount, iRecs;
			HnRecord oRec;
			string sTemp;
			string sTemp1;

			iField = 0;
			sTemp = "";
			sTemp1 = "";
			if (m_oRecSet == null)
			{
				return true;
			}

			iCount = m_oRecSet.Count;
			if (iCount > 0)
			{
				// Get related entities list
				for (iRecs = 1; iRecs <= iCount; iRecs++)
				{
					oRec = m_oRecSet.Item(iRecs);
					// A FindField result of 0 or less means the field is absent, so that column is
					// skipped.
					iField = oRec.FindField("HOTLINK", 1);
					if (iField > 0)
					{
						sTemp = Obvebex.HaTools.CHaStrHandle.StrTrim(oRec.Item(iField).Value);
					}
					iField = oRec.FindField("DESCRIPT", 1);
					if (iField > 0)
					{
						sTemp1 = Obvebex.HaTools.CHaStrHandle.StrTrim(oRec.Item(iField).Value);
					}

					ListViewItem oItem = lstView.Items.Add(sTemp);
					// A new item holds only its main text as sub-item 0, so normally the Insert
					// branch adds the description at index 1.
					if (oItem.SubItems.Count > 1)
					{
						oItem.SubItems[1].Text = sTemp1;
					}
					else
					{
						oItem.SubItems.Insert(1, new  ListViewItem.ListViewSubItem(null,sTemp1));
					}

					// The first row becomes active, which loads it into the text boxes.
					if (iRecs == 1)
					{
						oItem.Selected = true;
						m_oActItem = oItem;
						lstView_ItemClick(m_oActItem);
					}
				}
			}

			// ResetData then overwrites the text boxes from m_oRec and sets the web-link check
			// box.
			ResetData();

			return true;
		}
		private bool ResetData()
		{
			bool b = false;
			int iField;

			b = false;

			if (m_oRec == null)
			{
				return b;
			}

			iField = m_oRec.FindField("HOTLINK", 1);
			if (iField > 0)
			{
				txtHotLink.Text = Obvebex.HaTools.CHaStrHandle.StrTrim(m_oRec.Item(iField).Value);
				// Changing the check state raises chkWebLink_CheckStateChanged, which toggles the
				// browse button and may add a prefix.
				chkWebLink.CheckState = IsWebLink(txtHotLink.Text) ? CheckState.Checked : CheckState.Unchecked;
			}

			iField = m_oRec.FindField("DESCRIPT", 1);
			if (iField > 0)
			{
				txtDescription.Text = CHaStrHandle.StrTrim(m_oRec.Item(iField).Value);
			}

			b = true;
			return b;
		}
		private bool SaveData()
		{
			// Function to save data from UI to data object
			
			bool bResult = false;
			int iField;
			int iCount =0;

			bResult = false;

			try
			{

				// Make alias field collection reflected the list view
				int iIndex = 0;
				// The record count is first made equal to the row count. For example, with 5
				// records and 3 rows, records 5 and 4 are removed; with 1 record and 3 rows, two
				// more are added.
				iCount = lstView.Items.Count;
				if (m_oRecSet != null)
				{
					iIndex = m_oRecSet.Count;
				}

				if (iIndex > iCount)
				{
					// Removes from the end downward, so each index still exists when it is
					// removed.
					for (int i = iIndex; i >= iCount + 1; i--)
					{
						m_oRecSet.Remove(i);
					}
				}
				else if (iIndex < iCount)
				{
					HnRecord oRec;
					if (m_oRecSet == null)
					{
						m_oRecSet = new Obvebex.DataAccess.HnRecSet();
						oRec = m_oRec;
					}
					else
					{
						oRec = m_oRecSet.Item(1);
						if (oRec == null)
						{
							oRec = m_oRec;
						}
					}
					for (int i = iIndex + 1; i <= iCount; i++)
					{
						// Each added record is passed the first record (or m_oRec) as its source.
						m_oRecSet.Add(oRec, true, "");
					}
				}

				iIndex = iCount;

				if (iIndex > 0)
				{
					HnRecord oRec;
					// Row i (counted from 1) is written to list item i-1, and SEQ receives i, so
					// the list order becomes the stored sequence.
					for (int i = 1; i <= iIndex; i++)
					{
						oRec = m_oRecSet.Item(i);
						ListViewItem oItem = lstView.Items[i - 1];

						iField = oRec.FindField("ID", 1);
						if (iField > 0)
						{
							oRec.Item(iField).Value = m_sID;
						}

						iField = oRec.FindField("HOTLINK", 1);
						if (iField > 0)
						{
							oRec.Item(iField).Value = oItem.Text.Trim();
						}

						iField = oRec.FindField("SEQ", 1);
						if (iField > 0)
						{
							oRec.Item(iField).Value = i;
						}

						iField = oRec.FindField("DESCRIPT", 1);
						if (iField > 0)
						{
							oRec.Item(iField).Value = oItem.SubItems[1].Text;
						}
					}
				}

				bResult = true;

				return bResult;
			}
			catch (Exception oEx)
			{
				// Any failure is shown on screen and returns false, so cmdOK_Click keeps the form
				// open.
				CMsgSrv.SysMsg(oEx.ToString(), CHaMsgInfo.MsgType.System, CHaMsgInfo.MsgPlace.Screen, MsgBoxStyle.Information, false, true, "");
			}

			return bResult;
		}

		public void chkWebLink_CheckStateChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Browsing for a file is allowed only while the link is not marked as a web link.
			cmdHotLink.Enabled = chkWebLink.CheckState == CheckState.Unchecked;

			if (chkWebLink.CheckState == CheckState.Checked)
			{
				txtHotLink.Text = GetWebLink(txtHotLink.Text.Trim());
			}

		}
		public void cmdCancel_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			m_bOk = false;
			Close();
		}
		public void cmdClear_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Only the list is emptied; records are removed from m_oRecSet when OK saves.
			lstView.Items.Clear();
			m_oActItem = null;
			lstView.Focus();
		}
		public void cmdDelete_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			try
			{
				if (m_oActItem == null)
				{
					return;
				}

				// The index is captured before removal, because the removed item no longer has a
				// valid position afterwards.
				int iActItem = m_oActItem.Index;

				lstView.Items.RemoveAt(m_oActItem.Index);
				if (lstView.Items.Count == 0)
				{
					m_oActItem = null;
				}
				else
				{
					// make the item before the deleted one (or the new first item) the active item
					if (iActItem > 0)
					{
						// For example, deleting row 2 makes row 1 active, and deleting row 0 makes
						// the new row 0 active.
						lstView_ItemClick(lstView.Items[iActItem - 1]);
					}
					else
					{
						lstView_ItemClick(lstView.Items[0]);
					}
				}

				// lstView_ItemClick does not change the selection, so a row that is still selected
				// takes over as the active item.
				if (lstView.SelectedItems.Count > 0)
				{
					lstView_ItemClick(lstView.SelectedItems[0]);
					lstView.Focus();
				}
			}
			catch (Exception exc)
			{
				Trace.WriteLine(exc.ToString());
				m_oActItem = null;
			}
		}

		public void cmdErase_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			m_bErase = true;
			Close();
		}
		public void cmdHotLink_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			string sFileName = "";

			string sFilter = "*";
			// On success, GetFileName fills sFileName through the ref parameter.
			if (CHaCommonMapUtl.GetFileName(ref sFileName, Obvebex.HaTools.CHaWinAPI.DlgOpenType.DlgOpen, sFilter, "File or Program",
				Obvebex.Common.Core.Properties.Resources.STR_Locate_File_or_Program, System.IntPtr.Zero) == true)
			{
				txtHotLink.Text = sFileName;
			}
			return;
		}


		public void cmdLaunch_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			string sFile;
			Obvebex.HaTools.CHaWinAPI oWinAPI = new Obvebex.HaTools.CHaWinAPI();


			sFile = txtHotLink.Text.Trim();
			if (sFile.Length < 1)
			{
				return;
			}
			
			sFile = GetWebLink(sFile);

			oWinAPI.ExecuteLink(sFile);
		}
		public void cmdInsert_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Rejects empty text and any link already in the list, compared case-insensitively.
			if (!IsInputValid())
			{
				return;
			}

			string s = txtHotLink.Text.Trim();

			ListViewItem oItem = lstView.Items.Add(s);
			if (oItem.SubItems.Count > 1)
			{
				oItem.SubItems[1].Text = txtDescription.Text;
			}
			else
			{
				oItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null,txtDescription.Text));
			}

			lstView.Focus();
			oItem.Selected = true;
			m_oActItem = oItem;
		}

		public void cmdOK_Click(System.Object eventSender, System.EventArgs eventArgs)
		{

			if (!m_bEditable)
			{
				return;
			}

			// The form closes only if saving succeeds.
			if (UpdateData(true))
			{
				m_bOk = true;
				Close();
			}
		}
		public void cmdUpdate_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			try
			{
				if (m_oActItem == null)
				{
					return;
				}

				string s = txtHotLink.Text.Trim();
				if (s.Length < 1)
				{
					return;
				}

				// if it is not changed, no need to check for dups
				if (m_oActItem.Text.ToUpper() != s.ToUpper())
				{
					// Without the check above, IsInputValid would match the active row against
					// itself.
					if (!IsInputValid())
					{
						return;
					}
				}

				m_oActItem.Text = s;
				if (m_oActItem.SubItems.Count > 1)
				{
					m_oActItem.SubItems[1].Text = txtDescription.Text;
				}
				else
				{
					m_oActItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null,txtDescription.Text));
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// Must be called before the form is shown; each step runs only if the previous one
		/// returned true.
		/// </summary>
		public bool Init()
		{
			// Function to validate data, initialize form variables and UI and populate UI data

			bool b = InitData();
			if (b)
			{
				// Set up individual controls before populating them
				b = InitControl();
			}
			if (b)
			{
				// Populate UI controls with required data from passed arguments
				b = UpdateData(false);
			}
			return b;
		}
		private bool IsInputValid()
		{
			string s;
			bool b;

			b = false;
			
			s = txtHotLink.Text.Trim();
			if (s.Length < 1)
			{
				return b;
			}

			if (lstView.Items.Count > 0)
			{
				// check for duplicates
				for (int i = 0; i < lstView.Items.Count; i++)
				{
					// The comparison ignores case, so "C:\A.TXT" matches "c:\a.txt".
					if (lstView.Items[i].Text.ToUpper() == s.ToUpper())
					{
						CMsgSrv.SysMsg(Obvebex.Common.Core.Properties.Resources.STR_Duplicated_Hot_Link, CHaMsgInfo.MsgType.User, CHaMsgInfo.MsgPlace.ScreenAndLog,
							MsgBoxStyle.ApplicationModal, false, true, "");
						return b;
					}
				}
			}

			b = true;
			return b;
		}
		private string GetWebLink(string sLink)
		{
			string s = "";

			// append "http://" to weblink, only if user modify is to point to a http link
			s = sLink;
			if ((chkWebLink.CheckState == CheckState.Checked) && (sLink.IndexOf(":") + 1 < 1))
			{
				s = "http://" + sLink;
			}

			return s;
		}
		private bool IsWebLink(string sLink)
		{
			sLink = sLink.ToUpper();
			return sLink.IndexOf("HTTP://") + 1 >= 1;
		}

		public void frmHotLink_KeyDown(Object eventSender, KeyEventArgs eventArgs)
		{
			// only when form is opened in read only mode
			if (eventArgs.KeyCode == Keys.Escape && !m_bEditable)
			{
				// KeyPreview is set, so the form sees Escape before the focused control does.
				cmdCancel_Click(cmdCancel, new System.EventArgs());
			}
		}

		public void lstView_DoubleClick(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (m_oActItem == null)
			{
				return;
			}
			if (lstView.SelectedItems.Count <= 0)
			{
				return;
			}

			// Launch hotlink only if hotlink is selected
			if (m_oActItem.Text == lstView.SelectedItems[0].Text)
			{
				cmdLaunch_Click(cmdLaunch, new System.EventArgs());
			}

		}
		private void lstView_ItemClick(ListViewItem Item)
		{

			m_oActItem = Item;
			if (m_oActItem == null)
			{
				return;
			}

			txtHotLink.Text = m_oActItem.Text;
			// Assumes the item has a sub-item 1, which every path that adds rows ensures.
			txtDescription.Text = m_oActItem.SubItems[1].Text;
		}

		private void lstView_Click(object sender, EventArgs e)
		{
			if (lstView.SelectedItems.Count <= 0)
			{
				return;
			}
			// The Click event is routed here and does the same work as lstView_ItemClick for the
			// selected row.
			m_oActItem = lstView.SelectedItems[0];
			if (m_oActItem == null)
			{
				return;
			}

			txtHotLink.Text = m_oActItem.Text;
			txtDescription.Text = m_oActItem.SubItems[1].Text;
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		public frmHotLink()
		{
			InitializeComponent();
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool Disposing)
		{
			if (Disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(Disposing);
		}

		/// <summary>
		/// ApplyResources supplies each control's position, size and text from the form's
		/// resources; the event handlers are wired here.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmHotLink));
			txtDescription = new System.Windows.Forms.TextBox();
			cmdClear = new System.Windows.Forms.Button();
			cmdDelete = new System.Windows.Forms.Button();
			cmdInsert = new System.Windows.Forms.Button();
			cmdUpdate = new System.Windows.Forms.Button();
			cmdLaunch = new System.Windows.Forms.Button();
			chkWebLink = new System.Windows.Forms.CheckBox();
			cmdHotLink = new System.Windows.Forms.Button();
			txtHotLink = new System.Windows.Forms.TextBox();
			cmdOk = new System.Windows.Forms.Button();
			cmdCancel = new System.Windows.Forms.Button();
			cmdErase = new System.Windows.Forms.Button();
			lstView = new System.Windows.Forms.ListView();
			Label2 = new System.Windows.Forms.Label();
			Label1 = new System.Windows.Forms.Label();
			SuspendLayout();
			// 
			// txtDescription
			// 
			txtDescription.AcceptsReturn = true;
			txtDescription.BackColor = SystemColors.Window;
			txtDescription.Cursor = Cursors.IBeam;
			resources.ApplyResources(txtDescription, "txtDescription");
			txtDescription.ForeColor = SystemColors.WindowText;
			txtDescription.Name = "txtDescription";
			// 
			// cmdClear
			// 
			cmdClear.BackColor = SystemColors.Control;
			cmdClear.Cursor = Cursors.Default;
			resources.ApplyResources(cmdClear, "cmdClear");
			cmdClear.ForeColor = SystemColors.ControlText;
			cmdClear.Name = "cmdClear";
			cmdClear.UseVisualStyleBackColor = false;
			cmdClear.Click += new System.EventHandler(cmdClear_Click);
			// 
			// cmdDelete
			// 
			cmdDelete.BackColor = SystemColors.Control;
			cmdDelete.Cursor = Cursors.Default;
			resources.ApplyResources(cmdDelete, "cmdDelete");
			cmdDelete.ForeColor = SystemColors.ControlText;
			cmdDelete.Name = "cmdDelete";
			cmdDelete.UseVisualStyleBackColor = false;
			cmdDelete.Click += new System.EventHandler(cmdDelete_Click);
			// 
			// cmdInsert
			// 
			cmdInsert.BackColor = SystemColors.Control;
			cmdInsert.Cursor = Cursors.Default;
			resources.ApplyResources(cmdInsert, "cmdInsert");
			cmdInsert.ForeColor = SystemColors.ControlText;
			cmdInsert.Name = "cmdInsert";
			cmdInsert.UseVisualStyleBackColor = false;
			cmdInsert.Click += new System.EventHandler(cmdInsert_Click);
			// 
			// cmdUpdate
			// 
			cmdUpdate.BackColor = SystemColors.Control;
			cmdUpdate.Cursor = Cursors.Default;
			resources.ApplyResources(cmdUpdate, "cmdUpdate");
			cmdUpdate.ForeColor = SystemColors.ControlText;
			cmdUpdate.Name = "cmdUpdate";
			cmdUpdate.UseVisualStyleBackColor = false;
			cmdUpdate.Click += new System.EventHandler(cmdUpdate_Click);
			// 
			// cmdLaunch
			// 
			cmdLaunch.BackColor = SystemColors.Control;
			cmdLaunch.Cursor = Cursors.Default;
			resources.ApplyResources(cmdLaunch, "cmdLaunch");
			cmdLaunch.ForeColor = SystemColors.ControlText;
			cmdLaunch.Name = "cmdLaunch";
			cmdLaunch.UseVisualStyleBackColor = false;
			cmdLaunch.Click += new System.EventHandler(cmdLaunch_Click);
			// 
			// chkWebLink
			// 
			chkWebLink.BackColor = SystemColors.Control;
			chkWebLink.Cursor = Cursors.Default;
			resources.ApplyResources(chkWebLink, "chkWebLink");
			chkWebLink.ForeColor = SystemColors.ControlText;
			chkWebLink.Name = "chkWebLink";
			chkWebLink.UseVisualStyleBackColor = false;
			chkWebLink.CheckStateChanged += new System.EventHandler(chkWebLink_CheckStateChanged);
			// 
			// cmdHotLink
			// 
			cmdHotLink.BackColor = SystemColors.Control;
			cmdHotLink.Cursor = Cursors.Default;
			resources.ApplyResources(cmdHotLink, "cmdHotLink");
			cmdHotLink.ForeColor = SystemColors.ControlText;
			cmdHotLink.Name = "cmdHotLink";
			cmdHotLink.UseVisualStyleBackColor = false;
			cmdHotLink.Click += new System.EventHandler(cmdHotLink_Click);
			// 
			// txtHotLink
			// 
			txtHotLink.AcceptsReturn = true;
			txtHotLink.BackColor = SystemColors.Window;
			txtHotLink.Cursor = Cursors.IBeam;
			resources.ApplyResources(txtHotLink, "txtHotLink");
			txtHotLink.ForeColor = SystemColors.WindowText;
			txtHotLink.Name = "txtHotLink";
			// 
			// cmdOk
			// 
			cmdOk.BackColor = SystemColors.Control;
			cmdOk.Cursor = Cursors.Default;
			resources.ApplyResources(cmdOk, "cmdOk");
			cmdOk.ForeColor = SystemColors.ControlText;
			cmdOk.Name = "cmdOk";
			cmdOk.UseVisualStyleBackColor = false;
			cmdOk.Click += new System.EventHandler(cmdOK_Click);
			// 
			// cmdCancel
			// 
			cmdCancel.BackColor = SystemColors.Control;
			cmdCancel.Cursor = Cursors.Default;
			resources.ApplyResources(cmdCancel, "cmdCancel");
			cmdCancel.ForeColor = SystemColors.ControlText;
			cmdCancel.Name = "cmdCancel";
			cmdCancel.UseVisualStyleBackColor = false;
			cmdCancel.Click += new System.EventHandler(cmdCancel_Click);
			// 
			// cmdErase
			// 
			cmdErase.BackColor = SystemColors.Control;
			cmdErase.Cursor = Cursors.Default;
			resources.ApplyResources(cmdErase, "cmdErase");
			cmdErase.ForeColor = SystemColors.ControlText;
			cmdErase.Name = "cmdErase";
			cmdErase.UseVisualStyleBackColor = false;
			cmdErase.Click += new System.EventHandler(cmdErase_Click);
			// 
			// lstView
			// 
			lstView.BackColor = SystemColors.Window;
			resources.ApplyResources(lstView, "lstView");
			lstView.ForeColor = SystemColors.WindowText;
			lstView.FullRowSelect = true;
			lstView.HideSelection = false;
			lstView.Name = "lstView";
			lstView.UseCompatibleStateImageBehavior = false;
			lstView.View = View.Details;
			lstView.Click += new System.EventHandler(lstView_Click);
			lstView.DoubleClick += new System.EventHandler(lstView_DoubleClick);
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
			// frmHotLink
			// 
			AcceptButton = cmdOk;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Control;
			Controls.Add(txtDescription);
			Controls.Add(cmdClear);
			Controls.Add(cmdDelete);
			Controls.Add(cmdInsert);
			Controls.Add(cmdUpdate);
			Controls.Add(cmdLaunch);
			Controls.Add(chkWebLink);
			Controls.Add(cmdHotLink);
			Controls.Add(txtHotLink);
			Controls.Add(cmdOk);
			Controls.Add(cmdCancel);
			Controls.Add(cmdErase);
			Controls.Add(lstView);
			Controls.Add(Label2);
			Controls.Add(Label1);
			Cursor = Cursors.Default;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmHotLink";
			ShowInTaskbar = false;
			KeyDown += new System.Windows.Forms.KeyEventHandler(frmHotLink_KeyDown);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
