/*
 * Finds an element by ID and saves the attribute browser's grid edits back to the element's table
 * record. FindElm passes the active element's ID, when it has a shape, to Hx_FindElmID, then
 * activates whatever ID comes back and zooms to it. AdSaveElmRec opens the table for a tab and
 * section, then either seeks the record or creates a blank one. It fills the record from
 * spreadsheet cells or through SaveElmRec and writes it with UpdateRec. It then resyncs the map
 * display for the current workflow and runs follow-up map updates such as moving a dragged node or
 * restyling check valves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using FarPoint.Win.Spread;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using static Obvebex.DataAccess.DBConst;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.Services;
using Resources = ZentaRio.HaMapSrv.Properties.Resources;

namespace ZentaRio.HaMapSrv.Controls;

public partial class conAttributerBrowser : UserControl
{
    private delegate void RemoveHisItmCtrlSafetyHandler(bool bIsNode, string sID);

    private delegate void ReadElmCtrlSafetyHandler();

    private async Task FindElm()
    {
        var activeElement = CHaMapSrv.Instance.ActiveElement;
        if (activeElement == null)
        {
            return;
        }
        var sb = new StringBuilder(64);
        // When the active element's type code is 5 the lookup uses code 32, otherwise 31; the same
        // code is then passed to ActivateID, so the lookup and the activation agree.
        var varType = activeElement.m_nType == 5 ? 32 : 31;
        var nElm = activeElement.m_nType;
        // The buffer is seeded with the current ID only when the element has a shape; otherwise
        // the lookup starts from an empty buffer.
        if (activeElement != null && activeElement.m_oShape != null)
        {
            sb.Append(activeElement.m_sID);
            nElm = activeElement.m_nType;
        }
        // nType is passed by ref, so the call may overwrite it; nElm keeps the original type.
        var nType = nElm;
        // The method exits quietly when the call reports failure or returns an empty ID.
        if (!HxDll.IsHxfBool(HxDll.Hx_FindElmID(varType, ref nType, sb, false, 0)))
        {
            return;
        }
        var sFullID = sb.ToString();
        if (string.IsNullOrEmpty(sFullID))
        {
            return;
        }
        // Zooming happens only after activation succeeds; a failure raises a tray error message
        // naming the ID.
        if (!await activeElement.ActivateID(varType, sFullID, true))
        {
            CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_ELEMENT + sFullID + "'.", CHaMsgInfo.MsgType.E, CHaMsgInfo.MsgPlace.TrayIcon);
            return;
        }
        CHaZoom.ZoomToActiveElm(true, true);
    }

    /// <summary>
    /// Returns true only when the record was found or created, filled and written; any exception is
    /// shown as a tray message and yields false.
    /// </summary>
    private async Task<bool> AdSaveElmRec(int nTabIndex, int nSectionIndex, string sID)
    {
        var bResult = false;
        // A negative index means no table is mapped to this tab and section, so nothing is saved.
        var nIndex = GetTableInfoIndex(nTabIndex, nSectionIndex);
        if (nIndex < 0)
        {
            return bResult;
        }
        XDBTable oTable = null;
        var oRecord = new HnRecord();
        MapPoint pPt = null;
        try
        {
            var sOldFrom = "";
            var sOldTo = "";
            var sNewFrom = "";
            var sNewTo = "";
            double xpos = 0;
            double ypos = 0;
            var bOK = false;
            var bNewRec = false;
            oTable = CHaXDBSrv.Instance.OpenTableEx(nIndex, -999);
            bOK = oTable != null;
            if (bOK)
            {
                // A record found as deleted is recalled and reused. A missing one is replaced by a
                // blank record flagged new, which is passed to UpdateRec.
                bOK = oTable.SeekRecord(sID, oRecord, XDBRecAccept.ACCEPT_ALL, true);
                if (bOK)
                {
                    if (oTable.IsRecDeleted())
                    {
                        oTable.RecallRec();
                    }
                }
                else
                {
                    bOK = oTable.BlankRecord(oRecord);
                    bNewRec = true;
                }
            }
            if (!bOK)
            {
                return false;
            }
            // Field 1 always receives the element ID, both for new and for existing records.
            oRecord.Item(1).Value = sID;
            int nFldIndex;
            // Section 0 reads column 1 of the two rows right after the section start. If the
            // section starts at row 3, rows 4 and 5 are read. Tab 5 maps them to FROM and TO, and
            // other tabs map them to X and Y.
            if (nSectionIndex == 0)
            {
                var oWin = spdEdit[nTabIndex];
                var nCol = 1;
                var nRow = m_nSectionStartIndex[nTabIndex, nSectionIndex] + 1;
                if (nTabIndex == 5)
                {
                    nFldIndex = oRecord.FindField("FROM");
                    sNewFrom = oWin.ActiveSheet.Cells[nRow, nCol].Text.StrTrim();
                    if (nFldIndex > 0)
                    {
                        sOldFrom = oRecord.Item(nFldIndex).Value.StrTrim();
                    }
                }
                else
                {
                    nFldIndex = oRecord.FindField("X");
                    // double.Parse throws on non-numeric text; the catch below turns that into a
                    // false result before anything is written.
                    xpos = double.Parse(oWin.ActiveSheet.Cells[nRow, nCol].Text.StrTrim());
                }
                // A FindField result of 0 or less means the field is absent, so the cell text is
                // not stored.
                if (nFldIndex > 0)
                {
                    oRecord.Item(nFldIndex).Value = oWin.ActiveSheet.Cells[nRow, nCol].Text.StrTrim();
                }
                nRow = m_nSectionStartIndex[nTabIndex, nSectionIndex] + 2;
                if (nTabIndex == 5)
                {
                    nFldIndex = oRecord.FindField("TO");
                    sNewTo = oWin.ActiveSheet.Cells[nRow, nCol].Text.StrTrim();
                    if (nFldIndex > 0)
                    {
                        sOldTo = oRecord.Item(nFldIndex).Value.StrTrim();
                    }
                }
                else
                {
                    nFldIndex = oRecord.FindField("Y");
                    ypos = double.Parse(oWin.ActiveSheet.Cells[nRow, nCol].Text.StrTrim());
                }
                if (nFldIndex > 0)
                {
                    oRecord.Item(nFldIndex).Value = oWin.ActiveSheet.Cells[nRow, nCol].Text.StrTrim();
                }
            }
            else if (!SaveElmRec(oRecord, nIndex, nTabIndex, nSectionIndex))
            {
                // Other sections are filled by SaveElmRec, and if it fails the record is not
                // written.
                bOK = false;
            }
            if (bOK)
            {
                bOK = CHaXDBSrv.Instance.UpdateRec(oTable, oRecord, bNewRec);
            }
            if (bOK)
            {
                var flag = false;
                var sBackupDir = string.Empty;
                // The table name is taken from the file name before the table is reset.
                var sTableName = Path.GetFileNameWithoutExtension(oTable.GetFileName());
                oTable?.Reset();
                var nWorkflow = GetActiveElmType();
                // For the in-memory geodatabase workflow, the listed network tables get an "_h"
                // suffix. For example, "pipe" matches "PIPE" and becomes "pipe_h". The record is
                // pushed only when the output geodatabase's directory exists.
                if (CHaMapSrv.Instance.GetMapDisplayWorkflow() == MapDisplayWorkflowType.InMemoryGeodatabase)
                {
                    var sApplicable = new List<string>
                    {
                        "JUNCTION",
                        "PUMP",
                        "RESERVOIR",
                        "TANK",
                        "VALVE",
                        "PIPE"
                    };
                    if (sApplicable.Contains(sTableName.ToUpper()))
                    {
                        sTableName += "_h";
                    }
                    var sBackupGdbPath = await CHaMapSrv.Instance.SrvGeodatabaseSync.GetOutputGdbPath();
                    if (!string.IsNullOrEmpty(sBackupGdbPath))
                    {
                        sBackupDir = Path.GetDirectoryName(sBackupGdbPath);
                        if (!string.IsNullOrEmpty(sBackupDir) && Directory.Exists(sBackupDir))
                        {
                            flag = true;
                            await CHaGeoDBSyncBaseSrv.Instance.UpdateTableValue(sBackupDir, CHaFeatureTblSrv.ScnGetActiveDataSet(16), sTableName, new List<HnRecord> { oRecord }, nIndex, nTabIndex);
                        }
                    }
                }
                else if (CHaMapSrv.Instance.GetMapDisplayWorkflow() == MapDisplayWorkflowType.PluginDataSource)
                {
                    // For the plugin data source workflow, section 1 syncs feature index 1 and
                    // section 2 syncs index 0; other sections skip the sync.
                    int nObjFeatureIndex;
                    switch (nSectionIndex)
                    {
                        case 1:
                            nObjFeatureIndex = 1;
                            break;
                        case 2:
                            nObjFeatureIndex = 0;
                            break;
                        default:
                            nObjFeatureIndex = -1;
                            break;
                    }
                    if (nObjFeatureIndex >= 0)
                    {
                        flag = true;
                        Dictionary<int, IList<int>> tableXObjectFC = new Dictionary<int, IList<int>>
                        {
                            { nWorkflow, new List<int> { nObjFeatureIndex } }
                        };
                        CHaSrvMapDisplay.Instance.SynchronizeInMemoryTable(tableXObjectFC);
                    }
                }
                // Layers are refreshed only when one of the syncs above was issued.
                if (flag)
                {
                    CHaMapSrv.Instance.RefreshLayers();
                }
                sTableName = null;
            }
            // The CHK_VALVE field index is read before Reset clears the record.
            var nValveIndex = oRecord.FindField("CHK_VALVE");
            oRecord?.Reset();
            if (bOK)
            {
                // Section 0 on tab 5 only waits 250 ms on the queued task. Section 0 on other tabs
                // waits and then updates the dragged node for this ID.
                if (nSectionIndex == 0 && nTabIndex == 5)
                {
                    await QueuedTask.Run(async () =>
                    {
                        await Task.Delay(250);
                    }, TaskCreationOptions.None);
                }
                else if (nSectionIndex == 0)
                {
                    await QueuedTask.Run(async () =>
                    {
                        await Task.Delay(250);
                    }, TaskCreationOptions.None);
                    await CHaMapEditNetwork.Instance.UpdateDragNode(CHaMapSrv.Instance.GetAoFocusMap(), sID, pPt);
                }
                else if (nSectionIndex == 1 && nTabIndex == 5 && nValveIndex > 0)
                {
                    // Grid row of the CHK_VALVE attribute: section start plus field index minus 1.
                    // A start of 10 and field index 4 give row 13.
                    var activeAttributeIndex = m_nSectionStartIndex[nTabIndex, nSectionIndex] + nValveIndex - 1;
                    var oWin2 = spdEdit[nTabIndex];
                    // Combo selection 0 sets DSPCODE to 10; any other selection sends the string
                    // "NULL".
                    object value = GetSpdComboCurSel(oWin2, activeAttributeIndex, 1) == 0 ? 10 : "NULL";
                    await CHaGeoDBSyncBaseSrv.Instance.UpdateElementFeatureClassValue(5, new List<string>
                    {
                        sID
                    }, "DSPCODE", value);
                    // The symbology is refreshed only when a "Check Valve Direction" polyline
                    // layer exists in the active map.
                    if (await ZentaRio.HaServices.CHaModelSrv.Instance.GetMapLayerByLayerName(MapView.Active.Map, "Check Valve Direction", false, GeometryType.Polyline) != null)
                    {
                        await CHaMapSrv.Instance.RefreshSymbol();
                    }
                }
            }
            bResult = bOK;
        }
        catch (Exception ex)
        {
            CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.S, CHaMsgInfo.MsgPlace.TrayIcon);
        }
        finally
        {
            pPt = null;
            // The table is reset in finally, so it is released on success, early return and
            // exception alike.
            oTable?.Reset();
            oTable = null;
            oRecord = null;
        }
        return bResult;
    }
}
