/*
 * Runs an interactive map pick that blocks its caller until a result is ready, then hands back the
 * picked geometry and, for some modes, an ID. ExcuteAction stores the target type, mode and
 * enforcement flag, sets the sketch shape and then spins a DoEvents loop while m_bSelectElement is
 * true. HitTest receives each sketched geometry and may clear that flag; ReturnBack and Cancel can
 * also clear it. The results are read afterwards through GetObject and GetID. HideAndExcuteAction
 * wraps the same loop: it hides the calling window, brings the main window forward, switches to
 * the select tool, and restores everything when the pick ends.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Events;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core.Events;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using Microsoft.VisualBasic;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Application = System.Windows.Application;
using Cursor = System.Windows.Input.Cursor;

namespace Obvebex.Common.Core
{
    public class CHaSrvHotSelect : CHaBase
    {
        private IHaApplication m_pApp;
        private MapView m_pHost;
        /// <summary>
        /// Element type code passed straight to the CHaMapSelection calls for the Single, Multi and
        /// Circle modes.
        /// </summary>
        private int m_nTargetElm;
        /// <summary>
        /// When true, a pick that finds nothing keeps the loop running so the user can try again.
        /// ReturnBack also refuses to end the pick until one has succeeded.
        /// </summary>
        private bool m_bEnforced;
        /// <summary>
        /// The flag the ExcuteAction loop waits on. Setting it to false is the only way the
        /// blocking wait ends.
        /// </summary>
        private bool m_bSelectElement;
        /// <summary>
        /// Reset to false at the start of each pick and returned by ExcuteAction. The Succeeded
        /// setter lets outside code mark the pick as done.
        /// </summary>
        private bool m_bSucceeded;
        private GlobalEnum.HotSelMode m_nSelMode;
        private int m_nActiveMousePointer;
        /// <summary>
        /// The geometry result of the last pick: the sketch itself, or the shape of the feature
        /// that was found.
        /// </summary>
        private Geometry m_oReturnObj;
        /// <summary>
        /// Taken from field index 2 in Single mode, or from the m_sBackLayerIDField column in
        /// BackSingle mode. Reset does not clear it, so an earlier ID can remain.
        /// </summary>
        private string m_sReturnID;
        private string m_sSideCmd;
        /// <summary>
        /// A negative value makes the back-layer searches use the application's selected layer
        /// instead of a layer index in the focus map.
        /// </summary>
        private int m_nBackLayerIndex;
        private string m_sBackLayerIDField = "";
        public int m_nReturnType;

        private void TerminateClass()
        {
            Reset();
        }

        /// <summary>
        /// Clears the held references and the side command when the object is finalized. It does
        /// this through Reset.
        /// </summary>
        ~CHaSrvHotSelect()
        {
            TerminateClass();
        }

        public int ActiveMousePointer
        {
            get { return m_nActiveMousePointer; }
        }

        public int BackLayerIndex
        {
            set { this.m_nBackLayerIndex = value; }
        }

        public string BackLayerIDField
        {
            set { this.m_sBackLayerIDField = value; }
        }

        public string SideCommand
        {
            get { return m_sSideCmd; }
            set { m_sSideCmd = value; }
        }

        public int TargetElm
        {
            get { return this.m_nTargetElm; }
        }

        public GlobalEnum.HotSelMode SelMode
        {
            get { return this.m_nSelMode; }
        }

        /// <summary>
        /// Write-only. Setting it to true before or during a pick makes ExcuteAction return true
        /// and satisfies ReturnBack's enforced check.
        /// </summary>
        public bool Succeeded
        {
            set { this.m_bSucceeded = value; }
        }

        #region SelectTopGroup

        /// <summary>
        /// True while the ExcuteAction loop is waiting for a pick.
        /// </summary>
        public bool IsActive()
        {
            return m_bSelectElement;
        }

        /// <summary>
        /// hWnd is the calling window. When it is non-zero, that window is disabled and hidden for
        /// the pick, then restored, enabled and focused afterwards. When it is zero, only the tool
        /// switch and the pick take place.
        /// </summary>
        public bool HideAndExcuteAction(IntPtr hWnd, int nTargetType, GlobalEnum.HotSelMode nSelMode, bool bEnforced)
        {
            // The active tool is remembered so it can be put back after the pick. This happens
            // only when it was non-empty.
            string sOldTool = FrameworkApplication.CurrentTool;
            FrameworkApplication.SetCurrentToolAsync(ModuleEngine.HaGUI_ModuleName + "_HaGUI_ToolsEdit_SelectElement");

            bool bIsEnabled = false;
            CHaWinAPI oWinApi = new CHaWinAPI();
            IntPtr hHWnd = IntPtr.Zero;
            IntPtr thisHWnd = IntPtr.Zero;
            // When a window titled "GarsaLor" is open, the main window's handle is the one
            // brought to front and made topmost during the pick.
            foreach (Window w in Application.Current.Windows)
            {
                if (w.Title == "GarsaLor")
                {
                    hHWnd = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;
                    break;
                }
            }
            // thisHWnd is always the main window. hHWnd is set to that same handle only when the
            // named window is open.
            thisHWnd = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;


            // The main window may be disabled while the calling dialog is modal. Its enabled state
            // is saved and it is forced on, so the user can sketch on the map while the dialog is
            // hidden.
            if (hWnd != IntPtr.Zero)
            {
                CHaWinAPI.EnableWindow(hWnd, false);
                CHaWinAPI.ShowWindow(hWnd, CHaWinAPI.SW_HIDE);
                bIsEnabled = CHaWinAPI.IsWindowEnabled(thisHWnd);
                CHaWinAPI.EnableWindow(thisHWnd, true);
                if (hHWnd != IntPtr.Zero)
                {
                    CHaWinAPI.SetActiveWindow(hHWnd);
                    oWinApi.SetTopMostWindow(hHWnd, true);
                }
                else
                {
                    CHaWinAPI.SetActiveWindow(thisHWnd);
                    oWinApi.SetTopMostWindow(thisHWnd, true);
                }
            }

            // Blocks here until the pick ends. The window changes below undo the ones above in
            // reverse order.
            bool bReturn = ExcuteAction(nTargetType, nSelMode, bEnforced);
            if (hWnd != IntPtr.Zero)
            {
                if (hHWnd != IntPtr.Zero)
                {
                    oWinApi.SetTopMostWindow(hHWnd, false);
                }
                else
                {
                    oWinApi.SetTopMostWindow(thisHWnd, false);
                }

                // Disables the main window again only if it was disabled before the pick, so its
                // enabled state comes back to what it was.
                if (!bIsEnabled)
                {
                    CHaWinAPI.EnableWindow(thisHWnd, false);
                }
                CHaWinAPI.ShowWindow(hWnd, CHaWinAPI.SW_RESTORE);
                CHaWinAPI.EnableWindow(hWnd, true);
                CHaWinAPI.SetFocusA(hWnd);
            }
            if (!String.IsNullOrEmpty(sOldTool))
            {
                FrameworkApplication.SetCurrentToolAsync(sOldTool);
            }
            return bReturn;
        }

        /// <summary>
        /// Returns true only when a pick set m_bSucceeded. Any exception outside the loop is
        /// swallowed and the method returns false.
        /// </summary>
        public bool ExcuteAction(int nTargetType, GlobalEnum.HotSelMode nSelMode, bool bEnforced)
        {
            bool bReturn = false;
            try
            {
                bReturn = false;
                m_nTargetElm = nTargetType;
                m_nSelMode = nSelMode;
                m_bEnforced = bEnforced;
                // These fields must be set before the loop starts, because HitTest reads the mode,
                // target and enforcement flag from them while the loop runs.
                m_bSelectElement = true;
                m_bSucceeded = false;
                System.Windows.Forms.Application.DoEvents();
                // Sets the sketch shape for this mode before waiting, so the first sketch already
                // has the right geometry type.
                SetSelectSketchSettings();
                try
                {
                    // DoEvents pumps the message queue on this thread. Map events, HitTest calls
                    // and their awaited continuations can therefore run and clear m_bSelectElement
                    // while this method has not returned yet.
                    while (m_bSelectElement)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        // If the user switches to another tool mid-pick, Cancel ends the loop with
                        // failure. Otherwise the loop would wait for good.
                        if(!MapSrv.AoApp.IsSelectTool())
                        {
                            Cancel();
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                // This line is reached after the loop ends normally or after an exception inside
                // it, which is only written to the console.
                bReturn = m_bSucceeded;
            }
            catch
            {
            }
            return bReturn;
        }

        /// <summary>
        /// Turns m_nSelMode into a sketch geometry type. The output mode is Screen and the cursor
        /// is an arrow. Pan mode leaves the sketch settings as they are.
        /// </summary>
        private void SetSelectSketchSettings()
        {
            try
            {
                ArcGIS.Desktop.Mapping.SketchGeometryType nGeoType = ArcGIS.Desktop.Mapping.SketchGeometryType.Rectangle;
                ArcGIS.Desktop.Mapping.SketchOutputMode nOutputMode = ArcGIS.Desktop.Mapping.SketchOutputMode.Screen;
                System.Windows.Input.Cursor nCursor = System.Windows.Input.Cursors.Arrow;
                if (m_nSelMode != GlobalEnum.HotSelMode.HotSelModePan)
                {
                    if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModeCircle)
                    {
                        nGeoType = ArcGIS.Desktop.Mapping.SketchGeometryType.Circle;
                    }
                    else if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModeLine)
                    {
                        nGeoType = ArcGIS.Desktop.Mapping.SketchGeometryType.Line;
                    }
                    else if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModePoint)
                    {
                        nGeoType = ArcGIS.Desktop.Mapping.SketchGeometryType.Point;
                    }
                    else if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModePolygon)
                    {
                        nGeoType = ArcGIS.Desktop.Mapping.SketchGeometryType.Polygon;
                    }
                    else if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModeMulti || m_nSelMode == GlobalEnum.HotSelMode.HotSelModeBackMulti)
                    {
                        // Multi and BackMulti follow the shared SelectShape setting. A value of 0
                        // gives a rectangle and any other value gives a circle.
                        if(CHaMapBaseSrv.Instance.SelectShape == 0)
                            nGeoType = ArcGIS.Desktop.Mapping.SketchGeometryType.Rectangle;
                        else
                            nGeoType = ArcGIS.Desktop.Mapping.SketchGeometryType.Circle;
                    }
                    else
                    {
                        // Any other mode, such as Single, BackLayer or RectOrPoint, sketches a
                        // rectangle.
                        nGeoType = ArcGIS.Desktop.Mapping.SketchGeometryType.Rectangle;
                    }
                    MapSrv.AoApp.ChangeSelectStetchSettings(nGeoType,nOutputMode,nCursor, "NorvaTix_HaGUI_MenuSelection");
                }
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg("HitTest: " + e.ToString(), CHaMsgInfo.MsgType.mtQuestion, CHaMsgInfo.MsgPlace.mpSystem, MsgBoxStyle.Information, false, true, "");
            }            
        }

        /// <summary>
        /// Because this method is async void, no caller can await it. Every result is passed back
        /// through the fields, and any failure is shown as a system message by the catch at the
        /// end. When a branch clears m_bSelectElement, the ExcuteAction loop ends, but only after
        /// the awaited selection calls in that branch have finished.
        /// </summary>
        public async void HitTest(Geometry pGeometry, int Shift)
        {
            try
            {
                Feature pFeature = null;
                // Single picks one element of the target type. The ID is the value at field index
                // 2. If it finds nothing and enforcement is on, the loop keeps running.
                if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModeSingle)
                {
                    pFeature = await CHaMapSelection.SelectElement(m_nTargetElm, pGeometry, true, false);
                    if (pFeature != null)
                    {
                        m_bSucceeded = true;
                        m_sReturnID = Convert.ToString(pFeature[2]);
                        m_oReturnObj = pFeature.GetShape();
                    }
                    if (m_bSucceeded || !m_bEnforced)
                    {
                        m_bSelectElement = false;
                        return;
                    }
                }
                else if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModeMulti)
                {
                    // An empty or missing sketch falls back to the current location. Multi sets
                    // success but never clears m_bSelectElement, so the pick stays open until
                    // ReturnBack or Cancel.
                    if (pGeometry == null || pGeometry.IsEmpty)
                    {
                        pGeometry = m_pApp.CurrentLocation;
                    }
                    if (await CHaMapSelection.ExcuteHotSelection(m_nTargetElm, pGeometry))
                    {
                        m_bSucceeded = true;
                        return;
                    }
                }
                else if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModeVector)
                {
                    // Vector, Point, RectOrPoint, Circle, Polygon and Line all store the sketch
                    // and set success right away. Their end-of-pick check is therefore always
                    // true, and each of them ends the loop on the first sketch.
                    m_oReturnObj = pGeometry;
                    m_bSucceeded = true;
                    if (m_bSucceeded || !m_bEnforced)
                    {
                        m_bSelectElement = false;
                        return;
                    }
                }
                else if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModePoint)
                {
                    m_oReturnObj = pGeometry;
                    m_bSucceeded = true;
                    if (m_bSucceeded || !m_bEnforced)
                    {
                        m_bSelectElement = false;
                        return;
                    }
                }
                else if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModeRectOrPoint)
                {
                    // RectOrPoint turns an empty sketch, such as a simple click, into the current
                    // location.
                    if (pGeometry.IsEmpty)
                    {
                        pGeometry = m_pApp.CurrentLocation;
                    }
                    m_oReturnObj = pGeometry;
                    m_bSucceeded = true;
                    if (m_bSucceeded || !m_bEnforced)
                    {
                        m_bSelectElement = false;
                        return;
                    }
                }
                else if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModeCircle)
                {
                    m_oReturnObj = pGeometry;
                    m_bSucceeded = true;
                    // A pick of elements selects those in the circle and lists them in the CB tables.
                    await CHaMapSelection.ExcuteHotSelection(m_nTargetElm, pGeometry);
                    if (m_bSucceeded || !m_bEnforced)
                    {
                        m_bSelectElement = false;
                        return;
                    }
                }
                else if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModePolygon)
                {
                    m_oReturnObj = pGeometry;
                    m_bSucceeded = true;
                    if (m_bSucceeded || !m_bEnforced)
                    {
                        m_bSelectElement = false;
                        return;
                    }
                }
                else if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModeLine)
                {
                    m_oReturnObj = pGeometry;
                    m_bSucceeded = true;
                    if (m_bSucceeded || !m_bEnforced)
                    {
                        m_bSelectElement = false;
                        return;
                    }
                }
                else if (m_nSelMode != GlobalEnum.HotSelMode.HotSelModePan)
                {
                    // The back-layer modes select from m_nBackLayerIndex with a search tolerance
                    // of 3. Pan mode skips all of them, so a pan sketch does nothing.
                    if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModeBackMulti)
                    {
                        // BackMulti passes Undefined, so the filter below chooses Contains or
                        // Intersects from the window-select setting. It never clears
                        // m_bSelectElement, so more sketches can be added until ReturnBack or
                        // Cancel.
                        if (await SelectFeaturesFromBackLayer(null, this.m_nBackLayerIndex, pGeometry, SpatialRelationship.Undefined, "", false, false, 3))
                        {
                            m_oReturnObj = pGeometry;
                            m_bSucceeded = true;
                            return;
                        }
                    }
                    else if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModeBackLayer)
                    {
                        // SelectFeaturesFromBackLayer returns true whenever it finds a map and a
                        // layer. Success here therefore means the selection ran, not that it
                        // matched any features.
                        if (await SelectFeaturesFromBackLayer(null, this.m_nBackLayerIndex, pGeometry, SpatialRelationship.Intersects, "", true, false, 3))
                        {
                            m_oReturnObj = pGeometry;
                            m_bSucceeded = true;
                        }
                        if (m_bSucceeded || !m_bEnforced)
                        {
                            m_bSelectElement = false;
                            return;
                        }
                    }
                    else if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModeBackSingle)
                    {
                        // BackSingle takes the first feature that intersects the sketch and
                        // flashes it. The ID is read only when m_sBackLayerIDField is set and that
                        // field exists on the feature.
                        pFeature = await SelectSingleFeatureFromBackLayer(null, this.m_nBackLayerIndex, pGeometry, SpatialRelationship.Intersects, "", true);
                        if (pFeature != null)
                        {
                            m_bSucceeded = true;
                            m_oReturnObj = pFeature.GetShape();
                            if (m_sBackLayerIDField.Length > 0)
                            {
                                int nFind = await CHaLayerSrv.FindField(pFeature, m_sBackLayerIDField);
                                if (nFind >= 0)
                                {
                                    m_sReturnID = Convert.ToString(pFeature[nFind]);
                                }
                            }
                        }
                        if (m_bSucceeded || !m_bEnforced)
                        {
                            m_bSelectElement = false;
                            return;
                        }
                    }
                    else if (m_nSelMode == GlobalEnum.HotSelMode.HotSelModeSDResultPoint || m_nSelMode == GlobalEnum.HotSelMode.HotSelModeUDFSingle || m_nSelMode == GlobalEnum.HotSelMode.HotSelModeUDFMulti)
                    {
                        // This branch does not look up a feature, so pFeature is still null. The
                        // loop ends only if enforcement is off or success was already set through
                        // Succeeded.
                        if (pFeature != null)
                        {
                            m_bSucceeded = true;
                            m_sReturnID = (string)(pFeature[3]);
                            m_oReturnObj = pFeature.GetShape();
                        }
                        if (m_bSucceeded || !m_bEnforced)
                        {
                            m_bSelectElement = false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg("HitTest: " + e.ToString(), CHaMsgInfo.MsgType.mtQuestion, CHaMsgInfo.MsgPlace.mpSystem, MsgBoxStyle.Information, false, true, "");
            }
        }

        /// <summary>
        /// Selects features of a background layer that match the geometry. A negative index uses
        /// the application's selected layer. Returns false only when no map or layer is found;
        /// true does not mean anything was selected.
        /// </summary>
        private async Task<bool> SelectFeaturesFromBackLayer(Map pMap, int nBackLayerIndex, Geometry pGeometry, SpatialRelationship nSpatialRel, string sWhereClause, bool bJustOne, bool bShift, int nSearchTolence)
        {
            bool bReturn = false;
            bReturn = false;
            // With no map passed and no focus map, the method returns false and nothing is
            // selected.
            if (pMap == null)
            {
                pMap = MapSrv.GetAoFocusMap();
                if(pMap == null)
                {
                    return bReturn;
                }
            }
            FeatureLayer pFeatureLayer = null;
            // The layer at a non-negative index is cast to FeatureLayer. If the layer is another
            // type or the index is out of range, an exception is thrown, and HitTest reports it
            // through its catch.
            if (nBackLayerIndex < 0)
            {
                IHaApplication pAoApp = MapSrv.AoApp;
                if (pAoApp == null)
                    return bReturn;
                var pLayer = pAoApp.SelectedLayer;
                if (pLayer != null && pLayer is FeatureLayer)
                {
                    pFeatureLayer = (FeatureLayer)pLayer;
                }
            }
            else
            {
                pFeatureLayer = (FeatureLayer)pMap.Layers[nBackLayerIndex];
            }
            if (pFeatureLayer == null)
                return bReturn;

            // The selection runs on the QueuedTask thread, where ArcGIS Pro requires layer and
            // geodatabase work to take place.
            await QueuedTask.Run(() =>
            {
                var pFeatureClass = pFeatureLayer.GetFeatureClass();
                SpatialQueryFilter pFilter = new SpatialQueryFilter();
                // A clicked point gets a small search box: its extent is grown by nSearchTolence *
                // 3 with asRatio false, which is 9 units for the tolerance of 3 passed by HitTest.
                // A point search always uses Intersects, whatever nSpatialRel is.
                if (pGeometry is MapPoint)
                {
                    Envelope pExtent = pGeometry.Extent;
                    pExtent = pExtent.Expand(nSearchTolence * 3, nSearchTolence * 3, false);
                    pFilter.FilterGeometry = pExtent;
                    pFilter.SpatialRelationship = SpatialRelationship.Intersects;
                }
                else
                {
                    pFilter.FilterGeometry = pGeometry;
                    // A relationship value above zero is used as given. Otherwise Contains is used
                    // when window selection is on, so only features fully inside the sketch are
                    // selected, and Intersects is used when it is off.
                    if (nSpatialRel > 0)
                    {
                        pFilter.SpatialRelationship = nSpatialRel;
                    }
                    else
                    {
                        if (CHaMapSelection.IsWindowSelect())
                        {
                            pFilter.SpatialRelationship = SpatialRelationship.Contains;
                        }
                        else
                        {
                            pFilter.SpatialRelationship = SpatialRelationship.Intersects;
                        }
                    }
                }
                // An empty where clause leaves the filter to spatial matching only.
                if (sWhereClause.Length > 0)
                {
                    pFilter.WhereClause = sWhereClause;
                }
                // bShift adds to the layer's current selection. Without it, the new result
                // replaces the existing selection.
                if (bShift)
                {
                    pFeatureLayer.Select(pFilter, SelectionCombinationMethod.Add);
                }
                else
                {
                    pFeatureLayer.Select(pFilter);
                }
            });
            // Once a layer is found, the method returns true even when the filter matched nothing.
            bReturn = true;
            return bReturn;
        }

        /// <summary>
        /// Returns the first feature matching the geometry, or null. A negative index uses the
        /// application's selected layer.
        /// </summary>
        private async Task<Feature> SelectSingleFeatureFromBackLayer(Map pMap, int nBackLayerIndex, Geometry pGeometry, SpatialRelationship nSpatialRel, string sWhereClause, bool bFlash)
        {
            // The map and layer lookup works the same way as in SelectFeaturesFromBackLayer. A
            // missing map, application or layer returns null.
            Feature pActionFeature = null;
            if (pMap == null)
            {
                pMap = MapSrv.GetAoFocusMap();
                if (pMap == null)
                {
                    return pActionFeature;
                }
            }
            FeatureLayer pFeatureLayer = null;
            if (nBackLayerIndex < 0)
            {
                IHaApplication pAoApp = MapSrv.AoApp;
                if (pAoApp == null)
                    return pActionFeature;
                var pLayer = pAoApp.SelectedLayer;
                if (pLayer != null && pLayer is FeatureLayer)
                {
                    pFeatureLayer = (FeatureLayer)pLayer;
                }
            }
            else
            {
                pFeatureLayer = (FeatureLayer)pMap.Layers[nBackLayerIndex];
            }
            if (pFeatureLayer == null)
                return pActionFeature;

            FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass(pFeatureLayer);

            // The search is run with the caller's relationship and where clause and a tolerance of
            // 3. A null cursor means nothing could be searched, and null is returned.
            RowCursor pFeatureCursor = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatureClass, pGeometry, nSpatialRel, false, sWhereClause, false, 3);

            if (pFeatureCursor == null)
                return pActionFeature;

            // Only the first matching row is used, and any other matches are ignored. That row is
            // cast to Feature.
            Row pRow = await CHaLayerSrv.GetFirstRow(pFeatureCursor);
            Feature pFeature = (Feature)pRow;
            if (pFeature != null)
            {
                long lfeatureid = await CHaLayerSrv.GetObjectID(pFeature);
                // The flash uses the feature's object ID on the active map view and does not
                // change the selection.
                if (bFlash)
                {
                    MapView.Active.FlashFeature(pFeatureLayer, lfeatureid);
                }
                pActionFeature = pFeature;
            }
            // The cursor is disposed before returning, so the feature is the only object handed
            // back.
            if (pFeatureCursor != null)
            {
                pFeatureCursor.Dispose();
            }
            return pActionFeature;
        }

        public Geometry GetObject()
        {
            return m_oReturnObj;
        }

        public string GetID()
        {
            return m_sReturnID;
        }

        /// <summary>
        /// Ends the pick as a failure: the loop exits, ExcuteAction returns false, and the side
        /// command is cleared. The map selection is reset and "*Cancel*" is posted as a system
        /// message.
        /// </summary>
        public void Cancel()
        {
            m_bSelectElement = false;
            m_bSucceeded = false;
            m_sSideCmd = "";
            CHaMapSelection.ResetSelection(true);
            CMsgSrv.SysMsg("*Cancel*", CHaMsgInfo.MsgType.mtQuestion, CHaMsgInfo.MsgPlace.mpSystem, MsgBoxStyle.Information, false, true, "");
        }

        /// <summary>
        /// Ends the pick from outside HitTest. When enforcement is on, it ends only after a
        /// success. When enforcement is off, it ends at once, successful or not. The side command
        /// is cleared in both cases.
        /// </summary>
        public void ReturnBack()
        {
            if (m_bEnforced)
            {
                if (m_bSucceeded)
                {
                    m_bSelectElement = false;
                }
            }
            else
            {
                m_bSelectElement = false;
            }
            m_sSideCmd = "";
        }

        /// <summary>
        /// Clears the held references, the result geometry and the side command. It leaves
        /// m_sReturnID and the mode fields unchanged.
        /// </summary>
        public void Reset()
        {
            m_pHost = null;
            m_oReturnObj = null;
            m_pApp = null;
            m_sSideCmd = "";
        }
        #endregion SelectTopGroup
    }
}
