/*
 * Shows a read-only, sortable grid summarising the pressure zones returned by
 * MassBalance.CHaPZMDataAccess.Instance.ReadAllPressureZone, one row per zone. The constructor
 * only builds the controls, so callers must call Init before the grid shows anything. Init sets up
 * 18 columns, labels them with unit suffixes from mdlHaPZMSrv.PZMUnits, writes one formatted row
 * per zone, shades alternate rows and then widens columns to fit. PressureZoneItem is a separate
 * text/value pair that displays as its Text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using ArcGIS.Core.Data;


namespace NorvaTix.HaPZMSrv.Forms
{
    
   /// <summary>
   /// Pairs a display string with any value, so a list control that shows items through ToString
   /// displays Text while Value carries the data.
   /// </summary>
   public class PressureZoneItem
   {
       public string Text { get; set; }
       
       public object Value { get; set; }
       
       /// <summary>
       /// Returns Text unchanged, which may be null if it was never set.
       /// </summary>
       public override string ToString()
       {
           return Text;
       }
   }

   public class frmPZMSummary : Form
   {
       private IContainer components;
       private FarPoint.Win.Spread.FpSpread spPZMSummary;
       private FarPoint.Win.Spread.SheetView spPZMSummary_Sheet1;
       private Label label1;
       
       /// <summary>
       /// The grid stays empty until Init is called.
       /// </summary>
       public frmPZMSummary() : base()
       {
           InitializeComponent();
       }
       
       /// <summary>
       /// Each call clears the rows and re-reads the zones, so calling it again rebuilds the grid
       /// from current data.
       /// </summary>
       public void Init()
       {
           spPZMSummary.EditModeReplace = true;
           spPZMSummary.EditModePermanent = false;
           spPZMSummary.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;
           spPZMSummary.SuspendLayout();
           spPZMSummary.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
           spPZMSummary.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
           spPZMSummary.ResumeLayout();
           // The column count of 18 must match the hard-coded 0..17 bounds in the loops below and
           // the cell indexes in the row loop.
           spPZMSummary.ActiveSheet.ColumnCount = 18;
           spPZMSummary.ActiveSheet.Rows.Clear();
           // The dictionary must contain the keys "Length" and "Flow", because the indexer throws
           // KeyNotFoundException when a key is missing.
           IDictionary<string, string> PZMUnits = mdlHaPZMSrv.PZMUnits();
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[0].Label = "Zone ID";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[1].Label = "Description";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[2].Label = "Start Node";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[3].Label = "Node Count";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[4].Label = "Link Count";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[5].Label = "Min. Elev (" + PZMUnits["Length"] + ")";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[6].Label = "Max. Elev (" + PZMUnits["Length"] + ")";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[7].Label = "Pos. Demand";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[8].Label = "Neg. Demand";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[9].Label = "Pipe Length (" + PZMUnits["Length"] + ")";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[10].Label = "Inflow (" + PZMUnits["Flow"] + ")";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[11].Label = "Outflow (" + PZMUnits["Flow"] + ")";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[12].Label = "Min. Pressure";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[13].Label = "Max. Pressure";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[14].Label = "Min. Head (" + PZMUnits["Length"] + ")";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[15].Label = "Max. Head (" + PZMUnits["Length"] + ")";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[16].Label = "Min. WQ";
           spPZMSummary.ActiveSheet.ColumnHeader.Columns[17].Label = "Max. WQ";
           // Locking every column makes the grid read-only, and AllowAutoSort lets the user sort
           // by clicking a header. The width of 250 is a floor that the final loop can only raise.
           for (int x = 0; x <= 17; x++)
           {
               spPZMSummary.ActiveSheet.ColumnHeader.Columns[x].Font = new Font("Arial", 8, FontStyle.Bold);
               spPZMSummary.ActiveSheet.ColumnHeader.Columns[x].Width = 250;
               spPZMSummary.ActiveSheet.Columns[x].Font = new Font("Arial", 8);
               spPZMSummary.ActiveSheet.Columns[x].AllowAutoSort = true;
               spPZMSummary.ActiveSheet.Columns[x].Locked = true;
           }
           // Sizes the header row to its preferred height so that labels such as "Pipe Length
           // (...)" are not clipped.
           spPZMSummary.ActiveSheet.ColumnHeader.Rows[0].Height = spPZMSummary.ActiveSheet.ColumnHeader.Rows[0].GetPreferredHeight();
           IList<MassBalance.Element.PressureZone> arrPressureZones = MassBalance.CHaPZMDataAccess.Instance.ReadAllPressureZone();
           // RowCount is set before the loop so that every Cells[i, x] written below already
           // exists. Row i follows the order of the returned list.
           spPZMSummary.ActiveSheet.RowCount = arrPressureZones.Count;
           int i = 0;
           foreach (MassBalance.Element.PressureZone pZone in arrPressureZones)
           {
               spPZMSummary.ActiveSheet.Cells[i, 0].Text = pZone.ZoneID;
               spPZMSummary.ActiveSheet.Cells[i, 1].Text = pZone.Description;
               spPZMSummary.ActiveSheet.Cells[i, 2].Text = pZone.StartNode;
               spPZMSummary.ActiveSheet.Cells[i, 3].Text = pZone.TotalNodes.ToString();
               spPZMSummary.ActiveSheet.Cells[i, 4].Text = pZone.TotalLinks.ToString();
               // "f2" rounds to two decimals, so 12.345 becomes "12.35". Demand and flow use "f3".
               // Both use the current culture's decimal separator.
               spPZMSummary.ActiveSheet.Cells[i, 5].Text = pZone.MinElevation.ToString("f2");
               spPZMSummary.ActiveSheet.Cells[i, 6].Text = pZone.MaxElevation.ToString("f2");
               spPZMSummary.ActiveSheet.Cells[i, 7].Text = pZone.PositiveDemand.ToString("f3");
               spPZMSummary.ActiveSheet.Cells[i, 8].Text = pZone.NegativeDemand.ToString("f3");
               spPZMSummary.ActiveSheet.Cells[i, 9].Text = pZone.PipeLength.ToString("f2");
               spPZMSummary.ActiveSheet.Cells[i, 10].Text = pZone.Inflow.ToString("f3");
               spPZMSummary.ActiveSheet.Cells[i, 11].Text = pZone.Outflow.ToString("f3");
               // A nullable result with no value shows an empty cell rather than 0.
               spPZMSummary.ActiveSheet.Cells[i, 12].Text = (pZone.MinPressure.HasValue == false) ? "" : pZone.MinPressure.Value.ToString("f2");
               spPZMSummary.ActiveSheet.Cells[i, 13].Text = (pZone.MaxPressure.HasValue == false) ? "" : pZone.MaxPressure.Value.ToString("f2");
               spPZMSummary.ActiveSheet.Cells[i, 14].Text = (pZone.MinHead.HasValue == false) ? "" : pZone.MinHead.Value.ToString("f2");
               spPZMSummary.ActiveSheet.Cells[i, 15].Text = (pZone.MaxHead.HasValue == false) ? "" : pZone.MaxHead.Value.ToString("f2");
               spPZMSummary.ActiveSheet.Cells[i, 16].Text = (pZone.MinQuality.HasValue == false) ? "" : pZone.MinQuality.Value.ToString("f2");
               spPZMSummary.ActiveSheet.Cells[i, 17].Text = (pZone.MaxQuality.HasValue == false) ? "" : pZone.MaxQuality.Value.ToString("f2");
               // Shades rows 0, 2, 4 and so on in AliceBlue, giving alternating stripes.
               if (i % 2 == 0)
               {
                   for (int x = 0; x <= 17; x++)
                   {
                        spPZMSummary.ActiveSheet.Cells[i, x].BackColor = Color.AliceBlue;
                   }
                   
               }
               i = i + 1;
           } // pZone
           // Takes the larger of the current width (at least 250) and the width the content
           // prefers, so columns only grow to fit their text.
           for (int x = 0; x <= spPZMSummary.ActiveSheet.Columns.Count - 1; x++)
               spPZMSummary.ActiveSheet.Columns[x].Width = Math.Max(spPZMSummary.ActiveSheet.Columns[x].Width, spPZMSummary.ActiveSheet.Columns[x].GetPreferredWidth());

       }
       
       protected override void Dispose(bool disposing)
       {
           // Only components is disposed here, and it is null-checked first. The base call then
           // disposes the form and its child controls.
           if (disposing && (components != null))
           {
               components.Dispose();
           }
           base.Dispose(disposing);
       }
       
       /// <summary>
       /// Builds the grid anchored to all four edges so it resizes with the form, and places the
       /// caption label above it. It also makes the form a sizable tool window without minimise or
       /// maximise boxes that does not appear in the taskbar.
       /// </summary>
       private void InitializeComponent() 
       {
           this.spPZMSummary = new FarPoint.Win.Spread.FpSpread((FarPoint.Win.Spread.LegacyBehaviors)29);
           this.spPZMSummary_Sheet1 = new FarPoint.Win.Spread.SheetView();
           this.label1 = new System.Windows.Forms.Label();
           ((System.ComponentModel.ISupportInitialize)(this.spPZMSummary)).BeginInit();
           ((System.ComponentModel.ISupportInitialize)(this.spPZMSummary_Sheet1)).BeginInit();
           this.SuspendLayout();
           // 
           // spPZMSummary
           // 
           this.spPZMSummary.AccessibleDescription = "";
           this.spPZMSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
           this.spPZMSummary.Font = new System.Drawing.Font("Arial", 8.10000038F);
           this.spPZMSummary.Location = new System.Drawing.Point(42, 117);
           this.spPZMSummary.Margin = new System.Windows.Forms.Padding(8, 9, 8, 9);
           this.spPZMSummary.Name = "spPZMSummary";
           this.spPZMSummary.RowHeaderAutoWidthMax = -1;
           this.spPZMSummary.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.spPZMSummary_Sheet1});
           this.spPZMSummary.Size = new System.Drawing.Size(2755, 1373);
           this.spPZMSummary.TabIndex = 0;
           this.spPZMSummary_Sheet1.Reset();
           this.spPZMSummary_Sheet1.SheetName = "Sheet1";
           // Formulas and custom names must be loaded with R1C1 reference style
           this.spPZMSummary_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
           this.spPZMSummary_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
           this.spPZMSummary_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
           this.spPZMSummary_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.RowHeader.DefaultStyle.Locked = false;
           this.spPZMSummary_Sheet1.Rows.Default.Height = 42F;
           this.spPZMSummary_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.SheetCornerStyle.Locked = false;
           this.spPZMSummary_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.DefaultStyle.Locked = false;
           this.spPZMSummary_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
           this.spPZMSummary_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.FilterBar.DefaultStyle.Locked = false;
           this.spPZMSummary_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.FilterBarHeaderStyle.Locked = false;
           this.spPZMSummary_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
           this.spPZMSummary_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
           this.spPZMSummary_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
           // 
           // label1
           // 
           this.label1.AutoSize = true;
           this.label1.Location = new System.Drawing.Point(34, 28);
           this.label1.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
           this.label1.Name = "label1";
           this.label1.Size = new System.Drawing.Size(318, 41);
           this.label1.TabIndex = 1;
           this.label1.Text = "Summary for all zones:";
           // 
           // frmPZMSummary
           // 
           this.AutoScaleDimensions = new System.Drawing.SizeF(17F, 41F);
           this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
           this.ClientSize = new System.Drawing.Size(2839, 1536);
           this.Controls.Add(this.label1);
           this.Controls.Add(this.spPZMSummary);
           this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
           this.Margin = new System.Windows.Forms.Padding(8, 9, 8, 9);
           this.MaximizeBox = false;
           this.MinimizeBox = false;
           this.Name = "frmPZMSummary";
           this.ShowInTaskbar = false;
           this.Text = "Zones Summary";
           ((System.ComponentModel.ISupportInitialize)(this.spPZMSummary)).EndInit();
           ((System.ComponentModel.ISupportInitialize)(this.spPZMSummary_Sheet1)).EndInit();
           this.ResumeLayout(false);
           this.PerformLayout();

       }
   }

}
