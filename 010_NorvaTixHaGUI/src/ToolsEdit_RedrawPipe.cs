/*
 * Redraws a network pipe between two nodes. The first click selects a link and, if a network link
 * is under it, arms sketching; the sketch must then begin on a node, whose ID becomes the start
 * and whose X,Y replaces the first vertex. Finishing the sketch requires a node at its last
 * vertex: without one, the last segment is dropped and sketching resumes. With one, the end is
 * moved onto that node, the line is made 2D and is sent with both node IDs and the Pipe layer's
 * feature class to EditNetworkRedrawLink. m_bStartSketch and the two IDs carry state between the
 * mouse and sketch events and are cleared after every completed attempt.
 */
using System;
using System.Windows;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms.Integration;
using System.Collections.Generic;

using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Editing;

using ArcGIS.Core.Geometry;
using ArcGIS.Core.Data;
using ArcGIS.Core.CIM;
using Obvebex.Common.Core;

using ZentaRio.HaServiceController;
using ZentaRio.HaMapSrv;

namespace NorvaTix.HaGUI
{
    class ToolsEdit_RedrawPipe : MapTool
    {
        /// <summary>
        /// True once a link has been chosen; it switches mouse-down from selecting a link to
        /// checking the sketch start, and OnSketchCompleteAsync skips the redraw while it is false.
        /// </summary>
        private bool m_bStartSketch;
        /// <summary>
        /// Red overlay of the redrawn line, added before the service call and removed after it.
        /// </summary>
        private System.IDisposable? _graphic;
        private CIMLineSymbol? _lineSymbol;

        /// <summary>
        /// Node IDs read from field 2 of the start and end node features.
        /// </summary>
        string m_sStartID = "";
        string m_sEndID = "";
 
        public ToolsEdit_RedrawPipe()
        {
            IsSketchTool = true;
            SketchType = SketchGeometryType.Line;
            SketchOutputMode = SketchOutputMode.Map;
            UseSnapping = true;

            Snapping.IsEnabled = true;
            Snapping.SetSnapMode(SnapMode.Edge, true);
            Snapping.SetSnapMode(SnapMode.End, true);

        }

        
        ///////////////////////////////////////////////////////////////////////////////
        //  Appearance of the sketch in the view
        protected override Task OnToolActivateAsync(bool active)
        {
            // Removes any overlay left from an earlier use.
            if (_graphic != null)
                _graphic.Dispose();
            _graphic = null;

            return base.OnToolActivateAsync(active);
        }

        protected override Task<bool> OnSketchCompleteAsync(Geometry geometry)
        {
            return QueuedTask.Run(async () =>
            {
                if (m_bStartSketch)
                {
                    // Anything other than a polyline with at least one point is rejected without
                    // an edit.
                    if (geometry == null)
                        return false;
                    if (geometry.GeometryType is not GeometryType.Polyline)
                        return false;

                    Feature?pNodeFeat = null;
                    Polyline pPolyline = geometry as Polyline;
                    if (pPolyline.PointCount < 1)
                        return false;
                    pNodeFeat = await CHaMapSelection.SelectElement(Obvebex.Common.Core.EN_GISClasses.la_node,
                        pPolyline.Points[pPolyline.PointCount - 1], bActivateElm: false);
                    // With no point node at the last vertex, the final segment of the first part
                    // is removed and the shortened line is put back as the current sketch, so
                    // drawing resumes from the previous vertex; a four-point sketch is left with
                    // three points.
                    if (pNodeFeat == null || pNodeFeat.GetShape().GeometryType is not GeometryType.Point)
                    {
                        var sketchPolyline = new PolylineBuilderEx(pPolyline);
                        sketchPolyline.RemoveSegment(0, sketchPolyline.GetSegmentCount(0) - 1, true);
                        await StartSketchAsync();
                        await SetCurrentSketchAsync( sketchPolyline.ToGeometry());
                        return false;
                    }
                    // The sketch is projected into the node's spatial reference before the node's
                    // coordinates are copied in, so both use the same units.
                    geometry = Obvebex.Common.Core.CHaGeometry.Project(geometry, pNodeFeat.GetShape().SpatialReference);
                    pPolyline = geometry as Polyline;

                    List<MapPoint> points = pPolyline.Points.ToList();
                    
                    var pnt = (MapPoint)pNodeFeat.GetShape();
                    points[points.Count - 1] = (MapPointBuilderEx.CreateMapPoint(x:pnt.X, y:pnt.Y));
                    // Rebuilding with no attribute flags and HasZ off yields a 2D polyline,
                    // dropping any Z and M values from the sketch.
                    PolylineBuilderEx pblnbldr = new PolylineBuilderEx(points, AttributeFlags.None, pPolyline.SpatialReference);
                    pblnbldr.HasZ = false;

                    Polyline pNewPolyline = pblnbldr.ToGeometry();
                    
                    m_sEndID = (string)pNodeFeat[2];
                    _lineSymbol ??= SymbolFactory.Instance.ConstructLineSymbol(ColorFactory.Instance.RedRGB);
                    _graphic = await AddOverlayAsync(pNewPolyline, _lineSymbol.MakeSymbolReference());
                    // The first layer named Pipe in the active map, searching inside group layers
                    // too, supplies the feature class for the redraw.
                    FeatureLayer? pFLayer = MapView.Active.Map.FindLayers("Pipe", true).FirstOrDefault() as FeatureLayer;
                    var retVal = await mdlHaGUI.g_oSrv.EditNetworkRedrawLink(pNewPolyline, await CHaLayerSrv.GetFeatureClass(pFLayer), m_sStartID, m_sEndID);
                    // The overlay is removed whether the redraw succeeds or fails; only on success
                    // are the node IDs cleared here, and ResetSettings below clears them in both
                    // cases.
                    if (retVal)
                    {
                        m_sStartID = "";
                        m_sEndID = "";
                        if (_graphic != null)
                        {
                            _graphic.Dispose();
                            _graphic = null;
                        } 
                        
                    }
                    else
                    {
                        if (_graphic != null)
                        {
                            _graphic.Dispose();
                            _graphic = null;
                        }
                    }
                    // Every completed attempt resets the service's digitizing state and this
                    // tool's state, so the next click selects a link again.
                    mdlHaGUI.g_oSrv.DigiLinkReset();
                    ResetSettings();

                }
                return true;
            });
        }

        protected async override void OnToolMouseDown(MapViewMouseButtonEventArgs e)
        {
            await QueuedTask.Run(async () =>
            {
                try
                {
                    // Any overlay from a previous redraw is removed on each press.
                    if (_graphic != null)
                    {
                        _graphic.Dispose();
                        _graphic = null;
                    }
                    var pt = MapView.Active.ClientToMap(e.ClientPoint);
                    Geometry pBuffGeom = mdlHaGUI.GetBufferedGeometry(pt);
                    Feature? pFeat = null;
                    Feature? lineFeature = await CHaMapSelection.SelectElement( Obvebex.Common.Core.EN_GISClasses.la_network_link, pBuffGeom, bActivateElm: false);
                    // Before a link is chosen, a press selects the link in the buffered area
                    // through the service, and arms sketching only if a network link is under it;
                    // the sketch is cleared either way.
                    if (!m_bStartSketch)
                    {
                        await mdlHaGUI.g_oSrv.ActElmSelect(pFeat, (int)mdlHaGUI.ODBC_TABLE.la_link, pBuffGeom);
                        if (lineFeature == null)
                        {
                            m_bStartSketch = false;
                            m_sStartID = "";
                            m_sEndID = "";
                        }
                        else
                        {
                            m_bStartSketch = true;
                        }

                        await MapView.Active.ClearSketchAsync();
                    }
                    else
                    {
                        Geometry pSketch = await GetCurrentSketchAsync();
                        if (pSketch == null)
                            return;
                        if (pSketch.GeometryType is not GeometryType.Polyline)
                            return;

                        Feature? pClickFeat = null;
                        Polyline pPolyline = pSketch as Polyline;

                        // With an empty sketch, a press on a link selects that link again and
                        // clears the sketch, and a press with no node under it also clears the
                        // sketch.
                        if (pPolyline.PointCount < 1)
                        {
                            if (lineFeature != null)
                            {
                                await mdlHaGUI.g_oSrv.ActElmSelect(pFeat, (int)mdlHaGUI.ODBC_TABLE.la_link, pBuffGeom);
                                await MapView.Active.ClearSketchAsync();
                                return;
                            }
                            pClickFeat = await CHaMapSelection.SelectElement( Obvebex.Common.Core.EN_GISClasses.la_node, pBuffGeom, bActivateElm: false);

                            if (pClickFeat == null)
                            {
                                await MapView.Active.ClearSketchAsync();
                            }
                            return;
                        }

                        // The start node is set only once per redraw, and the first sketch vertex
                        // must lie on a point node.
                        if (string.IsNullOrEmpty(m_sStartID))
                        {
                            pClickFeat = await CHaMapSelection.SelectElement( Obvebex.Common.Core.EN_GISClasses.la_node,
                                pPolyline.Points[0], bActivateElm: false);
                            if (pClickFeat == null || pClickFeat.GetShape().GeometryType is not GeometryType.Point)
                            {
                                // Off a node, the link at that vertex is selected and the sketch
                                // is cleared, so drawing has to start again; errors here are only
                                // traced.
                                try
                                {
                                    await mdlHaGUI.g_oSrv.ActElmSelect(pFeat, (int)mdlHaGUI.ODBC_TABLE.la_link, mdlHaGUI.GetBufferedGeometry(pPolyline.Points[0]));
                                    var sketchPolyline = new PolylineBuilderEx(pPolyline);
                                    if (sketchPolyline.PartCount > 1 && sketchPolyline.GetSegmentCount(0) > 0)
                                        sketchPolyline.RemoveSegment(0, 0, true);
                                    else
                                        sketchPolyline.RemovePart(0);

                                    await MapView.Active.ClearSketchAsync();
                                }
                                catch (Exception exx)
                                {
                                    System.Diagnostics.Trace.WriteLine(exx.ToString());
                                }
                                return;
                            }

                            List<MapPoint> points = pPolyline.Points.ToList();

                            MapPoint pnt = (MapPoint)pClickFeat.GetShape();
                            // The first vertex is replaced by the node's X and Y, and the adjusted
                            // line becomes the current sketch.
                            points[0] = (MapPointBuilderEx.CreateMapPoint(x: pnt.X, y: pnt.Y));
                            Polyline pNewPolyline = PolylineBuilderEx.CreatePolyline(points);

                            await MapView.Active.SetCurrentSketchAsync(pNewPolyline);
                            m_sStartID = (string)pClickFeat[2];
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any other error in the handler is shown to the user in a message box.
                    System.Windows.MessageBox.Show(ex.ToString());
                }
            });
        }

        protected async override void OnToolMouseUp(MapViewMouseButtonEventArgs e)
        {
        }

        private void ResetSettings()
        {
            // Clears the flag and both node IDs; the overlay is left to the callers to remove.
            m_bStartSketch = false;
            m_sStartID = "";
            m_sEndID = "";
        }
    }
}
