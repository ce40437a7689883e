/*
 * Loads, edits and saves attribute rows for six network element types, with one spreadsheet per
 * tab in the order junction, tank, reservoir, pump, valve, pipe. Callers set m_sNodeCBFile,
 * m_sLinkCBFile and m_bHaveOutput and then await Init, which creates spd, builds each sheet's
 * column layout, reads the rows through DuckDB joins of DBF tables, and sizes the columns. Every
 * sheet shares one layout: a change mark in column 0, the ID in column 1, then geometry,
 * information, modeling and optional output sections whose start columns are kept per tab. Edits
 * set the row mark and a per-tab dirty flag, and SaveData writes only marked rows back to the info
 * and hydraulic tables and then syncs the map's data. Closing the form asks to save any dirty tab.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using ZentaRio.HaMapSrv.Data;
using ZentaRio.HaMapSrv.Services;
using ZentaRio.HaMapSrv.Properties;
using Microsoft.VisualBasic;
using Obvebex.Common.Core.Classes;
using Obvebex.Common;
using System.Linq;
using ArcGIS.Desktop.Framework.Threading.Tasks;

using static Obvebex.DataAccess.DBConst;
namespace ZentaRio.HaMapSrv
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public partial class frmAttributeEditor : Form
    {
        // page related constants
        const short SECT_INDEX_GEO = 0;
        const short SECT_INDEX_INFO = 1;
        const short SECT_INDEX_HYD = 2;
        const short SECT_INDEX_OUTPUT = 3;
        const short SECT_INDEX_ADDITION = 4;

        /// <summary>
        /// Tab indices are also positions in spd and g_oElementNames; 0 to 4 are node types and 5
        /// (PIPE) is the only link type, so ReadData reads FROM/TO for it and X/Y for the others.
        /// </summary>
        const short TAB_INDEX_JUNCTION = 0;
        const short TAB_INDEX_TANK = 1;
        const short TAB_INDEX_RES = 2;
        const short TAB_INDEX_PUMP = 3;
        const short TAB_INDEX_VALVE = 4;
        const short TAB_INDEX_PIPE = 5;

        /// <summary>
        /// Indexed by tab index for progress and log text; SaveData also compares table names
        /// against these values to decide when to add the "_h" suffix.
        /// </summary>
        private static readonly string[] g_oElementNames = new[] {@"JUNCTION", @"TANK", @"RESERVOIR", @"PUMP", @"VALVE", @"PIPE"};

        struct PageInfoStruct
        {
            int nMoType;
            int nGeoTableIdx;
            int nInfoTableIdx;
            int nHydTableIdx;
            int nOutTableIdx;
            int nActiveTimeIdx;
            bool bGeoON;
            bool bInfoON;
            bool bHydON;
            bool bOutputON;
        }

        /// <summary>
        /// Numeric table identifiers for each tab, passed to CHaXDBSrv for TableInfo, GetTablePath
        /// and OpenTableEx; InitData fills them, so they are zero until it runs.
        /// </summary>
        int[] m_nGeoTableInfo = new int[6];
        int[] m_nInfoTableInfo = new int[6];
        int[] m_nHydTableInfo = new int[6];
        int[] m_nOutTableInfo = new int[6];
        /// <summary>
        /// Set to true at the end of every SaveData call, including calls that find the tab clean
        /// and write nothing.
        /// </summary>
        public bool m_bDirty = false;
        public bool m_bOk = false;
        PageInfoStruct[] m_PageInfo = new PageInfoStruct[7];
        /// <summary>
        /// Each path has its extension replaced with .DBF and is read as the E side of the inner
        /// join in ReadData; the node file serves tabs 0 to 4 and the link file serves tab 5.
        /// UpdateData reads only when at least one of them is non-empty.
        /// </summary>
        public string m_sNodeCBFile = "";
        public string m_sLinkCBFile = "";
        /// <summary>
        /// Must be set before Init: it enables the Output toolbar button, adds output columns in
        /// InitSpreads and adds the output join in ReadData.
        /// </summary>
        public bool m_bHaveOutput = false;
        string m_sHeader = "";

        /// <summary>
        /// First sheet column of each section, per tab, filled by InitSpreads. ShowSection treats
        /// each section as ending one column before the next section starts.
        /// </summary>
        int[] m_nGeoCol = new int[6];
        int[] m_nInfoCol = new int[6];
        int[] m_nHydCol = new int[6];
        int[] m_nOutputCol = new int[6];
        /// <summary>
        /// Set by the change, edit and paste handlers and by block editing; SaveData clears a tab's
        /// flag only when every marked row of that tab saved.
        /// </summary>
        bool[] m_bTabDirty = new bool[6];

        /// <summary>
        /// Created in InitData and filled in InitSpreads in tab order; the event handlers map a
        /// sender back to its tab with IndexOf, so they need Init to have run.
        /// </summary>
        public List<FpSpread> spd;

        /// <summary>
        /// Builds only the controls; no data is loaded until Init is awaited.
        /// </summary>
        public frmAttributeEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resets per-form state and creates an empty spd list; InitSpreads adds the six spreads
        /// afterwards, so this must run first.
        /// </summary>
        private bool InitData()
        {
            m_bOk = false;

            spd = new List<FpSpread>();

            // Values follow the tab order; each array entry is the table for one element type and
            // one section.
            m_nGeoTableInfo[0] = 51;
            m_nGeoTableInfo[1] = 51;
            m_nGeoTableInfo[2] = 51;
            m_nGeoTableInfo[3] = 51;
            m_nGeoTableInfo[4] = 51;
            m_nGeoTableInfo[5] = 40;
            m_nInfoTableInfo[0] = 35;
            m_nInfoTableInfo[1] = 101;
            m_nInfoTableInfo[2] = 85;
            m_nInfoTableInfo[3] = 74;
            m_nInfoTableInfo[4] = 106;
            m_nInfoTableInfo[5] = 63;
            m_nHydTableInfo[0] = 16;
            m_nHydTableInfo[1] = 102;
            m_nHydTableInfo[2] = 86;
            m_nHydTableInfo[3] = 75;
            m_nHydTableInfo[4] = 107;
            m_nHydTableInfo[5] = 66;
            m_nOutTableInfo[0] = 54;
            m_nOutTableInfo[1] = 55;
            m_nOutTableInfo[2] = 56;
            m_nOutTableInfo[3] = 58;
            m_nOutTableInfo[4] = 59;
            m_nOutTableInfo[5] = 57;
            m_bTabDirty[0] = false;
            m_bTabDirty[1] = false;
            m_bTabDirty[2] = false;
            m_bTabDirty[3] = false;
            m_bTabDirty[4] = false;
            m_bTabDirty[5] = false;

            return true;
        }

        /// <summary>
        /// Sets the caption and enables the Output button only when results are available.
        /// </summary>
        private bool InitControl()
        {
            Text = Resources.IDS_Edit_Attribute;

            if (m_bHaveOutput)
            {
                tBar.Items["Output"].Enabled = true;
            }
            else
            {
                tBar.Items["Output"].Enabled = false;
            }
            return true;
        }

        /// <summary>
        /// Builds the column layout of all six sheets and records where each section starts. Each
        /// XDB table contributes m_nTotalFields - 1 columns because its loop starts at field 2.
        /// Worked example: with an info table of 10 fields, m_nInfoCol is 4 and info fills columns
        /// 4 to 12, so m_nHydCol is 4 + 10 - 1 = 13; a hydraulic table of 6 fields fills 13 to 17,
        /// giving m_nOutputCol 18. The sheet is first widened to 100 columns and trimmed to the
        /// used width at the end.
        /// </summary>
        private bool InitSpreads()
        {
            int r, c, nTotalFields;
            HnField pField;
            HnTableInfo pInfo;
            string sField = "";
            CHaStrHandle pStr = new CHaStrHandle();

            spd.Add(fpSpread1);
            spd.Add(fpSpread2);
            spd.Add(fpSpread3);
            spd.Add(fpSpread4);
            spd.Add(fpSpread5);
            spd.Add(fpSpread6);
            foreach (var oSpd in spd)
                oSpd.ClipboardOptions = ClipboardOptions.ColumnHeaders;

            string pList = "";
            string cList = "";
            StringBuilder sBuf = new StringBuilder(1000);
            // Both lists start with a tab, so Split('\t') yields an empty first item; because
            // these combos store the item index, index 0 is the blank choice and real table
            // entries start at 1.
            pList = pList + "\t" + CHaEditingSrv.GetTableComboStr(GlobalEnum.TableInfo.TableInfoPattern, 9, false);
            cList = cList + "\t" + CHaEditingSrv.GetTableComboStr(GlobalEnum.TableInfo.TableInfoCurve, 9, false);

            for (r = 0; r <= 5; r++)
            {
                FpSpread oSpd = spd[r];

                // Map Enter and Tab keys to row navigation
                FarPoint.Win.Spread.InputMap oNewMap = oSpd.GetInputMap(InputMapMode.WhenAncestorOfFocused);
                oNewMap.Put(new FarPoint.Win.Spread.Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                oNewMap.Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.None), SpreadActions.MoveToNextRow);
                oNewMap.Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousRow);

                // A range selection model lets users mark blocks, which SpreadBlockEditing reads
                // through IsBlockSelected and GetSelection(0).
                FarPoint.Win.Spread.Model.DefaultSheetSelectionModel oSelect = new FarPoint.Win.Spread.Model.DefaultSheetSelectionModel();
                oSpd.ActiveSheet.Models.Selection = oSelect;
                oSelect.SelectionPolicy = SelectionPolicy.Range;

                // Typing into a cell replaces its content instead of appending to it.
                oSpd.EditModeReplace = true;
                oSpd.EditModePermanent = false;
                oSpd.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;
                oSpd.SuspendLayout();
                oSpd.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
                oSpd.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
                oSpd.ActiveSheet.GrayAreaBackColor = Color.LightGray;
                // The mark and ID columns stay in view while the user scrolls horizontally through
                // the sections.
                oSpd.ActiveSheet.FrozenColumnCount = 2;
                oSpd.ResumeLayout();

                // Define common cell types for textbox and checkbox
                TextCellType cTxtReadOnly = new TextCellType();
                cTxtReadOnly.Static = true;
                TextCellType cTxt = new TextCellType();
                cTxt.Static = false;
                CheckBoxCellType cChk = new CheckBoxCellType();

                // Define numeric formatting
                NumberCellType cReal = new NumberCellType();
                // Decimal places of real columns come from a system setting, so all real columns
                // in the editor show the same precision.
                cReal.DecimalPlaces = (short)HxDll.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace);
                cReal.MinimumValue = -9.999999999E+09;
                cReal.MaximumValue = 9.999999999E+09;

                NumberCellType cInt = new NumberCellType();
                cInt.DecimalPlaces = 0;
                cInt.MinimumValue = -9.999999999E+09;
                cInt.MaximumValue = 9.999999999E+09;

                DateTimeCellType t_date = new DateTimeCellType();

                // Define currency formatting
                CurrencyCellType cCur = new CurrencyCellType();
                cCur.ShowSeparator = true;

                // Set the maximum column count
                oSpd.ActiveSheet.ColumnCount = 100;

                // Column 0 is the change mark: a locked checkbox that holds 1 for rows edited
                // since the last save, and SaveData picks rows by it.
                oSpd.ActiveSheet.ColumnHeader.DefaultStyle.Locked = true;
                oSpd.ActiveSheet.ColumnHeader.Columns[0].Label = " ";
                c = 0;
                oSpd.ActiveSheet.Columns[c].BackColor = Color.FromArgb(192, 192, 192);
                oSpd.ActiveSheet.Columns[0].CellType = cChk;
                oSpd.ActiveSheet.Columns[0].Locked = true;
                c = 1;
                oSpd.ActiveSheet.ColumnHeader.Columns[c].Label = "ID";
                oSpd.ActiveSheet.Columns[c].BackColor = Color.FromArgb(192, 192, 192);
                oSpd.ActiveSheet.Columns[c].CellType = cTxtReadOnly;
                oSpd.ActiveSheet.Columns[c].Locked = true;

                // Geometry starts at column 2 on every tab and takes two columns.
                m_nGeoCol[r] = 2;
                // Define geo table headers
                if (r != 5)
                {
                    c = m_nGeoCol[r];
                    oSpd.ActiveSheet.ColumnHeader.Columns[c].Label = "X";
                    oSpd.ActiveSheet.Columns[c].CellType = cTxtReadOnly;
                    oSpd.ActiveSheet.Columns[c].BackColor = Color.FromArgb(192, 192, 192);
                    oSpd.ActiveSheet.Columns[c].Locked = true;
                    oSpd.ActiveSheet.Columns[c].CellType = cTxt;

                    c = m_nGeoCol[r] + 1;
                    oSpd.ActiveSheet.ColumnHeader.Columns[c].Label = "Y";
                    oSpd.ActiveSheet.Columns[c].CellType = cTxtReadOnly;
                    oSpd.ActiveSheet.Columns[c].BackColor = Color.FromArgb(192, 192, 192);
                    oSpd.ActiveSheet.Columns[c].Locked = true;
                }
                else
                {
                    c = m_nGeoCol[r];
                    oSpd.ActiveSheet.ColumnHeader.Columns[c].Label = Resources.IDS_Start_Node;
                    oSpd.ActiveSheet.Columns[c].CellType = cTxtReadOnly;
                    oSpd.ActiveSheet.Columns[c].BackColor = Color.FromArgb(192, 192, 192);
                    oSpd.ActiveSheet.Columns[c].Locked = true;

                    c = m_nGeoCol[r] + 1;
                    oSpd.ActiveSheet.ColumnHeader.Columns[c].Label = Resources.IDS_End_Node;
                    oSpd.ActiveSheet.Columns[c].CellType = cTxtReadOnly;
                    oSpd.ActiveSheet.Columns[c].BackColor = Color.FromArgb(192, 192, 192);
                    oSpd.ActiveSheet.Columns[c].Locked = true;
                }
                // Define info table headers
                m_nInfoCol[r] = m_nGeoCol[r] + 2;
                pInfo = CHaXDBSrv.Instance.TableInfo(m_nInfoTableInfo[r]);
                nTotalFields = pInfo.m_nTotalFields;
                for (c = 2; c <= pInfo.m_nTotalFields; c++)
                {
                    int i = m_nInfoCol[r] + c - 2;
                    // Information columns share one background colour and hydraulic columns
                    // another, so the sections can be told apart.
                    oSpd.ActiveSheet.Columns[i].BackColor = ColorTranslator.FromOle(12648447);
                    pField = pInfo.@field(c, 1);
                    var f = pInfo.ItemEx(c);
                    // When a field has a unit, its header becomes the trimmed title followed by
                    // the unit tag in parentheses; an empty unit tag leaves the bare title.
                    if (f.m_nUnitIndex > -1)
                    {
                        string sUnit = CHaCommonMapUtl.GetUnitTag(f.m_nUnitIndex, -1, false);
                        if (sUnit.Length > 0)
                        {
                            oSpd.ActiveSheet.ColumnHeader.Columns[i].Label = pField.m_sTitle.StrTrim() + @" (" + sUnit + @")";
                        }
                        else
                        {
                            oSpd.ActiveSheet.ColumnHeader.Columns[i].Label = pField.m_sTitle.StrTrim();
                        }
                    }
                    else
                    {
                        oSpd.ActiveSheet.ColumnHeader.Columns[i].Label = pField.m_sTitle.StrTrim();
                    }
                    oSpd.ActiveSheet.Columns[i].BackColor = ColorTranslator.FromOle(12648447);
                    // Booleans become a Yes/No combo that stores the item index, so 0 means Yes
                    // and 1 means No; SaveData and ReadData rely on exactly these two items in
                    // this order.
                    if (pField.m_nType == XDBFieldType.XDB_BOOL)
                    {
                        ComboBoxCellType cType = new ComboBoxCellType();
                        cType.EditorValue = EditorValue.Index;
                        cType.Items = new[] { "Yes", "No" };
                        oSpd.ActiveSheet.Columns[i].CellType = cType;
                    }
                    else if (pField.m_nType == XDBFieldType.XDB_REAL)
                    {
                        oSpd.ActiveSheet.Columns[i].CellType = cReal;
                    }
                    else if (pField.m_nType == XDBFieldType.XDB_NUM)
                    {
                        // Numeric fields with a combo-edit lookup get a combo of the field's
                        // tab-separated tags that stores the chosen text, and the column is
                        // locked.
                        if (pInfo.ItemEx(c).m_nLookUpFlag == DBFieldLookUpFlag.DB_LOOKUP_COMBOEDIT)
                        {
                            ComboBoxCellType pAsp = new ComboBoxCellType();
                            pAsp.EditorValue = EditorValue.String;
                            pAsp.Items = pInfo.ItemEx(c).m_sComboTypeTags.Split('\t');
                            oSpd.ActiveSheet.Columns[i].CellType = pAsp;
                            oSpd.ActiveSheet.Columns[i].Locked = true;
                        }
                        else
                        {
                            oSpd.ActiveSheet.Columns[i].CellType = cInt;
                        }
                    }
                    else if (pField.m_nType == XDBFieldType.XDB_DATE)
                    {
                        oSpd.ActiveSheet.Columns[i].CellType = t_date;
                    }
                    else if (pField.m_nType == XDBFieldType.XDB_STRING)
                    {
                        // String columns get a text cell limited to the field length from the
                        // table info.
                        TextCellType pAsp = new TextCellType();
                        pAsp.MaxLength = (int)(short)pField.m_nLength;
                        oSpd.ActiveSheet.Columns[i].CellType = pAsp;
                    }
                }
                // Hydraulic columns start after the last info column: info start plus field count
                // minus one.
                m_nHydCol[r] = m_nInfoCol[r] + nTotalFields - 1;
                pInfo = CHaXDBSrv.Instance.TableInfo(m_nHydTableInfo[r]);
                nTotalFields = pInfo.m_nTotalFields;
                for (c = 2; c <= pInfo.m_nTotalFields; c++)
                {
                    int i = m_nHydCol[r] + c - 2;
                    oSpd.ActiveSheet.Columns[i].BackColor = ColorTranslator.FromOle(16777152);
                    pField = pInfo.@field(c, 1);
                    var f = pInfo.ItemEx(c);
                    if (f.m_nUnitIndex > -1)
                    {
                        string sUnit = CHaCommonMapUtl.GetUnitTag(f.m_nUnitIndex, -1, false);
                        if (sUnit.Length > 0)
                        {
                            oSpd.ActiveSheet.ColumnHeader.Columns[i].Label = pField.m_sTitle.StrTrim() + @" (" + sUnit + @")";
                        }
                        else
                        {
                            oSpd.ActiveSheet.ColumnHeader.Columns[i].Label = pField.m_sTitle.StrTrim();
                        }
                    }
                    else
                    {
                        oSpd.ActiveSheet.ColumnHeader.Columns[i].Label = pField.m_sTitle.StrTrim();
                    }
                    sField = pField.m_strName.Trim();
                    oSpd.ActiveSheet.Columns[i].BackColor = ColorTranslator.FromOle(16777152);
                    if (pField.m_nType == XDBFieldType.XDB_BOOL)
                    {
                        ComboBoxCellType cType = new ComboBoxCellType();
                        cType.EditorValue = EditorValue.Index;
                        cType.Items = new [] { "Yes", "No" };
                        oSpd.ActiveSheet.Columns[i].CellType = cType;
                    }
                    else if (pField.m_nType == XDBFieldType.XDB_REAL)
                    {
                        oSpd.ActiveSheet.Columns[i].CellType = cReal;
                    }
                    else if (pField.m_nType == XDBFieldType.XDB_NUM)
                    {
                        // Here the combo choice is driven by m_bComboType, not by the lookup flag
                        // used in the info section.
                        if (pInfo.ItemEx(c).m_bComboType)
                        {
                            ComboBoxCellType pAsp = new ComboBoxCellType();
                            pAsp.EditorValue = EditorValue.String;
                            pAsp.Items = pInfo.ItemEx(c).m_sComboTypeTags.Split('\t');
                            oSpd.ActiveSheet.Columns[i].CellType = pAsp;
                        }
                        else
                        {
                            oSpd.ActiveSheet.Columns[i].CellType = cInt;
                        }
                    }
                    else if (sField.StartsWith("PATTERN", StringComparison.OrdinalIgnoreCase))
                    {
                        ComboBoxCellType pAsp = new ComboBoxCellType();
                        pAsp.EditorValue = EditorValue.Index;
                        pAsp.Items = pList.Split('\t');
                        pAsp.Editable = true;
                        oSpd.ActiveSheet.Columns[i].CellType = pAsp;
                    }
                    else if (sField.StartsWith("CURVE", StringComparison.OrdinalIgnoreCase))
                    {
                        ComboBoxCellType pAsp = new ComboBoxCellType();
                        pAsp.EditorValue = EditorValue.Index;
                        pAsp.Items = cList.Split('\t');
                        pAsp.Editable = true;
                        oSpd.ActiveSheet.Columns[i].CellType = pAsp;
                    }

                    // Make the VALVE TYPE read only (i.e., CHK VALVE)
                    if (r == 5 && sField.ToUpper() == "CHK_VALVE")
                    {
                        oSpd.ActiveSheet.Columns[i].Locked = true;
                    }
                }
                // Output starts after the last hydraulic column; without output this value equals
                // the final column count.
                m_nOutputCol[r] = m_nHydCol[r] + (nTotalFields) - 1;
                if (m_bHaveOutput)
                {
                    // Starting one column before the output section makes ColumnCount end at that
                    // column when the output field count is zero.
                    int i = m_nOutputCol[r] - 1;
                    nTotalFields = HxDll.Hx_GetPanelDataFieldCount(r);
                    for (c = 0; c < nTotalFields; c++)
                    {
                        i = m_nOutputCol[r] + c;
                        oSpd.ActiveSheet.Columns[i].BackColor = ColorTranslator.FromOle(16777215);
                        // The header is set only when the call succeeds, and only the text before
                        // the last space-separated token is kept.
                        if (HxDll.Hx_GetPanelDataDbTableOutHeader(r, c, sBuf).IsHxfBool())
                        {
                            string tag = sBuf.ToString();
                            tag = pStr.BeforeLastToken(tag, " ");
                            oSpd.ActiveSheet.ColumnHeader.Columns[i].Label = tag;
                        }
                        oSpd.ActiveSheet.Columns[i].BackColor = ColorTranslator.FromOle(16777215);
                        oSpd.ActiveSheet.Columns[i].CellType = cReal;
                        oSpd.ActiveSheet.Columns[i].Locked = true;
                    }

                    // Pipes get one extra locked Direction column after their output fields.
                    // Example: three output fields at 18 to 20 put Direction at 21 and ColumnCount
                    // at 22.
                    if (r == 5 && nTotalFields > 0)
                    {
                        i = i + 1;
                        oSpd.ActiveSheet.Columns[i].BackColor = ColorTranslator.FromOle(16777215);
                        oSpd.ActiveSheet.ColumnHeader.Columns[i].Label = "Direction";
                        oSpd.ActiveSheet.Columns[i].BackColor = ColorTranslator.FromOle(16777215);
                        oSpd.ActiveSheet.Columns[i].Locked = true;
                    }
                    // Trims the sheet from the 100 working columns down to the last used column.
                    oSpd.ActiveSheet.ColumnCount = (i + 1);
                }
                else
                {
                    // Equals m_nOutputCol[r]; in the worked example 13 + 6 - 2 + 1 = 18.
                    oSpd.ActiveSheet.ColumnCount = m_nHydCol[r] + nTotalFields - 2 + 1;
                }
                // The header row is resized so that the longer labels with unit tags are visible.
                oSpd.ActiveSheet.ColumnHeader.Rows[0].Height = oSpd.ActiveSheet.ColumnHeader.Rows[0].GetPreferredHeight();
            }

            return true;
        }

        /// <summary>
        /// With bSaveValidate it saves the current tab; otherwise it reads every tab when at least
        /// one input file path is set, and returns false when none is, which makes Init report a
        /// load failure.
        /// </summary>
        private async Task<bool> UpdateData(bool bSaveValidate)
        {
            bool bOk = false;

            bOk = false;
            if (bSaveValidate)
            {
                bOk = await SaveData(ssTab.SelectedIndex);
            }
            else if (m_sNodeCBFile.Length > 0 || m_sLinkCBFile.Length > 0)
            {
                bOk = await ReadAllData();
            }
            else
            {
                bOk = false;
            }
            return bOk;
        }

        /// <summary>
        /// Runs ReadData for all six tabs in order on a QueuedTask behind a progress dialog. The
        /// result is true if at least one tab's ReadData returned true.
        /// </summary>
        private async Task<bool> ReadAllData() {
            bool returnValue = false;

            var progressDialog = new ProgressDialog("Loading data...", 5u, false);
            var progressorSource = new ProgressorSource(progressDialog);

            await QueuedTask.Run(async () =>
            {
                for (var nTabIndex = TAB_INDEX_JUNCTION; nTabIndex <= TAB_INDEX_PIPE; ++nTabIndex)
                    returnValue |= await ReadData(nTabIndex);

            }, progressorSource.Progressor);
            return returnValue;
        }

        /// <summary>
        /// Fills one sheet from DBF tables through DuckDB. The element file and the info table are
        /// inner-joined on ID into a temp table, so only IDs present in both appear. Then geometry,
        /// hydraulic and optional output tables are left-joined to it, and each reader column j
        /// goes to sheet column j + 1, leaving column 0 as the mark. The sheet's column layout from
        /// InitSpreads must match the order of the selected columns. Errors are logged and return
        /// false; an empty join returns true with no rows.
        /// </summary>
        private async Task<bool> ReadData(int nTabIndex) {
            bool bOk = true;

            FpSpread oSpread = null;
            string sFromCol, sToCol;
            string sOutTable = string.Empty;

            try
            {
                oSpread = spd[nTabIndex];
                oSpread.SuspendLayout();

                // Clears existing rows so a reload does not mix old and new data.
                oSpread.ActiveSheet.RowCount = 0;
                bool bIsNode = nTabIndex < TAB_INDEX_PIPE;
                sFromCol = bIsNode ? "X" : "FROM";
                sToCol = bIsNode ? "Y" : "TO";

                // Generate unique table name
                var oTime = DateTime.Now;
                // Temp table names are a letter prefix plus digits from a tick-seeded generator;
                // CREATE OR REPLACE overwrites a table of the same name.
                var oRnd = new Random((int)oTime.Ticks);
                var sImpTable = $"Z{(UInt64)(oRnd.NextDouble() * long.MaxValue)}";

                using (var oDuckDB = new CHaDuckDatabase())
                using (var oDuckCmd = oDuckDB.CreateCommand())
                {
                    StringBuilder oSqlCmd = new StringBuilder($"CREATE OR REPLACE TEMP TABLE {sImpTable} AS");
                    oSqlCmd.Append(" SELECT I.*");

                    DbParameter pParam;
                    pParam = oDuckCmd.CreateParameter();
                    // Parameters are positional "?" markers, so they must be added in the same
                    // order as the markers appear in the SQL.
                    pParam.Value = Path.ChangeExtension(bIsNode ? m_sNodeCBFile : m_sLinkCBFile, @".DBF");
                    oDuckCmd.Parameters.Add(pParam);
                    oSqlCmd.Append(" FROM ST_Read(?, open_options=['ENCODING=ISO-8859-1']) E");

                    pParam = oDuckCmd.CreateParameter();
                    pParam.Value = Path.ChangeExtension(CHaXDBSrv.Instance.GetTablePath(m_nInfoTableInfo[nTabIndex]), @".DBF");
                    oDuckCmd.Parameters.Add(pParam);
                    oSqlCmd.Append(" INNER JOIN ST_Read(?, open_options=['ENCODING=ISO-8859-1']) I USING (ID);");

                    oDuckCmd.CommandText = oSqlCmd.ToString();
                    await oDuckCmd.ExecuteNonQueryAsync();

                    using (var oTmpTable = new CHaDuckTempTable(sImpTable, oDuckDB))
                    {
                        // Parameters are cleared because the create statement's two file
                        // parameters must not carry over to the count and select commands.
                        oDuckCmd.Parameters.Clear();
                        oDuckCmd.CommandText = $"SELECT COUNT(*) FROM {sImpTable};";
                        var iRows = Convert.ToInt64(await oDuckCmd.ExecuteScalarAsync());
                        // With no joined rows the sheet is left empty and the tab counts as read.
                        if (1 > iRows)
                            return true;

                        if (Progressor.Current is not null)
                        {
                            Progressor.Current.Message = $"Loading [{g_oElementNames[nTabIndex]}]...";
                            Progressor.Current.Value = 0;
                            Progressor.Current.Max = (uint)iRows;
                            Progressor.Current.Status = $"{Progressor.Current.Value} / {Progressor.Current.Max}";
                        }

                        // The select is built from its FROM clause outward and the column list is
                        // inserted in front later.
                        oSqlCmd = new StringBuilder($" FROM {sImpTable} I");

                        pParam = oDuckCmd.CreateParameter();
                        pParam.Value = Path.ChangeExtension(CHaXDBSrv.Instance.GetTablePath(m_nGeoTableInfo[nTabIndex]), @".DBF");
                        oDuckCmd.Parameters.Add(pParam);
                        oSqlCmd.Append(" LEFT JOIN ST_Read(?, open_options=['ENCODING=ISO-8859-1']) G" + " USING (ID)");

                        pParam = oDuckCmd.CreateParameter();
                        pParam.Value = Path.ChangeExtension(CHaXDBSrv.Instance.GetTablePath(m_nHydTableInfo[nTabIndex]), @".DBF");
                        oDuckCmd.Parameters.Add(pParam);
                        oSqlCmd.Append(" LEFT JOIN ST_Read(?, open_options=['ENCODING=ISO-8859-1']) H" + " USING (ID)");

                        // Results for the active output and time step are copied into a DuckDB
                        // table; if that fails the name is cleared and no output columns are
                        // selected.
                        if (m_bHaveOutput)
                        {
                            // Pass the calculated results to the DuckDB database
                            var scnHandle = HxDll.Hx_OutputGetHandle(CHaOutputControl.Instance.GetActiveOutputIndex());
                            var nTimeIndex = CHaOutputControl.Instance.GetActiveTimeIndex();
                            sOutTable = $"Y{(UInt64)(oRnd.NextDouble() * long.MaxValue)}";
                            if (!oDuckDB.CreateTable(scnHandle, sOutTable, nTabIndex, nTimeIndex, true))
                                sOutTable = string.Empty;
                        }
                        using (var oDuckOut = string.IsNullOrWhiteSpace(sOutTable) ? null : CHaDuckTable.Reference(sOutTable))
                        {
                            if (null == oDuckOut)
                                oSqlCmd.Append(';');
                            else
                            {
                                oSqlCmd.Append($" LEFT JOIN {sOutTable} O USING (ID);");
                                // The two Insert(0) calls run in reverse: this one comes first,
                                // then the main column list goes in front of it, giving "SELECT
                                // I.ID, G.X, G.Y, I.* EXCLUDE (ID), H.* EXCLUDE (ID), O.* EXCLUDE
                                // (ID) FROM ...".
                                oSqlCmd.Insert(0, ", O.* EXCLUDE (ID)");
                            }

                            oSqlCmd.Insert(0,
                                $"SELECT I.ID, G.{sFromCol}, G.{sToCol}, I.* EXCLUDE (ID), H.* EXCLUDE (ID)");
                            oDuckCmd.CommandText = oSqlCmd.ToString();

                            var oReader = await oDuckCmd.ExecuteReaderAsync();
                            // Yes/No columns are found by their combo items, exactly "Yes" then
                            // "No", so the raw DBF values can be converted before they reach those
                            // cells.
                            var yesNoColumns = new HashSet<int>();
                            for (var j = 1; j < oSpread.ActiveSheet.ColumnCount; j++)
                            {
                                if (oSpread.ActiveSheet.Columns[j].CellType is not ComboBoxCellType cell || 2 != cell.Items.Length || "Yes" != cell.Items[0] || "No" != cell.Items[1])
                                    continue;

                                yesNoColumns.Add(j);
                            }
                            var i = 0;
                            while (await oReader.ReadAsync())
                            {
                                // Rows are added in blocks of 1000 and trimmed at the end.
                                // Example: 2500 rows grow the sheet to 1000, 2000 and 3000, then
                                // RowCount is set to 2500.
                                if (oSpread.ActiveSheet.RowCount <= i)
                                    oSpread.ActiveSheet.RowCount += 1000;
                                for (var j = 0; j < oReader.FieldCount; ++j)
                                {
                                    var value = oReader.GetValue(j);
                                    if (yesNoColumns.Contains(j + 1))
                                    {
                                        // Common boolean encodings become the combo text.
                                        // Examples: "T" or "y" give Yes, a boxed int 0 or false
                                        // gives No, "true" parses to Yes, and anything
                                        // unrecognised is stored as it came.
                                        oSpread.ActiveSheet.Cells[i, j + 1].Value =
                                            value switch
                                            {
                                                "1" or "t" or "T" or "Y" or "y" => "Yes",
                                                "0" or "f" or "F" or "N" or "n" => "No",
                                                1 => "Yes",
                                                0 => "No",
                                                true => "Yes",
                                                false => "No",
                                                string strBool when bool.TryParse(strBool, out var valBool) =>
                                                    valBool ? "Yes" : "No",
                                                string yes when @"Yes".Equals(yes, StringComparison.OrdinalIgnoreCase) =>
                                                    "Yes",
                                                string no when @"No".Equals(no, StringComparison.OrdinalIgnoreCase) =>
                                                    "No",
                                                _ => value
                                            };
                                    }
                                    else
                                    {
                                        oSpread.ActiveSheet.Cells[i, j + 1].Value = value;
                                    }
                                }
                                if (Progressor.Current is not null)
                                {
                                    Progressor.Current.Value = (uint)i;
                                    Progressor.Current.Status = $"{Progressor.Current.Value} / {Progressor.Current.Max}";
                                }
                                ++i;
                            }
                            oSpread.ActiveSheet.RowCount = i;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                CMsgSrv.SysMsg(exception.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.DEBUG);
                bOk = false;
            }
            finally
            {
                // Layout is resumed even when reading fails, so the sheet does not stay suspended.
                oSpread?.ResumeLayout();
            }
            return bOk;
        }

        /// <summary>
        /// Saves every tab in turn, and only dirty tabs are written. It returns the last tab's
        /// result, and SaveData returns true unless it throws.
        /// </summary>
        private async Task<bool> SaveAllData()
        {
            bool bOk = false;
            int nTabIndex = 0;

            bOk = false;
            for (nTabIndex = TAB_INDEX_JUNCTION; nTabIndex <= TAB_INDEX_PIPE; nTabIndex++)
            {
                bOk = await SaveData(nTabIndex);
            }
            return bOk;
        }

        /// <summary>
        /// Writes each marked row of one tab back to its info and hydraulic tables, then syncs the
        /// map data. Each row is found by the ID in column 1; info fields 2..n are read from the
        /// info section and hydraulic fields from the hydraulic section. A row whose seek or update
        /// fails keeps its mark, and the tab stays dirty. The work runs on a QueuedTask with a
        /// progress dialog. Exceptions propagate to the caller after both tables are reset.
        /// </summary>
        private async Task<bool> SaveData(int nTabIndex)
        {
            int nInfoTotalFld, nHydTotalFld;
            HnRecord pInfoRec;
            XDBTable pInfoTable = null;
            XDBTable pHydTable = null;
            HnTableInfo pInfoTabInfo = null;
            HnTableInfo pHydTabInfo = null;
            int col;
            DateTime oDateTime;
            string sID;
            HnField fld;
            int nFld;
            bool bOk = true;
            bool bAllRowsOk = true;

            // A clean tab skips all table access and only reaches the m_bDirty update below.
            if (m_bTabDirty[nTabIndex])
            {
                try
                {
                    FpSpread oSpread = spd[nTabIndex];

                    pInfoTable = CHaXDBSrv.Instance.OpenTableEx(m_nInfoTableInfo[nTabIndex], -999, -999);
                    // get file locations
                    var sGdbLocation = string.Empty;
                    // The output geodatabase folder and the active scenario name are fetched
                    // before the loop because the geodatabase sync needs both for every batch.
                    var sOutputGdbFull = await CHaMapSrv.Instance.SrvGeodatabaseSync.GetOutputGdbPath(true);
                    sGdbLocation = Path.GetDirectoryName(sOutputGdbFull);
                    var sScenarioName = CHaFeatureTblSrv.ScnGetActiveDataSet(16);
                    var sTableName = string.Empty;

                    // Saving goes ahead only when both tables open; otherwise the else branch logs
                    // an error naming the info table.
                    bOk = pInfoTable is not null;
                    if (bOk)
                    {
                        pHydTable = CHaXDBSrv.Instance.OpenTableEx(m_nHydTableInfo[nTabIndex], -999, -999);
                        bOk = pHydTable is not null;
                        pInfoTabInfo = CHaXDBSrv.Instance.TableInfo(m_nInfoTableInfo[nTabIndex]);
                    }

                    if (bOk)
                    {
                        var progressDialog = new ProgressDialog(
                            $@"Saving [{g_oElementNames[nTabIndex]}]...",
                            (uint)oSpread.ActiveSheet.RowCount,
                            false);
                        var progressorSource = new ProgressorSource(progressDialog);
                        await QueuedTask.Run(async () =>
                        {
                            var stopwatch = Stopwatch.StartNew();

                            progressorSource.Progressor.Max = (uint)oSpread.ActiveSheet.RowCount;

                            var timeLastUpdate = 0L;

                            // Slot 0 collects updated info records and slot 1 collects updated
                            // hydraulic records for the batched geodatabase sync.
                            var recordsToUpdate = new List<HnRecord>[]
                            {
                                new(), // info
                                new()  // hydStatus
                            };

                            nInfoTotalFld = pInfoTabInfo.m_nTotalFields;
                            pHydTabInfo = CHaXDBSrv.Instance.TableInfo(m_nHydTableInfo[nTabIndex]);
                            nHydTotalFld = pHydTabInfo.m_nTotalFields;

                            // Write the changed rows back to the tables
                            for (var r = 0; r < oSpread.ActiveSheet.RowCount; r++)
                            {
                                pInfoRec = new HnRecord();
                                col = 0;
                                // Only rows whose mark column holds 1 are written; unmarked rows
                                // still reach the sync step below.
                                if (Convert.ToDouble(oSpread.ActiveSheet.Cells[r, col].Value) == 1)
                                {
                                    col = 1;
                                    sID = oSpread.ActiveSheet.Cells[r, col].Text.StrTrim();
                                    // A failed seek or update skips only this row, which keeps
                                    // its change flag.
                                    bOk = pInfoTable.SeekRecord(sID, pInfoRec, XDBRecAccept.RecBufUpd, true);

                                    // Load Info field to the record from the Spread Sheet
                                    if (bOk)
                                    {
                                        for (nFld = 2; nFld <= nInfoTotalFld; nFld++)
                                        {
                                            col = m_nInfoCol[nTabIndex] + nFld - 2;
                                            fld = pInfoRec.Item(nFld);
                                            if (fld.m_nType == XDBFieldType.XDB_BOOL)
                                            {
                                                // A numeric value is a combo index where 0 is Yes,
                                                // so 0 saves true; other values are compared with
                                                // the "Yes" text.
                                                if (oSpread.ActiveSheet.Cells[r, col].Value.IsNumeric())
                                                    fld.Value = Convert.ToDouble(oSpread.ActiveSheet.Cells[r, col].Value) == 0;
                                                else
                                                    fld.Value = oSpread.ActiveSheet.Cells[r, col].Value == @"Yes";
                                            }
                                            else if (fld.m_nType == XDBFieldType.XDB_DATE)
                                            {
                                                if (oSpread.ActiveSheet.Cells[r, col].Value != null &&
                                                    oSpread.ActiveSheet.Cells[r, col].Value.ToString() != @"")
                                                {
                                                    // A date is parsed from the cell text and stored as
                                                    // yyyyMMdd; text that fails to parse leaves the
                                                    // field unchanged, and an empty cell stores an empty
                                                    // string.
                                                    if (DateTime.TryParse(oSpread.ActiveSheet.Cells[r, col].Text, out oDateTime))
                                                        fld.Value = oDateTime.ToString(@"yyyyMMdd");
                                                }
                                                else
                                                    fld.Value = @"";
                                            }
                                            else
                                            {
                                                fld.Value = oSpread.ActiveSheet.Cells[r, col].Text.StrTrim();
                                            }
                                        }

                                        bOk = pInfoTable.UpdateRecord(pInfoRec, false, false, false);
                                    }

                                    if (bOk)
                                        recordsToUpdate[0].Add(pInfoRec);

                                    // Load hydstatus field to the record from the Spread Sheet
                                    pInfoRec = new HnRecord();
                                    if (bOk)
                                        bOk = pHydTable.SeekRecord(sID, pInfoRec, XDBRecAccept.RecBufUpd, true);

                                    if (bOk)
                                    {
                                        for (nFld = 2; nFld <= nHydTotalFld; nFld++)
                                        {
                                            col = m_nHydCol[nTabIndex] + nFld - 2;
                                            fld = pInfoRec.Item(nFld);
                                            if (fld.m_nType == XDBFieldType.XDB_BOOL)
                                            {
                                                if (oSpread.ActiveSheet.Cells[r, col].Value.IsNumeric())
                                                    fld.Value = Convert.ToDouble(oSpread.ActiveSheet.Cells[r, col].Value) == 0;
                                                else
                                                    fld.Value = oSpread.ActiveSheet.Cells[r, col].Value == @"Yes";
                                            }
                                            else if (fld.m_nType is XDBFieldType.XDB_NUM or XDBFieldType.XDB_REAL)
                                            {
                                                // Combo numeric fields store the cell value, which
                                                // is the chosen tag text because these combos use
                                                // EditorValue.String; other numbers use the
                                                // displayed text.
                                                if (pHydTabInfo.ItemEx(nFld).m_bComboType)
                                                {
                                                    fld.Value = oSpread.ActiveSheet.Cells[r, col].Value;
                                                }
                                                else
                                                {
                                                    fld.Value = oSpread.ActiveSheet.Cells[r, col].Text;
                                                }
                                            }
                                            else
                                            {
                                                fld.Value = oSpread.ActiveSheet.Cells[r, col].Text.StrTrim();
                                            }
                                        }

                                        bOk = pHydTable.UpdateRecord(pInfoRec, false, false, false);
                                    }

                                    if (bOk)
                                    {
                                        recordsToUpdate[1].Add(pInfoRec);

                                        // Set the changed flag to normal
                                        oSpread.ActiveSheet.Cells[r, 0].Value = 0;
                                    }
                                    else
                                        bAllRowsOk = false;
                                }

                                // In the geodatabase workflow, progress and sync run only on the
                                // first row, the last row, or once at least 1000 ms have passed
                                // since the last update; other rows continue at once. Because this
                                // check comes first, a batch can grow past 1000 records before it
                                // is sent.
                                if (CHaMapSrv.Instance.GetMapDisplayWorkflow() == MapDisplayWorkflowType.Geodatabase)
                                {
                                    // Synchronize in-memory table
                                    if (0 < r && r + 1 < (long)progressorSource.Progressor.Max &&
                                        timeLastUpdate + 1000 > stopwatch.ElapsedMilliseconds)
                                        continue;

                                    progressorSource.Progressor.Value = (uint)(r + 1);
                                    progressorSource.Progressor.Status =
                                        $"{progressorSource.Progressor.Value} / {progressorSource.Progressor.Max}";

                                    // update the feature class (joined) tables with values from the attribute table
                                    if (string.IsNullOrWhiteSpace(sGdbLocation))
                                        continue;

                                    // The info list is sent when it holds 1000 or more records or
                                    // when progress has reached the last row.
                                    if (recordsToUpdate[0].Count >= 1000 ||
                                        progressorSource.Progressor.Max <= progressorSource.Progressor.Value)
                                    {
                                        sTableName = Path.GetFileNameWithoutExtension(pInfoTable.GetFileName().ToString());
                                        // A table whose base name equals an element name gets "_h"
                                        // added; for example "Pipe.dbf" gives "Pipe", which
                                        // upper-cases to PIPE and becomes "Pipe_h".
                                        if (g_oElementNames.Contains(sTableName.ToUpper()))
                                            sTableName += "_h";
                                        progressorSource.Progressor.Status = $"Syncing {recordsToUpdate[0].Count} records to {sTableName}...";
                                        await CHaGeoDBSyncBaseSrv.Instance.UpdateTableValue(sGdbLocation, sScenarioName,
                                            sTableName, recordsToUpdate[0], m_nInfoTableInfo[nTabIndex], nTabIndex);
                                    }

                                    if (recordsToUpdate[1].Count >= 1000 ||
                                        progressorSource.Progressor.Max <= progressorSource.Progressor.Value)
                                    {
                                        sTableName = Path.GetFileNameWithoutExtension(pHydTable.GetFileName().ToString());
                                        progressorSource.Progressor.Status = $"Syncing {recordsToUpdate[1].Count} records to {sTableName}...";
                                        await CHaGeoDBSyncBaseSrv.Instance.UpdateTableValue(sGdbLocation, sScenarioName,
                                            sTableName, recordsToUpdate[1], m_nHydTableInfo[nTabIndex], nTabIndex);
                                    }
                                    timeLastUpdate = stopwatch.ElapsedMilliseconds;
                                }
                                else if (CHaMapSrv.Instance.GetMapDisplayWorkflow() ==
                                         MapDisplayWorkflowType.PluginDataSource)
                                {
                                    // In the plugin data-source workflow the in-memory table for
                                    // this tab is synchronised on every row of the sheet, marked
                                    // or not.
                                    var mapPlugInDataSource = CHaSrvMapDisplay.Instance;
                                    mapPlugInDataSource.SynchronizeInMemoryTable(new Dictionary<int, IList<int>>
                                        { [nTabIndex] = new List<int> { 0, 1 } });
                                }
                            }

                            stopwatch.Stop();
                            CMsgSrv.SysMsg(@$"Saved [{g_oElementNames[nTabIndex]}]: {stopwatch.Elapsed}", CHaMsgInfo.MsgType.DEBUG);
                        }, progressorSource.Progressor);
                    }
                    else
                    {
                        CMsgSrv.SysMsg(Resources.STR_UNABLE_TO_SAVE + pInfoTabInfo?.m_sName + "' tables.",
                            CHaMsgInfo.MsgType.ERROR);
                    }

                    // The tab stays dirty when any marked row failed, so closing the form still
                    // prompts about it.
                    m_bTabDirty[nTabIndex] = !bAllRowsOk;
                }
                finally
                {
                    // Both tables are reset in finally so they are released even when saving
                    // throws.
                    if (pInfoTable is not null)
                    {
                        pInfoTable.Reset();
                    }
                    pInfoTable = null;

                    if (pHydTable is not null)
                    {
                        pHydTable.Reset();
                    }
                    pHydTable = null;
                }
            }
            m_bDirty = true;
            return true;
        }

        /// <summary>
        /// Runs setup in a fixed order: layout, data arrays and spd, sheet columns, toolbar state,
        /// data read, then column widths. Each step runs only if the one before it succeeded, and
        /// any failure shows a load error and returns false. Input file paths and m_bHaveOutput
        /// must be set before calling it.
        /// </summary>
        public async Task<bool> Init()
        {
            bool bOk = true;

            frmAttributeEditor_Resize(null, null);
            bOk = InitData();
            if (bOk)
                bOk = InitSpreads();
            if (bOk)
                bOk = InitControl();
            if (bOk)
            {
                var task = UpdateData(false);
                bOk = await task;
            }

            if (bOk)
                bOk = SetColWidths();

            if (!bOk)
            {
                CMsgSrv.SysMsg(Resources.STR_UNABLE_TO_LOAD_DATA, CHaMsgInfo.MsgType.ERROR);
                return false;
            }

            return true;
        }

        public void frmAttributeEditor_Load(object eventSender, EventArgs eventArgs)
        {
        }

        /// <summary>
        /// Only user-initiated closes are checked. The dirty tabs are listed, for example "
        /// [JUNCTION] [PIPE]". Yes cancels this close before the first await, because the async
        /// handler returns to the form at that point, then saves all tabs and calls Close again; a
        /// tab with failed rows stays dirty and prompts again. No closes without saving. Cancel
        /// keeps the form open.
        /// </summary>
        private async void frmAttributeEditor_FormClosing(object eventSender, FormClosingEventArgs eventArgs)
        {
            bool Cancel = eventArgs.Cancel;
            CloseReason UnloadMode = eventArgs.CloseReason;

            int r;
            string sMsg = "";
            bool bCommit = false;

            if (UnloadMode == CloseReason.UserClosing)
            {
                for (r = 0; r <= 5; r++)
                {
                    if (m_bTabDirty[r])
                    {
                        bCommit = true;
                        sMsg = sMsg + @" [" + g_oElementNames[r] + @"]";
                    }
                }
                if (bCommit)
                {
                    switch (MessageBox.Show(this, Resources.STR_SAVE_CHANGES_TO + sMsg + @"?", Resources.STR_CONFIRMATION, MessageBoxButtons.YesNoCancel))
                    {
                        case DialogResult.No:
                            break;
                        case DialogResult.Yes:
                            eventArgs.Cancel = true;
                            await SaveAllData();
                            Close();
                            return;
                        case DialogResult.Cancel:
                            Cancel = true;
                            break;
                    }
                }
            }
            eventArgs.Cancel = Cancel;
        }

        /// <summary>
        /// Fits the tab control below the toolbar. Its height is the client height minus its top
        /// and three times the menu's top, never below zero; for example a 600 client height, top
        /// 60 and menu top 2 give 534. Its width follows the toolbar.
        /// </summary>
        public void frmAttributeEditor_Resize(object eventSender, EventArgs eventArgs)
        {
            CHaSysMatrics oMatrics = new CHaSysMatrics();

            int cliHeight = ClientRectangle.Height;

            int nX, nY, nDY;
            nX = tBar.Left;
            nY = MainMenu1.Top;
            nDY = nY;
            int nXB = oMatrics.nXBorder;
            int nYB = oMatrics.nYBorder;

            ssTab.Left = nX;
            int nHeight = cliHeight - ssTab.Top - 2 * nDY - nY;

            if (nHeight < 0)
                nHeight = 0;

            ssTab.Height = nHeight;
            ssTab.Width = tBar.Width;
        }

        /// <summary>
        /// Toggles the visibility of one section's columns on the current tab, from the section's
        /// start column to one before the next section. Example: Information with info at 4 and
        /// hydraulic at 13 toggles columns 4 to 12. Without output, the Output start equals
        /// ColumnCount, so the loop does nothing. Unknown names leave both bounds at 0 and are
        /// ignored.
        /// </summary>
        private void ShowSection(string sSection)
        {
            int tabIndex = ssTab.SelectedIndex;
            int c, nStartCol, nEndCol;
            FpSpread oSpd = spd[tabIndex];

            nStartCol = nEndCol = 0;
            switch (sSection)
            {
                case "Geometry":
                    nStartCol = m_nGeoCol[tabIndex];
                    nEndCol = m_nInfoCol[tabIndex] - 1;
                    break;
                case "Information":
                    nStartCol = m_nInfoCol[tabIndex];
                    nEndCol = m_nHydCol[tabIndex] - 1;
                    break;
                case "Modeling":
                    nStartCol = m_nHydCol[tabIndex];
                    nEndCol = m_nOutputCol[tabIndex] - 1;
                    break;
                case "Output":
                    nStartCol = m_nOutputCol[tabIndex];
                    nEndCol = oSpd.ActiveSheet.ColumnCount - 1;
                    break;
            }

            if (nStartCol > 0 && nEndCol > 0)
            {
                for (c = nStartCol; c <= nEndCol; c++)
                {
                    oSpd.ActiveSheet.SetColumnVisible(c, !oSpd.ActiveSheet.GetColumnVisible(c));
                }
            }
        }

        /// <summary>
        /// Clipboard commands act on the sheet of the selected tab; both the Edit menu and the
        /// context menu use these handlers.
        /// </summary>
        public void popCopy_Click(object eventSender, EventArgs eventArgs)
        {
            spd[ssTab.SelectedIndex].ActiveSheet.ClipboardCopy();
        }

        public void popCut_Click(object eventSender, EventArgs eventArgs)
        {
            spd[ssTab.SelectedIndex].ActiveSheet.ClipboardCut();
        }

        public void popPaste_Click(object eventSender, EventArgs eventArgs)
        {
            spd[ssTab.SelectedIndex].ActiveSheet.ClipboardPaste();
        }

        /// <summary>
        /// Marks the tab dirty and sets the row's mark column to 1, which is what SaveData uses to
        /// choose rows to write.
        /// </summary>
        public void spd_Change(object sender, ChangeEventArgs e)
        {
            int n = spd.IndexOf((FpSpread)sender);
            m_bTabDirty[n] = true;
            spd[n].ActiveSheet.Cells[e.Row, 0].Value = 1;
        }

        public void spd_EditChange(object eventSender, EditorNotifyEventArgs e)
        {
            int n = spd.IndexOf((FpSpread)eventSender);
            m_bTabDirty[n] = true;
            spd[n].ActiveSheet.Cells[e.Row, 0].Value = 1;
        }

        /// <summary>
        /// A pasted range with a negative row count covers the whole sheet, and a negative start
        /// row is treated as row 0. Example: pasting three rows at row 10 marks rows 10 to 12.
        /// </summary>
        private void spd_ClipboardPasted(object sender, ClipboardPastedEventArgs e)
        {
            int n = spd.IndexOf((FpSpread)sender);
            m_bTabDirty[n] = true;
            var oSpd = spd[n];
            CellRange range = e.CellRange;
            if (range == null)
            {
                return;
            }
            int rowCount = range.RowCount;
            if (rowCount < 0)
            {
                rowCount = oSpd.ActiveSheet.RowCount;
            }
            if (rowCount < 1)
            {
                return;
            }
            int rowStart = range.Row;
            if (rowStart < 0)
            {
                rowStart = 0;
            }
            for (int row = rowStart; row < rowStart + rowCount; ++row)
            {
                oSpd.ActiveSheet.Cells[row, 0].Value = 1;
            }
        }

        /// <summary>
        /// A right click opens the context menu at the click point, given relative to the spread
        /// that was clicked.
        /// </summary>
        public void spd_MouseUpEvent(object eventSender, MouseEventArgs eventArgs)
        {
            int n = spd.IndexOf((FpSpread)eventSender);
            if (eventArgs.Button == MouseButtons.Right)
            {
                contextMenuStrip1.Show(spd[n], new Point(eventArgs.X, eventArgs.Y));
            }
        }

        /// <summary>
        /// Switching tabs reruns the layout so the tab control keeps its size.
        /// </summary>
        public void ssTab_SelectedIndexChanged(object eventSender, EventArgs eventArgs)
        {
            frmAttributeEditor_Resize(null, null);
        }

        /// <summary>
        /// Every toolbar item, separators included, shares this handler; the item's Name selects
        /// the action in DoTask, and names without a branch do nothing.
        /// </summary>
        public async void tBar_ButtonClick(object eventSender, EventArgs eventArgs)
        {
            var b = (ToolStripItem)eventSender;
            await DoTask(b.Name);
        }

        private async Task DoTask(string ButtonKey)
        {
            if (ButtonKey == "Save")
            {
                await SaveData(ssTab.SelectedIndex);
            }
            else if (ButtonKey == "SaveAll")
            {
                await SaveAllData();
            }
            else if (ButtonKey == "Geometry")
            {
                ShowSection("Geometry");
            }
            else if (ButtonKey == "Information")
            {
                ShowSection("Information");
            }
            else if (ButtonKey == "Modeling")
            {
                ShowSection("Modeling");
            }
            else if (ButtonKey == "Output")
            {
                ShowSection("Output");
            }
            else if (ButtonKey == "Format")
            {
            }
            else if (ButtonKey == "Acending")
            {
                // Sorting can change the content of each column, so widths are recomputed on every
                // sheet afterwards.
                FpSpreadWrap.SortSpread(spd[ssTab.SelectedIndex], true);
                SetColWidths();
            }
            else if (ButtonKey == "Decending")
            {
                FpSpreadWrap.SortSpread(spd[ssTab.SelectedIndex], false);
                SetColWidths();
            }
            else if (ButtonKey == "BlockEditing")
            {
                SpreadBlockEditing();
            }
        }

        /// <summary>
        /// Block-edits the first selected range on the current tab. A selection touching the first
        /// output column is refused when output is shown. A row count of -1 means whole columns and
        /// covers every row; otherwise rows 5 to 9, for example, give start 5, count 5 and end 9.
        /// The tab is marked dirty only when BlockEdit reports a change.
        /// </summary>
        private void SpreadBlockEditing()
        {
            short n = (short)ssTab.SelectedIndex;
            if (spd[n].ActiveSheet.IsBlockSelected)
            {
                FarPoint.Win.Spread.Model.CellRange rg = spd[n].ActiveSheet.GetSelection(0);
                if (m_bHaveOutput && rg.IntersectColumn(m_nOutputCol[ssTab.SelectedIndex]))
                    return;

                if (rg != null)
                {
                    if (rg.RowCount >= 1 || rg.RowCount == -1)
                    {
                        int startRow = rg.Row;
                        int nRowCount = rg.RowCount;
                        if (rg.RowCount == -1)
                        {
                            startRow = 0;
                            nRowCount = spd[n].ActiveSheet.RowCount;
                        }
                        if (FpSpreadWrap.BlockEdit(spd[n], rg.Column, startRow, startRow + nRowCount - 1, true))
                            m_bTabDirty[ssTab.SelectedIndex] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Column 0 takes its preferred header width; every other column is at least 80 and never
        /// narrower than its current width. Example: preferred 55 and current 64 give 80, while
        /// preferred 120 gives 120.
        /// </summary>
        private bool SetColWidths()
        {
            short nSpdTab, c;
            float nWidth;

            for (nSpdTab = TAB_INDEX_JUNCTION; nSpdTab <= TAB_INDEX_PIPE; nSpdTab++)
            {
                for (c = 0; c < spd[nSpdTab].ActiveSheet.ColumnCount; c++)
                {
                    nWidth = spd[nSpdTab].ActiveSheet.ColumnHeader.Columns[c].GetPreferredWidth();
                    if (c > 0)
                    {
                        nWidth = Math.Max(80f, nWidth);
                        nWidth = Math.Max(spd[nSpdTab].ActiveSheet.ColumnHeader.Columns[c].Width, nWidth);
                    }

                    spd[nSpdTab].ActiveSheet.SetColumnWidth(c, Convert.ToInt32(nWidth));
                }
            }
            return true;
        }

        public void frmAttributeEditor_KeyUp(object eventSender, KeyEventArgs eventArgs)
        {
            // KeyPreview is on, so F1 reaches the form even while a spread has focus, and it opens
            // help for this editor.
            if (eventArgs.KeyCode == Keys.F1)
            {
                HxDll.Hx_RunHelp(Handle, 15, 999);
            }
        }

        #region Spread Layout change
        private void fpSpread1_MouseUp(object sender, MouseEventArgs e)
        {
        }
        #endregion
    }
}
