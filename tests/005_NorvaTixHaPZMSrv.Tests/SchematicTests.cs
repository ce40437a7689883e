/*
 * Checks the pressure zone views in a project opened by the main add-in, with two zones written
 * straight into the engine's output tables. The schematic must place each zone by elevation, the
 * PZM service's summary must list the zones, and drawing a flat zone in the mass balance picture
 * must leave its elevations unchanged. The ZoneProject fixture is built once for the class before
 * any test, so every test sees the same two zones.
 */
using System.IO;
using Path = System.IO.Path;
using NorvaTix.HaPZMSrv.Controls;
using NorvaTix.HaPZMSrv.Schematic.UI;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.MindFusion.Diagramming;
using Obvebex.MindFusion.Diagramming.WinForms;
using Xunit;

/// <summary>A project with the engine's zone output of two pressure zones, opened by the main add-in.</summary>
public class ZoneProject
{
    /// <summary>
    /// The project is started, its tables made and the initialize button clicked before the zone
    /// output is written into the project's output folder.
    /// </summary>
    public ZoneProject()
    {
        Host.Start(Host.MakeProject());
        Host.MakeTables(NorvaTix.HaGUI.mdlHaGUI.SwitchContext);
        Host.Click("ButtonInitialize");
        SchematicTests.ZoneTables(("HIGH", 120, 150), ("LOW", 20, 60));
    }
}

public class SchematicTests : IClassFixture<ZoneProject>
{
    /// <summary>The engine's zone output of the active scenario: the zones (in its column order) and their adjacencies.</summary>
    public static void ZoneTables(params (string id, double minElev, double maxElev)[] zones)
    {
        // The output folder sits beside the project key with a .OUT suffix. Backslashes become the
        // platform's separator so the path also works off Windows.
        var dir = CHaPrjSrv.GetPrjKey().Replace('\\', Path.DirectorySeparatorChar) + ".OUT/SCENARIO";
        Directory.CreateDirectory(dir);
        var names = new[] { "ID", "DESCRIPT", "START_NODE", "LAST_RUN", "AREA", "ZONE_IDX", "NODES", "LINKS", "ND_NOELV", "ND_NODMN", "MIN_ELEV",
            "MAX_ELEV", "POS_DEMAND", "NEG_DEMAND", "PIPE_LEN", "INFLOW", "OUTFLOW", "MIN_PRESS", "MAX_PRESS", "MIN_HEAD", "MAX_HEAD", "OUT_TIME",
            "MIN_WQ", "MAX_WQ", "RESERVED", "COLOR", "AREA_TYPE", "AREA_ID", "HEAD_MIN", "HEAD_MAX", "ZONE_FLD" };
        var text = new[] { "ID", "DESCRIPT", "START_NODE", "LAST_RUN", "AREA", "OUT_TIME", "AREA_ID", "ZONE_FLD" };
        // Columns listed in text are character fields 20 wide, and all others are numeric, 20 wide
        // with 3 decimals.
        Host.CreateTable(new HnTableInfo { m_sName = "PZMZONE" }, dir, "PZMZONE.DBF", string.Join(",", names.Select(n => n + (text.Contains(n) ? ":C:20" : ":N:20:3"))));
        // The adjacencies and the boundary elements of each kind: none here, the zones stand apart.
        foreach (var name in new[] { "PZMADJ", "PZMTANK", "PZMRESERVOIR", "PZMPUMP", "PZMVALVE", "PZMPIPE" })
            Host.CreateTable(new HnTableInfo { m_sName = name }, dir, name + ".DBF", "ID:C:20,ELMID:C:20,TYPE:N:4:0,ADJZONE:C:60");
        // Each zone row gets a description, its elevation range and ZONEID as its zone field.
        foreach (var (id, minElev, maxElev) in zones)
            Host.AddRecord(CHaXDBSrv.Instance.OpenTable(Path.Combine(dir, "PZMZONE")), "ID", id, "DESCRIPT", "Zone " + id, "MIN_ELEV", minElev, "MAX_ELEV", maxElev, "ZONE_FLD", "ZONEID");
    }

    /// <summary>
    /// Returns every control of type T in the tree under c, with the children's matches first and c
    /// itself last.
    /// </summary>
    static IEnumerable<T> All<T>(System.Windows.Forms.Control c) where T : System.Windows.Forms.Control =>
        c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(All<T>).Concat(c is T t ? new[] { t } : new T[0]);

    [Fact]
    public void TheSchematicShowsEachPressureZoneAtItsElevation()
    {
        Host.Click("DocWinSchematic_ShowButton");

        // Zone shapes are the nodes tagged with a PressureZoneUI in the diagram view named dgvPZM,
        // keyed by zone id with their bounds.
        var zones = All<DiagramView>(conDocWinSchematic.Default).Where(v => v.Name == "dgvPZM").SelectMany(v => v.Diagram.Nodes.OfType<ShapeNode>())
            .Where(n => n.Tag is PressureZoneUI).ToDictionary(n => ((PressureZoneUI)n.Tag).Zone.ZoneID, n => n.Bounds);
        Assert.Equal(new[] { "HIGH", "LOW" }, zones.Keys.OrderBy(k => k));
        // Elevation runs down the page, so the higher zone sits above the lower one.
        Assert.True(zones["HIGH"].Top < zones["LOW"].Top);
        // The schematic must load without showing its load-failure message.
        Assert.DoesNotContain(Host.Shown, t => t.Contains("Could not load PZM data"));
    }

    [Fact]
    public void ThePzmServiceShowsTheZoneSummary()
    {
        // The command goes through the service manager, and exactly one summary form is expected
        // to be open after it.
        Host.Run(() => Obvebex.HaSrvReg.CHaSrvMgr.Instance.SendCmdMsg(1000, "PZM Service", null, 3));
        var summary = System.Windows.Forms.Application.OpenForms.OfType<NorvaTix.HaPZMSrv.Forms.frmPZMSummary>().Single();
        var sheet = All<FarPoint.Win.Spread.FpSpread>(summary).Single().ActiveSheet;
        // The sheet's first column holds the zone ids, one row per zone.
        Assert.Equal(new[] { "HIGH", "LOW" }, Enumerable.Range(0, sheet.RowCount).Select(r => sheet.Cells[r, 0].Text));
        summary.Close();
    }

    [Fact]
    public void TheMassBalancePictureOfAFlatZoneLeavesItsElevationsAlone()
    {
        // Equal minimum and maximum give the zone no elevation range.
        var zone = new NorvaTix.HaPZMSrv.MassBalance.Element.PressureZone("FLAT") { MinElevation = 100, MaxElevation = 100 };
        var page = new System.Windows.Forms.PictureBox { Width = 800, Height = 800 };
        var rendering = NorvaTix.HaPZMSrv.MassBalance.CHaPZMRendering.Instance;
        rendering.Page = page;
        rendering.Config = new Dictionary<string, object> { ["SHOW_COLOR"] = false, ["SHOW_ZFLOW"] = false };
        using (var bitmap = new System.Drawing.Bitmap(page.Width, page.Height))
        using (var g = System.Drawing.Graphics.FromImage(bitmap))
            rendering.FillGraph(g, zone);
        // Drawing (and any repaint) shows the zone as it is: its minimum stays 100.
        Assert.Equal((100.0, 100.0), (zone.MinElevation, zone.MaxElevation));
    }
}
