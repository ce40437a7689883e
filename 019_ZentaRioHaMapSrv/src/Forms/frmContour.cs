/*
 * Edits one contour definition held in a CHaSrvContour, together with its list of level rows, in a
 * three-tab dialog: data source, levels with colors, and line and label formatting. The caller
 * sets m_oContour, m_sID, m_sDescription and m_bCreateMode, then awaits Init. Init resets m_bOk,
 * builds the fixed lists, the time scroll bar and the level spread in InitControl, then copies the
 * contour's settings and its stored level rows into the controls through ReadData and
 * ReadLevelData. On OK, IsInputValid runs first, then SaveData writes the controls back into
 * m_oContour and SaveLevelData rewrites the level table records keyed by m_sID; m_bOk becomes true
 * only when both succeed. Symbol previews are rendered inside QueuedTask.Run, and the resulting
 * bitmap is assigned to picPreview after the await.
 */
using ArcGIS.Core.CIM;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ZentaRio.HaMapSrv.Properties;
using ZentaRio.HaServices;
using ZentaRio.Common;
using Obvebex.HaSrvReg;
using System.Runtime.InteropServices;
namespace ZentaRio.HaMapSrv.Forms
{
    [DesignerGenerated()]
    public class frmContour : System.Windows.Forms.Form
    {
        /// <summary>
        /// Outcome flag read by the caller after the dialog closes. InitData and cmdCancel_Click
        /// clear it, and only a cmdOK_Click whose validation and save both succeed sets it to true.
        /// </summary>
        public bool m_bOk;
        /// <summary>
        /// Key for this contour's level rows. ReadLevelData queries by it and SaveLevelData seeks,
        /// writes and deletes records under it. InitControl also puts it in the window title.
        /// </summary>
        public string m_sID;
        /// <summary>
        /// Appended to the title after a comma when non-empty. InitControl reads its Length, so it
        /// has to hold a string, empty for none, before Init runs.
        /// </summary>
        public string m_sDescription;
        /// <summary>
        /// True when a new contour is being defined. When false, InitControl disables the source
        /// tab and the level-building and number-format controls, and SaveData skips the source and
        /// range settings.
        /// </summary>
        public bool m_bCreateMode;
        /// <summary>
        /// Working text symbol. ReadData takes it from m_oContour or builds a default one,
        /// cmdTextSymbol_Click replaces it only after the selector returns OK, and SaveData copies
        /// it back into m_oContour.
        /// </summary>
        public CIMSymbol m_pTxtSym;
        public bool m_bForceDomain;
        /// <summary>
        /// Contour being edited; it must be set before Init, because InitControl reads its decimal
        /// count and ReadData copies every setting from it. SaveData writes the edited values back
        /// into it.
        /// </summary>
        public CHaSrvContour m_oContour;

        public System.Windows.Forms.ToolTip ToolTip1;
        public FontDialog cmmDlgFont;
        public ColorDialog cmmDlgColor;
        public System.Windows.Forms.Button cmdOK;
        public System.Windows.Forms.Button cmdCancel;
        /// <summary>
        /// Tab 0 holds the source settings, tab 1 the level spread and ramp controls, and tab 2 the
        /// line and label formatting. IsInputValid switches to the tab that owns a rejected input.
        /// </summary>
        public System.Windows.Forms.TabControl ssTab;

        public System.Windows.Forms.TabPage _ssTab_TabPage0;
        /// <summary>
        /// Index 0 stands for smoothing type 3 and index 1 for type 4 in m_oContour.m_nSmoothType;
        /// ReadData and SaveData translate between the index and the stored code.
        /// </summary>
        public System.Windows.Forms.ComboBox cmbSmooth;
        public System.Windows.Forms.TextBox txtResolution;
        public System.Windows.Forms.GroupBox Frame3;
        public System.Windows.Forms.Panel Picture1;
        /// <summary>
        /// ReadData checks optUseDomain only when the contour asks for a domain and one exists, and
        /// disables it when no facility domain is available. SaveData stores its Checked state as
        /// m_bApplyDomain.
        /// </summary>
        public System.Windows.Forms.RadioButton optUseDomain;
        public System.Windows.Forms.RadioButton optActiveNetwork;
        /// <summary>
        /// Item 0 is the database and item 1, present only when an output is loaded, is the active
        /// output. The selected index is stored directly as m_nSrcType.
        /// </summary>
        public System.Windows.Forms.ListBox lstSrc_Type;
        /// <summary>
        /// Holds NameValue items that ResetFields rebuilds whenever the source changes. SaveData
        /// stores the selected item's NamedValue as the field tag, and ReadData matches that tag
        /// back case-insensitively.
        /// </summary>
        public System.Windows.Forms.ListBox lstField;
        /// <summary>
        /// The designer sets LargeChange to 1, so the highest value a user can reach, computed
        /// elsewhere as Maximum - LargeChange + 1, equals Maximum. InitControl overwrites the
        /// designer's Maximum from the output's time count.
        /// </summary>
        public System.Windows.Forms.HScrollBar scbTime;
        public System.Windows.Forms.Label Label15;
        public System.Windows.Forms.Label Label14;
        public System.Windows.Forms.Label Label1;
        public System.Windows.Forms.Label Label3;
        /// <summary>
        /// Shows the text tag of the selected time step. SaveData appends it to the contour title
        /// in create mode when the source is an output with several steps.
        /// </summary>
        public System.Windows.Forms.Label lblTimeTag;
        public System.Windows.Forms.Label label5;
        /// <summary>
        /// Optional input: IsInputValid accepts it blank, but when filled in it must be numeric and
        /// not negative.
        /// </summary>
        public System.Windows.Forms.TextBox txtTolerance;

        public System.Windows.Forms.TabPage _ssTab_TabPage1;

        /// <summary>
        /// When checked, InitControl's value column is locked and the min/max/step ramp group is
        /// disabled, through chkAutoLevel_CheckStateChanged.
        /// </summary>
        public System.Windows.Forms.CheckBox chkAutoLevel;
        public System.Windows.Forms.GroupBox frmValueRamp;
        public System.Windows.Forms.TextBox txtMin;
        public System.Windows.Forms.TextBox txtMax;
        public System.Windows.Forms.TextBox txtStep;
        public System.Windows.Forms.Button cmdCreateLevel;
        public System.Windows.Forms.Label lblMin;
        public System.Windows.Forms.Label lblMax;
        public System.Windows.Forms.Label lblIncrement;
        /// <summary>
        /// When checked, inserting, deleting or generating levels recolors every row along the ramp
        /// from picFrom to picTo.
        /// </summary>
        public System.Windows.Forms.CheckBox chkColorRamp;
        /// <summary>
        /// Its back color is the ramp's start color (picTo holds the end color). SaveData stores
        /// both as OLE color integers.
        /// </summary>
        public System.Windows.Forms.PictureBox picFrom;
        public System.Windows.Forms.PictureBox picTo;
        public System.Windows.Forms.Button cmdInsert;
        public System.Windows.Forms.Button cmdDelete;
        public System.Windows.Forms.Button cmdSetLevel;
        public System.Windows.Forms.Button cmdRampColor;
        public System.Windows.Forms.Button cmdRndColor;
        public System.Windows.Forms.Label Label6;
        public System.Windows.Forms.Label Label2;
        /// <summary>
        /// Level grid. Column 0 shows each level's color as its cell back color and column 1 holds
        /// the level value. Row order becomes the SEQ written to the table, and SortSpread keeps
        /// the rows ascending.
        /// </summary>
        private FarPoint.Win.Spread.FpSpread spd;
        private FarPoint.Win.Spread.SheetView spd_Sheet1;

        public System.Windows.Forms.TabPage _ssTab_TabPage2;

        /// <summary>
        /// Items are the digits 0 to 9 in order, so SelectedIndex equals the number of decimal
        /// places; cmbDecimal_TextChanged and ReadData rely on that equality.
        /// </summary>
        public System.Windows.Forms.ComboBox cmbDecimal;
        /// <summary>
        /// When checked, the suffix box is disabled through chkUnit_CheckStateChanged.
        /// </summary>
        public System.Windows.Forms.CheckBox chkUnit;
        public System.Windows.Forms.Label lblDecimal;
        public System.Windows.Forms.Label Label11;
        public System.Windows.Forms.Label Label7;
        public System.Windows.Forms.TextBox txtPrefix;
        public System.Windows.Forms.TextBox txtSurfix;
        public System.Windows.Forms.Label lblPrefix;
        public System.Windows.Forms.Label lblSuffix;
        public System.Windows.Forms.TextBox txtLineWidth;
        public System.Windows.Forms.GroupBox Frame2;
        public System.Windows.Forms.Button cmdReset;
        /// <summary>
        /// Shows a rendered preview of m_pTxtSym; ReadData and cmdTextSymbol_Click assign its
        /// Image.
        /// </summary>
        public System.Windows.Forms.PictureBox picPreview;
        public System.Windows.Forms.Button cmdTextSymbol;
        /// <summary>
        /// Items Level, Value and Label at indexes 0 to 2; the index is stored as m_nLabelField.
        /// </summary>
        public System.Windows.Forms.ComboBox cmbTextField;
        /// <summary>
        /// Read-only sample whose font and fore color are the label style that SaveData stores in
        /// m_oContour.
        /// </summary>
        public System.Windows.Forms.TextBox txtPreview;
        public System.Windows.Forms.Button cmdFont;
        public System.Windows.Forms.Button cmdColor;
        public System.Windows.Forms.CheckBox chkScaleText;
        public System.Windows.Forms.TextBox txtTextSize;
        public System.Windows.Forms.Label Label4;
        public System.Windows.Forms.Label lblTextSize;
        public System.Windows.Forms.GroupBox fraNOL;
        public System.Windows.Forms.Panel Picture2;
        /// <summary>
        /// Designer Tags 0, 1 and 2 on the three placement options match the place codes ReadData
        /// and SaveData use for on, above and below.
        /// </summary>
        public System.Windows.Forms.RadioButton optLabelPlaceOn;
        public System.Windows.Forms.RadioButton optLabelPlaceAbove;
        public System.Windows.Forms.RadioButton optLabelPlaceBelow;
        /// <summary>
        /// Its checked state is stored as m_oContour.m_bShowLabel.
        /// </summary>
        public System.Windows.Forms.CheckBox chkShowValue;

        #region " Form Generated Functions"

        /// <summary>
        /// Only builds and wires the controls; no contour data is loaded until Init is awaited.
        /// </summary>
        [DebuggerNonUserCode()]
        public frmContour() : base()
        {
           
            InitializeComponent();
        }

        /// <summary>
        /// When disposing managed resources, releases the designer container, which owns ToolTip1,
        /// before the base form cleans up.
        /// </summary>
        [DebuggerNonUserCode()]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing)
            {
               
                if (components is object)
                {
                    components.Dispose();
                }
            }

            base.Dispose(Disposing);
        }
     
        /// <summary>
        /// Container that InitializeComponent creates and that Dispose releases; components such as
        /// ToolTip1 are registered with it.
        /// </summary>
        System.ComponentModel.IContainer components;
        /// <summary>
        /// Designer code. It creates every control, applies the localized layout from the form's
        /// resources, sets scbTime's LargeChange and Maximum, the label-place Tags and the default
        /// ramp colors, and wires all handlers. KeyPreview lets frmContour_KeyUp see F1 from any
        /// control, and CancelButton maps Esc to cmdCancel.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmContour));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmmDlgFont = new System.Windows.Forms.FontDialog();
            this.cmmDlgColor = new System.Windows.Forms.ColorDialog();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.ssTab = new System.Windows.Forms.TabControl();
            this._ssTab_TabPage0 = new System.Windows.Forms.TabPage();
            this.label5 = new System.Windows.Forms.Label();
            this.txtTolerance = new System.Windows.Forms.TextBox();
            this.Label15 = new System.Windows.Forms.Label();
            this.Label14 = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.lblTimeTag = new System.Windows.Forms.Label();
            this.cmbSmooth = new System.Windows.Forms.ComboBox();
            this.txtResolution = new System.Windows.Forms.TextBox();
            this.Frame3 = new System.Windows.Forms.GroupBox();
            this.Picture1 = new System.Windows.Forms.Panel();
            this.optUseDomain = new System.Windows.Forms.RadioButton();
            this.optActiveNetwork = new System.Windows.Forms.RadioButton();
            this.lstSrc_Type = new System.Windows.Forms.ListBox();
            this.lstField = new System.Windows.Forms.ListBox();
            this.scbTime = new System.Windows.Forms.HScrollBar();
            this._ssTab_TabPage1 = new System.Windows.Forms.TabPage();
            this.spd = new FarPoint.Win.Spread.FpSpread();
            this.spd_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.Label6 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.chkAutoLevel = new System.Windows.Forms.CheckBox();
            this.frmValueRamp = new System.Windows.Forms.GroupBox();
            this.txtMin = new System.Windows.Forms.TextBox();
            this.txtMax = new System.Windows.Forms.TextBox();
            this.txtStep = new System.Windows.Forms.TextBox();
            this.cmdCreateLevel = new System.Windows.Forms.Button();
            this.lblMin = new System.Windows.Forms.Label();
            this.lblMax = new System.Windows.Forms.Label();
            this.lblIncrement = new System.Windows.Forms.Label();
            this.chkColorRamp = new System.Windows.Forms.CheckBox();
            this.picFrom = new System.Windows.Forms.PictureBox();
            this.picTo = new System.Windows.Forms.PictureBox();
            this.cmdInsert = new System.Windows.Forms.Button();
            this.cmdDelete = new System.Windows.Forms.Button();
            this.cmdSetLevel = new System.Windows.Forms.Button();
            this.cmdRampColor = new System.Windows.Forms.Button();
            this.cmdRndColor = new System.Windows.Forms.Button();
            this._ssTab_TabPage2 = new System.Windows.Forms.TabPage();
            this.lblDecimal = new System.Windows.Forms.Label();
            this.Label11 = new System.Windows.Forms.Label();
            this.Label7 = new System.Windows.Forms.Label();
            this.lblPrefix = new System.Windows.Forms.Label();
            this.lblSuffix = new System.Windows.Forms.Label();
            this.cmbDecimal = new System.Windows.Forms.ComboBox();
            this.txtLineWidth = new System.Windows.Forms.TextBox();
            this.Frame2 = new System.Windows.Forms.GroupBox();
            this.cmdReset = new System.Windows.Forms.Button();
            this.picPreview = new System.Windows.Forms.PictureBox();
            this.cmdTextSymbol = new System.Windows.Forms.Button();
            this.txtPreview = new System.Windows.Forms.TextBox();
            this.cmdFont = new System.Windows.Forms.Button();
            this.cmdColor = new System.Windows.Forms.Button();
            this.chkScaleText = new System.Windows.Forms.CheckBox();
            this.txtTextSize = new System.Windows.Forms.TextBox();
            this.Label4 = new System.Windows.Forms.Label();
            this.lblTextSize = new System.Windows.Forms.Label();
            this.cmbTextField = new System.Windows.Forms.ComboBox();
            this.fraNOL = new System.Windows.Forms.GroupBox();
            this.Picture2 = new System.Windows.Forms.Panel();
            this.optLabelPlaceOn = new System.Windows.Forms.RadioButton();
            this.optLabelPlaceAbove = new System.Windows.Forms.RadioButton();
            this.optLabelPlaceBelow = new System.Windows.Forms.RadioButton();
            this.chkShowValue = new System.Windows.Forms.CheckBox();
            this.chkUnit = new System.Windows.Forms.CheckBox();
            this.txtPrefix = new System.Windows.Forms.TextBox();
            this.txtSurfix = new System.Windows.Forms.TextBox();
            this.ssTab.SuspendLayout();
            this._ssTab_TabPage0.SuspendLayout();
            this.Frame3.SuspendLayout();
            this.Picture1.SuspendLayout();
            this._ssTab_TabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spd_Sheet1)).BeginInit();
            this.frmValueRamp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTo)).BeginInit();
            this._ssTab_TabPage2.SuspendLayout();
            this.Frame2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
            this.fraNOL.SuspendLayout();
            this.Picture2.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdOK
            // 
            this.cmdOK.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.UseVisualStyleBackColor = false;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.BackColor = System.Drawing.SystemColors.Control;
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.UseVisualStyleBackColor = false;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // ssTab
            // 
            this.ssTab.Controls.Add(this._ssTab_TabPage0);
            this.ssTab.Controls.Add(this._ssTab_TabPage1);
            this.ssTab.Controls.Add(this._ssTab_TabPage2);
            resources.ApplyResources(this.ssTab, "ssTab");
            this.ssTab.Name = "ssTab";
            this.ssTab.SelectedIndex = 0;
            // 
            // _ssTab_TabPage0
            // 
            this._ssTab_TabPage0.Controls.Add(this.label5);
            this._ssTab_TabPage0.Controls.Add(this.txtTolerance);
            this._ssTab_TabPage0.Controls.Add(this.Label15);
            this._ssTab_TabPage0.Controls.Add(this.Label14);
            this._ssTab_TabPage0.Controls.Add(this.Label1);
            this._ssTab_TabPage0.Controls.Add(this.Label3);
            this._ssTab_TabPage0.Controls.Add(this.lblTimeTag);
            this._ssTab_TabPage0.Controls.Add(this.cmbSmooth);
            this._ssTab_TabPage0.Controls.Add(this.txtResolution);
            this._ssTab_TabPage0.Controls.Add(this.Frame3);
            this._ssTab_TabPage0.Controls.Add(this.lstSrc_Type);
            this._ssTab_TabPage0.Controls.Add(this.lstField);
            this._ssTab_TabPage0.Controls.Add(this.scbTime);
            resources.ApplyResources(this._ssTab_TabPage0, "_ssTab_TabPage0");
            this._ssTab_TabPage0.Name = "_ssTab_TabPage0";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Name = "label5";
            // 
            // txtTolerance
            // 
            this.txtTolerance.AcceptsReturn = true;
            this.txtTolerance.BackColor = System.Drawing.SystemColors.Window;
            this.txtTolerance.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtTolerance, "txtTolerance");
            this.txtTolerance.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtTolerance.Name = "txtTolerance";
            // 
            // Label15
            // 
            this.Label15.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label15, "Label15");
            this.Label15.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label15.Name = "Label15";
            // 
            // Label14
            // 
            this.Label14.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label14, "Label14");
            this.Label14.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label14.Name = "Label14";
            // 
            // Label1
            // 
            this.Label1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label1, "Label1");
            this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label1.Name = "Label1";
            // 
            // Label3
            // 
            this.Label3.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label3, "Label3");
            this.Label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label3.Name = "Label3";
            // 
            // lblTimeTag
            // 
            this.lblTimeTag.BackColor = System.Drawing.SystemColors.Control;
            this.lblTimeTag.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblTimeTag, "lblTimeTag");
            this.lblTimeTag.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTimeTag.Name = "lblTimeTag";
            // 
            // cmbSmooth
            // 
            this.cmbSmooth.BackColor = System.Drawing.SystemColors.Window;
            this.cmbSmooth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbSmooth, "cmbSmooth");
            this.cmbSmooth.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbSmooth.Name = "cmbSmooth";
            // 
            // txtResolution
            // 
            this.txtResolution.AcceptsReturn = true;
            this.txtResolution.BackColor = System.Drawing.SystemColors.Window;
            this.txtResolution.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtResolution, "txtResolution");
            this.txtResolution.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtResolution.Name = "txtResolution";
            // 
            // Frame3
            // 
            this.Frame3.BackColor = System.Drawing.SystemColors.Control;
            this.Frame3.Controls.Add(this.Picture1);
            this.Frame3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.Frame3, "Frame3");
            this.Frame3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame3.Name = "Frame3";
            this.Frame3.TabStop = false;
            // 
            // Picture1
            // 
            this.Picture1.BackColor = System.Drawing.SystemColors.Control;
            this.Picture1.Controls.Add(this.optUseDomain);
            this.Picture1.Controls.Add(this.optActiveNetwork);
            resources.ApplyResources(this.Picture1, "Picture1");
            this.Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Picture1.Name = "Picture1";
            this.Picture1.TabStop = true;
            // 
            // optUseDomain
            // 
            this.optUseDomain.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.optUseDomain, "optUseDomain");
            this.optUseDomain.ForeColor = System.Drawing.SystemColors.ControlText;
            this.optUseDomain.Name = "optUseDomain";
            this.optUseDomain.TabStop = true;
            this.optUseDomain.UseVisualStyleBackColor = false;
            // 
            // optActiveNetwork
            // 
            this.optActiveNetwork.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.optActiveNetwork, "optActiveNetwork");
            this.optActiveNetwork.ForeColor = System.Drawing.SystemColors.ControlText;
            this.optActiveNetwork.Name = "optActiveNetwork";
            this.optActiveNetwork.TabStop = true;
            this.optActiveNetwork.UseVisualStyleBackColor = false;
            // 
            // lstSrc_Type
            // 
            this.lstSrc_Type.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.lstSrc_Type, "lstSrc_Type");
            this.lstSrc_Type.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lstSrc_Type.Name = "lstSrc_Type";
            this.lstSrc_Type.SelectedIndexChanged += new System.EventHandler(this.lstSrc_Type_SelectedIndexChanged);
            // 
            // lstField
            // 
            this.lstField.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.lstField, "lstField");
            this.lstField.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lstField.Name = "lstField";
            // 
            // scbTime
            // 
            this.scbTime.LargeChange = 1;
            resources.ApplyResources(this.scbTime, "scbTime");
            this.scbTime.Maximum = 32767;
            this.scbTime.Name = "scbTime";
            this.scbTime.TabStop = true;
            this.scbTime.Scroll += new System.Windows.Forms.ScrollEventHandler(this.scbTime_Scroll);
            // 
            // _ssTab_TabPage1
            // 
            this._ssTab_TabPage1.Controls.Add(this.spd);
            this._ssTab_TabPage1.Controls.Add(this.Label6);
            this._ssTab_TabPage1.Controls.Add(this.Label2);
            this._ssTab_TabPage1.Controls.Add(this.chkAutoLevel);
            this._ssTab_TabPage1.Controls.Add(this.frmValueRamp);
            this._ssTab_TabPage1.Controls.Add(this.chkColorRamp);
            this._ssTab_TabPage1.Controls.Add(this.picFrom);
            this._ssTab_TabPage1.Controls.Add(this.picTo);
            this._ssTab_TabPage1.Controls.Add(this.cmdInsert);
            this._ssTab_TabPage1.Controls.Add(this.cmdDelete);
            this._ssTab_TabPage1.Controls.Add(this.cmdSetLevel);
            this._ssTab_TabPage1.Controls.Add(this.cmdRampColor);
            this._ssTab_TabPage1.Controls.Add(this.cmdRndColor);
            resources.ApplyResources(this._ssTab_TabPage1, "_ssTab_TabPage1");
            this._ssTab_TabPage1.Name = "_ssTab_TabPage1";
            // 
            // spd
            // 
            resources.ApplyResources(this.spd, "spd");
            this.spd.Name = "spd";
            this.spd.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.spd_Sheet1});
            this.spd.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.spd_LeaveCell);
            this.spd.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spd_CellClick);
            // 
            // spd_Sheet1
            // 
            this.spd_Sheet1.Reset();
            this.spd_Sheet1.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.spd_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.spd_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
            this.spd_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
            this.spd_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
            this.spd_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.DefaultStyle.Locked = false;
            this.spd_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.FilterBar.DefaultStyle.Locked = false;
            this.spd_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.FilterBarHeaderStyle.Locked = false;
            this.spd_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.RowHeader.DefaultStyle.Locked = false;
            this.spd_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.SheetCornerStyle.Locked = false;
            this.spd_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.spd_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // Label6
            // 
            this.Label6.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label6, "Label6");
            this.Label6.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label6.Name = "Label6";
            // 
            // Label2
            // 
            this.Label2.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label2, "Label2");
            this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label2.Name = "Label2";
            // 
            // chkAutoLevel
            // 
            this.chkAutoLevel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.chkAutoLevel, "chkAutoLevel");
            this.chkAutoLevel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkAutoLevel.Name = "chkAutoLevel";
            this.chkAutoLevel.UseVisualStyleBackColor = false;
            this.chkAutoLevel.CheckStateChanged += new System.EventHandler(this.chkAutoLevel_CheckStateChanged);
            // 
            // frmValueRamp
            // 
            this.frmValueRamp.BackColor = System.Drawing.SystemColors.Control;
            this.frmValueRamp.Controls.Add(this.txtMin);
            this.frmValueRamp.Controls.Add(this.txtMax);
            this.frmValueRamp.Controls.Add(this.txtStep);
            this.frmValueRamp.Controls.Add(this.cmdCreateLevel);
            this.frmValueRamp.Controls.Add(this.lblMin);
            this.frmValueRamp.Controls.Add(this.lblMax);
            this.frmValueRamp.Controls.Add(this.lblIncrement);
            this.frmValueRamp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.frmValueRamp, "frmValueRamp");
            this.frmValueRamp.ForeColor = System.Drawing.SystemColors.ControlText;
            this.frmValueRamp.Name = "frmValueRamp";
            this.frmValueRamp.TabStop = false;
            // 
            // txtMin
            // 
            this.txtMin.AcceptsReturn = true;
            this.txtMin.BackColor = System.Drawing.SystemColors.Window;
            this.txtMin.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtMin, "txtMin");
            this.txtMin.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtMin.Name = "txtMin";
            // 
            // txtMax
            // 
            this.txtMax.AcceptsReturn = true;
            this.txtMax.BackColor = System.Drawing.SystemColors.Window;
            this.txtMax.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtMax, "txtMax");
            this.txtMax.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtMax.Name = "txtMax";
            // 
            // txtStep
            // 
            this.txtStep.AcceptsReturn = true;
            this.txtStep.BackColor = System.Drawing.SystemColors.Window;
            this.txtStep.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtStep, "txtStep");
            this.txtStep.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtStep.Name = "txtStep";
            // 
            // cmdCreateLevel
            // 
            this.cmdCreateLevel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdCreateLevel, "cmdCreateLevel");
            this.cmdCreateLevel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdCreateLevel.Name = "cmdCreateLevel";
            this.cmdCreateLevel.UseVisualStyleBackColor = false;
            this.cmdCreateLevel.Click += new System.EventHandler(this.cmdCreateLevel_Click);
            // 
            // lblMin
            // 
            this.lblMin.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblMin, "lblMin");
            this.lblMin.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblMin.Name = "lblMin";
            // 
            // lblMax
            // 
            this.lblMax.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblMax, "lblMax");
            this.lblMax.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblMax.Name = "lblMax";
            // 
            // lblIncrement
            // 
            this.lblIncrement.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblIncrement, "lblIncrement");
            this.lblIncrement.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblIncrement.Name = "lblIncrement";
            // 
            // chkColorRamp
            // 
            this.chkColorRamp.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.chkColorRamp, "chkColorRamp");
            this.chkColorRamp.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkColorRamp.Name = "chkColorRamp";
            this.chkColorRamp.UseVisualStyleBackColor = false;
            // 
            // picFrom
            // 
            this.picFrom.BackColor = System.Drawing.Color.FromArgb(255, 192, 192);
            this.picFrom.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.picFrom, "picFrom");
            this.picFrom.ForeColor = System.Drawing.SystemColors.ControlText;
            this.picFrom.Name = "picFrom";
            this.picFrom.TabStop = false;
            this.picFrom.Click += new System.EventHandler(this.picFrom_Click);
            // 
            // picTo
            // 
            this.picTo.BackColor = System.Drawing.Color.FromArgb(64, 0, 0);
            this.picTo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.picTo, "picTo");
            this.picTo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.picTo.Name = "picTo";
            this.picTo.TabStop = false;
            this.picTo.Click += new System.EventHandler(this.picTo_Click);
           
            // 
            // cmdInsert
            // 
            this.cmdInsert.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdInsert, "cmdInsert");
            this.cmdInsert.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdInsert.Name = "cmdInsert";
            this.cmdInsert.UseVisualStyleBackColor = false;
            this.cmdInsert.Click += new System.EventHandler(this.cmdInsert_Click);
            // 
            // cmdDelete
            // 
            this.cmdDelete.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdDelete, "cmdDelete");
            this.cmdDelete.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdDelete.Name = "cmdDelete";
            this.cmdDelete.UseVisualStyleBackColor = false;
            this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
            // 
            // cmdSetLevel
            // 
            this.cmdSetLevel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdSetLevel, "cmdSetLevel");
            this.cmdSetLevel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdSetLevel.Name = "cmdSetLevel";
            this.cmdSetLevel.UseVisualStyleBackColor = false;
            this.cmdSetLevel.Click += new System.EventHandler(this.cmdSetLevel_Click);
            // 
            // cmdRampColor
            // 
            this.cmdRampColor.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdRampColor, "cmdRampColor");
            this.cmdRampColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdRampColor.Name = "cmdRampColor";
            this.cmdRampColor.UseVisualStyleBackColor = false;
            this.cmdRampColor.Click += new System.EventHandler(this.cmdRampColor_Click);
            // 
            // cmdRndColor
            // 
            this.cmdRndColor.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdRndColor, "cmdRndColor");
            this.cmdRndColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdRndColor.Name = "cmdRndColor";
            this.cmdRndColor.UseVisualStyleBackColor = false;
            this.cmdRndColor.Click += new System.EventHandler(this.cmdRndColor_Click);
            // 
            // _ssTab_TabPage2
            // 
            this._ssTab_TabPage2.Controls.Add(this.lblDecimal);
            this._ssTab_TabPage2.Controls.Add(this.Label11);
            this._ssTab_TabPage2.Controls.Add(this.Label7);
            this._ssTab_TabPage2.Controls.Add(this.lblPrefix);
            this._ssTab_TabPage2.Controls.Add(this.lblSuffix);
            this._ssTab_TabPage2.Controls.Add(this.cmbDecimal);
            this._ssTab_TabPage2.Controls.Add(this.txtLineWidth);
            this._ssTab_TabPage2.Controls.Add(this.Frame2);
            this._ssTab_TabPage2.Controls.Add(this.cmbTextField);
            this._ssTab_TabPage2.Controls.Add(this.fraNOL);
            this._ssTab_TabPage2.Controls.Add(this.chkShowValue);
            this._ssTab_TabPage2.Controls.Add(this.chkUnit);
            this._ssTab_TabPage2.Controls.Add(this.txtPrefix);
            this._ssTab_TabPage2.Controls.Add(this.txtSurfix);
            resources.ApplyResources(this._ssTab_TabPage2, "_ssTab_TabPage2");
            this._ssTab_TabPage2.Name = "_ssTab_TabPage2";
            // 
            // lblDecimal
            // 
            this.lblDecimal.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblDecimal, "lblDecimal");
            this.lblDecimal.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblDecimal.Name = "lblDecimal";
            // 
            // Label11
            // 
            this.Label11.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label11, "Label11");
            this.Label11.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label11.Name = "Label11";
            // 
            // Label7
            // 
            this.Label7.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label7, "Label7");
            this.Label7.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label7.Name = "Label7";
            // 
            // lblPrefix
            // 
            this.lblPrefix.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblPrefix, "lblPrefix");
            this.lblPrefix.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPrefix.Name = "lblPrefix";
            // 
            // lblSuffix
            // 
            this.lblSuffix.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblSuffix, "lblSuffix");
            this.lblSuffix.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSuffix.Name = "lblSuffix";
            // 
            // cmbDecimal
            // 
            this.cmbDecimal.BackColor = System.Drawing.SystemColors.Window;
            this.cmbDecimal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbDecimal, "cmbDecimal");
            this.cmbDecimal.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbDecimal.Name = "cmbDecimal";
            this.cmbDecimal.TextChanged += new System.EventHandler(this.cmbDecimal_TextChanged);
            // 
            // txtLineWidth
            // 
            this.txtLineWidth.AcceptsReturn = true;
            this.txtLineWidth.BackColor = System.Drawing.SystemColors.Window;
            this.txtLineWidth.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtLineWidth, "txtLineWidth");
            this.txtLineWidth.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtLineWidth.Name = "txtLineWidth";
            // 
            // Frame2
            // 
            this.Frame2.BackColor = System.Drawing.SystemColors.Control;
            this.Frame2.Controls.Add(this.cmdReset);
            this.Frame2.Controls.Add(this.picPreview);
            this.Frame2.Controls.Add(this.cmdTextSymbol);
            this.Frame2.Controls.Add(this.txtPreview);
            this.Frame2.Controls.Add(this.cmdFont);
            this.Frame2.Controls.Add(this.cmdColor);
            this.Frame2.Controls.Add(this.chkScaleText);
            this.Frame2.Controls.Add(this.txtTextSize);
            this.Frame2.Controls.Add(this.Label4);
            this.Frame2.Controls.Add(this.lblTextSize);
            this.Frame2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.Frame2, "Frame2");
            this.Frame2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame2.Name = "Frame2";
            this.Frame2.TabStop = false;
            // 
            // cmdReset
            // 
            this.cmdReset.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdReset, "cmdReset");
            this.cmdReset.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdReset.Name = "cmdReset";
            this.cmdReset.UseVisualStyleBackColor = false;
            this.cmdReset.Click += new System.EventHandler(this.cmdReset_Click);
            // 
            // picPreview
            // 
            this.picPreview.BackColor = System.Drawing.SystemColors.Control;
            this.picPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.picPreview, "picPreview");
            this.picPreview.ForeColor = System.Drawing.SystemColors.ControlText;
            this.picPreview.Name = "picPreview";
            this.picPreview.TabStop = false;
            this.picPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.picPreview_Paint);
            // 
            // cmdTextSymbol
            // 
            this.cmdTextSymbol.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdTextSymbol, "cmdTextSymbol");
            this.cmdTextSymbol.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdTextSymbol.Name = "cmdTextSymbol";
            this.cmdTextSymbol.UseVisualStyleBackColor = false;
            this.cmdTextSymbol.Click += new System.EventHandler(this.cmdTextSymbol_Click);
            // 
            // txtPreview
            // 
            this.txtPreview.AcceptsReturn = true;
            this.txtPreview.BackColor = System.Drawing.SystemColors.Window;
            this.txtPreview.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtPreview, "txtPreview");
            this.txtPreview.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtPreview.Name = "txtPreview";
            this.txtPreview.ReadOnly = true;
            // 
            // cmdFont
            // 
            this.cmdFont.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdFont, "cmdFont");
            this.cmdFont.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdFont.Name = "cmdFont";
            this.cmdFont.UseVisualStyleBackColor = false;
            this.cmdFont.Click += new System.EventHandler(this.cmdFont_Click);
            // 
            // cmdColor
            // 
            this.cmdColor.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdColor, "cmdColor");
            this.cmdColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdColor.Name = "cmdColor";
            this.cmdColor.UseVisualStyleBackColor = false;
            this.cmdColor.Click += new System.EventHandler(this.cmdColor_Click);
            // 
            // chkScaleText
            // 
            this.chkScaleText.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.chkScaleText, "chkScaleText");
            this.chkScaleText.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkScaleText.Name = "chkScaleText";
            this.chkScaleText.UseVisualStyleBackColor = false;
            this.chkScaleText.CheckStateChanged += new System.EventHandler(this.chkScaleText_CheckStateChanged);
            // 
            // txtTextSize
            // 
            this.txtTextSize.AcceptsReturn = true;
            this.txtTextSize.BackColor = System.Drawing.SystemColors.Window;
            this.txtTextSize.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtTextSize, "txtTextSize");
            this.txtTextSize.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtTextSize.Name = "txtTextSize";
            // 
            // Label4
            // 
            this.Label4.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label4, "Label4");
            this.Label4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label4.Name = "Label4";
            // 
            // lblTextSize
            // 
            this.lblTextSize.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblTextSize, "lblTextSize");
            this.lblTextSize.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTextSize.Name = "lblTextSize";
            // 
            // cmbTextField
            // 
            this.cmbTextField.BackColor = System.Drawing.SystemColors.Window;
            this.cmbTextField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbTextField, "cmbTextField");
            this.cmbTextField.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbTextField.Name = "cmbTextField";
            // 
            // fraNOL
            // 
            this.fraNOL.BackColor = System.Drawing.SystemColors.Control;
            this.fraNOL.Controls.Add(this.Picture2);
            this.fraNOL.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.fraNOL.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.fraNOL, "fraNOL");
            this.fraNOL.Name = "fraNOL";
            this.fraNOL.TabStop = false;
            // 
            // Picture2
            // 
            this.Picture2.BackColor = System.Drawing.SystemColors.Control;
            this.Picture2.Controls.Add(this.optLabelPlaceOn);
            this.Picture2.Controls.Add(this.optLabelPlaceAbove);
            this.Picture2.Controls.Add(this.optLabelPlaceBelow);
            resources.ApplyResources(this.Picture2, "Picture2");
            this.Picture2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Picture2.Name = "Picture2";
            this.Picture2.TabStop = true;
            // 
            // optLabelPlaceOn
            // 
            this.optLabelPlaceOn.BackColor = System.Drawing.SystemColors.Control;
            this.optLabelPlaceOn.Checked = true;
            this.optLabelPlaceOn.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optLabelPlaceOn, "optLabelPlaceOn");
            this.optLabelPlaceOn.Name = "optLabelPlaceOn";
            this.optLabelPlaceOn.TabStop = true;
            this.optLabelPlaceOn.Tag = 0;
            this.optLabelPlaceOn.UseVisualStyleBackColor = false;
            // 
            // optLabelPlaceAbove
            // 
            this.optLabelPlaceAbove.BackColor = System.Drawing.SystemColors.Control;
            this.optLabelPlaceAbove.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optLabelPlaceAbove, "optLabelPlaceAbove");
            this.optLabelPlaceAbove.Name = "optLabelPlaceAbove";
            this.optLabelPlaceAbove.TabStop = true;
            this.optLabelPlaceAbove.Tag = 1;
            this.optLabelPlaceAbove.UseVisualStyleBackColor = false;
            // 
            // optLabelPlaceBelow
            // 
            this.optLabelPlaceBelow.BackColor = System.Drawing.SystemColors.Control;
            this.optLabelPlaceBelow.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optLabelPlaceBelow, "optLabelPlaceBelow");
            this.optLabelPlaceBelow.Name = "optLabelPlaceBelow";
            this.optLabelPlaceBelow.TabStop = true;
            this.optLabelPlaceBelow.Tag = 2;
            this.optLabelPlaceBelow.UseVisualStyleBackColor = false;
            // 
            // chkShowValue
            // 
            this.chkShowValue.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.chkShowValue, "chkShowValue");
            this.chkShowValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkShowValue.Name = "chkShowValue";
            this.chkShowValue.UseVisualStyleBackColor = false;
            // 
            // chkUnit
            // 
            this.chkUnit.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.chkUnit, "chkUnit");
            this.chkUnit.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkUnit.Name = "chkUnit";
            this.chkUnit.UseVisualStyleBackColor = false;
            this.chkUnit.CheckStateChanged += new System.EventHandler(this.chkUnit_CheckStateChanged);
            // 
            // txtPrefix
            // 
            this.txtPrefix.AcceptsReturn = true;
            this.txtPrefix.BackColor = System.Drawing.SystemColors.Window;
            this.txtPrefix.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtPrefix, "txtPrefix");
            this.txtPrefix.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtPrefix.Name = "txtPrefix";
            // 
            // txtSurfix
            // 
            this.txtSurfix.AcceptsReturn = true;
            this.txtSurfix.BackColor = System.Drawing.SystemColors.Window;
            this.txtSurfix.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtSurfix, "txtSurfix");
            this.txtSurfix.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtSurfix.Name = "txtSurfix";
            // 
            // frmContour
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.ssTab);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmContour";
            this.ShowInTaskbar = false;
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmContour_KeyUp);
            this.ssTab.ResumeLayout(false);
            this._ssTab_TabPage0.ResumeLayout(false);
            this._ssTab_TabPage0.PerformLayout();
            this.Frame3.ResumeLayout(false);
            this.Picture1.ResumeLayout(false);
            this._ssTab_TabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spd_Sheet1)).EndInit();
            this.frmValueRamp.ResumeLayout(false);
            this.frmValueRamp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTo)).EndInit();
            this._ssTab_TabPage2.ResumeLayout(false);
            this._ssTab_TabPage2.PerformLayout();
            this.Frame2.ResumeLayout(false);
            this.Frame2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
            this.fraNOL.ResumeLayout(false);
            this.Picture2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        //--- For initialization of all control
        private bool InitData()
        {
            // Cleared first, so a dialog closed any way other than through a successful OK reports
            // failure.
            m_bOk = false;           
            return true;
        }
        /// <summary>
        /// Fills the fixed lists, configures the time scroll bar and the level spread, and enables
        /// controls according to create mode. It returns false when the active output handle is
        /// null, leaving later setup undone, or when any step throws; the exception text is logged,
        /// and Init then stops before reading data.
        /// </summary>
        private bool InitControl()
        {
            bool InitControl = false;
            CHaSysMatrics oMetrics = new CHaSysMatrics();
            try
            {
                InitControl = false;
                // Whether an output is loaded decides both whether the output source entry is
                // offered and how many time steps the scroll bar spans.
                bool bHasOutput = CHaMapSrv.Instance.OutputOK();
                Text = "Contour - " + m_sID;
                if (m_sDescription.Length > 0)
                    Text = Text + ", " + m_sDescription;
                // Load control

                lstSrc_Type.Items.Clear();
                lstSrc_Type.Items.Insert(0, "Database");
                // Inserting the output entry at index 1 keeps list indexes equal to the stored
                // source type, where 0 is the database and 1 is the output.
                if (bHasOutput == true)
                
                  lstSrc_Type.Items.Insert(1, "Output (" + CHaOutputControl.Instance.GetActiveOutputName() + ")");
                
                int iCount = 0;
                scbTime.Value = 0;
                if (bHasOutput == true) {
                    iCount = ZentaRio.Common.HxDll.Hx_GetPanelTimeCount();
                    // A count below 1 is raised to 1, so Maximum never drops below 0.
                    if (iCount < 1)
                        iCount = 1;
                    // With LargeChange 1 this equals iCount - 1, so reachable values run from 0 to
                    // iCount - 1; for 24 time steps the bar spans 0 to 23. Without an output,
                    // Maximum is 0 and only step 0 exists.
                    scbTime.Maximum = iCount - 1 + scbTime.LargeChange - 1;
                }
                else 
                    scbTime.Maximum = scbTime.LargeChange - 1;
                double rMetricsWidth = 0;
                IntPtr h;   // For Hx interface
                int iModelType = 0;

                if (bHasOutput == true){
                    
                    // Gets the Hx handle for the active output; its model type decides the time
                    // label below.
                    h = HxDll.Hx_OutputGetHandle(CHaOutputControl.Instance.GetActiveOutputIndex());
                    if (h == System.IntPtr.Zero){
                        
                        // Returns false before the smoothing list, spread, decimal and field lists
                        // are set up, so Init skips ReadData entirely.
                        return InitControl;
                    }
                    iModelType = HxDll.Hx_OutputType(h);
                    // A reachable maximum above 1, meaning at least three time steps, shows the
                    // tag of the current step, which is 0 at this point. Otherwise model type 1
                    // shows step 0's tag and any other type shows a steady state label.
                    if (scbTime.Maximum - scbTime.LargeChange + 1 > 1)
                    

                        lblTimeTag.Text = Marshal.PtrToStringAnsi(CHaBase.SysCallSrv.Hx_GetPanelTimeDataTag(scbTime.Value));
                    
                    else if (iModelType == 1){
                      
                        lblTimeTag.Text = Marshal.PtrToStringAnsi(CHaBase.SysCallSrv.Hx_GetPanelTimeDataTag(0));
                    }
                    else
                    { 
                       lblTimeTag.Text = "Steady State";
                    }
                    // The bar is movable only when more than one time step exists.
                    // lstSrc_Type_SelectedIndexChanged later enables it for the output source
                    // whatever this count was.
                    scbTime.Enabled = scbTime.Maximum - scbTime.LargeChange + 1 > 0;
                }
                else
                    lblTimeTag.Text = "";


                // Smoothing methods
                cmbSmooth.Items.Clear();
                // Order matters: index 0 maps to smoothing type 3 and index 1 to type 4 in
                // ReadData and SaveData.
                cmbSmooth.Items.Add("Quadratic");
                cmbSmooth.Items.Add("Cubic");

                // spd initilize

                spd.GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                // Enter and Tab move down one row and Shift+Tab moves up one, so typing a series
                // of level values proceeds row by row.
                spd.GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.MoveToNextRow);
                spd.GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousRow);
                // Single selection keeps ActiveRow meaningful for cmdInsert_Click and
                // cmdDelete_Click, which act on that one row.
                FarPoint.Win.Spread.Model.DefaultSheetSelectionModel moDef = new FarPoint.Win.Spread.Model.DefaultSheetSelectionModel();
                spd.ActiveSheet.Models.Selection = moDef;
                moDef.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Single;

                // Typing into a cell replaces its content instead of appending to it, and edit
                // mode ends when the cell is left.
                spd.EditModeReplace = true;
                spd.EditModePermanent = false;
                spd.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;

                spd.SuspendLayout();
                // Text in locked cells is drawn in this OLE color, which shows on the value column
                // while auto level locks it.
                spd.ActiveSheet.LockForeColor = System.Drawing.ColorTranslator.FromOle(8421504);
                spd.ActiveSheet.ColumnCount = 2;
                spd.VerticalScrollBarPolicy = ScrollBarPolicy.Always;
                spd.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;
                // Splits the visible width between the two columns. For a 300-pixel sheet with a
                // 17-pixel scroll bar and a 40-pixel row header: 300 - 20.4 - 40 = 239.6,
                // truncated to 239 and integer-divided to 119 per column.
                rMetricsWidth = spd.Width - spd.VerticalScrollBar.Width * 1.2 - spd.ActiveSheet.RowHeader.Columns[0].Width;
                spd.ActiveSheet.SetColumnWidth(0, (int)rMetricsWidth / 2);
                spd.ActiveSheet.SetColumnWidth(1, (int)rMetricsWidth / 2);

                TextCellType txtCell = new TextCellType();
                // Column 0 is static text, so users cannot type into it; its color changes only
                // through spd_CellClick or the ramp and random buttons.
                txtCell.Static = true;
                spd.ActiveSheet.Columns[0].CellType = txtCell;

                NumberCellType txtCell2 = new NumberCellType();

                // Value cells show the contour's decimal count, and cmbDecimal_TextChanged later
                // changes it. Input is limited to ±9999999999.
                txtCell2.DecimalPlaces = m_oContour.m_nDecimal;
                txtCell2.MinimumValue = -9999999999.0;
                txtCell2.MaximumValue = 9999999999.0;
                spd.ActiveSheet.Columns[1].CellType = txtCell2;
        

                spd.ActiveSheet.ColumnHeader.Cells[0, 0].Text = "Color";
                spd.ActiveSheet.ColumnHeader.Cells[0, 1].Text = "Value";

                spd.ActiveSheet.ColumnHeaderVisible = true;
                spd.ActiveSheet.RowHeaderVisible = true;
                //--- Turn on tooltip
                spd.TextTipPolicy = FarPoint.Win.Spread.TextTipPolicy.Floating;
                spd.ResumeLayout();
                // Decimal
                cmbDecimal.Items.Clear();
                // Digits 0 to 9 in index order, so index and decimal count match.
                cmbDecimal.Items.Add(0.ToString());
                cmbDecimal.Items.Add(1.ToString());
                cmbDecimal.Items.Add(2.ToString());
                cmbDecimal.Items.Add(3.ToString());
                cmbDecimal.Items.Add(4.ToString());
                cmbDecimal.Items.Add(5.ToString());
                cmbDecimal.Items.Add(6.ToString());
                cmbDecimal.Items.Add(7.ToString());
                cmbDecimal.Items.Add(8.ToString());
                cmbDecimal.Items.Add(9.ToString());

                // Preview text
                txtPreview.Text = GlobalConst.APP_TITLE;

                // Load field
                cmbTextField.Items.Clear();
                // The order must stay Level, Value, Label, because the index is the stored label
                // field code.
                cmbTextField.Items.Add("Level");
                cmbTextField.Items.Add("Value");
                cmbTextField.Items.Add("Label");

                // Edit mode opens on the levels tab, because the source tab is disabled there.
                if (m_bCreateMode == false)
                    ssTab.SelectedIndex = 1;
                else
                    ssTab.SelectedIndex = 0;

                // IsInputValid later uses this Enabled flag as its create-mode test before
                // checking source, field and level duplicates.
                ssTab.TabPages[0].Enabled = m_bCreateMode;
                chkAutoLevel.Enabled = m_bCreateMode;
                lblMin.Enabled = m_bCreateMode;
                txtMin.Enabled = m_bCreateMode;
                lblMax.Enabled = m_bCreateMode;
                txtMax.Enabled = m_bCreateMode;
                txtStep.Enabled = m_bCreateMode;
                cmdCreateLevel.Enabled = m_bCreateMode;
                cmdInsert.Enabled = m_bCreateMode;
                cmdDelete.Enabled = m_bCreateMode;
                cmdSetLevel.Enabled = m_bCreateMode;
                chkUnit.Enabled = m_bCreateMode;
                lblDecimal.Enabled = m_bCreateMode;
                cmbDecimal.Enabled = m_bCreateMode;
                lblPrefix.Enabled = m_bCreateMode;
                txtPrefix.Enabled = m_bCreateMode;
                lblSuffix.Enabled = m_bCreateMode;
                txtSurfix.Enabled = m_bCreateMode;
                
                InitControl = true;

                return InitControl;
            }
            catch(System.Exception exc)
            {
                // Any failure during setup is logged as a debug message and InitControl returns
                // false.
                Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_INITIAL_CONTOUR_CONTROLS + exc.ToString(), CHaMsgInfo.MsgType.Debug, CHaMsgInfo.MsgPlace.Log, MsgBoxStyle.Information);
            }

            return InitControl;
        }
        /// <summary>
        /// Routes by direction: true validates nothing itself and saves the controls through
        /// SaveData, and false loads the controls through ReadData.
        /// </summary>
        private async Task<bool> UpdateData(bool bSaveValidate)
        {
            bool UpdateData = false;
            //-- Initilized
            UpdateData = false;
            //----Save Data-------------------------
            if (bSaveValidate == true)
                UpdateData = SaveData();
            //---Read Data--------------------------
            else
                UpdateData = await ReadData();
            //----------------------------------------

            return UpdateData;
        }

        /// <summary>
        /// Copies every contour setting into the controls, loads the level rows and renders the
        /// text symbol preview. It has no catch, so a failure surfaces as an exception from Init
        /// rather than as false.
        /// </summary>
        private async Task<bool> ReadData()
        {

            bool ReadData = false;
            ReadData = false;
           
            
            //--- Domain
            var bHasDomain = CHaFacilityDomainSrv.Instance.HasDomain();
            // Non-short-circuit &. The domain option is checked only when the contour asks for it
            // and a domain exists; otherwise the active network option is checked.
            if (m_oContour.m_bApplyDomain & bHasDomain) {
            
                optUseDomain.Checked = true;
            }else
                optActiveNetwork.Checked = true;
            optUseDomain.Enabled = bHasDomain;
            //--- Source type
            if (m_oContour.m_nSrcType == 0)
                lstSrc_Type.SelectedIndex = 0;
            else if (lstSrc_Type.Items.Count > 1)
                lstSrc_Type.SelectedIndex = 1;
                //-- Field
            int i = 0;
            // Setting lstSrc_Type.SelectedIndex above fires lstSrc_Type_SelectedIndexChanged,
            // whose ResetFields fills this list. If the stored source is an output but no output
            // entry exists, nothing is selected, the list stays empty and this block is skipped.
            if (lstField.Items.Count > 0) {

                lstField.SelectedIndex = 0;
                for (i = 0; i < lstField.Items.Count; i++)
                {
                    // Case-insensitive match of the stored field tag against each item's
                    // NamedValue; without a match the first item stays selected.
                    if (m_oContour.m_sFieldTag.ToUpper() == (((Obvebex.Common.NameValue)lstField.Items[i]).NamedValue).ToString().ToUpper()) {
                        lstField.SelectedIndex = i;
                        break;
                    }
                }
            }
            // Time
            scbTime.Value = 0;
            // A saved step beyond the reachable maximum, such as step 30 when only 24 steps exist,
            // leaves the bar at 0 and keeps the tag InitControl set.
            if (m_oContour.m_nTime <= scbTime.Maximum - scbTime.LargeChange + 1) {
                scbTime.Value = m_oContour.m_nTime;
                // Setting Value raises no Scroll event, so the time tag is refreshed explicitly.
                scbTime_Change(scbTime.Value);
            }

            //-- Tolerance
            txtTolerance.Text = m_oContour.m_rTolerance.ToString();
            // resolution
            txtResolution.Text = m_oContour.m_nResolution.ToString();

            // Smoothing code 4 selects Cubic at index 1; any other code falls back to Quadratic at
            // index 0.
            short kIndex = (short)(m_oContour.m_nSmoothType == 4 ? 1 : 0);
            cmbSmooth.SelectedIndex = kIndex;
            chkAutoLevel.CheckState = m_oContour.m_bAutoLevel ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;

            // Color and value setting
            ReadLevelData();
            // The range boxes are filled after ReadLevelData, so they show the stored min, max and
            // step regardless of the loaded rows.
            txtMax.Text = m_oContour.m_rMaximun.ToString();
            txtMin.Text = m_oContour.m_rMinimun.ToString();
            txtStep.Text = m_oContour.m_rStep.ToString();
            chkColorRamp.CheckState = m_oContour.m_bRampColor ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
            // Colors are stored as OLE color integers and converted in both directions.
            picFrom.BackColor = System.Drawing.ColorTranslator.FromOle(m_oContour.m_nFromColor);
            picTo.BackColor = System.Drawing.ColorTranslator.FromOle(m_oContour.m_nToColor);
            // CheckStateChanged fires only when the state changes, so the handler is called
            // directly to sync the column lock and ramp enables when the loaded state equals the
            // default.
            chkAutoLevel_CheckStateChanged(chkAutoLevel, new System.EventArgs());
            // Text setting
            chkShowValue.CheckState = m_oContour.m_bShowLabel ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
            chkUnit.CheckState = m_oContour.m_bUnit ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
            txtLineWidth.Text = m_oContour.m_nLineWidth.ToString();

            // A label field code outside 0 to 2 falls back to Level.
            if (m_oContour.m_nLabelField >= 0 && m_oContour.m_nLabelField < 3)
                cmbTextField.SelectedIndex = m_oContour.m_nLabelField;
            else
               cmbTextField.SelectedIndex = 0;

            // 0 on, 1 above, 2 below
            RadioButton rPlace = null;
            // Codes 0, 1 and 2 select on, above and below; any other code selects on.
            switch (m_oContour.m_nLabelPlace){
                case 0: rPlace = optLabelPlaceOn;
                    break;
                case 1: rPlace = optLabelPlaceAbove;
                    break;
                case 2: rPlace = optLabelPlaceBelow;
                    break;
                default: rPlace = optLabelPlaceOn;
                    break;
            }
            if (rPlace != null)
                rPlace.Checked = true;
            txtPrefix.Text = m_oContour.m_sPrefix;
            txtSurfix.Text = m_oContour.m_sSurfix;
            // The preview uses the map's background color, so it matches how labels will look on
            // the map.
            int rColor = CHaMapSrv.Instance.AoApp.GetMapBackColor();
            txtPreview.BackColor = System.Drawing.ColorTranslator.FromOle(rColor);
            // When the font color equals the map background, the text would vanish, so
            // CHaColor.ReverseColor's result is shown instead. SaveData stores whatever fore color
            // the preview has.
            txtPreview.ForeColor = System.Drawing.ColorTranslator.FromOle(m_oContour.m_nFontColor == rColor ? CHaColor.ReverseColor(m_oContour.m_nFontColor) : m_oContour.m_nFontColor);
            FontStyle sStyle = FontStyle.Regular;
            if (m_oContour.m_bFontBold == true)                
                sStyle = sStyle | FontStyle.Bold;
            if (m_oContour.m_bFontItalic == true)
                sStyle = sStyle | FontStyle.Italic;
            // A stored font size of zero or less keeps the preview's current size.
            txtPreview.Font = new System.Drawing.Font(m_oContour.m_sFontName, m_oContour.m_nFontSize > 0 ? m_oContour.m_nFontSize : txtPreview.Font.Size, sStyle);
            // Decimal counts 0 to 9 select the matching item; anything else selects 3.
            if (m_oContour.m_nDecimal >= 0 & m_oContour.m_nDecimal <= 9)
                cmbDecimal.SelectedIndex = m_oContour.m_nDecimal;
            else
                cmbDecimal.SelectedIndex = 3;
            chkScaleText.CheckState = m_oContour.m_bScaleText ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;

            // Called directly for the same reason as the auto level handler: to sync the text size
            // box's enabled state.
            chkScaleText_CheckStateChanged(chkScaleText, new System.EventArgs());
            txtTextSize.Text = m_oContour.m_nTextSize.ToString();

            //--- Load the symbol          
            m_pTxtSym = m_oContour.m_pTxtSym;
            if (m_pTxtSym != null){
                System.Drawing.Bitmap bit = null;
                // Building the SymbolStyleItem and its preview image runs inside QueuedTask.Run,
                // the ArcGIS Pro SDK's worker for CIM and mapping calls; the bitmap comes back
                // through the captured variable.
                await QueuedTask.Run(() =>
                {                
                  SymbolStyleItem styleItem = new()
                  {
                     Symbol = m_pTxtSym as CIMSymbol,
                     PatchHeight = picPreview.Height,
                     PatchWidth = picPreview.Width
                  };

                  bit =  CHaRenderer.BitmapSourceToBitmap(styleItem.PreviewImage as System.Windows.Media.Imaging.BitmapSource);
                });
            
            
                // Assigned after the await, outside the queued task.
                picPreview.Image =bit;
            }else

               {
                System.Drawing.Bitmap bit = null;
                await QueuedTask.Run(() =>
                {
                    // A default text symbol is stored in m_pTxtSym, so SaveData writes a symbol
                    // even when the user never opens the selector.
                    m_pTxtSym = SymbolFactory.Instance.ConstructTextSymbol() as CIMSymbol;

                    SymbolStyleItem styleItem = new()
                    {
                        Symbol = m_pTxtSym,
                        PatchHeight = picPreview.Height,
                        PatchWidth = picPreview.Width
                    };

                    bit = CHaRenderer.BitmapSourceToBitmap(styleItem.PreviewImage as System.Windows.Media.Imaging.BitmapSource);
                });


                picPreview.Image = bit;
            }
            // Reaching this point always yields true.
            ReadData = true;

            return ReadData;
        }
        /// <summary>
        /// Copies the controls into m_oContour, then rewrites the level records. It returns
        /// SaveLevelData's result, or false when no field is selected in create mode or any step
        /// throws.
        /// </summary>
        private bool SaveData()
        {   
            bool SaveData = false;
            try
            {
                SaveData = false;
                //----Main------------
                if (m_bCreateMode == true)
                {
                    // Source, time and range settings are copied only in create mode, matching the
                    // controls InitControl leaves enabled.
                    m_oContour.m_bApplyDomain = optUseDomain.Checked;
                    m_oContour.m_nSrcType = lstSrc_Type.SelectedIndex;
                    m_oContour.m_sFieldTag = "";

                    // With no field selected, SaveData returns false after domain, source type and
                    // an empty field tag have already been written.
                    if (lstField.SelectedIndex >= 0)
                    {
                        var nv = (Obvebex.Common.NameValue)lstField.SelectedItem;
                        m_oContour.m_sFieldTag = (nv.NamedValue).ToString();
                    }
                    else
                        return SaveData;
                    m_oContour.m_nTime = scbTime.Value;
                    // Parse failures throw and are caught below, turning into a false result.
                    m_oContour.m_rTolerance = double.Parse(txtTolerance.Text);
                    m_oContour.m_nResolution = int.Parse(txtResolution.Text);
                    // Index 1 (Cubic) stores smoothing type 4 and index 0 stores type 3.
                    m_oContour.m_nSmoothType = cmbSmooth.SelectedIndex == 1 ? 4 : 3;
                    m_oContour.m_bAutoLevel = chkAutoLevel.CheckState == System.Windows.Forms.CheckState.Checked;
                    m_oContour.m_rMaximun = double.Parse(txtMax.Text);
                    m_oContour.m_rMinimun = double.Parse(txtMin.Text);
                    m_oContour.m_rStep = double.Parse(txtStep.Text);
                    // The level count equals the spread's row count, which SaveLevelData writes as
                    // that many records.
                    m_oContour.m_nTotalLevels = spd.ActiveSheet.RowCount;
                }
                //--- Color Setting
                m_oContour.m_bRampColor = chkColorRamp.CheckState == System.Windows.Forms.CheckState.Checked;
                // Ramp colors are stored as OLE integers in every mode.
                m_oContour.m_nFromColor = System.Drawing.ColorTranslator.ToOle(picFrom.BackColor);
                m_oContour.m_nToColor = System.Drawing.ColorTranslator.ToOle(picTo.BackColor);
                //--- Text Setting
                m_oContour.m_bShowLabel = chkShowValue.CheckState == System.Windows.Forms.CheckState.Checked;
                m_oContour.m_nLabelField = cmbTextField.SelectedIndex;
                m_oContour.m_bUnit = chkUnit.CheckState == System.Windows.Forms.CheckState.Checked;
                m_oContour.m_nLineWidth = double.Parse(txtLineWidth.Text);

                // Stores place codes 0, 1 or 2 matching the option Tags; when neither on nor above
                // is checked, below (2) is assumed.
                if (optLabelPlaceOn.Checked)
                    m_oContour.m_nLabelPlace = 0;
                else if (optLabelPlaceAbove.Checked)
                    m_oContour.m_nLabelPlace = 1;
                else
                    m_oContour.m_nLabelPlace = 2;

                if (m_bCreateMode == true)
                {
                    // In create mode the title is the field tag, extended with " at " and the time
                    // tag for an output source with more than one step; field X with time tag Y
                    // gives "X at Y".
                    m_oContour.m_sTitle = m_oContour.m_sFieldTag;
                    if (m_oContour.m_nSrcType > 0 && (scbTime.Maximum - scbTime.LargeChange + 1 > 0))
                        m_oContour.m_sTitle = m_oContour.m_sTitle + " at " + lblTimeTag.Text;
                }

                m_oContour.m_sPrefix = txtPrefix.Text;
                m_oContour.m_sSurfix = txtSurfix.Text;
                // The font color comes from the preview, so a color reversed for visibility is the
                // one stored.
                m_oContour.m_nFontColor = System.Drawing.ColorTranslator.ToOle(txtPreview.ForeColor);
                m_oContour.m_sFontName = txtPreview.Font.Name;
                // Font size is taken in points whatever unit the preview font uses.
                m_oContour.m_nFontSize = txtPreview.Font.SizeInPoints;
                m_oContour.m_bFontBold = txtPreview.Font.Bold;
                m_oContour.m_bFontItalic = txtPreview.Font.Italic;
                // Parses the selected item's text, which is the same number as its index.
                m_oContour.m_nDecimal =int.Parse(cmbDecimal.GetItemText(cmbDecimal.Items[cmbDecimal.SelectedIndex]));
                m_oContour.m_bScaleText = chkScaleText.CheckState == System.Windows.Forms.CheckState.Checked;
                m_oContour.m_nTextSize = double.Parse(txtTextSize.Text);
                m_oContour.m_pTxtSym = m_pTxtSym;
                // Overall success is the level table write's success.
                SaveData = SaveLevelData();
            }
            catch(System.Exception ex)
            {
               // Exceptions are only traced, leaving SaveData false.
               Trace.WriteLine(ex.ToString());
            }

            return SaveData;
        }
        /// <summary>
        /// Writes one record per spread row under m_sID, reusing existing records before appending
        /// new ones and deleting leftover records when none were appended. It returns false when
        /// the table cannot be opened, a record fails to write, or an exception occurs.
        /// </summary>
        private bool SaveLevelData()
        {
            bool SaveLevelData = false;

            Obvebex.DataAccess.XDBTable oTable = null;
            Obvebex.DataAccess.HnRecord oRec = new HnRecord();
            int nRowCount = 0;
            int i = 0;
            try
            {
                bool bOK = false, bInsert = false;
                bool bAppended = false;
                SaveLevelData = false;
                //--- Open table
                oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoCtrData, -999, -999);
                bOK = oTable != null;
                //--- Create blank record
                if (bOK)
                {
                    // A single blank record is reused as the template for every row written below.
                    bOK = oTable.BlankRecord(oRec);
                    nRowCount = spd.ActiveSheet.RowCount;
                }
                //----- Write records
                if (bOK)
                {
                    //--- Update existing records, append the rest
                    if (nRowCount > 0)
                    {
                        // Moves to the top, so the seeks below start at the first record for this
                        // ID.
                        oTable.RecTop();
                        for (i = 1; i <= nRowCount; i++)
                        {
                            bInsert = true;
                            if (!bAppended)
                            {
                                // Row 1 uses RecSeek and later rows use RecSeekNext on m_sID.
                                // While a seek succeeds the found record is overwritten, and the
                                // first failure switches to appending for that row and all later
                                // rows.
                                if (i == 1)
                                    bInsert = !oTable.RecSeek(m_sID);
                                else
                                    bInsert = !oTable.RecSeekNext(m_sID);
                                if (!bInsert)
                                {
                                    // A found record still flagged deleted is recalled before
                                    // being overwritten.
                                    if (oTable.IsRecDeleted())
                                        oTable.RecallRec();
                                }
                            }
                            //--- Write the level
                            if (bOK)
                            {
                                // Field order is ID, SEQ, value and color.
                                oRec.Item(1).Value = m_sID;
                                // SEQ is the zero-based row index, which ReadLevelData sorts by
                                // when loading.
                                oRec.Item(2).Value =  i - 1;
                                int row = i - 1;
                                int col = 1;
                                // A blank value cell is written as an empty string instead of a
                                // number.
                                if (string.IsNullOrEmpty(spd.ActiveSheet.Cells[row, col].Text))
                                {
                                    oRec.Item(3).Value = "";
                                }
                                else
                                {
                                    oRec.Item(3).Value = Convert.ToDouble(spd.ActiveSheet.Cells[row, col].Text);
                                }
                                col = 0;
                                // The color comes from the row's column 0 back color, stored as an
                                // OLE integer.
                                oRec.Item(4).Value = ColorTranslator.ToOle(spd.ActiveSheet.Cells[row, col].BackColor);
                                if (bInsert)
                                {
                                    // Once a row is appended, bAppended stops any further seeking,
                                    // so every remaining row is appended too.
                                    bOK = oTable.AppendRecord(oRec, true, true);
                                    bAppended = true;
                                }
                                else
                                    bOK = oTable.UpdateRecord(oRec, true, false, false);
                            }
                        }
                    }
                    // Delete old data (clear)
                    if (!bAppended)
                    {

                        // When no row was appended, every further record RecSeekNext reaches for
                        // m_sID is deleted, so records beyond the spread's row count are removed.
                        while (oTable.RecSeekNext(m_sID, 1))
                            oTable.DeleteRec(1);
                    }
                }

                SaveLevelData = bOK;
            }
            catch(System.Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }
            finally
            {
                // The table is reset whether or not the write succeeded.
                if (oTable != null)

                    oTable.Reset();
                oTable = null;
            }
            return SaveLevelData;
        }
        /// <summary>
        /// Locks the value column while auto level is checked. It enables the min/max/step group
        /// and its inputs only when auto level is unchecked and the dialog is in create mode.
        /// </summary>
        public void chkAutoLevel_CheckStateChanged(object eventSender, System.EventArgs eventArgs)
        {
            spd.ActiveSheet.Columns[1].Locked = chkAutoLevel.CheckState == System.Windows.Forms.CheckState.Checked;
            frmValueRamp.Enabled = chkAutoLevel.CheckState == System.Windows.Forms.CheckState.Unchecked && m_bCreateMode;
            lblMin.Enabled = chkAutoLevel.CheckState == System.Windows.Forms.CheckState.Unchecked && m_bCreateMode;
            txtMin.Enabled = chkAutoLevel.CheckState == System.Windows.Forms.CheckState.Unchecked && m_bCreateMode;
            lblMax.Enabled = chkAutoLevel.CheckState == System.Windows.Forms.CheckState.Unchecked && m_bCreateMode;
            txtMax.Enabled = chkAutoLevel.CheckState == System.Windows.Forms.CheckState.Unchecked && m_bCreateMode;
            lblIncrement.Enabled = chkAutoLevel.CheckState == System.Windows.Forms.CheckState.Unchecked && m_bCreateMode;
            txtStep.Enabled = chkAutoLevel.CheckState == System.Windows.Forms.CheckState.Unchecked && m_bCreateMode;
            cmdCreateLevel.Enabled = chkAutoLevel.CheckState == System.Windows.Forms.CheckState.Unchecked && m_bCreateMode;
        }

        public void chkScaleText_CheckStateChanged(object eventSender, System.EventArgs eventArgs)
        {
            // The text size input is usable only when scaled text is checked.
            lblTextSize.Enabled = chkScaleText.CheckState == System.Windows.Forms.CheckState.Checked;
            txtTextSize.Enabled = chkScaleText.CheckState == System.Windows.Forms.CheckState.Checked;
        }

        public void chkUnit_CheckStateChanged(object eventSender, System.EventArgs eventArgs)
        {
            // A checked unit option disables the suffix box and an unchecked one enables it again.
            if (chkUnit.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                txtSurfix.Enabled = false;
                lblSuffix.Enabled = false;
            }
            else
            {
                txtSurfix.Enabled = true;
                lblSuffix.Enabled = true;
            }
        }

        /// <summary>
        /// Applies the selected index as the value column's decimal places; this relies on items 0
        /// to 9 and on the NumberCellType InitControl installs on column 1 before filling the
        /// combo.
        /// </summary>
        public void cmbDecimal_TextChanged(object eventSender, System.EventArgs eventArgs)
        {
            NumberCellType num = (NumberCellType)spd.ActiveSheet.Columns[1].CellType;
            num.DecimalPlaces = (short)cmbDecimal.SelectedIndex;
        }

        /// <summary>
        /// Clears the outcome flag before closing; the button's DialogResult is also Cancel.
        /// </summary>
        public void cmdCancel_Click(object eventSender, System.EventArgs eventArgs)
        {
            m_bOk = false;
            this.Close();
        }
        private void cmdClassify_Click()
        {
        }

        public void cmdColor_Click(object eventSender, System.EventArgs eventArgs)
        {

            if (cmmDlgColor.ShowDialog() != DialogResult.OK)
                return;
            // Same visibility rule as ReadData: a chosen color equal to the map background is
            // replaced by its reverse before being shown and later saved.
            txtPreview.ForeColor = System.Drawing.ColorTranslator.FromOle((ColorTranslator.ToOle(cmmDlgColor.Color) == CHaMapSrv.Instance.AoApp.GetMapBackColor()) ? CHaColor.ReverseColor(ColorTranslator.ToOle(cmmDlgColor.Color)) : ColorTranslator.ToOle(cmmDlgColor.Color));
            txtPreview.Refresh();

        }

        /// <summary>
        /// Builds level rows from the min, max and step boxes. A zero step does nothing, and a
        /// range that would need more than 100 rows is refused with a message.
        /// </summary>
        public void cmdCreateLevel_Click(object eventSender, System.EventArgs eventArgs)
        {
            double rMin = 0, rMax = 0, rStep = 0;
            int nRow = 0;
            int k = 0;
            CHaMaths o = new CHaMaths();
            rMin = double.Parse(txtMin.Text);
            rMax = double.Parse(txtMax.Text);
            rStep = double.Parse(txtStep.Text);
            if (rStep == 0)
                return;
            // Convert.ToInt32 rounds the row estimate: min 0, max 100, step 10 gives 11 rows,
            // while min 0, max 1000, step 5 gives 201 and is refused below.
            nRow = System.Convert.ToInt32((rMax - rMin) / rStep) + 1;
            if (nRow > 100)
            {

                Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_THIS_WOULD_RESULT + nRow + Resources.STR_LEVELS_WHICH_EXCEEDS_THE_ALLOWED + 100 + ")", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                return;
            }
            k = int.Parse(cmbDecimal.SelectedItem.ToString());
            // The required decimal count is the absolute CHaMaths.Log10 of the step plus one. When
            // the selected count is smaller it is raised, with the combo capped at index 9.
            if (k < System.Math.Abs(o.Log10(rStep)) + 1)
            {
                k = System.Math.Abs(o.Log10(rStep)) + 1;
                if (k <= 9 && k >= 0)
                    cmbDecimal.SelectedIndex = k;
                else
                    cmbDecimal.SelectedIndex = 9;
                // The cell type receives k even when the combo was capped at 9.
                NumberCellType num = (NumberCellType)spd.ActiveSheet.Columns[1].CellType;
                num.DecimalPlaces = (short)k;
            }
            // A negative step, or a max not above the min, passes the count check but is ignored
            // by CreateLevelData.
            CreateLevelData(rMin, rMax, rStep);
        }

        /// <summary>
        /// Rewrites the spread as levels from rMin upward in steps of rStep, ending with a row
        /// holding rMax. For min 0, max 10, step 4 the rows become 0, 4, 8 and 10, so the last gap
        /// can be shorter than the step.
        /// </summary>
        private void CreateLevelData( double rMin,  double rMax,  double rStep)
        {
            int nClr = 0;
            int k = 0, nRow = 0, nOldRow = 0;
            // A range that is empty or inverted leaves the sheet untouched.
            if (rMax <= rMin)
                return;
            if (rStep <= 0)
                return;
            nRow = (int)((rMax - rMin) / rStep + 1);
            //---Check first one
            if (spd.ActiveSheet.RowCount == 0)
                cmdInsert_Click(null, null);
            // Unlocked so the values can be written; the auto level handler called at the end
            // locks the column again if needed.
            spd.ActiveSheet.Columns[1].Locked = false;
            k = spd.ActiveSheet.RowCount - 1;
            nOldRow = spd.ActiveSheet.RowCount;
            int col = 0;
            // The last existing row's color is taken for rows added beyond the old count, before
            // the final recoloring below.
            nClr = ColorTranslator.ToOle(spd.ActiveSheet.Cells[k, col].BackColor);
            // Rows are grown to 100 before the values are written, and grown further when an
            // index the loop reaches does not exist yet; the sheet is trimmed to the real count
            // afterwards.
            spd.ActiveSheet.RowCount = 100;
            nRow = 1;
            col = 1;
            // The accumulating loop writes each value below rMax into consecutive rows, growing
            // the sheet whenever an index does not exist yet.
            for (double rValue = rMin; rValue < rMax; rValue += rStep)
            {
                k = nRow - 1;
                if (k >= spd.ActiveSheet.RowCount)
                    spd.ActiveSheet.RowCount = k + 1;
                if (nRow > nOldRow)
                {
                    col = 0;
                    spd.ActiveSheet.Cells[k, col].BackColor = ColorTranslator.FromOle(nClr);
                }
                col = 1;
                spd.ActiveSheet.Cells[k, col].Text = rValue.ToString();
                nRow = nRow + 1;
                // Stops once the next value would reach or pass rMax, leaving that slot for rMax
                // itself.
                if (rValue + rStep >= rMax)
                    break;
            }
            k = nRow - 1;
            if (k >= spd.ActiveSheet.RowCount)
                spd.ActiveSheet.RowCount = k + 1;
            if (nRow > nOldRow)
            {
                col = 0;
                spd.ActiveSheet.Cells[k, col].BackColor = ColorTranslator.FromOle(nClr);
            }
            col = 1;
            // The final row always holds rMax exactly, whatever the accumulated steps produced.
            spd.ActiveSheet.Cells[k, col].Text = rMax.ToString();
            // Trims the sheet to the rows actually written, dropping the surplus from the 100-row
            // pre-size.
            spd.ActiveSheet.RowCount = nRow;
            if (chkColorRamp.CheckState == System.Windows.Forms.CheckState.Checked)
                cmdRampColor_Click(cmdRampColor, new System.EventArgs());
            chkAutoLevel_CheckStateChanged(chkAutoLevel, new System.EventArgs());
            // Final colors come from the ramp when it is checked, and otherwise from random colors
            // for every row.
            if (chkColorRamp.CheckState == System.Windows.Forms.CheckState.Checked)
                cmdRampColor_Click(cmdRampColor, new System.EventArgs());
            else
                cmdRndColor_Click(cmdRndColor, new System.EventArgs());
        }

        public void cmdDelete_Click(object eventSender, System.EventArgs eventArgs)
        {
            // Removes the active row only while more than one row exists, so at least one level
            // always remains.
            if (spd.ActiveSheet.RowCount > 1)
            {
                spd.ActiveSheet.RemoveRows(spd.ActiveSheet.ActiveRow.Index, 1);
                SortSpread();
            }
            // Ramp colors are recomputed so they stay evenly spread over the new row count.
            if (chkColorRamp.CheckState == System.Windows.Forms.CheckState.Checked)
                cmdRampColor_Click(cmdRampColor, new System.EventArgs());
        }

        public void cmdFont_Click(object eventSender, System.EventArgs eventArgs)
        {
            var dlg = new FontDialog();
            dlg.Font = txtPreview.Font;
            // Any result other than Cancel is accepted.
            if (dlg.ShowDialog() != DialogResult.Cancel)
            {
                // A font whose name is blank after trimming is ignored.
                if (CHaStrHandle.StrTrim(dlg.Font.Name).Length != 0) {
                   
                    txtPreview.Font = dlg.Font;
                }
                txtPreview.Refresh();
            }
        }

        /// <summary>
        /// Inserts a row at the active row, or at 0 when the sheet is empty, writes 0 as the value
        /// at the active row index, and sorts so that value moves into order.
        /// </summary>
        public void cmdInsert_Click(object eventSender, System.EventArgs eventArgs)
        {
            if (spd.ActiveSheet.RowCount > 0)
                spd.ActiveSheet.Rows.Add(spd.ActiveSheet.ActiveRow.Index, 1);
            else
                spd.ActiveSheet.Rows.Add(0, 1);
            spd.ActiveSheet.Cells[spd.ActiveSheet.ActiveRow.Index, 1].Text = (0).ToString();
            SortSpread();

            if (chkColorRamp.CheckState == System.Windows.Forms.CheckState.Checked)
                cmdRampColor_Click(cmdRampColor, new System.EventArgs());
        }

        /// <summary>
        /// Async void event handler: it validates, awaits the save, then sets m_bOk and closes. On
        /// failure it shows a message and keeps the dialog open for correction.
        /// </summary>
        public async void cmdOK_Click(Object eventSender, System.EventArgs eventArgs)
        {
            if (IsInputValid())
            {
                if (await UpdateData(true)== true)

                {

                    m_bOk = true;
                    this.Close();

                }
                else
                {
                    //--- Prompt saving failed
                    CMsgSrv.SysMsg(Resources.STR_FAILED_IN_UPDATING_DATA, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);

                }


            }

        }

        /// <summary>
        /// Entry point that the caller awaits after setting the public fields. Each stage runs only
        /// when the previous one succeeded, and the result is false as soon as one fails.
        /// </summary>
        public async Task<bool> Init()
        {
            bool Init = true;
            //--- Init data setting
            Init = InitData();
            //--- Init control setting
            if (Init == true)
                Init = InitControl();
            //--- Update data
            if (Init == true)
                Init = await UpdateData(false);
            return Init;
        }

        /// <summary>
        /// Rebuilds the field list for the selected source and keeps the previous selection index
        /// when it is still in range. It always returns true.
        /// </summary>
        private bool ResetFields()
        {
            int i = 0;
            // Saved before Clear, which resets the selection.
            int nField = lstField.SelectedIndex;
            if (lstSrc_Type.SelectedIndex >= 0)
            {
                if (lstSrc_Type.SelectedIndex == 0)
                {      // DB Facility attribute

                    lstField.Items.Clear();
                    Obvebex.DataAccess.HnTableInfo oTable = CHaXDBSrv.Instance.TableInfo(GlobalEnum.TableInfo.TableInfoDemand);
                    // Field numbering starts at 2, so field 1 of each table is not offered.
                    for (i = 2; i <= oTable.m_nTotalFields; i++)
                    {
                        var oF = oTable.@field(i, 1);
                        // Only integer and real fields are listed, since the contours need numeric
                        // values.
                        if (oF.m_nType == DBConst.XDBFieldType.XDB_FIELD_TYPE_INTEGER || oF.m_nType == DBConst.XDBFieldType.XDB_FIELD_TYPE_REAL)
                        {
                            Obvebex.Common.NameValue NM = new Obvebex.Common.NameValue(oTable.@field(i, 1).m_sTitle, oTable.@field(i, 1).m_strName);
                            lstField.Items.Add(NM);
                        }
                    }
                    // Junction fields are appended after the demand fields in one combined list.
                    oTable = CHaXDBSrv.Instance.TableInfo(GlobalEnum.TableInfo.TableInfoJunction);
                    for (i = 2; i <= oTable.m_nTotalFields; i++)
                    {
                         var oF = oTable.@field(i, 1);
                        if (oF.m_nType == DBConst.XDBFieldType.XDB_FIELD_TYPE_INTEGER || oF.m_nType == DBConst.XDBFieldType.XDB_FIELD_TYPE_REAL)
                        {
                            Obvebex.Common.NameValue NM = new Obvebex.Common.NameValue(oTable.@field(i, 1).m_sTitle, oTable.@field(i, 1).m_strName );
                            lstField.Items.Add(NM);
                        }
                    }
                }
                else    // Output attribute
                {
                    lstField.Items.Clear();
                    // For an output source the list holds the junction data types reported by the
                    // system call service, numbered from 0.
                    int nCount = CHaSysCallSrv.Instance.Hx_GetContourJunctionDataFieldCount();
                    for (i = 0; i <= nCount - 1; i++)
                    {
                        string strD = Marshal.PtrToStringAnsi(CHaSysCallSrv.Instance.Hx_GetContourJunctionDataTypeTag(i));
                        // The tag serves as both the display text and the stored value.
                        Obvebex.Common.NameValue NM = new Obvebex.Common.NameValue(strD, strD);
                        lstField.Items.Add(NM);
                    }
                }
            }
            // A previous index of -1, or one still within the new list, is reapplied; a larger one
            // leaves nothing selected.
            if (lstField.Items.Count > nField)
                lstField.SelectedIndex = nField;

            return true;
        }
        public void cmdRampColor_Click(object eventSender, System.EventArgs eventArgs)
        {
            // One spare entry beyond the row count is allocated; ApplyBreakerColor reads only the
            // first RowCount entries.
            int[] nColor = new int[spd.ActiveSheet.RowCount+1];
            CHaRenderer.UtilRampColors(ref nColor, ColorTranslator.ToOle(picFrom.BackColor), ColorTranslator.ToOle(picTo.BackColor));
            ApplyBreakerColor(nColor);
        }

        public void cmdReset_Click(object eventSender, System.EventArgs eventArgs)
        {
        }

        /// <summary>
        /// Same array sizing as the ramp; CHaRenderer.UtilRndColors fills it and every row is
        /// recolored.
        /// </summary>
        public void cmdRndColor_Click(object eventSender, System.EventArgs eventArgs)
        {
            int[] nColor = new int[spd.ActiveSheet.RowCount+1];
            CHaRenderer.UtilRndColors(ref nColor, 0);
            ApplyBreakerColor(nColor);
        }

        /// <summary>
        /// Rebuilds the levels as an evenly spaced series between the first and last row values,
        /// using a total level count entered by the user.
        /// </summary>
        public void cmdSetLevel_Click(object eventSender, System.EventArgs eventArgs)
        {
            double rMin = 0, rMax = 0, rStep = 0;
            string strValue;
            int i = 0;
            CHaStrHandle o = new CHaStrHandle();
            // Needs at least two rows to define the range.
            if (spd.ActiveSheet.RowCount <= 1)
            {
                MessageBox.Show(Resources.STR_Please_insert_two_rows_with_value_range_before_setting_level_);
                return;
            }
            // The rows are kept sorted, so the first and last rows hold the lowest and highest
            // values.
            rMin = o.Str2Dbl(spd.ActiveSheet.Cells[0, 1].Text);
            rMax = o.Str2Dbl(spd.ActiveSheet.Cells[spd.ActiveSheet.RowCount - 1, 1].Text);
            do
            {
                // The prompt is pre-filled with a space and trimmed, so clearing it or pressing
                // Cancel both give an empty string.
                strValue = Microsoft.VisualBasic.Interaction.InputBox(Resources.STR_SET_TOTAL_LEVELS, GlobalConst.APP_TITLE, " ");
                strValue = strValue.Trim();
                // An empty answer is treated as cancel: it is logged and no levels change.
                if (strValue.Length < 1){
                    
                    Obvebex.Common.Core.CMsgSrv.SysMsg("*Cancel*", CHaMsgInfo.MsgType.Debug, CHaMsgInfo.MsgPlace.Log, MsgBoxStyle.Information);
                    return;
                }
                // 100 is the upper bound quoted in the retry message; the loop repeats until
                // CHaEditingSrv.IsTextInputValid accepts the text.
                i = 100;
            } while (!(CHaEditingSrv.IsTextInputValid(strValue, false, Resources.STR_PLEASE_ENTER_NUMBER_BETWEEN + i, true, true, 3, 100) == true));
            if (strValue.Length > 0)

                 i = int.Parse(strValue);
            // Sizing the sheet first makes every row count as existing, so CreateLevelData adds no
            // rows with inherited colors.
            spd.ActiveSheet.RowCount = i;
            // Step example: first row 0, last row 50 and 6 levels give a step of 10 and rows 0,
            // 10, 20, 30, 40 and 50.
            if (i > 1)
                rStep = (rMax - rMin) / (i - 1);
            else
                rStep = rMax - rMin;
            CreateLevelData(rMin, rMax, rStep);
        }

        /// <summary>
        /// Opens the symbol selector on a copy of the current text symbol and adopts the chosen
        /// symbol, with a fresh preview, only when the selector returns OK.
        /// </summary>
        public async void cmdTextSymbol_Click(object eventSender, System.EventArgs eventArgs)
        {
            CIMSymbol pSym = null;
            
            await QueuedTask.Run(() =>
            {
                if (m_pTxtSym == null)
                {
                    m_pTxtSym = SymbolFactory.Instance.ConstructTextSymbol();
                }

                // A JSON round trip makes an independent copy, so edits in the selector cannot
                // change m_pTxtSym if the user cancels.
                pSym = CIMTextSymbol.FromJson(m_pTxtSym.ToJson());
            });


            frmSymbolSelector frmSymSel = new();
            // The && short-circuits, so the dialog is not shown when the selector's Init fails.
            if (await frmSymSel.Init(pSym ) == true && frmSymSel.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                CIMSymbol pDisplaySym = frmSymSel.Symbol;
                SymbolStyleItem si = null;
                System.Drawing.Bitmap bit = null;
                  await QueuedTask.Run(() =>
                  {
                      SymbolStyleItem styleItem = new()
                      {
                          Symbol = pDisplaySym,
                          PatchHeight = picPreview.Height,
                          PatchWidth = picPreview.Width
                      };
                      si = styleItem;

                      bit = CHaRenderer.BitmapSourceToBitmap((System.Windows.Media.Imaging.BitmapSource)si.PreviewImage);
                    
                      // m_pTxtSym is replaced inside the queued task, after the preview has been
                      // built from the new symbol.
                      m_pTxtSym = pDisplaySym;
                  });                  
                picPreview.Image = bit;
            }
           
        }

        /// <summary>
        /// Refills the field list for the new source. The database source disables the time
        /// controls and the unit option and enables the suffix; an output source enables the time
        /// controls, and the unit option too in create mode.
        /// </summary>
        public void lstSrc_Type_SelectedIndexChanged(object eventSender, System.EventArgs eventArgs)
        {
            ResetFields();
            if (lstSrc_Type.SelectedIndex == 0)
            {
                lblTimeTag.Enabled = false;
                scbTime.Enabled = false;
                chkUnit.Enabled = false;
                txtSurfix.Enabled = true;
            }
            else
            {
                lblTimeTag.Enabled = true;
                scbTime.Enabled = true;
                if (m_bCreateMode == true)
                    chkUnit.Enabled = true;
            }
        }

        /// <summary>
        /// Passes the current ARGB color to CHaColor.GetCommDlgColor and applies the returned value
        /// through Color.FromArgb as the new ramp start color.
        /// </summary>
        public void picFrom_Click(object eventSender, System.EventArgs eventArgs)
        {
             ColorDialog cmnDlg = new ColorDialog();
            picFrom.BackColor = System.Drawing.Color.FromArgb(CHaColor.GetCommDlgColor(cmnDlg, picFrom.BackColor.ToArgb(), true));
        }

        public void picPreview_Paint(object eventSender, PaintEventArgs eventArgs)
        {

        }

        
        /// <summary>
        /// Same as picFrom_Click, but for the ramp's end color.
        /// </summary>
        public void picTo_Click(object eventSender, System.EventArgs eventArgs)
        {
          
            ColorDialog cmnDlg = new ColorDialog();
            picTo.BackColor = System.Drawing.Color.FromArgb(CHaColor.GetCommDlgColor(cmnDlg, picTo.BackColor.ToArgb(), true));
        }

        /// <summary>
        /// Refreshes the time tag for a step, only when output data is available.
        /// </summary>
        private void scbTime_Change(int newScrollValue)
        {
            if (CHaMapSrv.Instance.OutputOK())
            {
                lblTimeTag.Text = Marshal.PtrToStringAnsi(CHaBase.SysCallSrv.Hx_GetPanelTimeDataTag(newScrollValue));
            }
        }

        /// <summary>
        /// Loads this contour's level records, ordered by SEQ, into the spread: color into column 0
        /// and value into column 1. When the table or any of its SEQ, VALUE or COLOR fields is
        /// missing, the sheet keeps its current rows.
        /// </summary>
        private void ReadLevelData()
        {
            Obvebex.DataAccess.XDBTable oTable = null;
            Obvebex.DataAccess.HnRecord oRec = new HnRecord();
            int nFieldValue = 0, nFieldColor = 0, r = 0, i = 0;
            bool bOK = false;
            int nCount = 0;
            Obvebex.DataAccess.HnRecSet oSet = new Obvebex.DataAccess.HnRecSet();
            oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoCtrData, -999, -999);
            bOK = !(oTable == null);
            if (bOK)
            {
                int nFieldSEQ = oTable.FindField("SEQ");
                nFieldValue = oTable.FindField("VALUE");
                nFieldColor = oTable.FindField("COLOR");
                bOK = !(nFieldSEQ <= 0) && !(nFieldValue <= 0) && !(nFieldColor <= 0);
            }
            if (bOK)
            {
                // Pre-sizes the sheet so the rows can be filled; it is trimmed to the real count
                // afterwards.
                spd.ActiveSheet.RowCount = 500;
                //-------Read Contours to Spreads
                string sID = (m_sID ?? "").Replace("'", "''");
                // Single quotes in the ID are doubled for the filter, so an ID A'1 becomes A''1.
                // The results are ordered by SEQ.
                nCount = oTable.Query("ID='" + sID + " '", "SEQ", oSet, 1, true);
                if (nCount > 0)
                {
                    for (r = 1; r <= nCount; r++)
                    {
                        oRec = oSet.Item(r);
                        i = r - 1;
                        int row = r - 1;
                        int col = 0;
                        // The stored color is an OLE integer converted to the cell back color.
                        spd.ActiveSheet.Cells[row, col].BackColor = System.Drawing.ColorTranslator.FromOle(oRec.Item(nFieldColor).ToInt32);
                        col = 1;
                        spd.ActiveSheet.Cells[row, col].Text = System.Convert.ToString(oRec.Item(nFieldValue).Value);
                  }
                }
                // The final row count equals the record count, so an ID with no records leaves an
                // empty sheet.
                spd.ActiveSheet.RowCount = nCount;

            }
            if (oTable != null)
                oTable.Reset();
                    oTable = null;
            //-------------------------------
            if (Microsoft.VisualBasic.Information.Err().Number != 0) {
                // A pending Visual Basic Err state is written to the log as a debug message.
                Obvebex.Common.Core.CMsgSrv.SysMsg(Microsoft.VisualBasic.Information.Err().Description, CHaMsgInfo.MsgType.Debug, CHaMsgInfo.MsgPlace.Log, MsgBoxStyle.Information);

            }
        }

        /// <summary>
        /// Clicking a color cell in column 0 of a data row opens a color dialog seeded with the
        /// cell's current color and applies the result.
        /// </summary>
        private void spd_CellClick(object sender, CellClickEventArgs e)
        {
            if (e.Column == 0 & e.Row >= 0) {
                ColorDialog cmnDlg = new ColorDialog();
                spd.ActiveSheet.Cells[e.Row, e.Column].BackColor = System.Drawing.Color.FromArgb(CHaColor.GetCommDlgColor(cmnDlg, spd.ActiveSheet.Cells[e.Row, e.Column].BackColor.ToArgb(), true));
               
            }
        }
        /// <summary>
        /// Applies the OLE colors to column 0 row by row; the array needs at least RowCount
        /// entries.
        /// </summary>
        private void ApplyBreakerColor( int[] nColors)
        {

            for (int i = 0; i < spd.ActiveSheet.RowCount ; i++)
            {
                spd.ActiveSheet.Cells[i, 0].BackColor = System.Drawing.ColorTranslator.FromOle(nColors[i]);
            }
        }

        /// <summary>
        /// Checks every tab's inputs in order and stops at the first failure, showing a message,
        /// switching to the owning tab and usually focusing the box. It returns true only when all
        /// checks pass.
        /// </summary>
        private bool IsInputValid()
        {
            bool IsInputValid = false;
            IsInputValid = false;
            // check if there is contours created
            if (spd.ActiveSheet.RowCount < 1) {
                // At least one level row is required in every mode.
                Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_CONTOUR_LEVELS_SHOULD_BE_MORE_THAN, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                return IsInputValid;
            }
            // The source tab is enabled only in create mode, so source, field and duplicate checks
            // apply only there.
            if (ssTab.TabPages[0].Enabled == true) {
                if (lstSrc_Type.SelectedIndex == -1) {
                   Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_DATA_SOURCE, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                    ssTab.SelectedIndex = 0;
                    return IsInputValid;
                }
                if (lstField.SelectedIndex == -1) {
                    Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_DATA_CATEGORY, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                    ssTab.SelectedIndex = 0;
                    return IsInputValid;
                }
                // check if there is duplicated level
                if (chkAutoLevel.CheckState == System.Windows.Forms.CheckState.Unchecked && spd.ActiveSheet.RowCount > 1) {
                    // Compares each row's value text with the next row's. Because the sheet is
                    // sorted, duplicates are neighbours: for values 1, 2, 2, 5, the pass at r = 2
                    // finds row 1 equal to row 2.
                    int r, d;
                    int c = 1;
                    for (r = 1; r < spd.ActiveSheet.RowCount; r++)
                    {
                        d = r - 1;
                        string str = spd.ActiveSheet.Cells[d, c].Text;
                        d = r;
                        if (str.Length < 1) {
                            Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_LEVEL_VALUE_CAN_NOT_BE_BLANK, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                            ssTab.SelectedIndex = 1;
                            return IsInputValid;
                        }
                        d = r;
                        if (r == spd.ActiveSheet.RowCount && Strings.Len(spd.ActiveSheet.Cells[d, c].Text) < 1) {
                            Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_LEVEL_VALUE_CAN_NOT_BE_BLANK, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                            ssTab.SelectedIndex = 1;
                            return IsInputValid;
                        }
                        // Texts that match exactly count as a duplicate level.
                        if (str == spd.ActiveSheet.Cells[d, c].Text) {
                            Obvebex.Common.Core.CMsgSrv.SysMsg("duplicated level value " + str + "!", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                            ssTab.SelectedIndex = 1;
                            return IsInputValid;
                        }
                    }
                }
            }
            // Tolerance may be blank; when filled in it must be numeric and not negative.
            if (txtTolerance.Text.Trim().Length > 0) {
                if (!Microsoft.VisualBasic.Information.IsNumeric(txtTolerance.Text.Trim())) {
                    ssTab.SelectedIndex = 0;
                    Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_INVALID_TOLERANCE_VALUE, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                    txtTolerance.Focus();
                    return IsInputValid;
                }
                if (double.Parse(txtTolerance.Text) < 0) {
                    ssTab.SelectedIndex = 0;
                    Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_INVALID_TOLERANCE_VALUE, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                    txtTolerance.Focus();
                    return IsInputValid;
                }
            }
            // Resolution is required, numeric and not negative.
            if (txtResolution.Text.Trim().Length > 0) {
                if (!Microsoft.VisualBasic.Information.IsNumeric(txtResolution.Text.Trim())) {
                    ssTab.SelectedIndex = 0;
                    Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_INVALID_RESOLUTION_VALUE, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                    txtResolution.Focus();
                    return IsInputValid;
                }
                if (double.Parse(txtResolution.Text) < 0) {
                    ssTab.SelectedIndex = 0;
                    Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_INVALID_RESOLUTION_VALUE, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                    txtResolution.Focus();
                    return IsInputValid;
                }
            }
            else {
                ssTab.SelectedIndex = 0;
                Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_RESOLUTION_CANNOT_BE_BLANK, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                txtResolution.Focus();
                return IsInputValid;
            }
            // Min, max and step are checked in every mode, and only for being numeric when
            // non-blank.
            if (txtMin.Text.Trim().Length > 0) {
                if (!Microsoft.VisualBasic.Information.IsNumeric(txtMin.Text.Trim())) {
                    ssTab.SelectedIndex = 1;
                    Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_INVALID_VALUE, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                    txtMin.Focus();
                    return IsInputValid;
                }
            }
            if (txtMax.Text.Trim().Length > 0) {
                if (!Microsoft.VisualBasic.Information.IsNumeric(txtMax.Text.Trim())) {
                    ssTab.SelectedIndex = 1;
                    Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_INVALID_VALUE, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                    txtMax.Focus();
                    return IsInputValid;
                }
            }
            if (txtStep.Text.Trim().Length > 0) {
                if (!Microsoft.VisualBasic.Information.IsNumeric(txtStep.Text.Trim())) {
                    ssTab.SelectedIndex = 1;
                    Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_INVALID_VALUE, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                    txtStep.Focus();
                    return IsInputValid;
                }
            }
            // Line width is required, numeric and not negative.
            if (txtLineWidth.Text.Trim().Length > 0) {
                if (!Microsoft.VisualBasic.Information.IsNumeric(txtLineWidth.Text.Trim())) {
                    ssTab.SelectedIndex = 2;
                    Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_INVALID_CONTOUR_LINE_WIDTH, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                    txtLineWidth.Focus();
                    return IsInputValid;
                }
                if (double.Parse(txtLineWidth.Text) < 0) {
                    ssTab.SelectedIndex = 2;
                    Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_INVALID_CONTOUR_LINE_WIDTH, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                    txtLineWidth.Focus();
                    return IsInputValid;
                }
            }
            else {
                ssTab.SelectedIndex = 2;
                Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_CONTOUR_LINE_WIDTH_CANNOT_BE_BLANK, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                txtLineWidth.Focus();
                return IsInputValid;
            }
            // Text size is required even while the box is disabled; ReadData fills it from the
            // contour, so it normally holds a value.
            if (txtTextSize.Text.Trim().Length > 0) {
                if (!Microsoft.VisualBasic.Information.IsNumeric(txtTextSize.Text.Trim())) {
                    ssTab.SelectedIndex = 2;
                    Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_INVALID_TEXT_SIZE, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                    txtTextSize.Focus();
                    return IsInputValid;
                }
                if (double.Parse(txtTextSize.Text) < 0) {
                    ssTab.SelectedIndex = 2;
                    Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_INVALID_TEXT_SIZE, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                    txtTextSize.Focus();
                    return IsInputValid;
                }
            }
            else {
                ssTab.SelectedIndex = 2;
                Obvebex.Common.Core.CMsgSrv.SysMsg(Resources.STR_TEXT_SIZE_CANNOT_BE_BLANK, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.DesktopAndLog, MsgBoxStyle.ApplicationModal);
                txtTextSize.Focus();
                return IsInputValid;
            }
            IsInputValid = true;
            return IsInputValid;
        }

        /// <summary>
        /// Leaving a value cell re-sorts the rows, so a just-edited level moves into order before
        /// the next edit.
        /// </summary>
        private void spd_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            // When leaving a value cell, keep the rows sorted
            if (e.Column == 1 && e.Row >= 0) 
              {
              SortSpread();
             }
         }
        /// <summary>
        /// Sorts all rows ascending, or descending when asked, with column 0 as the first key and
        /// column 1 as the second. This form writes only back colors into column 0, so its values
        /// tie and the order comes from the level values.
        /// </summary>
        private void SortSpread(bool Ascending = true)
        
        {
            int s = 0, t = 0;

            SortInfo[] sifp = new SortInfo[2];
            t = 0;
            s = t + 1;
             sifp[0] = new SortInfo(t, Ascending, Comparer.Default);                 
             sifp[1] = new SortInfo(s, Ascending, Comparer.Default);
             spd.ActiveSheet.SortRows(0, spd.ActiveSheet.RowCount, sifp); 

        }

        /// <summary>
        /// F1 opens the help topic through HxDll; KeyPreview lets the form receive the key from any
        /// focused control.
        /// </summary>
        public void frmContour_KeyUp(object eventSender, KeyEventArgs eventArgs)
        {
            if (eventArgs.KeyCode == Keys.F1)
                ZentaRio.Common.HxDll.Hx_RunHelp(this.Handle, 15, 210);
        }

        //--- HScrollBar has no Change event; react when scrolling ends
        public void scbTime_Scroll(object eventSender, ScrollEventArgs eventArgs)
        {
            // Only the end of a scroll updates the time tag, avoiding a lookup for every
            // intermediate position while dragging.
            if (eventArgs.Type == ScrollEventType.EndScroll)
                scbTime_Change(eventArgs.NewValue);
        }

    }

}
