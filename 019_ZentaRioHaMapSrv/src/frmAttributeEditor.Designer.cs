namespace ZentaRio.HaMapSrv
{
    partial class frmAttributeEditor
    {
        private const FarPoint.Win.Spread.LegacyBehaviors SpreadLegacyBehaviors = (FarPoint.Win.Spread.LegacyBehaviors)29;

        private System.ComponentModel.IContainer components;

        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.ToolStripMenuItem popCut;
        public System.Windows.Forms.ToolStripMenuItem popCopy;
        public System.Windows.Forms.ToolStripMenuItem popPaste;
        public System.Windows.Forms.ToolStripMenuItem popEdit;
        public System.Windows.Forms.MenuStrip MainMenu1;
        public System.Windows.Forms.ImageList imglist;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        public System.Windows.Forms.TabPage _ssTab_TabPage5;
        private FarPoint.Win.Spread.FpSpread fpSpread6;
        private FarPoint.Win.Spread.SheetView sheetView5;
        public System.Windows.Forms.TabPage _ssTab_TabPage4;
        private FarPoint.Win.Spread.FpSpread fpSpread5;
        private FarPoint.Win.Spread.SheetView sheetView4;
        public System.Windows.Forms.TabPage _ssTab_TabPage3;
        private FarPoint.Win.Spread.FpSpread fpSpread4;
        private FarPoint.Win.Spread.SheetView sheetView3;
        public System.Windows.Forms.TabPage _ssTab_TabPage2;
        private FarPoint.Win.Spread.FpSpread fpSpread3;
        private FarPoint.Win.Spread.SheetView sheetView2;
        public System.Windows.Forms.TabPage _ssTab_TabPage1;
        private FarPoint.Win.Spread.FpSpread fpSpread2;
        private FarPoint.Win.Spread.SheetView sheetView1;
        public System.Windows.Forms.TabPage _ssTab_TabPage0;
        private FarPoint.Win.Spread.FpSpread fpSpread1;
        private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;
        public System.Windows.Forms.TabControl ssTab;
        public System.Windows.Forms.ToolStripButton Save;
        public System.Windows.Forms.ToolStripButton SaveAll;
        public System.Windows.Forms.ToolStripSeparator _tBar_Button3;
        public System.Windows.Forms.ToolStripButton Geometry;
        public System.Windows.Forms.ToolStripButton Information;
        public System.Windows.Forms.ToolStripButton Modeling;
        public System.Windows.Forms.ToolStripButton Output;
        public System.Windows.Forms.ToolStripSeparator _tBar_Button8;
        public System.Windows.Forms.ToolStripButton Acending;
        public System.Windows.Forms.ToolStripButton Decending;
        public System.Windows.Forms.ToolStripSeparator _tBar_Button11;
        public System.Windows.Forms.ToolStripButton BlockEditing;
        public System.Windows.Forms.ToolStrip tBar;

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(Disposing);
        }

        private static void InitSheetView(FarPoint.Win.Spread.SheetView sheet)
        {
            sheet.Reset();
            sheet.SheetName = "Sheet1";
            sheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            var styles = new GrapeCity.Spreadsheet.Win.BaseStyleInfo[]
            {
                sheet.ColumnFooter.DefaultStyle,
                sheet.ColumnFooterSheetCornerStyle,
                sheet.ColumnHeader.DefaultStyle,
                sheet.DefaultStyle,
                sheet.FilterBar.DefaultStyle,
                sheet.FilterBarHeaderStyle,
                sheet.RowHeader.DefaultStyle,
                sheet.SheetCornerStyle
            };
            foreach (var style in styles)
            {
                style.BackColor = System.Drawing.Color.Empty;
                style.ForeColor = System.Drawing.Color.Empty;
                style.Locked = false;
            }
            sheet.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
        }

        private void InitSpreadPage(System.ComponentModel.ComponentResourceManager resources,
            System.Windows.Forms.TabPage page, string pageName,
            FarPoint.Win.Spread.FpSpread spread, string spreadName,
            FarPoint.Win.Spread.SheetView sheet, bool autoRowHeaderWidth)
        {
            page.Controls.Add(spread);
            resources.ApplyResources(page, pageName);
            page.Name = pageName;
            resources.ApplyResources(spread, spreadName);
            spread.Name = spreadName;
            if (autoRowHeaderWidth)
                spread.RowHeaderAutoWidthMax = -1;
            spread.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { sheet });
            spread.ClipboardPasted += new FarPoint.Win.Spread.ClipboardPastedEventHandler(spd_ClipboardPasted);
            spread.Change += new FarPoint.Win.Spread.ChangeEventHandler(spd_Change);
            spread.EditChange += new FarPoint.Win.Spread.EditorNotifyEventHandler(spd_EditChange);
            spread.MouseUp += new System.Windows.Forms.MouseEventHandler(spd_MouseUpEvent);
            InitSheetView(sheet);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAttributeEditor));
            ToolTip1 = new System.Windows.Forms.ToolTip(components);
            MainMenu1 = new System.Windows.Forms.MenuStrip();
            editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            popEdit = new System.Windows.Forms.ToolStripMenuItem();
            popCut = new System.Windows.Forms.ToolStripMenuItem();
            popCopy = new System.Windows.Forms.ToolStripMenuItem();
            popPaste = new System.Windows.Forms.ToolStripMenuItem();
            imglist = new System.Windows.Forms.ImageList(components);
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            _ssTab_TabPage5 = new System.Windows.Forms.TabPage();
            fpSpread6 = new FarPoint.Win.Spread.FpSpread(SpreadLegacyBehaviors);
            sheetView5 = new FarPoint.Win.Spread.SheetView();
            _ssTab_TabPage4 = new System.Windows.Forms.TabPage();
            fpSpread5 = new FarPoint.Win.Spread.FpSpread(SpreadLegacyBehaviors);
            sheetView4 = new FarPoint.Win.Spread.SheetView();
            _ssTab_TabPage3 = new System.Windows.Forms.TabPage();
            fpSpread4 = new FarPoint.Win.Spread.FpSpread(SpreadLegacyBehaviors);
            sheetView3 = new FarPoint.Win.Spread.SheetView();
            _ssTab_TabPage2 = new System.Windows.Forms.TabPage();
            fpSpread3 = new FarPoint.Win.Spread.FpSpread(SpreadLegacyBehaviors);
            sheetView2 = new FarPoint.Win.Spread.SheetView();
            _ssTab_TabPage1 = new System.Windows.Forms.TabPage();
            fpSpread2 = new FarPoint.Win.Spread.FpSpread(SpreadLegacyBehaviors);
            sheetView1 = new FarPoint.Win.Spread.SheetView();
            _ssTab_TabPage0 = new System.Windows.Forms.TabPage();
            fpSpread1 = new FarPoint.Win.Spread.FpSpread(SpreadLegacyBehaviors);
            fpSpread1_Sheet1 = new FarPoint.Win.Spread.SheetView();
            ssTab = new System.Windows.Forms.TabControl();
            Save = new System.Windows.Forms.ToolStripButton();
            SaveAll = new System.Windows.Forms.ToolStripButton();
            _tBar_Button3 = new System.Windows.Forms.ToolStripSeparator();
            Geometry = new System.Windows.Forms.ToolStripButton();
            Information = new System.Windows.Forms.ToolStripButton();
            Modeling = new System.Windows.Forms.ToolStripButton();
            Output = new System.Windows.Forms.ToolStripButton();
            _tBar_Button8 = new System.Windows.Forms.ToolStripSeparator();
            Acending = new System.Windows.Forms.ToolStripButton();
            Decending = new System.Windows.Forms.ToolStripButton();
            _tBar_Button11 = new System.Windows.Forms.ToolStripSeparator();
            BlockEditing = new System.Windows.Forms.ToolStripButton();
            tBar = new System.Windows.Forms.ToolStrip();
            MainMenu1.SuspendLayout();
            contextMenuStrip1.SuspendLayout();
            _ssTab_TabPage5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)fpSpread6).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sheetView5).BeginInit();
            _ssTab_TabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)fpSpread5).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sheetView4).BeginInit();
            _ssTab_TabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)fpSpread4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sheetView3).BeginInit();
            _ssTab_TabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)fpSpread3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sheetView2).BeginInit();
            _ssTab_TabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)fpSpread2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sheetView1).BeginInit();
            _ssTab_TabPage0.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)fpSpread1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)fpSpread1_Sheet1).BeginInit();
            ssTab.SuspendLayout();
            tBar.SuspendLayout();
            SuspendLayout();
            //
            // MainMenu1
            //
            MainMenu1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { editToolStripMenuItem });
            resources.ApplyResources(MainMenu1, "MainMenu1");
            MainMenu1.Name = "MainMenu1";
            //
            // editToolStripMenuItem
            //
            editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { cutToolStripMenuItem, copyToolStripMenuItem, pasteToolStripMenuItem });
            editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(editToolStripMenuItem, "editToolStripMenuItem");
            //
            // cutToolStripMenuItem
            //
            cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            resources.ApplyResources(cutToolStripMenuItem, "cutToolStripMenuItem");
            cutToolStripMenuItem.Click += new System.EventHandler(popCut_Click);
            //
            // copyToolStripMenuItem
            //
            copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(copyToolStripMenuItem, "copyToolStripMenuItem");
            copyToolStripMenuItem.Click += new System.EventHandler(popCopy_Click);
            //
            // pasteToolStripMenuItem
            //
            pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(pasteToolStripMenuItem, "pasteToolStripMenuItem");
            pasteToolStripMenuItem.Click += new System.EventHandler(popPaste_Click);
            //
            // popEdit
            //
            popEdit.Name = "popEdit";
            resources.ApplyResources(popEdit, "popEdit");
            //
            // popCut
            //
            popCut.Name = "popCut";
            resources.ApplyResources(popCut, "popCut");
            popCut.Click += new System.EventHandler(popCut_Click);
            //
            // popCopy
            //
            popCopy.Name = "popCopy";
            resources.ApplyResources(popCopy, "popCopy");
            popCopy.Click += new System.EventHandler(popCopy_Click);
            //
            // popPaste
            //
            popPaste.Name = "popPaste";
            resources.ApplyResources(popPaste, "popPaste");
            popPaste.Click += new System.EventHandler(popPaste_Click);
            //
            // imglist
            //
            imglist.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            imglist.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imglist.ImageStream");
            imglist.TransparentColor = System.Drawing.Color.FromArgb(0, 128, 128);
            for (int nImage = 0; nImage <= 8; nImage++)
                imglist.Images.SetKeyName(nImage, "");
            //
            // contextMenuStrip1
            //
            contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { popCut, popCopy, popPaste, popEdit });
            contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(contextMenuStrip1, "contextMenuStrip1");
            //
            // tab pages and spreads
            //
            InitSpreadPage(resources, _ssTab_TabPage5, "_ssTab_TabPage5", fpSpread6, "fpSpread6", sheetView5, true);
            InitSpreadPage(resources, _ssTab_TabPage4, "_ssTab_TabPage4", fpSpread5, "fpSpread5", sheetView4, false);
            InitSpreadPage(resources, _ssTab_TabPage3, "_ssTab_TabPage3", fpSpread4, "fpSpread4", sheetView3, false);
            InitSpreadPage(resources, _ssTab_TabPage2, "_ssTab_TabPage2", fpSpread3, "fpSpread3", sheetView2, false);
            InitSpreadPage(resources, _ssTab_TabPage1, "_ssTab_TabPage1", fpSpread2, "fpSpread2", sheetView1, false);
            InitSpreadPage(resources, _ssTab_TabPage0, "_ssTab_TabPage0", fpSpread1, "fpSpread1", fpSpread1_Sheet1, true);
            //
            // ssTab
            //
            ssTab.Controls.Add(_ssTab_TabPage0);
            ssTab.Controls.Add(_ssTab_TabPage1);
            ssTab.Controls.Add(_ssTab_TabPage2);
            ssTab.Controls.Add(_ssTab_TabPage3);
            ssTab.Controls.Add(_ssTab_TabPage4);
            ssTab.Controls.Add(_ssTab_TabPage5);
            resources.ApplyResources(ssTab, "ssTab");
            ssTab.Name = "ssTab";
            ssTab.SelectedIndex = 0;
            ssTab.SelectedIndexChanged += new System.EventHandler(ssTab_SelectedIndexChanged);
            //
            // toolbar items
            //
            resources.ApplyResources(Save, "Save");
            Save.Name = "Save";
            Save.Click += new System.EventHandler(tBar_ButtonClick);
            resources.ApplyResources(SaveAll, "SaveAll");
            SaveAll.Name = "SaveAll";
            SaveAll.Click += new System.EventHandler(tBar_ButtonClick);
            _tBar_Button3.Name = "_tBar_Button3";
            resources.ApplyResources(_tBar_Button3, "_tBar_Button3");
            _tBar_Button3.Click += new System.EventHandler(tBar_ButtonClick);
            resources.ApplyResources(Geometry, "Geometry");
            Geometry.Name = "Geometry";
            Geometry.Click += new System.EventHandler(tBar_ButtonClick);
            resources.ApplyResources(Information, "Information");
            Information.Name = "Information";
            Information.Click += new System.EventHandler(tBar_ButtonClick);
            resources.ApplyResources(Modeling, "Modeling");
            Modeling.Name = "Modeling";
            Modeling.Click += new System.EventHandler(tBar_ButtonClick);
            resources.ApplyResources(Output, "Output");
            Output.Name = "Output";
            Output.Click += new System.EventHandler(tBar_ButtonClick);
            _tBar_Button8.Name = "_tBar_Button8";
            resources.ApplyResources(_tBar_Button8, "_tBar_Button8");
            _tBar_Button8.Click += new System.EventHandler(tBar_ButtonClick);
            resources.ApplyResources(Acending, "Acending");
            Acending.Name = "Acending";
            Acending.Click += new System.EventHandler(tBar_ButtonClick);
            resources.ApplyResources(Decending, "Decending");
            Decending.Name = "Decending";
            Decending.Click += new System.EventHandler(tBar_ButtonClick);
            _tBar_Button11.Name = "_tBar_Button11";
            resources.ApplyResources(_tBar_Button11, "_tBar_Button11");
            _tBar_Button11.Click += new System.EventHandler(tBar_ButtonClick);
            resources.ApplyResources(BlockEditing, "BlockEditing");
            BlockEditing.Name = "BlockEditing";
            BlockEditing.Click += new System.EventHandler(tBar_ButtonClick);
            //
            // tBar
            //
            tBar.ImageList = imglist;
            tBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { Save, SaveAll, _tBar_Button3, Geometry, Information, Modeling, Output, _tBar_Button8, Acending, Decending, _tBar_Button11, BlockEditing });
            resources.ApplyResources(tBar, "tBar");
            tBar.Name = "tBar";
            //
            // frmAttributeEditor
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Control;
            Controls.Add(ssTab);
            Controls.Add(tBar);
            Controls.Add(MainMenu1);
            KeyPreview = true;
            Name = "frmAttributeEditor";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(frmAttributeEditor_FormClosing);
            Load += new System.EventHandler(frmAttributeEditor_Load);
            KeyUp += new System.Windows.Forms.KeyEventHandler(frmAttributeEditor_KeyUp);
            Resize += new System.EventHandler(frmAttributeEditor_Resize);
            MainMenu1.ResumeLayout(false);
            MainMenu1.PerformLayout();
            contextMenuStrip1.ResumeLayout(false);
            _ssTab_TabPage5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)fpSpread6).EndInit();
            ((System.ComponentModel.ISupportInitialize)sheetView5).EndInit();
            _ssTab_TabPage4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)fpSpread5).EndInit();
            ((System.ComponentModel.ISupportInitialize)sheetView4).EndInit();
            _ssTab_TabPage3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)fpSpread4).EndInit();
            ((System.ComponentModel.ISupportInitialize)sheetView3).EndInit();
            _ssTab_TabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)fpSpread3).EndInit();
            ((System.ComponentModel.ISupportInitialize)sheetView2).EndInit();
            _ssTab_TabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)fpSpread2).EndInit();
            ((System.ComponentModel.ISupportInitialize)sheetView1).EndInit();
            _ssTab_TabPage0.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)fpSpread1).EndInit();
            ((System.ComponentModel.ISupportInitialize)fpSpread1_Sheet1).EndInit();
            ssTab.ResumeLayout(false);
            tBar.ResumeLayout(false);
            tBar.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
