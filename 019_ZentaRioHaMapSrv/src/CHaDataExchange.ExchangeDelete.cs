/*
 * Propagates deletions between a GIS table and the model database in both directions. Each
 * direction is driven by settings read from an exchange record: TOPOTYPE, IDFIELD, DATATYPE,
 * FMTGUID and, for the second routine, FILTER. GIS2H2OMAPDelete copies IDs from an element table
 * into an ID table and strikes out every ID still present in the GIS source. It then deletes the
 * focus map layer's features whose IDs remain. H2OMAP2GISDelete goes the other way and deletes GIS
 * rows whose IDs are not found in the model's join table. Both skip all work when TOPOTYPE is 1,
 * normalise IDs through ProcessElmID, delete inside an EditOperation callback, save project edits
 * afterwards and release their model table with Reset.
 */
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Editing.Templates;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using Microsoft.VisualBasic;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZentaRio.HaLiveDataSrv;
using ZentaRio.HaMapSrv.Properties;
using ZentaRio.HaServices;
using MapPoint = ArcGIS.Core.Geometry.MapPoint;


namespace ZentaRio.HaMapSrv
{
    sealed partial class CHaDataExchange : CHaDataExchangeBase, IHaDataExchange
    {
        /// <summary>
        /// 비동기 처리
        /// </summary>
        async private Task<bool> GIS2H2OMAPDelete(String sID, bool bTable, ArcGIS.Core.Data.Table pTable,  HnRecord oExgRec, String sWhere, bool bDomain, bool bActive, bool bUpdateLog, String sLogfile)
        {
            // The result stays false on every early exit and on an exception. It becomes true only
            // when the run completes, including when no model IDs are left to delete.
            bool returnValue = false;
            XDBTable oCBTale = null;
            try
            {
                returnValue = false;
                CHaWinAPI oAPI = new CHaWinAPI();

                //TopoType이 1이면 직렬 도는 방사선형 배관망이기 때문에 DB에서 링크 관리가 허용되지 않기 때문에 삭제하지 않는다.
                int nField;
                // When FindField returns 0 or less, the default 0 is kept and processing
                // continues; only a TOPOTYPE of 1 exits before any table is touched.
                int nTopoType = 0;
                nField = oExgRec.FindField("TOPOTYPE", 1);
                if (nField > 0)
                    nTopoType = oExgRec.Item(nField).ToInt32;

                if (nTopoType == 1)
                    return returnValue;


                string sIDField = "";
                nField = oExgRec.FindField("IDFIELD", 1);
                if (nField > 0)
                    sIDField = CHaStrHandle.StrTrim(oExgRec.Item(nField).Value);
                if (sIDField.Length < 0)
                    return returnValue;

                int nGISIDField;
                // The configured field name is resolved against the GIS table's definition; a
                // negative index means the source lacks that column and the method gives up.
                nGISIDField = pTable.GetDefinition().FindField(sIDField);
                if (nGISIDField < 0)
                    return returnValue;

                FieldType nfgidfieldType = pTable.GetDefinition().GetFields()[nGISIDField].FieldType;

                int nDataType;

                nField = oExgRec.FindField("DATATYPE", 1);
                nDataType = oExgRec.Item(nField).ToInt32;

                bool bFormatGUID = false;
                nField = oExgRec.FindField("FMTGUID", 1);
                if (nField > 0)
                    bFormatGUID = oExgRec.Item(nField).ToBool;


                // The target layer is looked up in the focus map by element type, so deletions
                // happen on that layer's feature class while pTable is only read.
                Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
                ArcGIS.Desktop.Mapping.FeatureLayer pLayer = (ArcGIS.Desktop.Mapping.FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, nDataType, "");
                ArcGIS.Core.Data.FeatureClass pMapFeatureClass = await CHaLayerSrv.GetFeatureClass(pLayer);

                int nTBType = 0;
                int nXDBType = -1;
                int nNetWorkType = 0;
                // Each element type picks three values: the source table number for CopyTableIDs,
                // an XDB type that selects the ID table, and a power-of-two network type for
                // Hx_DBClean. For example, DATATYPE 1 gives table 101, ID table 8 and network 2,
                // while any other value keeps 0, -1 and 0.
                switch (nDataType)
                {
                    case 0:         //Node
                        nTBType = 35;
                        nXDBType = 0;
                        nNetWorkType = 1;
                        break;
                    case 1:         //Pipe
                        nTBType = 101;
                        nXDBType = 1;
                        nNetWorkType = 2;
                        break;
                    case 2:         //Pump
                        nTBType = 85;
                        nXDBType = 2;
                        nNetWorkType = 4;
                        break;
                    case 3:         //Gate
                        nTBType = 74;
                        nXDBType = 3;
                        nNetWorkType = 8;
                        break;
                    case 4:        //Tank
                        nTBType = 106;
                        nXDBType = 4;
                        nNetWorkType = 16;
                        break;
                    case 5:         //System
                        nTBType = 63;
                        nXDBType = 5;
                        nNetWorkType = 32;
                        break;
                }


                // With an empty WHERE clause every row of pTable is scanned. The first row is
                // fetched before the loop so an empty source can be reported and abort with false.
                RowCursor Cursor = null;
                if (sWhere.Length > 0)
                {
                    Cursor = CHaMapSelection.SearchRows(pTable, sWhere, false, false);
                }
                else
                {
                    Cursor = pTable.Search(null, false);
                }
                Cursor.MoveNext();
                ArcGIS.Core.Data.Row crow = Cursor.Current;

                if (crow == null)
                {
                    CMsgSrv.SysMsg(Resources.STR_SOURCE_GIS_DATA_IS_EMPTY, CHaMsgInfo.MsgType.INCONSISTENT_DATA, CHaMsgInfo.MsgPlace.AES_GIS, MsgBoxStyle.Information, false, true, "");
                    return returnValue;
                }

                // System (XDB type 5) uses ID table 7 and every other type uses table 8. The
                // element table's IDs are copied into it before it is opened, and a failed copy
                // returns false.
                int nIDTable = nXDBType != 5 ? 8 : 7;
                if (!CHaXDBSrv.Instance.CopyTableIDs(CHaXDBSrv.Instance.GetTablePath(nTBType), CHaXDBSrv.Instance.GetTablePath(nIDTable), true, false, 0))
                    return returnValue;

                oCBTale = CHaXDBSrv.Instance.OpenTableEx(nIDTable, -999, -999);
                // An empty ID table leaves nothing to compare against, so it is reported and the
                // method ends with false.
                if (!oCBTale.RecTop(1))
                {
                    CMsgSrv.SysMsg(Resources.STR_GARSALOR_INFORMATION_TABLE_IS_EMPTY, CHaMsgInfo.MsgType.INCONSISTENT_DATA, CHaMsgInfo.MsgPlace.AES_GIS, MsgBoxStyle.Information, false, true, "");
                    return returnValue;
                }

                // Every ID still present in the GIS source is removed from the ID table, so
                // afterwards it holds only IDs the model has but the source lacks. Null IDs are
                // skipped because sElmID stays empty, and the row counter is passed to
                // ProcessElmID.
                int nCount = 0;
                while (crow != null)
                {
                    string sElmID = "";
                    if (!(Convert.IsDBNull(crow[nGISIDField])))
                    {
                        sElmID = Convert.ToString(crow[nGISIDField]);
                        sElmID = ProcessElmID(sElmID, bFormatGUID, bUpdateLog, sLogfile, oAPI, nCount);
                    }

                    if ((sElmID.Length > 0) && oCBTale.RecSeek(sElmID, 1))
                    {
                        oCBTale.DeleteRec(1);
                    }
                    nCount++;
                    Cursor.MoveNext();
                    crow = Cursor.Current;
                }
                if (Cursor != null)
                {
                    Cursor.Dispose();
                    Cursor = null;
                }
                // Pack runs after the deletes. If the table is then empty, no model element is
                // missing from the source and the method returns true without opening an edit.
                oCBTale.Pack();

                if (!oCBTale.RecTop(1))
                {
                    returnValue = true;
                    return returnValue;
                }

                // With both flags set the filter becomes "(MOTYPE<>2 or MOTYPE is null) and
                // MOTYPE=1"; with only bDomain it is "MOTYPE=1".
                string sFilter = "";
                if (bActive == true)
                {
                    sFilter = "MOTYPE<>" + 2 + " or MOTYPE is null";
                }
                if (bDomain == true)
                {
                    if (sFilter.Length > 0)
                    {
                        sFilter = "(" + sFilter + ") and MOTYPE=" + 1;
                    }
                    else
                    {
                        sFilter = "MOTYPE=" + 1;
                    }
                }

                bool bElementDeleted = false;
                var editOperation = new EditOperation();
                // Inside the edit, features passing the MOTYPE filter have field position 2 read
                // as the element ID. Those still in the ID table are invalidated, deleted and
                // logged. bElementDeleted is set here and read only after Execute returns.
                editOperation.Callback(context =>
                {
                    using (RowCursor cursor = CHaMapSelection.SearchRows(pMapFeatureClass, sFilter, false))
                    {
                        while (cursor.MoveNext())
                        {
                            using (var feature = (ArcGIS.Core.Data.Feature)cursor.Current)
                            {
                                string sElmID = Convert.ToString(feature[2]);

                                if ((sElmID.Length > 0) && oCBTale.RecSeek(sElmID, 1))
                                {
                                    context.Invalidate(feature);
                                    feature.Delete();
                                    bElementDeleted = true;
                                    oAPI.LogMsg("Deleted Record: " + sElmID, sLogfile);
                                }
                            }
                        }
                    }
                }, pMapFeatureClass);

                // Edits are saved to the project only when the operation succeeds. A failure
                // writes the error message to the console, and the method still returns true.
                if (!editOperation.Execute())
                    System.Console.WriteLine(editOperation.ErrorMessage);
                else
                    await Project.Current.SaveEditsAsync();

                // Nulling the reference after Reset keeps the finally block from resetting the
                // table a second time.
                if (oCBTale != null)
                {
                    oCBTale.Reset();
                }
                oCBTale = null;

                // Hx_DBClean receives the network type chosen by element type and runs only when
                // at least one feature was deleted.
                if (bElementDeleted == true)
                {
                    HxDll.Hx_DBClean(nNetWorkType);
                }

                returnValue = true;
            }
            catch (Exception e)
            {
                // Any exception is shown as a message with its full text and leaves the result
                // false; the finally block still resets the ID table.
                CMsgSrv.SysMsg(e.ToString(), CHaMsgInfo.MsgType.INCONSISTENT_DATA, CHaMsgInfo.MsgPlace.AES_GIS, MsgBoxStyle.Information, false, true, "");
            }
            finally
            {
                if (oCBTale != null)
                {
                    oCBTale.Reset();
                }
                oCBTale = null;
            }
            return returnValue;
        }

        /// <summary>
        /// 비동기 처리
        /// </summary>
        async private Task<bool> H2OMAP2GISDelete(String sID, bool bTable, ArcGIS.Core.Data.Table pTable, HnRecord oExgRec)
        {
            // The result is true once the scan finishes, or immediately when pTable has no rows.
            // TOPOTYPE 1, a missing ID column, an unopened model table or any exception leave it
            // false.
            bool returnValue = false;
            XDBTable oTable = null;
            try
            {
                returnValue = false;

                int nField;

                int nTopoType = 0;
                nField = oExgRec.FindField("TOPOTYPE", 1);
                if (nField > 0)
                    nTopoType = oExgRec.Item(nField).ToInt32;

                if (nTopoType == 1)
                    return returnValue;

                bool bFormatGUID = false;
                nField = oExgRec.FindField("FMTGUID", 1);
                if (nField > 0)
                    bFormatGUID = oExgRec.Item(nField).ToBool;

                string sIDField = "";
                nField = oExgRec.FindField("IDFIELD", 1);
                if (nField > 0)
                    sIDField = CHaStrHandle.StrTrim(oExgRec.Item(nField).Value);
                if (sIDField.Length < 0)
                    return returnValue;

                int nGISIDFld;
                nGISIDFld = pTable.GetDefinition().FindField(sIDField);
                if (nGISIDFld < 0)
                    return returnValue;

                nField = oExgRec.FindField("DATATYPE", 1);
                int nDataType = oExgRec.Item(nField).ToInt32;

                int nType = 0;
                // The model table is chosen through GetJoinTableInfo from the element type, and
                // its IDs are what the GIS rows are checked against.
                nType = CHaXDBSrv.Instance.GetJoinTableInfo(0 /* XDSMT_TABLE */, nDataType);

                oTable = CHaXDBSrv.Instance.OpenTableEx(nType, -999, -999);
                // This early exit resets the progress bar itself, because returning inside the try
                // skips the reset at the end of the method.
                if (oTable == null)
                {
                    CHaProgressBarSrv.Instance.ResetProBar();
                    return returnValue;
                }

                CHaWinAPI oAPI = new CHaWinAPI();
                int nRecCount = 0;
                String sWhere = "";

                // The optional FILTER setting limits which GIS rows are checked; an absent column
                // leaves it empty.
                nField = oExgRec.FindField("FILTER", 1);
                if (nField > 0)
                    sWhere = oExgRec.Item(nField).ToString();

                // The progress range uses the table's total row count from GetCount, not the
                // filtered count.
                nRecCount = (int)pTable.GetCount();
                int nCount = 0;

                if (nRecCount > 0)
                {
                    CHaProgressBarSrv.Instance.InitProBar(Resources.STR_DELETING_GIS_RECORDS_WHILE_ARE_NOT, 0, nRecCount, 0, 0, 100, null, 1);
                    var editOperation = new EditOperation();
                    // Each GIS row whose normalised ID is not found in the model table is deleted,
                    // so the GIS side keeps only rows the model still has. Passing false and an
                    // empty log path to ProcessElmID turns logging off.
                    editOperation.Callback(context =>
                    {
                        using (var Cursor = CHaMapSelection.SearchRows(pTable, sWhere, false, false))
                        {

                            Cursor.MoveNext();
                            ArcGIS.Core.Data.Row crow = Cursor.Current;
                            while (crow != null)
                            {

                                string sElmID = Convert.ToString(crow[nGISIDFld]);
                                sElmID = ProcessElmID(sElmID, bFormatGUID, false, "", oAPI, nCount);
                                if (!oTable.RecSeek(sElmID, 1))
                                {
                                    context.Invalidate(crow);
                                    crow.Delete();
                                }

                                nCount++;
                                CHaProgressBarSrv.Instance.StepProBar(nCount, false);
                                Cursor.MoveNext();
                                crow = Cursor.Current;
                            }
                        }
                    }, pTable);
                    // Execute runs the callback above, and SaveEditsAsync then commits the
                    // project's pending edits.
                    editOperation.Execute();
                    await Project.Current.SaveEditsAsync();
                }
                returnValue = true;
            }
            catch
            {

            }

            // This cleanup is reached after success or a swallowed exception, but not after the
            // early returns inside the try. Apart from the unopened-table case, those returns all
            // happen before the progress bar is started.
            if (oTable != null)
            {
                oTable.Reset();
            }
            oTable = null;

            CHaProgressBarSrv.Instance.ResetProBar();

            return returnValue;
        }

    }
}
