using System.IO;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using NorvaTix.HaGoogleSrv;
using Obvebex.Common.Core;
using Obvebex.HaSrvReg;
using Xunit;

/// <summary>
/// The NetView service on a project made by the test (Map\Map.gdb with two junctions and a pipe): its licence
/// check refuses, and its dialog exports the network to a KML file.
/// </summary>
public class GoogleEarthTests : AddInTestHost
{
    /// <summary>
    /// The project in longitude and latitude: the six element layers (two junctions J1 and J2 and a pipe P1 between
    /// them, the others empty) and their model tables.
    /// </summary>
    static async Task MakeProject()
    {
        Sr = SpatialReferenceBuilder.CreateSpatialReference(4326);
        var a = Pt(-122.25, 37.5);
        var b = Pt(-122.5, 37.75);
        await Project(("Junction", "J1", a), ("Junction", "J2", b), ("Pipe", "P1", PolylineBuilderEx.CreatePolyline(new[] { a, b }, Sr)));
        foreach (var layer in new[] { "Tank", "Reservoir", "Pump", "Valve" }) Assert.True(await CHaLayerSrv.AddGeoDBLayer(MapView.Active.Map, Gdb, layer));
        Table(35, new object[] { "ID", "J1" }, new object[] { "ID", "J2" });
        Table(16, new object[] { "ID", "J1" }, new object[] { "ID", "J2" });
        Table(63, new object[] { "ID", "P1" });
        Table(66, new object[] { "ID", "P1" });
        foreach (var n in new[] { 4, 9, 74, 75, 85, 86, 89, 101, 102, 106, 107 }) Table(n);
    }

    [Fact]
    public async Task NetViewLicenceIsRefusedAndTheNetworkIsExportedToKml()
    {
        await MakeProject();
        var srv = new CHaGoogleSrv();
        Assert.True(srv.Init(Mgr));
        Assert.Same(srv, Mgr.GetSrv("NetView Service"));
        // Opening the project asks the engine whether NetView may run: the licence stand-in refuses.
        Assert.True(await Mgr.SendCmdMsg(CmdMsg.CmdMsgOnPrjInit, "NetView Service", null, 0, new Refer<object>()));
        var licence = typeof(CHaGoogleSrv).Assembly.GetType("NorvaTix.HaGoogleSrv.mdlHaGoogleSrv").GetField("g_bLicenseOK");
        Assert.False((bool)licence.GetValue(null));

        // The dialog the service opens exports the network; its closing question is answered.
        var kmlFile = Path.Combine(Dir, "Network1.kml");
        using var frm = new frmGoogleEarth();
        frm.Show();
        System.Windows.Forms.Application.DoEvents();
        frm.txtExportPath.Text = kmlFile;
        var boxes = new List<string>();
        using (Answering(boxes))
        {
            frm.cmdExport.PerformClick();
            Until(() => boxes.Contains("Do you want to open the exported kml file?"));
        }

        var text = File.ReadAllText(kmlFile);
        Assert.Contains("<kml", text);
        Assert.EndsWith("</kml>", text.Trim());
        // The three elements and the pipe's information point at its middle.
        Assert.Equal(4, CountOf(text, "<Placemark>"));
        Assert.Equal(1, CountOf(text, "<styleUrl>#INFO_POINTS</styleUrl>"));
        Assert.Contains(">J1<", text);
        Assert.Contains(">J2<", text);
        Assert.Contains(">P1<", text);
        Assert.Equal(1, CountOf(text, "<LineString>"));
        // Longitude, latitude, altitude: the junctions as points, the pipe from one to the other.
        Assert.Contains("-122.25,37.5,0", text);
        Assert.Contains("-122.5,37.75,0", text);
        Assert.Contains("-122.375,37.625,0", text);
    }

    static int CountOf(string text, string s) => (text.Length - text.Replace(s, "").Length) / s.Length;
}
