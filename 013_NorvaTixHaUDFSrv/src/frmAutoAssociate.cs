/*
 * Lets the user set up and run automatic linking of hydrant or valve point features to nearby
 * pipes. Init picks the mode and loads the shared UDF settings into the controls, and SaveData
 * writes the distance and domain option back to that same settings object before an association
 * run or a close. The association handler asks for confirmation, then AssignPipe buffers each
 * point by the search distance, picks a pipe among those the buffer intersects, and updates or
 * appends a row keyed on the point's ID in the UDF table. After a completed pass a connectivity
 * review runs, and in hydrant mode the linkage is then drawn.
 */
using System;
using System.Diagnostics;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;

namespace NorvaTix.HaUDFSrv
{
	internal partial class frmAutoAssociate : System.Windows.Forms.Form
	{

        /// <summary>
        /// Mode flag set by Init and read by InitControls, ReadData, SaveData, the association
        /// handler and F1 help to choose hydrant or valve layer, ID field, distance, UDF table,
        /// prompt and help topic.
        /// </summary>
        private bool m_bIsHydrant;
        /// <summary>
        /// Call this before showing the form; without it the form stays in valve mode with empty
        /// fields. It returns false if control setup fails or no UDF settings exist, and ReadData
        /// is skipped when InitControls fails.
        /// </summary>
        public bool Init(bool bIsHydrant)
        {
            m_bIsHydrant = bIsHydrant;

            bool functionReturnValue = false;
            functionReturnValue = InitControls();
            if (functionReturnValue == true)
            {
                functionReturnValue = ReadData();
            }
            return functionReturnValue;
        }

        private bool InitControls()
        {
            bool functionReturnValue = false;

            try
            {
                functionReturnValue = false;
                // The domain option is offered only when the facility domain service reports a
                // domain; the association handler also tests Enabled, so a checked but disabled
                // box is ignored.
                chkApplyDomain.Enabled = CHaFacilityDomainSrv.Instance.HasDomain();
                // Linkage drawing is only available for hydrants, matching the association
                // handler, which draws only in hydrant mode.
                cmdDraw.Enabled = m_bIsHydrant;
                Text = Properties.Resources.STR_AUTO_ASSOCIATE + (m_bIsHydrant ? Properties.Resources.STR_HYDRANTS : "Valves");

                functionReturnValue = true;
                return functionReturnValue;
            }
            catch { }

            // Reached only after an exception in the try block was swallowed; it reports the error
            // description and returns false.
            CMsgSrv.SysMsg(Microsoft.VisualBasic.Information.Err().Description, CHaMsgInfo.MsgType.MsgError, CHaMsgInfo.MsgPlace.MsgBox, 0);
            return functionReturnValue;
        }


        private bool ReadData()
        {
            bool functionReturnValue = false;
            functionReturnValue = false;
            // With no UDF settings the form has nothing to show, so Init returns false.
            CHaUDFInfo pInfo = mdlHaUDFSrv.GetUDFInfo();
            if (pInfo == null)
            {
                return functionReturnValue;
            }

            if (m_bIsHydrant == true)
            {
                txtDetails.Text = pInfo.m_sHydrantLayer;
                // The stored distance is shown with default double formatting; SaveData parses it
                // back with Str2Dbl.
                txtDistance.Text = pInfo.m_rHydrantSearchDistance.ToString();
            }
            else
            {
                txtDetails.Text = pInfo.m_sValveLayer;
                txtDistance.Text = pInfo.m_rValveSearchDistance.ToString();
            }

            // The domain flag is shared by both modes, so changing it in one mode also changes it
            // for the other.
            chkApplyDomain.CheckState = pInfo.m_bAssociateDomainPipe ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
            functionReturnValue = true;
            return functionReturnValue;
        }


        /// <summary>
        /// Writes only the search distance for the current mode and the domain flag; the layer
        /// shown in txtDetails is display only and is never saved.
        /// </summary>
        private bool SaveData()
        {
            bool functionReturnValue = false;
            functionReturnValue = false;
            CHaUDFInfo pInfo = mdlHaUDFSrv.GetUDFInfo();
            if (pInfo == null)
            {
                return functionReturnValue;
            }

            CHaStrHandle oStr = new CHaStrHandle();
            if (m_bIsHydrant == true)
            {
                pInfo.m_rHydrantSearchDistance = oStr.Str2Dbl(txtDistance.Text);
            }
            else
            {
                pInfo.m_rValveSearchDistance = oStr.Str2Dbl(txtDistance.Text);
            }
            // Stored from the check state alone; whether the box is enabled is applied later, when
            // AssignPipe is called.
            pInfo.m_bAssociateDomainPipe = (chkApplyDomain.CheckState == System.Windows.Forms.CheckState.Checked);

            functionReturnValue = true;
            return functionReturnValue;
        }

        /// <summary>
        /// Saves the controls first so the settings read below match what is on screen. The form is
        /// disabled for the whole run so it cannot be started twice, and every early return still
        /// passes through the finally block that re-enables it.
        /// </summary>
        public async void cmdAutoAssociate_Click(System.Object eventSender, EventArgs eventArgs)
        {
            if (SaveData() == false)
                return;

            try
            {
                Enabled = false;
                // Read again after SaveData so a distance just typed into the box is the one used.
                CHaUDFInfo pInfo = mdlHaUDFSrv.GetUDFInfo();
                if (pInfo == null)
                {
                    return;
                }

                string sLayer = "";
                string sIDFld = "";
                double rDist = 0;
                CHaUDFDBSrv.UDFTableInfo nTableInfo;

                if (m_bIsHydrant == true)
                {
                    sLayer = pInfo.m_sHydrantLayer;
                    sIDFld = pInfo.m_sHydrantIDFld;
                    rDist = pInfo.m_rHydrantSearchDistance;
                    nTableInfo = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr;
                }
                else
                {
                    sLayer = pInfo.m_sValveLayer;
                    sIDFld = pInfo.m_sValveIDFld;
                    rDist = pInfo.m_rValveSearchDistance;
                    nTableInfo = CHaUDFDBSrv.UDFTableInfo.TableInfoUDFValve;
                }

                // Without a configured layer or ID field the run stops silently; the finally block
                // still re-enables the form.
                if (sLayer.Length < 1 || sIDFld.Length < 1)
                {
                    return;
                }

                if (m_bIsHydrant == true)
                {
                    if (CHaEditingSrv.GetComfirmed(Properties.Resources.STR_ABOUT_TO_ASSOCIATE_HYDRANTS_WITH) == false)
                    {
                        return;
                    }
                }
                else if (CHaEditingSrv.GetComfirmed(Properties.Resources.STR_ABOUT_TO_ASSOCIATE_VALVES_WITH_PIPES) == false)
                {
                    return;
                }

                if (m_bIsHydrant == true)
                {
                    // The linkage is drawn only when AssignPipe returns true, which requires both
                    // the association pass and the connectivity review to succeed.
                    if (await AssignPipe(sLayer, "", sIDFld, rDist, nTableInfo, chkApplyDomain.CheckState == System.Windows.Forms.CheckState.Checked && chkApplyDomain.Enabled))
                    {
                        await mdlHaUDFSrv.DrawHydrantPipeLinkage();
                    }
                }
                else
                {
                    await AssignPipe(sLayer, "", sIDFld, rDist, nTableInfo, chkApplyDomain.CheckState == System.Windows.Forms.CheckState.Checked && chkApplyDomain.Enabled);
                }
            }
            finally
            {
                Enabled = true;
            }
        }

        /// <summary>
        /// Returns true only when the queued pass completes and ConnectivityReview then returns
        /// true; a missing map, layer, field or table, or an empty layer, returns false. Exceptions
        /// are reported and the current result is returned.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> AssignPipe(string sLayer, string sFilter, string sIDFld, double rDist, CHaUDFDBSrv.UDFTableInfo nTableInfo, bool bDomain)
        {
            ArcGIS.Core.Data.FeatureClass pFeatureClass;
            ArcGIS.Desktop.Mapping.Map pMap;
            bool returnValue = false;
            XDBTable oTable = null;
            ArcGIS.Desktop.Mapping.FeatureLayer pPipeFeatureLayer = null;
            ArcGIS.Core.Data.FeatureClass pPipeFeatureClass = null;
            // Declared outside the queued lambda so the finally block can dispose the cursor even
            // when the lambda returns early or throws.
            ArcGIS.Core.Data.RowCursor pFeatureCursor = null;

            try
            {
                returnValue = false;
                CHaMapSrv.Instance.AoApp.SetMouseCursor(2);
                pMap = CHaMapSrv.Instance.GetAoFocusMap();
                if (pMap == null)
                {
                    return returnValue;
                }
                // A negative index means the configured layer path is not in the focus map, which
                // gets a user warning rather than an error.
                var iMapIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayer, 1);
                if (iMapIndex < 0)
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_LAYER + sLayer + "'.", CHaMsgInfo.MsgType.MsgUserWarn, (CHaMsgInfo.MsgPlace)3);
                    return returnValue;
                }
                var pFeatureLayer =  (ArcGIS.Desktop.Mapping.FeatureLayer)pMap.Layers[iMapIndex];
                if (pFeatureLayer == null)
                {
                    return returnValue;
                }

                pFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);
                // A layer with no features ends the run with false and no message.
                if (await CHaLayerSrv.GetCount(pFeatureClass) < 1)
                {
                    return returnValue;
                }

                    // Feature reads and UDF table writes run inside QueuedTask.Run, the ArcGIS Pro
                    // worker thread that core data access requires. A false result from the lambda
                    // skips the connectivity review below.
                    returnValue = await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run<bool>(async () =>
                    {
                        pFeatureCursor = pFeatureClass.Search(null, false);
                        if (pFeatureCursor == null)
                        {
                            return false;
                        }

                        // The first feature is read here so the ID field index can be found, and
                        // it then serves as the first item of the loop below.
                        pFeatureCursor.MoveNext();
                        ArcGIS.Core.Data.Feature pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
                        if (pFeature == null)
                        {
                            return false;
                        }

                        int nIDFldIndex = 0;
                        // The index is looked up once on the first feature and reused for every
                        // feature of the same class.
                        nIDFldIndex = pFeature.FindField(sIDFld);
                        if (nIDFldIndex < 0)
                        {
                            CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_ID_FIELD + sIDFld + ".", CHaMsgInfo.MsgType.MsgError);
                            return false;
                        }

                        // In domain mode, pipes listed in the domain link table are first flagged
                        // by DomainPipeToSelection and the pipe class is taken from the current
                        // "Pipe" selection; otherwise the whole base pipe layer is searched.
                        if (bDomain == true)
                        {
                            DomainPipeToSelection();
                            pPipeFeatureClass = CHaMapSelection.GetSelectionFeatureClass("Pipe");
                        }
                        else
                        {
                            pPipeFeatureLayer = (ArcGIS.Desktop.Mapping.FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBasePipeElm);
                            if (pPipeFeatureLayer == null)
                            {
                                return false;
                            }
                            pPipeFeatureClass = pPipeFeatureLayer.GetFeatureClass();
                        }
                        if (pPipeFeatureClass == null)
                        {
                            return false;
                        }
                        if (pPipeFeatureClass.GetCount() < 1)
                        {
                            return false;
                        }

                        HnTableInfo pTableInfo = mdlHaUDFSrv.GetUDFTableInfo(nTableInfo);
                        if (pTableInfo == null)
                        {
                            return false;
                        }
                        oTable = mdlHaUDFSrv.OpenUDFTable(nTableInfo);
                        if (oTable == null)
                        {
                            return false;
                        }

                        // One default record, built from the table's blank record plus the table
                        // info defaults, is reused for every append; only the field at index 1 and
                        // PIPE_ID are overwritten per feature, so the other fields keep their
                        // defaults.
                        HnRecord oDefaultRec = new HnRecord();
                        if (oTable.BlankRecord(oDefaultRec) == false)
                        {
                            return false;
                        }
                        pTableInfo.FillDefaultValues(oDefaultRec);

                        int nPipeIDFld = oTable.FindField("PIPE_ID");
                        if (nPipeIDFld < 0)
                        {
                            CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_PIPE_ID_FIELD, CHaMsgInfo.MsgType.MsgError);
                            return false;
                        }

                        HnRecord oRec = new HnRecord();
                        ArcGIS.Core.Geometry.SpatialReference pSP = null;
                        // Geometries are projected to the map's spatial reference unless it is
                        // named "Unknown", in which case they stay in their own reference.
                        if (pMap.SpatialReference.Name != "Unknown")
                        {
                            pSP = pMap.SpatialReference;
                        }

                        string sID = "";
                        ArcGIS.Core.Geometry.Geometry pBufferGeo;
                        ArcGIS.Core.Data.RowCursor pSearchCursor;
                        ArcGIS.Core.Data.Feature pClosestFeature;
                        string sPipeID = "";
                        ArcGIS.Core.Geometry.Geometry pGeo;

                        // Features with a blank ID or no shape are skipped. The buffer limits
                        // candidates: with rDist 10, a pipe 12 units away is never intersected and
                        // so can never be picked, while among pipes within reach GetClosestFeature
                        // chooses against the point's own geometry.
                        while (pFeature != null)
                        {
                            sID = CHaStrHandle.StrTrim(pFeature[nIDFldIndex]);
                            if (sID.Length > 0)
                            {
                                pGeo = pFeature.GetShape();
                                if (pGeo != null)
                                {
                                    if (pSP != null)
                                    {
                                        pGeo = CHaGeometry.Project(pGeo, pSP);
                                    }
                                    pBufferGeo = await CHaCommonMapUtl.GetBuffer(pGeo, rDist); 
                                    if (pBufferGeo != null)
                                    {
                                        pSearchCursor = await CHaMapSelection.SpatialSearchFeaturesEx(pPipeFeatureClass, pBufferGeo, ArcGIS.Core.Data.SpatialRelationship.Intersects, false, "", false, 3);
                                        if (pSearchCursor != null)
                                        {
                                            pClosestFeature = CHaMapSelection.GetClosestFeature(pSearchCursor, pGeo);
                                            if (pClosestFeature != null)
                                            {
                                                sPipeID = CHaStrHandle.StrTrim(pClosestFeature[2]);
                                                // An existing row for this ID is recalled if it was
                                                // deleted and gets its PIPE_ID replaced; an ID with
                                                // no row gets a new row appended. When no pipe is
                                                // found the existing row is left unchanged.
                                                if (oTable.SeekRecord(sID, oRec))
                                                {
                                                    if (oTable.IsRecDeleted())
                                                    {
                                                        oTable.RecallRec();
                                                    }
                                                    oRec.Item(nPipeIDFld).Value = sPipeID;
                                                    oTable.UpdateRecord(oRec);
                                                }
                                                else
                                                {
                                                    oDefaultRec.Item(1).Value = sID;
                                                    oDefaultRec.Item(nPipeIDFld).Value = sPipeID; 
                                                    oTable.AppendRecord(oDefaultRec);
                                                }
                                            }
                                            // Disposed for each feature, including when no closest
                                            // pipe was picked, so cursors do not build up over the
                                            // loop.
                                            pSearchCursor.Dispose();
                                        }
                                    }
                                }
                            }

                            pFeatureCursor.MoveNext();
                            pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
                        }

                        // True means the pass reached the end of the features, not that any
                        // feature was linked.
                        return true;
                    });

                 // The table is closed before the review writes the same table, so the record last
                 // linked here is not written back over the review's values later.
                 if (oTable != null)
                 {
                     oTable.Reset();
                 }
                 oTable = null;
                 // The review runs only after a completed pass and its result becomes the method's
                 // result.
                 if(returnValue == true)
                {
                    returnValue = await mdlHaUDFSrv.ConnectivityReview(m_bIsHydrant);
                }

                CMsgSrv.SysMsg("Finish auto association process", CHaMsgInfo.MsgType.MsgError);
                return returnValue;
            }
            catch(Exception e)
            {
                CMsgSrv.SysMsg("Assign Pipes: " + e.ToString(), CHaMsgInfo.MsgType.MsgError);
            }
            finally
            {
                // The finally block covers exceptions and early returns, which skip the table
                // close above.
                if (pFeatureCursor != null)
                {
                    pFeatureCursor.Dispose();
                }
                if (oTable != null)
                {
                    oTable.Reset();
                }
                oTable = null;
            }
            return returnValue;
        }

        /// <summary>
        /// Called from inside the queued lambda in AssignPipe, so its feature edits run on the same
        /// worker thread. It walks every feature of the element-type 5 layer and, for each whose
        /// value at field index 2 is found in the domain link table, sets field index 4 to 1 and
        /// stores the feature.
        /// </summary>
        private void DomainPipeToSelection()
        {
            ArcGIS.Desktop.Mapping.Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap == null)
            {
                return;
            }

            var pFCursor = ((ArcGIS.Desktop.Mapping.FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap,
                5)).GetFeatureClass()
                .Search(null, false);
            pFCursor.MoveNext();   
            var pFeature = (ArcGIS.Core.Data.Feature)pFCursor.Current;
            // An empty layer returns before the link table is opened.
            if (pFeature == null)
            {
                pFCursor?.Dispose();
                return;
            }
            XDBTable oTable = null;
            // Opened only after at least one feature exists, and reset once the scan ends.
            oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDMLink, -999, -999);

            var sPipeID = "";
            while (pFeature != null)
            {
                sPipeID = CHaStrHandle.StrTrim(pFeature[2]);
                if (oTable.RecSeek(sPipeID, 1) == true)
                {
                    pFeature[4] = 1;
                    pFeature.Store();
                }
                pFCursor.MoveNext();
                pFeature = (ArcGIS.Core.Data.Feature)pFCursor.Current;
            }
            pFCursor?.Dispose();
            if(oTable != null)
            {
                oTable.Reset();
            }
            oTable = null;
        }

        /// <summary>
        /// Closes only when SaveData succeeds; with no UDF settings the form stays open. Escape
        /// runs this too, because the designer makes cmdClose the form's CancelButton.
        /// </summary>
        public void cmdClose_Click(System.Object eventSender, EventArgs eventArgs)
        {
            if (SaveData() == true)
            {
                Close();
            }
        }


        /// <summary>
        /// Sets the search distance from a radius picked on the map. The value is half the mean of the
        /// picked extent's width and height; for example, a 40 by 40 extent gives 20, which is the
        /// radius.
        /// </summary>
        public void cmdDistance_Click(System.Object eventSender, EventArgs eventArgs)
        {
            ArcGIS.Core.Geometry.Geometry pGeo;
            double rDist = 0;
            CHaWinAPI oAPI = new CHaWinAPI();

            try
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SPECIFY_THE_DISTANCE_BY, Obvebex.Common.CHaMsgInfo.MsgType.MsgError);
                // The pick works against this window's handle; if it throws, the catch re-enables
                // the window through that handle before reporting the error.
                pGeo = CHaMapSelection.GetHotSelectObject(Obvebex.Common.GlobalEnum.HotSelMode.RADIUS_HOT_SELECT, Handle);
                if (pGeo != null)
                {
                    if (pGeo.IsEmpty == false)
                    {
                        rDist = (pGeo.Extent.Width + pGeo.Extent.Height) / 4;        
                        // Only the text box changes here; the value reaches the settings when
                        // SaveData runs on close or on association.
                        txtDistance.Text = rDist.ToString();
                    }
                }
            }
            catch
            {
                oAPI.EnableAWindow(Handle, true);
                if (Microsoft.VisualBasic.Information.Err().Number != 0)
                {
                    CMsgSrv.SysMsg(Microsoft.VisualBasic.Information.Err().Description, CHaMsgInfo.MsgType.MsgError);
                }
            }

        }

        /// <summary>
        /// Redraws the linkage from the stored associations without running a new association; the
        /// button is enabled only in hydrant mode.
        /// </summary>
        public async void cmdDraw_Click(System.Object eventSender, EventArgs eventArgs)
        {
            await mdlHaUDFSrv.DrawHydrantPipeLinkage();
        }

        public void cmdSelectPipe_Click(System.Object eventSender, EventArgs eventArgs)
        {
            
        }

        /// <summary>
        /// The designer sets KeyPreview, so F1 reaches this handler whichever control has focus;
        /// help opens only when UDF settings exist, with a topic chosen by the mode.
        /// </summary>
        public void frmAutoAssociate_KeyUp(Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
        {
            System.Windows.Forms.Keys KeyCode = eventArgs.KeyCode;

            if (KeyCode == System.Windows.Forms.Keys.F1)
            {
                if (mdlHaUDFSrv.GetUDFInfo() == null)
                    return;

                if (m_bIsHydrant == true)
                {
                    HxDll.Hx_RunHelp(Handle, 15, 5001);
                }
                else
                {
                    HxDll.Hx_RunHelp(Handle, 15, 5002);
                }
            }

        }

        #region Construction and Destruction
        /// <summary>
        /// Construction
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public frmAutoAssociate()
        {
            // Builds the controls only; Init must still be called to set the mode and load the
            // settings.
            InitializeComponent();

        }
        #endregion

    }
}
