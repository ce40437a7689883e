/*
 * Drives the add-in through the host, with the module initialised once for all tests by the shared
 * ModuleFixture. Tests run against one project and build on what earlier tests left, so each one
 * digitizes in its own area of coordinates. Each test finds its new elements by comparing layer
 * MOIDs before and after a tool or button. Dialogs are answered through Host.Answer, which the
 * tests reset in finally so that later tests see no answers. Results are checked on the map
 * layers, on the model tables opened through CHaXDBSrv, and in the messages the host shows.
 */
using System.IO;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Mapping;
using NorvaTix.HaGUI;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using Xunit;

/// <summary>The add-in as the host runs it: one module, one project made here, initialised once.</summary>
public class ModuleFixture
{
    /// <summary>
    /// xUnit builds this once for the "Module" collection. The order matters: the host starts on a
    /// new project, then tables are made on the module's context, then Initialize registers the
    /// services and opens the project.
    /// </summary>
    public ModuleFixture()
    {
        Host.Start(Host.MakeProject());
        Host.MakeTables(mdlHaGUI.SwitchContext);
        Host.Click("ButtonInitialize");
    }
}

/// <summary>
/// xUnit runs the tests of one collection one after another, so the shared project is never edited
/// by two tests at once.
/// </summary>
[CollectionDefinition("Module")]
public class ModuleCollection : ICollectionFixture<ModuleFixture> { }

[Collection("Module")]
public class ModuleTests
{
    static MapPoint Pt(double x, double y) => MapPointBuilderEx.CreateMapPoint(x, y, Host.Sr);

    /// <summary>
    /// Single throws unless exactly one feature layer has the name.
    /// </summary>
    static FeatureLayer Layer(string name) => MapView.Active.Map.GetLayersAsFlattenedList().OfType<FeatureLayer>().Single(l => l.Name == name);

    static List<string> Ids(string layer)
    {
        var ids = new List<string>();
        // Reads the MOID of every feature in the layer, as a string.
        using (var c = Layer(layer).Search()) while (c.MoveNext()) ids.Add(Convert.ToString(c.Current["MOID"]));
        return ids;
    }

    /// <summary>Digitizes a junction with the tool; the engine names it.</summary>
    static string AddJunction(double x, double y)
    {
        var before = Ids("Junction");
        Host.Sketch("ToolsEdit_AddJunction", Pt(x, y));
        // Fails unless the tool added exactly one junction.
        return Ids("Junction").Except(before).Single();
    }

    [Fact]
    public void InitializeRegistersTheServicesAndOpensTheProjectBehindTheRefusedLicence()
    {
        // Each of the seven services must be registered by the fixture's Initialize click.
        foreach (var name in new[] { "Message Service", "DB Service", "Map Service", "Application Service", "Model Service", "PZM Service", "Live Data Service" })
            Assert.NotNull(CHaSrvMgr.Instance.GetSrv(name));
        Assert.True(mdlHaGUI.g_oSrv.AppReady);
        Assert.True(mdlHaGUI.g_oSrv.PrjReady);
        Assert.True(FrameworkApplication.State.Contains("GarsaLor_Project_Ready"));

        // The licence checks refuse: no licence type, no suite.
        Assert.Equal(-1, (int)CHaADPDesktop.GetLicenseType());
        Assert.False(HxDll.IsSuite());
        Assert.False(FrameworkApplication.State.Contains("GarsaLor_Project_Suite_Ready"));
    }

    [Fact]
    public void InitializeClickedTwiceWhileTheFirstClickRunsStaysBusy()
    {
        // Reflection reaches the button object behind the plug-in wrapper and its private
        // m_bProcessing flag.
        var wrapper = FrameworkApplication.GetPlugInWrapper("NorvaTix_HaGUI_ButtonInitialize", true);
        var button = wrapper.GetType().GetField("Instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(wrapper);
        var processing = button.GetType().GetField("m_bProcessing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // With a shared folder set, the first click waits on the pull; the second comes meanwhile and is turned away.
        var ini = Path.Combine(Host.Dir, "project.ini");
        // The ini's Syncing entry points at a shared folder under Host.Root, which makes the first
        // Execute wait on the pull.
        File.WriteAllText(ini, "[General]\r\nSyncing={\"path\":\"" + Path.Combine(Host.Root, "shared") + "\",\"option\":1}\r\n");
        var busy = new List<bool>();
        try
        {
            // Both Execute calls run in one delegate, so the second arrives while the first is
            // still processing.
            Host.Run(() =>
            {
                ((System.Windows.Input.ICommand)wrapper).Execute(null);
                busy.Add((bool)processing.GetValue(button));
                ((System.Windows.Input.ICommand)wrapper).Execute(null);
                busy.Add((bool)processing.GetValue(button));
                return Task.CompletedTask;
            });
        }
        finally { File.Delete(ini); }
        // The flag is true after each call, so the second call does not start or end a run of its
        // own.
        Assert.Equal(new[] { true, true }, busy);
        // Once Run returns, the first click has finished and cleared the flag.
        Assert.False((bool)processing.GetValue(button));
    }

    [Fact]
    public void TheToolsDigitizeAJunctionAndAPipeBetweenTwoJunctions()
    {
        var from = AddJunction(0, 0);
        var to = AddJunction(100, 0);
        Assert.NotEqual(from, to);
        var pipes = Ids("Pipe");
        Host.Sketch("ToolsEdit_AddPipe", PolylineBuilderEx.CreatePolyline(new[] { Pt(0, 0), Pt(100, 0) }, Host.Sr));
        var pipe = Ids("Pipe").Except(pipes).Single();

        // Both reach the model tables too: the junction info (35) and the pipe's ends (63).
        var junctions = CHaXDBSrv.Instance.OpenTableEx(35);
        // Each SeekRecord here is followed by Reset on the same table.
        Assert.True(junctions.SeekRecord(to, new Obvebex.DataAccess.HnRecord()));
        junctions.Reset();
        var pipeRec = new Obvebex.DataAccess.HnRecord();
        var pipeTable = CHaXDBSrv.Instance.OpenTableEx(63);
        Assert.True(pipeTable.SeekRecord(pipe, pipeRec));
        pipeTable.Reset();
    }

    /// <summary>Two junctions and the pipe between them, digitized with the tools; the pipe's ID.</summary>
    static string AddPipe(double x1, double y1, double x2, double y2)
    {
        AddJunction(x1, y1);
        AddJunction(x2, y2);
        var pipes = Ids("Pipe");
        Host.Sketch("ToolsEdit_AddPipe", PolylineBuilderEx.CreatePolyline(new[] { Pt(x1, y1), Pt(x2, y2) }, Host.Sr));
        return Ids("Pipe").Except(pipes).Single();
    }

    [Fact]
    public void RedrawPipeReshapesThePipePickedFirst()
    {
        var pipe = AddPipe(9000, 9000, 9100, 9000);
        // A single point picks the pipe at its midpoint; with one point, Draw neither
        // double-clicks nor completes the sketch.
        Host.Draw("ToolsEdit_RedrawPipe", Pt(9050, 9000));
        // The three points are the new shape, finished by the double-click on the last one.
        Host.Draw("ToolsEdit_RedrawPipe", Pt(9000, 9000), Pt(9050, 9050), Pt(9100, 9000));
        using var c = Layer("Pipe").Search(new QueryFilter { WhereClause = "MOID = '" + pipe + "'" });
        Assert.True(c.MoveNext());
        // The stored vertices are exactly the three drawn points, in drawing order.
        Assert.Equal(new[] { (9000.0, 9000.0), (9050.0, 9050.0), (9100.0, 9000.0) }, ((Polyline)((Feature)c.Current).GetShape()).Points.Select(p => (p.X, p.Y)));
    }

    [Fact]
    public void DigitizedLinkDoubleClickedNearAJunctionEndsOnIt()
    {
        AddJunction(9500, 9500);
        var pipes = Ids("Pipe");
        // The double-click lands at (9499, 9501), 1 unit off the junction in each axis, so the end
        // must snap onto (9500, 9500).
        Host.Draw("ToolsEdit_DigitizeNetwork", Pt(9300, 9500), Pt(9499, 9501));
        var pipe = Ids("Pipe").Except(pipes).Single();
        using var c = Layer("Pipe").Search(new QueryFilter { WhereClause = "MOID = '" + pipe + "'" });
        Assert.True(c.MoveNext());
        var end = ((Polyline)((Feature)c.Current).GetShape()).Points.Last();
        Assert.Equal((9500.0, 9500.0), (end.X, end.Y));
    }

    [Fact]
    public void DeleteSelectionHandsThePickedElementsToTheEngine()
    {
        var pipe = AddPipe(6000, 6000, 6100, 6000);
        // The 20-unit buffer around the pipe's midpoint is given as the pick once the select
        // service waits for one.
        Host.Click("ButtonsEdit_DeleteSelection", GeometryEngine.Instance.Buffer(Pt(6050, 6000), 20));
        Assert.DoesNotContain(pipe, Ids("Pipe"));
        // The engine deletes the elements that the CB link table (7) lists.
        var cb = CHaXDBSrv.Instance.OpenTableEx(7);
        Assert.True(cb.SeekRecord(pipe, new Obvebex.DataAccess.HnRecord()));
        cb.Reset();
    }

    [Fact]
    public void DeleteDomainDeletesTheDomainsElementsOnly()
    {
        var pipe = AddPipe(7000, 7000, 7100, 7000);
        var outside = AddJunction(7300, 7000);
        // The envelope 6950-7150 by 6950-7050 holds the pipe and both its junctions but not the
        // junction at 7300.
        Host.Sketch("ToolsEdit_SelectElement", PolygonBuilderEx.CreatePolygon(EnvelopeBuilderEx.CreateEnvelope(6950, 6950, 7150, 7050, Host.Sr)));
        // Order matters: the selection becomes the domain, the domain is deleted, and then the
        // domain is cleared.
        Host.Click("ButtonsDomainFacility_SelectionToDomain");
        Host.Click("ButtonsEdit_DeleteDomain");
        Host.Click("ButtonsDomainFacility_ClearDoman");
        Assert.DoesNotContain(pipe, Ids("Pipe"));
        Assert.Contains(outside, Ids("Junction"));
        // The engine deletes the elements of the domain's tables from the project's tables: the pipe's link row (40)
        // goes, the junction outside keeps its node row (51).
        var links = CHaXDBSrv.Instance.OpenTableEx(40);
        Assert.False(links.SeekRecord(pipe, new Obvebex.DataAccess.HnRecord()));
        links.Reset();
        var nodes = CHaXDBSrv.Instance.OpenTableEx(51);
        Assert.True(nodes.SeekRecord(outside, new Obvebex.DataAccess.HnRecord()));
        nodes.Reset();
    }

    [Fact]
    public void NewElementsTakeTheirTypesHeaderAndNoIdTheTablesHold()
    {
        // The node table (51) holds IDs from before this run, as a project digitized earlier does.
        var held = Enumerable.Range(1, 40).Select(i => "J" + i).ToList();
        // J1 to J40 go into the node table only, not onto the Junction layer, so only the table
        // can keep new IDs from repeating them.
        foreach (var id in held) Host.AddRecord(CHaXDBSrv.Instance.OpenTableEx(51), "ID", id);
        var junctions = Ids("Junction");
        var pipes = Ids("Pipe");
        AddJunction(8000, 8000);
        // A line between two empty points adds a junction at each end, which makes three junctions
        // with the one above.
        Host.Draw("ToolsEdit_DigitizeNetwork", Pt(8100, 8000), Pt(8200, 8100));

        var added = Ids("Junction").Except(junctions).ToList();
        Assert.Equal(3, added.Count);
        Assert.All(added, id => Assert.Matches("^J[0-9]+$", id));
        // None of the new IDs may be one of J1-J40 that the table already holds.
        Assert.Empty(added.Intersect(held));
        Assert.Matches("^P[0-9]+$", Ids("Pipe").Except(pipes).Single());
    }

    [Fact]
    public void LocateNodeActivatesTheNodeWithTheGivenId()
    {
        var id = AddJunction(300, 300);
        // The handler fills the ID box of the frmGetID form and confirms; returning false leaves
        // any other form to the host.
        Host.Answer = f =>
        {
            if (!(f is Obvebex.Common.Core.Forms.frmGetID g)) return false;
            g.txtID.Text = id;
            g.cmdOK.PerformClick();
            return true;
        };
        try { Host.Click("ButtonsEdit_LocateNode"); }
        finally { Host.Answer = f => false; }
        // The located node becomes the map service's active element.
        Assert.Equal(id, CHaMapBaseSrv.Instance.ActiveElement.m_sID);
    }

    [Fact]
    public void AWindowSelectsOnlyTheElementsWhollyInside()
    {
        var inside = AddJunction(1000, 1000);
        var outside = AddJunction(1200, 1000);
        // The pipe from 1000 to 1200 crosses the window's edge at x = 1100.
        Host.Sketch("ToolsEdit_AddPipe", PolylineBuilderEx.CreatePolyline(new[] { Pt(1000, 1000), Pt(1200, 1000) }, Host.Sr));

        Host.Click("ButtonsEdit_SelModeWindow");
        // The window 950-1100 by 950-1050 holds the junction at (1000, 1000) but only half of the
        // pipe.
        Host.Sketch("ToolsEdit_SelectElement", PolygonBuilderEx.CreatePolygon(EnvelopeBuilderEx.CreateEnvelope(950, 950, 1100, 1050, Host.Sr)));
        Assert.Equal(new[] { inside }, Selected("Junction"));
        Assert.Empty(Selected("Pipe"));

        Host.Click("ButtonsEdit_SelModeCrossing");
        Host.Sketch("ToolsEdit_SelectElement", PolygonBuilderEx.CreatePolygon(EnvelopeBuilderEx.CreateEnvelope(950, 950, 1100, 1050, Host.Sr)));
        // In crossing mode the same window also picks the pipe that crosses its edge.
        Assert.Single(Selected("Pipe"));
    }

    static List<string> Selected(string layer)
    {
        var ids = new List<string>();
        using (var c = Layer(layer).GetSelection().Search()) while (c.MoveNext()) ids.Add(Convert.ToString(c.Current["MOID"]));
        return ids;
    }

    [Fact]
    public void RefreshMapTurnsAValveToTheBearingOfThePipeItFeeds()
    {
        AddJunction(2000, 2000);
        AddJunction(2100, 2100);
        // The pipe runs from (2000, 2000) to (2100, 2100); atan2(100, 100) gives 45 degrees.
        Host.Sketch("ToolsEdit_AddPipe", PolylineBuilderEx.CreatePolyline(new[] { Pt(2000, 2000), Pt(2100, 2100) }, Host.Sr));
        var valves = Ids("Valve");
        // The valve sits at the pipe's midpoint.
        Host.Sketch("ToolsEdit_AddValve", Pt(2050, 2050));
        var valve = Ids("Valve").Except(valves).Single();

        Host.Shown.Clear();
        Host.Click("ButtonsView_RefreshMap");
        Assert.DoesNotContain(Host.Shown, t => t.Contains("GP"));
        // The angle of the first segment of the pipe leaving the valve, counter-clockwise from the X axis, lands in LDMTYPE.
        using var c = Layer("Valve").Search(new QueryFilter { WhereClause = "MOID = '" + valve + "'" });
        Assert.True(c.MoveNext());
        // The pipe's 45-degree bearing is stored in LDMTYPE.
        Assert.Equal(45, c.Current["LDMTYPE"]);
    }

    [Fact]
    public void ReviewManagerValidateListsEachFaultAndPutsItsElementsInTheDomain()
    {
        // Two identical pipes, two junctions 4 apart, a junction 30 from a pipe and two crossing pipes, drawn with the tools.
        string Pipe(double x1, double y1, double x2, double y2)
        {
            var before = Ids("Pipe");
            Host.Sketch("ToolsEdit_AddPipe", PolylineBuilderEx.CreatePolyline(new[] { Pt(x1, y1), Pt(x2, y2) }, Host.Sr));
            return Ids("Pipe").Except(before).Single();
        }
        AddJunction(5000, 5000);
        AddJunction(5200, 5000);
        // Both pipes share the same ends, which is expected to raise ER-2001 for each.
        var same = new[] { Pipe(5000, 5000, 5200, 5000), Pipe(5000, 5000, 5200, 5000) };
        var close = new[] { AddJunction(5000, 5300), AddJunction(5004, 5300) };
        // The junction sits 30 above the pipe along y = 5000 and is expected to raise ER-1106.
        var split = AddJunction(5100, 5030);
        foreach (var (x, y) in new[] { (5500.0, 4900.0), (5500.0, 5100.0), (5400.0, 5000.0), (5600.0, 5000.0) }) AddJunction(x, y);
        // The two pipes cross at (5500, 5000) without a shared junction, which is expected to
        // raise ER-2112.
        var crossing = new[] { Pipe(5500, 4900, 5500, 5100), Pipe(5400, 5000, 5600, 5000) };

        Host.Answer = f =>
        {
            if (!(f is frmReviewManager m)) return false;
            // The domain box is checked before Validate, so the flagged elements are also put into
            // the domain tables.
            Host.Find<System.Windows.Forms.CheckBox>(m, "chkAddDomain").Checked = true;
            Host.Find<System.Windows.Forms.Button>(m, "cmdValidate").PerformClick();
            Host.Find<System.Windows.Forms.Button>(m, "cmdClose").PerformClick();
            return true;
        };
        try { Host.Click("ButtonsView_ReviewManager"); }
        finally { Host.Answer = f => false; }

        // Each message in the list becomes "RuleID ElementID" to compare with the expected faults.
        var found = ((System.Windows.Controls.ListView)CMsgSrv.Instance.MsgListView).Items.Cast<Obvebex.Common.ProUI.CHnMsgItemInfo>().Select(i => i.RuleID + " " + i.ElementID).ToList();
        foreach (var fault in same.Select(id => "ER-2001 " + id).Concat(close.Select(id => "ER-1105 " + id)).Append("ER-1106 " + split).Concat(crossing.Select(id => "ER-2112 " + id)))
            Assert.Contains(fault, found);
        foreach (var id in close.Append(split)) Assert.True(CHaXDBSrv.Instance.RecSeek(id, 19), id + " in DMNODE");
        foreach (var id in same.Concat(crossing)) Assert.True(CHaXDBSrv.Instance.RecSeek(id, 18), id + " in DMLINK");
    }

    [Fact]
    public void ActivateDomainActivatesTheDomainFacilities()
    {
        Host.Shown.Clear();
        Host.Click("ButtonsDomainFacility_ActivateDomain");
        Assert.Contains(Host.Shown, t => t.Contains("Domain Facilities Activated."));
    }

    [Fact]
    public void OneClickRunEndsFailedWithoutTheEngineAndStaysReady()
    {
        Host.Shown.Clear();
        Host.Click("ButtonsStandard_OneClickRun");
        // Without the engine the run ends with this message and leaves the run state on and the
        // results state off.
        Assert.Contains(Host.Shown, t => t.Contains("One-click run failed: the simulation engine is not available."));
        Assert.True(FrameworkApplication.State.Contains("GarsaLor_OneClickRun_Ready"));
        Assert.False(FrameworkApplication.State.Contains("GarsaLor_OneClickResults_Ready"));
    }

    /// <summary>
    /// The button on another project's map (in the folder given), whose project file the user chooses in the open-file dialog:
    /// the user opens the coordinate system box with the dialog's button, types the system into it, then confirms. The
    /// reference of that project's junctions, projected from its backup.
    /// </summary>
    static SpatialReference ChangeSpatialReference(string folder, string typed, Func<Obvebex.Common.Core.Forms.frmChangeSpatialRef, System.Windows.Forms.Button> button)
    {
        // A second project's folder holds Old.IWDB/Map/Map.gdb with a copy of the host's Junction
        // layer.
        var gdb = Path.Combine(Host.Root, folder, "Old.IWDB", "Map", "Map.gdb");
        Directory.CreateDirectory(gdb);
        File.Copy(Path.Combine(Host.Gdb, "Junction.json"), Path.Combine(gdb, "Junction.json"));
        // The host's open-file dialog answers with the path in HOST_DIALOG_FILES, here the other
        // project's Old.aprx.
        Environment.SetEnvironmentVariable("HOST_DIALOG_FILES", Path.Combine(Host.Root, folder, "Old.aprx"));
        // With asked set, the change dialog's buttons are pressed only the first time the dialog
        // is shown.
        bool asked = false;
        Host.Answer = f =>
        {
            if (f is Obvebex.Common.ProUI.CoordSysDialog c)
            {
                c.Controls.OfType<System.Windows.Forms.TextBox>().Single().Text = typed;
                c.Controls.OfType<System.Windows.Forms.Button>().Single(b => b.Text == "OK").PerformClick();
                return true;
            }
            if (!(f is Obvebex.Common.Core.Forms.frmChangeSpatialRef d)) return false;
            // BeginInvoke runs the clicks after the dialog is up, so the coordinate box that
            // button(d) opens is answered by the branch above.
            if (!asked) d.BeginInvoke(new Action(() => { button(d).PerformClick(); d.cmdOK.PerformClick(); }));
            asked = true;
            return true;
        };
        try { Host.Click("ButtonChangeSpatialReference"); }
        finally { Host.Answer = f => false; }
        // The change keeps a backup of the project's database in Old.IWDB_Bak.
        Assert.True(Directory.Exists(Path.Combine(Host.Root, folder, "Old.IWDB_Bak")));
        // Reads back the spatial reference that the Junction class now has in the changed
        // geodatabase.
        return new Geodatabase(new FileGeodatabaseConnectionPath(new Uri(gdb))).OpenDataset<FeatureClass>("Junction").GetDefinition().GetSpatialReference();
    }

    [Fact]
    public void ChangeSpatialReferenceProjectsTheChosenProjectsJunctionsFromItsBackup()
    {
        // A new coordinate system given by its WKID.
        Assert.Equal(2229, ChangeSpatialReference("Other", "2229", d => d.cmdNewSpatRef).Wkid);
    }

    [Fact]
    public void ChangeSpatialReferenceTakesACoordinateSystemEditedAsText()
    {
        const string wkt = "PROJCS[\"NAD_1983_StatePlane_California_V_FIPS_0405_Feet\",GEOGCS[\"GCS_North_American_1983\",DATUM[\"D_North_American_1983\","
            + "SPHEROID[\"GRS_1980\",6378137.0,298.257222101]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Lambert_Conformal_Conic\"],UNIT[\"Foot_US\",0.3048006096012192]]";
        // The WKT typed into the box must come back unchanged as the junctions' spatial reference.
        Assert.Equal(wkt, ChangeSpatialReference("Wkt", wkt, d => d.cmdEditSpatialReference).Wkt);
    }
}
