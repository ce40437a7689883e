/*
 * Runs a simulation as a remote cloud job and brings its outputs back into the local run folder.
 * EngineThread decrypts the connection settings, then Process creates a new job or resumes the one
 * whose id is stored in the job's profile file. Process then polls the job until it succeeds or
 * fails, starting it once it is created. Alongside, an MQTT client pushes status and progress
 * updates into the shared document and starts output downloads as result files are announced.
 * State that must survive a restart (job id, upload flag, connection settings) is kept in the
 * "Domain Services" section of the profile file, and the document struct is written by both the
 * polling loop and the MQTT callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Windows.Win32;

namespace NorvaTix.EngineRun {
    /// <summary>
    /// An engine whose work runs remotely; all HTTP calls use relative paths against per-service
    /// base addresses built from the decrypted connection.
    /// </summary>
    class DsEngine : HnEngine {

        /// <summary>
        /// Job record exchanged with the job service: it is the request body in CreateJob and
        /// replaces the local copy after every successful create, start or poll. A Status of "" is
        /// the local marker for a failed request.
        /// </summary>
        protected struct JobDocument {
            public string JobId { get; set; }
            public string DbId { get; set; }
            public string ResultId { get; set; }
            public string DatabaseName { get; set; }
            public long SimId { get; set; }
            public string Type { get; set; }
            public string Size { get; set; }
            public string Status { get; set; }
            public double? ProgressType { get; set; }
            public string ProgressData { get; set; }
            public string EngineEndMessage { get; set; }
            public string FailureReason { get; set; }
            public Dictionary<string, string> Tags { get; set; }
        }

        /// <summary>
        /// Connection settings read from the encrypted connection file; AccessToken is sent as a
        /// bearer token and also split for the MQTT authorizer.
        /// </summary>
        protected struct Connection {
            public string Login { get; set; }
            public string Stage { get; set; }
            public string AccessToken { get; set; }
            public string HubId { get; set; }
            public string Region { get; set; }
        }

        /// <summary>
        /// One entry of the result-set file listing; only Filename is used, as a path relative to
        /// both the download root and the run folder.
        /// </summary>
        protected struct FileResult {
            public string DbId { get; set; }
            public string ResultId { get; set; }
            public string Filename { get; set; }
        }

        /// <summary>
        /// Download root URL plus cookies that GetDownloadClient places on every download request.
        /// </summary>
        protected struct DownloadInfo {
            public string RootURL { get; set; }
            public Dictionary<string, string> Cookie { get; set; }
        }

        /// <summary>
        /// Notification-service settings: the authorizer name for the MQTT query string and the
        /// prefix of the topics to subscribe to.
        /// </summary>
        protected struct Configuration {
            public string AuthorizerName { get; set; }
            public string TopicPrefix { get; set; }
        }

        /// <summary>
        /// Web defaults give camelCase names and case-insensitive reading; nulls are dropped when
        /// writing, so the create request omits Status, FailureReason and the other unset strings.
        /// </summary>
        protected virtual JsonSerializerOptions Options { get; } = new JsonSerializerOptions(JsonSerializerDefaults.Web) {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        };

        /// <summary>
        /// Shared job state, updated by the polling loop, by each HTTP call and by the MQTT message
        /// handler.
        /// </summary>
        protected JobDocument document;

        /// <summary>
        /// Download tasks keyed by output filename, plus the final poll under string.Empty; every
        /// access takes a lock on the dictionary itself.
        /// </summary>
        protected Dictionary<string, Task> tasks = new Dictionary<string, Task>();

        public DsEngine(string id, int priority, TaskJob job) : base(id, priority, job) {
        }

        protected override async Task EngineThread() {
            // The file is protected with the CurrentUser scope, so only the same Windows user can
            // decrypt it; a missing file or bad data throws here, before any job work starts.
            var connection = JsonSerializer.Deserialize<Connection>(ProtectedData.Unprotect(File.ReadAllBytes(Path.Combine(Job.ProjectKey + ".OUT", "Info360", "info360conn.dat")), null, DataProtectionScope.CurrentUser), Options);
            // Login and stage are lowercased because the client builders compare them with
            // "auth0", "dev" and "qa" exactly.
            if (!string.IsNullOrWhiteSpace(connection.Login))
                Login = connection.Login = connection.Login.ToLower();
            if (!string.IsNullOrWhiteSpace(connection.Stage))
                Stage = connection.Stage = connection.Stage.ToLower();
            if (!string.IsNullOrWhiteSpace(connection.HubId))
                HubId = connection.HubId;
            // A blank region falls back to "us-west-2"; the value is written to the profile in
            // either case.
            if (string.IsNullOrWhiteSpace(connection.Region))
                connection.Region = "us-west-2";
            else
                connection.Region = connection.Region.ToLower();
            Region = connection.Region;
            // A JobId already stored in the profile makes Process resume polling that job instead
            // of creating another.
            document.JobId = JobId;
            await Process(connection);
        }

        /// <summary>
        /// "OK" and "WARNINGS" (compared case-insensitively) end at 100 percent; any other value,
        /// including "", is a failure reported with progress -1 and the message text.
        /// </summary>
        protected virtual void ReportResult(string result, string message) {
            switch (result.ToUpper()) {
                case "OK":
                    SaveStatus(message, 100, SIMSTATUS_SUCCEEDED);
                    SendServerMessage("(DS)+" + result, 100, SIMSTATUS_SUCCEEDED);
                    break;
                case "WARNINGS":
                    SaveStatus(message, 100, SIMSTATUS_WARNING);
                    SendServerMessage("(DS)+" + result, 100, SIMSTATUS_WARNING);
                    break;
                default:
                    SaveStatus(message, -1, SIMSTATUS_FAILED);
                    SendServerMessage("(DS)-" + message, -1, SIMSTATUS_FAILED);
                    break;
            }
            Console.WriteLine(result + " / " + message);
        }

        /// <summary>
        /// Order matters: the job must exist, so that JobId and the document's DbId/ResultId are
        /// set, before the download client and MQTT subscription that use them are started.
        /// </summary>
        protected virtual async Task Process(Connection connection) {
            using var jobClient = GetJobClient(connection);
            using var resultClient = GetResultCient(connection);
            if (string.IsNullOrWhiteSpace(document.JobId))
                await CreateJob(jobClient);
            else
                await PollJob(jobClient);
            // Download client and MQTT connection start in the background; the loop runs while
            // they connect and awaits them only when needed.
            using var downloading = GetDownloadClient(resultClient);
            // Starts signalled, so the first wait returns at once without an extra poll; the MQTT
            // handler sets it to wake the loop early.
            var resetEvent = new AutoResetEvent(true);
            using var subscribing = MqttConnect(connection, resetEvent, downloading);
            var time = DateTime.MinValue;
            var status = "";
            var message = "";
            int? progress = null;
            var done = false;
            while (!done) {
                var report = false;
                // A status change is reported only when non-blank, since "" is the failure marker
                // handled below.
                if (status != document.Status) {
                    status = document.Status;
                    report |= !string.IsNullOrWhiteSpace(status);
                }
                // Progress changes are throttled to one report per second, while message changes
                // and failures always report; for example a progress of 42.7 is truncated to 42.
                if (progress != document.ProgressType) {
                    progress = (int?)document.ProgressType;
                    report |= TimeSpan.FromSeconds(1) <= DateTime.Now - time;
                }
                if (message != document.ProgressData) {
                    message = document.ProgressData;
                    report = true;
                }
                if ("FAILED" == status.ToUpper()) {
                    if (!string.IsNullOrWhiteSpace(document.FailureReason))
                        message = document.FailureReason;
                    report = true;
                }
                if (report) {
                    time = DateTime.Now;
                    ReportProgress(status, StatusProgress(status, progress), message);
                }
                // CREATED starts the job, SUCCEEDED downloads outputs and ends, FAILED or "" ends
                // with failure, and every other status waits up to 2 s for an MQTT update before
                // polling.
                switch (document.Status.ToUpper()) {
                    case "CREATED":
                        await StartJob(jobClient);
                        break;
                    case "SUCCEEDED":
                        await FinishJob(jobClient, resultClient, await downloading);
                        done = true;
                        break;
                    case "FAILED":
                    case "":
                        ReportResult("", document.FailureReason);
                        done = true;
                        break;
                    default:
                        if (!resetEvent.WaitOne(millisecondsTimeout: 2000))
                            await PollJob(jobClient);
                        break;
                }
            }
            // The MQTT client is stopped and both background clients are disposed only after the
            // loop ends.
            using var mqttClient = await subscribing;
            await mqttClient.StopAsync(true);
            using var downloadClient = await downloading;
        }

        /// <summary>
        /// A blank SimulationId profile value yields a fresh GUID, so a new job id is created
        /// whenever none is configured.
        /// </summary>
        protected virtual async Task CreateJob(HttpClient client) {
            ReportProgress(document.Status, -1, "Creating Job");
            document = new JobDocument {
                JobId = SimulationId,
                DbId = DbId,
                ResultId = ResultId,
                Type = "iwp",
                Size = "lambda-cpu-medium",
            };
            // Without a configured ResultId the result set is named after the job and SimId comes
            // from TaskId; otherwise SimId is parsed from ResultId, which must therefore be
            // numeric.
            if (string.IsNullOrWhiteSpace(document.ResultId)) {
                document.SimId = long.Parse(TaskId);
                document.ResultId = document.JobId;
            } else
                document.SimId = long.Parse(document.ResultId);
            using var response = await client.PostAsJsonAsync("jobs", document, Options);
            if (response.IsSuccessStatusCode) {
                document = await response.Content.ReadFromJsonAsync<JobDocument>(Options);
                // Persisting the returned job id lets a restarted engine resume via PollJob.
                JobId = document.JobId;
                ReportProgress(document.Status, 0, "Created Job");
            } else {
                // A non-success response turns the status into "" and keeps the response body as
                // the failure reason, which the loop then reports.
                document.Status = "";
                document.FailureReason = await response.Content.ReadAsStringAsync();
            }
        }

        /// <summary>
        /// An upload error is turned into the "" failure status instead of escaping, so the loop
        /// reports it and stops.
        /// </summary>
        protected virtual async Task StartJob(HttpClient client) {
            try {
                await UploadInputs(client);
            } catch (Exception ex) {
                document.Status = "";
                document.FailureReason = ex.Message;
                return;
            }
            ReportProgress(document.Status, 100, "Starting Job");
            using var response = await client.PutAsync("jobs/" + document.JobId + "/start", null);
            if (response.IsSuccessStatusCode) {
                document = await response.Content.ReadFromJsonAsync<JobDocument>(Options);
                ReportProgress(document.Status, 100, "Started Job");
            } else {
                document.Status = "";
                document.FailureReason = await response.Content.ReadAsStringAsync();
            }
        }

        /// <summary>
        /// On success the whole document is replaced by the server's copy, discarding any values
        /// the MQTT handler set since the last poll.
        /// </summary>
        protected virtual async Task PollJob(HttpClient client) {
            using var response = await client.GetAsync("jobs/" + document.JobId + "/poll");
            if (response.IsSuccessStatusCode) {
                document = await response.Content.ReadFromJsonAsync<JobDocument>(Options);
            } else {
                document.Status = "";
                document.FailureReason = await response.Content.ReadAsStringAsync();
            }
        }

        protected virtual async Task FinishJob(HttpClient jobClient, HttpClient resultClient, HttpClient downloadClient) {
            // One last poll is stored among the download tasks, so DownloadOutputs' WhenAll also
            // waits for a refreshed document and its EngineEndMessage.
            lock (tasks)
                tasks[string.Empty] = PollJob(jobClient);
            using var response = await resultClient.GetAsync($"results/modeldbs/{document.DbId}/resultsets/{document.ResultId}/files");
            if (!response.IsSuccessStatusCode) {
                document.Status = "";
                document.FailureReason = await response.Content.ReadAsStringAsync();
                return;
            }
            var files = await response.Content.ReadFromJsonAsync<FileResult[]>(Options);
            if (files == null) {
                ReportProgress(document.Status, 100, "No Outputs");
                // A null listing is treated as empty, so only downloads already started by MQTT
                // result messages are awaited.
                files = [];
            }
            await DownloadOutputs(files, downloadClient);
            // The result set is deleted only when it was created for this job, that is when no
            // ResultId was configured; the delete runs while the result is reported.
            using var deleting = string.IsNullOrWhiteSpace(ResultId) ? resultClient.DeleteAsync("results/modeldbs/" + document.DbId + "/resultsets/" + document.ResultId) : Task.CompletedTask;
            ReportResult(document.EngineEndMessage, "");
            await deleting;
        }

        protected virtual async Task UploadInputs(HttpClient client) {
            // The flag is stored in the profile, so a resumed job does not upload its inputs
            // again.
            if (InputUploaded)
                return;
            ReportProgress(document.Status, 0, "Uploading Inputs");
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The whole run folder is zipped into a uniquely named temporary file.
            ZipFile.CreateFromDirectory(Job.RunFolder, path);
            // The job service returns, under jobFiles["job.iwpt"], the URL to which the zip must
            // be uploaded.
            using var response = await client.PostAsJsonAsync("jobfiles/upload", new {
                JobId = document.JobId,
                DbId = document.DbId,
                UploadFiles = new string[] { },
                DownloadFiles = new[] {
                    "job.iwpt",
                },
            }, Options);
            response.EnsureSuccessStatusCode();
            var request = (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("jobFiles").GetProperty("job.iwpt");
            // A plain client is used for the upload, so the bearer token and tenant header of the
            // job client are not sent to that URL.
            using var uploadClient = new HttpClient();
            using var stream = File.OpenRead(path);
            using var content = new StreamContent(stream);
            using var putting = await uploadClient.PutAsync(request.GetString(), content);
            putting.EnsureSuccessStatusCode();
            InputUploaded = true;
        }

        /// <summary>
        /// Starts a download for each listed file, then waits for every task in the dictionary,
        /// including downloads started earlier by MQTT messages.
        /// </summary>
        protected virtual async Task DownloadOutputs(FileResult[] results, HttpClient client) {
            foreach (var result in results)
                DownloadFile(result.Filename, client);
            Task[] pending;
            lock (tasks)
                pending = tasks.Values.ToArray();
            await Task.WhenAll(pending);
        }

        protected virtual void DownloadFile(string filename, HttpClient client) {
            // The check and the insert share one lock, so a filename announced twice, by MQTT and
            // by the listing, is fetched once.
            lock (tasks) {
                var path = Path.Combine(Job.RunFolder, filename);
                // Names whose full path resolves outside the run folder, such as "..\\x", are
                // ignored.
                if (!IsInsideFolder(Job.RunFolder, path))
                    return;
                // An earlier download of the same name is repeated only if it has finished and
                // left no file behind.
                if (tasks.ContainsKey(filename) && (!tasks[filename].IsCompleted || File.Exists(path)))
                    return;
                tasks[filename] = Task.Run(async () => {
                    var message = "Downloading " + filename;
                    // Headers-only completion lets the body stream straight into the file instead
                    // of being buffered in memory.
                    using var response = await client.GetAsync(filename, HttpCompletionOption.ResponseHeadersRead);
                    if (response.IsSuccessStatusCode) {
                        using var stream = File.Create(path);
                        using var copying = response.Content.CopyToAsync(stream);
                        ReportProgress(document.Status, -1, message);
                        await copying;
                        message = "Downloaded " + filename;
                    } else
                        message = await response.Content.ReadAsStringAsync();
                    ReportDownloadProgress(message);
                });
            }
        }

        /// <summary>
        /// Appending the separator keeps a root of "C:\\run" from matching "C:\\run2\\a"; the
        /// comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path) {
            var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        protected virtual void ReportDownloadProgress(string message) {
            // Download progress is reported only after the job has succeeded; downloads during the
            // run leave the running progress alone.
            if ("SUCCEEDED" != document.Status.ToUpper())
                return;
            int progress;
            // Percentage of completed tasks: with 3 tasks of which 2 are done, 2*100/3 = 66, which
            // ReportProgress maps to 80+66/5 = 93.
            lock (tasks)
                progress = tasks.Values.Count(task => task.IsCompleted) * 100 / tasks.Count;
            ReportProgress(document.Status, progress, message);
        }

        /// <summary>
        /// The result service supplies the download root and cookies; filenames are then resolved
        /// against that root.
        /// </summary>
        protected virtual async Task<HttpClient> GetDownloadClient(HttpClient resultClient) {
            var downloadInfo = await resultClient.GetFromJsonAsync<DownloadInfo>($"results/modeldbs/{document.DbId}/resultsets/{document.ResultId}/download", Options);
            var handler = new HttpClientHandler {
                CookieContainer = new CookieContainer(),
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
            };
            var client = new HttpClient(handler) {
                BaseAddress = new Uri(downloadInfo.RootURL),
            };
            foreach (var cookie in downloadInfo.Cookie)
                handler.CookieContainer.Add(client.BaseAddress, new Cookie(cookie.Key, cookie.Value));
            return client;
        }

        protected virtual string Login {
            get {
                // Each profile property reads into a 255-char buffer, so longer stored values come
                // back truncated.
                var chars = new char[255];
                var count = PInvoke.GetPrivateProfileString("Domain Services", "Login", "", chars, Job.Path);
                return new string(chars, 0, (int)count);
            }
            set {
                PInvoke.WritePrivateProfileString("Domain Services", "Login", value, Job.Path);
            }
        }

        protected virtual string Stage {
            get {
                var chars = new char[255];
                var count = PInvoke.GetPrivateProfileString("Domain Services", "Stage", "", chars, Job.Path);
                return new string(chars, 0, (int)count);
            }
            set {
                PInvoke.WritePrivateProfileString("Domain Services", "Stage", value, Job.Path);
            }
        }

        protected virtual string HubId {
            get {
                var chars = new char[255];
                var count = PInvoke.GetPrivateProfileString("Domain Services", "HubId", "", chars, Job.Path);
                return new string(chars, 0, (int)count);
            }
            set {
                PInvoke.WritePrivateProfileString("Domain Services", "HubId", value, Job.Path);
            }
        }

        protected virtual string Region {
            get {
                var chars = new char[255];
                var count = PInvoke.GetPrivateProfileString("Domain Services", "Region", "", chars, Job.Path);
                return new string(chars, 0, (int)count);
            }
            set {
                PInvoke.WritePrivateProfileString("Domain Services", "Region", value, Job.Path);
            }
        }

        protected virtual string JobId {
            get {
                var chars = new char[255];
                var count = PInvoke.GetPrivateProfileString("Domain Services", "JobId", "", chars, Job.Path);
                return new string(chars, 0, (int)count);
            }
            set {
                PInvoke.WritePrivateProfileString("Domain Services", "JobId", value, Job.Path);
            }
        }

        /// <summary>
        /// A missing or unparsable value reads as false; the setter stores "True" or "False", which
        /// bool.TryParse reads back regardless of case.
        /// </summary>
        protected virtual bool InputUploaded {
            get {
                var chars = new char[255];
                var count = PInvoke.GetPrivateProfileString("Domain Services", "InputUploaded", "", chars, Job.Path);
                return bool.TryParse(new string(chars, 0, (int)count), out var r) && r;
            }
            set {
                PInvoke.WritePrivateProfileString("Domain Services", "InputUploaded", value.ToString(), Job.Path);
            }
        }

        /// <summary>
        /// Falls back to IWP_ENGINE_UUID when the profile holds no DbId.
        /// </summary>
        protected virtual string DbId {
            get {
                var chars = new char[255];
                var count = PInvoke.GetPrivateProfileString("Domain Services", "DbId", IWP_ENGINE_UUID, chars, Job.Path);
                return new string(chars, 0, (int)count);
            }
        }

        protected virtual string SimulationId {
            get {
                var chars = new char[255];
                // Without a stored value every read returns a new GUID, so callers must read it
                // once and keep the result.
                var count = PInvoke.GetPrivateProfileString("Domain Services", "SimulationId", Guid.NewGuid().ToString(), chars, Job.Path);
                return new string(chars, 0, (int)count);
            }
        }

        protected virtual string ResultId {
            get {
                var chars = new char[255];
                var count = PInvoke.GetPrivateProfileString("Domain Services", "ResultId", "", chars, Job.Path);
                return new string(chars, 0, (int)count);
            }
        }

        /// <summary>
        /// Only RUNNING carries a meaningful progress value; every other status reports -1.
        /// </summary>
        protected virtual int StatusProgress(string status, int? progress) {
            if ("RUNNING" != status.ToUpper())
                return -1;
            return progress ?? -1;
        }

        /// <summary>
        /// Maps a stage-local progress into bands of the overall bar: CREATED 10–20, STARTED and
        /// queued states 20–30, RUNNING 30–80, SUCCEEDED 80–100. Other statuses pass the value
        /// through, and negatives become -1; for example RUNNING at 40 gives 30+40/2 = 50.
        /// </summary>
        protected virtual void ReportProgress(string status, int progress, string message) {
            status ??= string.Empty;
            if (0 > progress)
                progress = -1;
            else {
                switch (status.ToUpper()) {
                    case "CREATED":
                        progress = 0 > progress ? -1 : 10 + progress / 10;
                        break;
                    case "STARTED":
                    case "QUEUED":
                    case "REQUEUED":
                    case "WAITINGSTATES":
                        progress = 0 > progress ? -1 : 20 + progress / 10;
                        break;
                    case "RUNNING":
                        progress = 0 > progress ? -1 : 30 + progress / 2;
                        break;
                    case "SUCCEEDED":
                        progress = 0 > progress ? -1 : 80 + progress / 5;
                        break;
                }
            }
            // A blank message is replaced with the status text, so every report has something to
            // show.
            if (string.IsNullOrWhiteSpace(message))
                message = status;
            if ("FAILED" == status.ToUpper()) {
                SaveStatus(message, progress, SIMSTATUS_FAILED);
                SendServerMessage("(DS)+" + message, progress, SIMSTATUS_FAILED);
            } else {
                SaveStatus(message, progress, SIMSTATUS_RUNNING);
                SendServerMessage("(DS)-" + message, progress, SIMSTATUS_RUNNING);
            }
            Console.WriteLine($"{status} < {progress} > {message}");
        }

        /// <summary>
        /// Region-specific host segment for production URLs; any region not listed uses the default
        /// segment.
        /// </summary>
        protected virtual string Domain(string region) => region switch {
            "ap-southeast-2" => "simcloud-ap",
            "eu-west-2" => "simcloud-eu",
            _ => "simcloud",
        };

        protected virtual HttpClient GetJobClient(Connection connection) {
            // The base address ends in "/", so relative paths such as "jobs" and "v2/" are
            // appended rather than replacing its last segment.
            var client = new HttpClient {
                BaseAddress = connection.Stage switch {
                    "dev" => new Uri("https://saas-simulation-job.simcloud-dev.example/dev/"),
                    "qa" => new Uri("https://saas-simulation-job.simcloud-qa.example/qa/"),
                    _ => new Uri($"https://saas-simulation-job.{Domain(connection.Region)}-prd.example/prod/"),
                },
            };
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", connection.AccessToken);
            // Every login except "auth0" goes through the "v2/" API and must name its tenant in a
            // header.
            if ("auth0" != connection.Login) {
                client.BaseAddress = new Uri(client.BaseAddress, "v2/");
                client.DefaultRequestHeaders.Add("x-tenant-id", connection.HubId);
            }
            return client;
        }

        protected virtual HttpClient GetResultCient(Connection connection) {
            var client = new HttpClient {
                BaseAddress = connection.Stage switch {
                    "dev" => new Uri("https://saas-simulation-results-dev.simcloud-dev.example/dev/"),
                    "qa" => new Uri("https://saas-simulation-results.simcloud-qa.example/qa/"),
                    _ => new Uri($"https://saas-simulation-results.{Domain(connection.Region)}-prd.example/prod/"),
                },
            };
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", connection.AccessToken);
            if ("auth0" != connection.Login) {
                client.BaseAddress = new Uri(client.BaseAddress, "v2/");
                client.DefaultRequestHeaders.Add("x-tenant-id", connection.HubId);
            }
            return client;
        }

        /// <summary>
        /// Any failure while connecting is reported as a running message and swallowed, so the job
        /// still completes by polling; the client is returned either way so Process can stop it.
        /// </summary>
        protected virtual async Task<MQTTnet.Extensions.ManagedClient.IManagedMqttClient> MqttConnect(Connection connection, AutoResetEvent resetEvent, Task<HttpClient> downloading) {
            var factory = new MQTTnet.MqttFactory(new MyLogger());
            var mqttClient = factory.CreateManagedMqttClient();
            try {
                using (var client = GetNotificationClient(connection)) {
                    var configuration = await client.GetFromJsonAsync<Configuration>("configuration");
                    // The access token is split into its three dot-separated parts: the first two
                    // form the token and the last, converted from URL-safe characters ('_' to '/',
                    // '-' to '+'), becomes the signature.
                    var parts = connection.AccessToken.Split('.');
                    var token = string.Join(".", parts[0], parts[1]);
                    var signature = parts[2].Replace('_', '/').Replace('-', '+');
                    // When the service names no authorizer, the name is built from the token
                    // header's "kid" field.
                    if (string.IsNullOrWhiteSpace(configuration.AuthorizerName)) {
                        if (JsonDocument.Parse(Convert.FromBase64String(parts[0])).RootElement.TryGetProperty("kid", out var property)) {
                            configuration.AuthorizerName = "saas-workgroup-notifications-" + property.GetString();
                        }
                    }
                    var parameters = new Dictionary<string, string> {
                        { "x-amz-customauthorizer-name", configuration.AuthorizerName },
                        { "x-amz-customauthorizer-signature", signature },
                        { "token", token },
                    };
                    if ("auth0" != connection.Login)
                        parameters.Add("x-tenant-id", connection.HubId);
                    // The authorizer parameters are form-encoded into the WebSocket URL's query
                    // string and sent over TLS on port 443.
                    var content = new FormUrlEncodedContent(parameters);
                    var builder = new UriBuilder {
                        Scheme = null,
                        Host = GetMqttHost(connection),
                        Port = 443,
                        Path = "/mqtt",
                        Query = await content.ReadAsStringAsync()
                    };
                    var mqttClientOptions = new MQTTnet.Extensions.ManagedClient.ManagedMqttClientOptionsBuilder()
                        .WithClientOptions(new MQTTnet.Client.MqttClientOptionsBuilder()
                        .WithWebSocketServer(o => o.WithUri(builder.ToString()))
                        .WithTlsOptions(o => o.UseTls())
                        .Build())
                        .Build();
                    await mqttClient.StartAsync(mqttClientOptions);
                    // Subscribing waits for the download client, so result messages can start
                    // downloads straight away.
                    await MqttSubscribe(mqttClient, configuration.TopicPrefix, resetEvent, await downloading);
                }
            } catch (Exception ex) {
                SendServerMessage(ex.Message, -1, SIMSTATUS_RUNNING);
                Console.WriteLine(ex);
            }
            return mqttClient;
        }

        protected virtual async Task MqttSubscribe(MQTTnet.Extensions.ManagedClient.IManagedMqttClient mqttClient, string topicPrefix, AutoResetEvent resetEvent, HttpClient client) {
            // The handler is registered before subscribing so no message is missed; it writes the
            // shared document from the MQTT thread and sets the event to wake the loop in Process.
            mqttClient.ApplicationMessageReceivedAsync += e => {
                var report = false;
                if (e.ApplicationMessage.Topic.EndsWith("/status")) {
                    JsonDocument.Parse(e.ApplicationMessage.ConvertPayloadToString()).RootElement.TryGetProperty("detail", out var message);
                    if (message.TryGetProperty("status", out var status) && status.GetString() is string document_Status) {
                        document.Status = document_Status;
                        report = true;
                    }
                    if (message.TryGetProperty("failureReason", out var failure) && failure.GetString() is string document_FailureReason) {
                        document.FailureReason = document_FailureReason;
                        report = true;
                    }
                } else if (e.ApplicationMessage.Topic.EndsWith("/progress")) {
                    JsonDocument.Parse(e.ApplicationMessage.ConvertPayloadToString()).RootElement.TryGetProperty("detail", out var message);
                    if (message.TryGetProperty("progressType", out var progressType) && progressType.TryGetDouble(out var document_ProgressType)) {
                        document.ProgressType = document_ProgressType;
                        report = true;
                    }
                    if (message.TryGetProperty("progressData", out var progressData) && progressData.GetString() is string document_ProgressData) {
                        document.ProgressData = document_ProgressData;
                        report = true;
                    }
                } else if (e.ApplicationMessage.Topic.EndsWith("/results")) {
                    JsonDocument.Parse(e.ApplicationMessage.ConvertPayloadToString()).RootElement.TryGetProperty("detail", out var message);
                    // Each announced result file starts downloading immediately; at-least-once
                    // delivery can repeat a name, which DownloadFile's duplicate check absorbs.
                    if (message.TryGetProperty("fileName", out var filename) && filename.GetString() is var downloadFile && !string.IsNullOrWhiteSpace(downloadFile))
                        DownloadFile(downloadFile, client);
                }
                if (report)
                    resetEvent.Set();
                return Task.CompletedTask;
            };
            // Topics are scoped to this job, so the stored JobId must already be set, which holds
            // because Process creates or polls the job first.
            topicPrefix += "/jobs/" + JobId;
            await mqttClient.SubscribeAsync(new MQTTnet.Packets.MqttTopicFilter[] {
                new MQTTnet.MqttTopicFilterBuilder()
                    .WithTopic(topicPrefix + "/status")
                    .WithAtLeastOnceQoS()
                    .Build(),
                new MQTTnet.MqttTopicFilterBuilder()
                    .WithTopic(topicPrefix + "/results")
                    .WithAtLeastOnceQoS()
                    .Build(),
                new MQTTnet.MqttTopicFilterBuilder()
                    .WithTopic(topicPrefix + "/progress")
                    .WithAtMostOnceQoS()
                    .Build(),
            });
        }

        /// <summary>
        /// Built like the job and result clients, with the same stage hosts, "v2/" suffix and
        /// tenant-header rules.
        /// </summary>
        protected virtual HttpClient GetNotificationClient(Connection connection) {
            var client = new HttpClient {
                BaseAddress = connection.Stage switch {
                    "dev" => new Uri("https://saas-workgroup-notifications.simcloud-dev.example/dev/"),
                    "qa" => new Uri("https://saas-workgroup-notifications.simcloud-qa.example/qa/"),
                    _ => new Uri($"https://saas-workgroup-notifications.{Domain(connection.Region)}-prd.example/prod/"),
                },
            };
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", connection.AccessToken);
            if ("auth0" != connection.Login) {
                client.BaseAddress = new Uri(client.BaseAddress, "v2/");
                client.DefaultRequestHeaders.Add("x-tenant-id", connection.HubId);
            }
            return client;
        }

        /// <summary>
        /// The dev and qa hosts are fixed; the production host includes the connection's region.
        /// </summary>
        protected virtual string GetMqttHost(Connection connection) => connection.Stage switch {
            "dev" => "your-dev-endpoint-ats.iot.us-west-2.amazonaws.com",
            "qa" => "your-qa-endpoint-ats.iot.us-west-2.amazonaws.com",
            _ => $"your-prod-endpoint-ats.iot.{connection.Region}.amazonaws.com",
        };

        /// <summary>
        /// Writes every MQTTnet log entry to the console; IsEnabled is true, so no level is
        /// filtered out.
        /// </summary>
        protected class MyLogger : MQTTnet.Diagnostics.IMqttNetLogger {
            public bool IsEnabled { get; } = true;
            public void Publish(MQTTnet.Diagnostics.MqttNetLogLevel logLevel, string source, string message, object[] parameters, Exception exception) {
                Console.WriteLine();
                Console.WriteLine($"level: {logLevel}");
                Console.WriteLine("source: " + source);
                // A null parameter array is replaced by an empty one before the message is
                // formatted.
                Console.WriteLine("message: " + string.Format(message, parameters ?? Array.Empty<object>()));
                Console.WriteLine(exception?.ToString());
                Console.WriteLine();
            }
        }
    }
}
