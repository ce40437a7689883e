/*
 * Map tool that draws a pipe as a line sketch whose two ends must sit on point features found by
 * CHaMapSelection.SelectElement with code 31. On each mouse down, the tool pins a one-vertex
 * sketch onto the found point and keeps that feature's field 2 value in m_sStartID, or removes the
 * vertex if nothing is found. On completion, the last vertex is pinned the same way into m_sEndID.
 * The rebuilt line is then shown as a red overlay and sent with code 5 and both IDs to
 * EditNetworkAddElm for the "Pipe" layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using Obvebex.Common.Core;

namespace NorvaTix.HaGUI
{
  internal class ToolsEdit_AddPipe : MapTool
  {
    /// <summary>
    /// Overlay of the line being added. It is disposed on activation, on each mouse down and after
    /// the add call, so at most one is shown.
    /// </summary>
    private IDisposable _graphic;
    /// <summary>
    /// Red 2-point solid symbol, built on the first completion that reaches the add and reused
    /// afterwards.
    /// </summary>
    private CIMLineSymbol _lineSymbol;
    /// <summary>
    /// Field 2 value of the point feature under the first vertex. It is set by OnToolMouseDown and
    /// kept across clicks until an add succeeds.
    /// </summary>
    private string m_sStartID = "";
    /// <summary>
    /// Field 2 value of the point feature under the last vertex, set during completion.
    /// </summary>
    private string m_sEndID = "";

    public ToolsEdit_AddPipe()
    {
      IsSketchTool = true;
      SketchType = SketchGeometryType.Line;
      SketchOutputMode = SketchOutputMode.Map;
    }

    protected override System.Threading.Tasks.Task OnToolActivateAsync(bool active)
    {
      // Drops any overlay left from an earlier use before snapping is set up.
      if (_graphic != null) { _graphic.Dispose(); }
      _graphic = null;
      UseSnapping = true;
      Snapping.IsEnabled = true;
      Snapping.SetSnapMode(SnapMode.Edge, true);
      Snapping.SetSnapMode(SnapMode.Intersection, true);
      return base.OnToolActivateAsync(active);
    }

    protected override System.Threading.Tasks.Task<bool> OnSketchCompleteAsync(Geometry geometry)
    {
      return QueuedTask.Run(async () =>
                            {
                              try {
                                Geometry pSketchGeometry = geometry;
                                // A null, non-polyline or empty sketch ends completion with false
                                // and adds nothing.
                                if (pSketchGeometry == null) {
                                  return false;
                                }
                                if (pSketchGeometry.GeometryType != GeometryType.Polyline) {
                                  return false;
                                }
                                Feature pFeature = null;
                                Polyline pPolyline = (Polyline)pSketchGeometry;
                                if (pPolyline.PointCount < 1) {
                                  return false;
                                } else {
                                  // Looks for a feature at the last vertex. What 31 and the two
                                  // flags mean is up to SelectElement.
                                  pFeature = await CHaMapSelection.SelectElement(31,
                                                              pPolyline.Points[pPolyline.PointCount - 1], true, false);
                                  // With no point feature at the end, the last segment of part 0
                                  // is removed and the sketch restarts with the shorter line, so
                                  // drawing continues. For example, a line A-B-C whose end C
                                  // misses a node comes back as A-B.
                                  if (pFeature == null || pFeature.GetShape().GeometryType != GeometryType.Point) {
                                    PolylineBuilderEx sketchPolyline = new PolylineBuilderEx(pPolyline);
                                    sketchPolyline.RemoveSegment(0, sketchPolyline.GetSegmentCount(0) - 1, true);
                                    await StartSketchAsync();
                                    await SetCurrentSketchAsync(sketchPolyline.ToGeometry());
                                    return false;
                                  }

                                  // Projects the sketch into the node's spatial reference so its
                                  // vertices and the node's X,Y can be mixed.
                                  geometry = CHaGeometry.Project(geometry, pFeature.GetShape().SpatialReference);
                                  List<MapPoint> listPoints = ((Polyline)geometry).Points.ToList();
                                  MapPoint mp = (MapPoint)pFeature.GetShape();
                                  // Puts the last vertex exactly on the node. The point is built
                                  // without a spatial reference; the polyline takes
                                  // geometry.SpatialReference when it is created.
                                  listPoints[listPoints.Count - 1] = MapPointBuilderEx.CreateMapPoint(mp.X, mp.Y, null);
                                  IEnumerable<MapPoint> points = listPoints;
                                  Polyline pNewPolyline = PolylineBuilderEx.CreatePolyline(points,
                                                           geometry.SpatialReference);
                                  // If field 2 holds a non-string value, the cast throws and the
                                  // catch below returns false.
                                  m_sEndID = (string)pFeature[2];

                                  if (_lineSymbol == null) {
                                    _lineSymbol = SymbolFactory.Instance.ConstructLineSymbol(ColorFactory.Instance.RedRGB, 2.0, SimpleLineStyle.Solid);
                                  }
                                  // The red overlay stays visible while the add call runs.
                                  _graphic = await AddOverlayAsync(pNewPolyline, _lineSymbol.MakeSymbolReference());
                                  var fl = MapView.Active.Map.FindLayers("Pipe", true).FirstOrDefault() as FeatureLayer;
                                  // On success, both IDs are reset, the overlay is removed and the
                                  // selection is cleared. On failure, only the overlay is removed,
                                  // and the IDs stay for the next try.
                                  if (await mdlHaGUI.g_oSrv.EditNetworkAddElm(pNewPolyline, fl, 5, "", "", m_sStartID, m_sEndID) == true) {
                                    m_sStartID = "";
                                    m_sEndID = "";
                                    if (_graphic != null) {
                                      _graphic.Dispose();
                                      _graphic = null;
                                    }
                                    MapView.Active.Map.SetSelection(null);
                                    return true;
                                  } else {
                                    if (_graphic != null) {
                                      _graphic.Dispose();
                                      _graphic = null;
                                    }
                                  }
                                }
                                return false;
                              } catch (Exception) {
                                return false;
                              }
                            });
    }

    protected override void OnToolMouseDown(MapViewMouseButtonEventArgs e)
    {
      // Clears the overlay from an earlier completion before the sketch is inspected.
      if (_graphic != null) {
        _graphic.Dispose();
        _graphic = null;
      }
      QueuedTask.Run(async () =>
                     {
                       Geometry pSketchGeometry = await GetCurrentSketchAsync();
                       if (pSketchGeometry == null) {
                         return;
                       }
                       if (pSketchGeometry.GeometryType != GeometryType.Polyline) {
                         return;
                       }
                       Polyline pPolyline = (Polyline)pSketchGeometry;
                       // With an empty sketch, it clears the sketch when no feature lies under the
                       // click.
                       if (pPolyline.PointCount < 1) {
                         Feature pFeature = await CHaMapSelection.SelectElement(31,
                                              MapView.Active.ClientToMap(e.ClientPoint), true, false);
                         if (pFeature == null) {
                           await MapView.Active.ClearSketchAsync();
                         }
                         return;
                       }
                       // Only a one-vertex sketch is checked here; sketches with more vertices are
                       // left alone.
                       if (pPolyline.PointCount == 1) {
                         Feature pFeature = await CHaMapSelection.SelectElement(31,
                                              pPolyline.Points[0], true, false);
                         if (pFeature == null || pFeature.GetShape().GeometryType != GeometryType.Point) {
                           try {
                             PolylineBuilderEx sketchPolyline = new PolylineBuilderEx(pPolyline);
                             // If no point feature is under the lone vertex, the first segment is
                             // removed when there is more than one part, otherwise part 0 is
                             // removed. Failures are only traced.
                             if (sketchPolyline.PartCount > 1 && sketchPolyline.GetSegmentCount(0) > 0) {
                               sketchPolyline.RemoveSegment(0, 0, true);
                             } else {
                               sketchPolyline.RemovePart(0);
                             }
                             await MapView.Active.SetCurrentSketchAsync(sketchPolyline.ToGeometry());
                           } catch (Exception ex) {
                             System.Diagnostics.Trace.WriteLine(ex.ToString());
                           }
                         } else {
                           // Moves the start vertex onto the node's exact X,Y and records the
                           // node's field 2 value as the start ID.
                           List<MapPoint> listPoints = pPolyline.Points.ToList();
                           MapPoint mp = (MapPoint)pFeature.GetShape();
                           listPoints[0] = MapPointBuilderEx.CreateMapPoint(mp.X, mp.Y, null);
                           Polyline newPolyline = PolylineBuilderEx.CreatePolyline(listPoints);
                           await MapView.Active.SetCurrentSketchAsync(newPolyline);
                           m_sStartID = (string)pFeature[2];
                         }
                       }
                     });
    }
  }
}
