/*
 * Moves a network node using two left clicks: the first selects a node near the click and
 * remembers its ID, and the second gives the node's new location. The _bIsMovingNode flag carries
 * the tool between these two phases, and m_sNodeID holds the chosen node between them. On the
 * second click the location is taken from the latest snapping result when that result came from a
 * layer. The location is shown as an overlay point and then passed to g_oSrv.EditNetworkMoveNode.
 */
namespace NorvaTix.HaGUI
{
    using ArcGIS.Core.CIM;
    using ArcGIS.Core.Data;
    using ArcGIS.Core.Geometry;
    using ArcGIS.Desktop.Framework.Threading.Tasks;
    using ArcGIS.Desktop.Mapping;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using static mdlHaGUI;

    internal class ToolsEdit_MoveNode : MapTool
    {
        /// <summary>
        /// Overlay handle for the point marker; disposing it removes the marker from the map view.
        /// </summary>
        private IDisposable _graphic;
        private CIMPointSymbol _pntSymbol;
        /// <summary>
        /// False while waiting to pick a node, true while waiting for the destination click.
        /// </summary>
        private bool _bIsMovingNode;
        MapPoint pUpPoint;
        private string m_sNodeID = "";

        public ToolsEdit_MoveNode()
            : base()
        {
            IsSketchTool = true;
            SketchType = SketchGeometryType.Line;
            SketchOutputMode = SketchOutputMode.Map;
        }

        protected override Task OnToolActivateAsync(bool active)
        {
            // Any marker left over from an earlier use is removed when the tool is activated.
            if (_graphic != null)
            {
                _graphic.Dispose();
            }

            _graphic = null;
            UseSnapping = true;
            Snapping.IsEnabled = true;
            Snapping.SetSnapMode(SnapMode.Point, true);
            Snapping.SetSnapMode(SnapMode.Edge, true);
            return base.OnToolActivateAsync(active);
        }

        protected override async void OnToolMouseUp(MapViewMouseButtonEventArgs e)
        {
        }

        protected override async void OnToolMouseDown(MapViewMouseButtonEventArgs e)
        {
            if (_bIsMovingNode == false)
            {
                await QueuedTask.Run(async () =>
                {
                    Feature? pFeature = null;
                    Geometry pGeometry = null;
                    // Selection is made against the geometry that GetBufferedGeometry derives from
                    // the click point, not against the bare point.
                    pGeometry = GetBufferedGeometry(MapView.Active.ClientToMap(e.ClientPoint));
                    pFeature = await Obvebex.Common.Core.CHaMapSelection.SelectElement(31, pGeometry, true, false);
                    // When no node is found, the sketch is cleared and the stored ID is emptied,
                    // so the next click again tries to pick a node.
                    if (pFeature is null)
                    {
                        await MapView.Active.ClearSketchAsync();
                        m_sNodeID = "";
                        return;
                    }
                    else
                    {
                        // The string at field index 2 is kept as the node's ID, and the next click
                        // is treated as the destination.
                        m_sNodeID = (string)pFeature[2];
                        _bIsMovingNode = true;
                    }
                    return;
                });
            }
            else
            {
                // The flag is cleared first, so whatever happens with this move, the next click
                // starts a new selection.
                _bIsMovingNode = false;
                if (string.IsNullOrEmpty(m_sNodeID))
                {
                    return;
                }

                await QueuedTask.Run(() =>
                {
                    pUpPoint = MapView.Active.ClientToMap(e.ClientPoint);
                    return;
                });

                // Build the new sketch polyline by adding the new last point and resetting the sketch geometry
                List<MapPoint> pPointList = (GetCurrentSketchAsync().Result as Polyline).Points.ToList();
                // The destination is appended to the current sketch polyline as a plain X/Y point.
                pPointList.Add(MapPointBuilderEx.CreateMapPoint(pUpPoint.X, pUpPoint.Y));
                Polyline pPL = PolylineBuilderEx.CreatePolyline(pPointList);
                await SetCurrentSketchAsync(pPL);

                MapPoint pNewPoint;
                // The last snapping result is used only if it snapped to a layer; otherwise, or
                // when there are no results, the raw click point becomes the new location.
                if (SnappingResults is not null && SnappingResults.Count > 0)
                {
                    if (SnappingResults[SnappingResults.Count - 1].Layer is not null)
                    {
                        pNewPoint = SnappingResults[SnappingResults.Count - 1].SnapLocation;
                    }
                    else
                    {
                        pNewPoint = pUpPoint;
                    }
                }
                else
                {
                    pNewPoint = pUpPoint;
                }

                // use the MapView.Overlay AddOverlay method to add the graphic at the pointer location
                _pntSymbol ??= SymbolFactory.Instance.ConstructPointSymbol();
                // The symbol is built once and reused, and the overlay marks where the node is
                // being moved.
                _graphic = await AddOverlayAsync(pNewPoint, _pntSymbol.MakeSymbolReference());

                // The sketch and the stored ID are cleared only when the move succeeds.
                if (await g_oSrv.EditNetworkMoveNode(MapView.Active.Map, m_sNodeID, pNewPoint))
                {
                    await MapView.Active.ClearSketchAsync();
                    m_sNodeID = "";
                }

                // if there are pushpin graphics from a previous tool use, dispose of it.
                if (_graphic != null)
                {
                    // The marker is disposed right after the edit call, whether the move succeeded
                    // or not.
                    _graphic.Dispose();
                    _graphic = null;
                }
            }
        }
    }
}
