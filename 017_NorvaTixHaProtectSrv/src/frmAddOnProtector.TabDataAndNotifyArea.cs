/*
 * Moves settings between the form's tab controls and the shared m_oProtectInfo object, and builds
 * notification geometry or a search clause from a stored selection set. ReadDataEx fills one tab's
 * controls from m_oProtectInfo. SaveData walks tabs 0 to 7 through SaveDataEx to copy control
 * values back, so m_oProtectInfo must exist before either runs. The three async Notify helpers
 * open the selection set's ANODE and ALINK tables and run the map-dependent work inside ArcGIS
 * Pro's QueuedTask. In a finally block they dispose the cursor that work leaves behind and reset
 * both tables. Pressing F1 on the form opens help.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace NorvaTix.HaProtectSrv
{
	public partial class frmAddOnProtector : Form
	{
		/// <summary>
		/// Copies one tab's stored values into its controls and returns true in every case; an
		/// index outside 0 to 7 matches no case and changes nothing. Colors are kept as OLE color
		/// integers and turned back into Color values with ColorTranslator.FromOle, the inverse of
		/// the ToOle calls in SaveDataEx.
		/// </summary>
		private bool ReadDataEx(int nTabIndex)
		{
			switch (nTabIndex)
			{
				case 0:
					if (m_oProtectInfo.m_sConSource.Length > 0)
					{
						// A source is shown as its ID, then ", ", then its description. For
						// example, ID J12 with description Main St gives "J12, Main St". When the
						// description is empty, only the ID is shown and no trailing comma
						// appears. SaveDataEx recovers the ID by taking the first comma-separated
						// token.
						string description = mdlProtectSrv.GetDescriptionByID(m_oProtectInfo.m_sConSource, 35);
						txtSource0.Text = m_oProtectInfo.m_sConSource + ((description.Length > 0) ? ", " : "") + description;
					}
					else
					{
						txtSource0.Text = "";
					}
					// The time text is copied to the label as is, and SaveDataEx reads it back as
					// is.
					lblTime_0.Text = m_oProtectInfo.m_sConTime;
					txtDuration.Text = m_oProtectInfo.m_rConDuration.ToString();
					picSource0.BackColor = ColorTranslator.FromOle(m_oProtectInfo.m_nConSourceColor);
					picAffected0.BackColor = ColorTranslator.FromOle(m_oProtectInfo.m_nConAffectedColor);
					// Each selection-set field has a fixed combo index: 0 here, 1 and 2 for
					// isolation, 3 and 4 for break, 6 for event, and 7 and 8 for vulnerability.
					m_oDataCombo[0].SelectItem(m_oProtectInfo.m_sConAffectedSS);
					break;
				case 1:
					if (m_oProtectInfo.m_sIsoSource.Length > 0)
					{
						string description = mdlProtectSrv.GetDescriptionByID(m_oProtectInfo.m_sIsoSource, 35);
						txtSource1.Text = m_oProtectInfo.m_sIsoSource + ((description.Length > 0) ? ", " : "") + description;
					}
					else
					{
						txtSource1.Text = "";
					}
					chkIncludeValves0.CheckState = (m_oProtectInfo.m_bIsoIncludeValves ? CheckState.Checked : CheckState.Unchecked);
					chkIncludePumps0.CheckState = (m_oProtectInfo.m_bIsoIncludePumps ? CheckState.Checked : CheckState.Unchecked);
					// The stored option is used as an index into the radio group, and that button
					// is checked. SaveDataEx writes 0 when the first button is checked and 1
					// otherwise, so only indices 0 and 1 come back from a save.
					GetIsoClosablePipesRadioButtonByIndex(m_oProtectInfo.m_nIsoClosablePipesOpt).Checked = true;
					picSource1.BackColor = ColorTranslator.FromOle(m_oProtectInfo.m_nIsoSourceColor);
					picAffected1.BackColor = ColorTranslator.FromOle(m_oProtectInfo.m_nIsoAffectedColor);
					picClosed0.BackColor = ColorTranslator.FromOle(m_oProtectInfo.m_nIsoClosedColor);
					m_oDataCombo[1].SelectItem(m_oProtectInfo.m_sIsoAffectedSS);
					m_oDataCombo[2].SelectItem(m_oProtectInfo.m_sIsoClosedSS);
					chkExtentAffacted0.CheckState = (m_oProtectInfo.m_bIsoExtentAffected ? CheckState.Checked : CheckState.Unchecked);
					break;
				case 2:
					if (m_oProtectInfo.m_sBreakSource.Length > 0)
					{
						string description = mdlProtectSrv.GetDescriptionByID(m_oProtectInfo.m_sBreakSource, 35);
						txtSource2.Text = m_oProtectInfo.m_sBreakSource + ((description.Length > 0) ? ", " : "") + description;
					}
					else
					{
						txtSource2.Text = "";
					}
					chkIncludeValves1.CheckState = (m_oProtectInfo.m_bBreakIncludeValves ? CheckState.Checked : CheckState.Unchecked);
					chkIncludePumps1.CheckState = (m_oProtectInfo.m_bBreakIncludePumps ? CheckState.Checked : CheckState.Unchecked);
					GetBreakClosablePipesRadioButtonByIndex(m_oProtectInfo.m_nBreakClosablePipesOpt).Checked = true;
					picSource2.BackColor = ColorTranslator.FromOle(m_oProtectInfo.m_nBreakSourceColor);
					picAffected2.BackColor = ColorTranslator.FromOle(m_oProtectInfo.m_nBreakAffectedColor);
					picClosed1.BackColor = ColorTranslator.FromOle(m_oProtectInfo.m_nBreakClosedColor);
					m_oDataCombo[3].SelectItem(m_oProtectInfo.m_sBreakAffectedSS);
					m_oDataCombo[4].SelectItem(m_oProtectInfo.m_sBreakClosedSS);
					chkExtentAffacted1.CheckState = (m_oProtectInfo.m_bBreakExtentAffected ? CheckState.Checked : CheckState.Unchecked);
					break;
				case 3:
					// The stored value 0, 1 or 2 picks the radio button, mirroring how SaveDataEx
					// encodes the fire-node choice.
					GetFireNodeRadioButtonByIndex(m_oProtectInfo.m_nFireNodes).Checked = true;
					txtFlowDemand.Text = m_oProtectInfo.m_rFireFlowDemand.ToString();
					txtPressure.Text = m_oProtectInfo.m_rFirePressure.ToString();
					txtAccuracy.Text = m_oProtectInfo.m_rFireAccuracy.ToString();
					txtIteration.Text = m_oProtectInfo.m_nFireIteration.ToString();
					// Setting SelectedIndex below -1, or at or beyond the item count, throws
					// ArgumentOutOfRangeException, so the stored range must fit the combo's items.
					cmbSearchingRange.SelectedIndex = m_oProtectInfo.m_nFireSearchingRange;
					lblTime_1.Text = m_oProtectInfo.m_sFireTime;
					break;
				case 4:
					GetEventRadioButtonByIndex(m_oProtectInfo.m_nEventLocate).Checked = true;
					lblTime_2.Text = m_oProtectInfo.m_sEventTime;
					picEventColor.BackColor = ColorTranslator.FromOle(m_oProtectInfo.m_nEventAffectedColor);
					m_oDataCombo[6].SelectItem(m_oProtectInfo.m_sEventAffectedSS);
					break;
				case 5:
					chkNoDeadEnds.CheckState = (m_oProtectInfo.m_bVulNoDeadEnds ? CheckState.Checked : CheckState.Unchecked);
					chkNoValveNodes.CheckState = (m_oProtectInfo.m_bVulNoValveNodes ? CheckState.Checked : CheckState.Unchecked);
					chkNoPumpNodes.CheckState = (m_oProtectInfo.m_bVulNoPumpNodes ? CheckState.Checked : CheckState.Unchecked);
					GetPipeSelRadioButtonByIndex(m_oProtectInfo.m_nVulPipeSelect).Checked = true;
					lblTime_3.Text = m_oProtectInfo.m_sVulTime;
					m_oDataCombo[7].SelectItem(m_oProtectInfo.m_sVulCriticalPipeSS);
					m_oDataCombo[8].SelectItem(m_oProtectInfo.m_sVulNonCriticalPipeSS);
					picCritical.BackColor = ColorTranslator.FromOle(m_oProtectInfo.m_nVulCriticalPipeColor);
					picNonCritical.BackColor = ColorTranslator.FromOle(m_oProtectInfo.m_nVulNonCriticalPipeColor);
					break;
				case 6:
					txtX.Text = m_oProtectInfo.m_rAlertX.ToString();
					txtY.Text = m_oProtectInfo.m_rAlertY.ToString();
					txtRadius.Text = m_oProtectInfo.m_rAlertRadius.ToString();
					txtEventDsp.Text = m_oProtectInfo.m_sAlertDescript;
					break;
				case 7:
					txtNotifyLayer.Text = m_oProtectInfo.m_sNotifyLayer;
					break;
			}
			return true;
		}

		/// <summary>
		/// Saves tabs 0 through 7 in order. Once a SaveDataEx call returns false, the later tabs
		/// are not called and false is returned.
		/// </summary>
		private bool SaveData()
		{
			bool result = true;
			// m_oProtectInfo is dereferenced here, before SaveDataEx gets to check it for null, so
			// it must not be null when SaveData runs.
			m_oProtectInfo.m_nTabIndex = ssTab.SelectedIndex;
			int nTab = 0;
			while (nTab <= 7)
			{
				if (result)
				{
					result = SaveDataEx(nTab);
				}
				nTab++;
			}
			return result;
		}

		/// <summary>
		/// Copies one tab's control values into m_oProtectInfo. It returns false only when
		/// m_oProtectInfo is null, and true otherwise, including for indices with no matching case.
		/// Text goes through CHaStrHandle: GetFirstToken with "," strips the ", description" suffix
		/// that ReadDataEx adds, and Str2Dbl or Str2Lng turn text into numbers.
		/// </summary>
		private bool SaveDataEx(int nTabIndex)
		{
			bool result = false;
			Obvebex.HaTools.CHaStrHandle cHaStrHandle = new Obvebex.HaTools.CHaStrHandle();
			if (m_oProtectInfo == null)
			{
				return result;
			}
			result = false;
			switch (nTabIndex)
			{
				case 0:
					m_oProtectInfo.m_sConSource = cHaStrHandle.GetFirstToken(txtSource0.Text, ",");
					m_oProtectInfo.m_sConTime = lblTime_0.Text;
					m_oProtectInfo.m_rConDuration = cHaStrHandle.Str2Dbl(txtDuration.Text);
					m_oProtectInfo.m_nConSourceColor = ColorTranslator.ToOle(picSource0.BackColor);
					m_oProtectInfo.m_nConAffectedColor = ColorTranslator.ToOle(picAffected0.BackColor);
					m_oProtectInfo.m_sConAffectedSS = cHaStrHandle.GetFirstToken(cmbSelSet0.Text, ",");
					break;
				case 1:
					m_oProtectInfo.m_sIsoSource = cHaStrHandle.GetFirstToken(txtSource1.Text, ",");
					m_oProtectInfo.m_bIsoIncludeValves = (chkIncludeValves0.CheckState == CheckState.Checked);
					m_oProtectInfo.m_bIsoIncludePumps = (chkIncludePumps0.CheckState == CheckState.Checked);
					// Stored as 0 when the first closable-pipes option is checked and 1 for any
					// other state. ReadDataEx passes this value to
					// GetIsoClosablePipesRadioButtonByIndex.
					m_oProtectInfo.m_nIsoClosablePipesOpt = (!optIsoClosablePipes0.Checked ? 1 : 0);
					m_oProtectInfo.m_nIsoSourceColor = ColorTranslator.ToOle(picSource1.BackColor);
					m_oProtectInfo.m_nIsoAffectedColor = ColorTranslator.ToOle(picAffected1.BackColor);
					m_oProtectInfo.m_nIsoClosedColor = ColorTranslator.ToOle(picClosed0.BackColor);
					m_oProtectInfo.m_sIsoAffectedSS = cHaStrHandle.GetFirstToken(cmbSelSet1.Text, ",");
					m_oProtectInfo.m_sIsoClosedSS = cHaStrHandle.GetFirstToken(cmbSelSet2.Text, ",");
					m_oProtectInfo.m_bIsoExtentAffected = (chkExtentAffacted0.CheckState == CheckState.Checked);
					break;
				case 2:
					m_oProtectInfo.m_sBreakSource = cHaStrHandle.GetFirstToken(txtSource2.Text, ",");
					m_oProtectInfo.m_bBreakIncludeValves = (chkIncludeValves1.CheckState == CheckState.Checked);
					m_oProtectInfo.m_bBreakIncludePumps = (chkIncludePumps1.CheckState == CheckState.Checked);
					// Same 0-or-1 encoding as the isolation tab, but the first button is looked up
					// through GetBreakClosablePipesRadioButtonByIndex(0) rather than by its field
					// name.
					m_oProtectInfo.m_nBreakClosablePipesOpt = (!GetBreakClosablePipesRadioButtonByIndex(0).Checked ? 1 : 0);
					m_oProtectInfo.m_nBreakSourceColor = ColorTranslator.ToOle(picSource2.BackColor);
					m_oProtectInfo.m_nBreakAffectedColor = ColorTranslator.ToOle(picAffected2.BackColor);
					m_oProtectInfo.m_nBreakClosedColor = ColorTranslator.ToOle(picClosed1.BackColor);
					m_oProtectInfo.m_sBreakAffectedSS = cHaStrHandle.GetFirstToken(cmbSelSet3.Text, ",");
					m_oProtectInfo.m_sBreakClosedSS = cHaStrHandle.GetFirstToken(cmbSelSet4.Text, ",");
					m_oProtectInfo.m_bBreakExtentAffected = (chkExtentAffacted1.CheckState == CheckState.Checked);
					break;
				case 3:
					// The buttons optFireNodes1 and optFireNodes2 map to 1 and 2. Any other state
					// maps to 0, including when no button is checked.
					if (optFireNodes1.Checked)
					{
						m_oProtectInfo.m_nFireNodes = 1;
					}
					else if (optFireNodes2.Checked)
					{
						m_oProtectInfo.m_nFireNodes = 2;
					}
					else
					{
						m_oProtectInfo.m_nFireNodes = 0;
					}
					m_oProtectInfo.m_rFireFlowDemand = cHaStrHandle.Str2Dbl(txtFlowDemand.Text);
					m_oProtectInfo.m_rFirePressure = cHaStrHandle.Str2Dbl(txtPressure.Text);
					m_oProtectInfo.m_rFireAccuracy = cHaStrHandle.Str2Dbl(txtAccuracy.Text);
					// The iteration count is parsed with Str2Lng, the integer counterpart, while
					// the three fields above are parsed as doubles.
					m_oProtectInfo.m_nFireIteration = cHaStrHandle.Str2Lng(txtIteration.Text);
					m_oProtectInfo.m_nFireSearchingRange = cmbSearchingRange.SelectedIndex;
					m_oProtectInfo.m_sFireTime = lblTime_1.Text;
					break;
				case 4:
					// The first event option maps to 0 and anything else to 1.
					m_oProtectInfo.m_nEventLocate = (!optEvent0.Checked ? 1 : 0);
					m_oProtectInfo.m_sEventTime = lblTime_2.Text;
					m_oProtectInfo.m_nEventAffectedColor = ColorTranslator.ToOle(picEventColor.BackColor);
					m_oProtectInfo.m_sEventAffectedSS = cHaStrHandle.GetFirstToken(cmbSelSet6.Text, ",");
					// Cleared first, so an empty list is stored as an empty string. Items are
					// joined by commas with no spaces: items A, B and C give "A,B,C". GetItemText
					// supplies each item's displayed text.
					m_oProtectInfo.m_sEventSources = "";
					if (lstSources.Items.Count > 0)
					{
						m_oProtectInfo.m_sEventSources = lstSources.GetItemText(lstSources.Items[0]);
						int nFirst = 1;
						int nLast = lstSources.Items.Count - 1;
						for (int i = nFirst; i <= nLast; i++)
						{
							m_oProtectInfo.m_sEventSources = m_oProtectInfo.m_sEventSources + "," + lstSources.GetItemText(lstSources.Items[i]);
						}
					}
					break;
				case 5:
					m_oProtectInfo.m_bVulNoDeadEnds = (chkNoDeadEnds.CheckState == CheckState.Checked);
					m_oProtectInfo.m_bVulNoPumpNodes = (chkNoPumpNodes.CheckState == CheckState.Checked);
					m_oProtectInfo.m_bVulNoValveNodes = (chkNoValveNodes.CheckState == CheckState.Checked);
					// Same encoding as the fire-node choice: optPipeSel1 gives 1, optPipeSel2
					// gives 2, and anything else gives 0.
					if (optPipeSel1.Checked)
					{
						m_oProtectInfo.m_nVulPipeSelect = 1;
					}
					else if (optPipeSel2.Checked)
					{
						m_oProtectInfo.m_nVulPipeSelect = 2;
					}
					else
					{
						m_oProtectInfo.m_nVulPipeSelect = 0;
					}
					m_oProtectInfo.m_sVulCriticalPipeSS = cHaStrHandle.GetFirstToken(cmbSelSet7.Text, ",");
					m_oProtectInfo.m_sVulNonCriticalPipeSS = cHaStrHandle.GetFirstToken(cmbSelSet8.Text, ",");
					m_oProtectInfo.m_nVulCriticalPipeColor = ColorTranslator.ToOle(picCritical.BackColor);
					m_oProtectInfo.m_nVulNonCriticalPipeColor = ColorTranslator.ToOle(picNonCritical.BackColor);
					m_oProtectInfo.m_sVulTime = lblTime_3.Text;
					break;
				case 6:
					m_oProtectInfo.m_rAlertX = cHaStrHandle.Str2Dbl(txtX.Text);
					m_oProtectInfo.m_rAlertY = cHaStrHandle.Str2Dbl(txtY.Text);
					m_oProtectInfo.m_rAlertRadius = cHaStrHandle.Str2Dbl(txtRadius.Text);
					m_oProtectInfo.m_sAlertDescript = txtEventDsp.Text;
					break;
			}
			return true;
		}

		/// <summary>
		/// Builds a hull geometry around the elements of selection set sSelSetID. It returns null
		/// when either table fails to open, when both tables hold no records, when Hx_AddOnThiessen
		/// reports failure, or when an exception occurs. Points are written to a temp file and
		/// passed to Hx_AddOnThiessen along with temp output and hull file names.
		/// mdlProtectSrv.GetConvexHull then reads the hull file using rBufferPercent.
		/// </summary>
		private async System.Threading.Tasks.Task<ArcGIS.Core.Geometry.Geometry> GetNotifyConvexHull(ArcGIS.Desktop.Mapping.Map pMap, double rBufferPercent, string sSelSetID)
		{
			ArcGIS.Core.Geometry.Geometry returnValue = null;
			Obvebex.DataAccess.IHaTable oTableANode = null;
			Obvebex.DataAccess.IHaTable oTableALink = null;
			new Obvebex.DataAccess.HnField();
			ArcGIS.Core.Data.RowCursor pFeatureCursor = null;
			try
			{
				// Both tables live under DBPath\Select\<sSelSetID>. For example, set ID 3 reads
				// ...\Select\3\ANODE and ...\Select\3\ALINK.
				string sNodePath = Obvebex.Common.Core.CHaPrjSrv.Instance.DBPath + "\\Select\\" + sSelSetID + "\\ANODE";
				string sLinkPath = Obvebex.Common.Core.CHaPrjSrv.Instance.DBPath + "\\Select\\" + sSelSetID + "\\ALINK";
				oTableANode = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(sNodePath);
				if (oTableANode == null)
				{
					return returnValue;
				}
				oTableALink = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(sLinkPath);
				if (oTableALink == null)
				{
					return returnValue;
				}
				// One record in either table is enough to go on; only a set that is empty in both
				// tables returns null.
				if (oTableANode.RecCount() + oTableALink.RecCount() < 1)
				{
					return returnValue;
				}
				Obvebex.HaTools.CHaWinAPI oAPI = new Obvebex.HaTools.CHaWinAPI();
				string sInputFile = oAPI.GetTempFile();
				FileStream oFile = new FileStream(sInputFile, FileMode.OpenOrCreate, FileAccess.Write);
				StreamWriter sw = new StreamWriter(oFile);
				// Map and table access runs inside QueuedTask.Run, ArcGIS Pro's worker for such
				// calls. Any cursor that WriteNotifyPoints leaves in pFeatureCursor is disposed in
				// the finally block.
				await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() => WriteNotifyPoints(pMap, oTableANode, oTableALink, ref pFeatureCursor, sw));
				// Closing the writer also closes the FileStream, and doing so before the native
				// call makes sure the points are flushed to disk when the file is read.
				if (sw != null)
				{
					sw.Close();
				}
				string sOutputFile = oAPI.GetTempFile();
				string sConvexHull = oAPI.GetTempFile();
				// IsHxfBool turns the native return code into a success flag, and the hull file is
				// read only when the call succeeded.
				if (ZentaRio.Common.HxDll.IsHxfBool(Hx_AddOnThiessen("_internal_code_placeholder_", 0, sInputFile, sOutputFile, sConvexHull)))
				{
					returnValue = await mdlProtectSrv.GetConvexHull(sConvexHull, rBufferPercent);
				}
				// The three temp files are deleted after use, whether or not a hull was built.
				if (oAPI.FileExists(sInputFile))
				{
					FileSystem.Kill(sInputFile);
				}
				if (oAPI.FileExists(sOutputFile))
				{
					FileSystem.Kill(sOutputFile);
				}
				if (oAPI.FileExists(sConvexHull))
				{
					FileSystem.Kill(sConvexHull);
				}
				return returnValue;
			}
			catch (Exception ex)
			{
				// The full exception text is reported through CMsgSrv.SysMsg, and null is returned
				// instead of rethrowing.
				Obvebex.Common.Core.CMsgSrv.SysMsg("Get Notification Convex Hull: " + ex.ToString());
				return returnValue;
			}
			finally
			{
				// Runs on every exit path, including the early returns: the cursor is disposed and
				// each table that was opened is reset.
				if (pFeatureCursor != null)
				{
					pFeatureCursor.Dispose();
				}
				pFeatureCursor = null;
				if (oTableANode != null)
				{
					oTableANode.Reset();
				}
				oTableANode = null;
				if (oTableALink != null)
				{
					oTableALink.Reset();
				}
				oTableALink = null;
			}
		}

		/// <summary>
		/// Returns the geometry that BuildNotifyBuffer builds from the selection set's nodes and
		/// links at distance rDistance. The open, empty-set and cleanup rules are the same as in
		/// GetNotifyConvexHull. Null means a table failed to open, the set is empty, or an
		/// exception was logged.
		/// </summary>
		private async System.Threading.Tasks.Task<ArcGIS.Core.Geometry.Geometry> GetNotifyBuffer(ArcGIS.Desktop.Mapping.Map pMap, double rDistance, string sSelSetID)
		{
			ArcGIS.Core.Geometry.Geometry returnValue = null;
			Obvebex.DataAccess.IHaTable oTableANode = null;
			Obvebex.DataAccess.IHaTable oTableALink = null;
			new Obvebex.DataAccess.HnField();
			ArcGIS.Core.Data.RowCursor pFeatureCursor = null;
			try
			{
				string sNodePath = Obvebex.Common.Core.CHaPrjSrv.Instance.DBPath + "\\Select\\" + sSelSetID + "\\ANODE";
				string sLinkPath = Obvebex.Common.Core.CHaPrjSrv.Instance.DBPath + "\\Select\\" + sSelSetID + "\\ALINK";
				oTableANode = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(sNodePath);
				if (oTableANode == null)
				{
					return returnValue;
				}
				oTableALink = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(sLinkPath);
				if (oTableALink == null)
				{
					return returnValue;
				}
				if (oTableANode.RecCount() + oTableALink.RecCount() < 1)
				{
					return returnValue;
				}
				List<ArcGIS.Core.Geometry.Geometry> pGeoList = new List<ArcGIS.Core.Geometry.Geometry>();
				// returnValue is assigned inside the queued lambda and read after the await, so it
				// holds BuildNotifyBuffer's result only once the task completes. pGeoList is
				// passed to the builder empty.
				await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
				{
					returnValue = BuildNotifyBuffer(pMap, rDistance, oTableANode, oTableALink, ref pFeatureCursor, pGeoList);
				});
				return returnValue;
			}
			catch (Exception ex)
			{
				Obvebex.Common.Core.CMsgSrv.SysMsg("Get Notification Buffer: " + ex.ToString());
				return returnValue;
			}
			finally
			{
				if (pFeatureCursor != null)
				{
					pFeatureCursor.Dispose();
				}
				pFeatureCursor = null;
				if (oTableANode != null)
				{
					oTableANode.Reset();
				}
				oTableANode = null;
				if (oTableALink != null)
				{
					oTableALink.Reset();
				}
				oTableALink = null;
			}
		}

		/// <summary>
		/// Returns the clause string that BuildNotifySearchClause produces from the set's tables
		/// for field sSrechField, passing bIsNode through. An empty string comes back when a table
		/// fails to open, when both tables are empty, or when an exception is logged.
		/// </summary>
		private async System.Threading.Tasks.Task<string> GetNotifySearchClause(bool bIsNode, ArcGIS.Desktop.Mapping.Map pMap, string sSrechField, string sSelSetID)
		{
			string result = "";
			Obvebex.DataAccess.IHaTable oTableANode = null;
			Obvebex.DataAccess.IHaTable oTableALink = null;
			new Obvebex.DataAccess.HnField();
			string sSearchClause = "";
			ArcGIS.Core.Data.RowCursor pFeatureCursor = null;
			try
			{
				string sNodePath = Obvebex.Common.Core.CHaPrjSrv.Instance.DBPath + "\\Select\\" + sSelSetID + "\\ANODE";
				string sLinkPath = Obvebex.Common.Core.CHaPrjSrv.Instance.DBPath + "\\Select\\" + sSelSetID + "\\ALINK";
				oTableANode = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(sNodePath);
				if (oTableANode == null)
				{
					return result;
				}
				oTableALink = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(sLinkPath);
				if (oTableALink == null)
				{
					return result;
				}
				if (oTableANode.RecCount() + oTableALink.RecCount() < 1)
				{
					return result;
				}
				new List<ArcGIS.Core.Geometry.Geometry>();
				// sSearchClause is filled inside the queued lambda and copied to result only after
				// the await completes. The finally block then disposes any cursor the builder
				// left.
				await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
				{
					sSearchClause = BuildNotifySearchClause(bIsNode, pMap, sSrechField, oTableANode, oTableALink, ref pFeatureCursor);
				});
				result = sSearchClause;
				return result;
			}
			catch (Exception ex)
			{
				Obvebex.Common.Core.CMsgSrv.SysMsg("Get Notification Buffer: " + ex.ToString());
				return result;
			}
			finally
			{
				if (pFeatureCursor != null)
				{
					pFeatureCursor.Dispose();
				}
				pFeatureCursor = null;
				if (oTableANode != null)
				{
					oTableANode.Reset();
				}
				oTableANode = null;
				if (oTableALink != null)
				{
					oTableALink.Reset();
				}
				oTableALink = null;
			}
		}

		/// <summary>
		/// Handles only F1, opening help through Hx_RunHelp with the form's window handle; every
		/// other key is ignored.
		/// </summary>
		public void frmAddOnProtector_KeyUp(object eventSender, KeyEventArgs eventArgs)
		{
			Keys keyCode = eventArgs.KeyCode;
			if(keyCode == Keys.F1)
			{
				ZentaRio.Common.HxDll.Hx_RunHelp(Handle, 15,6160);
			}
		}
	}
}
