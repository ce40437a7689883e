/*
 * Saves a DevExpress report layout into a template folder, which is built from the project key
 * plus ".IWDB\UDF\Template\" and created on demand. SaveReportFile gets its path from
 * GetTemplateFolder and replaces any file already at that path.
 */
using GarsaLor.HaUDFPrint;
using DevExpress.XtraReports.UI;
using Obvebex.Common.Core;
using System.IO;
using Obvebex.HaTools;
using NorvaTix.HaUDFPublisher.Designer;

namespace NorvaTix.HaUDFPublisher
{
    public class CHaCustomReport
    {
        public static bool SaveReportFile(XtraReport report, string reportName)
        {
            //저장할 파일경로
            string reportPath = GetTemplateFolder() + reportName;
            //해당 파일이 이미 존재한다면 제거해 준다.
            if (File.Exists(reportPath))
            {
                File.Delete(reportPath);
            }
            // The file is deleted first, so the saved layout replaces an older file of the same
            // name. reportName is appended as given, so it must carry any extension it needs.
            report.SaveLayout(reportPath);
            return false;
        }

        public static string GetTemplateFolder()
        {
            string sTemplateFilePath = CHaPrjSrv.GetPrjKey() + ".IWDB\\UDF\\Template\\";
            CHaWinAPI cHaWinAPI = new CHaWinAPI();
            if (!Directory.Exists(sTemplateFilePath))
            {
                Directory.CreateDirectory(sTemplateFilePath);
            }
            return sTemplateFilePath;
        }
    }
}
