using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.Common.Graph;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;
using NorvaTix.HaUDFSrv.Properties;
using Microsoft.VisualBasic;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;

namespace NorvaTix.HaUDFSrv
{
	internal partial class frmUDFSequence : Form
	{
		private async void cmdSelPath_Click(object sender, EventArgs e)
		{
			new CHaStrHandle();
			_ = CHaMapSrv.Instance.AoApp;
			CHaMapSelection.ResetSelection(true);
			CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_STARTING_NODE, CHaMsgInfo.MsgType.InfoMsg, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.ApplicationModal, false, true, "");
			string sStartingID = default(string);
			// When m_bHideSeqMgrDuringSelection is set, the form's own Handle is passed to the
			// selection call; otherwise a zero handle is passed.
			if (m_oUDFInfo.m_bHideSeqMgrDuringSelection)
			{
				sStartingID = CHaMapSelection.GetHotSelectID(31, Handle, true);
			}
			else
			{
				sStartingID = CHaMapSelection.GetHotSelectID(31, IntPtr.Zero, true);
			}
			// An empty or null ID ends the click before the second prompt appears.
			if (string.IsNullOrEmpty(sStartingID))
			{
				return;
			}
			CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_AN_ENDING_NODE, CHaMsgInfo.MsgType.InfoMsg, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.ApplicationModal, false, true, "");
			string sEndingID = default(string);
			if (m_oUDFInfo.m_bHideSeqMgrDuringSelection)
			{
				sEndingID = CHaMapSelection.GetHotSelectID(31, Handle, true);
			}
			else
			{
				sEndingID = CHaMapSelection.GetHotSelectID(31, IntPtr.Zero, true);
			}
			if (string.IsNullOrEmpty(sEndingID))
			{
				return;
			}
			// Each picked ID is resolved to its shape, and a missing shape for either ID ends the
			// click before any line is built.
			Geometry pStartingNode = await CHaMapSelection.GetShapeByID(true, sStartingID);
			if (pStartingNode == null)
			{
				return;
			}
			Geometry pEndingNode = await CHaMapSelection.GetShapeByID(true, sEndingID);
			if (pEndingNode == null)
			{
				return;
			}
			// The casts require both resolved shapes to be MapPoint instances.
			MapPoint[] pPoints = new MapPoint[2]
			{
				(MapPoint)pStartingNode,
				(MapPoint)pEndingNode
			};
			Polyline pPolyline = null;
			// PolylineBuilderEx runs inside QueuedTask.Run, the ArcGIS Pro worker thread. The
			// closure assigns pPolyline, which is read only after the await completes.
			await QueuedTask.Run(delegate
			{
				pPolyline = PolylineBuilderEx.CreatePolyline(pPoints);
			});
			await SelectPipePath(pPolyline, sStartingID, sEndingID);
		}

		/// <summary>
		/// Returns false when the map, layer cursor, first feature or either table is missing, or
		/// when any exception occurs. It returns true even when no path is found. The cursor and
		/// both tables are released in finally on every exit path.
		/// </summary>
		private async Task<bool> SelectPipePath(Polyline pPolyline, string sStartingNode, string sEndingNode)
		{
			PipePathState oState = new PipePathState();
			oState.oTableLink = null;
			oState.oTablePipeHyd = null;
			oState.pFeatureCursor = null;
			try
			{
				Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
				if (pMap == null)
				{
					return false;
				}
				FeatureLayer pFeatureLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBasePipeElm, "");
				await CHaLayerSrv.GetFeatureClass(pFeatureLayer);
				// The search area is the start-to-end line widened by 1000.0, so features near the
				// straight line between the two nodes are picked up.
				Geometry pBuffer = await CHaCommonMapUtl.GetBuffer(pPolyline, 1000.0);
				oState.pFeatureCursor = await CHaMapSelection.SpatialSearchFeatures(pFeatureLayer, pBuffer, "", SpatialRelationship.Intersects, 3, false);
				if (oState.pFeatureCursor == null)
				{
					return false;
				}
				// Only the first row of the cursor is read, and its field at index 2 is kept in
				// oState.sID.
				Row pRow = await CHaLayerSrv.GetFirstRow(oState.pFeatureCursor);
				oState.pFeature = (Feature)pRow;
				if (oState.pFeature == null)
				{
					return false;
				}
				oState.sID = (string)oState.pFeature[2];
				oState.oTableLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
				if (oState.oTableLink == null)
				{
					return false;
				}
				oState.oTablePipeHyd = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPipeHyd, -999, -999);
				if (oState.oTablePipeHyd == null)
				{
					return false;
				}
				oState.pHashtable = new Hashtable();
				oState.pSpanningTree = new CHnSpanningTree();
				oState.oFld = new HnField();
				// The FROM, TO and LENGTH field indexes are resolved once here, because
				// LoadNetwork reads them from oState.
				oState.nFromFld = oState.oTableLink.FindField("FROM");
				oState.nToFld = oState.oTableLink.FindField("TO");
				oState.nLengthFld = oState.oTablePipeHyd.FindField("LENGTH");
				// LoadNetwork must run after the tables, hashtable, tree and field indexes are all
				// set on oState. It runs on the worker thread.
				await QueuedTask.Run(oState.LoadNetwork);
				// The path is computed between the picked node IDs. Each entry is appended in path
				// order unless lstPipe already holds it, so a second selection extends the list
				// instead of repeating entries.
				List<string> list = oState.pSpanningTree.GetShortestPath(sStartingNode, sEndingNode);
				if (list != null && list.Count > 0)
				{
					for (int i = 0; i < list.Count; i++)
					{
						if (!IsLinkDuplicated(list[i]))
						{
							lstPipe.Items.Add(list[i]);
						}
					}
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				// This cleanup also runs after the early returns above; a null check guards each
				// resource that was never opened.
				if (oState.pFeatureCursor != null)
				{
					oState.pFeatureCursor.Dispose();
				}
				oState.pFeatureCursor = null;
				if (oState.oTableLink != null)
				{
					oState.oTableLink.Reset();
				}
				oState.oTableLink = null;
				if (oState.oTablePipeHyd != null)
				{
					oState.oTablePipeHyd.Reset();
				}
				oState.oTablePipeHyd = null;
			}
		}

		/// <summary>
		/// Does a linear, case-sensitive scan of lstPipe. For example, with items "P1" and "P2",
		/// the ID "P2" returns true on the second pass.
		/// </summary>
		private bool IsLinkDuplicated(string sID)
		{
			if (lstPipe.Items.Count < 1)
			{
				return false;
			}
			for (int i = 0; i < lstPipe.Items.Count; i++)
			{
				if (sID == (string)lstPipe.Items[i])
				{
					return true;
				}
			}
			return false;
		}

		private void cmdSort_Click(object sender, EventArgs e)
		{
			FpSpreadWrap.SortSpread(spdValveOp.fpspd, false);
		}

		private void optZoomExtent0_CheckedChanged(object sender, EventArgs e)
		{
			// Both radio handlers read optZoomExtent1, so the two extent buttons are enabled
			// exactly when that option is checked, whichever radio button raised the event.
			bool enabled = optZoomExtent1.Checked;
			btnVisibleExtent.Enabled = enabled;
			enabled = optZoomExtent1.Checked;
			btnDefineExtent.Enabled = enabled;
		}

		private void optZoomExtent1_CheckedChanged(object sender, EventArgs e)
		{
			bool enabled = optZoomExtent1.Checked;
			btnVisibleExtent.Enabled = enabled;
			enabled = optZoomExtent1.Checked;
			btnDefineExtent.Enabled = enabled;
		}

		private void btnVisibleExtent_Click(object sender, EventArgs e)
		{
			// With no active view or no extent, the previously stored bounds stay unchanged.
			MapView active = MapView.Active;
			if (active == null)
			{
				return;
			}
			Envelope extent = active.Extent;
			if (extent == null)
			{
				return;
			}
			m_rMinX = extent.XMin;
			m_rMaxX = extent.XMax;
			m_rMinY = extent.YMin;
			m_rMaxY = extent.YMax;
		}

		private void btnDefineExtent_Click(object sender, EventArgs e)
		{
			// The user drags a bounding box. A null or empty result leaves the stored bounds
			// unchanged.
			Geometry hotSelectObject = CHaMapSelection.GetHotSelectObject(Obvebex.Common.GlobalEnum.HotSelMode.hsmBBox, Handle);
			if (hotSelectObject != null && !hotSelectObject.IsEmpty)
			{
				Envelope extent = hotSelectObject.Extent;
				if (extent == null)
				{
					return;
				}
				m_rMinX = extent.XMin;
				m_rMaxX = extent.XMax;
				m_rMinY = extent.YMin;
				m_rMaxY = extent.YMax;
			}
		}

		private async void spdHighPressJct_CellClick(object sender, CellClickEventArgs e)
		{
			// A negative row index, from a header click, is ignored.
			if (e.Row < 0)
			{
				return;
			}
			string sJunctionID = "";
			// The clicked cell's trimmed text is used as the junction ID, and blank cells stop
			// here.
			sJunctionID = CHaStrHandle.StrTrim(spdWrapHighPressJunct.fpspd.ActiveSheet.Cells[e.Row, e.Column].Text);
			if (sJunctionID.Length < 1)
			{
				return;
			}
			Feature feature = await CHaMapSelection.GetFeatureByID(1, sJunctionID);
			if (feature == null)
			{
				return;
			}
			CHaMapSrv.Instance.GetAoFocusMap();
		}

		private async void spdHighVelocityPipes_CellClick(object sender, CellClickEventArgs e)
		{
			// A negative row index, from a header click, is ignored.
			if (e.Row < 0)
			{
				return;
			}
			string sPipeID = "";
			// The clicked cell's trimmed text is the pipe ID, and it is looked up with element
			// type 32 instead of 1.
			sPipeID = CHaStrHandle.StrTrim(spdWrapHighVelocityPipe.fpspd.ActiveSheet.Cells[e.Row, e.Column].Text);
			if (sPipeID.Length < 1)
			{
				return;
			}
			Feature feature = await CHaMapSelection.GetFeatureByID(32, sPipeID);
			if (feature == null)
			{
				return;
			}
			CHaMapSrv.Instance.GetAoFocusMap();
		}

		[DebuggerNonUserCode]
		public frmUDFSequence()
		{
			InitializeComponent();
		}

		[DebuggerNonUserCode]
		protected override void Dispose(bool Disposing)
		{
			// The designer's components container is disposed only during explicit disposal, not
			// from a finalizer.
			if (Disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(Disposing);
		}
	}
}
