/*
 * Runs an external sync tool and opens, as an ArcGIS project, the file path the tool prints. The
 * tool's folder comes from the Home key of INFOWRPR.ini. Its output is read line by line, and the
 * last non-blank line is taken as the path.
 */
using System;
using System.Diagnostics;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Mapping;
using Obvebex.HaTools;
using ZentaRio.Common;
namespace NorvaTix.HaGUI
{
    internal class BSTabGarsaLorSyncButton : Button
    {
        protected override async void OnClick()
        {
            try
            {
                string filename = null;
                var w = new CHaWinAPI();
                string appFileName = "INFOWRPR.ini";
                string appIniName = mdlHaGUI.GetAppIniFolder() + @"\" + appFileName;
                string home = w.GetIniStr(appIniName, "General", "Home", 1024, "");
                home = home + @"\Bin\";
                using (Process process = new Process())
                {
                    process.StartInfo.FileName = home + "InfoSync";
                    process.StartInfo.Arguments = @"""GarsaLor Pro""";
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.UseShellExecute = false;
                    // Each non-blank line overwrites filename, so for output "a", "", "b" the
                    // result is "b".
                    process.OutputDataReceived += (_, e) =>
                    {
                        if (!string.IsNullOrWhiteSpace(e.Data))
                        {
                            filename = e.Data;
                        }
                    };
                    process.Start();
                    process.BeginOutputReadLine();
                    // Waiting without a timeout also lets the asynchronous output reading finish,
                    // so filename is final below.
                    process.WaitForExit();
                }
                // If nothing was printed, the method returns without a message.
                if (string.IsNullOrEmpty(filename))
                {
                    return;
                }
                await ArcGIS.Desktop.Core.Project.OpenAsync(filename);
            }
            catch (Exception ex)
            {
                // Any failure, from starting the tool to opening the project, appears as a message
                // box.
                ArcGIS.Desktop.Framework.Dialogs.MessageBox.Show(ex.Message);
            }
        }
    }

}
