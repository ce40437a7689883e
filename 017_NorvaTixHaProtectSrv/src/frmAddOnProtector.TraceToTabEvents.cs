/*
 * Handles the events of a protection-analysis form, working with map selection sets, dBASE tables
 * and the native HxDll routines. The source trace reads junction ids from an event or selection
 * table. It asks the native library for each junction's sources, stores them in the cleared NODE
 * table and lists them in lstSources. The map update colours the selection sets named in
 * m_oProtectInfo for one tab, stores the chosen colours back there and can zoom to them. ReadData
 * copies ANODE and ALINK into a SavedFacility folder when the network is not full, and the close
 * handler deletes those copies. m_pPolyZone caches the alert-zone polygon between GetAlertZone
 * calls.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using GrapeCity.Documents.Spreadsheet;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using Microsoft.VisualBasic;
using System;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using static ZentaRio.Common.HxDll;
using System.Windows.Forms.VisualStyles;
namespace NorvaTix.HaProtectSrv
{
	public partial class frmAddOnProtector : System.Windows.Forms.Form
	{
		/// <summary>
		/// Any exception is swallowed, so a failed trace leaves lstSources as far as it got. The
		/// finally block still clears the progress bar and resets both tables, early returns
		/// included.
		/// </summary>
		public void cmdTrace_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			string sObjId;
			// Each successful Hx_ProtectEventGetNodeSources call writes its source list into this
			// builder, which is then read back. The same builder serves every junction.
			System.Text.StringBuilder sSources = new System.Text.StringBuilder(1000);
			string sSourceList, sDBPath;
			XDBTable pTable = null;
			XDBTable pSourceTable = null;
			HnField oFld = new HnField();
			HnRecord oRec = new HnRecord();
			string sSourceName;
			int nCount;
			int index = 0;
			CHaStrHandle oStr = new CHaStrHandle();
			try
			{
				// The first option uses the main EVENT table. Otherwise the path is the module
				// folder plus table name plus tab index: with m_sSelTableName "SEL" on tab 3 it
				// becomes m_sModuleDBPath\SEL3.
				if (optEvent0.Checked)
				{
					sDBPath = Obvebex.Common.Core.CHaXDBSrv.Instance.GetTablePath((short)Obvebex.Common.Core.CHaXDBSrv.MainTable.EVENT);
				}
				else
				{
					sDBPath = m_sModuleDBPath + "\\" + m_sSelTableName + ssTab.SelectedIndex.ToString();
				}
				// The path carries no extension, so existence is checked on the .dbf file, and a
				// missing file ends the trace without a message.
				if (new CHaWinAPI().FileExists(sDBPath + ".dbf") == false)
				{
					return;
				}

				pTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(sDBPath, -999, -999);
				if (pTable == null)
				{
					return;
				}
				// With no records the user gets an error and the method returns, leaving
				// lstSources as it was.
				nCount = pTable.RecCount(1);
				if (nCount < 1)
				{
					Obvebex.Common.Core.CMsgSrv.SysMsg(Properties.Resources.STR_THERE_IS_NO_JUNCTION_SELECTED, Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.Modal, MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}
				pSourceTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx((short)Obvebex.Common.Core.CHaXDBSrv.MainTable.NODE, -999, -999);
				if (pSourceTable == null)
				{
					return;
				}
				// Zap empties NODE first, so the table and the list afterwards hold only this
				// trace's sources.
				pSourceTable.Zap(1, 0);
				// BlankRecord shapes oRec to the NODE layout once. The loop below reuses it and
				// sets only field 1 before each append.
				if (pSourceTable.BlankRecord(oRec) == false)
				{
					return;
				}
				// The do-while needs the cursor on the first record; nCount is at least 1 here, so
				// the body has a record to read.
				pTable.RecTop(1);

				Obvebex.Common.Core.CHaProgressBarSrv.Instance.InitProBar(Properties.Resources.STR_TRACING_THE_CONTAMINATED_SOURCES, 0, nCount, 0, 0, 100, null, 1);
				do
				{
					if (pTable.FetchField(1, oFld, false))
					{
						sObjId = oFld.ToString();

						if (IsHxfBool(Hx_ProtectEventGetNodeSources(m_oProtectInfo.m_nEventTimeStep, sObjId, sSources)))
						{
							sSourceList = sSources.ToString();
							// The loop relies on AfterFirstToken shortening sSourceList on each
							// pass, and it ends when no text remains. For "R1;T2" the passes
							// handle "R1", then "T2".
							while (sSourceList.Length > 0)
							{
								sSourceName = oStr.GetFirstToken(sSourceList, ";");
								// The cut at the first space happens only when the table holds
								// more than one junction. With a single junction the whole token,
								// suffix included, is stored.
								if (nCount > 1)
								{
									sSourceName = oStr.GetFirstToken(sSourceName, " ");	//--Delete end like " Fire Flow:1*Storage but not " Fire Flow"
								}

								// Empty tokens, such as those between two adjacent semicolons, are
								// not appended.
								if (sSourceName.Length > 0)
								{
									oRec.Item(1).Value = sSourceName;
									pSourceTable.AppendRecord(oRec, true, true);
								}

								sSourceList = oStr.AfterFirstToken(sSourceList, ";");
							}
						}
					}
					// The progress step counts every record, including those whose field fetch or
					// native call failed, so the bar still reaches nCount.
					index += 1;
					Obvebex.Common.Core.CHaProgressBarSrv.Instance.StepProBar(index, false);
				} while (pTable.RecSkip(1, 1));

				// The list is rebuilt by reading the NODE table back rather than from the parsed
				// tokens, so it shows what was actually appended.
				lstSources.Items.Clear();
				if (pSourceTable.RecTop(1))
				{
					do
					{
						if (pSourceTable.FetchField(1, oFld, false))
						{
							sObjId = oFld.ToString();
							lstSources.Items.Add(sObjId);
						}
					} while (pSourceTable.RecSkip(1, 1));
				}
			}
			catch
			{
			}
			finally
			{
				Obvebex.Common.Core.CHaProgressBarSrv.Instance.ResetProBar();
				if (pTable != null)
				{
					pTable.Reset();
				}
				pTable = null;
				if (pSourceTable != null)
				{
					pSourceTable.Reset();
				}
				pSourceTable = null;
			}
		}
		/// <summary>
		/// Index selects which group of m_oProtectInfo fields is drawn: 0 Con, 1 Iso, 2 Break, 3
		/// Event, 4 Vul. The previous selection is reset first. Each drawing step runs only while
		/// bSuccess is still true.
		/// </summary>
		public async Task cmdUpdateMap_Click(System.Int16 Index)
		{
			bool bSuccess = false;
			Obvebex.Common.Core.CHaMapSelection.ResetSelection(false);

			PictureBox pbAffected = GetAffectedPictureBoxByIndex(Index);
			PictureBox pbSource = GetSourcePictureBoxByIndex(Index);
			// Closed-colour boxes are numbered from zero, so Index 1 uses box 0 and Index 2 uses
			// box 1. pbClosed is only read in those two cases.
			PictureBox pbClosed = GetClosedPictureBoxByIndex(Index - 1);

			int nColor;
			string sSourceTable;

			switch (Index)
			{
				case 0:
					// ColorTranslator.ToOle packs the colour as 0x00BBGGRR, so pure red (255,0,0)
					// becomes 255. For cases 0, 3 and 4 the colours are stored before drawing.
					m_oProtectInfo.m_nConSourceColor = ColorTranslator.ToOle(picSource0.BackColor);
					m_oProtectInfo.m_nConAffectedColor = ColorTranslator.ToOle(picAffected0.BackColor);

					bSuccess = await Obvebex.Common.Core.CHaMapSelection.SS2Selection(m_oProtectInfo.m_sConAffectedSS, m_oProtectInfo.m_nConAffectedColor, true);
					if (bSuccess)
					{
						nColor = ColorTranslator.ToOle(pbSource.BackColor);
						bSuccess = await mdlProtectSrv.SetSourceColor(true, m_oProtectInfo.m_sConSource, nColor);
					}
					break;

				case 1:
				case 2:
					// Cases 1 and 2 share one path and differ only in which Iso or Break set
					// names, source table and colour fields they use.
					string sAffectedSetName = (Index == 1) ? m_oProtectInfo.m_sIsoAffectedSS : m_oProtectInfo.m_sBreakAffectedSS;
					nColor = ColorTranslator.ToOle(pbAffected.BackColor);
					bSuccess = await Obvebex.Common.Core.CHaMapSelection.SS2Selection(sAffectedSetName, nColor, true);
					if (bSuccess)
					{
						string sClosedSetName = (Index == 1) ? m_oProtectInfo.m_sIsoClosedSS : m_oProtectInfo.m_sBreakClosedSS;
						nColor = ColorTranslator.ToOle(pbClosed.BackColor);
						bSuccess = await Obvebex.Common.Core.CHaMapSelection.SS2Selection(sClosedSetName, nColor, false);
					}
					if (bSuccess)
					{
						if (Index == 1)
						{
							sSourceTable = m_oProtectInfo.m_sIsoSource;
						}
						else
						{
							sSourceTable = m_oProtectInfo.m_sBreakSource;
						}

						nColor = ColorTranslator.ToOle(pbSource.BackColor);
						bSuccess = await mdlProtectSrv.SetSourceColor(Index == 1, sSourceTable, nColor);
						// For Iso and Break the colours are saved only after both sets drew
						// successfully. The closed colour comes from picClosed0 or picClosed1,
						// matching the Index - 1 mapping above.
						if (Index == 1)
						{
							m_oProtectInfo.m_nIsoSourceColor = ColorTranslator.ToOle(pbSource.BackColor);
							m_oProtectInfo.m_nIsoAffectedColor = ColorTranslator.ToOle(pbAffected.BackColor);
							m_oProtectInfo.m_nIsoClosedColor = ColorTranslator.ToOle(picClosed0.BackColor);
						}
						else
						{
							m_oProtectInfo.m_nBreakSourceColor = ColorTranslator.ToOle(pbSource.BackColor);
							m_oProtectInfo.m_nBreakAffectedColor = ColorTranslator.ToOle(pbAffected.BackColor);
							m_oProtectInfo.m_nBreakClosedColor = ColorTranslator.ToOle(picClosed1.BackColor);
						}
					}
					break;

				case 3:
					m_oProtectInfo.m_nEventAffectedColor = ColorTranslator.ToOle(picEventColor.BackColor);
					bSuccess = await Obvebex.Common.Core.CHaMapSelection.SS2Selection(m_oProtectInfo.m_sEventAffectedSS, m_oProtectInfo.m_nEventAffectedColor, true);
					break;

				case 4:
					m_oProtectInfo.m_nVulCriticalPipeColor = ColorTranslator.ToOle(picCritical.BackColor);
					m_oProtectInfo.m_nVulNonCriticalPipeColor = ColorTranslator.ToOle(picNonCritical.BackColor);

					bSuccess = await Obvebex.Common.Core.CHaMapSelection.SS2SelectionEx(false, m_oProtectInfo.m_sVulCriticalPipeSS, m_oProtectInfo.m_nVulCriticalPipeColor, true);
					if (bSuccess)
					{
						bSuccess = await Obvebex.Common.Core.CHaMapSelection.SS2SelectionEx(false, m_oProtectInfo.m_sVulNonCriticalPipeSS, m_oProtectInfo.m_nVulNonCriticalPipeColor, true);
					}
					break;
			}

			// After a failed step, ResetSelection(true) is called, so sets drawn before the
			// failure do not remain highlighted alone.
			if (bSuccess)
			{
				if (m_oProtectInfo.m_bAutoZoom)
				{
					// Zooming happens only with auto-zoom on, a focus map present and a non-null
					// hull. Otherwise the selection is drawn without moving the view.
					Map pMap = ((Obvebex.Common.Core.CHaMapBaseSrv)ZentaRio.HaMapSrv.CHaMapSrv.Instance).GetAoFocusMap();
					if (pMap != null)
					{
						Geometry g = await GetNotifyConvexHull(pMap, m_oProtectInfo.m_rNotifyBufferPercentage, m_oProtectInfo.m_sConAffectedSS);
						if (g != null)
						{
							await Obvebex.Common.Core.CHaZoom.ZoomToExtent(g.Extent, true);
						}
					}
				}
			}
			else
			{
				Obvebex.Common.Core.CHaMapSelection.ResetSelection(true);
			}
		}
		/// <summary>
		/// Also used by the close handler when the user agrees to reset map colours.
		/// </summary>
		public void cmdSetMap_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			Obvebex.Common.Core.CHaMapBaseSrv.Instance.ClearEventGeometry();
			Obvebex.Common.Core.CHaMapSelection.ResetSelection(true);
		}
		public async void cmdUpdateZone_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Clearing the cache makes GetAlertZone rebuild the polygon from the current text
			// boxes instead of returning the previous one.
			m_pPolyZone = null;
			Geometry geom = await GetAlertZone();
			if (geom != null)
			{
				var pMapSrv = ZentaRio.HaMapSrv.CHaMapSrv.Instance;
				// The old event geometry is cleared before the new zone is added, so only one zone
				// is shown.
				pMapSrv.ClearEventGeometry();
				await pMapSrv.AddEventGeometry(geom);
			}
		}
		/// <summary>
		/// Returns m_pPolyZone when set. Otherwise it buffers the point (txtX, txtY) by txtRadius
		/// on the ArcGIS Pro queued thread, e.g. X 1000, Y 2000, radius 50 gives a circle of radius
		/// 50 around that point. The result is not written back to m_pPolyZone.
		/// </summary>
		async Task<Geometry> GetAlertZone()
		{
			Geometry returnValue = null;
			if (m_pPolyZone != null)
			{
				returnValue = m_pPolyZone;
				return returnValue;
			}

			CHaStrHandle oStr = new CHaStrHandle();
			double rX = oStr.Str2Dbl(txtX.Text);
			double rY = oStr.Str2Dbl(txtY.Text);

			await QueuedTask.Run(() =>
			{
				MapPoint pPt = MapPointBuilderEx.CreateMapPoint(rX, rY);
				returnValue = GeometryEngine.Instance.Buffer(pPt, oStr.Str2Dbl(txtRadius.Text)) as Polygon;
			});
			return returnValue;
		}
		public void cmdVulPress_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			HxDll.Hx_ProtectAdviseConstraintEdit(0);

		}
		public void cmdVulReport_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// The form's window handle is passed as an int to the native report call.
			HxDll.Hx_ProtectAdviseShowReport(Handle.ToInt32());
		}
		public async void cmdVulRun_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			string sInputPipePath = "";
			// Tab 5 data is saved first, and a failed save stops the run before any path or set
			// checks.
			bool bSuccess = SaveDataEx(5);
			string sProjPath;
			if (bSuccess == false)
			{
				return;
			}

			sProjPath = Obvebex.Common.Core.CHaPrjSrv.GetPrjDBPath();
			// Pipe source: 0 gives PIPE for a full network or ALINK otherwise, 1 gives DMLINK, and
			// 2 gives the selected module table for the current tab. Any other value leaves the
			// path empty, and the .dbf check below then returns.
			switch (m_oProtectInfo.m_nVulPipeSelect)
			{
				case 0:
					if (Obvebex.Common.Core.CHaFacilityDomainSrv.Instance.IsFullNetwork())
					{
						sInputPipePath = sProjPath + "\\PIPE";
					}
					else
					{
						sInputPipePath = sProjPath + "\\ALINK";
					}
					break;
				case 1:
					sInputPipePath = sProjPath + "\\DMLINK";
					break;
				case 2:
					sInputPipePath = m_sModuleDBPath + "\\" + m_sSelTableName + ssTab.SelectedIndex.ToString();
					break;
			}
			if (new CHaWinAPI().FileExists(sInputPipePath + ".dbf") == false)
			{
				return;
			}
			if (m_oProtectInfo.m_sVulCriticalPipeSS.Length < 1 || m_oProtectInfo.m_sVulNonCriticalPipeSS.Length < 1)
			{
				Obvebex.Common.Core.CMsgSrv.SysMsg(Properties.Resources.STR_RESULT_SELECTION_SET_CAN_NOT_BE_BLANK, Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.Modal, MsgBoxStyle.ApplicationModal, false, true, "");
				return;
			}
			// Names are compared in upper case, so "Crit" and "CRIT" count as the same set and are
			// rejected.
			if (m_oProtectInfo.m_sVulCriticalPipeSS.ToUpper() == m_oProtectInfo.m_sVulNonCriticalPipeSS.ToUpper())
			{
				Obvebex.Common.Core.CMsgSrv.SysMsg(Properties.Resources.STR_RESULT_SELECTION_SETS_CAN_NOT_BE_THE, Obvebex.Common.CHaMsgInfo.MsgType.Error, Obvebex.Common.CHaMsgInfo.MsgPlace.Modal, MsgBoxStyle.ApplicationModal, false, true, "");
				return;
			}

			// The non-critical set's file path is passed before the critical one.
			bSuccess = HxDll.IsHxfBool(HxDll.Hx_ProtectAdviseRun(m_oProtectInfo.m_nVulTimeStep, m_oProtectInfo.m_bVulNoDeadEnds, m_oProtectInfo.m_bVulNoPumpNodes, m_oProtectInfo.m_bVulNoValveNodes, sInputPipePath, mdlProtectSrv.GetSelSetFilePath(false, m_oProtectInfo.m_sVulNonCriticalPipeSS), mdlProtectSrv.GetSelSetFilePath(false, m_oProtectInfo.m_sVulCriticalPipeSS)));

			// The report button's enabled state follows the result of the last run, success or
			// failure.
			cmdVulReport.Enabled = bSuccess;
			if (bSuccess)
			{
				cmdVulReport_Click(cmdVulReport, new System.EventArgs());
				// On success the report opens first, then the critical and non-critical pipe sets
				// are recoloured through the Index 4 map update.
				await cmdUpdateMap_Click(4);
			}
		}
		public void frmAddOnProtector_Load(System.Object eventSender, System.EventArgs eventArgs)
		{
		}
		private void frmAddOnProtector_FormClosed(System.Object eventSender, FormClosedEventArgs eventArgs)
		{
			int i;
			string sInstallPath;
			CHaWinAPI oWinAPI = new CHaWinAPI();

			// The reset prompt appears only on the first close and only while a map selection
			// exists.
			if (m_oProtectInfo.m_bUnloaded == false && Obvebex.Common.Core.CHaMapSelection.HasSelection())
			{
				if (Obvebex.Common.Core.CMsgSrv.SysMsg(Properties.Resources.STR_RESET_MAP_COLOR_BEFORE_EXIT, Obvebex.Common.CHaMsgInfo.MsgType.Question, Obvebex.Common.CHaMsgInfo.MsgPlace.Modal, MsgBoxStyle.YesNo, false, true, "") == MsgBoxResult.Yes)
				{
					cmdSetMap_Click(cmdSetMap, new System.EventArgs());
				}
			}

			// Clears the nine combo references, matching the 0 to 8 combos that ReadData defaults.
			for (i = 0; i <= 8; i++)
			{
				m_oDataCombo[i] = null;
			}

			sInstallPath = Obvebex.Common.Core.CHaPrjSrv.GetPrjDBPath() + "\\SavedFacility\\";
			// Removes the ANODE and ALINK DBF and MDX copies that ReadData makes when the network
			// is not full.
			if (oWinAPI.FileExists(sInstallPath))
			{
				if (oWinAPI.FileExists(sInstallPath + "ANODE.DBF"))
				{
					Microsoft.VisualBasic.FileSystem.Kill(sInstallPath + "ANODE" + ".DBF");
				}
				if (oWinAPI.FileExists(sInstallPath + "ANODE.MDX"))
				{
					Microsoft.VisualBasic.FileSystem.Kill(sInstallPath + "ANODE" + ".MDX");
				}

				if (oWinAPI.FileExists(sInstallPath + "ALINK.DBF"))
				{
					Microsoft.VisualBasic.FileSystem.Kill(sInstallPath + "ALINK" + ".DBF");
				}
				if (oWinAPI.FileExists(sInstallPath + "ALINK.MDX"))
				{
					Microsoft.VisualBasic.FileSystem.Kill(sInstallPath + "ALINK" + ".MDX");
				}
			}

			// Setting m_bUnloaded stops a repeated close from prompting again before the native
			// protection session is terminated.
			m_oProtectInfo.m_bUnloaded = true;
			HxDll.Hx_ProtectTerminate();
			m_pPolyZone = null;
		}
		public void optBreakClosablePipes_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			// CheckedChanged fires for the button losing its check as well. Acting only when
			// Checked is true keeps the button that is now selected in charge of the two command
			// states.
			RadioButton Option0 = (RadioButton)eventSender;
			if (Option0.Checked)
			{
				System.Int16 Index = Convert.ToInt16(Option0.Tag);
				cmdEditDomain1.Enabled = (Index == 0);
				cmdSelection1.Enabled = (Index == 1);
			}
		}
		public void optIsoClosablePipes_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			RadioButton Option0 = (RadioButton)eventSender;
			if (Option0.Checked)
			{
				System.Int16 Index = Convert.ToInt16(Option0.Tag);
				cmdEditDomain0.Enabled = (Index == 0);
				cmdSelection0.Enabled = (Index == 1);
			}
		}
		public void optEvent_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			RadioButton Option0 = (RadioButton)eventSender;
			if (Option0.Checked)
			{
				System.Int16 Index = Convert.ToInt16(Option0.Tag);

				cmdEditDomain3.Enabled = (Index == 0);
				cmdSelection3.Enabled = (Index == 1);
			}
		}
		/// <summary>
		/// Here tags 1 and 2 enable the domain and selection buttons, so tag 0 disables both.
		/// </summary>
		public void optFireNodes_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			RadioButton Option0 = (RadioButton)eventSender;
			if (Option0.Checked)
			{
				System.Int16 Index = Convert.ToInt16(Option0.Tag);

				cmdEditDomain2.Enabled = (Index == 1); //--DMND
				cmdSelection2.Enabled = (Index == 2); //--Selection
			}
		}
		public void optPipeSel_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			RadioButton Option0 = (RadioButton)eventSender;

			if (Option0.Checked)
			{
				System.Int16 Index = Convert.ToInt16(Option0.Tag);
				cmdEditDomain4.Enabled = (Index == 1); //--DMND
				cmdSelection4.Enabled = (Index == 2); //--Selection
			}
		}

		public void picAffected_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// The Tag index picks the target box through GetAffectedPictureBoxByIndex, so the box
			// recoloured is the one mapped to that index.
			System.Int16 Index = Convert.ToInt16(((PictureBox)eventSender).Tag);
			ColorDialog pColorDialog = new ColorDialog();
			PictureBox pbAffected = GetAffectedPictureBoxByIndex(Index);
			// The current colour goes in as an ARGB int, and the value returned by GetCommDlgColor
			// is turned back into a Color with FromArgb.
			pbAffected.BackColor = System.Drawing.Color.FromArgb(Obvebex.HaTools.CHaColor.GetCommDlgColor(pColorDialog, pbAffected.BackColor.ToArgb(), true));
		}
		public void picClosed_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			PictureBox pbClosed = (PictureBox)eventSender;
			System.Int16 Index = Convert.ToInt16(pbClosed.Tag);
			ColorDialog pColorDialog = new ColorDialog();
			pbClosed.BackColor = System.Drawing.Color.FromArgb(Obvebex.HaTools.CHaColor.GetCommDlgColor(pColorDialog, pbClosed.BackColor.ToArgb(), true));
		}
		public void picCritical_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			ColorDialog pColorDialog = new ColorDialog();
			picCritical.BackColor = System.Drawing.Color.FromArgb(Obvebex.HaTools.CHaColor.GetCommDlgColor(pColorDialog, picCritical.BackColor.ToArgb(), true));
		}
		public void picEventColor_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			ColorDialog pColorDialog = new ColorDialog();
			picEventColor.BackColor = System.Drawing.Color.FromArgb(Obvebex.HaTools.CHaColor.GetCommDlgColor(pColorDialog, picEventColor.BackColor.ToArgb(), true));
		}
		public void picNonCritical_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			ColorDialog pColorDialog = new ColorDialog();
			picNonCritical.BackColor = System.Drawing.Color.FromArgb(Obvebex.HaTools.CHaColor.GetCommDlgColor(pColorDialog, picNonCritical.BackColor.ToArgb(), true));
		}
		public void picSource_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			System.Int16 Index = Convert.ToInt16(((PictureBox)eventSender).Tag);
			ColorDialog pColorDialog = new ColorDialog();
			PictureBox pbSource = GetSourcePictureBoxByIndex(Index);
			pbSource.BackColor = System.Drawing.Color.FromArgb(Obvebex.HaTools.CHaColor.GetCommDlgColor(pColorDialog, pbSource.BackColor.ToArgb(), true));
		}
		public void ssTab_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			picPhoto.BackgroundImageLayout = ImageLayout.Stretch;
			// imgLst must hold an image for every tab index, or the indexer throws.
			picPhoto.BackgroundImage = imgLst.Images[ssTab.SelectedIndex];
			// The options button is disabled on tabs 3 and 5 only.
			cmdOptions.Enabled = (ssTab.SelectedIndex != 3 && ssTab.SelectedIndex != 5);
		}
		/// <summary>
		/// Refreshes the tab visuals and reads sections 0 to 7. Once a section fails, the later
		/// sections are skipped and false is returned. When the network is not full, the return
		/// also depends on creating SavedFacility and on the four file copies.
		/// </summary>
		private bool ReadData()
		{
			short i;
			bool bSuccess;
			string sProjPath;
			string sInstallPath;
			CHaWinAPI oWinAPI = new CHaWinAPI();

			ssTab_SelectedIndexChanged(ssTab, new System.EventArgs());

			bSuccess = ReadDataEx(0);
			for (i = 1; i <= 7; i++)
			{
				if (bSuccess == true)
				{
					bSuccess = ReadDataEx(i);
				}
			}

			for (i = 0; i <= 8; i++)
			{
				System.Windows.Forms.ComboBox pCombo = GetSelSetComboboxByIndex(i);
				// A combo with items but no selection gets its first item, while empty combos are
				// left unselected.
				if (pCombo.Items.Count > 0 && pCombo.SelectedIndex < 0)
				{
					pCombo.SelectedIndex = 0;
				}
			}

			m_oProtectInfo.m_bFullNetwork = Obvebex.Common.Core.CHaFacilityDomainSrv.Instance.IsFullNetwork();
			if (m_oProtectInfo.m_bFullNetwork == false)
			{
				sProjPath = Obvebex.Common.Core.CHaPrjSrv.GetPrjDBPath();
				sInstallPath = sProjPath + "\\SavedFacility\\";
				// The folder is created first, and each copy runs only if every earlier step
				// succeeded. CopyFile results above zero count as success.
				bSuccess = oWinAPI.MakeDir(sInstallPath);

				if (bSuccess == true)
				{
					bSuccess = (CopyFile(sProjPath + "\\ANODE" + ".DBF", sInstallPath + "ANODE" + ".DBF", 0) > 0);
				}
				if (bSuccess == true)
				{
					bSuccess = (CopyFile(sProjPath + "\\ANODE" + ".MDX", sInstallPath + "ANODE" + ".MDX", 0) > 0);
				}

				if (bSuccess == true)
				{
					bSuccess = (CopyFile(sProjPath + "\\ALINK" + ".DBF", sInstallPath + "ALINK" + ".DBF", 0) > 0);
				}
				if (bSuccess == true)
				{
					bSuccess = (CopyFile(sProjPath + "\\ALINK" + ".MDX", sInstallPath + "ALINK" + ".MDX", 0) > 0);
				}
			}
			return bSuccess;
		}
	}
}
