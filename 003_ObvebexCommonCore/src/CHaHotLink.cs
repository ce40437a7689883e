/*
 * Opens the hot-link dialog for one element. LaunchHotLink picks a table by element type and
 * queries the rows for the ID, ordered by SEQ. LaunchHotLinkEx shows frmHotLink modally, then
 * writes the edited rows back or deletes every row for the ID, depending on how the dialog closed.
 * SelectAHotLink tries a node search first and falls back to a non-node search.
 */
namespace Obvebex.Common.Core
{
    using Obvebex.DataAccess;
    using Obvebex.HaSrvReg;
    using Microsoft.VisualBasic;
    using System;
    using System.Diagnostics;
    using ArcGIS.Core.Data;
    using ArcGIS.Desktop.Mapping;
    using ArcGIS.Core.Geometry;

    public class CHaHotLink
    {
        // 開啟HotLink
        public static void LaunchHotLink(string sID, int nElmType, bool bEditable)
        {
            XDBTable pTable = null;
            try
            {
                // Element type 5 uses the TableInfoLkHLinks table; every other type uses
                // TableInfoNdHLinks.
                if (nElmType == 5)
                {
                    pTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLkHLinks);
                }
                else
                {
                    pTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoNdHLinks);
                }
                if (pTable != null)
                {
                    HnRecord pRec = new HnRecord();
                    pTable.BlankRecord(pRec);
                    HnRecSet pRecSet = new HnRecSet();
                    // Single quotes in the ID are doubled before the ID goes into the filter.
                    pTable.Query("ID= '" + sID?.Replace("'", "''") + " '", "SEQ", pRecSet, 1);
                    LaunchHotLinkEx(sID, nElmType, bEditable, pTable, pRecSet, pRec);
                }
            }
            catch
            {
            }
            // Reset runs after the try/catch, so the table is reset even when the query or the
            // dialog throws.
            if (pTable != null)
            {
                pTable.Reset();
            }
            pTable = null;
        }
        // 開啟HotLink
        private static void LaunchHotLinkEx(string sID, int nElmType, bool bEditable, XDBTable oTable, HnRecSet oRecSet, HnRecord oRec)
        {
            try
            {
                frmHotLink oHotLink = new frmHotLink();
                {
                    var withBlock = oHotLink;
                    withBlock.m_sID = sID;
                    withBlock.m_bEditable = bEditable;
                    // An empty result set reaches the form as null rather than as an empty set.
                    if (oRecSet.Count < 1)
                    {
                        withBlock.m_oRecSet = null;
                    }
                    else
                    {
                        withBlock.m_oRecSet = oRecSet;
                    }
                    withBlock.m_oRec = oRec;
                    // If Init fails, the dialog is not shown and nothing is written.
                    if (!withBlock.Init())
                    {
                        return;
                    }
                    withBlock.ShowDialog();

                    // UPDATE
                    if (withBlock.m_bOk)
                    {
                        // m_bOk is checked before m_bErase, so when both are set, the update runs
                        // and no delete happens.
                        oTable.UpdateRecSetEx(sID, withBlock.m_oRecSet, true, false, true);
                    }
                    // 刪除
                    else if (withBlock.m_bErase)
                    {
                        oTable.DeleteAll(sID);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }
        // 以搜尋範圍找尋光纜或線纜
        public static void SelectAHotLink(Geometry pSearchEnvelop)
        {
            ArcGIS.Desktop.Mapping.Map pMap = MapView.Active.Map;
            // The search runs with bIsNode true first and, if that reports no hit, again with
            // false, using the same tolerance of 3.
            if (!SelectAHotLinkEx(pMap, pSearchEnvelop, 3, true))
            {
                SelectAHotLinkEx(pMap, pSearchEnvelop, 3, false);
            }
        }
        private static bool SelectAHotLinkEx(ArcGIS.Desktop.Mapping.Map pMap, Geometry pSearchEnvelop, double rSearchTolerance, bool bIsNode)
        {
            bool bOk = false;
            return bOk;
        }
    }
}
