/*
 * Finds the valves to close around a network node and handles several buttons on the sequence
 * form. CloseNeighborValves and CloseNeighborValves2 query the link table for the links touching a
 * node and add valve IDs to a shared HnStrList. Both skip excluded pipes, and for a source node
 * they also skip pipes already present in the UDFLINK shapefile output. Both can recurse one extra
 * level through a pipe that has no valve. CloseNeighborValves uses IsDeadEndNode to skip links
 * that lead into dead ends, and GetCloserValve to choose among several valves by distance. Every
 * ArcGIS cursor read runs inside QueuedTask.Run. The rest clears, reorders, highlights or fills
 * form controls.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Extensions;
using ArcGIS.Desktop.Framework.Controls;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Layouts;
using ArcGIS.Desktop.Mapping;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.Common.ProUI;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServiceController;
using ZentaRio.HaServices;
using NorvaTix.HaUDFSrv.Controls;
using NorvaTix.HaUDFSrv.Properties;
using Microsoft.VisualBasic;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using de = ArcGIS.Desktop.Editing;

namespace NorvaTix.HaUDFSrv
{
    partial class frmUDFSequence
    {
        /// <summary>
        /// Doubles each single quote so the value can sit between quotes in a where clause, and
        /// turns null into an empty string; for example A'B becomes A''B.
        /// </summary>
        private static string EscapeSqlValue(string sValue)
        {
            return (sValue ?? "").Replace("'", "''");
        }

        /// <summary>
        /// The valves found are appended to oCloseValveList; the return value only tells whether
        /// the node had links. It returns false when no link touches the node, true at once for a
        /// source node that is a tank or reservoir, and true after the scan otherwise.
        /// sExcludePipe1 and sExcludePipe2 are pipe IDs left out of the scan.
        /// </summary>
        private async Task<bool> CloseNeighborValves(HnStrList oCloseValveList, string sNodeID, string sExcludePipe1, string sExcludePipe2, XDBTable oTableLink, XDBTable oTableUDFValve, FeatureClass pJunctionFeatureClass, FeatureClass pValveFeatureClass, string sValveIDFld, int nValveIDIndex, bool bSourceNode, string sZone, int nStep, bool bSearchNextLevel = false)
        {
            bool flag = false;
            flag = false;

            int i = 0;
            int j = 0;

            HnRecSet oLinkRecSet = new HnRecSet();
            int nLinkCount = 0;

            string sSQL = "";
            // Selects every link whose FROM or TO end is the node. Field 1 of each returned record
            // is read below as the link ID, and records are indexed from 1.
            sSQL = "FROM= '" + sNodeID + " ' .or. TO= '" + sNodeID + " '";
            nLinkCount = oTableLink.Query(sSQL, "ID", oLinkRecSet, 1, true);
            if (nLinkCount < 1)
            { 
                return flag; 
            }

            // This test comes after the link query, so a source node with no links still returns
            // false even if it is a tank or reservoir.
            if (bSourceNode && IsATankOrReservoir(sNodeID))
            {
                flag = true;
                return flag;
            }

            CHaWinAPI oWinAPI = new CHaWinAPI();
            FeatureClass pPipeResultFeatureClass = null;
            RowCursor pPipeResultFeatureCursor = null;
            string sWSPath = "";

            // Only the source node looks for the UDFLINK shapefile under the project key's
            // .OUT\UDF folder. If the file is absent the feature class stays null, no pipe is
            // skipped, and the no-clean-source message is shown at the end.
            if (bSourceNode)
            {
                sWSPath = CHaPrjSrv.GetPrjKey();
                if (oWinAPI.FileExists(sWSPath + ".OUT\\UDF\\UDFLINK.SHP"))
                {
                    pPipeResultFeatureClass = (FeatureClass) await CHaCommonMapUtl.GetITable(sWSPath + ".OUT\\UDF", "UDFLINK", "Shapefile Feature Class", true);
                }
            }
            
            int nValveCount = 0;
            string sSQL2 = "";
            string sValveID = "";
            string sID = "";

            HnRecSet oValveRecset = new HnRecSet();
            bool bSkipPipe = false;

            bool bCleanResourceFound = false;
            bCleanResourceFound = false;

            string sNewNodeID = "";

            for (i = 1; i <= nLinkCount; i++)
            {
                sID = CHaStrHandle.StrTrim(oLinkRecSet[i][1].Value);
                // An excluded pipe is neither checked for valves nor followed; the recursive call
                // below passes the arriving pipe as both exclusions so the walk does not turn back
                // along it.
                if (sID != sExcludePipe1 && sID != sExcludePipe2)
                {
                    bSkipPipe = false;
                    // A pipe that already has a row in UDFLINK counts as reaching clean water. Its
                    // valves are not closed, and the flag that suppresses the final error is set.
                    if (bSourceNode && pPipeResultFeatureClass != null)
                    {
                        pPipeResultFeatureCursor = await CHaMapSelection.SearchFeatures(pPipeResultFeatureClass, "ID='" + EscapeSqlValue(sID) + "'");
                        if (pPipeResultFeatureCursor != null)
                        {
                            Feature pPipeResultFeature = null;
                            // MoveNext and Current must run on the ArcGIS Pro main CIM thread, so
                            // they are wrapped in QueuedTask.Run. Only the first match is read,
                            // since any match is enough.
                            await QueuedTask.Run(() =>
                            {
                                pPipeResultFeatureCursor.MoveNext();
                                pPipeResultFeature = (Feature)pPipeResultFeatureCursor.Current;
                            });
                            if (pPipeResultFeature != null)
                            {
                                bSkipPipe = true;
                                bCleanResourceFound = true;
                            }
                            // The cursor is disposed and cleared for each pipe before the next
                            // search opens a new one.
                            pPipeResultFeatureCursor.Dispose();
                            pPipeResultFeatureCursor = null;
                        }
                    }


                    if (!bSkipPipe)
                    {
                        // Looks up the valves that lie on this pipe in the UDF valve table; field
                        // 1 of each record is the valve ID.
                        nValveCount = oTableUDFValve.Query("PIPE_ID='" + sID + " '", "ID", oValveRecset, 1, true);
                        if (nValveCount > 0)
                        {
                            // Valves on a link that leads only into a dead-end chain are not
                            // added.
                            if (!IsDeadEndNode(sNodeID, oTableLink, oLinkRecSet[i]))
                            {
                                sValveID = CHaStrHandle.StrTrim(oValveRecset[1][1].Value);
                                // One valve is added directly, skipping an empty ID. Several
                                // valves are reduced to the one nearest the node.
                                if (nValveCount == 1)
                                {
                                    if (sValveID.Length > 0)
                                    {
                                        oCloseValveList.Add(sValveID, "");
                                    }
                                }
                                else
                                {
                                    // Builds an OR filter on the valve ID field; with field VID
                                    // and valves V1, V2, V3 the result is "VID='V1' or VID='V2' or
                                    // VID='V3'".
                                    sSQL2 = sValveIDFld + "='" + EscapeSqlValue(sValveID) + "'";
                                    for (j = 2; j <= nValveCount; j++)
                                    {
                                        sSQL2 = sSQL2 + " or " + sValveIDFld + "='" + EscapeSqlValue(CHaStrHandle.StrTrim(oValveRecset[j][1].Value)) + "'";
                                    }
                                    // If the junction or the valves cannot be found,
                                    // GetCloserValve returns the first valve ID unchanged.
                                    sValveID = await GetCloserValve(sNodeID, sValveID, sSQL2, pJunctionFeatureClass, pValveFeatureClass, nValveIDIndex);
                                    if (sValveID.Length > 0) 
                                    {
                                        oCloseValveList.Add(sValveID, ""); 
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A pipe without valves is followed to its far node only when
                            // bSearchNextLevel is set. The recursive call passes false for both
                            // bSourceNode and bSearchNextLevel, so the walk goes at most one level
                            // deeper.
                            if (bSearchNextLevel)
                            {
                                HnRecord oLinkRec = oLinkRecSet[i];
                                int nFromFldIndex;
                                int nToFldIndex;
                                nFromFldIndex = oLinkRec.FindField("FROM", 1);
                                nToFldIndex = oLinkRec.FindField("TO", 1);
                                // The far end is TO when the FROM value (uppercased and trimmed)
                                // equals the node ID; otherwise it is FROM.
                                if (oLinkRec[nFromFldIndex].ToString().ToUpper().Trim() == sNodeID)
                                {
                                    sNewNodeID = oLinkRec[nToFldIndex].ToString().ToUpper().Trim();
                                }
                                else
                                {
                                    sNewNodeID = oLinkRec[nFromFldIndex].ToString().ToUpper().Trim();
                                }
                                // The return value of the nested call is not used; its valves go
                                // into the same shared list.
                                await CloseNeighborValves(oCloseValveList, sNewNodeID, sID, sID, oTableLink, oTableUDFValve, pJunctionFeatureClass, pValveFeatureClass, sValveIDFld, nValveIDIndex, false, sZone, nStep, false);
                                bSearchNextLevel = true;
                            }
                        }
                    }
                }
            }

            // Shown when no scanned pipe was found in UDFLINK, which also covers the case where
            // the shapefile does not exist.
            if (bSourceNode && (!bCleanResourceFound))
            {
                CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_NO_CLEAN_WATER_SOURCE_WAS_FOUND_PLEASE, CHaMsgInfo.MsgType.hmtErr, CHaMsgInfo.MsgPlace.hmpCmdMsg, MsgBoxStyle.ApplicationModal, false, true);
            }
            
            // Returns true whether or not any valve was added.
            return true;
        }

        /// <summary>
        /// Returns true when the given link leads from sNodeID into a chain of links that ends at a
        /// node with only one link. A far node with one link is a dead end. A far node with two
        /// links is followed through its other link. A far node with three or more links, an empty
        /// far node ID, a self-loop or a null record gives false. Example: for links A-B and B-C
        /// where C has no other link, the call (A, link A-B) reaches B, which has two links. It
        /// recurses with (B, link B-C), finds C has one link, and returns true.
        /// </summary>
        private bool IsDeadEndNode(string sNodeID, XDBTable oTableLink, HnRecord oLinkRec)
        {
            bool flag = false;
            flag = false;

            if (oLinkRec == null)
            {
                return flag;
            }

            int nFromFldIndex;
            int nToFldIndex;
            string sOtherID = "";

            nFromFldIndex = oLinkRec.FindField("FROM", 1);
            nToFldIndex = oLinkRec.FindField("TO", 1);

            // The far end is found the same way as in CloseNeighborValves: TO if FROM matches the
            // node, else FROM.
            if (oLinkRec[nFromFldIndex].ToString().ToUpper().Trim() == sNodeID)
            {
                sOtherID = oLinkRec[nToFldIndex].ToString().ToUpper().Trim();
            }
            else
            {
                sOtherID = oLinkRec[nFromFldIndex].ToString().ToUpper().Trim();
            }

            if (sOtherID == sNodeID || sOtherID.Length == 0) 
            { 
                return flag; 
            }

            // The far node's links come from the same table and query, so the FROM and TO field
            // indices taken from the incoming record are reused for these records.
            HnRecSet oLinkRecSet = new HnRecSet();
            int nLinkCount = 0;
            nLinkCount = oTableLink.Query("FROM= '" + sOtherID + " ' .or. TO= '" + sOtherID + " '", "ID", oLinkRecSet, 1, true);
            if (nLinkCount == 1)
            {
                flag = true;
                return flag;
            }

            if (nLinkCount == 2)
            {
                // If both of the far node's links touch sNodeID, they are parallel links back to
                // the start and the chain is not a dead end. Otherwise the walk recurses through
                // whichever of the two records does not touch sNodeID.
                if (oLinkRecSet[1][nFromFldIndex].ToString().ToUpper().Trim() == sNodeID || oLinkRecSet[1][nToFldIndex].ToString().ToUpper().Trim() == sNodeID)
                {
                    if (oLinkRecSet[2][nFromFldIndex].ToString().ToUpper().Trim() == sNodeID || oLinkRecSet[2][nToFldIndex].ToString().ToUpper().Trim() == sNodeID)
                    {
                        flag = false;
                        return flag;
                    }
                    else
                    {
                        flag = IsDeadEndNode(sOtherID, oTableLink, oLinkRecSet[2]);
                        return flag;
                    }
                }
                else
                {
                    flag = IsDeadEndNode(sOtherID, oTableLink, oLinkRecSet[1]);
                    return flag;
                }
            }
            flag = false;
            return flag;

        }
        /// <summary>
        /// Like CloseNeighborValves, but valves are found as link endpoints. Each link's FROM and
        /// TO IDs are looked up in the valve selection-set table with RecSeek, rather than querying
        /// valves per pipe. Up to three pipes are excluded. The caller passes the field positions
        /// of the FROM and TO IDs. The same return rules apply: false with no links, true
        /// otherwise, with results in oCloseValveList.
        /// </summary>
        private async Task<bool> CloseNeighborValves2(HnStrList oCloseValveList, string sNodeID, string sExcludePipe1, string sExcludePipe2, string sExcludePipe3, XDBTable oTableLink, XDBTable oTableValveSelectSet, int nFromIDFld, int nToIDFld, bool bSourceNode, string sZone, int nStep, bool bSearchNextLevel = false)
        {
            bool flag = false;
            flag = false;

            int i = 0;

            HnRecSet oLinkRecSet = new HnRecSet();
            int nLinkCount = 0;

            string sSQL = "";
            sSQL = "FROM= '" + sNodeID + " ' .or. TO= '" + sNodeID + " '";
            nLinkCount = oTableLink.Query(sSQL, "ID", oLinkRecSet, 1, true);
            if (nLinkCount < 1)
            { 
                return flag; 
            }

            if (bSourceNode && IsATankOrReservoir(sNodeID))
            {
                flag = true;
                return flag;
            }
            
            CHaWinAPI oWinAPI = new CHaWinAPI();

            FeatureClass pPipeResultFeatureClass = null;
            RowCursor pPipeResultFeatureCursor = null;
            string sWSPath = "";

            string sID = "";
            string sFromID = "";
            string sToID = "";
            bool bMatchValve = false;
            string sOtherID = "";

            // Only the source node uses the UDFLINK output, as in CloseNeighborValves.
            if (bSourceNode)
            {
                sWSPath = CHaPrjSrv.GetPrjKey();
                if (oWinAPI.FileExists(sWSPath + ".OUT\\UDF\\UDFLINK.SHP"))
                {
                    pPipeResultFeatureClass = (FeatureClass) await CHaCommonMapUtl.GetITable(sWSPath + ".OUT\\UDF", "UDFLINK", "Shapefile Feature Class", true);
                }
            }
            
            HnRecSet oValveRecset = new HnRecSet();
            bool bSkipPipe = false;
            bool bCleanResourceFound = false;

            bCleanResourceFound = false;
            for (i = 1; i <= nLinkCount; i++)
            {
                sID = CHaStrHandle.StrTrim(oLinkRecSet[i][1].Value);
                // The recursive call below passes the arriving pipe and the caller's first two
                // exclusions, so the nested search skips those pipes.
                if (sID != sExcludePipe1 && sID != sExcludePipe2 && sID != sExcludePipe3)
                {
                    bSkipPipe = false;
                    if (bSourceNode && pPipeResultFeatureClass != null)
                    {
                        // Unlike CloseNeighborValves, a UDFLINK row counts only if it belongs to
                        // another zone or an earlier step. For pipe P7 in zone Z1 at step 3 the
                        // filter is "ID='P7' and (ZONE<>'Z1' or SEQ<3)", so a Z1 row with SEQ 5
                        // does not count as clean water.
                        pPipeResultFeatureCursor = await CHaMapSelection.SearchFeatures(pPipeResultFeatureClass, "ID='" + EscapeSqlValue(sID) + "' and (ZONE<>'" + EscapeSqlValue(sZone) + "' or SEQ<" + nStep.ToString() + ")");
                        if (pPipeResultFeatureCursor != null)
                        {
                            Feature pPipeResultFeature = null;
                            await QueuedTask.Run(() =>
                            {
                                pPipeResultFeatureCursor.MoveNext();
                                pPipeResultFeature = (Feature)pPipeResultFeatureCursor.Current;
                            });
                            if (pPipeResultFeature != null)
                            {
                                bSkipPipe = true;
                                bCleanResourceFound = true;
                            }
                            pPipeResultFeatureCursor.Dispose();
                            pPipeResultFeatureCursor = null;
                        }
                    }


                    if (!bSkipPipe)
                    {
                        sFromID = CHaStrHandle.StrTrim(oLinkRecSet[i][nFromIDFld].Value);
                        sToID = CHaStrHandle.StrTrim(oLinkRecSet[i][nToIDFld].Value);
                        bMatchValve = false;
                        // The FROM end is checked first. If both ends are valves in the set, only
                        // the FROM valve is added for this link.
                        if (oTableValveSelectSet.RecSeek(sFromID, 1))
                        {
                            oCloseValveList.Add(sFromID, "");
                            bMatchValve = true;
                        }
                        else
                        {
                            if (oTableValveSelectSet.RecSeek(sToID, 1))
                            {
                                oCloseValveList.Add(sToID, "");
                                bMatchValve = true;
                            }
                        }
                        // When neither end is a selected valve, the search moves on to the far
                        // node, one level only, because the nested call passes false for
                        // bSearchNextLevel.
                        if (bSearchNextLevel && !bMatchValve)
                        {
                            if (sFromID == sNodeID)
                            {
                                sOtherID = sToID;
                            }
                            else
                            {
                                sOtherID = sFromID;
                            }
                            await CloseNeighborValves2(oCloseValveList, sOtherID, sID, sExcludePipe1, sExcludePipe2, oTableLink, oTableValveSelectSet, nFromIDFld, nToIDFld, false, sZone, nStep, false);
                        }
                    }
                }
            }

            if (bSourceNode && (!bCleanResourceFound))
            {
                CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_NO_CLEAN_WATER_SOURCE_WAS_FOUND_PLEASE, CHaMsgInfo.MsgType.hmtErr, CHaMsgInfo.MsgPlace.hmpCmdMsg, MsgBoxStyle.ApplicationModal, false, true);
            }

            return true;
        }

        /// <summary>
        /// Returns the ID of the valve matching sFilter that lies nearest to the junction whose
        /// MOID is sNodeID, measured with CHaCommonMapUtl.GetDistance. It returns sValue1 unchanged
        /// when either cursor is null or the junction or first valve is not found. Both cursors are
        /// disposed in the finally block, including on these early returns.
        /// </summary>
        private async Task<string> GetCloserValve(string sNodeID, string sValue1, string sFilter, FeatureClass pJunctionFeatureClass, FeatureClass pValveFeatureClass, int nValveIDFldIndex)
        {
            string returnValue = "";
            returnValue = sValue1;
            RowCursor pJunctionFeatureCursor = null;
            RowCursor pValveFeatureCursor = null;

            try
            {
                pJunctionFeatureCursor = await CHaMapSelection.SearchFeatures(pJunctionFeatureClass, "MOID='" + EscapeSqlValue(sNodeID) + "'");
                if (pJunctionFeatureCursor == null)
                {
                    return returnValue;
                }

                Feature pJunctionFeature = (Feature)await CHaLayerSrv.GetFirstRow(pJunctionFeatureCursor);
                if (pJunctionFeature == null)
                {
                    return returnValue;
                }

                ArcGIS.Core.Geometry.Geometry pJunctionGeo;
                ArcGIS.Core.Geometry.Geometry pValveGeo;
                Feature pVavleFeature;
                string sVavleID;
                double rDist;

                pJunctionGeo = await CHaLayerSrv.GetShape(pJunctionFeature);
                sVavleID = "";
                pValveFeatureCursor = await CHaMapSelection.SearchFeatures(pValveFeatureClass, sFilter);
                if (pValveFeatureCursor == null)
                {
                    return returnValue; 
                }

                pVavleFeature = (Feature)await CHaLayerSrv.GetFirstRow(pValveFeatureCursor);
                
                if (pVavleFeature == null)
                {
                    return returnValue;
                }

                // The first valve sets the starting best ID and distance.
                sVavleID = CHaStrHandle.StrTrim(pVavleFeature[nValveIDFldIndex]);
                pValveGeo = await CHaLayerSrv.GetShape(pVavleFeature);
                rDist = 0;
                rDist = CHaCommonMapUtl.GetDistance(pJunctionGeo, pValveGeo);
                // The remaining rows of the same valve cursor are read inside QueuedTask.Run,
                // because cursor moves and GetShape need the main CIM thread. Because the
                // comparison is a strict less-than, the earlier valve wins a tie.
                await QueuedTask.Run(() =>
                {
                    pValveFeatureCursor.MoveNext();
                    pVavleFeature = (Feature)pValveFeatureCursor.Current;
                    while (pVavleFeature != null)
                    {
                        pValveGeo = pVavleFeature.GetShape();
                        double rNewDist = CHaCommonMapUtl.GetDistance(pJunctionGeo, pValveGeo);
                        if (rNewDist < rDist)
                        {
                            rDist = rNewDist;
                            sVavleID = CHaStrHandle.StrTrim(pVavleFeature[nValveIDFldIndex]);
                        }
                        pValveFeatureCursor.MoveNext();
                        pVavleFeature = (Feature)pValveFeatureCursor.Current;
                    }
                });
                returnValue = sVavleID;
                return returnValue;
            }
            finally
            {
                if (pJunctionFeatureCursor != null)
                {
                    pJunctionFeatureCursor.Dispose();
                }
                if (pValveFeatureCursor != null)
                {
                    pValveFeatureCursor.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns true when CHaMapIDSuggest.IsDuplicatedIDEx reports the ID under either of the
        /// two element-type codes; the first match returns at once.
        /// </summary>
        private bool IsATankOrReservoir(string sID)
        {
            bool flag = false;
            flag = false;
            if (CHaMapIDSuggest.IsDuplicatedIDEx(sID, 101, false, DBConst.XDBRecAccept.RECACCEPT_ALWAYS))
            {
                flag = true;
                return flag;
            }
            if (CHaMapIDSuggest.IsDuplicatedIDEx(sID, 85, false, DBConst.XDBRecAccept.RECACCEPT_ALWAYS))
            {
                flag = true;
                return flag;
            }
            return flag;
        }

        public void cmdClearPipe_Click(Object eventSender, EventArgs eventArgs)
        {
            lstPipe.Items.Clear();
        }


        /// <summary>
        /// Keeps every row of the valve grid but blanks column 1 and sets column 2's combo box to
        /// no selection (-1). Row and Col choose the active cell before Text or TypeComboBoxCurSel
        /// is written.
        /// </summary>
        public void cmdClearValve_Click(Object eventSender, EventArgs eventArgs)
        {
            int i = 0;
            for (i = 1; i <= spdValveOp.MaxRows; i++)
            {
                spdValveOp.Row = i;
                spdValveOp.Col = 1;
                spdValveOp.Text = "";
                spdValveOp.Col = 2;
                spdValveOp.TypeComboBoxCurSel = -1;
            }
        }

        public void cmdDeletePipe_Click(Object eventSender, EventArgs eventArgs)
        {
            // SelectedIndex is -1 when nothing is selected, and in that case nothing is removed.
            int nIndex = lstPipe.SelectedIndex;

            if (nIndex > -1)
            {
                lstPipe.Items.RemoveAt(nIndex);
            }
        }


        public void cmdDeleteValve_Click(Object eventSender, EventArgs eventArgs)
        {
            // Row deletion is handed to FpSpreadWrap on the underlying spread control.
            FpSpreadWrap.DeleteRows(spdValveOp.fpspd);
        }


        /// <summary>
        /// Moves the first selected item down one place by removing it and inserting a copy of its
        /// text and second column at the next index. With items at 0 to 4 and index 2 selected,
        /// removal shifts the old item 3 to index 2, so inserting at 3 puts the moved item just
        /// after it. It does nothing with no selection, fewer than two items, or the last item
        /// selected.
        /// </summary>
        public void cmdDown_Click(Object eventSender, EventArgs eventArgs)
        {
            if (lstView.SelectedItems.Count == 0)
            {
                return;
            }

            ListViewItem curItem = lstView.SelectedItems[0];
            string sWork;
            string sWork2;

            if (lstView.Items.Count < 2)
            {
                return;
            }

            int itemIndex = curItem.Index;

            if (itemIndex >= lstView.Items.Count - 1)
            {
                return;
            }

            lstView.Focus();

            sWork = curItem.Text;
            // Reads the second column of the selected item, so the item must have at least one
            // subitem besides its text.
            sWork2 = curItem.SubItems[1].Text;
            lstView.Items.RemoveAt(itemIndex);

            curItem = lstView.Items.Insert(itemIndex + 1, sWork);
            // A newly inserted item usually has only its own text as a subitem, so the second
            // column is normally added through the Insert branch.
            if (curItem.SubItems.Count > 1)
            {
                curItem.SubItems[1].Text = sWork2;
            }
            else
            {
                curItem.SubItems.Insert(1, new ListViewItem.ListViewSubItem((ListViewItem)null, sWork2));
            }

            curItem.Selected = true;
            curItem.Focused = true;
        }


        public async void cmdHighlightClosedValves_Click(Object eventSender, EventArgs eventArgs)
        {
            await HighlightClosedValves();
        }

        /// <summary>
        /// Needs an active list item, a focus map and a non-empty active flush ID; otherwise it
        /// does nothing. The sequence number is parsed from the item text, and int.Parse throws if
        /// that text is not a whole number. The item is saved before the zone's valves and the
        /// closed valves for that sequence are fetched; a failed save or a failed fetch stops the
        /// method before anything is drawn.
        /// </summary>
        private async Task HighlightClosedValves()
        {
            if (m_oActLstItem == null)
            {
                return;
            }

            Map pMap = CHaMapSrv.Instance.GetAoFocusMap();

            if (pMap == null)
            {
                return;
            }

            string sUDFBeginID = "";
            int nSeqNo = 0;

            sUDFBeginID = conDocWin.Default.GetActiveFlush();
            if (sUDFBeginID.Length < 1)
            {
                return;
            }
            nSeqNo = int.Parse(m_oActLstItem.Text);

            if (!SaveItem(m_oActLstItem))
            {
                return;
            }

            string sValveIDList = "";
            sValveIDList = mdlHaUDFSrv.GetZoneValves(sUDFBeginID);

            if (!mdlHaUDFSrv.GetUDFClosedValves(sUDFBeginID, nSeqNo, sValveIDList))
            {
                return;
            }

            // Old event graphics are cleared before the closed valves are drawn, so only the
            // current step stays highlighted.
            CHaMapBaseSrv.Instance.ClearEventGeometry();
            await mdlHaUDFSrv.DrawCloseValves(pMap);
        }


        /// <summary>
        /// Clears the map selection and draws every pipe listed in lstPipe as event geometry in the
        /// map's highlight color. It does nothing if the list holds no non-empty ID, there is no
        /// focus map, or no pipe matches. The cursor is disposed in the finally block.
        /// </summary>
        public async void cmdHighlightPipes_Click(Object eventSender, EventArgs eventArgs)
        {
            CHaMapSelection.ResetSelection(false);

            int i = 0;
            string sID = "";
            string sFilter = "";
            RowCursor pFeatureCursor = null;

            try
            {
                // Builds an OR filter on MOID that skips empty entries; for list entries P1,
                // empty, P2 the filter is "MOID='P1' or MOID='P2'".
                for (i = 0; i <= lstPipe.Items.Count - 1; i++)
                {
                    sID = lstPipe.Items[i].ToString();
                    if (sID.Length > 0)
                    {
                        if (sFilter.Length > 0)
                        {
                            sFilter = sFilter + " or MOID='" + EscapeSqlValue(sID) + "'";
                        }
                        else
                        {
                            sFilter = "MOID='" + EscapeSqlValue(sID) + "'";
                        }
                    }
                }
                if (sFilter.Length < 1)
                {
                    return;
                }

                Map pMap = CHaMapSrv.Instance.GetAoFocusMap();

                if (pMap == null)
                {
                    return;
                }
                FeatureLayer pFeatureLayer;
                FeatureClass pFeatureClass;

                pFeatureLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBasePipeElm);
                pFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);
                pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sFilter);
                if (pFeatureCursor == null)
                {
                    return;
                }

                Feature pFeature;
                pFeature = (Feature)await CHaLayerSrv.GetFirstRow(pFeatureCursor);
                if (pFeature == null)
                {
                    return;
                }

                int nHighColor = 0;

                nHighColor = CHaMapSrv.Instance.GetHighlightColor();

                CIMSymbol pSym;

                CHaMapBaseSrv.Instance.ClearEventGeometry();
                // Takes a copy of a default symbol from the renderer service and recolors it with
                // the highlight color before drawing.
                pSym = await CHaRenderer.CopySymbol(CHaSrvRendererBase.Instance.DefaultSymbol(5));
                pSym.SetColor(CHaRenderer.GetCIMColor2(nHighColor));

                // The first row is already read, so the loop draws it first and then walks the
                // rest of the cursor on the CIM thread, adding each shape.
                await QueuedTask.Run(async () =>
                {
                    while (pFeature != null)
                    {
                        await CHaMapBaseSrv.Instance.AddEventGeometry(pFeature.GetShape(), pSym);
                        pFeatureCursor.MoveNext();
                        pFeature = (Feature)pFeatureCursor.Current;
                    }
                });
            }
            finally
            {
                if (pFeatureCursor != null)
                {
                    pFeatureCursor.Dispose();
                }
            }
        }


        /// <summary>
        /// Picks a hydrant and writes its ID to txtHydrant1. In junction-hydrant mode the ID comes
        /// from the map's hot selection and is dropped unless IsUDFNode accepts it for the hydrant
        /// selection set. A missing selection-set ID shows an error and stops. Otherwise
        /// SelectUDFElement prompts on the hydrant layer. The form handle is passed only when the
        /// form should hide during selection. An empty ID leaves the text box unchanged. For an
        /// inoperable hydrant the user is asked Yes/No, and No also leaves it unchanged.
        /// </summary>
        public async void cmdHydrant1_Click(Object eventSender, EventArgs eventArgs)
        {
            string sHydrantID = "";
            if (m_oUDFInfo.m_bJunctionHydrant)
            {
                if (m_oUDFInfo.m_sHydrantSelSetID.Length < 1)
                {
                    CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_SELECT_HYDRANT_PLEASE, CHaMsgInfo.MsgType.hmtErr, CHaMsgInfo.MsgPlace.hmpCmdMsg, MsgBoxStyle.ApplicationModal, false, true);
                    return;
                }
                if (m_oUDFInfo.m_bHideSeqMgrDuringSelection)
                {
                    sHydrantID = CHaMapSelection.GetHotSelectID(1, Handle, true);
                }
                else
                {
                    sHydrantID = CHaMapSelection.GetHotSelectID(1, IntPtr.Zero, true);
                }
                if (!mdlHaUDFSrv.IsUDFNode(sHydrantID, m_oUDFInfo.m_sHydrantSelSetID))
                {
                    sHydrantID = "";
                }
            }
            else
            {
                if (m_oUDFInfo.m_bHideSeqMgrDuringSelection)
                {
                    sHydrantID = await mdlHaUDFSrv.SelectUDFElement(Handle, m_oUDFInfo.m_sHydrantLayer, m_oUDFInfo.m_sHydrantIDFld, CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, NorvaTix.HaUDFSrv.Properties.Resources.STR_PLEASE_SELECT_HYDRANT_TO_OPERATE);
                }
                else
                {
                    sHydrantID = await mdlHaUDFSrv.SelectUDFElement(IntPtr.Zero, m_oUDFInfo.m_sHydrantLayer, m_oUDFInfo.m_sHydrantIDFld, CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, NorvaTix.HaUDFSrv.Properties.Resources.STR_PLEASE_SELECT_HYDRANT_TO_OPERATE);
                }
            }

            if (sHydrantID.Length > 0)
            {
                if (!mdlHaUDFSrv.IsOperableHydrant(sHydrantID))
                {
                    if (CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT1 + sHydrantID + NorvaTix.HaUDFSrv.Properties.Resources.STR_IS_INOPERABLE_OR_NOT_AVAILABLE_FOR_UDF, CHaMsgInfo.MsgType.hmtWarning, CHaMsgInfo.MsgPlace.hmpCmdMsg, MsgBoxStyle.YesNo, false, true) == MsgBoxResult.No)
                    {
                        return;
                    }
                }
                txtHydrant1.Text = sHydrantID;
            }

        }

        /// <summary>
        /// Works the same way as cmdHydrant1_Click, but writes the chosen ID to txtHydrant2.
        /// </summary>
        public async void cmdHydrant2_Click(Object eventSender, EventArgs eventArgs)
        {
            string sHydrantID = "";
            if (m_oUDFInfo.m_bJunctionHydrant)
            {
                if (m_oUDFInfo.m_sHydrantSelSetID.Length < 1)
                {
                    CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_COULD_NOT_SELECT_HYDRANT_PLEASE, CHaMsgInfo.MsgType.hmtErr, CHaMsgInfo.MsgPlace.hmpCmdMsg, MsgBoxStyle.ApplicationModal, false, true);
                    return;
                }
                if (m_oUDFInfo.m_bHideSeqMgrDuringSelection)
                {
                    sHydrantID = CHaMapSelection.GetHotSelectID(1, Handle, true);
                }
                else
                {
                    sHydrantID = CHaMapSelection.GetHotSelectID(1, IntPtr.Zero, true);
                }
                if (!mdlHaUDFSrv.IsUDFNode(sHydrantID, m_oUDFInfo.m_sHydrantSelSetID))
                {
                    sHydrantID = "";
                }
            }
            else
            {
                if (m_oUDFInfo.m_bHideSeqMgrDuringSelection)
                {
                    sHydrantID = await mdlHaUDFSrv.SelectUDFElement(Handle, m_oUDFInfo.m_sHydrantLayer, m_oUDFInfo.m_sHydrantIDFld, CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, NorvaTix.HaUDFSrv.Properties.Resources.STR_PLEASE_SELECT_HYDRANT_TO_OPERATE);
                }
                else
                {
                    sHydrantID = await mdlHaUDFSrv.SelectUDFElement(IntPtr.Zero, m_oUDFInfo.m_sHydrantLayer, m_oUDFInfo.m_sHydrantIDFld, CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, NorvaTix.HaUDFSrv.Properties.Resources.STR_PLEASE_SELECT_HYDRANT_TO_OPERATE);
                }
            }

            if (sHydrantID.Length > 0)
            {
                if (!mdlHaUDFSrv.IsOperableHydrant(sHydrantID))
                {
                    if (CMsgSrv.SysMsg(NorvaTix.HaUDFSrv.Properties.Resources.STR_HYDRANT1 + sHydrantID + NorvaTix.HaUDFSrv.Properties.Resources.STR_IS_INOPERABLE_OR_NOT_AVAILABLE_FOR_UDF, CHaMsgInfo.MsgType.hmtWarning, CHaMsgInfo.MsgPlace.hmpCmdMsg, MsgBoxStyle.YesNo, false, true) == MsgBoxResult.No)
                    {
                        return;
                    }
                }
                txtHydrant2.Text = sHydrantID;
            }
        }
    }

}
