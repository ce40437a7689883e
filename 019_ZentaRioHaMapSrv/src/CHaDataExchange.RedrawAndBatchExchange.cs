/*
 * Synchronises single network elements, whole element types and batch exchanges between map
 * feature layers and the model database, mostly running ArcGIS Pro edits inside QueuedTask.Run.
 * Redrawing pulls attributes and geometry from the database into a feature (found by ID or newly
 * created), while the Update methods push map geometry back into the node and link tables.
 * ForceFullNetwork and ForceRedraw clear layers, copy ID lists into a staging table, and rebuild
 * through RealizeXngNode or RealizeXngLink. BatchExchange fills a 29-slot data-source array and
 * hands a copy to BatchExchangeEx, which walks the GIS gateway records in SEQ order and calls
 * GISExchange for each flagged record.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.Common.Core.Forms;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using ZentaRio.HaMapSrv.Forms;
using ZentaRio.HaMapSrv.Properties;
using ZentaRio.HaServices;
using Microsoft.VisualBasic;
using System;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace ZentaRio.HaMapSrv
{
	internal sealed partial class CHaDataExchange : CHaDataExchangeBase, IHaDataExchange
	{
        /// <summary>
        /// Returns true only when the element's fields were filled from the database; false covers
        /// no focus map, a cancelled or empty ID, an ID absent from the database, or a node ID
        /// found in none of the node join tables. Everything runs inside QueuedTask.Run because
        /// creating and storing rows needs the ArcGIS Pro worker thread.
        /// </summary>
        public async Task<bool> RedrawSingleElmFromDB(bool bIsNode, string sID)
		{
            bool result = await QueuedTask.Run(async () =>
             {

                 bool bRedrawSingleElmFromDB = false;
                 bRedrawSingleElmFromDB = false;
                 Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
                 if (pMap == null)
                 {
                     return bRedrawSingleElmFromDB;
                 }
                 bool bAddNew = false;
                 // An empty ID prompts the user with frmGetID; cancelling returns false without
                 // any message.
                 if (sID.Length < 1)
                 {
                     frmGetID frmGetID1 = new frmGetID();
                     frmGetID1.Text = "Redraw " + (bIsNode ? "Node " : "Pipe ") + "from Database";
                     frmGetID1.ShowDialog();
                     if (frmGetID1.m_bOk)
                     {
                         sID = frmGetID1.m_sID;
                     }
                     else
                     {
                         return bRedrawSingleElmFromDB;
                     }
                 }
                 if (sID.Length < 1)
                 {
                     return bRedrawSingleElmFromDB;
                 }
                 // The existence check counts only enabled records, the same rule the join-table
                 // lookups below use.
                 if (!CHaMapIDSuggest.IsIDExisting(sID, bIsNode,
                     false, DBConst.XDBRecAccept.AcceptEnableOnly))
                 {
                     CMsgSrv.SysMsg((bIsNode ? "Node" : "Link") + " '" + sID + Resources.STR_IS_NOT_EXISTING,
                         CHaMsgInfo.MsgType.MsgError,
                         CHaMsgInfo.MsgPlace.StatusBar, Constants.vbApplicationModal, false, true, "");
                     return bRedrawSingleElmFromDB;
                 }
                 // nElmType here is the code passed to SelectElementByID for the search, 31 for a
                 // node and 32 for a link; it is separate from the layer type codes 0 to 5 chosen
                 // below.
                 ArcGIS.Core.Data.RowCursor pFeatureCursor = null;
                 int nElmType;
                 if (bIsNode)
                 {
                     nElmType = 31;
                 }
                 else
                 {
                     nElmType = 32;
                 }
                 Feature pFeature = await CHaMapSelection.SelectElementByID(pMap, nElmType, sID, false, false, false);

                 RowBuffer pFeatureBuffer = null;
                 FeatureClass pFeatureClass;
                 int nLayerElmType;
                 // When the element is not yet on the map, a new row buffer is made in the layer
                 // for its type. A node's layer comes from whichever node join table holds the ID,
                 // and links always use layer type 5.
                 if (pFeature == null)
                 {
                     bAddNew = true;
                     if (bIsNode)
                     {
                         nLayerElmType = GetNodeElmTypeByID(sID);
                         if (nLayerElmType < 0)
                         {
                             CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_NODE + sID + Resources.STR_IN_DATABASE, CHaMsgInfo.MsgType.MsgError,
                                 CHaMsgInfo.MsgPlace.StatusBar,
                                 Constants.vbApplicationModal, false, true, "");
                             return bRedrawSingleElmFromDB;
                         }
                     }
                     else
                     {
                         nLayerElmType = 5;
                     }
                     pFeatureClass = await CHaLayerSrv.GetFeatureClass(((FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, nLayerElmType, "")));
                     pFeatureBuffer = pFeatureClass.CreateRowBuffer();
                 }
                 else
                 {
                     pFeatureClass = pFeature.GetTable();
                 }
                 await CHaLayerSrv.GetFeatureClassDefinition(pFeatureClass);
                 // The buffer or feature is written back whatever the fill step returned; only the
                 // message, the save and the refresh depend on that result.
                 if (bAddNew)
                 {
                     bRedrawSingleElmFromDB = await RedrawSingleElmFromDBEx(bIsNode, sID, pFeatureBuffer);
                     pFeatureClass.CreateRow(pFeatureBuffer);
                 }
                 else
                 {
                     bRedrawSingleElmFromDB = await RedrawSingleElmFromDBEx(bIsNode, sID, pFeature);
                     pFeature.Store();
                 }
                 if (!bRedrawSingleElmFromDB)
                 {
                     CMsgSrv.SysMsg(Resources.STR_UNABLE_TO_REDRAW + (bIsNode ? "Node" : "Link") + (" '" + sID + "'."),
                         CHaMsgInfo.MsgType.MsgInformation, CHaMsgInfo.MsgPlace.Status,
                         Constants.vbInformation, false, true, "");
                 }
                 else
                 {
                     // Saving edits before the refresh makes the redrawn element visible on the
                     // map.
                     await Project.Current.SaveEditsAsync();
                     CHaCommonMapUtl.RefreshMap(0, null, null, true);
                 }
                 if (pFeatureCursor != null)
                 {
                     pFeatureCursor.Dispose();
                 }
                 if (pFeatureBuffer != null)
                 {
                     pFeatureBuffer.Dispose();
                 }
                 if (pFeatureClass != null)
                 {
                     pFeatureClass.Dispose();
                 }
                 if (pFeature != null)
                 {
                     pFeature.Dispose();
                 }
                 return bRedrawSingleElmFromDB;
             }, TaskCreationOptions.None);
            return result;
		}

		/// <summary>
		/// Searches the join tables for node types 0 to 4 in order and returns the first type
		/// holding the ID as an enabled record, or -1 if none does. For example, an ID present in
		/// types 2 and 3 yields 2.
		/// </summary>
		private int GetNodeElmTypeByID(string sID)
		{
			int nElmType = -1;
			for (int i = 0; i <= 4; i++)
			{
				bool flag = CHaXDBSrv.Instance.RecSeek(sID, CHaXDBSrv.Instance.GetJoinTableInfo(0, i), DBConst.XDBRecAccept.AcceptEnableOnly);
				if (flag)
				{
					return i;
				}
			}
			return nElmType;
		}

		/// <summary>
		/// Same search as GetNodeElmTypeByID, restricted to type 5, so the result is either 5 or
		/// -1.
		/// </summary>
		private int GetLinkElmTypeByID(string sID)
		{
			int nElmType = -1;
			for (int i = 5; i <= 5; i++)
			{
				bool flag = CHaXDBSrv.Instance.RecSeek(sID, CHaXDBSrv.Instance.GetJoinTableInfo(0, i), DBConst.XDBRecAccept.AcceptEnableOnly);
				if (flag)
				{
					return i;
				}
			}
			return nElmType;
		}

		/// <summary>
		/// Routes to the node or link redraw; feat is either a RowBuffer for a new element or an
		/// existing Feature, and it is passed through untouched.
		/// </summary>
		public async Task<bool> RedrawSingleElmFromDBEx(bool bIsNode, string sID, object feat)
		{
			bool bRedrawSingleElmFromDBEx = false;
			if (bIsNode)
			{
				bRedrawSingleElmFromDBEx = RedrawSingleNodeFromDB(sID, feat);
			}
			else
			{
				bRedrawSingleElmFromDBEx = await RedrawSingleLinkFromDB(sID, feat);
			}
			return bRedrawSingleElmFromDBEx;
		}

		/// <summary>
		/// Opens the node table and lets UpdateNodeFromDBEx copy the record for sID into feat. Any
		/// exception is swallowed and yields false, and the table is reset on every path.
		/// </summary>
		public bool RedrawSingleNodeFromDB(string sID, object feat)
		{
			bool bRedrawSingleNodeFromDB = false;
			XDBTable oTableNode = null;
			try
			{
				bRedrawSingleNodeFromDB = false;
				oTableNode = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoNode, -999, -999);
				bool flag = oTableNode != null;
				if (flag)
				{
					bRedrawSingleNodeFromDB = UpdateNodeFromDBEx(sID, feat, oTableNode, -1, -1, true);
				}
			}
			catch
			{

			}
			if (oTableNode != null)
			{
				oTableNode.Reset();
			}
			oTableNode = null;
			return bRedrawSingleNodeFromDB;
		}

		/// <summary>
		/// All three tables (link, vertex, node) must open before UpdateLinkFromDBEx runs; each
		/// open is tried only if the previous one succeeded. Exceptions give false, and whichever
		/// tables did open are reset afterwards.
		/// </summary>
		public async Task<bool> RedrawSingleLinkFromDB(string sID, object feat)
		{
			bool bRedrawSingleLinkFromDB = false;
			XDBTable oTableLink = null;
			XDBTable oTableVertex = null;
			XDBTable oTableNode = null;

			try
			{
				bRedrawSingleLinkFromDB = false;
				oTableLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
				bool flag = oTableLink != null;
				if (flag)
				{
					oTableVertex = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoVertex, -999, -999);
					flag = (oTableVertex != null);
				}
				if (flag)
				{
					oTableNode = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoNode, -999, -999);
					flag = (oTableNode != null);
				}
				if (flag)
				{
					bRedrawSingleLinkFromDB = await UpdateLinkFromDBEx(sID, feat, oTableLink, oTableVertex,
						oTableNode, -1, -1, true, false);
				}
			}
			catch
			{

			}
			if (oTableLink != null)
			{
				oTableLink.Reset();
			}
			if (oTableVertex != null)
			{
				oTableVertex.Reset();
			}
			if (oTableNode != null)
			{
				oTableNode.Reset();
			}
			return bRedrawSingleLinkFromDB;
		}

		/// <summary>
		/// Rebuilds every node layer (types 0 to 4) or the link layer (type 5) from the database.
		/// Map elements are deleted first, so if CopyTableIDs fails the layers stay empty and
		/// nothing is saved or refreshed.
		/// </summary>
		public async Task ForceFullNetwork(bool bIsNode, bool bRefresh = false)
		{
			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap != null)
			{
				if (bIsNode)
				{
					for (int i = 0; i <= 4; i++)
					{
						CHaMapDBUtl.Instance.DeleteAllMapElements(pMap, i);
					}
				}
				else
				{
					CHaMapDBUtl.Instance.DeleteAllMapElements(pMap, 5);
				}
				int nRangeProp = -1;
				// The full ID list of the source table is copied into the table that
				// RealizeXngNode or RealizeXngLink then reads. The node path uses 51 into 113 and
				// the link path uses 40 into 112.
				bool flag = CHaXDBSrv.Instance.CopyTableIDs(
					CHaXDBSrv.Instance.GetTablePath(bIsNode ? 51 : 40),
					CHaXDBSrv.Instance.GetTablePath(bIsNode ? 113 : 112), true, true, 1);
				if (flag)
				{
					if (bIsNode)
					{
						await RealizeXngNode(113, GlobalEnum.XngReason.XngForceFull, nRangeProp);
					}
					else
					{
						await RealizeXngLink(112, GlobalEnum.XngReason.XngForceFull, false);
					}
					await Project.Current.SaveEditsAsync();
					if (bRefresh)
					{
						CHaCommonMapUtl.RefreshMap(0, null, null, true);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds one element type. The switch maps the type to its source table and to the
		/// staging table, 113 for node types 0 to 4 and 112 for type 5; for example, type 3 copies
		/// IDs from 74 into 113 and then runs RealizeXngNode. A type outside 0 to 5 leaves both
		/// codes at 0, and the else branch then calls RealizeXngNode.
		/// </summary>
		public async Task ForceRedraw(int nElmType, bool bRefresh)
		{
			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap != null)
			{
				CHaMapDBUtl.Instance.DeleteAllMapElements(pMap, nElmType);
				int nTableInfo = 0;
				int nRealTableInfo = 0;
				switch (nElmType)
				{
					case 0:
						nTableInfo = 35;
						nRealTableInfo = 113;
						break;
					case 1:
						nTableInfo = 101;
						nRealTableInfo = 113;
						break;
					case 2:
						nTableInfo = 85;
						nRealTableInfo = 113;
						break;
					case 3:
						nTableInfo = 74;
						nRealTableInfo = 113;
						break;
					case 4:
						nTableInfo = 106;
						nRealTableInfo = 113;
						break;
					case 5:
						nTableInfo = 63;
						nRealTableInfo = 112;
						break;
				}
				int nRangeProp = -1;
				bool flag = CHaXDBSrv.Instance.CopyTableIDs(CHaXDBSrv.Instance.GetTablePath(nTableInfo),
					CHaXDBSrv.Instance.GetTablePath(nRealTableInfo), true, true, 1);
				if (flag)
				{
					if (nRealTableInfo == 112)
					{
						await RealizeXngLink(112, GlobalEnum.XngReason.XngForceFull, false);
					}
					else
					{
						await RealizeXngNode(113, GlobalEnum.XngReason.XngForceFull, nRangeProp);
					}
					if (bRefresh)
					{
						await CHaCommonMapUtl.RefreshMapEx(true);
					}
				}
			}
		}

		/// <summary>
		/// Asks the user to pick elements with a single-mode hot select, then writes map geometry
		/// for features flagged SELCODE=1 back to the database and clears the selection. If the hot
		/// select returns false, nothing is written and the result is false.
		/// </summary>
		public async Task<bool> UpdateSelectedElmsToDB(bool bIsNode)
		{
			bool bUpdateSelectedElmsToDB = false;
			bUpdateSelectedElmsToDB = false;
			CMsgSrv.SysMsg(Resources.STR_SELECT_THE_DESIRED_ELEMENTS_TO_UPDATE,
				CHaMsgInfo.MsgType.MsgInformation, CHaMsgInfo.MsgPlace.Status, Constants.vbInformation, false, true, "");
			int nElmType;
			if (bIsNode)
			{
				nElmType = 31;
			}
			else
			{
				nElmType = 32;
			}
            bool r = CHaMapSelection.ExcuteHotSelect(System.IntPtr.Zero, nElmType, GlobalEnum.HotSelMode.ModeSingle, false);
			if (r == true)
			{
				if (bIsNode)
				{
					bUpdateSelectedElmsToDB = await UpdateElms2DB(true, false);
				}
				else
				{
					bUpdateSelectedElmsToDB = await UpdateElms2DB(false, false);
				}
				CHaMapSelection.ResetSelection(true);
			}
			return bUpdateSelectedElmsToDB;
		}

		/// <summary>
		/// Domain update: same path as UpdateElms2DB, but the filter is MOTYPE=1, and it runs on
		/// the QueuedTask thread.
		/// </summary>
		public async Task<bool> UpdateDomain2DB(bool bIsNode)
		{
			return await QueuedTask.Run(async () =>
			{
				return await UpdateElms2DB(bIsNode, true);
			}, TaskCreationOptions.None);
			
		}

		/// <summary>
		/// nType 0 pushes the geometry of every feature in node layers 0 to 4, and nType 1 does the
		/// same for the link layer. Any other value returns false. Only layer 0 shows a progress
		/// bar, and the node branch returns true whatever UpdateNodesGeo returned per layer.
		/// </summary>
		public async Task<bool> UpdateAll2DB(int nType)
		{
			return await QueuedTask.Run(() =>
			{
				bool bUpdateAll2DB = false;
				bUpdateAll2DB = false;

				ArcGIS.Desktop.Mapping.Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
				if (pMap == null)
				{
					return bUpdateAll2DB;
				}
				ArcGIS.Core.Data.RowCursor pFeatureCursor = null;
				// A new cursor replaces pFeatureCursor on each pass, so only the last one reaches
				// the Dispose call below.
				if (nType == 0)
				{
					for (int i = 0; i <= 4; i++)
					{
						FeatureLayer pFeatureLayer =
							(FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, i, "");
						pFeatureCursor = pFeatureLayer.GetFeatureClass().Search();
						UpdateNodesGeo(pFeatureCursor, i == 0);
					}
					bUpdateAll2DB = true;
				}
				else if (nType == 1)
				{
					FeatureLayer pFeatureLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, 5, "");
					FeatureClass pFeatureClass = pFeatureLayer.GetFeatureClass();
					pFeatureCursor = pFeatureClass.Search();
					bUpdateAll2DB = UpdateLinksGeo(pFeatureCursor, true, true, true);
				}
				if (pFeatureCursor != null)
				{
					pFeatureCursor.Dispose();
				}
				return bUpdateAll2DB;
			}, TaskCreationOptions.None);
		}

		/// <summary>
		/// Builds the attribute filter (MOTYPE=1 for a domain, SELCODE=1 otherwise) and applies it
		/// to each node layer 0 to 4 or to link layer 5. For nodes the result is true once all five
		/// layers have been processed, regardless of their individual results; for links it is the
		/// result of UpdateElms2DBEx.
		/// </summary>
		public async Task<bool> UpdateElms2DB(bool bIsNode, bool bIsDomain)
		{
			bool bUpdateElms2DB = false;
			bUpdateElms2DB = false;
			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return bUpdateElms2DB;
			}
			string sFilter;
			if (bIsDomain)
			{
				sFilter = Constants.vbNullString + "MOTYPE=" + 1.ToString();

			}
			else
			{
				sFilter = Constants.vbNullString + "SELCODE=1";

			}
			if (sFilter.Length > 0)
			{
				if (bIsNode)
				{
					int i = 0;
					while (i <= 4)
					{
						await UpdateElms2DBEx(pMap, bIsDomain, i, sFilter);
						i++;
					}
					bUpdateElms2DB = true;
				}
				else
				{
					bUpdateElms2DB = await UpdateElms2DBEx(pMap, bIsDomain, 5, sFilter);
				}
			}
			return bUpdateElms2DB;
		}

		/// <summary>
		/// Searches one layer with the filter and sends the matching features to UpdateLinksGeo or
		/// UpdateNodesGeo, depending on whether the type is a node type. A null cursor gives false;
		/// the progress bar appears for nodes only when the type is 0.
		/// </summary>
		public async Task<bool> UpdateElms2DBEx(Map pMap, bool bIsDomain, int nElmType, string sFilter)
		{
			bool bUpdateElms2DBEx = false;
			FeatureLayer pFeatureLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, nElmType, "");
			FeatureClass pFeatureClass = pFeatureLayer.GetFeatureClass();
			ArcGIS.Core.Data.RowCursor pFeatureCursor = null;
			pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureLayer, sFilter, "");
			if (pFeatureCursor != null)
			{
				if (!CHaBase.ModelSrv.IsNodeElm(nElmType))
				{
					bUpdateElms2DBEx = UpdateLinksGeo(pFeatureCursor, true, true, true);
				}
				else
				{
					bUpdateElms2DBEx = UpdateNodesGeo(pFeatureCursor, nElmType == 0);
				}
			}
			if (pFeatureCursor != null)
			{
				pFeatureCursor.Dispose();
			}
			return bUpdateElms2DBEx;
		}

		/// <summary>
		/// Writes each feature's point geometry into the node table record whose ID is in field 2
		/// of the feature. Features without an enabled record are skipped. Returns false for a null
		/// or empty cursor or on an exception, which is reported as a status message; otherwise it
		/// returns true.
		/// </summary>
		public bool UpdateNodesGeo(ArcGIS.Core.Data.RowCursor pFeatureCursor, bool bShowStatusBar)
		{
			XDBTable oTableNode = null;
			HnRecord oRecord = new HnRecord();
			int nRecPos = 0;
			int nRecN = 0;
			int nRecM = 0;
			int nProg = 0;
			string sID = "";
			try
			{
				if (pFeatureCursor == null)
				{
					return false;
				}

				// The first MoveNext positions the cursor on the first feature; the loop below
				// ends when Current becomes null.
				pFeatureCursor.MoveNext();
				ArcGIS.Core.Data.Feature pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
				if (pFeature == null)
				{
					return false;
				}
				oTableNode = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoNode, -999, -999);
				if (oTableNode != null)
				{
					// The positions of the X and Y fields are looked up once and then passed to
					// UpdateNodeGeoEx for every record.
					nRecPos = oTableNode.FindField("X");
					nRecN = oTableNode.FindField("Y");
				}
				// The progress bar is sized by the node table's record count, not by the number of
				// features in the cursor, and it advances one step per feature. A table with no
				// records turns the bar off.
				if (bShowStatusBar)
				{
					nRecM = oTableNode.RecCount(1);
					if (nRecM < 1)
					{
						bShowStatusBar = false;
					}
					else
					{
						CHaProgressBarSrv.Instance.InitProBar(Resources.STR_UPDATING_NODE_GEOMETRY_DATA_FROM_MAP, 0,
							nRecM, 0, 0, 100, null, 1);
					}
				}

				while (pFeature != null)
				{
					sID = Convert.ToString(pFeature[2]);
					MapPoint pMapPoint = (MapPoint)pFeature.GetShape();
					if (oTableNode.SeekRecord(sID, oRecord, DBConst.XDBRecAccept.AcceptEnableOnly, true))
					{
						CHaMapDBUtl.Instance.UpdateNodeGeoEx(sID, oTableNode, pMapPoint, oRecord, nRecPos,
							nRecN);
					}
					pFeatureCursor.MoveNext();
					pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
					if (bShowStatusBar)
					{
						nProg++;
						CHaProgressBarSrv.Instance.StepProBar(nProg, false);
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.MsgInformation, CHaMsgInfo.MsgPlace.Status,
					Constants.vbInformation, false, true, "");
			}
			finally
			{
				// The finally block also runs on the early returns inside try, so the progress bar
				// is reset even when it was never started.
				CHaProgressBarSrv.Instance.ResetProBar();
				if (oTableNode != null)
				{
					oTableNode.Reset();
				}
				oTableNode = null;
				oRecord = null;
			}
			return false;
		}

		/// <summary>
		/// Opens the polyline conversion dialog only when settings are supplied and Init accepts
		/// them. bAppendNode is set on the form before Init.
		/// </summary>
		public void ConvertPolylines(CHaMapSettings oMapSettings, bool bAppendNode)
		{
			if (oMapSettings == null)
			{
				return;
			}
			frmPolylineConversion frmPolylineConversion1 = new frmPolylineConversion();
			frmPolylineConversion1.m_bAppendNode = bAppendNode;
			if (frmPolylineConversion1.Init(oMapSettings))
			{
				frmPolylineConversion1.ShowDialog();
			}
		}

		/// <summary>
		/// Runs the batch exchange only when the INI key Batch Import (load) or Batch Export (save)
		/// in section Setting is true, unless bForceBatchExchange skips that check.
		/// </summary>
		public void BatchExchange(string sIniFile, bool bLoad, bool bForceBatchExchange)
		{
			CHaWinAPI oWinAPI = new CHaWinAPI();
			bool bBatchExchange;
			if (!bForceBatchExchange)
			{
				if (bLoad)
				{
					bBatchExchange = oWinAPI.GetIniBoolean(sIniFile, "Setting", "Batch Import", 25, false);
				}
				else
				{
					bBatchExchange = oWinAPI.GetIniBoolean(sIniFile, "Setting", "Batch Export", 25, false);
				}
				if (!bBatchExchange)
				{
					return;
				}
			}
			// All 29 slots are created before PopulateExgDataSource runs, because it writes into
			// the existing object at every index from 0 to 28.
			CHaExgDataSource[] oDataSource = new CHaExgDataSource[29];
			int i = 0;
			while (i <= 28)
			{
				oDataSource[i] = new CHaExgDataSource();
				i++;
			}
			if (!PopulateExgDataSource(oDataSource))
			{
				return;
			}
			// BatchExchangeEx is async void, so it returns at its first await; it is given a copy
			// of the slots, so clearing them below does not affect the running exchange.
			BatchExchangeEx(bLoad, (CHaExgDataSource[])oDataSource.Clone());
			// The local slots are cleared after the call; BatchExchangeEx keeps working on its own
			// cloned array.
			i = 0;
			while (i <= 28)
			{
				oDataSource[i] = null;
				i++;
			}
		}

		/// <summary>
		/// Async void: callers cannot await it or observe its exceptions, and all failures are
		/// swallowed by the empty catch. The gateway table is reset once the loop ends or an error
		/// occurs.
		/// </summary>
		public async void BatchExchangeEx(bool bLoad, CHaExgDataSource[] oDataSource)
		{
			XDBTable oTable = null;
			try
			{
				oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoGISGate, -999, -999);
				if (oTable == null)
				{
					return;
				}
				else
				{
					// Direction 1 means load and 2 means save; records with UPDATEDR 0 apply to
					// both directions.
					int nDir;
					if (!bLoad)
					{
						nDir = 2;
					}
					else
					{
						nDir = 1;
					}
					string sFilter;
					if (bLoad)
					{
						sFilter = Constants.vbNullString + "UPDATEDR=0 .or. UPDATEDR=1";
					}
					else
					{
						sFilter = Constants.vbNullString + "UPDATEDR=0 .or. UPDATEDR=2";
					}
					HnRecSet oRecSet = new HnRecSet();
					// Records are fetched in SEQ order. HnRecSet is indexed from 1 to nCount,
					// which is why the loop starts at 1.
					int nCount = oTable.Query(sFilter, "SEQ", oRecSet, 1, true);
					if (nCount >= 1)
					{
						int nFldDir = oTable.FindField("UPDATEDR");
						int nFldBatch = oTable.FindField("BATCHEX");
						if (nFldDir < 0 || nFldBatch < 0)
						{
							return;
						}
						else
						{
							bool bStop = false;
							for (int i = 1; i <= nCount && !bStop; i++)
							{
								HnRecord oRecord = oRecSet.Item(i);
								if (oRecord != null)
								{
									// A record is exchanged only when its BATCHEX flag is set and
									// its direction is 0 or matches nDir. The first field serves
									// as the file name in the status message.
									if (oRecord.Item(nFldBatch).ToBool)
									{
										if (oRecord.Item(nFldDir).ToInt32 == 0 || oRecord.Item(nFldDir).ToInt32 == nDir)
										{
											string sFileName = CHaStrHandle.StrTrim(oRecord.Item(1).Value);
											CMsgSrv.SysMsg(
												Resources.STR_EXCHANGING_DATA_ON + sFileName + "'...",
												CHaMsgInfo.MsgType.MsgInformation, CHaMsgInfo.MsgPlace.Status,
												Constants.vbInformation, false, true, "");
											int nResult = await GISExchange(bLoad, oRecord, oDataSource, false, "", "", "",
												false);
											// A result of -1 reports failure and 1 reports
											// success. A result of 3 stops the loop, so the
											// remaining records are skipped. Any other value
											// continues without a message.
											switch (nResult)
											{
												case -1:
													CMsgSrv.SysMsg(Resources.STR_FAILED,
														CHaMsgInfo.MsgType.MsgInformation,
														CHaMsgInfo.MsgPlace.Status, Constants.vbInformation, false, true,
														"");
													break;
												case 1:
													CMsgSrv.SysMsg("Succeeded.", CHaMsgInfo.MsgType.MsgInformation,
														CHaMsgInfo.MsgPlace.Status, Constants.vbInformation, false, true,
														"");
													break;
												case 3:
													bStop = true;
													break;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch
			{
			}
			if (oTable != null)
			{
				oTable.Reset();
			}
		}

		/// <summary>
		/// Fills fixed slots: dashed titles act as separators, and detail slots set m_bDetail and
		/// name their header table in m_nMasterTableInfo. For example, Pattern Detail 60 points to
		/// Pattern Header 61, and Curve Detail 15 points to Curve Header 14. The method always
		/// returns true.
		/// </summary>
		public bool PopulateExgDataSource(CHaExgDataSource[] oDataSource)
		{
			oDataSource[0].m_sTitle = "-----------------";
			
			CHaExgDataSource oDS1 = oDataSource[1];
			oDS1.m_sTitle = "Pipe Vertex";
			oDS1.m_nTableInfo = 109;
			oDS1.m_bDetail = true;
			oDS1.m_nMasterTableInfo = 40;

			oDataSource[2].m_sTitle = "-----------------";

			CHaExgDataSource oDS3 = oDataSource[3];
			oDS3.m_sTitle = "Pattern Header";
			oDS3.m_nTableInfo = 61;
			oDS3.m_bDetail = false;

			CHaExgDataSource oDS4 = oDataSource[4];
			oDS4.m_sTitle = "Pattern Detail";
			oDS4.m_nTableInfo = 60;
			oDS4.m_bDetail = true;
			oDS4.m_nMasterTableInfo = 61;

			CHaExgDataSource oDS5 = oDataSource[5];
			oDS5.m_sTitle = "Curve Header";
			oDS5.m_nTableInfo = 14;
			oDS5.m_bDetail = false;

			CHaExgDataSource oDS6 = oDataSource[6];
			oDS6.m_sTitle = "Curve Detail";
			oDS6.m_nTableInfo = 15;
			oDS6.m_bDetail = true;
			oDS6.m_nMasterTableInfo = 14;

			oDataSource[7].m_sTitle = "-----------------";

			CHaExgDataSource oDS8 = oDataSource[8];
			oDS8.m_sTitle = Resources.STR_INITIAL_NODE_STATUS;
			oDS8.m_nTableInfo = 117;
			oDS8.m_bDetail = false;

			CHaExgDataSource oDS9 = oDataSource[9];
			oDS9.m_sTitle = Resources.STR_INITIAL_PIPE_STATUS;
			oDS9.m_nTableInfo = 118;
			oDS9.m_bDetail = false;

			CHaExgDataSource oDS10 = oDataSource[10];
			oDS10.m_sTitle = Resources.STR_INITIAL_NODE_CONTROL;
			oDS10.m_nTableInfo = 116;
			oDS10.m_bDetail = true;
			oDS10.m_nMasterTableInfo = 51;

			CHaExgDataSource oDS11 = oDataSource[11];
			oDS11.m_sTitle = Resources.STR_INITIAL_PIPE_CONTROL;
			oDS11.m_nTableInfo = 115;
			oDS11.m_bDetail = true;
			oDS11.m_nMasterTableInfo = 40;

			oDataSource[12].m_sTitle = "-----------------";

			CHaExgDataSource oDS13 = oDataSource[13];
			oDS13.m_sTitle = "Fire Flow";
			oDS13.m_nTableInfo = 28;
			oDS13.m_bDetail = false;

			CHaExgDataSource oDS14 = oDataSource[14];
			oDS14.m_sTitle = "Emitter";
			oDS14.m_nTableInfo = 20;
			oDS14.m_bDetail = false;

			CHaExgDataSource oDS15 = oDataSource[15];
			oDS15.m_sTitle = "Pressure Demand";
			oDS15.m_nTableInfo = 73;
			oDS15.m_bDetail = false;

			CHaExgDataSource oDS16 = oDataSource[16];
			oDS16.m_sTitle = "Pump Energy";
			oDS16.m_nTableInfo = 21;
			oDS16.m_bDetail = false;

			CHaExgDataSource oDS17 = oDataSource[17];
			oDS17.m_sTitle = "Pump Efficiency";
			oDS17.m_nTableInfo = 22;
			oDS17.m_bDetail = true;
			oDS17.m_nMasterTableInfo = 21;

			oDataSource[18].m_sTitle = "-----------------";

			CHaExgDataSource oDS19 = oDataSource[19];
			oDS19.m_sTitle = "Quality Source";
			oDS19.m_nTableInfo = 99;
			oDS19.m_bDetail = false;

			CHaExgDataSource oDS20 = oDataSource[20];
			oDS20.m_sTitle = Resources.STR_INITIAL_QUALITY;
			oDS20.m_nTableInfo = 52;
			oDS20.m_bDetail = false;

			CHaExgDataSource oDS21 = oDataSource[21];
			oDS21.m_sTitle = "Pipe Reaction";
			oDS21.m_nTableInfo = 41;
			oDS21.m_bDetail = false;

			CHaExgDataSource oDS22 = oDataSource[22];
			oDS22.m_sTitle = "Tank Reaction";
			oDS22.m_nTableInfo = 103;
			oDS22.m_bDetail = false;

			CHaExgDataSource oDS23 = oDataSource[23];
			oDS23.m_sTitle = "Tank Mixing";
			oDS23.m_nTableInfo = 47;
			oDS23.m_bDetail = false;

			oDataSource[24].m_sTitle = "-----------------";
			// Slots 25, 27 and 28 get only a title, so their other fields keep whatever values the
			// CHaExgDataSource constructor gave them.
			oDataSource[25].m_sTitle = "Output Relate";
			oDataSource[26].m_sTitle = "-----------------";

			oDataSource[27].m_sTitle = "Customer Point";
			oDataSource[28].m_sTitle = "System Valve";
			return true;
		}
	}
}
