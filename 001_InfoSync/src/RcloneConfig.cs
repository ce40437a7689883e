using System;
using System.Diagnostics;

namespace InfoSync
{
    /// <summary>
    /// Base for driving rclone's interactive setup; Dispose kills the child process if it is still
    /// running.
    /// </summary>
    public class RcloneConfig : IDisposable
    {
        public event Action<string> Message;
        protected Process Process { get; set; }

        /// <summary>
        /// The base does nothing and reports success.
        /// </summary>
        public virtual bool Config()
        {
            return true;
        }

        public void Dispose()
        {
            // Taken with the exit handler's lock; Process is cleared first because HasExited can
            // raise Exited on this thread, whose handler would dispose it.
            lock (this)
            {
                Process process = Process;
                Process = null;
                if (process != null && !process.HasExited)
                {
                    process.Kill();
                }
            }
        }

        protected void OnMessage(string message)
        {
            Message?.Invoke(message);
        }
    }
}
