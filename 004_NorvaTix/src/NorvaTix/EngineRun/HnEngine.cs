/*
 * Runs one simulation task on behalf of a WPF window. InitInstance hooks that window's message
 * procedure, then LaunchEngine announces itself to the manager window over WM_COPYDATA, writes a
 * lock file and a status file in the job's run folder, awaits EngineThread, and finally stamps the
 * end time and duration and deletes the lock. The manager window is found by its title and cached
 * in ServerHwnd, and ClientHwnd travels as the sender handle. Subclasses override EngineThread and
 * report through SaveStatus.
 */
using System.Runtime.InteropServices;

using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.UI.WindowsAndMessaging;
using Windows.Win32.System.DataExchange;
using static Windows.Win32.PInvoke;

using System.Windows.Interop;
using System.IO;

namespace NorvaTix.EngineRun;

internal class HnEngine
{
    protected const string IWP_ENGINE_UUID = "FAEC1363-F36D-40F4-8DA0-6FD89B612122";
    protected const string SIMSTATUS_FAILED = "Failed";
    protected const string SIMSTATUS_RUNNING = "Running";
    protected const string SIMSTATUS_SUCCEEDED = "Succeeded";
    protected const string SIMSTATUS_WARNING = "Succeeded w/warning";
    /// <summary>
    /// FindServiceWindow matches this exact window caption.
    /// </summary>
    protected const string SIM_SERVICE_TITLE = "GarsaLor Pro Simulation Task Manager";
    /// <summary>
    /// Tag placed in dwData of every packet SendServerMessage sends.
    /// </summary>
    protected const uint WM_USER_ENGINE_MESSAGE = 0x83E9;
    protected const uint WM_USER_ENGINE_PAUSE = 0x83EA;
    protected const uint WM_USER_ENGINE_PRIORITY = 0x83EB;
    protected const uint WM_USER_ENGINE_QUIT = 0x83EC;
    protected const uint WM_USER_ENGINE_RESUME = 0x83ED;

    public string TaskId { get; }
    public int Priority { get; }
    public TaskJob Job { get; }
    public TaskStatus Status { get; }
    protected nint ServerHwnd { get; set; } = IntPtr.Zero;
    protected nint ClientHwnd { get; set; } = IntPtr.Zero;

    public HnEngine(string id, int priority, TaskJob job)
    {
        TaskId = id;
        Priority = priority;
        Job = job;
        Status = new TaskStatus();
    }

    public virtual async Task InitInstance(nint hwnd)
    {
        // Launch the engine
        if (!String.IsNullOrWhiteSpace(TaskId) && !String.IsNullOrWhiteSpace(Job.Path))
        {
            // Nothing happens unless the task id and job path are non-blank, and the hook stays
            // attached only while LaunchEngine runs.
            ClientHwnd = hwnd;

            var source = HwndSource.FromHwnd(hwnd);
            source.AddHook(WndProc);
            await LaunchEngine();
            source.RemoveHook(WndProc);
        }
    }

    protected virtual async Task LaunchEngine()
    {
        // Get the instance information
        SendServerMessage("", -1, "");

        // Create lock (busy) file
        string lock_path = Path.Combine(Job.RunFolder, Job.EngineId + ".lock");
        // The lock file RunFolder\EngineId.lock records this machine under GENERAL and marks the
        // engine busy until the finally block deletes it.
        WritePrivateProfileString(TaskJob.JOB_SECTION, "MACHINE", Environment.MachineName, lock_path);

        // Create engine status file.
        try
        {
            string sta_path = Path.ChangeExtension(lock_path, ".sta");
            // An existing status file keeps its CreateTime, so only a fresh file gets a new
            // creation time below.
            Status.Load(sta_path);
            Status.TaskId = TaskId;
            Status.Machine = Environment.MachineName;
            Status.EngineId = IWP_ENGINE_UUID;
            Status.Save(sta_path);
            if (Status.CreateTime == null)
            {
                Status.CreateTime = DateTime.UtcNow;
                Status.SaveCreateTime(sta_path);
            }

            await EngineThread();
        }
        finally
        {
            // Mark end time.
            string sta_path = Path.ChangeExtension(lock_path, ".sta");
            Status.EndTime = DateTime.UtcNow;
            Status.SaveEndTime(sta_path);

            // A null CreateTime gives zero; otherwise seconds are truncated, e.g. 10:00:00 to
            // 10:02:30.7 gives 150.
            Status.Duration = (int)((Status.EndTime - Status.CreateTime) ?? TimeSpan.Zero).TotalSeconds;
            Status.SaveDuration(sta_path);

            // Close lock (busy) file
            lock_path = Path.ChangeExtension(lock_path, ".lock");
            // Runs even when EngineThread throws.
            File.Delete(lock_path);
        }
    }

    protected virtual Task EngineThread()
    {
        return Task.Delay(1000);
    }

    protected virtual nint WndProc(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
    {
        // handle messages
        switch ((uint)msg)
        {
            case WM_USER_ENGINE_PAUSE:
                break;

            case WM_USER_ENGINE_PRIORITY:
                break;

            case WM_USER_ENGINE_QUIT:
                break;

            case WM_USER_ENGINE_RESUME:
                break;

            default:
                break;
        }
        return 0;
    }

    /// <summary>
    /// Searches by title only when the cached handle no longer names a window, so a restarted
    /// manager is found again; returns zero if none exists.
    /// </summary>
    protected virtual nint FindServiceWindow()
    {
        // Get Simulation Service Manager Window
        if (!PInvoke.IsWindow((HWND)ServerHwnd))
        {
            // Not running 
            ServerHwnd = PInvoke.FindWindow(null, SIM_SERVICE_TITLE);
        }
        return ServerHwnd;
    }

    /// <summary>
    /// The strings marshal as fixed inline arrays of 40, 500 and 40 characters, so the receiver
    /// gets one fixed-size block and longer text is cut.
    /// </summary>
    protected struct SimMessage
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string id;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 500)]
        public string message;
        public int progress;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string status;
    }

    unsafe protected virtual void SendServerMessage(string message, int progress, string status)
    {
        // Notify Simulation Service Manager of engine
        SimMessage simmsg = new()
        {
            id = TaskId,
            message = message,
            progress = progress,
            status = status
        };
        COPYDATASTRUCT cds;
        cds.dwData = WM_USER_ENGINE_MESSAGE;
        cds.cbData = (uint)Marshal.SizeOf<SimMessage>();
        cds.lpData = (void*)Marshal.AllocHGlobal((int)cds.cbData);
        try
        {
            Marshal.StructureToPtr(simmsg, (nint)cds.lpData, false);
            if (IntPtr.Zero != FindServiceWindow())
            {
                // wParam carries the client handle so the manager knows the sender, and the 5000
                // ms limit is not enforced while the manager keeps processing messages. With no
                // manager window, the packet is dropped silently.
                PInvoke.SendMessageTimeout((HWND)ServerHwnd, PInvoke.WM_COPYDATA,
                    (WPARAM)(nuint)ClientHwnd, ((nint)(&cds)), SEND_MESSAGE_TIMEOUT_FLAGS.SMTO_NOTIMEOUTIFNOTHUNG, 5000);
            }
            Marshal.DestroyStructure<SimMessage>((nint)cds.lpData);
        }
        finally
        {
            Marshal.FreeHGlobal((nint)cds.lpData);
        }
    }

    protected virtual void SaveStatus(string message, int progress, string status)
    {
        // Status and progress are written at once, then the message enters the ten-slot queue,
        // which writes each slot it changes.
        string path = Path.Combine(Job.RunFolder, Job.EngineId + ".sta");
        Status.Status = status;
        Status.SaveStatus(path);

        Status.Progress = progress;
        Status.SaveProgress(path);

        Status.AddToMsg(message, path);
    }
}
