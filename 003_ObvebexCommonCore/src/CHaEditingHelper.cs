///https://doc.arcgis.com/en/arcgis-online/reference/pdf/arcgis-online-AGOL-Editing_with_ArcGIS_Online-EN.pdf

using ArcGIS.Core.Data;
using ArcGIS.Core.Events;
using ArcGIS.Desktop.Framework.Contracts;

using ArcGIS.Desktop.Internal.Mapping.CommonControls;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Obvebex.Common.Core.Properties;
using Obvebex.DataAccess;
using static Obvebex.DataAccess.DBConst;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using Path = System.IO.Path;
using System.IO;
using static Obvebex.HaSrvReg.CHaBase;


namespace Obvebex.Common.Core
{
  ///// Summary description for CHaEditingSrv.
  public class CHaEditingSrv : CHaBase
  {
    /// <summary>
    /// Returns true for blank text when bCanBlank is set, or for numeric text within the optional
    /// bounds; every failing case shows sMsg as a warning. A bound applies only when its flag is
    /// set, so "12" with bMaxVal and vaMax 10 fails. sText must not be null, since its Length is
    /// read first.
    /// </summary>
    public static bool IsTextInputValid(string sText, bool bCanBlank, string sMsg,
    bool bMinVal = false, bool bMaxVal = false, object vaMin = null, object vaMax = null)
    {
      //Hx_IsTextInputValid
      bool bRes = false;
      bRes = false;
      if (sText.Length < 1)
      {
        if (bCanBlank)
        {
          bRes = true; //valid
        }
        else
        {
          SysMsg(sMsg, CHaMsgInfo.MsgType.warning);
        }
        return bRes;
      }
      if (Information.IsNumeric(sText) == false)
      {
        SysMsg(sMsg, CHaMsgInfo.MsgType.warning); //invalid
        return bRes;
      }

      if (bMinVal && (Convert.ToDouble(sText) < Convert.ToDouble(vaMin)))
      {
        SysMsg(sMsg, CHaMsgInfo.MsgType.warning); //invalid
        return bRes;
      }
      if (bMaxVal && (Convert.ToDouble(sText) > Convert.ToDouble(vaMax)))
      {
        SysMsg(sMsg, CHaMsgInfo.MsgType.warning); //invalid
        return bRes;
      }
      bRes = true;
      return bRes;
    }
    /// <summary>
    /// Builds one string from the table's non-blank IDs, upper-cased, ordered by ID and separated
    /// by the character with code nCharcode (9 is a tab). With bDescription, a non-blank
    /// description is appended after ", ". If the table does not open or an exception occurs, an
    /// empty string is returned.
    /// </summary>
    public static string GetTableComboStr(int nTableInfo, int nCharcode = 9,
      bool bDescription = false, long nSubType = -1, long nSecondSubtype = -1)
    {
      string returnResult = "";
      XDBTable pTable = null;
      string sStr = "";
      string sID = "";
      string sDesc = "";
      HnRecSet pRecSet = new HnRecSet();
      int nCnt = 0;
      int i = 0;
      try
      {
        ErrSupport.Lib.ClearErrorObject();
        sStr = "";

        pTable = CHaXDBSrv.Instance.OpenTableEx(nTableInfo, -999, -999);
        if (pTable == null)
        {
          return returnResult;
        }
        //query all
        nCnt = pTable.Query("ID<>' '", "ID", pRecSet, 1, true);
        for (i = 1; i <= nCnt; i++)
        {
          bool bSubtypeMatch = true;
          if (nSubType > -1)
          {
            // A subtype above 100 keeps every row whose third column is above 100; otherwise a row
            // must match nSubType or nSecondSubtype.
            if (nSubType > 100)// allowable domain values  (from 2009 for now)
              bSubtypeMatch = pRecSet.Item(i).Item(3).ToInt32 > 100;
            else
              bSubtypeMatch = (pRecSet.Item(i).Item(3).ToInt32 == nSubType) || (pRecSet.Item(i).Item(3).ToInt32 == nSecondSubtype);
          }
          if (bSubtypeMatch == true)
          {
            sID = Strings.UCase(CHaStrHandle.StrTrim(Convert.ToString(pRecSet.Item(i).Item(1).Value)));

            if (sID.Length > 0)
            {
              if (bDescription == true)
              {
                sDesc = CHaStrHandle.StrTrim(Convert.ToString(pRecSet.Item(i).Item(2).Value));
                if (sDesc.Length > 0)
                {
                  sID += ", " + sDesc;
                }
              }

              if (sStr.Length > 0)
              {
                // With the default code, IDs A and B give "A", a tab, then "B"; the separator goes
                // only between entries.
                sStr += System.Convert.ToChar(nCharcode) + sID;
              }
              else
              {
                sStr = sID;
              }
            }
          }
        }
        returnResult = sStr;
      }
      catch (Exception ex)
      {
        ErrSupport.Lib.SetErrorObject(ex);
      }
      if (pTable != null)
      {
        pTable.Reset();
      }
      pTable = null;
      pRecSet = null;
      return returnResult;
    }
    /// <summary>
    /// Returns true without asking when the confirm-delete setting is off. Otherwise it returns
    /// true only when the user does not cancel the OK/Cancel box, and a cancel also posts a status
    /// message.
    /// </summary>
    public static bool GetComfirmed(string sMsg)
    {
      bool bComfirmed = false;
      bComfirmed = false;
      if (SysCallSrv.Hx_GetSysBool(GlobalEnum.EMSystemVarType.kSVConfirmDelete) == false)
      {
        bComfirmed = true;
        return bComfirmed;
      }
      if (
        CMsgSrv.SysMsg(sMsg, CHaMsgInfo.MsgType.option, CHaMsgInfo.MsgPlace.local, MsgBoxStyle.OkCancel) == MsgBoxResult.Cancel)
      {

        CMsgSrv.SysMsg(Resources.STR_canceled, CHaMsgInfo.MsgType.normal, CHaMsgInfo.MsgPlace.status, (MsgBoxStyle)(-1), false, false, "");
        return bComfirmed;
      }


      return true;
    }


  }

  //'***********DoubleStringComparer******************************
  public class DoubleStringComparer : IComparer
  {
    /// <summary>
    /// Sorts null or empty values before all others and compares the rest as doubles, so "10" sorts
    /// after "9" rather than before it as text would. If either side fails to convert, the pair
    /// counts as equal.
    /// </summary>
    public int Compare(object x, object y)
    {
      if (x == null || x.ToString() == "")
      {
        if (y == null || y.ToString() == "")
        {
          return 0;
        }
        else
        {
          return -1; //x<y
        }
      }
      if (y == null || y.ToString() == "")
      {
        return 1; //x>y
      }
      try
      {
        double a = Convert.ToDouble(x);
        return a.CompareTo(Convert.ToDouble(y));
      }
      catch
      {
        return 0;
      }
    }
  }

  //'***********CHaElmProperty******************************
  public class CHaElmProperty
  {
    /// <summary>
    /// Plain data holder for one element type's layer and table settings; the four table-info
    /// fields are reached by index through GetTableInfo.
    /// </summary>
    public string LayerName;
    public string SubName;  //for superset, include pipe of valve etc
    public int NetworkType; //1  m_eNetworkType
    public int ElmType;     //1  m_nElmType
    public int LayerIndex;
    public int DataIDType;   //7
    public int OutTableInfo;
    public int HydTableInfo;
    public int InfoTableInfo;
    public int GeoTableInfo;
    public int SearchOrder;  //aka network group type (m_eNetworkGroupType)

    public int NetworkSubType1; //31 //for example, 31 is PIPE, 300 valve, etc.
    public int NetworkSubType2;
    public int NetworkSubType3;
    public int NetworkSubType4;

    public CHaElmProperty()
    {
      // All subtypes start at 0, so IsNode stays false until NetworkSubType1 is set to 31.
      NetworkSubType1 = 0;
      NetworkSubType2 = 0;
      NetworkSubType3 = 0;
      NetworkSubType4 = 0;
      SubName = "";
    }

    public bool IsNode
    {
      get
      {
        return NetworkSubType1 == 31;
      }
    }

    public int GetTableInfo(int i)
    {
      // Any index outside 0 to 3 yields -1, which TableName turns into an empty name without
      // querying the table service.
      switch (i)
      {
        case 0:
          return GeoTableInfo;
        case 1:
          return InfoTableInfo;
        case 2:
          return HydTableInfo;
        case 3:
          return OutTableInfo;
        default:
          return -1;
      }
    }

    /// <summary>
    /// /0: GeoSetNumber, 1:InfoSetNumber, 2:HydSetNumber, 3:OutSetNumber
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    public string TableName(int i)
    {
      int nTableInfo = GetTableInfo(i);
      if (nTableInfo == -1)
      {
        return "";
      }
      return CHaXDBSrv.Instance.GetTableNameByTableInfo(nTableInfo);
    }
  }

}
