/*
 * Moves data in either direction between an ArcGIS Pro geodatabase table and the program's XDB
 * tables, for one exchange record. GISExchange runs on the ArcGIS Pro worker thread. It reads
 * DATABASE, DATASET, CATEGORY and DATATYPE from the record and opens the GIS table. It then picks
 * a routine by direction and data type: GIS2H2OMAP or H2OMAP2GIS for the base types, GIS2H2OMAPEx
 * or H2OMAP2GISEx for XDB data sources, and GIS2H2OMAPEx_OTHERLAYER for reference-layer loads. The
 * routines that receive the shared counts list add the number of records they walked, and the list
 * then goes to the exchange event writer. GISExchange owns the GIS table and disposes it after the
 * chosen routine returns.
 */
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv.Services;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;


namespace ZentaRio.HaMapSrv
{
    /// <summary>
    /// 用于在 ArcGIS Pro GIS 中创建、更新和删除地图元素的类。
    /// </summary>
    internal sealed partial class CHaDataExchange : CHaDataExchangeBase, IHaDataExchange
    {
        /// <summary>
        /// GIS 交换功能的执行方法。
        /// </summary>
        /// <param name="bLoad">是否从 GIS 加载到 ZentaRio。</param>
        /// <param name="oExgRec">传统 GIS 交换记录。</param>
        /// <param name="oDataSource">传统 GIS 交换数据源。</param>
        /// <param name="bUpdateLog">是否更新日志文件。</param>
        /// <param name="sLogfile">日志文件路径。</param>
        /// <param name="sUpdateSelSet">更新选择集名称。</param>
        /// <param name="sNewSelSet">新选择集名称。</param>
        /// <param name="bClearSS">一个(不相关的)遗留选项，可能用于清理选择集。</param>
        /// <returns>交换是否成功。</returns>

        public async Task<int> GISExchange(bool bLoad, HnRecord oExgRec, CHaExgDataSource[] oDataSource,
            bool bUpdateLog, string sLogfile, string sUpdateSelSet, string sNewSelSet, bool bClearSS = false)
        {
            // QueuedTask.Run executes the whole exchange on the ArcGIS Pro worker thread, which
            // the ArcGIS.Core.Data calls below need for opening, searching and editing the table.
            // The lambda's int result is what the caller awaits.
            return await QueuedTask.Run(async () =>
            {
                int iRtn = 0;
                // The result starts at -1, so an early failure or exception reports failure. The
                // catch block returns whatever iRtn already holds, so an exception thrown by the
                // event write after a routine has set 1 still yields 1.
                iRtn = -1;
                // Declared outside the try so the finally block can dispose it on every path,
                // including the early return where it stays null.
                Table pTable = null;
                try
                {

                    string sID = "";
                    string sDatabase = "";
                    string sDataset = "";
                    string sCat = "";
                    // The XDB routines add to this list the number of records they processed, and
                    // the list is then passed to the exchange event writer.
                    IList<int> counts = new List<int>();

                    // Field 1 of the exchange record holds its ID; it keys the field mapping
                    // lookup in the routines and appears in the missing-data message.
                    sID = CHaStrHandle.StrTrim(oExgRec.Item(1).Value); //用于此次GIS交换的记录ID的值
                    // FindField positions are treated as 1-based here: a result of 0 or less means
                    // the record has no such field, and the setting keeps its empty default.
                    Int32 nPos = oExgRec.FindField("DATABASE");
                    if (nPos > 0)
                        sDatabase = CHaStrHandle.StrTrim(oExgRec.Item(nPos).Value);
                    nPos = oExgRec.FindField("DATASET");
                    if (nPos > 0)
                        sDataset = CHaStrHandle.StrTrim(oExgRec.Item(nPos).Value);
                    nPos = oExgRec.FindField("CATEGORY");
                    if (nPos > 0)
                        sCat = CHaStrHandle.StrTrim(oExgRec.Item(nPos).Value);


                    // Resolves the GIS table from the database, dataset and category strings;
                    // nothing can be exchanged without it.
                    pTable = await CHaCommonMapUtl.GetITable(sDatabase, sDataset, sCat);//只用在IP后台使用
                    if (pTable == null)
                    {
                        // When the table cannot be found, the user's Yes or No answer decides
                        // whether the remaining exchange records still run.
                        if (CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_LOCATE_GIS_DATA_FOR + sID +
                                    Properties.Resources.STR_CONTINUE, CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MsgBox,
                                    MsgBoxStyle.YesNo) == MsgBoxResult.Yes)
                            iRtn = 2; // 继续执行其他交换记录
                        else
                            iRtn = 3; // 停止GIS交换
                        return iRtn;
                    }
                    bool bTable = false;

                    // A category whose last space-separated word is "Table" marks a plain
                    // attribute table rather than a feature class. H2OMAP2GISEx uses this flag to
                    // refuse append and detail modes for feature classes.
                    if (new CHaStrHandle().LastToken(sCat, " ") == "Table")
                        bTable = true;

                    // DATATYPE selects the routine: 5 or below uses the base routines, and 6 or
                    // more the data source routines. When loading, 33 or more selects the
                    // reference-table append.
                    int nType = 0;
                    nPos = oExgRec.FindField("DATATYPE");
                    if (nPos > 0)
                        nType = oExgRec.Item(nPos).ToInt32;

                    bool bOLType = false;
                    if (nType > 5)
                        bOLType = true;

                    if (bLoad) //GIS 转入 Water
                    {
                        if (bOLType == true)
                        {
                            if (nType >= 33)
                            {
                                // Data sources are indexed by type minus 6, so type 6 uses
                                // oDataSource[0] and type 33 uses oDataSource[27]. A shorter array
                                // raises an IndexOutOfRangeException that ends in the catch below.
                                if (await GIS2H2OMAPEx_OTHERLAYER(sID, bTable, pTable, oExgRec, oDataSource[nType - 5 - 1]))
                                    iRtn = 1;
                                else
                                    iRtn = -1;
                            }
                            else
                            {
                                if (GIS2H2OMAPEx(sID, bTable, pTable, oExgRec, oDataSource[nType - 5 - 1], counts))
                                    iRtn = 1;
                                else
                                    iRtn = -1;
                            }

                        }
                        else
                        {
                            // Only this base-type load path uses the log, selection set and
                            // bClearSS options.
                            if (await GIS2H2OMAP(sID, bTable, pTable, oExgRec, bUpdateLog, sLogfile,
                                    sUpdateSelSet, sNewSelSet, counts, bClearSS))
                                iRtn = 1;
                            else
                                iRtn = -1;
                        }
                    }
                    else  //Water 转入 GIS
                    {
                        if (bOLType == true)
                        {
                            // In the save direction, types 33 and above also take this path, with
                            // the same type-minus-6 index.
                            if (H2OMAP2GISEx(sID, bTable, pTable, oExgRec, oDataSource[nType - 5 - 1], counts))
                                iRtn = 1;
                            else
                                iRtn = -1;
                        }
                        else
                        {
                            // The last argument is true only when the category is exactly "SDE
                            // Feature Class".
                            if (await H2OMAP2GIS(sID, bTable, pTable, oExgRec, sCat == "SDE Feature Class", counts))
                                iRtn = 1;
                            else
                                iRtn = -1;
                        }
                    }


                    // Write Gain Sight GIS exchange event.
                    await WriteGainsightGISExchangeEvent(bLoad, oExgRec, oDataSource, counts);

                    return iRtn;
                }
                catch (Exception ex)
                {
                    // Exceptions are written to the message file rather than shown, and the event
                    // write above is skipped for that call.
                    CMsgSrv.SysMsg("GIS Exchange: " + ex.ToString(), CHaMsgInfo.MsgType.Error,
                        CHaMsgInfo.MsgPlace.MsgFile, MsgBoxStyle.Information);
                    return iRtn;
                }
                finally
                {
                    // Releases the geodatabase table handle after the chosen routine has finished;
                    // the routines leave it open.
                    pTable?.Dispose();
                }
            });
        }

        /// <summary>
        /// Loads rows of the GIS table into an XDB table. For "Output Relate" that table lies in
        /// the project's Relate folder; otherwise it is the table numbered m_nTableInfo. In detail
        /// mode a second table, opened from m_nMasterTableInfo, holds one ID-only record per
        /// element, while the first table receives one record of mapped values per GIS row. TYPE 0
        /// appends; any other value updates. Returns true when all rows were walked or none
        /// matched, and adds to counts only in the first case.
        /// </summary>
        private bool GIS2H2OMAPEx(string sID, bool bTable, Table pTable, HnRecord oExgRec, CHaExgDataSource oDataSource, IList<int> counts)
        {
            bool bRtn = false;
            XDBTable pMasterTable = null;
            XDBTable pDetailTable = null;
            RowCursor pCursor = null;
            // Passed unchanged to every ProcessElmID call, together with the current row index.
            CHaWinAPI pFindFile = new CHaWinAPI();

            try
            {
                int nTableInfo;
                string sTable;
                int nPos;
                string sRelateId;
                if (oDataSource.m_sTitle == "Output Relate")
                {
                    nPos = oExgRec.FindField("RELATEID");
                    if (nPos < 1)
                        return bRtn;
                    sRelateId = CHaStrHandle.StrTrim(oExgRec.Item(nPos).Value);
                    // The Relate table path is the project database path plus \Relate\ plus the
                    // trimmed RELATEID value.
                    sTable = CHaPrjSrv.GetPrjDBPath() + @"\Relate\" + sRelateId;
                }
                else
                {
                    nTableInfo = oDataSource.m_nTableInfo;
                    if (nTableInfo <= 0)
                        return bRtn;
                    sTable = CHaXDBSrv.Instance.GetTablePath(nTableInfo);
                }

                int nMasterTableInfo = 0;
                if (oDataSource.m_bDetail)
                {
                    nMasterTableInfo = oDataSource.m_nMasterTableInfo;
                    if (nMasterTableInfo <= 0)
                        return bRtn;
                }

                //Open Table
                pMasterTable = CHaXDBSrv.Instance.OpenTable(sTable, -999, -999);
                // Each setup failure returns false before the progress bar starts, and the finally
                // block still resets whichever tables were opened.
                if (pMasterTable == null) return bRtn;
                if (oDataSource.m_bDetail)
                {
                    pDetailTable = CHaXDBSrv.Instance.OpenTableEx(nMasterTableInfo, -999, -999);
                    if (pDetailTable == null) return bRtn;
                }

                HnStrList sCGPList = new HnStrList();
                HnStrList sShpList = new HnStrList();
                // SetFieldMappingList fills the two lists in parallel, pairing item i of sCGPList
                // with item i of sShpList; with fewer than one pair there is nothing to load.
                if (SetFieldMappingList(sID, sCGPList, sShpList) < 1) return bRtn;//get fields list use to exchange

                bool bAppend = false;
                nPos = oExgRec.FindField("TYPE");
                // TYPE 0 selects append mode; any other value, or a missing TYPE field, selects
                // update mode.
                if (nPos > 0)
                    bAppend = (oExgRec.Item(nPos).ToInt32 == 0);

                string sFilter = "";
                nPos = oExgRec.FindField("FILTER");
                if (nPos > 0)
                    sFilter = CHaStrHandle.StrTrim(oExgRec.Item(nPos).Value);
                bool bIsGUID = false;
                nPos = oExgRec.FindField("FMTGUID");
                if (nPos > 0)
                    bIsGUID = oExgRec.Item(nPos).ToBool;

                // Prepare the data telectors
                int iTotalRecords = 0;
                // With a FILTER, the cursor and the row count come from the same where clause, so
                // the progress range matches the rows the loop will visit.
                if (sFilter.Length > 0)
                {
                    pCursor = CHaMapSelection.SearchRows(pTable, sFilter, false);
                    iTotalRecords = CHaMapSelection.GetRowCount(pTable, sFilter);
                }
                else
                {
                    pCursor = pTable.Search(null);
                    iTotalRecords = (int)pTable.GetCount();
                }

                // No matching rows counts as success, but nothing is added to counts in that case.
                if (iTotalRecords < 1)
                {
                    bRtn = true;
                    return bRtn;
                }
                if (pCursor == null)
                    return bRtn;
                // Fetch the first row
                pCursor.MoveNext();
                // The cursor is advanced once before the loop and again at the end of each
                // iteration; the loop stops when Current yields null.
                Row pGISRow = pCursor.Current;

                if (pGISRow == null)
                    return bRtn;

                //set GIS Element ID
                string sGISIDFieldName = "";
                nPos = oExgRec.FindField("IDFIELD");
                if (nPos > 0)
                    sGISIDFieldName = CHaStrHandle.StrTrim(oExgRec.Item(nPos).Value);
                // The ID field position is taken from the first row and reused for every row,
                // which relies on all rows sharing the table's field layout.
                var iGISIDPos = pGISRow.FindField(sGISIDFieldName);
                if (iGISIDPos < 0)
                    return bRtn;

                //init progressbar
                CHaProgressBarSrv.Instance.InitProBar(Properties.Resources.STR_LOAD_GIS_DATA_TO_ZENTARIO, 0, iTotalRecords, 0, 0, 100);

                //GIS table will loop first, so search zentario table always work
                string sElmID;
                bool bCheck;
                //variables for record operation
                HnRecord pMasterRecord = new HnRecord();
                HnRecord pDetailRecord = new HnRecord();
                int iCount = 0;
                // A blank record is prepared once and reused for every row. UpdateGIS2DBEx writes
                // into it by reference before it is stored.
                if (!pMasterTable.BlankRecord(pMasterRecord))
                    return bRtn;

                if (bAppend)
                {


                    // In detail mode the ID-only record template is also prepared once, before the
                    // loop.
                    if (oDataSource.m_bDetail)
                        if (!pDetailTable.BlankRecord(pDetailRecord))
                            return bRtn;

                    while (pGISRow != null)
                    {
                        sElmID = Convert.ToString(pGISRow[iGISIDPos]);
                        //如果是以GUID字符串作为ID的加载方式，那么检查是否为GUID格式，如果不是，转换为GUID格式。
                        sElmID = ProcessElmID(sElmID, bIsGUID, false, "", pFindFile, iCount);
                        // An empty processed ID skips the row, but the row still counts toward
                        // progress and iCount.
                        bool bUpdateValue = sElmID.Length > 0;
                        if ((bUpdateValue == true) && (oDataSource.m_bDetail == true))
                        {
                            // RecSeek on key 1 checks whether the element already has its ID
                            // record. Only a missing one is appended, so repeated IDs share one
                            // entry, and a failed append skips the row.
                            if (pDetailTable.RecSeek(sElmID, 1) == false)
                            {
                                pDetailRecord.Item(1).Value = sElmID;
                                bUpdateValue = pDetailTable.AppendRecord(pDetailRecord, true, true);
                            }
                        }
                        if (bUpdateValue == true)
                            bUpdateValue = UpdateGIS2DBEx(sElmID, pGISRow, sCGPList, sShpList, ref pMasterRecord);

                        if (bUpdateValue == true)
                        {
                            // Setting field 1 after the mapping makes sure the stored record
                            // always carries the element ID.
                            pMasterRecord.Item(1).Value = sElmID;
                            // Detail mode appends a new value record for every GIS row, while
                            // InsertRecEx stores a single record under the element ID.
                            if (oDataSource.m_bDetail == true)
                                pMasterTable.AppendRecord(pMasterRecord, true, true);
                            else
                                CHaXDBSrv.Instance.InsertRecEx(sElmID, pMasterRecord, pMasterTable);
                        }
                        iCount++;
                        CHaProgressBarSrv.Instance.StepProBar(iCount);
                        pCursor.MoveNext();
                        pGISRow = pCursor.Current;
                    }
                }
                else  //如果不采用用户自定义键查询的方式来更新属性表中的已有记录，则需要先删除属性表中已有而GIS不存在的记录
                {
                    // Tracks IDs whose stored value records were already deleted in this run.
                    // Example: two GIS rows with ID J1, with J1 present in the ID table. The first
                    // row deletes all stored J1 records and appends one; the second skips the
                    // delete and appends another, leaving two.
                    List<string> lstDeletedDetails = new List<string> { };
                    while (pGISRow != null)
                    {
                        sElmID = Convert.ToString(pGISRow[iGISIDPos]);
                        //如果是以GUID字符串作为ID的加载方式，那么检查是否为GUID格式，如果不是，转换为GUID格式。
                        sElmID = ProcessElmID(sElmID, bIsGUID, false, "", pFindFile, iCount);
                        bCheck = sElmID.Length > 0;

                        if (bCheck == true)
                        {
                            //Check and delete the record existed in master table
                            if (oDataSource.m_bDetail == true)
                            {
                                // Only IDs that already have an ID record go on to be stored. The
                                // delete below runs whether or not this seek succeeded.
                                bCheck = pDetailTable.RecSeek(sElmID, 1);
                                if (!lstDeletedDetails.Contains(sElmID))
                                {
                                    pMasterTable.DeleteAll(sElmID);
                                    lstDeletedDetails.Add(sElmID);
                                }
                            }
                            else
                            {
                                // Loop should be avoided here.
                                bCheck = pMasterTable.SeekRecord(sElmID, pMasterRecord,
                                                DBConst.XDBRecAccept.READNEXT, true);
                            }
                        }
                        // Rows whose ID was not found by the seek are skipped without writing to
                        // the table.
                        if (bCheck == true)
                            bCheck = UpdateGIS2DBEx(sElmID, pGISRow, sCGPList, sShpList, ref pMasterRecord);

                        if (bCheck == true)
                        {
                            pMasterRecord.Item(1).Value = sElmID;
                            if (oDataSource.m_bDetail == true)
                                pMasterTable.AppendRecord(pMasterRecord, true, true);
                            else
                                CHaXDBSrv.Instance.InsertRecEx(sElmID, pMasterRecord, pMasterTable);
                        }
                        iCount++;
                        CHaProgressBarSrv.Instance.StepProBar(iCount);
                        pCursor.MoveNext();
                        pGISRow = pCursor.Current;
                    }
                }

                // counts receives the number of GIS rows walked, not the number stored.
                counts.Add(iCount);
                bRtn = true;

            }
            catch (Exception ex)
            {
                // Failures are only traced, so the method returns false without a user message.
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // Resets the progress bar and releases the cursor and both XDB tables on every
                // exit path, early returns included.
                CHaProgressBarSrv.Instance.ResetProBar();
                if (pCursor != null)
                {
                    pCursor.Dispose();
                    pCursor = null;
                }
                if (pMasterTable != null)
                {
                    pMasterTable.Reset();
                    pMasterTable = null;
                }

                if (pDetailTable != null)
                {
                    pDetailTable.Reset();
                    pDetailTable = null;
                }
            }
            return bRtn;
        }

        /// <summary>
        /// Loads the GIS table into a project reference table with a single append call instead of
        /// copying row by row. Only the "Customer Point" and "System Valve" data sources have a
        /// target, CustomerPoint or SystemValve under the project reference path. The method builds
        /// a field mapping from the ID field and the mapped field pairs, matches rows on ID, and
        /// runs HnAppend in UPDATE_GEOMETRY mode. It has no try block, so errors reach the catch in
        /// GISExchange, and it never adds to counts.
        /// </summary>
        private async Task<bool> GIS2H2OMAPEx_OTHERLAYER(string sID, bool bTable, Table pTable, HnRecord oExgRec, CHaExgDataSource oDataSource)
        {
            bool bRtn = false;

            TableDefinition pGISTableDefinition = pTable.GetDefinition();
            IReadOnlyList<Field> pGISFieldsList = pGISTableDefinition.GetFields();

            string sTableName = string.Empty;
            if (oDataSource.m_sTitle == "Customer Point")
                sTableName = "CustomerPoint";
            else if (oDataSource.m_sTitle == "System Valve")
                sTableName = "SystemValve";

            if (string.IsNullOrWhiteSpace(sTableName))
                return bRtn;

            //set GIS Element ID
            string sGISIDFieldName = "";
            int nPos = oExgRec.FindField("IDFIELD");
            if (nPos > 0)
                sGISIDFieldName = CHaStrHandle.StrTrim(oExgRec.Item(nPos).Value);

            // Without the configured ID field in the GIS table there is no match key, so nothing
            // is appended.
            if (pGISTableDefinition.FindField(sGISIDFieldName) < 0)
                return bRtn;

            HnStrList sCGPList = new HnStrList();
            HnStrList sShpList = new HnStrList();
            if (SetFieldMappingList(sID, sCGPList, sShpList) < 0) return bRtn;//get fields list use to exchange

            // The source path is the GIS dataset's own location, taken from its path URI.
            string sMasterPath = ((Dataset)pTable).GetPath().LocalPath;


            string sDetailPath = CHaPrjSrv.GetPrjReferencePath() + @"\" + sTableName;

            var oStrHandler = new CHaStrHandle();

            List<string> fieldMappings = new List<string>();

            // The GIS ID field is mapped first, to the target's ID field.
            Field GISIDField = pGISFieldsList.First(f => f.Name.Equals(sGISIDFieldName));


            fieldMappings.Add(
                CHaSrvCriticalityAnalysis.FormulateFieldMapping(
                    sTableName, "ID", sMasterPath, GISIDField)
                );

            // HnStrList items are read 1-based. The target field is the text after the first ">"
            // in the program-side name, so "A>B" gives "B". Pairs whose GIS field is not in the
            // table are dropped.
            for (int i = 1; i <= sCGPList.Count; i++)
            {
                string sIPFld = sCGPList.Item(i).Str;
                string sGarsaLorFld = oStrHandler.AfterFirstToken(sIPFld, ">");
                string sGISField = sShpList.Item(i).Str;
                Field GISField = pGISFieldsList.FirstOrDefault(f => f.Name.Equals(sGISField));

                if (GISField != null)
                {
                    fieldMappings.Add(
                        CHaSrvCriticalityAnalysis.FormulateFieldMapping(
                            sTableName, sGarsaLorFld, sMasterPath, GISField)
                        );
                }
            }

            // Mappings are joined with ";", leaving out any that FormulateFieldMapping returned
            // empty.
            string strFieldMapping = string.Join(";",
                fieldMappings.Where(s => !string.IsNullOrWhiteSpace(s))
                );


            string strFilter = string.Empty;

            // The match pair compares the target's ID field with the GIS ID field, so existing
            // rows are found by element ID.
            string strMatchTable = "ID " + sGISIDFieldName;

            string strMode = "UPDATE_GEOMETRY";

            // An empty filter is passed, so every GIS row takes part in the append.
            await CHaProGeoDBSrv.HnAppend(sMasterPath, sDetailPath, strFieldMapping, strFilter, strMatchTable, strMode);

            bRtn = true;

            return bRtn;

        }

        /// <summary>
        /// Saves the records of an XDB table to the GIS table, choosing the XDB table by the same
        /// rules as GIS2H2OMAPEx. For an attribute table in append or detail mode, each record
        /// becomes a new GIS row. Otherwise each record updates the first GIS row whose ID matches.
        /// Feature classes accept only update mode. In detail mode every existing GIS row is
        /// deleted first, so the GIS table ends up holding only the saved records.
        /// </summary>
        private bool H2OMAP2GISEx(string sID, bool bTable, Table pTable, HnRecord oExgRec, CHaExgDataSource oDataSource, IList<int> counts)
        {
            bool bRtn = false;
            XDBTable pMasterTable = null;
            // detail table
            XDBTable pDetailTable = null;

            try
            {
                bRtn = false;
                int nPos;
                bool bAppend = false;
                nPos = oExgRec.FindField("TYPE");
                if (nPos > 0)
                    bAppend = (oExgRec.Item(nPos).ToInt32 == 0);

                bool bIsGUID = false;
                nPos = oExgRec.FindField("FMTGUID");
                if (nPos > 0)
                    bIsGUID = oExgRec.Item(nPos).ToBool;

                // For a feature class, append mode returns false here and detail mode returns
                // false just below, leaving update as the only mode it accepts.
                if (bTable == false) //load FC with append, and table with update.
                    if (bAppend == true)
                        return bRtn;

                if ((bTable == false) && oDataSource.m_bDetail)
                    return bRtn;

                int nTableInfo;
                string sTable;
                string sRelateId = "";
                if (oDataSource.m_sTitle == "Output Relate")
                {
                    nPos = oExgRec.FindField("RELATEID");
                    if (nPos > 0)
                    {
                        sRelateId = CHaStrHandle.StrTrim(oExgRec.Item(nPos).Value);
                    }

                    if (sRelateId.Length < 1) return bRtn;

                    sTable = CHaPrjSrv.GetPrjDBPath() + @"\Relate\" + sRelateId;
                }
                else
                {
                    nTableInfo = oDataSource.m_nTableInfo;
                    if (nTableInfo <= 0)
                        return bRtn;
                    sTable = CHaXDBSrv.Instance.GetTablePath(nTableInfo);
                }



                if (sTable.Length < 1) return bRtn;


                // master table
                int nMasterTableInfo = 0;
                if (oDataSource.m_bDetail == true)
                {
                    nMasterTableInfo = oDataSource.m_nMasterTableInfo;
                    if (nMasterTableInfo <= 0)
                        return bRtn;
                }

                //Open Table
                pMasterTable = CHaXDBSrv.Instance.OpenTable(sTable, -999, -999);
                if (pMasterTable == null) return bRtn;
                if (oDataSource.m_bDetail)
                {
                    pDetailTable = CHaXDBSrv.Instance.OpenTableEx(nMasterTableInfo, -999, -999);
                    if (pDetailTable == null) return bRtn;
                }
                HnStrList sCGPList = new HnStrList();
                HnStrList sShpList = new HnStrList();
                if (SetFieldMappingList(sID, sCGPList, sShpList) < 0) return bRtn;//get fields list use to exchange


                // An empty XDB table counts as success, with nothing saved and no entry in counts.
                int iRecCount = pMasterTable.RecCount();
                if (iRecCount < 1)
                {
                    bRtn = true;
                    return bRtn;
                }
                // RecTop positions the table on its first record, which FetchRecord reads at the
                // top of the loop.
                if (!(pMasterTable.RecTop()))
                    return bRtn;

                string sIDField = "";
                nPos = oExgRec.FindField("IDFIELD");
                if (nPos > 0)
                    sIDField = CHaStrHandle.StrTrim(oExgRec.Item(nPos).Value);

                // The GIS field type of the ID decides below whether IDs are quoted in the where
                // clause.
                int iGISIDPos = pTable.GetDefinition().FindField(sIDField);
                if (iGISIDPos < 0)
                    return bRtn;
                bool bIDisTEXT = pTable.GetDefinition().GetFields()[iGISIDPos].FieldType == FieldType.String;

                RowCursor pCursor = null;
                Row pGISRow = null;
                //delete old rows of detail table in GIS
                if (oDataSource.m_bDetail)
                {
                    // Detail mode clears every row of the GIS table before writing, so records
                    // removed from the XDB table also disappear from GIS.
                    pCursor = pTable.Search();
                    pCursor.MoveNext();
                    pGISRow = pCursor.Current;
                    while (pGISRow != null)
                    {
                        pGISRow.Delete();
                        pCursor.MoveNext();
                        pGISRow = pCursor.Current;
                    }

                }

                HnRecord pMasterRecord = new HnRecord();
                String sID2;
                string sWhere = "";

                RowBuffer pBuffer = null;

                // One RowBuffer serves all new rows, and each CreateRow call builds a new row from
                // it.
                if ((bAppend == true) || (oDataSource.m_bDetail))
                    pBuffer = pTable.CreateRowBuffer();

                //初始化进度条
                CHaProgressBarSrv.Instance.InitProBar(Properties.Resources.STR_SAVE_GARSALOR_DATA_TO_GIS, 0, iRecCount, 0, 0, 100);

                int iCount = 0;

                do
                {
                    if (pMasterTable.FetchRecord(pMasterRecord, true))
                    {
                        // sID is reused for the record ID. The exchange ID it held has already
                        // been used by SetFieldMappingList above, so that call must stay before
                        // this loop.
                        sID = CHaStrHandle.StrTrim(pMasterRecord.Item(1).Value);

                        // With FMTGUID set, the ID is converted with Convert2GUID, both as the
                        // lookup key and as the value written into the ID field of a new row.
                        sID2 = bIsGUID == true ? Convert2GUID(sID) : sID;

                        if ((bAppend == true) || (oDataSource.m_bDetail))
                        {
                            //如果模式为插入，那么直接生成记录

                            Row pNewRow = pTable.CreateRow(pBuffer);
                            // When UpdateDB2GISEx fails, the created row is deleted again so no
                            // half-filled row remains.
                            if (UpdateDB2GISEx(sID, bTable, pNewRow, sCGPList, sShpList, pMasterRecord))
                            {
                                pNewRow[iGISIDPos] = sID2;
                                pNewRow.Store();
                            }
                            else
                                pNewRow.Delete();
                        }
                        else //Append is false, which will use as the Update
                        {
                            // validate the GIS item ID (sID) is valid
                            if (bIDisTEXT)
                                sWhere = sIDField + " = '" + (sID2 ?? string.Empty).Replace("'", "''") + "'";
                            else if (double.TryParse(sID2, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                                sWhere = sIDField + "=" + sID2;
                            else
                                sWhere = "";

                            // The cursor from the previous record's search is disposed before each
                            // new search.
                            pCursor?.Dispose();
                            // Text IDs are quoted with single quotes doubled, so O'Neil becomes
                            // 'O''Neil'. Numeric IDs must parse with the invariant culture, so
                            // 12.5 gives ID=12.5, while J-1 gives no clause and that record is
                            // skipped.
                            pCursor = sWhere.Length > 0 ? CHaMapSelection.SearchRows(pTable, sWhere, false, true) : null;

                            if (pCursor != null)
                            {
                                pCursor.MoveNext();
                                pGISRow = pCursor.Current;
                                // Only the first matching GIS row is updated, and it is stored
                                // only when the mapping succeeded.
                                if (pGISRow != null)
                                {

                                    if (UpdateDB2GISEx(sID, bTable, pGISRow, sCGPList, sShpList, pMasterRecord))
                                    {
                                        pGISRow.Store();
                                    }
                                }
                            }
                        }
                    }
                    // Every record position counts, including those FetchRecord could not read.
                    iCount++;
                    CHaProgressBarSrv.Instance.StepProBar(iCount);
                } while (pMasterTable.RecSkip(1, 1));
                // The loop ends when RecSkip cannot move past the current record; this then
                // disposes the last search cursor.
                pCursor?.Dispose();

                // counts receives the number of XDB records walked, not the number written.
                counts.Add(iCount);
                bRtn = true;
            }
            catch (Exception ex)
            {
                // Errors go to the message file with the save prefix, and the method returns
                // false.
                CMsgSrv.SysMsg(Properties.Resources.STR_UPDATE_DB_TO_GIS + ex.ToString(), CHaMsgInfo.MsgType.Error,
                    CHaMsgInfo.MsgPlace.MsgFile, MsgBoxStyle.Information);
            }
            finally
            {
                // Resets the progress bar and both XDB tables on every exit path, early returns
                // included.
                CHaProgressBarSrv.Instance.ResetProBar();
                if (pMasterTable != null)
                {
                    pMasterTable.Reset();
                    pMasterTable = null;
                }
                if (pDetailTable != null)
                {
                    pDetailTable.Reset();
                    pDetailTable = null;
                }
            }
            return bRtn;
        }
    }

}
