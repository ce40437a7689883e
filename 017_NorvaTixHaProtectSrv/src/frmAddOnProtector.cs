/*
 * Backs a tabbed Windows Forms tool that starts network analyses through HxDll calls and shows
 * their results on the map and in spreadsheet grids. Init stores the shared CHaProtectInfo
 * settings object, then runs InitData, InitControl and ReadData in that order, stopping at the
 * first step that returns false. The run handlers first save the current inputs with SaveDataEx.
 * They then pass those settings, plus selection-set file paths from
 * mdlProtectSrv.GetSelSetFilePath, to a native routine, and refresh the map or report on success.
 * cmdNotify_Click turns a result set or the alert zone into a search shape or filter, selects
 * features on a named layer and lists them.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using ZentaRio.HaMapSrv;
using Obvebex.HaTools;
using ZentaRio.Common;
using FarPoint.Win.Spread;
using ArcGIS.Core.Data;
using ArcGIS.Core.CIM;

namespace NorvaTix.HaProtectSrv
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmAddOnProtector : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created in Init rather than here, with its HelpNamespace taken from the help file path
        /// in the settings object.
        /// </summary>
        private System.Windows.Forms.HelpProvider helpProvider1;
        /// <summary>
        /// Set by InitData to the project database path plus \Module\Protector; cmdFireRun_Click
        /// joins it with m_sSelTableName and a tab index to find a .dbf input table.
        /// </summary>
        private string m_sModuleDBPath;
        /// <summary>
        /// Base table name SELELM; cmdFireRun_Click appends the selected tab index to it, so tab
        /// index 2 gives SELELM2.
        /// </summary>
        private string m_sSelTableName;
        /// <summary>
        /// Shared settings object assigned in Init; every handler reads or writes it, so Init must
        /// run before any button is used.
        /// </summary>
        private CHaProtectInfo m_oProtectInfo;
        /// <summary>
        /// Zone polygon cleared together with the event graphics by cmdClearZone_Click.
        /// </summary>
        private ArcGIS.Core.Geometry.Geometry m_pPolyZone;
        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.OpenFileDialog comDlgOpen;
        public System.Windows.Forms.SaveFileDialog comDlgSave;
        public System.Windows.Forms.FontDialog comDlgFont;
        public System.Windows.Forms.ColorDialog comDlgColor;
        public System.Windows.Forms.PrintDialog comDlgPrint;
        public System.Windows.Forms.Button cmdSetMap;
        public System.Windows.Forms.Button cmdClose;
        public System.Windows.Forms.Button cmdOptions;
        public System.Windows.Forms.ImageList imgLst;
        public System.Windows.Forms.Panel picPhoto;
        public System.Windows.Forms.Label label1_2;
        public System.Windows.Forms.ComboBox cmbSelSet0;
        public System.Windows.Forms.Button cmdSelSet0;
        public System.Windows.Forms.Label label2_2;
        public System.Windows.Forms.GroupBox frame2_2;
        public System.Windows.Forms.PictureBox picSource0;
        public System.Windows.Forms.PictureBox picAffected0;
        public System.Windows.Forms.Label label4_2;
        public System.Windows.Forms.Label label5_2;
        public System.Windows.Forms.GroupBox frame3_2;
        public System.Windows.Forms.Button cmdTime0;
        public System.Windows.Forms.TextBox txtDuration;
        public System.Windows.Forms.Label Label24;
        public System.Windows.Forms.Label lblTime_0;
        public System.Windows.Forms.Label Label22;
        public System.Windows.Forms.Label Label21;
        public System.Windows.Forms.GroupBox Frame12;
        public System.Windows.Forms.Button cmdUpdateMap0;
        /// <summary>
        /// cmdConRun_Click uses only the text before the first comma as the source, and stops with
        /// a message when that part is empty.
        /// </summary>
        public System.Windows.Forms.TextBox txtSource0;
        public System.Windows.Forms.Button cmdSource0;
        public System.Windows.Forms.Button cmdConRun;
        public System.Windows.Forms.Button cmdPurgeWater0;
        public System.Windows.Forms.Button cmdNotify0;
        public System.Windows.Forms.TabPage _ssTab_TabPage0;
        public System.Windows.Forms.Label label1_0;
        public System.Windows.Forms.PictureBox picClosed0;
        public System.Windows.Forms.PictureBox picAffected1;
        public System.Windows.Forms.PictureBox picSource1;
        public System.Windows.Forms.Label label6_0;
        public System.Windows.Forms.Label label5_0;
        public System.Windows.Forms.Label label4_0;
        public System.Windows.Forms.GroupBox frame3_0;
        public System.Windows.Forms.CheckBox chkExtentAffacted0;
        public System.Windows.Forms.Button cmdSelSet2;
        public System.Windows.Forms.ComboBox cmbSelSet2;
        public System.Windows.Forms.Button cmdSelSet1;
        public System.Windows.Forms.ComboBox cmbSelSet1;
        public System.Windows.Forms.Label label3_0;
        public System.Windows.Forms.Label label2_0;
        public System.Windows.Forms.GroupBox frame2_0;
        public System.Windows.Forms.RadioButton optIsoClosablePipes0;
        public System.Windows.Forms.RadioButton optIsoClosablePipes1;
        public System.Windows.Forms.Panel Picture1;
        public System.Windows.Forms.Button cmdSelection0;
        public System.Windows.Forms.Button cmdEditDomain0;
        public System.Windows.Forms.GroupBox frame1_0;
        public System.Windows.Forms.Button cmdUpdateMap1;
        public System.Windows.Forms.Button cmdRun0;
        public System.Windows.Forms.Button cmdSource1;
        public System.Windows.Forms.TextBox txtSource1;
        public System.Windows.Forms.Button cmdPurgeWater1;
        public System.Windows.Forms.Button cmdNotify1;
        public System.Windows.Forms.CheckBox chkIncludePumps0;
        public System.Windows.Forms.CheckBox chkIncludeValves0;
        public System.Windows.Forms.GroupBox Frame16;
        public System.Windows.Forms.TabPage _ssTab_TabPage1;
        public System.Windows.Forms.CheckBox chkIncludeValves1;
        public System.Windows.Forms.CheckBox chkIncludePumps1;
        public System.Windows.Forms.GroupBox Frame17;
        public System.Windows.Forms.Button cmdNotify2;
        public System.Windows.Forms.Button cmdPurgeWater2;
        public System.Windows.Forms.TextBox txtSource2;
        public System.Windows.Forms.Button cmdSource2;
        public System.Windows.Forms.Button cmdRun1;
        public System.Windows.Forms.Button cmdUpdateMap2;
        public System.Windows.Forms.PictureBox picClosed1;
        public System.Windows.Forms.PictureBox picAffected2;
        public System.Windows.Forms.PictureBox picSource2;
        public System.Windows.Forms.Label label6_1;
        public System.Windows.Forms.Label label5_1;
        public System.Windows.Forms.Label label4_1;
        public System.Windows.Forms.GroupBox frame3_1;
        public System.Windows.Forms.CheckBox chkExtentAffacted1;
        public System.Windows.Forms.Button cmdSelSet4;
        public System.Windows.Forms.ComboBox cmbSelSet4;
        public System.Windows.Forms.ComboBox cmbSelSet3;
        public System.Windows.Forms.Button cmdSelSet3;
        public System.Windows.Forms.Label label3_1;
        public System.Windows.Forms.Label label2_1;
        public System.Windows.Forms.GroupBox frame2_1;
        public System.Windows.Forms.RadioButton optBreakClosablePipes1;
        public System.Windows.Forms.RadioButton optBreakClosablePipes0;
        public System.Windows.Forms.Panel Picture2;
        public System.Windows.Forms.Button cmdSelection1;
        public System.Windows.Forms.Button cmdEditDomain1;
        public System.Windows.Forms.GroupBox frame1_1;
        public System.Windows.Forms.Label label1_1;
        public System.Windows.Forms.TabPage _ssTab_TabPage2;
        public System.Windows.Forms.Button cmdResetFacility;
        public System.Windows.Forms.Button cmdEditFacility;
        public System.Windows.Forms.TextBox txtFlowDemand;
        public System.Windows.Forms.Button cmdTime1;
        public System.Windows.Forms.Button cmdFireRun;
        public System.Windows.Forms.TextBox txtAccuracy;
        public System.Windows.Forms.TextBox txtIteration;
        public System.Windows.Forms.TextBox txtPressure;
        public System.Windows.Forms.RadioButton optFireNodes2;
        public System.Windows.Forms.RadioButton optFireNodes1;
        public System.Windows.Forms.RadioButton optFireNodes0;
        public System.Windows.Forms.Panel Picture3;
        public System.Windows.Forms.Button cmdEditDomain2;
        public System.Windows.Forms.Button cmdSelection2;
        public System.Windows.Forms.GroupBox Frame4;
        /// <summary>
        /// InitControl fills this with three entries whose positions fix their indexes: 0 Fire
        /// Nodes, 1 Entire Network, 2 Domain.
        /// </summary>
        public System.Windows.Forms.ComboBox cmbSearchingRange;
        /// <summary>
        /// Enabled by cmdFireRun_Click only after a fire run reports success, and disabled again
        /// after a failed one.
        /// </summary>
        public System.Windows.Forms.Button cmdFireReport;
        public System.Windows.Forms.Button cmdAddSS;
        public System.Windows.Forms.Button cmdRemoveSS;
        public System.Windows.Forms.Button cmdSelSet5;
        public System.Windows.Forms.ComboBox cmbSelSet5;
        public System.Windows.Forms.GroupBox Frame11;
        public System.Windows.Forms.Label Label23;
        public System.Windows.Forms.Label lblTime_1;
        public System.Windows.Forms.Label Label8;
        public System.Windows.Forms.Label Label9;
        public System.Windows.Forms.Label Label10;
        public System.Windows.Forms.Label Label7;
        public System.Windows.Forms.Label Label11;
        public System.Windows.Forms.TabPage _ssTab_TabPage3;
        public System.Windows.Forms.ComboBox cmbSelSet6;
        public System.Windows.Forms.Button cmdSelSet6;
        public System.Windows.Forms.PictureBox picEventColor;
        public System.Windows.Forms.Label Label18;
        public System.Windows.Forms.Label Label19;
        public System.Windows.Forms.GroupBox Frame7;
        public System.Windows.Forms.Button cmdClear;
        /// <summary>
        /// cmdEventRun_Click joins the selected entries of this list with commas, and
        /// cmdClear_Click empties it.
        /// </summary>
        public System.Windows.Forms.ListBox lstSources;
        public System.Windows.Forms.Button cmdEventRun;
        public System.Windows.Forms.GroupBox Frame6;
        public System.Windows.Forms.RadioButton optEvent1;
        public System.Windows.Forms.RadioButton optEvent0;
        public System.Windows.Forms.Panel Picture4;
        public System.Windows.Forms.Button cmdTime2;
        public System.Windows.Forms.Button cmdTrace;
        public System.Windows.Forms.Button cmdEditDomain3;
        public System.Windows.Forms.Button cmdSelection3;
        public System.Windows.Forms.Label lblTime_2;
        public System.Windows.Forms.Label Label17;
        public System.Windows.Forms.GroupBox Frame5;
        public System.Windows.Forms.Button cmdNotify3;
        public System.Windows.Forms.Button cmdUpdateMap3;
        public System.Windows.Forms.TabPage _ssTab_TabPage4;
        public System.Windows.Forms.Button cmdUpdateMap4;
        public System.Windows.Forms.Button cmdVulRun;
        public System.Windows.Forms.Button cmdSelection4;
        public System.Windows.Forms.Button cmdEditDomain4;
        public System.Windows.Forms.RadioButton optPipeSel2;
        public System.Windows.Forms.RadioButton optPipeSel1;
        public System.Windows.Forms.RadioButton optPipeSel0;
        public System.Windows.Forms.CheckBox chkNoValveNodes;
        public System.Windows.Forms.CheckBox chkNoDeadEnds;
        public System.Windows.Forms.CheckBox chkNoPumpNodes;
        public System.Windows.Forms.Panel Picture5;
        public System.Windows.Forms.GroupBox Frame8;
        public System.Windows.Forms.Button cmdSelSet8;
        public System.Windows.Forms.ComboBox cmbSelSet8;
        public System.Windows.Forms.PictureBox picNonCritical;
        public System.Windows.Forms.PictureBox picCritical;
        public System.Windows.Forms.ComboBox cmbSelSet7;
        public System.Windows.Forms.Button cmdSelSet7;
        public System.Windows.Forms.Label Label12;
        public System.Windows.Forms.Label Label13;
        public System.Windows.Forms.Label Label15;
        public System.Windows.Forms.Label Label16;
        public System.Windows.Forms.GroupBox Frame10;
        public System.Windows.Forms.Button cmdTime3;
        public System.Windows.Forms.Label lblTime_3;
        public System.Windows.Forms.Label Label14;
        public System.Windows.Forms.GroupBox Frame9;
        public System.Windows.Forms.Button cmdVulReport;
        public System.Windows.Forms.Button cmdVulPress;
        public System.Windows.Forms.TabPage _ssTab_TabPage5;
        public System.Windows.Forms.Button cmdClearZone;
        public System.Windows.Forms.Button cmdUpdateZone;
        public System.Windows.Forms.TextBox txtEventDsp;
        public System.Windows.Forms.GroupBox Frame15;
        public System.Windows.Forms.Button cmdNotify4;
        public System.Windows.Forms.Button cmdPolyZone;
        public System.Windows.Forms.Button cmdPicPoint;
        /// <summary>
        /// cmdCreateZone_Click writes the centre of a picked feature's extent into txtX and txtY;
        /// cmdNotify_Click reads them back through Str2Dbl as the alert-zone point.
        /// </summary>
        public System.Windows.Forms.TextBox txtY;
        public System.Windows.Forms.TextBox txtX;
        /// <summary>
        /// Filled with half the width of the picked feature's extent by cmdCreateZone_Click.
        /// </summary>
        public System.Windows.Forms.TextBox txtRadius;
        public System.Windows.Forms.Label Label26;
        public System.Windows.Forms.Label Label25;
        public System.Windows.Forms.Label Label27;
        public System.Windows.Forms.GroupBox Frame14;
        public System.Windows.Forms.Button cmdCreateZone;
        public System.Windows.Forms.Panel Picture6;
        public System.Windows.Forms.GroupBox Frame13;
        public System.Windows.Forms.TabPage _ssTab_TabPage6;
        public System.Windows.Forms.Button cmdSaveToFile;
        public System.Windows.Forms.Button cmdSendCWNotification;
        /// <summary>
        /// Name of the map layer that cmdNotify_Click searches; it is trimmed, and a blank value
        /// stops the notification with a message.
        /// </summary>
        public System.Windows.Forms.TextBox txtNotifyLayer;
        public System.Windows.Forms.Label lblMsg;
        public System.Windows.Forms.Label Label20;
        public System.Windows.Forms.TabPage _ssTab_TabPage7;
        public System.Windows.Forms.Button cmdRefreshLog;
        public System.Windows.Forms.Label lblLogMsg;
        public System.Windows.Forms.TabPage _ssTab_TabPage8;
        /// <summary>
        /// Its SelectedIndex also serves as the table suffix in cmdFireRun_Click, and
        /// cmdNotify_Click moves it to index 7 to show the notification results.
        /// </summary>
        public System.Windows.Forms.TabControl ssTab;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// cmdNotify_Click fills this grid from the selected features through
        /// mdlProtectSrv.ReadMoRcs2Spd.
        /// </summary>
        private FarPoint.Win.Spread.FpSpread fpSpd;
        /// <summary>
        /// InitControl sets its RowCount to zero, and cmdNotify_Click reads RowCount to build the
        /// customer count message.
        /// </summary>
        private FarPoint.Win.Spread.SheetView spd;
        private FarPoint.Win.Spread.FpSpread fpspdMsgLog;
        private FarPoint.Win.Spread.SheetView spdMsgLog;

        /// <summary>
        /// Stores the settings object first, because the help setup and all later steps read from
        /// it. It then runs the three setup steps in order and returns the result of the last step
        /// that ran.
        /// </summary>
        public bool Init(CHaProtectInfo oProtectInfo)
        {
            m_oProtectInfo = oProtectInfo;
            // oProtectInfo must not be null here, since m_sHelpFile is read from it at once.
            helpProvider1 = new System.Windows.Forms.HelpProvider();
            helpProvider1.HelpNamespace = m_oProtectInfo.m_sHelpFile;
            bool tempInit = InitData();
            // Each step runs only if the one before succeeded; a false from InitControl, for
            // example, skips ReadData and Init returns false.
            if (tempInit)
                tempInit = InitControl();
            if (tempInit)
                tempInit = ReadData();
            return tempInit;
        } //Init		

        /// <summary>
        /// Always returns true; it only fixes the two paths used by the fire run's selection-set
        /// input.
        /// </summary>
        private bool InitData()
        {
            // For a project database path P this yields P\Module\Protector, using backslash
            // separators.
            m_sModuleDBPath = CHaPrjSrv.GetPrjDBPath() + "\\Module\\Protector";
            m_sSelTableName = "SELELM";
            return true;
        } //InitData

        /// <summary>
        /// Wraps the selection-set combo boxes fetched by index through GetSelSetComboboxByIndex in
        /// new CHaDataCombo objects kept in m_oDataCombo. It stops at the first Init that fails,
        /// leaving later slots unset, then fills the search range list and empties the grid.
        /// </summary>
        private bool InitControl()
        {
            // The upper bound is inclusive, so nine combo boxes, indexes 0 to 8, are wrapped and
            // m_oDataCombo needs at least nine elements.
            for (int i = 0; i <= 8; i++)
            {
                ComboBox oSelCombo = GetSelSetComboboxByIndex((short)i);
                m_oDataCombo[i] = new CHaDataCombo();
                if (!m_oDataCombo[i].Init(oSelCombo, 98, true, false, true))
                {
                    return false;
                }
            }
            // Entry order matters because the selected index of this list, not its text,
            // identifies the search range.
            cmbSearchingRange.Items.Add("Fire Nodes");
            cmbSearchingRange.Items.Add("Entire Network");
            cmbSearchingRange.Items.Add("Domain");
            // Starts the notification grid empty so a later RowCount counts only rows from a
            // notification run.
            spd.RowCount = 0;
            return true;
        } //InitControl
        #region
        /// <summary>
        /// Win32 CopyFile in its ANSI form; it returns nonzero on success, and a nonzero
        /// bFailIfExists makes it refuse to overwrite an existing target.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "CopyFileA", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        private static extern int CopyFile(string lpExistingFileName, string lpNewFileName, int bFailIfExists);

        /// <summary>
        /// Native export called with ANSI string marshalling; SetLastError lets a caller read the
        /// Win32 error code afterwards through Marshal.GetLastWin32Error.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("HnALCSvr.dll", EntryPoint = "Hx_AddOnThiessen", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        private static extern System.Byte Hx_AddOnThiessen(string sInternalCode, int nCmdType, string sInputFile, string sOutputFile, string sConvexHull);
        #endregion
        /// <summary>
        /// Takes the selection set named in cmbSelSet5, passes its two file paths to Hx_FacToolbox
        /// with command 0, and resets the map selection only when that call reports success.
        /// </summary>
        public void cmdAddSS_Click(Object eventSender, EventArgs eventArgs)
        {
            CHaStrHandle oStr = new CHaStrHandle();
            // SelectedIndex is -1 when no item is chosen, so text typed into the box alone does
            // nothing.
            if (cmbSelSet5.SelectedIndex > -1)
            {
                // Only the first comma-separated token of the combo text is used as the set name.
                string sSSName = oStr.GetFirstToken(cmbSelSet5.Text, ",");
                // The true and false flags give the two files of the same selection set, which the
                // native call takes as a pair.
                string sXfFile = mdlProtectSrv.GetSelSetFilePath(true, sSSName);
                string sHxFile = mdlProtectSrv.GetSelSetFilePath(false, sSSName);
                // IsHxfBool converts the native return value to a bool; on failure the current map
                // selection stays as it was.
                if (HxDll.IsHxfBool(HxDll.Hx_FacToolbox(0, sXfFile, sHxFile)))
                {
                    // Reset the selection
                    CHaMapSelection.ResetSelection(true);
                }
            }
        } //cmdAddSS_Click

        /// <summary>
        /// With the list empty, a later event run returns at once without a message.
        /// </summary>
        public void cmdClear_Click(Object eventSender, EventArgs eventArgs)
        {
            lstSources.Items.Clear();
        } //cmdClear_Click

        /// <summary>
        /// Drops the stored zone polygon and removes the event graphics, the same layer of graphics
        /// cmdNotify_Click clears before drawing its search shape.
        /// </summary>
        public void cmdClearZone_Click(Object eventSender, EventArgs eventArgs)
        {
            m_pPolyZone = null;
            CHaMapSrv.Instance.ClearEventGeometry();
        } //cmdClearZone_Click

        public void cmdClose_Click(Object eventSender, EventArgs eventArgs)
        {
            // Inputs are saved before the form closes, so the settings object keeps the latest
            // values.
            SaveData();
            Close();
        } //cmdClose_Click

        /// <summary>
        /// Runs the analysis on the first tab's inputs. It saves them, checks the source and the
        /// result set name, and calls Hx_ProtectContaminateRun with the time step and duration from
        /// the settings object. On success it refreshes map view 0.
        /// </summary>
        public async void cmdConRun_Click(Object eventSender, EventArgs eventArgs)
        {
            string sSource;
            CHaStrHandle oStr = new CHaStrHandle();
            // SaveDataEx(0) must come first: the time step, duration and result set name passed
            // below are read from the settings object it updates.
            if (SaveDataEx(0) == false) return;
            sSource = oStr.GetFirstToken(txtSource0.Text, ",");
            // An empty first token, from blank text or text that starts with a comma, stops the
            // run with a message.
            if (sSource.Length < 1)
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_LOCATE_SOURCE, CHaMsgInfo.MsgType.msgExclamation, CHaMsgInfo.MsgPlace.ToolForm, MsgBoxStyle.ApplicationModal, false, true);
                return;
            }
            if (m_oProtectInfo.m_sConAffectedSS.Length < 1)
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_RESULT_SELECTION_SET_CAN_NOT_BE_BLANK, CHaMsgInfo.MsgType.msgExclamation, CHaMsgInfo.MsgPlace.ToolForm, MsgBoxStyle.ApplicationModal, false, true);
                return;
            }
            // The same set name yields both the true path and the false path that the native run
            // writes to.
            if (HxDll.IsHxfBool(HxDll.Hx_ProtectContaminateRun(m_oProtectInfo.m_nConTimeStep, m_oProtectInfo.m_rConDuration, sSource, mdlProtectSrv.GetSelSetFilePath(true, m_oProtectInfo.m_sConAffectedSS), mdlProtectSrv.GetSelSetFilePath(false, m_oProtectInfo.m_sConAffectedSS))))
            {
                // Awaited, so the map refresh completes before the handler ends; it is skipped
                // when the run reports failure.
                await cmdUpdateMap_Click(0);
            }
        } //cmdConRun_Click

        /// <summary>
        /// Lets the user pick a feature on the map, fills the zone centre and radius from its
        /// extent, and applies them through cmdUpdateZone_Click. Any exception is shown through the
        /// error handler message instead of leaving the handler.
        /// </summary>
        public void cmdCreateZone_Click(Object eventSender, EventArgs eventArgs)
        {
            Geometry pGeo;
            Envelope pEnv;
            try
            {
                // The form handle is passed with the pick mode; a null or empty result means
                // nothing was picked, and the handler returns silently.
                pGeo = CHaMapSelection.GetHotSelectObject(GlobalEnum.HotSelMode.R_FEATURE, Handle);

                if (pGeo == null)
                    return;
                if (pGeo.IsEmpty == true)
                    return;

                // The zone is derived from the bounding envelope, not from the feature's own
                // outline.
                pEnv = pGeo.Extent;
                if (pEnv == null)
                    return;
                if (pEnv.IsEmpty == true)
                    return;

                // The centre is the envelope midpoint; XMin 100 and XMax 300 give an X of 200.
                txtX.Text = System.Convert.ToString((pEnv.XMax + pEnv.XMin) / 2);
                txtY.Text = System.Convert.ToString((pEnv.YMax + pEnv.YMin) / 2);
                // Only the width is used, so a 200 by 50 extent gives a radius of 100 whatever its
                // height.
                txtRadius.Text = System.Convert.ToString(pEnv.Width / 2);
                // Calls the update handler directly, with cmdUpdateZone as sender, so the new text
                // values are applied at once.
                cmdUpdateZone_Click(cmdUpdateZone, new EventArgs());
            }
            catch
            {
                // The message text is read from the Visual Basic runtime's Err().Description.
                CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.msgError, CHaMsgInfo.MsgPlace.ErrHandle, MsgBoxStyle.ApplicationModal, false, true);
            }
        } //cmdCreateZone_Click

        /// <summary>
        /// Used by the edit-domain buttons; it clears the map selection and then opens native
        /// dialog 11 owned by this form.
        /// </summary>
        public void cmdEditDomain_Click(Object eventSender, EventArgs eventArgs)
        {
            // Convert.ToInt16 turns a null Tag into 0 and throws FormatException for a non-numeric
            // string.
            int Index = Convert.ToInt16(((Button)eventSender).Tag);

            CHaWinAPI oWinAPI = new CHaWinAPI();

            // Reset the selection
            CHaMapSelection.ResetSelection(true);
            HxDll.Hx_RunDialog(Handle, 11, 0, "");
        } //cmdEditDomain_Click

        /// <summary>
        /// Same sequence as cmdEditDomain_Click, but it opens native dialog 16.
        /// </summary>
        public void cmdEditFacility_Click(Object eventSender, EventArgs eventArgs)
        {
            CHaWinAPI oWinAPI = new CHaWinAPI();

            // Reset the selection
            CHaMapSelection.ResetSelection(true);
            HxDll.Hx_RunDialog(Handle, 16, 0, "");
        } //cmdEditFacility_Click

        /// <summary>
        /// Runs the event analysis from the saved event inputs. It needs a result set name and at
        /// least one selected entry in lstSources. It calls Hx_ProtectEventGetSourceRange with the
        /// event time step and the joined sources, and refreshes map view 3 on success.
        /// </summary>
        public void cmdEventRun_Click(Object eventSender, EventArgs eventArgs)
        {
            string sSources = "";
            int i, nCount;

            // The save must succeed before the event time step and result set name are read below.
            if (SaveDataEx(4) == false) return;

            if (m_oProtectInfo.m_sEventAffectedSS.Length < 1)
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SELECT_SELECTION_SET, CHaMsgInfo.MsgType.msgExclamation, CHaMsgInfo.MsgPlace.ToolForm, MsgBoxStyle.ApplicationModal, false, true);
                return;
            }

            nCount = lstSources.Items.Count;
            // An empty list ends the run silently, unlike the case below where entries exist but
            // none is selected.
            if (nCount < 1) return;

            // Builds the list with no leading comma: with A and C selected out of A, B and C,
            // sSources becomes A,C.
            for (i = 0; i <= nCount - 1; i++)
            {
                if (lstSources.GetSelected(i))
                {
                    if (sSources.Length < 1)
                    {
                        sSources = lstSources.Items[i].ToString();
                    }
                    else
                    {
                        sSources = sSources + "," + lstSources.Items[i].ToString();
                    }
                }
            }

            // Reached when no entry is selected, or when every selected entry has empty text.
            if (sSources.Length < 1)
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_THERE_IS_NO_SOURCE_SELECTED, CHaMsgInfo.MsgType.msgExclamation, CHaMsgInfo.MsgPlace.ToolForm, MsgBoxStyle.ApplicationModal, false, true);
                return;
            }

            if (HxDll.IsHxfBool(HxDll.Hx_ProtectEventGetSourceRange(m_oProtectInfo.m_nEventTimeStep, sSources, mdlProtectSrv.GetSelSetFilePath(true, m_oProtectInfo.m_sEventAffectedSS), mdlProtectSrv.GetSelSetFilePath(false, m_oProtectInfo.m_sEventAffectedSS))))
            {
                cmdUpdateMap_Click(3);
            }
        } //cmdEventRun_Click

        /// <summary>
        /// Shows the native fire report for this form's window; it is also called directly after a
        /// successful fire run.
        /// </summary>
        public void cmdFireReport_Click(Object eventSender, EventArgs eventArgs)
        {
            HxDll.Hx_ProtectFireShowReport((int)Handle);
        } //cmdFireReport_Click

        /// <summary>
        /// Picks the node table to load from m_nFireNodes and checks that its .dbf file exists. It
        /// then runs Hx_ProtectFireRun with the fire time step, search range, iteration count, flow
        /// demand, pressure and accuracy from the settings object.
        /// </summary>
        public void cmdFireRun_Click(Object eventSender, EventArgs eventArgs)
        {
            string sLoadDB = "";
            short nSelType;
            bool bFlag;
            string sDBPath = CHaPrjSrv.GetPrjDBPath();
            // The fire settings passed below are read only after this save has updated them.
            if (SaveDataEx(3) == false) return;
            // Value 0 loads ANODE, or JUNCTION when the facility domain is the full network; 1
            // loads DMNODE; 2 loads the selection table for the current tab; any other value
            // leaves sLoadDB empty.
            switch (m_oProtectInfo.m_nFireNodes)
            {
                case 0:
                    // fire nodes
                    if (!CHaFacilityDomainSrv.Instance.IsFullNetwork())
                    {
                        sLoadDB = sDBPath + "\\ANODE";
                    }
                    else
                    {
                        sLoadDB = sDBPath + "\\JUNCTION";
                    }
                    break;
                case 1:
                    // facility domain
                    sLoadDB = sDBPath + "\\DMNODE";
                    break;
                case 2:
                    // selection set
                    nSelType = (short)ssTab.SelectedIndex;
                    // The tab index becomes the table suffix; with index 3 selected, the path ends
                    // in \SELELM3.
                    sLoadDB = m_sModuleDBPath + "\\" + m_sSelTableName + nSelType.ToString();
                    break;
            }
            // The table path is kept without an extension, but it must exist as a .dbf file; if it
            // does not, the handler returns without a message and the report button is left as it
            // was.
            if (new CHaWinAPI().FileExists(sLoadDB + ".dbf") == false) return;
            bFlag = HxDll.IsHxfBool(HxDll.Hx_ProtectFireRun(m_oProtectInfo.m_nFireTimeStep, m_oProtectInfo.m_nFireSearchingRange, m_oProtectInfo.m_nFireIteration, m_oProtectInfo.m_rFireFlowDemand, m_oProtectInfo.m_rFirePressure, m_oProtectInfo.m_rFireAccuracy, sLoadDB));
            cmdFireReport.Enabled = bFlag;
            // The report opens at once after success, through the same handler the report button
            // uses.
            if (bFlag)
                cmdFireReport_Click(cmdFireReport, new EventArgs());
        } //cmdFireRun_Click

        /// <summary>
        /// Finds the customers to notify. The button Tag gives the index: 0 to 3 pick
        /// m_sConAffectedSS, m_sIsoAffectedSS, m_sBreakAffectedSS or m_sEventAffectedSS, and 4 uses
        /// the alert zone. The handler builds a search shape or filter, selects matching features
        /// in the named layer, lists them in fpSpd and switches to the results tab.
        /// </summary>
        public async void cmdNotify_Click(Object eventSender, EventArgs eventArgs)
        {
            Button oCmdBut = (Button)eventSender;
            short Index = Convert.ToInt16(oCmdBut.Tag);

            CHaStrHandle oStr = new CHaStrHandle();
            string sLayerName = txtNotifyLayer.Text.Trim();
            MapPoint pPoint;
            // Checked before any map work, so a blank name never reaches the layer lookup.
            if (sLayerName.Length < 1)
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SELECT_NOTIFICATION_LAYER, CHaMsgInfo.MsgType.msgExclamation, CHaMsgInfo.MsgPlace.ToolForm, MsgBoxStyle.ApplicationModal, false, true);
                return;
            }
            Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
            // Without a focus map the handler returns silently.
            if (pMap == null) return;
            // The null geometry type is passed to the lookup, and the layer found must still pass
            // the FeatureLayer check below.
            Layer pLayer = await CHaLayerSrv.GetMapLayerByName(pMap, sLayerName, esriGeometryType.esriGeometryNull);
            if (pLayer == null)
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_CAN_NOT_FIND_LAYER + txtNotifyLayer.Text + "'", CHaMsgInfo.MsgType.msgExclamation, CHaMsgInfo.MsgPlace.ToolForm, MsgBoxStyle.ApplicationModal, false, true);
                return;
            }

            if (pLayer is FeatureLayer == false)
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_CAN_NOT_NOTIFY_ON_LAYER + txtNotifyLayer.Text + "'", CHaMsgInfo.MsgType.msgExclamation, CHaMsgInfo.MsgPlace.ToolForm, MsgBoxStyle.ApplicationModal, false, true);
                return;
            }
            FeatureLayer pFeatureLayer = (FeatureLayer)pLayer;
            // The current cursor is saved so that finally can restore it on every exit once the
            // wait cursor is set.
            Cursor pMouse = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            // Declared outside try so finally can dispose it whether selection succeeded or threw.
            RowCursor pFeatureCursor = null;
            try
            {
                string strSelSetName = string.Empty;
                // Index 4 matches no case and leaves the set name empty, since the alert zone is
                // used in its place.
                switch (Index)
                {
                    case 0:
                        // After CC
                        strSelSetName = m_oProtectInfo.m_sConAffectedSS;
                        break;
                    case 1:
                        // After Isolation
                        strSelSetName = m_oProtectInfo.m_sIsoAffectedSS;
                        break;
                    case 2:
                        // After Break
                        strSelSetName = m_oProtectInfo.m_sBreakAffectedSS;
                        break;
                    case 3:
                        // After Event
                        strSelSetName = m_oProtectInfo.m_sEventAffectedSS;
                        break;
                }

                Geometry pSelGeo = null;
                string sFilter = "";
                bool bFound;

                // The alert zone overrides m_nNotifyMethod. For the other indexes, method 0 uses a
                // convex hull with a buffer percentage, 1 a buffer by distance, and any other
                // value an association by field.
                if (Index == 4)
                {
                    // NOTIFY BY ALERT ZONE
                    pSelGeo = await GetAlertZone();
                    bFound = pSelGeo != null;
                }
                else if (m_oProtectInfo.m_nNotifyMethod == 0)
                {
                    // NOTIFY BY CONVEX HULL
                    pSelGeo = await GetNotifyConvexHull(pMap, m_oProtectInfo.m_rNotifyBufferPercentage, strSelSetName);
                    bFound = pSelGeo != null;
                }
                else if (m_oProtectInfo.m_nNotifyMethod == 1)
                {
                    // NOTIFY BY BUFFER
                    pSelGeo = await GetNotifyBuffer(pMap, m_oProtectInfo.m_rNotifyDistance, strSelSetName);
                    bFound = pSelGeo != null;
                }
                else
                {
                    // NOTIFY BY ASSOCIATION
                    sFilter = await GetNotifySearchClause(m_oProtectInfo.m_bNotifyAssociatedNode, pMap, m_oProtectInfo.m_sNotifyAssociatedFld, strSelSetName);
                    // For association a non-empty where clause counts as found, and pSelGeo stays
                    // null.
                    bFound = sFilter.Length >= 1;
                }

                if (bFound)
                {
                    // A shape is drawn only for hull and buffer searches; the alert zone and the
                    // attribute filter add no new graphics here.
                    if (Index != 4 && m_oProtectInfo.m_nNotifyMethod != 2)
                    {
                        // Show the search geometry
                        CHaMapSrv.Instance.ClearEventGeometry();
                        await CHaMapSrv.Instance.AddEventGeometry(pSelGeo, null);
                    }

                    // Method 2 selects by the where clause, except for the alert zone; every other
                    // case selects the features that intersect pSelGeo.
                    if (Index != 4 && m_oProtectInfo.m_nNotifyMethod == 2)
                    {
                        // select by attribute
                        await CHaMapSelection.SelectionFeaturesToMap(pFeatureLayer, sFilter);
                    }
                    else
                    {
                        // select by geometry
                        await CHaMapSelection.SelectionFeaturesToMap(pFeatureLayer, pSelGeo, "", SpatialRelationship.Intersects, 1);
                    }

                    // This cursor over the new selection feeds the grid, and finally disposes it.
                    pFeatureCursor = await CHaLayerSrv.GetSelectionCursor(pFeatureLayer);
                    // Only the alert zone passes its centre point, rebuilt from txtX and txtY, to
                    // ReadMoRcs2Spd; the other cases pass null.
                    if (Index == 4)
                    {
                        pPoint = MapPointBuilderEx.CreateMapPoint(oStr.Str2Dbl(txtX.Text), oStr.Str2Dbl(txtY.Text));
                        await mdlProtectSrv.ReadMoRcs2Spd(fpSpd, pFeatureCursor, false, true, pPoint);
                    }
                    else
                    {
                        await mdlProtectSrv.ReadMoRcs2Spd(fpSpd, pFeatureCursor, false, true, null);
                    }

                    lblMsg.Text = "";
                    // The message is set only when at least one row was listed; 12 rows put 12
                    // between the two resource strings.
                    if (spd.RowCount > 0)
                    {
                        lblMsg.Text = Properties.Resources.STR_THERE_ARE + spd.RowCount + Properties.Resources.STR_CUSTOMERS_TO_BE_NOTIFIED;
                    }
                    ssTab.SelectedIndex = 7;
                    // Calling the handler directly makes it run even if tab 7 was already
                    // selected, in which case setting SelectedIndex raises no change event.
                    ssTab_SelectedIndexChanged(null, null);
                    Cursor.Current = pMouse;
                    // This return still runs finally, which disposes the cursor and restores the
                    // mouse pointer.
                    return;
                }
            } //try
            catch (Exception ex)
            {
                // The exception's own message is shown and the handler ends; finally still runs.
                CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.msgError, CHaMsgInfo.MsgPlace.ErrHandle, MsgBoxStyle.ApplicationModal, false, true);
                return;
            }
            finally
            {
                if (pFeatureCursor != null)
                    pFeatureCursor.Dispose();
                Cursor.Current = pMouse;
            }
            // Reached when nothing is found. The text shown comes from
            // Err().Description.
            CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.msgError, CHaMsgInfo.MsgPlace.ErrHandle, MsgBoxStyle.ApplicationModal, false, true);
        } //cmdNotify_Click
    } //class
} //namespace
