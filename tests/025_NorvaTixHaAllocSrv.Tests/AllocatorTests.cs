using System.IO;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Mapping;
using NorvaTix.HaAllocSrv;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using Xunit;

/// <summary>
/// The demand allocator on a project made by the test: three junctions J1 (0,0), J2 (100,0), J3 (50,100) on the
/// map and in the model tables, with parcels and meters beside them.
/// </summary>
public class AllocatorTests : AddInTestHost
{
    static Polygon Box(double x0, double y0, double x1, double y1) => PolygonBuilderEx.CreatePolygon(EnvelopeBuilderEx.CreateEnvelope(Pt(x0, y0), Pt(x1, y1)), Sr);

    static Task MakeProject() => ThreeJunctions(new object[] { "ID", "RES", "COEFF", 0.001, "DMDFLD", "Demand1" }, new object[] { "ID", "COM", "COEFF", 0.002, "DMDFLD", "Demand2" });

    [Fact]
    public async Task ThiessenPolygonsAreBuiltAroundTheJunctions()
    {
        await MakeProject();
        var cells = await Layer("Thiessen", GeometryType.Polygon, new[] { "HX_JNTID" });
        var junctions = MapView.Active.Map.GetLayersAsFlattenedList().OfType<FeatureLayer>().First(l => l.Name == "Junction").GetFeatureClass();
        var build = typeof(CHaAllocSrv).Assembly.GetType("NorvaTix.HaAllocSrv.mdlThiessenPolygon").GetMethod("CreateThiessenEx");
        var boundary = Box(-50, -50, 150, 150);
        Assert.True(await (Task<bool>)build.Invoke(null, new object[] { cells, boundary, junctions.Search(null, false), 3, 0.0, true, false }));

        var result = new Dictionary<string, Geometry>();
        using (var c = cells.Search(null, false))
            while (c.MoveNext()) result[(string)c.Current["HX_JNTID"]] = ((Feature)c.Current).GetShape();
        Assert.Equal(new[] { "J1", "J2", "J3" }, result.Keys.OrderBy(k => k));
        // Each cell holds its own junction and not the others, and together they cover the boundary.
        Assert.True(GeometryEngine.Instance.Contains(result["J1"], Pt(0, 0)) && !GeometryEngine.Instance.Contains(result["J1"], Pt(100, 0)));
        Assert.True(GeometryEngine.Instance.Contains(result["J3"], Pt(50, 100)) && !GeometryEngine.Instance.Contains(result["J3"], Pt(0, 0)));
        Assert.Equal(200.0 * 200.0, result.Values.Sum(g => GeometryEngine.Instance.Area(g)), 3);
        // The boundary between J1 and J2 is the line x = 50.
        Assert.Equal(50.0, result["J1"].Extent.XMax, 6);
    }

    [Fact]
    public async Task DemandIsAllocatedFromPolygonsAndFromMetersToJunctions()
    {
        await MakeProject();
        await Layer("Parcels", GeometryType.Polygon, new[] { "JNT", "USAGE" }, new object[] { Box(-50, -50, 50, 50), "J1", "RES" }, new object[] { Box(50, -50, 100, 50), "J2", "COM" });
        var info = new CHaAllocInfo { m_nAllocateMethod = 1, m_sIntersectedFile = Gdb + "\\Parcels" };
        var tables = new[] { CHaXDBSrv.Instance.OpenTableEx(44), CHaXDBSrv.Instance.OpenTableEx(122) };
        await new CHaAllocProcessing(info) { m_oTable = tables, m_sJntFld = "JNT", m_sUsageFld = "USAGE" }.Allocate();
        // Area times the usage's water duty, in the usage's demand field: 10000 x 0.001 and 5000 x 0.002.
        Assert.Equal(10.0, Record(16, "J1").Item(2).ToDouble, 6);
        Assert.Equal(10.0, Record(16, "J2").Item(4).ToDouble, 6);
        Assert.Equal(0.0, Record(16, "J3").Item(2).ToDouble);
        Assert.Equal(1, info.m_nLastMethod);
        Assert.Equal(10000.0, Record(44, "RES").Item(5).ToDouble, 6);

        // Meters go to their closest junction, which they keep; their demand times their usage's water duty is added (demands are not overwritten now).
        var meters = await Layer("Meters", GeometryType.Point, new[] { "DMD:double", "USE", "HX_JNT" }, new object[] { Pt(55, 90), 2.5, "RES", "" }, new object[] { Pt(10, 5), 1.5, "RES", "" });
        info = new CHaAllocInfo { m_nAllocateMethod = 3, m_sMeterFile = Gdb + "\\Meters", m_sMeterDemandFld = "DMD", m_bOverwriteDmd = false };
        await new CHaAllocProcessing(info) { m_oTable = tables, m_sUsageFld = "USE" }.Allocate();
        Assert.Equal(0.0025, Record(16, "J3").Item(2).ToDouble, 6);
        Assert.Equal(10.0015, Record(16, "J1").Item(2).ToDouble, 6);
        using (var c = meters.Search(null, false))
        {
            var assigned = new List<string>();
            while (c.MoveNext()) assigned.Add((string)c.Current["HX_JNT"]);
            Assert.Equal(new[] { "J3", "J1" }, assigned);
        }
        foreach (var t in tables) t.Reset();
    }

    [Fact]
    public async Task TheUsageReportCountsThePolygonsThatTookTheDefaultWaterDuty()
    {
        await MakeProject();
        // A blank usage and one the usage table lacks take the default water duty (1): 1000 + 1500 to J3.
        await Layer("Parcels", GeometryType.Polygon, new[] { "JNT", "USAGE" }, new object[] { Box(-50, -50, 50, 50), "J1", "RES" }, new object[] { Box(50, -50, 100, 50), "J2", "COM" },
            new object[] { Box(0, 50, 20, 100), "J3", "" }, new object[] { Box(20, 50, 50, 100), "J3", "IND" });
        var info = new CHaAllocInfo { m_nAllocateMethod = 1, m_sIntersectedFile = Gdb + "\\Parcels" };
        var tables = new[] { CHaXDBSrv.Instance.OpenTableEx(44), CHaXDBSrv.Instance.OpenTableEx(122) };
        await new CHaAllocProcessing(info) { m_oTable = tables, m_sJntFld = "JNT", m_sUsageFld = "USAGE" }.Allocate();
        Assert.Equal(2500.0, Record(16, "J3").Item(2).ToDouble, 6);
        Assert.Equal(2500.0, info.m_rDefaultArea, 6);
        // The report's total is what the demand set received: 10 + 10 + 2500.
        using var report = new frmAddOnAllocateReport { m_oTable = tables[0] };
        Assert.True(report.Init(info));
        Assert.Equal(2520.0, double.Parse(report.txtTotal.Text), 6);
        // Again without the COM parcel: the COM row holds nothing from the run before, and the total is 10 + 2500 again.
        await Layer("Parcels2", GeometryType.Polygon, new[] { "JNT", "USAGE" }, new object[] { Box(-50, -50, 50, 50), "J1", "RES" },
            new object[] { Box(0, 50, 20, 100), "J3", "" }, new object[] { Box(20, 50, 50, 100), "J3", "IND" });
        info.m_sIntersectedFile = Gdb + "\\Parcels2";
        await new CHaAllocProcessing(info) { m_oTable = tables, m_sJntFld = "JNT", m_sUsageFld = "USAGE" }.Allocate();
        Assert.Equal(0.0, Record(44, "COM").Item(5).ToDouble);
        using var again = new frmAddOnAllocateReport { m_oTable = tables[0] };
        Assert.True(again.Init(info));
        Assert.Equal(2510.0, double.Parse(again.txtTotal.Text), 6);
        foreach (var t in tables) t.Reset();
    }

    [Fact]
    public async Task MetersAreImportedFromTheDataFileTheUserChooses()
    {
        await MakeProject();
        var srv = new CHaAllocSrv();
        Assert.True(srv.Init(Mgr));
        Assert.True(await Mgr.SendCmdMsg(CmdMsg.CmdMsgOnPrjInit, "Allocator Service", null, 0, new Refer<object>()));
        // The user picks the meter file in the engine's file dialog, then takes the X and Y columns the form offers.
        var file = Path.Combine(Root, "Meters.csv");
        File.WriteAllText(file, "X,Y,METER,DMD\n10,5,M1,2.5\n55,90,M2,1.5\n");
        Environment.SetEnvironmentVariable("HOST_DIALOG_FILES", file);
        Answer = f =>
        {
            if (f.GetType().Name != "frmCreateMeters") return false;
            f.Controls.OfType<System.Windows.Forms.Button>().Single(b => b.Text == "OK").PerformClick();
            return true;
        };
        try { Click("ButtonsAllocImportMeterData", "NorvaTix_HaAllocSrv_"); }
        finally { Answer = f => false; }
        var meters = MapView.Active.Map.GetLayersAsFlattenedList().OfType<FeatureLayer>().Single(l => l.Name == "Meters");
        var rows = new List<(string id, double dmd, MapPoint at)>();
        using (var c = meters.Search()) while (c.MoveNext()) rows.Add(((string)c.Current["METER"], (double)c.Current["DMD"], (MapPoint)((Feature)c.Current).GetShape()));
        Assert.Equal(new[] { ("M1", 2.5, 10.0, 5.0), ("M2", 1.5, 55.0, 90.0) }, rows.Select(r => (r.id, r.dmd, r.at.X, r.at.Y)));
    }

    /// <summary>Hands the active tool the sketch the user would have drawn.</summary>
    static async Task Sketch(Geometry g) => Assert.True(await ((MapTool)FrameworkApplication.ActiveTool).OnSketchCompleteAsync(g));

    static Polyline Line(double x0, double y0, double x1, double y1) => PolylineBuilderEx.CreatePolyline(new[] { Pt(x0, y0), Pt(x1, y1) }, Sr);

    [Fact]
    public async Task PolygonsAreSplitUnionedAndSubtractedWithTheTools()
    {
        await MakeProject();
        var polys = await Layer("Polys", GeometryType.Polygon, new[] { "JNT", "USAGE" }, new object[] { Box(0, 0, 100, 100), "J1", "RES" }, new object[] { Box(80, 0, 180, 100), "J2", "COM" });
        // The active polygon layer is the registered one below the top of the map.
        await Layer("Meters", GeometryType.Point, new[] { "DMD:double" });
        Table(71, new object[] { "FILE", Gdb + "\\Polys", "TYPE", 0, "JNTIDFLD", "JNT", "USAGEFLD", "USAGE" });
        // The project's allocator settings file, where the active layer is kept.
        File.WriteAllText(Path.Combine(Dir, "NetworkBuilder.ini"), "");
        var srv = new CHaAllocSrv();
        Assert.True(srv.Init(Mgr));
        Assert.True(await Mgr.SendCmdMsg(CmdMsg.CmdMsgOnPrjInit, "Allocator Service", null, 0, new Refer<object>()));

        double[] Areas() { var l = new List<double>(); using (var c = polys.Search(null, false)) while (c.MoveNext()) l.Add(GeometryEngine.Instance.Area(((Feature)c.Current).GetShape())); return l.OrderBy(a => a).ToArray(); }

        // Split: pick the first polygon, then draw a line across it at x = 40.
        await FrameworkApplication.SetCurrentToolAsync("ToolsAllocSplitPolygon");
        await Sketch(Box(10, 40, 20, 50));
        await Sketch(Line(40, -10, 40, 110));
        Assert.Equal(new[] { 4000.0, 6000.0, 10000.0 }, Areas());

        // Union: the two halves become one again.
        await FrameworkApplication.SetCurrentToolAsync("ToolsAllocUnion");
        await Sketch(Box(10, 40, 20, 50));
        await Sketch(Box(60, 40, 70, 50));
        Assert.Equal(new[] { 10000.0, 10000.0 }, Areas());

        // Subtract: the first polygon picked is cut out of the second, the one to subtract from, where they overlap (x 80 to 100).
        await FrameworkApplication.SetCurrentToolAsync("ToolsAllocSubtract");
        await Sketch(Box(10, 40, 20, 50));
        await Sketch(Box(150, 40, 160, 50));
        using (var c = polys.Search(null, false))
        {
            Assert.True(c.MoveNext());
            Assert.Equal("J2", c.Current["JNT"]);
            var left = ((Feature)c.Current).GetShape();
            Assert.Equal((8000.0, 100.0, 180.0), (GeometryEngine.Instance.Area(left), left.Extent.XMin, left.Extent.XMax));
            Assert.False(c.MoveNext());
        }
    }

    [Fact]
    public async Task SubtractingAPolygonFromOneWhollyInsideItLeavesBoth()
    {
        await MakeProject();
        var polys = await Layer("Polys", GeometryType.Polygon, new[] { "JNT", "USAGE" }, new object[] { Box(40, 40, 60, 60), "J1", "RES" }, new object[] { Box(0, 0, 100, 100), "J2", "COM" });
        await Layer("Meters", GeometryType.Point, new[] { "DMD:double" });
        Table(71, new object[] { "FILE", Gdb + "\\Polys", "TYPE", 0, "JNTIDFLD", "JNT", "USAGEFLD", "USAGE" });
        File.WriteAllText(Path.Combine(Dir, "NetworkBuilder.ini"), "");
        var srv = new CHaAllocSrv();
        Assert.True(srv.Init(Mgr));
        Assert.True(await Mgr.SendCmdMsg(CmdMsg.CmdMsgOnPrjInit, "Allocator Service", null, 0, new Refer<object>()));
        // The large polygon is picked to cut with, then the small one inside it to subtract from: nothing of it would be left.
        await FrameworkApplication.SetCurrentToolAsync("ToolsAllocSubtract");
        await Sketch(Box(10, 10, 20, 20));
        await Sketch(Box(45, 45, 55, 55));
        var areas = new List<double>();
        using (var c = polys.Search(null, false)) while (c.MoveNext()) areas.Add(GeometryEngine.Instance.Area(((Feature)c.Current).GetShape()));
        Assert.Equal(new[] { 400.0, 10000.0 }, areas);
    }

    /// <summary>A project with the polygon layer Polys on the map, registered with the given type, and the allocator started on it.</summary>
    static async Task RegisteredPolys(int type)
    {
        await MakeProject();
        await Layer("Polys", GeometryType.Polygon, new[] { "JNT", "USAGE" });
        Table(71, new object[] { "FILE", Gdb + "\\Polys", "TYPE", type, "JNTIDFLD", "JNT", "USAGEFLD", "USAGE" });
        var srv = new CHaAllocSrv();
        Assert.True(srv.Init(Mgr));
        Assert.True(await Mgr.SendCmdMsg(CmdMsg.CmdMsgOnPrjInit, "Allocator Service", null, 0, new Refer<object>()));
    }

    [Fact]
    public async Task APolygonLayerAtTheTopOfTheMapStaysRegisteredAndBecomesTheActiveLayer()
    {
        // A new layer goes to the top of the map.
        await RegisteredPolys(0);
        // The user activates the registered layer and closes the dialog.
        Answer = f =>
        {
            if (!(f is frmAddOnRegPolygon d)) return false;
            if (d.lstView.Items.Count > 0) d.lstView.Items[0].Selected = true;
            d.cmdActivate.PerformClick();
            d.cmdClose.PerformClick();
            return true;
        };
        try { Click("ButtonsAllocRegPolyLayer", "NorvaTix_HaAllocSrv_"); }
        finally { Answer = f => false; }
        Assert.Equal("JNT", mdlHaAllocSrv.GetActiveRegPolyJntFld());
        Assert.Equal("Polys", (await mdlHaAllocSrv.GetActivePolyLayer())?.Name);
    }

    [Fact]
    public async Task ALayersTypeIsKeptWhenTheRegistrationListIsSavedAgain()
    {
        await RegisteredPolys(1);
        // The user opens Add and closes it without adding: the list is saved again.
        bool added = false;
        Answer = f =>
        {
            if (f is frmAddOnAddPolyLyr a) { a.Close(); return true; }
            if (!(f is frmAddOnRegPolygon d)) return false;
            if (added) d.cmdClose.PerformClick(); else d.BeginInvoke(new Action(() => d.cmdAdd.PerformClick()));
            added = true;
            return true;
        };
        try { Click("ButtonsAllocRegPolyLayer", "NorvaTix_HaAllocSrv_"); }
        finally { Answer = f => false; }
        var reg = CHaXDBSrv.Instance.OpenTableEx(71);
        var rec = new Obvebex.DataAccess.HnRecord();
        Assert.True(reg.RecTop(1) && reg.FetchRecord(rec));
        reg.Reset();
        Assert.Equal(1, rec.Item(2).ToInt32);
    }

    [Fact]
    public async Task UsageRowsTypedIntoTheManagersGridAreSavedWhenItCloses()
    {
        await MakeProject();
        var srv = new CHaAllocSrv();
        Assert.True(srv.Init(Mgr));
        Assert.True(await Mgr.SendCmdMsg(CmdMsg.CmdMsgOnPrjInit, "Allocator Service", null, 0, new Refer<object>()));
        // The user appends a usage to the demand grid and closes the manager, then opens it again and closes it.
        Answer = f =>
        {
            if (!(f is frmAddOnAllocate d)) return false;
            var sheet = d.spd[0].ActiveSheet;
            int r = sheet.RowCount++;
            sheet.Cells[r, 0].Text = "IND";
            sheet.Cells[r, 1].Text = "0.5";
            sheet.Cells[r, 2].Text = "Demand2";
            sheet.Cells[r, 3].Text = "Industrial";
            d.cmdClose.PerformClick();
            return true;
        };
        try { Click("ButtonsAllocManager", "NorvaTix_HaAllocSrv_"); }
        finally { Answer = f => false; }
        Answer = f => { if (!(f is frmAddOnAllocate d)) return false; d.cmdClose.PerformClick(); return true; };
        try { Click("ButtonsAllocManager", "NorvaTix_HaAllocSrv_"); }
        finally { Answer = f => false; }
        // The demand field read back into the grid is saved again as the field's name.
        var usage = Record(44, "IND");
        Assert.Equal((0.5, "Industrial", "Demand2"), (usage.Item(3).ToDouble, Convert.ToString(usage.Item(2).Value).Trim(), Convert.ToString(usage.Item(4).Value).Trim()));
    }

    [Fact]
    public async Task UsageRowsAreSavedWhenTheManagerClosesWithTheScalingFactorCleared()
    {
        await MakeProject();
        var srv = new CHaAllocSrv();
        Assert.True(srv.Init(Mgr));
        Assert.True(await Mgr.SendCmdMsg(CmdMsg.CmdMsgOnPrjInit, "Allocator Service", null, 0, new Refer<object>()));
        // The user clears the scaling factor, appends a usage to the demand grid and closes the manager.
        Answer = f =>
        {
            if (!(f is frmAddOnAllocate d)) return false;
            Find<System.Windows.Forms.TextBox>(d, "txtScalingFactor").Text = "";
            var sheet = d.spd[0].ActiveSheet;
            int r = sheet.RowCount++;
            sheet.Cells[r, 0].Text = "IND";
            d.cmdClose.PerformClick();
            return true;
        };
        try { Click("ButtonsAllocManager", "NorvaTix_HaAllocSrv_"); }
        finally { Answer = f => false; }
        Assert.Equal("IND", Convert.ToString(Record(44, "IND").Item(1).Value).Trim());
    }

    [Fact]
    public async Task AUsageFileSavedFromTheManagerLoadsBackWithCommasInItsText()
    {
        await MakeProject();
        var srv = new CHaAllocSrv();
        Assert.True(srv.Init(Mgr));
        Assert.True(await Mgr.SendCmdMsg(CmdMsg.CmdMsgOnPrjInit, "Allocator Service", null, 0, new Refer<object>()));
        // The user describes RES, saves the usages to a file, clears the description and loads the file back.
        var file = Path.Combine(Root, "Usage.wdf");
        Environment.SetEnvironmentVariable("HOST_DIALOG_FILES", file + ":" + file);
        string[] loaded = null;
        Answer = f =>
        {
            if (!(f is frmAddOnAllocate d)) return false;
            var sheet = d.spd[0].ActiveSheet;
            sheet.Cells[0, 3].Text = "Houses, flats";
            d.Save.PerformClick();
            sheet.Cells[0, 3].Text = "";
            d.LoadButton.PerformClick();
            loaded = Enumerable.Range(0, sheet.RowCount).Select(r => sheet.Cells[r, 0].Text + "|" + sheet.Cells[r, 3].Text).ToArray();
            d.cmdClose.PerformClick();
            return true;
        };
        try { Click("ButtonsAllocManager", "NorvaTix_HaAllocSrv_"); }
        finally { Answer = f => false; }
        Assert.Equal(new[] { "RES|Houses, flats", "COM|" }, loaded);
    }

    [Fact]
    public async Task CheckingUsageTypesAddsThoseOfPolygonsAfterOneWithoutAUsage()
    {
        await RegisteredPolys(2);
        await Features(Gdb, "Polys", new object[] { Box(0, 0, 10, 10), "J1", null }, new object[] { Box(10, 0, 20, 10), "J2", "IND" });
        // The user checks the usage types of the intersected layer and closes the manager.
        Answer = f =>
        {
            if (!(f is frmAddOnAllocate d)) return false;
            d.optDemandSource[1].Checked = true;
            d.CheckUT.PerformClick();
            d.cmdClose.PerformClick();
            return true;
        };
        try { Click("ButtonsAllocManager", "NorvaTix_HaAllocSrv_"); }
        finally { Answer = f => false; }
        Assert.Equal("IND", Convert.ToString(Record(44, "IND").Item(1).Value).Trim());
    }

    [Fact]
    public async Task AnEmptyGridRowSavesNoUsage()
    {
        await MakeProject();
        var srv = new CHaAllocSrv();
        Assert.True(srv.Init(Mgr));
        Assert.True(await Mgr.SendCmdMsg(CmdMsg.CmdMsgOnPrjInit, "Allocator Service", null, 0, new Refer<object>()));
        // The user adds an empty row after RES and COM, then a filled one, and closes the manager.
        Answer = f =>
        {
            if (!(f is frmAddOnAllocate d)) return false;
            var sheet = d.spd[0].ActiveSheet;
            sheet.RowCount += 2;
            sheet.Cells[sheet.RowCount - 1, 0].Text = "IND";
            d.cmdClose.PerformClick();
            return true;
        };
        try { Click("ButtonsAllocManager", "NorvaTix_HaAllocSrv_"); }
        finally { Answer = f => false; }
        var ids = new List<string>();
        var t = CHaXDBSrv.Instance.OpenTableEx(44);
        var rec = new Obvebex.DataAccess.HnRecord();
        if (t.RecTop(1)) do { if (t.FetchRecord(rec)) ids.Add(Convert.ToString(rec.Item(1).Value).Trim()); } while (t.RecSkip(1));
        t.Reset();
        Assert.Equal(new[] { "RES", "COM", "IND" }, ids);
    }
}
