/*
 * Drives the engine runner on job files written to a fresh temp folder. It covers loading a job,
 * launching a standard run and a domain run, downloading a domain run's output from a local HTTP
 * listener, and queueing status messages. A run leaves a status file and removes a lock file, both
 * named after the job's engine id in the run folder. Run and DomainRun only expose the protected
 * launch and download steps.
 */
using NorvaTix.EngineRun;
using Xunit;
using TaskStatus = NorvaTix.EngineRun.TaskStatus;

public class NorvaTixTests
{
    // The engine as Program.Main starts it, less the WPF window that Mono lacks: InitInstance only
    // hooks that window around LaunchEngine.
    class Run : HnEngine
    {
        public Run(string id, int priority, TaskJob job) : base(id, priority, job) { }
        public Task Launch() => LaunchEngine();
    }

    class DomainRun : DsEngine
    {
        public DomainRun(string id, int priority, TaskJob job) : base(id, priority, job) { }
        public Task Launch() => LaunchEngine();
        public Task Download(string url, params string[] files)
        {
            document.Status = "SUCCEEDED";
            return DownloadOutputs(files.Select(f => new FileResult { Filename = f }).ToArray(), new System.Net.Http.HttpClient { BaseAddress = new Uri(url) });
        }
    }

    /// <summary>
    /// Writes a minimal GENERAL section and returns the job path, with the new folder given out in
    /// runFolder. The project key, input folder and inputs all point into that folder.
    /// </summary>
    static string NewJob(string runMode, out string runFolder)
    {
        runFolder = Path.Combine(Path.GetTempPath(), "norvatix-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(runFolder);
        string job = Path.Combine(runFolder, "task.job");
        File.WriteAllText(job, "[GENERAL]\nPROJECT KEY=" + Path.Combine(runFolder, "Model") + "\nSCENARIO=BASE\nENGINE ID=E7\n" +
            "INPUT FOLDER=" + runFolder + "\nINPUT FILES1=model.inp\nINPUT FILES2=demand.dat\nRUN MODE=" + runMode +
            "\nSTART TIME=2024-05-06T07:08:09\nTOTAL LINKS=1250\nAPPLICATION=HnWater10.1\n");
        return job;
    }

    [Fact]
    public async Task EngineRunOnAJobFileReportsItsStatus()
    {
        var job = new TaskJob();
        Assert.True(job.Load(NewJob("Standard", out string run)));
        // Priority is absent from the file and loads as 1, and TOTAL LINKS fills TotalPipes.
        Assert.Equal(("BASE", "E7", 1, 1250L, new DateTime(2024, 5, 6, 7, 8, 9)), (job.Scenario, job.EngineId, job.Priority, job.TotalPipes, job.StartTime));
        // Unused input slots load as empty strings, so the slot after the two listed files is
        // empty.
        Assert.Equal(new[] { "model.inp", "demand.dat", "" }, job.InputFiles.Take(3));
        Assert.Equal(TaskJob.MAX_FILE, job.OutputFiles.Length);

        await new Run("42", 3, job).Launch();

        string sta = Path.Combine(run, "E7.sta");
        var status = new TaskStatus();
        Assert.True(status.Load(sta));
        // The status records the task id given to Run and the machine name. Its engine id is the
        // fixed value asserted here, not the job's E7.
        Assert.Equal(("42", Environment.MachineName, "FAEC1363-F36D-40F4-8DA0-6FD89B612122"), (status.TaskId, status.Machine, status.EngineId));
        Assert.NotNull(status.CreateTime);
        Assert.True(status.EndTime >= status.CreateTime);
        Assert.InRange(status.Duration, 1, 5);
        Assert.False(File.Exists(Path.Combine(run, "E7.lock")));

        // A rerun keeps the first create time, so the duration counts from it.
        DateTime first = new DateTime(2020, 1, 2, 3, 4, 5);
        status.CreateTime = first;
        // Only the create time is rewritten in the status file before the second launch.
        status.SaveCreateTime(sta);
        await new Run("42", 3, job).Launch();
        Assert.True(status.Load(sta));
        Assert.Equal(first, status.CreateTime);
        // Counting from the much earlier create time pushes the duration past 100,000,000.
        Assert.True(status.Duration > 100_000_000);
    }

    [Fact]
    public void BadOrThinJobFilesLoadAsTheJobRules()
    {
        var job = new TaskJob { EngineId = "kept" };
        // A missing file fails to load and clears Path, but it leaves the engine id set
        // beforehand.
        Assert.False(job.Load(Path.Combine(Path.GetTempPath(), "no-such-" + Guid.NewGuid() + ".job")));
        Assert.Equal(("", "kept"), (job.Path, job.EngineId));

        string thin = Path.Combine(Path.GetTempPath(), "thin-" + Guid.NewGuid() + ".job");
        // The ENGINE ID in the OTHER section is ignored. The GENERAL section and its keys are
        // found despite lower case and surrounding spaces.
        File.WriteAllText(thin, "[OTHER]\nENGINE ID=wrong\n[general]\n engine id = E1 \nSTART TIME=not a time\n");
        DateTime before = DateTime.UtcNow;
        Assert.True(job.Load(thin));
        // Fields absent from the file load as priority 1, simulation 0, no pipes and an empty run
        // mode.
        Assert.Equal(("E1", 1, 0, 0L, ""), (job.EngineId, job.Priority, job.Simulation, job.TotalPipes, job.RunMode));
        // An unparseable start time falls back to the current UTC time, so it lands between the
        // clock reads taken before and after loading.
        Assert.InRange(job.StartTime, before, DateTime.UtcNow);
        Assert.All(job.InputFiles, f => Assert.Equal("", f));
    }

    [Fact]
    public async Task DomainRunWithoutItsCloudConnectionFailsButClosesTheRun()
    {
        var job = new TaskJob();
        job.Load(NewJob("Domain", out string run));

        // Without a cloud connection the launch throws an IOException or a subtype. Even so, the
        // status below still gets the task id and an end time, and the lock is removed.
        await Assert.ThrowsAnyAsync<IOException>(() => new DomainRun("42", 0, job).Launch());

        var status = new TaskStatus();
        Assert.True(status.Load(Path.Combine(run, "E7.sta")));
        Assert.Equal("42", status.TaskId);
        Assert.NotNull(status.EndTime);
        Assert.False(File.Exists(Path.Combine(run, "E7.lock")));
    }

    [Fact]
    public async Task DomainRunDownloadReplacesAnOlderLongerOutput()
    {
        var job = new TaskJob();
        job.Load(NewJob("Domain", out string run));
        File.WriteAllText(Path.Combine(run, "E7.out"), "an older and much longer output");
        // Binding to port 0 lets the system choose a free port, which is read and released so the
        // HTTP listener can take it.
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        using var listener = new System.Net.HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        // Serves a single request with a ten-byte body and closes the response.
        var serving = Task.Run(async () =>
        {
            var ctx = await listener.GetContextAsync();
            var bytes = System.Text.Encoding.ASCII.GetBytes("new output");
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        });

        // The existing output is longer than the new text, so only a truncating write leaves
        // exactly "new output" in the file.
        await new DomainRun("42", 0, job).Download(url, "E7.out");

        await serving;
        Assert.Equal("new output", File.ReadAllText(Path.Combine(run, "E7.out")));
    }

    [Fact]
    public void StatusMessagesQueueAfterTheLastOneAndShiftOutTheOldestWhenFull()
    {
        string sta = Path.Combine(Path.GetTempPath(), "msg-" + Guid.NewGuid() + ".sta");
        var status = new TaskStatus();
        status.AddToMsg("first", sta);
        // A blank message is not queued, so the next message takes the slot right after the last
        // real one.
        status.AddToMsg("   ", sta);
        status.AddToMsg("second", sta);
        Assert.Equal(new[] { "first", "second", null }, status.Msg.Take(3));

        // Nine more messages make eleven non-blank ones for ten slots, so the oldest, first, is
        // shifted out.
        for (int i = 3; i <= 11; i++) status.AddToMsg("m" + i, sta);
        var read = new TaskStatus();
        // A fresh status loaded from the file given to AddToMsg holds the same queue.
        Assert.True(read.Load(sta));
        Assert.Equal(new[] { "second", "m3", "m4", "m5", "m6", "m7", "m8", "m9", "m10", "m11" }, read.Msg);
    }
}
