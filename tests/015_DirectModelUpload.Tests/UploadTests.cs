/*
 * Tests the upload clients against Cloud, a loopback HttpListener that records every request.
 * Cloud answers a POST to /upload that names a fileName with an uploadUrl under /put/ and the
 * uploadId "u1", and it answers every other request with "{}". Each test gets a temp folder and an
 * encrypted login file that holds AccessToken and HubId. Cloud's constructor points the static
 * "forge_local" login entry at its own address, so uploaders given "local" and "forge" reach it.
 * For that reason tests run one at a time. Assertions read Cloud.Requests for bodies, headers and
 * request order.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using DirectModelUpload;
using Newtonsoft.Json.Linq;
using Obvebex.Common.Core;
using Xunit;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Utils;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A loopback HTTP server standing for the cloud: POST /upload hands out a presigned address
/// /put/{fileName}, PUT stores the body. The "forge_local" login entry points the uploader at it.
/// </summary>
sealed class Cloud : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public readonly string Url;
    /// <summary>
    /// A concurrent queue is used because Serve adds entries on a background task while the test
    /// reads them. Each entry holds the method, path, Authorization header, x-tenant-id header and
    /// body.
    /// </summary>
    public readonly ConcurrentQueue<(string method, string path, string auth, string tenant, string body)> Requests = new();
    /// <summary>
    /// While set, every POST gets status 500, whatever its path.
    /// </summary>
    public bool FailPresigned;

    public Cloud()
    {
        // Binding to port 0 lets the OS choose a free port. The port number is read and the probe
        // released so the HttpListener can take that port.
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = $"http://127.0.0.1:{port}";
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        // Serve runs on its own task until the listener stops.
        Task.Run(Serve);
        // Each new Cloud replaces this static entry with its own Url, so the uploaders reach the
        // current test's server.
        LiveDataConsts.INFO360_LOGIN_INFORMATION["forge_local"] = new CHaLiveDataInfo360ConnectionInfo { Stage = "local", InterAssetUrl = Url };
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            // GetContextAsync throws once Dispose stops the listener, and the catch ends the loop.
            try { ctx = await listener.GetContextAsync(); } catch { return; }
            // The body is read in full for every method, so PUT contents can be checked later.
            string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
            string path = ctx.Request.Url.AbsolutePath;
            Requests.Enqueue((ctx.Request.HttpMethod, path, ctx.Request.Headers["Authorization"], ctx.Request.Headers["x-tenant-id"], body));
            string reply = "{}";
            // For example, a body with fileName "pipe.csv" gets uploadUrl Url + "/put/pipe.csv". A
            // PUT, or a POST with no fileName such as the field mapping, gets "{}" with status
            // 200.
            if (ctx.Request.HttpMethod == "POST" && FailPresigned)
                ctx.Response.StatusCode = 500;
            else if (ctx.Request.HttpMethod == "POST" && path == "/upload" && JObject.Parse(body)["fileName"] != null)
                reply = new JObject { ["uploadUrl"] = Url + "/put/" + JObject.Parse(body)["fileName"], ["uploadId"] = "u1" }.ToString();
            // The reply body is written even when the status is 500.
            var bytes = Encoding.UTF8.GetBytes(reply);
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    public void Dispose() => listener.Stop();
}

public class UploadTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "upload" + Guid.NewGuid().ToString("N"));
    readonly Cloud cloud = new Cloud();
    string LoginFile => Path.Combine(dir, "info360conn.dat");

    public UploadTests()
    {
        Directory.CreateDirectory(dir);
        // The login JSON is encrypted to disk before any upload object reads it.
        CHaCryptographySrv.EncryptStringDataToFile(new JObject { ["AccessToken"] = "token1", ["HubId"] = "hub1" }.ToString(), LoginFile);
    }

    public void Dispose()
    {
        cloud.Dispose();
        Directory.Delete(dir, true);
    }

    /// <summary>The export folder and upload list that the model export writes.</summary>
    InsightUpload Insight(bool iwpt = true)
    {
        // Three upload-list entries are written, and "Well" is unchecked. The ExportFile "pump
        // station" is expected to upload as pumpstation.csv.
        File.WriteAllText(Path.Combine(dir, "pipe.csv"), "asset_id,diameter\nP1,8\n");
        File.WriteAllText(Path.Combine(dir, "pumpstation.csv"), "asset_id\nS1\n");
        File.WriteAllText(Path.Combine(dir, "default.iwpt"), "zip");
        File.WriteAllText(Path.Combine(dir, "uploadList.json"), new JArray(
            new JObject { ["IsChecked"] = true, ["Name"] = "Pipe", ["ExportFile"] = "pipe", ["Type"] = 0 },
            new JObject { ["IsChecked"] = true, ["Name"] = "Pump_station", ["ExportFile"] = "pump station", ["Type"] = 1 },
            new JObject { ["IsChecked"] = false, ["Name"] = "Well", ["ExportFile"] = "well", ["Type"] = 1 }).ToString());
        var upload = new InsightUpload();
        // The arguments are, in order: the export folder, the login file, the upload list, the
        // .iwpt flag, "local" and "forge".
        upload.ParseInputParameters(new[] { dir, LoginFile, Path.Combine(dir, "uploadList.json"), iwpt ? "TRUE" : "FALSE", "local", "forge" });
        return upload;
    }

    [Fact]
    public void LoginFileIsEncryptedForTheUserAndDecryptsBack()
    {
        Assert.DoesNotContain("token1", Encoding.Default.GetString(File.ReadAllBytes(LoginFile)));
        // Decrypting with the CurrentUser scope and no entropy gives back the JSON that the
        // constructor wrote.
        var json = Encoding.Default.GetString(CHaCryptographySrv.DecryptDataFromFile(null, DataProtectionScope.CurrentUser, LoginFile));
        Assert.Equal("hub1", JObject.Parse(json)["HubId"].ToString());
    }

    [Fact]
    public async Task InsightUploadSendsEachCheckedFileThroughItsPresignedAddress()
    {
        var messages = new StringBuilder();
        var upload = Insight();
        upload.ShowProgressMessageHandler += m => messages.Append(m);

        // The two checked entries plus default.iwpt (the flag is "TRUE") give 3. The unchecked
        // Well entry is left out.
        Assert.Equal(3, upload.GetTotalUploadFileCount());
        Assert.True(await upload.UploadAllFiles());

        var requests = cloud.Requests.ToArray();
        var presigned = requests.Where(r => r.method == "POST").Select(r => JObject.Parse(r.body)).ToArray();
        // Files are requested in upload order. List entries of Type 0 and the .iwpt file are sent
        // as "model", and Type 1 as "asset".
        Assert.Equal(new[] { "pipe.csv", "pumpstation.csv", "default.iwpt" }, presigned.Select(b => b["fileName"].ToString()));
        Assert.Equal(new[] { "model", "asset", "model" }, presigned.Select(b => b["type"].ToString()));
        Assert.Equal("application/zip", presigned[2]["fileType"].ToString());
        Assert.All(requests.Where(r => r.method == "POST"), r => Assert.Equal("Bearer token1", r.auth));
        // The tenant header appears on every request, including the PUTs. The bearer token appears
        // only on the POSTs, because a PUT goes to the presigned address.
        Assert.All(requests, r => Assert.Equal("hub1", r.tenant));
        var pipePut = requests.Single(r => r.method == "PUT" && r.path == "/put/pipe.csv");
        Assert.Equal("asset_id,diameter\nP1,8\n", pipePut.body);
        Assert.Null(pipePut.auth);
        Assert.Contains("3 files have been uploaded", messages.ToString());
    }

    [Fact]
    public async Task AssetUploadPostsTheCsvMetadataAndFieldMapping()
    {
        string csv = Path.Combine(dir, "criticality.csv"), meta = Path.Combine(dir, "criticality_metadata.json");
        File.WriteAllText(csv, "id,diameter\nP1,8\n");
        File.WriteAllText(meta, "{\"model\":\"m1\"}");
        var upload = new AssetUpload();
        upload.ParseInputParameters(new[] { csv, meta, LoginFile, "local", "forge", "MOID", Path.Combine(dir, "none.json") });

        // simulationMetaData is filled from the metadata JSON file named in the dictionary.
        var body = upload.ParseBodyForPresignedRequest(new Dictionary<string, object> { { "csvFileName", "criticality.csv" }, { "jsonFileName", meta } });
        Assert.Equal("m1", body["simulationMetaData"]["model"].ToString());
        // The returned reply holds the uploadUrl and uploadId that Cloud produced.
        var reply = await upload.AcquirePresignedUrl(cloud.Url + "/upload", body);
        Assert.True(await upload.UploadFile(reply["uploadUrl"].ToString(), csv, "text/csv"));
        Assert.True(await upload.UploadFieldMapping(cloud.Url + "/upload", reply["uploadId"].ToString(), "MOID"));

        // The field mapping is the last request. MOID is marked as the primary key, and diameter
        // is declared in inches without any unit file.
        var mapping = JObject.Parse(cloud.Requests.Last().body);
        Assert.Equal("u1", mapping["uploadId"].ToString());
        Assert.True((bool)mapping["mapping"]["MOID"]["primary_key"]);
        Assert.Equal("inch", mapping["mapping"]["diameter"]["incoming_unit"].ToString());
    }

    [Fact]
    public async Task AssetFieldMappingDeclaresVelocitiesInASpeedUnitWithoutAUnitFile()
    {
        string csv = Path.Combine(dir, "criticality.csv"), meta = Path.Combine(dir, "criticality_metadata.json");
        File.WriteAllText(csv, "id,max_velocity\nP1,2.5\n");
        File.WriteAllText(meta, "{\"model\":\"m1\"}");
        var upload = new AssetUpload();
        upload.ParseInputParameters(new[] { csv, meta, LoginFile, "local", "forge", "MOID", Path.Combine(dir, "none.json") });

        Assert.True(await upload.UploadFieldMapping(cloud.Url + "/upload", "u1", "MOID"));

        var mapping = JObject.Parse(cloud.Requests.Last().body)["mapping"];
        // The CSV has only max_velocity, yet all three velocity fields are mapped to ft/s.
        Assert.All(new[] { "max_velocity", "min_velocity", "avg_velocity" }, f => Assert.Equal("ft/s", mapping[f]["incoming_unit"].ToString()));
    }

    [Fact]
    public async Task UploadStopsOnMissingLoginFailedPresignedAddressAndCancel()
    {
        var upload = Insight();
        File.Delete(LoginFile);
        // Without a login file the upload returns false before any request is sent.
        Assert.False(await upload.UploadAllFiles());
        Assert.Empty(cloud.Requests);

        // A login that has a HubId but no AccessToken fails with a progress message instead of an
        // exception.
        CHaCryptographySrv.EncryptStringDataToFile(new JObject { ["HubId"] = "hub1" }.ToString(), LoginFile);
        var noToken = Insight();
        var messages = new StringBuilder();
        noToken.ShowProgressMessageHandler += m => messages.Append(m);
        Assert.False(await noToken.UploadAllFiles());
        Assert.Contains("Failed to get upload url!", messages.ToString());

        CHaCryptographySrv.EncryptStringDataToFile(new JObject { ["AccessToken"] = "token1", ["HubId"] = "hub1" }.ToString(), LoginFile);
        cloud.FailPresigned = true;
        // A 500 on the presigned request surfaces as a WebException rather than a false result.
        await Assert.ThrowsAsync<WebException>(() => Insight().UploadAllFiles());
        cloud.FailPresigned = false;

        var canceled = Insight();
        canceled.CancelUpload();
        // Requests from the earlier steps are drained, so the next check sees only what the
        // canceled upload sent.
        while (cloud.Requests.TryDequeue(out _)) { }
        Assert.False(await canceled.UploadAllFiles());
        Assert.Empty(cloud.Requests);
    }
}
