#region Designer generated code

using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using DevExpress.Drawing;

namespace NorvaTix.HaUDFPublisher.Designer
{
	public partial class rptPortraitCustom
	{
		/// <summary>
		/// Bracketed bindings must match data source field names; CanGrow false keeps row heights
		/// fixed.
		/// </summary>
		private void InitializeComponentPart2()
		{
            this.xrTableCell36.Name = "xrTableCell36";
            this.xrTableCell36.StylePriority.UseFont = false;
            this.xrTableCell36.Text = "Static Pressure";
            this.xrTableCell36.Weight = 1.1312206114039087;
            this.xrTableCell37.CanGrow = false;
            this.xrTableCell37.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[StaticPressure]")});
            this.xrTableCell37.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell37.Multiline = true;
            this.xrTableCell37.Name = "xrTableCell37";
            this.xrTableCell37.StylePriority.UseFont = false;
            this.xrTableCell37.Weight = 0.75630504408211814;
            this.xrTableCell38.CanGrow = false;
            this.xrTableCell38.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell38.Multiline = true;
            this.xrTableCell38.Name = "xrTableCell38";
            this.xrTableCell38.StylePriority.UseFont = false;
            this.xrTableCell38.Weight = 0.80062895856945726;
            this.xrTableRow10.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell48,
            this.xrTableCell49,
            this.xrTableCell50});
            this.xrTableRow10.Name = "xrTableRow10";
            this.xrTableRow10.Weight = 1;
            this.xrTableCell48.CanGrow = false;
            this.xrTableCell48.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell48.Multiline = true;
            this.xrTableCell48.Name = "xrTableCell48";
            this.xrTableCell48.StylePriority.UseFont = false;
            this.xrTableCell48.Text = "Res. Pressure";
            this.xrTableCell48.Weight = 1.1312206114039087;
            this.xrTableCell49.CanGrow = false;
            this.xrTableCell49.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[ResPressure]")});
            this.xrTableCell49.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell49.Multiline = true;
            this.xrTableCell49.Name = "xrTableCell49";
            this.xrTableCell49.StylePriority.UseFont = false;
            this.xrTableCell49.Weight = 0.75630504408211814;
            this.xrTableCell50.CanGrow = false;
            this.xrTableCell50.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell50.Multiline = true;
            this.xrTableCell50.Name = "xrTableCell50";
            this.xrTableCell50.StylePriority.UseFont = false;
            this.xrTableCell50.Weight = 0.80062895856945726;
            this.xrTableRow11.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell54,
            this.xrTableCell55,
            this.xrTableCell19});
            this.xrTableRow11.Name = "xrTableRow11";
            this.xrTableRow11.Weight = 1;
            this.xrTableCell54.CanGrow = false;
            this.xrTableCell54.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell54.Multiline = true;
            this.xrTableCell54.Name = "xrTableCell54";
            this.xrTableCell54.StylePriority.UseFont = false;
            this.xrTableCell54.Text = "Discharge Flow";
            this.xrTableCell54.Weight = 1.1312206114039087;
            this.xrTableCell55.CanGrow = false;
            this.xrTableCell55.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[DischargeFlow]")});
            this.xrTableCell55.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell55.Multiline = true;
            this.xrTableCell55.Name = "xrTableCell55";
            this.xrTableCell55.StylePriority.UseFont = false;
            this.xrTableCell55.Weight = 0.75630504408211814;
            this.xrTableCell19.CanGrow = false;
            this.xrTableCell19.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell19.Multiline = true;
            this.xrTableCell19.Name = "xrTableCell19";
            this.xrTableCell19.StylePriority.UseFont = false;
            this.xrTableCell19.Weight = 0.80062895856945726;
            this.xrTableRow12.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell20,
            this.xrTableCell61,
            this.xrTableCell21});
            this.xrTableRow12.Name = "xrTableRow12";
            this.xrTableRow12.Weight = 1;
            this.xrTableCell20.CanGrow = false;
            this.xrTableCell20.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell20.Multiline = true;
            this.xrTableCell20.Name = "xrTableCell20";
            this.xrTableCell20.StylePriority.UseFont = false;
            this.xrTableCell20.Text = "Available Flow\r\n";
            this.xrTableCell20.Weight = 1.1312206114039087;
            this.xrTableCell61.CanGrow = false;
            this.xrTableCell61.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[AvailableFlow]")});
            this.xrTableCell61.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell61.Multiline = true;
            this.xrTableCell61.Name = "xrTableCell61";
            this.xrTableCell61.StylePriority.UseFont = false;
            this.xrTableCell61.Weight = 0.75630504408211814;
            this.xrTableCell21.CanGrow = false;
            this.xrTableCell21.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell21.Multiline = true;
            this.xrTableCell21.Name = "xrTableCell21";
            this.xrTableCell21.StylePriority.UseFont = false;
            this.xrTableCell21.Weight = 0.80062895856945726;
            this.xrTableRow13.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell22,
            this.xrTableCell23,
            this.xrTableCell24});
            this.xrTableRow13.Name = "xrTableRow13";
            this.xrTableRow13.Weight = 0.99999969832650746;
            this.xrTableCell22.CanGrow = false;
            this.xrTableCell22.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell22.Multiline = true;
            this.xrTableCell22.Name = "xrTableCell22";
            this.xrTableCell22.StylePriority.UseFont = false;
            this.xrTableCell22.Text = "Total Pipe Len";
            this.xrTableCell22.Weight = 1.1312206114039087;
            this.xrTableCell23.CanGrow = false;
            this.xrTableCell23.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[TotalFlushingPipeLen]")});
            this.xrTableCell23.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell23.Multiline = true;
            this.xrTableCell23.Name = "xrTableCell23";
            this.xrTableCell23.StylePriority.UseFont = false;
            this.xrTableCell23.Weight = 0.75630504408211814;
            this.xrTableCell24.CanGrow = false;
            this.xrTableCell24.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell24.Multiline = true;
            this.xrTableCell24.Name = "xrTableCell24";
            this.xrTableCell24.StylePriority.UseFont = false;
            this.xrTableCell24.Weight = 0.80062895856945726;
            this.xrTableRow14.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell25,
            this.xrTableCell26,
            this.xrTableCell27});
            this.xrTableRow14.Name = "xrTableRow14";
            this.xrTableRow14.Weight = 0.9999996983265074;
            this.xrTableCell25.CanGrow = false;
            this.xrTableCell25.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell25.Multiline = true;
            this.xrTableCell25.Name = "xrTableCell25";
            this.xrTableCell25.StylePriority.UseFont = false;
            this.xrTableCell25.Text = "Min Flush Vol";
            this.xrTableCell25.Weight = 1.1312206114039087;
            this.xrTableCell26.CanGrow = false;
            this.xrTableCell26.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[MinFlushingVol]")});
            this.xrTableCell26.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell26.Multiline = true;
            this.xrTableCell26.Name = "xrTableCell26";
            this.xrTableCell26.StylePriority.UseFont = false;
            this.xrTableCell26.Weight = 0.75630504408211814;
            this.xrTableCell27.CanGrow = false;
            this.xrTableCell27.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell27.Multiline = true;
            this.xrTableCell27.Name = "xrTableCell27";
            this.xrTableCell27.StylePriority.UseFont = false;
            this.xrTableCell27.Weight = 0.80062895856945726;
            this.xrTableRow15.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell28,
            this.xrTableCell29,
            this.xrTableCell33});
            this.xrTableRow15.Name = "xrTableRow15";
            this.xrTableRow15.Weight = 0.99999985091435422;
            this.xrTableCell28.CanGrow = false;
            this.xrTableCell28.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell28.Multiline = true;
            this.xrTableCell28.Name = "xrTableCell28";
            this.xrTableCell28.StylePriority.UseFont = false;
            this.xrTableCell28.Text = "Desired Flush Vol";
            this.xrTableCell28.Weight = 1.1312206114039087;
            this.xrTableCell29.CanGrow = false;
            this.xrTableCell29.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[DesiredFlushingVol]")});
            this.xrTableCell29.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell29.Multiline = true;
            this.xrTableCell29.Name = "xrTableCell29";
            this.xrTableCell29.StylePriority.UseFont = false;
            this.xrTableCell29.Weight = 0.75630504408211814;
            this.xrTableCell33.CanGrow = false;
            this.xrTableCell33.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell33.Multiline = true;
            this.xrTableCell33.Name = "xrTableCell33";
            this.xrTableCell33.StylePriority.UseFont = false;
            this.xrTableCell33.Weight = 0.80062895856945726;
            this.xrTableRow48.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell34,
            this.xrTableCell35,
            this.xrTableCell39});
            this.xrTableRow48.Name = "xrTableRow48";
            this.xrTableRow48.Weight = 0.999999850914354;
            this.xrTableCell34.CanGrow = false;
            this.xrTableCell34.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell34.Multiline = true;
            this.xrTableCell34.Name = "xrTableCell34";
            this.xrTableCell34.StylePriority.UseFont = false;
            this.xrTableCell34.Text = "Min Flush Time";
            this.xrTableCell34.Weight = 1.1312206114039087;
            this.xrTableCell35.CanGrow = false;
            this.xrTableCell35.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[MinFlushingTime]")});
            this.xrTableCell35.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell35.Multiline = true;
            this.xrTableCell35.Name = "xrTableCell35";
            this.xrTableCell35.StylePriority.UseFont = false;
            this.xrTableCell35.Weight = 0.75630504408211814;
            this.xrTableCell39.CanGrow = false;
            this.xrTableCell39.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell39.Multiline = true;
            this.xrTableCell39.Name = "xrTableCell39";
            this.xrTableCell39.StylePriority.UseFont = false;
            this.xrTableCell39.Weight = 0.80062895856945726;
            this.xrTableRow49.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell40,
            this.xrTableCell41,
            this.xrTableCell42});
            this.xrTableRow49.Name = "xrTableRow49";
            this.xrTableRow49.Weight = 0.99999924056296723;
            this.xrTableCell40.CanGrow = false;
            this.xrTableCell40.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell40.Multiline = true;
            this.xrTableCell40.Name = "xrTableCell40";
            this.xrTableCell40.StylePriority.UseFont = false;
            this.xrTableCell40.Text = "Desired Flushing Time";
            this.xrTableCell40.Weight = 1.1312206114039087;
            this.xrTableCell41.CanGrow = false;
            this.xrTableCell41.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[DesiredFlushingTime]")});
            this.xrTableCell41.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell41.Multiline = true;
            this.xrTableCell41.Name = "xrTableCell41";
            this.xrTableCell41.StylePriority.UseFont = false;
            this.xrTableCell41.Weight = 0.75630504408211814;
            this.xrTableCell42.CanGrow = false;
            this.xrTableCell42.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell42.Multiline = true;
            this.xrTableCell42.Name = "xrTableCell42";
            this.xrTableCell42.StylePriority.UseFont = false;
            this.xrTableCell42.Weight = 0.80062895856945726;
            this.xrtblOneNotes.LocationFloat = new DevExpress.Utils.PointFloat(599.5834F, 666.0416F);
            this.xrtblOneNotes.Name = "xrtblOneNotes";
            this.xrtblOneNotes.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.xrtblOneNotes.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow6,
            this.xrTableRow7});
            this.xrtblOneNotes.SizeF = new System.Drawing.SizeF(146.8751F, 182.0831F);
            this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell10});
            this.xrTableRow6.Name = "xrTableRow6";
            this.xrTableRow6.Weight = 0.7407405598958333;
            this.xrTableCell10.Multiline = true;
            this.xrTableCell10.Name = "xrTableCell10";
            this.xrTableCell10.Weight = 1;
            this.xrTableRow7.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell11});
            this.xrTableRow7.Name = "xrTableRow7";
            this.xrTableRow7.Weight = 1.2592594401041666;
            this.xrTableCell11.Multiline = true;
            this.xrTableCell11.Name = "xrTableCell11";
            this.xrTableCell11.Weight = 1;
            this.xrtblOneLogo.LocationFloat = new DevExpress.Utils.PointFloat(599.5834F, 551.4583F);
            this.xrtblOneLogo.Name = "xrtblOneLogo";
            this.xrtblOneLogo.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.xrtblOneLogo.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow4});
            this.xrtblOneLogo.SizeF = new System.Drawing.SizeF(145.875F, 114.5833F);
            this.xrTableRow4.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell9});
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.Weight = 0.72368406216526041;
            this.xrTableCell9.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPictureBox7});
            this.xrTableCell9.Multiline = true;
            this.xrTableCell9.Name = "xrTableCell9";
            this.xrTableCell9.StylePriority.UseTextAlignment = false;
            this.xrTableCell9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell9.Weight = 1;
            this.xrPictureBox7.BackColor = System.Drawing.Color.Transparent;
            this.xrPictureBox7.BorderColor = System.Drawing.Color.Transparent;
            this.xrPictureBox7.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrPictureBox7.LocationFloat = new DevExpress.Utils.PointFloat(21.5F, 10.00006F);
            this.xrPictureBox7.Name = "xrPictureBox7";
            this.xrPictureBox7.SizeF = new System.Drawing.SizeF(100F, 100F);
            this.xrPictureBox7.Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage;
            this.xrPictureBox7.StylePriority.UseBackColor = false;
            this.xrPictureBox7.StylePriority.UseBorderColor = false;
            this.xrPictureBox7.StylePriority.UseBorders = false;
            this.xrtblOneVlvPipe.AnchorHorizontal = (DevExpress.XtraReports.UI.HorizontalAnchorStyles)(DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left | DevExpress.XtraReports.UI.HorizontalAnchorStyles.Right);
            this.xrtblOneVlvPipe.AnchorVertical = (DevExpress.XtraReports.UI.VerticalAnchorStyles)(DevExpress.XtraReports.UI.VerticalAnchorStyles.Bottom | DevExpress.XtraReports.UI.VerticalAnchorStyles.Top);
            this.xrtblOneVlvPipe.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrtblOneVlvPipe.LocationFloat = new DevExpress.Utils.PointFloat(21.45844F, 461.4582F);
            this.xrtblOneVlvPipe.Name = "xrtblOneVlvPipe";
            this.xrtblOneVlvPipe.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.xrtblOneVlvPipe.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow51,
            this.xrTableRow52,
            this.xrTableRow53});
            this.xrtblOneVlvPipe.SizeF = new System.Drawing.SizeF(578.125F, 136.6665F);
            this.xrtblOneVlvPipe.StylePriority.UseBorders = false;
            this.xrTableRow51.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell204,
            this.xrTableCell205});
            this.xrTableRow51.Name = "xrTableRow51";
            this.xrTableRow51.Weight = 1.6;
            this.xrTableCell204.CanGrow = false;
            this.xrTableCell204.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell204.Multiline = true;
            this.xrTableCell204.Name = "xrTableCell204";
            this.xrTableCell204.StylePriority.UseFont = false;
            this.xrTableCell204.StylePriority.UseTextAlignment = false;
            this.xrTableCell204.Text = "Valves to Open";
            this.xrTableCell204.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell204.Weight = 1;
            this.xrTableCell205.CanGrow = false;
            this.xrTableCell205.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[ValvesToOpen]")});
            this.xrTableCell205.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell205.Multiline = true;
            this.xrTableCell205.Name = "xrTableCell205";
            this.xrTableCell205.StylePriority.UseFont = false;
            this.xrTableCell205.StylePriority.UseTextAlignment = false;
            this.xrTableCell205.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell205.Weight = 3;
            this.xrTableRow52.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell206,
            this.xrTableCell207});
            this.xrTableRow52.Name = "xrTableRow52";
            this.xrTableRow52.Weight = 1.5999999999999999;
            this.xrTableCell206.CanGrow = false;
            this.xrTableCell206.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell206.Multiline = true;
            this.xrTableCell206.Name = "xrTableCell206";
            this.xrTableCell206.StylePriority.UseFont = false;
            this.xrTableCell206.StylePriority.UseTextAlignment = false;
            this.xrTableCell206.Text = "Valves to Close";
            this.xrTableCell206.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell206.Weight = 1;
            this.xrTableCell207.CanGrow = false;
            this.xrTableCell207.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[ValvesToClose]")});
            this.xrTableCell207.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell207.Multiline = true;
            this.xrTableCell207.Name = "xrTableCell207";
            this.xrTableCell207.StylePriority.UseFont = false;
            this.xrTableCell207.StylePriority.UseTextAlignment = false;
            this.xrTableCell207.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell207.Weight = 3;
            this.xrTableRow53.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell208,
            this.xrTableCell209});
            this.xrTableRow53.Name = "xrTableRow53";
            this.xrTableRow53.Weight = 1.6;
            this.xrTableCell208.CanGrow = false;
            this.xrTableCell208.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell208.Multiline = true;
            this.xrTableCell208.Name = "xrTableCell208";
            this.xrTableCell208.StylePriority.UseFont = false;
            this.xrTableCell208.StylePriority.UseTextAlignment = false;
            this.xrTableCell208.Text = "Pipes to Flush";
            this.xrTableCell208.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell208.Weight = 1;
            this.xrTableCell209.CanGrow = false;
            this.xrTableCell209.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[PipesToFlush]")});
            this.xrTableCell209.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell209.Multiline = true;
            this.xrTableCell209.Name = "xrTableCell209";
            this.xrTableCell209.StylePriority.UseFont = false;
            this.xrTableCell209.StylePriority.UseTextAlignment = false;
            this.xrTableCell209.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell209.Weight = 3;
            this.xrtblOneLegend.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrtblOneLegend.LocationFloat = new DevExpress.Utils.PointFloat(599.5836F, 386.4584F);
            this.xrtblOneLegend.Name = "xrtblOneLegend";
            this.xrtblOneLegend.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.xrtblOneLegend.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow16,
            this.xrTableRow17,
            this.xrTableRow18,
            this.xrTableRow19,
            this.xrTableRow20,
            this.xrTableRow21});
            this.xrtblOneLegend.SizeF = new System.Drawing.SizeF(146.8749F, 165F);
            this.xrtblOneLegend.StylePriority.UseBorders = false;
            this.xrtblOneLegend.StylePriority.UseTextAlignment = false;
            this.xrtblOneLegend.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableRow16.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell56});
            this.xrTableRow16.Name = "xrTableRow16";
            this.xrTableRow16.Weight = 1.6000012207031251;
            this.xrTableCell56.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell56.Multiline = true;
            this.xrTableCell56.Name = "xrTableCell56";
            this.xrTableCell56.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 2, 0, 0, 100F);
            this.xrTableCell56.StylePriority.UseBorders = false;
            this.xrTableCell56.StylePriority.UsePadding = false;
            this.xrTableCell56.StylePriority.UseTextAlignment = false;
            this.xrTableCell56.Text = "Legend";
            this.xrTableCell56.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell56.Weight = 1;
            this.xrTableRow17.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell57,
            this.xrTableCell62});
            this.xrTableRow17.Name = "xrTableRow17";
            this.xrTableRow17.Weight = 1;
            this.xrTableCell57.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            this.xrTableCell57.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrpicOneFlushHyd});
            this.xrTableCell57.Multiline = true;
            this.xrTableCell57.Name = "xrTableCell57";
            this.xrTableCell57.StylePriority.UseBorders = false;
            this.xrTableCell57.Weight = 0.17021290742429143;
            this.xrpicOneFlushHyd.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrpicOneFlushHyd.LocationFloat = new DevExpress.Utils.PointFloat(2F, 2F);
            this.xrpicOneFlushHyd.Name = "xrpicOneFlushHyd";
            this.xrpicOneFlushHyd.SizeF = new System.Drawing.SizeF(23F, 23F);
            this.xrpicOneFlushHyd.StylePriority.UseBorders = false;
            this.xrTableCell62.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell62.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell62.Multiline = true;
            this.xrTableCell62.Name = "xrTableCell62";
            this.xrTableCell62.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 2, 0, 0, 100F);
            this.xrTableCell62.StylePriority.UseBorders = false;
            this.xrTableCell62.StylePriority.UseFont = false;
            this.xrTableCell62.StylePriority.UsePadding = false;
            this.xrTableCell62.StylePriority.UseTextAlignment = false;
            this.xrTableCell62.Text = "Flushing Hydrant";
            this.xrTableCell62.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell62.Weight = 0.8297870925757086;
            this.xrTableRow18.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell58,
            this.xrTableCell63});
            this.xrTableRow18.Name = "xrTableRow18";
            this.xrTableRow18.Weight = 1;
            this.xrTableCell58.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            this.xrTableCell58.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrpicOneClsVal});
            this.xrTableCell58.Multiline = true;
            this.xrTableCell58.Name = "xrTableCell58";
            this.xrTableCell58.StylePriority.UseBorders = false;
            this.xrTableCell58.Weight = 0.17021290742429143;
            this.xrpicOneClsVal.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrpicOneClsVal.LocationFloat = new DevExpress.Utils.PointFloat(2F, 2F);
            this.xrpicOneClsVal.Name = "xrpicOneClsVal";
            this.xrpicOneClsVal.SizeF = new System.Drawing.SizeF(23F, 23F);
            this.xrpicOneClsVal.StylePriority.UseBorders = false;
            this.xrTableCell63.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell63.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell63.Multiline = true;
            this.xrTableCell63.Name = "xrTableCell63";
            this.xrTableCell63.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 2, 0, 0, 100F);
            this.xrTableCell63.StylePriority.UseBorders = false;
            this.xrTableCell63.StylePriority.UseFont = false;
            this.xrTableCell63.StylePriority.UsePadding = false;
            this.xrTableCell63.StylePriority.UseTextAlignment = false;
            this.xrTableCell63.Text = "Closed Valve";
            this.xrTableCell63.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell63.Weight = 0.8297870925757086;
            this.xrTableRow19.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell59,
            this.xrTableCell64});
            this.xrTableRow19.Name = "xrTableRow19";
            this.xrTableRow19.Weight = 1;
            this.xrTableCell59.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            this.xrTableCell59.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrpicOneOpnVal});
            this.xrTableCell59.Multiline = true;
            this.xrTableCell59.Name = "xrTableCell59";
            this.xrTableCell59.StylePriority.UseBorders = false;
            this.xrTableCell59.Weight = 0.17021290742429143;
            this.xrpicOneOpnVal.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrpicOneOpnVal.LocationFloat = new DevExpress.Utils.PointFloat(2F, 2F);
            this.xrpicOneOpnVal.Name = "xrpicOneOpnVal";
            this.xrpicOneOpnVal.SizeF = new System.Drawing.SizeF(23F, 23F);
            this.xrpicOneOpnVal.StylePriority.UseBorders = false;
            this.xrTableCell64.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell64.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell64.Multiline = true;
            this.xrTableCell64.Name = "xrTableCell64";
            this.xrTableCell64.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 2, 0, 0, 100F);
            this.xrTableCell64.StylePriority.UseBorders = false;
            this.xrTableCell64.StylePriority.UseFont = false;
            this.xrTableCell64.StylePriority.UsePadding = false;
            this.xrTableCell64.StylePriority.UseTextAlignment = false;
            this.xrTableCell64.Text = "Open Valve";
            this.xrTableCell64.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell64.Weight = 0.8297870925757086;
            this.xrTableRow20.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell60,
            this.xrTableCell66});
            this.xrTableRow20.Name = "xrTableRow20";
            this.xrTableRow20.Weight = 1;
            this.xrTableCell60.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            this.xrTableCell60.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrpicOneFlushPipe});
            this.xrTableCell60.Multiline = true;
            this.xrTableCell60.Name = "xrTableCell60";
            this.xrTableCell60.StylePriority.UseBorders = false;
            this.xrTableCell60.Weight = 0.17021290742429143;
            this.xrpicOneFlushPipe.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrpicOneFlushPipe.LocationFloat = new DevExpress.Utils.PointFloat(2F, 2F);
            this.xrpicOneFlushPipe.Name = "xrpicOneFlushPipe";
            this.xrpicOneFlushPipe.SizeF = new System.Drawing.SizeF(23F, 23F);
            this.xrpicOneFlushPipe.StylePriority.UseBorders = false;
            this.xrTableCell66.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell66.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell66.Multiline = true;
            this.xrTableCell66.Name = "xrTableCell66";
            this.xrTableCell66.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 2, 0, 0, 100F);
            this.xrTableCell66.StylePriority.UseBorders = false;
            this.xrTableCell66.StylePriority.UseFont = false;
            this.xrTableCell66.StylePriority.UsePadding = false;
            this.xrTableCell66.StylePriority.UseTextAlignment = false;
            this.xrTableCell66.Text = "Flushed Pipe";
            this.xrTableCell66.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell66.Weight = 0.8297870925757086;
            this.xrTableRow21.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell65,
            this.xrTableCell68});
            this.xrTableRow21.Name = "xrTableRow21";
            this.xrTableRow21.Weight = 1;
            this.xrTableCell65.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            this.xrTableCell65.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrpicFlushingPipe});
            this.xrTableCell65.Multiline = true;
            this.xrTableCell65.Name = "xrTableCell65";
            this.xrTableCell65.StylePriority.UseBorders = false;
            this.xrTableCell65.Weight = 0.17021290742429143;
            this.xrpicFlushingPipe.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrpicFlushingPipe.LocationFloat = new DevExpress.Utils.PointFloat(2F, 2F);
            this.xrpicFlushingPipe.Name = "xrpicFlushingPipe";
            this.xrpicFlushingPipe.SizeF = new System.Drawing.SizeF(23F, 23F);
            this.xrpicFlushingPipe.StylePriority.UseBorders = false;
            this.xrTableCell68.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell68.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell68.Multiline = true;
            this.xrTableCell68.Name = "xrTableCell68";
            this.xrTableCell68.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 2, 0, 0, 100F);
            this.xrTableCell68.StylePriority.UseBorders = false;
            this.xrTableCell68.StylePriority.UseFont = false;
            this.xrTableCell68.StylePriority.UsePadding = false;
            this.xrTableCell68.StylePriority.UseTextAlignment = false;
            this.xrTableCell68.Text = "Flushing Pipe";
            this.xrTableCell68.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell68.Weight = 0.8297870925757086;
            this.xrtblOneBasic.AnchorHorizontal = (DevExpress.XtraReports.UI.HorizontalAnchorStyles)(DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left | DevExpress.XtraReports.UI.HorizontalAnchorStyles.Right);
            this.xrtblOneBasic.AnchorVertical = (DevExpress.XtraReports.UI.VerticalAnchorStyles)(DevExpress.XtraReports.UI.VerticalAnchorStyles.Bottom | DevExpress.XtraReports.UI.VerticalAnchorStyles.Top);
            this.xrtblOneBasic.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrtblOneBasic.LocationFloat = new DevExpress.Utils.PointFloat(21.45844F, 386.4583F);
            this.xrtblOneBasic.Name = "xrtblOneBasic";
            this.xrtblOneBasic.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.xrtblOneBasic.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow2,
            this.xrTableRow5,
            this.xrTableRow3});
            this.xrtblOneBasic.SizeF = new System.Drawing.SizeF(578.125F, 75.00008F);
            this.xrtblOneBasic.StylePriority.UseBorders = false;
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell1,
            this.xrTableCell2,
            this.xrTableCell3,
            this.xrTableCell4});
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.Weight = 1;
            this.xrTableCell1.CanGrow = false;
            this.xrTableCell1.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell1.Multiline = true;
            this.xrTableCell1.Name = "xrTableCell1";
            this.xrTableCell1.StylePriority.UseFont = false;
            this.xrTableCell1.StylePriority.UseTextAlignment = false;
            this.xrTableCell1.Text = "Zone";
            this.xrTableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell1.Weight = 1;
            this.xrTableCell2.CanGrow = false;
            this.xrTableCell2.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Zone]")});
            this.xrTableCell2.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell2.Multiline = true;
            this.xrTableCell2.Name = "xrTableCell2";
            this.xrTableCell2.StylePriority.UseFont = false;
            this.xrTableCell2.StylePriority.UseTextAlignment = false;
            this.xrTableCell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell2.Weight = 1;
            this.xrTableCell3.CanGrow = false;
            this.xrTableCell3.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell3.Multiline = true;
            this.xrTableCell3.Name = "xrTableCell3";
            this.xrTableCell3.StylePriority.UseFont = false;
            this.xrTableCell3.StylePriority.UseTextAlignment = false;
            this.xrTableCell3.Text = "Sequence";
            this.xrTableCell3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell3.Weight = 1;
            this.xrTableCell4.CanGrow = false;
            this.xrTableCell4.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Sequence]")});
            this.xrTableCell4.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F);
            this.xrTableCell4.Multiline = true;
            this.xrTableCell4.Name = "xrTableCell4";
            this.xrTableCell4.StylePriority.UseFont = false;
            this.xrTableCell4.StylePriority.UseTextAlignment = false;
            this.xrTableCell4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell4.Weight = 1;
            this.xrTableRow5.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell13,
            this.xrTableCell14,
            this.xrTableCell15,
            this.xrTableCell16});
            this.xrTableRow5.Name = "xrTableRow5";
            this.xrTableRow5.Weight = 1;
            this.xrTableCell13.CanGrow = false;
            this.xrTableCell13.Font = new DevExpress.Drawing.DXFont("Arial", 8.25F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrTableCell13.Multiline = true;
        }
	}
}
#endregion
