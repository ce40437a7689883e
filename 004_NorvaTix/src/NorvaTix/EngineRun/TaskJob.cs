/*
 * Describes one simulation job read from an INI-style file whose keys all sit in the GENERAL
 * section. Load fills the properties through the Win32 profile-string API, and until it runs every
 * property holds its default. HnEngine takes RunFolder and EngineId to place its lock and status
 * files and checks Path before launching. Numbered keys are gathered into arrays of MAX_FILE
 * entries.
 */
using System;
using System.Linq;

using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.UI.WindowsAndMessaging;
using Windows.Win32.System.Threading;
using static Windows.Win32.PInvoke;

namespace NorvaTix.EngineRun;

internal class TaskJob
{
    /// <summary>
    /// Set by Load to the job file path; while it is empty, HnEngine.InitInstance skips the launch.
    /// </summary>
    public string Path { get; set; } = "";
    public string ProjectKey { get; set; } = "";
    public string Scenario { get; set; } = "";
    public string EngineId { get; set; } = "";
    public int Priority { get; set; }
    public int Simulation { get; set; }
    public long TotalPipes { get; set; }
    /// <summary>
    /// Defaults to now in UTC, and Load resets it to now when START TIME is missing or unparsable.
    /// </summary>
    public DateTime StartTime { get; set; } = DateTime.UtcNow;
    /// <summary>
    /// Filled from the INPUT FOLDER key; HnEngine puts its lock and status files here.
    /// </summary>
    public string RunFolder { get; set; } = "";
    public string[] InputFiles { get; set; } = [];
    public string[] ReportFiles { get; set; } = [];
    public string OutputFolder { get; set; } = "";
    public string[] OutputFiles { get; set; } = [];

    /// <summary> Calculation parameters: Warning, Message level, Duration and so on.
    /// <para> For example: "Warning=TRUE Message Level=3 Duration=259200 Quality Time Step=120 Hydraulic Time Step=600.0 Repeat Quality=FALSE "Skew Compensation=FALSE Error Ratio=0.0500 Accuracy=0.00010000 Hazen Williams=130 Chezy Manning Units=FPS EPS Tank Resolution=2 "Berries Real=FALSE" </para>
    /// </summary> 
    public string Parameter { get; set; } = "";

    /// <summary> Engine that will run the simulation e.g.: HnWater10.1 </summary> 
    public string AppName { get; set; } = "";

    /// <summary>
    /// Numbered keys run from suffix 1 to 10, so each file list Load builds has exactly ten
    /// entries.
    /// </summary>
    public static int MAX_FILE { get { return 10; } }

    public string[] AppCodes { get; set; } = [];

    public string[] ReportTitle { get; set; } = [];

    public string EngineName { get; set; } = "";

    public string UserName { get; set; } = "";
    public string Machine { get; set; } = "";

    public string RunMode { get; set; } = "";

    public string ProductVersion { get; set; } = "";
    public string ReleaseVersion { get; set; } = "";

    public bool Load(string path)
    {
        // A missing file returns false and leaves every property untouched; otherwise the result
        // is true even if no key is present.
        if (!File.Exists(path)) return false;
        Path = path;

        // One 255-character buffer serves every read. The returned length excludes the terminator,
        // so each value is sliced by it, and longer values are cut to 254 characters.
        char[] text=new char[255];
        uint len;

        len = GetPrivateProfileString(JOB_SECTION, "PROJECT KEY", "", text, Path);
        // A missing key yields the empty default, so the property becomes an empty string.
        ProjectKey = new string(text, 0, (int)len);

        text[0] = '\0';
        len = GetPrivateProfileString(JOB_SECTION, "SCENARIO", "", text, Path);
        Scenario = new string(text, 0, (int)len);

        text[0] = '\0';
        len = GetPrivateProfileString(JOB_SECTION, "ENGINE ID", "", text, Path);
        EngineId = new string(text, 0, (int)len);

        text[0] = '\0';
        len = GetPrivateProfileString(JOB_SECTION, "INPUT FOLDER", "", text, Path);
        RunFolder = new string(text, 0, (int)len);

        // Gaps stay in place as empty strings: with only INPUT FILES1 and INPUT FILES3 present,
        // entries 0 and 2 are filled and the other eight are empty.
        InputFiles = Enumerable.Range(1, MAX_FILE).Select(i =>
        {
            text[0] = '\0';
            len = GetPrivateProfileString(JOB_SECTION, $"INPUT FILES{i}", "", text, Path);
            return new string(text, 0, (int)len);
        }).ToArray();

        ReportFiles = Enumerable.Range(1, MAX_FILE).Select(i =>
        {
            text[0] = '\0';
            len = GetPrivateProfileString(JOB_SECTION, $"REPORT FILES{i}", "", text, Path);
            return new string(text, 0, (int)len);
        }).ToArray();

        // Uses the same suffixes as REPORT FILES, so index i here and in ReportFiles come from
        // keys with the same number.
        ReportTitle = Enumerable.Range(1, MAX_FILE).Select(i =>
        {
            text[0] = '\0';
            len = GetPrivateProfileString(JOB_SECTION, $"REPORT TITLE{i}", "", text, Path);
            return new string(text, 0, (int)len);
        }).ToArray();

        text[0] = '\0';
        len = GetPrivateProfileString(JOB_SECTION, "START TIME", "", text, Path);
        if (DateTime.TryParse(new string(text, 0, (int)len), out DateTime dt))
            StartTime = dt;
        else StartTime = DateTime.UtcNow;

        text[0] = '\0';
        len = GetPrivateProfileString(JOB_SECTION, "OUTPUT FOLDER", "", text, Path);
        OutputFolder = new string(text, 0, (int)len);

        OutputFiles = Enumerable.Range(1, MAX_FILE).Select(i =>
        {
            text[0] = '\0';
            len = GetPrivateProfileString(JOB_SECTION, $"OUTPUT FILES{i}", "", text, Path);
            return new string(text, 0, (int)len);
        }).ToArray();

        AppCodes = Enumerable.Range(1, MAX_FILE).Select(i =>
        {
            text[0] = '\0';
            len = GetPrivateProfileString(JOB_SECTION, $"APP CODES{i}", "", text, Path);
            return new string(text, 0, (int)len);
        }).ToArray();

        text[0] = '\0';
        len = GetPrivateProfileString(JOB_SECTION, "PARAMETER", "", text, Path);
        Parameter = new string(text, 0, (int)len);

        text[0] = '\0';
        len = GetPrivateProfileString(JOB_SECTION, "APPLICATION", "", text, Path);
        AppName = new string(text, 0, (int)len);

        text[0] = '\0';
        len = GetPrivateProfileString(JOB_SECTION, "ENGINE NAME", "", text, Path);
        EngineName = new string(text, 0, (int)len);

        text[0] = '\0';
        len = GetPrivateProfileString(JOB_SECTION, "MACHINE", "", text, Path);
        Machine = new string(text, 0, (int)len);

        text[0] = '\0';
        len = GetPrivateProfileString(JOB_SECTION, "USER", "", text, Path);
        UserName = new string(text, 0, (int)len);

        // Integer keys fall back to defaults when absent: priority 1, simulation type 0 and total
        // links 0.
        Priority = GetPrivateProfileInt(JOB_SECTION, "PRIORITY", 1, Path);
        Simulation = GetPrivateProfileInt(JOB_SECTION, "SIMULATION TYPE", 0, Path);
        TotalPipes = GetPrivateProfileInt(JOB_SECTION, "TOTAL LINKS", 0, Path);

        text[0] = '\0';
        len = GetPrivateProfileString(JOB_SECTION, "RUN MODE", "", text, Path);
        RunMode = new string(text, 0, (int)len);

        text[0] = '\0';
        len = GetPrivateProfileString(JOB_SECTION, "PRODUCT VERSION", "", text, Path);
        ProductVersion = new string(text, 0, (int)len);

        text[0] = '\0';
        len = GetPrivateProfileString(JOB_SECTION, "RELEASE VERSION", "", text, Path);
        ReleaseVersion = new string(text, 0, (int)len);

        return true;
    }

    /// <summary>
    /// The same section name that TaskStatus reads and that HnEngine writes its lock entry under.
    /// </summary>
    public static String JOB_SECTION { get { return "GENERAL"; } }
}
