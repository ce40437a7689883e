/*
 * Map tool that moves a polygon in two steps by switching its sketch type between rectangle and
 * point. In rectangle mode a drag or a click, buffered around the recorded release point, searches
 * the active polygon layer. A hit is flashed, marked at its centroid with a black diamond overlay
 * and selected; the search area is stored and the tool switches to point mode. In point mode the
 * clicked point is marked too and passed with the stored area to the polygon-editing module's edit
 * routine. Success disposes the overlays, clears the selection and returns to rectangle mode, the
 * same reset that deactivation performs.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using System;
using System.Collections.Generic;
using ArcGIS.Core.Geometry;
using System.Threading.Tasks;
using ZentaRio.HaServices;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Core.Events;
using ArcGIS.Desktop.Editing;
using Obvebex.Common.Core;

namespace NorvaTix.HaAllocSrv;

/// <summary>
/// 移動多邊形
/// </summary>
internal class ToolsAllocMovePolygon : MapTool
{
    private Geometry m_pUpPoint;
    /// <summary>
    /// Set by a first pick that hits a feature; cleared only by a successful edit or by
    /// deactivation.
    /// </summary>
    private Geometry m_pExtent; // 第一次點的範圍

    /// <summary>
    /// Handles of the overlay markers added during a move; disposing each removes its marker from
    /// the view, so the list is emptied whenever a move ends.
    /// </summary>
    private readonly IList<IDisposable> m_pGraphicList = new List<IDisposable>();

    public ToolsAllocMovePolygon()
    {
        //sketch is just a handle on the map
        IsSketchTool = true;
        SketchType = SketchGeometryType.Rectangle;
        SketchOutputMode = SketchOutputMode.Map;
    }

    protected override Task OnToolActivateAsync(bool active)
    {
        return base.OnToolActivateAsync(active);
    }

    // 地圖工具關閉(2023.01.06 避免doEvent)
    protected override Task OnToolDeactivateAsync(bool hasMapViewChanged)
    {
        m_pExtent = null;
        m_pUpPoint = null;
        // Resetting the sketch type makes the next activation start at the polygon pick, even when
        // the tool was left while waiting for the target point.
        SketchType = SketchGeometryType.Rectangle;
        foreach (var m_pGraphic in m_pGraphicList) m_pGraphic.Dispose();
        m_pGraphicList.Clear();
        // The map selection is changed on the queued worker thread, so it is cleared inside
        // QueuedTask.Run.
        QueuedTask.Run(() => { MapView.Active.Map.SetSelection(null); });

        return base.OnToolDeactivateAsync(hasMapViewChanged);
    }

    // 拉一個範圍，預設為拉該範圍內有色多邊形，當拉到板塊時直接選取（2023.01.06）
    protected override Task<bool> OnSketchCompleteAsync(Geometry geometry)
    {
        return QueuedTask.Run(async () =>
        {
            if (MapView.Active.ViewingMode != MapViewingMode.Map) return false;
            var pHaApp = CHaMapSrv.Instance.AoApp;

            // 分兩種類型
            if (SketchType == SketchGeometryType.Rectangle)
            {
                if (geometry == null || geometry.IsEmpty)
                    geometry = GeometryEngine.Instance.Buffer(m_pUpPoint, CHaCommonMapUtl.PixelToRealWorld(pHaApp?.SearchTolerancePixels ?? 10));
                else if (geometry is Polygon && ((Polygon)geometry).Area == 0)
                    geometry = GeometryEngine.Instance.Buffer(m_pUpPoint, CHaCommonMapUtl.PixelToRealWorld(pHaApp?.SearchTolerancePixels ?? 10));

                // 取得已設定時的多邊形圖層
                var pFeatLyr = await mdlHaAllocSrv.GetActivePolyLayer();
                if (pFeatLyr == null) return false;

                using (var pFeatCur = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatLyr.GetFeatureClass(), geometry, SpatialRelationship.Intersects, false))
                {
                    if (pFeatCur.MoveNext())
                    {
                        if (pFeatCur.Current is Feature pFeature)
                        {
                            MapView.Active.FlashFeature(pFeatLyr, pFeature.GetObjectID());

                            var pExtentPoint = GeometryEngine.Instance.Centroid(pFeature.GetShape()); // 取得範圍多邊形中心點
                            var pSymPoint = SymbolFactory.Instance.ConstructPointSymbol(ColorFactory.Instance.BlackRGB, 8.0, SimpleMarkerStyle.Diamond);
                            // The overlay handle is kept in the list so the centroid marker can be
                            // removed when the move ends.
                            var l_pGraphic = AddOverlay(pExtentPoint, pSymPoint.MakeSymbolReference(), -1);
                            m_pGraphicList.Add(l_pGraphic);
                            await CHaMapSelection.SelectionFeaturesToMap(pFeatLyr, geometry);
                            m_pExtent = geometry;
                            // From now on the next sketch is a point, which sends the following
                            // completion to the point branch below.
                            SketchType = SketchGeometryType.Point;
                            CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SELECT_POLYGON);
                        }
                    }
                }
            }
            else
            {
                // 如果是點的話，直接處理可以不用先轉為矩形
                var pSymPoint = SymbolFactory.Instance.ConstructPointSymbol(ColorFactory.Instance.BlackRGB, 8.0, SimpleMarkerStyle.Diamond);
                // The target point gets the same diamond marker, so both the centroid and the
                // destination are shown while the edit runs.
                var l_pGraphic = AddOverlay(geometry, pSymPoint.MakeSymbolReference(), -1);
                m_pGraphicList.Add(l_pGraphic);
                await Task.Delay(100);
                // If the edit returns false, the stored area, the markers and point mode all
                // remain, so another click retries the move on the same polygon.
                if (await mdlPolygonEditing.EditPolygon(m_pExtent, geometry))
                {
                    foreach (var m_pGraphic in m_pGraphicList) m_pGraphic.Dispose();
                    m_pGraphicList.Clear();
                    m_pExtent = null;
                    m_pUpPoint = null;
                    SketchType = SketchGeometryType.Rectangle;
                    MapView.Active.Map.SetSelection(null);
                    MapView.Active.Redraw(false);
                }
            }

            // True is returned in both modes, including when nothing was hit.
            return true;
        });
    }

    // 當滑鼠按鈕放開(2023.01.06 避免doEvent)
    protected override async void OnToolMouseUp(MapViewMouseButtonEventArgs e)
    {
        await QueuedTask.Run(() =>
        {
            m_pUpPoint = MapView.Active.ClientToMap(e.ClientPoint);
            FinishSketchAsync();
        });
    }
}
