/*
 * Runs UDF print preview and report design for a map. CHnPrintSrv gets the sequence range, map
 * ratios and paper size from a sequence dialog, then opens the print preview with the data list,
 * print settings and project strings. PrintInfo holds page, header, footer, legend and font
 * settings: InitData resets them, and ReadData and SaveData load and store them in the "Print"
 * section of an INI file. Both dialogs send their report-creation requests through
 * FrmSeqPrev_OnChangeSequence to whatever subscribes to OnChangeSequence, which returns a string
 * for each sequence. PaperInfo is filled by SetSequence or set directly, and RunCmd2 passes it on
 * to the preview.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.HaTools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Obvebex.Common.Core.CHaPrjSrv;
using static NorvaTix.HaUDFPublisher.CHaCustomReport;

namespace NorvaTix.HaUDFPublisher
{
    public class CHnPrintSrv
    {
        /// <summary>
        /// The values are fixed integers 0 to 4, so a stored or compared number keeps its meaning
        /// only while these assignments stay the same.
        /// </summary>
        public enum MapUnitType
        {
            UnitTypeNone = 0,
            UnitTypeFeet = 1,
            UnitTypeMeter = 2,
            UnitTypeDegree = 3,
            UnitTypeMile = 4
        }
        public enum PrintCmdType
        {
            PrintCmdTypePreview = 0,// Print Preview
            PrintCmdTypePrint
        }
        public struct tagRECT
        {
            public int bottom;
            public int left;
            public int right;
            public int top;
        }
        private Map m_oMapSource;
        public Map MapSource
        {
            set
            {
                m_oMapSource = value;
            }
        }
        public string m_sProjectTitle;
        public string m_sProjectDescription;
        public string m_sProjectEngineer;
        /// <summary>
        /// RunCmd2 creates this object on first use and keeps it across calls, so settings changed
        /// in one preview carry into the next without rereading the INI.
        /// </summary>
        private PrintInfo m_oPrintInfo;
        public string m_sIniFile;
        public MapUnitType m_nMapUnit;
        public bool m_bPrint;
        public int m_nFromSeq;
        public int m_nToSeq;
        public int m_nSeqCount;
        public double m_nOneHydrantMapRatio;
        public double m_nTwoHydrantMapRatio;
        /// <summary>
        /// The string comes from the subscriber for the given sequence index; the relay below
        /// returns an empty string when nothing is subscribed.
        /// </summary>
        public delegate Task<string> ChangeSequenceHandler(object sender, int seqIdx, bool isLandscape, UDFReportTemplate template);
        public event ChangeSequenceHandler OnChangeSequence;
        public UDFSequenceData m_UDFSeqData;
        /// <summary>
        /// Passed to the preview as its data source; it stays null unless the caller sets it.
        /// </summary>
        public IList<UDFSequenceInfo> m_UDFSeqInfoList = null;
        /// <summary>
        /// 맵내보내기에 선택된 용지 폭/높이/방향을 미리보기로 전달.
        /// </summary>
        public UDFPaperInfo PaperInfo { get; set; }

        public CHnPrintSrv()
        {
        }

        ~CHnPrintSrv()
        {
            m_oPrintInfo = null;
        }
        /// <summary>
        /// Opens the print preview as a modal dialog and always returns true. PrintInfo is built
        /// once (defaults, then INI values when m_sIniFile isn't empty), and after the dialog
        /// closes the settings are written back to the INI.
        /// </summary>
        public bool RunCmd2()
        {
            frmUDFPrintPreview preview = new frmUDFPrintPreview();
            preview.ReportDataSource = m_UDFSeqInfoList;

            // Only the first call reads the INI; later calls reuse the in-memory settings even if
            // m_sIniFile has changed.
            if (m_oPrintInfo == null)
            {
                m_oPrintInfo = new PrintInfo();
                // The constructor has already run InitData; this call resets the defaults again
                // before ReadData lays the file values over them.
                m_oPrintInfo.InitData();
                if (m_sIniFile != "")
                {
                    m_oPrintInfo.ReadData(m_sIniFile);
                }
            }
            preview.PrintInfo = m_oPrintInfo;
            preview.PaperInfo = PaperInfo;
            // Report requests raised by the preview leave this class through its own
            // OnChangeSequence event.
            preview.OnChangeSequence += FrmSeqPrev_OnChangeSequence;
            // A value set by the caller wins; an empty or null one falls back to the matching
            // system variable.
            preview.ProjectTitle = ResolveProjectString(m_sProjectTitle, GlobalEnum.EMSystemVarType.kSVProjectTitle);
            preview.ProjectDescription = ResolveProjectString(m_sProjectDescription, GlobalEnum.EMSystemVarType.kSVProjectDescription);
            preview.ProjectEngineer = ResolveProjectString(m_sProjectEngineer, GlobalEnum.EMSystemVarType.kSVProjectEngineer);

            // All properties are assigned before Init and LoadData run. ShowDialog blocks until
            // the preview closes, and the preview holds the same PrintInfo reference, so the save
            // below writes any changes the preview made to it.
            preview.Init();
            preview.LoadData();
            preview.ShowDialog();

            // No save happens when the path is null, empty or only whitespace.
            if (!String.IsNullOrWhiteSpace(m_sIniFile))
            {
                m_oPrintInfo.SaveData(m_sIniFile);
            }
            return true;
        }
        /// <summary>
        /// 디자이너를 실행한다.
        /// </summary>
        public bool RunDesigner()
        {
            Designer.frmReportDesigner designer = new Designer.frmReportDesigner();
            designer.ShowDialog();
            return true;
        }
        /// <summary>
        /// Shows the sequence dialog, seeded with the given range and count. When Init succeeds and
        /// the user closes with OK, it copies back the two map ratios, the range, the count and the
        /// paper info, and returns true. Otherwise no field changes and it returns false.
        /// </summary>
        public bool SetSequence(int fromSeq, int toSeq, int seqCnt)
        {
            bool bRet = false;
            frmSeqPreview frm = new frmSeqPreview();

            frm.FromSeq = fromSeq;
            frm.ToSeq = toSeq;
            frm.SeqCount = seqCnt;
            // The same relay as the preview, so sequence-dialog requests also reach
            // OnChangeSequence.
            frm.OnChangeSequence += FrmSeqPrev_OnChangeSequence;

            if (frm.Init())
            {
                if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)//==e 다이얼로그 정상종료한 경우
                {
                    m_nOneHydrantMapRatio = frm.GetOneHydrantMapRatio();
                    m_nTwoHydrantMapRatio = frm.GetTwoHydrantMapRatio();
                    m_nFromSeq = frm.FromSeq;
                    m_nToSeq = frm.ToSeq;
                    m_nSeqCount = frm.SeqCount;
                    PaperInfo = frm.CurPaperInfo;

                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// 맵 내보내기 파일 다이얼로그에서 보낸 리포트 생성 이벤트를 개별 유속 리포트에서 처리하도록 보냄
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="seqIdx"></param>
        /// <param name="isLandscape"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        private async Task<string> FrmSeqPrev_OnChangeSequence(object sender, int seqIdx, bool isLandscape, UDFReportTemplate template)
        {
            // Invoking an event that has no subscribers would throw, so this check is needed; with
            // no subscriber the relay returns an empty string. With several subscribers, invoking
            // the multicast delegate returns only the last handler's task, so only that handler's
            // string is awaited and returned.
            if (OnChangeSequence != null)
            {
                var isCreate = await this.OnChangeSequence.Invoke(this, seqIdx, isLandscape, template);
                return isCreate; // 유속미리보기 팝업에서 발생된 이벤트를 CHnPrintSrv에서 핸들링하도록 전달
            }
            return string.Empty;
        }

        /// <summary>
        /// 디자이너 설정값 우선 — 빈 값(사용자가 비운 경우)이면 SysVar로 보충.
        /// </summary>
        private static string ResolveProjectString(string explicitValue, GlobalEnum.EMSystemVarType sysVarType)
        {
            // Only null or empty counts as missing, so a whitespace value such as " " is returned
            // as it is. Example: m_sProjectTitle "" with kSVProjectTitle returns the system string
            // for that variable, or "" when the lookup gives null.
            if (!String.IsNullOrEmpty(explicitValue))
            {
                return explicitValue;
            }
            return ZentaRio.Common.HxDll.GetSysStr((int)sysVarType) ?? String.Empty;
        }
    }

    /// <summary>
    /// Holds print settings as public fields. m_nLegendPos, m_nLogoPos, m_nCompScalePos,
    /// m_bShowMapBorder, m_bShowLegendBorder, m_sDateFormat and m_bPrintPreview are never read or
    /// written by ReadData or SaveData, so they exist only in memory.
    /// </summary>
    public class PrintInfo
    {
        public string m_sPrinterDevice;
        public double m_rMarginLeft;
        public double m_rMarginRight;
        public double m_rMarginTop;
        public double m_rMarginBottom;
        public bool m_bPortrait;
        public bool m_bShowBorder;
        public bool m_bShowLegend;
        public short m_nLegendPos;
        public double m_rLegendSize;
        public double m_rBorderWidth;
        public short m_nLogoPos;
        public string m_sLogoFile;
        public short m_nCompScalePos;
        public bool m_bShowMapBorder;
        public bool m_bShowLegendBorder;

        public bool m_bShowHeader;
        public bool m_bShowFooter;
        public int m_nDateFormat;   //0:Month/Day/Year, 1:Day/Month/Year, 2:Year/Month/Day
        public string m_sDateFormat;
        public string m_sHeaderLText;
        public string m_sHeaderCText;
        public string m_sHeaderRText;
        public string m_sFooterLText;
        public string m_sFooterCText;
        public string m_sFooterRText;
        public System.Drawing.Font m_fntHeader;
        /// <summary>
        /// Colors are ints packed the way VB RGB packs them (red + green*256 + blue*65536), so
        /// RGB(255,0,0) is 255 and black is 0.
        /// </summary>
        public int m_nHeaderColor;
        public System.Drawing.Font m_fntFooter;
        public int m_nFooterColor;

        public bool m_bScaleLegendFont;
        public System.Drawing.Font m_fntLegend;
        public int m_nLegendColor;
        public System.Drawing.Font m_fntContent;
        public int m_nContentColor;

        public double m_nSplitterPos;
        public bool m_bPrintPreview;
        public string m_sDescription;
        public int m_nPaperSize;
        public bool m_bShowMapOnly;
        /// <summary>
        /// The cloned default fonts are replaced at once by the Arial fonts from InitData, so a new
        /// instance holds InitData's values.
        /// </summary>
        public PrintInfo()
        {
            m_fntHeader = (System.Drawing.Font)System.Windows.Forms.Control.DefaultFont.Clone();
            m_fntFooter = (System.Drawing.Font)System.Windows.Forms.Control.DefaultFont.Clone();
            m_fntLegend = (System.Drawing.Font)System.Windows.Forms.Control.DefaultFont.Clone();
            m_fntContent = (System.Drawing.Font)System.Windows.Forms.Control.DefaultFont.Clone();

            InitData();
        }
        public void InitData()
        {
            // Sets defaults that match most of ReadData's fallbacks, such as 0.75 margins, "%T"
            // and "%P" header text and a 14pt bold Arial header. m_sDescription and m_bShowMapOnly
            // are not set here.
            m_nSplitterPos = -1d;
            m_sPrinterDevice = "";
            m_rMarginLeft = 0.75;
            m_rMarginRight = 0.75;
            m_rMarginTop = 0.75;
            m_rMarginBottom = 0.75;
            m_bShowBorder = true;

            m_bShowHeader = true;
            //Tag description
            //%T Project Title, %E Engineer, %D Date
            m_sHeaderLText = "%T";
            m_sHeaderCText = "";
            m_sHeaderRText = "%P";

            m_bShowFooter = true;
            m_sFooterLText = "Prepared By: %E";
            m_sFooterCText = "";
            m_sFooterRText = "Date: %D";

            m_bShowLegend = true;
            m_rLegendSize = 2.00;
            m_nDateFormat = 0;
            m_rBorderWidth = 0.0;
            m_nLogoPos = 0;
            m_sLogoFile = "";

            m_fntHeader = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            // RGB(0,0,0) gives 0, which matches the default of 0 that ReadData uses for a missing
            // color key.
            m_nHeaderColor = Microsoft.VisualBasic.Information.RGB(0, 0, 0);

            // The footer and legend fonts are Regular here, while ReadData makes them bold when
            // their Bold keys are missing.
            m_fntFooter = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular);
            m_nFooterColor = Microsoft.VisualBasic.Information.RGB(0, 0, 0);

            m_fntLegend = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
            m_nLegendColor = Microsoft.VisualBasic.Information.RGB(0, 0, 0);

            m_fntContent = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
            m_nContentColor = Microsoft.VisualBasic.Information.RGB(0, 0, 0);

            m_bScaleLegendFont = true;

            m_nPaperSize = 1;
            m_bPortrait = false;
        }
        /// <summary>
        /// Overwrites the fields from the "Print" section of fileName, and each key falls back to
        /// the given default when it is missing. The key names must match the ones SaveData writes,
        /// or values won't survive a save and reload.
        /// </summary>
        public void ReadData(string fileName)
        {
            string sSection;
            CHaWinAPI winAPI = new CHaWinAPI();
            sSection = "Print";

            m_sPrinterDevice = winAPI.GetIniStr(fileName, sSection, "Printer_Device", 100, "");
            m_nSplitterPos = winAPI.GetIniLong(fileName, sSection, "Splitter_Position", 20, -1);

            m_rMarginLeft = winAPI.GetIniDouble(fileName, sSection, "Margin_Left", 20, 0.75);
            m_rMarginRight = winAPI.GetIniDouble(fileName, sSection, "Margin_Right", 20, 0.75);
            m_rMarginTop = winAPI.GetIniDouble(fileName, sSection, "Margin_Top", 20, 0.75);
            m_rMarginBottom = winAPI.GetIniDouble(fileName, sSection, "Margin_Bottom", 20, 0.75);
            m_bShowBorder = winAPI.GetIniBoolean(fileName, sSection, "Show_Border", 20, true);

            m_bShowHeader = winAPI.GetIniBoolean(fileName, sSection, "Show_Header", 20, true);
            m_sHeaderLText = winAPI.GetIniStr(fileName, sSection, "Header_Text_Left", 50, "%T");
            m_sHeaderCText = winAPI.GetIniStr(fileName, sSection, "Header_Text_Center", 100, "");
            m_sHeaderRText = winAPI.GetIniStr(fileName, sSection, "Header_Text_Right", 50, "%P");

            m_bShowFooter = winAPI.GetIniBoolean(fileName, sSection, "Show_Footer", 20, true);
            m_sFooterLText = winAPI.GetIniStr(fileName, sSection, "Footer_Text_Left", 512, "Prepared By: %E");
            m_sFooterCText = winAPI.GetIniStr(fileName, sSection, "Footer_Text_Center", 512, "");
            m_sFooterRText = winAPI.GetIniStr(fileName, sSection, "Footer_Text_Right", 512, "Date: %D");

            m_bShowLegend = winAPI.GetIniBoolean(fileName, sSection, "Show_Legend", 20, true);
            m_rLegendSize = winAPI.GetIniDouble(fileName, sSection, "Legend_Size", 20, 2.00);

            // The date format index is stored under "Data_Format", the same key SaveData writes,
            // so it survives a save and reload.
            m_nDateFormat = winAPI.GetIniLong(fileName, sSection, "Data_Format", 20, 0);
            // Like the other double keys, this read passes 20 as the third argument.
            m_rBorderWidth = winAPI.GetIniDouble(fileName, sSection, "Border_Width", 20, 0.0);

            // new FontStyle() is 0 (Regular), and the Bold and Italic flags are OR'd in, so both
            // keys TRUE gives Bold|Italic = 3.
            System.Drawing.FontStyle fpFont = new System.Drawing.FontStyle();
            string sValue;

            if (winAPI.GetIniBoolean(fileName, sSection, "Header_Font_Bold", 20, true))
                fpFont = fpFont | System.Drawing.FontStyle.Bold;
            if (winAPI.GetIniBoolean(fileName, sSection, "Header_Font_Italic", 20, false))
                fpFont = fpFont | System.Drawing.FontStyle.Italic;

            sValue = winAPI.GetIniStr(fileName, sSection, "Header_Font_Name", 100, "Arial");
            m_fntHeader = new System.Drawing.Font(sValue, (float)winAPI.GetIniDouble(fileName, sSection, "Header_Font_Size", 20, 14.00), fpFont);
            m_nHeaderColor = winAPI.GetIniLong(fileName, sSection, "Header_Font_Color", 20, 0);

            // The style goes back to Regular so the header's flags don't carry over into the
            // footer font.
            fpFont = 0;
            if (winAPI.GetIniBoolean(fileName, sSection, "Footer_Font_Bold", 20, true))
                fpFont = fpFont | System.Drawing.FontStyle.Bold;
            if (winAPI.GetIniBoolean(fileName, sSection, "Footer_Font_Italic", 20, false))
                fpFont = fpFont | System.Drawing.FontStyle.Italic;

            sValue = winAPI.GetIniStr(fileName, sSection, "Footer_Font_Name", 20, "Arial");
            m_fntFooter = new System.Drawing.Font(sValue, (float)winAPI.GetIniDouble(fileName, sSection, "Footer_Font_Size", 20, 8.00), fpFont);
            m_nFooterColor = winAPI.GetIniLong(fileName, sSection, "Footer_Font_Color", 20, 0);

            fpFont = 0;
            if (winAPI.GetIniBoolean(fileName, sSection, "Legend_Font_Bold", 20, true)) fpFont = fpFont | System.Drawing.FontStyle.Bold;
            if (winAPI.GetIniBoolean(fileName, sSection, "Legend_Font_Italic", 20, false)) fpFont = fpFont | System.Drawing.FontStyle.Italic;

            sValue = winAPI.GetIniStr(fileName, sSection, "Legend_Font_Name", 20, "Arial");
            m_fntLegend = new System.Drawing.Font(sValue, (float)winAPI.GetIniDouble(fileName, sSection, "Legend_Font_Size", 20, 10.00), fpFont);
            m_nLegendColor = winAPI.GetIniLong(fileName, sSection, "Legend_Font_Color", 20, 0);
            m_bScaleLegendFont = winAPI.GetIniBoolean(fileName, sSection, "Legend_Font_Scale", 20, true);

            m_bPortrait = winAPI.GetIniBoolean(fileName, sSection, "Portrait", 20, false);
            m_nPaperSize = winAPI.GetIniLong(fileName, sSection, "Paper_Size", 20, 1);
            m_sLogoFile = winAPI.GetIniStr(fileName, sSection, "Logo_File", 100, "");
            m_sDescription = winAPI.GetIniStr(fileName, sSection, "Description", 100, "UNIDIRECTIONAL FLUSHING PROGRAM");
            m_bShowMapOnly = winAPI.GetIniBoolean(fileName, sSection, "MapOnly", 20, false);
            winAPI = null;
        }
        /// <summary>
        /// Writes the same keys that ReadData reads: booleans as "TRUE" or "FALSE", numbers through
        /// ToString. Font size is taken from SizeInPoints, so a 14pt header font writes "14", which
        /// ReadData turns back into 14.
        /// </summary>
        public void SaveData(string fileName)
        {
            string sSection;
            CHaWinAPI winAPI = new CHaWinAPI();
            // An exception from any write ends the method silently; keys already written stay in
            // the file, and the caller gets no sign of it.
            try
            {
                sSection = "Print";

                winAPI.WriteIniString(fileName, sSection, "Printer_Device", m_sPrinterDevice);
                winAPI.WriteIniString(fileName, sSection, "Splitter_Position", m_nSplitterPos.ToString());

                winAPI.WriteIniString(fileName, sSection, "Margin_Left", m_rMarginLeft.ToString());
                winAPI.WriteIniString(fileName, sSection, "Margin_Right", m_rMarginRight.ToString());
                winAPI.WriteIniString(fileName, sSection, "Margin_Top", m_rMarginTop.ToString());
                winAPI.WriteIniString(fileName, sSection, "Margin_Bottom", m_rMarginBottom.ToString());

                string sValue = m_bShowBorder ? "TRUE" : "FALSE";
                winAPI.WriteIniString(fileName, sSection, "Show_Border", sValue);

                sValue = m_bShowHeader ? "TRUE" : "FALSE";
                winAPI.WriteIniString(fileName, sSection, "Show_Header", sValue);
                winAPI.WriteIniString(fileName, sSection, "Header_Text_Left", m_sHeaderLText);
                winAPI.WriteIniString(fileName, sSection, "Header_Text_Center", m_sHeaderCText);
                winAPI.WriteIniString(fileName, sSection, "Header_Text_Right", m_sHeaderRText);

                sValue = m_bShowFooter ? "TRUE" : "FALSE";
                winAPI.WriteIniString(fileName, sSection, "Show_Footer", sValue);
                winAPI.WriteIniString(fileName, sSection, "Footer_Text_Left", m_sFooterLText);
                winAPI.WriteIniString(fileName, sSection, "Footer_Text_Center", m_sFooterCText);
                winAPI.WriteIniString(fileName, sSection, "Footer_Text_Right", m_sFooterRText);

                sValue = m_bShowLegend ? "TRUE" : "FALSE";
                winAPI.WriteIniString(fileName, sSection, "Show_Legend", sValue);
                winAPI.WriteIniString(fileName, sSection, "Legend_Size", m_rLegendSize.ToString());

                winAPI.WriteIniString(fileName, sSection, "Data_Format", m_nDateFormat.ToString());
                winAPI.WriteIniString(fileName, sSection, "Border_Width", m_rBorderWidth.ToString());

                // Each font is stored as name, size, Bold and Italic, so other styles such as
                // Underline are lost after a reload.
                winAPI.WriteIniString(fileName, sSection, "Header_Font_Name", m_fntHeader.Name);
                winAPI.WriteIniString(fileName, sSection, "Header_Font_Size", m_fntHeader.SizeInPoints.ToString());
                sValue = m_fntHeader.Bold ? "TRUE" : "FALSE";
                winAPI.WriteIniString(fileName, sSection, "Header_Font_Bold", sValue);
                sValue = m_fntHeader.Italic ? "TRUE" : "FALSE";
                winAPI.WriteIniString(fileName, sSection, "Header_Font_Italic", sValue);
                winAPI.WriteIniString(fileName, sSection, "Header_Font_Color", m_nHeaderColor.ToString());

                winAPI.WriteIniString(fileName, sSection, "Footer_Font_Name", m_fntFooter.Name);
                winAPI.WriteIniString(fileName, sSection, "Footer_Font_Size", m_fntFooter.SizeInPoints.ToString());
                sValue = m_fntFooter.Bold ? "TRUE" : "FALSE";
                winAPI.WriteIniString(fileName, sSection, "Footer_Font_Bold", sValue);
                sValue = m_fntFooter.Italic ? "TRUE" : "FALSE";
                winAPI.WriteIniString(fileName, sSection, "Footer_Font_Italic", sValue);
                winAPI.WriteIniString(fileName, sSection, "Footer_Font_Color", m_nFooterColor.ToString());

                winAPI.WriteIniString(fileName, sSection, "Legend_Font_Name", m_fntLegend.Name);
                winAPI.WriteIniString(fileName, sSection, "Legend_Font_Size", m_fntLegend.SizeInPoints.ToString());
                sValue = m_fntLegend.Bold ? "TRUE" : "FALSE";
                winAPI.WriteIniString(fileName, sSection, "Legend_Font_Bold", sValue);
                sValue = m_fntLegend.Italic ? "TRUE" : "FALSE";
                winAPI.WriteIniString(fileName, sSection, "Legend_Font_Italic", sValue);
                winAPI.WriteIniString(fileName, sSection, "Legend_Font_Color", m_nLegendColor.ToString());
                sValue = m_bScaleLegendFont ? "TRUE" : "FALSE";
                winAPI.WriteIniString(fileName, sSection, "Legend_Font_Scale", sValue);

                sValue = m_bPortrait ? "TRUE" : "FALSE";
                winAPI.WriteIniString(fileName, sSection, "Portrait", sValue);
                winAPI.WriteIniString(fileName, sSection, "Paper_Size", m_nPaperSize.ToString());
                winAPI.WriteIniString(fileName, sSection, "Logo_File", m_sLogoFile);
                winAPI.WriteIniString(fileName, sSection, "Description", m_sDescription);
                sValue = m_bShowMapOnly ? "TRUE" : "FALSE";
                winAPI.WriteIniString(fileName, sSection, "MapOnly", sValue);
                winAPI = null;
            }
            catch
            {
            }
        }
    }
}
