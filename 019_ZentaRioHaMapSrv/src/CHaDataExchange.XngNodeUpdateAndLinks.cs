/*
 * Replays change records from an exchange table onto the map's node and pipe feature layers, and
 * runs an import dialog that raises data-change notifications. Each change record holds an ID in
 * item 1 and a reason code in item 2. RelizeXngNodeUpdate deletes node features, or rewrites them
 * from the node table through UpdateNodeFromDBEx. RealizeXngLink opens the link, vertex and node
 * tables and routes pipe changes to RelizeXngLinkAddNew, RelizeXngLinkUpdate or both; these build
 * geometry and attributes through UpdateLinkFromDBEx. Each pass sets up the shared progress bar
 * singleton, steps it once per record, and resets it and the exchange table when it ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.Exceptions;
using ArcGIS.Core.Data.Gdb;
using ArcGIS.Core.Data.UtilityNetwork.Trace;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Core.Geoprocessing;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Editing.Attributes;
using ArcGIS.Desktop.Editing.Templates;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Dialogs.ItemPickers;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using static Obvebex.Common.GlobalEnum;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.Common;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using static ZentaRio.HaServices.CHaModelSrv;
using CHaSrvBase = Obvebex.HaSrvReg.CHaSrv;

namespace ZentaRio.HaMapSrv
{
    internal sealed partial class CHaDataExchange : CHaDataExchangeBase, IHaDataExchange
    {

        /// <summary>
        /// Walks every record of the exchange table and applies update, rename and delete reasons
        /// to the five node layers. The element tables are used only to find out which layer a
        /// surviving ID belongs to. Returns true only when the loop finishes without an exception.
        /// </summary>
        public async Task<bool> RelizeXngNodeUpdate(
              int nXngTable, XDBTable oTableNode, XDBTable oTableJunction, XDBTable oTableTank, XDBTable oTableRes, XDBTable oTablePump, XDBTable oTableValve)
        {

            bool returnValue = false;
            RowCursor pFeatureCursor = null;
            XDBTable oXngTable = null;
            HnRecord oRec = new HnRecord();
            string sID = "";
            try
            {

                // The -999 arguments are passed as they stand. If the table fails to open or
                // RecTop(1) finds no first record, control jumps to cleanup and the method returns
                // false.
                oXngTable = CHaXDBSrv.Instance.OpenTableEx(nXngTable, -999, -999);

                if (oXngTable is null || !oXngTable.RecTop(1))
                    goto FINALLY;



                // The X and Y field indexes are looked up once here and handed to
                // UpdateNodeFromDBEx for every record.
                int nFldX = oTableNode.FindField("X");
                int nFldY = oTableNode.FindField("Y");

                Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
                if (pMap is null)
                    goto FINALLY;


                // Slots 0 to 4 hold element types 0 to 4. The RecSeek chain further down maps
                // junction, tank, reservoir, pump and valve onto the same indexes, in that order.
                FeatureLayer[] pFeatureLayer = new FeatureLayer[5];
                FeatureClass[] pFeatureClass = new FeatureClass[5];

                Feature pFeature = null;
                int nLayerIndex = 0;

                for (int i = 0; i <= 4; i++)
                {
                    // The layer is cast and used directly. A missing layer, or one that is not a
                    // FeatureLayer, throws, and the catch below then ends the whole pass.
                    pFeatureLayer[i] = (FeatureLayer)ZentaRio.HaServices.CHaModelSrv.Instance.GetLayerByElmType(pMap, i, "");
                    pFeatureClass[i] = pFeatureLayer[i].GetFeatureClass();
                }

                // The record count sets the progress range. Every record steps the bar, including
                // skipped ones.
                int nTotal = oXngTable.RecCount();

                int nCount = 0;
                CHaProgressBarSrv.Instance.InitProBar(Properties.Resources.STR_UPDATING_NODES1, 0, nTotal, 0);


                XngReason nUpdateReason = XngReason.XnOpenItem;
                do
                {
                    // Records whose reason is not update, delete or rename are skipped but still
                    // advance the progress bar.
                    bool bFound = oXngTable.FetchRecord(oRec);
                    if (bFound)
                    {
                        nUpdateReason = (XngReason)oRec.Item(2).Value;
                        bFound = nUpdateReason is XngReason.XnUpdateItem or XngReason.XnDeleteItem or XngReason.XnRenameItem;
                    }

                    if (bFound)
                    {
                        // The ID is trimmed. A blank ID skips the record.
                        sID = (oRec.Item(1).Value).StrTrim();
                        bFound = sID.Length > 0;
                    }

                    if (bFound)
                    {
                        // For a delete, the ID may no longer be in any element table, so all five
                        // layers are searched by MOID and the first feature found wins.
                        if (nUpdateReason == XngReason.XnDeleteItem)
                        {
                            pFeature = null;
                            for (int i = 0; i <= 4; i++)
                            {
                                var qryFlt = new QueryFilter();
                                // Single quotes are doubled so the ID stays one SQL literal, e.g.
                                // A'1 becomes MOID='A''1'.
                                qryFlt.WhereClause = "MOID='" + sID.Replace("'", "''") + "'";
                                pFeatureClass[i] = await CHaLayerSrv.GetFeatureClass(pFeatureLayer[i]);
                                pFeatureCursor = pFeatureClass[i].Search(qryFlt, false);
                                if (pFeatureCursor != null)
                                {
                                    if (pFeatureCursor.MoveNext())
                                    {
                                        // The feature object is kept after its cursor is disposed,
                                        // so it can be deleted below.
                                        pFeature = (Feature)pFeatureCursor.Current;
                                        pFeatureCursor?.Dispose();
                                        pFeatureCursor = null;
                                        break;
                                    }

                                    pFeatureCursor.Dispose();
                                    pFeatureCursor = null;
                                }

                            }

                            bFound = pFeature != null;
                        }
                        else
                        {
                            // For update and rename, the layer is chosen by which element table
                            // holds the ID, checked in a fixed order. An ID found in both the
                            // junction and pump tables goes to index 0.
                            if (oTableJunction.RecSeek(sID, 1))
                                nLayerIndex = 0;
                            else if (oTableTank.RecSeek(sID, 1))
                                nLayerIndex = 1;
                            else if (oTableRes.RecSeek(sID, 1))
                                nLayerIndex = 2;
                            else if (oTablePump.RecSeek(sID, 1))
                                nLayerIndex = 3;
                            else if (oTableValve.RecSeek(sID, 1))
                                nLayerIndex = 4;
                            else
                                bFound = false;

                            if (bFound)
                            {
                                // Any cursor left from an earlier step is released before a new
                                // search is opened.
                                pFeatureCursor?.Dispose();
                                pFeatureCursor = null;

                                pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureLayer[nLayerIndex], "MOID='" + sID.Replace("'", "''") + "'");
                                bFound = pFeatureCursor != null;
                            }

                            if (bFound)
                            {
                                // Only the first feature matching the MOID is updated.
                                bFound = pFeatureCursor.MoveNext();
                                if (bFound)
                                    pFeature = (Feature)pFeatureCursor.Current;
                            }

                        }

                    }


                    if (bFound)
                    {
                        // On update, Store is called only when UpdateNodeFromDBEx found the node
                        // record and wrote to the feature.
                        if (nUpdateReason == XngReason.XnDeleteItem)
                            pFeature.Delete();
                        else if (UpdateNodeFromDBEx(sID, pFeature, oTableNode, nFldX, nFldY, true))
                            pFeature.Store();
                    }

                    // The cursor is released every iteration so cursors do not pile up over a long
                    // table.
                    pFeatureCursor?.Dispose();
                    pFeatureCursor = null;

                    nCount++;
                    CHaProgressBarSrv.Instance.StepProBar(nCount);
                } while (oXngTable.RecSkip());




                returnValue = true;
            }
            catch (Exception ex)
            {
                // Any exception ends the pass with a message. The method then returns false after
                // the cleanup below.
                CHaSrvBase.SysMsg("Update nodes: " + ex.ToString(), CHaMsgInfo.MsgType.Exception, CHaMsgInfo.MsgPlace.ApplicationModule, MsgBoxStyle.Information);
            }
        // The early gotos and the normal path both land here, so the progress bar and the exchange
        // table are reset in every case.
        FINALLY:;
            pFeatureCursor?.Dispose();


            CHaProgressBarSrv.Instance.ResetProBar();

            oXngTable?.Reset();
            return returnValue;
        }
        /// <summary>
        /// Copies one node's stored point and identity into either a RowBuffer (new row) or a
        /// Feature (existing row). The caller then stores that object. Returns false when the ID
        /// has no record in the node table or when an exception occurs.
        /// </summary>
        public bool UpdateNodeFromDBEx(string sID, object feat, XDBTable oTableNode, int nFldX, int nFldY, bool bUpdateShape = true)
        {
            bool returnValue = false;
            Obvebex.DataAccess.HnRecord oRec = null;
            Obvebex.DataAccess.HnField oField = null;
            ArcGIS.Core.Data.Feature feature = null;
            ArcGIS.Core.Data.RowBuffer featureBuffer = null;

            try
            {
                oRec = new HnRecord();
                oField = new HnField();

                returnValue = false;
                // Only the newest record for the ID is accepted. When none exists, the feature is
                // left unchanged and the caller skips Store.
                if (!oTableNode.SeekRecord(sID, oRec, Obvebex.DataAccess.DBConst.XDBRecAccept.XREC_ACCEPT_NEWEST))
                    return returnValue;



                if ((bUpdateShape))
                {
                    // .Result blocks until the point lookup completes. Item1 of the result is the
                    // geometry written into the shape field.
                    var xy = CHaMapDBUtl.Instance.GetDBPointEx(oRec, nFldX, nFldY).Result;

                    // Only a RowBuffer or a Feature is written. For any other object, nothing is
                    // set but the method still returns true.
                    if (feat is ArcGIS.Core.Data.RowBuffer)
                    {
                        featureBuffer = (ArcGIS.Core.Data.RowBuffer)(feat);
                        var shapeFieldName =  GetShapeField(featureBuffer)!.Name;

                        featureBuffer[shapeFieldName] = xy.Item1;
                    }
                    else if (feat is ArcGIS.Core.Data.Feature)
                    {
                        feature = (ArcGIS.Core.Data.Feature)(feat);
                        var shapeFieldName = feature.GetTable().GetDefinition().GetShapeField();
                        feature[shapeFieldName] = xy.Item1;
                    }

                }

                
                // featureBuffer and feature are assigned only inside the shape branch. With
                // bUpdateShape false, MOID and MOTYPE are not written, yet the method returns
                // true.
                if (featureBuffer != null)
                {
                    featureBuffer["MOID"] = sID;
                    featureBuffer["MOTYPE"] = GlobalConst.TYPE_ACTIVE(CHaBase.AppType);
                    // Reassigning the parameter does not reach the caller. The changes are visible
                    // only because the caller holds the same object.
                    feat = featureBuffer;
                }
                else if (feature != null)
                {
                    feature["MOID"] = sID;
                    feature["MOTYPE"] = GlobalConst.TYPE_ACTIVE(CHaBase.AppType);
                    feat = feature;
                }

                returnValue = true;
                oRec = null;
                return returnValue;

            }
            catch (Exception ex)
            {
                // Errors go only to the trace output here. The caller sees false and does not
                // store the feature.
                Trace.WriteLine(ex.ToString());
            }

            return returnValue;
        }
        /// <summary>
        /// Opens the link, vertex and node tables and routes a pipe change reason to the add pass,
        /// the update pass or both. It resets all three tables and the progress bar afterwards,
        /// including after an exception.
        /// </summary>
        public async Task<bool> RealizeXngLink(int nXngTable, XngReason nUpdateReason, bool bSnapeToNode)

        {

            bool returnValue = false;

            XDBTable oTableLink = null;
            XDBTable oTableVertex = null;
            XDBTable oTableNode = null;

            try
            {

                returnValue = false;

                // Each table is opened only when the previous one opened. A failure leaves the
                // later tables null when they are passed on.
                oTableLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
                if (oTableLink != null)
                    oTableVertex = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoVertex, -999, -999);

                if (oTableVertex != null)
                    oTableNode = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoNode, -999, -999);

                CHaProgressBarSrv.Instance.SetProBarMsg(Properties.Resources.STR_UPDATING_LINKS);
                // Reasons outside the listed cases leave the result false and run no pass.
                switch (nUpdateReason)
                {
                    // For OpenItem, new pipes are added first and then existing ones updated. The
                    // result is true whatever the two passes return.
                    case XngReason.XnOpenItem:
                        await RelizeXngLinkAddNew(nXngTable, oTableLink, oTableVertex, oTableNode);
                        await RelizeXngLinkUpdate(nXngTable, oTableLink, oTableVertex, oTableNode);
                        returnValue = true;
                        break;
                    case XngReason.XnAddNewItem:
                        returnValue = await RelizeXngLinkAddNew(nXngTable, oTableLink, oTableVertex, oTableNode);
                        break;
                    case XngReason.XnUpdateItem:
                    // Update, delete and rename share one pass, which branches on each record's
                    // own reason.
                    case XngReason.XnDeleteItem:
                    case XngReason.XnRenameItem:
                        returnValue = await RelizeXngLinkUpdate(nXngTable, oTableLink, oTableVertex, oTableNode);
                        break;
                }
            }
            catch (Exception ex)
            {
                CHaSrvBase.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.Exception, CHaMsgInfo.MsgPlace.ApplicationModule, MsgBoxStyle.ApplicationModal);
            }

            // The reset runs after the catch, so a failed pass still releases all three tables.
            oTableLink?.Reset();
            oTableVertex?.Reset();
            oTableNode?.Reset();

            CHaProgressBarSrv.Instance.ResetProBar();
            return returnValue;
        }

        /// <summary>
        /// Add new features to pipe layer
        /// </summary>
        public async Task<bool> RelizeXngLinkAddNew(int nXngTable, XDBTable oTableLink, XDBTable oTableVertex, XDBTable oTableNode)
        {
            // All the feature class work runs on the ArcGIS Pro worker thread through
            // QueuedTask.Run.
            return await QueuedTask.Run(async () =>
            {
                bool returnValue = false;

                XDBTable oXngTable = new XDBTable();
                HnRecord oRec = new HnRecord();
                string sID = "";
                FeatureClass pFeatureClass = null;


                returnValue = false;
                try
                {

                    // When the exchange table has no first record, or there is no focus map, the
                    // method skips to cleanup and returns false.
                    oXngTable = CHaXDBSrv.Instance.OpenTableEx(nXngTable, -999, -999);
                    if (oXngTable is null || !oXngTable.RecTop(1))
                        goto FINALLY;


                    Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
                    if (pMap is null)
                        goto FINALLY;

                    // Element type 5 is the layer that receives the new pipe features.
                    FeatureLayer dbPipeLayer = (FeatureLayer)ZentaRio.HaServices.CHaModelSrv.Instance.GetLayerByElmType(pMap, 5, "");
                    pFeatureClass = await CHaLayerSrv.GetFeatureClass(dbPipeLayer);


                    int nTotal = oXngTable.RecCount();
                    int nCount = 0;
                    CHaProgressBarSrv.Instance.InitProBar(Properties.Resources.STR_ADDING_NEW_PIPES, 0, nTotal, 0);


                    // IDs whose row failed to store are collected here. They get one more attempt
                    // after the spatial index is removed.
                    IList<string> failedIDList = new List<string>();
                    RowBuffer pFeatBuff = null;

                    do
                    {
                        bool bOk = oXngTable.FetchRecord(oRec);
                        // This pass accepts only AddNew records.
                        if (bOk)
                            bOk = (XngReason)oRec.Item(2).Value == XngReason.XnAddNewItem;

                        if (bOk)
                        {
                            sID = (oRec.Item(1).Value).StrTrim();
                            bOk = sID.Length > 0;
                        }

                        // A buffer is created for every record, including skipped ones. The
                        // finally block below disposes it each time.
                        pFeatBuff = pFeatureClass.CreateRowBuffer();

                        try
                        {
                            if (bOk)
                                bOk = await UpdateLinkFromDBEx(sID, pFeatBuff, oTableLink, oTableVertex, oTableNode, -1, -1, true, true);

                            if (bOk)
                            {
                                try
                                {
                                    // A failing CreateRow or Store does not stop the loop. The ID
                                    // is queued for the retry pass instead.
                                    pFeatureClass.CreateRow(pFeatBuff).Store();

                                }
                                catch (Exception)
                                {
                                    failedIDList.Add(sID);
                                }
                            }


                        }
                        finally
                        {
                            pFeatBuff?.Dispose();
                        }
                        nCount++;
                        CHaProgressBarSrv.Instance.StepProBar(nCount);

                    } while (oXngTable.RecSkip());


                    // The retry block runs whenever the class's total row count differs from the
                    // exchange record count. For example, an empty class with 10 AddNew records, 2
                    // of which failed, ends with 8 rows, so 8 != 10 and it runs. It also runs when
                    // the class already held rows, or when some records were not AddNew.
                    if (pFeatureClass.GetCount() != nTotal)
                    {
                        // Drawing stays paused while the spatial index is removed and rebuilt, and
                        // is resumed after AddSpatialIndex runs, also when an exception occurs in
                        // between.
                        MapView.Active.DrawingPaused = true;
                        try
                        {

                        // The feature class is fetched again before it is handed to the
                        // geoprocessing tools.
                        pFeatureClass = await CHaLayerSrv.GetFeatureClass(dbPipeLayer);


                        var parameters = Geoprocessing.MakeValueArray(pFeatureClass);
                        // The spatial index is removed before the retry. The progress callback
                        // ignores all events, and the token comes from a fresh source that is
                        // never cancelled.
                        await Geoprocessing.ExecuteToolAsync("management.RemoveSpatialIndex", parameters, null, new System.Threading.CancellationTokenSource().Token, (eventName, o) => { }, GPExecuteToolFlags.None);

                        // Each failed ID is rebuilt from the database into a new buffer. An
                        // exception here is not caught per row; it passes through the finally
                        // blocks to the outer catch.
                        foreach (var id in failedIDList)
                        {
                            pFeatBuff = pFeatureClass.CreateRowBuffer();
                            try
                            {
                                if (await UpdateLinkFromDBEx(id, pFeatBuff, oTableLink, oTableVertex, oTableNode, -1, -1, true, true))
                                {
                                    pFeatureClass.CreateRow(pFeatBuff).Store();
                                }
                            }
                            finally
                            {
                                pFeatBuff?.Dispose();
                            }

                        }

                        }
                        finally
                        {
                        // The spatial index is rebuilt after the retried rows, also when one of
                        // them fails.
                        var parameters2 = Geoprocessing.MakeValueArray(pFeatureClass);
                        try
                        {
                            // The spatial index is added back even when a retried row threw.
                            await Geoprocessing.ExecuteToolAsync("management.AddSpatialIndex", parameters2, null, new System.Threading.CancellationTokenSource().Token, (eventName, o) => { }, GPExecuteToolFlags.None);
                        }
                        finally
                        {
                            // The nested finally unpauses drawing even if AddSpatialIndex itself
                            // fails.
                            MapView.Active.DrawingPaused = false;
                        }
                        }

                    }

                    // Rows that still failed after the retry do not change the result: true means
                    // the loop and the retry block completed.
                    returnValue = true;




                }
                catch (Exception ex)
                {
                    // The message prefixes the resource text to the description held by the Visual
                    // Basic Err object.
                    CHaSrvBase.SysMsg(Properties.Resources.STR_ADD_NEW_PIPES + Information.Err().Description, CHaMsgInfo.MsgType.Exception, CHaMsgInfo.MsgPlace.ApplicationModule, MsgBoxStyle.Information);
                }

            FINALLY:;

                CHaProgressBarSrv.Instance.ResetProBar();
                // The feature class and exchange table are released here, whether control arrives
                // by goto, by normal completion or from the catch.
                pFeatureClass?.Dispose();
                oXngTable?.Reset();
                return returnValue;
            });
        }

        /// <summary>
        /// Update features in Pipe layer
        /// </summary>
        public async Task<bool> RelizeXngLinkUpdate(int nXngTable, XDBTable oTableLink, XDBTable oTableVertex, XDBTable oTableNode)
        {
            // Applies update, rename and delete records to the pipe layer only, matching features
            // by MOID. Returns true when the loop completes without an exception.
            bool returnValue = false;

            XDBTable oXngTable = new XDBTable();
            HnRecord oRec = new HnRecord();
            string sID = "";
            RowCursor pFeatureCursor = null;



            returnValue = false;

            try
            {

                oXngTable = CHaXDBSrv.Instance.OpenTableEx(nXngTable, -999, -999);
                if (oXngTable is null || !oXngTable.RecTop(1))
                    goto FINALLY;


                Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
                if (pMap is null)
                    goto FINALLY;

                ArcGIS.Core.Data.Feature pFeature = null;
                // The same element type 5 pipe layer used by the add pass is searched here.
                var dbPipeLayer = (FeatureLayer)ZentaRio.HaServices.CHaModelSrv.Instance.GetLayerByElmType(pMap, 5, "");
                var pFeatureClass = await CHaLayerSrv.GetFeatureClass(dbPipeLayer);




                int nTotal = oXngTable.RecCount();
                int nCount = 0;
                CHaProgressBarSrv.Instance.InitProBar(Properties.Resources.STR_UPDATING_PIPES, 0, nTotal, 0);


                XngReason nUpdateReason = XngReason.XnOpenItem;
                do
                {
                    bool bFound = oXngTable.FetchRecord(oRec);
                    if (bFound)
                    {
                        nUpdateReason = (XngReason)oRec.Item(2).Value;
                        // AddNew and other reasons are skipped by this pass; they only advance the
                        // progress bar.
                        bFound = nUpdateReason is XngReason.XnDeleteItem or XngReason.XnRenameItem or XngReason.XnUpdateItem;
                    }

                    if (bFound)
                    {
                        sID = (oRec.Item(1).Value).StrTrim();
                        bFound = sID.Length > 0;
                    }

                    if (bFound)
                    {
                        // The previous record's cursor is released before the next search is
                        // opened.
                        pFeatureCursor?.Dispose();
                        pFeatureCursor = null;


                        var qryFlt = new QueryFilter();
                        // Quotes in the ID are doubled so it stays a single SQL literal.
                        qryFlt.WhereClause = "MOID='" + sID.Replace("'", "''") + "'";
                        pFeatureCursor = pFeatureClass.Search(qryFlt, false);



                        // Only the first matching feature is used. bFound is true only when
                        // Current holds a feature.
                        pFeatureCursor.MoveNext();
                        pFeature = (Feature)pFeatureCursor.Current;
                        bFound = pFeature is not null;
                    }



                    // For delete, the feature is removed only when the search above found one.
                    if (nUpdateReason == XngReason.XnDeleteItem)
                    {
                        if (bFound)
                            pFeature.Delete();
                    }
                    else
                    {
                        if (bFound)
                            bFound = await UpdateLinkFromDBEx(sID, pFeature, oTableLink, oTableVertex, oTableNode, -1, -1, true, true);

                        if (bFound)
                        {
                            pFeature.Store();
                        }
                    }

                    nCount++;
                    CHaProgressBarSrv.Instance.StepProBar(nCount);

                } while (oXngTable.RecSkip());

                // The last cursor of the loop is released here. The cleanup below disposes it
                // again if an exception skipped this line.
                pFeatureCursor?.Dispose();
                pFeatureCursor = null;
                returnValue = true;
            }
            catch (Exception ex)
            {
                CHaSrvBase.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.Exception, CHaMsgInfo.MsgPlace.ApplicationModule, MsgBoxStyle.ApplicationModal);
            }


            FINALLY:;

            CHaProgressBarSrv.Instance.ResetProBar();
            pFeatureCursor?.Dispose();
            oXngTable?.Reset();

            // After cleanup, a non-zero Visual Basic Err number triggers a second message with its
            // description.
            if (Information.Err().Number != 0)
                CHaSrvBase.SysMsg("Update pipes: " + Information.Err().Description, CHaMsgInfo.MsgType.Exception, CHaMsgInfo.MsgPlace.ApplicationModule, MsgBoxStyle.Information);

            return returnValue;
        }


        /// <summary>
        /// 更新管线数据
        /// </summary>
        public async Task<bool> UpdateLinkFromDBEx(string sID, object feat, XDBTable oTableLink, XDBTable oTableVertex, XDBTable oTableNode, int nFldX, int nFldY, bool bUpdateShape, bool bSnapToNode)
        {
            // Builds one pipe's polyline and identity fields from the link, vertex and node tables
            // into a Feature or RowBuffer. It then keeps the vertex table's row count for the ID
            // in line with the built line. Returns true only when a feature or buffer was written.
            bool returnValue = false;

            Obvebex.DataAccess.HnRecord oRecLink = new HnRecord();
            ArcGIS.Core.Geometry.Polyline pLine = null;
            Obvebex.DataAccess.HnField oFld = new HnField();
            ArcGIS.Core.Data.Feature pFeat = null;
            ArcGIS.Core.Data.RowBuffer pFeatBuf = null;

            // The body runs through QueuedTask.Run and works on locals captured from the enclosing
            // method.
            return await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run<bool>(async () =>
            {


                try
                {
                    returnValue = false;

                    // Only the newest link record is accepted. A missing record returns false and
                    // the feature is left untouched.
                    if (!oTableLink.SeekRecord(sID, oRecLink, Obvebex.DataAccess.DBConst.XDBRecAccept.XREC_ACCEPT_NEWEST))
                        return returnValue;



                    if (bUpdateShape)
                    {

                        // The line is first built from the vertex rows, optionally snapped to
                        // nodes. A null result tuple ends the method with false.
                        var line = await CHaMapDBUtl.Instance.GetDBLine(sID, oTableVertex, nFldX, nFldY, bSnapToNode, oRecLink, oTableNode);
                        if (line == null)
                            return returnValue;
                        else
                            pLine = line.Item1;



                        // When the vertex rows give no line, it is built again from the link
                        // record and the node table alone.
                        if (pLine == null)
                            pLine = await CHaMapDBUtl.Instance.GetDBLine2(oRecLink, oTableNode);

                        if (pLine == null)
                            return returnValue;


                        // A Feature gets the line through SetShape, while a RowBuffer gets it
                        // through its shape field. Any other object receives nothing.
                        if (feat is ArcGIS.Core.Data.Feature)
                        {
                            pFeat = (ArcGIS.Core.Data.Feature)(feat);
                            pFeat.SetShape(pLine);
                        }

                        if (feat is ArcGIS.Core.Data.RowBuffer)
                        {
                            pFeatBuf = (ArcGIS.Core.Data.RowBuffer)(feat);
                            var shapeFieldName = GetShapeField(pFeatBuf)!.Name;
                            pFeatBuf[shapeFieldName] = pLine;
                        }

                    }


                    // The ID and active type are written by field position 2 and 3, not by name. A
                    // layer whose fields are in another order would receive them in other columns.
                    // Without a shape update neither object is set, so the method returns false.
                    if (pFeat != null)
                    {
                        pFeat[2] = sID;
                        pFeat[3] = GlobalConst.TYPE_ACTIVE(CHaBase.AppType);
                        feat = pFeat;
                        returnValue = true;
                    }

                    if (pFeatBuf != null)
                    {
                        pFeatBuf[2] = sID;
                        pFeatBuf[3] = GlobalConst.TYPE_ACTIVE(CHaBase.AppType);
                        feat = pFeatBuf;
                        returnValue = true;
                    }

                    // When the number of vertex rows for the ID differs from the line's point
                    // count, the vertex table is rewritten from the line. For example, 3 stored
                    // rows for a 4-point line triggers the rewrite.
                    if (returnValue)
                    {
                        HnRecSet oRecSet = new HnRecSet();
                        if (oTableVertex.SeekRecSet(sID, oRecSet, 1) != pLine.PointCount)
                        {
                            CHaMapDBUtlBase.Instance.UpdateSingleLinkVertex(sID, pLine, oTableVertex);
                        }

                    }

                }
                catch (Exception ex)
                {
                    // The error message includes the ID so the failing pipe can be found. The
                    // method still returns false in this case.
                    CHaSrvBase.SysMsg(ex.ToString() + " ID:" + sID, CHaMsgInfo.MsgType.Exception, CHaMsgInfo.MsgPlace.ApplicationModule, MsgBoxStyle.ApplicationModal);
                }

                // The link record is cleared before returning, whether or not an exception
                // occurred.
                oRecLink?.Reset();
                oRecLink = null;
                oFld = null;
                return returnValue;


            });
        }

        /// <summary>
        /// Opens an import dialog through HxDll with the given window handle. When the dialog
        /// reports success, change notifications are raised.
        /// </summary>
        public void ImportEPANET(nint hWnd)
        {

            try
            {
                // IsHxfBool turns the dialog's raw return value into a success flag.
                if ((HxDll.IsHxfBool(HxDll.Hx_RunDialog(hWnd, 302, 0, ""))))

                {
                    // Five change codes are raised in this fixed order, and only after a
                    // successful dialog.
                    mdlHaCallBack.OnDataChanged(29);
                    mdlHaCallBack.OnDataChanged(28);
                    mdlHaCallBack.OnDataChanged(24);
                    mdlHaCallBack.OnDataChanged(25);
                    mdlHaCallBack.OnDataChanged(23);
                }
            }
            catch (Exception ex)
            {
                // Errors show only the exception message, and no change notifications are sent.
                CHaBase.SysMsg(ex.Message, CHaMsgInfo.MsgType.Exception, CHaMsgInfo.MsgPlace.ApplicationModule, MsgBoxStyle.ApplicationModal);
            }
        }

    }
}
