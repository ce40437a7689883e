using NorvaTix.EngineRun;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

internal class Program 
{
    static async Task Main(string[] args)
    {
        // The whole argument list may arrive as one quoted, comma-separated string; the limit of 3
        // keeps any commas in the job file path intact.
        if (args.Length > 0) args = args[0].Split(new char[] { '"', ',' }, 3, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
        if (args.Length < 3) { Console.WriteLine("invalid args"); return; }

        #region CreateInstance
        // The apartment can be set only while it is still unknown, so it is reset first; WPF
        // requires STA.
        Thread.CurrentThread.SetApartmentState(ApartmentState.Unknown);
        Thread.CurrentThread.SetApartmentState(ApartmentState.STA);
        new System.Windows.Application();
        Window window = new() { Title = "GarsaLor Pro Simulation Engine" + args[0] };
        var hwnd = new WindowInteropHelper(Application.Current.MainWindow = window).EnsureHandle();
        #endregion

        TaskJob taskJob = new();
        if (taskJob.Load(args[2]) == false) { Console.WriteLine("invalid file"); return; }
        // A non-numeric dataset number falls back to 0.
        _ = int.TryParse(args[1], out int datasetId);
        HnEngine hnEngine = (taskJob.RunMode.ToLower().Contains("domain")) ? new DsEngine(args[0], datasetId, taskJob) : new HnEngine(args[0], datasetId, taskJob);
        // The engine task never completes on the UI thread, so the continuation marshals shutdown
        // through the dispatcher; this ends Run below. It hands back the engine task, so the await
        // below rethrows an engine failure.
        Task task = hnEngine.InitInstance(hwnd).ContinueWith(t => { Application.Current.Dispatcher.InvokeShutdown(); return t; }).Unwrap();

        try { Application.Current.Run(); await task; } finally { task?.Dispose(); }
    }
}
