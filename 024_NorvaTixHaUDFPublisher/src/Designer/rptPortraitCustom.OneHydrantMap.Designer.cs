#region

using System.ComponentModel;
using System.Drawing;
#endregion
namespace NorvaTix.HaUDFPublisher.Designer {
    public partial class rptPortraitCustom : DevExpress.XtraReports.UI.XtraReport {
        private void InitializeComponentPart3()
        {
            this.xrTableCell13.Name = "xrTableCell13";
            this.xrTableCell13.StylePriority.UseFont = false;
            this.xrTableCell13.StylePriority.UseTextAlignment = false;
            this.xrTableCell13.Text = "Date of Flush";
            this.xrTableCell13.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell13.Weight = 1D;
            // 
            // xrTableCell14
            // 
            this.xrTableCell14.CanGrow = false;
            this.xrTableCell14.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[DateFlush]")});
            this.xrTableCell14.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell14.Multiline = true;
            this.xrTableCell14.Name = "xrTableCell14";
            this.xrTableCell14.StylePriority.UseFont = false;
            this.xrTableCell14.StylePriority.UseTextAlignment = false;
            this.xrTableCell14.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell14.Weight = 1D;
            // 
            // xrTableCell15
            // 
            this.xrTableCell15.CanGrow = false;
            this.xrTableCell15.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell15.Multiline = true;
            this.xrTableCell15.Name = "xrTableCell15";
            this.xrTableCell15.StylePriority.UseFont = false;
            this.xrTableCell15.StylePriority.UseTextAlignment = false;
            this.xrTableCell15.Text = "Start Time";
            this.xrTableCell15.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell15.Weight = 1D;
            // 
            // xrTableCell16
            // 
            this.xrTableCell16.CanGrow = false;
            this.xrTableCell16.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[StartTime]")});
            this.xrTableCell16.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell16.Multiline = true;
            this.xrTableCell16.Name = "xrTableCell16";
            this.xrTableCell16.StylePriority.UseFont = false;
            this.xrTableCell16.StylePriority.UseTextAlignment = false;
            this.xrTableCell16.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell16.Weight = 1D;
            // 
            // xrTableRow3
            // 
            this.xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell5,
            this.xrTableCell6,
            this.xrTableCell7,
            this.xrTableCell8});
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.Weight = 1D;
            // 
            // xrTableCell5
            // 
            this.xrTableCell5.CanGrow = false;
            this.xrTableCell5.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell5.Multiline = true;
            this.xrTableCell5.Name = "xrTableCell5";
            this.xrTableCell5.StylePriority.UseFont = false;
            this.xrTableCell5.StylePriority.UseTextAlignment = false;
            this.xrTableCell5.Text = "Duration";
            this.xrTableCell5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell5.Weight = 1D;
            // 
            // xrTableCell6
            // 
            this.xrTableCell6.CanGrow = false;
            this.xrTableCell6.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Duration]")});
            this.xrTableCell6.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell6.Multiline = true;
            this.xrTableCell6.Name = "xrTableCell6";
            this.xrTableCell6.StylePriority.UseFont = false;
            this.xrTableCell6.StylePriority.UseTextAlignment = false;
            this.xrTableCell6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell6.Weight = 1D;
            // 
            // xrTableCell7
            // 
            this.xrTableCell7.CanGrow = false;
            this.xrTableCell7.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell7.Multiline = true;
            this.xrTableCell7.Name = "xrTableCell7";
            this.xrTableCell7.StylePriority.UseFont = false;
            this.xrTableCell7.StylePriority.UseTextAlignment = false;
            this.xrTableCell7.Text = "Open Hydrant";
            this.xrTableCell7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell7.Weight = 1D;
            // 
            // xrTableCell8
            // 
            this.xrTableCell8.CanGrow = false;
            this.xrTableCell8.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HydrantToOpen]")});
            this.xrTableCell8.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell8.Multiline = true;
            this.xrTableCell8.Name = "xrTableCell8";
            this.xrTableCell8.StylePriority.UseFont = false;
            this.xrTableCell8.StylePriority.UseTextAlignment = false;
            this.xrTableCell8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell8.Weight = 1D;
            // 
            // xrtblOneSeqMap
            // 
            this.xrtblOneSeqMap.AnchorHorizontal = ((DevExpress.XtraReports.UI.HorizontalAnchorStyles)((DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left | DevExpress.XtraReports.UI.HorizontalAnchorStyles.Right)));
            this.xrtblOneSeqMap.AnchorVertical = ((DevExpress.XtraReports.UI.VerticalAnchorStyles)((DevExpress.XtraReports.UI.VerticalAnchorStyles.Top | DevExpress.XtraReports.UI.VerticalAnchorStyles.Bottom)));
            this.xrtblOneSeqMap.LocationFloat = new DevExpress.Utils.PointFloat(21.45844F, 30.20833F);
            this.xrtblOneSeqMap.Name = "xrtblOneSeqMap";
            this.xrtblOneSeqMap.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.xrtblOneSeqMap.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow1});
            this.xrtblOneSeqMap.SizeF = new System.Drawing.SizeF(725F, 356.2501F);
            // 
            // xrTableRow1
            // 
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrcMap});
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Weight = 1D;
            // 
            // xrcMap
            // 
            this.xrcMap.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrcMap.CanGrow = false;
            this.xrcMap.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrpicOneMap});
            this.xrcMap.Multiline = true;
            this.xrcMap.Name = "xrcMap";
            this.xrcMap.StylePriority.UseBorders = false;
            this.xrcMap.Weight = 1D;
            // 
            // xrpicOneMap
            // 
            this.xrpicOneMap.AnchorHorizontal = ((DevExpress.XtraReports.UI.HorizontalAnchorStyles)((DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left | DevExpress.XtraReports.UI.HorizontalAnchorStyles.Right)));
            this.xrpicOneMap.AnchorVertical = ((DevExpress.XtraReports.UI.VerticalAnchorStyles)((DevExpress.XtraReports.UI.VerticalAnchorStyles.Top | DevExpress.XtraReports.UI.VerticalAnchorStyles.Bottom)));
            this.xrpicOneMap.BorderColor = System.Drawing.Color.Maroon;
            this.xrpicOneMap.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrpicOneMap.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "ImageUrl", "[SequenceMapPath]")});
            this.xrpicOneMap.LocationFloat = new DevExpress.Utils.PointFloat(10.0001F, 4.000004F);
            this.xrpicOneMap.Name = "xrpicOneMap";
            this.xrpicOneMap.SizeF = new System.Drawing.SizeF(702.9999F, 346.2501F);
            this.xrpicOneMap.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            this.xrpicOneMap.StylePriority.UseBorderColor = false;
            this.xrpicOneMap.StylePriority.UseBorders = false;
            // 
            // dsrcUDF
            // 
            this.dsrcUDF.DataSource = typeof(NorvaTix.HaUDFPublisher.UDFWrapper);
            this.dsrcUDF.Name = "dsrcUDF";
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
            this.xrtblTwoWaterQuality,
            this.xrtblTwoLogo,
            this.xrtblTwoVlsPipe,
            this.xrtblTwoNotes,
            this.xrTable7,
            this.xrTable6,
            this.xrtblTwoBasic,
            this.xrTable4});
            this.Detail2.HeightF = 1040.458F;
            this.Detail2.Name = "Detail2";
            // 
            // xrtblTwoWaterQuality
            // 
            this.xrtblTwoWaterQuality.AnchorHorizontal = ((DevExpress.XtraReports.UI.HorizontalAnchorStyles)((DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left | DevExpress.XtraReports.UI.HorizontalAnchorStyles.Right)));
            this.xrtblTwoWaterQuality.AnchorVertical = ((DevExpress.XtraReports.UI.VerticalAnchorStyles)((DevExpress.XtraReports.UI.VerticalAnchorStyles.Top | DevExpress.XtraReports.UI.VerticalAnchorStyles.Bottom)));
            this.xrtblTwoWaterQuality.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrtblTwoWaterQuality.LocationFloat = new DevExpress.Utils.PointFloat(380.4584F, 660.4583F);
            this.xrtblTwoWaterQuality.Name = "xrtblTwoWaterQuality";
            this.xrtblTwoWaterQuality.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.xrtblTwoWaterQuality.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow67,
            this.xrTableRow68,
            this.xrTableRow70,
            this.xrTableRow69,
            this.xrTableRow71,
            this.xrTableRow72,
            this.xrTableRow73,
            this.xrTableRow74,
            this.xrTableRow75,
            this.xrTableRow76,
            this.xrTableRow77});
            this.xrtblTwoWaterQuality.SizeF = new System.Drawing.SizeF(365F, 322.8838F);
            this.xrtblTwoWaterQuality.StylePriority.UseFont = false;
            this.xrtblTwoWaterQuality.StylePriority.UseTextAlignment = false;
            this.xrtblTwoWaterQuality.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableRow67
            // 
            this.xrTableRow67.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell169,
            this.xrTableCell103,
            this.xrTableCell104});
            this.xrTableRow67.Name = "xrTableRow67";
            this.xrTableRow67.Weight = 0.92912666530525087D;
            // 
            // xrTableCell169
            // 
            this.xrTableCell169.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell169.CanGrow = false;
            this.xrTableCell169.Multiline = true;
            this.xrTableCell169.Name = "xrTableCell169";
            this.xrTableCell169.StylePriority.UseBorders = false;
            this.xrTableCell169.Weight = 0.6041140419317594D;
            // 
            // xrTableCell103
            // 
            this.xrTableCell103.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell103.CanGrow = false;
            this.xrTableCell103.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell103.Multiline = true;
            this.xrTableCell103.Name = "xrTableCell103";
            this.xrTableCell103.StylePriority.UseBorders = false;
            this.xrTableCell103.StylePriority.UseFont = false;
            this.xrTableCell103.Text = "Hydrant 1";
            this.xrTableCell103.Weight = 1.0860851089065606D;
            // 
            // xrTableCell104
            // 
            this.xrTableCell104.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell104.CanGrow = false;
            this.xrTableCell104.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell104.Multiline = true;
            this.xrTableCell104.Name = "xrTableCell104";
            this.xrTableCell104.StylePriority.UseBorders = false;
            this.xrTableCell104.StylePriority.UseFont = false;
            this.xrTableCell104.Text = "Hydrant 2";
            this.xrTableCell104.Weight = 1.3098008491616798D;
            // 
            // xrTableRow68
            // 
            this.xrTableRow68.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell107,
            this.xrTableCell108,
            this.xrTableCell109,
            this.xrTableCell113,
            this.xrTableCell114});
            this.xrTableRow68.Name = "xrTableRow68";
            this.xrTableRow68.Weight = 0.90365720132788151D;
            // 
            // xrTableCell107
            // 
            this.xrTableCell107.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell107.CanGrow = false;
            this.xrTableCell107.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell107.Multiline = true;
            this.xrTableCell107.Name = "xrTableCell107";
            this.xrTableCell107.RowSpan = 2;
            this.xrTableCell107.StylePriority.UseBorders = false;
            this.xrTableCell107.StylePriority.UseFont = false;
            this.xrTableCell107.Text = "Water Quality";
            this.xrTableCell107.Weight = 0.6041140419317594D;
            // 
            // xrTableCell108
            // 
            this.xrTableCell108.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell108.CanGrow = false;
            this.xrTableCell108.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell108.Multiline = true;
            this.xrTableCell108.Name = "xrTableCell108";
            this.xrTableCell108.RowSpan = 2;
            this.xrTableCell108.StylePriority.UseBorders = false;
            this.xrTableCell108.StylePriority.UseFont = false;
            this.xrTableCell108.Text = "Initial Value";
            this.xrTableCell108.Weight = 0.5430425544532803D;
            // 
            // xrTableCell109
            // 
            this.xrTableCell109.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell109.CanGrow = false;
            this.xrTableCell109.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell109.Multiline = true;
            this.xrTableCell109.Name = "xrTableCell109";
            this.xrTableCell109.RowSpan = 2;
            this.xrTableCell109.StylePriority.UseBorders = false;
            this.xrTableCell109.StylePriority.UseFont = false;
            this.xrTableCell109.Text = "Final Value";
            this.xrTableCell109.Weight = 0.5430425544532803D;
            // 
            // xrTableCell113
            // 
            this.xrTableCell113.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell113.CanGrow = false;
            this.xrTableCell113.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell113.Multiline = true;
            this.xrTableCell113.Name = "xrTableCell113";
            this.xrTableCell113.RowSpan = 2;
            this.xrTableCell113.StylePriority.UseBorders = false;
            this.xrTableCell113.StylePriority.UseFont = false;
            this.xrTableCell113.Text = "Initial Value";
            this.xrTableCell113.Weight = 0.65490042458084D;
            // 
            // xrTableCell114
            // 
            this.xrTableCell114.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell114.CanGrow = false;
            this.xrTableCell114.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell114.Multiline = true;
            this.xrTableCell114.Name = "xrTableCell114";
            this.xrTableCell114.RowSpan = 2;
            this.xrTableCell114.StylePriority.UseBorders = false;
            this.xrTableCell114.StylePriority.UseFont = false;
            this.xrTableCell114.Text = "Final Value";
            this.xrTableCell114.Weight = 0.65490042458084D;
            // 
            // xrTableRow70
            // 
            this.xrTableRow70.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell115,
            this.xrTableCell118,
            this.xrTableCell119,
            this.xrTableCell125,
            this.xrTableCell126});
            this.xrTableRow70.Name = "xrTableRow70";
            this.xrTableRow70.Weight = 0.916395335879774D;
            // 
            // xrTableCell115
            // 
            this.xrTableCell115.CanGrow = false;
            this.xrTableCell115.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell115.Multiline = true;
            this.xrTableCell115.Name = "xrTableCell115";
            this.xrTableCell115.StylePriority.UseFont = false;
            this.xrTableCell115.Weight = 0.6041140419317594D;
            // 
            // xrTableCell118
            // 
            this.xrTableCell118.CanGrow = false;
            this.xrTableCell118.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell118.Multiline = true;
            this.xrTableCell118.Name = "xrTableCell118";
            this.xrTableCell118.StylePriority.UseFont = false;
            this.xrTableCell118.Weight = 0.5430425544532803D;
            // 
            // xrTableCell119
            // 
            this.xrTableCell119.CanGrow = false;
            this.xrTableCell119.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell119.Multiline = true;
            this.xrTableCell119.Name = "xrTableCell119";
            this.xrTableCell119.StylePriority.UseFont = false;
            this.xrTableCell119.Weight = 0.5430425544532803D;
            // 
            // xrTableCell125
            // 
            this.xrTableCell125.CanGrow = false;
            this.xrTableCell125.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell125.Multiline = true;
            this.xrTableCell125.Name = "xrTableCell125";
            this.xrTableCell125.StylePriority.UseFont = false;
            this.xrTableCell125.Weight = 0.65490042458084D;
            // 
            // xrTableCell126
            // 
            this.xrTableCell126.CanGrow = false;
            this.xrTableCell126.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell126.Multiline = true;
            this.xrTableCell126.Name = "xrTableCell126";
            this.xrTableCell126.StylePriority.UseFont = false;
            this.xrTableCell126.Weight = 0.65490042458084D;
            // 
            // xrTableRow69
            // 
            this.xrTableRow69.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell127,
            this.xrTableCell128,
            this.xrTableCell129,
            this.xrTableCell135,
            this.xrTableCell136});
            this.xrTableRow69.Name = "xrTableRow69";
            this.xrTableRow69.Weight = 0.929126665304715D;
            // 
            // xrTableCell127
            // 
            this.xrTableCell127.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell127.CanGrow = false;
            this.xrTableCell127.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell127.Multiline = true;
            this.xrTableCell127.Name = "xrTableCell127";
            this.xrTableCell127.StylePriority.UseBorders = false;
            this.xrTableCell127.StylePriority.UseFont = false;
            this.xrTableCell127.Text = "Turbidity";
            this.xrTableCell127.Weight = 0.6041140419317594D;
            // 
            // xrTableCell128
            // 
            this.xrTableCell128.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell128.CanGrow = false;
            this.xrTableCell128.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell128.Multiline = true;
            this.xrTableCell128.Name = "xrTableCell128";
            this.xrTableCell128.StylePriority.UseBorders = false;
            this.xrTableCell128.StylePriority.UseFont = false;
            this.xrTableCell128.Weight = 0.5430425544532803D;
            // 
            // xrTableCell129
            // 
            this.xrTableCell129.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell129.CanGrow = false;
            this.xrTableCell129.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell129.Multiline = true;
            this.xrTableCell129.Name = "xrTableCell129";
            this.xrTableCell129.StylePriority.UseBorders = false;
            this.xrTableCell129.StylePriority.UseFont = false;
            this.xrTableCell129.Weight = 0.5430425544532803D;
            // 
            // xrTableCell135
            // 
            this.xrTableCell135.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell135.CanGrow = false;
            this.xrTableCell135.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell135.Multiline = true;
            this.xrTableCell135.Name = "xrTableCell135";
            this.xrTableCell135.StylePriority.UseBorders = false;
            this.xrTableCell135.StylePriority.UseFont = false;
            this.xrTableCell135.Weight = 0.65490042458084D;
            // 
            // xrTableCell136
            // 
            this.xrTableCell136.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell136.CanGrow = false;
            this.xrTableCell136.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell136.Multiline = true;
            this.xrTableCell136.Name = "xrTableCell136";
            this.xrTableCell136.StylePriority.UseBorders = false;
            this.xrTableCell136.StylePriority.UseFont = false;
            this.xrTableCell136.Weight = 0.65490042458084D;
            // 
            // xrTableRow71
            // 
            this.xrTableRow71.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell137,
            this.xrTableCell198,
            this.xrTableCell199,
            this.xrTableCell200,
            this.xrTableCell138});
            this.xrTableRow71.Name = "xrTableRow71";
            this.xrTableRow71.Weight = 1.4484007657345443D;
            // 
            // xrTableCell137
            // 
            this.xrTableCell137.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell137.CanGrow = false;
            this.xrTableCell137.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell137.Multiline = true;
            this.xrTableCell137.Name = "xrTableCell137";
            this.xrTableCell137.StylePriority.UseBorders = false;
            this.xrTableCell137.StylePriority.UseFont = false;
            this.xrTableCell137.Text = "Disinfectant Res.";
            this.xrTableCell137.Weight = 0.6041140419317594D;
            // 
            // xrTableCell198
            // 
            this.xrTableCell198.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell198.CanGrow = false;
            this.xrTableCell198.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell198.Multiline = true;
            this.xrTableCell198.Name = "xrTableCell198";
            this.xrTableCell198.StylePriority.UseBorders = false;
            this.xrTableCell198.StylePriority.UseFont = false;
            this.xrTableCell198.Weight = 0.5430425544532803D;
            // 
            // xrTableCell199
            // 
            this.xrTableCell199.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell199.CanGrow = false;
            this.xrTableCell199.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell199.Multiline = true;
            this.xrTableCell199.Name = "xrTableCell199";
            this.xrTableCell199.StylePriority.UseBorders = false;
            this.xrTableCell199.StylePriority.UseFont = false;
            this.xrTableCell199.Weight = 0.5430425544532803D;
            // 
            // xrTableCell200
            // 
            this.xrTableCell200.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell200.CanGrow = false;
            this.xrTableCell200.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell200.Multiline = true;
            this.xrTableCell200.Name = "xrTableCell200";
            this.xrTableCell200.StylePriority.UseBorders = false;
            this.xrTableCell200.StylePriority.UseFont = false;
            this.xrTableCell200.Weight = 0.65490042458084D;
            // 
            // xrTableCell138
            // 
            this.xrTableCell138.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell138.CanGrow = false;
            this.xrTableCell138.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell138.Multiline = true;
            this.xrTableCell138.Name = "xrTableCell138";
            this.xrTableCell138.StylePriority.UseBorders = false;
            this.xrTableCell138.StylePriority.UseFont = false;
            this.xrTableCell138.Weight = 0.65490042458084D;
            // 
            // xrTableRow72
            // 
            this.xrTableRow72.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell139,
            this.xrTableCell145,
            this.xrTableCell146,
            this.xrTableCell147,
            this.xrTableCell148});
            this.xrTableRow72.Name = "xrTableRow72";
            this.xrTableRow72.Weight = 0.9291265932147785D;
            // 
            // xrTableCell139
            // 
            this.xrTableCell139.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell139.CanGrow = false;
            this.xrTableCell139.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell139.Multiline = true;
            this.xrTableCell139.Name = "xrTableCell139";
            this.xrTableCell139.StylePriority.UseBorders = false;
            this.xrTableCell139.StylePriority.UseFont = false;
            this.xrTableCell139.Text = "pH";
            this.xrTableCell139.Weight = 0.6041140419317594D;
            // 
            // xrTableCell145
            // 
            this.xrTableCell145.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell145.CanGrow = false;
            this.xrTableCell145.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell145.Multiline = true;
            this.xrTableCell145.Name = "xrTableCell145";
            this.xrTableCell145.StylePriority.UseBorders = false;
            this.xrTableCell145.StylePriority.UseFont = false;
            this.xrTableCell145.Weight = 0.5430425544532803D;
            // 
            // xrTableCell146
            // 
            this.xrTableCell146.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell146.CanGrow = false;
            this.xrTableCell146.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell146.Multiline = true;
            this.xrTableCell146.Name = "xrTableCell146";
            this.xrTableCell146.StylePriority.UseBorders = false;
            this.xrTableCell146.StylePriority.UseFont = false;
            this.xrTableCell146.Weight = 0.5430425544532803D;
            // 
            // xrTableCell147
            // 
            this.xrTableCell147.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell147.CanGrow = false;
            this.xrTableCell147.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell147.Multiline = true;
            this.xrTableCell147.Name = "xrTableCell147";
            this.xrTableCell147.StylePriority.UseBorders = false;
            this.xrTableCell147.StylePriority.UseFont = false;
            this.xrTableCell147.Weight = 0.65490042458084D;
            // 
            // xrTableCell148
            // 
            this.xrTableCell148.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell148.CanGrow = false;
            this.xrTableCell148.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell148.Multiline = true;
            this.xrTableCell148.Name = "xrTableCell148";
            this.xrTableCell148.StylePriority.UseBorders = false;
            this.xrTableCell148.StylePriority.UseFont = false;
            this.xrTableCell148.Weight = 0.65490042458084D;
            // 
            // xrTableRow73
            // 
            this.xrTableRow73.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell149,
            this.xrTableCell155,
            this.xrTableCell156,
            this.xrTableCell157,
            this.xrTableCell158});
            this.xrTableRow73.Name = "xrTableRow73";
            this.xrTableRow73.Weight = 0.9291265932147784D;
            // 
            // xrTableCell149
            // 
            this.xrTableCell149.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell149.CanGrow = false;
            this.xrTableCell149.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell149.Multiline = true;
            this.xrTableCell149.Name = "xrTableCell149";
            this.xrTableCell149.StylePriority.UseBorders = false;
            this.xrTableCell149.StylePriority.UseFont = false;
            this.xrTableCell149.Text = "Iron";
            this.xrTableCell149.Weight = 0.6041140419317594D;
            // 
            // xrTableCell155
            // 
            this.xrTableCell155.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell155.CanGrow = false;
            this.xrTableCell155.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell155.Multiline = true;
            this.xrTableCell155.Name = "xrTableCell155";
            this.xrTableCell155.StylePriority.UseBorders = false;
            this.xrTableCell155.StylePriority.UseFont = false;
            this.xrTableCell155.Weight = 0.5430425544532803D;
            // 
            // xrTableCell156
            // 
            this.xrTableCell156.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell156.CanGrow = false;
            this.xrTableCell156.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell156.Multiline = true;
            this.xrTableCell156.Name = "xrTableCell156";
            this.xrTableCell156.StylePriority.UseBorders = false;
            this.xrTableCell156.StylePriority.UseFont = false;
            this.xrTableCell156.Weight = 0.5430425544532803D;
            // 
            // xrTableCell157
            // 
            this.xrTableCell157.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell157.CanGrow = false;
            this.xrTableCell157.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell157.Multiline = true;
            this.xrTableCell157.Name = "xrTableCell157";
            this.xrTableCell157.StylePriority.UseBorders = false;
            this.xrTableCell157.StylePriority.UseFont = false;
            this.xrTableCell157.Weight = 0.65490042458084D;
            // 
            // xrTableCell158
            // 
            this.xrTableCell158.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell158.CanGrow = false;
            this.xrTableCell158.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell158.Multiline = true;
            this.xrTableCell158.Name = "xrTableCell158";
            this.xrTableCell158.StylePriority.UseBorders = false;
            this.xrTableCell158.StylePriority.UseFont = false;
            this.xrTableCell158.Weight = 0.65490042458084D;
            // 
            // xrTableRow74
            // 
            this.xrTableRow74.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell212,
            this.xrTableCell213,
            this.xrTableCell214,
            this.xrTableCell215,
            this.xrTableCell216});
            this.xrTableRow74.Name = "xrTableRow74";
            this.xrTableRow74.Weight = 0.9291265932147785D;
            // 
            // xrTableCell212
            // 
            this.xrTableCell212.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell212.CanGrow = false;
            this.xrTableCell212.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell212.Multiline = true;
            this.xrTableCell212.Name = "xrTableCell212";
            this.xrTableCell212.StylePriority.UseBorders = false;
            this.xrTableCell212.StylePriority.UseFont = false;
            this.xrTableCell212.Text = "Odor";
            this.xrTableCell212.Weight = 0.6041140419317594D;
            // 
            // xrTableCell213
            // 
            this.xrTableCell213.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell213.CanGrow = false;
            this.xrTableCell213.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell213.Multiline = true;
            this.xrTableCell213.Name = "xrTableCell213";
            this.xrTableCell213.StylePriority.UseBorders = false;
            this.xrTableCell213.StylePriority.UseFont = false;
            this.xrTableCell213.Weight = 0.5430425544532803D;
            // 
            // xrTableCell214
            // 
            this.xrTableCell214.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell214.CanGrow = false;
            this.xrTableCell214.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell214.Multiline = true;
            this.xrTableCell214.Name = "xrTableCell214";
            this.xrTableCell214.StylePriority.UseBorders = false;
            this.xrTableCell214.StylePriority.UseFont = false;
            this.xrTableCell214.Weight = 0.5430425544532803D;
            // 
            // xrTableCell215
            // 
            this.xrTableCell215.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell215.CanGrow = false;
            this.xrTableCell215.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell215.Multiline = true;
            this.xrTableCell215.Name = "xrTableCell215";
            this.xrTableCell215.StylePriority.UseBorders = false;
            this.xrTableCell215.StylePriority.UseFont = false;
            this.xrTableCell215.Weight = 0.65490042458084D;
            // 
            // xrTableCell216
            // 
            this.xrTableCell216.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell216.CanGrow = false;
            this.xrTableCell216.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell216.Multiline = true;
            this.xrTableCell216.Name = "xrTableCell216";
            this.xrTableCell216.StylePriority.UseBorders = false;
            this.xrTableCell216.StylePriority.UseFont = false;
            this.xrTableCell216.Weight = 0.65490042458084D;
            // 
            // xrTableRow75
            // 
            this.xrTableRow75.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell159,
            this.xrTableCell165,
            this.xrTableCell166,
            this.xrTableCell167,
            this.xrTableCell168});
            this.xrTableRow75.Name = "xrTableRow75";
            this.xrTableRow75.Weight = 1.0562214025195413D;
            // 
            // xrTableCell159
            // 
            this.xrTableCell159.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell159.CanGrow = false;
            this.xrTableCell159.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell159.Multiline = true;
            this.xrTableCell159.Name = "xrTableCell159";
            this.xrTableCell159.StylePriority.UseBorders = false;
            this.xrTableCell159.StylePriority.UseFont = false;
            this.xrTableCell159.Text = "HPC";
            this.xrTableCell159.Weight = 0.6041140419317594D;
            // 
            // xrTableCell165
            // 
            this.xrTableCell165.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell165.CanGrow = false;
            this.xrTableCell165.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell165.Multiline = true;
            this.xrTableCell165.Name = "xrTableCell165";
            this.xrTableCell165.StylePriority.UseBorders = false;
            this.xrTableCell165.StylePriority.UseFont = false;
            this.xrTableCell165.Weight = 0.5430425544532803D;
            // 
            // xrTableCell166
            // 
            this.xrTableCell166.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell166.CanGrow = false;
            this.xrTableCell166.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell166.Multiline = true;
            this.xrTableCell166.Name = "xrTableCell166";
            this.xrTableCell166.StylePriority.UseBorders = false;
            this.xrTableCell166.StylePriority.UseFont = false;
            this.xrTableCell166.Weight = 0.5430425544532803D;
            // 
            // xrTableCell167
            // 
            this.xrTableCell167.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell167.CanGrow = false;
            this.xrTableCell167.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell167.Multiline = true;
            this.xrTableCell167.Name = "xrTableCell167";
            this.xrTableCell167.StylePriority.UseBorders = false;
            this.xrTableCell167.StylePriority.UseFont = false;
            this.xrTableCell167.Weight = 0.65490042458084D;
            // 
            // xrTableCell168
            // 
            this.xrTableCell168.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell168.CanGrow = false;
            this.xrTableCell168.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell168.Multiline = true;
            this.xrTableCell168.Name = "xrTableCell168";
            this.xrTableCell168.StylePriority.UseBorders = false;
            this.xrTableCell168.StylePriority.UseFont = false;
            this.xrTableCell168.Weight = 0.65490042458084D;
            // 
            // xrTableRow76
            // 
            this.xrTableRow76.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell222,
            this.xrTableCell223,
            this.xrTableCell224,
            this.xrTableCell225,
            this.xrTableCell226});
            this.xrTableRow76.Name = "xrTableRow76";
            this.xrTableRow76.Weight = 1.5430805616384249D;
            // 
            // xrTableCell222
            // 
            this.xrTableCell222.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell222.CanGrow = false;
            this.xrTableCell222.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell222.Multiline = true;
            this.xrTableCell222.Name = "xrTableCell222";
            this.xrTableCell222.StylePriority.UseBorders = false;
            this.xrTableCell222.StylePriority.UseFont = false;
            this.xrTableCell222.Text = "Color";
            this.xrTableCell222.Weight = 0.6041140419317594D;
            // 
            // xrTableCell223
            // 
            this.xrTableCell223.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell223.CanGrow = false;
            this.xrTableCell223.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell223.Multiline = true;
            this.xrTableCell223.Name = "xrTableCell223";
            this.xrTableCell223.StylePriority.UseBorders = false;
            this.xrTableCell223.StylePriority.UseFont = false;
            this.xrTableCell223.Weight = 0.5430425544532803D;
            // 
            // xrTableCell224
            // 
            this.xrTableCell224.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell224.CanGrow = false;
            this.xrTableCell224.Font = new DevExpress.Drawing.DXFont("Microsoft Sans Serif", 8.25F);
            this.xrTableCell224.Multiline = true;
            this.xrTableCell224.Name = "xrTableCell224";
            this.xrTableCell224.StylePriority.UseBorders = false;
            this.xrTableCell224.StylePriority.UseFont = false;
            this.xrTableCell224.Weight = 0.5430425544532803D;
            // 
            // xrTableCell225
            // 
            this.xrTableCell225.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell225.CanGrow = false;
        }
    }
}
