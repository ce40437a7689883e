/*
 * Map tool that picks two polygons from the active polygon layer in two sketches and hands their
 * pick areas to the polygon-editing module's compute routine. The mouse-up handler stores the
 * release point and finishes the sketch. The sketch-complete handler turns a click into a
 * tolerance-sized buffer around that point, then acts on the pick state held in the two area
 * fields. A first pick that hits a feature flashes and selects it and stores its area; a second
 * pick flashes its feature and runs the computation. Deactivating the tool clears all stored
 * geometry, so the next activation starts again at the first pick.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using System;
using System.Windows.Input;
using ArcGIS.Core.Geometry;
using System.Threading.Tasks;
using ZentaRio.HaServices;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Core.Events;
using ArcGIS.Desktop.Editing;
using System.Diagnostics;
using Obvebex.Common.Interfaces;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using Obvebex.Common;
using Obvebex.Common.Core;
using Color = System.Drawing.Color;
using Stopwatch = System.Diagnostics.Stopwatch;
using NorvaTix.HaGUI;
using System.Linq.Expressions;

namespace NorvaTix.HaAllocSrv;

/// <summary>
/// 選取兩個多邊形並計算其交集
/// </summary>

internal class ToolsAllocIntersect : MapTool
{
    /// <summary>
    /// Search area of the first pick; non-null means the tool is waiting for the second polygon.
    /// </summary>
    private Geometry m_pExtent1;
    /// <summary>
    /// Search area of the second pick; it holds a value only while the computation runs and is
    /// reset in both outcomes.
    /// </summary>
    private Geometry m_pExtent2;
    /// <summary>
    /// Release point of the last mouse-up, used to build the search area when the sketch is only a
    /// click.
    /// </summary>
    private Geometry m_pUpPoint;

    public ToolsAllocIntersect()
    {
        //sketch is just a handle on the map
        IsSketchTool = true;
        //Arrow cursor will be shown when this tool is active
        UseSnapping = false;
        Cursor = System.Windows.Input.Cursors.Arrow;
        SketchType = SketchGeometryType.Rectangle;
        SketchOutputMode = SketchOutputMode.Map;
    }


    // 地圖工具啟動(2023.01.06 避免doEvent)
    protected override Task OnToolActivateAsync(bool active)
    {
        CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SELECT_POLYGON);
        return base.OnToolActivateAsync(active);
    }

    // 地圖工具關閉(2023.01.06 避免doEvent)
    protected override Task OnToolDeactivateAsync(bool hasMapViewChanged)
    {
        // Clearing the picks here means that switching tools mid-sequence abandons a half-finished
        // pair.
        m_pExtent1 = null;
        m_pExtent2 = null;
        m_pUpPoint = null;
        return base.OnToolDeactivateAsync(hasMapViewChanged);
    }

    // 拉一個範圍，預設為拉該範圍內有色多邊形，當拉到板塊時直接選取（2023.01.06）
    protected override Task<bool> OnSketchCompleteAsync(Geometry geometry)
    {
        return QueuedTask.Run(async () =>
        {
            if (MapView.Active.ViewingMode != MapViewingMode.Map) return false;
            var pHaApp = CHaMapSrv.Instance.AoApp;

            // With the default of 10 pixels, a click becomes a circle whose radius is 10 screen
            // pixels in map units, so a feature near the cursor but not exactly under it is still
            // hit.
            if (geometry == null || geometry.IsEmpty)
                geometry = GeometryEngine.Instance.Buffer(m_pUpPoint, CHaCommonMapUtl.PixelToRealWorld(pHaApp?.SearchTolerancePixels ?? 10));
            else if (geometry is Polygon && ((Polygon)geometry).Area == 0)
                geometry = GeometryEngine.Instance.Buffer(m_pUpPoint, CHaCommonMapUtl.PixelToRealWorld(pHaApp?.SearchTolerancePixels ?? 10));

            // 取得已設定時的多邊形圖層
            var pFeatLyr = await mdlHaAllocSrv.GetActivePolyLayer();
            // Without an active polygon layer nothing is searched, and any stored pick is kept for
            // the next sketch.
            if (pFeatLyr == null) return false;

            var g = pFeatLyr.GetFeatureClass();

            // 判斷是第幾個選取範圍，以便決定仍要選取或進行sandwich
            if (m_pExtent1 == null && m_pExtent2 == null)
            {
                // Only the first feature the cursor returns is checked; if the area hits nothing,
                // the state is unchanged and the user can simply sketch again.
                using (var pFeatCur = await CHaMapSelection.SpatialSearchFeaturesEx(g, geometry, SpatialRelationship.Intersects, false))
                {
                    if (pFeatCur.MoveNext())
                    {
                        if (pFeatCur.Current is Feature pFeature)
                        {
                            MapView.Active.FlashFeature(pFeatLyr, pFeature.GetObjectID());
                            // The selection call receives the sketch area rather than the flashed
                            // feature's object ID.
                            await CHaMapSelection.SelectionFeaturesToMap(pFeatLyr, geometry);
                            m_pExtent1 = geometry;
                            CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SELECT_ANOTHER_POLYGON_TO_BE);
                        }
                    }
                }
            }
            else if (m_pExtent2 == null)
            {
                // Second pick: reached when a first area is stored and no second one is.
                using (var pFeatCur = await CHaMapSelection.SpatialSearchFeaturesEx(g, geometry, SpatialRelationship.Intersects, false))
                {
                    if (pFeatCur.MoveNext())
                    {
                        if (pFeatCur.Current is Feature pFeature)
                        {
                            MapView.Active.FlashFeature(pFeatLyr, pFeature.GetObjectID());
                            // Pauses 100 milliseconds after the flash before the stored areas are
                            // handed to the computation.
                            await Task.Delay(100);
                            m_pExtent2 = geometry;
                            // Only a successful compute clears both areas and returns to the
                            // first-pick prompt; otherwise only the second area is cleared.
                            if (await mdlPolygonEditing.ComputePoly(m_pExtent1, m_pExtent2, 3))
                            {
                                m_pExtent1 = null;
                                m_pExtent2 = null;

                                // Clearing the map selection removes the highlight left by the
                                // first pick before the prompt returns to the first step.
                                MapView.Active.Map.SetSelection(null);
                                MapView.Active.Redraw(false);
                                CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SELECT_POLYGON);
                            }
                            else
                            {
                                m_pExtent2 = null;
                                CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SELECT_ANOTHER_POLYGON_TO);
                            }
                        }
                    }
                }

            }
            // True is returned whether or not a feature was hit.
            return true;
        });
    }


    // 當滑鼠按鈕放開 HaAllocSrv(2023.01.06 避免doEvent)
    protected override async void OnToolMouseUp(MapViewMouseButtonEventArgs e)
    {
        await QueuedTask.Run(() =>
        {
            m_pUpPoint = MapView.Active.ClientToMap(e.ClientPoint);
            FinishSketchAsync();
        });
    }
}
