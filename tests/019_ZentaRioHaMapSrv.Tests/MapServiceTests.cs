using System.IO;
using System.Collections.ObjectModel;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using Autodesk.ADPDesktopSDK;
using Newtonsoft.Json.Linq;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Xunit;
using ZentaRio.HaMapSrv;
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;
using ZentaRio.HaMapSrv.Services;

/// <summary>The map service among the services, and the assistant's MCP server answering through it.</summary>
[Collection("Host")]
public class MapServiceTests
{
    [Fact]
    public async Task MapServiceRegistersAndTakesOnlyItsOwnMessages()
    {
        Assert.Same(CHaMapSrv.Instance, Host.Mgr.GetSrv("Map Service"));
        // A message for another service is left alone.
        Assert.False(await CHaMapSrv.Instance.OnCmdMsg(CmdMsg.CmdMsgOnPrjSave, "DB Service", null, 0, new Refer<object>()));
    }

    /// <summary>
    /// A junction merged into another: its demand, whose pattern the destination lacks, goes to the destination's first
    /// demand without a pattern.
    /// </summary>
    [Fact]
    public async Task AMergedJunctionsDemandGoesToTheDestinationsFreeDemand()
    {
        await Host.Project(("Junction", "J1", Host.Pt(0, 0)), ("Junction", "J2", Host.Pt(100, 0)));
        Host.Table(35, new object[] { "ID", "J1" }, new object[] { "ID", "J2" });
        Host.Table(40);
        Host.Table(16, new object[] { "ID", "J1", "DEMAND1", 5.0, "PATTERN1", "RES" }, new object[] { "ID", "J2", "DEMAND1", 3.0, "PATTERN1", "COM" });
        await Host.Load();

        var start = new Obvebex.Common.HnStrList(); start.Add("J1");
        var end = new Obvebex.Common.HnStrList(); end.Add("J2");
        await ((Obvebex.Common.Interfaces.IHaMapEditNetwork)Obvebex.Common.Core.CHaMapEditBase.Instance).MergeNodeEx(start, end, true, false);
        Assert.Equal((3.0, 5.0), (Host.Value(16, "J2", "DEMAND1"), Host.Value(16, "J2", "DEMAND2")));
    }

    /// <summary>
    /// A domain link whose from end is the configured point (the project's longitude and latitude, 0 and 0 when unset) is
    /// drawn on the street that passes there.
    /// </summary>
    [Fact]
    public async Task ADomainLinkAtTheConfiguredPointIsDrawnOnItsStreet()
    {
        await Host.Project();
        await Host.Layer("Street", GeometryType.Polyline, new[] { "NAME" }, new object[] { PolylineBuilderEx.CreatePolyline(new[] { Host.Pt(0, 0), Host.Pt(100, 0) }, Host.Sr), "Main" });
        Host.Table(19);
        Host.CreateTable(new HnTableInfo(), Host.Dir, "DMLINK.DBF", "ID:C:20,FROM:N:10:0,FROM_LON:C:20,FROM_LAT:C:20,TO_LON:C:20,TO_LAT:C:20,FROM_ANGLE:N:10:2,TO_ANGLE:N:10:2");
        Host.AddRecord(Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTable(Path.Combine(Host.Dir, "DMLINK")), "ID", "P1", "FROM", 1,
            "FROM_LON", "0", "FROM_LAT", "0", "TO_LON", "100", "TO_LAT", "0", "FROM_ANGLE", 0.0, "TO_ANGLE", 0.0);
        var drawn = (ICollection<IDisposable>)typeof(Obvebex.Common.Core.CHaMapBaseSrv)
            .GetField("m_lstOverlayObjs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(CHaMapSrv.Instance);
        CHaMapSrv.Instance.DomanDrawDomain(0xFF);
        Host.Until(() => drawn.Count == 1, "the domain link drawn");
    }

    /// <summary>A request of the assistant panel to the MCP server, as the panel sends it; the server's answer.</summary>
    static JObject Ask(string method, string parameters)
    {
        var args = JsonValue.FromJsonString("{\"mcpServers\":{\"garsalor-mcp\":{\"jsonrpc\":\"2.0\",\"id\":1,\"method\":\"" + method + "\",\"params\":" + parameters + "}}}");
        Assert.Equal(0, CHaADPDesktop.McpServer.HandleMessageFromUI("", "mcpExecute", args, out var answer));
        return JObject.Parse(answer.GetJsonString());
    }

    [Fact]
    public void TheAssistantsServerListsItsToolsAndAnswersTheTableListing()
    {
        Assert.True(CHaADPDesktop.Initialize());
        Assert.True(SpinWait.SpinUntil(() => CHaADPDesktop.McpServer.IsRunning, 10000));
        Ask("initialize", "{\"protocolVersion\":\"2025-06-18\",\"capabilities\":{},\"clientInfo\":{\"name\":\"test\",\"version\":\"1\"}}");
        var tools = Ask("tools/list", "{}")["result"]["tools"].Select(t => (string)t["name"]).ToList();
        Assert.Contains("list_tables", tools);
        Assert.Contains("execute_sql", tools);
        Assert.Equal(10, tools.Count);

        // list_tables: the three tables of each element type.
        var text = (string)Ask("tools/call", "{\"name\":\"list_tables\",\"arguments\":{}}")["result"]["content"][0]["text"];
        var lines = text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(18, lines.Length);
        Assert.All(lines, l => Assert.StartsWith("Table name: ", l));
        Assert.EndsWith("Junction Information ", lines[0]);
        Assert.Contains("_h, Description", lines[0]);
        Assert.EndsWith("Simulation Result ", lines[17]);
    }

    /// <summary>
    /// A map theme made as the theme window's view model makes it (the junctions by their elevation, 100 to 180, in three
    /// manual classes), listed and applied by the assistant's tools: through the plug-in data source (031) the junctions get
    /// their display layer in the "Map Theme" group, drawn in those classes of their elevation. Opened again, the project keeps
    /// the theme's data in its output folder (OUT\SCENARIO\temp_display.db).
    /// </summary>
    [Fact]
    public async Task TheAssistantAppliesAMapThemeByItsName()
    {
        var ids = new[] { "J1", "J2", "J3", "J4", "J5" };
        await Host.Project(ids.Select((id, i) => ("Junction", id, (Geometry)Host.Pt(100 * i, 0))).ToArray());
        Host.Table(35, ids.Select((id, i) => new object[] { "ID", id, "ELEVATION", 100.0 + 20 * i }).ToArray());
        await Host.Load();
        Assert.True(await CHaMapSrv.Instance.SrvRenderer.InitDefaultSymbol());
        var breaks = new[] { (125.0, "less than 125", "#ffffff00"), (150.0, "125 ~ 150", "#ff80c000"), (1000.0, "greater than 150", "#ff008000") };
        var sub = new StandardSubTheme
        {
            Name = "ELEV", ElementType = 0, Field = "JUNCTION.ELEVATION", DataFormat = DBConst.XDBFieldType.eTypeNumeric, BreaksCount = 3,
            IsShowSymbol = true, IsColorEnabled = true, FromColor = "#ffffff00", ToColor = "#ff008000", FromSize = 4, ToSize = 4,
            Breakers = new ObservableCollection<DisplayDataBreaker>(breaks.Select(b => new DisplayDataBreaker { Break = b.Item1, Label = b.Item2, Color = b.Item3, Size = 4 })),
        };
        Assert.True(CHaSrvMapDisplay.Instance.CreateStandardSubTheme(sub));
        Assert.True(CHaSrvMapDisplay.Instance.CreateMapTheme(new MapTheme { Name = "ELEVTH", ActiveSubThemes = new List<SubTheme> { sub } }));

        Assert.True(CHaADPDesktop.Initialize());
        Assert.True(SpinWait.SpinUntil(() => CHaADPDesktop.McpServer.IsRunning, 10000));
        Ask("initialize", "{\"protocolVersion\":\"2025-06-18\",\"capabilities\":{},\"clientInfo\":{\"name\":\"test\",\"version\":\"1\"}}");
        string Call(string tool, string arguments) => (string)Ask("tools/call", "{\"name\":\"" + tool + "\",\"arguments\":" + arguments + "}")["result"]["content"][0]["text"];
        Assert.Equal("All map themes in the project: \r\nELEVTH, \r\n", Call("list_all_map_themes", "{}"));
        Assert.Equal("Map theme 'ELEVTH' is applied on map", Call("apply_map_theme_name", "{\"themeName\":\"ELEVTH\"}"));

        FeatureLayer display = null;
        Host.Until(() => (display = CHaMapSrv.Instance.SrvRenderer.GetDisplayLayer(0))?.GetRenderer() != null, Host.Messages.Text);
        Assert.Equal(("Junction Display", 5L), (display.Name, display.GetFeatureCount()));
        var renderer = Assert.IsType<CIMClassBreaksRenderer>(display.GetRenderer());
        Assert.Equal("$feature['JUNCTION.ELEVATION']", renderer.ValueExpressionInfo.Expression);
        Assert.Equal(new[] { 125.0, 150.0, double.MaxValue }, renderer.Breaks.Select(b => b.UpperBound));
        Assert.Equal(breaks.Select(b => b.Item2), renderer.Breaks.Select(b => b.Label));
        var last = renderer.Breaks[2].Symbol.Symbol.GetColor();
        Assert.Equal((0.0, 128.0, 0.0), (last.Values[0], last.Values[1], last.Values[2]));
        // The junction layer itself keeps its own renderer.
        Assert.IsType<CIMUniqueValueRenderer>(MapView.Active.Map.GetLayersAsFlattenedList().OfType<FeatureLayer>().Single(l => l.Name == "Junction").GetRenderer());

        // The project opened again keeps the theme's data in its output folder.
        await Host.Load();
        Assert.DoesNotContain("Failed to persist", Host.Messages.Text);
        Assert.True(File.Exists(Path.Combine(Host.Prj.Key + ".OUT", "SCENARIO", "temp_display.db")), Host.Messages.Text);
    }
}
