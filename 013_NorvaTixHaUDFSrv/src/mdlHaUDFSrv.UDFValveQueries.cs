/*
 * Decides which valves, pipes, nodes and hydrants take part in a zone's numbered sequence step, by
 * reading the UDF tables. The valve cursor query copies two DBF tables into DuckDB and replays
 * valve status rows into a set of IDs. That set becomes an IN filter for searching the valve
 * feature class. Other helpers seek single records in XDB tables, reset each table they opened
 * before returning, and swallow exceptions so callers get the default result. SelectUDFValve picks
 * a valve ID by the configured option and, for node options, checks selection-set membership
 * through IsUDFNode.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Mapping;
using DuckDB.NET.Data;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv;
using ZentaRio.HaMapSrv.Data;
using NorvaTix.HaUDFSrv.Properties;
using Microsoft.VisualBasic;

namespace NorvaTix.HaUDFSrv
{
  public partial class mdlHaUDFSrv
  {
    /// <summary>
    /// Returns null when the valve ID field name is empty, when the valve layer is not a
    /// FeatureLayer, or when any step throws.
    /// </summary>
    private static async Task<RowCursor> GetValveFeatureCursor(Map pMap, string sZone, int nSeq)
    {
      RowCursor returnValue = null;
      XDBTable oTable = null;
      try
      {
        string sFieldName = "";
        sFieldName = mdlHaUDFSrv.GetUDFFieldName(mdlHaUDFSrv.UDFElmType.UDFTypeValve, false);
        if (sFieldName.Length < 1)
          return returnValue;
        if (!(await mdlHaUDFSrv.GetUDFLayer(pMap, mdlHaUDFSrv.UDFElmType.UDFTypeValve) is FeatureLayer layer))
          return returnValue;
        FeatureClass featureClass = layer.GetFeatureClass();
        HashSet<string> valveSet = new HashSet<string>();
        // Each call rebuilds the SEQVALVE and UDFSEQ tables from the DBF files with ST_Read,
        // replacing copies left by an earlier call.
        using (CHaDuckDatabase duckDb = new CHaDuckDatabase())
        {
          using (DbCommand command = duckDb.CreateCommand())
          {
            StringBuilder sql = new StringBuilder();
            sql.Append("CREATE OR REPLACE TABLE SEQVALVE AS ");
            // GetUDFDBPath() plus "\\SEQVALVE" has no extension, so ChangeExtension appends one,
            // giving "<dbpath>\SEQVALVE.DBF".
            command.Parameters.Add(new DuckDBParameter("table", Path.ChangeExtension(mdlHaUDFSrv.GetUDFDBPath() + "\\SEQVALVE", ".DBF")));
            sql.Append("SELECT * FROM ST_Read($table); ");
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
            // The parameters are cleared so the next statement can bind $table again to the other
            // file.
            command.Parameters.Clear();
            sql.Clear();
            sql.Append("CREATE OR REPLACE TABLE UDFSEQ AS ");
            command.Parameters.Add(new DuckDBParameter("table", Path.ChangeExtension(mdlHaUDFSrv.GetUDFDBPath() + "\\UDFSEQ", ".DBF")));
            sql.Append("SELECT * FROM ST_Read($table); ");
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
            command.Parameters.Clear();
            sql.Clear();
            // IDs are stored as "<zone>_<suffix>". For example, zone "Z1" becomes the prefix
            // "Z1_", matched literally, so "Z1_3" and also "Z1_10" match.
            command.Parameters.Add(new DuckDBParameter("zone", sZone + "_"));
            command.CommandText = $"SELECT SHOW_PREV FROM UDFSEQ WHERE starts_with(ID, $zone) AND SEQ = {nSeq}";
            object scalar = command.ExecuteScalar();
            // A missing UDFSEQ row or a NULL SHOW_PREV counts as 0, so only the current step's
            // rows are read.
            int nShowPrev = scalar == null || scalar == DBNull.Value ? 0 : Convert.ToInt32(scalar);
            // When SHOW_PREV is set, valve rows from all earlier steps and this step are replayed
            // in ascending ORDER, so this step's own rows come last.
            command.CommandText = nShowPrev == 0 ? $"SELECT VALVE_ID, STATUS, \"ORDER\" FROM SEQVALVE WHERE starts_with(ID, $zone) AND \"ORDER\" = {nSeq}" : $"SELECT VALVE_ID, STATUS, \"ORDER\" FROM SEQVALVE WHERE starts_with(ID, $zone) AND \"ORDER\" <= {nSeq} ORDER BY \"ORDER\"";
            using (DbDataReader reader = await command.ExecuteReaderAsync())
            {
              // Status 1 adds the valve. Status 0 removes it when the row comes from an earlier
              // step, but adds it when the row is on the current step. Any other status and empty
              // IDs are ignored. Example with SHOW_PREV set: V7 has status 1 at step 2 and status
              // 0 at step 3. For nSeq 4 it is added, then removed. For nSeq 3 it is added both
              // times and stays.
              while (reader.Read())
              {
                string sValveID = reader.GetString(0);
                int nStatus = reader.GetInt32(1);
                int nOrder = reader.GetInt32(2);
                if (!string.IsNullOrEmpty(sValveID))
                {
                  if (nStatus == 0)
                  {
                    if (nOrder != nSeq)
                      valveSet.Remove(sValveID);
                    else
                      valveSet.Add(sValveID);
                  }
                  else if (nStatus == 1)
                    valveSet.Add(sValveID);
                }
              }
            }
            StringBuilder stringBuilder = new StringBuilder();
            string aoWhereString = "";
            // Each ID is quoted with embedded single quotes doubled. The trailing ", " is cut off
            // below, so {"A","B'1"} gives "FLD IN ('A', 'B''1')".
            foreach (string sValveID in valveSet)
              stringBuilder.Append($"'{sValveID.Replace("'", "''")}', ");
            if (stringBuilder.Length > 0)
              aoWhereString = sFieldName + " IN (" + stringBuilder.ToString(0, stringBuilder.Length - 2) + ")";
            else
              aoWhereString = sFieldName + " IS NULL";
            if (aoWhereString.Length > 0)
              returnValue = await CHaMapSelection.SearchFeatures(featureClass, aoWhereString, "", true);
          }
        }
      }
      catch
      {
      }
      if (oTable != null)
        oTable.Reset();
      return returnValue;
    }

    /// <summary>
    /// Returns "" when there is no focus map, the UDFSeq table cannot be opened, no record is keyed
    /// exactly "&lt;zone&gt;_&lt;seq&gt;", or an exception occurs.
    /// </summary>
    private static string GetTargetPipeIDFilter(string sZone, int nSeq)
    {
      string targetPipeIdFilter = "";
      XDBTable xdbTable = null;
      try
      {
        if (CHaMapSrv.Instance.GetAoFocusMap() == null)
          return targetPipeIdFilter;
        xdbTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, -999, -999);
        if (xdbTable == null)
          return targetPipeIdFilter;
        CHaStrHandle chaStrHandle = new CHaStrHandle();
        HnRecord fetchedRec = new HnRecord();
        if (!xdbTable.SeekRecord(sZone + "_" + nSeq.ToString(), fetchedRec, DBConst.XDBRecAccept.XRecExact, true))
          return targetPipeIdFilter;
        string sPipes = "";
        int hnFieldIx = fetchedRec.FindField("PIPES", 1);
        // FindField results above zero are treated as found. PIPES2 is appended to PIPES with no
        // separator before the combined text is split on commas.
        if (hnFieldIx > 0)
          sPipes = CHaStrHandle.StrTrim(fetchedRec.Item(hnFieldIx).Value);
        hnFieldIx = fetchedRec.FindField("PIPES2", 1);
        if (hnFieldIx > 0)
          sPipes += CHaStrHandle.StrTrim(fetchedRec.Item(hnFieldIx).Value);
        string sID = "";
        string defFilter = "";
        string sRest;
        for (sRest = sPipes; sRest.Length > 0; sRest = chaStrHandle.AfterFirstToken(sRest, ","))
        {
          sID = chaStrHandle.GetFirstToken(sRest, ",");
          if (sID.Length > 0)
          {
            // Empty tokens are skipped. "P1,P2" yields "MOID='P1'or MOID='P2'", with each ID's
            // single quotes doubled.
            if (defFilter.Length < 1)
              defFilter = "MOID='" + sID.Replace("'", "''") + "'";
            else
              defFilter = defFilter + "or MOID='" + sID.Replace("'", "''") + "'";
          }
        }
        targetPipeIdFilter = defFilter;
      }
      catch
      {
      }
      if (xdbTable != null)
        xdbTable.Reset();
      xdbTable = null;
      return targetPipeIdFilter;
    }

    /// <summary>
    /// Returns false without opening anything when either argument is empty. Membership means a
    /// RecSeek hit in the set's ANODE table under the project's Select folder. With bMessage true,
    /// a miss shows a stop message naming the node and the set.
    /// </summary>
    public static bool IsUDFNode(string sID, string sSelSet, bool bMessage = false)
    {
      bool udfNode = false;
      if (sID.Length < 1)
        return udfNode;
      if (sSelSet.Length < 1)
        return udfNode;
      XDBTable xdbTable = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.GetPrjDBPath() + "\\Select\\" + sSelSet + "\\ANODE", -999, -999);
      if (xdbTable == null)
        return udfNode;
      if (xdbTable.RecSeek(sID, 1))
        udfNode = true;
      else if (bMessage)
        CMsgSrv.SysMsg("Node '" + sID + Resources.STR_IS_NOT_IN_SELECTION_SET + sSelSet + "'.", CHaMsgInfo.MsgType.MsgStop, CHaMsgInfo.MsgPlace.Border, MsgBoxStyle.ApplicationModal, false, true, "");
      if (xdbTable != null)
        xdbTable.Reset();
      xdbTable = null;
      return udfNode;
    }

    /// <summary>
    /// Defaults to true. It becomes false only when the hydrant record is found and field 5 is
    /// fetched, not blank, and false. A missing table, a missing record or an exception leaves it
    /// true.
    /// </summary>
    public static bool IsOperableHydrant(string sID)
    {
      bool operableHydrant = true;
      XDBTable xdbTable = null;
      try
      {
        xdbTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, -999, -999);
        if (xdbTable == null)
          return operableHydrant;
        HnField hnField = new HnField();
        if (xdbTable.RecSeek(sID, 1) && xdbTable.FetchField(5, hnField, false) && !hnField.m_bBlank && !hnField.ToBool)
          operableHydrant = false;
      }
      catch
      {
      }
      if (xdbTable != null)
        xdbTable.Reset();
      xdbTable = null;
      return operableHydrant;
    }

    /// <summary>
    /// Uses the same rule as IsOperableHydrant, read from field 5 of the UDF valve table.
    /// </summary>
    public static bool IsOperableValve(string sID)
    {
      bool operableValve = true;
      XDBTable xdbTable = null;
      try
      {
        xdbTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve, -999, -999);
        if (xdbTable == null)
          return operableValve;
        HnField hnField = new HnField();
        if (xdbTable.RecSeek(sID, 1) && xdbTable.FetchField(5, hnField, false) && !hnField.m_bBlank && !hnField.ToBool)
          operableValve = false;
      }
      catch
      {
      }
      if (xdbTable != null)
        xdbTable.Reset();
      xdbTable = null;
      return operableValve;
    }

    /// <summary>
    /// Returns "" for an unrecognised m_nValveOption, for a node option whose selection-set name is
    /// empty (after a stop message), or for a picked node outside that set.
    /// </summary>
    public static async Task<string> SelectUDFValve(
      CHaUDFInfo oUDFInfo,
      IntPtr hWnd,
      string sMsg,
      bool bIncludeDescript)
    {
      string returnValue = "";
      string sValveID = "";
      switch (oUDFInfo.m_nValveOption)
      {
        case 0:
          // Option 0 delegates to SelectUDFElement on the configured valve layer and ID field.
          sValveID = await mdlHaUDFSrv.SelectUDFElement(hWnd, oUDFInfo.m_sValveLayer, oUDFInfo.m_sValveIDFld, CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve, sMsg, bIncludeDescript);
          break;
        case 1:
          if (oUDFInfo.m_sJunctionValveSelSet.Length < 1)
          {
            CMsgSrv.SysMsg(Resources.STR_COULD_NOT_SELECT_VALVE_PLEASE_SPECIFY, CHaMsgInfo.MsgType.MsgStop, CHaMsgInfo.MsgPlace.Border, MsgBoxStyle.ApplicationModal, false, true, "");
            return returnValue;
          }
          // Options 1 and 2 take the hot-selected ID, passing 1 and 16 respectively, and then
          // require that ID to be in the junction-valve or control-valve selection set.
          sValveID = CHaMapSelection.GetHotSelectID(1, hWnd, true);
          // IsUDFNode shows its own message on a miss, so this branch only clears the ID.
          if (!mdlHaUDFSrv.IsUDFNode(sValveID, oUDFInfo.m_sJunctionValveSelSet, true))
          {
            sValveID = "";
            break;
          }
          break;
        case 2:
          if (oUDFInfo.m_sControlValveSelSet.Length < 1)
          {
            CMsgSrv.SysMsg(Resources.STR_COULD_NOT_SELECT_VALVE_PLEASE_SPECIFY, CHaMsgInfo.MsgType.MsgStop, CHaMsgInfo.MsgPlace.Border, MsgBoxStyle.ApplicationModal, false, true, "");
            return returnValue;
          }
          sValveID = CHaMapSelection.GetHotSelectID(16, hWnd, true);
          if (!mdlHaUDFSrv.IsUDFNode(sValveID, oUDFInfo.m_sControlValveSelSet, true))
          {
            sValveID = "";
            break;
          }
          break;
      }
      returnValue = sValveID;
      return returnValue;
    }
  }
}
