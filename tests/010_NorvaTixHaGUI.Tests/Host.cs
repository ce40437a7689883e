using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Core;

/// <summary>The host's part as examples/ProHost does it (see AddInTestHost), with the main add-in's tool sketches.</summary>
class Host : AddInTestHost
{
    public static void Sketch(string tool, Geometry sketch) => Run(async () =>
    {
        await FrameworkApplication.SetCurrentToolAsync("NorvaTix_HaGUI_" + tool);
        var view = MapView.Active;
        await view.SetCurrentSketchAsync(sketch);
        await ((MapTool)FrameworkApplication.ActiveTool).OnSketchCompleteAsync(sketch);
    });

    /// <summary>
    /// Clicks at the points with a line tool (made current unless it is), each click drawing on the tool's sketch,
    /// then double-clicks the last and finishes the sketch unless the tool cleared it, as ProHost does.
    /// </summary>
    public static void Draw(string tool, params MapPoint[] points) => Run(async () =>
    {
        if (FrameworkApplication.CurrentTool != "NorvaTix_HaGUI_" + tool) await FrameworkApplication.SetCurrentToolAsync("NorvaTix_HaGUI_" + tool);
        var view = MapView.Active;
        await view.ClearSketchAsync();
        foreach (var p in points)
        {
            var current = await view.GetCurrentSketchAsync() as Polyline;
            var drawn = current == null ? new List<MapPoint>() : current.Points.ToList();
            drawn.Add(p);
            await view.SetCurrentSketchAsync(PolylineBuilderEx.CreatePolyline(drawn, Sr));
            ((MapTool)FrameworkApplication.ActiveTool).OnToolMouseDown(new MapViewMouseButtonEventArgs(view, view.MapToClient(p)));
        }
        if (points.Length > 1) ((MapTool)FrameworkApplication.ActiveTool).OnToolDoubleClick(new MapViewMouseButtonEventArgs(view, view.MapToClient(points.Last())));
        if (points.Length > 1 && await view.GetCurrentSketchAsync() is Geometry sketch)
        {
            await view.ClearSketchAsync();
            await ((MapTool)FrameworkApplication.ActiveTool).OnSketchCompleteAsync(sketch);
        }
    });

    /// <summary>Clicks the button and, once it waits for a pick on the map, draws the shape with the current tool.</summary>
    public static void Click(string button, Geometry pick)
    {
        using var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += async (s, e) =>
        {
            if (pick == null || !CHaMapBaseSrv.Instance.SelectSrvActive()) return;
            var sketch = pick;
            pick = null;
            await MapView.Active.SetCurrentSketchAsync(sketch);
            await ((MapTool)FrameworkApplication.ActiveTool).OnSketchCompleteAsync(sketch);
        };
        timer.Start();
        Click(button);
    }
}
