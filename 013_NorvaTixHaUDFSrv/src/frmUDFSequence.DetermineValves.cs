/*
 * Works out which valves to close for one flushing step between two hydrants or blow-offs in the
 * active flush. DetermineValves checks the form's active list item, the active flush and the focus
 * map, opens the link table and the UDF tables, and finds the pipe each hydrant sits on. It builds
 * a spanning tree from those two pipes and the pipes listed in lstPipe, then walks it
 * breadth-first from one end of the first hydrant's pipe. For each tree node it calls
 * CloseNeighborValves or CloseNeighborValves2, depending on the valve option, and both calls share
 * one string list. That list then sets the valve status, after the previous step's closed valves
 * are loaded, and the closed valves are highlighted.
 */
using System;
using System.Windows.Forms;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Graph;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaGUI;
using ZentaRio.HaServices;
using NorvaTix.HaUDFPublisher;
using NorvaTix.HaUDFSrv.Controls;
using NorvaTix.HaUDFSrv.Properties;

namespace NorvaTix.HaUDFSrv
{
  internal partial class frmUDFSequence : Form
  {
    /// <summary>
    /// Runs as async void, so callers cannot await it. Most missing inputs end it early with no
    /// message or only a log entry, and just a few cases show a message box. The step number comes
    /// from the active list item's text.
    /// </summary>
    private async void DetermineValves(string sHydrantID, string sHydrantID2)
    {
      string? sActFlush;
      Map? pMap;
      int nFlushId;
      string? sSelSet;
      int iField;
      int iFromNodeOnPipe;
      int iToNodeOnPipe;
      int i;
      int iPipeCount;
      XDBTable? pPipeTable = null;
      XDBTable? pHydTable = null;
      XDBTable? UDFValveTable = null;
      XDBTable? UDFHydTable = null;
      HnRecSet pPipeRecSet;
      string? sPipeId;
      string? sZoneAFromNodeId;
      string? sZoneAToNodeOnPipe;
      string? sZoneATonNodeOnPipe;
      string? sZoneBFromNodeOnPipe;
      string? sZoneBToNodeOnPipe;
      HnRecord hnRecord;
      HnRecord pPipeRec;
      HnField pField;
      string? sNodeId;
      string? sFromNodeId;
      string? sToNodeId;
      string? sLonelyNode;
      FeatureLayer? pValveFeaLayer;
      string? sPhyNodeIdName;
      int iPhyIdFieldPos;
      HnRecSet? pValveRecSet;
      HnStrList? pStr;
      string[]? pNeighBorLink;
      string? sValveId;

      // Every exception raised in this block is caught and dropped by the empty catch below. A
      // non-numeric list item text or a failing call therefore ends the method with no message,
      // while the finally block still resets any opened tables.
      try
      {
        if (this.m_oActLstItem == null)
        {
          return;
        }
        nFlushId = 0;
        // The step number decides whether earlier closed valves are loaded. For step 3 the closed
        // valves of step 2 are fetched, and step 1 loads none.
        nFlushId = int.Parse(this.m_oActLstItem.Text);
        sActFlush = "";
        sActFlush = conDocWin.Default.GetActiveFlush();
        if (sActFlush.Length < 1)
        {
          return;
        }
        pMap = CHaMapSrv.Instance.GetAoFocusMap();
        if (pMap == null)
        {
          return;
        }
        sSelSet = "";
        // With any option other than NoValve, valves come from a named selection set. The junction
        // and control options each use their own set name, and an empty name stops the method with
        // a message box.
        if (this.m_oUDFInfo.m_nValveOption != UDFValveOption.NoValve)
        {
          if (this.m_oUDFInfo.m_nValveOption == UDFValveOption.JunctionValve)
          {
            sSelSet = this.m_oUDFInfo.m_sJunctionValveSelSet;
          }
          else if (this.m_oUDFInfo.m_nValveOption == UDFValveOption.ControlValve)
          {
            sSelSet = this.m_oUDFInfo.m_sControlValveSelSet;
          }
          if (sSelSet.Length < 1)
          {
            CMsgSrv.SysMsg(Resources.STR_VALVE_SELECTION_SET_WAS_NOT_SPECIFIED, CHaMsgInfo.MsgType.UserInformation, CHaMsgInfo.MsgPlace.MessageBoxOnly);
            return;
          }
          // The set's ANODE table is opened from the project database's Select folder and is
          // passed only to CloseNeighborValves2.
          UDFValveTable = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.GetPrjDBPath() + "\\Select\\" + sSelSet + "\\" + "ANODE");
          if (UDFValveTable == null)
          {
            return;
          }
        }
        // In junction hydrant mode both IDs must belong to the hydrant selection set; otherwise
        // nothing is done.
        if (this.m_oUDFInfo.m_bJunctionHydrant)
        {
          if (this.m_oUDFInfo.m_sHydrantSelSetID.Length < 1)
          {
            CMsgSrv.SysMsg(Resources.STR_HYDRANT_SELECTION_SET_WAS_NOT, CHaMsgInfo.MsgType.UserInformation, CHaMsgInfo.MsgPlace.MessageBoxOnly);
            return;
          }
          if (!mdlHaUDFSrv.IsUDFNode(sHydrantID, this.m_oUDFInfo.m_sHydrantSelSetID))
          {
            return;
          }
          if (!mdlHaUDFSrv.IsUDFNode(sHydrantID2, this.m_oUDFInfo.m_sHydrantSelSetID))
          {
            return;
          }
        }
        pPipeTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink);
        if (pPipeTable == null)
        {
          return;
        }
        // The UDF valve table is held in UDFHydTable and is passed to CloseNeighborValves in the
        // NoValve path.
        UDFHydTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve);
        if (UDFHydTable == null)
        {
          return;
        }
        iFromNodeOnPipe = 0;
        iToNodeOnPipe = 0;
        // These field positions are reused for both hydrant pipes and for every listed pipe below.
        iFromNodeOnPipe = pPipeTable.FindField("FROM");
        iToNodeOnPipe = pPipeTable.FindField("TO");
        iPipeCount = 0;
        pPipeRecSet = new();
        sPipeId = "";
        sZoneAFromNodeId = "";
        sZoneAToNodeOnPipe = "";
        sZoneATonNodeOnPipe = "";
        sZoneBFromNodeOnPipe = "";
        sZoneBToNodeOnPipe = "";
        hnRecord = new();
        pPipeRec = new();
        pField = new();
        iField = 0;
        if (this.m_oUDFInfo.m_bJunctionHydrant)
        {
          // A junction hydrant must be a dead end, so exactly one pipe may have it as its FROM or
          // TO node. No pipe means an orphan node and more than one means it is not a dead end;
          // both cases are only logged.
          iPipeCount = pPipeTable.Query("FROM= '" + sHydrantID + " ' .or. TO= '" + sHydrantID + " '", "ID", pPipeRecSet, 1, true);
          if (iPipeCount < 1)
          {
            CMsgSrv.SysMsg(Resources.STR_HYDRANT_BLOWOFF + sHydrantID + Resources.STR_IS_AN_OPHAN_NODE_IN_THE_MODEL, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
            return;
          }
          if (iPipeCount > 1)
          {
            CMsgSrv.SysMsg(Resources.STR_HYDRANT_BLOWOFF + sHydrantID + Resources.STR_IS_NOT_DEAD_END_JUNCTION_IN_THE_MODEL, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
            return;
          }
          // Field 1 of the pipe record is read as the pipe ID, and the pipe's FROM and TO nodes
          // become the first hydrant pipe's ends.
          hnRecord = pPipeRecSet.Item(1);
          sPipeId = CHaStrHandle.StrTrim(hnRecord.Item(1).Value);
          sZoneAFromNodeId = CHaStrHandle.StrTrim(hnRecord.Item(iFromNodeOnPipe).Value);
          sZoneAToNodeOnPipe = CHaStrHandle.StrTrim(hnRecord.Item(iToNodeOnPipe).Value);
          // The record set is reused for the second hydrant, so Item(1) after the next query is
          // the second hydrant's pipe.
          pPipeRecSet.Reset();
          iPipeCount = pPipeTable.Query("FROM= '" + sHydrantID2 + " ' .or. TO= '" + sHydrantID2 + " '", "ID", pPipeRecSet, 1, true);
          if (iPipeCount < 1)
          {
            CMsgSrv.SysMsg(Resources.STR_HYDRANT_BLOWOFF + sHydrantID2 + Resources.STR_IS_AN_OPHAN_NODE_IN_THE_MODEL, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
            return;
          }
          if (iPipeCount > 1)
          {
            CMsgSrv.SysMsg(Resources.STR_HYDRANT_BLOWOFF + sHydrantID2 + Resources.STR_IS_NOT_DEAD_END_JUNCTION_IN_THE_MODEL, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
            return;
          }
          hnRecord = pPipeRecSet.Item(1);
          // For the second hydrant, the pipe ID goes into sZoneBFromNodeOnPipe, the FROM node into
          // sZoneBToNodeOnPipe and the TO node into sZoneATonNodeOnPipe. The checks and tree code
          // below rely on this mapping.
          sZoneBFromNodeOnPipe = CHaStrHandle.StrTrim(hnRecord.Item(1).Value);
          sZoneBToNodeOnPipe = CHaStrHandle.StrTrim(hnRecord.Item(iFromNodeOnPipe).Value);
          sZoneATonNodeOnPipe = CHaStrHandle.StrTrim(hnRecord.Item(iToNodeOnPipe).Value);
        }
        else
        {
          // Otherwise each hydrant record names its attached pipe in PIPE_ID. A FindField result
          // of 0 or less leaves the pipe ID blank.
          pHydTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr);
          if (pHydTable == null)
          {
            return;
          }
          if (!pHydTable.SeekRecord(sHydrantID, pPipeRec))
          {
            CMsgSrv.SysMsg(Resources.STR_COULD_NOT_LOCATE_HYDRANT_BLOWOFF + sHydrantID + Resources.STR_RECORD, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
            return;
          }
          iField = pPipeRec.FindField("PIPE_ID");
          if (iField > 0)
          {
            sPipeId = CHaStrHandle.StrTrim(pPipeRec.Item(iField).Value);
          }
          // If the pipe record is not found, the node IDs stay empty and the checks below report
          // the pipe as an orphan link.
          if (pPipeTable.SeekRecord(sPipeId, hnRecord))
          {
            sZoneAFromNodeId = CHaStrHandle.StrTrim(hnRecord.Item(iFromNodeOnPipe).Value);
            sZoneAToNodeOnPipe = CHaStrHandle.StrTrim(hnRecord.Item(iToNodeOnPipe).Value);
          }
          if (!pHydTable.SeekRecord(sHydrantID2, pPipeRec))
          {
            CMsgSrv.SysMsg(Resources.STR_COULD_NOT_LOCATE_HYDRANT_BLOWOFF + sHydrantID2 + Resources.STR_RECORD, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
            return;
          }
          iField = pPipeRec.FindField("PIPE_ID");
          if (iField > 0)
          {
            sZoneBFromNodeOnPipe = CHaStrHandle.StrTrim(pPipeRec.Item(iField).Value);
          }
          if (pPipeTable.SeekRecord(sZoneBFromNodeOnPipe, hnRecord))
          {
            sZoneBToNodeOnPipe = CHaStrHandle.StrTrim(hnRecord.Item(iFromNodeOnPipe).Value);
            sZoneATonNodeOnPipe = CHaStrHandle.StrTrim(hnRecord.Item(iToNodeOnPipe).Value);
          }
        }
        // These four checks cover both branches. A blank pipe ID, or a blank end node on either
        // pipe, stops the method with only a log entry.
        if (sPipeId.Length < 1)
        {
          CMsgSrv.SysMsg(Resources.STR_ID_OF_THE_PIPE_ASSOCIATED_TO_HYDRANT + sHydrantID + Resources.STR_IS_BALNK, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
          return;
        }
        if (sZoneAFromNodeId.Length < 1 || sZoneAToNodeOnPipe.Length < 1)
        {
          CMsgSrv.SysMsg(Resources.STR_PIPE + sPipeId + Resources.STR_IS_AN_OPHAN_LINK, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
          return;
        }
        if (sZoneBFromNodeOnPipe.Length < 1)
        {
          CMsgSrv.SysMsg(Resources.STR_ID_OF_THE_PIPE_ASSOCIATED_TO_HYDRANT + sHydrantID2 + Resources.STR_IS_BALNK, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
          return;
        }
        if (sZoneATonNodeOnPipe.Length < 1 || sZoneBToNodeOnPipe.Length < 1)
        {
          CMsgSrv.SysMsg(Resources.STR_PIPE + sZoneBFromNodeOnPipe + Resources.STR_IS_AN_OPHAN_LINK, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
          return;
        }
        CHnSpanningTree pTree = new()
        {
          ReportNodeID = true
        };
        i = 0;
        sFromNodeId = "";
        sToNodeId = "";
        sNodeId = "";
        sLonelyNode = "";
        // The tree starts with the first hydrant's pipe. The second pipe is added only when its ID
        // differs, so two hydrants on the same pipe give one link.
        pTree.AddNode(sZoneAFromNodeId);
        pTree.AddNode(sZoneAToNodeOnPipe);
        pTree.AddLink(ref sPipeId, ref sZoneAFromNodeId, ref sZoneAToNodeOnPipe);
        if (sPipeId != sZoneBFromNodeOnPipe)
        {
          pTree.AddNode(sZoneBToNodeOnPipe);
          pTree.AddNode(sZoneATonNodeOnPipe);
          pTree.AddLink(ref sZoneBFromNodeOnPipe, ref sZoneBToNodeOnPipe, ref sZoneATonNodeOnPipe);
        }
        i = 0;
        // Each pipe ID in lstPipe is added as a link between its FROM and TO nodes, except the two
        // hydrant pipes and IDs that RecSeek cannot find. If FetchField fails, the node ID from
        // the previous pipe is kept.
        while (i <= lstPipe.Items.Count - 1)
        {
          sNodeId = lstPipe.Items[i].ToString();
          if (sNodeId != sPipeId && sNodeId != sZoneBFromNodeOnPipe && pPipeTable.RecSeek(sNodeId, 1))
          {
            if (pPipeTable.FetchField(iFromNodeOnPipe, pField))
            {
              sFromNodeId = CHaStrHandle.StrTrim(pField.Value);
            }
            if (pPipeTable.FetchField(iToNodeOnPipe, pField))
            {
              sToNodeId = CHaStrHandle.StrTrim(pField.Value);
            }
            pTree.AddNode(sFromNodeId);
            pTree.AddNode(sToNodeId);
            pTree.AddLink(ref sNodeId, ref sFromNodeId, ref sToNodeId);
            // The start node is the end of the first hydrant pipe that the listed pipe does not
            // touch. For example, with hydrant pipe N1-N2 and listed pipe N2-N7, the start is N1.
            // A later matching pipe overwrites an earlier choice.
            if (sZoneAFromNodeId == sFromNodeId || sZoneAFromNodeId == sToNodeId)
            {
              sLonelyNode = sZoneAToNodeOnPipe;
            }
            else if (sZoneAToNodeOnPipe == sFromNodeId || sZoneAToNodeOnPipe == sToNodeId)
            {
              sLonelyNode = sZoneAFromNodeId;
            }
          }
          i++;
        }
        // If no listed pipe touches the first hydrant pipe, the walk starts from its FROM node.
        if (sLonelyNode.Length < 1)
        {
          sLonelyNode = sZoneAFromNodeId;
        }
        // The base pipe layer's feature class is fetched, but the result is not used.
        await CHaLayerSrv.GetFeatureClass((FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBasePipeElm, ""));
        pValveFeaLayer = null;
        sPhyNodeIdName = "";
        iPhyIdFieldPos = 0;
        // The UDF valve layer and its valve ID field are required. A missing layer, or a field
        // position below 1, stops the method with a log entry.
        var pLayer = await mdlHaUDFSrv.GetUDFLayer(pMap, mdlHaUDFSrv.UDFElmType.UDFTypeValve);
        pValveFeaLayer = (FeatureLayer)pLayer;
        if (pValveFeaLayer == null)
        {
          CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_VALVE_LAYER1, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
          return;
        }
        var pLayerFearaure = await CHaLayerSrv.GetFeatureClass(pValveFeaLayer);
        sPhyNodeIdName = mdlHaUDFSrv.GetUDFFieldName(mdlHaUDFSrv.UDFElmType.UDFTypeValve);
        iPhyIdFieldPos = await CHaLayerSrv.FindField(pLayerFearaure, sPhyNodeIdName);
        if (iPhyIdFieldPos < 1)
        {
          CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_VALVE_ID_FIELD, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
          return;
        }
        pValveRecSet = new();
        pStr = new();
        int pLinksCount = pTree.TotalLinkCount;
        // The junction layer's feature class is passed to CloseNeighborValves together with the
        // valve layer data.
        var pPhyFeaLayer = await CHaLayerSrv.GetFeatureClass((FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBaseJctElm, ""));

        sValveId = "";
        // The breadth-first visit from the start node sets the Visited flag of each reachable
        // node, and the loop below requires that flag on every node.
        pTree.BF_Visit(ref sLonelyNode);
        int pLinkCount = 0;
        int pConnectToNeigborCount = 0;
        pNeighBorLink = new string[4];
        bool isBoundaryValve = false;
        i = 1;
        // Tree nodes are indexed from 1 to TotalNodeCount, and null slots are skipped.
        for (; i <= pTree.TotalNodeCount; i += 1)
        {
          var n = pTree.STNode[i];
          if (n == null)
          {
            continue;
          }
          sValveId = n.ID;
          pLinkCount = n.TotalLink;
          // This logs a debug line for every tree node, listing its ID, its visited flag and its
          // link count.
          CMsgSrv.SysMsg(sValveId + "=" + n.Visited.ToString() + ", " + pLinkCount.ToString(), CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
          // An unvisited node means the pipes do not form one connected network, so the step is
          // abandoned. The log entry names the node's first link.
          if (!n.Visited)
          {
            CMsgSrv.SysMsg(Resources.STR_COULD_NOT_DETERMINE_VALVE_STATUS_PIPE + n.Links[1].ID + Resources.STR_MAY_NOT_CONNECT_TO_OTHER_PIPES_IN_THE, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
            return;
          }
          // A node may have at most three links in junction hydrant mode and at most two
          // otherwise. This also keeps its link IDs within slots 1 to 3 of pNeighBorLink.
          if (pLinkCount > 3)
          {
            CMsgSrv.SysMsg(Resources.STR_COULD_NOT_DETERMINE_VALVE_STATUS_PIPE + n.Links[1].ID + Resources.STR_MAY_NOT_CONNECT_TO_OTHER_PIPES_IN_THE, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
            return;
          }
          if (!m_oUDFInfo.m_bJunctionHydrant && pLinkCount > 2)
          {
            CMsgSrv.SysMsg(Resources.STR_COULD_NOT_DETERMINE_VALVE_STATUS_PIPE + n.Links[1].ID + Resources.STR_MAY_NOT_CONNECT_TO_OTHER_PIPES_IN_THE, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
            return;
          }
          // Slot 0 is unused. Slots beyond the node's link count stay blank, so a node with one
          // link passes an empty second and third link.
          pNeighBorLink[1] = "";
          pNeighBorLink[2] = "";
          pNeighBorLink[3] = "";
          pConnectToNeigborCount = 1;
          for (; pConnectToNeigborCount <= pLinkCount; pConnectToNeigborCount++)
          {
            pNeighBorLink[pConnectToNeigborCount] = n.Links[pConnectToNeigborCount].ID;
          }
          isBoundaryValve = false;
          // A boundary node is a dead end of the network that is not an end of either hydrant
          // pipe. For such a node, a false result from the valve routines is tolerated instead of
          // stopping the method.
          if (pLinkCount == 1 && sValveId != sZoneAFromNodeId && sValveId != sZoneAToNodeOnPipe && sValveId != sZoneBToNodeOnPipe && sValveId != sZoneATonNodeOnPipe)
          {
            isBoundaryValve = true;
          }
          // NoValve mode passes the first two links with the UDF valve table and map layer data.
          // The other modes pass all three links with the valve selection set and the FROM/TO
          // positions. Both calls receive the shared pStr list that SetVavleStatus later uses.
          if (m_oUDFInfo.m_nValveOption == UDFValveOption.NoValve)
          {
            if (!await CloseNeighborValves(pStr, sValveId, pNeighBorLink[1], pNeighBorLink[2], pPipeTable, UDFHydTable, pPhyFeaLayer, pLayerFearaure, sPhyNodeIdName, iPhyIdFieldPos, isBoundaryValve, sActFlush, nFlushId) && !isBoundaryValve)
            {
              CMsgSrv.SysMsg(Resources.STR_COULD_NOT_DETERMINE_VALVE_STATUS1, CHaMsgInfo.MsgType.UserInformation, CHaMsgInfo.MsgPlace.MessageBoxOnly);
              return;
            }
          }
          else
          {
            if (!await CloseNeighborValves2(pStr, sValveId, pNeighBorLink[1], pNeighBorLink[2], pNeighBorLink[3], pPipeTable, UDFValveTable, iFromNodeOnPipe, iToNodeOnPipe, isBoundaryValve, sActFlush, nFlushId) && !isBoundaryValve)
            {
              CMsgSrv.SysMsg(Resources.STR_COULD_NOT_DETERMINE_VALVE_STATUS1, CHaMsgInfo.MsgType.UserInformation, CHaMsgInfo.MsgPlace.MessageBoxOnly);
              return;
            }
          }
        }
        // For any step after the first, the previous step's closed valves must load before the new
        // status is set.
        if (nFlushId > 1 && !mdlHaUDFSrv.GetUDFClosedValves(sActFlush, nFlushId - 1))
        {
          CMsgSrv.SysMsg(Resources.STR_COULD_NOT_GET_CLOSED_VALVE, CHaMsgInfo.MsgType.DebugInformation, CHaMsgInfo.MsgPlace.DbLog);
          return;
        }
        // Existing valve entries are cleared through the clear button's handler before the new
        // list is applied. The second argument tells SetVavleStatus whether this is step 1.
        cmdClearValve_Click(cmdClearValve, new System.EventArgs());
        SetVavleStatus(pStr, nFlushId == 1);
        await HighlightClosedValves();
        sActFlush = null;
        pMap = null;
        sSelSet = null;
        sPhyNodeIdName = null;
        sZoneAFromNodeId = null;
        sZoneAToNodeOnPipe = null;
        sZoneBFromNodeOnPipe = null;
        sZoneBToNodeOnPipe = null;
        sPipeId = null;
        sFromNodeId = null;
        sToNodeId = null;
        sLonelyNode = null;
        pValveFeaLayer = null;
        sPhyNodeIdName = null;
        pValveRecSet = null;
        pStr = null;
        pNeighBorLink = null;
      }
      catch (System.Exception)
      {
      }
      finally
      {
        // The finally block runs on every return above, so each table that was opened is reset and
        // released, whichever check stopped the method.
        if (pPipeTable != null)
        {
          pPipeTable.Reset();
        }
        pPipeTable = null;
        if (pHydTable != null)
        {
          pHydTable.Reset();
        }
        pHydTable = null;
        if (UDFHydTable != null)
        {
          UDFHydTable.Reset();
        }
        UDFHydTable = null;
        if (UDFValveTable != null)
        {
          UDFValveTable.Reset();
        }
        UDFValveTable = null;
      }
    }
  }
}
