/*
 * Declares the control's shared state and builds its child controls: a toolbar whose buttons all
 * route through one click handler, a read-only description box, and three hidden grids wired to
 * the same edit, change, button and key handlers. RefreshSpd later collects the grids into spdEdit
 * in the order _spdEdit_0, _1, _2, which must match the pipe, hydrant and valve indexes.
 */
using System;
using Microsoft.VisualBasic;
using NorvaTix.HaGUI;
using System.Windows.Forms;

namespace NorvaTix.HaUDFSrv.Controls
{
	public partial class conDocWinUDF : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Static, so once any instance finishes UpdateForm, later calls on every instance skip
		/// RefreshSpd there.
		/// </summary>
		private static bool m_bInit = false;
		/// <summary>
		/// Stays null until RefreshSpd fills it.
		/// </summary>
		public System.Collections.Generic.List<FarPoint.Win.Spread.FpSpread> spdEdit;
		/// <summary>
		/// Set by spdEdit_Change for any column-1 edit.
		/// </summary>
		public bool m_bDirty = false;

		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.ToolStrip tbrView;
		public System.Windows.Forms.ImageList imgLst;
		public System.Windows.Forms.ToolStripButton _tbrView_Button1;
		public System.Windows.Forms.ToolStripButton _tbrView_Button2;
		public System.Windows.Forms.ToolStripSeparator _tbrView_Button3;
		public System.Windows.Forms.ToolStripButton _tbrView_Button4;
		public System.Windows.Forms.ToolStripButton _tbrView_Button5;
		public System.Windows.Forms.ToolStripButton _tbrView_Button6;
		public System.Windows.Forms.ToolStripButton _tbrView_Button7;
		public System.Windows.Forms.ToolStripButton _tbrView_Button8;
		public System.Windows.Forms.ToolStripButton _tbrView_Button9;
		public System.Windows.Forms.ToolStripSeparator _tbrView_Button10;
		public System.Windows.Forms.ToolStripButton btnAssignPipeID;
		public System.Windows.Forms.TextBox txtFieldDescript;
		private FarPoint.Win.Spread.FpSpread _spdEdit_0;
		private FarPoint.Win.Spread.SheetView _spdEdit_0_Sheet1;
		private FarPoint.Win.Spread.FpSpread _spdEdit_1;
		private FarPoint.Win.Spread.SheetView _spdEdit_1_Sheet1;
		private FarPoint.Win.Spread.FpSpread _spdEdit_2;
		private FarPoint.Win.Spread.SheetView _spdEdit_2_Sheet1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Each toolbar button's Tag is the exact string DoTask compares, so renaming a tag
		/// silently unlinks its action.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(conDocWinUDF));
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.tbrView = new System.Windows.Forms.ToolStrip();
			this.imgLst = new System.Windows.Forms.ImageList(this.components);
			this._tbrView_Button1 = new System.Windows.Forms.ToolStripButton();
			this._tbrView_Button2 = new System.Windows.Forms.ToolStripButton();
			this._tbrView_Button3 = new System.Windows.Forms.ToolStripSeparator();
			this._tbrView_Button4 = new System.Windows.Forms.ToolStripButton();
			this._tbrView_Button5 = new System.Windows.Forms.ToolStripButton();
			this._tbrView_Button6 = new System.Windows.Forms.ToolStripButton();
			this._tbrView_Button7 = new System.Windows.Forms.ToolStripButton();
			this._tbrView_Button8 = new System.Windows.Forms.ToolStripButton();
			this._tbrView_Button9 = new System.Windows.Forms.ToolStripButton();
			this._tbrView_Button10 = new System.Windows.Forms.ToolStripSeparator();
			this.btnAssignPipeID = new System.Windows.Forms.ToolStripButton();
			this.txtFieldDescript = new System.Windows.Forms.TextBox();
			this._spdEdit_0 = new FarPoint.Win.Spread.FpSpread();
			this._spdEdit_0_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this._spdEdit_1 = new FarPoint.Win.Spread.FpSpread();
			this._spdEdit_1_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this._spdEdit_2 = new FarPoint.Win.Spread.FpSpread();
			this._spdEdit_2_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.tbrView.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._spdEdit_0)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._spdEdit_0_Sheet1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._spdEdit_1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._spdEdit_1_Sheet1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._spdEdit_2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._spdEdit_2_Sheet1)).BeginInit();
			this.SuspendLayout();
			// 
			// tbrView
			// 
			this.tbrView.AutoSize = false;
			this.tbrView.CanOverflow = false;
			this.tbrView.ImageList = this.imgLst;
			this.tbrView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this._tbrView_Button1,
				this._tbrView_Button2,
				this._tbrView_Button3,
				this._tbrView_Button4,
				this._tbrView_Button5,
				this._tbrView_Button6,
				this._tbrView_Button7,
				this._tbrView_Button8,
				this._tbrView_Button9,
				this._tbrView_Button10,
				this.btnAssignPipeID});
			this.tbrView.Location = new System.Drawing.Point(0, 0);
			this.tbrView.Name = "tbrView";
			this.tbrView.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
			this.tbrView.Size = new System.Drawing.Size(729, 82);
			this.tbrView.TabIndex = 1;
			// 
			// imgLst
			// 
			this.imgLst.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imgLst.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgLst.ImageStream")));
			this.imgLst.TransparentColor = System.Drawing.Color.FromArgb(0, 128, 128);
			this.imgLst.Images.SetKeyName(0, "");
			this.imgLst.Images.SetKeyName(1, "");
			this.imgLst.Images.SetKeyName(2, "");
			this.imgLst.Images.SetKeyName(3, "");
			this.imgLst.Images.SetKeyName(4, "");
			this.imgLst.Images.SetKeyName(5, "");
			this.imgLst.Images.SetKeyName(6, "");
			this.imgLst.Images.SetKeyName(7, "");
			this.imgLst.Images.SetKeyName(8, "");
			this.imgLst.Images.SetKeyName(9, "");
			this.imgLst.Images.SetKeyName(10, "");
			this.imgLst.Images.SetKeyName(11, "");
			this.imgLst.Images.SetKeyName(12, "");
			this.imgLst.Images.SetKeyName(13, "");
			this.imgLst.Images.SetKeyName(14, "");
			this.imgLst.Images.SetKeyName(15, "");
			this.imgLst.Images.SetKeyName(16, "");
			this.imgLst.Images.SetKeyName(17, "");
			this.imgLst.Images.SetKeyName(18, "");
			this.imgLst.Images.SetKeyName(19, "");
			this.imgLst.Images.SetKeyName(20, "Help 16.png");
			// 
			// _tbrView_Button1
			// 
			this._tbrView_Button1.Image = ((System.Drawing.Image)(resources.GetObject("_tbrView_Button1.Image")));
			this._tbrView_Button1.Name = "_tbrView_Button1";
			this._tbrView_Button1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this._tbrView_Button1.Size = new System.Drawing.Size(58, 75);
			this._tbrView_Button1.Tag = "Select";
			this._tbrView_Button1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this._tbrView_Button1.ToolTipText = "Select";
			this._tbrView_Button1.Click += new System.EventHandler(this.tbrView_ButtonClick);
			// 
			// _tbrView_Button2
			// 
			this._tbrView_Button2.Image = ((System.Drawing.Image)(resources.GetObject("_tbrView_Button2.Image")));
			this._tbrView_Button2.Name = "_tbrView_Button2";
			this._tbrView_Button2.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this._tbrView_Button2.Size = new System.Drawing.Size(58, 75);
			this._tbrView_Button2.Tag = "ZoomActive";
			this._tbrView_Button2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this._tbrView_Button2.ToolTipText = "Zoom to an Active Element";
			this._tbrView_Button2.Click += new System.EventHandler(this.tbrView_ButtonClick);
			// 
			// _tbrView_Button3
			// 
			this._tbrView_Button3.Name = "_tbrView_Button3";
			this._tbrView_Button3.Size = new System.Drawing.Size(6, 82);
			this._tbrView_Button3.Visible = false;
			// 
			// _tbrView_Button4
			// 
			this._tbrView_Button4.ImageIndex = 11;
			this._tbrView_Button4.Name = "_tbrView_Button4";
			this._tbrView_Button4.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this._tbrView_Button4.Size = new System.Drawing.Size(58, 75);
			this._tbrView_Button4.Tag = "OpenDefault";
			this._tbrView_Button4.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this._tbrView_Button4.ToolTipText = "Open Default";
			this._tbrView_Button4.Visible = false;
			this._tbrView_Button4.Click += new System.EventHandler(this.tbrView_ButtonClick);
			// 
			// _tbrView_Button5
			// 
			this._tbrView_Button5.ImageIndex = 2;
			this._tbrView_Button5.Name = "_tbrView_Button5";
			this._tbrView_Button5.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this._tbrView_Button5.Size = new System.Drawing.Size(58, 75);
			this._tbrView_Button5.Tag = "SaveAsDefault";
			this._tbrView_Button5.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this._tbrView_Button5.ToolTipText = "Save Default";
			this._tbrView_Button5.Visible = false;
			this._tbrView_Button5.Click += new System.EventHandler(this.tbrView_ButtonClick);
			// 
			// _tbrView_Button6
			// 
			this._tbrView_Button6.Image = ((System.Drawing.Image)(resources.GetObject("_tbrView_Button6.Image")));
			this._tbrView_Button6.Name = "_tbrView_Button6";
			this._tbrView_Button6.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this._tbrView_Button6.Size = new System.Drawing.Size(58, 75);
			this._tbrView_Button6.Tag = "Save";
			this._tbrView_Button6.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this._tbrView_Button6.ToolTipText = "Save Current Record";
			this._tbrView_Button6.Click += new System.EventHandler(this.tbrView_ButtonClick);
			// 
			// _tbrView_Button7
			// 
			this._tbrView_Button7.ImageIndex = 4;
			this._tbrView_Button7.Name = "_tbrView_Button7";
			this._tbrView_Button7.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this._tbrView_Button7.Size = new System.Drawing.Size(58, 75);
			this._tbrView_Button7.Tag = "Reset";
			this._tbrView_Button7.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this._tbrView_Button7.ToolTipText = "Reset";
			this._tbrView_Button7.Visible = false;
			this._tbrView_Button7.Click += new System.EventHandler(this.tbrView_ButtonClick);
			// 
			// _tbrView_Button8
			// 
			this._tbrView_Button8.ImageIndex = 12;
			this._tbrView_Button8.Name = "_tbrView_Button8";
			this._tbrView_Button8.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this._tbrView_Button8.Size = new System.Drawing.Size(58, 75);
			this._tbrView_Button8.Tag = "Delete";
			this._tbrView_Button8.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this._tbrView_Button8.ToolTipText = "Delete";
			this._tbrView_Button8.Visible = false;
			this._tbrView_Button8.Click += new System.EventHandler(this.tbrView_ButtonClick);
			// 
			// _tbrView_Button9
			// 
			this._tbrView_Button9.Image = ((System.Drawing.Image)(resources.GetObject("_tbrView_Button9.Image")));
			this._tbrView_Button9.Name = "_tbrView_Button9";
			this._tbrView_Button9.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this._tbrView_Button9.Size = new System.Drawing.Size(58, 75);
			this._tbrView_Button9.Tag = "Help";
			this._tbrView_Button9.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this._tbrView_Button9.ToolTipText = "Help";
			this._tbrView_Button9.Click += new System.EventHandler(this.tbrView_ButtonClick);
			// 
			// _tbrView_Button10
			// 
			this._tbrView_Button10.Name = "_tbrView_Button10";
			this._tbrView_Button10.Size = new System.Drawing.Size(6, 82);
			// 
			// btnAssignPipeID
			// 
			this.btnAssignPipeID.Image = ((System.Drawing.Image)(resources.GetObject("btnAssignPipeID.Image")));
			this.btnAssignPipeID.Name = "btnAssignPipeID";
			this.btnAssignPipeID.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.btnAssignPipeID.Size = new System.Drawing.Size(58, 75);
			this.btnAssignPipeID.Tag = "AssignPipeID";
			this.btnAssignPipeID.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.btnAssignPipeID.ToolTipText = "Assign Pipe ID";
			this.btnAssignPipeID.Click += new System.EventHandler(this.tbrView_ButtonClick);
			// 
			// txtFieldDescript
			// 
			this.txtFieldDescript.AcceptsReturn = true;
			this.txtFieldDescript.BackColor = System.Drawing.SystemColors.Info;
			this.txtFieldDescript.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtFieldDescript.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.txtFieldDescript.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtFieldDescript.Location = new System.Drawing.Point(138, 990);
			this.txtFieldDescript.Margin = new System.Windows.Forms.Padding(6);
			this.txtFieldDescript.MaxLength = 0;
			this.txtFieldDescript.Multiline = true;
			this.txtFieldDescript.Name = "txtFieldDescript";
			this.txtFieldDescript.ReadOnly = true;
			this.txtFieldDescript.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.txtFieldDescript.Size = new System.Drawing.Size(446, 121);
			this.txtFieldDescript.TabIndex = 8;
			this.txtFieldDescript.Visible = false;
			// 
			// _spdEdit_0
			// 
			this._spdEdit_0.AccessibleDescription = "";
			this._spdEdit_0.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this._spdEdit_0.Location = new System.Drawing.Point(119, 146);
			this._spdEdit_0.Margin = new System.Windows.Forms.Padding(6);
			this._spdEdit_0.Name = "_spdEdit_0";
			this._spdEdit_0.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this._spdEdit_0_Sheet1 });
			this._spdEdit_0.Size = new System.Drawing.Size(316, 162);
			this._spdEdit_0.TabIndex = 11;
			this._spdEdit_0.Visible = false;
			this._spdEdit_0.EditModeOn += new System.EventHandler(this.spdEdit_EditMode);
			this._spdEdit_0.EditModeOff += new System.EventHandler(this.spdEdit_EditMode);
			this._spdEdit_0.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.spdEdit_Change);
			this._spdEdit_0.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.spdEdit_LeaveCell);
			this._spdEdit_0.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spdEdit_CellClick);
			this._spdEdit_0.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.spdEdit_ButtonClicked);
			this._spdEdit_0.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this._spdEdit_PreviewKeyDown);
			// 
			// _spdEdit_0_Sheet1
			// 
			this._spdEdit_0_Sheet1.Reset();
			this._spdEdit_0_Sheet1.SheetName = "Sheet1";
			this._spdEdit_0_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this._spdEdit_0_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
			this._spdEdit_0_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
			this._spdEdit_0_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
			this._spdEdit_0_Sheet1.ColumnHeader.Visible = false;
			this._spdEdit_0_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.DefaultStyle.Locked = false;
			this._spdEdit_0_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.FilterBar.DefaultStyle.Locked = false;
			this._spdEdit_0_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.FilterBarHeaderStyle.Locked = false;
			this._spdEdit_0_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.RowHeader.DefaultStyle.Locked = false;
			this._spdEdit_0_Sheet1.RowHeader.Visible = false;
			this._spdEdit_0_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_0_Sheet1.SheetCornerStyle.Locked = false;
			this._spdEdit_0_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this._spdEdit_0_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// _spdEdit_1
			// 
			this._spdEdit_1.AccessibleDescription = "";
			this._spdEdit_1.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this._spdEdit_1.Location = new System.Drawing.Point(162, 426);
			this._spdEdit_1.Margin = new System.Windows.Forms.Padding(6);
			this._spdEdit_1.Name = "_spdEdit_1";
			this._spdEdit_1.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this._spdEdit_1_Sheet1 });
			this._spdEdit_1.Size = new System.Drawing.Size(316, 162);
			this._spdEdit_1.TabIndex = 10;
			this._spdEdit_1.Visible = false;
			this._spdEdit_1.EditModeOn += new System.EventHandler(this.spdEdit_EditMode);
			this._spdEdit_1.EditModeOff += new System.EventHandler(this.spdEdit_EditMode);
			this._spdEdit_1.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.spdEdit_Change);
			this._spdEdit_1.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.spdEdit_LeaveCell);
			this._spdEdit_1.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spdEdit_CellClick);
			this._spdEdit_1.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.spdEdit_ButtonClicked);
			this._spdEdit_1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this._spdEdit_PreviewKeyDown);
			// 
			// _spdEdit_1_Sheet1
			// 
			this._spdEdit_1_Sheet1.Reset();
			this._spdEdit_1_Sheet1.SheetName = "Sheet1";
			this._spdEdit_1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this._spdEdit_1_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
			this._spdEdit_1_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
			this._spdEdit_1_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
			this._spdEdit_1_Sheet1.ColumnHeader.Visible = false;
			this._spdEdit_1_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.DefaultStyle.Locked = false;
			this._spdEdit_1_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.FilterBar.DefaultStyle.Locked = false;
			this._spdEdit_1_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.FilterBarHeaderStyle.Locked = false;
			this._spdEdit_1_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.RowHeader.DefaultStyle.Locked = false;
			this._spdEdit_1_Sheet1.RowHeader.Visible = false;
			this._spdEdit_1_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_1_Sheet1.SheetCornerStyle.Locked = false;
			this._spdEdit_1_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this._spdEdit_1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// _spdEdit_2
			// 
			this._spdEdit_2.AccessibleDescription = "";
			this._spdEdit_2.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this._spdEdit_2.Location = new System.Drawing.Point(159, 648);
			this._spdEdit_2.Margin = new System.Windows.Forms.Padding(6);
			this._spdEdit_2.Name = "_spdEdit_2";
			this._spdEdit_2.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this._spdEdit_2_Sheet1 });
			this._spdEdit_2.Size = new System.Drawing.Size(316, 162);
			this._spdEdit_2.TabIndex = 9;
			this._spdEdit_2.Visible = false;
			this._spdEdit_2.EditModeOn += new System.EventHandler(this.spdEdit_EditMode);
			this._spdEdit_2.EditModeOff += new System.EventHandler(this.spdEdit_EditMode);
			this._spdEdit_2.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.spdEdit_Change);
			this._spdEdit_2.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.spdEdit_LeaveCell);
			this._spdEdit_2.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spdEdit_CellClick);
			this._spdEdit_2.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.spdEdit_ButtonClicked);
			this._spdEdit_2.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this._spdEdit_PreviewKeyDown);
			// 
			// _spdEdit_2_Sheet1
			// 
			this._spdEdit_2_Sheet1.Reset();
			this._spdEdit_2_Sheet1.SheetName = "Sheet1";
			this._spdEdit_2_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this._spdEdit_2_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
			this._spdEdit_2_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
			this._spdEdit_2_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
			this._spdEdit_2_Sheet1.ColumnHeader.Visible = false;
			this._spdEdit_2_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.DefaultStyle.Locked = false;
			this._spdEdit_2_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.FilterBar.DefaultStyle.Locked = false;
			this._spdEdit_2_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.FilterBarHeaderStyle.Locked = false;
			this._spdEdit_2_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.RowHeader.DefaultStyle.Locked = false;
			this._spdEdit_2_Sheet1.RowHeader.Visible = false;
			this._spdEdit_2_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
			this._spdEdit_2_Sheet1.SheetCornerStyle.Locked = false;
			this._spdEdit_2_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this._spdEdit_2_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// conDocWinUDF
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(17F, 41F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._spdEdit_0);
			this.Controls.Add(this._spdEdit_1);
			this.Controls.Add(this._spdEdit_2);
			this.Controls.Add(this.txtFieldDescript);
			this.Controls.Add(this.tbrView);
			this.Margin = new System.Windows.Forms.Padding(6);
			this.Name = "conDocWinUDF";
			this.Size = new System.Drawing.Size(729, 1443);
			this.Load += new System.EventHandler(this.conDocWinUDF_Load);
			this.Resize += new System.EventHandler(this.conDocWinUDF_Resize);
			this.tbrView.ResumeLayout(false);
			this.tbrView.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._spdEdit_0)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._spdEdit_0_Sheet1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._spdEdit_1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._spdEdit_1_Sheet1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._spdEdit_2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._spdEdit_2_Sheet1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
