/*
 * Interpolates an elevation for each hydrant from the end-junction elevations of the pipe it sits
 * on, writing the result to a chosen numeric field of the hydrant layer, to the hydrant table's
 * ELEVATION field, or to both. Init must run first: it stores the info object and fills the field
 * list with the hydrant layer's Double and Single fields, then sets the checkbox defaults. The
 * Interpolate click walks the hydrant features on the ArcGIS worker thread. For each hydrant it
 * reads the host pipe ID from the hydrant table and finds that pipe feature by MOID. It then
 * splits the pipe line at the hydrant point and weights the FROM and TO junction elevations by the
 * split length ratio.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using NorvaTix.HaUDFSrv.Properties;
using Microsoft.VisualBasic;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using static ZentaRio.Common.HxDll;
using static NorvaTix.HaUDFSrv.mdlHaUDFSrv;

namespace NorvaTix.HaUDFSrv
{
	partial class frmInterperateHydrantElevation
	{
		/// <summary>
		/// Set only by Init; cmdInterpolate_Click reads the hydrant ID field name from it, so Init
		/// must complete before the button is used.
		/// </summary>
		private CHaUDFInfo m_oUDFInfo;



		/// <summary>
		/// Returns InitControl's result, which is false when there is no focus map or no hydrant
		/// layer.
		/// </summary>
		public async Task<bool> Init(CHaUDFInfo oUDFInfo)
		{
			m_oUDFInfo = oUDFInfo;
			return await InitControl();
		}



		/// <summary>
		/// Returns false before the combo box or checkboxes are touched when the map or hydrant
		/// layer is missing; if the field list is null the combo is left as is, but the defaults
		/// are still set and true is returned.
		/// </summary>
		private async Task<bool> InitControl()
		{
			bool returnValue = false;

			FeatureLayer pLayer = null;
			int i = 0;

			returnValue = false;

			var pMap = ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return returnValue;
			}

			pLayer = (FeatureLayer)await GetUDFLayer(pMap, UDFElmType.UDFTypeHydrant);
			if (pLayer == null)
			{
				CMsgSrv.SysMsg(Resources.STR_COULD_NOT_LOCATE_HYDRANT_LAYER, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Modeless);
				return returnValue;
			}

			var fields = await CHaLayerSrv.GetFields(await CHaLayerSrv.GetFeatureClass(pLayer));

			if (fields != null)
			{
				cmbHydantElevationField.Items.Clear();

				for (i = 0; i <= fields.Count - 1; i++)
				{
					// Only floating-point fields are offered because the interpolated elevation is
					// a double; integer and text fields are left out.
					if (fields[i].FieldType == FieldType.Double || fields[i].FieldType == FieldType.Single)
					{
						cmbHydantElevationField.Items.Add(fields[i].Name);
					}
				}

				// With no candidate field the combo Text stays empty, and cmdInterpolate_Click
				// then refuses to run while the layer update is checked.
				if (cmbHydantElevationField.Items.Count > 0)
				{
					cmbHydantElevationField.SelectedIndex = 0;
				}
			}

			// Changing this state raises chkUpdateHydrantLayer_CheckStateChanged, which enables
			// the field combo box to match.
			chkUpdateHydrantLayer.CheckState = CheckState.Checked;
			chkUpdateUDFDB.CheckState = CheckState.Unchecked;
			chkApplyBlankOnly.CheckState = CheckState.Checked;

			returnValue = true;

			return returnValue;
		}

		public void chkUpdateHydrantLayer_CheckStateChanged(Object eventSender, EventArgs eventArgs)
		{
			// The elevation field is used only for the hydrant layer target, so the combo box is
			// disabled while that target is off.
			cmbHydantElevationField.Enabled = (chkUpdateHydrantLayer.CheckState == CheckState.Checked);
		}

		public void cmdClose_Click(Object eventSender, EventArgs eventArgs)
		{
			// cmdClose is also the form's CancelButton, so pressing Esc reaches this handler as
			// well.
			Close();
		}




		public async void cmdInterpolate_Click(Object eventSender, EventArgs eventArgs)
		{
			// At least one target, layer or table, must be selected, or there is nothing to write.
			if (chkUpdateHydrantLayer.CheckState == CheckState.Unchecked && chkUpdateUDFDB.CheckState == CheckState.Unchecked)
			{
				CMsgSrv.SysMsg(Resources.STR_ELEVATION_SHOULD_BE_UPDATED_TO_EITHER, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Modeless);
				return ;
			}

			// The combo is a DropDownList, so empty Text means no field has been chosen.
			if (chkUpdateHydrantLayer.CheckState == CheckState.Checked && cmbHydantElevationField.Text.Length < 1)
			{
				CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_HYDRANT_ELEVATION, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Modeless);
				return ;
			}

			XDBTable oLinkTable = null;
			XDBTable oJunctionTable = null;

			FeatureLayer pLayer = null;
			FeatureClass pFeatureClass = null;
			RowCursor pFeatureCursor = null;
			RowCursor pPipeFeatureCursor = null;
			Feature pFeature = null;
			string sHydrantID = null;
			int nHydrantIDIndex = 0;
			Geometry pHydrant1Geo = null;

			bool bOk = false;
			bool bNewHydrant = false;
			bool bTableHydrantBalnk = false;
			bool bFeatureHydrantBlank = false;

			string sPipeID = null;

			XDBTable oTableUDFHydr = null;
			int nHydrantPipeIDIndex = 0;
			HnField oFld = new HnField();
			int nHydTableElvIndex = 0;

			int nElvFldIndex = 0;
			bool bElvFldFound = true;

			FeatureClass pPipeFeatureClass = null;
			Feature pPipeFeature = null;

			Geometry pPipeLine = null;

			double rFitElv = 0, rElv1 = 0, rElv2 = 0;

			Polyline pPipe1 = null, pPipe2 = null;
			double rLen = 0d, rRatio = 0d;

			int nFromIndex = 0, nToIndex = 0;

			string sFromID = null;
			string sToID = null;

			int nElvIndex = 0;
			var pMap = ZentaRio.HaMapSrv.CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return ;
			}

			pLayer = (FeatureLayer)await GetUDFLayer(pMap, UDFElmType.UDFTypeHydrant);
			if (pLayer == null)
			{
				return ;
			}

			pFeatureClass = await CHaLayerSrv.GetFeatureClass(pLayer);
			pFeatureCursor = null;
			pPipeFeatureCursor = null;
			pFeature = null;

			// Core data calls run inside QueuedTask; the first feature is read here and the cursor
			// stays open so the loop below can continue from it.
			await QueuedTask.Run(() =>
			{
				pFeatureCursor = pFeatureClass.Search(null, false);
				pFeatureCursor.MoveNext();
				pFeature = pFeatureCursor.Current as Feature;
			});


			if (pFeature == null)
			{
				CMsgSrv.SysMsg(Resources.STR_THE_HYDRANT_LAYER_IS_EMPTY, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Modeless);
				return ;
			}

			nHydrantIDIndex = 0;
			// Indexes below 1 are treated as not found, both here and for the other field lookups
			// below.
			nHydrantIDIndex = await CHaLayerSrv.FindField(pFeature, m_oUDFInfo.m_sHydrantIDFld);
			if (nHydrantIDIndex < 1)
			{
				CMsgSrv.SysMsg(Resources.STR_COULD_NOT_LOCATE_HYDRANT_ID_FIELD, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Modeless);
				return ;
			}

			oTableUDFHydr = null;
			nHydTableElvIndex = 0;

			// If the hydrant table cannot be opened, all the interpolation steps are skipped and
			// only the cleanup at the end runs.
			oTableUDFHydr = OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr);
			if (oTableUDFHydr != null)
			{
				nHydrantPipeIDIndex = oTableUDFHydr.FindField("PIPE_ID");
				if (nHydrantPipeIDIndex < 1)
				{
					CMsgSrv.SysMsg(Resources.STR_COULD_NOT_LOCATE_HYDRANT_HOST_PIPE_ID, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Modeless);
				}
				else
				{
					if (chkUpdateUDFDB.CheckState == CheckState.Checked)
					{
						// Needed only for the table target; it stays 0 when the table update is
						// off.
						nHydTableElvIndex = oTableUDFHydr.FindField("ELEVATION");
					}

					nElvFldIndex = 0;
					if (chkUpdateHydrantLayer.CheckState == CheckState.Checked)
					{
						nElvFldIndex = await CHaLayerSrv.FindField(pFeature, cmbHydantElevationField.Text);

						if (nElvFldIndex < 1)
						{
							CMsgSrv.SysMsg(Resources.STR_COULD_NOT_LOCATE_HYDRANT_ELEVATION, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Modeless);
							bElvFldFound = false;
						}
					}

					if (bElvFldFound)
					{
						// The link table supplies the pipe's FROM and TO junction IDs, and the
						// junction table supplies their elevations.
						oLinkTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink);
						if (oLinkTable != null)
						{
							oJunctionTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoJunction);
							if (oJunctionTable != null)
							{

								// pLayer now holds the pipe layer; the hydrant features are
								// already reachable through pFeatureCursor.
								pLayer = (FeatureLayer)ZentaRio.HaServices.CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBasePipeElm);
								pPipeFeatureClass = await CHaLayerSrv.GetFeatureClass(pLayer);
								pPipeFeature = null;

								nFromIndex = oLinkTable.FindField("FROM");
								nToIndex = oLinkTable.FindField("TO");
								nElvIndex = oJunctionTable.FindField("ELEVATION");

								// All three fields must exist; otherwise nothing is updated and no
								// message is shown.
								if (nFromIndex >= 1 && nToIndex >= 1 && nElvIndex >= 1)
								{
									sPipeID = "";
									sFromID = "";
									sToID = "";
									sHydrantID = "";
									pHydrant1Geo = null;
									pPipeLine = null;
									pPipe1 = null;
									pPipe2 = null;

									rFitElv = 0;
									rElv1 = 0;
									rElv2 = 0;
									oFld = new HnField();
									rLen = 0;
									rRatio = 0;

									bOk = false;
									bNewHydrant = false;
									bTableHydrantBalnk = false;
									bFeatureHydrantBlank = false;

									// One QueuedTask covers the whole loop so that feature reads,
									// Store calls and pipe searches all stay on the worker thread;
									// do-while is used because pFeature already holds the first
									// hydrant.
									await QueuedTask.Run(async () =>
									{
										do
										{
											sHydrantID = Obvebex.HaTools.CHaStrHandle.StrTrim(pFeature[nHydrantIDIndex]);
											pHydrant1Geo = pFeature.GetShape();

											// The flags are reset for each hydrant so one
											// hydrant's result cannot carry over to the next.
											bOk = false;
											bNewHydrant = false;
											bTableHydrantBalnk = false;
											bFeatureHydrantBlank = false;

											sPipeID = "";
											// With no table record the pipe ID stays empty, and
											// the hydrant is skipped by the length test below.
											if (oTableUDFHydr.RecSeek(sHydrantID))
											{
												oTableUDFHydr.FetchField(nHydrantPipeIDIndex, oFld);
												sPipeID = Obvebex.HaTools.CHaStrHandle.StrTrim(oFld.Value);
												if (chkUpdateUDFDB.CheckState == CheckState.Checked)
												{
													oTableUDFHydr.FetchField(nHydTableElvIndex, oFld);
													if (oFld.ToInt32 == 0)
													{
														bTableHydrantBalnk = true;
													}
												}
											}

											if (sPipeID.Length > 0 && sHydrantID.Length > 0)
											{

												if (chkUpdateHydrantLayer.CheckState == CheckState.Checked)
												{
													// A DBNull value, or one that Convert.ToInt32 rounds
													// to 0 (e.g. 0.3 or 0.5, which round to 0), marks
													// the layer elevation as blank.
													if (Information.IsDBNull(pFeature[nElvFldIndex]))
													{
														bFeatureHydrantBlank = true;
													}
													else if (Convert.ToInt32(pFeature[nElvFldIndex]) == 0)
													{
														bFeatureHydrantBlank = true;
													}
												}

												// In blank-only mode a hydrant qualifies if any
												// selected target is blank; the writes below check
												// each target's own blank flag again.
												if (chkApplyBlankOnly.CheckState == CheckState.Checked)
												{
													if (chkUpdateHydrantLayer.CheckState == CheckState.Checked && bFeatureHydrantBlank)
													{
														bOk = true;
													}

													if (chkUpdateUDFDB.CheckState == CheckState.Checked && bTableHydrantBalnk)
													{
														bOk = true;
													}
												}
												else
												{
													bOk = true;
												}

											}

											if (bOk)
											{

												// The pipe cursor from the previous hydrant is
												// disposed before a new search; the last one is
												// disposed after the loop.
												if (pPipeFeatureCursor != null)
												{
													pPipeFeatureCursor.Dispose();
												}

												// Single quotes are doubled for the where clause,
												// e.g. pipe ID O'B becomes MOID='O''B'.
												bOk = ((pPipeFeatureCursor = await CHaMapSelection.SearchFeatures(pPipeFeatureClass, "MOID='" + sPipeID.Replace("'", "''") + "'", "", true)) != null);
											}

											if (bOk)
											{
												pPipeFeatureCursor.MoveNext();
												pPipeFeature = pPipeFeatureCursor.Current as Feature;
												bOk = (pPipeFeature != null);
											}

											if (bOk)
											{
												pPipeLine = pPipeFeature.GetShape();
												bOk = (pPipeLine != null);
											}

											if (bOk)
											{
												// Cuts the pipe at the hydrant point into pPipe1 and
												// pPipe2; pPipe2's length drives the ratio below.
												bOk = CHaGeometry.SplitLineWithPoint(pPipeLine, (MapPoint)pHydrant1Geo, ref pPipe1, ref pPipe2, true);
											}

											if (bOk)
											{
												bOk = pPipe1 != null || pPipe2 != null;
											}

											if (bOk)
											{
												bOk = oLinkTable.RecSeek(sPipeID);
											}

											if (bOk)
											{
												sFromID = "";
												sToID = "";
												if (oLinkTable.FetchField(nFromIndex, oFld))
												{
													sFromID = Obvebex.HaTools.CHaStrHandle.StrTrim(oFld.Value);
												}

												if (oLinkTable.FetchField(nToIndex, oFld))
												{
													sToID = Obvebex.HaTools.CHaStrHandle.StrTrim(oFld.Value);
												}

												// Both end junctions must be found, or the hydrant
												// is left unchanged like any other failed step.
												bOk = oJunctionTable.RecSeek(sFromID) && oJunctionTable.FetchField(nElvIndex, oFld);
												if (bOk)
												{
													// The FROM elevation is copied out before oFld is
													// reused for the TO junction fetch, which would
													// overwrite it.
													rElv1 = oFld.ToDouble;
													bOk = oJunctionTable.RecSeek(sToID) && oJunctionTable.FetchField(nElvIndex, oFld);
												}
											}

											if (bOk)
											{
												rElv2 = oFld.ToDouble;

												rLen = CHaGeometry.GetLineLen((Polyline)pPipeLine);
												if (rLen != 0)
												{
													// Worked example: FROM 100, TO 90, pipe 200 long,
													// pPipe2 50 long gives ratio 0.25 and elevation 90 +
													// 10 × 0.25 = 92.5; the ratio is clamped to 0..1, so
													// the result stays between the two junction
													// elevations.
													rRatio = CHaGeometry.GetLineLen(pPipe2) / rLen;
												}

												if (rRatio <= 0)
												{
													rRatio = 0;
												}

												if (rRatio >= 1)
												{
													rRatio = 1;
												}

												rFitElv = rElv2 + (rElv1 - rElv2) * rRatio;

												// In blank-only mode each target is written only if
												// that target itself was blank, even when the other
												// target qualified the hydrant.
												if (chkUpdateHydrantLayer.CheckState == CheckState.Checked)
												{
													if (chkApplyBlankOnly.CheckState == CheckState.Checked)
													{
														if (bFeatureHydrantBlank)
														{
															pFeature[nElvFldIndex] = rFitElv;
															pFeature.Store();
														}
													}
													else
													{
														pFeature[nElvFldIndex] = rFitElv;
														pFeature.Store();
													}
												}

												if (chkUpdateUDFDB.CheckState == CheckState.Checked)
												{
													if (chkApplyBlankOnly.CheckState == CheckState.Checked)
													{
														if (bTableHydrantBalnk)
														{
															// Loads the ELEVATION field of the record positioned
															// by RecSeek into oFld, replaces its value and
															// writes it back.
															oTableUDFHydr.FetchField(nHydTableElvIndex, oFld);
															oFld.Value = rFitElv;
															oTableUDFHydr.UpdateField(nHydTableElvIndex, oFld);
														}
													}
													else
													{
														oTableUDFHydr.FetchField(nHydTableElvIndex, oFld);
														oFld.Value = rFitElv;
														oTableUDFHydr.UpdateField(nHydTableElvIndex, oFld);
													}
												}

											}

											// The loop ends when the cursor no longer yields a
											// Feature.
											pFeatureCursor.MoveNext();
											pFeature = pFeatureCursor.Current as Feature;
										} while (!(pFeature == null));
									});




									// Shown once after the loop, however many hydrants were
									// actually written.
									CMsgSrv.SysMsg(Resources.STR_HYDRANT_ELEVATION_HAS_BEEN_UPDATED, CHaMsgInfo.MsgType.Info, CHaMsgInfo.MsgPlace.Modeless);
								}
							}
						}
					}
				}
			}

			// This cleanup runs on every path that gets past the hydrant ID field check, whether
			// or not the loop ran.
			if (pPipeFeatureCursor != null)
			{
				pPipeFeatureCursor.Dispose();
			}

			if (pFeatureCursor != null)
			{
				pFeatureCursor.Dispose();
			}

			if (oLinkTable != null)
			{
				oLinkTable.Reset();
			}

			oLinkTable = null;

			if (oJunctionTable != null)
			{
				oJunctionTable.Reset();
			}

			oJunctionTable = null;

			if (oTableUDFHydr != null)
			{
				oTableUDFHydr.Reset();
			}

			oTableUDFHydr = null;
		}

		public void frmInterperateHydrantElevation_KeyUp(Object eventSender, KeyEventArgs eventArgs)
		{
			if (eventArgs.KeyCode == Keys.F1)
			{
				// KeyPreview is set on the form, so F1 reaches this handler even while a child
				// control has focus.
				Hx_RunHelp(Handle, 15, 5006);
			}
		}
	} // main class
} // namespace
