/*
 * Fills the flushing result grids for one zone and step from shapefile output, runs a range of
 * sequences in batch, and deletes a sequence from the zone. Reading results first blanks every
 * grid, then takes up to two node features to fill the hydrant parameter grids and the semicolon
 * lists, then adds one result row per link feature. Minimum velocity and stress come from the
 * zone's record in the UDF run table, and the batch run reads its limits from that same record.
 * The batch run needs the engine initialised before its loop, runs each sequence in order, and
 * then redraws the map.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Threading.Tasks;
using Obvebex.DataAccess;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using ZentaRio.Common;
using Obvebex.Common.Core.Classes;
using ZentaRio.HaMapSrv;
using NorvaTix.HaUDFSrv.Controls;
namespace NorvaTix.HaUDFSrv
{
	internal partial class frmUDFSequence : Form
	{

		/// <summary>
		/// Read UDF Ouput
		/// </summary>
		private async Task<bool> ReadUDFOutput(string sZone, int nStep)
		{
			// Stays false on every early return (table or cursor not found); only reaching the end
			// sets it to true.
			bool returnValue = false;
			int g;
			returnValue = false;
			short I;
			// Blanks rows 1 to 9 of column 2 in both hydrant grids (indexes 0 and 1), so values
			// from a previous step don't remain when this step has no matching feature.
			for (I = 0; I <= 1; I++)
			{
				var withBlock = spdParameter[I];
				withBlock.Col = 2;
				withBlock.Row = 1;
				withBlock.Text = "";
				withBlock.Row = 2;
				withBlock.Text = "";
				withBlock.Row = 3;
				withBlock.Text = "";
				withBlock.Row = 4;
				withBlock.Text = "";
				withBlock.Row = 5;
				withBlock.Text = "";
				withBlock.Row = 6;
				withBlock.Text = "";
				withBlock.Row = 7;
				withBlock.Text = "";
				withBlock.Row = 8;
				withBlock.Text = "";
				withBlock.Row = 9;
				withBlock.Text = "";
			}

			// Zero rows empties the result grid; the link loop below adds one row per feature.
			spdWrapResult.MaxRows = 0;

			// Each wrap grid is cleared for 10 rows, matching the 10-row cap in the parse loops
			// further down.
			for (g = 1; g <= 10; g++)
			{
				spdWrapJunct.Row = g;
				spdWrapJunct.Col = 1;
				spdWrapJunct.Text = "";
				spdWrapJunct.Col = 2;
				spdWrapJunct.Text = "";
			}

			for (g = 1; g <= 10; g++)
			{
				spdWrapHighPressJunct.Row = g;
				spdWrapHighPressJunct.Col = 1;
				spdWrapHighPressJunct.Text = "";
				spdWrapHighPressJunct.Col = 2;
				spdWrapHighPressJunct.Text = "";
			}

			for (g = 1; g <= 10; g++)
			{
				spdWrapHighVelocityPipe.Row = g;
				spdWrapHighVelocityPipe.Col = 1;
				spdWrapHighVelocityPipe.Text = "";
				spdWrapHighVelocityPipe.Col = 2;
				spdWrapHighVelocityPipe.Text = "";
			}

			// The project key is the prefix of the output folder, read as key + ".OUT\UDF".
			string sPrjKey = "";
			sPrjKey = CHaPrjSrv.GetPrjKey();

			Obvebex.HaTools.CHaWinAPI oAPI = new Obvebex.HaTools.CHaWinAPI();
			Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();

			ArcGIS.Core.Data.RowCursor pFeatureCursor = null;
			ArcGIS.Core.Data.Feature pFeature = null;

			ArcGIS.Core.Data.FeatureClass pFeatureClass;
			string sToken = "";
			string sTmp = "";
			short nIdx;

			int nEngUnit = 0;
			int nInputUnit = 0;

			double rVolConvertFactor = 0;
			double rFlowConvertFactor = 0;
			// The flow factor later converts fields 8, 9 and 10, and the volume factor converts
			// fields 11 and 13, through GetConvertData.
			CHaUDFInfo oUDFInfo = mdlHaUDFSrv.GetUDFInfo(); // 'get active flushing parameters
			mdlHaUDFSrv.GetOutputUnit(ref nEngUnit, ref nInputUnit); // 'get output units
			rVolConvertFactor = mdlHaUDFSrv.GetVolumeConvertFactor(nEngUnit, oUDFInfo.m_bUseGallon);
			rFlowConvertFactor = mdlHaUDFSrv.GetFlowUnitConvertFactor(nEngUnit, oUDFInfo.m_bUseFixFlowUnit);

			// The junction parse loop uses nRow as its grid row, starting at 1, and stops after
			// row 10.
			int nRow = 0;
			nRow = 1;

			// If the node shapefile is missing, the hydrant and junction grids stay blank and the
			// method goes on to the link results.
			if (oAPI.FileExists(sPrjKey + ".OUT\\UDF\\UDFNODE.SHP"))
			{
				pFeatureClass = (ArcGIS.Core.Data.FeatureClass)await CHaCommonMapUtl.GetITable(sPrjKey + ".OUT\\UDF", "UDFNODE", "Shapefile Feature Class", true);
				if (pFeatureClass == null)
				{
					return returnValue;
				}

				// The zone is quoted and any single quote in it is doubled, so O'Neil becomes
				// 'O''Neil'; the step is compared as a number.
				pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, "ZONE='" + (sZone ?? "").Replace("'", "''") + "' and SEQ=" + nStep.ToString(), "", true);

				if (pFeatureCursor == null)
				{
					return returnValue;
				}

				// The cursor is advanced inside QueuedTask.Run because ArcGIS Pro runs geodatabase
				// cursor access on its worker thread.
				await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
				{
					pFeatureCursor.MoveNext();
					pFeature = pFeatureCursor.Current as ArcGIS.Core.Data.Feature;
				});

				if (pFeature != null)
				{
					// Field 2 is compared, case-insensitively and trimmed, with both hydrant text
					// boxes to pick which grid receives the feature.
					sToken = CHaStrHandle.StrTrim(pFeature[2]);
					nIdx = -1;

					// When both text boxes hold the same name, only grid 0 is ever filled.
					if (sToken.ToUpper() == txtHydrant1.Text.Trim().ToUpper())
					{
						nIdx = 0;
					}
					else if (sToken.ToUpper() == txtHydrant2.Text.Trim().ToUpper())
					{
						nIdx = 1;
					}

					// Fields 6 to 14 go to rows 1 to 9 in order; rows 3 and 4 are converted as
					// flow, and rows 6 and 8 as volume.
					if (nIdx > -1)
					{
						var withBlock1 = spdParameter[nIdx];
						withBlock1.Col = 2;
						withBlock1.Row = 1;
						withBlock1.Value = CHaStrHandle.StrTrim(pFeature[6]);
						withBlock1.Row = 2;
						withBlock1.Value = CHaStrHandle.StrTrim(pFeature[7]);
						withBlock1.Row = 3;
						withBlock1.Value = CHaStrHandle.StrTrim(GetConvertData(pFeature[8], rFlowConvertFactor));
						withBlock1.Row = 4;
						withBlock1.Value = CHaStrHandle.StrTrim(GetConvertData(pFeature[9], rFlowConvertFactor));
						withBlock1.Row = 5;
						withBlock1.Value = CHaStrHandle.StrTrim(pFeature[10]);
						withBlock1.Row = 6;
						withBlock1.Value = CHaStrHandle.StrTrim(GetConvertData(pFeature[11], rVolConvertFactor));
						withBlock1.Row = 7;
						withBlock1.Value = CHaStrHandle.StrTrim(pFeature[12]);
						withBlock1.Row = 8;
						withBlock1.Value = CHaStrHandle.StrTrim(GetConvertData(pFeature[13], rVolConvertFactor));
						withBlock1.Row = 9;
						withBlock1.Value = CHaStrHandle.StrTrim(pFeature[14]);
					}

					// Field 15 holds pairs split at ';' and then at ','; the first part goes to
					// column 1 and the rest to column 2. An empty token uses no row, and pairs
					// after the tenth are dropped.
					sTmp = CHaStrHandle.StrTrim(pFeature[15]);
					while (sTmp.Length > 0 & nRow <= 10)
					{
						sToken = oStr.GetFirstToken(sTmp, ";");
						if (sToken.Length > 0)
						{
							spdWrapJunct.Row = nRow;
							spdWrapJunct.Col = 1;
							spdWrapJunct.Text = oStr.GetFirstToken(sToken, ",");
							spdWrapJunct.Col = 2;
							spdWrapJunct.Value = oStr.AfterFirstToken(sToken, ",");
							nRow++;
						}

						sTmp = oStr.AfterFirstToken(sTmp, ";");
					}

					// Pressure: 18 column
					if (await CHaLayerSrv.GetFieldCount(pFeature) > 18)
					{
						// Reset because the junction loop left nRow one past its last filled row.
						nRow = 1;
						sTmp = CHaStrHandle.StrTrim(pFeature[18]);

						while (sTmp.Length > 0 & nRow <= 10)
						{
							sToken = oStr.GetFirstToken(sTmp, ";");
							if (sToken.Length > 0)
							{
								spdWrapHighPressJunct.Row = nRow;
								spdWrapHighPressJunct.Col = 1;
								spdWrapHighPressJunct.Text = oStr.GetFirstToken(sToken, ",");
								spdWrapHighPressJunct.Col = 2;
								spdWrapHighPressJunct.Value = oStr.AfterFirstToken(sToken, ",");
								nRow++;
							}

							sTmp = oStr.AfterFirstToken(sTmp, ";");
						}

						// Velocity: 19 column
						nRow = 1;
						sTmp = CHaStrHandle.StrTrim(pFeature[19]);

						while (sTmp.Length > 0 & nRow <= 10)
						{
							sToken = oStr.GetFirstToken(sTmp, ";");
							if (sToken.Length > 0)
							{
								spdWrapHighVelocityPipe.Row = nRow;
								spdWrapHighVelocityPipe.Col = 1;
								spdWrapHighVelocityPipe.Text = oStr.GetFirstToken(sToken, ",");
								spdWrapHighVelocityPipe.Col = 2;
								spdWrapHighVelocityPipe.Value = oStr.AfterFirstToken(sToken, ",");
								nRow++;
							}

							sTmp = oStr.AfterFirstToken(sTmp, ";");
						}
					}

					// The second feature is read only when a first one existed; it can fill the
					// other hydrant grid.
					await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
					{
						pFeatureCursor.MoveNext();
						pFeature = pFeatureCursor.Current as ArcGIS.Core.Data.Feature;
					});
				}

				// From the second feature only the parameter fields are used; its lists in fields
				// 15, 18 and 19 are ignored.
				if (pFeature != null)
				{
					sToken = CHaStrHandle.StrTrim(pFeature[2]);
					nIdx = -1;

					if (sToken.ToUpper() == txtHydrant1.Text.Trim().ToUpper())
					{
						nIdx = 0;
					}
					else if (sToken.ToUpper() == txtHydrant2.Text.Trim().ToUpper())
					{
						nIdx = 1;
					}

					if (nIdx > -1)
					{
						var withBlock2 = spdParameter[nIdx];
						withBlock2.Col = 2;
						withBlock2.Row = 1;
						withBlock2.Value = CHaStrHandle.StrTrim(pFeature[6]);
						withBlock2.Row = 2;
						withBlock2.Value = CHaStrHandle.StrTrim(pFeature[7]);
						withBlock2.Row = 3;
						withBlock2.Value = CHaStrHandle.StrTrim(GetConvertData(pFeature[8], rFlowConvertFactor));
						withBlock2.Row = 4;
						withBlock2.Value = CHaStrHandle.StrTrim(GetConvertData(pFeature[9], rFlowConvertFactor));
						withBlock2.Row = 5;
						withBlock2.Value = CHaStrHandle.StrTrim(pFeature[10]);
						withBlock2.Row = 6;
						withBlock2.Value = CHaStrHandle.StrTrim(GetConvertData(pFeature[11], rVolConvertFactor));
						withBlock2.Row = 7;
						withBlock2.Value = CHaStrHandle.StrTrim(pFeature[12]);
						withBlock2.Row = 8;
						withBlock2.Value = CHaStrHandle.StrTrim(GetConvertData(pFeature[13], rVolConvertFactor));
						withBlock2.Row = 9;
						withBlock2.Value = CHaStrHandle.StrTrim(pFeature[14]);
					}
				}
			}

			// Disposes the node cursor before the variable is reused for the link cursor.
			if (pFeatureCursor != null) pFeatureCursor.Dispose();

			double rVelocity = 0;
			double rMinStress = 0;

			if (oAPI.FileExists(sPrjKey + ".OUT\\UDF\\UDFLINK.SHP"))
			{
				pFeatureClass = (ArcGIS.Core.Data.FeatureClass)await CHaCommonMapUtl.GetITable(sPrjKey + ".OUT\\UDF", "UDFLINK", "Shapefile Feature Class", true);
				if (pFeatureClass == null)
				{
					return returnValue;
				}

				pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, "ZONE='" + (sZone ?? "").Replace("'", "''") + "' and SEQ=" + nStep.ToString(), "", true);

				if (pFeatureCursor == null)
				{
					return returnValue;
				}

				await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
				{
					pFeatureCursor.MoveNext();
					pFeature = pFeatureCursor.Current as ArcGIS.Core.Data.Feature;
				});

				// Both thresholds are read only when at least one link exists; each call opens and
				// resets the run table on its own.
				if (pFeature != null)
				{
					rVelocity = GetMinVolocity(sZone);
					rMinStress = GetMinStress(sZone);
				}
				while (pFeature != null)
				{
					// The grid grows by one row and the new last row becomes the current row for
					// the columns below.
					spdWrapResult.MaxRows = spdWrapResult.MaxRows + 1;
					spdWrapResult.Row = spdWrapResult.MaxRows;
					spdWrapResult.Col = 1;

					// A value of 1 in field 3 appends " (Part 2)" to the raw field 2 text, which
					// is not trimmed on this branch.
					if (CHaStrHandle.Obj2Int(pFeature[3]) == 1)
					{
						spdWrapResult.Value = pFeature[2]?.ToString() + " (Part 2)";
					}
					else
					{
						spdWrapResult.Value = CHaStrHandle.StrTrim(pFeature[2]);
					}

					spdWrapResult.Col = 2;
					spdWrapResult.Value = CHaStrHandle.StrTrim(pFeature[9]);

					// A velocity (field 9) below the zone minimum is drawn in red, since OLE
					// colour 255 is red; any other value is drawn in black.
					if (CHaStrHandle.Obj2Dbl(pFeature[9]) < rVelocity)
					{
						spdWrapResult.ForeColor = ColorTranslator.FromOle(255);
					}
					else
					{
						spdWrapResult.ForeColor = ColorTranslator.FromOle(0);
					}

					spdWrapResult.Col = 3;
					spdWrapResult.Value = CHaStrHandle.StrTrim(GetConvertData(pFeature[10], rFlowConvertFactor));

					// Black is set first so column 4 keeps that colour unless the stress check
					// turns it red.
					spdWrapResult.Col = 4;
					spdWrapResult.ForeColor = ColorTranslator.FromOle(0);

					if (await CHaLayerSrv.GetFieldCount(pFeature) > 10)
					{
						// A stress of 0 is shown blank; a value below the minimum is shown in red
						// only when the zone minimum is above 0.
						if (CHaStrHandle.Obj2Dbl(pFeature[11]) == 0)
						{
							spdWrapResult.Value = "";
						}
						else
						{
							spdWrapResult.Value = CHaStrHandle.StrTrim(pFeature[11]);
							if (rMinStress > 0)
							{
								if (CHaStrHandle.Obj2Dbl(pFeature[11]) < rMinStress)
								{
									spdWrapResult.ForeColor = ColorTranslator.FromOle(255);
								}
								else
								{
									spdWrapResult.ForeColor = ColorTranslator.FromOle(0);
								}
							}
						}
					}
					else
					{
						spdWrapResult.Value = "";
					}

					// The loop ends once the cursor yields no further feature.
					await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
					{
						pFeatureCursor.MoveNext();
						pFeature = pFeatureCursor.Current as ArcGIS.Core.Data.Feature;
					});
				}

				if (pFeatureCursor != null) pFeatureCursor.Dispose();
			}

			// Also true when neither shapefile exists, leaving every grid cleared.
			returnValue = true;

			return returnValue;
		}

		/// <summary>
		/// Batch Run
		/// </summary>
		private async void BatchRun()
		{
			int nFromSeq = 0;
			int nToSeq = 0;
			int nTotalRow = 0;

			// With an empty list there is nothing to run.
			nTotalRow = lstView.Items.Count;
			if (nTotalRow < 1)
			{
				return;
			}

			// The proposed range runs from the selected item to the end. For example, with 5 items
			// and index 2 selected, it runs 3 to 5; with no selection or index 0 selected, it runs
			// 1 to 5.
			if (lstView.SelectedItems.Count == 0)
			{
				nFromSeq = 1;
				nToSeq = nTotalRow;
			}
			else if (lstView.SelectedItems[0].Index == 0)
			{
				nFromSeq = 1;
				nToSeq = nTotalRow;
			}
			else
			{
				nFromSeq = lstView.SelectedItems[0].Index + 1;
				nToSeq = nTotalRow;
			}

			if (nFromSeq > nToSeq)
			{
				return;
			}

			// The dialog gets the proposed range and the total count; the user may change the
			// range, and m_bOk false means the run was cancelled.
			frmBatchRun oBatchRun = new frmBatchRun();

			oBatchRun.m_nFromSeq = nFromSeq;
			oBatchRun.m_nToSeq = nToSeq;
			oBatchRun.m_nSeqCount = nTotalRow;

			if (!oBatchRun.Init())
			{
				CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_INITIALIZE_BATCH_RUN_DIALOG, CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.MSGBOX_PLACE);
				return;
			}

			oBatchRun.ShowDialog(this);

			if (!oBatchRun.m_bOk) return;

			nFromSeq = oBatchRun.m_nFromSeq;
			nToSeq = oBatchRun.m_nToSeq;

			// Processes pending window messages before the busy cursor is set and the long run
			// starts.
			System.Windows.Forms.Application.DoEvents();
			CHaMapSrv.Instance.AoApp.SetMouseCursor(2);

			StringBuilder sMsg = new StringBuilder(255);
			string sZone = "";
			// The active flushing zone is the key for the run table record and for every sequence
			// run.
			sZone = conDocWin.Default.GetActiveFlush();

			Obvebex.DataAccess.XDBTable pTable = null;
			Obvebex.DataAccess.HnRecord oRcd = new Obvebex.DataAccess.HnRecord();
			int nFI = 0;

			pTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun);

			// Without a record for the zone, an error is shown and the table is reset before
			// returning.
			if (!pTable.SeekRecord(sZone, oRcd))
			{
				CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_LOCATE_ZONE_INFORMATION, CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.MSGBOX_PLACE);
				if (pTable != null) pTable.Reset();
				return;
			}

			double rMinVelocity = 0;
			// A field is read only when FindField returns an index above 0.
			nFI = oRcd.FindField("MIN_VELOC");
			if (nFI > 0)
			{
				rMinVelocity = oRcd.Item(nFI).ToDouble;
				// The minimum velocity must be positive when the field exists; the other limits
				// stay 0 when their fields are missing.
				if (rMinVelocity <= 0)
				{
					CMsgSrv.SysMsg(Properties.Resources.STR_MINIMUM_ALLOWED_FLUSH_VELOCITY, CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.MSGBOX_PLACE);
					if (pTable != null) pTable.Reset();
					return;
				}
			}

			double rMinPress = 0;
			double rChkPress = 0;
			string sSelSet = "";
			string sZoneValves = "";
			double rMaxPress = 0;
			double rMaxVelocity = 0;
			nFI =oRcd.FindField("MIN_PRESS");
			if (nFI > 0)
			{
				rMinPress = oRcd.Item(nFI).ToDouble;
			}

			nFI = oRcd.FindField("CHK_PRESS");
			if (nFI > 0)
			{
				rChkPress = oRcd.Item(nFI).ToDouble;
			}

			nFI = oRcd.FindField("MAX_PRESS");
			if (nFI > 0)
			{
				rMaxPress = oRcd.Item(nFI).ToDouble;
			}

			nFI = oRcd.FindField("MAX_VEL");
			if (nFI > 0)
			{
				rMaxVelocity = oRcd.Item(nFI).ToDouble;
			}

			nFI =oRcd.FindField("JCT_SELSET");
			if (nFI > 0)
			{
				sSelSet = CHaStrHandle.StrTrim(oRcd.Item(nFI).Value);
			}

			nFI = oRcd.FindField("ZONE_VALVE");
			if (nFI > 0)
			{
				sZoneValves = CHaStrHandle.StrTrim(oRcd.Item(nFI).Value);
			}

			// The table is released before the engine starts, since only the values read from it
			// are needed from here on.
			if (pTable != null) pTable.Reset();
			pTable = null;

			// The engine is initialised once for the whole batch. On failure, its own error text,
			// if it can supply one, is shown as a status message.
			if (!HxDll.IsHxfBool(HxDll.Hx_UnitFlushInit("HXUDF_DUMMY_H", "HXUDF_DUMMY_FIT",
				"HXUDF_DUMMY_PI", "HXUDF_DUMMY_LAT")))
			{
				CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_INITIALIZE_ENGINE, CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.MSGBOX_PLACE);
				if (HxDll.IsHxfBool(HxDll.Hx_UnitFlushGetErrorMessage(sMsg)))
				{
					CMsgSrv.SysMsg(sMsg.ToString(), CHaMsgInfo.MsgType.MSG_STATUS, CHaMsgInfo.MsgPlace.CURECTLY_PLACE);
				}
				return;
			}
			int nCounter = 0;

			// The form is disabled while sequences run and is enabled again in finally, even after
			// an error.
			this.Enabled = false;
			try
			{
				for (nCounter = nFromSeq; nCounter <= nToSeq; nCounter++)
				{
					CMsgSrv.SysMsg("Running UDF sequence: " + nCounter.ToString(), CHaMsgInfo.MsgType.MSG_STATUS, CHaMsgInfo.MsgPlace.CURECTLY_PLACE);
					// Each sequence is awaited before the next, so sequences run in ascending
					// order.
					await mdlHaUDFSrv.RunSequence(sZone, nCounter, false, rMinVelocity, rMinPress, rChkPress,
						sSelSet , CHaMsgInfo.MsgPlace.CURECTLY_PLACE, false, false, rMaxPress, rMaxVelocity);
				}
				// Selects the item of the last sequence run, at index nToSeq - 1.
				lstView.Items[nToSeq - 1].Selected = true;
				ArcGIS.Desktop.Mapping.Map pActiveMap = CHaMapSrv.Instance.GetAoFocusMap();

				if (pActiveMap != null)
				{
					// The map is drawn for steps 1 to nToSeq, not only the range just run.
					await mdlHaUDFSrv.DrawUDFMap(pActiveMap, sZone, 1, nToSeq, true, true, true, sZoneValves);
				}

				HxDll.Hx_UnitFlushTerminate();
			}
			catch (Exception ex)
			{
				// Any error ends the loop and is reported in a message box; it is not rethrown.
				CMsgSrv.SysMsg("Processing Batch Run Error! " + ex.Message, CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.MSGBOX_PLACE);
			}
			finally
			{
				this.Enabled = true;
			}
		}

		/// <summary>
		/// Get min velocity
		/// </summary>
		private double GetMinVolocity(string sZone)
		{
			// Returns 0 when the table won't open, the zone has no record, the MIN_VELOC field is
			// missing, or any exception occurs, since exceptions are swallowed.
			double returnValue = 0;
			Obvebex.DataAccess.XDBTable pTable = null;

			try
			{
				returnValue = 0;
				Obvebex.DataAccess.HnRecord oRcd = new Obvebex.DataAccess.HnRecord();
				int nFI = 0;

				pTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun);
				if (pTable == null)
				{
					return returnValue;
				}

				if (pTable.SeekRecord(sZone, oRcd))
				{
					nFI = oRcd.FindField("MIN_VELOC");
					if (nFI > 0)
					{
						returnValue = oRcd.Item(nFI).ToDouble;
					}
				}
			}
			catch
			{
			}

			// The table is reset on every path that reaches here, including after a swallowed
			// exception.
			if (pTable != null) pTable.Reset();
			pTable = null;
			return returnValue;
		}

		/// <summary>
		/// Get min stress
		/// </summary>
		private double GetMinStress(string sZone)
		{
			// Returns 0 in the same cases as the velocity lookup; a 0 makes the result grid skip
			// stress colouring.
			double returnValue = 0;
			Obvebex.DataAccess.XDBTable pTable = null;

			try
			{
				returnValue = 0;
				Obvebex.DataAccess.HnRecord oRcd = new Obvebex.DataAccess.HnRecord();
				int nFI = 0;

				pTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun);

				if (pTable == null) return returnValue;

				if (pTable.SeekRecord(sZone, oRcd))
				{
					nFI = oRcd.FindField("STRESS");
					if (nFI > 0)
					{
						returnValue = oRcd.Item(nFI).ToDouble;
					}
				}
			}
			catch
			{
			}

			if (pTable != null) pTable.Reset();
			pTable = null;
			return returnValue;
		}

		/// <summary>
		/// Delete sequence
		/// </summary>
		private void DeleteSeq()
		{
			try
			{
				// m_oActLstItem is the current list item; without one there is nothing to delete.
				if (m_oActLstItem == null) { return; }
				int nTotal = 0;
				nTotal = lstView.Items.Count;
				if (nTotal < 1) return;

				int nSeq = 0;
				// The item text is parsed as the sequence number; non-numeric text throws and is
				// caught silently below.
				nSeq = int.Parse(m_oActLstItem.Text);
				if (nSeq < 1) return;
				string sZone = "";

				sZone = conDocWin.Default.GetActiveFlush();

				if (sZone.Length < 1) return;

				// Deleting any sequence except the last asks for confirmation, and No cancels.
				if (nSeq < nTotal)
				{
					if (CMsgSrv.SysMsg(Properties.Resources.STR_DELETING_THIS_SEQUENCE_MAY, CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.MSGBOX_PLACE,
						MsgBoxStyle.YesNo) == MsgBoxResult.No)
					{
						return;
					}
				}

				int nIndex = 0;
				nIndex = m_oActLstItem.Index;

				// Sequence records are deleted first, then valve records; either failing returns
				// before the list is changed.
				if (DeleteUDFSeq(ref sZone, ref nSeq) == false) return;
				if (DeleteSeqValve(ref sZone, ref nSeq) == false) return;

				// The list always loses its last item, not the deleted one, so its item count
				// drops by one.
				lstView.Items.RemoveAt(lstView.Items[nTotal - 1].Index);

				m_oActLstItem = null;

				// Reselects the item at nIndex - 1. For example, deleting index 3 selects index 2,
				// while deleting index 0 or 1 selects the last item.
				if (lstView.Items.Count > 0)
				{
					if (nIndex > 1)
					{
						lstView.Items[nIndex - 1].Selected = true;
						lstView_ItemClick(lstView.Items[nIndex - 1]);
					}
					else
					{
						lstView.Items[lstView.Items.Count - 1].Selected = true;
						lstView_ItemClick(lstView.Items[lstView.Items.Count - 1]);
					}
				}
				lstView.Focus();
				return;
			}
			catch
			{
			}
		}

		public void frmUDFSequence_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
			if (eventArgs.KeyCode == System.Windows.Forms.Keys.F1)
			{
				// F1 opens help with a fixed pair of ids passed to the engine.
				HxDll.Hx_RunHelp(this.Handle, 15, 5012);
			}
		}

		public void txtHydrant1_Click(System.Object eventSender, System.EventArgs eventArgs)
		{

			try
			{
				string sTmp = "";
				sTmp = txtHydrant1.Text.Trim();
				// Empty text does nothing; otherwise the named hydrant is flashed on the map.
				if (sTmp.Length < 1) { return; }
				mdlHaUDFSrv.FlashUDFElement(mdlHaUDFSrv.UDFElmType.UDFTypeHydrant, sTmp);
			}
			catch
			{
			}
		}

		private void frmUDFSequence_Load(System.Object sender, System.EventArgs e)
		{
			// On load the form records itself in m_instance and sets m_bOk to true.
			m_instance = this;
			m_bOk = true;
		}
	}
}
