/*
 * Handles the attribute browser's surge toolbar, its element history list, grid tooltips, column
 * sizing and combo-cell helpers, all around the spdEdit grid array, whose visible grid holds the
 * current element ID in row 0, column 1. Toolbar clicks either read that ID and send it to the
 * HxDll surge messaging, or send a fixed selector with no ID. History entries come from a
 * selection or domain table, are matched against the element tables and are handed to
 * UpdateToHistory as one text line each. The tooltip and resize handlers both rely on the per-grid
 * row layout kept in m_nSectionStartIndex.
 */
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.Properties;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ZentaRio.HaMapSrv.Controls
{
	public partial class conAttributerBrowser : UserControl
	{
		/// <summary>
		/// Row starts of the sections in each grid, indexed by the grid's position in spdEdit (0 to
		/// 10, like the resize loop). The tooltip handler reads columns 0 to 3: the first three are
		/// section header rows and the fourth marks the end of the last section.
		/// </summary>
		private int[,] m_nSectionStartIndex = new int[11, 5];

		/// <summary>
		/// Flags in an 11 by 3 array, with the same grid-index rows as m_nSectionStartIndex.
		/// </summary>
		private bool[,] m_bSectionDirty = new bool[11, 3];

		/// <summary>
		/// Runs a toolbar action chosen by the item's Name. The owning toolbar is disabled for the
		/// whole call and re-enabled in the finally block, so a failing action never leaves it
		/// locked. Names not listed do nothing, but the map app is still marked dirty.
		/// </summary>
		private async Task DoSurgeTask(ToolStripItem oToolItem)
		{
			string sBtnName = oToolItem.Name;
			try
			{
				oToolItem.Owner.Enabled = false;
				switch (sBtnName)
				{
					// The RUN cases show a dialog for the element in the grid at the given index.
					// Both pump messages use grid 3 and both AV messages use grid 4.
					case "DemandChange":
						{
							RunSurgeDialog(GlobalEnum.EMSurgeMsgType.MT_RUN_JHEDIT, 0, true);
							break;
						}
					case "PumpOptChange":
						{
							RunSurgeDialog(GlobalEnum.EMSurgeMsgType.MT_RUN_PUMPEDIT, 3, true);
							break;
						}
					case "AVOptChange":
						{
							RunSurgeDialog(GlobalEnum.EMSurgeMsgType.MT_RUN_AVEDIT, 4, true);
							break;
						}
					case "PipeWaveSpeed":
						{
							RunSurgeDialog(GlobalEnum.EMSurgeMsgType.MT_RUN_WAVESPEED, 5, true);
							break;
						}
					case "PumpSurgeData":
						{
							RunSurgeDialog(GlobalEnum.EMSurgeMsgType.MT_RUN_PUMPALL, 3, true);
							break;
						}
					case "AVSurgeData":
						{
							// Pending edits are awaited and saved first, so the dialog works on
							// current values.
							await SaveChange();
							RunSurgeDialog(GlobalEnum.EMSurgeMsgType.MT_RUN_AVALL, 4, true);
							break;
						}
					case "SurgeProtectDevice":
						{
							RunSurgeDialog(GlobalEnum.EMSurgeMsgType.MT_RUN_DEVICE, 0, true);
							break;
						}
					case "IDJunction":
						{
							// The ID cases all send MT_ID_JUNCTION with no element ID; only the
							// selector differs, from 1 to 10.
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_ID_JUNCTION, 1, "");
							break;
						}
					case "IDOptPump":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_ID_JUNCTION, 2, "");
							break;
						}
					case "IDOptAV":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_ID_JUNCTION, 3, "");
							break;
						}
					case "IDSurgePipe":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_ID_JUNCTION, 4, "");
							break;
						}
					case "IDSurgePump":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_ID_JUNCTION, 5, "");
							break;
						}
					case "IDSurgeAV":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_ID_JUNCTION, 6, "");
							break;
						}
					case "IDSurgeDevice":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_ID_JUNCTION, 7, "");
							break;
						}
					case "IDSurgeElement":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_ID_JUNCTION, 8, "");
							break;
						}
					case "IDChangeData":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_ID_JUNCTION, 9, "");
							break;
						}
					case "IDAllSurgeElm":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_ID_JUNCTION, 10, "");
							break;
						}
					case "IDClearDomain":
						{
							CHaFacilityDomainSrv.Instance.ResetDomain(true);
							break;
						}
					case "CalWaveSpeed":
						{
							// Calculator selectors are not in menu order: CalValveModulating sends
							// 11, while 8 to 10 go to the items after it.
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_EXE_CalculatorDll, 1, "");
							break;
						}
					case "CalResistance":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_EXE_CalculatorDll, 2, "");
							break;
						}
					case "CalPumpInertia":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_EXE_CalculatorDll, 3, "");
							break;
						}
					case "CalPumpFileSel":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_EXE_CalculatorDll, 4, "");
							break;
						}
					case "CalEditUserPumpFile":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_EXE_CalculatorDll, 5, "");
							break;
						}
					case "CalPumpChar":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_EXE_CalculatorDll, 6, "");
							break;
						}
					case "CalValveStroking":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_EXE_CalculatorDll, 7, "");
							break;
						}
					case "CalValveModulating":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_EXE_CalculatorDll, 11, "");
							break;
						}
					case "CalAirSlamPressure":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_EXE_CalculatorDll, 8, "");
							break;
						}
					case "CalBladderPrecharge":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_EXE_CalculatorDll, 9, "");
							break;
						}
					case "AVCurveGenerator":
						{
							HxDll.Hx_SurgeSendMsg(GlobalEnum.EMSurgeMsgType.MT_EXE_CalculatorDll, 10, "");
							break;
						}
				}
				// Runs after any case, including unmatched names, and skipped only when no app
				// instance exists.
				var app = CHaMapSrv.Instance.AoApp;
				if (app != null)
				{
					app.SetDirty();
				}
			}
			finally
			{
				oToolItem.Owner.Enabled = true;
			}
		}

		/// <summary>
		/// Sends nDataType for the ID in row 0, column 1 of grid nSpdIndex. A hidden grid or an ID
		/// that is blank after trimming sends nothing. When bCkeckStatus is set, the matching Check
		/// routine runs for the same ID afterwards; MT_RUN_DEVICE shares the junction check. Every
		/// caller in DoSurgeTask passes true.
		/// </summary>
		private void RunSurgeDialog(GlobalEnum.EMSurgeMsgType nDataType, short nSpdIndex, bool bCkeckStatus)
		{
			string sID;
			if (!spdEdit[nSpdIndex].Visible)
			{
				return;
			}
			sID = Conversions.ToString(CHaStrHandle.StrTrim(spdEdit[nSpdIndex].ActiveSheet.Cells[0, 1].Text));
			if (sID.Length < 1)
			{
				return;
			}
			HxDll.Hx_SurgeSendMsg(nDataType, 0, sID);
			if (!bCkeckStatus)
			{
				return;
			}
			if (nDataType == GlobalEnum.EMSurgeMsgType.MT_RUN_JHEDIT || nDataType == GlobalEnum.EMSurgeMsgType.MT_RUN_DEVICE)
			{
				CheckSurgeJunction(sID);
			}
			else if (nDataType == GlobalEnum.EMSurgeMsgType.MT_RUN_PUMPEDIT || nDataType == GlobalEnum.EMSurgeMsgType.MT_RUN_PUMPALL)
			{
				CheckSurgePump(sID);
			}
			else if (nDataType == GlobalEnum.EMSurgeMsgType.MT_RUN_AVEDIT || nDataType == GlobalEnum.EMSurgeMsgType.MT_RUN_AVALL)
			{
				CheckSurgeValve(sID);
			}
			else if (nDataType == GlobalEnum.EMSurgeMsgType.MT_RUN_WAVESPEED)
			{
				CheckSurgePipe(sID);
			}
		}

		/// <summary>
		/// Returns the index of the first visible grid among 0 to 5, or -1 if none is. Grids 6 to
		/// 10 are never reported.
		/// </summary>
		private int GetActiveElmType()
		{
			int result = -1;
			checked
			{
				for (int i = 0; i <= 5; i++)
				{
					if (spdEdit[i].Visible)
					{
						result = i;
						break;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Returns "" for -1, so it can take GetActiveElmType's result directly.
		/// </summary>
		private string GetActiveElmID(int nElmType)
		{
			string result = "";
			if (nElmType <= -1)
			{
				return result;
			}
			result = Conversions.ToString(CHaStrHandle.StrTrim(spdEdit[nElmType].ActiveSheet.Cells[0, 1].Text));
			return result;
		}

		/// <summary>
		/// Separators are ignored; other items are passed to DoTask.
		/// </summary>
		public void tbrView_ButtonMenuClick(object eventSender, EventArgs eventArgs)
		{
			if (eventSender is ToolStripItem && !(eventSender is ToolStripSeparator))
			{
				ToolStripItem eBtn = (ToolStripMenuItem)eventSender;
				DoTask(eBtn);
			}
		}

		/// <summary>
		/// Same ID rule as RunSurgeDialog, but it opens a dialog owned by the main WPF window's
		/// handle. Types 411 and 412 are followed by CheckInitStatus, types 413 and 414 by
		/// CheckControlStatus, and any other type by no check. sID is passed by reference.
		/// </summary>
		private void RunAdditionalDialog(int nDialogType, int nSpdIndex)
		{
			string sID;
			if (!spdEdit[nSpdIndex].Visible)
			{
				return;
			}
			sID = Conversions.ToString(CHaStrHandle.StrTrim(spdEdit[nSpdIndex].ActiveSheet.Cells[0, 1].Text));
			if (sID.Length < 1)
			{
				return;
			}
			HxDll.Hx_RunDialog(new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle, nDialogType, 0, sID);
			if (nDialogType == 412 || nDialogType == 411)
			{
				CheckInitStatus(ref sID);
			}
			else if (nDialogType == 414 || nDialogType == 413)
			{
				CheckControlStatus(ref sID);
			}
		}

		/// <summary>
		/// Asks the user to pick elements on the map. If the pick and the table fill both succeed,
		/// nodes are added from table 8 and links from table 7, and the first history entry is
		/// selected. The selection is reset afterwards whether the pick succeeded or not.
		/// </summary>
		private async void SelectElementsToHistory()
		{
			CMsgSrv.SysMsg(Resources.STR_SELECT_THE_DESIRED_ELEMENTS_TO_ADD, CHaMsgInfo.MsgType.INF, CHaMsgInfo.MsgPlace.WinMsgBox_App, MsgBoxStyle.Information, false, true, "");
			if (CHaMapSelection.ExcuteHotSelect(IntPtr.Zero, 63, GlobalEnum.HotSelMode.HOT_MULTI_SEL, false) && await CHaMapSelection.PopulateSelectedCBTables())
			{
				PopulateIDsHistory(true, 8);
				PopulateIDsHistory(false, 7);
				if (cmbHistory.Items.Count > 0)
				{
					cmbHistory.SelectedIndex = 0;
					cmbHistory.Text = cmbHistory.GetItemText(cmbHistory.Items[0]);
				}
			}
			CHaMapSelection.ResetSelection(true);
		}

		/// <summary>
		/// Same as the selection path, but reads nodes from table 19 and links from table 18, with
		/// no map pick.
		/// </summary>
		private void SelectDomainToHistory()
		{
			PopulateIDsHistory(true, 19);
			PopulateIDsHistory(false, 18);
			if (cmbHistory.Items.Count > 0)
			{
				cmbHistory.SelectedIndex = 0;
				cmbHistory.Text = cmbHistory.GetItemText(cmbHistory.Items[0]);
			}
		}

		/// <summary>
		/// Walks every record of table nTableInfo, takes field 1 as an element ID and adds one
		/// history line for each ID found in the lookup tables. Nodes are checked against junction,
		/// tank, reservoir, pump and valve in that order, and the first match sets the type. Links
		/// are checked only against pipes. Field 2 of the matched record becomes the description.
		/// For example, ID P-7 found in the pump table with description Booster gives "PUMP: P-7,
		/// Booster". IDs matching no table are skipped.
		/// </summary>
		private void PopulateIDsHistory(bool bIsNode, int nTableInfo)
		{
			XDBTable rsIn = null;
			XDBTable rsIn_Jc = null;
			XDBTable rsIn_Tk = null;
			XDBTable rsIn_Rs = null;
			XDBTable rsIn_Pp = null;
			XDBTable rsIn_Vl = null;
			XDBTable rsIn_Pi = null;
			try
			{
				CHaMapSrv.Instance.AoApp.SetMouseCursor(2);
				// RecTop moves to the first record. Its result decides whether the lookup tables
				// are opened at all.
				rsIn = CHaXDBSrv.Instance.OpenTableEx(nTableInfo, -999, -999);
				bool flag = rsIn != null;
				if (flag)
				{
					flag = rsIn.RecTop(1);
				}
				if (bIsNode)
				{
					if (flag)
					{
						rsIn_Jc = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoJunction, -999, -999);
						flag = rsIn_Jc != null;
					}
					if (flag)
					{
						rsIn_Tk = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoTank, -999, -999);
						flag = rsIn_Tk != null;
					}
					if (flag)
					{
						rsIn_Rs = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoRes, -999, -999);
						flag = rsIn_Rs != null;
					}
					if (flag)
					{
						rsIn_Pp = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPump, -999, -999);
						flag = rsIn_Pp != null;
					}
					if (flag)
					{
						rsIn_Vl = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoValve, -999, -999);
						flag = rsIn_Vl != null;
					}
				}
				else if (flag)
				{
					rsIn_Pi = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPipe, -999, -999);
					flag = rsIn_Pi != null;
				}
				string sID = "";
				string sElmType = "";
				string sDescrip = "";
				HnField pFld = new HnField();
				do
				{
					if (rsIn.FetchField(1, pFld, false))
					{
						sID = Conversions.ToString(CHaStrHandle.StrTrim(pFld.Value));
						if (sID.Length > 0)
						{
							sElmType = "";
							sDescrip = "";
							if (bIsNode)
							{
								if (rsIn_Jc.RecSeek(sID, 1))
								{
									sElmType = "JUNCTION";
									if (rsIn_Jc.FetchField(2, pFld, false))
									{
										// sDescrip is reset for each record, so an element
										// without a description shows none.
										sDescrip = Conversions.ToString(CHaStrHandle.StrTrim(pFld.Value));
									}
								}
								else if (rsIn_Tk.RecSeek(sID, 1))
								{
									sElmType = "Tank";
									if (rsIn_Tk.FetchField(2, pFld, false))
									{
										sDescrip = Conversions.ToString(CHaStrHandle.StrTrim(pFld.Value));
									}
								}
								else if (rsIn_Rs.RecSeek(sID, 1))
								{
									sElmType = "RESERVOIR";
									if (rsIn_Rs.FetchField(2, pFld, false))
									{
										sDescrip = Conversions.ToString(CHaStrHandle.StrTrim(pFld.Value));
									}
								}
								else if (rsIn_Pp.RecSeek(sID, 1))
								{
									sElmType = "PUMP";
									if (rsIn_Pp.FetchField(2, pFld, false))
									{
										sDescrip = Conversions.ToString(CHaStrHandle.StrTrim(pFld.Value));
									}
								}
								else if (rsIn_Vl.RecSeek(sID, 1))
								{
									sElmType = "VALVE";
									if (rsIn_Vl.FetchField(2, pFld, false))
									{
										sDescrip = Conversions.ToString(CHaStrHandle.StrTrim(pFld.Value));
									}
								}
							}
							else if (rsIn_Pi.RecSeek(sID, 1))
							{
								sElmType = "PIPE";
								if (rsIn_Pi.FetchField(2, pFld, false))
								{
									sDescrip = Conversions.ToString(CHaStrHandle.StrTrim(pFld.Value));
								}
							}
							// An empty type means no lookup table held the ID.
							if (sElmType.Length > 0)
							{
								string sData = sElmType + ": " + sID;
								if (sDescrip.Length > 0)
								{
									sData = sData + ", " + sDescrip;
								}
								UpdateToHistory(sData, false);
							}
						}
					}
				}
				while (rsIn.RecSkip(1, 1));
			}
			catch (Exception ex)
			{
				// Errors are shown in a message box rather than rethrown. The finally block then
				// resets every table that was opened, in any outcome.
				ProjectData.SetProjectError(ex);
				Exception e = ex;
				CMsgSrv.SysMsg(e.ToString(), CHaMsgInfo.MsgType.EXC, CHaMsgInfo.MsgPlace.WinMsgBox_App, MsgBoxStyle.Information, false, true, "");
				ProjectData.ClearProjectError();
			}
			finally
			{
				if (rsIn != null)
				{
					rsIn.Reset();
				}
				rsIn = null;
				if (rsIn_Jc != null)
				{
					rsIn_Jc.Reset();
				}
				rsIn_Jc = null;
				if (rsIn_Tk != null)
				{
					rsIn_Tk.Reset();
				}
				rsIn_Tk = null;
				if (rsIn_Rs != null)
				{
					rsIn_Rs.Reset();
				}
				rsIn_Rs = null;
				if (rsIn_Pp != null)
				{
					rsIn_Pp.Reset();
				}
				rsIn_Pp = null;
				if (rsIn_Vl != null)
				{
					rsIn_Vl.Reset();
				}
				rsIn_Vl = null;
				if (rsIn_Pi != null)
				{
					rsIn_Pi.Reset();
				}
				rsIn_Pi = null;
			}
		}

		/// <summary>
		/// Moves the history selection by one. Forward goes toward index 0 and back goes toward the
		/// last item, and nothing moves past either end or when there are fewer than two items.
		/// m_bNavigateList is set before SelectedIndex changes, so anything reacting to the change
		/// sees it set. Only the early exits clear it here.
		/// </summary>
		private void NavigateHistory(bool bForward)
		{
			try
			{
				m_bNavigateList = true;
				if (cmbHistory.Items.Count < 2)
				{
					m_bNavigateList = false;
					return;
				}
				checked
				{
					if (bForward)
					{
						if (cmbHistory.SelectedIndex <= 0)
						{
							m_bNavigateList = false;
							return;
						}
						ComboBox comboBox = cmbHistory;
						int num = comboBox.SelectedIndex;
						comboBox.SelectedIndex = num - 1;
					}
					else
					{
						if (cmbHistory.SelectedIndex == cmbHistory.Items.Count - 1)
						{
							m_bNavigateList = false;
							return;
						}
						ComboBox comboBox2 = cmbHistory;
						int num = comboBox2.SelectedIndex;
						comboBox2.SelectedIndex = num + 1;
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception e = ex;
				CMsgSrv.SysMsg(e.ToString(), CHaMsgInfo.MsgType.EXC, CHaMsgInfo.MsgPlace.WinMsgBox_App, MsgBoxStyle.Information, false, true, "");
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Empties the list and clears the navigation flag, so the next selection change is not
		/// treated as navigation.
		/// </summary>
		private void ClearHistory()
		{
			checked
			{
				cmbHistory.Items.Clear();
				m_bNavigateList = false;
			}
		}

		/// <summary>
		/// Stores the filter on the map service; does nothing if there is no instance.
		/// </summary>
		private void SetSelectFilter(int nNetWorkType)
		{
			var pMapSrv = CHaMapSrv.Instance;
			if (pMapSrv != null)
			{
				pMapSrv.ActElmSelectFilter = nNetWorkType;
			}
		}

		/// <summary>
		/// Launches the hot link for the current element, passing the grid index as the element
		/// type. It does nothing when no grid 0 to 5 is visible or the ID is blank.
		/// </summary>
		private void DefineHotLink()
		{
			int nElmType = GetActiveElmType();
			if (nElmType <= -1)
			{
				return;
			}
			if (!spdEdit[nElmType].Visible)
			{
				return;
			}
			string sID = Conversions.ToString(CHaStrHandle.StrTrim(spdEdit[nElmType].ActiveSheet.Cells[0, 1].Text));
			if (sID.Length >= 1)
			{
				CHaHotLink.LaunchHotLink(sID, nElmType, true);
			}
		}

		/// <summary>
		/// Shows a field's help text as a tip. Header rows (the first three section starts) and
		/// rows at or past the fourth start get none. With starts 5, 10, 15, 20: row 1 gives
		/// section 2 field 1; row 7 gives section 0 field 5; row 12 gives section 1 field 10 - 10 +
		/// 1 + 2 = 3; row 17 gives section 2 field 4. Row 0 gives field 0 and is rejected by the
		/// field-below-1 test. Rows from 2 up to the first start match no branch and also get no
		/// tip.
		/// </summary>
		private void spdEdit_TextTipFetch(object sender, TextTipFetchEventArgs e)
		{
			_ = e.Column;
			int nTabIndex = spdEdit.IndexOf((FpSpread)sender);
			checked
			{
				int nRow = e.Row;
				try
				{
					if (nRow == m_nSectionStartIndex[nTabIndex, 0] || nRow == m_nSectionStartIndex[nTabIndex, 1] || nRow == m_nSectionStartIndex[nTabIndex, 2] || nRow >= m_nSectionStartIndex[nTabIndex, 3])
					{
						return;
					}
					short nTabSect = -1;
					int nFldIndex = -1;
					if (nRow <= 1)
					{
						nTabSect = 2;
						nFldIndex = nRow;
					}
					else if (nRow > m_nSectionStartIndex[nTabIndex, 0] && nRow < m_nSectionStartIndex[nTabIndex, 1])
					{
						nTabSect = 0;
						nFldIndex = nRow - 2;
					}
					else if (nRow > m_nSectionStartIndex[nTabIndex, 1] && nRow < m_nSectionStartIndex[nTabIndex, 2])
					{
						nTabSect = 1;
						nFldIndex = nRow - m_nSectionStartIndex[nTabIndex, 1] + 1;
					}
					else if (nRow > m_nSectionStartIndex[nTabIndex, 2] && nRow < m_nSectionStartIndex[nTabIndex, 3])
					{
						nTabSect = 2;
						nFldIndex = nRow - m_nSectionStartIndex[nTabIndex, 2] + 2;
					}
					// Field indexes start at 1, so both an unset section and field 0 end here.
					if (nTabSect < 0 || nFldIndex < 1)
					{
						return;
					}
					HnTableInfo oTbFlds = GetSpdTableInfo(nTabIndex, nTabSect);
					if (oTbFlds != null)
					{
						string sHelp = oTbFlds.ItemEx(nFldIndex).m_sFieldHelp;
						if (sHelp.Length > 0)
						{
							e.ShowTip = true;
							e.TipText = sHelp;
						}
					}
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					Exception e2 = ex;
					// Tip failures are only traced, so hovering never raises a message box.
					Trace.WriteLine(e2.ToString());
					ProjectData.ClearProjectError();
				}
			}
		}

		/// <summary>
		/// Opens the active node's location in Google Maps in the default browser. It needs a
		/// non-empty point geometry with a spatial reference whose name is not "UNKNOWN" in any
		/// letter case. Otherwise an error message is shown, or for a missing element, shape, link
		/// or non-point shape it silently returns.
		/// </summary>
		private async Task LaunchGoogleMapsLink()
		{
			string sURL;
			int nMapOption;
			CHaActElm act_Elm = CHaMapSrv.Instance.ActiveElement;
			if (act_Elm == null)
			{
				return;
			}
			if (act_Elm.m_oShape == null)
			{
				return;
			}
			if (!act_Elm.IsNode() || act_Elm.m_oShape.IsEmpty || !(act_Elm.m_oShape is MapPoint))
			{
				return;
			}
			SpatialReference oSpatialRef = act_Elm.m_oShape.SpatialReference;
			bool bHasSpRef = true;
			if (oSpatialRef != null)
			{
				if (Strings.UCase(oSpatialRef.Name).Trim() == "UNKNOWN")
				{
					bHasSpRef = false;
				}
			}
			else
			{
				bHasSpRef = false;
			}
			if (!bHasSpRef)
			{
				CMsgSrv.SysMsg(Resources.STR_PLEASE_SPECIFY_SPATIAL_REFERENCE, CHaMsgInfo.MsgType.ERR, CHaMsgInfo.MsgPlace.WinMsgBox_Map, MsgBoxStyle.ApplicationModal, false, true, "");
				return;
			}
			MapPoint pPt = (MapPoint)act_Elm.m_oShape;
			// The projection runs through QueuedTask.Run, the ArcGIS Pro worker thread used for
			// geometry work. pPt is replaced with the projected point, and the code after the
			// await reads it.
			await QueuedTask.Run(new Action(delegate
			{
				// WGS84 with false easting -180 and false northing -90, so X is read as longitude
				// and Y as latitude below.
				SpatialReferenceBuilder spatialReferenceBuilder = new SpatialReferenceBuilder(SpatialReferences.WGS84)
				{
					FalseX = -180.0,
					FalseY = -90.0
				};
				pPt = CHaGeometry.Project(pPt, spatialReferenceBuilder.ToSpatialReference()) as MapPoint;
			}));
			sURL = "";
			nMapOption = 0;
			// InvariantCulture keeps a dot as the decimal mark, so the comma between latitude and
			// longitude stays unambiguous in the URL.
			string sLat = pPt.Y.ToString(CultureInfo.InvariantCulture);
			string sLon = pPt.X.ToString(CultureInfo.InvariantCulture);
			// The map style comes from the data bag entry General / Google Maps Link, with 0 as
			// the default. Options 0, 1 and 2 build different base URLs. Any other value leaves
			// the base empty, so the final URL is only the query part.
			switch (HxDll.Hx_DataBagGetLong(1, "General", "Google Maps Link", nMapOption))
			{
				case 0:
					sURL = "http://maps.google.com/maps?ll=" + sLat + "," + sLon + "&layer=c&cbll=" + sLat + "," + sLon + "&cbp=13,267.13,,0,5";
					break;
				case 1:
					sURL = "http://maps.google.com/maps?t=m&ll=" + sLat + "," + sLon;
					break;
				case 2:
					sURL = "http://maps.google.com/maps?t=k&ll=" + sLat + "," + sLon;
					break;
			}
			sURL = sURL + "&q=" + sLat + "," + sLon;
			// UseShellExecute is needed for a URL to open in the default browser rather than being
			// run as a file.
			Process.Start(new ProcessStartInfo
			{
				FileName = sURL,
				UseShellExecute = true
			});
		}

		[DebuggerNonUserCode]
		public conAttributerBrowser()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposing runs UserControl_Terminate first, then disposes the designer components, then
		/// the base control.
		/// </summary>
		[DebuggerNonUserCode]
		protected override void Dispose(bool Disposing)
		{
			if (Disposing)
			{
				UserControl_Terminate();
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(Disposing);
		}

		/// <summary>
		/// Splits the width of all 11 grids between the label column 0 and the value column 1. With
		/// width 400, a 17-pixel scroll bar and 1-pixel borders, nVWidth is 381. A preferred width
		/// of 120 fits, since 381 &gt; 240, giving column 1 400 - 120 - 17 = 263. A preferred width
		/// of 200 does not, so column 0 gets 190 and column 1 gets 193. Nothing happens until
		/// m_bHasSpd is set.
		/// </summary>
		public void conAttributerBrowser_Resize(object eventSender, EventArgs eventArgs)
		{
			try
			{
				if (!m_bHasSpd)
				{
					return;
				}
				checked
				{
					int nWidth = base.ClientRectangle.Width;
					// The surge toolbar's visibility follows m_bSurgeEligible on every resize.
					tbarSurge.Visible = m_bSurgeEligible;
					int nVWidth = nWidth - SystemInformation.VerticalScrollBarWidth - 2 * SystemInformation.BorderSize.Width;
					if (nVWidth < 0)
					{
						nVWidth = 0;
					}
					for (int i = 0; i <= 10; i++)
					{
						FpSpread spread = spdEdit[i];
						spread.SuspendLayout();
						int nWChanged = (int)spread.ActiveSheet.GetPreferredColumnWidth(0);
						if (nVWidth > 2 * nWChanged)
						{
							spread.ActiveSheet.SetColumnWidth(0, nWChanged);
						}
						else
						{
							nWChanged = nVWidth / 2;
							spread.ActiveSheet.SetColumnWidth(0, nVWidth / 2);
						}
						int nW = nWidth - nWChanged - SystemInformation.VerticalScrollBarWidth;
						if (nW < 0)
						{
							nW = 0;
						}
						spread.ActiveSheet.SetColumnWidth(1, nW);
						spread.ResumeLayout();
					}
				}
			}
			catch (Exception exception)
			{
				ProjectData.SetProjectError(exception);
				Exception e = exception;
				Trace.WriteLine(e.ToString());
				ProjectData.ClearProjectError();
			}
		}

		private void UserControl_Terminate()
		{
		}

		/// <summary>
		/// Returns whatever FindIndex reports for the cell's text among its combo items. The cast
		/// assumes the cell is a combo cell.
		/// </summary>
		private int GetSpdComboCurSel(FpSpread oSpd, int nRow, int nCol)
		{
			ComboBoxCellType cbEditor = (ComboBoxCellType)oSpd.ActiveSheet.Cells[nRow, nCol].CellType;
			CHaStrHandle oSTK = new CHaStrHandle();
			return oSTK.FindIndex(cbEditor.Items, oSpd.ActiveSheet.Cells[nRow, nCol].Text);
		}

		/// <summary>
		/// Sets the cell text to the item at CurSel. Non-combo cells and indexes at or past the
		/// item count are ignored.
		/// </summary>
		private void SetSpdComboCurSel(FpSpread oSpd, int nRow, int nCol, int CurSel)
		{
			int len2;
			checked
			{
				if (oSpd.ActiveSheet.Cells[nRow, nCol].CellType is ComboBoxCellType)
				{
					ComboBoxCellType cbEditor = (ComboBoxCellType)oSpd.ActiveSheet.Cells[nRow, nCol].CellType;
					len2 = cbEditor.Items.GetLength(0);
					if (len2 <= CurSel)
					{
						return;
					}
					oSpd.ActiveSheet.Cells[nRow, nCol].Text = cbEditor.Items[CurSel];
				}
			}
		}

		/// <summary>
		/// Selects the combo item whose first comma-separated token equals sID, ignoring case. For
		/// example, sID "prv-1" picks the item "PRV-1,Main". The first item is chosen first, so it
		/// stays selected when sID is empty or nothing matches. An empty item list returns true
		/// without touching the cell. False is returned only after an exception, which is reported
		/// in a message box.
		/// </summary>
		private bool SelectComboStr(FpSpread oSpd, int nRow, int nCol, string sID)
		{
			bool bSelect = false;
			CHaStrHandle oSTK = new CHaStrHandle();
			checked
			{
				try
				{
					bSelect = false;
					ComboBoxCellType cbEditor = (ComboBoxCellType)oSpd.ActiveSheet.Cells[nRow, nCol].CellType;
					if (cbEditor.Items.GetLength(0) == 0)
					{
						return true;
					}
					oSpd.ActiveSheet.Cells[nRow, nCol].Text = cbEditor.Items[0];
					int num = sID.Length;
					if (num > 0)
					{
						int num2 = cbEditor.Items.GetLength(0) - 1;
						for (int i = 0; i <= num2; i++)
						{
							if (Operators.CompareString(sID.ToUpper(), Strings.UCase(oSTK.GetFirstToken(cbEditor.Items[i], ",")), TextCompare: false) == 0)
							{
								oSpd.ActiveSheet.Cells[nRow, nCol].Text = cbEditor.Items[i];
								break;
							}
						}
					}
					bSelect = true;
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					Exception e = ex;
					CMsgSrv.SysMsg(e.ToString(), CHaMsgInfo.MsgType.EXC, CHaMsgInfo.MsgPlace.WinMsgBox_App, MsgBoxStyle.Information, false, true, "");
					ProjectData.ClearProjectError();
				}
				return bSelect;
			}
		}

		/// <summary>
		/// Each of the three toolbar MouseEnter handlers moves focus to this control.
		/// </summary>
		private void tbrView_MouseEnter(object sender, EventArgs e)
		{
			Focus();
		}

		private void tbrEdit_MouseEnter(object sender, EventArgs e)
		{
			Focus();
		}

		private void tbarSurge_MouseEnter(object sender, EventArgs e)
		{
			Focus();
		}
	}
}
