/*
 * Exercises the map-side services against a small pipe network built by Net.Create, whose tuples
 * give an id, the two end coordinates and a diameter. It checks selection by shape and by query,
 * zooming, class-break rendering, raster lookup in a group layer, picking through the service
 * manager and the hot-select tool, and shapefile creation and opening. Each check reads back the
 * layer, map or file state the call leaves. Tests that change process-wide state, the selection
 * method or the service manager context, restore it in a finally block so later tests start from
 * the defaults.
 */
using Xunit;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.HaSrvReg;
using static Obvebex.DataAccess.DBConst;

public class MapTests
{
    [Fact]
    public async Task SelectionTakesTheFeaturesInTheShapeAndZoomGoesToTheirExtent()
    {
        var net = await Net.Create(("P1", 0, 0, 10, 0, 100), ("P2", 10, 0, 10, 10, 150), ("P3", 10, 10, 30, 10, 200));
        var pipes = net.Layer("Pipe");
        // The window spans x from -1 to 12 and y from -1 to 5. P1 lies wholly inside it, P2 runs
        // from y 0 to 10 and so leaves it at y 5, and P3 at y 10 stays outside.
        var box = PolygonBuilderEx.CreatePolygon(EnvelopeBuilderEx.CreateEnvelope(-1, -1, 12, 5, null));

        // A window that touches P2 picks it too, unless the selection method asks for whole features.
        Assert.True(await CHaMapSelection.SelectionFeaturesToMap(pipes, box));
        Assert.Equal(2, pipes.GetSelection().GetCount());
        pipes.ClearSelection();
        // Contains is set only around this one call and then put back to Intersect, since the
        // selection method is global.
        SelectionEnvironment.SetSelectionMethod(SelectionMethod.Contains);
        try { await CHaMapSelection.SelectionFeaturesToMap(pipes, box); }
        finally { SelectionEnvironment.SetSelectionMethod(SelectionMethod.Intersect); }
        Assert.Equal(1, pipes.GetSelection().GetCount());
        // P2 at 150 and P3 at 200 match the query. A count of 3 shows they are added to P1, left
        // selected by the Contains step, rather than replacing it.
        await CHaMapSelection.SelectionFeaturesToMap(pipes, "DIAMETER > 120");
        Assert.Equal(3, pipes.GetSelection().GetCount());

        // The asserted extent is the 20 by 10 box grown by a tenth of its size on each side: 2 on
        // x, giving 8 to 32, and 1 on y, giving -1 to 11.
        await CHaZoom.ZoomToBox(10, 0, 30, 10, true, true, 0);
        var e = MapView.Active.Extent;
        Assert.Equal((8.0, -1.0, 32.0, 11.0), (e.XMin, e.YMin, e.XMax, e.YMax));
    }

    /// <summary>
    /// Exposes the protected AddRenderer so class-break rendering can be driven with a chosen
    /// setting, layer and breaker.
    /// </summary>
    sealed class Renderer : CHaSrvRendererBase
    {
        /// <summary>
        /// Six slots make element type 5, used below, a valid index.
        /// </summary>
        public Renderer() { m_pDefaultSymbol = new CIMSymbol[6]; }
        public Task<bool> Render(CHaRenderSetting s, FeatureLayer l, CHaDataBreaker b) => AddRenderer(s, l, b);
    }

    [Fact]
    public async Task LayerIsRenderedByTheBreaksOfAFieldsValues()
    {
        var net = await Net.Create(("P1", 0, 0, 10, 0, 100), ("P2", 10, 0, 10, 10, 150), ("P3", 10, 10, 30, 10, 300));
        var renderer = new Renderer();
        renderer.SetDefaultSymbol(5, SymbolFactory.Instance.ConstructLineSymbol(CIMColor.CreateRGBColor(0, 0, 255), 2));
        var breaker = new CHaDataBreaker { name = "PIPE.DIAMETER", DataType = (int)XDBFieldType.XDBFieldTypeDouble };
        breaker.SetBreakCount(3);
        // The breaks are upper bounds, so 100 falls in the first class, 150 in the second and 300
        // in the third.
        breaker.Break = new object[] { 120.0, 200.0, 1000.0 };
        breaker.BreakLabel = new[] { "< 120", "120 - 200", "> 200" };
        breaker.Color = new[] { 255, 65280, 16711680 };
        breaker.Size = new[] { 1.0, 2.0, 3.0 };
        var setting = new CHaRenderSetting { m_nElmType = 5, m_sField = breaker.name };

        Assert.True(await renderer.Render(setting, net.Layer("Pipe"), breaker));
        var r = (CIMClassBreaksRenderer)net.Layer("Pipe").GetRenderer();
        // Besides the three labelled classes, the renderer appends a fourth break labelled Active.
        Assert.Equal(new[] { "< 120", "120 - 200", "> 200", "Active" }, r.Breaks.Select(b => b.Label));
        Assert.Equal(120.0, r.Breaks[0].UpperBound);
        // The breaker names the field as PIPE.DIAMETER, but the value expression is only required
        // to contain DIAMETER.
        Assert.Contains("DIAMETER", r.ValueExpressionInfo.Expression);
    }

    [Fact]
    public async Task RasterLayerIsFoundInsideAGroupLayer()
    {
        var net = await Net.Create(("P1", 0, 0, 10, 0, 100));
        var asc = System.IO.Path.Combine(net.Dir, "dem.asc");
        // A one-cell ASCII grid is written so the layer factory has a raster to load from disk.
        System.IO.File.WriteAllText(asc, "ncols 1\nnrows 1\nxllcorner 0\nyllcorner 0\ncellsize 10\n5\n");
        var group = LayerFactory.Instance.CreateGroupLayer(net.Map, 0, "Surface");
        var dem = LayerFactory.Instance.CreateLayer(new Uri(asc), group);
        // The lookup must return the very layer object created inside the group, which Same checks
        // by reference.
        Assert.Same(dem, new CHaModelBaseSrv().GetRasterLayerFromGroupLayer(net.Map, group, "DEM"));
    }

    /// <summary>
    /// Answers every command by putting J7 in the output holder and reporting success, under the
    /// service name that SelectElement2 addresses.
    /// </summary>
    sealed class PickingSrv : CHaSrv
    {
        public override string SrvName => "Map Service";
        public override Task<bool> OnCmdMsg(CmdMsg nCmdMsg, string sTargetService, object vaData1 = null, int nData2 = 0, Refer<object> vaOut = null)
        {
            vaOut.Value = "J7";
            return Task.FromResult(true);
        }
    }

    [Fact]
    public async Task AnElementPickedByTheMapServiceGivesItsId()
    {
        // The current manager is kept so the finally block can switch the process-wide context
        // back.
        var current = CHaSrvMgr.Instance;
        var mgr = new CHaSrvMgr();
        new PickingSrv().Init(mgr);
        CHaSrvMgr.SwitchContext(mgr);
        try { Assert.Equal("J7", await CHaMapSelection.SelectElement2(1, 0)); }
        finally { CHaSrvMgr.SwitchContext(current); }
    }

    [Fact]
    public async Task APickOfOneBackLayerFeatureGivesItsShape()
    {
        var net = await Net.Create(("P1", 0, 0, 10, 0, 100));
        // The pick looks only at the map layer at this index, here the pipe layer.
        var pick = new CHaSrvHotSelect { BackLayerIndex = net.Map.Layers.IndexOf(net.Layer("Pipe")) };
        // The user's click comes while the pick waits in this mode, as HideAndExcuteAction sets it.
        void Set(string field, object value) => typeof(CHaSrvHotSelect).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(pick, value);
        Set("m_nSelMode", GlobalEnum.HotSelMode.HotSelModeBackSingle);
        Set("m_bSelectElement", true);
        // The click at (5, 0) lands midway along P1. Afterwards the pick is inactive and hands
        // back P1's shape, a polyline of length 10.
        pick.HitTest(Net.Pt(5, 0), 0);
        Assert.Equal((false, 10.0), (pick.IsActive(), (pick.GetObject() as Polyline)?.Length));
    }

    [Fact]
    public async Task ShapefileIsWrittenAndReadBack()
    {
        var net = await Net.Create(("P1", 0, 0, 10, 0, 100));
        var dir = System.IO.Path.Combine(net.Dir, "Shapes");
        System.IO.Directory.CreateDirectory(dir);
        // The shapefile takes its fields from the network's Junction class. When the map has no
        // spatial reference, 3857 is used instead.
        Assert.True(await CHaProGeoDBSrv.CreateFeatureClass(dir, "Hydrants", "POINT", net.Gdb + "\\Junction", net.Map.SpatialReference ?? SpatialReferenceBuilder.CreateSpatialReference(3857)));
        using (var fc = CHaLayerSrv.OpenShapefile(dir, "Hydrants.shp"))
        using (var buf = fc.CreateRowBuffer())
        {
            buf["MOID"] = "H1"; buf["DIAMETER"] = 6.0; buf["SHAPE"] = Net.Pt(3, 4);
            // The row is written through the class opened by folder and file name. The edits are
            // saved before the file is reopened through the single-path overload.
            fc.CreateRow(buf).Dispose();
        }
        await ArcGIS.Desktop.Core.Project.Current.SaveEditsAsync();

        using var back = await CHaLayerSrv.OpenShapefile(dir + "\\Hydrants.shp");
        using var c = back.Search();
        Assert.True(c.MoveNext());
        var f = (Feature)c.Current;
        Assert.Equal(("H1", 6.0, 3.0, 4.0), ((string)f["MOID"], (double)f["DIAMETER"], ((MapPoint)f.GetShape()).X, ((MapPoint)f.GetShape()).Y));
        Assert.False(c.MoveNext());
        Assert.Equal(GeometryType.Point, back.GetDefinition().GetShapeType());
    }

    [Fact]
    public async Task ShapefileOpensFromAFolderWhoseNameStartsWithItsName()
    {
        var net = await Net.Create(("P1", 0, 0, 10, 0, 100));
        // The folder's name begins with the shapefile's own name, and GetITable must still resolve
        // to Hydrants.shp inside it.
        var dir = System.IO.Path.Combine(net.Dir, "HydrantsData");
        System.IO.Directory.CreateDirectory(dir);
        Assert.True(await CHaProGeoDBSrv.CreateFeatureClass(dir, "Hydrants", "POINT", net.Gdb + "\\Junction", net.Map.SpatialReference ?? SpatialReferenceBuilder.CreateSpatialReference(3857)));

        using var fc = await CHaCommonMapUtl.GetITable(dir, "Hydrants", "Shapefile Feature Class", false);
        Assert.NotNull(fc);
        Assert.Equal(GeometryType.Point, ((FeatureClass)fc).GetDefinition().GetShapeType());
    }
}
