/*
 * Preferences dialog that loads the current project and display settings into its controls so the
 * user can review and edit them. Init stores the renderer and clears the pending-action flags. It
 * then calls InitControl, which builds the control lists and combo wrappers, and then ReadData,
 * which fills the controls and finishes by awaiting Form_Load. ReadData reads the project's
 * Project.ini, the statically imported Hx_ system-variable and data-bag functions, and the fields
 * of m_oRenderer. InitControl must run before ReadData, because ReadData casts the trace combos'
 * Tag values back to the wrappers that InitControl placed there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.HaTools;
using ZentaRio.Common;
using static ZentaRio.Common.HxDll;

namespace ZentaRio.HaMapSrv
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class frmPreferences : Form
	{
		/// <summary>
		/// Source of the display settings shown in the dialog, such as colours, flow-arrow flags,
		/// contour ID and the last preference tab. Init assigns it before ReadData reads it, so
		/// ReadData cannot run first.
		/// </summary>
		private CHaSrvRenderer m_oRenderer;
		private CIMSymbol m_pNodeTxtSym;
		private CIMSymbol m_pPipeTxtSym;
		/// <summary>
		/// Pending-action flags. Init sets m_bResetDisplay, m_bRefreshMap, m_bRefreshFlowAnimation,
		/// m_bResetInitStatus and m_bRedrawDomain back to false on every call, so a reused form
		/// starts with none of those actions pending.
		/// </summary>
		private bool m_bResetDisplay;
		private bool m_bRefreshMap;
		private bool m_bRefreshFlowAnimation;
		private bool m_bResetCVDirection;
		private bool m_bResetInitStatus;
		private bool m_bRedrawDomain;
		public int SelectTabIndex = 0;
		/// <summary>
		/// Filled by InitControl in the order _txtSymSize_0 to _txtSymSize_6, so index i refers to
		/// the i-th symbol-size box. It stays null until Init has run.
		/// </summary>
		public List<TextBox> lstSymSize;
		/// <summary>
		/// Set at the end of Init whether or not loading succeeded, so it marks that Init ran, not
		/// that it succeeded.
		/// </summary>
		private bool _isInit;

		public ToolTip ToolTip1;
		public Button cmdOK;
		public Button cmdCancel;
		public Label Label25;
		public Label Label34;
		public CheckBox chkVirtualDB;
		public CheckBox chkAutoSaving;
		public CheckBox chkDeleteConfirm;
		public CheckBox chkAutoPack;
		public CheckBox chkAutoRelateUpdate;
		public CheckBox chkAutoOuputOpen;
		public CheckBox chkAutoOutputRemenber;
		public CheckBox chkSaveAsOutput;
		public CheckBox chkAutoLength;
		public CheckBox chkAutoDemandSet;
		public CheckBox chkAutoLinkNodeInclude;
		public CheckBox chkAutoLinkDelete;
		public CheckBox chkBatchImport;
		public CheckBox chkBatchExport;
		public CheckBox chkSingleOutput;
		public Button cmdTextEditor;
		public TextBox txtTextEditor;
		public CheckBox chkExportSimulation;
		public CheckBox chkOptimizeSpeed;
		public CheckBox chkDuplicateReport;
		public CheckBox chkSuffixScenarioID;
		public CheckBox chkMultipleHelpWindows;
		public TabPage _sstab_TabPage0;
		public Label Label36;
		public Label Label13;
		public Label Label21;
		public Label Label22;
		public Label Label32;
		public Label Label33;
		public Label Label5;
		public Label Label8;
		public PictureBox picSelectionColor;
		public PictureBox picDomainColor;
		public PictureBox picFacilityColor;
		public CheckBox chkShowUnactive;
		public Button cmdDistance;
		public CheckBox chkColorInactive;
		public ComboBox cmbUpdateContour;
		public ComboBox cmbGoogleMapsLink;
		public TabPage _sstab_TabPage1;
		public Label Label3;
		public Label Label2;
		public TextBox txtSelectTolerance;
		public RadioButton optSelRect;
		public RadioButton optPoly;
		public Panel Picture1;
		public GroupBox Frame6;
		public RadioButton optSelCrossing;
		public RadioButton optSelWindow;
		public Panel Picture2;
		public GroupBox Frame2;
		public TabPage _sstab_TabPage2;
		public Button cmdNodePlacement;
		public PictureBox picNodePreview;
		public Button cmdNodeTextSymbol;
		public Label Label4;
		public GroupBox frmCaption;
		public Button cmdPipeTextSymbol;
		public PictureBox picPipePreview;
		public Button cmdPipePlacement;
		public Label Label1;
		public GroupBox Frame1;
		public Button cmdLabelNode;
		public Button cmdClearNodeLabel;
		public Button cmdClearPipeLabel;
		public Button cmdLabelPipe;
		public TabPage _sstab_TabPage3;
		public CheckBox chkIdSuggestion;
		public TabPage _sstab_TabPage4;
		public Label lblSymSizeJunction;
		public Label lblSymSizeTank;
		public Label lblSymSizeReservoir;
		public Label lblSymSizePump;
		public Label lblSymSizeValve;
		public Label lblSymSizePipe;
		public CheckBox chkShowJunction;
		public CheckBox chkShowTank;
		public CheckBox chkShowReservoir;
		public CheckBox chkShowPump;
		public CheckBox chkShowValve;
		public CheckBox chkShowPipe;
		public CheckBox chkOutline;
		public Button cmdSymbolJunction;
		public Button cmdSymbolTank;
		public PictureBox picDefaultSymTank;
		public Button cmdSymbolReservoir;
		public PictureBox picDefaultSymReservoir;
		public Button cmdSymbolPump;
		public PictureBox picDefaultSymPump;
		public Button cmdSymbolValve;
		public PictureBox picDefaultSymValve;
		public Button cmdSymbolPipe;
		public PictureBox picDefaultSymPipe;
		public TabPage _sstab_TabPage5;
		public TabControl sstab;
		public OpenFileDialog cmmDlgOpen;
		public SaveFileDialog cmmDlgSave;
		public FontDialog cmmDlgFont;
		public ColorDialog cmmDlgColor;
		public PrintDialog cmmDlgPrint;
		private IContainer components;
		public PictureBox picDefaultSymJunction;
		private VScrollBar vScrollLengthScale;
		private TextBox txtLengthScale;
		private VScrollBar vScrollNodeZoomFactor;
		private TextBox txtNodeZoomFactor;
		private VScrollBar vScrollLinkZoomFactor;
		private TextBox txtLinkZoomFactor;
		private VScrollBar vScrollDecimalPlace;
		private TextBox txtDecimalPlace;
		private VScrollBar vScrollSymSize_5;
		private TextBox _txtSymSize_5;
		private VScrollBar vScrollSymSize_4;
		private TextBox _txtSymSize_4;
		private VScrollBar vScrollSymSize_3;
		private TextBox _txtSymSize_3;
		private VScrollBar vScrollSymSize_2;
		private TextBox _txtSymSize_2;
		private VScrollBar vScrollSymSize_1;
		private TextBox _txtSymSize_1;
		private VScrollBar vScrollSymSize_0;
		private TextBox _txtSymSize_0;
		public CheckBox chkWarnReset;
		private TabPage _sstab_TabPage6;
		private GroupBox gbTraceInput;
		private Button btnSelectionSet1;
		private Label label6;
		private ComboBox cboTraceTargetSS;
		private CheckBox chkTraceOption;
		private Button btnSelectionSet2;
		private Label label7;
		private ComboBox cboTraceCloseable;
		private GroupBox gbTraceOutput;
		private CheckBox chkTraceResetVisited;
		private Button btnSelectionSet4;
		private ComboBox cboTraceVisited;
		private CheckBox chkTraceResetClosed;
		private Button btnSelectionSet3;
		private Label label9;
		private ComboBox cboTraceClosed;
		private RadioButton radTraceVisitedDomain;
		private RadioButton radTraceVisitedSS;
		private FarPoint.Win.Spread.FpSpread spdIdSuggestion;
		private FarPoint.Win.Spread.SheetView spdIdSuggestion_Sheet1;
		private TabPage tabPageArcOnline;
		private ListView lv_services;
		private ColumnHeader Service_Name;
		private ColumnHeader Service_URL;
		private Label label10;
		private Button bt_signIn;
		private TextBox tb_password;
		private Label label11;
		private TextBox tb_userName;
		private Label label12;
		public Button btnUpdateArcGISOnline;
		private CheckBox chkAutoUpdateAGO;
		private GroupBox groupBox2;
		private VScrollBar vScrollSymSize_6;
		public CheckBox chkShowChkValveDir;
		private TextBox _txtSymSize_6;
		public Label _lblSymSize_6;
		public CheckBox chkApplyFlowArrowDomain;
		public CheckBox chkShowFlowDirection;
		public CheckBox chkHighlightDomain;
		public CheckBox chkYOrigin0;
		private CheckBox chkAutoScale;
		private CheckBox chkTraceResetDomain;
		private Label label14;
		private Button btnBoundaryElements;
		public PictureBox picStatusColor;
		public CheckBox chkShowStatus;
		private Button cmdReset;
		private Button cmdSelectAll;
		public Button btnHighlightDomain;
		public CheckBox chkDisplayDescription;
		public CheckBox chkInMemoryData;
		private VScrollBar vScrollMinSearchDist;
		private TextBox txtMinSearchDist;
		public Label label15;
		private Panel pnlBottom;
		private Panel pnlCenter;
		public CheckBox chkDispSurgeScen;

		/// <summary>
		/// Windows HTML Help entry point in its ANSI form. The window handle and data are passed as
		/// int.
		/// </summary>
		[DllImport("hhctrl.ocx", EntryPoint = "HtmlHelpA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		private static extern int HtmlHelp(int hwndCaller, string pszFile, int uCommand, int dwData);

		/// <summary>
		/// The order matters: the renderer and flags are set first, then the controls are wired,
		/// then the data is read. The task's result is false when ReadData could not load, for
		/// example when no map view is active.
		/// </summary>
		public async Task<bool> Init(CHaSrvRenderer oRenderer)
		{
			m_bResetDisplay = false;
			m_bRefreshMap = false;
			m_bRefreshFlowAnimation = false;
			m_oRenderer = oRenderer;
			m_bResetInitStatus = false;
			m_bRedrawDomain = false;

			// InitControl has a single return, which is true, so ReadData always runs here.
			bool c = InitControl();
			if (c)
			{
				c = await ReadData();
			}

			// This is reached even when ReadData returned false.
			_isInit = true;
			return c;
		}

		/// <summary>
		/// Wires the helper structures that ReadData depends on. It groups the symbol-size boxes,
		/// fills the fixed combo lists, attaches a data-combo wrapper to each trace combo, and
		/// removes two tabs from the tab control.
		/// </summary>
		private bool InitControl()
		{
			//init control
			//symbol size array
			lstSymSize = new List<TextBox>();
			lstSymSize.Add(_txtSymSize_0);
			lstSymSize.Add(_txtSymSize_1);
			lstSymSize.Add(_txtSymSize_2);
			lstSymSize.Add(_txtSymSize_3);
			lstSymSize.Add(_txtSymSize_4);
			lstSymSize.Add(_txtSymSize_5);
			lstSymSize.Add(_txtSymSize_6);

			// A local list, paired by index with lstSymSize, that is not stored once the method
			// ends.
			List<VScrollBar> lstSymSizeScroll = new List<VScrollBar>();
			lstSymSizeScroll.Add(vScrollSymSize_0);
			lstSymSizeScroll.Add(vScrollSymSize_1);
			lstSymSizeScroll.Add(vScrollSymSize_2);
			lstSymSizeScroll.Add(vScrollSymSize_3);
			lstSymSizeScroll.Add(vScrollSymSize_4);
			lstSymSizeScroll.Add(vScrollSymSize_5);
			lstSymSizeScroll.Add(vScrollSymSize_6);

			//'config combo
			cmbGoogleMapsLink.Items.Clear();
			// The item order is significant, because ReadData uses the stored integer as the
			// SelectedIndex. With this order 0 is Street View, 1 is Map and 2 is Satellite, and
			// reordering the items would change what stored values mean.
			cmbGoogleMapsLink.Items.Add("Street View");
			cmbGoogleMapsLink.Items.Add("Map");
			cmbGoogleMapsLink.Items.Add("Satellite");


			//'update contour combo
			CHaSrvContour.UpdateContourCombo(cmbUpdateContour);

			//'config trace combo
			CHaDataCombo ocbo;
			// Each of the four trace combos gets its own CHaDataCombo, initialised with the same
			// arguments and stored in the combo's Tag. ReadData later casts the Tag back to select
			// the saved entry.
			ocbo = new CHaDataCombo();
			ocbo.Init(cboTraceCloseable, 98, true, true, true);
			cboTraceCloseable.Tag = ocbo;
			// The button's Tag points at its combo, so a selection-set button can find the combo
			// it fills from its own Tag.
			btnSelectionSet2.Tag = cboTraceCloseable;

			ocbo = new CHaDataCombo();
			ocbo.Init(cboTraceClosed, 98, true, true, true);
			cboTraceClosed.Tag = ocbo;
			btnSelectionSet3.Tag = cboTraceClosed;

			ocbo = new CHaDataCombo();
			ocbo.Init(cboTraceTargetSS, 98, true, true, true);
			cboTraceTargetSS.Tag = ocbo;
			btnSelectionSet1.Tag = cboTraceTargetSS;

			ocbo = new CHaDataCombo();
			ocbo.Init(cboTraceVisited, 98, true, true, true);
			cboTraceVisited.Tag = ocbo;
			btnSelectionSet4.Tag = cboTraceVisited;

			//ID Suggestion spread hidden
			sstab.TabPages.Remove(_sstab_TabPage3);
			//ArcGIS Online tab hidden
			sstab.TabPages.Remove(tabPageArcOnline);

			// The only return, so callers always see true.
			return true;
		}

		/// <summary>
		/// read preference from project and ini file
		/// </summary>
		/// <returns></returns>
		private async Task<bool> ReadData()
		{
			bool returnValue = false;
			bool bValue;
			// Helper used to read the two batch flags from Project.ini.
			CHaWinAPI oWinIni = new CHaWinAPI();

			// With no active map view, or a view without a map, ReadData returns false before any
			// control is filled. Init then passes that false on.
			var mapView = MapView.Active;
			if (mapView is null) return false;

			var pMap = mapView.Map;
			if (pMap is null) return false;

			returnValue = false;

			// Reopens the dialog on the tab the renderer remembers.
			sstab.SelectedIndex = m_oRenderer.m_nPreferenceTabIndex;

			string sDbPath = CHaPrjSrv.GetPrjDBPath();
			// The INI path is the project database folder followed by \Project.ini.
			string IniFilePath = sDbPath + @"\Project.ini";

			// A missing key falls back to false, which leaves the box unchecked.
			chkBatchImport.CheckState = oWinIni.GetIniBoolean(IniFilePath, "Setting", "Batch Import", 25, false) ? CheckState.Checked : CheckState.Unchecked;
			chkBatchExport.CheckState = oWinIni.GetIniBoolean(IniFilePath, "Setting", "Batch Export", 25, false) ? CheckState.Checked : CheckState.Unchecked;

			// Each of the following system booleans maps one-to-one onto a checkbox: true means
			// checked.
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoLength);
			chkAutoLength.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoRecSave);
			chkAutoSaving.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoPack);
			chkAutoPack.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVConfirmDelete);
			chkDeleteConfirm.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoDemandReset);
			chkAutoDemandSet.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoLinkNodeInclude);
			chkAutoLinkNodeInclude.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoRelateUpdate);
			chkAutoRelateUpdate.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoOutputOpen);
			chkAutoOuputOpen.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoOutputRemember);
			chkAutoOutputRemenber.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVSaveAsOutput);
			chkSaveAsOutput.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoLinkDeletion);
			chkAutoLinkDelete.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVUseVirtualDB);
			chkVirtualDB.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVOpenSingleReport);
			chkSingleOutput.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVExportRunResults);
			chkExportSimulation.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;
			bValue = Hx_GetSysBool((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVOptimizeRun);
			chkOptimizeSpeed.CheckState = bValue ? CheckState.Checked : CheckState.Unchecked;

			// This one is inverted. A stored "No Duplicate Output Report" value of true leaves the
			// box unchecked, and false, which is also the default, checks it.
			chkDuplicateReport.CheckState = IsHxfBool(Hx_DataBagGetBool(1, "General", "No Duplicate Output Report", false)) ? CheckState.Unchecked : CheckState.Checked;
			// Its default is true, so the box is checked when nothing has been stored.
			chkSuffixScenarioID.CheckState = IsHxfBool(Hx_DataBagGetBool(1, "General", "Suffix Scenario in Printing Graph", true)) ? CheckState.Checked : CheckState.Unchecked;
			chkMultipleHelpWindows.CheckState = IsHxfBool(Hx_DataBagGetBool(0, "General", "Multiple Window Help", false)) ? CheckState.Checked : CheckState.Unchecked;
			chkWarnReset.CheckState = IsHxfBool(Hx_DataBagGetBool(0, "General", "Warn Reset", false)) ? CheckState.Checked : CheckState.Unchecked;

			chkYOrigin0.CheckState = IsHxfBool(Hx_DataBagGetBool(0, "General", "Y Axis Zero Origin", false)) ? CheckState.Checked : CheckState.Unchecked;

			// Stored as a long rather than a bool. Only exactly 1 checks the box, so 0, 2 and -1
			// all leave it unchecked.
			chkDisplayDescription.CheckState = Hx_DataBagGetLong(0, "General", "Display Description", 0) == 1 ? CheckState.Checked : CheckState.Unchecked;


			txtLengthScale.Text = Hx_GetSysDouble((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVLengthScale).ToString();
			txtTextEditor.Text = GetSysStr((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAppTextEditor);

			int nStatus = Hx_GetSysLong(6004);
			// The box reflects a single bit, 0x40, of this system long. For example, 0x41 gives
			// checked and 0x01 gives unchecked.
			chkDispSurgeScen.CheckState = ((0x40 & nStatus) != 0) ? CheckState.Checked : CheckState.Unchecked;

			txtNodeZoomFactor.Text = Hx_GetSysDouble((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVNodeZoomInScale).ToString();
			txtLinkZoomFactor.Text = Hx_GetSysDouble((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVLinkZoomInScale).ToString();
			txtDecimalPlace.Text = Hx_GetSysLong((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVDecimalPlace).ToString();
			// A stored minimum search distance of 0 is shown as "1". Any other value is shown as
			// stored, for example 2.5 shows "2.5".
			txtMinSearchDist.Text = Hx_GetSysDouble((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVMinSearchDist) == 0 ? "1" : Hx_GetSysDouble((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVMinSearchDist).ToString();
			// The renderer keeps colours as OLE colour integers, and FromOle converts them for the
			// picture-box backgrounds.
			picDomainColor.BackColor = ColorTranslator.FromOle(m_oRenderer.m_nDomainColor);
			picSelectionColor.BackColor = ColorTranslator.FromOle(m_oRenderer.m_nHighlightColor);
			picFacilityColor.BackColor = ColorTranslator.FromOle(m_oRenderer.m_nInactiveColor);
			chkShowFlowDirection.CheckState = m_oRenderer.m_bShowFlowDirection ? CheckState.Checked : CheckState.Unchecked;
			chkShowUnactive.CheckState = m_oRenderer.m_bShowInactive ? CheckState.Checked : CheckState.Unchecked;
			chkApplyFlowArrowDomain.CheckState = m_oRenderer.m_bApplyFlowDirectionDomain ? CheckState.Checked : CheckState.Unchecked;
			chkHighlightDomain.CheckState = m_oRenderer.m_bHighlightDomain ? CheckState.Checked : CheckState.Unchecked;
			// This one is inverted: when m_bHighLighInactive is true the box is unchecked.
			chkColorInactive.CheckState = m_oRenderer.m_bHighLighInactive ? CheckState.Unchecked : CheckState.Checked;
			chkShowChkValveDir.CheckState = m_oRenderer.m_bShowCVDirection ? CheckState.Checked : CheckState.Unchecked;
			chkAutoScale.CheckState = m_oRenderer.m_bAutoScaleArrowSize ? CheckState.Checked : CheckState.Unchecked;

			chkShowStatus.CheckState = m_oRenderer.m_bShowStatusSymbol ? CheckState.Checked : CheckState.Unchecked;
			// The status colour picker is enabled only while status symbols are shown.
			picStatusColor.Enabled = chkShowStatus.CheckState == CheckState.Checked;
			picStatusColor.BackColor = ColorTranslator.FromOle(m_oRenderer.m_nStatusColor);

			int i;

			//update contour combo
			for (i = 0; i <= cmbUpdateContour.Items.Count - 1; i++)
			{
				var strHandle = new CHaStrHandle();
				if (m_oRenderer.m_sContourID.ToUpper() == strHandle.GetFirstToken(cmbUpdateContour.GetItemText(cmbUpdateContour.Items[i]), ",").ToUpper())
				{
					cmbUpdateContour.SelectedIndex = i;
				}
			}

			int nValue = 0;
			// The stored value is used directly as the combo index, with 0 as the default.
			// ComboBox.SelectedIndex accepts only -1 or a valid item index, so the value must lie
			// between -1 and 2.
			nValue = Hx_DataBagGetLong(1, "General", "Google Maps Link", nValue);
			cmbGoogleMapsLink.SelectedIndex = nValue;

			// Trace settings. The reset flags default to true and the extended-options flag
			// defaults to false.
			chkTraceOption.CheckState = IsHxfBool(Hx_DataBagGetBool(1, "Network Trace", "Use Extended Options", false)) ? CheckState.Checked : CheckState.Unchecked;
			chkTraceResetClosed.CheckState = IsHxfBool(Hx_DataBagGetBool(1, "Network Trace", "Reset Closed Facility SS", true)) ? CheckState.Checked : CheckState.Unchecked;
			chkTraceResetVisited.CheckState = IsHxfBool(Hx_DataBagGetBool(1, "Network Trace", "Reset Visited Facility SS", true)) ? CheckState.Checked : CheckState.Unchecked;
			chkTraceResetDomain.CheckState = IsHxfBool(Hx_DataBagGetBool(1, "Network Trace", "ResetDomain", true)) ? CheckState.Checked : CheckState.Unchecked;
			((CHaDataCombo)cboTraceCloseable.Tag).SelectItem(DataBagGetString(1, "Network Trace", "Closeable Facility SS", ""));
			((CHaDataCombo)cboTraceClosed.Tag).SelectItem(DataBagGetString(1, "Network Trace", "Closed Facility SS", ""));
			((CHaDataCombo)cboTraceTargetSS.Tag).SelectItem(DataBagGetString(1, "Network Trace", "Source Filter SS", ""));
			((CHaDataCombo)cboTraceVisited.Tag).SelectItem(DataBagGetString(1, "Network Trace", "Visited Facility SS", ""));
			// The stored flag sets the selection-set radio, and the domain radio is set to the
			// opposite, so exactly one of the pair is checked.
			radTraceVisitedSS.Checked = IsHxfBool(Hx_DataBagGetBool(1, "Network Trace", "Use Visited Facility SS", false));
			radTraceVisitedDomain.Checked = !radTraceVisitedSS.Checked;
			// The change handlers are called directly with null arguments to bring the dependent
			// controls into line with the loaded values. Because of this, they must not rely on
			// sender or e.
			radTraceVisitedSS_CheckedChanged(null,null);
			chkTraceOption_CheckedChanged(null, null);

			// Awaits an empty delegate on ArcGIS Pro's queued worker thread, so execution
			// continues only after that thread has run it.
			await QueuedTask.Run(() => { });

			// The rest of the dialog is filled by Form_Load.
			return await Form_Load();
		}



		/// <summary>
		/// Keeps the two buttons in step with the six element checkboxes. It returns early while
		/// cmdSelectAll is still null.
		/// </summary>
		private void UpdateSelectAllButtonText()
		{
			if (cmdSelectAll == null) return;
			// For example, with all six boxes checked the button reads "Unselect All". If even one
			// box is cleared, it reads "Select All".
			bool allChecked = chkShowJunction.Checked && chkShowTank.Checked && chkShowReservoir.Checked &&
				 chkShowPump.Checked && chkShowValve.Checked && chkShowPipe.Checked;
			cmdSelectAll.Text = allChecked ? "Unselect All" : "Select All";
			bool none = !chkShowJunction.Checked && !chkShowTank.Checked && !chkShowReservoir.Checked &&
				 !chkShowPump.Checked && !chkShowValve.Checked && !chkShowPipe.Checked;
			// Reset is disabled only when none of the six boxes is checked. One checked box is
			// enough to enable it.
			cmdReset.Enabled = !none;
		}

		/// <summary>
		/// Refreshes the Select All label and the Reset button whenever a checkbox wired to this
		/// handler changes.
		/// </summary>
		private void chkShowElement_CheckedChanged(object sender, EventArgs e)
		{
			UpdateSelectAllButtonText();
		}
	}
}
