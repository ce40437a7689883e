/*
 * Map tool that deletes polygons picked by a dragged rectangle or a single click. The mouse-up
 * handler records the release point in map coordinates and finishes the sketch. The
 * sketch-complete handler passes the search area to the polygon-editing module's delete routine
 * and redraws the map only when that routine returns true.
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
using Obvebex.Common.Core;

namespace NorvaTix.HaAllocSrv;

/// <summary>
/// 刪除多邊形
/// </summary>
internal class ToolsAllocDeletePolygon : MapTool
{
    /// <summary>
    /// Release point of the last mouse-up in map coordinates; it stands in for the sketch when the
    /// user clicks rather than drags.
    /// </summary>
    private Geometry m_pUpPoint;

    public ToolsAllocDeletePolygon()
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
        return base.OnToolActivateAsync(active);
    }

    // 拉一個範圍，預設為拉該範圍內有色多邊形，當拉到板塊時直接選取（2023.01.06）
    protected override Task<bool> OnSketchCompleteAsync(Geometry geometry)
    {
        return QueuedTask.Run(async () =>
        {
            // Only 2D map views are handled; in other viewing modes the sketch is ignored and
            // false is returned.
            if (MapView.Active.ViewingMode != MapViewingMode.Map) return false;
            var pHaApp = CHaMapSrv.Instance.AoApp;

            // A click gives an empty or zero-area rectangle, so a circle around the release point
            // becomes the search area. Its radius is the tolerance in pixels, 10 when there is no
            // application object, converted to map units.
            if (geometry == null || geometry.IsEmpty)
                geometry = GeometryEngine.Instance.Buffer(m_pUpPoint, CHaCommonMapUtl.PixelToRealWorld(pHaApp?.SearchTolerancePixels ?? 10));
            else if (geometry is Polygon && ((Polygon)geometry).Area == 0)
                geometry = GeometryEngine.Instance.Buffer(m_pUpPoint, CHaCommonMapUtl.PixelToRealWorld(pHaApp?.SearchTolerancePixels ?? 10));

            if (await mdlPolygonEditing.DeletePolygon(geometry))
                MapView.Active.Redraw(false);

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
