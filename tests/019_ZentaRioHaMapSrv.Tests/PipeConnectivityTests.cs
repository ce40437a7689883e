using System.Windows.Forms;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Core.Classes;
using Xunit;
using ZentaRio.HaMapSrv;
using ZentaRio.HaMapSrv.Forms;

/// <summary>
/// Filling the pipes' connectivity by a spatial search: each pipe end goes to the closest node within the search
/// distance, whatever the node's layer.
/// </summary>
[Collection("Host")]
public class PipeConnectivityTests
{
    [Fact]
    public async Task APipeEndGoesToTheClosestNodeOfAnyLayer()
    {
        // Pipe P1 from (0,0) to (100,0): junction J1 lies 2 off its start, tank T1 0.5 off it; J2 is at its end.
        await Host.Project(("Junction", "J1", Host.Pt(0, 2)), ("Junction", "J2", Host.Pt(100, 0)), ("Tank", "T1", Host.Pt(0, 0.5)),
            ("Pipe", "P1", PolylineBuilderEx.CreatePolyline(new[] { Host.Pt(0, 0), Host.Pt(100, 0) }, Host.Sr)));
        Host.Table(51, new object[] { "ID", "J1", "X", 0.0, "Y", 2.0 }, new object[] { "ID", "J2", "X", 100.0, "Y", 0.0 }, new object[] { "ID", "T1", "X", 0.0, "Y", 0.5 });
        Host.Table(35, new object[] { "ID", "J1" }, new object[] { "ID", "J2" });
        Host.Table(16, new object[] { "ID", "J1" }, new object[] { "ID", "J2" });
        Host.Table(6);
        Host.Table(40, new object[] { "ID", "P1" });
        await Host.Load();

        using var conv = new frmPolylineConversion();
        Assert.True(conv.Init(new CHaMapSettings { m_rJunctionSeachingDist = 7 }));
        Host.Show(conv);
        conv.optMethodSpatialSearch.Checked = true;
        Host.Click(conv.cmdConvert);
        Host.Until(() => conv.IsDisposed || !conv.Visible, "the fill");

        var rec = Host.Record(40, "P1");
        Assert.Equal(("T1", "J2"), (rec.Item(rec.FindField("FROM")).Value.ToString().Trim(), rec.Item(rec.FindField("TO")).Value.ToString().Trim()));
        var pipe = MapView.Active.Map.GetLayersAsFlattenedList().OfType<FeatureLayer>().Single(l => l.Name == "Pipe");
        using var c = pipe.GetFeatureClass().Search();
        Assert.True(c.MoveNext());
        var start = ((Polyline)((Feature)c.Current).GetShape()).Points[0];
        Assert.Equal((0.0, 0.5), (start.X, start.Y));
    }
}
