/*
 * Fakes the cloud services on a loopback port and checks the pattern preview view model against
 * them. Each test writes an encrypted session file into the project's output folder, pointing
 * every service URL at the server. It then fills the server's time zone, patterns and readings and
 * awaits CHaWindowPatternPreviewViewModel.CreateViewModel with one fixed mapping. The server
 * decides what the view model gets back, so the result shows which sensor, time range and token
 * the view model used. Dispose clears the login singleton's connection, stops the server and
 * disposes the project.
 */
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Obvebex.Common.Core;
using Xunit;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Models.Pattern;
using ZentaRio.HaLiveDataSrv.Models.SCADAEvent;
using ZentaRio.HaLiveDataSrv.Services.Login;
using ZentaRio.HaLiveDataSrv.Services.SCADAEvent;
using ZentaRio.HaLiveDataSrv.ViewModels;

/// <summary>
/// A loopback HTTP server standing for the cloud settings, pattern, sensor-data and historian services: it answers
/// with the tenant time zone, patterns and readings the test gives it, and refuses any other token than Token.
/// </summary>
sealed class PatternCloud : IDisposable
{
    /// <summary>
    /// The only bearer token the server accepts; any other Authorization header gets a 401 and an
    /// empty body.
    /// </summary>
    public const string Token = "token1";
    readonly HttpListener listener = new HttpListener();
    public readonly string Url;
    /// <summary>
    /// Sent back as timeZoneIANA from /v2/settings; stays null unless the test sets it.
    /// </summary>
    public string TimeZone;
    /// <summary>
    /// Counts 401 replies. Serve increments it on its own loop, and the tests read it after the
    /// awaited view model returns.
    /// </summary>
    public int Refused;
    public readonly Dictionary<string, JObject> Patterns = new();
    /// <summary>
    /// Keyed by sensor id and served by both the series and the aggregates routes; a route asked
    /// for a sensor not listed here throws inside Serve.
    /// </summary>
    public readonly Dictionary<string, (DateTimeOffset at, double value)[]> Readings = new();

    public PatternCloud()
    {
        // Binding port 0 lets the OS pick a free port, and the probe is stopped so that
        // HttpListener can take the same port.
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = $"http://127.0.0.1:{port}";
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        // Serve is started without being awaited, so the constructor returns as soon as the
        // listener accepts requests.
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            // Once Dispose stops the listener, GetContextAsync throws, and returning here ends the
            // loop.
            try { ctx = await listener.GetContextAsync(); } catch { return; }
            string path = ctx.Request.Url.AbsolutePath;
            JToken reply = null;
            // The token is checked before any route, so a refused request never reaches the data
            // and reply stays null.
            if (ctx.Request.Headers["Authorization"] != "Bearer " + Token)
            {
                ctx.Response.StatusCode = 401;
                Refused++;
            }
            else if (path == "/v2/settings")
                reply = new JObject { ["companySettings"] = new JObject { ["timeZoneIANA"] = TimeZone } };
            else if (path.StartsWith("/pattern/") && Patterns.TryGetValue(path.Substring(9), out var pattern))
                reply = pattern;
            else if (path == "/v2/series/time")
            {
                // The readings of the asked sensor within the asked range, both ends included.
                var q = JObject.Parse(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                var source = q["sources"][0];
                // Both bounds are Unix milliseconds. For the event 00:00-03:00 in Regina's time,
                // they are 06:00 and 09:00 UTC, which keeps the readings at hours 6, 7, 8 and 9.
                long from = (long)q["timeSelection"]["start"], to = (long)q["timeSelection"]["end"];
                var data = Readings[(string)source["sensorId"]].Select(r => (ms: r.at.ToUnixTimeMilliseconds(), r.value))
                    .Where(r => r.ms >= from && r.ms <= to).Select(r => new JArray(r.ms, r.value));
                // The entry key joins the sensor id and resolution with a comma, for example
                // "vir1,..." with the requested resolution, and each data item is a [milliseconds,
                // value] pair.
                reply = new JObject { ["entries"] = new JObject { [source["sensorId"] + "," + source["resolution"]] = new JObject { ["data"] = new JArray(data) } } };
            }
            else if (path.StartsWith("/v2/sensors/") && path.EndsWith("/aggregates"))
                // The sensor's readings as averages, all on the first page.
                reply = new JObject { ["aggregates"] = ctx.Request.QueryString["page"] != "1" ? new JArray() : new JArray(Readings[path.Split('/')[3]].Select(r =>
                    new JObject { ["timestamp"] = r.at.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ss'Z'"), ["value"] = new JObject { ["average"] = r.value } })) };
            else
                ctx.Response.StatusCode = 404;
            // A 401 or 404 leaves reply null, which writes an empty body.
            var bytes = Encoding.UTF8.GetBytes(reply?.ToString() ?? "");
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    public void Dispose() => listener.Stop();
}

/// <summary>
/// The pattern preview of the sensor list window, on the project LiveDataTests makes, with an Info360
/// session (as the login saves it beside the project) whose services are the loopback server.
/// </summary>
public class PatternTests : IDisposable
{
    readonly LiveDataTests project = new LiveDataTests();
    readonly PatternCloud cloud = new PatternCloud();
    readonly System.Windows.Controls.TextBox messages = new();

    /// <summary>The host's application and message pane, where the services write their messages.</summary>
    public PatternTests()
    {
        // WPF controls need an Application, and only one may exist per process, so one is created
        // only when none is running yet.
        if (System.Windows.Application.Current == null) new System.Windows.Application();
        CMsgSrv.Instance.MsgTextBox = messages;
    }

    void Session(string token)
    {
        // The expiry is an hour ahead of now, so the token is still in its lifetime while the test
        // runs.
        var session = new CHaLiveDataInfo360ConnectionInfo { Stage = "prod", AuthUrl = cloud.Url, PatternUrl = cloud.Url, SensorDataUrl = cloud.Url,
            HubId = "hub1", AccessToken = token, AccessTokenExpirationTime = DateTime.Now.AddHours(1) };
        var folder = Path.Combine(CHaPrjSrv.GetPrjKey() + ".OUT", "Info360");
        Directory.CreateDirectory(folder);
        // The session is written under <project key>.OUT/Info360, serialised and encrypted as the
        // login stores it.
        CHaCryptographySrv.EncryptStringDataToFile(JsonConvert.SerializeObject(session), Path.Combine(folder, "info360conn.dat"));
    }

    /// <summary>
    /// Both tests ask for pattern pat1, marked to use its sensor as the pattern and to be
    /// normalized.
    /// </summary>
    static CHaPatternMapping Mapping() => new CHaPatternMapping
    {
        Info360Pattern = new CHaInfo360Pattern { Id = "pat1", Unit = "gpm", UseSensorAsPattern = true, IsNormalized = true },
        GarsaLorPattern = new CHaGarsaLorPattern { Id = "P1" },
    };

    public void Dispose()
    {
        CHaLoginSrv.Instance.ConnInfo = null;
        cloud.Dispose();
        project.Dispose();
    }

    [Fact]
    public async Task PreviewBuildsThePatternFromTheVirtualSensorOverTheActiveEvent()
    {
        Session(PatternCloud.Token);
        // The tenant's clock is Regina's (UTC-6, no daylight saving): the event's 00:00-03:00 is 06:00-09:00 UTC.
        cloud.TimeZone = "America/Regina";
        // The pattern lists a raw and a Virtual sensor. Raw readings are all 9, so picking the raw
        // one would give a flat 1.0 after normalising, not the expected series.
        cloud.Patterns["pat1"] = new JObject { ["_id"] = "pat1", ["type"] = "HOURLY", ["sensors"] = new JArray(
            new JObject { ["sensorId"] = "raw1", ["channelType"] = "raw" }, new JObject { ["sensorId"] = "vir1", ["channelType"] = "Virtual" }) };
        var hours = Enumerable.Range(5, 6).Select(h => new DateTimeOffset(2024, 3, 1, h, 0, 0, TimeSpan.Zero)).ToArray();
        cloud.Readings["raw1"] = hours.Select(t => (t, 9.0)).ToArray();
        // vir1 holds 50 at 05:00 and 10:00 UTC, just outside the event, and 2, 4, 6, 8 at
        // 06:00-09:00. A range that is off by an hour takes in a 50 and changes the mean.
        cloud.Readings["vir1"] = hours.Select(t => (t, t.Hour is 5 or 10 ? 50.0 : 2.0 * (t.Hour - 5))).ToArray();
        var events = new CHaSCADAEventSrv();
        var night = new CHaSCADAEventItem { Name = "Night", StartTime = new DateTime(2024, 3, 1), EndTime = new DateTime(2024, 3, 1, 3, 0, 0) };
        Assert.Equal("Night", events.CreateSCADAEvent(night));
        events.SetActiveEvent(night);

        var vm = await CHaWindowPatternPreviewViewModel.CreateViewModel(Mapping());

        // Readings 2, 4, 6, 8 over their mean 5.
        Assert.Equal(new[] { 0, 1, 2, 3 }, vm.Info360PatternSeries.Select(d => d.Index));
        // Each value is divided by the mean 5: 2/5 = 0.4 up to 8/5 = 1.6. Values are rounded to 6
        // places to absorb floating-point noise.
        Assert.Equal(new[] { 0.4, 0.8, 1.2, 1.6 }, vm.Info360PatternSeries.Select(d => Math.Round(d.Value, 6)));
        // The normalized pattern has no Y-axis title, although the mapping's unit is gpm.
        Assert.Equal("", vm.AxisTitleY);
    }

    [Fact]
    public async Task PreviewOpensWithoutACloudPatternWhenTheServiceRefusesTheToken()
    {
        // "revoked" is not the server's Token, so every request is refused.
        Session("revoked");
        cloud.Patterns["pat1"] = new JObject { ["_id"] = "pat1", ["type"] = "HOURLY", ["sensors"] = new JArray(new JObject { ["sensorId"] = "vir1", ["channelType"] = "virtual" }) };

        var vm = await CHaWindowPatternPreviewViewModel.CreateViewModel(Mapping());

        // The refused pattern request is the only one: no sensor data is asked for.
        Assert.Equal(1, cloud.Refused);
        // The view model still opens, with an empty series and no exception.
        Assert.Empty(vm.Info360PatternSeries);
    }
}
