/*
 * Static helpers behind the allocator commands, built around the allocator info that GetAllocInfo
 * fetches from the registered "Allocator Service". Most commands return early when that info is
 * missing, and several also return while the map selection service is active. Otherwise they open
 * a dialog and mark the info dirty. The active polygon layer's path comes from frmControls, and
 * its junction and usage field names are looked up by scanning the polygon registration table.
 * Other helpers blank or total the demand fields of demand table records, run geometry operations,
 * and add, find or delete shapefiles and fields. Feature edits run inside QueuedTask.Run and store
 * each feature as they go.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Forms;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Threading.Tasks;

using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.Common.ProUI;

using Obvebex.HaSrvReg;
using static Obvebex.HaSrvReg.CHaBase;

using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;

using Obvebex.HaTools;
using Obvebex.DataAccess;
using static Obvebex.DataAccess.DBConst;

using static Obvebex.Common.GlobalEnum;
using static Obvebex.Common.CHaMsgInfo;
using static Obvebex.Common.MapConst;
using static Obvebex.Common.Core.CMsgSrv;
using static Obvebex.Common.Core.CHaProgressBarSrv;
using static Obvebex.Common.Core.CHaCommonMapUtl;
using NorvaTix.HaAllocSrv.Properties;
using Microsoft.VisualBasic;

namespace NorvaTix.HaAllocSrv
{
	public class mdlHaAllocSrv
	{
		public static bool m_bEligible;

		public const string SHAPE_FIELD_TITLE_JNTFLDID = "HX_JNTID";

		public const string SHAPE_FIELD_TITLE_USAGE = "HX_USAGE";

		public const string SHAPE_FIELD_TITLE_DESCRIPT = "DESCRIPT";

		public const string SHAPE_FIELD_TITLE_WD = "HX_WD";

		public const string SHAPE_FIELD_TITLE_BUILDOUT = "HX_BLDOUT";

		public const string METER_FIELD_TITLE_DEMAND = "HX_DMD";

		public const string METER_FIELD_TITLE_USAGE = "HX_USAGE";

		public const string METER_FIELD_TITLE_JUNCTION = "HX_JNT";

		public const string METER_FIELD_TITLE_PIPE = "HX_PIPE";

		private const int HKEY_CURRENT_USER = -2147483647;

		private const int HKEY_LOCAL_MACHINE = -2147483646;

		private const int KEY_READ = 131097;

		private const short REG_SZ = 1;

		/// <summary>
		/// Asks the service manager for the service by its display name and casts the result; a
		/// null from the manager passes through the cast as null, which GetAllocInfo checks.
		/// </summary>
		public static CHaAllocSrv GetAllocSrv()
		{
			return (CHaAllocSrv)CHaSrvMgr.Instance.GetSrv("Allocator Service");
		}

		/// <summary>
		/// Returns null when no allocator service is registered, so every command that calls this
		/// treats null as "nothing to do".
		/// </summary>
		public static CHaAllocInfo GetAllocInfo()
		{
			CHaAllocInfo oAllocInfo = null;
			CHaAllocSrv allocSrv = GetAllocSrv();
			if (allocSrv != null)
			{
				oAllocInfo = allocSrv.GetAllocInfo();
			}
			return oAllocInfo;
		}

		/// <summary>
		/// Makes sure the polygon registration and land-use coefficient DBF tables exist in the
		/// project database folder, creating only the ones that are missing. Returns true only when
		/// both files exist after the attempt, so a failed creation shows up as false rather than
		/// as an exception.
		/// </summary>
		public static bool UpgradeDB()
		{
			CHaWinAPI oApi = new CHaWinAPI();
			HnTableInfo oTableInfo = CHaXDBSrv.Instance.TableInfo(GlobalEnum.TableInfo.TableInfoPolyReg);
			HnTableInfo oTableInfo2 = CHaXDBSrv.Instance.TableInfo(GlobalEnum.TableInfo.TableInfoLUCoeff);
			string sFolder = CHaPrjSrv.GetPrjDBPath();
			if (!oApi.FileExists(sFolder + "\\" + oTableInfo.m_sName + ".dbf"))
			{
				CHaXDBSrv.Instance.CreateDBFTable(oTableInfo, sFolder);
			}
			if (!oApi.FileExists(sFolder + "\\" + oTableInfo2.m_sName + ".dbf"))
			{
				CHaXDBSrv.Instance.CreateDBFTable(oTableInfo2, sFolder);
			}
			return oApi.FileExists(sFolder + "\\" + oTableInfo.m_sName + ".dbf") && oApi.FileExists(sFolder + "\\" + oTableInfo2.m_sName + ".dbf");
		}

		// Without bEnumPrefix given, a tag carries its type number ("1: Secondary"), as the registration list shows it and reads it back on save.
		public static string GetPolygonLayerTypeTag(int nType, int charcode, bool bEnumPrefix = true)
		{
			// An nType of -1 walks every enum value from ePrimaryPoly up to eIntersectionPoly; any
			// other value makes the loop run once for that single type. For example, with nType
			// -1, bEnumPrefix false and charcode 44 (a comma), a range holding just the three
			// named values yields "Primary,Secondary,Intersected".
			string sTags = "";
			string sTag = "";
			for (PolygonLayerType nVal = ((nType != -1) ? ((PolygonLayerType)nType) : PolygonLayerType.ePrimaryPoly); nVal <= ((nType != -1) ? ((PolygonLayerType)nType) : PolygonLayerType.eIntersectionPoly); nVal = (PolygonLayerType)((int)nVal + 1))
			{
				switch (nVal)
				{
				case PolygonLayerType.ePrimaryPoly:
					sTag = "Primary";
					break;
				case PolygonLayerType.eSecondaryPoly:
					sTag = "Secondary";
					break;
				case PolygonLayerType.eIntersectionPoly:
					sTag = "Intersected";
					break;
				}
				if (bEnumPrefix)
				{
					sTag = ((int)nVal).ToString() + ": " + sTag;
				}
				// The separator character is put in front of every tag except the first one in the
				// range, so a single type never gets a separator.
				if (nVal > ((nType != -1) ? ((PolygonLayerType)nType) : PolygonLayerType.ePrimaryPoly))
				{
					char c = Strings.Chr(charcode);
					sTag = c + sTag;
				}
				sTags += sTag;
			}
			return sTags;
		}

		/// <summary>
		/// Opens the polygon registration dialog, seeded with the current active polygon layer, and
		/// afterwards hands whatever layer the dialog left selected back to frmControls. Any
		/// exception is only written to the trace output.
		/// </summary>
		public static async Task RegPolyLyr()
		{
			try
			{
				CHaAllocInfo oAllocInfo = GetAllocInfo();
				if (oAllocInfo == null)
				{
					return;
				}
				frmAddOnRegPolygon frm = new frmAddOnRegPolygon();
				frm.m_sActiveLyr = frmControls.Default.GetActivePolyLyr();
				// Init decides whether the dialog can be shown at all; the help file is set only
				// after Init succeeds.
				if (!await frm.Init())
				{
					return;
				}
				frm.m_sHelpFile = oAllocInfo.m_sHelpFile;
				frm.ShowDialog();
				string sName = frm.m_sActiveLyr;
				// An empty name is replaced by a single space before it is passed to
				// ResetActivePolyLyr.
				if (sName.Length < 1)
				{
					sName = " ";
				}
				await frmControls.Default.ResetActivePolyLyr(sName, true);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Refuses to run while the selection service is active. m_bDirty is set once the dialog
		/// has been shown, whatever the user did in it.
		/// </summary>
		public static async Task Allocate()
		{
			try
			{
				CHaAllocInfo oAllocInfo = GetAllocInfo();
				if (oAllocInfo == null || CHaMapBaseSrv.Instance.SelectSrvActive())
				{
					return;
				}
				frmAddOnAllocate frm = new frmAddOnAllocate();
				frm.m_sActiveLyr = frmControls.Default.GetActivePolyLyr();
				if (await frm.Init(oAllocInfo))
				{
					frm.ShowDialog();
					oAllocInfo.m_bDirty = true;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Shows the allocator options dialog only when Init accepts the current allocator info;
		/// unlike the other commands, it does not mark the info dirty.
		/// </summary>
		public static void AllocOption()
		{
			CHaAllocInfo oAllocInfo = GetAllocInfo();
			if (oAllocInfo != null)
			{
				frmAddAllocatorOptions frm = new frmAddAllocatorOptions();
				if (frm.Init(oAllocInfo))
				{
					frm.ShowDialog();
				}
			}
		}

		/// <summary>
		/// The dialog is owned by the attribute browser form. m_bDirty is set even when Init fails,
		/// as long as allocator info exists and no selection is active.
		/// </summary>
		public static async Task CalculateWaterDuty()
		{
			CHaAllocInfo oAllocInfo = GetAllocInfo();
			if (oAllocInfo != null && !CHaMapBaseSrv.Instance.SelectSrvActive())
			{
				frmAddonAllocatorWaterDuty frm = new frmAddonAllocatorWaterDuty();
				if (await frm.Init(oAllocInfo))
				{
					frm.ShowDialog((IWin32Window)CHaMapSrv.Instance.GetAttrBrowserForm());
				}
				oAllocInfo.m_bDirty = true;
			}
		}

		/// <summary>
		/// Runs on the ArcGIS Pro worker thread. It first clears the table-of-contents selection
		/// and then selects only the active polygon layer. When there is no active layer or it is
		/// not in the map, the selection is simply left empty.
		/// </summary>
		public static Task EditPolyAttr()
		{
			return QueuedTask.Run(async delegate
			{
				MapView.Active.ClearTOCSelection();
				string sActivePolyFile = frmControls.Default.GetActivePolyLyr();
				if (sActivePolyFile.Length >= 1)
				{
					// The third argument 4 is the same shape code passed for the active polygon
					// layer everywhere in this class.
					int nMapIndex2 = await Obvebex.Common.Core.CHaLayerSrv.GetLayerPathMapIndexEx(MapView.Active.Map, sActivePolyFile, 4);
					if (nMapIndex2 >= 0)
					{
						Layer polyLayer = MapView.Active.Map.Layers[nMapIndex2];
						List<Layer> layerList = new List<Layer>();
						layerList.Add(polyLayer);
						MapView.Active.SelectLayers(layerList);
					}
				}
			});
		}

		/// <summary>
		/// Asks for a CSV or text meter data file and opens the meter creation dialog on it.
		/// Cancelling the file prompt leaves sFile empty, so nothing else happens.
		/// </summary>
		public static void CreateMeterLayer()
		{
			CHaAllocInfo oAllocInfo = GetAllocInfo();
			if (oAllocInfo == null || CHaMapBaseSrv.Instance.SelectSrvActive())
			{
				return;
			}
			string sFile = "";
			string sFilename = "";
			if (HxDll.Hx_UtilAskFilename(1, ref sFilename, Resources.STR_SELECT_DESIRED_METER_DATA_FILE, "csv", "CSV File (*.csv)|*.csv|Text File (*.txt)|*.txt|All File (*.*)|*.*|", 1, IntPtr.Zero))
			{
				sFile = sFilename;
			}
			if (sFile.Length > 0)
			{
				frmCreateMeters frm = new frmCreateMeters();
				frm.m_sFile = sFile;
				if (frm.Init())
				{
					frm.m_sHelpFile = oAllocInfo.m_sHelpFile;
					frm.ShowDialog((IWin32Window)CHaMapSrv.Instance.GetAttrBrowserForm());
				}
			}
		}

		/// <summary>
		/// Returns null when the map is null, no active polygon layer is set, or its path is not
		/// found in the map. The cast to FeatureLayer throws if the layer at that index is another
		/// kind of layer.
		/// </summary>
		public static async Task<FeatureLayer> GetActivePolyLayerEx(Map pMap)
		{
			FeatureLayer pPolyLyr = null;
			if (pMap == null)
			{
				return pPolyLyr;
			}
			string sActivePolyFile = frmControls.Default.GetActivePolyLyr();
			if (sActivePolyFile.Length < 1)
			{
				return pPolyLyr;
			}
			int nMapIndex2 = await Obvebex.Common.Core.CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sActivePolyFile, 4);
			if (nMapIndex2 < 0)
			{
				return pPolyLyr;
			}
			pPolyLyr = (FeatureLayer)pMap.Layers[nMapIndex2];
			return pPolyLyr;
		}

		/// <summary>
		/// Same lookup against the focus map from the map service; a missing focus map gives null.
		/// </summary>
		public static async Task<FeatureLayer> GetActivePolyLayer()
		{
			FeatureLayer pPolyLyr = null;
			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return pPolyLyr;
			}
			pPolyLyr = await GetActivePolyLayerEx(pMap);
			return pPolyLyr;
		}

		/// <summary>
		/// Copies the junction field values of every feature in the active polygon layer into the
		/// demand node table, then refreshes the facility domain. It needs a junction field name in
		/// the allocator info and the active polygon layer present in the map.
		/// </summary>
		public static async Task AddDmdNode2Domain()
		{
			CHaAllocInfo oAllocInfo = GetAllocInfo();
			if (oAllocInfo == null || oAllocInfo.m_sJunctionField.Length < 1)
			{
				return;
			}
			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return;
			}
			int nMapIndex = await Obvebex.Common.Core.CHaLayerSrv.GetLayerPathMapIndexEx(pMap, frmControls.Default.GetActivePolyLyr(), 4);
			if (nMapIndex < 0)
			{
				return;
			}
			await QueuedTask.Run(async delegate
			{
				FeatureClass pFeatureClass = await Obvebex.Common.Core.CHaLayerSrv.GetFeatureClass((FeatureLayer)pMap.Layers[nMapIndex]);
				// A field that FindField cannot locate returns a negative index, which fails the
				// test below, so the copy is skipped without any message.
				int nListFldIndex = pFeatureClass.GetDefinition().FindField(oAllocInfo.m_sJunctionField);
				if (nListFldIndex > 0)
				{
					// A null filter with recycling off reads all rows, each as its own object.
					RowCursor pFeatCur = pFeatureClass.Search(null, false);
					try
					{
						// bResetFile false and bFillType true are passed through unchanged; the
						// domain refresh, which also redraws the map, runs only when the copy
						// reports success.
						if (await Obvebex.Common.Core.CHaMapSelection.FCursor2CBTable(pFeatCur, CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoDMNode), bResetFile: false, bFillType: true, 1, nListFldIndex))
						{
							await Obvebex.Common.Core.CHaFacilityDomainSrv.Instance.RefreshDomain(bRefreshMap: true);
						}
					}
					finally
					{
						((IDisposable)pFeatCur)?.Dispose();
					}
				}
			});
		}

		/// <summary>
		/// Fills the active polygon layer's registered junction field with the MOID of the
		/// junctions that lie inside each polygon. Junction features come from the model's base
		/// junction layer, and edits are saved once after all polygons are done.
		/// </summary>
		public static async Task AutoAssignJunction()
		{
			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return;
			}
			FeatureLayer pPolyLyr = await GetActivePolyLayer();
			if (pPolyLyr == null)
			{
				return;
			}
			CHaAllocInfo oAllocInfo = GetAllocInfo();
			if (oAllocInfo == null)
			{
				return;
			}
			string sJntFld = "";
			sJntFld = GetActiveRegPolyJntFld();
			// An empty registered field name skips both the edit and the completion message. A
			// name that is not found in the feature class still shows the message, even though
			// nothing was written.
			if (sJntFld.Length >= 1)
			{
				await QueuedTask.Run(async delegate
				{
					FeatureClass pPolyFeatCls = pPolyLyr.GetFeatureClass();
					int nJctFldIndex = pPolyFeatCls.GetDefinition().FindField(sJntFld);
					if (nJctFldIndex > 0)
					{
						FeatureClass pJntFeatCls = await Obvebex.Common.Core.CHaLayerSrv.GetFeatureClass((FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBaseJctElm));
						RowCursor pPolyFeatCur = pPolyFeatCls.Search(null, false);
						try
						{
							while (pPolyFeatCur.MoveNext())
							{
								Feature pPolyFeat = pPolyFeatCur.Current as Feature;
								try
								{
									if (pPolyFeat != null)
									{
										// Finds the junction features that the polygon's shape
										// contains.
										RowCursor pRowCursor = await Obvebex.Common.Core.CHaMapSelection.SpatialSearchFeaturesEx(pJntFeatCls, pPolyFeat.GetShape(), SpatialRelationship.Contains, false, "", false, 3);
										try
										{
											while (pRowCursor.MoveNext())
											{
												Feature pJntFeat = pRowCursor.Current as Feature;
												try
												{
													string sID = (string)pJntFeat["MOID"];
													// Without overwrite, a polygon keeps any value it
													// already has. Once the first contained junction has
													// been written, the later ones hit the non-empty
													// check, so the first junction returned wins. With
													// overwrite, each junction is written in turn and
													// the last one stays. For a polygon with an empty
													// field that contains J1 then J2, the result is J1
													// without overwrite and J2 with it.
													if (!oAllocInfo.m_bOverwriteJnt)
													{
														if (((pPolyFeat[nJctFldIndex] as string) ?? "").Length >= 1)
														{
															continue;
														}
														pPolyFeat[nJctFldIndex] = sID;
														pPolyFeat.Store();
													}
													else
													{
														pPolyFeat[nJctFldIndex] = sID;
														pPolyFeat.Store();
													}
												}
												finally
												{
													if (pJntFeat != null)
													{
														((IDisposable)pJntFeat).Dispose();
													}
												}
											}
										}
										finally
										{
											if (pRowCursor != null)
											{
												((IDisposable)pRowCursor).Dispose();
											}
										}
									}
								}
								finally
								{
									if (pPolyFeat != null)
									{
										((IDisposable)pPolyFeat).Dispose();
									}
								}
							}
						}
						finally
						{
							if (pPolyFeatCur != null)
							{
								((IDisposable)pPolyFeatCur).Dispose();
							}
						}
						// Commits the stored feature edits of the whole run to the project in one
						// call.
						await Project.Current.SaveEditsAsync();
					}
				});
				CMsgSrv.SysMsg(Resources.STR_ASSIGN_JUNCTION_COMPLETE, MsgType.eInformation, MsgPlace.eLogListAndMsgBox, MsgBoxStyle.ApplicationModal);
			}
		}

		/// <summary>
		/// Interactive two-step assignment: the user picks one junction, then selects polygons on
		/// the active polygon layer, and the junction ID is written into the registered junction
		/// field of every selected polygon.
		/// </summary>
		public static async Task AssignPolygon()
		{
			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return;
			}
			string sPolyFile = frmControls.Default.GetActivePolyLyr();
			if (sPolyFile.Length < 1)
			{
				CMsgSrv.SysMsg("Please specify an active polygon layer", MsgType.eError, MsgPlace.eLogListAndMsgBox, MsgBoxStyle.ApplicationModal);
				return;
			}
			string sJntFldID = "";
			sJntFldID = GetActiveRegPolyJntFld();

			if (sJntFldID.Length < 1)
			{
				CMsgSrv.SysMsg("Please specify an active layer that contains junction id", MsgType.eError, MsgPlace.eLogListAndMsgBox, MsgBoxStyle.ApplicationModal);
				return;
			}
			CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_DESIRED_JUNCTION1, MsgType.eWarning, MsgPlace.eLogListAndMsgBox, MsgBoxStyle.ApplicationModal);
			// Interactive hot selection of a single junction; an empty ID means the user gave up,
			// so the command ends.
			string sJntID = CHaMapSelection.GetHotSelectID(1, IntPtr.Zero, true);
			if (sJntID.Length < 1)
			{
				return;
			}
			CMsgSrv.SysMsg("Junction '" + sJntID + Resources.STR_HAS_BEEN_SELECTED, MsgType.eWarning, MsgPlace.eLogListAndMsgBox, MsgBoxStyle.ApplicationModal);
			CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_DESIRED_POLYGON + sJntID + "'.", MsgType.eWarning, MsgPlace.eLogListAndMsgBox, MsgBoxStyle.ApplicationModal);
			int nMapIndex = -1;
			// Matches the layer name to the file name without extension, ignoring case. The loop
			// does not stop at a hit, so the last matching layer index is used.
			for (int i = 0; i < pMap.Layers.Count; i++)
			{
				if (Path.GetFileNameWithoutExtension(sPolyFile).ToUpper().Equals(pMap.Layers[i]!.Name.ToUpper()))
				{
					nMapIndex = i;
				}
			}
			// Polygon hot selection on that layer has to succeed before any polygon is edited.
			if (nMapIndex != -1 && CHaMapSelection.ExcuteBackHotSelect(IntPtr.Zero, nMapIndex, HotSelMode.eHotSelByPolygon, false))
			{
				await QueuedTask.Run(async delegate
				{
					FeatureLayer pPolyLyr = await GetActivePolyLayer();
					if (pPolyLyr != null)
					{
						RowCursor pCur = pPolyLyr.GetSelection().Search(null, false);
						try
						{
							while (pCur.MoveNext())
							{
								Feature pFeat = pCur.Current as Feature;
								try
								{
									int nIndex = pFeat.FindField(sJntFldID);
									// A field that cannot be found ends the whole run at the first
									// feature, before the map selection is cleared.
									if (nIndex <= 0)
									{
										return;
									}
									pFeat[nIndex] = sJntID;
									pFeat.Store();
								}
								finally
								{
									if (pFeat != null)
									{
										((IDisposable)pFeat).Dispose();
									}
								}
							}
						}
						finally
						{
							if (pCur != null)
							{
								((IDisposable)pCur).Dispose();
							}
						}
						// Clears the selection so the picked polygons do not stay highlighted
						// after their IDs are written.
						pMap.SetSelection(null, SelectionCombinationMethod.New);
					}
				});
			}
		}

		public static RowCursor SelectBackFeatures(Map pMap, FeatureClass pFeatureClass, Geometry pGeometry, SpatialRelationship nSpatialRel, bool bRecycling, string sWhereClause, bool bUpdatable, bool bHighlight, bool bRefresh)
		{
			return null;
		}

		/// <summary>
		/// Uses the first feature layer selected in the table of contents as the meter layer, and
		/// it must be a point layer. Either failure shows the same "select meter layer" alert. The
		/// selection-service check comes only after the layer checks pass.
		/// </summary>
		public static async Task MeterAssignment()
		{
			CHaAllocInfo oAllocInfo = GetAllocInfo();
			if (oAllocInfo == null)
			{
				return;
			}
			FeatureLayer pMeterLayer = MapView.Active.GetSelectedLayers().OfType<FeatureLayer>().FirstOrDefault();
			if (pMeterLayer == null)
			{
				CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_METER_LAYER, MsgType.eAlert, MsgPlace.eLogList | MsgPlace.eMessageBox, MsgBoxStyle.ApplicationModal);
			}
			else if (pMeterLayer.ShapeType != esriGeometryType.esriGeometryPoint)
			{
				CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_METER_LAYER, MsgType.eAlert, MsgPlace.eLogList | MsgPlace.eMessageBox, MsgBoxStyle.ApplicationModal);
			}
			else
			{
				if (CHaMapBaseSrv.Instance.SelectSrvActive())
				{
					return;
				}
				try
				{
					frmAddOnAlloMeterAssign frm = new frmAddOnAlloMeterAssign();
					frm.m_pMeterLayer = pMeterLayer;
					if (await frm.Init(oAllocInfo))
					{
						frm.ShowDialog();
						oAllocInfo.m_bDirty = true;
					}
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex.ToString());
				}
			}
		}

		/// <summary>
		/// Returns the file name of the feature layer whose name equals sLayerName exactly, with
		/// case counting. If several layers share the name, the last one in map order wins; an
		/// empty map or no match gives an empty string.
		/// </summary>
		public static async Task<string> MapLyrName2FileName(Map pMap, string sLayerName, int nShapeType)
		{
			string sFileName = "";
			int nLayerCount = pMap.Layers.Count;
			if (nLayerCount < 1)
			{
				return sFileName;
			}
			for (int i = 0; i <= nLayerCount - 1; i++)
			{
				Layer pLayer = pMap.Layers[i];
				if (pLayer != null && pLayer is FeatureLayer)
				{
					FeatureLayer pFeatLayer = (FeatureLayer)pLayer;
					if (nShapeType > -1)
					{
						if (pFeatLayer.Name == sLayerName)
						{
							sFileName = await CHaModelSrv.Instance.GetFeatureLayerFileName(pFeatLayer);
						}
					}
					else if (pFeatLayer.Name == sLayerName)
					{
						sFileName = await CHaModelSrv.Instance.GetFeatureLayerFileName(pFeatLayer);
					}
				}
			}
			return sFileName;
		}

		/// <summary>
		/// Splits sFile into folder and file name, creates the folder, and creates a polygon
		/// feature class there. The class is based on Thiessen.shp from the application template
		/// folder and uses the active map's spatial reference. The returned bool is the result of
		/// CreateFeatureClass.
		/// </summary>
		public static async Task<bool> CreatePolyLayer(string sFile, string sJntFldID, string sUsageFld)
		{
			CHaStrHandle strHandle = new CHaStrHandle();
			string ps = "";
			string sShapeFileName = "";
			strHandle.SplitPath(sFile, ref ps, ref sShapeFileName);
			new CHaWinAPI().MakeDir(ps + "\\");
			string sShapeType = "POLYGON";
			Map pMap = MapView.Active.Map;
			SpatialReference pSpRef = await CHaMapSrv.Instance.GetActiveMapSpatialReference(pMap);
			string sMaster = Obvebex.HaSrvReg.CHaBase.SysCallSrv.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVAppTemplateHomeDir) + "\\Thiessen.shp";
			return await Obvebex.Common.Core.CHaProGeoDBSrv.CreateFeatureClass(ps, sShapeFileName, sShapeType, sMaster, pSpRef);
		}

		/// <summary>
		/// Blanks the demand fields of every record in the given demand set's table and writes each
		/// record back, showing progress. When bConfirm is set, the user is warned more strongly if
		/// the set is the active one (names compared without case), and Cancel stops before the
		/// table is opened.
		/// </summary>
		public static void PurgeAllDemands(string sDemandSet, bool bConfirm)
		{
            XDBTable oTable = null;
            HnRecord oRec = new HnRecord();
            int nDone = 0;
            // Any exception stops the loop silently; the cleanup after the catch still resets the
            // table and the progress bar.
            try
            {
                if (bConfirm)
                {
                    string sActiveSet = Marshal.PtrToStringAnsi(HxDll.Hx_ScnGetActiveDataSet(0));
                    if (sDemandSet.ToUpper() == sActiveSet.ToUpper())
                    {
                        if (CMsgSrv.SysMsg(Resources.STR_DEMAND_SET + sDemandSet + Resources.STR_IS_CURRENTLY_ACTIVE_CONTINUE, MsgType.eQuestion, MsgPlace.eLogList | MsgPlace.eMessageBox, MsgBoxStyle.OkCancel) == MsgBoxResult.Cancel)
                        {
                            return;
                        }
                    }
                    else if (CMsgSrv.SysMsg(Resources.STR_ABOUT_TO_PURGE_ALL_DEMANDS, MsgType.eQuestion, MsgPlace.eLogList | MsgPlace.eMessageBox, MsgBoxStyle.OkCancel) == MsgBoxResult.Cancel)
                    {
                        return;
                    }
                }
                oTable = CHaXDBSrv.Instance.OpenTable(GetDemandTablePath(sDemandSet));
                if (oTable != null)
                {
                    int nTotal = oTable.RecCount();
                    // RecTop(1) moves to the first record; the do/while then visits every record
                    // until RecSkip reports there are no more. A record that cannot be fetched is
                    // not updated but still counts toward progress.
                    if (nTotal >= 1 && oTable.RecTop(1))
                    {
                        CHaProgressBarSrv.Instance.InitProBar(Resources.STR_PURGING_DEMAND_RECORDS, 0, nTotal, 0, 0, 100, null, 1);
                        do
                        {
                            if (oTable.FetchRecord(oRec))
                            {
                                BlankDemand(oRec);
                                oTable.UpdateRecord(oRec);
                            }
                            nDone++;
                            CHaProgressBarSrv.Instance.StepProBar(nDone);
                        }
                        while (oTable.RecSkip());
                    }
                }
            }
            catch
            {
            }
            oTable?.Reset();
            oTable = null;
            oRec = null;
            CHaProgressBarSrv.Instance.ResetProBar();
        }

		/// <summary>
		/// The active demand set uses the registered demand table path. Any other set name maps
		/// into the project database folder: for example, "FUTURE" becomes "&lt;project
		/// db&gt;\Demand\FUTURE\DEMAND".
		/// </summary>
		public static string GetDemandTablePath(string sDemandSet)
		{
			string tablePath;
			string sCurrDS = Marshal.PtrToStringAnsi(HxDll.Hx_ScnGetActiveDataSet(0));
			// The literal "*Active Demand Set*" and an empty string both mean the active set; the
			// third test compares sDemandSet with the uppercased active set name.
			if (sDemandSet == "*Active Demand Set*" || sDemandSet == "" || sDemandSet == sCurrDS.ToUpper())
			{
				tablePath = CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoDemand);
			}
			else
			{
				string sFolder = CHaPrjSrv.GetPrjDBPath();
				tablePath = sFolder + "\\Demand\\" + sDemandSet + "\\DEMAND";
			}
			return tablePath;
		}

		/// <summary>
		/// Marks items 2 through 21 as blank, two per pass (2i and 2i+1 for i = 1 to 10). Item 1
		/// and anything past 21 keep their values.
		/// </summary>
		public static void BlankDemand(HnRecord oRec)
		{
			for (short i = 1; i <= 10; i = (short)(i + 1))
			{
				oRec.Item(i * 2).m_bBlank = true;
				oRec.Item(i * 2 + 1).m_bBlank = true;
			}
		}

		/// <summary>
		/// Applies difference, intersection or union to two geometries and returns null for null
		/// input, an unhandled operation type, or a caught exception. When the spatial references
		/// differ, the second geometry is projected into the first's reference if it has one,
		/// otherwise the first is projected into the second's, so the engine always sees both in
		/// the same reference.
		/// </summary>
		public static ArcGIS.Core.Geometry.Geometry GeoOperation(GeoOperationType nOperationType, ArcGIS.Core.Geometry.Geometry pGeometry1, ArcGIS.Core.Geometry.Geometry pGeometry2)
		{
			ArcGIS.Core.Geometry.Geometry returnValue = null;
			try
			{
				if (pGeometry1 == null || pGeometry2 == null)
				{
					return returnValue;
				}
				if (pGeometry1.SpatialReference != pGeometry2.SpatialReference)
				{
					if (pGeometry1.SpatialReference == null && pGeometry2.SpatialReference == null)
					{
						return returnValue;
					}
					if (pGeometry1.SpatialReference != null)
					{
						pGeometry2 = CHaGeometry.Project(pGeometry2, pGeometry1.SpatialReference);
					}
					else
					{
						pGeometry1 = CHaGeometry.Project(pGeometry1, pGeometry2.SpatialReference);
					}
				}
				if (nOperationType == GeoOperationType.eGeoDifference)
				{
					return GeometryEngine.Instance.Difference(pGeometry1, pGeometry2);
				}
				if (nOperationType == GeoOperationType.eGeoIntesection)
				{
					// The intersection is asked for as an area result, so point or line overlaps
					// are not returned.
					return GeometryEngine.Instance.Intersection(pGeometry1, pGeometry2, GeometryDimensionType.EsriGeometry2Dimension);
				}
				if (nOperationType == GeoOperationType.eGeoUnion)
				{
					return GeometryEngine.Instance.Union(pGeometry1, pGeometry2);
				}
				return returnValue;
			}
			catch (Exception)
			{
			}
			// Only reached after a caught exception; a non-zero number in the Visual Basic Err
			// object is reported as a warning before null is returned.
			if (Information.Err().Number != 0)
			{
				CMsgSrv.SysMsg(Information.Err().Description, MsgType.eWarning, MsgPlace.eLogListAndMsgBox, MsgBoxStyle.ApplicationModal);
			}
			return returnValue;
		}

		/// <summary>
		/// Returns 0 for a null geometry; otherwise the area comes from GeometryEngine in the units
		/// of the geometry's spatial reference.
		/// </summary>
		public static double GetArea(ArcGIS.Core.Geometry.Geometry pGeometry)
		{
			double dblArea = 0.0;
			if (pGeometry == null)
			{
				return dblArea;
			}
			dblArea = GeometryEngine.Instance.Area(pGeometry);
			return dblArea;
		}

		/// <summary>
		/// Fills the combo with the map's point layers, which the meter dialogs use as their layer
		/// choices.
		/// </summary>
		public static async Task PopulateMeterLyr(ComboBox oCmbo)
		{
			await CHaCommonMapUtl.PopulateBackLyrCombo(oCmbo, esriGeometryType.esriGeometryPoint);
		}

		/// <summary>
		/// Same as PopulateMeterLyr but lists polyline layers.
		/// </summary>
		public static async Task PopulateLateralLyr(ComboBox oCmbo)
		{
			await CHaCommonMapUtl.PopulateBackLyrCombo(oCmbo, esriGeometryType.esriGeometryPolyline);
		}

		public static string GetActiveRegPolyJntFld()
		{
			return GetRegPolyJntFld(frmControls.Default.GetActivePolyLyr());
		}

		public static string GetActiveRegPolyUsageFld()
		{
			return GetRegPolyUsageFld(frmControls.Default.GetActivePolyLyr());
		}

		/// <summary>
		/// Looks up sPolyFile in the polygon registration table and returns its junction field name
		/// from item 3, trimmed. No table, no matching row or any exception gives an empty string.
		/// </summary>
		public static string GetRegPolyJntFld(string sPolyFile)
		{
			string m_sField = "";
			XDBTable oTable = null;
			HnRecord oRec = new HnRecord();
			try
			{
				oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPolyReg);
				// This relies on FindRegPolyLyrEx leaving the table positioned on the matching
				// row, so that FetchRecord reads that same row again here.
				if (oTable != null && FindRegPolyLyrEx(oTable, sPolyFile) && oTable.FetchRecord(oRec))
				{
					m_sField = CHaStrHandle.StrTrim(oRec.Item(3).Value);
				}
			}
			catch
			{
			}
			oTable?.Reset();
			oRec = null;
			return m_sField;
		}

		/// <summary>
		/// Same lookup as GetRegPolyJntFld, but returns the usage field name from item 4.
		/// </summary>
		public static string GetRegPolyUsageFld(string sPolyFile)
		{
			string m_sField = "";
			XDBTable oTable = null;
			HnRecord oRec = new HnRecord();
			try
			{
				oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPolyReg);
				if (oTable != null && FindRegPolyLyrEx(oTable, sPolyFile) && oTable.FetchRecord(oRec))
				{
					m_sField = CHaStrHandle.StrTrim(oRec.Item(4).Value);
				}
			}
			catch
			{
			}
			oTable?.Reset();
			oTable = null;
			oRec = null;
			return m_sField;
		}

		/// <summary>
		/// Scans from the first record and compares trimmed item 1 with sFile, ignoring case. It
		/// stops on the first match so the table stays positioned there for the caller's next
		/// FetchRecord. If nothing matches, it returns false after the scan reaches the end.
		/// </summary>
		public static bool FindRegPolyLyrEx(XDBTable oTable, string sFile)
		{
			bool bFound = false;
			HnRecord oRec = new HnRecord();
			if (oTable.RecTop(1))
			{
				do
				{
					if (oTable.FetchRecord(oRec) && CHaStrHandle.StrTrim(oRec.Item(1).Value).ToUpper() == sFile.ToUpper())
					{
						bFound = true;
						break;
					}
				}
				while (oTable.RecSkip());
			}
			return bFound;
		}

		/// <summary>
		/// Splits the full path into folder and name, because the layer service adds a shapefile by
		/// those two parts.
		/// </summary>
		public static async Task<bool> AddShapeFile(Map pMap, string sFullName)
		{
			CHaStrHandle strHandle = new CHaStrHandle();
			string ps = "";
			string sName = "";
			strHandle.SplitPath(sFullName, ref ps, ref sName);
			return await Obvebex.Common.Core.CHaLayerSrv.AddShapeFile(pMap, ps, sName);
		}

		/// <summary>
		/// sFile is the shapefile path without extension; each companion file that exists is
		/// deleted, so for "Zones" that means Zones.dbf, Zones.shp, Zones.shx, Zones.sbx,
		/// Zones.sbn, Zones.cpg and Zones.shp.xml. Files that are missing are skipped, but a
		/// deletion that fails throws.
		/// </summary>
		public static void DeleteShapefile(string sFile)
		{
			CHaWinAPI v = new CHaWinAPI();
			if (v.FileExists(sFile + ".dbf"))
			{
				FileSystem.Kill(sFile + ".dbf");
			}
			if (v.FileExists(sFile + ".shp"))
			{
				FileSystem.Kill(sFile + ".shp");
			}
			if (v.FileExists(sFile + ".shx"))
			{
				FileSystem.Kill(sFile + ".shx");
			}
			if (v.FileExists(sFile + ".sbx"))
			{
				FileSystem.Kill(sFile + ".sbx");
			}
			if (v.FileExists(sFile + ".sbn"))
			{
				FileSystem.Kill(sFile + ".sbn");
			}
			if (v.FileExists(sFile + ".cpg"))
			{
				FileSystem.Kill(sFile + ".cpg");
			}
			if (v.FileExists(sFile + ".shp.xml"))
			{
				FileSystem.Kill(sFile + ".shp.xml");
			}
		}

		/// <summary>
		/// Sums only the even items 2, 4, …, 20 as doubles; the odd items that BlankDemand also
		/// clears are not included. For example, item 2 = 5 and item 4 = 3 with the other even
		/// items at 0 gives 8.
		/// </summary>
		public static double GetTotalRecDemand(HnRecord oRec)
		{
			double dblTotal = 0.0;
			for (short i = 1; i <= 10; i = (short)(i + 1))
			{
				dblTotal += oRec.Item(i * 2).ToDouble;
			}
			return dblTotal;
		}

		/// <summary>
		/// Prompts for a new field name, adds it to the layer's data source, and then appends and
		/// selects it in the combo. An empty answer, which is what InputBox returns on Cancel, is
		/// treated as cancel. A name already in the combo (compared without case) stops with a
		/// message.
		/// </summary>
		public static async Task AddNewFieldCombo(ComboBox oCombo, string sLayer, string sDefaultField, esriGeometryType nShapeType, string sFieldType, string sPrecision = "", string sScale = "", string sLength = "10")
		{
			if (sLayer.Length < 0)
			{
				return;
			}
			string sInput;
			bool PopulateOk;
			do
			{
				sInput = Interaction.InputBox(Resources.STR_PLEASE_SPECIFY_NEW_FIELD, Resources.STR_NEW_FIELD, sDefaultField);
				if (sInput.Length < 1)
				{
					CMsgSrv.SysMsg("*Cancel*", MsgType.eWarning, MsgPlace.eLogListAndMsgBox, MsgBoxStyle.ApplicationModal);
					return;
				}
				for (int i = 0; i <= oCombo.Items.Count - 1; i++)
				{
					if (sInput.ToUpper() == oCombo.GetItemText(oCombo.Items[i]).ToUpper())
					{
						CMsgSrv.SysMsg("Field '" + sInput + Resources.STR_EXISTS, MsgType.eAlert, MsgPlace.eLogList | MsgPlace.eMessageBox, MsgBoxStyle.ApplicationModal);
						return;
					}
				}
				// The stored name is trimmed and uppercased; an answer made only of spaces trims
				// to nothing and brings the prompt back.
				sInput = sInput.Trim().ToUpper();
				PopulateOk = sInput.Length > 0;
			}
			while (!PopulateOk);
			Cursor nMouse = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			// Turns the layer path into its data source path. The folder is the text after the
			// first "=" in the workspace connection string, followed by the dataset name, so
			// "DATABASE=Model" with dataset "Meters" gives "Model\Meters". When the layer is not
			// in the map, sLayer stays as passed.
			await QueuedTask.Run(async delegate
			{
				int nMapIndex = await Obvebex.Common.Core.CHaLayerSrv.GetLayerPathMapIndexEx(MapView.Active.Map, sLayer, (int)nShapeType);
				if (nMapIndex >= 0)
				{
					if (((FeatureLayer)MapView.Active.Map.Layers[nMapIndex]).GetDataConnection() is CIMStandardDataConnection oConnection)
					{
						new CHaWinAPI();
						string sFolder = new CHaStrHandle().AfterFirstToken(oConnection.WorkspaceConnectionString, "=");
						sLayer = sFolder + "\\" + oConnection.Dataset;
					}
				}
			});
			try
			{
				if (await Obvebex.Common.Core.CHaProGeoDBSrv.AddField(sLayer, sInput, sFieldType, sPrecision, sScale, sLength))
				{
					oCombo.Items.Add(sInput);
					oCombo.SelectedIndex = oCombo.Items.Count - 1;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			// The cursor is restored here and not in a finally block, so an exception raised
			// before the try block would leave the wait cursor showing.
			Cursor.Current = nMouse;
		}

		/// <summary>
		/// Finds the layer in the focus map by path and shape type and hands its feature class to
		/// AddNewFieldEx. Returns false when the layer is not found.
		/// </summary>
		public static async Task<bool> AddNewField(string sLayer, GeometryType nShapeType, ArcGIS.Core.Data.Field pField)
		{
			bool returnValue = false;
			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			int nMapIndex = await Obvebex.Common.Core.CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayer, (int)nShapeType);
			if (nMapIndex < 0)
			{
				return returnValue;
			}
			FeatureClass pFeatureClass = ((FeatureLayer)pMap.Layers[nMapIndex]).GetFeatureClass();
			returnValue = AddNewFieldEx(pFeatureClass, pField);
			return returnValue;
		}

		/// <summary>
		/// Adds a TEXT field of the given length, with precision and scale left empty, through the
		/// geodatabase service.
		/// </summary>
		public static async Task<bool> AddNewFieldEx(string sLayer, string sName, string sLength)
		{
			string sDataType = "TEXT";
			string sPrecision = "";
			string sScale = "";
			return await Obvebex.Common.Core.CHaProGeoDBSrv.AddField(sLayer, sName, sDataType, sPrecision, sScale, sLength);
		}

		public static bool AddNewFieldEx(FeatureClass pFeatrueClass, ArcGIS.Core.Data.Field pField)
		{
			return false;
		}

		/// <summary>
		/// Returns true when the field is missing, because nFlag starts as true. Otherwise it
		/// reports whether the field's type is String, so a Double field gives false and an unknown
		/// name gives true.
		/// </summary>
		public static Task<bool> IsStringFld(FeatureClass pFeatureClass, string sFldName)
		{
			return QueuedTask.Run(delegate
			{
				bool nFlag = true;
				int nFldIndex = pFeatureClass.GetDefinition().FindField(sFldName);
				if (nFldIndex >= 0)
				{
					nFlag = pFeatureClass.GetDefinition().GetFields()[nFldIndex].FieldType == FieldType.String;
				}
				return nFlag;
			});
		}

		/// <summary>
		/// Offers the junction or pipe linkage default name (HX_JNT or HX_PIPE) as a 32-character
		/// text field on the point meter layer. As an async void method, it returns to its caller
		/// before the prompt and field creation finish.
		/// </summary>
		public static async void CreateNewLinkageFld(bool bJunction, string sMeterLayer, ComboBox cmbFld)
		{
			if (bJunction)
			{
				await AddNewFieldCombo(cmbFld, sMeterLayer, METER_FIELD_TITLE_JUNCTION, esriGeometryType.esriGeometryPoint, "TEXT", "", "", "32");
			}
			else
			{
				await AddNewFieldCombo(cmbFld, sMeterLayer, METER_FIELD_TITLE_PIPE, esriGeometryType.esriGeometryPoint, "TEXT", "", "", "32");
			}
		}

		/// <summary>
		/// Clears the field named in the combo on the features of the meter layer, after an
		/// OK/Cancel confirmation. Every early return still goes through the finally block, which
		/// restores the mouse cursor.
		/// </summary>
		public static async void PurgeFldIDs(bool bJunction, string sMeterLayer, ComboBox cmbFld)
		{
			Cursor nMouse = Cursor.Current;
			try
			{
				CHaControl oControl = new CHaControl();
				string sFld = cmbFld.Text;
				if (sFld.Length < 1)
				{
					return;
				}
				if (sMeterLayer == null || sMeterLayer == "")
				{
					return;
				}
				string sLayer = sMeterLayer;
				Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
				if (pMap == null)
				{
					return;
				}
				// The 1 passed here is the shape code for the meter layer lookup; a layer that is
				// not found ends the method without a message.
				int nMapIndex = await Obvebex.Common.Core.CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayer, 1);
				if (nMapIndex >= 0)
				{
					FeatureLayer pFeatureLayer = (FeatureLayer)pMap.Layers[nMapIndex];
					int nTotal = await Obvebex.Common.Core.CHaLayerSrv.GetCount(await Obvebex.Common.Core.CHaLayerSrv.GetFeatureClass(pFeatureLayer));
					// The feature count sets the progress bar's upper bound; an empty layer skips
					// the purge and the confirmation.
					if (nTotal >= 1)
					{
						RowCursor pFeatureCursor = await Obvebex.Common.Core.CHaLayerSrv.Search(pFeatureLayer);
						Feature pFeature = (Feature)(await Obvebex.Common.Core.CHaLayerSrv.GetFirstRow(pFeatureCursor));
						if (pFeature == null)
						{
							return;
						}
						int nIDFldIndex = await Obvebex.Common.Core.CHaLayerSrv.FindField(pFeature, sFld);
						if (nIDFldIndex >= 0)
						{
							if (CMsgSrv.SysMsg(Resources.STR_ABOUT_TO_PURGE_ALL + (bJunction ? "Junction" : "Pipe") + " IDs...", MsgType.eQuestion, MsgPlace.eLogList | MsgPlace.eMessageBox, MsgBoxStyle.OkCancel) == MsgBoxResult.Cancel)
							{
								return;
							}
							Cursor.Current = Cursors.WaitCursor;
							int nCounter = 0;
							CHaProgressBarSrv.Instance.InitProBar(Resources.STR_PURGING_ID_FIELD, 0, nTotal, 0, 0, 100, null, 1);
							// Each pass writes an empty string into the field, stores the feature,
							// steps the progress bar, and then takes the cursor's current row
							// before advancing. The loop ends when that row is null.
							await QueuedTask.Run(delegate
							{
								while (pFeature != null)
								{
									pFeature[nIDFldIndex] = "";
									pFeature.Store();
									CHaProgressBarSrv.Instance.StepProBar(++nCounter);
									pFeature = (Feature)pFeatureCursor.Current;
									pFeatureCursor.MoveNext();
								}
							});
							CHaProgressBarSrv.Instance.ResetProBar();
						}
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			finally
			{
				Cursor.Current = nMouse;
			}
		}
	}
}
