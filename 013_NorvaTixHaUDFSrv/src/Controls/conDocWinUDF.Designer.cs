using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Obvebex.Common;

namespace NorvaTix.HaUDFSrv.Controls
{
	public partial class conDocWinUDF : System.Windows.Forms.UserControl
	{
		private static conDocWinUDF defaultInstance;

		public static conDocWinUDF Default
		{
			get => defaultInstance ?? (defaultInstance = new conDocWinUDF());
			set => defaultInstance = value;
		}

		public conDocWinUDF()
		{
			defaultInstance = this;
			InitializeComponent();
			ResetForm();
		}

		public enum SpdIndex : int
		{
			SpdIndexPipe = 0,
			SpdIndexHydrant = 1,
			SpdIndexValve = 2
		}

		public enum SpdSection : int
		{
			SpdSectionInformation = 0,
			SpdSectionInspection = 1,
			SpdSectionAdditional = 2
		}

		private int[,] m_nSectionStartIndex = new int[(int)(SpdIndex.SpdIndexValve) + 2, (int)(SpdSection.SpdSectionAdditional) + 2];

		private bool[,] m_bSectionDirty = new bool[(int)(SpdIndex.SpdIndexValve) + 2, (int)(SpdSection.SpdSectionAdditional) + 1];

		private string[,] m_sHelpText = new string[(int)(SpdIndex.SpdIndexValve) + 2, 100 + 1];

		private string m_sLastText = "";
		private string m_sFirstText = "";

		public void ResetForm()
		{
			for (short i = 0; i <= (tbrView.Items.Count - 1); i++)
			{
				tbrView.Items[i].Enabled = false;
			}
			if (spdEdit != null && spdEdit.Count > (int)SpdIndex.SpdIndexValve)
			{
				spdEdit[(int)SpdIndex.SpdIndexPipe].Visible = false;
				spdEdit[(int)SpdIndex.SpdIndexHydrant].Visible = false;
				spdEdit[(int)SpdIndex.SpdIndexValve].Visible = false;
			}
		}

		bool initToolBars()
		{
			for (short i = 0; i <= (tbrView.Items.Count - 1); i++)
			{
				tbrView.Items[i].Enabled = true;
			}
			return true;
		}

		public bool UpdateForm()
		{
			bool result = true;
			initToolBars();
			if (m_bInit)
			{
				return result;
			}
			result = RefreshSpd();
			if (result)
			{
				conDocWinUDF_Resize(this, new EventArgs());
			}
			txtFieldDescript.Visible = true;
			spdEdit[(int)SpdIndex.SpdIndexPipe].Visible = false;
			spdEdit[(int)SpdIndex.SpdIndexHydrant].Visible = false;
			spdEdit[(int)SpdIndex.SpdIndexValve].Visible = false;
			m_bInit = true;
			return result;
		}

		int GetSectionStartIndex(int nSpdIndex, SpdSection nSectionIndex)
		{
			return (int)m_nSectionStartIndex[nSpdIndex, (int)nSectionIndex];
		}

		private CHaUDFDBSrv.UDFTableInfo GetTableInfoIndex(int nSpdIdx, SpdSection nSectionIndex)
		{
			CHaUDFDBSrv.UDFTableInfo result = CHaUDFDBSrv.UDFTableInfo.TableInfoInvalid;
			SpdIndex nSpdIndex = (SpdIndex)nSpdIdx;
			result = CHaUDFDBSrv.UDFTableInfo.TableInfoInvalid;
			switch (nSectionIndex)
			{
				case SpdSection.SpdSectionInformation:
					if ((int)nSpdIndex == (int)SpdIndex.SpdIndexPipe)
					{
						result = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFPipe;
					}
					else if (nSpdIndex == SpdIndex.SpdIndexHydrant)
					{
						result = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr;
					}
					else if (nSpdIndex == SpdIndex.SpdIndexValve)
					{
						result = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve;
					}
					break;
				case SpdSection.SpdSectionInspection:
					if ((int)nSpdIndex == (int)SpdIndex.SpdIndexPipe)
					{
						result = CHaUDFDBSrv.UDFTableInfo.TableInfoISPPipe;
					}
					else if (nSpdIndex == SpdIndex.SpdIndexHydrant)
					{
						result = CHaUDFDBSrv.UDFTableInfo.TableInfoISPHydr;
					}
					else if (nSpdIndex == SpdIndex.SpdIndexValve)
					{
						result = CHaUDFDBSrv.UDFTableInfo.TableInfoISPValve;
					}
					break;
			}
			return result;
		}

		private Obvebex.DataAccess.HnTableInfo GetSpdTableInfo(int nSpdIndex, SpdSection nSectionIndex)
		{
			Obvebex.DataAccess.HnTableInfo result = null;
			CHaUDFDBSrv.UDFTableInfo nTableIndex = CHaUDFDBSrv.UDFTableInfo.TableInfoInvalid;
			nTableIndex = GetTableInfoIndex(nSpdIndex, nSectionIndex);
			if ((int)nTableIndex > -1)
			{
				result = mdlHaUDFSrv.GetUDFTableInfo(nTableIndex);
			}
			return result;
		}

		public bool RefreshSpd()
		{
			SpdIndex nIndex = SpdIndex.SpdIndexPipe;
			spdEdit = new System.Collections.Generic.List<FarPoint.Win.Spread.FpSpread>();
			spdEdit.Add(_spdEdit_0);
			spdEdit.Add(_spdEdit_1);
			spdEdit.Add(_spdEdit_2);
			for (nIndex = SpdIndex.SpdIndexPipe; nIndex <= (SpdIndex.SpdIndexValve); nIndex = (SpdIndex)(nIndex + 1))
			{
				InitSpd(nIndex);
			}
			return true;
		}

		private void InitSpd(SpdIndex nIndex)
		{
			Obvebex.DataAccess.HnTableInfo tableInfo;
			Obvebex.DataAccess.HnField oField;
			Obvebex.HaTools.CHaStrHandle tagFmtHandle = new Obvebex.HaTools.CHaStrHandle();
			int sheetIdx = 0, nIdx = 0;
			int nDefNumFormat = 0;

			nDefNumFormat = ZentaRio.Common.HxDll.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.DefaultNumberDecimalPlace);

			var _with9 = spdEdit[(int)(short)nIndex];

			_with9.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.None;
			_with9.EditModeReplace = true;
			_with9.EditModePermanent = true;
			_with9.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;
			_with9.SuspendLayout();
			_with9.ActiveSheet.SetColumnWidth(0, 120);
			FarPoint.Win.Spread.CellType.TextCellType textCellType = new FarPoint.Win.Spread.CellType.TextCellType();
			textCellType.Static = true;
			_with9.ActiveSheet.Columns[0].CellType = textCellType;
			_with9.ActiveSheet.FrozenColumnCount = 1;
			_with9.ActiveSheet.FrozenRowCount = 2;
			_with9.ActiveSheet.LockForeColor = System.Drawing.Color.FromArgb(128, 128, 128);
			_with9.ActiveSheet.Columns[1].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
			_with9.ActiveSheet.ColumnCount = 2;
			_with9.ActiveSheet.RowCount = 100;
			_with9.ActiveSheet.ColumnHeaderVisible = false;
			_with9.ActiveSheet.RowHeaderVisible = false;
			_with9.Visible = false;

			//Grid
			_with9.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Enter, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
			_with9.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
			_with9.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.Shift), FarPoint.Win.Spread.SpreadActions.MoveToPreviousRow);

			_with9.ActiveSheet.Cells[0, 1].Locked = true;
			_with9.ActiveSheet.Cells[0, 0].BackColor = System.Drawing.ColorTranslator.FromOle(12648447);
			_with9.ActiveSheet.Cells[0, 0].Text = "(ID)";
			FarPoint.Win.Spread.CellType.TextCellType tCell = new FarPoint.Win.Spread.CellType.TextCellType();
			tCell.Static = true;
			_with9.ActiveSheet.Cells[0, 1].CellType = tCell;
			switch (nIndex)
			{
				case SpdIndex.SpdIndexPipe:
					m_sHelpText[(byte)(nIndex), 1] = Properties.Resources.STR_PIPE_IDENTIFICATION_CLICK_ID_TO_FLASH;
					break;
				case SpdIndex.SpdIndexHydrant:
					m_sHelpText[(byte)(nIndex), 1] = Properties.Resources.STR_HYDRANT_OR_BLOWOFF_IDENTIFICATION;
					break;
				case SpdIndex.SpdIndexValve:
					m_sHelpText[(byte)(nIndex), 1] = Properties.Resources.STR_VALVE_IDENTIFICATION_CLICK_ID_TO;
					break;
			}

			//Section Info
			_with9.ActiveSheet.Rows[0].Border = new FarPoint.Win.LineBorder(System.Drawing.Color.Black, 1, false, false, false, true);
			m_nSectionStartIndex[(byte)(nIndex), (int)(SpdSection.SpdSectionInformation)] = 1;
			sheetIdx = (int)m_nSectionStartIndex[(byte)(nIndex), (int)(SpdSection.SpdSectionInformation)];
			_with9.ActiveSheet.Rows[sheetIdx].BackColor = System.Drawing.ColorTranslator.FromOle((int)(-2147483633));
			_with9.ActiveSheet.Cells[sheetIdx, 1].Locked = true;
			FarPoint.Win.Spread.CellType.CheckBoxCellType checkCell = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
			checkCell.TextFalse = "Information";
			checkCell.TextTrue = "Information";
			_with9.ActiveSheet.Cells[sheetIdx, 0].CellType = checkCell;
			_with9.ActiveSheet.Cells[sheetIdx, 0].Value = true;
			tableInfo = GetSpdTableInfo((int)nIndex, SpdSection.SpdSectionInformation);
			FarPoint.Win.Spread.CellType.TextCellType tStd = new FarPoint.Win.Spread.CellType.TextCellType();
			tStd.Static = false;
			for (nIdx = 2; nIdx <= (tableInfo.m_nTotalFields); nIdx++)
			{
				oField = tableInfo.field(nIdx, 1);
				sheetIdx = m_nSectionStartIndex[(byte)(nIndex), (int)(SpdSection.SpdSectionInformation)] + nIdx - 1;
				_with9.ActiveSheet.Cells[sheetIdx, 0].Text = Obvebex.HaTools.CHaStrHandle.StrTrim(oField.m_sTitle);
				m_sHelpText[(byte)(nIndex), sheetIdx] = tableInfo.ItemEx(nIdx).m_sFieldHelp;
				if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTBoolean)
				{
					FarPoint.Win.Spread.CellType.ComboBoxCellType combo = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
					combo.Items = new string[] { "Yes", "No" };
					_with9.ActiveSheet.Cells[sheetIdx, 1].CellType = combo;
				}
				else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTFloat)
				{
					FarPoint.Win.Spread.CellType.NumberCellType numCell = new FarPoint.Win.Spread.CellType.NumberCellType();
					_with9.ActiveSheet.Cells[sheetIdx, 1].CellType = numCell;
					numCell.DecimalPlaces = nDefNumFormat;
				}
				else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTByte)
				{
					if (tableInfo.ItemEx(nIdx).m_bComboType)
					{
						FarPoint.Win.Spread.CellType.ComboBoxCellType combo = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
						System.Collections.Generic.List<string> tagFmt = tagFmtHandle.Tokenize(tableInfo.ItemEx(nIdx).m_sComboTypeTags, "\t", false);
						if (tagFmt.Count > 0)
						{
							combo.Items = tagFmt.ToArray();
						}
						_with9.ActiveSheet.Cells[sheetIdx, 1].CellType = combo;
					}
					else
					{
						FarPoint.Win.Spread.CellType.NumberCellType numCell = new FarPoint.Win.Spread.CellType.NumberCellType();
						numCell.DecimalPlaces = 0;
						_with9.ActiveSheet.Cells[sheetIdx, 1].CellType = numCell;
					}
				}
				else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTDateTime)
				{
					FarPoint.Win.Spread.CellType.DateTimeCellType numCell = new FarPoint.Win.Spread.CellType.DateTimeCellType();
					numCell.DateTimeFormat = FarPoint.Win.Spread.CellType.DateTimeFormat.ShortDate;
					_with9.ActiveSheet.Cells[sheetIdx, 1].CellType = numCell;
				}
				else
				{
					_with9.ActiveSheet.Cells[sheetIdx, 1].CellType = tStd;
				}
			}
			m_nSectionStartIndex[(byte)(nIndex), (int)(SpdSection.SpdSectionInspection)] = m_nSectionStartIndex[(byte)(nIndex), (int)(SpdSection.SpdSectionInformation)] + tableInfo.m_nTotalFields;

			//Section Insp
			sheetIdx = m_nSectionStartIndex[(byte)(nIndex), (int)(SpdSection.SpdSectionInspection)];
			_with9.ActiveSheet.Rows[sheetIdx].BackColor = System.Drawing.ColorTranslator.FromOle((int)(-2147483633));
			_with9.ActiveSheet.Cells[sheetIdx, 1].Locked = true;
			FarPoint.Win.Spread.CellType.CheckBoxCellType checkInspCell = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
			checkInspCell.TextFalse = "Inspection";
			checkInspCell.TextTrue = "Inspection";
			_with9.ActiveSheet.Cells[sheetIdx, 0].CellType = checkInspCell;
			_with9.ActiveSheet.Cells[sheetIdx, 0].Value = true;
			tableInfo = GetSpdTableInfo((int)nIndex, SpdSection.SpdSectionInspection);
			for (nIdx = 2; nIdx <= (tableInfo.m_nTotalFields); nIdx++)
			{
				oField = tableInfo.field(nIdx, 1);
				sheetIdx = m_nSectionStartIndex[(byte)(nIndex), (int)(SpdSection.SpdSectionInspection)] + nIdx - 1;
				m_sHelpText[(byte)(nIndex), sheetIdx] = tableInfo.ItemEx(nIdx).m_sFieldHelp;
				_with9.ActiveSheet.Cells[sheetIdx, 0].Text = Obvebex.HaTools.CHaStrHandle.StrTrim(oField.m_sTitle);
				if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTBoolean)
				{
					FarPoint.Win.Spread.CellType.ComboBoxCellType combo = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
					combo.Items = new string[] { "Yes", "No" };
					_with9.ActiveSheet.Cells[sheetIdx, 1].CellType = combo;
				}
				else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTFloat)
				{
					FarPoint.Win.Spread.CellType.NumberCellType numCell = new FarPoint.Win.Spread.CellType.NumberCellType();
					_with9.ActiveSheet.Cells[sheetIdx, 1].CellType = numCell;
					numCell.DecimalPlaces = nDefNumFormat;
				}
				else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTByte)
				{
					if (tableInfo.ItemEx(nIdx).m_bComboType)
					{
						FarPoint.Win.Spread.CellType.ComboBoxCellType combo = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
						System.Collections.Generic.List<string> tagFmt = tagFmtHandle.Tokenize(tableInfo.ItemEx(nIdx).m_sComboTypeTags, "\t", false);
						if (tagFmt.Count > 0)
						{
							combo.Items = tagFmt.ToArray();
						}
						_with9.ActiveSheet.Cells[sheetIdx, 1].CellType = combo;
					}
					else
					{
						FarPoint.Win.Spread.CellType.NumberCellType numCell = new FarPoint.Win.Spread.CellType.NumberCellType();
						numCell.DecimalPlaces = 0;
						_with9.ActiveSheet.Cells[sheetIdx, 1].CellType = numCell;
					}
				}
				else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTDateTime)
				{
					FarPoint.Win.Spread.CellType.DateTimeCellType numCell = new FarPoint.Win.Spread.CellType.DateTimeCellType();
					numCell.DateTimeFormat = FarPoint.Win.Spread.CellType.DateTimeFormat.ShortDate;
					_with9.ActiveSheet.Cells[sheetIdx, 1].CellType = numCell;
				}
				else
				{
					_with9.ActiveSheet.Cells[sheetIdx, 1].CellType = tStd;
				}
				//disable type field from editing
				if (Microsoft.VisualBasic.Strings.UCase(oField.m_strName) == "TYPE")
				{
					_with9.ActiveSheet.Rows[sheetIdx].Locked = true;
				}
			}

			//Section Additional
			m_nSectionStartIndex[(byte)(nIndex), (int)(SpdSection.SpdSectionAdditional)] = m_nSectionStartIndex[(byte)(nIndex), (int)(SpdSection.SpdSectionInspection)] + tableInfo.m_nTotalFields;
			_with9.ActiveSheet.RowCount = sheetIdx + 1;
			//Additional tab no longer contains additional values, set rows invisible
			if (nIndex == SpdIndex.SpdIndexHydrant)
			{
				_with9.ActiveSheet.SetRowVisible(13, false);
			}
			else if (nIndex == SpdIndex.SpdIndexValve)
			{
				_with9.ActiveSheet.SetRowVisible(7, false);
			}
			//Now best fit
			_with9.ActiveSheet.SetMultipleRowHeights(0, _with9.ActiveSheet.RowCount, (int)((_with9.ActiveSheet.Rows[0].GetPreferredHeight() * 1.1)));
			//Reset current Cell
			_with9.ActiveSheet.SetActiveCell(1, 1);
			_with9.ActiveSheet.SetActiveCell(1, 1);
			_with9.ResumeLayout();
		}

		public void spdEdit_ButtonClicked(System.Object sender, FarPoint.Win.Spread.EditorNotifyEventArgs e)
		{
			int nIndex = 0, Col = e.Column, Row = e.Row;
			nIndex = spdEdit.IndexOf((FarPoint.Win.Spread.FpSpread)sender);
			if (Col != 0)
			{
				return;
			}
			spdEdit_ButtonClicked(nIndex, Col, Row);
		}

		public void ReadElm(mdlHaUDFSrv.UDFElmType nElmType, string sID)
		{
			Obvebex.DataAccess.HnTableInfo tableInfo;
			CHaUDFDBSrv.UDFTableInfo infoTable = 0, ispTable = 0;
			Obvebex.DataAccess.XDBTable tbl1 = null;
			Obvebex.DataAccess.XDBTable tbl2 = null;
			Obvebex.DataAccess.HnRecord rec1 = new Obvebex.DataAccess.HnRecord();
			Obvebex.DataAccess.HnRecord rec2 = new Obvebex.DataAccess.HnRecord();
			SpdIndex nSpdIdx = 0;
			Obvebex.DataAccess.HnField oField;
			int rowOffset = 0;
			bool bErr = false;
			Obvebex.HaTools.CHaStrHandle tagFmtHandle = new Obvebex.HaTools.CHaStrHandle();

			try
			{
				if (spdEdit == null)
				{
					if (RefreshSpd())
					{
						conDocWinUDF_Resize(this, new EventArgs());
					}
				}
				spdEdit[(int)SpdIndex.SpdIndexPipe].Visible = false;
				spdEdit[(int)SpdIndex.SpdIndexHydrant].Visible = false;
				spdEdit[(int)SpdIndex.SpdIndexValve].Visible = false;
				switch (nElmType)
				{
					case mdlHaUDFSrv.UDFElmType.UDFTypeValve:
						infoTable = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve;
						ispTable = CHaUDFDBSrv.UDFTableInfo.TableInfoISPValve;
						nSpdIdx = SpdIndex.SpdIndexValve;
						break;
					case mdlHaUDFSrv.UDFElmType.UDFTypeHydrant:
					case mdlHaUDFSrv.UDFElmType.UDFTypeBlowoff:
						infoTable = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr;
						ispTable = CHaUDFDBSrv.UDFTableInfo.TableInfoISPHydr;
						nSpdIdx = SpdIndex.SpdIndexHydrant;
						break;
					case mdlHaUDFSrv.UDFElmType.UDFTypePipe:
						infoTable = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFPipe;
						ispTable = CHaUDFDBSrv.UDFTableInfo.TableInfoISPPipe;
						nSpdIdx = SpdIndex.SpdIndexPipe;
						break;
					default:
						return;
				}

				tbrView.Items["btnAssignPipeID"].Enabled = (nElmType != mdlHaUDFSrv.UDFElmType.UDFTypePipe);

				tbl1 = mdlHaUDFSrv.OpenUDFTable(infoTable, -999, -999);
				bErr = tbl1 != null;
				if (bErr)
				{
					tbl2 = mdlHaUDFSrv.OpenUDFTable(ispTable, -999, -999);
					bErr = tbl2 != null;
				}
				if (bErr)
				{
					if (!tbl1.SeekRecord(sID, rec1, Obvebex.DataAccess.DBConst.XDBRecAccept.XBNormal, true))
					{
						if (!tbl1.SeekRecord(sID, rec1, Obvebex.DataAccess.DBConst.XDBRecAccept.XBOptionAll, true))
						{
							//Blank Rec
							tbl1.BlankRecord(rec1);
							//Get Field Default Values
							tableInfo = mdlHaUDFSrv.GetUDFTableInfo(infoTable);
							if (tableInfo.FillDefaultValues(rec1))
							{
								rec1.Item(1).Value = sID;
								tbl1.AppendRecord(rec1, true, true);
							}
							else
							{
								Obvebex.Common.Core.CMsgSrv.SysMsg(Properties.Resources.STR_UNABLE_TO_LOCATE_INFOMATION_DATA_FOR + sID + "'.", Obvebex.Common.CHaMsgInfo.MsgType.MsgCritical, Obvebex.Common.CHaMsgInfo.MsgPlace.MsgPos_CentreViewHost, MsgBoxStyle.ApplicationModal, false, true, "");
								bErr = false;
							}
						}
						else
						{
							//Located deleted record
							tbl1.RecallRec();
						}
					}
				}
				if (bErr)
				{
					if (!tbl2.SeekRecord(sID, rec2, Obvebex.DataAccess.DBConst.XDBRecAccept.XBNormal, true))
					{
						if (!tbl2.SeekRecord(sID, rec2, Obvebex.DataAccess.DBConst.XDBRecAccept.XBOptionAll, true))
						{
							//Blank Rec
							tbl2.BlankRecord(rec2);
							//Get Field Default Values
							tableInfo = mdlHaUDFSrv.GetUDFTableInfo(ispTable);
							if (tableInfo.FillDefaultValues(rec2))
							{
								rec2.Item(1).Value = sID;
								tbl2.AppendRecord(rec2, true, true);
							}
							else
							{
								Obvebex.Common.Core.CMsgSrv.SysMsg(Properties.Resources.STR_UNABLE_TO_LOCATE_INSPECTION_DATA_FOR + sID + "'.", Obvebex.Common.CHaMsgInfo.MsgType.MsgCritical, Obvebex.Common.CHaMsgInfo.MsgPlace.MsgPos_CentreViewHost, MsgBoxStyle.ApplicationModal, false, true, "");
								bErr = false;
							}
						}
						else
						{
							//Located deleted record
							tbl2.RecallRec();
						}
					}
				}
				if (bErr)
				{
					//populate spdEdit
					FarPoint.Win.Spread.FpSpread ptrSpd = spdEdit[(byte)(nSpdIdx)];
					ptrSpd.ActiveSheet.Cells[0, 1].Text = sID;
					tableInfo = mdlHaUDFSrv.GetUDFTableInfo(infoTable);
					for (rowOffset = 2; rowOffset <= (tableInfo.m_nTotalFields); rowOffset++)
					{
						int sheetIdx = m_nSectionStartIndex[(byte)nSpdIdx, (int)SpdSection.SpdSectionInformation] + rowOffset - 1;
						oField = rec1.Item(rowOffset);
						if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTBoolean)
						{
							ptrSpd.ActiveSheet.Cells[sheetIdx, 1].Value = oField.ToBool ? "Yes" : "No";
						}
						else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTByte)
						{
							if (tableInfo.ItemEx(rowOffset).m_bComboType)
							{
								FarPoint.Win.Spread.CellType.ComboBoxCellType plt = (FarPoint.Win.Spread.CellType.ComboBoxCellType)(ptrSpd.ActiveSheet.Cells[sheetIdx, 1].CellType);
								ptrSpd.ActiveSheet.Cells[sheetIdx, 1].Value = plt.Items.GetValue(oField.ToInt32);
							}
							else
							{
								ptrSpd.ActiveSheet.Cells[sheetIdx, 1].Text = oField.ToString();
							}
						}
						else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTMemo)
						{
							ptrSpd.ActiveSheet.Cells[sheetIdx, 1].Text = Obvebex.HaTools.CHaStrHandle.StrTrim(oField.Value);
						}
						else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTFloat)
						{
							if (oField.m_bBlank)
							{
								ptrSpd.ActiveSheet.Cells[sheetIdx, 1].Text = "";
							}
							else
							{
								ptrSpd.ActiveSheet.Cells[sheetIdx, 1].Value = oField.ToDouble;
							}
						}
						else
						{
							ptrSpd.ActiveSheet.Cells[sheetIdx, 1].Text = Obvebex.HaTools.CHaStrHandle.StrTrim(oField.Value);
						}
					}
					tableInfo = mdlHaUDFSrv.GetUDFTableInfo(ispTable);
					for (rowOffset = 2; rowOffset <= (tableInfo.m_nTotalFields); rowOffset++)
					{
						int sheetIdx = m_nSectionStartIndex[(byte)nSpdIdx, (int)SpdSection.SpdSectionInspection] + rowOffset - 1;
						oField = rec2.Item(rowOffset);
						if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTBoolean)
						{
							ptrSpd.ActiveSheet.Cells[sheetIdx, 1].Value = oField.ToBool ? "Yes" : "No";
						}
						else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTByte)
						{
							if (tableInfo.ItemEx(rowOffset).m_bComboType)
							{
								FarPoint.Win.Spread.CellType.ComboBoxCellType combo = (FarPoint.Win.Spread.CellType.ComboBoxCellType)(ptrSpd.ActiveSheet.Cells[sheetIdx, 1].CellType);
								ptrSpd.ActiveSheet.Cells[sheetIdx, 1].Value = combo.Items[oField.ToInt32];
							}
							else
							{
								ptrSpd.ActiveSheet.Cells[sheetIdx, 1].Text = oField.ToString();
							}
						}
						else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTMemo)
						{
							ptrSpd.ActiveSheet.Cells[sheetIdx, 1].Text = Obvebex.HaTools.CHaStrHandle.StrTrim(oField.Value);
						}
						else if (oField.m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTFloat)
						{
							if (oField.m_bBlank)
							{
								ptrSpd.ActiveSheet.Cells[sheetIdx, 1].Text = "";
							}
							else
							{
								ptrSpd.ActiveSheet.Cells[sheetIdx, 1].Value = oField.ToDouble;
							}
						}
						else
						{
							ptrSpd.ActiveSheet.Cells[sheetIdx, 1].Text = oField.ToString();
						}
					}

					spdEdit[(byte)(nSpdIdx)].SuspendLayout();
					spdEdit[(byte)(nSpdIdx)].Visible = true;
					spdEdit[(byte)(nSpdIdx)].ResumeLayout();
				}
			}
			catch (Exception e) { }

			if (tbl1 != null)
			{
				tbl1.Reset();
			}
			tbl1 = null;
			if (tbl2 != null)
			{
				tbl2.Reset();
			}
			tbl2 = null;

			if (Microsoft.VisualBasic.Information.Err().Number != 0)
			{
				Obvebex.Common.Core.CMsgSrv.SysMsg(Microsoft.VisualBasic.Information.Err().Description + " (Error " + Microsoft.VisualBasic.Information.Err().Number.ToString() + ")", Obvebex.Common.CHaMsgInfo.MsgType.MsgError, Obvebex.Common.CHaMsgInfo.MsgPlace.MsgPos_CentreViewHost, MsgBoxStyle.ApplicationModal, false, true, "");
			}
		}

		public bool SaveElmEx(string sID, SpdSection nTabIndex, SpdSection nSectionIndex)
		{
			bool result = false;
			CHaUDFDBSrv.UDFTableInfo nTableIndex = CHaUDFDBSrv.UDFTableInfo.TableInfoInvalid;
			Obvebex.DataAccess.XDBTable tbl = null;
			Obvebex.DataAccess.HnRecord rec = new Obvebex.DataAccess.HnRecord();
			bool bOk = false, bAppend = false;
			result = false;
			bAppend = false;
			nTableIndex = GetTableInfoIndex((int)nTabIndex, nSectionIndex);
			if ((int)nTableIndex < 0)
			{
				return result;
			}

			tbl = mdlHaUDFSrv.OpenUDFTable(nTableIndex, -999, -999);
			bOk = tbl != null;
			if (bOk)
			{
				bOk = tbl.SeekRecord(sID, rec, Obvebex.DataAccess.DBConst.XDBRecAccept.XBOptionAll, true);
				if (bOk)
				{
					if (tbl.IsRecDeleted())
					{
						tbl.RecallRec();
					}
				}
				else
				{
					//Blank Rec
					bOk = tbl.BlankRecord(rec);
					bAppend = true;
				}
			}
			if (bOk)
			{
				rec.Item(1).Value = sID;
				//Do Save
				bOk = SaveElmRec(rec, nTableIndex, (int)nTabIndex, nSectionIndex);
				if (bOk)
				{
					bOk = Obvebex.Common.Core.CHaXDBSrv.Instance.UpdateRec(tbl, rec, bAppend);
				}
				tbl.Reset();
				rec = null;

				result = bOk;
			}
			if (tbl != null)
			{
				tbl.Reset();
			}
			tbl = null;
			rec = null;
			if (Microsoft.VisualBasic.Information.Err().Number != 0)
			{
				Obvebex.Common.Core.CMsgSrv.SysMsg("Save Element: " + Microsoft.VisualBasic.Information.Err().Description, Obvebex.Common.CHaMsgInfo.MsgType.MsgInfo, Obvebex.Common.CHaMsgInfo.MsgPlace.MsgPos_CentreViewHost, MsgBoxStyle.ApplicationModal, false, true, "");
			}
			return result;
		}

		private void ChangeMapTank()
		{
		}

		private void ChangeMapPipe()
		{
		}

		private bool SaveElmRec(Obvebex.DataAccess.HnRecord oRec, CHaUDFDBSrv.UDFTableInfo nTableInfo, int nTabIndex, SpdSection nSectionIndex)
		{
			bool result = false;
			Obvebex.HaTools.CHaStrHandle tagFmtHandle = new Obvebex.HaTools.CHaStrHandle();
			try
			{
				int nIdx = 0;
				Obvebex.DataAccess.HnTableInfo tableInfo;
				Obvebex.DataAccess.HnFieldInfoEx infoField;
				result = false;
				FarPoint.Win.Spread.FpSpread ptrSpd = spdEdit[(int)nTabIndex];
				int nCol = 1;
				int nRow = 0;

				tableInfo = mdlHaUDFSrv.GetUDFTableInfo(nTableInfo);
				for (nIdx = 2; nIdx <= (tableInfo.m_nTotalFields); nIdx++)
				{
					nRow = m_nSectionStartIndex[(byte)nTabIndex, (int)nSectionIndex] + nIdx - 1;
					infoField = tableInfo.ItemEx(nIdx);
					if ((int)(infoField.m_nLookUpFlag) == (int)(Obvebex.DataAccess.DBConst.DBFieldLookUpFlag.FieldLookUpAssocValue))
					{
						FarPoint.Win.Spread.CellType.ComboBoxCellType combo = (FarPoint.Win.Spread.CellType.ComboBoxCellType)(ptrSpd.ActiveSheet.Cells[nRow, nCol].CellType);
						oRec.Item(nIdx).Value = ((ptrSpd.ActiveSheet.Cells[nRow, nCol].Value).ToString() == "Yes" ? "TRUE" : "FALSE");
					}
					else if ((int)(infoField.m_nLookUpFlag) == (int)(Obvebex.DataAccess.DBConst.DBFieldLookUpFlag.FieldOptionValuesExt))
					{
						FarPoint.Win.Spread.CellType.ComboBoxCellType combo = (FarPoint.Win.Spread.CellType.ComboBoxCellType)(ptrSpd.ActiveSheet.Cells[nRow, nCol].CellType);
						oRec.Item(nIdx).Value = tagFmtHandle.FindIndex(combo.Items, ptrSpd.ActiveSheet.Cells[nRow, nCol].Text);
					}
					else if (oRec.Item(nIdx).m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTBoolean)
					{
						oRec.Item(nIdx).Value = ((ptrSpd.ActiveSheet.Cells[nRow, nCol].Value).ToString() == "Yes" ? true : false);
					}
					else if (oRec.Item(nIdx).m_nType == Obvebex.DataAccess.DBConst.XDBFieldType.FTFloat)
					{
						oRec.Item(nIdx).Value = ptrSpd.ActiveSheet.Cells[nRow, nCol].Value;
					}
					else
					{
						oRec.Item(nIdx).Value = ptrSpd.ActiveSheet.Cells[nRow, nCol].Value;
					}
				}
				result = true;
				return result;
			}
			catch { }
			if (Microsoft.VisualBasic.Information.Err().Number != 0)
			{
				Obvebex.Common.Core.CMsgSrv.SysMsg(Microsoft.VisualBasic.Information.Err().Description, Obvebex.Common.CHaMsgInfo.MsgType.MsgInfo, Obvebex.Common.CHaMsgInfo.MsgPlace.MsgPos_CentreViewHost, MsgBoxStyle.ApplicationModal, false, true, "");
			}

			return result;
		}

		void OpenDefault()
		{
		}

		void MoveActiveCell(int nSpdIndex)
		{
			int nCol = 0, nRow = 0, topRow = 0;
			FarPoint.Win.Spread.FpSpread spSpd = spdEdit[(byte)(nSpdIndex)];
			nCol = spSpd.ActiveSheet.ActiveColumn.Index;
			topRow = spSpd.GetViewportTopRow(0);

			if (nCol == 1)
			{
				nRow = spSpd.ActiveSheet.ActiveRow.Index;
				spSpd.ActiveSheet.SetActiveCell(nRow, 0);
				spSpd.ActiveSheet.SetActiveCell(nRow, nCol);
				spSpd.SetViewportTopRow(0, topRow);
			}
		}


		public void SaveChange()
		{
			SaveSpd(true);
		}

		public bool SaveSpd(bool bForceSave)
		{
			bool result = false;
			bool bSaveChange = false;
			int nElmType = 0;
			string sID = "";
			result = false;
			try
			{
				if (bForceSave)
				{
					bSaveChange = true;
				}
				else
				{
					bSaveChange = ZentaRio.Common.HxDll.Hx_GetSysBool((int)GlobalEnum.EMSystemVarType.AttributeEditDataAutoSave);
				}
				if (!bSaveChange)
				{
					result = true;
					return result;
				}

				nElmType = GetActiveElmType();
				if (nElmType < 0)
				{
					return result;
				}

				sID = GetActiveElmID(nElmType);
				if (sID.Length > 0)
				{
					MoveActiveCell(nElmType);
					SaveElm(sID, (SpdSection)nElmType);
				}
			}
			catch (Exception e) { return false; }
			result = true;
			return result;
		}

		private bool SaveElm(string sID, SpdSection nSpdIndex)
		{
			bool result = false;
			result = true;
			if (result && m_bSectionDirty[(byte)(nSpdIndex), (int)(SpdSection.SpdSectionInformation)])
			{
				result = SaveElmEx(sID, nSpdIndex, SpdSection.SpdSectionInformation);
			}
			if (result && m_bSectionDirty[(byte)(nSpdIndex), (int)(SpdSection.SpdSectionInspection)])
			{
				result = SaveElmEx(sID, nSpdIndex, SpdSection.SpdSectionInspection);
			}
			m_bSectionDirty[(byte)(nSpdIndex), (int)(SpdSection.SpdSectionInformation)] = false;
			m_bSectionDirty[(byte)(nSpdIndex), (int)(SpdSection.SpdSectionInspection)] = false;
			return result;
		}

		public void UpdateSpd()
		{
			int nElmType = 0;
			string sID = "";
			mdlHaUDFSrv.UDFElmType nType = mdlHaUDFSrv.UDFElmType.UDFTypeValve;
			nElmType = GetActiveElmType();
			if (nElmType < 0)
			{
				return;
			}
			sID = GetActiveElmID(nElmType);
			if (sID.Length < 1)
			{
				return;
			}

			switch ((SpdIndex)nElmType)
			{
				case SpdIndex.SpdIndexPipe:
					nType = mdlHaUDFSrv.UDFElmType.UDFTypePipe;
					break;
				case SpdIndex.SpdIndexHydrant:
					nType = mdlHaUDFSrv.UDFElmType.UDFTypeHydrant;
					break;
				case SpdIndex.SpdIndexValve:
					nType = mdlHaUDFSrv.UDFElmType.UDFTypeValve;
					break;
			}
			ReadElm(nType, sID);
			conDocWinUDF_Resize(this, new EventArgs());
		}

		public void ReReadElmInfo(bool bResetSreads)
		{
			int nElmType = 0;
			string sID = "";
			mdlHaUDFSrv.UDFElmType nType = mdlHaUDFSrv.UDFElmType.UDFTypeValve;
			nElmType = GetActiveElmType();
			if (nElmType < 0)
			{
				return;
			}
			sID = GetActiveElmID(nElmType);
			if (sID.Length < 1)
			{
				return;
			}

			switch ((SpdIndex)nElmType)
			{
				case SpdIndex.SpdIndexPipe:
					nType = mdlHaUDFSrv.UDFElmType.UDFTypePipe;
					break;
				case SpdIndex.SpdIndexHydrant:
					nType = mdlHaUDFSrv.UDFElmType.UDFTypeHydrant;
					break;
				case SpdIndex.SpdIndexValve:
					nType = mdlHaUDFSrv.UDFElmType.UDFTypeValve;
					break;
			}
			if (bResetSreads)
			{
				RefreshSpd();
			}
			ReadElm(nType, sID);
			conDocWinUDF_Resize(this, new EventArgs());

		}


		private void spdEdit_Change(object sender, FarPoint.Win.Spread.ChangeEventArgs e)
		{
			int nIndex = 0, Col = e.Column, Row = e.Row;
			nIndex = spdEdit.IndexOf((FarPoint.Win.Spread.FpSpread)sender);
			if (Col != 1)
			{
				return;
			}
			if (Row > m_nSectionStartIndex[nIndex, (int)(SpdSection.SpdSectionInformation)] && Row < m_nSectionStartIndex[nIndex, (int)(SpdSection.SpdSectionInspection)])
			{
				m_bSectionDirty[nIndex, (int)(SpdSection.SpdSectionInformation)] = true;
			}
			else if (Row > m_nSectionStartIndex[nIndex, (int)(SpdSection.SpdSectionInspection)])
			{
				m_bSectionDirty[nIndex, (int)(SpdSection.SpdSectionInspection)] = true;
			}
			m_bDirty = true;
		}

		private void spdEdit_CellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
		{
		}

		private void spdEdit_EditMode(object sender, EventArgs e)
		{
			int nIdx = spdEdit.IndexOf((FarPoint.Win.Spread.FpSpread)sender);
			//save variable
			m_sFirstText = m_sLastText;
			FarPoint.Win.Spread.FpSpread ptrSpd = spdEdit[nIdx];
			m_sLastText = ptrSpd.ActiveSheet.ActiveCell.Text;

		}

		void spdEdit_ButtonClicked(int Index, int Col, int Row)
		{
			//on a section header row, the button expands/contracts the row set
			if (Col == 0)
			{
				bool flag;
				int i, nRow = Row, nEnd = 0;
				if (Row == GetSectionStartIndex(Index, SpdSection.SpdSectionInformation))
				{
					nEnd = GetSectionStartIndex(Index, SpdSection.SpdSectionInspection) - 1;
				}
				else if (Row == GetSectionStartIndex(Index, SpdSection.SpdSectionInspection))
				{
					nEnd = GetSectionStartIndex(Index, SpdSection.SpdSectionAdditional) - 1;
				}
				else if (Row == GetSectionStartIndex(Index, SpdSection.SpdSectionAdditional))
				{
					nEnd = GetSectionStartIndex(Index, SpdSection.SpdSectionAdditional) - 1;
				}
				else
				{
					return;
				}
				if (nRow > 0 && nEnd > 0 && nEnd > nRow)
				{
					flag = (bool)(spdEdit[Index].ActiveSheet.Cells[Row, Col].Value);
					for (i = nRow + 1; i <= nEnd; i++)
					{
						if (spdEdit[Index].ActiveSheet.Rows.Count <= i)
						{
							break;
						}
						spdEdit[Index].ActiveSheet.Rows[i].Visible = flag;
					}
				}
			}
		}

		bool IsCtrlRow(short nIndex, int nRow)
		{
			bool result = false;
			result = false;
			for (SpdSection i = SpdSection.SpdSectionInformation; i <= (SpdSection.SpdSectionAdditional); i = (SpdSection)(i + 1))
			{
				if (nRow == m_nSectionStartIndex[(byte)(nIndex), (int)(i)])
				{
					result = true;
					break;
				}
			}
			return result;
		}

		private void tbrEdit_ButtonClick(System.Windows.Forms.ToolStripButton Button)
		{
			if (Button.Tag != null)
			{
				DoTask(Button.Tag.ToString());
			}
		}

		private void tbrEdit_ButtonMenuClick(System.Windows.Forms.ToolStripMenuItem ButtonMenu)
		{
			if (ButtonMenu.Tag != null)
			{
				DoTask(ButtonMenu.Tag.ToString());
			}

		}

		private void spdEdit_LeaveCell(object sender, FarPoint.Win.Spread.LeaveCellEventArgs e)
		{

		}

		public void tbrView_ButtonClick(System.Object eventSender, System.EventArgs eventArgs)
		{
			ToolStripItem Button = (ToolStripItem)eventSender;
			if (Button.Tag != null)
			{
				DoTask(Button.Tag.ToString());
			}
		}

		private void DoTask(string sTask)
		{
			if (sTask == "Select")
			{
				ActivateUDFSelect();
				return;
			}
			if (sTask == "ZoomActive")
			{
				ZoomToActiveUDFElm();
				return;
			}
			if (sTask == "Save")
			{
				SaveSpd(true);
				return;
			}
			if (sTask == "Help")
			{
				GetUDFBrowserHelp();
				return;
			}
			if (sTask == "AssignPipeID")
			{
				AssignPipeID();
			}
		}

		private void GetUDFBrowserHelp()
		{
			CHaUDFInfo oInfo = mdlHaUDFSrv.GetUDFInfo();
			if (oInfo == null)
			{
				return;
			}
			switch (GetActiveElmType())
			{
				case 0:
					ZentaRio.Common.HxDll.Hx_RunHelpEx(Handle, oInfo.m_sHelpFile, 1, 117);
					break;
				case 2:
					ZentaRio.Common.HxDll.Hx_RunHelpEx(Handle, oInfo.m_sHelpFile, 1, 118);
					break;
				default:
					ZentaRio.Common.HxDll.Hx_RunHelpEx(Handle, oInfo.m_sHelpFile, 1, 116);
					break;
			}
		}

		int GetActiveElmType()
		{
			int result = 0;
			if (spdEdit == null)
			{
				return result;
			}
			int eRes = 0;
			short i = 0;
			eRes = -1;
			for (i = 0; i <= (int)SpdIndex.SpdIndexValve; i++)
			{
				if (spdEdit[i].Visible)
				{
					eRes = i;
					break;
				}
			}
			result = eRes;
			return result;
		}


		string GetActiveElmID(int nElmType)
		{
			string result = "";
			if (nElmType < 0)
			{
				return result;
			}
			if (spdEdit != null)
			{
				result = Obvebex.HaTools.CHaStrHandle.StrTrim(spdEdit[(byte)(nElmType)].ActiveSheet.Cells[0, 1].Text);
			}
			return result;
		}

		public void tbrView_ButtonMenuClick(System.Object eventSender, System.EventArgs eventArgs)
		{
			ToolStripMenuItem ButtonMenu = (ToolStripMenuItem)eventSender;
			if (ButtonMenu.Tag != null)
			{
				DoTask(ButtonMenu.Tag.ToString());
			}
		}

		private void ctlPanel_Change(int Position)
		{
			short i = 0;
			for (i = 1; i <= (int)SpdIndex.SpdIndexValve; i++)
			{
				spdEdit[i].Top = spdEdit[0].Top;
				spdEdit[i].Left = spdEdit[0].Left;
				spdEdit[i].Height = spdEdit[0].Height;
				spdEdit[i].Width = spdEdit[0].Width;
			}

		}

		public void conDocWinUDF_Load(System.Object eventSender, System.EventArgs eventArgs)
		{
		}

		public void conDocWinUDF_Resize(System.Object eventSender, System.EventArgs eventArgs)
		{
			double nWidth = 0, nHeight = 0;
			new Obvebex.HaTools.CHaSysMatrics();
			SpdIndex i;
			double tmp1 = 0;
			int tmp2 = 0;
			double nNoteSize = 0;
			double nNoteHeight = 0;
			double nWidth1 = 0;
			nWidth = ClientRectangle.Width;
			nHeight = ClientRectangle.Height - (tbrView.Top + tbrView.Height);
			if (nHeight < 0)
			{
				nHeight = 0;
			}
			nNoteSize = GetNoteEditBoxSize();
			nNoteHeight = nHeight * nNoteSize / 100;
			if (nNoteHeight < 0)
			{
				nNoteHeight = 0;
			}
			nWidth1 = nWidth;
			if (nWidth1 < 0)
			{
				nWidth1 = 0;
			}
			if (!(spdEdit == null || spdEdit.Count <= (int)(SpdIndex.SpdIndexPipe)))
			{
				for (i = SpdIndex.SpdIndexPipe; i <= (SpdIndex.SpdIndexValve); i++)
				{
					var spreadSheet = spdEdit[(int)(short)i];
					spreadSheet.SuspendLayout();
					spreadSheet.Top = tbrView.Top + tbrView.Height;
					spreadSheet.Left = 0;
					spreadSheet.Width = (int)nWidth;
					spreadSheet.Height = (int)(nHeight * (100 - nNoteSize) / 100);
					tmp1 = ((int)spreadSheet.ActiveSheet.GetPreferredColumnWidth(0)) * 1.2;
					if (nWidth1 > 2 * tmp1)
					{
						spreadSheet.ActiveSheet.SetColumnWidth(0, (int)(tmp1));
					}
					else
					{
						tmp1 = nWidth1 / 2;
						spreadSheet.ActiveSheet.SetColumnWidth(0, (int)(tmp1));
					}
					tmp2 = (int)(nWidth - tmp1);
					if (tmp2 < 0)
					{
						tmp2 = 0;
					}
					spreadSheet.ActiveSheet.SetColumnWidth(1, tmp2);
					spreadSheet.ResumeLayout();
				}
				txtFieldDescript.Top = spdEdit[1].Top + spdEdit[1].Height;
				txtFieldDescript.Left = 0;
				txtFieldDescript.Height = (int)nNoteHeight;
				txtFieldDescript.Width = (int)nWidth;
			}
		}

		double GetNoteEditBoxSize()
		{
			double result = 0;
			try
			{
				result = 10;
				if (result < 0)
				{
					result = 0;
				}
				if (result > 100)
				{
					result = 100;
				}
			}
			catch { }

			return result;
		}

		private async void FlashActive(int nSpdIndex)
		{
			string sID = "";
			sID = GetActiveElmID(nSpdIndex);
			if (sID.Length < 1)
			{
				return;
			}

			mdlHaUDFSrv.UDFElmType nElmType = mdlHaUDFSrv.UDFElmType.UDFTypeValve;
			switch ((SpdIndex)nSpdIndex)
			{
				case SpdIndex.SpdIndexPipe:
					nElmType = mdlHaUDFSrv.UDFElmType.UDFTypePipe;
					break;
				case SpdIndex.SpdIndexHydrant:
					nElmType = mdlHaUDFSrv.UDFElmType.UDFTypeHydrant;
					break;
				case SpdIndex.SpdIndexValve:
					nElmType = mdlHaUDFSrv.UDFElmType.UDFTypeValve;
					break;
			}

			var feature = await mdlHaUDFSrv.SelectUDFElmentByID(nElmType, sID);
			if (feature == null)
			{
				return;
			}
			if (feature.GetShape() == null)
			{
				return;
			}
			var pMap = ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetAoFocusMap();
		}

		void ActivateUDFSelect()
		{
			NorvaTix.HaGUI.mdlHaGUI.FixAttributeBrowserEditingIssue();
			ArcGIS.Desktop.Framework.FrameworkApplication.CurrentTool = "NorvaTix_HaUDFSrv_ToolsUDFSelect";
        }

		private async void ZoomToActiveUDFElm()
		{
			if (spdEdit == null)
			{
				return;
			}
			ArcGIS.Desktop.Mapping.Map oMap = ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetAoFocusMap();
			if (oMap == null)
			{
				return;
			}
			int nElmType = 0;
			string sID = "";
			mdlHaUDFSrv.UDFElmType nType = mdlHaUDFSrv.UDFElmType.UDFTypeValve;
			nElmType = GetActiveElmType();
			if (nElmType < 0)
			{
				return;
			}
			sID = GetActiveElmID(nElmType);
			if (sID.Length < 1)
			{
				return;
			}
			switch ((SpdIndex)(nElmType))
			{
				case SpdIndex.SpdIndexPipe:
					nType = mdlHaUDFSrv.UDFElmType.UDFTypePipe;
					break;
				case SpdIndex.SpdIndexHydrant:
					nType = mdlHaUDFSrv.UDFElmType.UDFTypeHydrant;
					break;
				case SpdIndex.SpdIndexValve:
					nType = mdlHaUDFSrv.UDFElmType.UDFTypeValve;
					break;
			}
			var shp = await mdlHaUDFSrv.GetUDFGeometryByID(oMap, nType, sID);
				
			var feature = shp as ArcGIS.Core.Geometry.Geometry;
			if (feature == null)
			{
				return;
			}

			ArcGIS.Core.Geometry.Envelope newExtent = feature.Extent;
			await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
			{
				ArcGIS.Desktop.Mapping.MapView.Active.Map.CalculateFullExtent();

				double dbFactor = 0;
				if (nType == mdlHaUDFSrv.UDFElmType.UDFTypePipe)
				{
					dbFactor = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysDouble(GlobalEnum.EMSystemVarType.PipeAttributeQueryExtentSize);
					if (newExtent.Height == 0)
					{
						newExtent = newExtent.Expand(0, 0.0002, false);
					}
					else if (newExtent.Width == 0)
					{
						newExtent = newExtent.Expand(0.0002, 0, false);
					}

					if (dbFactor <= 0)
					{
						dbFactor = 1;
					}
					dbFactor /= 100;

					newExtent = newExtent.Expand((newExtent.Width * dbFactor), (newExtent.Width * dbFactor), false);
				}
				else
				{
					dbFactor = Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetSysDouble(GlobalEnum.EMSystemVarType.FacilityAttributeQueryExtentSize);
					if (dbFactor <= 0)
					{
						dbFactor = 10;
					}
					dbFactor /= 100;
					var oBuffer = ArcGIS.Core.Geometry.GeometryEngine.Instance.Buffer(feature, 10);
					newExtent = oBuffer.Extent;
					newExtent = newExtent.Expand((newExtent.Width * dbFactor), (newExtent.Height * dbFactor), false);
				}
			});

			await ArcGIS.Desktop.Mapping.MapView.Active.ZoomToAsync((ArcGIS.Core.Geometry.Geometry)newExtent, null, false);
        }

		void AssignPipeID()
		{
			int nElmType = 0;
			nElmType = GetActiveElmType();
			if (nElmType < 1)
			{
				return;
			}
			Obvebex.Common.Core.CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SELECT_PIPE, Obvebex.Common.CHaMsgInfo.MsgType.MsgInfo, Obvebex.Common.CHaMsgInfo.MsgPlace.MsgPos_CentreViewHost, MsgBoxStyle.ApplicationModal, false, true, "");
			string sID = "";
			sID = Obvebex.Common.Core.CHaMapSelection.GetHotSelectID((int)(GlobalEnum.GeoLayerType.GlPipeLayer), System.IntPtr.Zero, true);
			if (sID.Length > 0)
			{
				spdEdit[nElmType].ActiveSheet.Cells[6, 1].Text = sID;
				m_bSectionDirty[nElmType, (int)(SpdSection.SpdSectionInformation)] = true;
				SaveSpd(true);
			}
		}


		/// <summary>
		/// Specifies whether lateral fields in UDF Attributes Info tab should be locked.
		/// </summary>
		/// <param name="bDisable">Specifies whether a field should be locked</param>
		public void SetLateralFieldStatus(bool bDisable)
		{
			//if spread not initialized
			if (spdEdit == null)
				return;
			if (spdEdit.Count == 0)
				return;

			//set fields
			FarPoint.Win.Spread.FpSpread spd = this.spdEdit[1];
			spd.ActiveSheet.Rows[6].Locked = bDisable;	//lateral type
			spd.ActiveSheet.Rows[8].Locked = bDisable;	//lateral diameter units
			spd.ActiveSheet.Rows[9].Locked = bDisable;	//lateral diameter
			spd.ActiveSheet.Rows[10].Locked = bDisable;	//default flow units
			spd.ActiveSheet.Rows[11].Locked = bDisable;	//head loss measured at full flow
			spd.ActiveSheet.Rows[12].Locked = bDisable;	//calculated head loss at full flow
		}

        // Let all inner keyboard events (non-navigation keys) as input keys
        // Main KeyDown event won't trigger, but inner events still work
        private void _spdEdit_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            e.IsInputKey = true;
        }

	}
}
