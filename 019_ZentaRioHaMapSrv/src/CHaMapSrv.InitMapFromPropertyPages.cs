/*
 * Imports a chosen project file into a fresh map project, then reloads the network, domains,
 * tables and views from the imported data. The import method goes through strict steps: pick a
 * file, read its spatial reference, start the project, start the map, import, update the project
 * database, then refresh. Each step runs only if the one before it succeeded. SetCVDirLayerAsync
 * writes a DSPCODE flag onto selected pipe rows. It then adds or updates a line layer that draws
 * arrows on only those rows.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.Controls;
using ZentaRio.HaMapSrv.Properties;
using ZentaRio.HaServices;
using Microsoft.VisualBasic;
using System;
using System.Drawing;
using System.Text;
using System.Threading.Tasks;

namespace ZentaRio.HaMapSrv
{
	public partial class CHaMapSrv : CHaMapBaseSrv, IHaMapSrv
	{
		public async Task InitMapFromPropertyPagesAsync(bool bH2OMAP)
		{
			string sFileName = "";
			// GetFileName returning false means the dialog was cancelled, so nothing happens; the
			// filter extension follows bH2OMAP.
			bool flag = !CHaCommonMapUtl.GetFileName(ref sFileName, CHaWinAPI.DlgOpenType.dotOpen, bH2OMAP ? "H2O" : "DWG", (bH2OMAP ? "H2OMAP" : "H2ONET") + " project files", "Select project to import", IntPtr.Zero);
			if (!flag)
			{
				flag = (sFileName.Length < 1);
				if (!flag)
				{
					SpatialReference spatialReference = await this.ImportSpatialReference(sFileName, bH2OMAP);
					// A null spatial reference is not fatal: on OK the map is still built with a
					// null reference, and only Cancel stops the import.
					bool flag2 = spatialReference == null && CMsgSrv.SysMsg(Resources.STR_COULD_NOT_IMPORT_SPATIAL_REFERENCE, CHaMsgInfo.MsgType.msgWARNING, CHaMsgInfo.MsgPlace.msgPPG, MsgBoxStyle.OkCancel, false, true, "") == MsgBoxResult.Cancel;
					if (!flag2)
					{
						CHaPrjSrv prj = new CHaPrjSrv();
						flag2 = !await prj.InitPrj("", "");
						if (flag2)
						{
							CMsgSrv.SysMsg(Resources.STR_COULD_NOT_INITIALIZE_PROJECT, CHaMsgInfo.MsgType.msgWARNING, CHaMsgInfo.MsgPlace.msgPPG, MsgBoxStyle.ApplicationModal, false, true, "");
						}
						else
						{
							prj.PrjReady = false;
							flag2 = !await this.InitMapPrj(prj, pSpatialRefernce: spatialReference);
							if (flag2)
							{
								CMsgSrv.SysMsg(Resources.STR_COULD_NOT_INITIALIZE_MAP, CHaMsgInfo.MsgType.msgWARNING, CHaMsgInfo.MsgPlace.msgPPG, MsgBoxStyle.ApplicationModal, false, true, "");
							}
							else
							{
								// The import result has three cases. -1 exits with no message and
								// no ready flags. 0 shows a warning. Any other value goes on to
								// the database update.
								int retval = bH2OMAP ? HxDll.Hx_PrjImportHMap(sFileName) : HxDll.Hx_PrjImportObveBex(sFileName);
								bool flag3 = retval == -1;
								if (!flag3)
								{
									flag3 = (retval == 0);
									if (flag3)
									{
										// The progress bar is reset before the warning so it is
										// not left partly filled after a failed import.
										CHaProgressBarSrv.Instance.ResetProBar();
										CMsgSrv.SysMsg(Resources.STR_COULD_NOT_IMPORT + (bH2OMAP ? "H2OMAP" : "H2ONET") + " project.", CHaMsgInfo.MsgType.msgWARNING, CHaMsgInfo.MsgPlace.msgPPG, MsgBoxStyle.ApplicationModal, false, true, "");
									}
									else
									{
										flag3 = !await CHaProjectDB.UpdateImportPrjDB();
										if (flag3)
										{
											CMsgSrv.SysMsg(Resources.STR_COULD_NOT_UPDATE_PROJECT_DB, CHaMsgInfo.MsgType.msgWARNING, CHaMsgInfo.MsgPlace.msgPPG, MsgBoxStyle.ApplicationModal, false, true, "");
										}
										else
										{
											// Both ForceFullNetwork variants run in order,
											// followed by the domain, facility and table-join
											// refreshes, so each works on the newly imported data.
											await CHaDataExchange.Instance.ForceFullNetwork(true, false);
											await CHaDataExchange.Instance.ForceFullNetwork(false, false);
											await CHaFacilityDomainSrv.Instance.RefreshDomain(false);
											await CHaFacilityDomainSrv.Instance.RefreshFacility(false, false);
											await CHaFeatureTblSrv.ResetTableJoin(false, false);
											CHaZoom.SetFullExtent(true);
											bool flag4 = CHaXDBSrv.Instance.UpdateTableInfo();
											if (flag4)
											{
												conDocWin.Default.RefreshSpd();
											}
											// The data-changed notifications are sent in this
											// fixed order after every refresh has finished.
											mdlHaCallBack.OnDataChanged(29);
											mdlHaCallBack.OnDataChanged(26);
											mdlHaCallBack.OnDataChanged(27);
											mdlHaCallBack.OnDataChanged(28);
											mdlHaCallBack.OnDataChanged(22);
											mdlHaCallBack.OnDataChanged(24);
											mdlHaCallBack.OnDataChanged(21);
											mdlHaCallBack.OnDataChanged(25);
											mdlHaCallBack.OnDataChanged(23);
											CHaOutputControl.Instance.UpdateCmbScenario(true);
											if (bH2OMAP)
											{
												CHaProjectDB.FixHotLinkTables();
											}
										}
										// These ready flags are set whenever the import returned a
										// value other than -1 or 0, even if the project database
										// update failed.
										this.m_bMapPrjReady = true;
										CHaPrjSrv.Instance.PrjReady = true;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// cvSb is inserted directly into an SQL IN list, so it must already be a valid
		/// comma-separated list of MOID values. The datastore is disposed only after the layer work
		/// ends, which keeps the geodatabase open while the callback runs inside Execute.
		/// </summary>
		private async Task SetCVDirLayerAsync(FeatureClass pipeFeatCls, EditOperation operation, StringBuilder cvSb)
		{
			using (Datastore datastore = pipeFeatCls.GetDatastore())
			{
				Geodatabase geodatabase = datastore as Geodatabase;
				operation.Callback(context =>
				{
					// Every row currently flagged with 10 is cleared first, so pipes dropped from
					// cvSb lose the flag. An empty cvSb therefore clears all flags.
					string sqlReset = string.Format("UPDATE {0} SET {1} = NULL WHERE {1} = {2}", pipeFeatCls.GetName(), "DSPCODE", 10);
					DatabaseClient.ExecuteStatement(geodatabase, sqlReset);
					if (cvSb.Length > 0)
					{
						// For example, cvSb "3,7" gives "UPDATE <table> SET DSPCODE = 10 WHERE
						// MOID IN (3,7)" plus the MOTYPE conditions added below.
						string sqlSet = string.Format("UPDATE {0} SET {1} = {2} WHERE {3} IN ({4})", pipeFeatCls.GetName(), "DSPCODE", 10, "MOID", cvSb.ToString());
						if (this.m_oSrvRenderer.m_bApplyFlowDirectionDomain)
						{
							sqlSet += " AND MOTYPE = 1";
						}
						// Rows whose MOTYPE equals the inactive type for the current application
						// type are never flagged.
						sqlSet = sqlSet + " AND MOTYPE <> " + GlobalConst.TYPE_INACTIVE(CHaBase.AppType);
						DatabaseClient.ExecuteStatement(geodatabase, sqlSet);
					}
				}, pipeFeatCls);
				bool flag = !operation.Execute();
				if (flag)
				{
					CMsgSrv.SysMsg(operation.ErrorMessage, CHaMsgInfo.MsgType.msgERROR, CHaMsgInfo.MsgPlace.msgBOX, MsgBoxStyle.ApplicationModal, false, true, "");
				}
				else
				{
					await Project.Current.SaveEditsAsync();
				}
				// The layer step depends only on a "Pipe" feature class existing. It runs whether
				// the edit succeeded or failed.
				bool flag2 = CHaFeatureTblSrv.FeatureClassExists(geodatabase, "Pipe");
				if (flag2)
				{
					Color orange = Color.Orange;
					Color pColor = ColorTranslator.FromOle(orange.ToArgb());
					CIMColor cimcolor = CIMColor.CreateRGBColor((double)pColor.B, (double)pColor.G, (double)pColor.R, 100.0);
					// The marker size comes from Convert.ToInt32, which rounds halves to even, so
					// 8.5 becomes 8.
					CIMCharacterMarker cmchr = SymbolFactory.Instance.ConstructMarker(182, "ESRI Cartography", "Regular", Convert.ToInt32(this.m_oSrvRenderer.m_rSymSizeArrow), cimcolor) as CIMCharacterMarker;
					// The marker's first layer is a solid stroke here. Its width is set to zero so
					// it adds no visible outline around the glyph.
					bool flag3 = ((CIMMultiLayerSymbol)cmchr.Symbol).SymbolLayers[0] is CIMSolidStroke;
					if (flag3)
					{
						CIMSolidStroke solidStroke = (CIMSolidStroke)((CIMMultiLayerSymbol)cmchr.Symbol).SymbolLayers[0];
						solidStroke.Width = 0.0;
						solidStroke.Color = cimcolor;
					}
					cmchr.MarkerPlacement = new CIMMarkerPlacementOnLine
					{
						AngleToLine = true,
						RelativeTo = PlacementOnLineRelativeTo.LineMiddle
					};
					// The marker follows the line's angle at its midpoint and is then turned 270
					// degrees.
					cmchr.Rotation = 270.0;
					// The marker replaces layer 0 of a black 2-point line symbol.
					CIMLineSymbol cimline = SymbolFactory.Instance.ConstructLineSymbol(ColorFactory.Instance.BlackRGB, 2.0, SimpleLineStyle.Solid);
					((CIMMultiLayerSymbol)cimline).SymbolLayers[0] = cmchr;
					Layer layer = await CHaModelSrv.Instance.GetMapLayerByLayerName(MapView.Active.Map, "Check Valve Direction", false, GeometryType.Polyline);
					bool flag4 = layer == null;
					if (flag4)
					{
						SimpleRendererDefinition rendererDef = new SimpleRendererDefinition
						{
							SymbolTemplate = cimline.MakeSymbolReference()
						};
						// The definition query limits the new layer to rows flagged 10 by the SQL
						// above.
						FeatureLayerCreationParams flcp = new FeatureLayerCreationParams(pipeFeatCls)
						{
							IsVisible = new bool?(true),
							RendererDefinition = rendererDef,
							MapMemberPosition = MapMemberPosition.AddToTop,
							Name = "Check Valve Direction",
							DefinitionQuery = new DefinitionQuery("CVDir", string.Format("DSPCode = {0}", 10))
						};
						layer = LayerFactory.Instance.CreateLayer<FeatureLayer>(flcp, MapView.Active.Map);
					}
					else
					{
						FeatureLayer featureLayer = layer as FeatureLayer;
						// An existing layer gets the new symbol only when its renderer is a simple
						// renderer. Otherwise it is only made visible.
						CIMSimpleRenderer simpleRend = (layer is FeatureLayer) ? (featureLayer.GetRenderer() as CIMSimpleRenderer) : null;
						if (simpleRend != null)
						{
							simpleRend.Symbol = cimline.MakeSymbolReference();
							featureLayer?.SetRenderer(simpleRend);
						}
						if (featureLayer != null)
						{
							featureLayer.SetVisibility(true);
						}
					}
					// Only this layer's extent is redrawn. MapView.Active must be non-null here
					// and when the layer is looked up.
					MapView.Active.Invalidate(layer, layer.QueryExtent(false));
				}
			}
		}
	}
}
