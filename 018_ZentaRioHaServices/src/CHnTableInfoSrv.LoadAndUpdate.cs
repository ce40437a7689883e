/*
 * Keeps the in-memory table descriptions in step with the database and with an INI file.
 * ReadTableInfoData and WriteTableInfoData move the first default record of ten element tables
 * into and out of the "Default Value" section, using one key per table name. UpdateTableInfo picks
 * a set of tables by application type. For each element table it trims or extends the field list
 * to match a blank database record, then fills in field titles and help text from map field rows
 * through GetMapFieldTitle and GetMapFieldHelpText. UpdateInfoSewerTableInfo repeats the field
 * resync for four fixed tables and skips titles. All of them read and change the descriptors
 * reached through TableInfo.
 */
using System;
using System.Collections.Generic;
using ZentaRio.Common;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using HnFieldType = Obvebex.DataAccess.DBConst.XDBFieldType;

namespace ZentaRio.HaServices
{
    public partial class CHnTableInfoSrv : CHaSrv, IHnTableInfoSrv
    {
        /// <summary>
        /// Sized one past the HnValveVCM table type value, so every table type value up to
        /// HnValveVCM can index the array directly.
        /// </summary>
        HnTableInfo[] m_oTableInfo = new HnTableInfo[(int)DBConst.HnTableType.HnValveVCM + 1];
        CHaDataBag[] m_oDataBag = new CHaDataBag[6];
        string m_sDBPath = "";

        #region Constructor

        public CHnTableInfoSrv() : base()
        {
        }

        #endregion


        #region load CHnTableInfoSrv data

        /// <summary>
        /// Loads saved default values for ten tables from sIniFile. Each table's name is the key,
        /// and the stored string is handed to RestoreValues on record 1 of that table's default
        /// record set.
        /// </summary>
        public bool ReadTableInfoData(string sIniFile)
        {
            // The section name must match the one used in WriteTableInfoData, or values written
            // there are not found here.
            string m_strServerIni = "Default Value";
            CHaWinAPI winApi = new CHaWinAPI();

            //Junction Table
            string sData = winApi.GetIniStr(sIniFile, m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoJunction).m_sName, 1024, "");
            // GetIniStr falls back to "" when the key is absent, so a missing key leaves that
            // table's default record as it was. The same guard repeats for every table below.
            if (sData.Length > 0 )
            {
                TableInfo(GlobalEnum.TableInfo.TableInfoJunction).m_DefaultRecSet.Item(1).RestoreValues(sData);
            }

            //Demand Table
            sData = winApi.GetIniStr(sIniFile, m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoDemand).m_sName, 1024, "");
            if (sData.Length > 0)
            {
                TableInfo(GlobalEnum.TableInfo.TableInfoDemand).m_DefaultRecSet.Item(1).RestoreValues(sData);
            }

            //Tank Table
            sData = winApi.GetIniStr(sIniFile, m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoTank).m_sName, 1024, "");
            if (sData.Length > 0)
            {
                TableInfo(GlobalEnum.TableInfo.TableInfoTank).m_DefaultRecSet.Item(1).RestoreValues(sData);
            }

            //TankHyd Table
            sData = winApi.GetIniStr(sIniFile, m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoTankHyd).m_sName, 1024, "");
            if (sData.Length > 0)
            {
                TableInfo(GlobalEnum.TableInfo.TableInfoTankHyd).m_DefaultRecSet.Item(1).RestoreValues(sData);
            }

            //Pipe Table
            sData = winApi.GetIniStr(sIniFile, m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoPipe).m_sName, 1024, "");
            if (sData.Length > 0)
            {
                TableInfo(GlobalEnum.TableInfo.TableInfoPipe).m_DefaultRecSet.Item(1).RestoreValues(sData);
            }

            //PipeHyd Table
            sData = winApi.GetIniStr(sIniFile, m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoPipeHyd).m_sName, 1024, "");
            if (sData.Length > 0)
            {
                TableInfo(GlobalEnum.TableInfo.TableInfoPipeHyd).m_DefaultRecSet.Item(1).RestoreValues(sData);
            }

            //Pump Table
            sData = winApi.GetIniStr(sIniFile, m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoPump).m_sName, 1024, "");
            if (sData.Length > 0)
            {
                TableInfo(GlobalEnum.TableInfo.TableInfoPump).m_DefaultRecSet.Item(1).RestoreValues(sData);
            }

            //PumpHyd Table
            sData = winApi.GetIniStr(sIniFile, m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoPumpHyd).m_sName, 1024, "");
            if (sData.Length > 0)
            {
                TableInfo(GlobalEnum.TableInfo.TableInfoPumpHyd).m_DefaultRecSet.Item(1).RestoreValues(sData);
            }

            //Valve Table
            sData = winApi.GetIniStr(sIniFile, m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoValve).m_sName, 1024, "");
            if (sData.Length > 0)
            {
                TableInfo(GlobalEnum.TableInfo.TableInfoValve).m_DefaultRecSet.Item(1).RestoreValues(sData);
            }

            //ValveHyd Table
            sData = winApi.GetIniStr(sIniFile, m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoValveHyd).m_sName, 1024, "");
            if (sData.Length > 0)
            {
                TableInfo(GlobalEnum.TableInfo.TableInfoValveHyd).m_DefaultRecSet.Item(1).RestoreValues(sData);
            }

            // Returns true whatever was found, including when no key was present at all.
            return true;
        }

        /// <summary>
        /// Counterpart of ReadTableInfoData. It writes the DumpString of record 1 of each table's
        /// default record set under the same section and the same table-name keys, so a later read
        /// restores exactly these strings.
        /// </summary>
        public bool WriteTableInfoData(string sFile)
        {

            string m_strServerIni = "Default Value";
            CHaWinAPI winApi = new CHaWinAPI();
            string sData;
            
            // The tables are written in the same order as they are read. Any table added to one
            // method has to be added to the other for the round trip to cover it.
            sData = TableInfo(GlobalEnum.TableInfo.TableInfoJunction).m_DefaultRecSet.Item(1).DumpString();
            CHaWinAPI.WritePrivateProfileString(m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoJunction).m_sName, sData, sFile);
            sData = TableInfo(GlobalEnum.TableInfo.TableInfoDemand).m_DefaultRecSet.Item(1).DumpString();
            CHaWinAPI.WritePrivateProfileString(m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoDemand).m_sName, sData, sFile);
            sData = TableInfo(GlobalEnum.TableInfo.TableInfoTank).m_DefaultRecSet.Item(1).DumpString();
            CHaWinAPI.WritePrivateProfileString(m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoTank).m_sName, sData, sFile);
            sData = TableInfo(GlobalEnum.TableInfo.TableInfoTankHyd).m_DefaultRecSet.Item(1).DumpString();
            CHaWinAPI.WritePrivateProfileString(m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoTankHyd).m_sName, sData, sFile);
            sData = TableInfo(GlobalEnum.TableInfo.TableInfoPipe).m_DefaultRecSet.Item(1).DumpString();
            CHaWinAPI.WritePrivateProfileString(m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoPipe).m_sName, sData, sFile);
            sData = TableInfo(GlobalEnum.TableInfo.TableInfoPipeHyd).m_DefaultRecSet.Item(1).DumpString();
            CHaWinAPI.WritePrivateProfileString(m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoPipeHyd).m_sName, sData, sFile);
            sData = TableInfo(GlobalEnum.TableInfo.TableInfoPump).m_DefaultRecSet.Item(1).DumpString();
            CHaWinAPI.WritePrivateProfileString(m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoPump).m_sName, sData, sFile);
            sData = TableInfo(GlobalEnum.TableInfo.TableInfoPumpHyd).m_DefaultRecSet.Item(1).DumpString();
            CHaWinAPI.WritePrivateProfileString(m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoPumpHyd).m_sName, sData, sFile);

            sData = TableInfo(GlobalEnum.TableInfo.TableInfoValve).m_DefaultRecSet.Item(1).DumpString();
            CHaWinAPI.WritePrivateProfileString(m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoValve).m_sName, sData, sFile);

            sData = TableInfo(GlobalEnum.TableInfo.TableInfoValveHyd).m_DefaultRecSet.Item(1).DumpString();
            CHaWinAPI.WritePrivateProfileString(m_strServerIni, TableInfo(GlobalEnum.TableInfo.TableInfoValveHyd).m_sName, sData, sFile);


            // Returns true without checking the result of any WritePrivateProfileString call.
            return true;
        }

        #endregion

        #region UpdateTableInfo

        /// <summary>
        /// Resyncs the field descriptors of each element table with the columns the database
        /// reports, then refreshes titles and help text for the element table and its paired sub
        /// table from map field rows. Returns false only when the map field info table cannot be
        /// opened.
        /// </summary>
        public bool UpdateTableInfo()
        {
            bool bRes = false;
            int nFields = 0;
            int nx = 0;
            int icnt = 0;
            int jcnt = 0;
            int sSubTblID = 0;
            int sElmTblID = 0;
            bool bOpenRes = false;
            XDBTable oDBTable = null;
            HnRecord oRecord = new HnRecord();
            string strJuncID = "";
            string strDemID = "";
            XDBTable oMDBTable = null;
            HnRecSet oRecSet = new HnRecSet();
            string sTitle = "";
            bRes = false;
            string sHelpText = "";
            int nStart;
            int nend;
            GlobalEnum.ApplicationType apptype = CHaBase.AppType;
            // WATER walks icnt from 0 to 5 through the water switch, and SEWER walks 1 to 10
            // through the sewer switch. Any other application type goes straight to
            // UpdateInfoSewerTableInfo and never opens the map table.
            if (apptype == GlobalEnum.ApplicationType.WATER)
            {
                nStart = 0;
                nend = 5;
            }
            else if (apptype == GlobalEnum.ApplicationType.SEWER)
            {
                nStart = 1;
                nend = 10;
            }
            else
            {
                return UpdateInfoSewerTableInfo();
            }
            // The map field info table is opened once and queried twice per pass. If it fails to
            // open, the method returns false before any descriptor is touched.
            oMDBTable = CHaXDBSrv.Instance.OpenTableEx((int)CTableConst.MAPDB_MAPFIELD_INFO, -999, -999);
            if (oMDBTable == null)
            {
                return bRes;
            }

            for (icnt = nStart; icnt <= nend; icnt++)
            {
                if (apptype == GlobalEnum.ApplicationType.WATER)
                {

                    // Each case picks the element table, its sub table and the two ID keys that
                    // select map rows for them. An icnt that matches no case leaves the values
                    // from the previous pass in place.
                    switch (icnt)
                    {
                        case (int)EWAppType.AppType_JUNCTION:
                            sElmTblID = (int)CTableConst.WJUNCTION_TABLE;
                            sSubTblID = (int)CTableConst.DEMAND_TABLE;
                            strJuncID = "JUNCTION*FIELD*ALIAS";
                            strDemID = "DEMAND*FIELD*ALIAS";
                            break;
                        case (int)EWAppType.AppType_TANK:
                            sElmTblID = (int)CTableConst.WTANK_TABLE;
                            sSubTblID = (int)CTableConst.WTANKHYD_TABLE;
                            strJuncID = "TANK*FIELD*ALIAS";
                            strDemID = "TANKHYD*FIELD*ALIAS";
                            break;
                        case (int)EWAppType.AppType_RESERVOIR:
                            sElmTblID = (int)CTableConst.WRESERVOIR_TABLE;
                            sSubTblID = (int)CTableConst.WRESERVOIRHYD_TABLE;
                            strJuncID = "RES*FIELD*ALIAS";
                            strDemID = "RESHYD*FIELD*ALIAS";
                            break;
                        case (int)EWAppType.AppType_PUMP:
                            sElmTblID = (int)CTableConst.WPUMP_TABLE;
                            sSubTblID = (int)CTableConst.WPUMPHYD_TABLE;
                            strJuncID = "PUMP*FIELD*ALIAS";
                            strDemID = "PUMPHYD*FIELD*ALIAS";
                            break;
                        case (int)EWAppType.AppType_VALVE:
                            sElmTblID = (int)CTableConst.WVALVE_TABLE;
                            sSubTblID = (int)CTableConst.WVALVEHYD_TABLE;
                            strJuncID = "VALVE*FIELD*ALIAS";
                            strDemID = "VALVEHYD*FIELD*ALIAS";
                            break;
                        case (int)EWAppType.AppType_PIPE:
                            sElmTblID = (int)CTableConst.WPIPE_TABLE;
                            sSubTblID = (int)CTableConst.WPIPEHYD_TABLE;
                            strJuncID = "PIPE*FIELD*ALIAS";
                            strDemID = "PIPEHYD*FIELD*ALIAS";
                            break;
                        default:
                            break;
                    }
                }
                else if (apptype == GlobalEnum.ApplicationType.SEWER)
                {
                    switch (icnt)
                    {
                        case (int)EAppType.AppType_JUNCTION:
                            sElmTblID = (int)CTableConst.WJUNCTION_TABLE;
                            sSubTblID = (int)CTableConst.JUNCTIONHYD_TABLE;
                            strJuncID = "JUNCTION*FIELD*ALIAS";
                            strDemID = "JCTHYD*FIELD*ALIAS";
                            break;
                        case (int)EAppType.AppType_DIVIDER:
                            sElmTblID = (int)CTableConst.DIVIDER_TABLE;
                            sSubTblID = (int)CTableConst.DIVIDERHYD_TABLE;
                            strJuncID = "DIVIDER*FIELD*ALIAS";
                            strDemID = "DIVHYD*FIELD*ALIAS";
                            break;
                        case (int)EAppType.AppType_OUTFALL:
                            sElmTblID = (int)CTableConst.OUTFALL_TABLE;
                            sSubTblID = (int)CTableConst.OUTFALLHYD_TABLE;
                            strJuncID = "OUTFALL*FIELD*ALIAS";
                            strDemID = "OFALLHYD*FIELD*ALIAS";
                            break;
                        case (int)EAppType.AppType_STORAGE:
                            sElmTblID = (int)CTableConst.STORAGE_TABLE;
                            sSubTblID = (int)CTableConst.STORAGEHYD_TABLE;
                            strJuncID = "STORAGE*FIELD*ALIAS";
                            strDemID = "STORHYD*FIELD*ALIAS";
                            break;
                        case (int)EAppType.AppType_SUBCATCH:
                            sElmTblID = (int)CTableConst.SUBCATCH_TABLE;
                            sSubTblID = (int)CTableConst.SUBHYD_TABLE;
                            strJuncID = "SUBCATCH*FIELD*ALIAS";
                            strDemID = "SUBHYD*FIELD*ALIAS";
                            break;
                        case (int)EAppType.AppType_CONDUIT:
                            sElmTblID = (int)CTableConst.CONDUIT_TABLE;
                            sSubTblID = (int)CTableConst.CONDUITHYD_TABLE;
                            strJuncID = "CONDUIT*FIELD*ALIAS";
                            strDemID = "CONHYD*FIELD*ALIAS";
                            break;
                        case (int)EAppType.AppType_PUMP:
                            sElmTblID = (int)CTableConst.WPUMP_TABLE;
                            sSubTblID = (int)CTableConst.WPUMPHYD_TABLE;
                            strJuncID = "PUMP*FIELD*ALIAS";
                            strDemID = "PUMPHYD*FIELD*ALIAS";
                            break;
                        // The pump curve tables reuse the pump ID keys, so their titles and help
                        // come from the same map rows as the pump tables.
                        case (int)EAppType.AppType_PUMPCURVE:
                            sElmTblID = (int)CTableConst.PUMPCURVE_TABLE;
                            sSubTblID = (int)CTableConst.PUMPCURVEHYD_TABLE;
                            strJuncID = "PUMP*FIELD*ALIAS";
                            strDemID = "PUMPHYD*FIELD*ALIAS";
                            break;
                        case (int)EAppType.AppType_OUTLET:
                            sElmTblID = (int)CTableConst.OUTLET_TABLE;
                            sSubTblID = (int)CTableConst.OUTLETHYD_TABLE;
                            strJuncID = "OUTLET*FIELD*ALIAS";
                            strDemID = "OLETHYD*FIELD*ALIAS";
                            break;
                        case (int)EAppType.AppType_WEIR:
                            sElmTblID = (int)CTableConst.WEIR_TABLE;
                            sSubTblID = (int)CTableConst.WEIRHYD_TABLE;
                            strJuncID = "WEIR*FIELD*ALIAS";
                            strDemID = "WEIRHYD*FIELD*ALIAS";
                            break;
                        default:
                            break;
                    }
                }
                // A blank record from the open table supplies the current column layout: name,
                // type, length and decimals for each field.
                oDBTable = CHaXDBSrv.Instance.OpenTableEx(sElmTblID, -999, -999);
                bOpenRes = oDBTable != null;
                if (bOpenRes)
                {
                    // Fields 1 to m_nReservedFields are never overwritten from the database
                    // record. Only fields after them are copied or appended.
                    nFields = TableInfo(sElmTblID).m_nReservedFields;
                    bOpenRes = oDBTable.BlankRecord(oRecord);
                }

                if (bOpenRes)
                {
                    nx = oRecord.Count;
                    // If the descriptor lists more fields than the database record has, the
                    // surplus is dropped from the end. Example: 8 listed and 6 in the record
                    // removes fields 8 and 7, leaving m_nTotalFields at 6.
                    if (TableInfo(sElmTblID).m_nTotalFields > nx)
                    {
                        // The loop counts down, so each Remove takes the current last index and
                        // the lower indices stay valid. m_nTotalFields is kept in step by hand
                        // after each removal.
                        for (jcnt = TableInfo(sElmTblID).m_nTotalFields; jcnt >= (nx + 1); jcnt += -1)
                        {
                            TableInfo(sElmTblID).Remove(jcnt);
                            TableInfo(sElmTblID).m_nTotalFields = TableInfo(sElmTblID).m_nTotalFields - 1;
                        }
                    }

                    // Copies fields nFields+1 to nx from the record. Example: 3 reserved, 8 listed
                    // and 10 in the record overwrites fields 4 to 8 and appends 9 and 10, giving a
                    // total of 10. If nx does not exceed nFields, nothing is copied.
                    if (nx > nFields)
                    {
                        for (jcnt = nFields + 1; jcnt <= nx; jcnt++)
                        {
                            if (TableInfo(sElmTblID).m_nTotalFields >= jcnt)
                            {
                                // The title is reset to the raw column name here. The map lookup
                                // further down replaces it only when a non-empty title is found.
                                TableInfo(sElmTblID).Item(jcnt, 1).m_strName = oRecord.Item(jcnt).m_strName;
                                TableInfo(sElmTblID).Item(jcnt, 1).m_sTitle = oRecord.Item(jcnt).m_strName;
                                TableInfo(sElmTblID).Item(jcnt, 1).m_nType = oRecord.Item(jcnt).m_nType;
                                TableInfo(sElmTblID).Item(jcnt, 1).m_nLength = oRecord.Item(jcnt).m_nLength;
                                TableInfo(sElmTblID).Item(jcnt, 1).m_nDecimal = oRecord.Item(jcnt).m_nDecimal;
                            }
                            else
                            {
                                // A new field gets the database name as both name and form name.
                                // The input flag and category are -1, it is not visible in
                                // simulation, and both text arguments are empty.
                                string sName = oRecord.Item(jcnt).m_strName;
                                string sFormName = oRecord.Item(jcnt).m_strName;
                                int nDataType = (int)oRecord.Item(jcnt).m_nType;
                                int nLength = oRecord.Item(jcnt).m_nLength;
                                int nDecPlace = oRecord.Item(jcnt).m_nDecimal;
                                short nInputFlag = -1;
                                bool nSimuVisible = false;
                                short nCategory = -1;
#pragma warning disable CS0618 // Type or member is obsolete
                                TableInfo(sElmTblID).Add(sName, sFormName, nDataType, nLength, nDecPlace, string.Empty, nInputFlag, nSimuVisible, string.Empty, nCategory, 0);
#pragma warning restore CS0618 // Type or member is obsolete
                                // m_nTotalFields is raised by hand after Add, just as it is
                                // lowered after Remove, so the count keeps matching the list.
                                TableInfo(sElmTblID).m_nTotalFields = TableInfo(sElmTblID).m_nTotalFields + 1;
                            }
                        }
                    }
                }

                // The element table is reset on every pass, even when BlankRecord failed.
                if (oDBTable != null)
                {
                    oDBTable.Reset();
                }


                // bOpenRes is false if the table did not open or BlankRecord failed. In that case
                // titles and help are refreshed for neither the element table nor its sub table.
                if (bOpenRes)
                {
                    string strFilter;
                    string strSort;
                    // Selects the map rows whose ID equals the element table's key, ordered by
                    // SEQ. Only when the query returns rows are titles and help updated.
                    strFilter = "ID='" + strJuncID + " '";
                    strSort = "SEQ";
                    if (oMDBTable.Query(strFilter, strSort, oRecSet, 1, true) > 0)
                    {
                        for (jcnt = 1; jcnt <= TableInfo(sElmTblID).m_nTotalFields; jcnt++)
                        {
                            // An empty title leaves the current one, which may be the raw name set
                            // above. Help text is assigned even when empty, so a field with no
                            // matching map row loses any earlier help.
                            sTitle = GetMapFieldTitle(TableInfo(sElmTblID).Item(jcnt, 1).m_strName, oRecSet);
                            if (sTitle.Length > 0)
                            {
                                TableInfo(sElmTblID).Item(jcnt, 1).m_sTitle = sTitle;
                            }

                            sHelpText = GetMapFieldHelpText(TableInfo(sElmTblID).Item(jcnt, 1).m_strName, oRecSet);
                            TableInfo(sElmTblID).ItemEx(jcnt).m_sFieldHelp = sHelpText;

                        }
                    }

                    // Both queries fill the same oRecSet, so it is reset before it is reused for
                    // the sub table.
                    oRecSet.Reset();

                    strFilter = "ID='" + strDemID + " '";
                    strSort = "SEQ";
                    if (oMDBTable.Query(strFilter, strSort, oRecSet, 1, true) > 0)
                    {

                        // The sub table's field list is not resynced with the database here. Only
                        // titles and help of the fields it already has are refreshed.
                        for (jcnt = 1; jcnt <= TableInfo(sSubTblID).m_nTotalFields; jcnt++)
                        {
                            sTitle = GetMapFieldTitle(TableInfo(sSubTblID).Item(jcnt, 1).m_strName, oRecSet);
                            if (sTitle.Length > 0)
                            {
                                TableInfo(sSubTblID).Item(jcnt, 1).m_sTitle = sTitle;
                            }

                            sHelpText = GetMapFieldHelpText(TableInfo(sSubTblID).Item(jcnt, 1).m_strName, oRecSet);
                            TableInfo(sSubTblID).ItemEx(jcnt).m_sFieldHelp = sHelpText;

                        }

                    }
                }

            }

            // The map table is reset once, after all tables have been processed.
            if (oMDBTable != null)
            {
                oMDBTable.Reset();
            }

            // Returns true even when some element tables failed to open and were skipped.
            return (true);

        }

        /// <summary>
        /// Runs the same trim-and-extend field resync as UpdateTableInfo for a fixed list of four
        /// tables. It does not query map rows, so titles stay as the raw column names set during
        /// the copy.
        /// </summary>
        public bool UpdateInfoSewerTableInfo()
        {
            int nFields = 0;
            int icnt = 0;
            int jcnt = 0;
            int nElmTblID = 0;
            bool bOpenRes;
            XDBTable oDBTable = null;
            HnRecord oRecord = new HnRecord();

            // Each jcnt from 0 to 3 selects one table. Because all four values have a case,
            // nElmTblID is always set before the table is opened.
            for (jcnt = 0; jcnt <= 3; jcnt++)
            {
                switch (jcnt)
                {
                    case 0:
                        nElmTblID = (int)CTableConst.INFOSEWERINLETIFLUID_TABLE;
                        break;

                    case 1:
                        nElmTblID = (int)CTableConst.INFOSEWERINLETPATCHES_TABLE;
                        break;

                    case 2:
                        nElmTblID = (int)CTableConst.WPUMP_TABLE;
                        break;

                    case 3:
                        nElmTblID = (int)CTableConst.WPIPE_TABLE;
                        break;

                }

                oDBTable = CHaXDBSrv.Instance.OpenTableEx(nElmTblID, -999, -999);
                bOpenRes = oDBTable != null;
                if (bOpenRes)
                {
                    // As in UpdateTableInfo, reserved fields are kept, and only fields after
                    // m_nReservedFields are taken from the blank record.
                    nFields = TableInfo(nElmTblID).m_nReservedFields;
                    bOpenRes = oDBTable.BlankRecord(oRecord);
                }

                if (bOpenRes)
                {
                    icnt = oRecord.Count;
                    if (TableInfo(nElmTblID).m_nTotalFields > icnt)
                    {
                        // Surplus descriptor fields are removed from the end downward, and the
                        // total is reduced by one each time.
                        for (int kkent = TableInfo(nElmTblID).m_nTotalFields; kkent >= (icnt + 1); kkent += -1)
                        {
                            TableInfo(nElmTblID).Remove(kkent);
                            TableInfo(nElmTblID).m_nTotalFields = TableInfo(nElmTblID).m_nTotalFields - 1;
                        }
                    }

                    if (icnt > nFields)
                    {
                        for (int k = nFields + 1; k <= icnt; k++)
                        {
                            if (TableInfo(nElmTblID).m_nTotalFields >= k)
                            {
                                // The existing field is fetched once and updated in place, the
                                // same result as the indexed assignments in UpdateTableInfo.
                                HnField oField = TableInfo(nElmTblID).Item(k, 1);
                                oField.m_strName = oRecord.Item(k).m_strName;
                                oField.m_sTitle = oRecord.Item(k).m_strName;
                                oField.m_nType = oRecord.Item(k).m_nType;
                                oField.m_nLength = oRecord.Item(k).m_nLength;
                                oField.m_nDecimal = oRecord.Item(k).m_nDecimal;
                            }
                            else
                            {
#pragma warning disable CS0618 // Type or member is obsolete
                                // New fields get the same defaults as in UpdateTableInfo: empty
                                // texts, -1 for flag and category, not visible in simulation.
                                TableInfo(nElmTblID).Add(oRecord.Item(k).m_strName,
                                                        oRecord.Item(k).m_strName,
                                                        (int)oRecord.Item(k).m_nType,
                                                        oRecord.Item(k).m_nLength,
                                                        oRecord.Item(k).m_nDecimal,
                                                        string.Empty, -1, false, string.Empty, -1, 0);
#pragma warning restore CS0618 // Type or member is obsolete

                                TableInfo(nElmTblID).m_nTotalFields = TableInfo(nElmTblID).m_nTotalFields + 1;
                            }
                        }
                    }
                }
                if (oDBTable != null)
                {
                    oDBTable.Reset();
                }
            }

            // Returns true whether or not each table opened.
            return (true);
        }

        /// <summary>
        /// Finds the map row whose column 3, trimmed, equals sFieldName and returns its trimmed
        /// column 4. Returns "" when no row matches, which callers read as "keep the current
        /// title".
        /// </summary>
        string GetMapFieldTitle(string sFieldName, HnRecSet oRecSet)
        {
            string sTitle = "";
            int icnt = 0;
            // Scanning starts at record 2, so the first record of the set is never compared.
            for (icnt = 2; icnt <= oRecSet.Count; icnt++)
            {
                // string.Compare with two arguments is case-sensitive, so a field named "Diameter"
                // does not match a map row holding "DIAMETER". Only the first matching row is
                // used.
                if (string.Compare(sFieldName, CHaStrHandle.StrTrim(Convert.ToString(oRecSet.Item(icnt).Item(3).Value))) == 0)
                {
                    sTitle = CHaStrHandle.StrTrim(Convert.ToString(oRecSet.Item(icnt).Item(4).Value));
                    return sTitle;
                }
            }
            return sTitle;
        }

        /// <summary>
        /// Uses the same row match as GetMapFieldTitle but returns trimmed column 5. The result is
        /// "" when no row matches or the matching row has only four columns.
        /// </summary>
        string GetMapFieldHelpText(string sFieldName, HnRecSet oRecSet)
        {
            string sText = "";
            int icnt = 0;
            for (icnt = 2; icnt <= oRecSet.Count; icnt++)
            {
                if (string.Compare(sFieldName, CHaStrHandle.StrTrim(Convert.ToString(oRecSet.Item(icnt).Item(3).Value))) == 0)
                {
                    // Column 5 is read only when the matched record has more than four items. A
                    // shorter row gives "" instead of a lookup past its end.
                    if (oRecSet.Item(icnt).Count > 4)
                    {
                        sText = CHaStrHandle.StrTrim(Convert.ToString(oRecSet.Item(icnt).Item(5).Value));
                    }
                    
                    return sText;
                }
            }

            return sText;
        }


        #endregion

        /// <summary>
        /// Passes both arguments unchanged to the model service instance and returns its result as
        /// is.
        /// </summary>
        public int GetJoinTableInfo(int nCatogery, int nElmType)
        {
            return CHaModelSrv.Instance.GetJoinTableInfo(nCatogery, nElmType);
        }

    }
}
