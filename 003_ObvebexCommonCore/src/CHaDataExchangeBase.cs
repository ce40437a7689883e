/*
 * Copies data between map features and the project's tabular records. UpdateLinksGeo walks a
 * feature cursor and rewrites each link's vertex rows from its polyline shape. When automatic
 * length is on, it also writes the computed length to the hydraulic table and then syncs the
 * LENGTH column for the links it touched. SetFieldMappingList fills two parallel string lists from
 * the field-mapping table, and UpdateDB2GISEx walks those lists in step, calling SetMoFieldValue
 * to copy each mapped record value onto a row or feature. SetDBFieldValue works the other way,
 * writing one value into a record field according to its type and reporting whether the field
 * changed.
 */
using Obvebex.Common.Core.Classes;
using Obvebex.Common.Core.Properties;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using Microsoft.VisualBasic;
using System;
using System.Globalization;
using System.Linq;
using static Obvebex.HaSrvReg.CHaBase;

namespace Obvebex.Common.Core
{
  public class CHaDataExchangeBase : CHaSrv
  {

    /// <summary>
    /// Backing field for Instance; it starts as null and the getter returns it as it is.
    /// </summary>
    protected static CHaDataExchangeBase m_instance = null;
    public static CHaDataExchangeBase Instance
    {
      get
      {
        return m_instance;
      }
    }

    //update link length and arrangement from map
    //2007/08/07
    public bool UpdateLinksGeo(RowCursor pFeatureCursor, bool bShowStatusBar, bool bIsPipe = true, bool bUpdateMany = false)
    {
      // Returns true only after the whole cursor has been walked. It stays false when the cursor
      // is null or empty, the first row is not a Feature, a table fails to open, the vertex table
      // lacks X, Y or SEQ, or a blank record cannot be made.
      bool bRes = false;
      string sID;
      bool bErr;
      XDBTable pTable = null;
      XDBTable pTable2 = null;
      const string cQ = "\"";
      string sIDs = "";
      bool bChanged = false;
      bool bCalcLength = false;
      try
      {
        int nGeoFId = 0;
        int nGeoXId = 0;
        int nGeoYId = 0;
        HnRecord pRec = new HnRecord();
        HnRecord pRec2 = new HnRecord();
        int nIdType;
        bool bCal = false;
        int nCounter = 0;

        bRes = false;
        if (pFeatureCursor == null)
          return bRes;
        // MoveNext must run once before Current is valid; the loop advances the cursor at its end,
        // so this call primes the first feature.
        if (pFeatureCursor.MoveNext() != true)
          return bRes;
        Feature pFeature = pFeatureCursor.Current as Feature;
        if (pFeature == null)
          return bRes;
        // Lengths are recomputed only for pipes and only when the auto-length setting is on; bCal
        // gates both UpdateLengthEx and the final sync.
        bCal = SysCallSrv.Hx_GetSysBool(GlobalEnum.EMSystemVarType.kSVAutoLength);
        if (bIsPipe == false)
          bCal = false;
        pTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoVertex, -999, -999);
        bErr = pTable != null;
        // The hydraulic table is opened only when it is needed, either to write lengths or to
        // count rows for the progress bar; with bShowStatusBar true, pTable2 is relied on for
        // RecCount below.
        if ((bErr) && (bCal || bShowStatusBar))
        {
          pTable2 = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPipeHyd, -999, -999);
          bErr = pTable2 != null;
        }
        if (bErr)
        {
          nGeoXId = pTable.FindField("X");
          nGeoYId = pTable.FindField("Y");
          nGeoFId = pTable.FindField("SEQ");

          // A FindField index of 0 or below is treated as missing. These three indexes are passed
          // by ref into UpdateVertexEx for every feature.
          bErr = ((nGeoXId > 0) && (nGeoYId > 0) && (nGeoFId > 0));
        }
        if (bErr)
        {
          // pRec is a blank record shaped like the vertex table, reused as the scratch row for
          // each feature's vertex writes.
          bErr = pTable.BlankRecord(pRec);
        }
        if (bErr == false)
        {
          return false;
        }

        //added to display progress bar
        int nTotal = 0;
        int pos = 0;
        if (bShowStatusBar == true)
        {
          // The bar's range is the hydraulic table's record count, not the number of features in
          // the cursor; with no records the bar is switched off.
          nTotal = pTable2.RecCount(1);
          if (nTotal > 0)
          {
            CHaProgressBarSrv.Instance.InitProBar(Resources.STR_Updating_link_geometry_data_from_map,
              0, nTotal, 0, 0, 100, null, 1);
          }
          else
            bShowStatusBar = false;
        }
        while (pFeature != null)
        {
          // Field index 2 of the feature is taken as the link ID that locates its vertex and
          // hydraulic rows.
          sID = Convert.ToString(pFeature[2]);
          Polyline sPline = (Polyline)pFeature.GetShape();
          // A length is written only when the vertex update succeeded, so a failed vertex update
          // leaves the stored length unchanged.
          bErr = CHaMapDBUtlBase.Instance.UpdateVertexEx(sID, pTable, sPline, pRec, ref nGeoFId, ref nGeoXId, ref nGeoYId, true);
          if (bCal && bErr)
          {
            CHaMapDBUtlBase.Instance.UpdateLengthEx(pTable2, sID, CHaGeometry.GetLineLen(sPline));
            bChanged = true;
            // When bUpdateMany is false, the IDs are joined with commas; links P1 then P2 give
            // "P1,P2". When it is true, sIDs stays empty and the sync receives an empty ID list.
            if (bUpdateMany == false)
            {
              if (sIDs != "")
              {
                sIDs += ",";
              }
              sIDs += sID;
            }
          }
          // The counter advances only for pipes, so for other links the bar is shown but not
          // stepped.
          if (bShowStatusBar && bIsPipe == true) //bIsPipe for using link and pipe this status bar
          {
            nCounter++;
            CHaProgressBarSrv.Instance.StepProBar(nCounter, false);
          }
          // The result of MoveNext is not checked; the loop ends when Current no longer casts to a
          // Feature.
          pFeatureCursor.MoveNext();
          pFeature = pFeatureCursor.Current as Feature;
        }

        if (pTable2 != null)
        {
          pTable2.Reset();
        }
        pTable2 = null;
        if (bCal && bChanged)
        {
          // After lengths are written, the LENGTH column of the PIPEHYD.dbf table is synced for
          // the collected IDs.
          SysCallSrv.Hx_DBSyncActive(SysCallSrv.Hx_DBFindTableIndex("PIPEHYD.dbf", false), "LENGTH", sIDs, "", "");
        }
        bRes = true;
      }
      finally
      {
        // Runs on every exit, including the early returns, so the progress bar is reset and both
        // tables are released even when no feature was processed.
        CHaProgressBarSrv.Instance.ResetProBar();
        if (pTable != null)
        {
          pTable.Reset();
        }
        pTable = null;
        if (pTable2 != null)
        {
          pTable2.Reset();
        }
        pTable2 = null;
      }

      return bRes;
    }
    //update Map information with connecting link's database information.  
    protected bool UpdateDB2GISEx(string sID, bool bTable, Row pRow,
      HnStrList oMapList, HnStrList oGISList, HnRecord oRec)
    {
      // Copies each mapped field onto pRow. The two lists are parallel and 1-based: entry i of
      // oMapList yields the record field name and entry i of oGISList names the target column. Any
      // exception ends the loop and returns false.
      bool bResult = false;
      int i;
      string sMapField, sGISField, sTemp;
      CHaStrHandle pStr = new CHaStrHandle();
      try
      {
        bResult = false;
        int nCnt = oMapList.Count;
        if (nCnt > 0)
        {
          for (i = 1; i <= nCnt; i++)
          {
            sTemp = oMapList.Item(i).Str;
            // AfterFirstToken with ">" extracts the record field name from the stored mapping
            // entry.
            sMapField = pStr.AfterFirstToken(sTemp, ">");
            sGISField = oGISList.Item(i).Str;

            SetMoFieldValue(pRow, bTable, oRec, sMapField, sGISField);
          }
        }
        bResult = true;
      }
      catch { }
      return bResult;
    }
    protected void SetMoFieldValue(Row pRow, bool bTable, HnRecord oRec, string sMapField, string sGISField)
    {
      // Writes one record value into the row's column named sGISField. When bTable is false, pRow
      // must be a Feature; a failed cast is swallowed by the empty catch like any other error. A
      // missing column (index below 0) or record field (index 0 or below) leaves the row
      // untouched.
      int nFieldID, nMapID;
      Feature pFeature = null;
      try
      {
        if (bTable)
        {
          nFieldID = pRow.FindField(sGISField);
        }
        else
        {
          pFeature = (Feature)pRow;
          nFieldID = pFeature.FindField(sGISField);
        }
        if (nFieldID >= 0)
        {
          nMapID = oRec.FindField(sMapField, 1);
          if (nMapID > 0)
          {
            if (bTable)
            {
              if (oRec.Item(nMapID).m_nType == DBConst.XDBFieldType.XDBFieldTypeString)
              {
                pRow[nFieldID] = CHaStrHandle.StrTrim(oRec.Item(nMapID).ToString());
              }
              //for time field
              //it is not knew whether a table has date field yet. after date field is apped, modify OK
              else if (oRec.Item(nMapID).m_nType == DBConst.XDBFieldType.XDBFieldTypeDate)
              {
                // Date fields hold yyyyMMdd text, which is written out as the current culture's
                // short date string. A value that does not parse leaves the column as it was,
                // while a blank record field writes an empty string.
                if (oRec.Item(nMapID).m_bBlank == false)
                {
                  System.DateTime result = new System.DateTime();
                  if (DateTime.TryParseExact(oRec.Item(nMapID).ToString(), "yyyyMMdd",
                    null, System.Globalization.DateTimeStyles.None, out result))
                  {
                    pRow[nFieldID] = result.ToShortDateString();
                  }
                }
                else
                {
                  pRow[nFieldID] = "";
                }
              }
              else
              {
                pRow[nFieldID] = oRec.Item(nMapID).Value;
              }
            }
            else
            {
              // Feature rows only get the string trim; dates and other types are assigned from
              // Value unchanged.
              if (oRec.Item(nMapID).m_nType == DBConst.XDBFieldType.XDBFieldTypeString)
              {
                pFeature[nFieldID] = CHaStrHandle.StrTrim(oRec.Item(nMapID).ToString());
              }
              else
              {
                pFeature[nFieldID] = oRec.Item(nMapID).Value;
              }
            }
          }
        }
      }
      catch { }

    }
    protected int SetFieldMappingList(string sID, HnStrList oMapList, HnStrList oGISList)
    {
      // Returns -1 when either list is null, the mapping table does not open, or an exception
      // occurs. Otherwise it returns the number of mapping rows found for sID, which may be 0.
      int nRC = 0;
      nRC = -1;
      XDBTable pTable1 = null;
      try
      {
        if (oMapList == null || oGISList == null)
        {
          return nRC;
        }
        HnRecSet pRecSet = new HnRecSet();
        pTable1 = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoGISFdata, -999, -999);
        if (pTable1 != null)
        {
          // Rows are ordered by SEQ, and columns 3 and 4 of row i fill entry i of oMapList and
          // oGISList, which keeps the two lists aligned.
          int nCnt = pTable1.Query("ID= '" + sID + " '", "SEQ", pRecSet, 1, true);
          // Both lists are cleared first, so earlier contents are replaced rather than appended
          // to.
          oMapList.Reset();
          oGISList.Reset();
          int i;
          for (i = 1; i <= nCnt; i++)
          {
            oMapList.Add(CHaStrHandle.StrTrim(pRecSet.Item(i).Item(3).Value), "");
            oGISList.Add(CHaStrHandle.StrTrim(pRecSet.Item(i).Item(4).Value), "");
          }

          nRC = nCnt;
        }
      }
      catch { }

      // Errors are read from the Visual Basic Err object and shown on the status bar. The table is
      // then released on every path that opened it.
      if (Information.Err().Number != 0)
      {
        CMsgSrv.SysMsg("Get Field Mapping: " + Information.Err().Description,
          CHaMsgInfo.MsgType.normal, CHaMsgInfo.MsgPlace.status, MsgBoxStyle.Information);
      }
      if (pTable1 != null)
      {
        pTable1.Reset();
      }
      pTable1 = null;
      return nRC;
    }

    protected bool SetDBFieldValue(HnRecord oRec, string sField, object vaValue)
    {

      // Returns true only when the field's stored value changed. A null record, a field that is
      // not found (index 0 or below), or an exception gives false.
      bool bReturn = false;
      if (oRec == null)
      {
        return bReturn;
      }
      int nIndex;
      bool bChanged = false;
      string sValue = "";
      nIndex = Convert.ToInt16(oRec.FindField(sField, 1));
      try
      {
        CHaStrHandle pStr = new CHaStrHandle();
        if (nIndex > 0)
        {
          if (vaValue != null)
          {
            sValue = vaValue.ToString().Trim();
          }
          // A null or whitespace-only value takes the clear branch below instead of being parsed.
          if (vaValue != null && sValue.Length > 0)
          {
            //boolean
            if (oRec.Item(nIndex).m_nType == DBConst.XDBFieldType.XDBFieldTypeBoolean)
            {
              if (oRec.Item(nIndex).ToBool != Convert.ToBoolean(vaValue))
              {
                oRec.Item(nIndex).Value = Convert.ToBoolean(vaValue);
                bChanged = true;
              }
            }
            //double/float
            else if (oRec.Item(nIndex).m_nType == DBConst.XDBFieldType.XDBFieldTypeDouble)
            {
              // The comparison is against the parsed number, so writing "2.50" to a field holding
              // 2.5 reports no change.
              if (oRec.Item(nIndex).ToDouble != pStr.Str2Dbl(sValue))
              {
                oRec.Item(nIndex).Value = pStr.Str2Dbl(sValue);
                bChanged = true;
              }
            }
            //long
            else if (oRec.Item(nIndex).m_nType == DBConst.XDBFieldType.XDBFieldTypeLong)
            {
              if (oRec.Item(nIndex).ToInt32 != pStr.Str2Lng(sValue))
              {
                bChanged = true;
                oRec.Item(nIndex).Value = pStr.Str2Lng(sValue);
              }
            }
            else if (oRec.Item(nIndex).m_nType == DBConst.XDBFieldType.XDBFieldTypeDate)
            {
              System.DateTime result = new System.DateTime();
              System.DateTime oValue = DateTime.MinValue;
              if (sValue == "")
              {
                oRec.Item(nIndex).Value = "";
                bChanged = true;
              }
              else if (DateTime.TryParseExact(sValue, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out result) ||
                DateTime.TryParse(sValue.ToString(), out result)) //sValue is generated from outside and is only one type
              {
                // The new date is written when the stored field is blank, its text is not a valid
                // yyyyMMdd date, or the two dates differ; in every case it is stored back as
                // yyyyMMdd text.
                if ((oRec.Item(nIndex).m_bBlank == true) || (DateTime.TryParseExact(oRec.Item(nIndex).ToString(), "yyyyMMdd", null,
                  System.Globalization.DateTimeStyles.None, out oValue) == false) || (result != oValue))
                {
                  oRec.Item(nIndex).Value = result.ToString("yyyyMMdd");
                  bChanged = true;
                }
              }
            }
            //string
            else
            {
              if (oRec.Item(nIndex).ToString() != sValue)
              {
                oRec.Item(nIndex).Value = sValue;
                bChanged = true;
              }
            }
          }
          else
          {
            // Clearing counts as a change only if the field held a value before; the field is
            // blanked either way.
            if (oRec.Item(nIndex).m_bBlank == false)
              bChanged = true; //clear, changed
            oRec.Item(nIndex).m_bBlank = true; //clear
            oRec.Item(nIndex).Value = "";
          }
        }
        bReturn = bChanged;
      }
      catch
      {
        // On a conversion error, the target field is emptied and the method returns false even
        // though the record was altered.
        if (nIndex > 0)
        {
          oRec.Item(nIndex).Value = "";
        }
      }
      return bReturn;
    }

  }
}
