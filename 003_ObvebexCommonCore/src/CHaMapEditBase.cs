/*
 * Edits a network model on an ArcGIS Pro map and keeps its attribute tables in step. Map changes
 * mostly go through EditOperation, often inside QueuedTask.Run, and are followed by
 * Project.Current.SaveEditsAsync and a layer display-cache clear. Table changes go through
 * CHaXDBSrv tables and CHaBase.SysCallSrv calls. Reshape and remove read
 * CHaMapBaseSrv.Instance.ActiveElement to decide which element to update or forget. Bulk deletes
 * set SuspendCallBack to true while Hx_DeleteSS runs and clear it again in a finally block.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.Exceptions;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Interfaces;
using Obvebex.Common.ProUI;
using Obvebex.Common.Core.Properties;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Geometry = ArcGIS.Core.Geometry;

namespace Obvebex.Common.Core
{
    public class CHaMapEditBase : CHaSrv
    {
        /// <summary>
        /// Shared slot returned by Instance; protected so derived classes can assign it.
        /// </summary>
        protected static CHaMapEditBase m_instance;

        public static CHaMapEditBase Instance
        {
            get { return m_instance; }
        }
        /// <summary>
        /// Inserts up to four records under the same ID in a fixed order: geo, info, hyd, act. A
        /// pair is skipped when its record or its table is null. Once any insert returns false,
        /// every later insert is skipped and false is returned. For example, if geo succeeds and
        /// info fails, hyd and act are never attempted.
        /// </summary>
        public bool AddDBElmEx(string sID, XDBTable oGeoTab, XDBTable oInfoTab, XDBTable oHydTab, XDBTable oActTab, HnRecord oGeoRec, HnRecord oInfoRec, HnRecord oHydRec, HnRecord oActRec, bool bFullNetwork)
        {
            // Starts true, so a call with no geo pair still attempts the later inserts, and a call
            // with no pairs at all returns true.
            bool flag2 = true;
            if ((oGeoRec != null) && (oGeoTab != null))
            {
                flag2 = CHaXDBSrv.Instance.InsertRecEx(sID, oGeoRec, oGeoTab);
            }
            if ((oInfoRec != null) && (oInfoTab != null))
            {
                if (flag2)
                {
                    flag2 = CHaXDBSrv.Instance.InsertRecEx(sID, oInfoRec, oInfoTab);
                }
            }
            if ((oHydRec != null) && (oHydTab != null))
            {
                if (flag2)
                {
                    flag2 = CHaXDBSrv.Instance.InsertRecEx(sID, oHydRec, oHydTab);
                }
            }
            if ((oActRec != null) && (oActTab != null))
            {
                // A full-network insert leaves out the action record without changing the result.
                if (flag2 && !bFullNetwork)
                {
                    flag2 = CHaXDBSrv.Instance.InsertRecEx(sID, oActRec, oActTab);
                }
            }
            return flag2;
        }
        /// <summary>
        /// Runs two prompted hot-select steps, first for the source junction and then for the
        /// destination junction. An empty ID at either step ends the command without merging. Each
        /// ID is wrapped in a one-entry HnStrList and passed to MergeNodeEx, after which the map is
        /// refreshed.
        /// </summary>
        public async Task MergeNode()
        {
            string sStartNodeID = "";
            string sEndNodeID = "";
            HnStrList oStartNode = new HnStrList();
            HnStrList oEndNode = new HnStrList();

            try
            {
                CMsgSrv.SysMsg(Resources.STR_Merge_Node_select_the_node_to_be, CHaMsgInfo.MsgType.VERBOSE, CHaMsgInfo.MsgPlace.MP_MSG_BOX,
                    MsgBoxStyle.Information, false, true, "");
                sStartNodeID = CHaMapSelection.GetHotSelectID(NetworkType.NetworkTypeJunction, IntPtr.Zero, true);
                // An empty ID from the first selection makes bRet false, which skips every later
                // step.
                bool bRet = sStartNodeID.Length > 0;
                if (bRet)
                {
                    CMsgSrv.SysMsg(Resources.STR_node + sStartNodeID + Resources.STR_selected, CHaMsgInfo.MsgType.VERBOSE,
                        CHaMsgInfo.MsgPlace.MP_MSG_BOX, MsgBoxStyle.Information, false, false, "");
                }
                if (bRet)
                {
                    CMsgSrv.SysMsg(Resources.STR_Merge_Node_select_the_destination, CHaMsgInfo.MsgType.VERBOSE, CHaMsgInfo.MsgPlace.MP_MSG_BOX,
                        MsgBoxStyle.Information, false, true, "");
                    sEndNodeID = CHaMapSelection.GetHotSelectID(NetworkType.NetworkTypeJunction, IntPtr.Zero, true);
                    bRet = sEndNodeID.Length > 0;
                }
                if (bRet)
                {
                    CMsgSrv.SysMsg(Resources.STR_node + sEndNodeID + Resources.STR_selected, CHaMsgInfo.MsgType.VERBOSE,
                        CHaMsgInfo.MsgPlace.MP_MSG_BOX, MsgBoxStyle.Information, false, false, "");
                }
                if (bRet)
                {
                    oStartNode.Add(sStartNodeID, "");
                    oEndNode.Add(sEndNodeID, "");
                    // The explicit cast needs this object to implement IHaMapEditNetwork.
                    // Otherwise it throws InvalidCastException, which the catch below logs, and no
                    // merge happens.
                    await ((IHaMapEditNetwork)this).MergeNodeEx(oStartNode, oEndNode, true, true);
                    await CHaCommonMapUtl.RefreshMapEx(false);
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.ToString());
            }
            // Reached on success, on an early stop and after any exception, because the catch
            // swallows everything. The lists and the map selection are always cleared.
            oStartNode.Reset();
            oEndNode.Reset();
            CHaMapSelection.ResetSelection(true);
        }
        /// <summary>
        /// Uses the application's active type as snType.
        /// </summary>
        public async Task<bool> AddGraphElm(string sID, Geometry.Geometry pGeometry, FeatureLayer pFeatureLayer)
        {
            return await AddGraphElm(sID, pGeometry, pFeatureLayer, GlobalConst.TYPE_ACTIVE(CHaBase.AppType));
        }
        public async Task<bool> AddGraphElm(string sID, Geometry.Geometry pGeometry, FeatureLayer pFeatureLayer, object snType)
        {
            bool returnValue = false;

            try
            {
                // The edit creates one feature whose attributes are SHAPE, MOID (the element ID)
                // and MOTYPE set to 0.
                EditOperation edit = new()
                {
                    Name = "Create Features"
                };
                Dictionary<string, object> attributes = new();
                // The Z-stripped geometry returned by TurnOffZValue is what gets stored, not the
                // caller's original geometry.
                pGeometry = CHaGeometry.TurnOffZValue(pGeometry);
                attributes.Add("SHAPE", pGeometry);
                attributes.Add("MOID", sID);
                attributes.Add("MOTYPE", 0);

                edit.Create(pFeatureLayer, attributes);

                // If Execute returns false, false is returned with nothing saved. An exception is
                // shown in an error message box and also yields false.
                if (edit.Execute())
                {
                    // SaveEditsAsync saves every pending edit in the project, not only this
                    // create.
                    await Project.Current.SaveEditsAsync();
                    // 캐시클리어
                    pFeatureLayer.ClearDisplayCache();
                    return true;
                }
                return returnValue;
            }
            catch (Exception exp)
            {
                CMsgSrv.SysMsg(Resources.STR_Unable_to_insert_element_Make_sure_the + exp.ToString() + ")", CHaMsgInfo.MsgType.ERROR,
                    CHaMsgInfo.MsgPlace.MP_MSG_BOX, MsgBoxStyle.Information, false, true, "");
            }
            return returnValue;
        }
        /// <summary>
        /// Reshapes the active element's link. The ID comes from the active element, and its ID
        /// type is converted with IDType2ElmType. The method returns silently when the line, the
        /// map or the active element is null, or when the ID is empty. UpdateSpd runs only when the
        /// reshape reports success.
        /// </summary>
        public async Task UpdateReshapeLink(FeatureClass pFeatureClass, Polyline? pLine, string sFromNode, string sToNode)
        {
            if (pLine == null)
            {
                return;
            }

            Map pMap = CHaMapBaseSrv.Instance.GetAoFocusMap();
            if (pMap == null)
            {
                return;
            }

            CHaActElm oActElm = CHaMapBaseSrv.Instance.ActiveElement;
            if (oActElm == null)
            {
                return;
            }

            string sID = oActElm.m_sID;
            if (sID.Length < 1)
            {
                return;
            }

            int nElmType = 0;
            nElmType = CHaBase.ModelSrv.IDType2ElmType(oActElm.m_nType);

            bool bRet = await UpdateReshapeLinkEx(pMap, nElmType, sID, pFeatureClass, pLine, sFromNode, sToNode);
            if (bRet)
            {
                CHaBase.MapSrv.UpdateSpd();
            }
        }
        /// <summary>
        /// Replaces the stored shape of the feature whose MOID is sID, then saves and clears the
        /// pipe layer's display cache. If either node ID is non-empty, it writes FROM and TO in the
        /// link table. For pipes with auto-length switched on, it writes the new length to the pipe
        /// hydraulic table. Finally it updates the link vertices. Any exception is traced and
        /// yields false.
        /// </summary>
        public async Task<bool> UpdateReshapeLinkEx(Map pMap, int nElmType, string sID, FeatureClass pFeatureClass, Polyline? pLine, string sFromNode = "", string sToNode = "")
        {
            RowCursor pFeatureCursor = null;
            XDBTable oTable = null;
            XDBTable oTableHyd = null;
            try
            {
                if (pLine == null)
                {
                    return false;
                }
                if (pMap == null)
                {
                    return false;
                }
                if (sID.Length < 1)
                {
                    return false;
                }

                EditOperation edit = new();

                edit.Callback((context) =>
                {
                    // Single quotes are doubled so the ID stays one SQL literal. For example, A'1
                    // becomes MOID = 'A''1'.
                    string sWhere = "MOID = '" + sID.Replace("'", "''") + "'";
                    using (RowCursor pFeatureCursor = pFeatureClass.Search(new QueryFilter() { WhereClause = sWhere }, false))
                    {
                        if (pFeatureCursor != null)
                        {
                            // Only the first matching feature is reshaped. If no feature matches,
                            // the edit changes nothing and the method carries on.
                            if (pFeatureCursor.MoveNext())
                            {
                                using (Feature pFeatureEdit = (Feature)pFeatureCursor.Current)
                                {
                                    // Invalidating both before and after the store makes the
                                    // display redraw both the old extent and the new one.
                                    context.Invalidate(pFeatureEdit);
                                    // This assigns the captured outer pLine. Because the callback
                                    // runs during Execute, the later length and vertex updates use
                                    // the Z-stripped line whenever a feature was found.
                                    pLine = (Polyline)CHaGeometry.TurnOffZValue(pLine);

                                    pFeatureEdit.SetShape(pLine);
                                    pFeatureEdit.Store();

                                    context.Invalidate(pFeatureEdit);
                                }
                            }
                        }
                    }
                }, pFeatureClass);

                // A failed execute is turned into an exception, so the catch below returns false
                // before anything is saved.
                if (!edit.Execute())
                    throw new Exception(edit.ErrorMessage);

                await Project.Current.SaveEditsAsync();

                int nLayerIndex = GlobalEnum.LayerIndex.LayerIndexPipe;
                // The pipe layer's cache is cleared whatever nElmType is.
                CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, nLayerIndex, "").ClearDisplayCache();

                // If either ID is non-empty, both are written. For example, sFromNode "N1" with
                // sToNode "" sets FROM to N1 and TO to an empty string.
                bool bUpdateNode = sFromNode.Length > 0 || sToNode.Length > 0;

                HnField pField = new HnField();
                HnField pField1 = new HnField();

                bool bRet = true;
                if (bUpdateNode)
                {
                    oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
                    if (oTable == null)
                    {
                        return false;
                    }

                    // A missing link record returns false even though the new shape is already
                    // saved, and it also skips the length and vertex updates.
                    if (!oTable.RecSeek(sID, (int)DBConst.XDBRecAccept.XDBRecAcceptNormal))
                    {
                        if (oTable != null)
                            oTable.Reset();
                        return false;
                    }

                    int nStartNodeIDIndex = oTable.FindField("FROM");
                    int nEndNodeIDIndex = oTable.FindField("TO");

                    // Both field indexes must be positive; otherwise no field is written and bRet
                    // stays false.
                    bRet = nStartNodeIDIndex > 0 && nEndNodeIDIndex > 0;

                    if (bRet)
                    {
                        bRet = oTable.FetchField(nStartNodeIDIndex, pField, false);
                    }
                    if (bRet)
                    {
                        pField.Value = sFromNode;
                        bRet = oTable.UpdateField(nStartNodeIDIndex, pField);
                    }

                    if (bRet)
                    {
                        bRet = oTable.FetchField(nEndNodeIDIndex, pField1, false);
                    }
                    if (bRet)
                    {
                        pField1.Value = sToNode;
                        bRet = oTable.UpdateField(nEndNodeIDIndex, pField1);
                    }
                }

                HnRecord oRecord = new HnRecord();

                string sUpdateString = "";

                // The length is written only for pipe elements, and only when the kSVAutoLength
                // system flag is set.
                if (nElmType == GlobalEnum.LayerIndex.LayerIndexPipe)
                {
                    bool bHyd = CHaBase.SysCallSrv.Hx_GetSysBool(GlobalEnum.EMSystemVarType.kSVAutoLength);
                    if (bHyd)
                    {
                        oTableHyd = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPipeHyd, -999, -999);
                        if (oTableHyd != null && oTableHyd.SeekRecord(sID, oRecord, DBConst.XDBRecAccept.XDBRecAcceptNormal, true))
                        {
                            int nLengthFieldIndex = oRecord.FindField("LENGTH", 1);
                            if (nLengthFieldIndex > 0)
                            {
                                // LENGTH gets the geometric length of pLine, which is already
                                // Z-stripped if the callback found the feature.
                                oRecord.Item(nLengthFieldIndex).Value = CHaGeometry.GetLineLen(pLine);
                                oTableHyd.UpdateRecord(oRecord, true, false, false);
                            }

                            // Builds a comma-separated ID list. With a single record it is just
                            // sID, and it stays empty if the record was not found.
                            if (sUpdateString != "")
                            {
                                sUpdateString += ",";
                            }
                            sUpdateString += sID;
                        }
                        if (oTableHyd != null)
                            oTableHyd.Reset();
                        oTableHyd = null;

                        if (bHyd)
                        {
                            // The sync targets the table found by the file name PIPEHYD.dbf. It
                            // runs even when sUpdateString is empty.
                            int nTableIndex = CHaBase.SysCallSrv.Hx_DBFindTableIndex("PIPEHYD.dbf", false);
                            CHaBase.SysCallSrv.Hx_DBSyncActive(nTableIndex, "LENGTH", sUpdateString, "", "");
                        }
                    }
                }

                // The link table is released before the vertex update. Setting it to null keeps
                // the finally block from resetting it a second time.
                if (oTable != null)
                    oTable.Reset();
                oTable = null;

                if (bRet)
                {
                    // The vertex update runs only if the node fields were written successfully or
                    // were not requested.
                    bRet = CHaMapDBUtlBase.Instance.UpdateSingleLinkVertex(sID, pLine, null);
                }

                if (bRet)
                {
                    if (bUpdateNode)
                    {
                        CHaBase.MapSrv.RefreshGeoData(nElmType, sFromNode, sToNode);
                    }
                }

                return bRet;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // The finally block resets any table still open after an early return or an
                // exception.
                if (pFeatureCursor != null) pFeatureCursor.Dispose();
                if (oTable != null)
                    oTable.Reset();
                if (oTableHyd != null)
                    oTableHyd.Reset();
            }

            return false;
        }
        /// <summary>
        /// Because this is async void, callers cannot await it, and exceptions after the first
        /// await are not seen by them. The element ID is read from field position 2 of the selected
        /// feature, not by name.
        /// </summary>
        public async void DeleteElm(bool bIsNode, Geometry.Geometry pSearchEnvelop)
        {
            int nType = NetworkType.NetworkTypeNode;
            if (!bIsNode)
                nType = NetworkType.NetworkTypeLink;
            Feature? pFeature = await CHaMapSelection.SelectElement(nType, pSearchEnvelop);
            if (pFeature == null)
                return;

            // The direct string cast needs the third field of the feature to hold a string ID.
            string sID = (string)pFeature[2];

            int nElmType = GlobalEnum.LayerIndex.LayerIndexJunction;
            if (!bIsNode)
                nElmType = GlobalEnum.LayerIndex.LayerIndexPipe;

            ((IHaMapEditNetwork)this).DeleteElementEx(nElmType, sID, true);
        }
        /// <summary>
        /// Clears the CB table, prompts the user, and runs a circle hot select over all network
        /// types. Only after confirmation does it delete the selected features on every network
        /// layer. The selection is reset whenever the hot select succeeded, even if the user
        /// declined.
        /// </summary>
        public void DeleteSelection()
        {
            CHaMapSelection.ZapCBTable();

            CMsgSrv.SysMsg(Resources.STR_Select_the_desired_elements_to_delete, CHaMsgInfo.MsgType.VERBOSE, CHaMsgInfo.MsgPlace.MP_MSG_BOX,
                            MsgBoxStyle.Information, false, true, "");

            bool bRet = CHaMapSelection.ExcuteHotSelect(IntPtr.Zero, NetworkType.NetworkTypeAll, GlobalEnum.HotSelMode.HotSelModeCircle, false);
            if (bRet)
            {
                if (CHaEditingSrv.GetComfirmed(Resources.STR_About_to_delete_selected_elements))
                {
                    Map pMap = CHaBase.MapSrv.GetAoFocusMap();
                    if (pMap != null)
                    {
                        DeleteElements(pMap, false);
                    }
                }
                CHaMapSelection.ResetSelection(true);
            }
        }
        protected void DeleteElements(Map pMap, bool bIsDomain)
        {
            try
            {
                // Runs once for every layer order value from LAYER_JUNCTION through LAYER_LINK.
                // Each pass waits for its QueuedTask.Run work, so Hx_DeleteSS below starts only
                // after the feature deletes have finished.
                for (int i = GlobalEnum.LayerIndex.LayerIndexJunction; i <= GlobalEnum.LayerIndex.LayerIndexPipe; i++)
                {
                    DeleteElmentsEx(pMap, bIsDomain, i);
                }

                string sCBTablePath = "";
                string sGeoTablePath = "";
                // A domain delete passes the domain's link and node table paths to Hx_DeleteSS; a
                // selection delete passes the link and node table paths instead.
                if (bIsDomain)
                {
                    sCBTablePath = CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoDMLink);
                    sGeoTablePath = CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoDMNode);
                }
                else
                {
                    sCBTablePath = CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoCBLink);
                    sGeoTablePath = CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoCBNode);
                }

                // The finally block below always sets the flag back to false, even if a layer pass
                // threw, and even if the flag was true before this call.
                CHaMapBaseSrv.Instance.SuspendCallBack = true;
                CHaBase.SysCallSrv.Hx_DeleteSS(sGeoTablePath, sCBTablePath, true, true, false);
            }
            finally
            {
                CHaMapBaseSrv.Instance.SuspendCallBack = false;
            }
        }
        // AddIn이라 FeatureLayer가 아닌 BasicFeatureLayer로 받아야 함
        private void DeleteElmentsEx(Map pMap, bool bIsDomain, int nElmType)
        {
            // AddIn이라서 BasicFeatureLayer로 타입캐스팅
            BasicFeatureLayer pFeatureLayer = (BasicFeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, nElmType);
            // The cast turns a null layer into null, which ends the pass. A layer of another type
            // makes the cast throw instead.
            if (pFeatureLayer == null) return;

            // The task is waited on, so this method returns after the features are deleted, and
            // an exception inside the lambda reaches the caller.
            QueuedTask.Run(async () =>
            {
                // Domain mode deletes every row in the feature class whose MOTYPE equals the
                // domain type, whatever is selected. Selection mode deletes only the selected
                // object IDs.
                if (bIsDomain)
                {
                    EditOperation editOperation = new ();
                    // The feature class is read through a FeatureLayer cast, so a
                    // BasicFeatureLayer of another kind throws here.
                    FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass((FeatureLayer)pFeatureLayer);
                    editOperation.Callback((context) =>
                    {
                        QueryFilter filter = new QueryFilter()
                        {
                            WhereClause = "MOTYPE=" + GlobalConst.TYPE_DOMAIN(CHaBase.AppType)
                        };

                        using (RowCursor cursor = pFeatureClass.Search(filter, false))
                        {
                            while (cursor.MoveNext())
                            {
                                using (Row feature = cursor.Current)
                                {
                                    context.Invalidate(feature);
                                    feature.Delete();
                                }
                            }
                        }
                    }, pFeatureClass);

                    // The deletes in the callback take effect on Execute and are then saved to the
                    // project.
                    editOperation.Execute();
                    await Project.Current.SaveEditsAsync();
                }
                else
                {
                    Selection pSelectionSet = pFeatureLayer.GetSelection();
                    // A layer with nothing selected is left untouched.
                    if(pSelectionSet.GetCount() < 1)
                    {
                        return;
                    }
                    List<long> OIDList = null;

                    OIDList = pSelectionSet.GetObjectIDs().ToList();

                    if (OIDList == null)
                    {
                        return;
                    }
                    DeleteElementInList(pFeatureLayer, OIDList);
                }
                return;
            }).Wait();

            return;
        }
        /// <summary>
        /// Consumes the cursor and returns the object ID of every row, in cursor order. A null
        /// cursor gives null, and an exhausted cursor gives an empty list.
        /// </summary>
        List<long> GetRowCursorObjectIDList(RowCursor pRowCursor)
        {
            if (pRowCursor == null)
            {
                return null;
            }

            List<long> oList = new List<long>();
            while (pRowCursor.MoveNext())
            {
                var feature = pRowCursor.Current as Feature;
                oList.Add(feature.GetObjectID());
            }

            return oList;
        }
        // AddIn이라서 BasicFeatureLayer로 타입캐스팅
        void DeleteElementInList(BasicFeatureLayer pFeatureLayer, List<long> pList)
        {
            // One operation deletes all listed object IDs. Format has no placeholder here, so the
            // name stays "Deleted elements". Execute must run on the MCT, which the QueuedTask
            // caller in DeleteElmentsEx provides.
            EditOperation edit = new()
            {
                Name = string.Format("Deleted elements", 0)
            };

            edit.Delete(pFeatureLayer, pList);
            edit.Execute();
        }
        /// <summary>
        /// Walks the cursor inside an edit callback. For each row with a non-empty ID in field
        /// position 2, it calls Hx_DeleteElm with the node or link type. With bDeleteDB false, the
        /// walk calls nothing. Execute failures and GeodatabaseException are stored in message, and
        /// other exceptions reach the awaiting caller.
        /// </summary>
        public async Task DeleteElementsInCursor(FeatureClass pFeatureClass, RowCursor pFeatureCursor, bool bIsNode = true, bool bDeleteDB = true)
        {
            string message = "";
            await QueuedTask.Run(() =>
            {
                EditOperation edit = new();

                edit.Callback((context) =>
                {
                    if (pFeatureCursor != null)
                    {
                        // Steps forward once before reading Current. The loop relies on Current
                        // becoming null once MoveNext finds no more rows.
                        pFeatureCursor.MoveNext();
                        Feature feature = (Feature)pFeatureCursor.Current;
                        while (feature != null)
                        {
                            // Convert.ToString turns null and DBNull into an empty string, so such
                            // rows fail the length check and are skipped.
                            string sID = Convert.ToString(feature[2]);
                            if (bDeleteDB && sID.Length > 0)
                            {
                                CHaBase.SysCallSrv.Hx_DeleteElm(bIsNode ? NetworkType.NetworkTypeNode : NetworkType.NetworkTypeLink, sID, false);
                            }

                            pFeatureCursor.MoveNext();
                            feature = (Feature)pFeatureCursor.Current;
                        }
                    }
                }, pFeatureClass);

                try
                {
                    if (!edit.Execute())
                        message = edit.ErrorMessage;
                }
                catch (GeodatabaseException e)
                {
                    message = e.Message;
                }
            });
        }
        /// <summary>
        /// Deletes all domain-typed features on every network layer, but only if a domain exists
        /// and the user confirms.
        /// </summary>
        public void DeleteDomain()
        {
            if (CHaFacilityDomainSrv.Instance.HasDomain())
            {
                if (CHaEditingSrv.GetComfirmed(Resources.STR_About_to_delete_elements_in_domain))
                {
                    Map pMap = CHaMapBaseSrv.Instance.GetAoFocusMap();
                    if (pMap != null)
                    {
                        DeleteElements(pMap, true);
                    }
                }
            }
        }
        /// <summary>
        /// Runs on the MCT and finds the feature by ID and node/link type. It deletes the row
        /// directly rather than through an EditOperation, saves, and clears the cache of the layer
        /// that matches the original feature class name and geometry type. If the removed element
        /// is the active element, its shape is cleared and its history entry is removed.
        /// </summary>
        public async Task<bool> ElmCmdRemove(bool bIsNode, string sID, bool bRefresh = true)
        {
            bool returnValue = false;
            try
            {
                returnValue = false;

                Map pMap = CHaBase.MapSrv.GetAoFocusMap();
                if (pMap == null)
                {
                    return returnValue;
                }

                await QueuedTask.Run(async () =>
                {
                    int nType = bIsNode ? NetworkType.NetworkTypeNode : NetworkType.NetworkTypeLink;
                    Feature pFeature;
                    try
                    {
                        pFeature = await CHaMapSelection.SelectElementByID(pMap, nType, sID, false, false);
                        if (pFeature != null)
                        {
                            pFeature.Delete();
                            await Project.Current.SaveEditsAsync();
                            FeatureClass fc = pFeature.GetTable();
                            fc = await CHaLayerSrv.GetOriginalFeatureClass(fc);
                            // A null layer makes the next line throw inside this inner try, so the
                            // error is only written to the console and the active-element cleanup
                            // still runs.
                            FeatureLayer lyrServer = await CHaModelBaseSrv.Instance.GetMapLayerByLayerName(pMap, fc.GetName(), false, bIsNode ? GeometryType.Point : GeometryType.Polyline) as FeatureLayer;
                            // 캐시클리어
                            lyrServer.ClearDisplayCache();
                        }
                    }
                    catch(Exception exp)
                    {
                        Console.WriteLine(exp.Message);
                    }

                    CHaActElm oActElm = CHaMapBaseSrv.Instance.ActiveElement;
                    // Both the ID and the node/link kind must match, so a link whose ID equals an
                    // active node's ID leaves the active element unchanged.
                    if (oActElm != null && sID == oActElm.m_sID && bIsNode == CHaBase.ModelSrv.IsNodeIDType(oActElm.m_nType))
                    {
                        oActElm.m_oShape = null;
                        CHaBase.MapSrv.UpdateSpd();
                        CHaBase.MapSrv.RemoveHistoryItem(bIsNode, sID);
                    }
                });

                return returnValue;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            return false;
        }
    }
}
