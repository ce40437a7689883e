/*
 * Drives the toolbars, the history combo box and the attribute spreads of the attribute browser
 * control. ResetForm, which Form_Load calls, disables every toolbar item and clears the
 * eligibility flags. UpdateForm rebuilds the spreads through RefreshSpd and InitSpd, re-enables
 * the toolbars through initToolBars, and then reads add-on eligibility to set MSX button
 * visibility and call Form_Resize. The history combo box and the ActivateElmID method route
 * navigation through the map service's active element. InitSpd lays out each spread in four
 * sections and records their header rows in m_nSectionStartIndex, which GetSectionStartIndex reads
 * back.
 */
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using static ZentaRio.HaMapSrv.CHaMapSrv;
using ZentaRio.HaServices;

namespace ZentaRio.HaMapSrv.Controls
{
	public partial class conAttributerBrowser: System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Recomputes only the surge flag and then calls Form_Resize. The flag stays false unless
		/// the application type is InfoSWMM and the add-on check also passes.
		/// </summary>
		public void ResetSurge()
		{
			m_bSurgeEligible = false;
			if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.InfoSWMM)
			{
				m_bSurgeEligible = CHaAddOn.IsSurgeEligible();
			}
			Form_Resize();
		}

		/// <summary>
		/// Recomputes the MSX flag under the same InfoSWMM rule and applies it straight to the six
		/// MSX edit-toolbar items.
		/// </summary>
		public void ResetMsx()
		{
			m_bMsxEligible = false;
			if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.InfoSWMM)
			{
				m_bMsxEligible = CHaAddOn.IsMsxEligible();
			}

			// Each key must name an existing tbrEdit item, because the keyed indexer gives null
			// for a missing key and the Visible call would then throw.
			tbrEdit.Items["Msx_Quality"].Visible = m_bMsxEligible;
			tbrEdit.Items["Msx_TankParam"].Visible = m_bMsxEligible;
			tbrEdit.Items["Msx_LinkParam"].Visible = m_bMsxEligible;
			tbrEdit.Items["Msx_TankParamTools"].Visible = m_bMsxEligible;
			tbrEdit.Items["Msx_QualityTools"].Visible = m_bMsxEligible;
			tbrEdit.Items["Msx_LinkParamTools"].Visible = m_bMsxEligible;
		}

		/// <summary>
		/// Unlike the surge and MSX resets, this one asks the add-on service directly and does not
		/// check the application type first.
		/// </summary>
		public void ResetSA()
		{
			m_bSAEligible = CHaAddOn.IsSAEligible();
		}

		/// <summary>
		/// Puts the control into its idle state: every view, edit and surge item is disabled and
		/// the history list is emptied. The Load parameter is not read here.
		/// </summary>
		public void ResetForm(bool Load = false)
		{
			int i = 0;
			for (i = 0; i < tbrView.Items.Count; i++)
			{
				tbrView.Items[i].Enabled = false;
			}
			for (i = 0; i < tbrEdit.Items.Count; i++)
			{
				tbrEdit.Items[i].Enabled = false;
			}
			// Visibility is set from the flags as they stand on entry; the flags are only cleared
			// at the end of the method.
			tbrEdit.Items["Msx_Quality"].Visible = m_bMsxEligible;
			tbrEdit.Items["Msx_TankParam"].Visible = m_bMsxEligible;
			tbrEdit.Items["Msx_LinkParam"].Visible = m_bMsxEligible;
			tbrEdit.Items["Msx_TankParamTools"].Visible = m_bMsxEligible;
			tbrEdit.Items["Msx_QualityTools"].Visible = m_bMsxEligible;
			tbrEdit.Items["Msx_LinkParamTools"].Visible = m_bMsxEligible;
			// Surge items are disabled and any ToolStripButton is unchecked. The check is an exact
			// type match, so a subclass of ToolStripButton keeps its checked state.
			for (i = 0; i < tbarSurge.Items.Count; i++)
			{
				tbarSurge.Items[i].Enabled = false;
				if (typeof(ToolStripButton) == tbarSurge.Items[i].GetType())
				{
					((ToolStripButton)tbarSurge.Items[i]).Checked = false;
				}
			}

			// Spread indices 0 through 10 are hidden only when m_bHasSpd is set. Form_Load clears
			// that flag first, so the first reset skips this loop.
			if (m_bHasSpd)
			{
				for (i = 0; i <= 10; i++)
				{
					spdEdit[i].Visible = false;
				}
			}
			cmbHistory.Enabled = false;
			cmbHistory.Items.Clear();
			// Clearing the three flags here means a later UpdateForm or Reset call must run before
			// any add-on items become usable again.
			m_bSurgeEligible = false;
			m_bMsxEligible = false;
			m_bSAEligible = false;
		}

		/// <summary>
		/// Enables every view item and makes fixed edit items visible. Only the first two surge
		/// items are enabled, so tbarSurge must hold at least two items. It always returns true.
		/// </summary>
		private bool initToolBars()
		{
			int nIndex, i;
			for (i = 0; i < tbrView.Items.Count; i++)
			{
				tbrView.Items[i].Enabled = true;
			}

			// Of the two select commands, SelectCommand is shown and the _SWMM one is hidden.
			tbrView.Items["SelectCommand"].Visible = true;
			tbrView.Items["SelectCommand_SWMM"].Visible = false;

			tbrEdit.Items["InitialStatus"].Visible = true;
			tbrEdit.Items["Control"].Visible = true;
			tbrEdit.Items["VSPControl"].Visible = true;
			tbrEdit.Items["RemoteValveControl"].Visible = true;

			for (i = 0; i < 2; i++)
			{
				tbarSurge.Items[i].Enabled = true;
			}
			// Help is looked up by index, so a missing Help item is skipped instead of throwing.
			nIndex = tbrEdit.Items.IndexOfKey("Help");
			if (nIndex >= 0)
			{
				tbrEdit.Items[nIndex].Enabled = true;
			}
			cmbHistory.Enabled = true;

			return true;
		}
		/// <summary>
		/// Rebuilds the spreads and then re-enables the toolbars, stopping early if either step
		/// returns false. The result is whatever the last step that ran returned.
		/// </summary>
		public bool UpdateForm()
		{
			bool bFlag = false;

			bFlag = RefreshSpd();
			if (bFlag)
			{
				bFlag = initToolBars();
			}
			if (bFlag)
			{
				m_bSurgeEligible = false;
				m_bSurgeEligible = false;
				m_bSAEligible = false;
				// Add-on flags are set only for InfoSWMM. Otherwise the surge and SA flags stay
				// false, and the MSX flag keeps its earlier value.
				if (CHaBase.AppType == Obvebex.Common.GlobalEnum.ApplicationType.InfoSWMM)
				{
					m_bSurgeEligible = CHaAddOn.IsSurgeEligible();
					m_bMsxEligible = CHaAddOn.IsMsxEligible();
					m_bSAEligible = CHaAddOn.IsSAEligible();
				}
				// Form_Resize runs after the surge flag is set, so layout reflects the current
				// surge eligibility.
				Form_Resize();
				tbrEdit.Items["Msx_Quality"].Visible = m_bMsxEligible;
				tbrEdit.Items["Msx_TankParam"].Visible = m_bMsxEligible;
				tbrEdit.Items["Msx_LinkParam"].Visible = m_bMsxEligible;
				tbrEdit.Items["Msx_TankParamTools"].Visible = m_bMsxEligible;
				tbrEdit.Items["Msx_QualityTools"].Visible = m_bMsxEligible;
				tbrEdit.Items["Msx_LinkParamTools"].Visible = m_bMsxEligible;
			}

			return bFlag;
		}

		/// <summary>
		/// Moves to the element picked in the history list. Errors are caught and shown in a
		/// message box, which matters because an async void handler cannot pass exceptions to its
		/// caller.
		/// </summary>
		public async void cmbHistory_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			try
			{
				Obvebex.HaTools.CHaStrHandle sh = new Obvebex.HaTools.CHaStrHandle();
				int nNetWorkType = 0;

				// An empty list or no selection leaves the active element unchanged.
				if (cmbHistory.Items.Count < 1)
				{
					return;
				}
				if (cmbHistory.SelectedIndex < 0)
				{
					return;
				}

				string strDump = "";
				if (cmbHistory.SelectedItem != null)
				{
					strDump = cmbHistory.SelectedItem.ToString();
				}

				// The item text is read as TYPE:ID,...: the ID sits between the first colon and
				// the next comma. For example, "PIPE:P7,x" gives type "PIPE" and ID "P7".
				string sID = sh.AfterFirstToken(strDump, ":");
				sID = sh.GetFirstToken(sID, ",");
				string strType = sh.GetFirstToken(strDump, ":");
				// JUNCTION and MANHOLE both map to the junction type. An unknown type leaves
				// nNetWorkType at 0.
				if (strType == "JUNCTION" || strType == "MANHOLE") { nNetWorkType = (int)HaNetworkType.JUNCTION; }
				else if (strType == "PIPE") { nNetWorkType = (int)HaNetworkType.PIPE; }
				else if (strType == "TANK") { nNetWorkType = (int)HaNetworkType.TANK; }
				else if (strType == "RESERVOIR") { nNetWorkType = (int)HaNetworkType.RESERVOIR; }
				else if (strType == "PUMP") { nNetWorkType = (int)HaNetworkType.PUMP; }
				else if (strType == "VALVE") { nNetWorkType = (int)HaNetworkType.VALVE; }

				var oActElm = CHaMapSrv.Instance.ActiveElement;
				if (oActElm != null)
				{
					// Stops when the same ID, compared case-insensitively, is already active and
					// both sides fall in the same node-or-link category, so a repeat pick does not
					// save and reload.
					if (oActElm.m_sID.ToUpper() == sID.ToUpper() && CHaBase.ModelSrv.IsNodeIDType(oActElm.m_nType) == CHaBase.ModelSrv.IsNodeNetworkType(nNetWorkType))
					{
						return;
					}
					// Pending spread edits are saved before activation replaces the element the
					// spreads show.
					await SaveSpd(false);
					await oActElm.ActivateID(nNetWorkType, sID, true);
					// The element's shape is flashed in the active map view only when a focus map
					// exists.
					if (CHaMapSrv.Instance.GetAoFocusMap() != null)
					{
						CHaCommonMapUtl.FlashShape(oActElm.m_oShape, ArcGIS.Desktop.Mapping.MapView.Active);
					}
				}
			}
			catch (System.Exception ex)
			{
				CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_SELECT_ELEMENT_IN_HISTORY_LIST + ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.Information, Obvebex.Common.CHaMsgInfo.MsgPlace.MessageBox, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
			}
			finally
			{
				// m_bNavigateList is cleared on every exit path, including the early returns and
				// the error path.
				if (m_bNavigateList)
				{
					m_bNavigateList = false;
				}
			}
		}
		/// <summary>
		/// On Enter (code 13), looks up the typed ID, which is trimmed and upper-cased. With an
		/// empty box, selecting the first item instead triggers the SelectedIndexChanged handler.
		/// </summary>
		public async void cmbHistory_KeyPress(System.Object eventSender, System.Windows.Forms.KeyPressEventArgs eventArgs)
		{
			int KeyAscii = Microsoft.VisualBasic.Strings.Asc(eventArgs.KeyChar);
			if (KeyAscii == 13)
			{
				string sID = this.cmbHistory.Text.Trim().ToUpper();

				if (sID.Length < 1)
				{
					if (cmbHistory.Items.Count > 0)
					{
						cmbHistory.SelectedIndex = 0;
					}
				}
				else
				{
					CHaActElm oActElm = CHaMapSrv.Instance.ActiveElement;
					if(oActElm != null)
					{
						// A negative active type searches nodes and pipes in one call using the
						// combined flag. Otherwise the current kind is tried first and the other
						// kind only if that fails, so a pipe stays a pipe when both kinds share an
						// ID.
						int nElmType = GetActiveElmType();
						if ( nElmType < 0 )
						{
							await oActElm.ActivateID((int)HaNetworkType.NODE | (int)HaNetworkType.PIPE, sID, true);
						}
						else
						{
							if (nElmType == CHaModelSrv.Element_Type.PIPE)
							{
								if (!await oActElm.ActivateID((int)HaNetworkType.PIPE, sID, true))
								{
									await oActElm.ActivateID((int)HaNetworkType.NODE, sID, true);
								}
							}
							else
							{
								if (!await oActElm.ActivateID((int)HaNetworkType.NODE, sID, true))
								{
									await oActElm.ActivateID((int)HaNetworkType.PIPE, sID, true);
								}
							}
						}
					}
				}
			}
			// KeyAscii is not changed above, so the key char is written back as received. The key
			// is marked handled only when that char is NUL.
			eventArgs.KeyChar = Microsoft.VisualBasic.Strings.Chr(KeyAscii);
			if (KeyAscii == 0)
			{
				eventArgs.Handled = true;
			}
		}


		private void cmbHistory_KeyDown(Object sender, KeyEventArgs e)
		{

		}

		/// <summary>
		/// Marks every key as an input key so the combo box receives keys such as Enter and arrows
		/// instead of the form treating them as navigation.
		/// </summary>
		private void cmbHistory_PreviewKeyDown(Object sender, PreviewKeyDownEventArgs e)
		{
			e.IsInputKey = true;
		}


		/// <summary>
		/// Activates a node or a pipe by ID, depending on bIsNode. It does nothing when there is no
		/// active element.
		/// </summary>
		public async Task ActivateElmID(bool bIsNode, string sID)
		{
			var oActElm = CHaMapSrv.Instance.ActiveElement;
			if (oActElm != null)
			{
				if (bIsNode)
				{
					await oActElm.ActivateID((int)HaNetworkType.NODE, sID, true);
				}
				else
				{
					await oActElm.ActivateID((int)HaNetworkType.PIPE, sID, true);
				}
			}
		}

		/// <summary>
		/// m_bHasSpd is cleared before ResetForm so the reset does not touch spreads that do not
		/// exist yet.
		/// </summary>
		private void Form_Load()
		{
			m_bHasSpd = false;
			ResetForm(false);
		}

		/// <summary>
		/// Returns the header row stored by InitSpd. Section 0 is geometry, 1 modelling, 2
		/// information and 3 output, so nSectionIndex must be in the range 0 to 3.
		/// </summary>
		private int GetSectionStartIndex(int nSpdIndex, int nSectionIndex)
		{
			return this.m_nSectionStartIndex[nSpdIndex, nSectionIndex];
		}

		/// <summary>
		/// Maps a section to a table index. Section 0 uses the junction or pipe attribute table,
		/// depending on whether the type is a node. Sections 1 and 2 use the modelling or
		/// information join table. Any other section gives 0.
		/// </summary>
		private int GetTableInfoIndex(int nElmType, int nSectionIndex)
		{
			int nIndex = 0;

			nIndex = 0;
			switch (nSectionIndex)
			{
				case 0:
					if (ZentaRio.HaServices.CHaModelSrv.Instance.IsNodeElm(nElmType))
					{
						nIndex = CHaXDBSrv.Element_XDB_Table.JUNCTION_ATTR;
					}
					else
					{
						nIndex = CHaXDBSrv.Element_XDB_Table.PIPE_ATTR;
					}
					break;
				case 1:
					nIndex = CHaXDBSrv.Instance.GetJoinTableInfo((int)CHaXDBSrv.XDB_Table_Index.XDB_Modeling, nElmType);
					break;
				case 2:
					nIndex = CHaXDBSrv.Instance.GetJoinTableInfo((int)CHaXDBSrv.XDB_Table_Index.XDB_Information, nElmType);
					break;
			}
			return nIndex;
		}

		/// <summary>
		/// The spread index is passed through as the element type, so the spreads are indexed by
		/// element type.
		/// </summary>
		private HnTableInfo GetSpdTableInfo(int nSpdIndex, int nSectionIndex)
		{
			int nIndex = this.GetTableInfoIndex(nSpdIndex, nSectionIndex);
			HnTableInfo oInfo = null;

			// An index of 0 or less gives null, and InitSpd then adds no rows for that section.
			if (nIndex > 0)
			{
				oInfo = CHaXDBSrv.Instance.TableInfo(nIndex);
			}
			return oInfo;
		}

		/// <summary>
		/// Builds spreads 0 through 5 in order and always returns true, so UpdateForm always
		/// continues to initToolBars.
		/// </summary>
		public bool RefreshSpd()
		{
			int i = 0;
			for (i = 0; i <= 5; i++)
			{
				this.InitSpd(i);
			}
			return true;
		}

		/// <summary>
		/// Lays out one element spread top to bottom. Rows 0 and 1 hold the ID and description,
		/// followed by the geometry, modelling, information and output sections. Each section's
		/// header row is written into m_nSectionStartIndex before that section is filled, because
		/// later row positions are computed from it.
		/// </summary>
		void InitSpd(int nIndex)
		{
			HnTableInfo oInfo = null;
			CHaStrHandle sh = new CHaStrHandle();
			HnField oField;
			int j, nRow, nCol;
			string sTemp;
			HnFieldInfoEx oFieldInfo;
			FarPoint.Win.Spread.CellType.CheckBoxCellType oCheckBoxType;
			FarPoint.Win.Spread.CellType.ComboBoxCellType oCombo;
			FarPoint.Win.Spread.CellType.NumberCellType oNumberType;

			// The leading tab makes Split('\t') yield an empty first entry, so the diameter and
			// series combos offer a blank choice before the table values.
			string sDiameterCompact = "\t" + CHaEditingSrv.GetTableComboStr((int)CHaXDBSrv.XDB_Table_Index.DIAMETERS_STD, (int)OBVEBEX_STD_DIAMS_TABLE_FIELDS.OBVEBEX_Diam, true);
			string sSeriesCompact = "\t" + CHaEditingSrv.GetTableComboStr((int)CHaXDBSrv.XDB_Table_Index.PUMP_SERIES_MAP, (int)CHaXDBSrv.PUMP_SERIES_MAP_FIELDS.OBVEBEX_PUMP_SERIES, true);

			// The system setting controls how many decimal places real fields show.
			int nDisplayPrecision = ZentaRio.Common.HxDll.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace);

			FarPoint.Win.Spread.FpSpread spdEdit_Section = spdEdit[nIndex];
			spdEdit_Section.Visible = false;
			// The handler is attached on every call, so each rebuild of the same spread adds
			// another subscription.
			spdEdit_Section.PreviewKeyDown += OSpd_PreviewKeyDown;

			// With two columns, Enter and Tab move down a row and Shift+Tab moves up, so keyboard
			// editing walks the value column.
			FarPoint.Win.Spread.InputMap im = spdEdit_Section.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused);
			im.Put(new FarPoint.Win.Spread.Keystroke(Keys.Enter, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
			im.Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
			im.Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.Shift), FarPoint.Win.Spread.SpreadActions.MoveToPreviousRow);

			// Editing starts as soon as a cell is entered, and typing replaces the cell's
			// contents.
			spdEdit_Section.AutoClipboard = true;
			spdEdit_Section.EditModeReplace = true;
			spdEdit_Section.EditModePermanent = true;

			spdEdit_Section.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentRow;

			// Layout is suspended during the rebuild and resumed at the end.
			spdEdit_Section.SuspendLayout();
			spdEdit_Section.ActiveSheet.SetColumnWidth(0, 96);

			FarPoint.Win.Spread.CellType.TextCellType oTextType = new FarPoint.Win.Spread.CellType.TextCellType();
			// The static text type makes the name column and the ID value read-only. oLeftTextType
			// is the editable text type used for description and free-text values.
			oTextType.Static = true;

			FarPoint.Win.Spread.CellType.TextCellType oLeftTextType = new FarPoint.Win.Spread.CellType.TextCellType();
			oLeftTextType.Static = false;

			//첫열 고정
			spdEdit_Section.ActiveSheet.Columns[(int)SpdConstAttr.SpdItemColumn.COLUMN_FIELD].CellType = oTextType;
			// One frozen column and two frozen rows keep the field names, the ID and the
			// description visible while scrolling.
			spdEdit_Section.ActiveSheet.FrozenColumnCount = 1;
			spdEdit_Section.ActiveSheet.FrozenRowCount = 2;

			//색깔 설정
			spdEdit_Section.ActiveSheet.LockForeColor = System.Drawing.ColorTranslator.FromOle(Microsoft.VisualBasic.Information.RGB(128, 128, 128));
			// Spread 5 shows locked cells in black. All other spreads use gray.
			if (nIndex == 5)
			{
				spdEdit_Section.ActiveSheet.LockForeColor = System.Drawing.Color.Black;
			}

			//Name 설정
			nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_FIELD;
			spdEdit_Section.ActiveSheet.Columns[nCol].VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;

			//Value 설정
			nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_VALUE;
			spdEdit_Section.ActiveSheet.Columns[nCol].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
			spdEdit_Section.ActiveSheet.Columns[nCol].VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;

			//SpreadElement에 기본 모양 갖추기
			spdEdit_Section.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Always;
			spdEdit_Section.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
			spdEdit_Section.ActiveSheet.ColumnCount = (int)SpdConstAttr.SpdItemColumn.COLUMN_COUNT;
			spdEdit_Section.ActiveSheet.RowCount = 1;
			// Setting the count to 1 first discards rows from an earlier build before the base row
			// count is restored. The final count is set once the sections are built.
			spdEdit_Section.ActiveSheet.RowCount = (int)SpdConstAttr.SpdItemRow.ROW_COUNT;

			//Header기본 모양
			spdEdit_Section.ActiveSheet.ColumnHeaderVisible = false;
			spdEdit_Section.ActiveSheet.RowHeaderVisible = false;
			spdEdit_Section.TextTipPolicy = FarPoint.Win.Spread.TextTipPolicy.Floating;

			nRow = (int)SpdConstAttr.SpdItemRow.ROW_FIELD;
			nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_VALUE;

			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oTextType;
			nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_FIELD;

			//Cell RowHeader Background
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].BackColor = System.Drawing.ColorTranslator.FromOle(0x00C0FFFF);
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Text = "(ID)";

			nRow = (int)SpdConstAttr.SpdItemRow.ROW_NAME;
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].BackColor = System.Drawing.ColorTranslator.FromOle(0x00C0FFFF);
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Text = ZentaRio.HaMapSrv.Properties.Resources.STR_DESCRIPTION;
			// The description value is editable. The ID value above it uses the static type.
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol + 1].CellType = oLeftTextType;

			// Draws a line under the description row to separate it from the sections.
			spdEdit_Section.ActiveSheet.Rows[nRow].Border = new FarPoint.Win.LineBorder(System.Drawing.Color.Black, 1, false, false, false, true);

			// The geometry header is always row 2, right after the ID and description rows.
			m_nSectionStartIndex[nIndex, 0] = 2;

			nRow = m_nSectionStartIndex[nIndex, 0];
			spdEdit_Section.ActiveSheet.Rows[nRow].BackColor = System.Drawing.SystemColors.ButtonFace;
			nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_VALUE;
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Locked = true;
			nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_FIELD;

			// Each section header is a checked check box in the name column, with its value cell
			// locked.
			oCheckBoxType = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
			oCheckBoxType.Caption = ZentaRio.HaMapSrv.Properties.Resources.STR_GEOMETRY;
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oCheckBoxType;
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Value = true;

			// Link types get a centred Reverse label in the geometry header and start and end node
			// rows. Node types get X and Y number rows instead. Both branches use exactly two rows
			// after the header.
			if (!ZentaRio.HaServices.CHaModelSrv.Instance.IsNodeElm(nIndex))
			{
				nRow = m_nSectionStartIndex[nIndex, 0];
				nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_VALUE;
				FarPoint.Win.Spread.CellType.TextCellType oLabelType = new FarPoint.Win.Spread.CellType.TextCellType();
				oLabelType.Static = true;
				FarPoint.Win.RoundedLineBorder oht = new FarPoint.Win.RoundedLineBorder(Color.LightGray, 2);

				spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oLabelType;
				spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Text = ZentaRio.HaMapSrv.Properties.Resources.STR_REVERSE;
				spdEdit_Section.ActiveSheet.Cells[nRow, nCol].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
				spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Border = oht;

				nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_FIELD;
				nRow = m_nSectionStartIndex[nIndex, 0] + 1;
				spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Text = ZentaRio.HaMapSrv.Properties.Resources.STR_START_NODE;
				spdEdit_Section.ActiveSheet.Cells[nRow, nCol + 1].CellType = oLeftTextType;

				nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_FIELD;
				nRow = m_nSectionStartIndex[nIndex, 0] + 2;
				spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Text = ZentaRio.HaMapSrv.Properties.Resources.STR_END_NODE;
				spdEdit_Section.ActiveSheet.Cells[nRow, nCol + 1].CellType = oLeftTextType;
			}
			else
			{
				nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_FIELD;
				nRow = m_nSectionStartIndex[nIndex, 0] + 1;
				spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Text = "X";

				nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_VALUE;
				// The coordinate cells share one number type with 9 decimal places and a range of
				// plus or minus 9.999999999e9.
				oNumberType = new FarPoint.Win.Spread.CellType.NumberCellType();
				oNumberType.DecimalPlaces = 9;
				oNumberType.MinimumValue = -9.999999999e9;
				oNumberType.MaximumValue = 9.999999999e9;

				spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oNumberType;

				nRow = m_nSectionStartIndex[nIndex, 0] + 2;
				nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_FIELD;
				spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Text = "Y";

				nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_VALUE;
				spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oNumberType;
			}

			// The modelling header is 3 rows after the geometry header, which makes it row 5.
			m_nSectionStartIndex[nIndex, 1] = m_nSectionStartIndex[nIndex, 0] + 3;
			nRow = m_nSectionStartIndex[nIndex, 1];
			spdEdit_Section.ActiveSheet.Rows[nRow].BackColor = System.Drawing.SystemColors.ButtonFace;
			nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_VALUE;
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Locked = true;

			nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_FIELD;
			oCheckBoxType = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
			oCheckBoxType.Caption = ZentaRio.HaMapSrv.Properties.Resources.STR_MODELING;
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oCheckBoxType;
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Value = true;

			// Modelling fields start at field 2 and go to row start + j - 1, so the first field
			// lands one row below the header. For example, with N = 8 the fields fill rows 6 to
			// 12.
			oInfo = GetSpdTableInfo(nIndex, 1);
			j = 2;
			for (; oInfo != null && j <= oInfo.m_nTotalFields; j++)
			{
				oField = oInfo.field(j, 1);
				oFieldInfo = oInfo.ItemEx(j);
				nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_FIELD;
				nRow = m_nSectionStartIndex[nIndex, 1] + j - 1;
				// A unit tag is added in brackets only when the field has a unit index and the tag
				// is not empty.
				if (oFieldInfo.m_nUnitIndex > -1)
				{
					sTemp = CHaCommonMapUtl.GetUnitTag(oFieldInfo.m_nUnitIndex, -1, false);
					if (sTemp.Length > 0)
					{
						spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Text = CHaStrHandle.StrTrim(oField.m_sTitle) + " (" + sTemp + ")";
					}
					else
					{
						spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Text = CHaStrHandle.StrTrim(oField.m_sTitle);
					}
				}
				else
				{
					spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Text = CHaStrHandle.StrTrim(oField.m_sTitle);
				}
				// Records the row of the LENGTH field for spread 5 in m_nRowPipeLength.
				if (nIndex == 5 && Microsoft.VisualBasic.Strings.UCase(oField.m_strName) == "LENGTH")
				{
					m_nRowPipeLength = nRow;
				}
				nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_VALUE;

				// The editor depends on the field type. Booleans get a Yes/No combo and longs get
				// whole numbers. Singles get either a tag combo or a number with the system
				// precision. String fields with lookup flags get editable diameter or series
				// combos, tagged so the cells can be found later.
				if (oField.m_nType == DBConst.XDBFieldType.eBoolean)
				{
					oCombo = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
					oCombo.Items = new string[] {
						"Yes",
						"No"
					};
					spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oCombo;
				}
				else
				{
					if (oField.m_nType == DBConst.XDBFieldType.eLong)
					{
						oNumberType = new FarPoint.Win.Spread.CellType.NumberCellType();
						oNumberType.DecimalPlaces = 0;
						spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oNumberType;
					}
					else
					{
						if (oField.m_nType == DBConst.XDBFieldType.eSingle)
						{
							if (oInfo.ItemEx(j).m_bComboType)
							{
								oCombo = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
								if (oInfo.ItemEx(j).m_sComboTypeTags != null)
								{
									oCombo.Items = oInfo.ItemEx(j).m_sComboTypeTags.Split('\t');
								}
								spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oCombo;
							}
							else
							{
								oNumberType = new FarPoint.Win.Spread.CellType.NumberCellType();
								oNumberType.DecimalPlaces = nDisplayPrecision;
								spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oNumberType;
							}
						}
						else if (oField.m_nType == DBConst.XDBFieldType.eString)
						{

							// The pattern and curve lookups use the diameter and pump series lists
							// built at the top of the method.
							if (oInfo.ItemEx(j).m_nLookUpFlag == DBConst.DBFieldLookUpFlag.DBFieldLookEditablePatternSynax)
							{
								oCombo = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
								oCombo.Editable = true;
								oCombo.Items = sDiameterCompact.Split('\t');
								spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oCombo;

								spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Tag = PATTERN_COMBO_TAG;
							}
							else if (oInfo.ItemEx(j).m_nLookUpFlag == DBConst.DBFieldLookUpFlag.DBFieldLookEditableCurveSynax)
							{
								oCombo = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
								oCombo.Editable = true;
								oCombo.Items = sSeriesCompact.Split('\t');
								spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oCombo;

								spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Tag = CURVE_COMBO_TAG;
							}
							else
							{
								spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oLeftTextType;
							}
						}
					}
				}
			}

			// A null table gives a count of 0, which puts the information header on the modelling
			// header's own row.
			int nCount = 0;
			if (oInfo != null)
			{
				nCount = oInfo.m_nTotalFields;
			}
			// The information header is placed m_nTotalFields rows after the modelling header.
			// Fields 2..N take N-1 rows, so this count lines up with the last field row plus one.
			// If oInfo is null the count is 0 and the loop above adds no rows.
			m_nSectionStartIndex[nIndex, 2] = m_nSectionStartIndex[nIndex, 1] + nCount;

			nRow = m_nSectionStartIndex[nIndex, 2];
			spdEdit_Section.ActiveSheet.Rows[nRow].BackColor = System.Drawing.SystemColors.ButtonFace;
			nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_VALUE;
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Locked = true;

			nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_FIELD;
			oCheckBoxType = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
			oCheckBoxType.Caption = ZentaRio.HaMapSrv.Properties.Resources.STR_INFORMATION;
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oCheckBoxType;
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Value = true;

			// Information fields start at field 3, and the row is start + j - 2, so each field
			// still lands one row below its predecessor.
			oInfo = GetSpdTableInfo(nIndex, 2);
			j = 3;
			for (; oInfo != null && j <= oInfo.m_nTotalFields; j++)
			{
				oField = oInfo.field(j, 1);
				oFieldInfo = oInfo.ItemEx(j);
				nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_FIELD;
				nRow = m_nSectionStartIndex[nIndex, 2] + j - 2;
				if (oFieldInfo.m_nUnitIndex > -1)
				{
					sTemp = CHaCommonMapUtl.GetUnitTag(oFieldInfo.m_nUnitIndex, -1, false);
					if (sTemp.Length > 0)
					{
						spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Text = CHaStrHandle.StrTrim(oField.m_sTitle) + " (" + sTemp + ")";
					}
					else
					{
						spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Text = CHaStrHandle.StrTrim(oField.m_sTitle);
					}
				}
				else
				{
					spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Text = CHaStrHandle.StrTrim(oField.m_sTitle);
				}
				nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_VALUE;

				if (oField.m_nType == DBConst.XDBFieldType.eBoolean)
				{
					oCombo = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
					oCombo.Items = new string[] {
							"Yes",
							"No"
						};
					spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oCombo;
				}
				else
				{
					if (oField.m_nType == DBConst.XDBFieldType.eLong)
					{
						oNumberType = new FarPoint.Win.Spread.CellType.NumberCellType();
						oNumberType.DecimalPlaces = 0;
						spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oNumberType;
					}
					else
					{
						if (oField.m_nType == DBConst.XDBFieldType.eSingle)
						{
							if (oInfo.ItemEx(j).m_bComboType)
							{
								oCombo = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
								// In this section, combos built from tags can be edited, string
								// cells limit input to the field length, and date fields use short
								// dates.
								oCombo.Editable = true;
								if (oInfo.ItemEx(j).m_sComboTypeTags != null)
								{
									oCombo.Items = oInfo.ItemEx(j).m_sComboTypeTags.Split('\t');
								}
								spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oCombo;
							}
							else
							{
								oNumberType = new FarPoint.Win.Spread.CellType.NumberCellType();
								oNumberType.DecimalPlaces = nDisplayPrecision;
								spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oNumberType;
							}
						}
						else if (oField.m_nType == DBConst.XDBFieldType.eString)
						{
							FarPoint.Win.Spread.CellType.TextCellType oText = new FarPoint.Win.Spread.CellType.TextCellType();
							oText.Static = false;
							oText.MaxLength = oField.m_nLength;
							spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oText;
						}
						else if (oField.m_nType == DBConst.XDBFieldType.eDate)
						{
							FarPoint.Win.Spread.CellType.DateTimeCellType oDate = new FarPoint.Win.Spread.CellType.DateTimeCellType();
							oDate.DateTimeFormat = FarPoint.Win.Spread.CellType.DateTimeFormat.ShortDate;
							spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oDate;
						}
					}
				}
				// A TYPE field locks its whole row, name and value alike.
				if (Microsoft.VisualBasic.Strings.UCase(oField.m_strName) == "TYPE")
				{
					spdEdit_Section.ActiveSheet.Rows[nRow].Locked = true;
				}
			}
			// The output header follows the last information row. Fields 3..N take N-2 rows, so
			// the header is at start + N - 1. With a start of 20 and N = 10, the fields fill rows
			// 21-28 and the output header is row 29. Without an information table it is row 21.
			m_nSectionStartIndex[nIndex, 3] = m_nSectionStartIndex[nIndex, 2] + (oInfo?.m_nTotalFields ?? 2) - 1;

			//output section rows
			nRow = m_nSectionStartIndex[nIndex, 3];
			spdEdit_Section.ActiveSheet.Rows[nRow].BackColor = System.Drawing.SystemColors.ButtonFace;
			nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_VALUE;
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Locked = true;

			nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_FIELD;
			oCheckBoxType = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
			// The output header has no rows after it here, and its caption is a literal rather
			// than a resource.
			oCheckBoxType.Caption = "Output";
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].CellType = oCheckBoxType;
			spdEdit_Section.ActiveSheet.Cells[nRow, nCol].Value = true;

			// The sheet is cut to end at the output header, which drops any spare rows from the
			// base row count.
			spdEdit_Section.ActiveSheet.RowCount = nRow + 1;
			// Every row gets 1.1 times the preferred height of row 0.
			spdEdit_Section.ActiveSheet.SetMultipleRowHeights(0, spdEdit_Section.ActiveSheet.RowCount, (int)(spdEdit_Section.ActiveSheet.Rows[0].GetPreferredHeight() * 1.1));

			nRow = (int)SpdConstAttr.SpdItemRow.ROW_NAME;
			nCol = (int)SpdConstAttr.SpdItemColumn.COLUMN_VALUE;
			// The cursor starts on the description value, the first editable cell.
			spdEdit_Section.ActiveSheet.SetActiveCell(nRow, nCol);

			try
			{
				// Any exception from ResumeLayout is swallowed, so a rebuild never fails at this
				// last step.
				spdEdit_Section.ResumeLayout();
			}
			catch
			{
			}

		}

		/// <summary>
		/// Every key except Tab is treated as an input key, so the spread gets arrows and Enter.
		/// Tab is left to normal processing.
		/// </summary>
		private void OSpd_PreviewKeyDown(System.Object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode != Keys.Tab)
				e.IsInputKey = true;
		}
	}
}
