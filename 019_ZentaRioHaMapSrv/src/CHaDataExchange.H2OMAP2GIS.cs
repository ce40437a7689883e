/*
 * Copies hydraulic model elements from the focus map's model layer into a GIS table or feature
 * class. It inserts new GIS rows, updates matching ones, or passes deletes to H2OMAP2GISDelete.
 * H2OMAP2GIS reads its options from the exchange record, opens the geometry, info, hydraulic and
 * output XDB tables chosen by DATATYPE, and builds the paired field-mapping lists. It then walks
 * the model features one by one, running one EditOperation per feature. Each operation seeks every
 * table by element ID and calls UpdateDB2GIS, which sends each mapping entry to the matching
 * record by its prefix word. Edits are saved, the processed count goes into counts, and the
 * finally block disposes cursors and resets the progress bar and opened tables.
 */
#pragma warning disable IDE0060 // Remove unused parameter

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using static Obvebex.DataAccess.DBConst;
using Obvebex.Common.Interfaces;
using Obvebex.HaTools;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Mapping;
using RowCursor = ArcGIS.Core.Data.RowCursor;
using ZentaRio.HaServices;
using ZentaRio.HaLiveDataSrv;
using ZentaRio.HaMapSrv.Properties;
using ZentaRio.Common;

namespace ZentaRio.HaMapSrv
{
	sealed partial class CHaDataExchange : CHaDataExchangeBase, IHaDataExchange
	{
		/// <summary>
		/// Returns true only when the pass reaches SaveEditsAsync. Every early exit, such as a
		/// table that won't open or a failed mapping, returns false, and so does any exception. The
		/// delete path returns whatever H2OMAP2GISDelete returns.
		/// </summary>
		private async Task<bool> H2OMAP2GIS(string sID,
										   bool bTable, Table pTable, 
										   HnRecord oExgRec, bool bArcSDE, IList<int> counts)
		{
			bool returnValue = false;
			XDBTable oGeoTable = null;
			XDBTable oInfoTable = null;
			XDBTable oHydTable = null;
			XDBTable oVertexTable = null;
			XDBTable oOutTable = null;
			XDBTable oDMTable = null;
			XDBTable oActTable = null;
			RowCursor pFeatureCursor = null;
			RowCursor pMapFeatureCursor = null;
			RowCursor pCursor = null;
			try
			{
				returnValue = false;
				int nField;
				bool bAddNew = false;
				bool bDelete = false;
				// Optional fields count as present only when FindField returns above 0. TYPE 0
				// selects inserting and TYPE 2 selects deleting; any other value, or no TYPE
				// field, selects updating existing GIS rows.
				nField = oExgRec.FindField("TYPE", 1);
				if (nField > 0)
				{
					bAddNew = oExgRec.Item(nField).ToInt32 == 0;
					bDelete = oExgRec.Item(nField).ToInt32 == 2;
				}
				
				nField = oExgRec.FindField("FMTGUID", 1);
				bool bFormatGUID = false;
				if (nField > 0)
				{
					bFormatGUID = oExgRec.Item(nField).ToBool;
				}

				// Deletion returns before any XDB table is opened or any cursor is created, so the
				// finally block has nothing to release except the progress bar reset.
				if (bDelete)
				{
					returnValue = await H2OMAP2GISDelete(sID, bTable, pTable, oExgRec);
					return returnValue;
				}

				bool bSpatialRelate = false;
				nField = oExgRec.FindField("RELATE", 1);
				if (nField > 0)
				{
					bSpatialRelate = oExgRec.Item(nField).ToInt32 == 1;
				}
				// RELATE 1 always takes the update path. For example, TYPE 0 with RELATE 1 updates
				// GIS features found by spatial search instead of inserting new ones.
				if (bSpatialRelate)
				{
					bAddNew = false;
				}
				int nTopoType = 0;
				nField = oExgRec.FindField("TOPOTYPE", 1);
				if (nField > 0)
				{
					nTopoType = oExgRec.Item(nField).ToInt32;
				}
				double rDist = 0.0D;
				nField = oExgRec.FindField("DISTANCE", 1);
				if (nField > 0)
					rDist = oExgRec.Item(nField).ToDouble;

				// Unlike the optional fields above, DATATYPE is read without a presence check. Its
				// value picks both the model layer and the set of XDB tables below.
				nField = oExgRec.FindField("DATATYPE", 1);
				
				int nDataType = oExgRec.Item(nField).ToInt32;
				var pMap = CHaMapSrv.Instance.GetAoFocusMap();

				var pLayer = (FeatureLayer) CHaModelSrv.Instance.GetLayerByElmType(pMap, nDataType);
				var pFeatureClass = await CHaLayerSrv.GetFeatureClass(pLayer);
				int nGeoTable=0;
				int nInfoTable=0;
				int nHydTable=0;
				int nOutTable=0;
				nField = oExgRec.FindField("GEOMETRY", 1);
				bool bUpdateGeo = oExgRec.Item(nField).ToBool;
				// Each supported data type maps to four table numbers. Type 5 uses a different
				// geometry table and is the only type that also opens the vertex table. A value
				// outside 0 to 5 leaves all four numbers at 0.
				switch (nDataType)
				{
					case 0:
						nGeoTable = 51;
						nInfoTable = 35;
						nHydTable = 16;
						nOutTable = 54;
						break;
					case 1:
						nGeoTable = 51;
						nInfoTable = 101;
						nHydTable = 102;
						nOutTable = 55;
						break;
					case 2:
						nGeoTable = 51;
						nInfoTable = 85;
						nHydTable = 86;
						nOutTable = 56;
						break;
					case 3:
						nGeoTable = 51;
						nInfoTable = 74;
						nHydTable = 75;
						nOutTable = 58;
						break;
					case 4:
						nGeoTable = 51;
						nInfoTable = 106;
						nHydTable = 107;
						nOutTable = 59;
						break;
					case 5:
						nGeoTable = 40;
						nInfoTable = 63;
						nHydTable = 66;
						nOutTable = 57;
						break;
				}
				// Tables open in a fixed order, and the chain stops at the first null. Any failure
				// returns false before anything is edited.
				oGeoTable = CHaXDBSrv.Instance.OpenTableEx(nGeoTable);
				bool bOk = oGeoTable != null;
				if (bOk)
				{
					oInfoTable = CHaXDBSrv.Instance.OpenTableEx(nInfoTable);
					bOk = oInfoTable != null;
				}
				if (bOk)
				{
					oHydTable = CHaXDBSrv.Instance.OpenTableEx(nHydTable);
					bOk = oHydTable != null;
				}
				if (bOk && nDataType == 5)
				{
					oVertexTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoVertex);
					bOk = oVertexTable != null;
				}
				if (bOk)
				{
					oOutTable = CHaXDBSrv.Instance.OpenTableEx(nOutTable);
					bOk = oOutTable != null;
				}
				if(!bOk)
				{
					return returnValue;
				}

				HnRecord oGeoRec = new HnRecord();
				HnRecord oInfoRec = new HnRecord();
				HnRecord oHydRec = new HnRecord();
				HnRecord oLinkVertexRec = new HnRecord();
				HnRecord oOutRec = new HnRecord();
				var oMapList = new HnStrList();
				var oGISList = new HnStrList();
				// The two lists are filled as pairs: entry n of oMapList names the model source,
				// and entry n of oGISList names the GIS target field. A negative result aborts the
				// method.
				if (SetFieldMappingList(sID, oMapList, oGISList) < 0)
				{
					return returnValue;
				}
				FeatureClass pFeature = null;
				// pFeature is the same object as pTable, cast, and is used only when the target is
				// a feature class.
				if (!bTable)
				{
					pFeature = (FeatureClass)pTable;
				}
				string sGISIDField = "";
				nField = oExgRec.FindField("IDFIELD", 1);
				if (nField > 0)
				{
					sGISIDField = CHaStrHandle.StrTrim(oExgRec.Item(nField).Value);
				}

				Feature pMapFeature = null;
				Feature pGISFeature = null;
				nField = oExgRec.FindField("NEWID", 1);
				bool bNewID = oExgRec.Item(nField).ToBool;

				int nObjID = 0;
				int nGISFld = -1;
				int nCount = 0; 
				bool bDomain = false;
				bool bActive = false;
				string sWhere = "";
				string sFilter = "";
				bool bGISIDStr = false;
				// The feature count sets the progress range and guards all the work. With zero
				// model features nothing is edited, yet edits are still saved, 0 is added to
				// counts, and true is returned.
				nObjID = (int)pFeatureClass.GetCount();
				bool bSkipOutput = false;

				if (nObjID > 0)
				{
					CHaProgressBarSrv.Instance.InitProBar(Resources.STR_UPDATING_GIS_DATA_FROM_GARSALOR, 0, nObjID);
					// The cursor visits every feature of the model layer. Field index 2 of each
					// feature is used as the element ID for all the lookups that follow.
					pMapFeatureCursor = pFeatureClass.Search(null, false);

					nField = oExgRec.FindField("DOMAIN", 1);
					if (nField > 0)
					{
						bDomain = oExgRec.Item(nField).ToBool;
					}
					// The domain table number depends only on whether the type is 5. If that table
					// won't open, domain filtering is turned off instead of failing the run.
					if (bDomain)
					{
						oDMTable = CHaXDBSrv.Instance.OpenTableEx(nDataType == 5 ? 18 : 19);
						if (oDMTable == null)
						{
							bDomain = false;
						}
					}

					nField = oExgRec.FindField("ACTIVE", 1);
					if (nField > 0)
					{
						bActive = oExgRec.Item(nField).ToBool;
					}

					// Active-element filtering is skipped when the facility domain reports the
					// full network. A table that won't open also turns the filter off.
					if (bActive && CHaFacilityDomainSrv.Instance.IsFullNetwork())
					{
						bActive = false;
					}

					if (bActive)
					{
						oActTable = CHaXDBSrv.Instance.OpenTableEx(nDataType == 5 ? 3 : 6);
						if (oActTable == null)
						{
							bActive = false;
						}
					}

					// Insert path: a GIS row is created for each model feature first, then deleted
					// again if any lookup or mapping fails, so a rejected element leaves no row.
					if (bAddNew)
					{
						if (bTable)
						{
							// nGISFld is -1 when IDFIELD is blank or missing from the table, and
							// then no ID value is written to new rows.
							nGISFld = pTable.GetDefinition().FindField(sGISIDField);
							
							
							// Every loop advances with MoveNext and then reads Current; Current
							// becomes null after the last feature, which ends the loop.
							pMapFeatureCursor.MoveNext();
							pMapFeature = (Feature) pMapFeatureCursor.Current;
							while (pMapFeature != null)
							{
								var sElmID = Convert.ToString(pMapFeature[2]);

								// insert a new H2O INFO row into GIS
								// create a new edit operation
								var createOper = new EditOperation();
								// The callback runs when Execute is called below, before the loop
								// advances, so sElmID still holds this iteration's ID. It writes
								// to the shared bOk and record buffers of the enclosing method.
								createOper.Callback(context =>
								{
									// create a row buffer
									using (RowBuffer rowBuffer = pTable.CreateRowBuffer())
									{
										// create the row using the buffer and ensuingly add it to its belonging table
										using (Row row = pTable.CreateRow(rowBuffer))
										{
											context.Invalidate(row);

											// Domain, active, geometry, info and hydraulic lookups
											// must all find the ID. A missing output record only
											// sets bSkipOutput, so output fields are left unset
											// instead of the row being rejected.
											bOk = true;
											if (bDomain)
											{
												bOk = oDMTable.RecSeek(sElmID, 1);
											}
											if (bActive)
											{
												if (bOk)
												{
													bOk = oActTable.RecSeek(sElmID, 1);
												}
											}
											if (bOk)
											{
												bOk = oGeoTable.SeekRecord(sElmID, oGeoRec);
											}
											if (bOk)
											{
												bOk = oInfoTable.SeekRecord(sElmID, oInfoRec);
											}
											if (bOk)
											{
												bOk = oHydTable.SeekRecord(sElmID, oHydRec);
											}
											if (bOk)
											{
												bSkipOutput = !oOutTable.SeekRecord(sElmID, oOutRec);
											}


											if (bOk)
											{
												bOk = UpdateDB2GIS(sElmID, true, row, oMapList, oGISList, oGeoTable, oInfoTable, oHydTable, oOutTable, oGeoRec, oInfoRec, oHydRec, oOutRec, bSkipOutput);
											}
											if (bOk)
											{
												if (nGISFld >= 0)
												{
													// With FMTGUID set, the ID is written as
													// Convert2GUID returns it; otherwise the raw element
													// ID string is written.
													row[nGISFld] = bFormatGUID ? Convert2GUID(sElmID) : sElmID;
												}
												row.Store();
											}
											else
											{
												row.Delete();
											}
											context.Invalidate(row);
										}
									}
								}, pTable);

								createOper.Execute();

								pMapFeatureCursor.MoveNext();
								pMapFeature = (Feature)pMapFeatureCursor.Current;
								nCount++;
								CHaProgressBarSrv.Instance.StepProBar(nCount);
							}
						}
						else
						{
							// Whether the ID field is a string decides whether the duplicate-check
							// filter quotes the ID.
							nGISFld = pFeature.GetDefinition().FindField(sGISIDField);
							if (nGISFld >= 0)
							{
								bGISIDStr = pFeature.GetDefinition().GetFields()[nGISFld].FieldType == FieldType.String;
							}
							pMapFeatureCursor.MoveNext();
							pMapFeature = (Feature) pMapFeatureCursor.Current;
							while (pMapFeature != null)
							{
								// insert a new H2O feature into GIS
								// create a new edit operation
								var createOper = new EditOperation();
								createOper.Callback(context =>
									{
										// create a row buffer
										using (RowBuffer rowBuffer = pFeature.CreateRowBuffer())
										{
											// create the row using the buffer and ensuingly add it to its belonging feature class
											using (Feature feature = pFeature.CreateRow(rowBuffer))
											{
												context.Invalidate(feature);

												var sElmIDi = Convert.ToString(pMapFeature[2]);
												string sGISIDi = bFormatGUID ? Convert2GUID(sElmIDi) : sElmIDi;

												bOk = true;

												// get ID status
												if (bDomain)
												{
													bOk = oDMTable.RecSeek(sElmIDi, 1);
												}
												if (bActive)
												{
													if (bOk)
													{
														bOk = oActTable.RecSeek(sElmIDi, 1);
													}
												}
												if (bOk)
												{
													// check that there are no id duplications
													if (bGISIDStr)
													{
														// Single quotes are doubled to keep the SQL literal
														// intact. For example, field FACID with ID O'Brien
														// gives FACID='O''Brien', and a numeric field with
														// ID 42 gives FACID=42.
														sFilter = sGISIDField + "='" + sGISIDi?.Replace("'", "''") + "'";
													}
													else
													{
														sFilter = sGISIDField + "=" + sGISIDi;
													}
													// If a GIS feature already carries this ID, the
													// insert is refused and the new feature is deleted
													// below.
													bool bExist = CHaMapSelection.FeatureExisting(pFeature, sFilter);
													bOk = !bExist;
												}

												if (bOk)
												{
													bOk = oGeoTable.SeekRecord(sElmIDi, oGeoRec);
												}
												if (bOk)
												{
													bOk = oInfoTable.SeekRecord(sElmIDi, oInfoRec);
												}
												if (bOk)
												{
													bOk = oHydTable.SeekRecord(sElmIDi, oHydRec);
												}
												if (bOk)
												{
													bSkipOutput = !oOutTable.SeekRecord(sElmIDi, oOutRec);
												}

												if (bOk)
												{
													// store updated data values for the row
													bOk = UpdateDB2GIS(sElmIDi, false, feature, oMapList, oGISList, oGeoTable, oInfoTable, oHydTable, oOutTable, oGeoRec, oInfoRec, oHydRec, oOutRec, bSkipOutput);
												}
												if (bOk)
												{
													// Inserted features always take the model geometry;
													// the GEOMETRY flag applies only on the update path.
													feature.SetShape(pMapFeature.GetShape());
													// and set the gis id
													if (nGISFld >= 0)
													{
														feature[nGISFld] = sGISIDi;
													}
													feature.Store();
												}
												else
												{
													feature.Delete();
												}
												context.Invalidate(feature);
											}
										}
									}, pFeature);

								// execute the operation
								createOper.Execute();

								pMapFeatureCursor.MoveNext();
								pMapFeature = (Feature)pMapFeatureCursor.Current;
								nCount++;
								CHaProgressBarSrv.Instance.StepProBar(nCount);
							}
						}
					}
					else
					{
						// FILTER is extra SQL joined with "and". For example, ID 42 with FILTER
						// STATUS=1 gives FACID=42 and STATUS=1.
						nField = oExgRec.FindField("FILTER", 1);
						if (nField > 0)
						{
							sWhere = CHaStrHandle.StrTrim(oExgRec.Item(nField).Value);
						}

						if (bTable)
						{
							nGISFld = pTable.GetDefinition().FindField(sGISIDField);
							if (nGISFld >= 0)
							{
								bGISIDStr = pTable.GetDefinition().GetFields()[nGISFld].FieldType == FieldType.String;
							}
							pMapFeatureCursor.MoveNext();
							pMapFeature = (Feature)pMapFeatureCursor.Current;
							while (pMapFeature != null)
							{
								string sElmID = Convert.ToString(pMapFeature[2]);
								string sGISID = bFormatGUID ? Convert2GUID(sElmID) : sElmID;
								if (bGISIDStr)
								{
									sFilter = sGISIDField + "='" + sGISID?.Replace("'", "''") + "'";
								}
								else
								{
									sFilter = sGISIDField + "=" + sGISID;
								}
								if (sWhere.Length > 0)
								{
									sFilter = sFilter + " and " + sWhere;
								}

								// prepare an edit operation
								var editOperation = new EditOperation();
								editOperation.Callback(context =>
								{
									// find the matching row, assumed only one,
									// and update its properties
									QueryFilter qFilter = new QueryFilter
									{
										WhereClause = sFilter
									};
									// Only the first row the filter returns is updated. If no row
									// matches, nothing changes for this element.
									using (RowCursor cursor = pTable.Search(qFilter, false))
									{
										if (cursor != null)
										{
											cursor.MoveNext();
											using (Row row = cursor.Current)
											{
												if (row != null)
												{
													context.Invalidate(row);

													// update row with new values
													bOk = true;
													{
														if (bDomain)
														{
															bOk = oDMTable.RecSeek(sElmID, 1);
														}
														if (bOk)
														{
															bOk = oGeoTable.SeekRecord(sElmID, oGeoRec);
														}
														if (bOk)
														{
															bOk = oInfoTable.SeekRecord(sElmID, oInfoRec);
														}
														if (bOk)
														{
															bOk = oHydTable.SeekRecord(sElmID, oHydRec);
														}
														if (bOk)
														{
															bSkipOutput = !oOutTable.SeekRecord(sElmID, oOutRec);
														}
														if (bOk)
														{
															bOk = UpdateDB2GIS(sElmID, true, row, oMapList, oGISList, oGeoTable, oInfoTable, oHydTable, oOutTable, oGeoRec, oInfoRec, oHydRec, oOutRec, bSkipOutput);
														}
														// If any lookup or the mapping fails, the row is
														// left unstored and keeps its old values.
														if (bOk)
														{
															row.Store();
														}
													}
													context.Invalidate(row);
												}
												return;
											}
										}
									}
								}, pTable);
								editOperation.Execute();
								pMapFeatureCursor.MoveNext();
								pMapFeature = (Feature)pMapFeatureCursor.Current;
								nCount++;
								CHaProgressBarSrv.Instance.StepProBar(nCount);
							}

						}

						else // in GIS feature class case
						{
							// With spatial matching, nGISFld stays -1, so matched features never
							// get their ID field overwritten.
							if (!bSpatialRelate)
							{
								nGISFld = pFeature.GetDefinition().FindField(sGISIDField);
								if (nGISFld >= 0)
								{
									bGISIDStr = pFeature.GetDefinition().GetFields()[nGISFld].FieldType == FieldType.String;
								}
							}
							else
							{
								nGISFld = -1;
							}
							pMapFeatureCursor.MoveNext();
							pMapFeature = (Feature)pMapFeatureCursor.Current;
							while (pMapFeature != null)
							{
								var sElmIDi = Convert.ToString(pMapFeature[2]);
								var sGISIDi = bFormatGUID ? Convert2GUID(sElmIDi) : sElmIDi;
								bOk = true;
								if (bDomain)
								{
									bOk = oDMTable.RecSeek(sElmIDi, 1);
								}

								if (bOk)
								{
									if (bSpatialRelate)
									{
										// The GIS cursor is built before the edit operation, from
										// the model shape, TOPOTYPE, DISTANCE and FILTER, and the
										// callback then consumes it.
										pFeatureCursor = await GetSpatialTopologyRcs(pFeature, pMapFeature.GetShape(), nTopoType, rDist, sWhere, true);
									}
									else
									{
										if (bGISIDStr)
										{
											sFilter = sGISIDField + "='" + sGISIDi?.Replace("'", "''") + "'";
										}
										else
										{
											sFilter = sGISIDField + "=" + sGISIDi;
										}
										if (sWhere.Length > 0)
										{
											sFilter = sFilter + " and " + sWhere;
										}
										pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeature, sFilter);
									}
									EditOperation editOperation = new EditOperation();
									editOperation.Callback(context =>
									{

										if (pFeatureCursor != null)
										{
											pFeatureCursor.MoveNext();
											pGISFeature = (Feature)pFeatureCursor.Current;
											if (pGISFeature != null)
											{
												// Lookups run once per model element, and their
												// records are reused for every GIS feature matched.
												// bOk is shared, so once UpdateDB2GIS fails for one
												// match, the later matches are also left unstored.
												// For example, with matches A, B and C, a failure on
												// B leaves B and C unchanged.
												if (bOk)
												{
													bOk = oGeoTable.SeekRecord(sElmIDi, oGeoRec);
												}
												if (bOk)
												{
													bOk = oInfoTable.SeekRecord(sElmIDi, oInfoRec);
												}
												if (bOk)
												{
													bOk = oHydTable.SeekRecord(sElmIDi, oHydRec);
												}
												if (bOk)
												{
													bSkipOutput = !oOutTable.SeekRecord(sElmIDi, oOutRec);
												}
												while (pGISFeature != null)
												{
													context.Invalidate(pGISFeature);

													if (bOk)
													{
														bOk = UpdateDB2GIS(sElmIDi, false, pGISFeature, oMapList, oGISList, oGeoTable, oInfoTable, oHydTable, oOutTable, oGeoRec, oInfoRec, oHydRec, oOutRec, bSkipOutput);
													}
													if (bOk)
													{
														// A matched feature's geometry is replaced only when
														// the GEOMETRY flag is set.
														if (bUpdateGeo)
														{
															pGISFeature.SetShape(pMapFeature.GetShape());
														}
														if (nGISFld >= 0)
														{
															pGISFeature[nGISFld] = sGISIDi;
														}
														pGISFeature.Store();
													}

													context.Invalidate(pGISFeature);

													pFeatureCursor.MoveNext();
													pGISFeature = (Feature)pFeatureCursor.Current;
												}
												// The cursor is disposed and nulled here after its
												// matches are walked, so the finally block doesn't
												// dispose it a second time.
												if (pFeatureCursor != null)
												{
													pFeatureCursor.Dispose();
												}
												pFeatureCursor = null;
											}
										}
										return;
									}, pFeature);

									// A failed edit operation is only written to the console, and
									// the loop goes on to the next model feature.
									if (!editOperation.Execute())
									{
										Console.WriteLine(editOperation.ErrorMessage);
									}
								}
								pMapFeatureCursor.MoveNext();
								pMapFeature = (Feature)pMapFeatureCursor.Current;

								nCount++;
								CHaProgressBarSrv.Instance.StepProBar(nCount);
							}
						}
					}
				}
				// pFeature is pTable cast, so in the feature-class case the caller's table object
				// is disposed here.
				if (pMapFeature != null)
				{
					pMapFeature.Dispose();
				}
				pMapFeature = null;

				if (pFeature != null)
				{
					pFeature.Dispose();
				}
				pFeature = null;

				// The saved count is the number of model features visited, not the number of GIS
				// rows stored, inserted or changed.
				await Project.Current.SaveEditsAsync();
				counts.Add(nCount);
				returnValue = true;
			}
			catch (Exception ex)
			{
				// The exception text is reported with a resource prefix, and returnValue stays
				// false.
				CMsgSrv.SysMsg(Resources.STR_UPDATE_GARSALOR_TO_GIS + ex.ToString(), CHaMsgInfo.MsgType.CHaErr, CHaMsgInfo.MsgPlace.CHaFacUpdate);
			}
			finally
			{
				pMapFeatureCursor?.Dispose();
				pMapFeatureCursor = null;

				pFeatureCursor?.Dispose();
				pFeatureCursor = null;

				pCursor?.Dispose();
				pCursor = null;

				CHaProgressBarSrv.Instance.ResetProBar();
				oGeoTable?.Reset();
				oGeoTable = null;
				oInfoTable?.Reset();
				oInfoTable = null;
				oHydTable?.Reset();
				oHydTable = null;
				oVertexTable?.Reset();
				oVertexTable = null;
				oOutTable?.Reset();
				oOutTable = null;

				oDMTable?.Reset();
				oDMTable = null;
			}
			return returnValue;
		}
		
		/// <summary>
		/// Returns true only when Store completes. The exception itself is discarded; any message
		/// comes from the Visual Basic Err object instead.
		/// </summary>
		private bool UpdateGISFeature(RowCursor pFeatureCursor,
									 Feature pFeature)
		{
			bool b = false;
			try
			{
				b = false;
				pFeature.Store();
				b = true;
			}
			catch
			{
			}
			if (Information.Err().Number != 0)
			{
				CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.CHaErr, CHaMsgInfo.MsgPlace.CHaFacUpdate);
			}
			return b;
		}


		/// <summary>
		/// Walks the mapping pairs, choosing a source record by the uppercased text before the
		/// first "-" and a source field from the text after the first "&gt;". Each mapped value is
		/// written to the GIS field with the same list position. For example, an entry starting
		/// with "Pipe-" reads from the info record, and one starting with "PipeHyd-" reads from the
		/// hydraulic record.
		/// </summary>
		private bool UpdateDB2GIS(string sID,
								 bool bTable, Row pRow,
								 Obvebex.Common.HnStrList oMapList, Obvebex.Common.HnStrList oGISList,
								 XDBTable oGeoTable, XDBTable oInfoTable, XDBTable oHydTable, XDBTable oOutTable,
								 HnRecord oGeoRec, HnRecord oInfoRec, HnRecord oHydRec, HnRecord oOutRec,
								 bool bSkipOutput)
		{

			bool b = false;
			int nField;
			string sFirstWord, sMapFld, sGISFld;
			var pStrHand = new CHaStrHandle();
			try
			{
				b = false;
				
				int nLen = oMapList.Count;
				
				if (nLen > 0)
				{
					// Lists are 1-based here, so positions run from 1 through Count, and oGISList
					// must hold at least as many entries as oMapList.
					for (nField = 1; nField <= nLen; nField++)
					{
						string sField = oMapList.Item(nField).Str;
						sFirstWord = Strings.UCase(pStrHand.GetFirstToken(sField, "-"));
						sMapFld = pStrHand.AfterFirstToken(sField, ">");
						sGISFld = oGISList.Item(nField).Str;

						if (sFirstWord == "LINK" || sFirstWord == "NODE")
						{
							SetMoFieldValue(pRow, bTable, oGeoRec, sMapFld, sGISFld);
						}
						else if (sFirstWord == "JUNCTION" || sFirstWord == "TANK" || sFirstWord == "RES" ||
								 sFirstWord == "PIPE" || sFirstWord == "PUMP" || sFirstWord == "VALVE")
						{
							SetMoFieldValue(pRow, bTable, oInfoRec, sMapFld, sGISFld);
						}
						else if (sFirstWord == "DEMAND" || sFirstWord == "TANKHYD" || sFirstWord == "RESHYD" ||
								 sFirstWord == "PIPEHYD" || sFirstWord == "PUMPHYD" || sFirstWord == "VALVEHYD")
						{
							SetMoFieldValue(pRow, bTable, oHydRec, sMapFld, sGISFld);
						}
						else if (!bSkipOutput)
						{
							if (sFirstWord == "JCTOUT" || sFirstWord == "TANKOUT" || sFirstWord == "RESOUT" ||
								sFirstWord == "PIPEOUT" || sFirstWord == "PUMPOUT" || sFirstWord == "VALVEOUT")
							{
								SetMoFieldValue(pRow, bTable, oOutRec, sMapFld, sGISFld);
							}
						}
					}
				}
				// Returns true even when the list is empty. An exception from SetMoFieldValue
				// returns false, which makes callers delete a newly inserted row or leave an
				// existing one unstored.
				b = true;
				return b;

			}
			catch
			{
			}
			return b;
		}
	}
}
