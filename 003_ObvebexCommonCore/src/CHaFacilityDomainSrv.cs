/*
 * Manages two sets of network elements, a domain and a set of active facilities, through two
 * IHaSrvCBAo helpers built in the constructor: one flagged IsDomain and one not. Elements reach
 * these helpers as row cursors, found by a MOID list query, by a spatial search over element types
 * 0 to 5, or from the current map selection. The cursor is then passed to the helper's Add or
 * Remove, and the map is invalidated or refreshed afterwards. Activation and reset work directly
 * on XDB tables by copying ID tables into the active node and link tables. They also keep the
 * kSVFullNetwork system variable, which IsFullNetwork reads, in step with the active set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Core.Data;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Editing;
using Microsoft.VisualBasic;
using Obvebex.DataAccess;
using Obvebex.Common.Interfaces;
using Obvebex.Common;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;

namespace Obvebex.Common.Core
{
    public class CHaFacilityDomainSrv : CHaSrv
    {
        private IHaSrvCBAo m_oSrvDomain;
        private IHaSrvCBAo m_oSrvFacility;
        private const double UPDATETHRESHOLD = 0.2;
        #region Instance
        /// <summary>
        /// Returns the service the manager already holds under "FACILITY DOMAIN Service" (the same
        /// string SrvName returns). Otherwise it builds a new instance and runs Init with the
        /// manager before returning it.
        /// </summary>
        public static CHaFacilityDomainSrv Instance
        {
            get
            {
                CHaSrv oSrv = null;
                oSrv = CHaSrvMgr.Instance.GetSrv("FACILITY DOMAIN Service");
                if (oSrv != null)
                    return (CHaFacilityDomainSrv)oSrv;

                CHaFacilityDomainSrv oFDS = new CHaFacilityDomainSrv();
                oFDS.Init(CHaSrvMgr.Instance);
                return oFDS;
            }
        }
        public override string SrvName
        {
            get { return "FACILITY DOMAIN Service"; }
        }
        #endregion

        public CHaFacilityDomainSrv()
        {
            _ = (CHaSrvMgr.Instance);
            m_oSrvDomain = new CHaSrvCBAo(); 
            m_oSrvDomain.IsDomain = true;

            m_oSrvFacility = new CHaSrvCBAo();
            m_oSrvFacility.IsDomain = false;
        }

        /// <summary>
        /// Runs CB2MO(true) on the domain helper and, unless told not to, then redraws the whole
        /// map through RefreshMap.
        /// </summary>
        public async Task RefreshDomain(bool bRefreshMap = true)
        {
            await m_oSrvDomain.CB2MO(true);
            if (bRefreshMap)
            {
                await CHaCommonMapUtl.RefreshMap(0, null, null, true);
            }
        }

        public async Task<bool> AddDomainElementsByIdsAsync(
            int elmType,
            IList<string> idSource,
            ArcGIS.Desktop.Mapping.Map pMap)
        {
            // A null map or a null or empty ID list returns false without touching any layer.
            if (pMap == null || idSource == null || idSource.Count == 0)
                return false;

            // 1) Normalise IDs
            var ids = idSource
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .Select(s => s.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            // After trimming, dropping blanks and removing case-insensitive duplicates, for
            // example [" 12 ", "12", "", "ab"] becomes ["12", "ab"]. If nothing is left, the
            // method returns false.
            if (ids.Count == 0)
                return false;

            // 2) Get the correct layer for this element type
            var pFeatureLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, elmType) as BasicFeatureLayer;
            if (pFeatureLayer == null)
                return false;

            // 3) Build an IN-list filter on MOID (string)
            //    e.g. MOID IN ('123','456','789')
            string moidField = "MOID";
            // Single quotes inside an ID are doubled so that each ID stays one SQL string literal;
            // for example O'B becomes 'O''B'.
            string inList = string.Join(",", ids.Select(id => "'" + id.Replace("'", "''") + "'"));
            string where = $"{moidField} IN ({inList})";

            // 4) Search rows
            var pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureLayer, where);
            // No cursor means the search found nothing usable, so the domain is left unchanged.
            if (pFeatureCursor == null)
                return false;

            // The finally block disposes the cursor even if the domain Add throws. The Add result
            // becomes the method's result.
            try
            {
                // Whether the rows are treated as nodes or links comes from the element type, not
                // from the layer.
                bool bIsNode = CHaBase.ModelSrv.IsNodeElm(elmType);

                // 5) Add to Domain
                return await m_oSrvDomain.Add(bIsNode, pFeatureLayer, pFeatureCursor, true);
            }
            finally
            {
                pFeatureCursor.Dispose();
            }
        }

        /// <summary>
        /// Mirrors AddDomainElementsByIdsAsync with the same normalisation and quoting, but passes
        /// the found rows to the domain helper's Remove.
        /// </summary>
        public async Task<bool> RemoveDomainElementsByIdsAsync(
            int elmType,
            IList<string> idSource,
            ArcGIS.Desktop.Mapping.Map pMap)
        {
            if (pMap == null || idSource == null || idSource.Count == 0)
                return false;

            var ids = idSource
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .Select(s => s.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            if (ids.Count == 0)
                return false;

            var pFeatureLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, elmType) as BasicFeatureLayer;
            if (pFeatureLayer == null)
                return false;

            string moidField = "MOID";
            string moTypeField = "MOTYPE";
            string domainType = GlobalConst.TYPE_DOMAIN(CHaBase.AppType);

            string inList = string.Join(",", ids.Select(id => "'" + id.Replace("'", "''") + "'"));
            // The extra MOTYPE condition restricts removal to rows whose MOTYPE equals the domain
            // type value for the current application type. That value is inserted without quotes.
            string where =
                $"{moidField} IN ({inList}) AND {moTypeField} = {domainType}";

            var pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureLayer, where);
            if (pFeatureCursor == null)
                return false;

            try
            {
                bool bIsNode = CHaBase.ModelSrv.IsNodeElm(elmType);
                return await m_oSrvDomain.Remove(bIsNode, pFeatureLayer, pFeatureCursor);
            }
            finally
            {
                // The cursor is released whether Remove succeeds, fails or throws.
                pFeatureCursor.Dispose();
            }
        }

 public void ClearDomainTables()
{
    // The reset runs only when the domain helper is the concrete CHaSrvCBAo; any other
    // implementation is left untouched.
    if (m_oSrvDomain is CHaSrvCBAo oDom)
    {
        oDom.ResetCb(true);   // node
        oDom.ResetCb(false);  // link
    }
}

        /// <summary>
        /// Pushes the facility helper's state with CB2MO(true), then optionally redraws the map,
        /// the same way RefreshDomain does for the domain.
        /// </summary>
        public async Task RefreshFacility(bool bRefreshMap = true, bool bForceReset = false)
        {
            if (bForceReset)
            {
                ResetNull();
            }
            await m_oSrvFacility.CB2MO(true);
            if (bRefreshMap)
            {
                await CHaCommonMapUtl.RefreshMap(0, null, null, true);
            }
        }

        private void ResetNull()
        {
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or see its exceptions. Exceptions thrown
        /// inside the try block are also discarded.
        /// </summary>
        public async void DragFacility(Geometry pSearchEnvelop, bool bRemove)
        {
            bool bFullNetwork = IsFullNetwork();
            ArcGIS.Desktop.Mapping.Map pMap = MapView.Active.Map;
            bool bRefresh = false;

            // In full-network mode the active set is rebuilt before the drag is applied. Removing
            // first activates everything, so the dragged elements can be taken out of a full set.
            // Adding first resets the facility set with deactivation, so only the dragged elements
            // end up active. Nothing happens if the envelope holds no selected element.
            if (bFullNetwork)
            {
                if (!await CHaMapSelection.HaveElementSelected(pMap, pSearchEnvelop, 1))
                    return;

                if (bRemove)
                    ActivateFacility(false);
                else
                    ResetFacility(false, true);

                bRefresh = true;
            }

            _ = new CHaWinAPI();
            try
            {
                string sFilter = "";
                // Unless the renderer shows inactive elements, rows with MOTYPE 2 are left out of
                // the spatial search.
                if (!CHaSrvRendererBase.Instance.m_bShowInactive)
                    sFilter = "MOTYPE<>2";

                // Element types 0 through 5 are each searched on their own layer, and each cursor
                // goes to the facility helper as a node or link batch.
                for (int i = 0; i <= 5; i++)
                {
                    bool bIsNode = CHaBase.ModelSrv.IsNodeElm(i);
                    FeatureLayer pFeatureLayer = (FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, i, "");
                    RowCursor pCursor = await CHaMapSelection.SpatialSearchFeatures(pFeatureLayer, pSearchEnvelop, sFilter, SpatialRelationship.Undefined, 1, false);
                    if (pCursor != null)
                    {
                        if (bRemove)
                        {
                            if (await m_oSrvFacility.Remove(bIsNode, pFeatureLayer, pCursor))
                                bRefresh = true;
                        }
                        else if (await m_oSrvFacility.Add(bIsNode, pFeatureLayer, pCursor, true))
                        {
                            bRefresh = true;
                        }
                    }
                    // bRefresh is never reset inside the loop. Once one layer changes, this layer
                    // and every later layer are invalidated within the envelope's extent.
                    if (bRefresh)
                        MapView.Active.Invalidate(pFeatureLayer, pSearchEnvelop.Extent);
                }

                // The kSVFullNetwork variable is updated only when the drag started in
                // full-network mode, since the active set is now the partial one built above.
                if (bFullNetwork)
                    CHaBase.SysCallSrv.Hx_SetSysVar(GlobalEnum.EMSystemVarType.kSVFullNetwork, "", 0, 0d, false);

                if (bRemove)
                {
                    CMsgSrv.SysMsg("Deactivate Facilities: Selected Elements Deactivated.", CHaMsgInfo.MsgType.Info, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.OkCancel, false, true, "");
                    // Returning here keeps the activation message below from also being shown.
                    return;
                }
                CMsgSrv.SysMsg("Activate Facilities: Selected Elements Activated.", CHaMsgInfo.MsgType.Info, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.OkCancel, false, true, "");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies the node ID table into the active node table, and the link IDs only if the node
        /// copy worked. Any failed copy returns before the display is reset or the message is
        /// shown.
        /// </summary>
        public void ActivateFacility(bool bRefresh)
        {
            bool bOk = CHaXDBSrv.Instance.CopyTableIDs(CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoNode), CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoANode), true, false, 0);
            if (bOk)
                bOk = CHaXDBSrv.Instance.CopyTableIDs(CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoLink), CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoALink), true, false, 0);
            if (!bOk)
                return;

            ArcGIS.Desktop.Mapping.Map pMap = CHaBase.MapSrv.GetAoFocusMap();
            if (pMap == null)
                return;

            // Resets the facility display on the focus map after the active tables have been
            // refilled.
            m_oSrvFacility.ResetDspEx(pMap, false);
            CMsgSrv.SysMsg("All Facilities Activated.", CHaMsgInfo.MsgType.Info, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.OkCancel, false, true, "");
            CHaBase.SysCallSrv.Hx_SetSysVar(GlobalEnum.EMSystemVarType.kSVFullNetwork, "", 0, 0d, false);
        }

        /// <summary>
        /// Lets the facility helper reset against the focus map; nothing happens without a focus
        /// map. Only when bDeactive is false is kSVFullNetwork updated, here with true as the last
        /// argument.
        /// </summary>
        public void ResetFacility(bool bRefresh, bool bDeactive)
        {
            ArcGIS.Desktop.Mapping.Map pMap = CHaBase.MapSrv.GetAoFocusMap();
            if (pMap == null)
                return;

            m_oSrvFacility.Reset(bDeactive, pMap);
            if (!bDeactive)
                CHaBase.SysCallSrv.Hx_SetSysVar(GlobalEnum.EMSystemVarType.kSVFullNetwork, "", 0, 0d, true);
        }

        /// <summary>
        /// Does nothing unless either domain table has a record. It copies the domain node and link
        /// IDs into the active tables and ignores whether each copy succeeded.
        /// </summary>
        public void ActivateDomain()
        {
            if (!HasDomain())
                return;

            CHaXDBSrv.Instance.CopyTableIDs(CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoDMNode), CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoANode), true, false, 0);
            CHaXDBSrv.Instance.CopyTableIDs(CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoDMLink), CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoALink), true, false, 0);
            CHaBase.SysCallSrv.Hx_SetSysVar(GlobalEnum.EMSystemVarType.kSVFullNetwork, "", 0, 0d, false);
            // The refresh task is discarded, not awaited, so this method returns before the
            // facility refresh and map redraw finish.
            _ = RefreshFacility(true, false);
        }

        /// <summary>
        /// Follows the same per-type spatial search as DragFacility, but works on the domain
        /// helper. It skips missing layers, has no full-network handling and no exception handler.
        /// </summary>
        public async void DragDomain(Geometry pSearchEnvelop, bool bRemove)
        {
            ArcGIS.Desktop.Mapping.Map pMap = MapView.Active.Map;
            bool bRefresh = false;
            string sFilter = "";
            if (!CHaSrvRendererBase.Instance.m_bShowInactive)
                sFilter = "MOTYPE<>2";

            for (int i = 0; i <= 5; i++)
            {
                bool bIsNode = CHaBase.ModelSrv.IsNodeElm(i);
                BasicFeatureLayer pFeatureLayer = (BasicFeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, i, "");
                if (pFeatureLayer == null)
                    continue;

                RowCursor pCursor = await CHaMapSelection.SpatialSearchFeatures(pFeatureLayer, pSearchEnvelop, sFilter, SpatialRelationship.Undefined, 1, false);
                if (pCursor != null)
                {
                    if (bRemove)
                    {
                        if (await m_oSrvDomain.Remove(bIsNode, pFeatureLayer, pCursor))
                            bRefresh = true;
                    }
                    else if (await m_oSrvDomain.Add(bIsNode, pFeatureLayer, pCursor, true))
                    {
                        bRefresh = true;
                    }
                }
                // As in DragFacility, bRefresh stays true after the first change, so every later
                // layer is also invalidated.
                if (bRefresh)
                    MapView.Active.Invalidate(pFeatureLayer, pSearchEnvelop.Extent);
            }

            if (bRemove)
                CMsgSrv.SysMsg("Reduce Domain: Selected Elements Removed.", CHaMsgInfo.MsgType.Info, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.OkCancel, false, true, "");
            else
                CMsgSrv.SysMsg("Enlarge Domain: Selected Elements Added.", CHaMsgInfo.MsgType.Info, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.OkCancel, false, true, "");
        }

        /// <summary>
        /// The event geometry is cleared before the domain helper is reset with true and no map.
        /// </summary>
        public void ResetDomain(bool bRefresh)
        {
            CHaMapBaseSrv.Instance.ClearEventGeometry();
            m_oSrvDomain.Reset(true, null);
        }

        /// <summary>
        /// The node table is checked first, and the link table only when the node table has no
        /// record.
        /// </summary>
        public bool HasDomain()
        {
            if (HasDomainEx(true))
                return true;
            return HasDomainEx(false);
        }

        public bool HasDomainEx(bool bIsNode)
        {
            bool bHas = false;
            // Table 19 holds domain nodes and 18 domain links; the same numbers are used in
            // AddDomainToCBTable and IsElmInDomain. A successful RecTop(1) counts as the domain
            // having content.
            XDBTable oTable = CHaXDBSrv.Instance.OpenTableEx(bIsNode ? 19 : 18, -999, -999);
            if (oTable != null && oTable.RecTop(1))
                bHas = true;
            // Reset is called whenever the table opened, whatever RecTop returned.
            if (oTable != null)
                oTable.Reset();
            return bHas;
        }

        public bool IsFullNetwork()
        {
            return CHaBase.SysCallSrv.Hx_GetSysBool(GlobalEnum.EMSystemVarType.kSVFullNetwork);
        }

        /// <summary>
        /// Copies field 1 of every record in the domain table (19 or 18) into field 1 of the
        /// matching CB table (8 or 7). An empty or unopenable table ends the method early.
        /// </summary>
        public void AddDomainToCBTable(bool bIsNode)
        {
            XDBTable oDomainTable = null;
            XDBTable oCBTable = null;
            try
            {
                oDomainTable = CHaXDBSrv.Instance.OpenTableEx(bIsNode ? 19 : 18, -999, -999);
                if (oDomainTable == null)
                    return;
                if (!oDomainTable.RecTop(1))
                    return;

                oCBTable = CHaXDBSrv.Instance.OpenTableEx(bIsNode ? 8 : 7, -999, -999);
                if (oCBTable == null)
                    return;

                // One blank record, shaped by the CB table, is reused for every append; only field
                // 1 is overwritten each pass.
                HnRecord oRecord = new HnRecord();
                if (!oCBTable.BlankRecord(oRecord))
                    return;

                HnField oField = new HnField();
                // The do-while appends the first record reached by RecTop before RecSkip advances,
                // and stops when RecSkip returns false. Records whose field 1 cannot be fetched
                // are skipped.
                do
                {
                    if (oDomainTable.FetchField(1, oField, false))
                    {
                        oRecord.Item(1).Value = CHaStrHandle.StrTrim(oField.Value);
                        oCBTable.AppendRecord(oRecord, true, true);
                    }
                } while (oDomainTable.RecSkip(1, 1));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // Both tables are reset here, including after the early returns in the try block
                // and after a traced exception.
                if (oDomainTable != null)
                    oDomainTable.Reset();
                if (oCBTable != null)
                    oCBTable.Reset();
            }
        }

        /// <summary>
        /// Runs on QueuedTask, as the selection and layer calls require. With bDomain, each layer's
        /// selected rows are added to the domain. Without it, the selection is written into the CB
        /// node and link tables with the map's highlight colour through UpdateDspValues.
        /// </summary>
        public async Task<bool> ArcMapSelection(bool bDomain = false)
        {
            return await QueuedTask.Run(async () =>
            {
                ArcGIS.Desktop.Mapping.Map pMap = CHaBase.MapSrv.GetAoFocusMap();
                if (pMap == null)
                    return false;

                int nColor = 65535;
                if (bDomain)
                    m_oSrvDomain.IsDomain = true;
                else
                    nColor = CHaMapBaseSrv.Instance.GetHighlightColor();

                bool bRefresh = false;
                XDBTable oCBNodeTable = null;
                XDBTable oCBLinkTable = null;
                try
                {
                    // The CB tables are needed only in highlight mode. If either fails to open,
                    // the method returns false and the finally block resets whichever one did
                    // open.
                    if (!bDomain)
                    {
                        oCBNodeTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoCBNode, -999, -999);
                        if (oCBNodeTable == null)
                            return false;
                        oCBLinkTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoCBLink, -999, -999);
                        if (oCBLinkTable == null)
                            return false;
                    }

                    for (int i = 0; i <= 5; i++)
                    {
                        FeatureLayer pFeatLyr = (FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, i, "");
                        if (pFeatLyr == null) continue;
                        Selection oSelection = pFeatLyr.GetSelection();
                        RowCursor pCur = oSelection.Search(null, false);
                        if (pCur != null)
                        {
                            bool bIsNode = CHaBase.ModelSrv.IsNodeElm(i);
                            if (bDomain)
                            {
                                if (await m_oSrvDomain.Add(bIsNode, pFeatLyr, pCur, true))
                                    bRefresh = true;
                            }
                            else if (CHaMapSelection.UpdateDspValues(pCur, nColor, true, bIsNode ? oCBNodeTable : oCBLinkTable))
                            {
                                bRefresh = true;
                            }
                            // The cursor is disposed after each layer, and the layer's selection
                            // is cleared even when the search returned no cursor.
                            pCur.Dispose();
                            pCur = null;
                        }
                        pFeatLyr.ClearSelection();
                    }

                    if (bRefresh)
                        MapView.Active.Redraw(false);
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (oCBLinkTable != null)
                        oCBLinkTable.Reset();
                    if (oCBNodeTable != null)
                        oCBNodeTable.Reset();
                }
                // Also reached after a swallowed exception, in which case it reports whether any
                // layer had changed before the failure.
                return bRefresh;
            });
        }

        public async Task<bool> DomainToAddArcMapSelection()
        {
            return await QueuedTask.Run(async () =>
            {
                ArcGIS.Desktop.Mapping.Map pMap = CHaBase.MapSrv.GetAoFocusMap();
                if (pMap == null)
                    return false;

                // Walks element types from 5 down to 0 and adds the domain rows to each layer's
                // existing selection, not replacing it.
                for (int i = 5; i >= 0; i--)
                {
                    FeatureLayer pFeatureLayer = (FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, i, "");
                    if (pFeatureLayer == null) continue;
                    string sWhere;
                    // Layers with a joined table get the type-specific domain filter; other layers
                    // get the filter for -1.
                    if (await CHaFeatureTblSrv.HasTableJoined(pFeatureLayer))
                        sWhere = CHaBase.ModelSrv.GetDomainQueryFilter(i);
                    else
                        sWhere = CHaBase.ModelSrv.GetDomainQueryFilter(-1);

                    QueryFilter oQueryFilter = new QueryFilter();
                    oQueryFilter.WhereClause = sWhere;
                    pFeatureLayer.Select(oQueryFilter, SelectionCombinationMethod.Add);
                }
                // Returns true whenever a focus map exists, even if no layer was found.
                return true;
            });
        }

        public bool DomainToSelection(int nNetworkType)
        {
            return false;
        }

        /// <summary>
        /// Looks up sID on key 1 of the domain node (19) or link (18) table. It returns false when
        /// the table cannot be opened.
        /// </summary>
        public bool IsElmInDomain(bool bIsNode, string sID)
        {
            bool bFound = false;
            XDBTable oTable = CHaXDBSrv.Instance.OpenTableEx(bIsNode ? 19 : 18, -999, -999);
            if (oTable == null)
                return bFound;

            bFound = oTable.RecSeek(sID, 1);
            oTable.Reset();
            return bFound;
        }

        /// <summary>
        /// In full-network mode every element counts as active. Otherwise sID is looked up in table
        /// 6 for nodes or 3 for links. If the table cannot be opened, the default of true is
        /// returned.
        /// </summary>
        public bool IsElmActive(bool bIsNode, string sID)
        {
            bool bActive = true;
            // The check goes through the registered Instance, not through this object.
            if (Instance.IsFullNetwork())
                return true;

            XDBTable oTable = CHaXDBSrv.Instance.OpenTableEx(bIsNode ? 6 : 3, -999, -999);
            if (oTable == null)
                return bActive;

            bActive = oTable.RecSeek(sID, 1);
            oTable.Reset();
            return bActive;
        }
    }
}
