/*
 * Checks the network editing helpers. These cover digitizing a link vertex by vertex, splitting a
 * polyline at a point on or off it, cloning a pipe record in a DBF table, and finding the nearest
 * junction and crossing pipes through a spatial tree. A final test covers a project save that one
 * service refuses. Results are checked by lengths, end points or ids read back.
 */
using Xunit;
using System.IO;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using static Obvebex.DataAccess.DBConst;

public class NetworkEditTests
{
    [Fact]
    public void DigitizedLinkRunsFromItsFirstNodeToItsLastNode()
    {
        var link = new CHaDigitizeLink();
        // A new link has no points, so it has no line to return.
        Assert.Null(link.GetLine());
        link.AddPoint(Net.Pt(0, 0), 0, "J1", false, 1);
        link.AddPoint(Net.Pt(5, 5), -1, "", false, 0);
        link.AddPoint(Net.Pt(9, 9), 0, "", false, 0);
        // The first and last calls carry node ids, and only the last passes true. The link takes
        // its end ids and from-node type from these two calls.
        link.AddPoint(Net.Pt(10, 0), 0, "J2", true, 1);

        // The line is made of three vertices, and the point at (9, 9) is not among them.
        Assert.Equal(new[] { (0.0, 0.0), (5.0, 5.0), (10.0, 0.0) }, link.GetLine().Select(p => (p.X, p.Y)));
        Assert.Equal(("J1", "J2", 1), (link.m_sFromID, link.m_sToID, link.m_nFromNodeType));

        link.RemoveLastPoint();
        Assert.Equal((5.0, 5.0), (link.GetLastPoint().X, link.GetLastPoint().Y));
        // With one point left no line can be formed, so GetLine gives null. A further removal
        // leaves the link waiting for a first point.
        link.RemoveLastPoint();
        Assert.Null(link.GetLine());
        link.RemoveLastPoint();
        Assert.True(link.m_bWaitingForFirstPoint);
    }

    [Fact]
    public void PipeSplitAtAPointGivesTwoPipesAndItsRecordIsCloned()
    {
        var pipe = PolylineBuilderEx.CreatePolyline(new[] { Net.Pt(0, 0), Net.Pt(10, 0), Net.Pt(10, 10) });
        Polyline first = null, second = null;
        // The polyline runs 10 along x and then 10 up y, 20 in all. Splitting at (10, 4) gives 10
        // + 4 = 14 before the point and 6 after it.
        Assert.True(CHaGeometry.SplitLineWithPoint(pipe, Net.Pt(10, 4), ref first, ref second));
        Assert.Equal((14.0, 6.0), (first.Length, second.Length));
        Assert.Equal((10.0, 4.0), (first.Points.Last().X, first.Points.Last().Y));
        Assert.Equal((10.0, 4.0), (second.Points.First().X, second.Points.First().Y));

        // A point off the line splits it where it is projected onto it.
        Polyline a = null, b = null;
        // (4, 3) projects onto (4, 0) on the first segment, giving pieces of 4 and 20 - 4 = 16.
        // The trailing true is passed for this off-line case.
        Assert.True(CHaGeometry.SplitLineWithPoint(pipe, Net.Pt(4, 3), ref a, ref b, true));
        Assert.Equal((4.0, 16.0), (a.Length, b.Length));

        var dir = Path.Combine(Path.GetTempPath(), "xdb" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Net.Services(dir);
        var info = new HnTableInfo { m_sName = "PIPE" };
        info.Add("ID", "ID", XDBFieldType.XDBFieldTypeString, 32, 0);
        info.Add("FROM", "From", XDBFieldType.XDBFieldTypeString, 32, 0);
        info.Add("TO", "To", XDBFieldType.XDBFieldTypeString, 32, 0);
        info.Add("DIAMETER", "Diameter", XDBFieldType.XDBFieldTypeDouble, 12, 3);
        // The total field count is set from the fields just added, before the table is created.
        info.m_nTotalFields = info.FieldCount;
        Assert.True(CHaXDBSrv.Instance.CreateDBFTable(info, dir, ""));
        var table = CHaXDBSrv.Instance.OpenTable(Path.Combine(dir, "PIPE"));
        var rec = new HnRecord();
        table.BlankRecord(rec);
        // Items are numbered from 1 in the order the fields were added: ID, FROM, TO, DIAMETER.
        rec.Item(1).Value = "P1"; rec.Item(2).Value = "J1"; rec.Item(3).Value = "J2"; rec.Item(4).Value = 150.0;
        Assert.True(table.AppendRecord(rec));

        // The copy gets id P1A, with FROM replaced by N1 and TO by J2, and it keeps DIAMETER 150.
        // Cloning an id the table lacks returns false.
        Assert.True(CHaXDBSrv.Instance.CloneRecordEx("P1", "P1A", table, "", "N1", "J2"));
        Assert.False(CHaXDBSrv.Instance.CloneRecordEx("P9", "P9A", table));
        var copy = new HnRecord();
        Assert.True(table.SeekRecord("P1A", copy));
        Assert.Equal(("N1", "J2", 150.0), (copy.Item(2).Value.ToString().Trim(), copy.Item(3).Value.ToString().Trim(), copy.Item(4).ToDouble));
        table.Reset();
        Directory.Delete(dir, true);
    }

    [Fact]
    public async Task DisconnectedPipeEndFindsTheClosestJunctionWithinTheSearchDistance()
    {
        // P2 starts at J3, 0.5 short of P1's end J2: the junction tree finds J2 as the node to join J3 to, but not beyond the search distance.
        var net = await Net.Create(("P1", 0, 0, 10, 0, 100), ("P2", 10.5, 0, 20, 0, 100));
        // The tree is built from the junction features SearchFeatures returns. Field 2 of each
        // feature holds the id compared below.
        var tree = new CHaSpatialTree();
        var junctions = await CHaLayerSrv.GetFeatureClass(net.Layer("Junction"));
        await tree.Build(await CHaMapSelection.SearchFeatures(junctions, false));

        var end = Net.Pt(10.5, 0);
        // A buffer of radius 1 around P2's start collects nearby junctions. J3, which sits on that
        // point, is filtered out so another node is sought.
        var candidates = tree.Intersect(ArcGIS.Core.Geometry.GeometryEngine.Instance.Buffer(end, 1)).Where(f => (string)f[2] != "J3").ToList();
        Assert.Equal("J2", tree.GetClosestFeature(candidates, end, 1)[2]);
        // J2 lies 0.5 away, so it is inside a search distance of 1. At 0.4 no feature is in reach
        // and null comes back.
        Assert.Null(tree.GetClosestFeature(candidates, end, 0.4));
    }

    [Fact]
    public async Task CrossingPipesAreFoundAndSplitAtTheirCrossing()
    {
        var net = await Net.Create(("P1", 0, 0, 10, 10, 100), ("P2", 0, 10, 10, 0, 100), ("P3", 20, 20, 30, 20, 100));
        var tree = new CHaSpatialTree();
        var pipes = await CHaLayerSrv.GetFeatureClass(net.Layer("Pipe"));
        await tree.Build(await CHaMapSelection.SearchFeatures(pipes, false));

        // The box from -1 to 11 holds all of P1 and P2 but not P3, and P1 is picked out of it by
        // id.
        var p1 = (Polyline)tree.Contain(PolygonBuilderEx.CreatePolygon(EnvelopeBuilderEx.CreateEnvelope(-1, -1, 11, 11, null))).First(f => (string)f[2] == "P1").GetShape();
        // P1 runs from (0, 0) to (10, 10) and P2 from (0, 10) to (10, 0), so only P2 crosses it.
        // P1 itself is filtered out.
        var crossing = tree.Crosses(p1).Where(f => (string)f[2] != "P1").ToList();
        Assert.Equal(new[] { "P2" }, crossing.Select(f => (string)f[2]));
        var x = ArcGIS.Core.Geometry.GeometryEngine.Instance.Intersection(p1, crossing[0].GetShape(), GeometryDimensionType.EsriGeometry0Dimension);
        // The intersection may come back as a single point or a multipoint, so both forms are
        // accepted.
        var at = x as MapPoint ?? ((Multipoint)x).Points[0];
        Polyline a = null, b = null;
        // The lines meet at (5, 5), the middle of P1, so both halves are sqrt(50) long and agree
        // to six decimals.
        Assert.True(CHaGeometry.SplitLineWithPoint(p1, at, ref a, ref b));
        Assert.Equal(a.Length, b.Length, 6);
    }

    sealed class RefusingSrv : CHaSrv
    {
        public override string SrvName => "Refusing Service";
        /// <summary>
        /// Reports failure only for the project-save command and success for every other command.
        /// </summary>
        public override Task<bool> OnCmdMsg(CmdMsg nCmdMsg, string sTargetService, object vaData1 = null, int nData2 = 0, Refer<object> vaOut = null)
            => Task.FromResult(nCmdMsg != CmdMsg.CmdMsgOnPrjSave);
    }

    [Fact]
    public async Task ASaveThatAServiceRefusesKeepsTheEditsOfferedForSaving()
    {
        Net.Services(Path.GetTempPath());
        var current = CHaPrjSrv.Instance;
        // The project starts dirty so the test can see whether the refused save clears the flag.
        var prj = new CHaPrjSrv { IsDirty = true };
        var refusing = new RefusingSrv();
        prj.Init(CHaSrvMgr.Instance);
        refusing.Init(CHaSrvMgr.Instance);
        try
        {
            // With one service refusing the save command, the project stays dirty and its edits
            // remain offered for saving.
            await prj.SavePrj("");
            Assert.True(prj.IsDirty);
        }
        finally
        {
            // Both services are reset and the saved static project instance is put back, so later
            // tests see neither service.
            refusing.Reset();
            prj.Reset();
            CHaPrjSrv.Instance = current;
        }
    }
}
