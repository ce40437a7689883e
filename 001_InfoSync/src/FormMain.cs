using System;
using System.IO;
using NorvaTix.JalnoNix.Sync;

namespace InfoSync
{
    /// <summary>
    /// The console window started by Program: syncs a model folder with its remote (a OneDrive
    /// remote that is set up through rclone's prompts on first use) and prints the folder's project
    /// file when done. The folder is the argument (the sync button passes the product's name) within
    /// the Local setting; a full path stands for itself.
    /// </summary>
    public class FormMain : FormConsole
    {
        public FormMain(string folder)
        {
            var settings = Properties.Settings.Default;
            string local = Path.Combine(settings.Local, folder ?? "");
            Text = "InfoSync - " + local;
            Action = () =>
            {
                if (string.IsNullOrWhiteSpace(local) || !Directory.Exists(local))
                {
                    OnMessage("No model folder to sync: " + local);
                    return;
                }
                using CHaRclone rclone = new CHaRclone();
                if (string.IsNullOrWhiteSpace(settings.Remote))
                {
                    using RconfigOneDrive config = new RconfigOneDrive();
                    config.Message += OnMessage;
                    if (!config.Config()) return;
                    settings.Remote = rclone.Path(Path.GetFileName(local.TrimEnd('/', '\\')), "onedrive");
                }
                rclone.Log += message => { if (!string.IsNullOrWhiteSpace(message)) OnMessage(message); };
                rclone.Progress += OnProgress;
                // Command 0 uploads the local folder, any other value downloads the remote one.
                bool done = 0 == settings.Command ? rclone.Sync(local, settings.Remote) : rclone.Sync(settings.Remote, local);
                settings.Save();
                OnMessage(done ? "Synced." : "Sync failed.");
                string project = Directory.GetFiles(local, "*.aprx").FirstOrDefault();
                if (done && project != null) Console.WriteLine(project);
            };
        }
    }
}
