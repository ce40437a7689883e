/*
 * Prepares each detail record of a landscape DevExpress report before it prints. It chooses
 * between a one-hydrant and a two-hydrant layout, sizes the map and report tables to the page, and
 * fills the header, footer, description and legend cells. DetailReport_BeforePrint reads the
 * current row as a UDFWrapper and picks the layout by whether OneHydrantInfo is null. Template
 * strings from PrintInfo pass first through PreviewForm.ExpandText and then through the local
 * ExpandText, which substitutes the zone and sequence of the first hydrant entry. Logo, legend
 * rows and footer tables are positioned for both layouts on every record, whichever one is
 * visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Microsoft.VisualBasic.Logging;

namespace NorvaTix.HaUDFPublisher.Reports
{
    public partial class rptCustomLandscape : XtraReport, IUdfReport
    {
        #region Private Methods

        /// <summary>
        /// Runs once per record of the detail band. The row from GetCurrentRow must be a UDFWrapper
        /// or the cast throws, and a null row throws when OneHydrantInfo is read.
        /// </summary>
        private void DetailReport_BeforePrint(object sender, CancelEventArgs e)
        {
            UDFWrapper wrapper = (UDFWrapper)GetCurrentRow();

            XRTable mapTable, mapTable1, reportTable, reportTable1, footerTable;
            XRTableCell cellFooterL, cellFooterC, cellFooterR, cellHeaderL, cellHeaderC, cellHeaderR, cellLegend, cellDescription, cellLegend1, cellLegend2, cellLegend3, cellLegend4, cellLegend5;
            XRPictureBox logo, logo1;
            XRTableRow rowLegend, rowLegend1, rowLegend2, rowLegend3, rowLegend4;

            bool bIsOneHyd = wrapper.OneHydrantInfo != null;
            
            // A null OneHydrantInfo selects the two-hydrant layout: DetailReport1 and
            // DetailReport3 are shown and the other pair hidden, so only one layout's bands print
            // for this record.
            if (wrapper.OneHydrantInfo == null)
            {
                DetailReport.Visible = false;
                DetailReport1.Visible = true;
                DetailReport2.Visible = false;
                DetailReport3.Visible = true;

                bIsOneHyd = false;

                mapTable = xrtblTwoHydMap;
                // Places the table one header height plus two paddings down, leaving room for the
                // header table and a gap above it.
                mapTable.LocationF = new PointF(mapTable.LocationF.X, xrtblTwoHydHeader1.HeightF + _pagePadding * 2);
                // The table fills the printable height left after the margins, four paddings and
                // the header and footer cells. With PageHeight 850, margins 50 and 50, padding 10
                // and a header and footer of 30 each: 850 - 100 - 40 - 30 - 30 = 650.
                mapTable.HeightF = PageHeight - Margins.Top - Margins.Bottom - _pagePadding * 4 - xrcTwoHydCHeader1.HeightF - xrcTwoHydCFooter1.HeightF;

                reportTable = xrtblTwoHydReport;
                reportTable.LocationF = new PointF(reportTable.LocationF.X, xrtblTwoHydHeader2.HeightF + _pagePadding * 2);
                reportTable.HeightF = PageHeight - Margins.Top - Margins.Bottom - _pagePadding * 4 - xrcTwoHydCHeader2.HeightF - xrcTwoHydCFooter2.HeightF;
            }
            else
            {
                // One-hydrant layout: the same sizing rules apply to its map and report tables,
                // while the two-hydrant tables keep their current size for this record.
                DetailReport.Visible = true;
                DetailReport1.Visible = false;
                DetailReport2.Visible = true;
                DetailReport3.Visible = false;

                mapTable1 = xrtblOneHydMap;
                mapTable1.LocationF = new PointF(mapTable1.LocationF.X, xrtblOneHydHeader1.HeightF + _pagePadding * 2);
                mapTable1.HeightF = PageHeight - Margins.Top - Margins.Bottom - _pagePadding * 4 - xrcTwoHydCHeader1.HeightF - xrcTwoHydCFooter1.HeightF;

                reportTable1 = xrtblOneHydReport;
                reportTable1.LocationF = new PointF(reportTable1.LocationF.X, xrtblOneHydHeader2.HeightF + _pagePadding * 2);
                reportTable1.HeightF = PageHeight - Margins.Top - Margins.Bottom - _pagePadding * 4 - xrcTwoHydCHeader2.HeightF - xrcTwoHydCFooter2.HeightF;
            }

            // Without PrintInfo, the header, footer, description and legend cells keep their
            // current text and fonts, and the legend, logo and footer positioning below still
            // runs.
            if (PrintInfo != null)
            {
                if (PrintInfo.m_bShowFooter)
                {
                    DevExpress.Drawing.DXFont fntFooter;
                    // One font is shared by all four footer tables of both layouts. When
                    // m_fntFooter is null, the tables keep the fonts they already have.
                    if (PrintInfo.m_fntFooter != null)
                        xrtblOneHydFooter2.Font = xrtblTwoHydFooter2.Font = xrtblTwoHydFooter1.Font = xrtblOneHydFooter1.Font = fntFooter = (DevExpress.Drawing.DXFont)PrintInfo.m_fntFooter;

                    string sFooterL = PreviewForm.ExpandText(PrintInfo.m_sFooterLText);
                    // Only entry 0 of the active hydrant list feeds the substitution. If that list
                    // is empty, the cells are not assigned and keep whatever text they held from
                    // the previous record.
                    if (bIsOneHyd && wrapper.OneHydrantInfo.Count > 0)
                    {
                        sFooterL = ExpandText(sFooterL, wrapper.OneHydrantInfo[0]);
                        // The text goes to both tables of the layout, the map page's and the
                        // report page's, so both pages carry the same footer.
                        xrcOneHydLFooter1.Text = xrcOneHydLFooter2.Text = sFooterL;
                    }
                    else if (!bIsOneHyd && wrapper.TwoHydrantInfo.Count > 0)
                    {
                        sFooterL = ExpandText(sFooterL, wrapper.TwoHydrantInfo[0]);
                        xrcTwoHydLFooter1.Text = xrcTwoHydLFooter2.Text = sFooterL;
                    }

                    string sFooterC = PreviewForm.ExpandText(PrintInfo.m_sFooterCText);
                    if (bIsOneHyd && wrapper.OneHydrantInfo.Count > 0)
                    {
                        sFooterC = ExpandText(sFooterC, wrapper.OneHydrantInfo[0]);
                        xrcOneHydCFooter1.Text = xrcOneHydCFooter2.Text = sFooterC;
                    }
                    else if (!bIsOneHyd && wrapper.TwoHydrantInfo.Count > 0)
                    {
                        sFooterC = ExpandText(sFooterC, wrapper.TwoHydrantInfo[0]);
                        xrcTwoHydCFooter1.Text = xrcTwoHydCFooter2.Text = sFooterC;
                    }

                    string sFooterR = PreviewForm.ExpandText(PrintInfo.m_sFooterRText);
                    if (bIsOneHyd && wrapper.OneHydrantInfo.Count > 0)
                    {
                        sFooterR = ExpandText(sFooterR, wrapper.OneHydrantInfo[0]);
                        xrcOneHydRFooter1.Text = xrcOneHydRFooter2.Text = sFooterR;
                    }
                    else if (!bIsOneHyd && wrapper.TwoHydrantInfo.Count > 0)
                    {
                        sFooterR = ExpandText(sFooterR, wrapper.TwoHydrantInfo[0]);
                        xrcTwoHydRFooter1.Text = xrcTwoHydRFooter2.Text = sFooterR;
                    }
                }
                else
                {
                    // With the footer turned off, all twelve left, centre and right cells of both
                    // layouts and both pages are blanked, so no earlier text lingers.
                    cellFooterL = xrcOneHydLFooter1;
                    cellFooterC = xrcOneHydCFooter1;
                    cellFooterR = xrcOneHydRFooter1;
                    cellFooterL.Text = cellFooterC.Text = cellFooterR.Text = "";

                    xrcTwoHydLFooter1.Text = xrcTwoHydCFooter1.Text = xrcTwoHydRFooter1.Text = "";

                    cellFooterL = xrcOneHydLFooter2;
                    cellFooterC = xrcOneHydCFooter2;
                    cellFooterR = xrcOneHydRFooter2;
                    cellFooterL.Text = cellFooterC.Text = cellFooterR.Text = "";

                    xrcTwoHydLFooter2.Text = xrcTwoHydCFooter2.Text = xrcTwoHydRFooter2.Text = "";
                }
                // Headers follow the footer pattern: an optional shared font, expansion by
                // PreviewForm.ExpandText then the entry-0 substitution, and the same text in both
                // tables of the active layout.
                if (PrintInfo.m_bShowHeader)
                {
                    DevExpress.Drawing.DXFont fntHeader;
                    if (PrintInfo.m_fntHeader != null)
                        xrtblOneHydHeader2.Font = xrtblTwoHydHeader2.Font = xrtblTwoHydHeader1.Font = xrtblOneHydHeader1.Font = fntHeader = (DevExpress.Drawing.DXFont)PrintInfo.m_fntHeader;

                    string sLText = PreviewForm.ExpandText(PrintInfo.m_sHeaderLText);
                    if (bIsOneHyd && wrapper.OneHydrantInfo.Count > 0)
                    {
                        sLText = ExpandText(sLText, wrapper.OneHydrantInfo[0]);
                        xrcOneHydLHeader1.Text = xrcOneHydLHeader2.Text = sLText;
                    }
                    else if (!bIsOneHyd && wrapper.TwoHydrantInfo.Count > 0)
                    {
                        sLText = ExpandText(sLText, wrapper.TwoHydrantInfo[0]);
                        xrcTwoHydLHeader1.Text = xrcTwoHydLHeader2.Text = sLText;
                    }

                    string sCText = PreviewForm.ExpandText(PrintInfo.m_sHeaderCText);
                    if (bIsOneHyd && wrapper.OneHydrantInfo.Count > 0)
                    {
                        sCText = ExpandText(sCText, wrapper.OneHydrantInfo[0]);
                        xrcOneHydCHeader1.Text = xrcOneHydCHeader2.Text = sCText;
                    }
                    else if (!bIsOneHyd && wrapper.TwoHydrantInfo.Count > 0)
                    {
                        sCText = ExpandText(sCText, wrapper.TwoHydrantInfo[0]);
                        xrcTwoHydCHeader1.Text = xrcTwoHydCHeader2.Text = sCText;
                    }

                    string sRText = PreviewForm.ExpandText(PrintInfo.m_sHeaderRText);
                    if (bIsOneHyd && wrapper.OneHydrantInfo.Count > 0)
                    {
                        sRText = ExpandText(sRText, wrapper.OneHydrantInfo[0]);
                        xrcOneHydRHeader1.Text = xrcOneHydRHeader2.Text = sRText;
                    }
                    else if (!bIsOneHyd && wrapper.TwoHydrantInfo.Count > 0)
                    {
                        sRText = ExpandText(sRText, wrapper.TwoHydrantInfo[0]);
                        xrcTwoHydRHeader1.Text = xrcTwoHydRHeader2.Text = sRText;
                    }
                }
                else
                {
                    // With the header turned off, all twelve header cells across both layouts and
                    // both pages are blanked.
                    cellHeaderL = xrcOneHydLHeader1;
                    cellHeaderC = xrcOneHydCHeader1;
                    cellHeaderR = xrcOneHydRHeader1;
                    cellHeaderL.Text = cellHeaderC.Text = cellHeaderR.Text = "";

                    xrcTwoHydLHeader1.Text = xrcTwoHydCHeader1.Text = xrcTwoHydRHeader1.Text = "";

                    cellHeaderL = xrcOneHydLHeader2;
                    cellHeaderC = xrcOneHydCHeader2;
                    cellHeaderR = xrcOneHydRHeader2;
                    cellHeaderL.Text = cellHeaderC.Text = cellHeaderR.Text = "";

                    xrcTwoHydLHeader2.Text = xrcTwoHydCHeader2.Text = xrcTwoHydRHeader2.Text = "";
                }

                // The description has no on/off switch. It is expanded whenever PrintInfo exists
                // and goes into a single cell of the active layout.
                string sDescription = PreviewForm.ExpandText(PrintInfo.m_sDescription);
                if (bIsOneHyd && wrapper.OneHydrantInfo.Count > 0)
                {
                    sDescription = ExpandText(sDescription, wrapper.OneHydrantInfo[0]);
                    xrcOneHydDescription.Text = sDescription;
                }
                else if (!bIsOneHyd && wrapper.TwoHydrantInfo.Count > 0)
                {
                    sDescription = ExpandText(sDescription, wrapper.TwoHydrantInfo[0]);
                    xrcTwoHydDescription.Text = sDescription;
                }
                DevExpress.Drawing.DXFont fntLegend;
                // All six legend cells of the chosen layout get m_fntLegend. This branch needs the
                // one-hydrant layout with at least one entry, so an empty one-hydrant list falls
                // to the else branch and styles the two-hydrant cells instead.
                if (bIsOneHyd && wrapper.OneHydrantInfo.Count > 0)
                {
                    cellLegend = xrcOneHydLegend;
                    cellLegend1 = xrcOneHydFlhingPipeLegend;
                    cellLegend2 = xrcOneHytdFlhHydLegend;
                    cellLegend3 = xrcOneHydClsVlvLegend;
                    cellLegend4 = xrcOneHydOpnVlvLegend;
                    cellLegend5 = xrcOneHydFlhedPipeLegend;
                    cellLegend3.Font = cellLegend4.Font = cellLegend2.Font = cellLegend5.Font = cellLegend1.Font = cellLegend.Font = fntLegend = (DevExpress.Drawing.DXFont)PrintInfo.m_fntLegend;
                }
                else
                {
                    cellLegend = xrcTwoHydLegend;
                    cellLegend1 = xrcTwoHydFlhedPipeLegend;
                    cellLegend2 = xrcTwoHydFlhingPipeLegend;
                    cellLegend3 = xrcTwoHydClsVlvLegend;
                    cellLegend4 = xrcTwoHydOpnVlvLegend;
                    cellLegend5 = xrcTwoHytdFlhHydLegend;
                    cellLegend5.Font = cellLegend2.Font = cellLegend3.Font = cellLegend1.Font = cellLegend.Font = cellLegend4.Font = fntLegend = (DevExpress.Drawing.DXFont)PrintInfo.m_fntLegend;
                }
            }
            // Legend rows get fixed heights on every record: 22 for the title row of each layout
            // and 25 for the four item rows of each layout. The locals serve only as handles, and
            // the logo size below depends on these heights.
            rowLegend = xrrOneHydLegend;
            rowLegend.HeightF = 22f;
            rowLegend1 = xrrTwoHydLegend;
            rowLegend1.HeightF = 22f;
            rowLegend = xrrOneHydLegend1;
            rowLegend.HeightF = 25f;
            rowLegend1 = xrrOneHydLegend2;
            rowLegend1.HeightF = 25f;
            rowLegend2 = xrrOneHydLegend3;
            rowLegend2.HeightF = 25f;
            rowLegend3 = xrrOneHydLegend4;
            rowLegend3.HeightF = 25f;
            rowLegend4 = xrrTwoHydLegend1;
            rowLegend4.HeightF = 25f;
            rowLegend = xrrTwoHydLegend2;
            rowLegend.HeightF = 25f;
            rowLegend1 = xrrTwoHydLegend3;
            rowLegend1.HeightF = 25f;
            rowLegend2 = xrrTwoHydLegend4;
            rowLegend2.HeightF = 25f;

            logo = xrpicOneHydLogo;
            // Puts the logo at the logo cell's offset inside the report table, just below the map
            // cell, inset by the table's left and top padding.
            logo.LocationF = new PointF(xrtblOneHydReport.LocationF.X + xrcOneHydLogo.LocationF.X + xrtblOneHydReport.Padding.Left, xrtblOneHydReport.LocationF.Y + xrcOneHydMap.HeightF + xrtblOneHydReport.Padding.Top);
            // The logo is square. Its side is the smaller of two values: the cell width minus both
            // side paddings, or the legend cell plus four 25-high rows minus both top paddings.
            // With a 150-wide cell, padding 5 and a 22-high legend cell: min(150 - 10, 22 + 100 -
            // 10) = 112.
            float sLogo = Math.Min(xrcOneHydLogo.WidthF - xrtblOneHydReport.Padding.Left * 2, xrcOneHydLegend.HeightF + xrrOneHydLegend1.HeightF * 4 - xrtblOneHydReport.Padding.Top * 2);
            logo.SizeF = new SizeF(sLogo, sLogo);

            logo1 = xrpicTwoHydLogo;
            logo1.LocationF = new PointF(xrtblTwoHydReport.LocationF.X + xrcTwoHydLogo.LocationF.X + xrtblTwoHydReport.Padding.Left, xrtblTwoHydReport.LocationF.Y + xrcTwoHydMap.HeightF + xrtblTwoHydReport.Padding.Top);
            float sLogo1 = Math.Min(xrcTwoHydLogo.WidthF - xrtblTwoHydReport.Padding.Left * 2, xrcTwoHydLegend.HeightF + xrrTwoHydLegend1.HeightF * 4 - xrtblTwoHydReport.Padding.Top * 2);
            logo1.SizeF = new SizeF(sLogo1, sLogo1);

            // The image path is set only when one is given; otherwise the picture boxes keep
            // whatever image they already have.
            if (PrintInfo != null && !string.IsNullOrEmpty(PrintInfo.m_sLogoFile))
            {
                xrpicOneHydLogo.ImageUrl = PrintInfo.m_sLogoFile;
                xrpicTwoHydLogo.ImageUrl = PrintInfo.m_sLogoFile;
            }

            // Each footer table sits below its header and its map or report table, plus two
            // paddings, so it follows the heights computed above. With a 30 header, a 650 map and
            // padding 10, the footer starts at 700.
            footerTable = xrtblOneHydFooter1;
            footerTable.LocationF = new PointF(footerTable.LocationF.X, xrtblOneHydHeader1.HeightF + xrtblOneHydMap.HeightF + _pagePadding * 2);

            footerTable = xrtblTwoHydFooter1;
            footerTable.LocationF = new PointF(footerTable.LocationF.X, xrtblTwoHydHeader1.HeightF + xrtblTwoHydMap.HeightF + _pagePadding * 2);

            footerTable = xrtblOneHydFooter2;
            footerTable.LocationF = new PointF(footerTable.LocationF.X, xrtblOneHydHeader2.HeightF + xrtblOneHydReport.HeightF + _pagePadding * 2);

            footerTable = xrtblTwoHydFooter2;
            footerTable.LocationF = new PointF(footerTable.LocationF.X, xrtblTwoHydHeader2.HeightF + xrtblTwoHydReport.HeightF + _pagePadding * 2);
        }

        /// <summary>
        /// Replaces the first %Z with info.Zone and then the first %S with info.Sequence, leaving
        /// later repeats of either code as written. For "Zone %Z, Seq %S" with Zone A and Sequence
        /// 7, the result is "Zone A, Seq 7". Because %Z is handled first, a %S inside the zone text
        /// is matched if it precedes the template's own %S. A null inStr throws on IndexOf.
        /// </summary>
        private string ExpandText(string inStr, UDFSequenceInfo info)
        {
            int pos;
            string sTmp;

            pos = inStr.IndexOf("%Z");
            if (pos >= 0)
            {
                // Rebuilds the string around the two-character code from the part before it, the
                // value, and the rest after pos + 2. The guards give an empty string when the code
                // sits at the very start or end.
                sTmp = (pos > 0 ? inStr.Substring(0, pos) : string.Empty);
                sTmp += info.Zone;
                sTmp += ((inStr.Length - (pos + 2)) > 0 ? inStr.Substring(pos + 2) : string.Empty);
                inStr = sTmp;
            }

            pos = inStr.IndexOf("%S");
            if (pos >= 0)
            {
                sTmp = (pos > 0 ? inStr.Substring(0, pos) : string.Empty);
                sTmp += info.Sequence;
                sTmp += ((inStr.Length - (pos + 2)) > 0 ? inStr.Substring(pos + 2) : string.Empty);
                inStr = sTmp;
            }

            return inStr;
        }
        #endregion

        #region Cleanup

        /// <summary>
        /// Disposes the designer components only on an explicit dispose, not from a finalizer, then
        /// lets XtraReport release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
