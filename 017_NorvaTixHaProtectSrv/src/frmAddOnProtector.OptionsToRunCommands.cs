/*
 * Handles the buttons of the protector form: picking map points and zones, choosing sources and
 * time steps, managing selection sets, estimating a purge volume, showing and sending
 * notifications, and running isolation or impact traces. Several handlers read a number from the
 * clicked button's Tag and use it to choose which text box, label, combo box or selection-set name
 * they work on. m_oProtectInfo holds the state these handlers share: option dialogs, handlers and
 * cmdRun_Click read and write its selection-set names, time steps and flags. Database work opens
 * tables through CHaXDBSrv, walks the records, then calls Reset on each table or relate before
 * dropping the reference. Many failures end a handler without a message, or report one through
 * CMsgSrv.
 */
using System;
using System.Windows.Forms;
using Obvebex.Common;
using Obvebex.Common.Interfaces;
using Obvebex.Common.Core;
using DataCombo = Obvebex.Common.Core.Classes.CHaDataCombo;
using DBField = Obvebex.DataAccess.HnField;
using DBRecord = Obvebex.DataAccess.HnRecord;
using DBTable = Obvebex.DataAccess.XDBTable;
using DBRelate = Obvebex.DataAccess.XDBRelate;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using System.Diagnostics;
using System.Text;
using Obvebex.DataAccess;
using Obvebex.HaTools;



namespace NorvaTix.HaProtectSrv
{
	public partial class frmAddOnProtector : System.Windows.Forms.Form
	{
		#region Events

		public async void cmdOptions_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            frmAddOnProtectorOption frm = new frmAddOnProtectorOption();
			// The dialog is given the same m_oProtectInfo object. If Init returns false, the
			// dialog is never shown.
			if(await frm.Init(m_oProtectInfo) == false)
            {
                return;
            }
            if (frm.ShowDialog() == DialogResult.OK)
			{
                // After OK, the text box is refilled from m_oProtectInfo, so it shows whatever
                // notify layer the object holds once the dialog closes.
                txtNotifyLayer.Text = m_oProtectInfo.m_sNotifyLayer;
            }
		}

		public void cmdPicPoint_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
           
            ArcGIS.Core.Geometry.Geometry pTempPoint = CHaMapSelection.GetHotSelectObject(Obvebex.Common.GlobalEnum.HotSelMode.HG_MAP_POINT, base.Handle);
            // A cancelled or empty pick leaves X and Y unchanged.
            if (pTempPoint == null)
            {
                return;
            }
            if (pTempPoint.IsEmpty)
            {
                return;
            }
            // Only a MapPoint fills the coordinates. Any other geometry type returned by the pick
            // is ignored.
            if (pTempPoint is ArcGIS.Core.Geometry.MapPoint)
            {
                ArcGIS.Core.Geometry.MapPoint pTestPoint = (ArcGIS.Core.Geometry.MapPoint)pTempPoint;
                txtX.Text = pTestPoint.X.ToString();
                txtY.Text = pTestPoint.Y.ToString();
            }
        }

		public async void cmdPolyZone_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			try
			{
                ArcGIS.Core.Geometry.Geometry pTempPolyZone = CHaMapSelection.GetHotSelectObject(Obvebex.Common.GlobalEnum.HotSelMode.HG_MAP_POLYZONE, base.Handle);
				if (pTempPolyZone == null)
				{
					return;
				}
				if (pTempPolyZone.IsEmpty)
				{
					return;
				}
                // The zone is kept in m_pPolyZone for later use. The map's event geometry is
                // cleared first, so only the latest zone is drawn.
                m_pPolyZone = pTempPolyZone;
                Obvebex.Common.Core.CHaMapBaseSrv pMapBaseSrv = ZentaRio.HaMapSrv.CHaMapSrv.Instance;
				pMapBaseSrv.ClearEventGeometry();
                await pMapBaseSrv.AddEventGeometry(m_pPolyZone);
            }
			catch
			{
				// Any failure, including one raised after the await, ends here and is shown as a
				// tip using the VB error description.
				CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.Tip, CHaMsgInfo.MsgPlace.Panel_MsgBox, Constants.vbApplicationModal, false);
			}
		}

		public void cmdPurgeWater_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// The button's Tag picks the result selection set: 0 for the connectivity set, 1 for
			// isolation, 2 for break. Any other Tag leaves sAffectedFile empty. Convert.ToInt16
			// throws if the Tag is not numeric.
			short Index = Convert.ToInt16(((System.Windows.Forms.Button)eventSender).Tag);
			DBRelate pConAffectDBRel = null;
			DBTable pFlowTable = null;
			string sAffectedFile = "";
			bool bRet = false;
			double dWaterVal = 0;
			string sWatFormatVal = "";
			int nLengthIdx = 0;
			int nDiameterIdx = 0;
			var LengthField = new DBField();
			var DiameterField = new DBField();
			int nFlowUnitFId = 0;
			var pFlowUnitRec = new DBRecord();
			string sRunOptionSet = "";
			int nFlowUnit = 0;
			CHaWinAPI WinAPI = new CHaWinAPI();
			CHaMaths Maths = new CHaMaths();

			try
			{
				switch(Index)
				{
					case 0:
						sAffectedFile = m_oProtectInfo.m_sConAffectedSS;
						break;
					case 1:
						sAffectedFile = m_oProtectInfo.m_sIsoAffectedSS;
						break;
					case 2:
						sAffectedFile = m_oProtectInfo.m_sBreakAffectedSS;
						break;
				}
				// Every following step runs only while bRet is still true. If any step fails, the
				// chain stops and no message is shown.
				bRet = WinAPI.FileExists(mdlProtectSrv.GetSelSetFilePath(false, sAffectedFile) + ".DBF");

				if(bRet == true)
				{
					pConAffectDBRel = Obvebex.Common.Core.CHaXDBSrv.Instance.GetDBRelate();
					// The selection set becomes file 1 of the relate and the pipe hydraulic table
					// becomes file 2. FindField and FetchField below address file 2.
					bRet = pConAffectDBRel.AddFile(mdlProtectSrv.GetSelSetFilePath(false, sAffectedFile), -999, -999, -999);
				}

				if(bRet == true)
				{
					bRet = pConAffectDBRel.AddFile(Obvebex.Common.Core.CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoPipeHyd), -999, -999, -999);
				}

				if(bRet == true)
				{
					nLengthIdx = pConAffectDBRel.FindField(2, "LENGTH");
					nDiameterIdx = pConAffectDBRel.FindField(2, "DIAMETER");

					// A field index of zero or less is treated as not found.
					bRet = (nLengthIdx > 0) && (nDiameterIdx > 0);
				}

				if(bRet == true)
				{
					// Top moves to the first related record. If the relate is empty it returns
					// false, and nothing is summed.
					bRet = pConAffectDBRel.Top();
				}

				if(bRet == true)
				{
					pFlowTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoRunOpt);
					bRet = (pFlowTable != null);
				}

				if(bRet == true)
				{
					// The run-option set named by the system string selects which record of the
					// run-option table supplies FLOW_UNIT.
					sRunOptionSet = ZentaRio.Common.HxDll.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVRunOptionSet);
					bRet = pFlowTable.SeekRecord(sRunOptionSet, pFlowUnitRec, Obvebex.DataAccess.DBConst.XDBRecAccept.XDB_REC_ACCEPT_ENTIRE);
				}

				if(bRet == true)
				{
					nFlowUnitFId = pFlowUnitRec.FindField("FLOW_UNIT", 1);
					bRet = nFlowUnitFId > 0;
				}

				if(bRet == true)
				{
					nFlowUnit = pFlowUnitRec.Item(nFlowUnitFId).ToInt32;
				}

				if(bRet == true)
				{
					// This is a do/while, so the record Top positioned on is counted before the
					// first Skip. The loop ends when Skip(1) returns false. A record whose length
					// or diameter cannot be fetched adds nothing.
					do
					{
						if((pConAffectDBRel.FetchField(2, nLengthIdx, LengthField)==true) && (pConAffectDBRel.FetchField(2, nDiameterIdx, DiameterField)==true))
						{
							// Flow units of 4 or less use diameter/24 as the radius and multiply
							// by 7.480519, giving a result labelled gallons. For example, length
							// 100 and diameter 12 give 100 × 0.5 × 0.5 × 3.14159 × 7.480519 ≈
							// 587.52.
							if(nFlowUnit <= 4)
							{
								dWaterVal = dWaterVal + LengthField.ToDouble * (DiameterField.ToDouble / 24.0) * (DiameterField.ToDouble / 24.0) * 3.14159 * 7.480519;
							}
							else
							{
								// Larger unit codes use diameter/2000 as the radius, giving a
								// result labelled cubic meters. For example, length 100 and
								// diameter 200 give 100 × 0.1 × 0.1 × 3.14159 ≈ 3.14.
								dWaterVal = dWaterVal + LengthField.ToDouble * (DiameterField.ToDouble / 2000.0) * (DiameterField.ToDouble / 2000.0) * 3.14159;
							}
						}
					} while(!(pConAffectDBRel.Skip(1) == false));
				}

				if(bRet == true)
				{
					// The total is rounded to the system's decimal-place setting. The unit word is
					// chosen by the same nFlowUnit <= 4 test used in the loop.
					sWatFormatVal = Maths.ToDecimal(dWaterVal, ZentaRio.Common.HxDll.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace));

					CMsgSrv.SysMsg(Properties.Resources.STR_TOTAL_OF + sWatFormatVal + (nFlowUnit <= 4 ? Properties.Resources.STR_GALLONS : Properties.Resources.STR_CUBIC_METERS) + Properties.Resources.STR_IS_NEEDED_TO_PURGE_THE_AFFECTED_AREA, Obvebex.Common.CHaMsgInfo.MsgType.Tip, Obvebex.Common.CHaMsgInfo.MsgPlace.Panel_Notification, Constants.vbApplicationModal, false, true, Properties.Resources.STR_PURGE_VOLUME);
                }
			}
			catch { }

            if(pConAffectDBRel != null)
			{
				pConAffectDBRel.Reset();
			}
			pConAffectDBRel = null;
			if(pFlowTable != null)
			{
				pFlowTable.Reset();
			}
			pFlowTable = null;
		}

		public void cmdRefreshLog_Click(Object eventSender, EventArgs eventArgs)
		{
			RefreshLog();
		}
        /// <summary>
        /// CheckStatus lets a caller skip the UpdateMessageStatus call. cmdRefreshLog_Click takes
        /// the default, true, so the status is refreshed first.
        /// </summary>
        private void RefreshLog(bool CheckStatus = true)
        {
            // When CityWatch is off, the label explains this and the method returns before any
            // table is opened or the grid is touched.
            if (m_oProtectInfo.m_bUseCityWatch == true)
            {
                lblLogMsg.Text = "";
                if (CheckStatus == true) UpdateMessageStatus();
            }
            else
            {
                lblLogMsg.Text = Properties.Resources.STR_MESSAGE_LOG_NOT_AVAILABLE_CITYWATCH;
                return;
            }

            DBField pCompFld = new DBField();
            DBTable pNotificationTable = null;
            int lFldIdx = 0;
            int lTestBound = 0;
            int nUpper = 0;
            int nIlter = 0;
            bool blRet = false;

            pNotificationTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoProtectorMsg);
            if (pNotificationTable == null)
            {
                return;
            }


            // Enter and Tab move to the next row and Shift+Tab to the previous one, so the
            // keyboard moves through log entries instead of cells.
            fpspdMsgLog.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Enter, 0), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
            fpspdMsgLog.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, 0), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
            fpspdMsgLog.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.Shift), FarPoint.Win.Spread.SpreadActions.MoveToPreviousRow);
            FarPoint.Win.Spread.Model.DefaultSheetSelectionModel pSheetSelModel = new FarPoint.Win.Spread.Model.DefaultSheetSelectionModel();
            fpspdMsgLog.ActiveSheet.Models.Selection = pSheetSelModel;

            // The new selection model allows a single selection only.
            pSheetSelModel.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Single;
       

            fpspdMsgLog.EditModeReplace = true;
            fpspdMsgLog.EditModePermanent = false;
            fpspdMsgLog.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;
            fpspdMsgLog.SuspendLayout();
            fpspdMsgLog.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Always;
            fpspdMsgLog.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            fpspdMsgLog.ResumeLayout();
            // The grid always has four locked text columns: ID, Date, Description and Status. This
            // matches the four fields read below.
            spdMsgLog.ColumnCount = 4;
            var SetTextTypeMsgLog = new FarPoint.Win.Spread.CellType.TextCellType();
            SetTextTypeMsgLog.Static = false;

            lFldIdx = 0;
            spdMsgLog.ColumnHeader.Columns[lFldIdx].Label = "ID";
            spdMsgLog.Columns[lFldIdx].Locked = true;
            fpspdMsgLog.ActiveSheet.Columns[lFldIdx].CellType = SetTextTypeMsgLog;

            lFldIdx = 1;
            spdMsgLog.ColumnHeader.Columns[lFldIdx].Label = "Date";
            spdMsgLog.Columns[lFldIdx].Locked = true;
            fpspdMsgLog.ActiveSheet.Columns[lFldIdx].CellType = SetTextTypeMsgLog;

            lFldIdx = 2;
            spdMsgLog.ColumnHeader.Columns[lFldIdx].Label = "Description";
            spdMsgLog.Columns[lFldIdx].Locked = true;
            fpspdMsgLog.ActiveSheet.Columns[lFldIdx].CellType = SetTextTypeMsgLog;

            lFldIdx = 3;
            spdMsgLog.ColumnHeader.Columns[lFldIdx].Label = "Status";
            spdMsgLog.Columns[lFldIdx].Locked = true;
            fpspdMsgLog.ActiveSheet.Columns[lFldIdx].CellType = SetTextTypeMsgLog;

            // The usable width excludes 1.2 scrollbar widths and the row header. For width 1000,
            // scrollbar 20 and header 40: 1000 − 24 − 40 = 936, giving column widths 133, 287, 312
            // and 312.
            lTestBound = (int)(fpspdMsgLog.Width - fpspdMsgLog.VerticalScrollBar.Width * 1.2 - fpspdMsgLog.ActiveSheet.RowHeader.Columns[0].Width);
            spdMsgLog.SetColumnWidth(0, lTestBound / 7);
            spdMsgLog.SetColumnWidth(1, lTestBound / 5 + 100);
            spdMsgLog.SetColumnWidth(2, lTestBound / 3);
            spdMsgLog.SetColumnWidth(3, lTestBound / 3);

            int lIdIdx = pNotificationTable.FindField("ID");
            int lDateIdx = pNotificationTable.FindField("MSGDATE");
            int lInfoIdx = pNotificationTable.FindField("DESCRIPT");
            int lStatusIdx = pNotificationTable.FindField("STATUS");

            // If the check fails, an error is shown and the table is reset before returning, so it
            // is not left open.
            if ((lDateIdx <= 0) || (lDateIdx <= 0) || (lStatusIdx <= 0))
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_UNABLE_TO_OPEN_LOG_TABLE, Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.Panel_Notification, Constants.vbApplicationModal, false);

                pNotificationTable.Reset();
                pNotificationTable = null;

                return;
            }

            // The grid grows by one row per record. nUpper − 1 is that record's zero-based row
            // index. A field that cannot be fetched leaves its cell blank.
            blRet = pNotificationTable.RecTop(1);
            nUpper = 0;

            if (blRet == true)
            {
                do
                {
                    nUpper = nUpper + 1;
                    spdMsgLog.RowCount = nUpper;

                    if (pNotificationTable.FetchField(lIdIdx, pCompFld, false)==true)
                    {
                        nIlter = nUpper - 1;
                        lFldIdx = 0;
                        spdMsgLog.Cells[nIlter, lFldIdx].Text = pCompFld.ToString();
                    }

                    if (pNotificationTable.FetchField(lDateIdx, pCompFld, false)==true)
                    {
                        nIlter = nUpper - 1;
                        lFldIdx = 1;
                        spdMsgLog.Cells[nIlter, lFldIdx].Text = pCompFld.ToString();
                    }

                    if (pNotificationTable.FetchField(lInfoIdx, pCompFld, false)==true)
                    {
                        nIlter = nUpper - 1;
                        lFldIdx = 2;
                        spdMsgLog.Cells[nIlter, lFldIdx].Text = pCompFld.ToString();
                    }

                    if (pNotificationTable.FetchField(lStatusIdx, pCompFld, false)==true)
                    {
                        nIlter = nUpper - 1;
                        lFldIdx = 3;
                        spdMsgLog.Cells[nIlter, lFldIdx].Text = pCompFld.ToString();
                    }
                } while (!(pNotificationTable.RecSkip(1, 1) == false));
            }

            if (pNotificationTable != null)
            {
                pNotificationTable.Reset();
            }
            pNotificationTable = null;
        }

        public void cmdRemoveSS_Click(Object eventSender, EventArgs eventArgs)
		{
			// Nothing happens unless an entry is selected in cmbSelSet5.
			if(cmbSelSet5.SelectedIndex > -1)
			{
				string sTargetTable = "", sTestTable="", sSource="";

				CHaStrHandle StrHandle = new CHaStrHandle();
				// The set name is the text before the first comma of the combo entry. It is turned
				// into two paths, one with true and one with false, before both are passed to
				// Hx_FacToolbox.
				sSource = StrHandle.GetFirstToken(cmbSelSet5.Text, ",");
				sTargetTable = mdlProtectSrv.GetSelSetFilePath(true, sSource);

				sTestTable = mdlProtectSrv.GetSelSetFilePath(false, sSource);

				if(ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_FacToolbox(1, sTargetTable, sTestTable)))
				{
					// The map selection is reset only when Hx_FacToolbox reports success.
					CHaMapSelection.ResetSelection();
				}
			}
		}
        public void cmdResetFacility_Click(Object eventSender, System.EventArgs eventArgs)
		{
			bool bRet;
			string sSavedPath;
			string sPath = "";
			// For the full network, the facility is reset only when a map application instance
			// exists. Otherwise nothing happens.
			if(m_oProtectInfo.m_bFullNetwork)
			{
                if (ZentaRio.HaMapSrv.CHaMapSrv.Instance.AoApp != null)
                {
                    Obvebex.Common.Core.CHaFacilityDomainSrv.Instance.ResetFacility(true, false);
                }
			}
			else
			{
				sPath = Obvebex.Common.Core.CHaPrjSrv.GetPrjDBPath();
				sSavedPath = sPath + "\\SavedFacility\\";
				// The saved node and link files are copied one at a time from SavedFacility over
				// the project copies. Each copy runs only if the previous one succeeded, and a
				// return value above zero counts as success.
				bRet = CopyFile(sSavedPath + "ANODE.DBF", sPath + "\\ANODE.DBF", 0) > 0;
				if(bRet)
				{
					bRet = CopyFile(sSavedPath + "ANODE.MDX", sPath + "\\ANODE.MDX", 0) > 0;
				}
				if(bRet)
				{
					bRet = CopyFile(sSavedPath + "ALINK.DBF", sPath + "\\ALINK.DBF", 0) > 0;
				}
				if(bRet)
				{
					bRet = CopyFile(sSavedPath + "ALINK.MDX", sPath	+ "\\ALINK.MDX", 0) > 0;
				}

				// The refresh runs only if all four copies succeeded. A failure partway through
				// leaves the earlier files already replaced.
				if(bRet)
				{
                    Obvebex.Common.Core.CHaFacilityDomainSrv.Instance.RefreshFacility();
				}
			}
		}

		public void cmdSaveToFile_Click(Object eventSender, EventArgs eventArgs)
		{
		}

		/// <summary>
		/// Removes each of the five shapefile companion files that exist for the base path sFile.
		/// Files that are missing are skipped.
		/// </summary>
		private void DeleteShapefile(string sFile)
		{
			var oHaWinAPI = new CHaWinAPI();

			if(oHaWinAPI.FileExists(sFile + ".dbf")==true)
			{
				FileSystem.Kill(sFile + ".dbf");
			}

			if(oHaWinAPI.FileExists(sFile + ".shp")==true)
			{
				FileSystem.Kill(sFile + ".shp");
			}

			if(oHaWinAPI.FileExists(sFile + ".shx")==true)
			{
				FileSystem.Kill(sFile + ".shx");
			}

			if(oHaWinAPI.FileExists(sFile + ".sbx")==true)
			{
				FileSystem.Kill(sFile + ".sbx");
			}

			if(oHaWinAPI.FileExists(sFile + ".sbn")==true)
			{
				FileSystem.Kill(sFile + ".sbn");
			}
		}

		public void cmdSelection_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			short Index = Convert.ToInt16(((System.Windows.Forms.Button)eventSender).Tag);
			int nType = 0;
			string sResTable = "";

			var oHaWinAPI = new CHaWinAPI();


			// The current map selection is cleared before a new selection is collected.
			CHaMapSelection.ResetSelection();

			// Tags 0, 1 and 4 use selection type 32. Every other Tag uses type 1.
			switch(Index)
			{
				case 0:
				case 1:
				case 4:
					nType = 32;
					break;
				default:
					nType = 1;
					break;
			}

			// The module folder is created if it is missing. If creating it fails, the handler
			// stops.
			if(oHaWinAPI.FileExists(m_sModuleDBPath)==false)
			{
				if(oHaWinAPI.MakeDir(m_sModuleDBPath + "\\")==false)
				{
					return;
				}
			}

			// Each tab has its own result table, named by appending the tab index. For example,
			// m_sSelTableName "SEL" on tab 2 gives "<module path>\SEL2".
			sResTable = m_sModuleDBPath + "\\" + m_sSelTableName + ssTab.SelectedIndex.ToString();

			if(oHaWinAPI.FileExists(sResTable + ".DBF")==false)
			{
				// A missing result table is created with the layout of the CBNode table. If
				// creation fails, the handler stops.
				if(Obvebex.Common.Core.CHaXDBSrv.Instance.CreateDBFTable(Obvebex.Common.Core.CHaXDBSrv.Instance.TableInfo(GlobalEnum.TableInfo.TableInfoCBNode), m_sModuleDBPath, m_sSelTableName + ssTab.SelectedIndex.ToString()) == false)
				{
					return;
				}
			}

			// The table is emptied first, so the new selection replaces the old one instead of
			// adding to it.
			ZapATable(sResTable);

			CHaMapSelection.SelectToTables(nType, sResTable, sResTable, base.Handle, false, true);
		}

		/// <summary>
		/// Empties the table at sTable, logging any failure to Trace rather than throwing. If
		/// OpenTable returns null, the Zap call throws and ends up in the same catch.
		/// </summary>
		private void ZapATable(string sTable)
		{
			DBTable pTable = null;

			try
			{
                pTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(sTable);
				pTable.Zap(1, 0);
			}
			catch(Exception exc)
			{
				Trace.WriteLine(Properties.Resources.STR_FAILED_TO_ZAP_TABLE + exc.ToString());
			}

			if(pTable != null)
			{
				pTable.Reset();
			}
			pTable = null;
		}

		public void cmdSelSet_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			short Index = Convert.ToInt16(((System.Windows.Forms.Button)eventSender).Tag);
            // The builder is seeded with the combo's current set name. Hx_RunSelectID can
            // overwrite it, and sVal takes the new text only when the call returns true.
            var sText = new StringBuilder(100);
			string sVal;
            short i;
			
			var Tok = new CHaStrHandle();

			ComboBox pCmb = GetSelSetComboboxByIndex(Index);
			sVal = Tok.GetFirstToken(pCmb.Text, ",");
			sText.Append(sVal);
			if(ZentaRio.Common.HxDll.Hx_RunSelectID(base.Handle, 106, false, sText))
			{
				sVal = sText.ToString();
			}

			// If refreshing this combo succeeds, all nine combos (0–8) are refreshed with their
			// own current set names, so a new or changed set shows up in every list. The clicked
			// combo is refreshed a second time in that loop.
			if(m_oDataCombo[Index].Refresh(true, sVal, false, true))
			{
				for(i = 0; i <= 8; i++)
				{
					ComboBox pCmb1 = GetSelSetComboboxByIndex(i);
					sVal = Tok.GetFirstToken(pCmb1.Text, ",");
					m_oDataCombo[i].Refresh(true, sVal, false, true);
				}
			}
		}

		public void cmdSendCWNotification_Click(Object eventSender, System.EventArgs eventArgs)
		{
			DBTable pNotificationTable = null;
			DBField pCompFld = new DBField();
            int lfLDIdx = 0;
			string sStatus;

            if (m_oProtectInfo.m_bUseCityWatch == false)
			{
				CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SPECIFY_NOTIFICATION, Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.Panel_Notification, Constants.vbApplicationModal, false);
				return;
			}
			CMsgSrv.SysMsg(Properties.Resources.STR_CHECKING_PREVIOUS_SENT_MESSAGE, Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.Panel_MsgBox, Constants.vbApplicationModal, false);
			// The status is updated before the table is opened, so the last record's STATUS
			// reflects the latest state.
			UpdateMessageStatus();

			pNotificationTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoProtectorMsg);
			if(pNotificationTable == null)
			{
				CMsgSrv.SysMsg(Properties.Resources.STR_FAILED_TO_CHECK_PREVIOUS_MESSAGE, Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.Panel_Notification, Constants.vbApplicationModal, false);
				return;
			}

			lfLDIdx = pNotificationTable.FindField("STATUS");
			// Only the last record is checked. An empty table or a missing STATUS field skips the
			// warning.
			if((pNotificationTable.RecBottom(1)) && (lfLDIdx > 0) && (pNotificationTable.FetchField(lfLDIdx, pCompFld, false)))
			{
				sStatus = pCompFld.ToString().ToUpper();
				// Matching is case-insensitive because of ToUpper. If the status contains none of
				// COMPLETE, ERROR or IN PROGRESS, the previous message counts as unsent, and
				// answering No stops the send.
				if((sStatus.IndexOf("COMPLETE") + 1 == 0) && (sStatus.IndexOf("ERROR") + 1 == 0) && (sStatus.IndexOf("IN PROGRESS") + 1 == 0))
				{
					if(Interaction.MsgBox(Properties.Resources.STR_PREVIOUS_MESSAGE_HAS_NOT_BEEN_SENT + "\r\n" + Properties.Resources.STR_PLEASE_CHECK_THE_NOTIFICATION_LOG + "\r\n" + Properties.Resources.STR_CONTINUING_MIGHT_CAUSE_THE_PREVIOUS, MsgBoxStyle.YesNo) == MsgBoxResult.No)
					{
						pNotificationTable.Reset();
						pNotificationTable = null;
						return;
					}
				}
			}

			pNotificationTable.Reset();
			if(pNotificationTable != null)
			{
				pNotificationTable.Reset();
			}
			pNotificationTable = null;
            

			{
				using frmAddOnProtectorNotification frmopts = new frmAddOnProtectorNotification();
				// The using block disposes the notification form when it closes, including when
				// Init fails and the handler returns early.
				if (!frmopts.Init(fpSpd, m_oProtectInfo))
				{
					return;
				}
				frmopts.ShowDialog();
            }
		}

		public void cmdSource_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			short Index = Convert.ToInt16(((System.Windows.Forms.Button)eventSender).Tag);

			int nType = 0;
			int nResultType = 0;

            // Tags 0 and 1 map to types 1 and 35. Tag 2 maps to types 32 and 63. Any other Tag
            // leaves both at 0.
            switch(Index)
			{
				case 0:
				case 1:
					nType = 1;
					nResultType = 35;
					break;
				case 2:
					nType = 32;
					nResultType = 63;
					break;
			}

			//Find which object is selected from hotmap
			//A hotlink with a selected facility returns ID and Description
			//otherwise it will return ID on the first pass, and fill the spot for the description on second pass
			string sPromoteID = CHaMapSelection.GetHotSelectID(nType, base.Handle, true); //True: Bring up facility table.

			// An empty ID means nothing was picked, and the text box is left unchanged.
			if(sPromoteID.Length < 1)
			{
				return;
			}
			string sDescription = mdlProtectSrv.GetDescriptionByID(sPromoteID, nResultType);

			TextBox pTxt = GetSourceTextboxByIndex(Index);
			// The text box gets "ID, Description", or just the ID when no description is found.
			// Other handlers read back only the text before the first comma.
			pTxt.Text = sPromoteID + ((sDescription.Length > 0) ? ", " : "") + sDescription;
		}

		public void cmdTime_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			short Index = Convert.ToInt16(((System.Windows.Forms.Button)eventSender).Tag);

			var sText = new System.Text.StringBuilder(100);
			string sVal;
			int nSec = 0;


			Label pTimeLabel = GetTimeLabelByIndex(Index);
			// The label's current text seeds the time dialog.
			sText.Append(pTimeLabel.Text);

			// Tags 0–3 pick which time step of m_oProtectInfo is edited. This switch and the one
			// below must stay in the same order. Any other Tag starts at 0 seconds and stores
			// nothing.
			switch(Index)
			{
				case 0:
					nSec = m_oProtectInfo.m_nConTimeStep;
					break;
				case 1:
					nSec = m_oProtectInfo.m_nFireTimeStep;
					break;
				case 2:
					nSec = m_oProtectInfo.m_nEventTimeStep;
					break;
				case 3:
					nSec = m_oProtectInfo.m_nVulTimeStep;
					break;
			}

            // nSec is passed by reference. The label and the stored step change only when the
            // dialog reports success.
            if (ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_AskTime(base.Handle.ToInt32(), sText, ref nSec, "")))
			{
                sVal = sText.ToString();
                pTimeLabel.Text = sVal;

                switch(Index)
				{
					case 0:
						m_oProtectInfo.m_nConTimeStep = nSec;
						break;
					case 1:
						m_oProtectInfo.m_nFireTimeStep = nSec;
						break;
					case 2:
						m_oProtectInfo.m_nEventTimeStep = nSec;
						break;
					case 3:
						m_oProtectInfo.m_nVulTimeStep = nSec;
						break;
				}
            }
		}

		public async void cmdRun_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			short Index = Convert.ToInt16(((System.Windows.Forms.Button)eventSender).Tag);
			int lFlag = 0;
			string sTargetSS, sClosedSS, sSource, sFacilityTable;
			bool bIncludePumps, bIncludeValves, bExtendedAffected;
						
			var Tok = new CHaStrHandle();
			var WinAPI = new CHaWinAPI();

			// Tag 0 saves with mode 1 and every other Tag with mode 2. If saving fails, the trace
			// is not run.
			if (Index == 0)
			{
				if (SaveDataEx(1) == false)
				{
					return;
				}
			}
			else
			{
				if (SaveDataEx(2) == false)
				{
					return;
				}
			}

			// By default the trace is limited to the current tab's selection table.
			sFacilityTable = m_sModuleDBPath + "\\" + m_sSelTableName + ssTab.SelectedIndex.ToString();

			if (Index == 0)
			{
				lFlag = 1; //Isolation Trace
				sTargetSS = m_oProtectInfo.m_sIsoAffectedSS;
				sClosedSS = m_oProtectInfo.m_sIsoClosedSS;
				// For isolation, choosing closable pipes switches to the pipe link table.
				// Otherwise the tab table is used if its .dbf exists, and a blank path is passed
				// if it does not.
				if (optIsoClosablePipes0.Checked == true)
				{
					sFacilityTable = Obvebex.Common.Core.CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoDMLink); //'PIPE'
				}
				else if (WinAPI.FileExists(sFacilityTable + ".dbf") == false)
				{
					sFacilityTable = "";
				}
			}
			else
			{
				lFlag = 32; //Impact Trace
				sTargetSS = m_oProtectInfo.m_sBreakAffectedSS;
				sClosedSS = m_oProtectInfo.m_sBreakClosedSS;
				// For impact, choosing closable pipes switches to the pipe link table, or to a
				// blank path if its .dbf is missing. Otherwise the tab table path stays as built
				// above.
				if (optBreakClosablePipes0.Checked == true)
				{
					sFacilityTable = Obvebex.Common.Core.CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoDMLink); //'PIPE'
					if (WinAPI.FileExists(sFacilityTable + ".dbf") == false)
					{
						sFacilityTable = "";
					}
				}
			}
			// Isolation takes its source from text box 1 and impact from text box 2. Only the ID
			// before the comma is passed on.
			TextBox pSrc = GetSourceTextboxByIndex(Index == 0 ? 1 : 2);
			sSource = Tok.GetFirstToken(pSrc.Text, ",");
			bIncludePumps = (GetIncludedPumpsCheckBoxByIndex(Index).CheckState == System.Windows.Forms.CheckState.Checked);
			bIncludeValves = (GetIncludedValvesCheckBoxByIndex(Index).CheckState == System.Windows.Forms.CheckState.Checked);
			bExtendedAffected = (GetExtentAffectedCheckBoxByIndex(Index).CheckState == System.Windows.Forms.CheckState.Checked);

			if (sSource.Length < 1)
			{
				CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_LOCATE_SOURCE, Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.Panel_Notification, Constants.vbApplicationModal, false);
				return;
			}
			// Both result sets must be named and must differ, ignoring case, because the trace
			// writes affected and closed facilities to separate sets.
			if ((sTargetSS.Length < 1) || (sClosedSS.Length < 1))
			{
				CMsgSrv.SysMsg(Properties.Resources.STR_RESULT_SELECTION_SET_CAN_NOT_BE_BLANK, Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.Panel_Notification, Constants.vbApplicationModal, false);
				return;
			}
			if (sTargetSS.ToUpper() == sClosedSS.ToUpper())
			{
				CMsgSrv.SysMsg(Properties.Resources.STR_RESULT_SELECTION_SETS_CAN_NOT_BE_THE, Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.Panel_Notification, Constants.vbApplicationModal, false);
				return;
			}

			if (ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_TraceEng(lFlag, sSource, "", sFacilityTable, bIncludePumps, bIncludeValves, sTargetSS, sClosedSS, bExtendedAffected)))
			{
				// After a successful trace, the map is updated with Index + 1: 1 after isolation,
				// 2 after impact.
				await cmdUpdateMap_Click((short)(Index + 1));
			}
		}
		#endregion Events
	}
}
