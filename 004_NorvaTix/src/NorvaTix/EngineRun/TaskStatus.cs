/*
 * Mirrors an engine status file kept in INI form under one GENERAL section. Load reads each key
 * into properties, Save writes them all back, and the single-field Save methods update one key
 * without rewriting the rest. Times are stored in sortable "s" form. Messages occupy ten numbered
 * slots, MESSAGE_0 to MESSAGE_9, which AddToMsg fills as a rolling queue, writing each changed
 * slot to disk when a path is given.
 */
using System.IO;

using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.UI.WindowsAndMessaging;
using Windows.Win32.System.Threading;
using static Windows.Win32.PInvoke;

namespace NorvaTix.EngineRun;

internal class TaskStatus
{
    public static String STATUS_SECTION { get { return "GENERAL"; } }
    public string Status { get; set; } = "";

    /// <summary> Task ID </summary>
    public string TaskId { get; set; } = "";
    public string Machine { get; set; } = "";
    public string EngineId { get; set; } = "";
    /// <summary>
    /// Null means not yet recorded, and it stays null when the stored text fails to parse.
    /// </summary>
    public DateTime? CreateTime { get; set; }
    public DateTime? EndTime { get; set; }
    public int Duration { get; set; }
    public string[] Msg { get; set; } = new string[10];

    public bool ResultProcessed { get; set; }

    public int Progress { get; set; }

    public bool Load(string path)
    {
        // A missing file returns false with every property unchanged.
        if (!File.Exists(path)) return false;

        char[] res = new char[255];
        uint len;

        len = GetPrivateProfileString(STATUS_SECTION, "STATUS", "", res, path);
        Status = new string(res, 0, (int)len);

        res[0] = '\0';
        len = GetPrivateProfileString(STATUS_SECTION, "TASK ID", "", res, path);
        TaskId = new string(res, 0, (int)len);

        res[0] = '\0';
        len = GetPrivateProfileString(STATUS_SECTION, "MACHINE", "", res, path);
        Machine = new string(res, 0, (int)len);

        res[0] = '\0';
        len = GetPrivateProfileString(STATUS_SECTION, "ENGINE ID", "", res, path);
        EngineId = new string(res, 0, (int)len);

        res[0] = '\0';
        len = GetPrivateProfileString(STATUS_SECTION, "CREATE TIME", "", res, path);
        if (DateTime.TryParse(new string(res, 0, (int)len), out DateTime dt))
            CreateTime = dt;
        else CreateTime = null;

        res[0] = '\0';
        len = GetPrivateProfileString(STATUS_SECTION, "END TIME", "", res, path);
        if (DateTime.TryParse(new string(res, 0, (int)len), out dt))
            EndTime = dt;
        else EndTime = null;

        Duration = GetPrivateProfileInt(STATUS_SECTION, "DURATION", 0, path);
        Progress = GetPrivateProfileInt(STATUS_SECTION, "PROGRESS", 0, path);
        // Any nonzero RESULT counts as processed.
        ResultProcessed = GetPrivateProfileInt(STATUS_SECTION, "RESULT", 0, path) != 0;

        Msg = Enumerable.Range(0, 10).Select(i =>
        {
            res[0] = '\0';
            len = GetPrivateProfileString(STATUS_SECTION, $"MESSAGE_{i}", "", res, path);
            return new string(res, 0, (int)len);
        }).ToArray();

        return true;
    }

    public bool Save(string path)
    {
        // &= still evaluates each write after a failure, so every key is attempted and the result
        // is true only if all succeeded.
        bool ret = true;

        ret &= SaveStatus(path);
        ret &= (bool)WritePrivateProfileString(STATUS_SECTION, "TASK ID", TaskId, path);
        ret &= (bool)WritePrivateProfileString(STATUS_SECTION, "MACHINE", Machine, path);
        ret &= (bool)WritePrivateProfileString(STATUS_SECTION, "ENGINE ID", EngineId, path);
        ret &= SaveCreateTime(path);
        ret &= SaveEndTime(path);
        ret &= SaveDuration(path);
        ret &= SaveProgress(path);

        // Null slots are passed as null values, which the profile API treats as deleting that key.
        for (int i = 0; i < Msg.Length; i++)
            ret &= (bool)WritePrivateProfileString(STATUS_SECTION, $"MESSAGE_{i}", Msg[i], path);

        return ret;
    }

    public bool SaveCreateTime(string path)
    {
        // A null CreateTime likewise deletes CREATE TIME from the file.
        return (bool)WritePrivateProfileString(STATUS_SECTION, "CREATE TIME", CreateTime?.ToString("s"), path);
    }

    public bool SaveEndTime(string path)
    {
        return (bool)WritePrivateProfileString(STATUS_SECTION, "END TIME", EndTime?.ToString("s"), path);
    }

    public bool SaveDuration(string path)
    {
        return (bool)WritePrivateProfileString(STATUS_SECTION, "DURATION", Duration.ToString(), path);
    }

    public bool SaveStatus(string path)
    {
        return (bool)WritePrivateProfileString(STATUS_SECTION, "STATUS", Status, path);
    }

    public bool SaveProgress(string path)
    {
        return (bool)WritePrivateProfileString(STATUS_SECTION, "PROGRESS", Progress.ToString(), path);
    }

    /// <summary> This is a shift-queue of 'Msg' array.</summary> 
    public void AddToMsg(string msg, string path = "")
    {
        // Blank messages are ignored and never take a slot.
        if (String.IsNullOrWhiteSpace(msg)) return;
        // Shift if other messages exist
        for (int i = Msg.Length - 1; -1 < i; i--)
        {
            // An empty slot is skipped while the one below it is also empty, so the message lands
            // just after the filled ones; e.g. with only slot 0 filled, it goes to slot 1.
            if (String.IsNullOrWhiteSpace(Msg[i]))
            {
                if ((0 < i) && (String.IsNullOrWhiteSpace(Msg[i - 1]))) continue;
                Msg[i] = msg;
                if (!string.IsNullOrWhiteSpace(path))
                    WritePrivateProfileString(STATUS_SECTION, $"MESSAGE_{i}", Msg[i], path);
                break;
            }
            (msg, Msg[i]) = (Msg[i], msg);
            if (!string.IsNullOrWhiteSpace(path))
                WritePrivateProfileString(STATUS_SECTION, $"MESSAGE_{i}", Msg[i], path);
        }
    }
}
