using Microsoft.VisualBasic;
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;

namespace NorvaTix.HaUDFSrv
{
  public partial class frmHydrantAttribute : System.Windows.Forms.Form
  {
    [DebuggerNonUserCode()]
    public frmHydrantAttribute()
    {
      InitializeComponent();
    }

    //Form overrides dispose to clean up the component list.
    [DebuggerNonUserCode()]
    protected override void Dispose(bool Disposing)
    {
      if (Disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(Disposing);
    }

    //Required by the Windows Form Designer
    private System.ComponentModel.IContainer components;
    public System.Windows.Forms.ToolTip ToolTip1;
    public System.Windows.Forms.TabPage _sstab_TabPage0;
    private FarPoint.Win.Spread.FpSpread fpSpread1;
    private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;
    public System.Windows.Forms.TabPage _sstab_TabPage1;
    private FarPoint.Win.Spread.FpSpread fpSpread2;
    private FarPoint.Win.Spread.SheetView fpSpread2_Sheet1;
    public System.Windows.Forms.TabControl sstab;
    public System.Windows.Forms.Button cmdClose;
    public System.Windows.Forms.ImageList imglist;
    public System.Windows.Forms.ToolStripButton _tBar_Button1;
    public System.Windows.Forms.ToolStripSeparator _tBar_Button2;
    public System.Windows.Forms.ToolStripButton _tBar_Button3;
    public System.Windows.Forms.ToolStripButton _tBar_Button4;
    public System.Windows.Forms.ToolStripSeparator _tBar_Button5;
    public System.Windows.Forms.ToolStripButton _tBar_Button6;
    public System.Windows.Forms.ToolStripButton _tBar_Button7;
    public System.Windows.Forms.ToolStripSeparator _tBar_Button8;
    public System.Windows.Forms.ToolStripButton _tBar_Button9;
    public System.Windows.Forms.ToolStripButton _tBar_Button10;
    public System.Windows.Forms.ToolStripSeparator _tBar_Button11;
    public System.Windows.Forms.ToolStripButton _tBar_Button12;
    public System.Windows.Forms.ToolStripButton _tBar_Button13;
    public System.Windows.Forms.ToolStripSeparator _tBar_Button14;
    public System.Windows.Forms.ToolStripButton _tBar_Button15;
    public System.Windows.Forms.ToolStrip tBar;
    //NOTE: The following procedure is required by the Windows Form Designer
    //It can be modified using the Windows Form Designer.  
    //Do not modify it using the code editor.
    [DebuggerStepThrough()]
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmHydrantAttribute));
      this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.sstab = new System.Windows.Forms.TabControl();
      this._sstab_TabPage0 = new System.Windows.Forms.TabPage();
      this.fpSpread1 = new FarPoint.Win.Spread.FpSpread(FarPoint.Win.Spread.LegacyBehaviors.All);
      this.fpSpread1_Sheet1 = new FarPoint.Win.Spread.SheetView();
      this._sstab_TabPage1 = new System.Windows.Forms.TabPage();
      this.fpSpread2 = new FarPoint.Win.Spread.FpSpread();
      this.fpSpread2_Sheet1 = new FarPoint.Win.Spread.SheetView();
      this.cmdClose = new System.Windows.Forms.Button();
      this.imglist = new System.Windows.Forms.ImageList(this.components);
      this.tBar = new System.Windows.Forms.ToolStrip();
      this._tBar_Button1 = new System.Windows.Forms.ToolStripButton();
      this._tBar_Button2 = new System.Windows.Forms.ToolStripSeparator();
      this._tBar_Button3 = new System.Windows.Forms.ToolStripButton();
      this._tBar_Button4 = new System.Windows.Forms.ToolStripButton();
      this._tBar_Button5 = new System.Windows.Forms.ToolStripSeparator();
      this._tBar_Button6 = new System.Windows.Forms.ToolStripButton();
      this._tBar_Button7 = new System.Windows.Forms.ToolStripButton();
      this._tBar_Button8 = new System.Windows.Forms.ToolStripSeparator();
      this._tBar_Button9 = new System.Windows.Forms.ToolStripButton();
      this._tBar_Button10 = new System.Windows.Forms.ToolStripButton();
      this._tBar_Button11 = new System.Windows.Forms.ToolStripSeparator();
      this._tBar_Button12 = new System.Windows.Forms.ToolStripButton();
      this._tBar_Button13 = new System.Windows.Forms.ToolStripButton();
      this._tBar_Button14 = new System.Windows.Forms.ToolStripSeparator();
      this._tBar_Button15 = new System.Windows.Forms.ToolStripButton();
      this.sstab.SuspendLayout();
      this._sstab_TabPage0.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.fpSpread1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.fpSpread1_Sheet1)).BeginInit();
      this._sstab_TabPage1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.fpSpread2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.fpSpread2_Sheet1)).BeginInit();
      this.tBar.SuspendLayout();
      this.SuspendLayout();
      // 
      // sstab
      // 
      this.sstab.Controls.Add(this._sstab_TabPage0);
      this.sstab.Controls.Add(this._sstab_TabPage1);
      resources.ApplyResources(this.sstab, "sstab");
      this.sstab.Name = "sstab";
      this.sstab.SelectedIndex = 0;
      // 
      // _sstab_TabPage0
      // 
      this._sstab_TabPage0.Controls.Add(this.fpSpread1);
      resources.ApplyResources(this._sstab_TabPage0, "_sstab_TabPage0");
      this._sstab_TabPage0.Name = "_sstab_TabPage0";
      // 
      // fpSpread1
      // 
      resources.ApplyResources(this.fpSpread1, "fpSpread1");
      this.fpSpread1.Name = "fpSpread1";
      this.fpSpread1.RowHeaderAutoWidthMax = -1;
      this.fpSpread1.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.fpSpread1_Sheet1});
      this.fpSpread1.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.spd_Change);
      this.fpSpread1.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spd_ClickEvent);
      // 
      // fpSpread1_Sheet1
      // 
      this.fpSpread1_Sheet1.Reset();
      this.fpSpread1_Sheet1.SheetName = "Sheet1";
      // Formulas and custom names must be loaded with R1C1 reference style
      this.fpSpread1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
      this.fpSpread1_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.ColumnFooter.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread1_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
      this.fpSpread1_Sheet1.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
      this.fpSpread1_Sheet1.ColumnFooter.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
      this.fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
      this.fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
      this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
      this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread1_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread1_Sheet1.DefaultStyle.Locked = false;
      this.fpSpread1_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
      this.fpSpread1_Sheet1.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread1_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.FilterBar.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread1_Sheet1.FilterBar.DefaultStyle.Locked = false;
      this.fpSpread1_Sheet1.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
      this.fpSpread1_Sheet1.FilterBar.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread1_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread1_Sheet1.FilterBarHeaderStyle.Locked = false;
      this.fpSpread1_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
      this.fpSpread1_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread1_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.RowHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread1_Sheet1.RowHeader.DefaultStyle.Locked = false;
      this.fpSpread1_Sheet1.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
      this.fpSpread1_Sheet1.RowHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread1_Sheet1.Rows.Default.Height = 33F;
      this.fpSpread1_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread1_Sheet1.SheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread1_Sheet1.SheetCornerStyle.Locked = false;
      this.fpSpread1_Sheet1.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
      this.fpSpread1_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
      // 
      // _sstab_TabPage1
      // 
      this._sstab_TabPage1.Controls.Add(this.fpSpread2);
      resources.ApplyResources(this._sstab_TabPage1, "_sstab_TabPage1");
      this._sstab_TabPage1.Name = "_sstab_TabPage1";
      // 
      // fpSpread2
      // 
      resources.ApplyResources(this.fpSpread2, "fpSpread2");
      this.fpSpread2.Name = "fpSpread2";
      this.fpSpread2.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.fpSpread2_Sheet1});
      this.fpSpread2.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.spd_Change);
      this.fpSpread2.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spd_ClickEvent);
      // 
      // fpSpread2_Sheet1
      // 
      this.fpSpread2_Sheet1.Reset();
      this.fpSpread2_Sheet1.SheetName = "Sheet1";
      // Formulas and custom names must be loaded with R1C1 reference style
      this.fpSpread2_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
      this.fpSpread2_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.ColumnFooter.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread2_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
      this.fpSpread2_Sheet1.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
      this.fpSpread2_Sheet1.ColumnFooter.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread2_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread2_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
      this.fpSpread2_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
      this.fpSpread2_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread2_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.ColumnHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread2_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
      this.fpSpread2_Sheet1.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
      this.fpSpread2_Sheet1.ColumnHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread2_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread2_Sheet1.DefaultStyle.Locked = false;
      this.fpSpread2_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
      this.fpSpread2_Sheet1.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread2_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.FilterBar.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread2_Sheet1.FilterBar.DefaultStyle.Locked = false;
      this.fpSpread2_Sheet1.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
      this.fpSpread2_Sheet1.FilterBar.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread2_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread2_Sheet1.FilterBarHeaderStyle.Locked = false;
      this.fpSpread2_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
      this.fpSpread2_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread2_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.RowHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread2_Sheet1.RowHeader.DefaultStyle.Locked = false;
      this.fpSpread2_Sheet1.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
      this.fpSpread2_Sheet1.RowHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread2_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
      this.fpSpread2_Sheet1.SheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
      this.fpSpread2_Sheet1.SheetCornerStyle.Locked = false;
      this.fpSpread2_Sheet1.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
      this.fpSpread2_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
      this.fpSpread2_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
      // 
      // cmdClose
      // 
      resources.ApplyResources(this.cmdClose, "cmdClose");
      this.cmdClose.BackColor = System.Drawing.SystemColors.Control;
      this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cmdClose.ForeColor = System.Drawing.SystemColors.ControlText;
      this.cmdClose.Name = "cmdClose";
      this.cmdClose.UseVisualStyleBackColor = false;
      this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
      // 
      // imglist
      // 
      this.imglist.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
      this.imglist.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglist.ImageStream")));
      this.imglist.TransparentColor = System.Drawing.Color.FromArgb(0, 128, 128);
      this.imglist.Images.SetKeyName(0, "");
      this.imglist.Images.SetKeyName(1, "");
      this.imglist.Images.SetKeyName(2, "");
      this.imglist.Images.SetKeyName(3, "");
      this.imglist.Images.SetKeyName(4, "");
      this.imglist.Images.SetKeyName(5, "");
      this.imglist.Images.SetKeyName(6, "");
      this.imglist.Images.SetKeyName(7, "");
      this.imglist.Images.SetKeyName(8, "");
      this.imglist.Images.SetKeyName(9, "");
      this.imglist.Images.SetKeyName(10, "");
      this.imglist.Images.SetKeyName(11, "");
      // 
      // tBar
      // 
      this.tBar.ImageList = this.imglist;
      this.tBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tBar_Button1,
            this._tBar_Button2,
            this._tBar_Button3,
            this._tBar_Button4,
            this._tBar_Button5,
            this._tBar_Button6,
            this._tBar_Button7,
            this._tBar_Button8,
            this._tBar_Button9,
            this._tBar_Button10,
            this._tBar_Button11,
            this._tBar_Button12,
            this._tBar_Button13,
            this._tBar_Button14,
            this._tBar_Button15});
      resources.ApplyResources(this.tBar, "tBar");
      this.tBar.Name = "tBar";
      // 
      // _tBar_Button1
      // 
      resources.ApplyResources(this._tBar_Button1, "_tBar_Button1");
      this._tBar_Button1.Name = "_tBar_Button1";
      this._tBar_Button1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this._tBar_Button1.Tag = "Save";
      this._tBar_Button1.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // _tBar_Button2
      // 
      this._tBar_Button2.Name = "_tBar_Button2";
      resources.ApplyResources(this._tBar_Button2, "_tBar_Button2");
      this._tBar_Button2.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // _tBar_Button3
      // 
      resources.ApplyResources(this._tBar_Button3, "_tBar_Button3");
      this._tBar_Button3.Name = "_tBar_Button3";
      this._tBar_Button3.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this._tBar_Button3.Tag = "Ascending";
      this._tBar_Button3.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // _tBar_Button4
      // 
      resources.ApplyResources(this._tBar_Button4, "_tBar_Button4");
      this._tBar_Button4.Name = "_tBar_Button4";
      this._tBar_Button4.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this._tBar_Button4.Tag = "Descending";
      this._tBar_Button4.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // _tBar_Button5
      // 
      this._tBar_Button5.Name = "_tBar_Button5";
      resources.ApplyResources(this._tBar_Button5, "_tBar_Button5");
      this._tBar_Button5.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // _tBar_Button6
      // 
      resources.ApplyResources(this._tBar_Button6, "_tBar_Button6");
      this._tBar_Button6.Name = "_tBar_Button6";
      this._tBar_Button6.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this._tBar_Button6.Tag = "AppendDefault";
      this._tBar_Button6.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // _tBar_Button7
      // 
      resources.ApplyResources(this._tBar_Button7, "_tBar_Button7");
      this._tBar_Button7.Name = "_tBar_Button7";
      this._tBar_Button7.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this._tBar_Button7.Tag = "BlockEditing";
      this._tBar_Button7.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // _tBar_Button8
      // 
      this._tBar_Button8.Name = "_tBar_Button8";
      resources.ApplyResources(this._tBar_Button8, "_tBar_Button8");
      this._tBar_Button8.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // _tBar_Button9
      // 
      resources.ApplyResources(this._tBar_Button9, "_tBar_Button9");
      this._tBar_Button9.Name = "_tBar_Button9";
      this._tBar_Button9.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this._tBar_Button9.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // _tBar_Button10
      // 
      resources.ApplyResources(this._tBar_Button10, "_tBar_Button10");
      this._tBar_Button10.Name = "_tBar_Button10";
      this._tBar_Button10.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this._tBar_Button10.Tag = "Delete";
      this._tBar_Button10.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // _tBar_Button11
      // 
      this._tBar_Button11.Name = "_tBar_Button11";
      resources.ApplyResources(this._tBar_Button11, "_tBar_Button11");
      this._tBar_Button11.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // _tBar_Button12
      // 
      resources.ApplyResources(this._tBar_Button12, "_tBar_Button12");
      this._tBar_Button12.Name = "_tBar_Button12";
      this._tBar_Button12.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this._tBar_Button12.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // _tBar_Button13
      // 
      resources.ApplyResources(this._tBar_Button13, "_tBar_Button13");
      this._tBar_Button13.Name = "_tBar_Button13";
      this._tBar_Button13.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this._tBar_Button13.Tag = "ZoomElm";
      this._tBar_Button13.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // _tBar_Button14
      // 
      this._tBar_Button14.Name = "_tBar_Button14";
      resources.ApplyResources(this._tBar_Button14, "_tBar_Button14");
      this._tBar_Button14.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // _tBar_Button15
      // 
      resources.ApplyResources(this._tBar_Button15, "_tBar_Button15");
      this._tBar_Button15.Name = "_tBar_Button15";
      this._tBar_Button15.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this._tBar_Button15.Tag = "Help";
      this._tBar_Button15.Click += new System.EventHandler(this.tBar_ButtonClick);
      // 
      // frmHydrantAttribute
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.CancelButton = this.cmdClose;
      this.Controls.Add(this.sstab);
      this.Controls.Add(this.cmdClose);
      this.Controls.Add(this.tBar);
      this.KeyPreview = true;
      this.Name = "frmHydrantAttribute";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmHydrantAttribute_FormClosing);
      this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmHydrantAttribute_KeyUp);
      this.Resize += new System.EventHandler(this.frmHydrantAttribute_Resize);
      this.sstab.ResumeLayout(false);
      this._sstab_TabPage0.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.fpSpread1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.fpSpread1_Sheet1)).EndInit();
      this._sstab_TabPage1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.fpSpread2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.fpSpread2_Sheet1)).EndInit();
      this.tBar.ResumeLayout(false);
      this.tBar.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
