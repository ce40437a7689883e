/*
 * Fills one page per UDFWrapper row using one of two layouts: a one-hydrant layout when the row's
 * OneHydrantInfo is non-null, and a two-hydrant layout otherwise. rptPortrait_BeforePrint
 * stretches each layout's body table to fill the page between its header and footer tables.
 * DetailReport_BeforePrint then works on the current row. It shows the matching layout and fills
 * the header, footer and description cells from PrintInfo templates, which are expanded first by
 * PreviewForm.ExpandText and then for %Z and %S. It also applies the PrintInfo fonts, and places a
 * square logo picture in each layout and loads its image.
 */
using System;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace NorvaTix.HaUDFPublisher.Reports
{
    public partial class rptPortrait : DevExpress.XtraReports.UI.XtraReport, IUdfReport
    {
        #region Private Events
        private void DetailReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // GetCurrentRow returns the data row now being printed; the cast fails with an
            // InvalidCastException if the data source holds any other type.
            UDFWrapper oCurrentRow = (UDFWrapper)GetCurrentRow();
            bool oHasOneHydrant = (oCurrentRow.OneHydrantInfo != null);

            // A null OneHydrantInfo is the only switch between the layouts. A row with an empty
            // but non-null list still gets the one-hydrant layout, and its text cells below are
            // then left unchanged.
            if (oCurrentRow.OneHydrantInfo == null)
            {
                this.DetailReport.Visible = false;
                this.DetailReport1.Visible = true;

                oHasOneHydrant = false;
            }
            else
            {
                this.DetailReport.Visible = true;
                this.DetailReport1.Visible = false;
            }

            #region updatefooter with print info
            // With no PrintInfo, every control keeps its current text and font; only the logo
            // geometry below is still recomputed.
            if (PrintInfo != null)
            {
                string sDescription;
                if (PrintInfo.m_bShowFooter == true)
                {
                    // The footer font is set on the footer cells of both layouts at once, so
                    // whichever layout is visible uses the same font.
                    if (PrintInfo.m_fntFooter != null)
                        this.xrcOneHydLFooter.Font = this.xrcOneHydCFooter.Font = this.xrcOneHydRFooter.Font = this.xrcTwoHydLFooter.Font =
                            this.xrcTwoHydCFooter.Font = this.xrcTwoHydRFooter.Font = (DXFont)PrintInfo.m_fntFooter;

                    // Each template is expanded in two passes: PreviewForm.ExpandText first, then
                    // the local ExpandText, which fills %Z and %S from the first entry of the
                    // visible layout's list only. If that list is empty, the cell keeps the text
                    // it already had.
                    string sLeftFooter = PreviewForm.ExpandText(PrintInfo.m_sFooterLText);
                    if (oHasOneHydrant == true && oCurrentRow.OneHydrantInfo.Count > 0)
                    {
                        sLeftFooter = ExpandText(sLeftFooter, oCurrentRow.OneHydrantInfo[0]);
                        xrcOneHydLFooter.Text = sLeftFooter;
                    }
                    else if (oHasOneHydrant == false && oCurrentRow.TwoHydrantInfo.Count > 0)
                    {
                        sLeftFooter = ExpandText(sLeftFooter, oCurrentRow.TwoHydrantInfo[0]);
                        xrcTwoHydLFooter.Text = sLeftFooter;
                    }

                    string sCenterFooter = PreviewForm.ExpandText(PrintInfo.m_sFooterCText);
                    if (oHasOneHydrant == true && oCurrentRow.OneHydrantInfo.Count > 0)
                    {
                        sCenterFooter = ExpandText(sCenterFooter, oCurrentRow.OneHydrantInfo[0]);
                        xrcOneHydCFooter.Text = sCenterFooter;
                    }
                    else if (oHasOneHydrant == false && oCurrentRow.TwoHydrantInfo.Count > 0)
                    {
                        sCenterFooter = ExpandText(sCenterFooter, oCurrentRow.TwoHydrantInfo[0]);
                        xrcTwoHydCFooter.Text = sCenterFooter;
                    }

                    string sRightFooter = PreviewForm.ExpandText(PrintInfo.m_sFooterRText);
                    if (oHasOneHydrant == true && oCurrentRow.OneHydrantInfo.Count > 0)
                    {
                        sRightFooter = ExpandText(sRightFooter, oCurrentRow.OneHydrantInfo[0]);
                        xrcOneHydRFooter.Text = sRightFooter;
                    }
                    else if (oHasOneHydrant == false && oCurrentRow.TwoHydrantInfo.Count > 0)
                    {
                        sRightFooter = ExpandText(sRightFooter, oCurrentRow.TwoHydrantInfo[0]);
                        xrcTwoHydRFooter.Text = sRightFooter;
                    }
                }
                else
                {
                    // When footers are turned off, all six footer cells are blanked in both
                    // layouts so no earlier text stays on the page.
                    this.xrcOneHydLFooter.Text = this.xrcOneHydCFooter.Text = this.xrcOneHydRFooter.Text = this.xrcTwoHydLFooter.Text =
                        this.xrcTwoHydCFooter.Text = this.xrcTwoHydRFooter.Text = "";
                }

                if (PrintInfo.m_bShowHeader == true)
                {
                    if (PrintInfo.m_fntHeader != null)
                        this.xrcOneHydLHeader.Font = this.xrcOneHydCHeader.Font = this.xrcOneHydRHeader.Font = this.xrcTwoHydLHeader.Font =
                            this.xrcTwoHydCHeader.Font = this.xrcTwoHydRHeader.Font = (DXFont)PrintInfo.m_fntHeader;

                    // Unlike the header cells above, the two header tables get m_fntHeader with no
                    // null check.
                    this.xrtblOneHydHeader.Font = this.xrtblTwoHydHeader.Font = (DXFont)PrintInfo.m_fntHeader;

                    string sLeftHeader = PreviewForm.ExpandText(PrintInfo.m_sHeaderLText);
                    if (oHasOneHydrant == true && oCurrentRow.OneHydrantInfo.Count > 0)
                    {
                        sLeftHeader = ExpandText(sLeftHeader, oCurrentRow.OneHydrantInfo[0]);
                        xrcOneHydLHeader.Text = sLeftHeader;
                    }
                    else if (oHasOneHydrant == false && oCurrentRow.TwoHydrantInfo.Count > 0)
                    {
                        sLeftHeader = ExpandText(sLeftHeader, oCurrentRow.TwoHydrantInfo[0]);
                        xrcTwoHydLHeader.Text = sLeftHeader;
                    }

                    string sCenterHeader = PreviewForm.ExpandText(PrintInfo.m_sHeaderCText);
                    if (oHasOneHydrant == true && oCurrentRow.OneHydrantInfo.Count > 0)
                    {
                        sCenterHeader = ExpandText(sCenterHeader, oCurrentRow.OneHydrantInfo[0]);
                        xrcOneHydCHeader.Text = sCenterHeader;
                    }
                    else if (oHasOneHydrant == false && oCurrentRow.TwoHydrantInfo.Count > 0)
                    {
                        sCenterHeader = ExpandText(sCenterHeader, oCurrentRow.TwoHydrantInfo[0]);
                        xrcTwoHydCHeader.Text = sCenterHeader;
                    }

                    string sRightHeader = PreviewForm.ExpandText(PrintInfo.m_sHeaderRText);
                    if (oHasOneHydrant == true && oCurrentRow.OneHydrantInfo.Count > 0)
                    {
                        sRightHeader = ExpandText(sRightHeader, oCurrentRow.OneHydrantInfo[0]);
                        xrcOneHydRHeader.Text = sRightHeader;
                    }
                    else if (oHasOneHydrant == false && oCurrentRow.TwoHydrantInfo.Count > 0)
                    {
                        sRightHeader = ExpandText(sRightHeader, oCurrentRow.TwoHydrantInfo[0]);
                        xrcTwoHydRHeader.Text = sRightHeader;
                    }
                }
                else
                {
                    this.xrcOneHydLHeader.Text = this.xrcOneHydCHeader.Text = this.xrcOneHydRHeader.Text = this.xrcTwoHydLHeader.Text =
                        this.xrcTwoHydCHeader.Text = this.xrcTwoHydRHeader.Text = "";
                }

                // description
                sDescription = PreviewForm.ExpandText(PrintInfo.m_sDescription);
                if (oHasOneHydrant == true && oCurrentRow.OneHydrantInfo.Count > 0)
                {
                    sDescription = ExpandText(sDescription, oCurrentRow.OneHydrantInfo[0]);
                    xrcOneHydDescription.Text = sDescription;
                }
                else if (oHasOneHydrant == false && oCurrentRow.TwoHydrantInfo.Count > 0)
                {
                    sDescription = ExpandText(sDescription, oCurrentRow.TwoHydrantInfo[0]);
                    xrcTwoHydDescription.Text = sDescription;
                }

                //legend font
                if (oHasOneHydrant == true && oCurrentRow.OneHydrantInfo.Count > 0)
                {
                    this.xrcOneHydLegend.Font = this.xrcOneHydFlhedPipeLegend.Font = this.xrcOneHytdFlhHydLegend.Font =
                        this.xrcOneHydOpnVlvLegend.Font = this.xrcOneHydClsVlvLegend.Font = this.xrcOneHydClsingVlvLegend.Font =
                        this.xrcOneHydFlhingPipeLegend.Font = (DXFont)PrintInfo.m_fntLegend;
                }
                else
                {
                    this.xrcTwoHydLegend.Font = this.xrcTwoHydOpnVlvLegend.Font = this.xrcTwoHydFlhedPipeLegend.Font =
                        this.xrcTwoHydClsingVlvLegend.Font = this.xrcTwoHytdFlhHydLegend.Font = this.xrcTwoHydClsVlvLegend.Font =
                        this.xrcTwoHydFlhingPipeLegend.Font = (DXFont)PrintInfo.m_fntLegend;
                }

                // content font
                if (oHasOneHydrant == true && oCurrentRow.OneHydrantInfo.Count > 0)
                {
                    this.xrcOneHydCntZone.Font = this.xrcOneHydCntSequence.Font = this.xrcOneHydCntFlshDate.Font = this.xrcOneHydCntStartTime.Font =
                    this.xrcOneHydCntDuration.Font = this.xrcOneHydCntOpenHydrant.Font = this.xrcOneHydCntVlvToOpen.Font = this.xrcOneHydCntVlvToClose.Font =
                    this.xrcOneHydCntPipToFlsh.Font = this.xrcOneHydCntModelStaPress.Font = this.xrcOneHydCntModelResPress.Font = this.xrcOneHydCntModelDisFlow.Font =
                    this.xrcOneHydCntModelAvlFlow.Font = this.xrcOneHydCntModelPipLen.Font = this.xrcOneHydCntModelMinFlshVol.Font = this.xrcOneHydCntModelDesFlshVol.Font =
                    this.xrcOneHydCntModelMinFlshTime.Font = this.xrcOneHydCntModelDesFlshTime.Font = this.xrcOneHydCntIntTur.Font = this.xrcOneHydCntIntDisRes.Font =
                    this.xrcOneHydCntIntOther.Font = this.xrcOneHydCntFinTur.Font = this.xrcOneHydCntFinDisRes.Font = this.xrcOneHydCntFinOther.Font =
                        (DXFont)PrintInfo.m_fntContent;
                }
                else
                {
                    this.xrcTwoHydCntZone.Font = this.xrcTwoHydCntSequence.Font = this.xrcTwoHydCntFlshDate.Font = this.xrcTwoHydCntStartTime.Font =
                    this.xrcTwoHydCntDuration.Font = this.xrcTwoHydCntOpenHydrant.Font = this.xrcTwoHydCntVlvToOpen.Font = this.xrcTwoHydCntVlvToClose.Font =
                    this.xrcTwoHydCntPipToFlsh.Font = this.xrcTwoHydCntModelStaPress1.Font = this.xrcTwoHydCntModelStaPress2.Font =
                    this.xrcTwoHydCntModelResPress1.Font = this.xrcTwoHydCntModelResPress2.Font = this.xrcTwoHydCntModelDisFlow1.Font = this.xrcTwoHydCntModelDisFlow2.Font =
                    this.xrcTwoHydCntModelAvlFlow1.Font = this.xrcTwoHydCntModelAvlFlow2.Font = this.xrcTwoHydCntModelPipLen1.Font = this.xrcTwoHydCntModelPipLen2.Font =
                    this.xrcTwoHydCntModelMinFlshVol1.Font = this.xrcTwoHydCntModelMinFlshVol2.Font = this.xrcTwoHydCntModelDesFlshVol1.Font =
                    this.xrcTwoHydCntModelDesFlshVol2.Font = this.xrcTwoHydCntModelMinFlshTime1.Font = this.xrcTwoHydCntModelMinFlshTime2.Font =
                    this.xrcTwoHydCntModelDesFlshTime1.Font = this.xrcTwoHydCntModelDesFlshTime2.Font = this.xrcTwoHydCntIntTur.Font =
                    this.xrcTwoHydCntIntDisRes.Font = this.xrcTwoHydCntIntOther.Font = this.xrcTwoHydCntFinTur.Font = this.xrcTwoHydCntFinDisRes.Font =
                    this.xrcTwoHydCntFinOther.Font = (DXFont)PrintInfo.m_fntContent;
                }
            }

            // The logo's top-left corner is the one-hydrant table's origin, plus the x offset of
            // cell xrcOneHydLogo1 and the table padding. Vertically it is placed below the map
            // cell plus six rows, each counted at xrcOneHydLogo's height.
            xrpicOneLogo.LocationF = new System.Drawing.PointF((
                    xrtblOneHydReport.LocationF.X +
                    xrcOneHydLogo1.LocationF.X +
                    xrtblOneHydReport.Padding.Left),
                    (
                    xrtblOneHydReport.LocationF.Y +
                    xrcOneHydMap.HeightF +
                    (xrcOneHydLogo.HeightF * 6) +
                    xrtblOneHydReport.Padding.Top)
                    );

            // The logo is a square whose side is the smaller of the cell width minus twice the
            // left padding, and the spanned height minus twice the top padding. Example: width
            // 100, left padding 5 and height 20, RowSpan 4, top padding 5 give min(90, 70) = 70.
            float logoOneHeight = Math.Min(
                xrcOneHydLogo1.WidthF - (xrtblOneHydReport.Padding.Left * 2),
                xrcOneHydLogo.HeightF * xrcOneHydLogo.RowSpan - (xrtblOneHydReport.Padding.Top * 2));

            xrpicOneLogo.SizeF = new System.Drawing.SizeF(logoOneHeight, logoOneHeight);

            // The two-hydrant logo uses the same scheme, but takes its x offset from xrcTwoHydLogo
            // itself and counts five rows below the map instead of six.
            xrpicTwoLogo.LocationF = new System.Drawing.PointF((
                    xrtblTwoHydReport.LocationF.X +
                    xrcTwoHydLogo.LocationF.X +
                    xrtblTwoHydReport.Padding.Left),
                    (
                    xrtblTwoHydReport.LocationF.Y +
                    xrcTwoHydMap.HeightF +
                    (xrcTwoHydLogo.HeightF * 5) +
                    xrtblTwoHydReport.Padding.Top)
                    );

            float logoTwoHeight = Math.Min(
                xrcTwoHydLogo.WidthF - (xrtblTwoHydReport.Padding.Left * 2),
                xrcTwoHydLogo.HeightF * xrcTwoHydLogo.RowSpan - (xrtblTwoHydReport.Padding.Top * 2));

            xrpicTwoLogo.SizeF = new System.Drawing.SizeF(logoTwoHeight, logoTwoHeight);
            #endregion updatefooter with print info

            if (PrintInfo != null)
            {
                // A null or empty m_sLogoFile leaves both pictures with whatever image they
                // already hold.
                if (!string.IsNullOrEmpty(PrintInfo.m_sLogoFile))
                {
                    xrpicOneLogo.ImageUrl = PrintInfo.m_sLogoFile;
                    xrpicTwoLogo.ImageUrl = PrintInfo.m_sLogoFile;
                }
            }
        }

        /// <summary>
        ///  Replace %Z and %S with detected value.
        /// </summary>
        /// <param name="inStr">The string to be processed</param>
        /// <param name="oInfo">Zone and Sequence information.</param>
        private string ExpandText(string inStr, UDFSequenceInfo oInfo)
        {
            // Only the first occurrence of each marker is replaced, and %Z is handled before %S.
            int i;
            string sPart2;
            // Worked example: "Zone %Z-%S" with Zone "A" and Sequence "3". %Z is found at index 5,
            // so i becomes 4, the left part is "Zone " and the right part starts at index 7,
            // giving "Zone A-%S". %S is then found at index 7, so i becomes 6, the left part is
            // "Zone A-" and the right part is empty because 9 - 9 = 0, giving "Zone A-3".
            i = inStr.IndexOf("%Z");
            if (i >= 0)
            {
                // The cut points are worked out from one character before the marker. The left
                // part is taken up to and including that index, and the right part starts three
                // characters after it.
                i -= 1;
                // A marker at index 0 makes i equal to -1, so the left part is empty and the right
                // part starts at index 2.
                string sPart1 = (i >= 0) ? inStr.Substring(0, i + 1) : string.Empty;
                sPart2 = (inStr.Length - (i + 3)) > 0 ? inStr.Substring(i + 3) : string.Empty;
                inStr = sPart1 + oInfo.Zone + sPart2;
            }

            // The %S search runs on the string already changed by the %Z step, so a zone value
            // that itself contains %S gets that text replaced by the sequence.
            i = inStr.IndexOf("%S");
            if (i >= 0)
            {
                i -= 1;
                string sPart1 = (i >= 0) ? inStr.Substring(0, i + 1) : string.Empty;
                sPart2 = (inStr.Length - (i + 3)) > 0 ? inStr.Substring(i + 3) : string.Empty;
                inStr = sPart1 + oInfo.Sequence + sPart2;
            }

            return inStr;
        }

        /// <summary>
        /// The body table's top is the header height plus one footer margin and one table margin.
        /// Its height is the page height less the top and bottom margins, two table margins, the
        /// header and footer heights, two footer margins and _additionalTableMargin. The footer's
        /// top is the header height plus that body height plus three footer margins.
        /// </summary>
        private void rptPortrait_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Example with PageHeight 1100, margins 50 and 50, table margin 10, header 40, footer
            // 30, footer margin 5 and no additional margin. The body table's top is 40 + 5 + 10 =
            // 55, its height is 1100 - 100 - 20 - 40 - 30 - 10 = 900, and the footer's top is 40 +
            // 900 + 15 = 955.
            this.xrtblOneHydReport.LocationF = new System.Drawing.PointF(this.xrtblOneHydReport.LocationF.X, this.xrtblOneHydHeader.HeightF + _footerMarginV + _tableMarginV);
            this.xrtblOneHydReport.HeightF = this.PageHeight - Margins.Top - Margins.Bottom - (_tableMarginV * 2) - this.xrtblOneHydHeader.HeightF - this.xrtblOneHydFooter.HeightF - (_footerMarginV * 2) - _additionalTableMargin;
            this.xrtblOneHydFooter.LocationF = new System.Drawing.PointF(this.xrtblOneHydFooter.LocationF.X, this.xrtblOneHydHeader.HeightF + this.xrtblOneHydReport.HeightF + (_footerMarginV * 3));

            // The two-hydrant tables are positioned in the same way, so the layout that is hidden
            // at print time is already sized to fit the page.
            this.xrtblTwoHydReport.LocationF = new System.Drawing.PointF(this.xrtblTwoHydReport.LocationF.X, this.xrtblTwoHydHeader.HeightF + _footerMarginV + _tableMarginV);
            this.xrtblTwoHydReport.HeightF = this.PageHeight - Margins.Top - Margins.Bottom - (_tableMarginV * 2) - this.xrtblOneHydHeader.HeightF - this.xrtblOneHydFooter.HeightF - (_footerMarginV * 2) - _additionalTableMargin;
            this.xrtblTwoHydFooter.LocationF = new System.Drawing.PointF(this.xrtblTwoHydFooter.LocationF.X, this.xrtblTwoHydHeader.HeightF + this.xrtblTwoHydReport.HeightF + (_footerMarginV * 3));
        }
        #endregion

        /// <summary>
        /// Disposes the components container only on an explicit dispose (disposing is true), then
        /// lets the base report release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
