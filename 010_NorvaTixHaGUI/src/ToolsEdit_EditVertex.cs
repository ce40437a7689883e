/*
 * Lets the user pick a network pipe, then move, insert or delete its interior vertices, sending
 * each changed polyline to the service through EditNetworkEditVertex. A mouse-down does one of two
 * things: it chooses the pipe to edit and draws it as a cyan overlay with white vertex squares,
 * or, on the pipe already chosen, it records the nearest vertex and starts a sketch. The matching
 * mouse-up then moves that vertex, or inserts a new one on the nearest segment, when the press was
 * within the search tolerance. The moved or inserted vertex becomes the active one, shown with a
 * green square, and the Delete key removes it. Shared fields carry the pipe ID, its cached shape,
 * the active index and the overlay handles between these events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using ZentaRio.HaServiceController;

using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Catalog;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Editing;

using Obvebex.Common.Core;
using ZentaRio.HaMapSrv;

namespace NorvaTix.HaGUI
{
    class ToolsEdit_EditVertex : MapTool
    {
        private bool m_bIsEditing;
        private double m_searchRadius = 10;
        /// <summary>
        /// Working copy of the chosen pipe's geometry that all hit tests and edits use; each
        /// successful move or insert replaces it, so later edits build on the latest line.
        /// </summary>
        private Polyline? m_pEditingPipeShape;
        /// <summary>
        /// Index of the active vertex in the flattened point list, -1 meaning none; only values
        /// from 1 to PointCount - 2 allow deletion.
        /// </summary>
        private int m_iActiveIdx = -1;
        private string m_sEditingPipeID = string.Empty;
        /// <summary>
        /// Overlay handles; disposing one removes its graphic from the view, which ResetSettings
        /// relies on.
        /// </summary>
        IDisposable? m_ctrlLineGraphic;
        IDisposable? m_ctrlVertexGraphic;
        CIMLineSymbol? m_ctrlLineSym;
        CIMPointSymbol? m_ctrlPntSym;
        /// <summary>
        /// Nearest-vertex result taken at mouse-down and read at mouse-up to choose between moving
        /// a vertex and inserting one.
        /// </summary>
        ProximityResult? m_pEditVertexInfo;

        public ToolsEdit_EditVertex()
        {
            // Runs as a line sketch tool with edge and end snapping, so the drag between press and
            // release is sketched and can snap to existing lines.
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
        protected async override Task OnToolActivateAsync(bool active)
        {
            // Symbols are built once and cached across activations; both must exist before any
            // overlay in this tool is drawn.
            if (m_ctrlLineSym == null)
            {
                m_ctrlLineSym = await CreateCtrlLineAsync();
            }
            if (m_ctrlPntSym == null)
            {
                m_ctrlPntSym = await CreateCtrlPointAsync();
            }
            SketchSymbol = m_ctrlLineSym.MakeSymbolReference();
        }

        protected override Task OnToolDeactivateAsync(bool hasMapViewChanged)
        {
            // Removes both overlays when the tool is switched away; the pipe ID and cached shape
            // are kept.
            ResetSettings();
            return base.OnToolDeactivateAsync(hasMapViewChanged);
        }

        protected override Task<bool> OnSketchCompleteAsync(Geometry geometry)
        {
            return QueuedTask.Run(async () =>
            {
                // Returns false without a service object; otherwise the finished sketch geometry
                // is passed as a selection shape for the link class, with no feature supplied.
                if (null == mdlHaGUI.g_oSrv)
                {
                    return false;
                }
                Feature?pSelFeat = null;
                await mdlHaGUI.g_oSrv.ActElmSelect(pSelFeat, Obvebex.Common.Core.EN_GISClasses.la_link, geometry);
                return true;
            });
        }

        protected async override void OnToolMouseDown(MapViewMouseButtonEventArgs e)
        {
            await QueuedTask.Run(async () =>
            {
                MapPoint clickPoint = MapView.Active.ClientToMap(e.ClientPoint);
                Geometry pBuffGeom = mdlHaGUI.GetBufferedGeometry(clickPoint);

                // Only network links within the buffered click are considered; with none, the
                // click is ignored and all state is left as is.
                Feature? pLinkFea = await CHaMapSelection.SelectElement(Obvebex.Common.Core.EN_GISClasses.la_network_link, pBuffGeom, bActivateElm: false);
                bool bSameLink = true;
                if (pLinkFea == null)
                {
                    return;
                }
                // bSameLink stays true, meaning the clicked link becomes the pipe to edit, when no
                // pipe is chosen yet or when a different link lies at least as near the click as
                // the chosen pipe. A click on the chosen pipe itself (matched on field 2), or one
                // nearer to it than to the other link, sets it false and leads to vertex editing.
                if (!string.IsNullOrEmpty(m_sEditingPipeID))
                {
                    if (pLinkFea[2].Equals(m_sEditingPipeID))
                    {
                        bSameLink = false;
                    }
                    else
                    {
                        ProximityResult pLinkProx = GeometryEngine.Instance.NearestPoint( pLinkFea.GetShape(), clickPoint);
                        var pCrntProx = GeometryEngine.Instance.NearestPoint(m_pEditingPipeShape, clickPoint);
                        if (pLinkProx.Distance > pCrntProx.Distance)
                        {
                            bSameLink = false;
                        }
                    }
                }
                if (bSameLink)
                {
                    m_pEditVertexInfo = null;
                    m_iActiveIdx = -1;
                    m_bIsEditing = false;
                    m_sEditingPipeID = pLinkFea[2].ToString();
                    m_pEditingPipeShape = pLinkFea.GetShape().Clone() as Polyline;
                    // Old overlays are removed before the newly chosen pipe is drawn, and any
                    // unfinished sketch is cleared.
                    ResetSettings();

                    m_ctrlLineGraphic = await AddOverlayAsync(pLinkFea.GetShape(), m_ctrlLineSym.MakeSymbolReference());
                    await MapView.Active.ClearSketchAsync();
                }
                else
                {
                    m_bIsEditing = true;
                    // Stores the vertex nearest the press point; whether it is used depends on its
                    // distance, checked against the tolerance at mouse-up.
                    m_pEditVertexInfo = GeometryEngine.Instance.NearestVertex(m_pEditingPipeShape, clickPoint);
                    await StartSketchAsync();
                }
                return;

            });
        }

        protected async override void OnToolMouseUp(MapViewMouseButtonEventArgs e)
        {
            await QueuedTask.Run(async () =>
            {
                Obvebex.Common.Interfaces.IHaApplication?pApp = ZentaRio.HaMapSrv.CHaMapSrv.Instance.AoApp;
                // Converts the pixel search tolerance, 10 if the application gives none, to map
                // units by converting two screen points that far apart; for example, 10 px at 0.5
                // map units per pixel gives dDist = 5.
                int iTolr = pApp?.SearchTolerancePixels ?? 10;
                System.Windows.Point p1 = new System.Windows.Point(iTolr, 0);
                System.Windows.Point p2 = new System.Windows.Point(0, 0);

                MapPoint pUpPoint = MapView.Active.ClientToMap(e.ClientPoint);
                var pt1 = MapView.Active.ClientToMap(p1);
                var pt2 = MapView.Active.ClientToMap(p2);
                double dDist = Math.Abs(pt1.X - pt2.X);

                // Only a release that follows a press on the chosen pipe edits it; the flag is
                // cleared first, so each press yields at most one edit.
                if (m_bIsEditing && !string.IsNullOrEmpty(m_sEditingPipeID))
                {
                    m_bIsEditing = false;
                    double ddist = m_pEditVertexInfo.Distance;
                    Polyline pOldLine = m_pEditingPipeShape;
                    Polyline? pNewLine = null;
                    // A press within tolerance of an existing vertex moves that vertex to the
                    // release point.
                    if (ddist < dDist)
                    {
                        int? pntIdx = m_pEditVertexInfo.PointIndex;
                        // Endpoints (index 0 and the last index) are never moved here; a press
                        // near one only clears the active vertex.
                        if (pntIdx.HasValue && pntIdx > 0 && pntIdx < pOldLine.PointCount - 1)
                        {
                            List<MapPoint> points = pOldLine.Points.ToList();
                            points[pntIdx.Value] = pUpPoint;
                            // The rebuilt line takes the release point's spatial reference.
                            IEnumerable<MapPoint> newPointCollection = points; pNewLine = PolylineBuilderEx.CreatePolyline(newPointCollection, pUpPoint.SpatialReference);
                            await mdlHaGUI.g_oSrv.EditNetworkEditVertex(MapView.Active.Map, m_sEditingPipeID, pNewLine);
                            UpdateOverlay(m_ctrlLineGraphic, pNewLine, m_ctrlLineSym.MakeSymbolReference());
                            if (m_ctrlVertexGraphic == null)
                            {
                                m_ctrlVertexGraphic = await AddOverlayAsync(pUpPoint, m_ctrlPntSym.MakeSymbolReference());
                            }
                            else
                            {
                                UpdateOverlay(m_ctrlVertexGraphic, pUpPoint, m_ctrlPntSym.MakeSymbolReference());
                            }
                            m_iActiveIdx = pntIdx.Value;
                            m_pEditingPipeShape = pNewLine;
                        }
                        else
                        {
                            m_iActiveIdx = -1;
                        }
                    }
                    else
                    {
                        // Otherwise the release point is matched to the nearest point on the pipe,
                        // and if that lies within tolerance a vertex is inserted there.
                        var nearProx = GeometryEngine.Instance.NearestPoint(pOldLine, pUpPoint);
                        int? pntPartIdx = nearProx.PartIndex;
                        int? segmentIdx = nearProx.SegmentIndex;
                        
                        if (nearProx.Distance < dDist)
                        {
                            if (segmentIdx.HasValue)
                            {
                                MapPoint pAddVertex = nearProx.Point;
                                var currentPoints = pOldLine.Points.ToList();
                                
                                // Inserting after the segment's start vertex places the point
                                // between its two ends; for segment 2 the new point goes to index
                                // 3, between vertices 2 and 3, and becomes the active vertex.
                                currentPoints.Insert(segmentIdx.Value + 1, pAddVertex);
                                
                                pNewLine = PolylineBuilderEx.CreatePolyline(currentPoints, pOldLine.SpatialReference);
                                
                                await mdlHaGUI.g_oSrv.EditNetworkEditVertex(MapView.Active.Map, m_sEditingPipeID, pNewLine);
                                UpdateOverlay(m_ctrlLineGraphic, pNewLine, m_ctrlLineSym.MakeSymbolReference());
                                if (m_ctrlVertexGraphic == null)
                                {
                                    m_ctrlVertexGraphic = await AddOverlayAsync(pAddVertex, m_ctrlPntSym.MakeSymbolReference());
                                }
                                else
                                {
                                    UpdateOverlay(m_ctrlVertexGraphic, pAddVertex, m_ctrlPntSym.MakeSymbolReference());
                                }
                                m_iActiveIdx = segmentIdx.Value + 1;
                                m_pEditingPipeShape = pNewLine;
                            }
                            else
                            {
                                m_iActiveIdx = -1;
                            }
                        }
                    }
                }

                // Every release finishes and clears the sketch, whether or not an edit was made,
                // so the drag line never stays on screen.
                await FinishSketchAsync();
                await MapView.Active.ClearSketchAsync();
            });
        }
        protected async override void OnToolKeyUp(MapViewKeyEventArgs k)
        {
            await QueuedTask.Run(async () =>
            {
                // Delete removes the active interior vertex of the chosen pipe; DeleteVertex
                // returns early when no valid vertex is active.
                if (k.Key == Key.Delete)
                {
                    if (!string.IsNullOrEmpty(m_sEditingPipeID))
                    {
                        await DeleteVertex(m_sEditingPipeID);
                    }
                }
            });
        }

        protected override Task HandleMouseDownAsync(MapViewMouseButtonEventArgs e)
        {
            return QueuedTask.Run(() =>
            {
                var point = ActiveMapView.ClientToMap(e.ClientPoint);
            });
        }

        private async Task DeleteVertex(string sPipeID)
        {
            Polyline? pBaseLine = m_pEditingPipeShape;

            if (pBaseLine == null) return;
            // Only interior vertices may be removed, which also means the line has at least three
            // points before removal and two after.
            if (!(m_iActiveIdx > 0 && m_iActiveIdx < pBaseLine.PointCount - 1))
                return;

            List<MapPoint> points = pBaseLine.Points.ToList();
            points.RemoveAt(m_iActiveIdx);
            IEnumerable<MapPoint> newPointStuff = points;

            Polyline pNewLine = PolylineBuilderEx.CreatePolyline(newPointStuff);
            bool bRslt = await mdlHaGUI.g_oSrv.EditNetworkEditVertex(MapView.Active.Map, sPipeID, pNewLine);
            // On a failed edit nothing changes; on success both overlays are removed and the line
            // overlay is redrawn from the new line.
            if (bRslt)
            {
                ResetSettings();

                m_ctrlLineGraphic = await AddOverlayAsync(pNewLine, m_ctrlLineSym.MakeSymbolReference());

                // The previous vertex becomes active. Deleting index 2 of a five-point line leaves
                // index 1 active. Deleting index 1 leaves index 0, an endpoint, so vertex 1 of the
                // new line is chosen if the line still has more than two points, and otherwise no
                // vertex is active.
                m_iActiveIdx--;
                m_pEditingPipeShape = pNewLine;
                MapPoint? activePnt = null;

                if (m_iActiveIdx > 0)
                {
                    activePnt = pNewLine.Points[m_iActiveIdx];
                    m_ctrlVertexGraphic = await AddOverlayAsync(activePnt, m_ctrlPntSym.MakeSymbolReference());
                }
                else
                {
                    if (pNewLine.PointCount > 2)
                    {
                        activePnt = pNewLine.Points[1];
                        m_ctrlVertexGraphic = await AddOverlayAsync(activePnt, m_ctrlPntSym.MakeSymbolReference());
                        m_iActiveIdx = 1;
                    }
                    else
                    {
                        m_iActiveIdx = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the control line symbol
        /// </summary>
        /// <returns>Cim Line Symbol containing a vertex marker layer and a stroke layer</returns>
        private async Task<CIMLineSymbol> CreateCtrlLineAsync()
        {
            return await QueuedTask.Run(() =>
            {
                // A cyan stroke with partial transparency (alpha 100) marks the chosen pipe, and
                // white squares mark its vertices but not its endpoints, matching the vertices
                // this tool can move or delete.
                var stroke_Cyan = SymbolFactory.Instance.ConstructStroke(ColorFactory.Instance.CreateRGBColor(0, 255, 255, 100), 1.5);
                CIMMarker WhiteMarker = SymbolFactory.Instance.ConstructMarker(ColorFactory.Instance.WhiteRGB, 8.0, SimpleMarkerStyle.Square);
                WhiteMarker.MarkerPlacement = new CIMMarkerPlacementOnVertices() { AngleToLine = false, PlaceOnEndPoints = false, Offset = 0 };
                var templine = new CIMLineSymbol()
                {
                    SymbolLayers = new CIMSymbolLayer[] {
                        WhiteMarker,
                        stroke_Cyan
                    } 
                };
                  return templine;
            });
        }

        private async Task<CIMPointSymbol> CreateCtrlPointAsync()
        {
            return await QueuedTask.Run(() =>
            {
                // Green square used to mark the active vertex.
                return SymbolFactory.Instance.ConstructPointSymbol(ColorFactory.Instance.GreenRGB, 8.0, SimpleMarkerStyle.Square);
            });
        }

        private void ResetSettings()
        {
            // Disposing an overlay handle removes its graphic; the fields are then nulled so later
            // code sees no graphic to update.
            if (m_ctrlLineGraphic != null)
                m_ctrlLineGraphic.Dispose();
            if (m_ctrlVertexGraphic != null)
                m_ctrlVertexGraphic.Dispose();
            m_ctrlLineGraphic = null;
            m_ctrlVertexGraphic = null;
        }
    }
}
