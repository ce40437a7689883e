using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.Exceptions;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.Common.Core.Forms;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.Properties;
using ZentaRio.HaServices;
using Microsoft.VisualBasic;

namespace ZentaRio.HaMapSrv.Forms;

public class frmPolylineConversion : Form
{
	private CHaMapSettings m_oMapSettings;

	public bool m_bAppendNode;

	public ToolTip ToolTip1;

	public Button cmdDistance;

	public TextBox txtDistance;

	public CheckBox chkApplyDomain;

	public ComboBox cmbLink;

	public CheckBox chkAutoMode;

	public ComboBox cmbNode;

	public Label lblLink;

	public Label lblNode;

	public GroupBox frmMode;

	public Button cmdConvert;

	public Button cmdCancel;

	public RadioButton optMethodNeighborSearch;

	public RadioButton optMethodSpatialSearch;

	public Panel Picture1;

	public GroupBox frmMethod;

	public Label Label1;

	private System.ComponentModel.IContainer components;

	public frmPolylineConversion()
	{
		InitializeComponent();
	}

	protected override void Dispose(bool Disposing)
	{
		if (Disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(Disposing);
	}

	private void cmdClose_Click()
	{
		Close();
	}

	public void cmdCancel_Click(object eventSender, EventArgs eventArgs)
	{
		Close();
	}

	public async void cmdConvert_Click(object eventSender, EventArgs eventArgs)
	{
		XDBTable oNodeGeoTab = null;
		XDBTable oNodeInfoTab = null;
		XDBTable oNodeHydTab = null;
		XDBTable oNodeActTab = null;
		XDBTable oLinkGeoTab = null;
		XDBTable oTableDMLink = null;
		RowCursor pLinkFeatureCursor = null;
		RowCursor pNodeInsertFeatureCursor = null;
		try
		{
			if (!CHaEditingSrv.IsTextInputValid(txtDistance.Text, false, Resources.STR_INVALID_SEARCHING_DISTANCE, true, false, 0, null))
			{
				return;
			}
			m_oMapSettings.m_rJunctionSeachingDist = double.Parse(txtDistance.Text);
			cmdConvert.Enabled = false;
			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return;
			}
			if (optMethodSpatialSearch.Checked)
			{
				await SmartFillConnectivity();
				return;
			}
			FeatureClass pLinkFeatureClass = await CHaLayerSrv.GetFeatureClass((FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, 5));
			int nLinkCount = await CHaLayerSrv.GetCount(pLinkFeatureClass);
			if (nLinkCount < 1)
			{
				return;
			}
			pLinkFeatureCursor = await CHaLayerSrv.TableSearch(pLinkFeatureClass);
			Feature pLinkFeature = (Feature)await CHaLayerSrv.GetFirstRow(pLinkFeatureCursor);
			if (pLinkFeature == null)
			{
				return;
			}
			FeatureClass[] pNodeFeatureClass = new FeatureClass[5];
			CHaSpatialTree spatialTree = new CHaSpatialTree();
			for (int i = 0; i <= 4; i++)
			{
				pNodeFeatureClass[i] = await CHaLayerSrv.GetFeatureClass((FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, i));
				RowCursor pFeatureCursor = await CHaLayerSrv.TableSearch(pNodeFeatureClass[i]);
				await spatialTree.Build(pFeatureCursor);
				pFeatureCursor.Dispose();
			}
			int nNodeElmType = cmbNode.SelectedIndex;
			RowBuffer pNodeInsertFeature = await CHaLayerSrv.CreateRowBuffer(pNodeFeatureClass[nNodeElmType]);
			bool bFullNetwork = CHaFacilityDomainSrv.Instance.IsFullNetwork();
			int nInfoTableInfo = 0;
			int nHydTableInfo = 0;
			HnRecord oNodeGeoRec = new HnRecord();
			HnRecord oNodeInfoRec = new HnRecord();
			HnRecord oNodeHydRec = new HnRecord();
			HnRecord oNodeActRec = new HnRecord();
			HnRecord oLinkGeoRec = new HnRecord();
			int nFromFld = 0;
			int nToFld = 0;
			int nFldX = 0;
			int nFldY = 0;
			bool bOk = true;
			if (chkAutoMode.CheckState == CheckState.Checked)
			{
				CHaElmProperty cHaElmProperty = CHaModelSrv.Instance.ElmProperties.FirstOrDefault((CHaElmProperty m) => m.ElmType == cmbNode.SelectedIndex);
				if (cHaElmProperty == null)
				{
					return;
				}
				nHydTableInfo = cHaElmProperty.HydTableInfo;
				nInfoTableInfo = cHaElmProperty.InfoTableInfo;
				oNodeGeoTab = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoNode);
				bOk = oNodeGeoTab != null;
				if (bOk)
				{
					oNodeInfoTab = CHaXDBSrv.Instance.OpenTableEx(nInfoTableInfo);
					bOk = oNodeInfoTab != null;
				}
				if (bOk)
				{
					oNodeHydTab = CHaXDBSrv.Instance.OpenTableEx(nHydTableInfo);
					bOk = oNodeHydTab != null;
				}
				if (bOk)
				{
					bOk = oNodeGeoTab.BlankRecord(oNodeGeoRec);
				}
				if (bOk)
				{
					bOk = oNodeInfoTab.BlankRecord(oNodeInfoRec);
					if (bOk)
					{
						HnTableInfo hnTableInfo = CHaXDBSrv.Instance.TableInfo(nInfoTableInfo);
						if (hnTableInfo != null)
						{
							bOk = hnTableInfo.FillDefaultValues(oNodeInfoRec);
						}
					}
				}
				if (bOk)
				{
					bOk = oNodeHydTab.BlankRecord(oNodeHydRec);
					if (bOk)
					{
						HnTableInfo hnTableInfo = CHaXDBSrv.Instance.TableInfo(nHydTableInfo);
						if (hnTableInfo != null)
						{
							bOk = hnTableInfo.FillDefaultValues(oNodeHydRec);
						}
					}
				}
				if (bOk)
				{
					oNodeActTab = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoANode);
					bOk = oNodeActTab != null;
					if (bOk)
					{
						bOk = oNodeActTab.BlankRecord(oNodeActRec);
					}
				}
				if (bOk)
				{
					nFldX = oNodeGeoRec.FindField("X", 1);
					nFldY = oNodeGeoRec.FindField("Y", 1);
					bOk = nFldX > 0 && nFldY > 0;
				}
			}
			if (bOk)
			{
				oLinkGeoTab = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink);
				bOk = oLinkGeoTab != null;
			}
			if (bOk)
			{
				nFromFld = oLinkGeoTab.FindField("FROM");
				nToFld = oLinkGeoTab.FindField("TO");
				bOk = nFromFld > 0 && nToFld > 0;
			}
			if (!bOk)
			{
				return;
			}
			bool bDomain = chkApplyDomain.CheckState == CheckState.Checked && chkApplyDomain.Enabled;
			if (bDomain)
			{
				oTableDMLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMLink);
				if (oTableDMLink == null)
				{
					return;
				}
			}
			int nCounter = 0;
			int nFixedCount = 0;
			string sMsg;
			if (m_bAppendNode)
			{
				sMsg = "Appending Nodes...";
			}
			else
			{
				sMsg = Resources.STR_FIXING_PIPE_CONNECTIVITY;
			}
			await QueuedTask.Run(async delegate
			{
				CHaProgressBarSrv.Instance.InitProBar(sMsg, 0, nLinkCount);
				EditOperation pARecordEdit = new EditOperation();
				pARecordEdit.Callback(delegate
				{
					string sLinkID;
					Polyline pLine = null;
					MapPoint pPt = null;
					int nSegCount = 0;
					int nCount;
					double rDist = 0.0;
					string sNodeID = "";
					bool bLinkChanged;
					bool bLinkDBChanged;
					string sFromNodeID = "";
					string sToNodeID = "";
					List<Feature> nearestNodes = null;
					while (pLinkFeature != null)
					{
						oLinkGeoRec.Reset();
						rDist = 0.0;
						sLinkID = pLinkFeature[2].ToString();
						bOk = true;
						if (bDomain)
						{
							bOk = oTableDMLink.RecSeek(sLinkID, 1);
						}
						if (bOk)
						{
							pLine = (Polyline)pLinkFeature.GetShape();
							bOk = pLine != null;
						}
						if (bOk)
						{
							nSegCount = pLine.PointCount;
							bOk = nSegCount > 0;
						}
						if (bOk)
						{
							bLinkChanged = false;
							bLinkDBChanged = false;
							sToNodeID = "";
							sFromNodeID = "";
							for (nCount = 0; nCount <= 1; nCount++)
							{
								if (nCount == 0)
								{
									pPt = pLine.Points[0];
								}
								else
								{
									pPt = pLine.Points[nSegCount - 1];
								}
								MapPoint pNodePt = null;
								RTree.Point pt = new RTree.Point(pPt.X, pPt.Y, 0.0);
								nearestNodes = spatialTree.Tree.Nearest(pt, m_oMapSettings.m_rJunctionSeachingDist);
								if (nearestNodes != null && nearestNodes.Count != 0)
								{
									Feature pNodeFeature = nearestNodes[0];
									pNodePt = (MapPoint)pNodeFeature.GetShape();
									rDist = Math.Round(GeometryEngine.Instance.Distance(pNodePt, pPt), 6);
									sNodeID = pNodeFeature[2].ToString();
								}
								if (oLinkGeoRec.Count == 0 && (pNodePt != null || m_bAppendNode))
								{
									bOk = oLinkGeoTab.SeekRecord(sLinkID, oLinkGeoRec, DBConst.XDBRecAccept.Normal, true);
								}
								if (pNodePt != null && bOk)
								{
									if (nCount == 0)
									{
										sFromNodeID = sNodeID;
										if (rDist > 0.0)
										{
											PolylineBuilderEx pStartBuilder = new PolylineBuilderEx(pLine);
											Segment pStartSegment = LineBuilderEx.CreateLineSegment(pNodePt, pLine.Points[1]);
											if (pStartSegment.Length > 0.0)
											{
												pStartBuilder.ReplaceSegment(0, 0, pStartSegment);
												pLine = pStartBuilder.ToGeometry();
												bLinkChanged = true;
											}
										}
										if (oLinkGeoRec.Item(nFromFld).ToString() != sNodeID)
										{
											oLinkGeoRec.Item(nFromFld).Value = sNodeID;
											bLinkDBChanged = true;
										}
									}
									else
									{
										sToNodeID = sNodeID;
										if (rDist > 0.0)
										{
											PolylineBuilderEx pEndBuilder = new PolylineBuilderEx(pLine);
											Segment pEndSegment = LineBuilderEx.CreateLineSegment(pLine.Points[nSegCount - 2], pNodePt);
											if (pEndSegment.Length > 0.0)
											{
												pEndBuilder.ReplaceSegment(pLine.Parts.Count - 1, pEndBuilder.GetSegmentCount(pLine.Parts.Count - 1) - 1, pEndSegment);
												pLine = pEndBuilder.ToGeometry();
												bLinkChanged = true;
											}
										}
										if (oLinkGeoRec.Item(nToFld).ToString() != sNodeID)
										{
											oLinkGeoRec.Item(nToFld).Value = sNodeID;
											bLinkDBChanged = true;
										}
									}
									if (sFromNodeID.ToUpper() == sToNodeID.ToUpper())
									{
										bLinkChanged = false;
										bLinkDBChanged = false;
									}
								}
								else if (m_bAppendNode & bOk)
								{
									if (chkAutoMode.CheckState == CheckState.Checked)
									{
										sNodeID = CHaMapIDSuggest.GetNextIDEx(CHaModelSrv.Instance.ElmType2IDType(nNodeElmType), oNodeGeoTab);
										oNodeGeoRec.Item(nFldX).Value = pPt.X;
										oNodeGeoRec.Item(nFldY).Value = pPt.Y;
										if (CHaMapEditNetwork.Instance.AddDBElmEx(sNodeID, oNodeGeoTab, oNodeInfoTab, oNodeHydTab, oNodeActTab, oNodeGeoRec, oNodeInfoRec, oNodeHydRec, oNodeActRec, bFullNetwork))
										{
											HxDll.Hx_IDConsumed(CHaModelSrv.Instance.ElmType2IDType(nNodeElmType), sNodeID);
											pNodeInsertFeature = pNodeFeatureClass[nNodeElmType].CreateRowBuffer();
											FeatureClassDefinition definition = pNodeFeatureClass[nNodeElmType].GetDefinition();
											pNodeInsertFeature[definition.GetShapeField()] = pPt;
											pNodeInsertFeature["MOTYPE"] = 0;
											pNodeInsertFeature[2] = sNodeID;
											Feature pNewNode = pNodeFeatureClass[nNodeElmType].CreateRow(pNodeInsertFeature);
											RTree.Rectangle r = new RTree.Rectangle(pPt.Extent.XMin, pPt.Extent.YMin, pPt.Extent.XMax, pPt.Extent.YMax);
											spatialTree.Tree.Add(r, pNewNode);
											bLinkDBChanged = true;
											if (nCount == 0)
											{
												oLinkGeoRec.Item(nFromFld).Value = sNodeID;
												sFromNodeID = sNodeID;
											}
											else
											{
												oLinkGeoRec.Item(nToFld).Value = sNodeID;
												sToNodeID = sNodeID;
											}
										}
									}
									else if (AddPolylineNode(pPt, nNodeElmType, sNodeID, pNodeFeatureClass[nNodeElmType]))
									{
										bLinkDBChanged = true;
										if (nCount == 0)
										{
											oLinkGeoRec.Item(nFromFld).Value = sNodeID;
										}
										else
										{
											oLinkGeoRec.Item(nToFld).Value = sNodeID;
										}
										HxDll.Hx_IDConsumed(CHaModelSrv.Instance.ElmType2IDType(nNodeElmType), sNodeID);
									}
								}
							}
							if (bLinkChanged)
							{
								pLinkFeature.SetShape(pLine);
								pLinkFeature.Store();
							}
							if (bLinkDBChanged)
							{
								oLinkGeoTab.UpdateRecord(oLinkGeoRec, true, false);
							}
							if (bLinkChanged || bLinkDBChanged)
							{
								nFixedCount++;
							}
						}
						nCounter++;
						pLinkFeatureCursor.MoveNext();
						pLinkFeature = (Feature)pLinkFeatureCursor.Current;
					}
				}, new Dataset[] { pNodeFeatureClass[nNodeElmType], pLinkFeatureClass });
				try
				{
					try
					{
						if (pARecordEdit.Execute())
						{
							await Project.Current.SaveEditsAsync();
						}
						else
						{
							CMsgSrv.SysMsg(pARecordEdit.ErrorMessage, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.ApplicationModal);
						}
					}
					catch (GeodatabaseException ex)
					{
						CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.ApplicationModal);
					}
				}
				finally
				{
					if (pLinkFeatureCursor != null)
					{
						pLinkFeatureCursor.Dispose();
					}
					pLinkFeatureCursor = null;
					if (pNodeInsertFeatureCursor != null)
					{
						pNodeInsertFeatureCursor.Dispose();
					}
					pNodeInsertFeatureCursor = null;
					if (oNodeGeoTab != null)
					{
						oNodeGeoTab.Reset();
					}
					oNodeGeoTab = null;
					if (oNodeInfoTab != null)
					{
						oNodeInfoTab.Reset();
					}
					oNodeInfoTab = null;
					if (oNodeHydTab != null)
					{
						oNodeHydTab.Reset();
					}
					oNodeHydTab = null;
					if (oNodeActTab != null)
					{
						oNodeActTab.Reset();
					}
					oNodeActTab = null;
					if (oLinkGeoTab != null)
					{
						oLinkGeoTab.Reset();
					}
					oLinkGeoTab = null;
					CHaProgressBarSrv.Instance.ResetProBar();
					if (bDomain)
					{
						if (oTableDMLink != null)
						{
							oTableDMLink.Reset();
						}
						oTableDMLink = null;
						await CHaDataExchange.Instance.UpdateDomain2DB(false);
					}
					else
					{
						await CHaDataExchange.Instance.UpdateAll2DB(1);
					}
					CMsgSrv.SysMsg(Resources.STR_TOTAL_NUMBER_OF_PIPE_CHANGED + nFixedCount, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.ApplicationModal);
					if (oTableDMLink != null)
					{
						oTableDMLink.Reset();
					}
					oTableDMLink = null;
					if (!m_bAppendNode)
					{
						CMsgSrv.SysMsg(Resources.STR_FILL_PIPE_CONNECTIVITY_DONE, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.StatusBar);
					}
				}
			});
			if (!ArcGIS.Desktop.Framework.FrameworkApplication.State.Contains("GarsaLor_Project_HasDomain"))
			{
				ArcGIS.Desktop.Framework.FrameworkApplication.State.Activate("GarsaLor_Project_HasDomain");
			}
			Close();
		}
		catch (Exception ex)
		{
			CMsgSrv.SysMsg("Append Nodes: " + ex, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.StatusBar);
		}
		finally
		{
			cmdConvert.Enabled = true;
			CHaProgressBarSrv.Instance.ResetProBar();
			if (pLinkFeatureCursor != null)
			{
				pLinkFeatureCursor.Dispose();
			}
			if (pNodeInsertFeatureCursor != null)
			{
				pNodeInsertFeatureCursor.Dispose();
			}
			if (oNodeGeoTab != null)
			{
				oNodeGeoTab.Reset();
			}
			oNodeGeoTab = null;
			if (oNodeInfoTab != null)
			{
				oNodeInfoTab.Reset();
			}
			oNodeInfoTab = null;
			if (oNodeHydTab != null)
			{
				oNodeHydTab.Reset();
			}
			oNodeHydTab = null;
			if (oNodeActTab != null)
			{
				oNodeActTab.Reset();
			}
			oNodeActTab = null;
			if (oLinkGeoTab != null)
			{
				oLinkGeoTab.Reset();
			}
			oLinkGeoTab = null;
			if (oTableDMLink != null)
			{
				oTableDMLink.Reset();
			}
			oTableDMLink = null;
		}
	}

	private async Task SmartFillConnectivity()
	{
		Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
		if (pMap == null)
		{
			return;
		}
		FeatureClass pLinkFeatureClass = await CHaLayerSrv.GetFeatureClass((FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, 5));
		int nLinkCount = await CHaLayerSrv.GetCount(pLinkFeatureClass);
		if (nLinkCount < 1)
		{
			return;
		}
		RowCursor pLinkFeatureCursor = null;
		pLinkFeatureCursor = await CHaLayerSrv.TableSearch(pLinkFeatureClass);
		Feature pLinkFeature = (Feature)await CHaLayerSrv.GetFirstRow(pLinkFeatureCursor);
		if (pLinkFeature == null)
		{
			return;
		}
		FeatureClass[] pNodeFeatureClass = new FeatureClass[6];
		for (int i = 0; i <= 5; i++)
		{
			pNodeFeatureClass[i] = await CHaLayerSrv.GetFeatureClass((FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, i));
		}
		RowCursor pNodeInsertFeatureCursor = null;
		int nNodeElmType = cmbNode.SelectedIndex;
		await CHaLayerSrv.CreateRowBuffer(pNodeFeatureClass[nNodeElmType]);
		CHaFacilityDomainSrv.Instance.IsFullNetwork();
		int nInfoTableInfo = 0;
		int nHydTableInfo = 0;
		XDBTable oNodeGeoTab = null;
		XDBTable oNodeInfoTab = null;
		XDBTable oNodeHydTab = null;
		XDBTable oNodeActTab = null;
		HnRecord oNodeGeoRec = new HnRecord();
		HnRecord oNodeInfoRec = new HnRecord();
		HnRecord oNodeHydRec = new HnRecord();
		HnRecord oNodeActRec = new HnRecord();
		XDBTable oTableDMLink = null;
		XDBTable oLinkGeoTab = null;
		HnRecord oLinkGeoRec = new HnRecord();
		bool bDomain = false;
		RowCursor pNodeFeatureCursor = null;
		try
		{
			int nFromFld = 0;
			int nToFld = 0;
			int nFldX = 0;
			int nFldY = 0;
			bool bOk = true;
			if (chkAutoMode.CheckState == CheckState.Checked)
			{
				int nType = cmbNode.SelectedIndex;
				nInfoTableInfo = CHaXDBSrv.Instance.GetJoinTableInfo(0, nType);
				nHydTableInfo = CHaXDBSrv.Instance.GetJoinTableInfo(1, nType);
				oNodeGeoTab = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoNode);
				bOk = oNodeGeoTab != null;
				if (bOk)
				{
					oNodeInfoTab = CHaXDBSrv.Instance.OpenTableEx(nInfoTableInfo);
					bOk = oNodeInfoTab != null;
				}
				if (bOk)
				{
					oNodeHydTab = CHaXDBSrv.Instance.OpenTableEx(nHydTableInfo);
					bOk = oNodeHydTab != null;
				}
				if (bOk)
				{
					bOk = oNodeGeoTab.BlankRecord(oNodeGeoRec);
				}
				if (bOk)
				{
					bOk = oNodeInfoTab.BlankRecord(oNodeInfoRec);
					if (bOk)
					{
						HnTableInfo hnTableInfo = CHaXDBSrv.Instance.TableInfo(nInfoTableInfo);
						if (hnTableInfo != null)
						{
							bOk = hnTableInfo.FillDefaultValues(oNodeInfoRec);
						}
					}
				}
				if (bOk)
				{
					bOk = oNodeHydTab.BlankRecord(oNodeHydRec);
					if (bOk)
					{
						HnTableInfo hnTableInfo = CHaXDBSrv.Instance.TableInfo(nHydTableInfo);
						if (hnTableInfo != null)
						{
							bOk = hnTableInfo.FillDefaultValues(oNodeHydRec);
						}
					}
				}
				if (bOk)
				{
					oNodeActTab = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoANode);
					bOk = oNodeActTab != null;
					if (bOk)
					{
						bOk = oNodeActTab.BlankRecord(oNodeActRec);
					}
				}
				if (bOk)
				{
					nFldX = oNodeGeoRec.FindField("X", 1);
					nFldY = oNodeGeoRec.FindField("Y", 1);
					bOk = nFldX > 0 && nFldY > 0;
				}
			}
			if (bOk)
			{
				oLinkGeoTab = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink);
				bOk = oLinkGeoTab != null;
			}
			if (bOk)
			{
				nFromFld = oLinkGeoTab.FindField("FROM");
				nToFld = oLinkGeoTab.FindField("TO");
				bOk = nFromFld > 0 && nToFld > 0;
			}
			if (!bOk)
			{
				return;
			}
			bDomain = chkApplyDomain.CheckState == CheckState.Checked && chkApplyDomain.Enabled;
			if (bDomain)
			{
				oTableDMLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMLink);
				if (oTableDMLink == null)
				{
					return;
				}
			}
			int nCounter = 0;
			string sMsg;
			if (m_bAppendNode)
			{
				sMsg = "Appending Nodes...";
			}
			else
			{
				sMsg = Resources.STR_FIXING_PIPE_CONNECTIVITY;
			}
			CHaProgressBarSrv.Instance.InitProBar(sMsg, 0, nLinkCount);
			await QueuedTask.Run(delegate
			{
				EditOperation pARecordEdit = new EditOperation();
				pARecordEdit.Callback(delegate
				{
					Polyline pLine = null;
					int nSegCount = 0;
					MapPoint pPtFrom;
					MapPoint pPtTo;
					Geometry pFromSelGeo;
					Feature pFromNodeFeature1;
					Feature pFromNodeFeature2;
					Geometry pToSelGeo;
					Feature pToNodeFeature1;
					Feature pToNodeFeature2;
					while (pLinkFeature != null)
					{
						string sLinkID = Convert.ToString(pLinkFeature[2]);
						bOk = true;
						if (bDomain)
						{
							bOk = oTableDMLink.RecSeek(sLinkID, 1);
						}
						if (bOk)
						{
							bOk = oLinkGeoTab.SeekRecord(sLinkID, oLinkGeoRec, DBConst.XDBRecAccept.Normal, true);
						}
						if (bOk)
						{
							pLine = (Polyline)pLinkFeature.GetShape();
							bOk = pLine != null;
						}
						if (bOk)
						{
							nSegCount = pLine.PointCount;
							bOk = nSegCount > 0;
						}
						if (bOk)
						{
							bool bLinkChanged = false;
							bool bLinkDBChanged = false;
							pPtFrom = pLine.Points[0];
							pPtTo = pLine.Points[nSegCount - 1];

							pFromSelGeo = GeometryEngine.Instance.Buffer(pPtFrom, m_oMapSettings.m_rJunctionSeachingDist);
							pFromNodeFeature1 = null;
							pFromNodeFeature2 = null;
							double rFromDist1 = m_oMapSettings.m_rJunctionSeachingDist;
							double rFromDist2 = m_oMapSettings.m_rJunctionSeachingDist;
							for (int k = 0; k <= 4; k++)
							{
								pNodeFeatureCursor = CHaMapSelection.SpatialSearchFeaturesEx(pNodeFeatureClass[k], pFromSelGeo, SpatialRelationship.Contains, false, "", false, 3).Result;
								GetClosest2Features(pNodeFeatureCursor, pPtFrom, ref rFromDist1, ref rFromDist2, ref pFromNodeFeature1, ref pFromNodeFeature2);
								if (pNodeFeatureCursor != null)
								{
									pNodeFeatureCursor.Dispose();
								}
							}
							pNodeFeatureCursor = null;

							pToSelGeo = GeometryEngine.Instance.Buffer(pPtTo, m_oMapSettings.m_rJunctionSeachingDist);
							pToNodeFeature1 = null;
							pToNodeFeature2 = null;
							double rToDist1 = m_oMapSettings.m_rJunctionSeachingDist;
							double rToDist2 = m_oMapSettings.m_rJunctionSeachingDist;
							for (int k = 0; k <= 4; k++)
							{
								pNodeFeatureCursor = CHaMapSelection.SpatialSearchFeaturesEx(pNodeFeatureClass[k], pToSelGeo, SpatialRelationship.Contains, false, "", false, 3).Result;
								GetClosest2Features(pNodeFeatureCursor, pPtTo, ref rToDist1, ref rToDist2, ref pToNodeFeature1, ref pToNodeFeature2);
								if (pNodeFeatureCursor != null)
								{
									pNodeFeatureCursor.Dispose();
								}
							}
							pNodeFeatureCursor = null;

							if (pFromNodeFeature1 != null && pToNodeFeature1 != null)
							{
								bLinkChanged = true;
								bLinkDBChanged = true;
								string sFromNodeID = Convert.ToString(pFromNodeFeature1[2]);
								string sToNodeID = Convert.ToString(pToNodeFeature1[2]);
								if (sFromNodeID != sToNodeID)
								{
									pLine = ReplaceStartSegment(pLine, (MapPoint)pFromNodeFeature1.GetShape());
									oLinkGeoRec.Item(nFromFld).Value = sFromNodeID;
									pLine = ReplaceEndSegment(pLine, (MapPoint)pToNodeFeature1.GetShape(), nSegCount);
									oLinkGeoRec.Item(nToFld).Value = sToNodeID;
								}
								else if (rFromDist1 < rToDist1)
								{
									if (pToNodeFeature2 != null)
									{
										string sSecondToNodeID = Convert.ToString(pToNodeFeature2[2]);
										if (sSecondToNodeID != sFromNodeID)
										{
											pLine = ReplaceStartSegment(pLine, (MapPoint)pFromNodeFeature1.GetShape());
											oLinkGeoRec.Item(nFromFld).Value = sFromNodeID;
											pLine = ReplaceEndSegment(pLine, (MapPoint)pToNodeFeature2.GetShape(), nSegCount);
											oLinkGeoRec.Item(nToFld).Value = sSecondToNodeID;
										}
									}
								}
								else if (pFromNodeFeature2 != null)
								{
									string sSecondFromNodeID = Convert.ToString(pFromNodeFeature2[2]);
									if (sSecondFromNodeID != sToNodeID)
									{
										pLine = ReplaceStartSegment(pLine, (MapPoint)pFromNodeFeature2.GetShape());
										oLinkGeoRec.Item(nFromFld).Value = sSecondFromNodeID;
										pLine = ReplaceEndSegment(pLine, (MapPoint)pToNodeFeature1.GetShape(), nSegCount);
										oLinkGeoRec.Item(nToFld).Value = sToNodeID;
									}
								}
							}
							if (bLinkChanged)
							{
								pLinkFeature.SetShape(pLine);
								pLinkFeature.Store();
							}
							if (bLinkDBChanged)
							{
								oLinkGeoTab.UpdateRecord(oLinkGeoRec, true, false);
							}
						}
						nCounter++;
						CHaProgressBarSrv.Instance.StepProBar(nCounter, false);
						pLinkFeatureCursor.MoveNext();
						pLinkFeature = (Feature)pLinkFeatureCursor.Current;
					}
				}, new Dataset[] { pNodeFeatureClass[nNodeElmType], pLinkFeatureClass });
				try
				{
					if (pARecordEdit.Execute())
					{
						Project.Current.SaveEditsAsync();
					}
					else
					{
						CMsgSrv.SysMsg(pARecordEdit.ErrorMessage, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.ApplicationModal);
					}
				}
				catch (GeodatabaseException ex)
				{
					CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.ApplicationModal);
				}
			});
		}
		catch (Exception ex2)
		{
			CMsgSrv.SysMsg(Resources.STR_FILL_LINK_CONNECTIVITY + ex2, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.StatusBar);
		}
		finally
		{
			CHaProgressBarSrv.Instance.ResetProBar();
			if (oNodeGeoTab != null)
			{
				oNodeGeoTab.Reset();
			}
			oNodeGeoTab = null;
			if (oNodeInfoTab != null)
			{
				oNodeInfoTab.Reset();
			}
			oNodeInfoTab = null;
			if (oNodeHydTab != null)
			{
				oNodeHydTab.Reset();
			}
			oNodeHydTab = null;
			if (oNodeActTab != null)
			{
				oNodeActTab.Reset();
			}
			oNodeActTab = null;
			if (oLinkGeoTab != null)
			{
				oLinkGeoTab.Reset();
			}
			oLinkGeoTab = null;
			if (oTableDMLink != null)
			{
				oTableDMLink.Reset();
			}
			oTableDMLink = null;
			if (pNodeInsertFeatureCursor != null)
			{
				pNodeInsertFeatureCursor.Dispose();
			}
			if (pLinkFeatureCursor != null)
			{
				pLinkFeatureCursor.Dispose();
			}
			if (pNodeFeatureCursor != null)
			{
				pNodeFeatureCursor.Dispose();
			}
		}
		if (bDomain)
		{
			await CHaDataExchange.Instance.UpdateDomain2DB(false);
		}
		else
		{
			await QueuedTask.Run(delegate
			{
				_ = CHaDataExchange.Instance.UpdateAll2DB(1);
			});
		}
		Close();
	}

	private static Polyline ReplaceStartSegment(Polyline pLine, MapPoint pNewStart)
	{
		PolylineBuilderEx pBuilder = new PolylineBuilderEx(pLine);
		Segment pSegment = LineBuilderEx.CreateLineSegment(pNewStart, pLine.Points[1]);
		pBuilder.ReplaceSegment(0, 0, pSegment);
		return pBuilder.ToGeometry();
	}

	private static Polyline ReplaceEndSegment(Polyline pLine, MapPoint pNewEnd, int nSegCount)
	{
		int nLastPart = pLine.Parts.Count - 1;
		PolylineBuilderEx pBuilder = new PolylineBuilderEx(pLine);
		Segment pSegment = LineBuilderEx.CreateLineSegment(pLine.Points[nSegCount - 2], pNewEnd);
		pBuilder.ReplaceSegment(nLastPart, pBuilder.GetSegmentCount(nLastPart) - 1, pSegment);
		return pBuilder.ToGeometry();
	}

	private bool GetClosest2Features(RowCursor pFeatureCursor, Geometry pProximityShape, ref double rDist1, ref double rDist2, ref Feature pFeature1, ref Feature pFeature2)
	{
		pFeatureCursor.MoveNext();
		Row current = pFeatureCursor.Current;
		if (current != null)
		{
			Feature pFeature = (Feature)current;
			if (pFeature1 == null)
			{
				rDist1 = GeometryEngine.Instance.Distance(pProximityShape, pFeature.GetShape());
				pFeature1 = pFeature;
				pFeatureCursor.MoveNext();
			}
			for (pFeature = (Feature)pFeatureCursor.Current; pFeature != null; pFeature = (Feature)pFeatureCursor.Current)
			{
				double rDist = GeometryEngine.Instance.Distance(pProximityShape, pFeature.GetShape());
				if (rDist < rDist1)
				{
					rDist2 = rDist1;
					pFeature2 = pFeature1;
					rDist1 = rDist;
					pFeature1 = pFeature;
				}
				else if (rDist < rDist2)
				{
					rDist2 = rDist;
					pFeature2 = pFeature;
				}
				pFeatureCursor.MoveNext();
			}
			return true;
		}
		return true;
	}

	public void cmdDistance_Click(object eventSender, EventArgs eventArgs)
	{
		try
		{
			CMsgSrv.SysMsg(Resources.STR_PLEASE_SPECIFY_THE_DISTANCE_BY, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.StatusBar);
			Envelope val = (Envelope)CHaMapSelection.GetHotSelectObject(GlobalEnum.HotSelMode.Rectangle, base.Handle);
			if (val != null && !val.IsEmpty)
			{
				double num = (val.Width + val.Height) / 2.0;
				txtDistance.Text = num.ToString();
			}
		}
		catch (Exception ex)
		{
			CMsgSrv.SysMsg("Get Polygon: " + ex, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.StatusBar);
			CHaWinAPI.EnableWin(base.Handle, true);
		}
	}

	public bool Init(CHaMapSettings oMapSettings)
	{
		m_oMapSettings = oMapSettings;
		txtDistance.Text = m_oMapSettings.m_rJunctionSeachingDist.ToString();
		cmbNode.Items.Clear();
		cmbNode.Items.Add("Junction");
		cmbNode.Items.Add("Tank");
		cmbNode.Items.Add("Reservoir");
		cmbNode.Items.Add("Pump");
		cmbNode.Items.Add("Valve");
		cmbNode.SelectedIndex = 0;
		cmbLink.Items.Clear();
		cmbLink.Items.Add("Pipe");
		cmbLink.SelectedIndex = 0;
		chkAutoMode.CheckState = CheckState.Checked;
		optMethodNeighborSearch.Checked = true;
		if (CHaFacilityDomainSrv.Instance.HasDomainEx(false))
		{
			chkApplyDomain.Enabled = true;
			chkApplyDomain.CheckState = CheckState.Checked;
		}
		else
		{
			chkApplyDomain.Enabled = false;
		}
		chkAutoMode.Enabled = m_bAppendNode;
		lblNode.Enabled = m_bAppendNode;
		cmbNode.Enabled = m_bAppendNode;
		lblLink.Enabled = m_bAppendNode;
		cmbLink.Enabled = m_bAppendNode;
		if (m_bAppendNode)
		{
			Text = "Append Nodes";
			cmdConvert.Text = "Append";
			frmMethod.Visible = false;
			frmMode.Visible = true;
		}
		else
		{
			Text = Resources.STR_FILL_PIPE_CONNECTIVITY;
			cmdConvert.Text = "Fill";
			frmMethod.Visible = true;
			frmMode.Visible = false;
		}
		return true;
	}

	private bool AddPolylineNode(MapPoint pPt, int nElmType, string sNodeID, FeatureClass pFeatureClass)
	{
		bool result = false;
		int nType = CHaModelSrv.Instance.ElmType2IDType(nElmType);
		frmIDSuggestion frmIDSuggestion = new frmIDSuggestion();
		frmIDSuggestion.m_nIDType = nType;
		frmIDSuggestion.m_nIDType2 = -1;
		frmIDSuggestion.m_bGetDescription = false;
		if (frmIDSuggestion.Init())
		{
			frmIDSuggestion.ShowDialog();
			if (!frmIDSuggestion.m_bOK)
			{
				return result;
			}
			sNodeID = frmIDSuggestion.m_sID;
		}
		else
		{
			return result;
		}
		return result;
	}

	public void frmPolylineConversion_KeyUp(object eventSender, KeyEventArgs eventArgs)
	{
		if (eventArgs.KeyCode == Keys.F1)
		{
			if (m_bAppendNode)
			{
				HxDll.Hx_RunHelp(base.Handle, 15, 310);
			}
			else
			{
				HxDll.Hx_RunHelp(base.Handle, 15, 104);
			}
		}
	}

	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPolylineConversion));
		ToolTip1 = new ToolTip(components);
		cmdDistance = new Button();
		txtDistance = new TextBox();
		chkApplyDomain = new CheckBox();
		frmMode = new GroupBox();
		cmbLink = new ComboBox();
		chkAutoMode = new CheckBox();
		cmbNode = new ComboBox();
		lblLink = new Label();
		lblNode = new Label();
		cmdConvert = new Button();
		cmdCancel = new Button();
		frmMethod = new GroupBox();
		Picture1 = new Panel();
		optMethodNeighborSearch = new RadioButton();
		optMethodSpatialSearch = new RadioButton();
		Label1 = new Label();
		frmMode.SuspendLayout();
		frmMethod.SuspendLayout();
		Picture1.SuspendLayout();
		SuspendLayout();
		cmdDistance.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(cmdDistance, "cmdDistance");
		cmdDistance.ForeColor = System.Drawing.SystemColors.ControlText;
		cmdDistance.Name = "cmdDistance";
		cmdDistance.UseVisualStyleBackColor = false;
		cmdDistance.Click += cmdDistance_Click;
		txtDistance.AcceptsReturn = true;
		txtDistance.BackColor = System.Drawing.SystemColors.Window;
		txtDistance.Cursor = Cursors.IBeam;
		resources.ApplyResources(txtDistance, "txtDistance");
		txtDistance.ForeColor = System.Drawing.SystemColors.WindowText;
		txtDistance.Name = "txtDistance";
		chkApplyDomain.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(chkApplyDomain, "chkApplyDomain");
		chkApplyDomain.ForeColor = System.Drawing.SystemColors.ControlText;
		chkApplyDomain.Name = "chkApplyDomain";
		chkApplyDomain.UseVisualStyleBackColor = false;
		frmMode.BackColor = System.Drawing.SystemColors.Control;
		frmMode.Controls.Add(cmbLink);
		frmMode.Controls.Add(chkAutoMode);
		frmMode.Controls.Add(cmbNode);
		frmMode.Controls.Add(lblLink);
		frmMode.Controls.Add(lblNode);
		frmMode.FlatStyle = FlatStyle.System;
		resources.ApplyResources(frmMode, "frmMode");
		frmMode.ForeColor = System.Drawing.SystemColors.ControlText;
		frmMode.Name = "frmMode";
		frmMode.TabStop = false;
		cmbLink.BackColor = System.Drawing.SystemColors.Window;
		cmbLink.DropDownStyle = ComboBoxStyle.DropDownList;
		resources.ApplyResources(cmbLink, "cmbLink");
		cmbLink.ForeColor = System.Drawing.SystemColors.WindowText;
		cmbLink.Name = "cmbLink";
		chkAutoMode.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(chkAutoMode, "chkAutoMode");
		chkAutoMode.ForeColor = System.Drawing.SystemColors.ControlText;
		chkAutoMode.Name = "chkAutoMode";
		chkAutoMode.UseVisualStyleBackColor = false;
		cmbNode.BackColor = System.Drawing.SystemColors.Window;
		cmbNode.DropDownStyle = ComboBoxStyle.DropDownList;
		resources.ApplyResources(cmbNode, "cmbNode");
		cmbNode.ForeColor = System.Drawing.SystemColors.WindowText;
		cmbNode.Name = "cmbNode";
		lblLink.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(lblLink, "lblLink");
		lblLink.ForeColor = System.Drawing.SystemColors.ControlText;
		lblLink.Name = "lblLink";
		lblNode.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(lblNode, "lblNode");
		lblNode.ForeColor = System.Drawing.SystemColors.ControlText;
		lblNode.Name = "lblNode";
		cmdConvert.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(cmdConvert, "cmdConvert");
		cmdConvert.ForeColor = System.Drawing.SystemColors.ControlText;
		cmdConvert.Name = "cmdConvert";
		cmdConvert.UseVisualStyleBackColor = false;
		cmdConvert.Click += cmdConvert_Click;
		cmdCancel.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(cmdCancel, "cmdCancel");
		cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
		cmdCancel.Name = "cmdCancel";
		cmdCancel.UseVisualStyleBackColor = false;
		cmdCancel.Click += cmdCancel_Click;
		frmMethod.BackColor = System.Drawing.SystemColors.Control;
		frmMethod.Controls.Add(Picture1);
		frmMethod.FlatStyle = FlatStyle.System;
		resources.ApplyResources(frmMethod, "frmMethod");
		frmMethod.ForeColor = System.Drawing.SystemColors.ControlText;
		frmMethod.Name = "frmMethod";
		frmMethod.TabStop = false;
		Picture1.BackColor = System.Drawing.SystemColors.Control;
		Picture1.Controls.Add(optMethodNeighborSearch);
		Picture1.Controls.Add(optMethodSpatialSearch);
		resources.ApplyResources(Picture1, "Picture1");
		Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
		Picture1.Name = "Picture1";
		Picture1.TabStop = true;
		optMethodNeighborSearch.BackColor = System.Drawing.SystemColors.Control;
		optMethodNeighborSearch.ForeColor = System.Drawing.SystemColors.ControlText;
		resources.ApplyResources(optMethodNeighborSearch, "optMethodNeighborSearch");
		optMethodNeighborSearch.Name = "optMethodNeighborSearch";
		optMethodNeighborSearch.TabStop = true;
		optMethodNeighborSearch.Tag = 0;
		optMethodNeighborSearch.UseVisualStyleBackColor = false;
		optMethodSpatialSearch.BackColor = System.Drawing.SystemColors.Control;
		optMethodSpatialSearch.ForeColor = System.Drawing.SystemColors.ControlText;
		resources.ApplyResources(optMethodSpatialSearch, "optMethodSpatialSearch");
		optMethodSpatialSearch.Name = "optMethodSpatialSearch";
		optMethodSpatialSearch.TabStop = true;
		optMethodSpatialSearch.Tag = 1;
		optMethodSpatialSearch.UseVisualStyleBackColor = false;
		Label1.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(Label1, "Label1");
		Label1.ForeColor = System.Drawing.SystemColors.ControlText;
		Label1.Name = "Label1";
		resources.ApplyResources(this, "$this");
		AutoScaleMode = AutoScaleMode.Font;
		BackColor = System.Drawing.SystemColors.Control;
		Controls.Add(cmdDistance);
		Controls.Add(txtDistance);
		Controls.Add(chkApplyDomain);
		Controls.Add(frmMode);
		Controls.Add(cmdConvert);
		Controls.Add(cmdCancel);
		Controls.Add(frmMethod);
		Controls.Add(Label1);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		KeyPreview = true;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "frmPolylineConversion";
		ShowInTaskbar = false;
		KeyUp += frmPolylineConversion_KeyUp;
		frmMode.ResumeLayout(false);
		frmMethod.ResumeLayout(false);
		Picture1.ResumeLayout(false);
		ResumeLayout(false);
		PerformLayout();
	}
}
