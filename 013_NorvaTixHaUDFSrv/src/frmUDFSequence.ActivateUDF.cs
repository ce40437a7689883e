/*
 * Works out which valves to close for one step of a hydrant or blow-off flushing sequence, then
 * shows and highlights them on the map. The click handler reads the hydrant ID from the first box
 * and hands the two-hydrant case to DetermineValves. Otherwise it finds the pipe attached to the
 * hydrant and builds a spanning tree from that pipe and the pipes in lstPipe. It then walks the
 * tree depth-first from the hydrant pipe's far end, calling CloseNeighborValves or
 * CloseNeighborValves2 for each link and collecting the results in one shared list. The finally
 * block releases every cursor and table opened along the way.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Editing;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using GrapeCity.Spreadsheet.Data;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Graph;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServiceController;
using ZentaRio.HaServices;
using NorvaTix.HaGUI;
using NorvaTix.HaUDFPublisher;
using NorvaTix.HaUDFSrv.Controls;
using NorvaTix.HaUDFSrv.Properties;
using Microsoft.VisualBasic;
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Buffer = System.Buffer;
using DataTable = System.Data.DataTable;

namespace NorvaTix.HaUDFSrv
{
    internal partial class frmUDFSequence : System.Windows.Forms.Form
    {
        /// <summary>
        /// Async void event handler, so nothing awaits it: every failure must be caught here, and
        /// the catch below reports each one as an error message.
        /// </summary>
        private async void cmdActUDF_Click(object sender, EventArgs e)
        {
            // Declared outside the try so the finally block can release whichever of these were
            // opened before an early return or exception.
            XDBTable pHydrantTable = null;
            XDBTable pPipeTable = null;
            XDBTable pValveTable = null;
            XDBTable pValveSelTable = null;
            RowCursor pHydrantPipeFeature = null;
            RowCursor pValveFeatureCursor = null;

            try
            {
                CHaStrHandle pStrHandle = new CHaStrHandle();
                string sHydrantID, sHydrantID2;
                int nIndex;
                CHaMapSrv pMapServ = CHaMapSrv.Instance;
                Map pMap;

                sHydrantID = "";
                sHydrantID2 = "";

                // Only the token GetFirstToken returns for a comma separator is used, upper-cased
                // before it is matched against pipe and hydrant IDs.
                sHydrantID = pStrHandle.GetFirstToken(txtHydrant1.Text, ",");
                sHydrantID = sHydrantID.ToUpper();
                if (sHydrantID.Length < 1)
                {
                    CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_HYDRANT_BLOWOFF_TO, CHaMsgInfo.MsgType.Warning,
                        CHaMsgInfo.MsgPlace.Application, MsgBoxStyle.ApplicationModal);
                    // Switches to tab index 1 so the empty hydrant box is visible when it takes
                    // focus.
                    sstab.SelectedIndex = 1;
                    txtHydrant1.Focus();
                    return;
                }

                sHydrantID2 = pStrHandle.GetFirstToken(txtHydrant2.Text, ",");
                sHydrantID2 = sHydrantID2.ToUpper();
                if (sHydrantID2.Length > 0)
                {
                    // With a second hydrant given, DetermineValves handles the whole case and this
                    // handler returns; the finally block still runs.
                    DetermineValves(sHydrantID, sHydrantID2);
                    return;
                }

                if (m_oActLstItem == null)
                    return;
                nIndex = 0;
                // The active list item text must be a number; otherwise int.Parse throws and the
                // catch reports the error and ends the click with no action.
                nIndex = int.Parse(m_oActLstItem.Text);
                string sFlush = "";
                // The active flush name keys the closed-valve lookup and the CloseNeighborValves
                // calls below; without one, nothing is done.
                sFlush = conDocWin.Default.GetActiveFlush();
                if (sFlush.Length < 1)
                    return;
                pMap = (pMapServ as CHaMapBaseSrv).GetAoFocusMap();
                if (pMap == null)
                    return;

                string sSelSet;
                sSelSet = "";
                // Valve option 0 takes valves from the UDF valve table. Option 1 uses the junction
                // valve selection set and option 2 the control valve set. Any other nonzero value
                // leaves sSelSet empty and is reported as a missing selection set.
                if (m_oUDFInfo.m_nValveOption != 0)
                {
                    if (m_oUDFInfo.m_nValveOption == 1)
                        sSelSet = m_oUDFInfo.m_sJunctionValveSelSet;
                    else if (m_oUDFInfo.m_nValveOption == 2)
                        sSelSet = m_oUDFInfo.m_sControlValveSelSet;

                    if (sSelSet.Length < 1)
                    {
                        CMsgSrv.SysMsg(Resources.STR_VALVE_SELECTION_SET_WAS_NOT_SPECIFIED, CHaMsgInfo.MsgType.Error,
                            CHaMsgInfo.MsgPlace.Configuration, MsgBoxStyle.ApplicationModal);
                        return;
                    }

                    // The selection set's node table is opened by path: project database path,
                    // then "\Select\", the set name, and "\ANODE".
                    pValveSelTable = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.GetPrjDBPath() + @"\Select\" + sSelSet + @"\ANODE");
                    if (pValveSelTable == null)
                        return;
                }

                pPipeTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink);
                if (pPipeTable == null)
                    return;
                pValveTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve);
                if (pValveTable == null)
                    return;

                int nFromNodeFieldIndex, nToNodeFieldIndex;
                nFromNodeFieldIndex = 0;
                nToNodeFieldIndex = 0;
                // These indexes are used both on HnRecord.Item and on FetchField, so the same
                // field positions must hold for query results and seeks.
                nFromNodeFieldIndex = pPipeTable.FindField("FROM");
                nToNodeFieldIndex = pPipeTable.FindField("TO");

                int lRetrieved;
                HnRecSet pRecSet;
                lRetrieved = 0;
                pRecSet = new HnRecSet();

                string sHydrantPipeID;
                string sHydrantPipeFromID, sHydrantPipeToID;
                HnRecord pRec, pHydrantRec;
                HnField pField;
                int nFieldIndex;
                sHydrantPipeFromID = "";
                sHydrantPipeID = "";
                sHydrantPipeToID = "";
                pRec = new HnRecord();
                pHydrantRec = new HnRecord();
                pField = new HnField();
                nFieldIndex = 0;

                // A junction hydrant is located through the pipe network. Otherwise the hydrant is
                // its own UDF record, and that record names its pipe.
                if (m_oUDFInfo.m_bJunctionHydrant == true)
                {
                    if (m_oUDFInfo.m_sHydrantSelSetID.Length < 1)
                    {
                        CMsgSrv.SysMsg(Resources.STR_HYDRANT_SELECTION_SET_WAS_NOT, CHaMsgInfo.MsgType.Error,
                            CHaMsgInfo.MsgPlace.Configuration, MsgBoxStyle.ApplicationModal);
                        return;
                    }

                    // The hydrant must belong to the configured hydrant selection set; if it does
                    // not, the click ends here.
                    if (mdlHaUDFSrv.IsUDFNode(sHydrantID, m_oUDFInfo.m_sHydrantSelSetID, true) == false)
                        return;
                    // A junction hydrant must be a dead end, so exactly one pipe may have it as
                    // FROM or TO. A count of 0 is reported as an orphan node, and 2 or more as not
                    // a dead end.
                    lRetrieved = pPipeTable.Query("FROM= '" + sHydrantID + " ' .or. TO= '" + sHydrantID + " '", "ID",
                        pRecSet, 1);
                    if (lRetrieved < 1)
                    {
                        CMsgSrv.SysMsg(Resources.STR_HYDRANT_BLOWOFF + sHydrantID +
                                       Resources.STR_IS_AN_OPHAN_NODE_IN_THE_MODEL, CHaMsgInfo.MsgType.Warning,
                            CHaMsgInfo.MsgPlace.Application, MsgBoxStyle.ApplicationModal);
                        return;
                    }

                    if (lRetrieved > 1)
                    {
                        CMsgSrv.SysMsg(Resources.STR_HYDRANT_BLOWOFF + sHydrantID +
                                       Resources.STR_IS_NOT_DEAD_END_JUNCTION_IN_THE_MODEL,
                            CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Application, MsgBoxStyle.ApplicationModal);
                        return;
                    }

                    // Record sets and their fields are addressed from 1 here; field 1 of the pipe
                    // record is read as the pipe ID.
                    pRec = pRecSet.Item(1);
                    sHydrantPipeID = CHaStrHandle.StrTrim(pRec.Item(1).Value);
                    sHydrantPipeFromID = CHaStrHandle.StrTrim(pRec.Item(nFromNodeFieldIndex).Value);
                    sHydrantPipeToID = CHaStrHandle.StrTrim(pRec.Item(nToNodeFieldIndex).Value);
                }
                else
                {
                    pHydrantTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr);
                    if (pHydrantTable == null)
                        return;
                    if (pHydrantTable.SeekRecord(sHydrantID, pHydrantRec) == false)
                    {
                        CMsgSrv.SysMsg(Resources.STR_COULD_NOT_LOCATE_HYDRANT_BLOWOFF + sHydrantID +
                                       Resources.STR_RECORD, CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Application,
                            MsgBoxStyle.ApplicationModal);
                        return;
                    }

                    // FindField returns a position above 0 when PIPE_ID exists. If it is missing
                    // or the pipe seek fails, the IDs stay empty and the checks below report it.
                    nFieldIndex = pHydrantRec.FindField("PIPE_ID", 1);
                    if (nFieldIndex > 0)
                        sHydrantPipeID = CHaStrHandle.StrTrim(pHydrantRec.Item(nFieldIndex).Value);
                    if (pPipeTable.SeekRecord(sHydrantPipeID, pRec) == true)
                    {
                        sHydrantPipeFromID = CHaStrHandle.StrTrim(pRec.Item(nFromNodeFieldIndex).Value);
                        sHydrantPipeToID = CHaStrHandle.StrTrim(pRec.Item(nToNodeFieldIndex).Value);
                    }
                }

                if (sHydrantPipeID.Length < 1)
                {
                    CMsgSrv.SysMsg(Resources.STR_ID_OF_THE_PIPE_ASSOCIATED_TO_HYDRANT + sHydrantID +
                                   Resources.STR_IS_BALNK, CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Application,
                        MsgBoxStyle.ApplicationModal);
                    return;
                }

                // Both ends are needed: the spanning tree and the first-node choice below compare
                // against them.
                if (sHydrantPipeFromID.Length < 1 || sHydrantPipeToID.Length < 1)
                {
                    CMsgSrv.SysMsg(Resources.STR_PIPE + sHydrantPipeID + Resources.STR_IS_AN_OPHAN_LINK,
                        CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Application, MsgBoxStyle.ApplicationModal);
                    return;
                }

                // The tree holds the hydrant pipe plus every listed pipe found in the pipe table,
                // with node IDs as vertices. ReportNodeID is set so traversal yields node IDs that
                // can be matched against valve and junction IDs.
                CHnSpanningTree spanTree = new CHnSpanningTree();
                spanTree.ReportNodeID = true;
                int i;
                string sPipeID, sNodeID1, sNodeID2;
                i = 0;
                sPipeID = "";
                sNodeID1 = "";
                sNodeID2 = "";
                string sNextNodeID;
                sNextNodeID = "";
                string sFirstNodeID;
                sFirstNodeID = "";

                spanTree.AddNode(sHydrantPipeFromID);
                spanTree.AddNode(sHydrantPipeToID);
                spanTree.AddLink(ref sHydrantPipeID, ref sHydrantPipeFromID, ref sHydrantPipeToID);

                for (i = 0; i <= lstPipe.Items.Count - 1; i++)
                {
                    // The hydrant pipe is skipped here because it was already added to the tree
                    // above.
                    sPipeID = lstPipe.Items[i].ToString();
                    if (sPipeID != sHydrantPipeID)
                    {
                        if (pPipeTable.RecSeek(sPipeID, 1) == true)
                        {
                            if (pPipeTable.FetchField(nFromNodeFieldIndex, pField, false) == true)
                                sNodeID1 = CHaStrHandle.StrTrim(pField.Value);
                            if (pPipeTable.FetchField(nToNodeFieldIndex, pField, false) == true)
                                sNodeID2 = CHaStrHandle.StrTrim(pField.Value);
                            spanTree.AddNode(sNodeID1);
                            spanTree.AddNode(sNodeID2);
                            spanTree.AddLink(ref sPipeID, ref sNodeID1, ref sNodeID2);

                            // The first node is the hydrant pipe's end opposite the end a listed
                            // pipe touches. Example: hydrant pipe P1 runs from A to B and listed
                            // pipe P2 from B to C. A matches neither B nor C, but the TO end B
                            // does, so sFirstNodeID becomes A. A later matching pipe overrides an
                            // earlier one, and with no match it stays empty.
                            if (sHydrantPipeFromID == sNodeID1 || sHydrantPipeFromID == sNodeID2)
                            {
                                sFirstNodeID = sHydrantPipeToID;
                            }
                            else if (sHydrantPipeToID == sNodeID1 || sHydrantPipeToID == sNodeID2)
                            {
                                sFirstNodeID = sHydrantPipeFromID;
                            }
                        }
                    }
                }

                // Starts the depth-first traversal at the first node; the walk loop below keeps
                // advancing from this node ID.
                sNextNodeID = spanTree.GetDFNextNodeID(sFirstNodeID);

                FeatureClass pPipeFeatureClass;
                pPipeFeatureClass = await CHaLayerSrv.GetFeatureClass(
                    (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBasePipeElm, ""));

                string sValveIDFieldName;
                sValveIDFieldName = "";
                int nValveIDFieldIndex;
                nValveIDFieldIndex = 0;
                MapMember pValveLayer;
                FeatureLayer pValveFeatureLayer;
                // The valve layer is required. Its ID field must be found at a position of 1 or
                // more, or the valve-status work cannot match features to valve records.
                pValveLayer = await mdlHaUDFSrv.GetUDFLayer((Map)pMap, mdlHaUDFSrv.UDFElmType.UDFTypeValve);
                pValveFeatureLayer = (FeatureLayer)pValveLayer;
                if (pValveFeatureLayer == null)
                {
                    CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_VALVE_LAYER1, CHaMsgInfo.MsgType.Warning,
                        CHaMsgInfo.MsgPlace.Application, MsgBoxStyle.ApplicationModal);
                    return;
                }

                FeatureClass pValveFeatureClass;
                pValveFeatureClass = await CHaLayerSrv.GetFeatureClass(pValveFeatureLayer);
                sValveIDFieldName = mdlHaUDFSrv.GetUDFFieldName(mdlHaUDFSrv.UDFElmType.UDFTypeValve, false);

                nValveIDFieldIndex =
                    await CHaLayerSrv.FindField(pValveFeatureClass, sValveIDFieldName);
                if (nValveIDFieldIndex < 1)
                {
                    CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_VALVE_ID_FIELD, CHaMsgInfo.MsgType.Warning,
                        CHaMsgInfo.MsgPlace.Application, MsgBoxStyle.ApplicationModal);
                    return;
                }

                // oCloseValveList gathers every valve chosen to close: from the hydrant pipe, from
                // the first node and from each walked link. It is finally handed to
                // SetVavleStatus.
                HnRecSet pCloseValveRecSet;
                pCloseValveRecSet = new HnRecSet();
                int nClosedValveCount = 0;
                string sClosedValveSQL;
                sClosedValveSQL = "";

                HnStrList oCloseValveList;
                oCloseValveList = new HnStrList();

                FeatureClass pNodeFeatureClass;
                pNodeFeatureClass =
                    await CHaLayerSrv.GetFeatureClass(
                        (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBaseJctElm, ""));

                bool bHydrantPipeClosed;
                bHydrantPipeClosed = false;

                // Valves on the hydrant pipe itself are only considered when the hydrant is not a
                // junction hydrant.
                if (m_oUDFInfo.m_bJunctionHydrant == false)
                {
                    if (m_oUDFInfo.m_nValveOption == 0)
                    {
                        // Finds UDF valves whose PIPE_ID is the hydrant pipe. The hydrant geometry
                        // is only needed when there are such valves, to tell which side of the
                        // hydrant each valve lies on.
                        nClosedValveCount = pValveTable.Query("PIPE_ID='" + sHydrantPipeID + " '", "ID",
                            pCloseValveRecSet, 1);
                        if (nClosedValveCount > 0)
                        {
                            Geometry pHydrantGeo;
                            pHydrantGeo =
                                await mdlHaUDFSrv.GetUDFGeometryByID((Map)pMap, mdlHaUDFSrv.UDFElmType.UDFTypeHydrant,
                                    sHydrantID);
                            if (pHydrantGeo == null)
                            {
                                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_LOCATE_HYDRANT_BLOWOFF1 + sHydrantID +
                                               "'.", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.Application,
                                    MsgBoxStyle.ApplicationModal);
                                return;
                            }

                            if (pHydrantPipeFeature != null)
                                pHydrantPipeFeature.Dispose();

                            // MOID holds the pipe ID on the map feature; single quotes are doubled
                            // so the ID stays a valid SQL string literal.
                            pHydrantPipeFeature =
                                await CHaMapSelection.SearchFeatures(pPipeFeatureClass,
                                    "MOID='" + sHydrantPipeID.Replace("'", "''") + "'", "", true);
                            if (pHydrantPipeFeature == null)
                                return;
                            Feature pFeature;
                            pFeature = (Feature)await CHaLayerSrv.GetFirstRow(pHydrantPipeFeature);
                            if (pFeature == null)
                            {
                                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_PIPE + sHydrantPipeID +
                                               Resources.STR_ON_MAP, CHaMsgInfo.MsgType.Warning,
                                    CHaMsgInfo.MsgPlace.Application, MsgBoxStyle.ApplicationModal);
                                return;
                            }

                            Geometry pHydrantPipeGeo;
                            pHydrantPipeGeo = await CHaLayerSrv.GetShape(pFeature);

                            Polyline pPipeGeo1, pPipeGeo2;
                            pPipeGeo1 = null;
                            pPipeGeo2 = null;
                            bool bSplit;
                            bSplit = false;
                            // Geometry work runs inside QueuedTask.Run as the ArcGIS Pro SDK
                            // requires; the delegate writes bSplit and both halves through the
                            // captured variables.
                            await QueuedTask.Run(delegate () { bSplit = SplitHydrantPipe(pHydrantPipeGeo, pHydrantGeo, ref pPipeGeo1, ref pPipeGeo2); }, TaskCreationOptions.None);
                            if (bSplit == false)
                            {
                                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_SPLIT_PIPE + sHydrantPipeID + "'.",
                                    CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Configuration,
                                    MsgBoxStyle.ApplicationModal);
                                return;
                            }

                            Geometry pHydrantPipe1, pHydrantPipe2;
                            pHydrantPipe1 = pPipeGeo1;
                            pHydrantPipe2 = pPipeGeo2;

                            if (pHydrantPipe1 != null && pHydrantPipe2 != null)
                            {
                                // Builds one OR-joined filter from field 1 of each valve record.
                                // Example: valves V1 and V2 with ID field VALVEID give
                                // "VALVEID='V1' or VALVEID='V2'". Empty IDs are skipped.
                                for (i = 1; i <= nClosedValveCount; i++)
                                {
                                    sPipeID = CHaStrHandle.StrTrim(pCloseValveRecSet.Item(i).Item(1).Value);
                                    if (sPipeID.Length > 0)
                                    {
                                        if (sClosedValveSQL.Length < 1)
                                            sClosedValveSQL = sValveIDFieldName + "='" + sPipeID.Replace("'", "''") + "'";
                                        else
                                            sClosedValveSQL += " or " + sValveIDFieldName + "='" + sPipeID.Replace("'", "''") + "'";
                                    }
                                }

                                if (sClosedValveSQL.Length > 0)
                                {
                                    pValveFeatureCursor =
                                        await CHaMapSelection.SearchFeatures(pValveFeatureClass, sClosedValveSQL, "",
                                            true);
                                    if (pValveFeatureCursor != null)
                                    {
                                        await QueuedTask.Run(delegate ()
                                        {
                                            // CollectHydrantPipeValves receives both pipe halves,
                                            // the first node and the pipe's FROM node. It adds
                                            // matching valves to the shared list and returns
                                            // whether the hydrant pipe counts as closed, starting
                                            // from the current flag value.
                                            bHydrantPipeClosed = CollectHydrantPipeValves(pValveFeatureCursor, sFirstNodeID,
                                                sHydrantPipeFromID, pHydrantPipe1, pHydrantPipe2, oCloseValveList,
                                                nValveIDFieldIndex, bHydrantPipeClosed);
                                        }, TaskCreationOptions.None);

                                        // Disposed and nulled here so the finally block does not
                                        // dispose the same cursor again.
                                        if (pValveFeatureCursor != null)
                                            pValveFeatureCursor.Dispose();
                                        pValveFeatureCursor = null;
                                    }
                                }
                            }
                        }

                        // If valves on the hydrant pipe did not already close it, valves are
                        // sought around the first node, with the hydrant pipe as both current and
                        // previous link.
                        if (bHydrantPipeClosed == false)
                        {
                            await CloseNeighborValves(oCloseValveList, sFirstNodeID, sHydrantPipeID,
                                sHydrantPipeID, pPipeTable, pValveTable, pNodeFeatureClass, pValveFeatureClass,
                                sValveIDFieldName, nValveIDFieldIndex, false, sFlush, nIndex, false);
                        }
                    }
                    else
                    {
                        // Selection-set mode: if the first node is itself in the valve set, it is
                        // the valve to close. Otherwise CloseNeighborValves2 searches the
                        // neighbouring pipes.
                        if (pValveSelTable.RecSeek(sFirstNodeID, 1) == true)
                            oCloseValveList.Add(sFirstNodeID, "");
                        else
                        {
                            await CloseNeighborValves2(oCloseValveList, sFirstNodeID, sHydrantPipeID, sHydrantPipeID,
                                sHydrantPipeID, pPipeTable, pValveSelTable, nFromNodeFieldIndex, nToNodeFieldIndex,
                                false, sFlush, nIndex, false);
                        }
                    }
                }

                int nLinkCount;
                nLinkCount = 0;
                // One walk step per tree link. Each step moves from sEndNodeID to the next node
                // and treats the link just crossed as sLinkID.
                nLinkCount = spanTree.TotalLinkCount;
                string sLinkID;
                sLinkID = "";
                string sSearchLinkID;
                sSearchLinkID = "";
                string sEndNodeID;
                sEndNodeID = "";

                sSearchLinkID = sHydrantPipeID;
                for (i = 1; i <= nLinkCount; i++)
                {
                    sEndNodeID = sNextNodeID;
                    sNextNodeID = spanTree.GetDFNextNodeID(sNextNodeID);
                    sLinkID = spanTree.GetCurrentLinkID();

                    // On the final step the traversal may report no link; the previous link is
                    // used instead so the last call still has a pipe to work from.
                    if (i == nLinkCount && sLinkID.Length < 1)
                        sLinkID = sSearchLinkID;

                    // Stops if a link cannot be found, or if traversal runs out of nodes before
                    // the last step, which means the listed pipes are not connected.
                    if (string.IsNullOrEmpty(sLinkID) || (string.IsNullOrEmpty(sNextNodeID) && i != nLinkCount))
                    {
                        CMsgSrv.SysMsg(Resources.STR_COULD_NOT_DETERMINE_VALVE_STATUS_PIPE + sSearchLinkID +
                                       Resources.STR_MAY_NOT_CONNECT_TO_OTHER_PIPES_IN_THE, CHaMsgInfo.MsgType.Warning,
                            CHaMsgInfo.MsgPlace.Application, MsgBoxStyle.ApplicationModal);
                        return;
                    }

                    if (m_oUDFInfo.m_nValveOption == 0)
                    {
                        // A failed valve search aborts only before the last link; on the last link
                        // the flag argument is true and a false result is tolerated.
                        if (await CloseNeighborValves(oCloseValveList, sEndNodeID, sLinkID, sSearchLinkID,
                                pPipeTable, pValveTable, pNodeFeatureClass, pValveFeatureClass,
                                sValveIDFieldName, nValveIDFieldIndex, i == nLinkCount, sFlush, nIndex, true) == false &&
                            i != nLinkCount)
                        {
                            CMsgSrv.SysMsg(Resources.STR_COULD_NOT_DETERMINE_VALVE_STATUS, CHaMsgInfo.MsgType.Error,
                                CHaMsgInfo.MsgPlace.Configuration, MsgBoxStyle.ApplicationModal);
                            return;
                        }
                    }
                    else
                    {
                        if (await CloseNeighborValves2(oCloseValveList, sEndNodeID, sLinkID, sSearchLinkID, "",
                                pPipeTable, pValveSelTable, nFromNodeFieldIndex, nToNodeFieldIndex, i == nLinkCount,
                                sFlush, nIndex, true) == false && i != nLinkCount)
                        {
                            CMsgSrv.SysMsg(Resources.STR_COULD_NOT_DETERMINE_VALVE_STATUS, CHaMsgInfo.MsgType.Error,
                                CHaMsgInfo.MsgPlace.Configuration, MsgBoxStyle.ApplicationModal);
                            return;
                        }
                    }

                    // The link just handled becomes the previous link passed to the next step.
                    sSearchLinkID = sLinkID;
                }

                // For steps after the first, the closed valves of the previous step (nIndex - 1)
                // are loaded for this flush first, so the new status builds on them.
                if (nIndex > 1)
                {
                    if (mdlHaUDFSrv.GetUDFClosedValves(sFlush, nIndex - 1, "") == false)
                    {
                        CMsgSrv.SysMsg(Resources.STR_COULD_NOT_GET_CLOSED_VALVE, CHaMsgInfo.MsgType.Warning,
                            CHaMsgInfo.MsgPlace.Application, MsgBoxStyle.ApplicationModal);
                        return;
                    }
                }

                // Clears the current valve display before applying the new list. SetVavleStatus is
                // told whether this is step 1, and the closed valves are then highlighted.
                cmdClearValve_Click(cmdClearValve, new EventArgs());
                SetVavleStatus(oCloseValveList, nIndex == 1);

                await HighlightClosedValves();
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Application,
                    MsgBoxStyle.ApplicationModal);
            }
            finally
            {
                // Shown on every exit path, including early returns and caught exceptions, so
                // the reminder appears even when no valves were changed.
                CMsgSrv.SysMsg("Engineering review of valve closure may be required for the isolation of target pipes!",
                    CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.Configuration, MsgBoxStyle.Information, false,
                    true, "GarsaLor Pro");

                // Cursors are disposed and tables reset in the finally block, so they are released
                // on success, early return and exception alike.
                if (pHydrantPipeFeature != null)
                    pHydrantPipeFeature.Dispose();
                pHydrantPipeFeature = null;

                if (pValveFeatureCursor != null)
                    pValveFeatureCursor.Dispose();
                pValveFeatureCursor = null;

                if (pPipeTable != null)
                    pPipeTable.Reset();
                pPipeTable = null;

                if (pHydrantTable != null)
                    pHydrantTable.Reset();
                pHydrantTable = null;

                if (pValveTable != null)
                    pValveTable.Reset();
                pValveTable = null;

                if (pValveSelTable != null)
                    pValveSelTable.Reset();
                pValveSelTable = null;
            }
        }
    }
}
