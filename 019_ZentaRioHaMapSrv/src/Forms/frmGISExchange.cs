/*
 * A dialog that exchanges data between a GIS layer or table and the gateway entries, in the load
 * or save direction set by m_bLoad. Init stores the data sources and gateway settings, lets
 * InitControl set the caption and enable controls for the direction, then lets ReadData fill the
 * list from the gateway table and copy the log settings into the controls. cmdOK_Click runs one
 * awaited exchange per selected entry and deselects each processed one. The gateway settings
 * object is shared: ReadData reads it, SaveData writes it, and the exchange consumes it.
 */
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.Properties;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ZentaRio.HaMapSrv.Forms
{
	[DesignerGenerated]
	public class frmGISExchange : Form
	{
		/// <summary>
		/// Must be set before Init, because InitControl and ReadData read it to choose the caption,
		/// the enabled controls and the record filter.
		/// </summary>
		public bool m_bLoad;

		/// <summary>
		/// Init resets this to false. cmdOK_Click sets it true whenever an entry is deselected,
		/// which includes entries whose record was not found.
		/// </summary>
		public bool m_bUpdated;

		/// <summary>
		/// Holds the log and selection-set settings. ReadData shows them, SaveData overwrites them
		/// from the controls, and cmdOK_Click passes them on.
		/// </summary>
		private CHaSrvRenderer m_oGISGatewayInfo;

		private CHaExgDataSource[] m_oDataSource;

		private CHaDataCombo m_oUpdateSelSetDataCombo;

		private CHaDataCombo m_oNewSelSetDataCombo;

		public ToolTip ToolTip1;

		public Button cmdNewSelSet;

		public Button cmdUpdateSelSet;

		public ComboBox cmbNewSelSet;

		public ComboBox cmbUpdateSelSet;

		public Button cmdLogfile;

		public TextBox txtLogfile;

		public CheckBox chkHistory;

		public Button cmdClose;

		public Button cmdOK;

		public Button cmdClear;

		public Button cmdShow;

		public Button cmdSelectAll;

		public Button cmdClearAll;

		public ListBox lstCluster;

		public GroupBox Frame1;

		public Label lblNewSelSet;

		public Label lblUpdateSelset;

		private IContainer components;

		/// <summary>
		/// ReadData runs only if InitControl succeeded. m_bUpdated is reset either way, and false
		/// comes back if either step fails, for example when no gateway row matches the filter.
		/// </summary>
		public bool Init(CHaExgDataSource[] oDataSource, CHaSrvRenderer oGISGatewayInfo)
		{
			m_oDataSource = oDataSource;
			m_oGISGatewayInfo = oGISGatewayInfo;
			bool bOK = false;
			bOK = InitControl();
			if (bOK)
			{
				bOK = ReadData();
			}
			m_bUpdated = false;
			return bOK;
		}

		/// <summary>
		/// Either combo Init failing returns false before any control is enabled. In save mode, the
		/// show, clear, log and selection-set controls are disabled.
		/// </summary>
		public bool InitControl()
		{
			bool result = false;
			if (m_bLoad)
			{
				Text = Resources.STR_LOAD_DATA_FROM_GIS_LAYER_OR_TABLE;
				cmdOK.Text = "Load";
			}
			else
			{
				Text = Resources.STR_SAVE_DATA_TO_GIS_LAYER_OR_TABLE;
				cmdOK.Text = "Save";
			}
			m_oUpdateSelSetDataCombo = new CHaDataCombo();
			if (!m_oUpdateSelSetDataCombo.Init(cmbUpdateSelSet, 98, true, false, true))
			{
				return result;
			}
			m_oNewSelSetDataCombo = new CHaDataCombo();
			if (!m_oNewSelSetDataCombo.Init(cmbNewSelSet, 98, true, false, true))
			{
				return result;
			}
			cmdShow.Enabled = m_bLoad;
			cmdClear.Enabled = m_bLoad;
			chkHistory.Enabled = m_bLoad;
			txtLogfile.Enabled = m_bLoad;
			cmdLogfile.Enabled = m_bLoad;
			lblUpdateSelset.Enabled = m_bLoad;
			cmbUpdateSelSet.Enabled = m_bLoad;
			cmdUpdateSelSet.Enabled = m_bLoad;
			lblNewSelSet.Enabled = m_bLoad;
			cmbNewSelSet.Enabled = m_bLoad;
			cmdNewSelSet.Enabled = m_bLoad;
			return true;
		}

		/// <summary>
		/// FileInfo.CreateText creates the file or empties an existing one. Errors are swallowed,
		/// so the log text box keeps its name even if the file could not be made.
		/// </summary>
		private void CreateTxtFile(string sFileName)
		{
			try
			{
				new FileInfo(sFileName).CreateText().Dispose();
			}
			catch
			{
			}
		}

		public bool ReadData()
		{
			bool bOK = false;
			XDBTable xDBTable = null;
			CHaWinAPI cHaWinAPI = new CHaWinAPI();
			try
			{
				lstCluster.Items.Clear();
				xDBTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoGISGate, -999, -999);
				if (xDBTable == null)
				{
					return false;
				}
				string filter;
				if (m_bLoad)
				{
					// Load lists rows with UPDATEDR 0 or 1 and save lists rows with 0 or 2. Rows
					// are ordered by SEQ.
					filter = "UPDATEDR=0 .or. UPDATEDR=1";
				}
				else
				{
					filter = "UPDATEDR=0 .or. UPDATEDR=2";
				}
				HnRecSet recSet = new HnRecSet();
				int nCount = xDBTable.Query(filter, "SEQ", recSet, 1, true);
				// With no matching rows the list stays empty and Init fails. The finally block
				// still resets the table.
				if (nCount < 1)
				{
					return false;
				}
				// The record set is indexed from 1, and the do-while is entered only when nCount
				// is at least 1. A row with first field "A1" and second field "North" is listed as
				// "A1, North". Rows with a blank first field are skipped.
				int i = 1;
				do
				{
					string sItem = CHaStrHandle.StrTrim(recSet.Item(i).Item(1).Value);
					if (sItem.Length > 0)
					{
						string sDesc = CHaStrHandle.StrTrim(recSet.Item(i).Item(2).Value);
						if (sDesc.Length > 0)
						{
							sItem = sItem + ", " + sDesc;
						}
						lstCluster.Items.Add(sItem);
					}
					i++;
				}
				while (i <= nCount);
				cmdSelectAll_Click(cmdSelectAll, new EventArgs());
				chkHistory.CheckState = (m_oGISGatewayInfo.m_bGISGateLogUpdate ? CheckState.Checked : CheckState.Unchecked);
				// Called directly because assigning an unchanged CheckState raises no event, and
				// the log controls must still follow the box.
				chkHistory_CheckStateChanged(chkHistory, new EventArgs());
				// The stored log file is used only if its name is longer than one character and
				// the file exists.
				if (m_oGISGatewayInfo.m_sGISGateLogfile.Length > 1 && cHaWinAPI.FileExists(m_oGISGatewayInfo.m_sGISGateLogfile))
				{
					txtLogfile.Text = m_oGISGatewayInfo.m_sGISGateLogfile;
				}
				if (txtLogfile.Text.Trim().Length < 1)
				{
					// The fallback is a relative name built from the project key, created empty at
					// once.
					txtLogfile.Text = CHaPrjSrv.GetPrjKey() + ".log";
					CreateTxtFile(CHaPrjSrv.GetPrjKey() + ".log");
				}
				bOK = true;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.trace, MsgBoxStyle.Information, false, true, "");
			}
			finally
			{
				// Runs on every path, including the early returns above.
				xDBTable?.Reset();
				xDBTable = null;
			}
			return bOK;
		}

		public void chkHistory_CheckStateChanged(object eventSender, EventArgs eventArgs)
		{
			txtLogfile.Enabled = chkHistory.CheckState == CheckState.Checked;
			cmdLogfile.Enabled = chkHistory.CheckState == CheckState.Checked;
		}

		public void cmdClear_Click(object eventSender, EventArgs eventArgs)
		{
			CHaMapSelection.ClearMap(true);
		}

		public void cmdClearAll_Click(object eventSender, EventArgs eventArgs)
		{
			int nLast = lstCluster.Items.Count - 1;
			for (int i = 0; i <= nLast; i++)
			{
				lstCluster.SetSelected(i, value: false);
			}
		}

		public void cmdClose_Click(object eventSender, EventArgs eventArgs)
		{
			Close();
		}

		/// <summary>
		/// The text box changes only when the save-type dialog reports a chosen file.
		/// </summary>
		public void cmdLogfile_Click(object eventSender, EventArgs eventArgs)
		{
			string oFileName = "";
			if (CHaCommonMapUtl.GetFileName(ref oFileName, CHaWinAPI.DlgOpenType.CHaSave, "txt", "txt files", Resources.STR_SELECT_DESIRED_LOG_FILE, IntPtr.Zero))
			{
				txtLogfile.Text = oFileName;
			}
		}

		/// <summary>
		/// The selected item's text before its first comma seeds the buffer for Hx_RunSelectID. If
		/// that call returns true, the buffer's contents replace it. The combo is then refreshed
		/// with the result, which is an empty string if nothing was selected and the call returned
		/// false.
		/// </summary>
		public void cmdNewSelSet_Click(object eventSender, EventArgs eventArgs)
		{
			CHaStrHandle cHaStrHandle = new CHaStrHandle();
			StringBuilder stringBuilder = new StringBuilder(100);
			string sSelSet;
			if (cmbNewSelSet.SelectedIndex >= 0)
			{
				sSelSet = cHaStrHandle.GetFirstToken(cmbNewSelSet.GetItemText(cmbNewSelSet.Items[cmbNewSelSet.SelectedIndex]), ",").Trim();
				stringBuilder.Append(sSelSet);
			}
			else
			{
				sSelSet = "";
			}
			if (ZentaRio.Common.HxDll.Hx_RunSelectID(Handle, 106, false, stringBuilder))
			{
				sSelSet = stringBuilder.ToString();
			}
			m_oNewSelSetDataCombo.Refresh(true, sSelSet, false, true);
		}

		/// <summary>
		/// Selection sets are stored as the combo text before its first comma. Always returns true.
		/// </summary>
		private bool SaveData()
		{
			CHaStrHandle cHaStrHandle = new CHaStrHandle();
			m_oGISGatewayInfo.m_bGISGateLogUpdate = chkHistory.CheckState == CheckState.Checked;
			m_oGISGatewayInfo.m_sGISGateLogfile = txtLogfile.Text;
			m_oGISGatewayInfo.m_sGISGateUpdateSelSet = cHaStrHandle.GetFirstToken(cmbUpdateSelSet.Text, ",");
			m_oGISGatewayInfo.m_sGISGateNewSelSet = cHaStrHandle.GetFirstToken(cmbNewSelSet.Text, ",");
			return true;
		}

		public async void cmdOK_Click(object eventSender, EventArgs eventArgs)
		{
			// Only load mode copies the controls into the settings. Save mode exchanges with the
			// values already held in m_oGISGatewayInfo.
			if (m_bLoad)
			{
				SaveData();
			}
			if (lstCluster.Items.Count < 1)
			{
				return;
			}
			if (lstCluster.SelectedItems.Count < 1)
			{
				return;
			}
			XDBTable oTable = null;
			try
			{
				HnRecord oRec = new HnRecord();
				CHaStrHandle oStr = new CHaStrHandle();
				oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoGISGate, -999, -999);
				// True only for the first record actually exchanged, and false after that call
				// returns.
				bool boClearFirst = true;
				if (oTable != null)
				{
					int nLast = lstCluster.Items.Count - 1;
					for (int i = 0; i <= nLast; i++)
					{
						if (!lstCluster.GetSelected(i))
						{
							continue;
						}
						// The ID is the item text before the first comma, so "A1, North" gives
						// "A1".
						string sID = oStr.GetFirstToken(lstCluster.GetItemText(lstCluster.Items[i]), ",");
						// Defaults to true, so entries whose record cannot be found are deselected
						// too.
						bool bDeselect = true;
						if (oTable.SeekRecord(sID, oRec, DBConst.XDBRecAccept.XDBRecEither, true))
						{
							CMsgSrv.SysMsg(Resources.STR_EXCHANGING_DATA_ON + sID + "'...", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.trace, MsgBoxStyle.Information, false, true, "");
							int nResult = await CHaDataExchange.Instance.GISExchange(m_bLoad, oRec, m_oDataSource, m_oGISGatewayInfo.m_bGISGateLogUpdate, m_oGISGatewayInfo.m_sGISGateLogfile, m_oGISGatewayInfo.m_sGISGateUpdateSelSet, m_oGISGatewayInfo.m_sGISGateNewSelSet, boClearFirst);
							boClearFirst = false;
							// On 1, a success message is shown. On -1, a failure message is shown
							// and answering No keeps the entry selected. On 3, the entry stays
							// selected silently. Any other value deselects it. The loop moves on
							// to the next entry in every case.
							switch (nResult)
							{
							case 1:
								CMsgSrv.SysMsg(Resources.STR_DATA_EXCHANGE_SUCCEEDED, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.trace, MsgBoxStyle.Information, false, true, "");
								break;
							case -1:
								CMsgSrv.SysMsg(Resources.STR_FAILED1, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.trace, MsgBoxStyle.Information, false, true, "");
								if (CMsgSrv.SysMsg(Resources.STR_DATA_EXCHANGE_FAILED_ON + sID + Resources.STR_CONTINUE1, CHaMsgInfo.MsgType.YesNoCancel, CHaMsgInfo.MsgPlace.map, MsgBoxStyle.YesNo, false, true, "") == MsgBoxResult.No)
								{
									bDeselect = false;
								}
								break;
							case 3:
								bDeselect = false;
								break;
							}
						}
						// Entries left selected can be run again by clicking the button once more.
						if (bDeselect)
						{
							lstCluster.SetSelected(i, value: false);
							m_bUpdated = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg("Load/Save data: " + ex.ToString(), CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.trace, MsgBoxStyle.Information, false, true, "");
			}
			finally
			{
				oTable?.Reset();
				oTable = null;
			}
		}

		public void cmdSelectAll_Click(object eventSender, EventArgs eventArgs)
		{
			int nLast = lstCluster.Items.Count - 1;
			for (int i = 0; i <= nLast; i++)
			{
				lstCluster.SetSelected(i, value: true);
			}
		}

		/// <summary>
		/// The difference form gets the list box and data sources and is shown modally only if its
		/// awaited Init returns true.
		/// </summary>
		public async void cmdShow_Click(object eventSender, EventArgs eventArgs)
		{
			frmGISGateDifference frm = new frmGISGateDifference();
			if (await frm.Init(lstCluster, m_oDataSource))
			{
				frm.ShowDialog(this);
			}
		}

		public void cmdUpdateSelSet_Click(object eventSender, EventArgs eventArgs)
		{
			CHaStrHandle cHaStrHandle = new CHaStrHandle();
			StringBuilder stringBuilder = new StringBuilder(100);
			string sSelSet;
			if (cmbUpdateSelSet.SelectedIndex >= 0)
			{
				// Same flow as cmdNewSelSet_Click, except the item text is trimmed before the
				// first token is taken.
				sSelSet = cHaStrHandle.GetFirstToken(cmbUpdateSelSet.GetItemText(cmbUpdateSelSet.Items[cmbUpdateSelSet.SelectedIndex]).Trim(), ",");
				stringBuilder.Append(sSelSet);
			}
			else
			{
				sSelSet = "";
			}
			if (ZentaRio.Common.HxDll.Hx_RunSelectID(Handle, 106, false, stringBuilder))
			{
				sSelSet = stringBuilder.ToString();
			}
			m_oUpdateSelSetDataCombo.Refresh(true, sSelSet, false, true);
		}

		/// <summary>
		/// KeyPreview, set in InitializeComponent, lets the form see F1 before the focused control
		/// does.
		/// </summary>
		public void frmGISExchange_KeyUp(object eventSender, KeyEventArgs eventArgs)
		{
			if (eventArgs.KeyCode == Keys.F1)
			{
				ZentaRio.Common.HxDll.Hx_RunHelp(Handle, 15, 140);
			}
		}

		public void frmGISExchange_FormClosed(object eventSender, FormClosedEventArgs eventArgs)
		{
		}

		[System.Diagnostics.DebuggerNonUserCode]
		public frmGISExchange()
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

		/// <summary>
		/// Both combos use DropDownList, so their Text is always a listed item or empty. lstCluster
		/// allows extended multiple selection, and cmdClose is the CancelButton, so Escape closes
		/// the form.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmGISExchange));
			ToolTip1 = new ToolTip(components);
			cmdNewSelSet = new Button();
			cmdUpdateSelSet = new Button();
			cmbNewSelSet = new ComboBox();
			cmbUpdateSelSet = new ComboBox();
			cmdLogfile = new Button();
			txtLogfile = new TextBox();
			chkHistory = new CheckBox();
			cmdClose = new Button();
			cmdOK = new Button();
			Frame1 = new GroupBox();
			cmdClear = new Button();
			cmdShow = new Button();
			cmdSelectAll = new Button();
			cmdClearAll = new Button();
			lstCluster = new ListBox();
			lblNewSelSet = new Label();
			lblUpdateSelset = new Label();
			Frame1.SuspendLayout();
			SuspendLayout();
			cmdNewSelSet.BackColor = SystemColors.Control;
			cmdNewSelSet.Cursor = Cursors.Default;
			resources.ApplyResources(cmdNewSelSet, "cmdNewSelSet");
			cmdNewSelSet.ForeColor = SystemColors.ControlText;
			cmdNewSelSet.Name = "cmdNewSelSet";
			cmdNewSelSet.UseVisualStyleBackColor = false;
			cmdNewSelSet.Click += cmdNewSelSet_Click;
			cmdUpdateSelSet.BackColor = SystemColors.Control;
			cmdUpdateSelSet.Cursor = Cursors.Default;
			resources.ApplyResources(cmdUpdateSelSet, "cmdUpdateSelSet");
			cmdUpdateSelSet.ForeColor = SystemColors.ControlText;
			cmdUpdateSelSet.Name = "cmdUpdateSelSet";
			cmdUpdateSelSet.UseVisualStyleBackColor = false;
			cmdUpdateSelSet.Click += cmdUpdateSelSet_Click;
			cmbNewSelSet.BackColor = SystemColors.Window;
			cmbNewSelSet.Cursor = Cursors.Default;
			cmbNewSelSet.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources(cmbNewSelSet, "cmbNewSelSet");
			cmbNewSelSet.ForeColor = SystemColors.WindowText;
			cmbNewSelSet.Name = "cmbNewSelSet";
			cmbUpdateSelSet.BackColor = SystemColors.Window;
			cmbUpdateSelSet.Cursor = Cursors.Default;
			cmbUpdateSelSet.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources(cmbUpdateSelSet, "cmbUpdateSelSet");
			cmbUpdateSelSet.ForeColor = SystemColors.WindowText;
			cmbUpdateSelSet.Name = "cmbUpdateSelSet";
			cmdLogfile.BackColor = SystemColors.Control;
			cmdLogfile.Cursor = Cursors.Default;
			resources.ApplyResources(cmdLogfile, "cmdLogfile");
			cmdLogfile.ForeColor = SystemColors.ControlText;
			cmdLogfile.Name = "cmdLogfile";
			cmdLogfile.UseVisualStyleBackColor = false;
			cmdLogfile.Click += cmdLogfile_Click;
			txtLogfile.AcceptsReturn = true;
			txtLogfile.BackColor = SystemColors.Window;
			txtLogfile.Cursor = Cursors.IBeam;
			resources.ApplyResources(txtLogfile, "txtLogfile");
			txtLogfile.ForeColor = SystemColors.WindowText;
			txtLogfile.Name = "txtLogfile";
			chkHistory.BackColor = SystemColors.Control;
			chkHistory.Cursor = Cursors.Default;
			resources.ApplyResources(chkHistory, "chkHistory");
			chkHistory.ForeColor = SystemColors.ControlText;
			chkHistory.Name = "chkHistory";
			chkHistory.UseVisualStyleBackColor = false;
			chkHistory.CheckStateChanged += chkHistory_CheckStateChanged;
			cmdClose.BackColor = SystemColors.Control;
			cmdClose.Cursor = Cursors.Default;
			cmdClose.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(cmdClose, "cmdClose");
			cmdClose.ForeColor = SystemColors.ControlText;
			cmdClose.Name = "cmdClose";
			cmdClose.UseVisualStyleBackColor = false;
			cmdClose.Click += cmdClose_Click;
			cmdOK.BackColor = SystemColors.Control;
			cmdOK.Cursor = Cursors.Default;
			resources.ApplyResources(cmdOK, "cmdOK");
			cmdOK.ForeColor = SystemColors.ControlText;
			cmdOK.Name = "cmdOK";
			cmdOK.UseVisualStyleBackColor = false;
			cmdOK.Click += cmdOK_Click;
			Frame1.BackColor = SystemColors.Control;
			Frame1.Controls.Add(cmdClear);
			Frame1.Controls.Add(cmdShow);
			Frame1.Controls.Add(cmdSelectAll);
			Frame1.Controls.Add(cmdClearAll);
			Frame1.Controls.Add(lstCluster);
			Frame1.FlatStyle = FlatStyle.System;
			resources.ApplyResources(Frame1, "Frame1");
			Frame1.ForeColor = SystemColors.ControlText;
			Frame1.Name = "Frame1";
			Frame1.TabStop = false;
			cmdClear.BackColor = SystemColors.Control;
			cmdClear.Cursor = Cursors.Default;
			resources.ApplyResources(cmdClear, "cmdClear");
			cmdClear.ForeColor = SystemColors.ControlText;
			cmdClear.Name = "cmdClear";
			cmdClear.UseVisualStyleBackColor = false;
			cmdClear.Click += cmdClear_Click;
			cmdShow.BackColor = SystemColors.Control;
			cmdShow.Cursor = Cursors.Default;
			resources.ApplyResources(cmdShow, "cmdShow");
			cmdShow.ForeColor = SystemColors.ControlText;
			cmdShow.Name = "cmdShow";
			cmdShow.UseVisualStyleBackColor = false;
			cmdShow.Click += cmdShow_Click;
			cmdSelectAll.BackColor = SystemColors.Control;
			cmdSelectAll.Cursor = Cursors.Default;
			resources.ApplyResources(cmdSelectAll, "cmdSelectAll");
			cmdSelectAll.ForeColor = SystemColors.ControlText;
			cmdSelectAll.Name = "cmdSelectAll";
			cmdSelectAll.UseVisualStyleBackColor = false;
			cmdSelectAll.Click += cmdSelectAll_Click;
			cmdClearAll.BackColor = SystemColors.Control;
			cmdClearAll.Cursor = Cursors.Default;
			resources.ApplyResources(cmdClearAll, "cmdClearAll");
			cmdClearAll.ForeColor = SystemColors.ControlText;
			cmdClearAll.Name = "cmdClearAll";
			cmdClearAll.UseVisualStyleBackColor = false;
			cmdClearAll.Click += cmdClearAll_Click;
			lstCluster.BackColor = SystemColors.Window;
			lstCluster.Cursor = Cursors.Default;
			resources.ApplyResources(lstCluster, "lstCluster");
			lstCluster.ForeColor = SystemColors.WindowText;
			lstCluster.Name = "lstCluster";
			lstCluster.SelectionMode = SelectionMode.MultiExtended;
			lblNewSelSet.BackColor = SystemColors.Control;
			lblNewSelSet.Cursor = Cursors.Default;
			resources.ApplyResources(lblNewSelSet, "lblNewSelSet");
			lblNewSelSet.ForeColor = SystemColors.ControlText;
			lblNewSelSet.Name = "lblNewSelSet";
			lblUpdateSelset.BackColor = SystemColors.Control;
			lblUpdateSelset.Cursor = Cursors.Default;
			resources.ApplyResources(lblUpdateSelset, "lblUpdateSelset");
			lblUpdateSelset.ForeColor = SystemColors.ControlText;
			lblUpdateSelset.Name = "lblUpdateSelset";
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Control;
			CancelButton = cmdClose;
			Controls.Add(cmdNewSelSet);
			Controls.Add(cmdUpdateSelSet);
			Controls.Add(cmbNewSelSet);
			Controls.Add(cmbUpdateSelSet);
			Controls.Add(cmdLogfile);
			Controls.Add(txtLogfile);
			Controls.Add(chkHistory);
			Controls.Add(cmdClose);
			Controls.Add(cmdOK);
			Controls.Add(Frame1);
			Controls.Add(lblNewSelSet);
			Controls.Add(lblUpdateSelset);
			Cursor = Cursors.Default;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmGISExchange";
			ShowInTaskbar = false;
			FormClosed += frmGISExchange_FormClosed;
			KeyUp += frmGISExchange_KeyUp;
			Frame1.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
