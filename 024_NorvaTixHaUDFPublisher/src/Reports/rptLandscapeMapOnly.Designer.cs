namespace NorvaTix.HaUDFPublisher.Reports {
    
    
    public class rptLandscapeMapOnly : DevExpress.XtraReports.UI.XtraReport, IUdfReport {
        
        private System.ComponentModel.IContainer components;
        
        private float _tableMarginV= 5;
        private float _tableMarginH = 20;

        private float _footerMarginV = 5;
        private float _footerMarginH = 20;

        private float _additionalTableMargin = 50;
        
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        
        private DevExpress.XtraReports.UI.DetailBand Detail;
        
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport;
        
        private DevExpress.XtraReports.UI.DetailBand Detail1;
        
        private DevExpress.XtraReports.UI.XRTable xrtblOneHydHeader;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow49;
        
        private DevExpress.XtraReports.UI.XRTableCell xrcOneHydLHeader;
        
        private DevExpress.XtraReports.UI.XRTableCell xrcOneHydCHeader;
        
        private DevExpress.XtraReports.UI.XRTableCell xrcOneHydRHeader;
        
        private DevExpress.XtraReports.UI.XRTable xrtblOneHydFooter;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow50;
        
        private DevExpress.XtraReports.UI.XRTableCell xrcOneHydLFooter;
        
        private DevExpress.XtraReports.UI.XRTableCell xrcOneHydCFooter;
        
        private DevExpress.XtraReports.UI.XRTableCell xrcOneHydRFooter;
        
        private DevExpress.XtraReports.UI.XRTable xrtblOneHydReport;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
        
        private DevExpress.XtraReports.UI.XRTableCell xrcTwoHydMap;
        
        private DevExpress.XtraReports.UI.XRPictureBox xrpicOneHydMap;
        
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource dsrcUDF;
        
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport1;
        
        private DevExpress.XtraReports.UI.DetailBand Detail2;
        
        private DevExpress.XtraReports.UI.XRTable xrtblTwoHydHeader;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow47;
        
        private DevExpress.XtraReports.UI.XRTableCell xrcTwoHydLHeader;
        
        private DevExpress.XtraReports.UI.XRTableCell xrcTwoHydCHeader;
        
        private DevExpress.XtraReports.UI.XRTableCell xrcTwoHydRHeader;
        
        private DevExpress.XtraReports.UI.XRTable xrtblTwoHydReport;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
        
        private DevExpress.XtraReports.UI.XRPictureBox xrpicTwoHydMap;
        
        private DevExpress.XtraReports.UI.XRTable xrtblTwoHydFooter;
        
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow48;
        
        private DevExpress.XtraReports.UI.XRTableCell xrcTwoHydLFooter;
        
        private DevExpress.XtraReports.UI.XRTableCell xrcTwoHydCFooter;
        
        private DevExpress.XtraReports.UI.XRTableCell xrcTwoHydRFooter;
        
        public rptLandscapeMapOnly() {
            this.InitializeComponent();
        }

        public frmUDFPrintPreview PreviewForm { get; set; }
        public PrintInfo PrintInfo { get; set; }

        public double GetOneHydrantMapRatio() {
            return (xrpicOneHydMap.WidthF) / (xrpicOneHydMap.HeightF);
        }

        public double GetTwoHydrantMapRatio() {
            return (xrpicTwoHydMap.WidthF) / (xrpicTwoHydMap.HeightF);
        }
        
        private void DetailReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            UDFWrapper currentRow = (UDFWrapper)this.GetCurrentRow();
            bool bSinglePage = true;
            if (currentRow.OneHydrantInfo == null) {
                this.DetailReport.Visible = false;
                this.DetailReport1.Visible = true;
                bSinglePage = false;
            } else {
                this.DetailReport.Visible = true;
                this.DetailReport1.Visible = false;
            }
            // Requirement: Place required page header and footer
            if (PrintInfo != null) {
                // footer
                if (PrintInfo.m_bShowFooter) {
                    if (PrintInfo.m_fntFooter != null) {
                        this.xrcTwoHydRFooter.Font = this.xrcTwoHydCFooter.Font = this.xrcTwoHydLFooter.Font = this.xrcOneHydRFooter.Font = this.xrcOneHydCFooter.Font = this.xrcOneHydLFooter.Font = PrintInfo.m_fntFooter;
                    }

                    string footer_left = PreviewForm.ExpandText(PrintInfo.m_sFooterLText);
                    if (bSinglePage && currentRow.OneHydrantInfo.Count > 0) {
                        footer_left = ExpandText(footer_left, currentRow.OneHydrantInfo[0]);
                        this.xrcOneHydLFooter.Text = footer_left;
                    } else if (!bSinglePage && currentRow.TwoHydrantInfo.Count > 0) {
                        footer_left = ExpandText(footer_left, currentRow.TwoHydrantInfo[0]);
                        this.xrcTwoHydLFooter.Text = footer_left;
                    }

                    string footer_center = PreviewForm.ExpandText(PrintInfo.m_sFooterCText);
                    if (bSinglePage && currentRow.OneHydrantInfo.Count > 0) {
                        footer_center = ExpandText(footer_center, currentRow.OneHydrantInfo[0]);
                        this.xrcOneHydCFooter.Text = footer_center;
                    } else if (!bSinglePage && currentRow.TwoHydrantInfo.Count > 0) {
                        footer_center = ExpandText(footer_center, currentRow.TwoHydrantInfo[0]);
                        this.xrcTwoHydCFooter.Text = footer_center;
                    }

                    string footer_right = PreviewForm.ExpandText(PrintInfo.m_sFooterRText);
                    if (bSinglePage && currentRow.OneHydrantInfo.Count > 0) {
                        footer_right = ExpandText(footer_right, currentRow.OneHydrantInfo[0]);
                        this.xrcOneHydRFooter.Text = footer_right;
                    } else if (!bSinglePage && currentRow.TwoHydrantInfo.Count > 0) {
                        footer_right = ExpandText(footer_right, currentRow.TwoHydrantInfo[0]);
                        this.xrcTwoHydRFooter.Text = footer_right;
                    }
                } else {
                    this.xrcOneHydLFooter.Text = this.xrcOneHydCFooter.Text = this.xrcOneHydRFooter.Text = this.xrcTwoHydLFooter.Text = this.xrcTwoHydCFooter.Text = this.xrcTwoHydRFooter.Text = "";
                }

                // header
                if (PrintInfo.m_bShowHeader) {
                    if (PrintInfo.m_fntHeader != null) {
                        this.xrcTwoHydRHeader.Font = this.xrcTwoHydCHeader.Font = this.xrcTwoHydLHeader.Font = this.xrcOneHydRHeader.Font = this.xrcOneHydCHeader.Font = this.xrcOneHydLHeader.Font = PrintInfo.m_fntHeader;
                    }

                    this.xrtblTwoHydHeader.Font = this.xrtblOneHydHeader.Font = PrintInfo.m_fntHeader;

                    string header_left = PreviewForm.ExpandText(PrintInfo.m_sHeaderLText);
                    if (bSinglePage && currentRow.OneHydrantInfo.Count > 0) {
                        header_left = ExpandText(header_left, currentRow.OneHydrantInfo[0]);
                        this.xrcOneHydLHeader.Text = header_left;
                    } else if (!bSinglePage && currentRow.TwoHydrantInfo.Count > 0) {
                        header_left = ExpandText(header_left, currentRow.TwoHydrantInfo[0]);
                        this.xrcTwoHydLHeader.Text = header_left;
                    }

                    string header_center = PreviewForm.ExpandText(PrintInfo.m_sHeaderCText);
                    if (bSinglePage && currentRow.OneHydrantInfo.Count > 0) {
                        header_center = ExpandText(header_center, currentRow.OneHydrantInfo[0]);
                        this.xrcOneHydCHeader.Text = header_center;   
                    } else if (!bSinglePage && currentRow.TwoHydrantInfo.Count > 0) {
                        header_center = ExpandText(header_center, currentRow.TwoHydrantInfo[0]);
                        this.xrcTwoHydCHeader.Text = header_center;
                    }

                    string header_right = PreviewForm.ExpandText(PrintInfo.m_sHeaderRText);
                    if (bSinglePage && currentRow.OneHydrantInfo.Count > 0) {
                        header_right = ExpandText(header_right, currentRow.OneHydrantInfo[0]);
                        this.xrcOneHydRHeader.Text = header_right;
                    } else if (!bSinglePage && currentRow.TwoHydrantInfo.Count > 0) {
                        header_right = ExpandText(header_right, currentRow.TwoHydrantInfo[0]);
                        this.xrcTwoHydRHeader.Text = header_right;
                    }
                } else {
                    this.xrcOneHydLHeader.Text = this.xrcOneHydCHeader.Text = this.xrcOneHydRHeader.Text = this.xrcTwoHydLHeader.Text = this.xrcTwoHydCHeader.Text = this.xrcTwoHydRHeader.Text = "";
                }
            }
        }

        private string ExpandText(string inStr, UDFSequenceInfo info) {
            int iPos = inStr.IndexOf("%Z");
            string before_str;
            string after_str;
            if (iPos >= 0) {
                int iTmpPos = iPos;
                before_str = iTmpPos > 0 ? inStr.Substring(0, iTmpPos) : string.Empty;
                after_str = (inStr.Length - (iPos + 2)) > 0 ? inStr.Substring(iPos + 2) : string.Empty;
                inStr = before_str + info.Zone + after_str;
            }

            iPos = inStr.IndexOf("%S");
            if (iPos >= 0) {
                int iTmpPos = iPos;
                before_str = iTmpPos > 0 ? inStr.Substring(0, iTmpPos) : string.Empty;
                after_str = (inStr.Length - (iPos + 2)) > 0 ? inStr.Substring(iPos + 2) : string.Empty;
                inStr = before_str + info.Sequence + after_str;
            }

            return inStr;
        }

        private void rptLandscapeMapOnly_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            // single page update
            this.xrtblOneHydReport.LocationF = new System.Drawing.PointF(this.xrtblOneHydReport.LocationF.X, this.xrtblOneHydHeader.HeightF + _footerMarginV + _tableMarginV);
            this.xrtblOneHydReport.HeightF = this.PageHeight - this.Margins.Top - this.Margins.Bottom - (_tableMarginV * 2) - this.xrtblOneHydHeader.HeightF - this.xrtblOneHydFooter.HeightF - (_footerMarginV * 2) - _additionalTableMargin;
            this.xrtblOneHydFooter.LocationF = new System.Drawing.PointF(this.xrtblOneHydFooter.LocationF.X, this.PageHeight - this.xrtblOneHydFooter.HeightF * 3 - this.Margins.Bottom - _footerMarginV);

            // two page update
            this.xrtblTwoHydReport.LocationF = new System.Drawing.PointF(this.xrtblTwoHydReport.LocationF.X, this.xrtblTwoHydHeader.HeightF + _footerMarginV + _tableMarginV);
            this.xrtblTwoHydReport.HeightF = this.PageHeight - this.Margins.Top - this.Margins.Bottom - (_tableMarginV * 2) - this.xrtblOneHydHeader.HeightF - this.xrtblOneHydFooter.HeightF - (_footerMarginV * 2) - _additionalTableMargin;
            this.xrtblTwoHydFooter.LocationF = new System.Drawing.PointF(this.xrtblTwoHydFooter.LocationF.X, this.PageHeight - this.xrtblOneHydFooter.HeightF * 3 - this.Margins.Bottom - _footerMarginV);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.DetailReport = new DevExpress.XtraReports.UI.DetailReportBand();
            this.Detail1 = new DevExpress.XtraReports.UI.DetailBand();
            this.xrtblOneHydReport = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrcTwoHydMap = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrpicOneHydMap = new DevExpress.XtraReports.UI.XRPictureBox();
            this.xrtblOneHydHeader = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow49 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrcOneHydLHeader = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrcOneHydCHeader = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrcOneHydRHeader = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrtblOneHydFooter = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow50 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrcOneHydLFooter = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrcOneHydCFooter = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrcOneHydRFooter = new DevExpress.XtraReports.UI.XRTableCell();
            this.DetailReport1 = new DevExpress.XtraReports.UI.DetailReportBand();
            this.Detail2 = new DevExpress.XtraReports.UI.DetailBand();
            this.xrtblTwoHydHeader = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow47 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrcTwoHydLHeader = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrcTwoHydCHeader = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrcTwoHydRHeader = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrtblTwoHydReport = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrpicTwoHydMap = new DevExpress.XtraReports.UI.XRPictureBox();
            this.xrtblTwoHydFooter = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow48 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrcTwoHydLFooter = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrcTwoHydCFooter = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrcTwoHydRFooter = new DevExpress.XtraReports.UI.XRTableCell();
            this.dsrcUDF = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.xrtblOneHydReport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrtblOneHydHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrtblOneHydFooter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrtblTwoHydHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrtblTwoHydReport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrtblTwoHydFooter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsrcUDF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // TopMargin
            // 
            this.TopMargin.HeightF = 40F;
            this.TopMargin.Name = "TopMargin";
            // 
            // BottomMargin
            // 
            this.BottomMargin.HeightF = 40F;
            this.BottomMargin.Name = "BottomMargin";
            // 
            // Detail
            // 
            this.Detail.Name = "Detail";
            // 
            // DetailReport
            // 
            this.DetailReport.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail1});
            this.DetailReport.DataMember = "OneHydrantInfo";
            this.DetailReport.DataSource = this.dsrcUDF;
            this.DetailReport.Level = 0;
            this.DetailReport.Name = "DetailReport";
            this.DetailReport.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.DetailReport_BeforePrint);
            // 
            // Detail1
            // 
            this.Detail1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrtblOneHydReport,
            this.xrtblOneHydHeader,
            this.xrtblOneHydFooter});
            this.Detail1.HeightF = 894.1666F;
            this.Detail1.Name = "Detail1";
            // 
            // xrtblOneHydReport
            // 
            this.xrtblOneHydReport.AnchorHorizontal = ((DevExpress.XtraReports.UI.HorizontalAnchorStyles)((DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left | DevExpress.XtraReports.UI.HorizontalAnchorStyles.Right)));
            this.xrtblOneHydReport.BorderColor = System.Drawing.Color.Tomato;
            this.xrtblOneHydReport.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrtblOneHydReport.LocationFloat = new DevExpress.Utils.PointFloat(25.6251F, 47.91667F);
            this.xrtblOneHydReport.Name = "xrtblOneHydReport";
            this.xrtblOneHydReport.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.xrtblOneHydReport.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow3});
            this.xrtblOneHydReport.SizeF = new System.Drawing.SizeF(973.9583F, 785.8332F);
            this.xrtblOneHydReport.StylePriority.UseBorderColor = false;
            this.xrtblOneHydReport.StylePriority.UseBorders = false;
            // 
            // xrTableRow3
            // 
            this.xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrcTwoHydMap});
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.Weight = 1D;
            // 
            // xrcTwoHydMap
            // 
            this.xrcTwoHydMap.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrpicOneHydMap});
            this.xrcTwoHydMap.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrcTwoHydMap.Multiline = true;
            this.xrcTwoHydMap.Name = "xrcTwoHydMap";
            this.xrcTwoHydMap.StylePriority.UseFont = false;
            this.xrcTwoHydMap.StylePriority.UseTextAlignment = false;
            this.xrcTwoHydMap.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrcTwoHydMap.Weight = 3D;
            // 
            // xrpicOneHydMap
            // 
            this.xrpicOneHydMap.AnchorHorizontal = ((DevExpress.XtraReports.UI.HorizontalAnchorStyles)((DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left | DevExpress.XtraReports.UI.HorizontalAnchorStyles.Right)));
            this.xrpicOneHydMap.AnchorVertical = ((DevExpress.XtraReports.UI.VerticalAnchorStyles)((DevExpress.XtraReports.UI.VerticalAnchorStyles.Top | DevExpress.XtraReports.UI.VerticalAnchorStyles.Bottom)));
            this.xrpicOneHydMap.BorderColor = System.Drawing.Color.Gold;
            this.xrpicOneHydMap.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrpicOneHydMap.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "ImageUrl", "[SequenceMapPath]")});
            this.xrpicOneHydMap.LocationFloat = new DevExpress.Utils.PointFloat(10.0001F, 10.00001F);
            this.xrpicOneHydMap.Name = "xrpicOneHydMap";
            this.xrpicOneHydMap.SizeF = new System.Drawing.SizeF(953.9582F, 765.8329F);
            this.xrpicOneHydMap.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            this.xrpicOneHydMap.StylePriority.UseBorderColor = false;
            this.xrpicOneHydMap.StylePriority.UseBorders = false;
            // 
            // xrtblOneHydHeader
            // 
            this.xrtblOneHydHeader.AnchorHorizontal = ((DevExpress.XtraReports.UI.HorizontalAnchorStyles)((DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left | DevExpress.XtraReports.UI.HorizontalAnchorStyles.Right)));
            this.xrtblOneHydHeader.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Top;
            this.xrtblOneHydHeader.LocationFloat = new DevExpress.Utils.PointFloat(25.6251F, 10.00001F);
            this.xrtblOneHydHeader.Name = "xrtblOneHydHeader";
            this.xrtblOneHydHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.xrtblOneHydHeader.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow49});
            this.xrtblOneHydHeader.SizeF = new System.Drawing.SizeF(973.9583F, 25F);
            // 
            // xrTableRow49
            // 
            this.xrTableRow49.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrcOneHydLHeader,
            this.xrcOneHydCHeader,
            this.xrcOneHydRHeader});
            this.xrTableRow49.Name = "xrTableRow49";
            this.xrTableRow49.Weight = 1D;
            // 
            // xrcOneHydLHeader
            // 
            this.xrcOneHydLHeader.Multiline = true;
            this.xrcOneHydLHeader.Name = "xrcOneHydLHeader";
            this.xrcOneHydLHeader.StylePriority.UseTextAlignment = false;
            this.xrcOneHydLHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrcOneHydLHeader.Weight = 1D;
            // 
            // xrcOneHydCHeader
            // 
            this.xrcOneHydCHeader.Multiline = true;
            this.xrcOneHydCHeader.Name = "xrcOneHydCHeader";
            this.xrcOneHydCHeader.StylePriority.UseTextAlignment = false;
            this.xrcOneHydCHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrcOneHydCHeader.Weight = 1D;
            // 
            // xrcOneHydRHeader
            // 
            this.xrcOneHydRHeader.Multiline = true;
            this.xrcOneHydRHeader.Name = "xrcOneHydRHeader";
            this.xrcOneHydRHeader.StylePriority.UseTextAlignment = false;
            this.xrcOneHydRHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrcOneHydRHeader.Weight = 1D;
            // 
            // xrtblOneHydFooter
            // 
            this.xrtblOneHydFooter.AnchorHorizontal = ((DevExpress.XtraReports.UI.HorizontalAnchorStyles)((DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left | DevExpress.XtraReports.UI.HorizontalAnchorStyles.Right)));
            this.xrtblOneHydFooter.LocationFloat = new DevExpress.Utils.PointFloat(25.6251F, 845.2083F);
            this.xrtblOneHydFooter.Name = "xrtblOneHydFooter";
            this.xrtblOneHydFooter.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.xrtblOneHydFooter.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow50});
            this.xrtblOneHydFooter.SizeF = new System.Drawing.SizeF(973.9583F, 25F);
            // 
            // xrTableRow50
            // 
            this.xrTableRow50.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrcOneHydLFooter,
            this.xrcOneHydCFooter,
            this.xrcOneHydRFooter});
            this.xrTableRow50.Name = "xrTableRow50";
            this.xrTableRow50.Weight = 1D;
            // 
            // xrcOneHydLFooter
            // 
            this.xrcOneHydLFooter.CanGrow = false;
            this.xrcOneHydLFooter.Multiline = true;
            this.xrcOneHydLFooter.Name = "xrcOneHydLFooter";
            this.xrcOneHydLFooter.StylePriority.UseTextAlignment = false;
            this.xrcOneHydLFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrcOneHydLFooter.Weight = 1D;
            // 
            // xrcOneHydCFooter
            // 
            this.xrcOneHydCFooter.CanGrow = false;
            this.xrcOneHydCFooter.Multiline = true;
            this.xrcOneHydCFooter.Name = "xrcOneHydCFooter";
            this.xrcOneHydCFooter.StylePriority.UseTextAlignment = false;
            this.xrcOneHydCFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrcOneHydCFooter.Weight = 1D;
            // 
            // xrcOneHydRFooter
            // 
            this.xrcOneHydRFooter.CanGrow = false;
            this.xrcOneHydRFooter.Multiline = true;
            this.xrcOneHydRFooter.Name = "xrcOneHydRFooter";
            this.xrcOneHydRFooter.StylePriority.UseTextAlignment = false;
            this.xrcOneHydRFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrcOneHydRFooter.Weight = 1D;
            // 
            // DetailReport1
            // 
            this.DetailReport1.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail2});
            this.DetailReport1.DataMember = "TwoHydrantInfo";
            this.DetailReport1.DataSource = this.dsrcUDF;
            this.DetailReport1.Level = 1;
            this.DetailReport1.Name = "DetailReport1";
            // 
            // Detail2
            // 
            this.Detail2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrtblTwoHydHeader,
            this.xrtblTwoHydReport,
            this.xrtblTwoHydFooter});
            this.Detail2.HeightF = 885.8396F;
            this.Detail2.Name = "Detail2";
            // 
            // xrtblTwoHydHeader
            // 
            this.xrtblTwoHydHeader.AnchorHorizontal = ((DevExpress.XtraReports.UI.HorizontalAnchorStyles)((DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left | DevExpress.XtraReports.UI.HorizontalAnchorStyles.Right)));
            this.xrtblTwoHydHeader.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Top;
            this.xrtblTwoHydHeader.LocationFloat = new DevExpress.Utils.PointFloat(25.6251F, 13F);
            this.xrtblTwoHydHeader.Name = "xrtblTwoHydHeader";
            this.xrtblTwoHydHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.xrtblTwoHydHeader.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow47});
            this.xrtblTwoHydHeader.SizeF = new System.Drawing.SizeF(973.9583F, 25F);
            // 
            // xrTableRow47
            // 
            this.xrTableRow47.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrcTwoHydLHeader,
            this.xrcTwoHydCHeader,
            this.xrcTwoHydRHeader});
            this.xrTableRow47.Name = "xrTableRow47";
            this.xrTableRow47.Weight = 1D;
            // 
            // xrcTwoHydLHeader
            // 
            this.xrcTwoHydLHeader.Multiline = true;
            this.xrcTwoHydLHeader.Name = "xrcTwoHydLHeader";
            this.xrcTwoHydLHeader.StylePriority.UseTextAlignment = false;
            this.xrcTwoHydLHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrcTwoHydLHeader.Weight = 1D;
            // 
            // xrcTwoHydCHeader
            // 
            this.xrcTwoHydCHeader.Multiline = true;
            this.xrcTwoHydCHeader.Name = "xrcTwoHydCHeader";
            this.xrcTwoHydCHeader.StylePriority.UseTextAlignment = false;
            this.xrcTwoHydCHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrcTwoHydCHeader.Weight = 1D;
            // 
            // xrcTwoHydRHeader
            // 
            this.xrcTwoHydRHeader.Multiline = true;
            this.xrcTwoHydRHeader.Name = "xrcTwoHydRHeader";
            this.xrcTwoHydRHeader.StylePriority.UseTextAlignment = false;
            this.xrcTwoHydRHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrcTwoHydRHeader.Weight = 1D;
            // 
            // xrtblTwoHydReport
            // 
            this.xrtblTwoHydReport.AnchorHorizontal = ((DevExpress.XtraReports.UI.HorizontalAnchorStyles)((DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left | DevExpress.XtraReports.UI.HorizontalAnchorStyles.Right)));
            this.xrtblTwoHydReport.LocationFloat = new DevExpress.Utils.PointFloat(25.6251F, 49.87499F);
            this.xrtblTwoHydReport.Name = "xrtblTwoHydReport";
            this.xrtblTwoHydReport.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.xrtblTwoHydReport.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow1});
            this.xrtblTwoHydReport.SizeF = new System.Drawing.SizeF(973.9583F, 786.8749F);
            // 
            // xrTableRow1
            // 
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell1});
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Weight = 1D;
            // 
            // xrTableCell1
            // 
            this.xrTableCell1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrpicTwoHydMap});
            this.xrTableCell1.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell1.Multiline = true;
            this.xrTableCell1.Name = "xrTableCell1";
            this.xrTableCell1.StylePriority.UseFont = false;
            this.xrTableCell1.StylePriority.UseTextAlignment = false;
            this.xrTableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell1.Weight = 3D;
            // 
            // xrpicTwoHydMap
            // 
            this.xrpicTwoHydMap.AnchorHorizontal = ((DevExpress.XtraReports.UI.HorizontalAnchorStyles)((DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left | DevExpress.XtraReports.UI.HorizontalAnchorStyles.Right)));
            this.xrpicTwoHydMap.AnchorVertical = ((DevExpress.XtraReports.UI.VerticalAnchorStyles)((DevExpress.XtraReports.UI.VerticalAnchorStyles.Top | DevExpress.XtraReports.UI.VerticalAnchorStyles.Bottom)));
            this.xrpicTwoHydMap.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "ImageUrl", "[SequenceMapPath]")});
            this.xrpicTwoHydMap.LocationFloat = new DevExpress.Utils.PointFloat(10.0001F, 10.00001F);
            this.xrpicTwoHydMap.Name = "xrpicTwoHydMap";
            this.xrpicTwoHydMap.SizeF = new System.Drawing.SizeF(953.9582F, 766.8746F);
            this.xrpicTwoHydMap.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            // 
            // xrtblTwoHydFooter
            // 
            this.xrtblTwoHydFooter.AnchorHorizontal = ((DevExpress.XtraReports.UI.HorizontalAnchorStyles)((DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left | DevExpress.XtraReports.UI.HorizontalAnchorStyles.Right)));
            this.xrtblTwoHydFooter.LocationFloat = new DevExpress.Utils.PointFloat(25.6251F, 846.8396F);
            this.xrtblTwoHydFooter.Name = "xrtblTwoHydFooter";
            this.xrtblTwoHydFooter.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.xrtblTwoHydFooter.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow48});
            this.xrtblTwoHydFooter.SizeF = new System.Drawing.SizeF(973.9583F, 25F);
            // 
            // xrTableRow48
            // 
            this.xrTableRow48.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrcTwoHydLFooter,
            this.xrcTwoHydCFooter,
            this.xrcTwoHydRFooter});
            this.xrTableRow48.Name = "xrTableRow48";
            this.xrTableRow48.Weight = 1D;
            // 
            // xrcTwoHydLFooter
            // 
            this.xrcTwoHydLFooter.Multiline = true;
            this.xrcTwoHydLFooter.Name = "xrcTwoHydLFooter";
            this.xrcTwoHydLFooter.StylePriority.UseTextAlignment = false;
            this.xrcTwoHydLFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrcTwoHydLFooter.Weight = 1D;
            // 
            // xrcTwoHydCFooter
            // 
            this.xrcTwoHydCFooter.Multiline = true;
            this.xrcTwoHydCFooter.Name = "xrcTwoHydCFooter";
            this.xrcTwoHydCFooter.StylePriority.UseTextAlignment = false;
            this.xrcTwoHydCFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrcTwoHydCFooter.Weight = 1D;
            // 
            // xrcTwoHydRFooter
            // 
            this.xrcTwoHydRFooter.Multiline = true;
            this.xrcTwoHydRFooter.Name = "xrcTwoHydRFooter";
            this.xrcTwoHydRFooter.StylePriority.UseTextAlignment = false;
            this.xrcTwoHydRFooter.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrcTwoHydRFooter.Weight = 1D;
            // 
            // dsrcUDF
            // 
            this.dsrcUDF.DataSource = typeof(NorvaTix.HaUDFPublisher.UDFWrapper);
            this.dsrcUDF.Name = "dsrcUDF";
            // 
            // rptLandscapeMapOnly
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.TopMargin,
            this.BottomMargin,
            this.Detail,
            this.DetailReport,
            this.DetailReport1});
            this.ComponentStorage.AddRange(new System.ComponentModel.IComponent[] {
            this.dsrcUDF});
            this.DataSource = this.dsrcUDF;
            this.Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
            this.Landscape = true;
            this.Margins = new DevExpress.Drawing.DXMargins(40, 40, 40, 40);
            this.PageHeight = 850;
            this.PageWidth = 1100;
            this.Version = "18.2";
            this.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.rptLandscapeMapOnly_BeforePrint);
            ((System.ComponentModel.ISupportInitialize)(this.xrtblOneHydReport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrtblOneHydHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrtblOneHydFooter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrtblTwoHydHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrtblTwoHydReport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrtblTwoHydFooter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsrcUDF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
    }
}
