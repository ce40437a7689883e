using System.IO;
using System.Windows.Forms;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.DDL;
using ArcGIS.Core.Geometry;
using Xunit;
using ZentaRio.HaMapSrv;
using ZentaRio.HaMapSrv.Forms;

/// <summary>
/// The GIS gateway on a project with three junctions on the map and in the model tables, and a survey shapefile
/// (folder gis, NODEID and ELEV) that one gateway exchange maps to the junctions' elevation.
/// </summary>
[Collection("Host")]
public class GisGatewayTests
{
    static string Gis => Path.Combine(Host.Dir, "gis");

    static Dictionary<string, double> Survey()
    {
        using var fs = new FileSystemDatastore(new FileSystemConnectionPath(new Uri(Gis), FileSystemDatastoreType.Shapefile));
        using var c = fs.OpenDataset<FeatureClass>("Survey").Search();
        var d = new Dictionary<string, double>();
        while (c.MoveNext()) d[(string)c.Current["NODEID"]] = Convert.ToDouble(c.Current["ELEV"]);
        return d;
    }

    static (double, double, double) Elevations() => (Host.Value(35, "J1", "ELEVATION"), Host.Value(35, "J2", "ELEVATION"), Host.Value(35, "J3", "ELEVATION"));

    /// <summary>The project; batch: its exchange table has the fields of the project's upgrade and the exchange, an update, is marked for batch exchange.</summary>
    static async Task MakeProject(bool batch = false)
    {
        // The network: three junctions on the map and in the model tables (geometry 51, junction 35, demand 16).
        var ids = new[] { "J1", "J2", "J3" };
        await Host.Project(ids.Select((id, i) => ("Junction", id, (Geometry)Host.Pt(100 * i, 0))).ToArray());
        Host.Table(51, ids.Select((id, i) => new object[] { "ID", id, "X", 100.0 * i, "Y", 0.0 }).ToArray());
        Host.Table(35, ids.Select(id => new object[] { "ID", id, "ELEVATION", 1.0 }).ToArray());
        Host.Table(16, ids.Select(id => new object[] { "ID", id }).ToArray());
        Host.Table(54);

        // The survey shapefile: the three junctions (and one point the network lacks) with their measured elevation.
        Directory.CreateDirectory(Gis);
        using (var fs = new FileSystemDatastore(new FileSystemConnectionPath(new Uri(Gis), FileSystemDatastoreType.Shapefile)))
        {
            var sb = new SchemaBuilder(fs);
            sb.Create(new FeatureClassDescription("Survey", new[] { FieldDescription.CreateObjectIDField(), FieldDescription.CreateStringField("NODEID", 20),
                new FieldDescription("ELEV", FieldType.Double) }, new ShapeDescription(GeometryType.Point, Host.Sr)));
            Assert.True(sb.Build());
            var fc = fs.OpenDataset<FeatureClass>("Survey");
            // Each point lies 1 off another junction than the one it names (J1's at J3, J3's at J1); X9 lies far off.
            foreach (var (id, z, x) in new[] { ("J1", 10.5, 201.0), ("J2", 20.0, 101.0), ("J3", 30.0, 1.0), ("X9", 99.0, 500.0) })
            {
                using var buf = fc.CreateRowBuffer();
                buf["NODEID"] = id; buf["ELEV"] = z; buf["SHAPE"] = Host.Pt(x, 0);
                fc.CreateRow(buf).Dispose();
            }
        }

        // The gateway's exchange (table 32) and its field mapping (33): junction elevation <-> ELEV, matched by NODEID.
        var exchange = new object[] { "ID", "SURVEY", "DESCRIPT", "Survey elevations", "SEQ", 1, "DATABASE", Gis, "DATASET", "Survey",
            "CATEGORY", "Shapefile Feature Class", "DATATYPE", 0, "UPDATEDR", 0, "RELATE", 0, "IDFIELD", "NODEID", "NEWID", false, "GEOMETRY", false };
        if (!batch) Host.Table(32, exchange);
        else
        {
            Host.GisGateTable();
            Host.AddRecord(Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(32), exchange.Concat(new object[] { "TYPE", 1, "BATCHEX", true }).ToArray());
        }
        Host.Table(33, new object[] { "ID", "SURVEY", "SEQ", 1, "IWFLD", "JUNCTION->ELEVATION", "GISFLD", "ELEV" });
    }

    [Fact]
    public async Task GatewayLoadsAShapefileIntoTheNetworkAndSavesItBack()
    {
        await MakeProject();
        using var main = new frmGISGatewayMain();
        Assert.True(main.Init(CHaMapSrv.Instance.SrvRenderer));
        main.Show();
        Application.DoEvents();
        Assert.Equal("SURVEY", main.lstView.Items.Cast<ListViewItem>().Single().Text);
        Assert.Contains("Data Source: " + Gis, main.txtDetail.Text);
        Assert.Contains("Dataset: Survey", main.txtDetail.Text);
        Host.Dialog<frmGISGatewayAddFile>(main.cmdEdit.PerformClick, frm =>
        {
            Assert.Equal((Gis, "Survey (Shapefile Feature Class)", "NODEID", "Junction Tables"),
                (frm.lblGISDataSource.Text, frm.lblGISDatabase.Text, frm.cmbGISIDField.Text, frm.cmbH2OMAPData.Text));
            Assert.Equal("ELEV", frm.lstFieldMapping.Items.Cast<ListViewItem>().Single(i => i.Text.StartsWith("JUNCTION->ELEVATION ")).SubItems[1].Text);
            Assert.DoesNotContain("ELEV", frm.lstGISFields.Items.Cast<string>());
        });

        // Load: the survey's elevations go into the junction table; the point the network lacks is skipped.
        Host.Dialog<frmGISExchange>(main.cmdLoad.PerformClick, frm =>
        {
            Assert.Equal("Load", frm.cmdOK.Text);
            Assert.Equal(new[] { "SURVEY, Survey elevations" }, frm.lstCluster.Items.Cast<string>());
            // Its difference: the project's exchange table keeps no update type, so the exchange is compared as
            // an add: the survey point the network lacks.
            Host.Dialog<frmGISGateDifference>(frm.cmdShow.PerformClick, diff =>
            {
                Assert.Equal("SURVEY (Add New)", diff.ssTab.TabPages[0].Text);
                var sheet = diff._ssTab_TabPage0.Controls.OfType<FarPoint.Win.Spread.FpSpread>().Single().ActiveSheet;
                Assert.Equal((1, "X9"), (sheet.RowCount, sheet.Cells[0, 0].Text));
            });
            frm.cmdOK.PerformClick();
        });
        Assert.Equal((10.5, 20.0, 30.0), Elevations());
        Assert.Contains("Exchanging data on 'SURVEY'...", Host.Messages.Text);

        // Save: an elevation edited in the model goes back to the shapefile.
        Host.Update(35, "J2", "ELEVATION", 25.0);
        Host.Dialog<frmGISExchange>(main.cmdSave.PerformClick, frm =>
        {
            Assert.Equal("Save", frm.cmdOK.Text);
            frm.cmdOK.PerformClick();
        });
        var survey = Survey();
        Assert.Equal((10.5, 25.0, 30.0, 99.0), (survey["J1"], survey["J2"], survey["J3"], survey["X9"]));
    }

    [Fact]
    public async Task GatewayDifferenceSelectsTheSurveyPointTheNetworkLacks()
    {
        await MakeProject();
        using var main = new frmGISGatewayMain();
        Assert.True(main.Init(CHaMapSrv.Instance.SrvRenderer));
        main.Show();
        Host.Dialog<frmGISExchange>(main.cmdLoad.PerformClick, frm => Host.Dialog<frmGISGateDifference>(frm.cmdShow.PerformClick, diff => { }));
        var layer = CHaMapSrv.Instance.GetAoFocusMap().GetLayersAsFlattenedList().OfType<ArcGIS.Desktop.Mapping.FeatureLayer>()
            .Single(l => l.GetFeatureClass()?.GetName() == "Survey");
        using var c = layer.GetSelection().Search();
        var selected = new List<string>();
        while (c.MoveNext()) selected.Add((string)c.Current["NODEID"]);
        Assert.Equal(new[] { "X9" }, selected);
    }

    [Fact]
    public async Task GatewayLoadBySpatialJoinTakesTheSurveyPointNearEachJunction()
    {
        await MakeProject();
        // The same exchange related by location: each junction takes the point within 5 of it, whatever its NODEID.
        Host.Update(32, "SURVEY", "RELATE", 1, "TOPOTYPE", 2, "DISTANCE", 5.0);

        using var main = new frmGISGatewayMain();
        Assert.True(main.Init(CHaMapSrv.Instance.SrvRenderer));
        main.Show();
        Assert.Contains("Relate Type: Spatial Join", main.txtDetail.Text);
        Host.Dialog<frmGISExchange>(main.cmdLoad.PerformClick, frm => frm.cmdOK.PerformClick());
        Assert.Equal((30.0, 20.0, 10.5), Elevations());
    }

    [Fact]
    public async Task GatewayBatchImportLoadsTheExchangesMarkedForIt()
    {
        await MakeProject(batch: true);
        using var main = new frmGISGatewayMain();
        Assert.True(main.Init(CHaMapSrv.Instance.SrvRenderer));
        main.Show();
        Assert.Contains("OK to proceed?", Host.Click(main.cmdBatchImport).Single());
        Host.Until(() => Elevations() == (10.5, 20.0, 30.0), "the batch import");
    }

    /// <summary>An add whose copy of the survey cannot take its IDs (a point has none) fails and appends nothing.</summary>
    [Fact]
    public async Task AnAddWhoseIDsCannotBeCopiedAppendsNothing()
    {
        await MakeProject(batch: true);
        Host.Update(32, "SURVEY", "TYPE", 0);
        using (var fs = new FileSystemDatastore(new FileSystemConnectionPath(new Uri(Gis), FileSystemDatastoreType.Shapefile)))
        using (var fc = fs.OpenDataset<FeatureClass>("Survey"))
        using (var buf = fc.CreateRowBuffer())
        {
            buf["ELEV"] = 5.0; buf["SHAPE"] = Host.Pt(800, 0);
            fc.CreateRow(buf).Dispose();
        }
        using var main = new frmGISGatewayMain();
        Assert.True(main.Init(CHaMapSrv.Instance.SrvRenderer));
        main.Show();
        // The failed ID copy's message box is answered while the exchange runs.
        var boxes = new List<string>();
        Host.Dialog<frmGISExchange>(main.cmdLoad.PerformClick, frm => { using (Host.Answering(boxes)) frm.cmdOK.PerformClick(); });
        Assert.Contains(boxes, b => b.Contains("TypeError"));
        using var c = (await Obvebex.Common.Core.CHaProGeoDBSrv.GetGeodatabase(Host.Gdb)).OpenDataset<FeatureClass>("Junction").Search();
        var ids = new List<string>();
        while (c.MoveNext()) ids.Add((string)c.Current["MOID"]);
        Assert.Equal(new[] { "J1", "J2", "J3" }, ids);
    }

    /// <summary>
    /// An update with geometry on the domain (J1 and J2): J1, whose elevation is already the survey's, takes its surveyed
    /// place on the map, although J3, outside the domain, follows the updated J2.
    /// </summary>
    [Fact]
    public async Task AnUpdateWithGeometryMovesTheDomainsUnchangedJunction()
    {
        await MakeProject(batch: true);
        Host.Update(32, "SURVEY", "TYPE", 1, "DOMAIN", true, "GEOMETRY", true);
        Host.Update(35, "J1", "ELEVATION", 10.5);
        Host.Table(19, new object[] { "ID", "J1" }, new object[] { "ID", "J2" });
        using var main = new frmGISGatewayMain();
        Assert.True(main.Init(CHaMapSrv.Instance.SrvRenderer));
        main.Show();
        Host.Dialog<frmGISExchange>(main.cmdLoad.PerformClick, frm => frm.cmdOK.PerformClick());
        Assert.Equal(20.0, Host.Value(35, "J2", "ELEVATION"));
        using var c = (await Obvebex.Common.Core.CHaProGeoDBSrv.GetGeodatabase(Host.Gdb)).OpenDataset<FeatureClass>("Junction").Search();
        var x = new Dictionary<string, double>();
        while (c.MoveNext()) x[(string)c.Current["MOID"]] = ((MapPoint)((Feature)c.Current).GetShape()).X;
        Assert.Equal(201.0, x["J1"]);
    }

    /// <summary>An exchange edited in its dialog and confirmed with Enter is saved.</summary>
    [Fact]
    public async Task AnExchangeEditedAndConfirmedWithEnterIsSaved()
    {
        await MakeProject();
        using var main = new frmGISGatewayMain();
        Assert.True(main.Init(CHaMapSrv.Instance.SrvRenderer));
        main.Show();
        Host.Dialog<frmGISGatewayAddFile>(main.cmdEdit.PerformClick, frm =>
        {
            frm.cmdUpdateDirection.SelectedIndex = 1;
            // Enter, as the form takes it: its accept button is clicked.
            frm.AcceptButton.PerformClick();
        });
        Assert.Equal(1.0, Host.Value(32, "SURVEY", "UPDATEDR"));
    }
}
