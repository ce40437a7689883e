using System.IO;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using Obvebex.Common.Core;
using Xunit;
using ZentaRio.HaMapSrv.Services;

/// <summary>
/// Isolation areas of the criticality analysis on its extended network (NodeEx/LinkEx of the project's work geodatabase,
/// made by the test): the valves are boundary nodes, and each area is what closing its valves cuts off.
/// </summary>
[Collection("Host")]
public class CriticalityIsolationTests
{
    static Dictionary<string, (string area, string boundary)> Read(Geodatabase g, string name, string idField)
    {
        using var c = g.OpenDataset<FeatureClass>(name).Search();
        var d = new Dictionary<string, (string, string)>();
        while (c.MoveNext()) d[(string)c.Current[idField]] = (c.Current["IsolationAreaID"] as string, c.Current["Boundary"] as string);
        return d;
    }

    [Fact]
    public async Task APipeSegmentIsIsolatedByTheValvesAroundIt()
    {
        await Host.Project();
        var gdb = Path.Combine(Host.Dir, "Module", "Criticality", "Work.gdb");

        // J1 -P1- J2 -P2- V1 -P3- J3 -P4- V2 -P5- J4, and a branch J3 -P6- J5; V1 and V2 are valves on the pipe.
        // Apart from them, a pipe P7 with a valve at each end (V3, V4).
        var nodes = new[] { ("J1", 0, "0"), ("J2", 100, "0"), ("V1", 200, "1"), ("J3", 300, "0"), ("J5", 350, "0"), ("V2", 400, "1"), ("J4", 500, "0"), ("V3", 600, "1"), ("V4", 700, "1") };
        var links = new[] { ("P1", "J1", "J2"), ("P2", "J2", "V1"), ("P3", "V1", "J3"), ("P4", "J3", "V2"), ("P5", "V2", "J4"), ("P6", "J3", "J5"), ("P7", "V3", "V4") };
        MapPoint At(string id) => Host.Pt(nodes.Single(n => n.Item1 == id).Item2, 0);
        await Host.FeatureClass(gdb, "NodeEx", GeometryType.Point, new[] { "ExNodeID", "Boundary", "IsolationAreaID" },
            nodes.Select(n => new object[] { At(n.Item1), n.Item1, n.Item3 }).ToArray());
        await Host.FeatureClass(gdb, "LinkEx", GeometryType.Polyline, new[] { "ExLinkID", "FromNodeID", "ToNodeID", "Boundary", "IsolationAreaID" },
            links.Select(l => new object[] { PolylineBuilderEx.CreatePolyline(new[] { At(l.Item2), At(l.Item3) }, Host.Sr), l.Item1, l.Item2, l.Item3 }).ToArray());

        var srv = CHaSrvCriticalityAnalysis.Instance;
        Assert.True(await srv.InitializeGeospatialAnalysis());
        Assert.True(await srv.TraceIsolationArea(gdb, "NodeEx", "LinkEx"));

        using (var g = await CHaProGeoDBSrv.GetGeodatabase(gdb))
        {
            // The segment between V1 and V2 (P3, P4 and the branch P6 with J3, J5) is one area; the valves belong to none,
            // and the pipe between two valves is an area of its own, numbered after the traced ones.
            var n = Read(g, "NodeEx", "ExNodeID");
            Assert.Equal(new[] { "IA-1", "IA-1", null, "IA-2", "IA-2", null, "IA-3", null, null }, nodes.Select(x => n[x.Item1].area));
            var l = Read(g, "LinkEx", "ExLinkID");
            Assert.Equal(new[] { "IA-1", "IA-1", "IA-2", "IA-2", "IA-3", "IA-2", "IA-4" }, links.Select(x => l[x.Item1].area));
            // The pipes at an inline valve (a valve on two pipes) are the areas' boundary links.
            Assert.Equal(new[] { "0", "1", "1", "1", "1", "0", "0" }, links.Select(x => l[x.Item1].boundary));
        }
    }

    [Fact]
    public async Task ALinkWithAnEndAtNoNodeDoesNotStopTheTrace()
    {
        await Host.Project();
        var gdb = Path.Combine(Host.Dir, "Module", "Criticality", "Work.gdb");

        // J1 -P1- V1 -P2- J2 -P3- (an end with no node nearby, whose node ID the spatial join leaves empty).
        var nodes = new[] { ("J1", 0, "0"), ("V1", 100, "1"), ("J2", 200, "0") };
        var links = new[] { ("P1", "J1", "V1", 0, 100), ("P2", "V1", "J2", 100, 200), ("P3", "J2", "", 200, 300) };
        await Host.FeatureClass(gdb, "NodeEx", GeometryType.Point, new[] { "ExNodeID", "Boundary", "IsolationAreaID" },
            nodes.Select(n => new object[] { Host.Pt(n.Item2, 0), n.Item1, n.Item3 }).ToArray());
        await Host.FeatureClass(gdb, "LinkEx", GeometryType.Polyline, new[] { "ExLinkID", "FromNodeID", "ToNodeID", "Boundary", "IsolationAreaID" },
            links.Select(l => new object[] { PolylineBuilderEx.CreatePolyline(new[] { Host.Pt(l.Item4, 0), Host.Pt(l.Item5, 0) }, Host.Sr), l.Item1, l.Item2, l.Item3 }).ToArray());

        var srv = CHaSrvCriticalityAnalysis.Instance;
        Assert.True(await srv.InitializeGeospatialAnalysis());
        Assert.True(await srv.TraceIsolationArea(gdb, "NodeEx", "LinkEx"));

        using (var g = await CHaProGeoDBSrv.GetGeodatabase(gdb))
        {
            // The valve still splits the pipe into two areas.
            var n = Read(g, "NodeEx", "ExNodeID");
            Assert.Equal(new[] { "IA-1", null, "IA-2" }, nodes.Select(x => n[x.Item1].area));
            var l = Read(g, "LinkEx", "ExLinkID");
            Assert.Equal(new[] { "IA-1", "IA-2" }, new[] { "P1", "P2" }.Select(id => l[id].area));
        }
    }
}
