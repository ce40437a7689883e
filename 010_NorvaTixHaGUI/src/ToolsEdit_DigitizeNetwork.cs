/*
 * Lets the user digitize network links as lines on the map. Clicks collect vertices into the
 * shared g_oSrv digitizing state, and a double-click turns them into a pipe feature joined to a
 * from-node and a to-node. The first click of a link either picks an existing node or creates a
 * new node of the pending node type. A double-click on an existing node ends the link on that
 * node; otherwise a new node is created at the last collected point. After a pipe is stored, the
 * state is reset and seeded with the end node so the next link continues from it, while Escape or
 * deactivating the tool discards the link in progress.
 */
namespace NorvaTix.HaGUI
{
    using ArcGIS.Core.Data;
    using ArcGIS.Core.Geometry;
    using ArcGIS.Core.CIM;
    using ArcGIS.Desktop.Framework;
    using ArcGIS.Desktop.Framework.Threading.Tasks;
    using ArcGIS.Desktop.Mapping;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using static mdlHaGUI;
    internal class ToolsEdit_DigitizeNetwork : MapTool
    {
        #region Public Properties

        #endregion
        #region Private Variables
        private string m_sStartID = "";
        private string m_sEndID = "";
        #endregion

        /// <summary>
        /// Configures a line sketch whose geometry is reported in map coordinates, and ties the
        /// tool to its right-click menu by plug-in ID.
        /// </summary>
        public ToolsEdit_DigitizeNetwork()
        {
            IsSketchTool = true;
            SketchType = SketchGeometryType.Line;
            SketchOutputMode = SketchOutputMode.Map;
            ContextMenuID = "NorvaTix_HaGUI_MenuDigitizeNetwork";
        }

        /// <summary>
        /// Returns the tool to its idle state: the sketch is cleared, the next click is treated as
        /// the start of a new link, the collected link points are reset and the map selection is
        /// cleared.
        /// </summary>
        public void ResetDigitize()
        {
            ClearSketchAsync();
            g_oSrv.DigiLinkWaitingFirstPoint = true;
            g_oSrv.DigiLinkReset();
            Obvebex.Common.Core.CHaMapSelection.ResetSelection(true);
        }

        protected override Task OnToolActivateAsync(bool active)
        {
            // Snapping to points and edges is turned on so clicks can land exactly on existing
            // vertices and lines.
            UseSnapping = true;
            ArcGIS.Desktop.Mapping.Snapping.IsEnabled = true;
            ArcGIS.Desktop.Mapping.Snapping.SetSnapMode(SnapMode.Point, true);
            ArcGIS.Desktop.Mapping.Snapping.SetSnapMode(SnapMode.Edge, true);

            // Each time the tool is activated, it runs the plug-in command registered under this
            // ID, but only if the command is found and can execute.
            if (FrameworkApplication.GetPlugInWrapper("NorvaTix_HaGUI_ButtonsEdit_DigitizeNetworkJunction", true) is ICommand command)
            {
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
            return base.OnToolActivateAsync(active);
        }
        #region Public Methods


        #region Public Properties

        /// <summary>
        /// Leaving the tool discards any link in progress, so a half-digitized link is never
        /// carried into the next activation.
        /// </summary>
        protected override Task OnToolDeactivateAsync(bool hasMapViewChanged)
        {
            ResetDigitize();

            return base.OnToolDeactivateAsync(hasMapViewChanged);
        }

        #endregion

        #endregion


        #region Protected Methods
        /// <summary>
        /// Handle sketch completion event and fires override task method that promises the manipulation tool has consumed the sketch or not
        /// </summary>
        /// <param name="geometry">The sketch geometry</param>
        /// <returns>A Task returning a Boolean indicating whether the manipulation tool has consumed the sketch.</returns>
        protected override async Task<bool> OnSketchCompleteAsync(Geometry geometry)
        {

            // The geometry work runs on the main CIM thread. Empty sketches, sketches that are not
            // polylines and single-point sketches are left as they are.
            await QueuedTask.Run(async () =>
            {
                Geometry pSketch = geometry;
                if (pSketch is null)
                {
                    return false;
                }

                if (pSketch.GeometryType != GeometryType.Polyline)
                {
                    return false;
                }

                if (pSketch.PointCount <= 1)
                {
                    return false;
                }

                // Keep only the last segment of the sketch so the next link starts from the last point
                Polyline pPolyline = pSketch as Polyline;
                PolylineBuilderEx sketchPolyline = new PolylineBuilderEx(pPolyline);
                // Segments are removed from the front until one remains. For example, a sketch of
                // 4 points (3 segments) loses segment 0 twice, leaving only the segment from the
                // third to the fourth point, and that segment is set as the new sketch.
                while (sketchPolyline.GetSegmentCount(0) > 1)
                {
                    sketchPolyline.RemoveSegment(0, 0, true);
                }

                await base.StartSketchAsync();
                await base.SetCurrentSketchAsync(sketchPolyline.ToGeometry());
                return true;
            });
            // The value reported to the framework comes from the base implementation.
            return await base.OnSketchCompleteAsync(geometry);
        }

        protected override void OnToolKeyDown(MapViewKeyEventArgs k)
        {
            // Escape abandons the link in progress through ResetDigitize, and the key is still
            // passed on to the base handler.
            if (k.Key == Key.Escape)
            {
                ResetDigitize();
            }

            base.OnToolKeyDown(k); 
        }
        /// <summary>
        /// Handle the mouse down event so we can handle right-click and popup a context menu
        /// </summary>
        /// <param name="e">Mouse button event</param>
        protected override async void OnToolMouseDown(MapViewMouseButtonEventArgs e)
        {
            // trigger only if left mouse button is clicked
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            // queue the async selection approach code on the MCT
            await QueuedTask.Run(async () =>
            {
                Feature? pFeature = null;
                Map pMap = MapView.Active.Map;
                FeatureLayer pNodeFeatLyr = null;
                string sNodeID = string.Empty;

                // The click is converted from client pixels to a map point, which serves both for
                // node selection and as a vertex.
                MapPoint pClickPnt = MapView.Active.ClientToMap(e.ClientPoint);

                // While waiting for the first point, the click must anchor the link on a node: an
                // existing node if the selection finds one, otherwise a newly created node.
                if (g_oSrv.DigiLinkWaitingFirstPoint == true)
                {
                    pFeature = await Obvebex.Common.Core.CHaMapSelection.SelectElement(31, pClickPnt, true, false);
                    if (pFeature is not null)
                    {
                        // The node's own shape becomes the first vertex instead of the click, so
                        // the link starts exactly on the node. The string at field index 2 is
                        // recorded as the link's from-node ID.
                        g_oSrv.DigiLinkAddPoint(pFeature.GetShape() as MapPoint, -1, "", false, -1);
                        g_oSrv.DigiLinkFromNodeID = (string)pFeature[2];
                    }
                    else
                    {
                        // No node was hit, so a node of the pending type is created instead.
                        // GetLayer returns null for type values outside 0–5 or for a missing
                        // layer, and in that case nothing is added.
                        pNodeFeatLyr = GetLayer(pMap, g_oSrv.DigiLinkNextNodeIDType);
                        if (pNodeFeatLyr is null)
                        {
                            return;
                        }

                        {
                            var pNodeFeatClass = pNodeFeatLyr.GetFeatureClass();
                            // The click is added to the link only when node creation reports
                            // success, so a failed insert leaves the link state unchanged.
                            sNodeID = g_oSrv.DigiLinkNextNodeID;
                            
                            //It is required to QueuedTask all functions which call edit functions
                            if (await g_oSrv.EditNetworkAddElm(pClickPnt, pNodeFeatLyr, g_oSrv.DigiLinkNextNodeIDType, sNodeID))
                            {
                                //Add point to array
                                g_oSrv.DigiLinkAddPoint(pClickPnt, -1, sNodeID, false, -1);
                            }
                        }
                    }
                }
                else
                {
                    // Once the link has started, every further left click is simply an
                    // intermediate vertex.
                    g_oSrv.DigiLinkAddPoint(pClickPnt, -1, "", false, -1);
                }

            }
            );

        }





        /// <summary>
        /// Handle the mouse double-click event so we can trigger the Last Click
        /// </summary>
        /// <param name="e">Mouse button event</param>
        protected override async void OnToolDoubleClick(MapViewMouseButtonEventArgs e)
        {
            // queue the async selection approach code on the MCT
            await QueuedTask.Run(async () =>
            {
                if (g_oSrv is null)
                {
                    return;
                }

                // A double-click only finishes a link that has already been started; before the
                // first point there is nothing to store.
                if (g_oSrv.DigiLinkWaitingFirstPoint == true)
                {
                    return;
                }


                string sNodeID = string.Empty;
                string k = string.Empty;
                Map pMap = MapView.Active.Map;
                Polyline? pLineAdd = null;
                // Pipes are stored in the layer that GetLayer maps type 5 to, and without that
                // layer no link can be saved.
                FeatureLayer pPipeFeatLyr = GetLayer(pMap, 5);
                FeatureLayer pNodeFeatLyr = null;
                MapPoint pClickPnt = MapView.Active.ClientToMap(e.ClientPoint);
                if (pPipeFeatLyr is null)
                {
                    return;
                }
                var PipesFeat = pPipeFeatLyr.GetFeatureClass();
                // A double-click on an existing node ends the link on that node.
                Feature? pFeat = await Obvebex.Common.Core.CHaMapSelection.SelectElement(31, pClickPnt, true, false);
                if (pFeat is not null)
                {
                    sNodeID = (string)pFeat[2];
                    //We will not save the edit, but we would need to redraw som points into the to NODE
                    ReadOnlyPointCollection? pPtCol = (ReadOnlyPointCollection?)g_oSrv.DigiLinkGetLine();
                    // At least one point must already be collected before the end point is
                    // appended.
                    if (pPtCol is null || pPtCol.Count == 0)
                    {
                        return;
                    }

                    // Appends the node's shape with the flag set to true, the only call in this
                    // tool that passes true, then re-reads the collected points so the polyline
                    // includes this end point.
                    g_oSrv.DigiLinkAddPoint(pFeat.GetShape() as MapPoint, -1, sNodeID, true, -1);
                    pPtCol = (ReadOnlyPointCollection?)g_oSrv.DigiLinkGetLine();
                    pLineAdd = PolylineBuilderEx.CreatePolyline(pPtCol, pClickPnt.SpatialReference);
                    if (pLineAdd is not null)
                    {
                        //Set to node
                        g_oSrv.DigiLinkToNodeID = sNodeID;
                        // The pipe is stored with the next link ID and with the recorded from-node
                        // and to-node IDs.
                        k = g_oSrv.DigiLinkNextLinkID;
                        //It is required to QueuedTask all functions which call edit functions
                        await g_oSrv.EditNetworkAddElm(pLineAdd, pPipeFeatLyr, 5, k, "", g_oSrv.DigiLinkFromNodeID, g_oSrv.DigiLinkToNodeID);
                        //After save, we will set to another node
                        g_oSrv.DigiLinkReset();
                        // Seeds the fresh link state with the end node's point and ID, so the next
                        // link starts from this node.
                        g_oSrv.DigiLinkAddPoint(pFeat.GetShape() as MapPoint, -1, sNodeID, false, -1);
                    }
                }
                else
                {
                    // No node lies under the double-click, so a new node of the pending type is
                    // created at the last collected point rather than at the click, and the link
                    // ends there. If the node layer is missing, the last collected point is
                    // removed instead.
                    pNodeFeatLyr = GetLayer(pMap, g_oSrv.DigiLinkNextNodeIDType);
                    if (pNodeFeatLyr is null)
                    {
                        g_oSrv.DigiLinkRemoveLastPoint();
                        return;
                    }

                    {
                        var pNodeFeatClass = pNodeFeatLyr.GetFeatureClass();
                        MapPoint pLastPnt = g_oSrv.DigiLinkGetLastPoint;
                        if (pLastPnt is not null)
                        {
                            sNodeID = g_oSrv.DigiLinkNextNodeID;
                            //We already have a pipe segment, that has been drawn and the last click we added a node
                            ReadOnlyPointCollection? pPtCol = (ReadOnlyPointCollection?)g_oSrv.DigiLinkGetLine();
                            if (pPtCol is null || pPtCol.Count == 0)
                            {
                                return;
                            }

                            //It is required to QueuedTask all functions which call edit functions
                            if (await g_oSrv.EditNetworkAddElm(pLastPnt, pNodeFeatLyr, g_oSrv.DigiLinkNextNodeIDType, sNodeID))
                            {
                                //Set to node
                                g_oSrv.DigiLinkToNodeID = sNodeID;
                                //Create the line segment
                                pLineAdd = PolylineBuilderEx.CreatePolyline(pPtCol, pClickPnt.SpatialReference);
                                if (pLineAdd is null)
                                {
                                    // If no polyline can be built from the points, the last point
                                    // is dropped even though the node has already been created.
                                    g_oSrv.DigiLinkRemoveLastPoint();
                                    return;
                                }

                                //It is required to QueuedTask all functions which call edit functions
                                if (await g_oSrv.EditNetworkAddElm(pLineAdd, pPipeFeatLyr, 5, g_oSrv.DigiLinkNextLinkID, "", g_oSrv.DigiLinkFromNodeID, g_oSrv.DigiLinkToNodeID))
                                {
                                    //After save, we will set to another node
                                    g_oSrv.DigiLinkReset();
                                    // With the pipe stored, the link state restarts from the new
                                    // node so digitizing continues from it.
                                    g_oSrv.DigiLinkAddPoint(pLastPnt, -1, sNodeID, false, -1);
                                }
                                else
                                {
                                    // When storing the pipe fails, the collected points are reset
                                    // without a seed point, so no partial link remains.
                                    g_oSrv.DigiLinkReset();
                                }
                            }
                        }
                    }
                }

                return;
            });
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps a numeric element type to a layer name: 0 Junction, 1 Tank, 2 Reservoir, 3 Pump, 4
        /// Valve, 5 Pipe. Any other value leaves the name empty and returns null. The name is
        /// looked up in the active map view's map, including inside group layers, and the first
        /// match is taken; a match that is not a feature layer also yields null. For example, type
        /// 3 returns the first layer named Pump.
        /// </summary>
        private FeatureLayer GetLayer(Map pMap, int nIDType)
        {
            FeatureLayer pFeatLyr = null;
            string sLayerName = string.Empty;
            switch (nIDType)
            {
                case 0:
                    sLayerName = "Junction";
                    break;
                case 1:
                    sLayerName = "Tank";
                    break;
                case 2:
                    sLayerName = "Reservoir";
                    break;
                case 3:
                    sLayerName = "Pump";
                    break;
                case 4:
                    sLayerName = "Valve";
                    break;
                case 5:
                    sLayerName = "Pipe";
                    break;
            }

            if (!string.IsNullOrEmpty(sLayerName))
            {
                pFeatLyr = MapView.Active.Map.FindLayers(sLayerName, true).FirstOrDefault() as FeatureLayer;
            }

            return pFeatLyr;
        }
        #endregion
    }
}
