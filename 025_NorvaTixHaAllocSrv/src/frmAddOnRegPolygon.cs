/*
 * Edits the table of registered polygon layers through a five-column list view. Init opens the
 * table, builds the columns and reads each record into a row, dropping records whose file is not a
 * layer in the current focus map. The add, delete and clear-all handlers each call SaveData, which
 * rewrites the whole table from the rows. All methods share the table handle, which is reset and
 * cleared on close or when Init fails, so Init must be awaited before the form is shown.
 */
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace NorvaTix.HaAllocSrv
{
	public partial class frmAddOnRegPolygon : Form
	{
		/// <summary>
		/// Open table handle set by InitData; it is null after a failed Init or after the form
		/// closes.
		/// </summary>
		private XDBTable m_oTable;
		/// <summary>
		/// Active layer path: shown read-only on read, replaced by the selected row's file on
		/// Activate, and copied back from the text box on close.
		/// </summary>
		public string m_sActiveLyr;

		public string m_sHelpFile;

		private bool InitData()
		{
			m_oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPolyReg, -999, -999);
			return m_oTable is not null;
		}

		private bool InitControl()
		{
			// Centres the form on the primary screen; only the location is applied, so the 0,0
			// size is ignored.
			this.SetBounds((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2, 0, 0, BoundsSpecified.Location);
			lstView.Columns.Clear();
			// Widths are fractions of the list width (1/9, 1/9, 1/3, 1/5.2, 1/4); e.g. a 520-pixel
			// list gives 57, 57, 173, 100 and 130.
			lstView.Columns.Add("Name", "Name", lstView.Width / 9);
			lstView.Columns.Add("Type", "Type", lstView.Width / 9);
			lstView.Columns.Add("File", "File", lstView.Width / 3);
			lstView.Columns.Add("JntIDFld", "Junction ID Field", (int)(lstView.Width / 5.2));
			lstView.Columns.Add("Usage", "Usage Type Field", lstView.Width / 4);
			return true;
		}

		/// <summary>
		/// True writes the rows to the table; false fills the rows from the table.
		/// </summary>
		private async Task<bool> UpdateData(bool bSaveValidate)
		{
			bool e = false;
			if (bSaveValidate)
			{
				e = SaveData();
			}
			else
			{
				e = await ReadData();
			}
			return e;
		}

		private async Task<bool> ReadData()
		{
			var returnValue = default(bool);
			var pMap = CHaMapSrv.Instance.GetAoFocusMap();
			// Without a focus map nothing is read and false is returned, which makes Init fail.
			if (pMap is null)
				return returnValue;
			HnRecord oRec = new HnRecord();
			CHaStrHandle oStr = new CHaStrHandle();
			returnValue = false;
			string sFile;
			try
			{
				txtActivePolyLayer.Text = m_sActiveLyr;
				if (m_oTable.RecTop())
				{
					do
					{
						if (m_oTable.FetchRecord(oRec))
						{
							sFile = CHaStrHandle.StrTrim(oRec.Item(1).Value);
							// Field 1 holds the layer file; an index below zero means the map does
							// not hold it, so the record is deleted instead of listed.
							if ((await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sFile, 4)) >= 0)
							{
								// A new item has only its main sub-item, so the insert branches
								// run and fill columns 1 to 4 in order: type tag, full file, field
								// 3, field 4.
								var item = lstView.Items.Add(oStr.GetPathFileName(sFile, true));
								if (item.SubItems.Count > 1)
								{
									item.SubItems[1].Text = mdlHaAllocSrv.GetPolygonLayerTypeTag(oRec.Item(2).ToInt32, 44);
								}
								else
								{
									item.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, mdlHaAllocSrv.GetPolygonLayerTypeTag(oRec.Item(2).ToInt32, 44)));
								}

								if (item.SubItems.Count > 2)
								{
									item.SubItems[2].Text = sFile;
								}
								else
								{
									item.SubItems.Insert(2, new ListViewItem.ListViewSubItem(null, sFile));
								}

								if (item.SubItems.Count > 3)
								{
									item.SubItems[3].Text = CHaStrHandle.StrTrim(oRec.Item(3).Value);
								}
								else
								{
									item.SubItems.Insert(3, new ListViewItem.ListViewSubItem(null, CHaStrHandle.StrTrim(oRec.Item(3).Value)));
								}

								if (item.SubItems.Count > 4)
								{
									item.SubItems[4].Text = CHaStrHandle.StrTrim(oRec.Item(4).Value);
								}
								else
								{
									item.SubItems.Insert(4, new ListViewItem.ListViewSubItem(null, CHaStrHandle.StrTrim(oRec.Item(4).Value)));
								}
							}
							else
							{
								m_oTable.DeleteRec();
							}
						}
					}
					while (m_oTable.RecSkip());
				}
				// True even when no record was listed; only an exception leaves it false.
				returnValue = true;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg("Read Data: " + ex.ToString());
			}
			return returnValue;
		}

		private bool SaveData()
		{
			var returnValue = default(bool);
			HnRecord oRec = new HnRecord();
			bool bOk = false;
			int i;
			CHaStrHandle oStr = new CHaStrHandle();
			try
			{
				returnValue = false;
				// The table is emptied first, so afterwards it holds only what the rows are
				// appended as.
				m_oTable.Zap();
				bOk = m_oTable.BlankRecord(oRec);
				if (bOk)
				{
					for (i = 0; i < lstView.Items.Count; i++)
					{
						var item = lstView.Items[i];
						oRec.Item(1).Value = item.SubItems[2].Text;
						// Field 2 is rebuilt from the type column's text up to the first ':',
						// passed through Str2Lng.
						oRec.Item(2).Value = oStr.Str2Lng(oStr.GetFirstToken(item.SubItems[1].Text, ":"));
						oRec.Item(3).Value = item.SubItems[3].Text;
						oRec.Item(4).Value = item.SubItems[4].Text;
						bOk = m_oTable.AppendRecord(oRec);
					}
				}
				// Only the last append's result is returned; with no rows it is the BlankRecord
				// result.
				returnValue = bOk;
			}
			catch (Exception ee)
			{
				System.Diagnostics.Trace.WriteLine(ee.ToString());
			}
			oRec = null;
			return returnValue;
		}

		private void cmdCancel_Click()
		{
			this.Close();
		}

		private void cmdErase_Click()
		{
			this.Close();
		}

		/// <summary>
		/// Closes only when the save succeeds; IsInputValid always returns true.
		/// </summary>
		private async void cmdOK_Click()
		{
			if (IsInputValid())
			{
				if (await UpdateData(true))
				{
					this.Close();
				}
			}
		}

		public async Task<bool> Init()
		{
			bool bOk = InitData();
			if (bOk)
				bOk = InitControl();
			if (bOk)
				bOk = await UpdateData(false);
			// On any failed step the table is reset and dropped, leaving m_oTable null.
			if (!bOk)
			{
				if (m_oTable is not null)
					m_oTable.Reset();
				m_oTable = null;
			}
			return bOk;
		}


		bool IsInputValid()
		{
			return true;
		}

		public void cmdActivate_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (lstView.SelectedItems.Count == 0)
				return;
			// The active layer becomes the full file path in column 2, not the short name.
			txtActivePolyLayer.Text = lstView.SelectedItems[0].SubItems[2].Text;
		}

		public async void cmdAdd_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			try
			{
				frmAddOnAddPolyLyr frm = new frmAddOnAddPolyLyr();
				// When the add dialog's Init fails, nothing is shown or saved.
				if (await frm.Init(this))
				{
					frm.m_sHelpFile = this.m_sHelpFile;
					frm.ShowDialog();
				}
				else
				{
					return;
				}
				// After the modal dialog closes, the current rows are written back to the table.
				SaveData();
			}
			catch (Exception ee)
			{
				CMsgSrv.SysMsg("Register New Layer: " + ee.ToString());
			}
		}

		public void cmdClearAll_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			lstView.Items.Clear();
			// Clearing then saving leaves the table empty.
			SaveData();
		}

		public void cmdClose_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			this.Close();
		}

		public void cmdDelete_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (lstView.SelectedItems.Count == 0)
				return;
			// Only the first selected row is removed.
			int iIndex = lstView.SelectedItems[0].Index;
			lstView.Items.RemoveAt(iIndex);
			SaveData();
		}

		private void frmAddOnRegPolygon_FormClosed(System.Object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
		{
			if (m_oTable is not null)
				m_oTable.Reset();
			m_oTable = null;
			// Keeps the displayed active layer in m_sActiveLyr for the caller to read after
			// closing.
			m_sActiveLyr = txtActivePolyLayer.Text;
		}

		public void frmAddOnRegPolygon_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
			if (eventArgs.KeyCode == Keys.F1)
			{
				HxDll.Hx_RunHelpEx(this.Handle, m_sHelpFile, 15, 1803);
			}
		}

		public frmAddOnRegPolygon()
		{
			InitializeComponent();
		}
	}
}
