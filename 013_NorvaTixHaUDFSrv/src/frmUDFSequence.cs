/*
 * Builds and fills a form for the sequences of the active flushing run: a list of sequences, a
 * valve-operation grid, two hydrant parameter grids and four read-only result grids. Init runs
 * three steps in a fixed order: InitData resets the zoom extent and wraps the two parameter
 * spreads, InitControl labels and lays out every grid using the current output units, and ReadData
 * fills the sequence list. ReadData queries the sequence table for the active run, picks one row
 * and passes it to lstView_ItemClick. InitControl reads the unit flags and ReadData reads the
 * active-sequence index from the shared m_oUDFInfo. ReloadForm repeats only the ReadData step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;
using NorvaTix.HaUDFPublisher;
using NorvaTix.HaUDFSrv.Controls;
using Microsoft.VisualBasic;
using FpSpread = FarPoint.Win.Spread.FpSpread;
using SheetView = FarPoint.Win.Spread.SheetView;

namespace NorvaTix.HaUDFSrv
{
    internal partial class frmUDFSequence : Form
    {
        #region Singleton

        /// <summary>
        /// Returns the form held in the static m_instance field.
        /// </summary>
        public static frmUDFSequence Instance => m_instance;
        #endregion

        #region Private & Internal Variables

        private static frmUDFSequence m_instance;
        // handle to "Operations" tab spread
        FpSpreadWrap spdValveOp;
        // Results tab
        private FpSpreadWrap spdWrapResult;
        private FpSpreadWrap spdWrapJunct;
        private FpSpreadWrap spdWrapHighPressJunct;
        private FpSpreadWrap spdWrapHighVelocityPipe;
        /// <summary>
        /// InitData sets all four zoom-extent bounds back to 0.0 on every Init call.
        /// </summary>
        private double m_rMinX, m_rMaxX, m_rMinY, m_rMaxY; /* Zoom to extent list */
        /// <summary>
        /// Init clears this flag to false at the start of each initialization.
        /// </summary>
        public bool m_bOk = false;
        private bool m_bBeingEdit = false;             // no allow to input to control while list view active index changed
        private ListViewItem m_oActLstItem;
        private int _sequenceLoadStamp = 0;
        /// <summary>
        /// Set by Init before any other step runs. InitControl reads its gallon and fixed-flow-unit
        /// flags, and ReadData reads its 1-based active-sequence index.
        /// </summary>
        private CHaUDFInfo m_oUDFInfo;
        /// <summary>
        /// Holds two wrappers, created by InitData: index 0 wraps fpSpreadParam1 and index 1 wraps
        /// fpSpreadParam2. InitControl lays out both in one loop, so the list must exist before
        /// InitControl runs.
        /// </summary>
        private List<FpSpreadWrap> spdParameter;

        #endregion

        #region Controls

        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.Button cmdUp;
        public System.Windows.Forms.Button cmdDown;
        public System.Windows.Forms.ListView lstView;
        public System.Windows.Forms.GroupBox Frame6;
        public System.Windows.Forms.ImageList imgNetwork;
        public System.Windows.Forms.Label Label6;
        public System.Windows.Forms.Label Label1;
        public System.Windows.Forms.Label Label2;
        public System.Windows.Forms.Label Label3;
        public System.Windows.Forms.TextBox txtDuration;
        public System.Windows.Forms.TextBox txtTurnovers;
        public System.Windows.Forms.RadioButton optFlushTimeTotal;
        public System.Windows.Forms.RadioButton optFlushTimeTurnover;
        public System.Windows.Forms.Panel Picture1;
        public System.Windows.Forms.GroupBox Frame7;
        public System.Windows.Forms.Button cmdValidate;
        public System.Windows.Forms.ListBox lstPipe;
        public System.Windows.Forms.Button cmdAddPipe;
        public System.Windows.Forms.TextBox txtPipe;
        public System.Windows.Forms.Button cmdSelectPipe;
        public System.Windows.Forms.Button cmdRemovePipe;
        public System.Windows.Forms.Button cmdClearPipe;
        public System.Windows.Forms.Button cmdDeletePipe;
        public System.Windows.Forms.Button cmdHighlightPipes;
        public System.Windows.Forms.Label Label4;
        public System.Windows.Forms.GroupBox Frame1;
        public System.Windows.Forms.TextBox txtRunID;
        public System.Windows.Forms.TextBox txtLength;
        public System.Windows.Forms.TextBox txtDate;
        public System.Windows.Forms.TextBox txtStartTime;
        public System.Windows.Forms.TabPage _sstab_TabPage0;
        public System.Windows.Forms.TextBox txtHydrant1;
        public System.Windows.Forms.Button cmdHydrant1;
        public System.Windows.Forms.TextBox txtHydrant2;
        public System.Windows.Forms.Button cmdHydrant2;
        public System.Windows.Forms.ComboBox cmbHydrant1;
        public System.Windows.Forms.ComboBox cmbHydrant2;
        public System.Windows.Forms.Label Label16;
        public System.Windows.Forms.Label Label17;
        public System.Windows.Forms.Label Label18;
        public System.Windows.Forms.Label Label19;
        public System.Windows.Forms.GroupBox Frame5;
        public System.Windows.Forms.Button cmdCloseValve;
        public System.Windows.Forms.TextBox txtValve;
        public System.Windows.Forms.Button cmdAddValve;
        public System.Windows.Forms.Button cmdClearValve;
        public System.Windows.Forms.Button cmdRemoveValve;
        public System.Windows.Forms.Button cmdDeleteValve;
        public System.Windows.Forms.Button cmdHighlightClosedValves;
        public System.Windows.Forms.Button cmdOpenValve;
        public System.Windows.Forms.Button cmdListValve;
        public System.Windows.Forms.Label Label7;
        public System.Windows.Forms.GroupBox Frame4;
        public System.Windows.Forms.TabPage _sstab_TabPage1;
        public System.Windows.Forms.RadioButton optSelectedHydrantSecondary;
        public System.Windows.Forms.RadioButton optSelectedHydrantPrimary;
        public System.Windows.Forms.Panel Picture2;
        public System.Windows.Forms.TextBox txtWQName0;
        public System.Windows.Forms.TextBox txtWQBefore0;
        public System.Windows.Forms.TextBox txtWQAfter0;
        public System.Windows.Forms.TextBox txtWQAfter1;
        public System.Windows.Forms.TextBox txtWQBefore1;
        public System.Windows.Forms.TextBox txtWQName1;
        public System.Windows.Forms.Label Label15;
        public System.Windows.Forms.Label Label14;
        public System.Windows.Forms.Label Label13;
        public System.Windows.Forms.GroupBox Frame3;
        public System.Windows.Forms.TextBox txtDISAfter0;
        public System.Windows.Forms.TextBox txtDISBefore0;
        public System.Windows.Forms.TextBox txtDISName0;
        public System.Windows.Forms.TextBox txtDISName1;
        public System.Windows.Forms.TextBox txtDISBefore1;
        public System.Windows.Forms.TextBox txtDISAfter1;
        public System.Windows.Forms.Label Label12;
        public System.Windows.Forms.Label Label11;
        public System.Windows.Forms.Label Label10;
        public System.Windows.Forms.GroupBox Frame2;
        public System.Windows.Forms.TextBox txtNTUAfter0;
        public System.Windows.Forms.TextBox txtNTUBefore0;
        public System.Windows.Forms.TextBox txtNTUBefore1;
        public System.Windows.Forms.TextBox txtNTUAfter1;
        public System.Windows.Forms.Label Label9;
        public System.Windows.Forms.Label Label8;
        public System.Windows.Forms.TabPage _sstab_TabPage2;
        public System.Windows.Forms.TabPage _sstab_TabPage3;
        public System.Windows.Forms.TabPage _sstab_TabPage4;
        public System.Windows.Forms.TextBox txtNote;
        public System.Windows.Forms.TabPage _sstab_TabPage5;
        public System.Windows.Forms.TabControl sstab;
        public System.Windows.Forms.ToolStripButton _tBar_Button1;
        public System.Windows.Forms.ToolStripButton _tBar_Button2;
        public System.Windows.Forms.ToolStripButton _tBar_Button3;
        public System.Windows.Forms.ToolStripButton _tBar_Button4;
        public System.Windows.Forms.ToolStripButton _tBar_Button5;
        public System.Windows.Forms.ToolStripSeparator _tBar_Button6;
        public System.Windows.Forms.ToolStripButton _tBar_Button7;
        public System.Windows.Forms.ToolStripButton _tBar_Button8;
        public System.Windows.Forms.ToolStripSeparator _tBar_Button9;
        public System.Windows.Forms.ToolStripButton _tBar_Status;
        public System.Windows.Forms.ToolStripButton _tBar_Button11;
        public System.Windows.Forms.ToolStripButton _tBar_Button12;
        public System.Windows.Forms.ToolStripButton _tBar_Button13;
        public System.Windows.Forms.ToolStripSeparator _tBar_Button14;
        public System.Windows.Forms.ToolStripButton _tBar_Button15;
        public System.Windows.Forms.ToolStripButton _tBar_Button16;
        public System.Windows.Forms.ToolStrip tBar;
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.Button cmdSelPath;
        public System.Windows.Forms.Button cmdSort;
        private FpSpread fpSpdValveOp;
        private SheetView fpSpdValveOp_Sheet1;
        private FpSpread fpSpreadParam1;
        private SheetView fpSpreadParam1_Sheet1;
        private FpSpread fpSpreadParam2;
        private SheetView fpSpreadParam2_Sheet1;
        private FpSpread fpdResult;
        private SheetView fpdResult_Sheet1;
        private FpSpread fpspdCriticalJunct;
        private SheetView fpspdCriticalJunct_Sheet1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton optZoomExtent1;
        private System.Windows.Forms.RadioButton optZoomExtent0;
        private System.Windows.Forms.Button btnDefineExtent;
        private System.Windows.Forms.Button btnVisibleExtent;
        public System.Windows.Forms.TextBox txtEmitterCoeffMult2;
        public System.Windows.Forms.Label lblEmitterCoefMulti2;
        public System.Windows.Forms.TextBox txtEmitterCoeffMult;
        public System.Windows.Forms.Label label5;
        private System.Windows.Forms.TabPage tabPage1;
        private FpSpread spdHighPressJct;
        private SheetView spdHighPressJct_Sheet1;
        private System.Windows.Forms.TabPage tabPage2;
        private FpSpread spdHighVelocityPipes;
        private SheetView spdHighVelocityPipes_Sheet1;
        private System.Windows.Forms.CheckBox chkShowPrev;

        #endregion

        #region Initialization

        // ReloadForm: Called when a datasource has been successfully connected again after a "Data Status Missing" situation.
        // All Datasource operations need to be reset and the form reinitialized.
        private bool ReloadForm()
        {
            // Only the sequence list and the selected sequence are rebuilt here. InitControl is
            // not run again, so the unit captions and grid layouts set by the last Init stay
            // unchanged.
            m_bBeingEdit = false;  // no allow to input to control while list view active index changed
            return ReadData(); // added to handle form reload on switching between DB's of same type
        }

        //  Init: Sets up the form and loads the initial information from the DBs
        //  for the default FLush Run Name.
        public bool Init(CHaUDFInfo oUDFInfo)
        {
            // Call the initialization in order.
            bool Init = false;

            // Both flags are reset first, so a repeated Init never starts with an edit or OK state
            // left over from an earlier run.
            m_bBeingEdit = false;  // no allow to input to control while list view active index changed
            m_bOk = false;         // clear OK state

            // This must be stored before InitControl and ReadData run, because both read fields
            // from it.
            m_oUDFInfo = oUDFInfo;

            // Sets up the global data info for this form to work.
            Init = InitData();

            // Sets Form Controls
            if (Init)
            {
                // Each later step runs only when the step before it returned true. The method
                // therefore returns false at the first step that fails and skips the rest.
                Init = InitControl();
            }

            // Reads Data and Initializes it.
            if (Init)
            {
                // ReadData runs last because it fills controls that InitControl has just set up.
                Init = ReadData();
            }

            return Init;
        }

        // InitData() - Various global initializations.
        private bool InitData()
        {
            // Zoom to extent list
            m_rMinX = 0.0;
            // With all bounds at zero, no zoom extent is defined until something assigns new
            // values.
            m_rMaxX = 0.0;
            m_rMinY = 0.0;
            m_rMaxY = 0.0;

            // create result spread array
            spdParameter = new List<FpSpreadWrap>();
            // InitControl indexes this list in order, so the first entry (fpSpreadParam1) is laid
            // out first, then fpSpreadParam2.
            spdParameter.Add(new FpSpreadWrap(fpSpreadParam1));
            spdParameter.Add(new FpSpreadWrap(fpSpreadParam2));

            return true;
        }

        // InitControl() - Initialize the form controls.
        //
        // Form initialization is done when the form is created also when the unit has changed
        private bool InitControl()
        {
            int UnitFlow = 0, UnitPress = 0;
            string sFlowUnit = "", sFlowUnitFull = "", sPressUnit = "", sVolUnit = "", sLengthUnit = "";
            short DecPlaces = 0;

            mdlHaUDFSrv.GetOutputUnit(ref UnitFlow, ref UnitPress);
            // Flow unit codes up to 4 select feet-based captions, and any higher code selects
            // metric ones. For example, code 2 with m_bUseGallon true gives ft/s, ft and gal,
            // while code 6 gives m/s, m and m^3.
            if (UnitFlow <= 4)
            {
                sFlowUnit = "ft/s";
                sLengthUnit = "ft";
                // The gallon flag only matters for feet-based units; the metric branch always uses
                // m^3 for volume.
                if (m_oUDFInfo.m_bUseGallon)
                {
                    sVolUnit = "gal";
                }
                else
                {
                    sVolUnit = "ft^3";
                }
            }
            else
            {
                sFlowUnit = "m/s";
                sLengthUnit = "m";
                sVolUnit = "m^3";
            }

            // With the fixed-flow-unit flag set, the flow caption is gpm or lps, following the
            // same code-4 split. Otherwise the caption comes from the flow code through
            // CHaCommonMapUtl.GetFlowUnit.
            if (m_oUDFInfo.m_bUseFixFlowUnit)
            {
                if (UnitFlow <= 4)
                {
                    sFlowUnitFull = "gpm";
                }
                else
                {
                    sFlowUnitFull = "lps";
                }
            }
            else
                sFlowUnitFull = CHaCommonMapUtl.GetFlowUnit(UnitFlow);


            // Pressure codes 0, 1 and 2 map to psi, kPa and Meter. Any other code leaves
            // sPressUnit empty, so pressure captions end in an empty " ()".
            switch (UnitPress)
            {
                case 0:
                    sPressUnit = "psi";
                    break;
                case 1:
                    sPressUnit = "kPa";
                    break;
                case 2:
                    sPressUnit = "Meter";
                    break;
            }

            CHaSysMatrics SysMat = new CHaSysMatrics();

            double Width = 0.0;
            // Convert.ToInt16 throws OverflowException if the stored system value is outside the
            // short range. This decimal count is applied to every numeric column set up below.
            DecPlaces = System.Convert.ToInt16(ZentaRio.Common.HxDll.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.DefaultNumberDecimalPlace));

            // Sequence Tab
            lstView.Columns.Clear();
            // Integer division splits the list width one third to two thirds. For example, a width
            // of 300 gives 100 for Sequence and 200 for Description.
            lstView.Columns.Add("ID", "Sequence", lstView.Width / 3);
            lstView.Columns.Add("Description", "Description", 2 * lstView.Width / 3);

            // Operations Tab
            spdValveOp = new FpSpreadWrap(fpSpdValveOp);
            // Columns 1 and 2 each take half of the inner width. Column 0's width is reassigned
            // its own current value.
            spdValveOp.Init(false);
            spdValveOp.set_ColWidth(0, spdValveOp.get_ColWidth(0));
            Width = spdValveOp.InnerWidth();
            spdValveOp.set_ColWidth(1, Width / 2);
            spdValveOp.set_ColWidth(2, Width / 2);
            spdValveOp.MaxCols = 2;
            spdValveOp.MaxRows = 100;
            // Row 0 holds the column captions throughout this method. Data rows start at 1.
            spdValveOp.Row = 0; spdValveOp.Col = 1; spdValveOp.Text = "Valve";
            spdValveOp.Col = 2; spdValveOp.Text = "Status";
            // With Row set to -1, the following cell-type settings apply to column 2 as a whole,
            // so every Status cell becomes a combo box.
            spdValveOp.Row = -1;
            spdValveOp.CellType = FpSpreadWrap.CellTypeComboBox;
            // The combo items are separated by a tab, giving two choices: Open and Close.
            spdValveOp.TypeComboBoxList = "Open\tClose";
            spdValveOp.SetColumnHeaderPreferredHeight();


            // Hydrant Test Tab

            cmbHydrant1.Items.Clear();
            // Both hydrant outlet combos get the same three choices and start on the first one
            // (2.5'').
            cmbHydrant1.Items.Add("2.5''");
            cmbHydrant1.Items.Add("4''");
            cmbHydrant1.Items.Add("Other");
            cmbHydrant1.SelectedIndex = 0;

            cmbHydrant2.Items.Clear();
            cmbHydrant2.Items.Add("2.5''");
            cmbHydrant2.Items.Add("4''");
            cmbHydrant2.Items.Add("Other");
            cmbHydrant2.SelectedIndex = 0;


            // Both parameter spreads receive an identical layout, so the two hydrants show the
            // same rows in the same order.
            var count_for_List_Of_FpSpreadWrap = spdParameter.Count;
            for (short i = 0; i < count_for_List_Of_FpSpreadWrap; i++)
            {
                var fpSpreadWrap = spdParameter[i];
                fpSpreadWrap.Init(false);

                fpSpreadWrap.fpspd.ActiveSheet.LockBackColor = Color.White;
                Width = fpSpreadWrap.InnerWidth();
                // The three column widths are fractions of the inner width: 3/8, 1/3 and 2/7. For
                // example, an inner width of 560 gives about 210, 186.7 and 160.
                fpSpreadWrap.set_ColWidth(1, Width * 3 / 8);
                fpSpreadWrap.set_ColWidth(2, Width * 2 / 6);
                fpSpreadWrap.set_ColWidth(3, Width * 2 / 7);
                fpSpreadWrap.MaxCols = 3;
                // Nine rows hold data rows 1 through 9 below the caption row 0, one row for each
                // parameter written below.
                fpSpreadWrap.MaxRows = 9;
                fpSpreadWrap.fpspd.ActiveSheet.RowHeader.Visible = false;
                fpSpreadWrap.Col = 1; fpSpreadWrap.Row = 0;
                fpSpreadWrap.Text = Properties.Resources.STR_ITEM;
                fpSpreadWrap.Row = -1;
                // Column 1 becomes static text for every row, so the item captions cannot be
                // edited.
                fpSpreadWrap.CellType = FpSpreadWrap.CellTypeStaticText;
                fpSpreadWrap.Row = 0; fpSpreadWrap.Col = 2;
                fpSpreadWrap.Text = Properties.Resources.STR_MODEL_RESULTS;
                fpSpreadWrap.Row = -1;
                // Column 2 (model results) is numeric for all rows. It is locked further down.
                fpSpreadWrap.CellType = FpSpreadWrap.CellTypeNumber;
                fpSpreadWrap.TypeNumberDecPlaces = DecPlaces;
                fpSpreadWrap.Row = 0; fpSpreadWrap.Col = 3;
                fpSpreadWrap.Text = Properties.Resources.STR_FIELD_DATA;

                // Each data row writes its caption with a unit into column 1, then sets the cell
                // type of its column 3 field-data cell one row at a time.
                fpSpreadWrap.Row = 1; fpSpreadWrap.Col = 1;
                fpSpreadWrap.Text = Properties.Resources.STR_STATIC_PRESSURE + string.Format(" ({0})", sPressUnit);
                fpSpreadWrap.Col = 3;
                fpSpreadWrap.CellType = FpSpreadWrap.CellTypeNumber;
                fpSpreadWrap.TypeNumberDecPlaces = DecPlaces;
                fpSpreadWrap.Row = 2; fpSpreadWrap.Col = 1;
                fpSpreadWrap.Text = Properties.Resources.STR_RESIDUAL_PRESSURE + string.Format(" ({0})", sPressUnit);
                fpSpreadWrap.Col = 3;
                fpSpreadWrap.CellType = FpSpreadWrap.CellTypeNumber;
                fpSpreadWrap.TypeNumberDecPlaces = DecPlaces;
                fpSpreadWrap.Row = 3; fpSpreadWrap.Col = 1;
                fpSpreadWrap.Text = Properties.Resources.STR_DISCHARGE_FLOW + string.Format(" ({0})", sFlowUnitFull);
                fpSpreadWrap.Col = 3;
                fpSpreadWrap.CellType = FpSpreadWrap.CellTypeNumber;
                fpSpreadWrap.TypeNumberDecPlaces = DecPlaces;
                fpSpreadWrap.Row = 4; fpSpreadWrap.Col = 1;
                fpSpreadWrap.Text = Properties.Resources.STR_AVAILABLE_FLOW + string.Format(" ({0})", sFlowUnitFull);
                fpSpreadWrap.Col = 3;
                // Rows 4, 6 and 7 get a static-text cell with the String291 resource in column 3
                // instead of a number cell, so no field value is entered there. Rows 1–3, 5, 8 and
                // 9 take numbers.
                fpSpreadWrap.CellType = FpSpreadWrap.CellTypeStaticText;
                fpSpreadWrap.Text = Properties.Resources.String291;
                fpSpreadWrap.Row = 5; fpSpreadWrap.Col = 1;
                fpSpreadWrap.Text = Properties.Resources.STR_TOTAL_FLUSHING_PIPE_LENGTH + string.Format(" ({0})", sLengthUnit);
                fpSpreadWrap.Col = 3;
                fpSpreadWrap.CellType = FpSpreadWrap.CellTypeNumber;
                fpSpreadWrap.TypeNumberDecPlaces = DecPlaces;
                fpSpreadWrap.Row = 6; fpSpreadWrap.Col = 1;
                fpSpreadWrap.Text = Properties.Resources.STR_MIN_FLUSHING_VOLUME + string.Format(" ({0})", sVolUnit);
                fpSpreadWrap.Col = 3;
                fpSpreadWrap.CellType = FpSpreadWrap.CellTypeStaticText;
                fpSpreadWrap.Text = Properties.Resources.String291;
                fpSpreadWrap.Row = 7; fpSpreadWrap.Col = 1;
                fpSpreadWrap.Text = Properties.Resources.STR_MIN_FLUSHING_TIME + string.Format(" ({0})", "min");
                fpSpreadWrap.Col = 3;
                fpSpreadWrap.CellType = FpSpreadWrap.CellTypeStaticText;
                fpSpreadWrap.Text = Properties.Resources.String291;
                fpSpreadWrap.Row = 8; fpSpreadWrap.Col = 1;
                fpSpreadWrap.Text = Properties.Resources.STR_DESIRED_FLUSHING_VOLUME + string.Format(" ({0})", sVolUnit);
                fpSpreadWrap.Col = 3;
                fpSpreadWrap.CellType = FpSpreadWrap.CellTypeNumber;
                fpSpreadWrap.TypeNumberDecPlaces = DecPlaces;
                fpSpreadWrap.Row = 9; fpSpreadWrap.Col = 1;
                fpSpreadWrap.Text = Properties.Resources.STR_DESIRED_FLUSHING_TIME + string.Format(" ({0})", "min");
                fpSpreadWrap.Col = 3;
                fpSpreadWrap.CellType = FpSpreadWrap.CellTypeNumber;
                fpSpreadWrap.TypeNumberDecPlaces = DecPlaces;

                // Only the model-results column is locked. Column 3 stays editable so field data
                // can be typed in.
                fpSpreadWrap.Col = 2; fpSpreadWrap.Row = -1;
                fpSpreadWrap.Lock = true;
                fpSpreadWrap.SetColumnHeaderPreferredHeight();
            }

            // Results Tab
            spdWrapResult = new FpSpreadWrap(fpdResult);
            spdWrapResult.Init(false);
            Width = spdWrapResult.InnerWidth();
            // The four column widths are 2/7, 1/6, 1/6 and 1/4 of the inner width. Together they
            // fill about 87% of it.
            spdWrapResult.set_ColWidth(1, Width * 2 / 7);
            spdWrapResult.set_ColWidth(2, Width * 1 / 6);
            spdWrapResult.set_ColWidth(3, Width * 1 / 6);
            spdWrapResult.set_ColWidth(4, Width * 1 / 4);

            spdWrapResult.MaxCols = 4;
            spdWrapResult.Col = 1;
            spdWrapResult.Row = 0;
            spdWrapResult.Text = "ID";
            spdWrapResult.Row = -1;
            spdWrapResult.CellType = FpSpreadWrap.CellTypeStaticText;
            spdWrapResult.Row = 0;
            spdWrapResult.Col = 2;
            // Velocity uses the short speed unit (ft/s or m/s), while the flow column uses the
            // full flow unit chosen earlier. Shear stress gets no unit suffix.
            spdWrapResult.Text = Properties.Resources.STR_VELOCITY + string.Format(" ({0})", sFlowUnit);
            spdWrapResult.Row = -1;
            spdWrapResult.CellType = FpSpreadWrap.CellTypeNumber;
            spdWrapResult.TypeNumberDecPlaces = DecPlaces;
            spdWrapResult.Row = 0;
            spdWrapResult.Col = 3;
            spdWrapResult.Text = Properties.Resources.STR_FLOW + string.Format(" ({0})", sFlowUnitFull);
            spdWrapResult.Row = -1;
            spdWrapResult.CellType = FpSpreadWrap.CellTypeNumber;
            spdWrapResult.TypeNumberDecPlaces = DecPlaces;
            spdWrapResult.Row = 0;
            spdWrapResult.Col = 4;
            spdWrapResult.Text = Properties.Resources.STR_SHEAR_STRESS;
            spdWrapResult.Row = -1;
            spdWrapResult.CellType = FpSpreadWrap.CellTypeNumber;
            spdWrapResult.TypeNumberDecPlaces = DecPlaces;
            // Setting both Col and Row to -1 before locking makes the entire results sheet
            // read-only.
            spdWrapResult.Col = -1;
            spdWrapResult.Row = -1;
            spdWrapResult.Lock = true;
            spdWrapResult.SetColumnHeaderPreferredHeight();

            // Critical Junctions
            spdWrapJunct = new FpSpreadWrap(fpspdCriticalJunct);
            spdWrapJunct.Init(false);

            // Locked cells in this sheet are drawn with a white background.
            spdWrapJunct.fpspd.ActiveSheet.LockBackColor = Color.White;
            Width = spdWrapJunct.InnerWidth();
            // Both columns follow the same pattern in all three junction and pipe grids below:
            // half and one third of the inner width.
            spdWrapJunct.set_ColWidth(1, Width * 3 / 6);
            spdWrapJunct.set_ColWidth(2, Width * 2 / 6);
            spdWrapJunct.MaxCols = 2;
            spdWrapJunct.Col = 1;
            spdWrapJunct.Row = 0;
            spdWrapJunct.Text = Properties.Resources.STR_CRITICAL_JUNCTION_IDS;
            spdWrapJunct.Row = -1;
            spdWrapJunct.CellType = FpSpreadWrap.CellTypeStaticText;
            spdWrapJunct.Col = 2;
            spdWrapJunct.Row = 0;
            spdWrapJunct.Text = Properties.Resources.STR_PRESSURE + string.Format(" ({0})", sPressUnit);
            spdWrapJunct.Row = -1;
            spdWrapJunct.CellType = FpSpreadWrap.CellTypeNumber;
            spdWrapJunct.TypeNumberDecPlaces = DecPlaces;
            spdWrapJunct.Col = -1;
            spdWrapJunct.Row = -1;
            spdWrapJunct.Lock = true;
            spdWrapJunct.SetColumnHeaderPreferredHeight();
            // The row count is limited to 10 after the header is sized. The high-pressure and
            // high-velocity grids use the same limit.
            spdWrapJunct.MaxRows = 10;

            // High Pressure
            spdWrapHighPressJunct = new FpSpreadWrap(spdHighPressJct);
            spdWrapHighPressJunct.Init(false);

            spdWrapHighPressJunct.fpspd.ActiveSheet.LockBackColor = Color.White;
            Width = spdWrapHighPressJunct.InnerWidth();
            spdWrapHighPressJunct.set_ColWidth(1, Width * 3 / 6);
            spdWrapHighPressJunct.set_ColWidth(2, Width * 2 / 6);
            spdWrapHighPressJunct.MaxCols = 2;
            spdWrapHighPressJunct.Col = 1;
            spdWrapHighPressJunct.Row = 0;
            // This grid repeats the critical-junction layout, with a plain "Junction ID" caption
            // and a pressure column in the same unit.
            spdWrapHighPressJunct.Text = "Junction ID";
            spdWrapHighPressJunct.Row = -1;
            spdWrapHighPressJunct.CellType = FpSpreadWrap.CellTypeStaticText;
            spdWrapHighPressJunct.Col = 2;
            spdWrapHighPressJunct.Row = 0;
            spdWrapHighPressJunct.Text = Properties.Resources.STR_PRESSURE + string.Format(" ({0})", sPressUnit);
            spdWrapHighPressJunct.Row = -1;
            spdWrapHighPressJunct.CellType = FpSpreadWrap.CellTypeNumber;
            spdWrapHighPressJunct.TypeNumberDecPlaces = DecPlaces;
            spdWrapHighPressJunct.Col = -1;
            spdWrapHighPressJunct.Row = -1;
            spdWrapHighPressJunct.Lock = true;
            spdWrapHighPressJunct.SetColumnHeaderPreferredHeight();
            spdWrapHighPressJunct.MaxRows = 10;

            // High Velocity
            spdWrapHighVelocityPipe = new FpSpreadWrap(spdHighVelocityPipes);
            spdWrapHighVelocityPipe.Init(false);

            spdWrapHighVelocityPipe.fpspd.ActiveSheet.LockBackColor = Color.White;
            Width = spdWrapHighVelocityPipe.InnerWidth();
            spdWrapHighVelocityPipe.set_ColWidth(1, Width * 3 / 6);
            spdWrapHighVelocityPipe.set_ColWidth(2, Width * 2 / 6);
            spdWrapHighVelocityPipe.MaxCols = 2;
            spdWrapHighVelocityPipe.Col = 1;
            spdWrapHighVelocityPipe.Row = 0;
            spdWrapHighVelocityPipe.Text = "Pipe ID";
            spdWrapHighVelocityPipe.Row = -1;
            spdWrapHighVelocityPipe.CellType = FpSpreadWrap.CellTypeStaticText;
            spdWrapHighVelocityPipe.Col = 2;
            spdWrapHighVelocityPipe.Row = 0;
            // The velocity caption uses the short speed unit, matching the velocity column on the
            // results grid.
            spdWrapHighVelocityPipe.Text = "Velocity" + string.Format(" ({0})", sFlowUnit);
            spdWrapHighVelocityPipe.Row = -1;
            spdWrapHighVelocityPipe.CellType = FpSpreadWrap.CellTypeNumber;
            spdWrapHighVelocityPipe.TypeNumberDecPlaces = DecPlaces;
            spdWrapHighVelocityPipe.Col = -1;
            spdWrapHighVelocityPipe.Row = -1;
            spdWrapHighVelocityPipe.Lock = true;
            spdWrapHighVelocityPipe.SetColumnHeaderPreferredHeight();
            spdWrapHighVelocityPipe.MaxRows = 10;

            // The tab control is left disabled when layout finishes; nothing in this method
            // enables it again.
            sstab.Enabled = false;

            return true;
        }

        // ReadData() - Read the FLushing Run Data
        private bool ReadData()
        {
            // The result stays false on every path except the one where the sequence table opens
            // and the list is filled.
            bool funReturn = false;
            XDBTable UDFTable = null;
            try
            {
                funReturn = false;
                // clear all items; add later
                lstView.Items.Clear();

                string sRunID = "";
                sRunID = conDocWin.Default.GetActiveFlush(); // get active run id

                // With no active run, the method returns false and leaves the list empty (it was
                // cleared above). No table has been opened yet, so there is nothing to reset.
                if (sRunID.Length < 1) return funReturn;

                // get all runs of this 
                HnRecSet rsRecSet = new HnRecSet();

                int RecordCount = 0;
                int ix = 0;
                string runID = "";
                ListViewItem pList = null;
                int order = 0;

                // A null table skips the fill and falls through to the cleanup at the end. The
                // method then returns false.
                UDFTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq, -999, -999);
                if (UDFTable is not null)
                {
                    // Single quotes in the run ID are doubled before the ID is placed in the
                    // filter text. The results are ordered by the SEQ field.
                    RecordCount = UDFTable.Query("RUN='" + sRunID.Replace("'", "''") + " '", "SEQ", rsRecSet, 1, true);

                    // Records are read 1-based, from 1 through RecordCount. A count of zero adds
                    // no rows.
                    for (ix = 1; ix <= RecordCount; ix++)
                    {
                        // Field 1 is the trimmed run ID, field 5 the sequence order shown as the
                        // item text, and field 2 the description. Rows with an empty run ID are
                        // skipped.
                        runID = CHaStrHandle.StrTrim(rsRecSet.Item(ix).Item(1).Value);
                        order = rsRecSet.Item(ix).Item(5).ToInt32;
                        if (runID.Length > 0)
                        {
                            pList = lstView.Items.Add(order.ToString());
                            pList.Tag = runID;
                            // A newly added item normally has one subitem, so the description is
                            // usually inserted at index 1 rather than overwritten.
                            if (pList.SubItems.Count > 1)
                            {
                                pList.SubItems[1].Text = rsRecSet.Item(ix).Item(2).ToString();
                            }
                            else
                            {
                                pList.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, rsRecSet.Item(ix).Item(2).ToString()));
                            }
                            // The match ignores case, so "run1" and "RUN1" both select and focus
                            // the row.
                            if (runID.ToUpper() == sRunID.ToUpper())
                            {
                                pList.Selected = true;
                                pList.Focused = true;
                            }
                        }
                    }
                    // The table is reset and the reference cleared here, so the shared cleanup
                    // after the try block does not reset it a second time.
                    UDFTable.Reset();
                    UDFTable = null;
                    if (lstView.Items.Count > 0)
                    {
                        // The active sequence is a 1-based position. For example, a value of 3
                        // with 5 rows selects index 2. A value of 0, a negative value or a value
                        // past the last row falls back to the branch below.
                        if (m_oUDFInfo.m_nActiveSequence > 0 && m_oUDFInfo.m_nActiveSequence <= lstView.Items.Count)
                        {
                            lstView.Items[m_oUDFInfo.m_nActiveSequence - 1].Selected = true;
                            pList = lstView.Items[m_oUDFInfo.m_nActiveSequence - 1];
                        }
                        else
                        {
                            // The fallback picks the last row only when the loop above selected
                            // nothing. A row that matched the active run ID by name keeps its
                            // selection. In that case pList is set to the selected row, so that
                            // row is what gets loaded.
                            if (lstView.SelectedItems.Count == 0)
                            {
                                lstView.Items[lstView.Items.Count - 1].Selected = true;
                                pList = lstView.Items[lstView.Items.Count - 1];
                            }
                            else
                            {
                                pList = lstView.SelectedItems[0];
                            }
                        }
                        // The chosen row is passed to lstView_ItemClick. This happens only when
                        // the list has at least one row.
                        if (pList is not null) lstView_ItemClick(pList);
                    }

                    // True is returned only here, after the table opened, whether or not any rows
                    // were added.
                    funReturn = true;
                    return funReturn;
                }
            }
            catch
            {
            }
            // This cleanup runs after a swallowed exception or a null table. It resets the table
            // only if it is still held.
            if (UDFTable is not null) { UDFTable.Reset(); }
            UDFTable = null;
            // A status message is raised only when Information.Err() reports a nonzero number.
            // Otherwise the failure is silent and the caller sees only the false result.
            if (Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg("Read Data: " + Information.Err().Description, CHaMsgInfo.MsgType.SYSALERT, CHaMsgInfo.MsgPlace.USERSTATUS, MsgBoxStyle.ApplicationModal, false, true, "");
            }
            return funReturn;
        }

        #endregion
    }
}
