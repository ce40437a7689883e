/*
 * Exports the loaded water network model to a KML file for Google Earth. On load, the form
 * proposes an output path and fills one contour combo and six annotation combos from the contour
 * and annotation tables. Export first reads the flow unit for the current scenario to choose unit
 * labels, and can import hydraulic and fire flow result files. It then drives one shared
 * CHaGoogleKml object through a fixed order: header, junction, tank, reservoir, pump, valve and
 * pipe layers, then contour and annotation layers, then footer. Before each layer it fills
 * colTable and sets a description template, and it calls Reset after each layer.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using Obvebex.Common;
using static Obvebex.Common.GlobalEnum;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using static Obvebex.DataAccess.DBConst;
using Obvebex.HaTools;
using MsgType = Obvebex.Common.CHaMsgInfo.MsgType;
using MsgPlace = Obvebex.Common.CHaMsgInfo.MsgPlace;

namespace NorvaTix.HaGoogleSrv
{
    /// <summary>
    /// Dialog whose public controls are created only in InitializeComponent; the export handler
    /// reads the check boxes and text boxes at click time, so their state at that moment sets the
    /// KML options.
    /// </summary>
    [DesignerGenerated()]
    public class frmGoogleEarth : System.Windows.Forms.Form
    {
        // HaGoogleSrv.frmGoogleEarth
        private const int BIF_RETURNONLYFSDIRS = 1;
        /// <summary>
        /// Win32 shell values for the folder browser's ulFlags field, plus the CSIDL value for the
        /// per-user local application data folder.
        /// </summary>
        private const int BIF_NEWDIALOGSTYLE = 64;
        private const int CSIDL_LOCAL_APPDATA = 28;
        private const int BIF_BROWSEINCLUDEFILES = 16384;

        public System.Windows.Forms.ToolTip ToolTip1;
        /// <summary>
        /// One of the six annotation combos; GetAnnotationComboByIndex maps 0 to 5 onto them in
        /// junction, tank, reservoir, pump, valve, pipe order, the same numbering the load handler
        /// reads from ELM_TYPE.
        /// </summary>
        public System.Windows.Forms.ComboBox cmbAnnotationJunction;
        public System.Windows.Forms.ComboBox cmbAnnotationTank;
        public System.Windows.Forms.ComboBox cmbAnnotationReservoir;
        public System.Windows.Forms.ComboBox cmbAnnotationPump;
        public System.Windows.Forms.ComboBox cmbAnnotationValve;
        public System.Windows.Forms.ComboBox cmbAnnotationPipe;
        public System.Windows.Forms.Label Label4;
        public System.Windows.Forms.Label Label5;
        public System.Windows.Forms.Label Label6;
        public System.Windows.Forms.Label Label7;
        public System.Windows.Forms.Label Label8;
        public System.Windows.Forms.Label Label9;
        public System.Windows.Forms.Panel Picture1;
        public System.Windows.Forms.GroupBox frameAnno;
        /// <summary>
        /// Lists contour layer IDs behind a leading empty item; leaving the empty item selected
        /// skips the contour layer during export.
        /// </summary>
        public System.Windows.Forms.ComboBox cboContour;
        public System.Windows.Forms.ImageList ImageList1;
        public System.Windows.Forms.CheckBox chkLabelFeature;
        public System.Windows.Forms.CheckBox chkColorDomain;
        public System.Windows.Forms.CheckBox chkUseHttpPath;
        /// <summary>
        /// When checked, export tries to import the scenario's result files and add the result
        /// tables to each layer.
        /// </summary>
        public System.Windows.Forms.CheckBox chkIncludeResult;
        public System.Windows.Forms.Button btnBrowse;
        /// <summary>
        /// Destination KML path; export requires its parent directory to exist, and the same text
        /// is later handed to the shell to open the file.
        /// </summary>
        public System.Windows.Forms.TextBox txtExportPath;
        /// <summary>
        /// Optional user text that export adds to the KML header when it is not blank after
        /// trimming.
        /// </summary>
        public System.Windows.Forms.TextBox txtHeader;
        public System.Windows.Forms.CheckBox chkApplyDomain;
        public System.Windows.Forms.GroupBox fraSample4;
        public System.Windows.Forms.Panel picOptions2;
        public System.Windows.Forms.GroupBox fraSample3;
        public System.Windows.Forms.Panel picOptions1;
        public System.Windows.Forms.GroupBox fraSample2;
        public System.Windows.Forms.Panel picOptions0;
        public System.Windows.Forms.Button cmdClose;
        public System.Windows.Forms.Button cmdExport;
        public System.Windows.Forms.Label lblContour;
        /// <summary>
        /// Hidden at the start of an export when the animation file exists; the export handler
        /// makes it visible again when it finishes, when a required table fails to open, or when an
        /// exception is caught.
        /// </summary>
        public System.Windows.Forms.PictureBox Image1;
        public System.Windows.Forms.Label Label2;
        public System.Windows.Forms.Label Label1;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Sequential layout matching the shell BROWSEINFO structure that SHBrowseForFolder reads
        /// and fills; handles, the PIDL root and the callback are held as int.
        /// </summary>
        struct BrowseInfo
        {
            private int hWndOwner;
            private int pIDLRoot;
            private string pszDisplayName;
            private string lpszTitle;
            private int ulFlags;
            private int lpfnCallback;
            private int lParam;
            private int iImage;
        }
        /// <summary>
        /// Shows the shell folder picker and returns a PIDL for the chosen item, or zero when
        /// nothing is chosen; the returned PIDL is freed with CoTaskMemFree.
        /// </summary>
        [DllImport("shell32", EntryPoint = "SHBrowseForFolder", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int SHBrowseForFolder(ref BrowseInfo lpbi);
        /// <summary>
        /// ANSI entry point that converts a PIDL into a file system path written into the supplied
        /// string buffer.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetPathFromIDListA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int SHGetPathFromIDList(int pidl, string pszPath);
        /// <summary>
        /// Releases memory the shell allocated with the COM task allocator, such as the PIDL from
        /// SHBrowseForFolder.
        /// </summary>
        [DllImport("ole32", EntryPoint = "CoTaskMemFree", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern void CoTaskMemFree(int pv_Renamed);

        /// <summary>
        /// ANSI ShellExecute, used after export to open the KML file with whatever application the
        /// system associates with it.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ShellExecuteA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int ShellExecute(int hWnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
        /// <summary>
        /// Asks the Hx library for a destination file name with a KML filter, and copies the result
        /// into txtExportPath only when the call reports success; otherwise the current path stays.
        /// </summary>
        public void btnBrowse_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
                // Use Hx library.
                string x;
                string x1;
                string x2;
                string x3;
                // With strIns empty, the filter built below is "Kml (*.kml)|*.kml|All Files
                // (*.*)|*.*||", and x3 supplies "kml" as the default extension argument.
                string strIns = "";
                x3 = "kml";
                x = strIns + " File";
                x2 = strIns + "Kml (*." + x3 + ")|*." + x3 + "|All Files (*.*)|*.*||";
                x1 = "Specify the destination file" + x;
                string varfilename;
                varfilename = "";
                // varfilename is passed by reference and holds the chosen path when the call
                // returns true.
                if (HxDll.Hx_UtilAskFilename(2, ref varfilename, x1, x3, x2, 1, txtExportPath.Handle))
                {
                    txtExportPath.Text = varfilename.ToString();
                }
        }

        /// <summary>
        /// cmdClose is also the form's CancelButton with DialogResult.Cancel, so Escape ends the
        /// dialog the same way.
        /// </summary>
        public void cmdClose_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            Close();
        }

        /// <summary>
        /// Async void click handler that runs on the UI thread and awaits each layer export in
        /// turn; any exception thrown after the try begins is caught below and shown in a message
        /// box instead of escaping the event.
        /// </summary>
        public async void cmdExport_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
                // Becomes true only when HYDQUA.OUT was copied and imported; it gates every result
                // table below and the bStdOutput flag.
                bool bHaveOutput = false;
                CHaWinAPI oTool = new CHaWinAPI();
                XDBTable TableFromXDB;
                // Becomes true only when FIREFLOW.OUT was copied and imported; it gates the
                // fireout table and the bFireFlow flag.
                bool fireflow = false;
                CHaGoogleKml oKml;
                CHaStrHandle SH;
                string sOutPath;

            try
            {
                // The wait cursor is set back to the arrow on the early returns after the unit
                // lookup and at the end.
                Cursor.Current = Cursors.WaitCursor;
                SH = new CHaStrHandle();
                // An empty path stops before any file or table work.
                if (txtExportPath.Text == "")
                {
                    CMsgSrv.SysMsg("Please enter the export path.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    return;
                }

                // Rev 5.7. First check whether the directory exists.
                FileInfo fileinfo;
                // FileInfo is used only to test the parent directory, so the KML file itself need
                // not exist yet; a malformed path makes the constructor throw, which lands in the
                // catch block.
                fileinfo = new FileInfo(Conversions.ToString(txtExportPath.Text));
                if (!fileinfo.Directory.Exists)
                {
                    CMsgSrv.SysMsg("Please make sure the export path exists.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    return;
                }

                // GetFlowUnit returns 0 when the options record or FLOW_UNIT field cannot be read,
                // and that 0 is cast straight to FlowUnitType.
                FlowUnitType flowunit = (FlowUnitType)GetFlowUnit();
                string sLengthUnit;
                string sFlowUnit;
                string sElevUnit;
                string sDiameterUnit;
                string sPres;

                // US and IS share the imperial labels, and every other value gets metric. For
                // example, IS yields "ft", "gpm", "psi" and "in", while any other value yields
                // "m", "L/s", "m" for pressure and "mm".
                if (flowunit == FlowUnitType.US || flowunit == FlowUnitType.IS)
                {
                    sLengthUnit = "ft";
                    sFlowUnit = "gpm";
                    sElevUnit = "ft";
                    sPres = "psi";
                    sDiameterUnit = "in";
                }
                else
                {
                    sLengthUnit = "m";
                    sFlowUnit = "L/s";
                    sElevUnit = "m";
                    sPres = "m";
                    sDiameterUnit = "mm";
                }

                // The animation file's presence only decides whether Image1 is hidden; DoEvents
                // lets that change repaint before the long export work starts.
                string strAniPath = HxDll.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVAppHomeDir) + @"\bin\NetViewAnimate.avi";
                if (oTool.FileExists(strAniPath))
                {
                    Image1.Visible = false;
                    Application.DoEvents();
                }
                // Scenario output folder that holds the .OUT files and the result DBF tables
                // opened below.
                sOutPath = CHaCommonMapUtl.GetPrjScnOutputPath();

                // Open all the table for export
                if (chkIncludeResult.CheckState == CheckState.Checked)
                {
                    // Without valid output, the user is warned and the export goes on with model
                    // data only, leaving both result flags false.
                    if (!CHaMapSrv.Instance.OutputOK())
                    {
                        CMsgSrv.SysMsg("There is no output available. Exporting standard information.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    }
                    else
                    {
                        // The result file is copied to a second name and that copy is imported
                        // into the output folder; bHaveOutput stays false if the copy is missing
                        // or the import reports failure.
                        if (oTool.FileExists(sOutPath + @"\HYDQUA.OUT"))
                        {
                            FileSystem.FileCopy(sOutPath + @"\HYDQUA.OUT", sOutPath + @"\HYDQUA1.OUT");
                            if (oTool.FileExists(sOutPath + @"\HYDQUA1.OUT"))
                            {
                                bHaveOutput = HxDll.Hx_ExportExternalData(sOutPath + @"\HYDQUA1.OUT", sOutPath);
                            }
                        }

                        // Rev 5.5.4 Check whether to have fire flow output
                        if (oTool.FileExists(sOutPath + @"\FIREFLOW.OUT"))
                        {
                            FileSystem.FileCopy(sOutPath + @"\FIREFLOW.OUT", sOutPath + @"\FIREFLOW1.OUT");
                            if (oTool.FileExists(sOutPath + @"\FIREFLOW1.OUT"))
                            {
                                fireflow = HxDll.Hx_ExportExternalData(sOutPath + @"\FIREFLOW1.OUT", sOutPath);
                            }
                        }
                    }
                }

                // A single CHaGoogleKml instance carries every layer; the flags set before
                // CreateKmlHeader apply to the system layers, and Reset is called after each layer
                // export.
                oKml = new CHaGoogleKml();
                // 1.KML header
                oKml.boolLabelFeatures = chkLabelFeature.CheckState == CheckState.Checked;
                oKml.bColorDomain = chkColorDomain.CheckState == CheckState.Checked;
                oKml.bStdOutput = bHaveOutput;
                oKml.bFireFlow = fireflow;
                // Blank or whitespace-only header text is skipped; otherwise the text is appended
                // to the existing sUserHeader between hr tags.
                if (txtHeader.Text.Trim() != "")
                {
                    oKml.sUserHeader = oKml.sUserHeader + "<hr>" + txtHeader.Text + " < hr > ";
                }
                oKml.sKmlFile = txtExportPath.Text.ToString();

                oKml.bUseDomain = chkApplyDomain.CheckState == CheckState.Checked;
                // The header has to be written before any layer, and CreateKmlFooter at the end
                // closes the document.
                oKml.CreateKmlHeader();

                // 2. Junctions
                TableFromXDB = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_JUNC);
                if (TableFromXDB is null)
                {
                    CMsgSrv.SysMsg("Unable to open junction table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    Image1.Visible = true;
                    Cursor.Current = Cursors.Arrow;
                    return;
                }

                // The numeric prefixes in this layer's sFeatureDescription line up with the order
                // tables are added: 1 junction, 2 demand, 3 junctout, 4 fireout.
                oKml.colTable.Add(TableFromXDB, "junction");

                // Demand table
                TableFromXDB = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_DEMAND);
                if (TableFromXDB is null)
                {
                    CMsgSrv.SysMsg("Unable to open demand table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    Image1.Visible = true;
                    Cursor.Current = Cursors.Arrow;
                    return;
                }

                oKml.colTable.Add(TableFromXDB, "demand");
                // Open output table.
                if (bHaveOutput && oTool.FileExists(sOutPath + @"\junctout.DBF"))
                {
                    TableFromXDB = CHaXDBSrv.Instance.OpenTable(sOutPath + @"\junctout");
                    if (TableFromXDB is null)
                    {
                        CMsgSrv.SysMsg("Unable to open junctout table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    }

                    oKml.colTable.Add(TableFromXDB, "junctout");
                }

                if (fireflow && oTool.FileExists(sOutPath + @"\fireout.DBF"))
                {
                    TableFromXDB = CHaXDBSrv.Instance.OpenTable(sOutPath + @"\fireout");
                    if (TableFromXDB is null)
                    {
                        CMsgSrv.SysMsg("Unable to open fireflow table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    }

                    oKml.colTable.Add(TableFromXDB, "fireout");
                }

                // Groups are split by "|", entries by ";", and each entry reads
                // "Label:table.field" with the unit text filled in; in metric, the first group is
                // "Description:1.descript" and the second starts "Elevation (m):1.elevation".
                oKml.sFeatureDescription = $"Description:1.descript|Elevation ({sElevUnit}):1.elevation;Baseline Demand ({sFlowUnit}):2.Demand1|Time (hr):3.Time;Demand ({sFlowUnit}):3.Demand;Head ({sLengthUnit}):3.Head;Pressure ({sPres}):3.Pressure;Elevation ({sElevUnit}):3.RUN_ELEV;Water Age (hrs):3.Quality|Static Demand ({sFlowUnit}):4.Base_Flow;Static Pressure ({sPres}):4.Base_Press;Fire Flow Demand ({sFlowUnit}):4.Fire_Flow;Total Demand ({sFlowUnit}):4.Total_Flow;Residual Pressure ({sPres}):4.Resid_Pres;Available Flow ({sFlowUnit}):4.Avail_Flow;Available Flow Pressure ({sPres}):4.Avail_Pres";

                // A false result stops the export here, so later layers and the footer are not
                // written.
                if (!await oKml.ExporttoKML("Junction"))
                {
                    Cursor.Current = Cursors.Arrow;
                    return;
                }

                // Reset is called after each layer before the next element type's tables are
                // added.
                oKml.Reset();

                // TANKS
                TableFromXDB = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_TANK);
                if (TableFromXDB is null)
                {
                    CMsgSrv.SysMsg("Unable to open tank table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    Image1.Visible = true;
                    Cursor.Current = Cursors.Arrow;
                    return;
                }

                oKml.colTable.Add(TableFromXDB, "tank");
                TableFromXDB = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_TANKHYD);
                if (TableFromXDB is null)
                {
                    CMsgSrv.SysMsg("Unable to open tankhyd table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    Image1.Visible = true;
                    Cursor.Current = Cursors.Arrow;
                    return;
                }

                oKml.colTable.Add(TableFromXDB, "tankhyd");
                if (bHaveOutput && oTool.FileExists(sOutPath + @"\TANKOUT.DBF"))
                {
                    TableFromXDB = CHaXDBSrv.Instance.OpenTable(sOutPath + @"\TANKOUT");
                    if (TableFromXDB is null)
                    {
                        CMsgSrv.SysMsg("Unable to open tankout table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    }

                    oKml.colTable.Add(TableFromXDB, "tankout");
                }

                // Elevation and diameter come from tankhyd (2) and the time series from tankout
                // (3).
                oKml.sFeatureDescription = $"Description:1.descript|Elevation ({sElevUnit}):2.elevation;Diameter ({sDiameterUnit}):2.Diameter|Time (hr):3.Time;Flow ({sFlowUnit}):3.Flow;Head ({sLengthUnit}):3.Head;Level:3.Level;Water Age (hrs):3.Quality";

                if (!await oKml.ExporttoKML("Tank"))
                {
                    Cursor.Current = Cursors.Arrow;
                    Image1.Visible = true;
                    return;
                }

                oKml.Reset();

                // RESERVOIRS
                TableFromXDB = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_RES);
                if (TableFromXDB is null)
                {
                    CMsgSrv.SysMsg("Unable to open res table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    Image1.Visible = true;
                    Cursor.Current = Cursors.Arrow;
                    return;
                }

                oKml.colTable.Add(TableFromXDB, "res");
                TableFromXDB = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_RESHYD);
                if (TableFromXDB is null)
                {
                    CMsgSrv.SysMsg("Unable to open reshyd table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    Image1.Visible = true;
                    Cursor.Current = Cursors.Arrow;
                    return;
                }

                oKml.colTable.Add(TableFromXDB, "reshyd");
                if (bHaveOutput && oTool.FileExists(sOutPath + @"\RESOUT.DBF"))
                {
                    TableFromXDB = CHaXDBSrv.Instance.OpenTable(sOutPath + @"\RESOUT");
                    if (TableFromXDB is null)
                    {
                        CMsgSrv.SysMsg("Unable to open resout table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    }

                    oKml.colTable.Add(TableFromXDB, "resout");
                }

                oKml.sFeatureDescription = $"Description:1.descript|Head:2.Head|Time (hr):3.Time;Flow ({sFlowUnit}):3.Flow;Head ({sLengthUnit}):3.Head;Water Age (hrs):3.Quality";
                if (!await oKml.ExporttoKML("Reservoir"))
                {
                    Cursor.Current = Cursors.Arrow;
                    Image1.Visible = true;
                    return;
                }

                oKml.Reset();

                // PUMPS
                TableFromXDB = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_PUMP);
                if (TableFromXDB is null)
                {
                    CMsgSrv.SysMsg("Unable to open pump table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    Image1.Visible = true;
                    Cursor.Current = Cursors.Arrow;
                    return;
                }

                oKml.colTable.Add(TableFromXDB, "pump");
                TableFromXDB = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_PUMPHYD);
                if (TableFromXDB is null)
                {
                    CMsgSrv.SysMsg("Unable to open pumphyd table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    Image1.Visible = true;
                    Cursor.Current = Cursors.Arrow;
                    return;
                }

                oKml.colTable.Add(TableFromXDB, "pumphyd");
                if (bHaveOutput && oTool.FileExists(sOutPath + @"\PUMPOUT.DBF"))
                {
                    TableFromXDB = CHaXDBSrv.Instance.OpenTable(sOutPath + @"\PUMPOUT");
                    if (TableFromXDB is null)
                    {
                        CMsgSrv.SysMsg("Unable to open pumpout table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    }

                    oKml.colTable.Add(TableFromXDB, "pumpout");
                }

                oKml.sFeatureDescription = $"Description:1.descript|Elevation ({sElevUnit}):2.Elevation;Diameter ({sDiameterUnit}):2.Diameter|Time (hr):3.Time;Flow ({sFlowUnit}):3.Flow;Head Gain ({sLengthUnit}):3.HEAD_GAIN;Water Age (hrs):3.Quality";

                if (!await oKml.ExporttoKML("Pump"))
                {
                    Cursor.Current = Cursors.Arrow;
                    Image1.Visible = true;
                    return;
                }

                oKml.Reset();

                // VALVES
                TableFromXDB = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_VALVE);
                if (TableFromXDB is null)
                {
                    CMsgSrv.SysMsg("Unable to open valve table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    Image1.Visible = true;
                    Cursor.Current = Cursors.Arrow;
                    return;
                }

                oKml.colTable.Add(TableFromXDB, "valve");
                TableFromXDB = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_VALVEHYD);
                if (TableFromXDB is null)
                {
                    CMsgSrv.SysMsg("Unable to open valvehyd table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    Image1.Visible = true;
                    Cursor.Current = Cursors.Arrow;
                    return;
                }

                oKml.colTable.Add(TableFromXDB, "valvehyd");
                if (bHaveOutput && oTool.FileExists(sOutPath + @"\VALVEOUT.DBF"))
                {
                    TableFromXDB = CHaXDBSrv.Instance.OpenTable(sOutPath + @"\VALVEOUT");
                    if (TableFromXDB is null)
                    {
                        CMsgSrv.SysMsg("Unable to open valveout table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    }

                    oKml.colTable.Add(TableFromXDB, "valveout");
                }

                oKml.sFeatureDescription = $"Description:1.descript|Elevation ({sElevUnit}):2.Elevation;Diameter ({sDiameterUnit}):2.Diameter|Time (hr):3.Time;Flow ({sFlowUnit}):3.Flow;Velocity:3.Velocity ({sLengthUnit}/s);HeadLoss ({sLengthUnit}):3.HeadLoss;Water Age (hrs):3.Quality";
                if (!await oKml.ExporttoKML("Valve"))
                {
                    Cursor.Current = Cursors.Arrow;
                    Image1.Visible = true;
                    return;
                }

                oKml.Reset();

                // PIPES
                TableFromXDB = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_PIPE);
                if (TableFromXDB is null)
                {
                    CMsgSrv.SysMsg("Unable to open pipe table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    Image1.Visible = true;
                    Cursor.Current = Cursors.Arrow;
                    return;
                }

                oKml.colTable.Add(TableFromXDB, "pipe");
                TableFromXDB = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_PIPEHYD);
                if (TableFromXDB is null)
                {
                    CMsgSrv.SysMsg("Unable to open pipehyd table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    Image1.Visible = true;
                    Cursor.Current = Cursors.Arrow;
                    return;
                }

                oKml.colTable.Add(TableFromXDB, "pipehyd");
                if (bHaveOutput && oTool.FileExists(sOutPath + @"\PIPEOUT.DBF"))
                {
                    TableFromXDB = CHaXDBSrv.Instance.OpenTable(sOutPath + @"\PIPEOUT");
                    if (TableFromXDB is null)
                    {
                        CMsgSrv.SysMsg("Unable to open pipeout table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    }

                    oKml.colTable.Add(TableFromXDB, "pipeout");
                }

                // The HL/1000 label pairs the length unit with itself, giving "HL/1000 (m/km)" in
                // metric and "HL/1000 (ft/kft)" in imperial.
                oKml.sFeatureDescription = $"Description:1.descript|Year Installed:1.YR_INST;Material:1.Material;Length ({sLengthUnit}):2.Length;Diameter ({sDiameterUnit}):2.Diameter;Roughness:2.Roughness|Time (hr):3.Time;Flow ({sFlowUnit}):3.Flow;Velocity ({sLengthUnit}/s):3.Velocity;Headloss ({sLengthUnit}):3.Headloss;HL/1000 ({sLengthUnit}/k{sLengthUnit}):3.HL1000;Water Age (hrs):3.Quality";

                if (!await oKml.ExporttoKML("Pipe"))
                {
                    Cursor.Current = Cursors.Arrow;
                    Image1.Visible = true;
                    return;
                }

                oKml.Reset();

                // CONTOURS
                oKml.boolLabelFeatures = true;
                oKml.bColorDomain = false;
                oKml.bStdOutput = false;
                oKml.bFireFlow = false;
                oKml.bUseDomain = false;
                // Rev 5.4.513 Export the contour layer, use Arcobject Symbology.
                oKml.bUseLayerSymbology = true;
                // Rev 5.5. Separate the system kml layer and contour/annotation layer.
                if (cboContour.Text != "")
                {
                    oKml.bSystemLayer = false;
                    // Contour features take their name from the "level" attribute and their label
                    // from "LABEL".
                    oKml.sFeatureNameAttribute = "level";
                    oKml.sLabelAttribute = "LABEL";
                    if (!await oKml.ExporttoKML(cboContour.Text))
                    {
                        Cursor.Current = Cursors.Arrow;
                        CMsgSrv.SysMsg("Unable to export contour layer.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                    }
                }

                // Reset is called before the annotation layers whether or not a contour layer was
                // exported.
                oKml.Reset();

                // Annotation
                int iIndex;
                iIndex = 0;
                // Visits indices 0 to 5 inclusive, one per annotation combo, and exports each
                // non-empty selection as a label-only layer named by ID and labelled by TEXT;
                // failures warn and the loop continues.
                while (iIndex <= 5)
                {
                    var cmb = GetAnnotationComboByIndex(iIndex);
                    if (!string.IsNullOrEmpty(cmb.Text))
                    {
                        oKml.bSystemLayer = false;
                        // Rev 5.5 Annotation is label only.
                        oKml.bLabelOnly = true;
                        oKml.sFeatureNameAttribute = "ID";
                        oKml.sLabelAttribute = "TEXT";
                        // Rev 5.5.5 Use the annotation symbology setting.
                        oKml.bUseLayerSymbology = false;
                        if (!await oKml.ExporttoKML(cmb.Text))
                        {
                            Cursor.Current = Cursors.Arrow;
                            CMsgSrv.SysMsg("Unable to export annotation layer" + cmb.Text + ".", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                        }
                    }
                    iIndex += 1;
                }
                // The footer is written only after every layer, so any of the earlier returns
                // leaves the file without it.
                oKml.CreateKmlFooter();
                oKml.Reset();
                Cursor.Current = Cursors.Arrow;
                Image1.Visible = true;

                // Rev 5.7.2 ask whether to open the kml file automatically.
                // After the export, use shell to open it.
                if (Interaction.MsgBox("Do you want to open the exported kml file?", MsgBoxStyle.YesNo, "NetVIEW") == MsgBoxResult.Yes)
                {
                    const int SW_SHOW = 1;
                    // The form's window handle is passed as the owner for any message the shell
                    // shows.
                    ShellExecute(Handle.ToInt32(), "open", Conversions.ToString(txtExportPath.Text), null,
                        null, SW_SHOW);
                }
            }
            catch (Exception ex)
            {
                // Shows the full exception text, then restores the image and cursor that the
                // normal path would have restored.
                MessageBox.Show(ex.ToString());
                Image1.Visible = true;
                Cursor.Current = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Proposes "Network1.kml" under the project's original location, centres the form, then
        /// fills the contour and annotation combos; it returns early if either table fails to open.
        /// </summary>
        public void frmGoogleEarth_Load(System.Object eventSender, System.EventArgs eventArgs)
        {
            XDBTable pTable = null;
            // This form is to export the overall system to a Google Earth KML file

            txtExportPath.Text = CHaPrjSrv.GetPrjOriLocation() + @"\Network1.kml";
            Cursor.Current = Cursors.Arrow;
            
            // Rev 5.5.5 center the form horizontally and vertically.
            SetBounds((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2, 0, 0, BoundsSpecified.Location);
            // Rev 5.7.32. Code segment to populate the combo for contour layers.
            pTable = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_CONTOUR);
            // Returning here also leaves the six annotation combos without items, since their
            // filling comes later.
            if (pTable is null)
            {
                CMsgSrv.SysMsg("Unable to open contour table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                return;
            }
            // The leading empty item is how the user picks no contour layer.
            cboContour.Items.Add("");
            int fid_id;
            // RecTop(1) and RecSkip(1) walk the records until one returns false, adding each ID
            // whose fetch succeeds, trimmed.
            fid_id = pTable.FindField("ID");
            HnField hnField = new HnField();
            bool bokay = pTable.RecTop(1);
            while (bokay)
            {
                if (pTable.FetchField(fid_id, hnField, false))
                {
                    cboContour.Items.Add(Conversions.ToString(hnField.Value).Trim());
                }

                bokay = pTable.RecSkip(1);
            }
            // Reset is called once the scan ends, as GetFlowUnit does with its table.
            pTable.Reset();

            // Rev 5.5.3 Code segment to populate the combo for annotation layers.
            // junction,tank,reservoir,pump,valve,pipe
            pTable = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_ANNO);
            if (pTable is null)
            {
                CMsgSrv.SysMsg("Unable to open Annotation table.", MsgType.Warning, MsgPlace.NetViewXm, MsgBoxStyle.ApplicationModal);
                return;
            }

            int icount;
            icount = 0;
            // Gives each of the six combos a leading empty item meaning no annotation for that
            // element type.
            while (icount <= 5)
            {
                GetAnnotationComboByIndex(icount).Items.Add("");
                icount += 1;
            }
            fid_id = pTable.FindField("ID");
            int adjusted_fid;
            HnField hnField2 = new HnField();
            // ELM_TYPE chooses the combo and ID supplies the text; records whose ELM_TYPE is
            // outside 0 to 5 are skipped. For example, ELM_TYPE 3 puts the record's ID into the
            // pump combo.
            adjusted_fid = pTable.FindField("ELM_TYPE");
            bokay = pTable.RecTop(1);
            while (bokay)
            {
                // The same HnField receives ELM_TYPE first and then ID, so the combo has to be
                // chosen before the second fetch overwrites the value.
                pTable.FetchField(adjusted_fid, hnField2, false);
                if (hnField2.ToInt32 >= 0 && hnField2.ToInt32 <= 5)
                {

                    icount = hnField2.ToInt32;
                    var cmb = GetAnnotationComboByIndex(icount);
                    if (pTable.FetchField(fid_id, hnField2, false))
                    {
                        cmb.Items.Add(Conversions.ToString(hnField2.Value).Trim());
                    }
                }
                bokay = pTable.RecSkip(1);
            }

            pTable.Reset();
        }

        /// <summary>
        /// KeyPreview is set on the form, so F1 reaches this handler even while a child control has
        /// focus.
        /// </summary>
        public void frmGoogleEarth_KeyUp(object eventSender, KeyEventArgs eventArgs)
        {
            int KeyCode = (int)eventArgs.KeyCode;
            if (KeyCode == (int)Keys.F1)
            {
                HxDll.Hx_RunHelp(Handle, 15, 6150);
            }
        }

        /// <summary>
        /// Opens the project options table, seeks the record keyed by the current scenario name,
        /// and returns its FLOW_UNIT as an int. The result is 0 when the table is missing, the seek
        /// fails or the field index is not above 0.
        /// </summary>
        public int GetFlowUnit()
        {
            int Flow_Unit = 0;
            XDBTable table;
            bool bStatus;
            string strID;
            HnRecord record = new HnRecord();
            int Field_Index = 0;
            {
                table = CHaXDBSrv.Instance.OpenTableEx(XDB_TABLE.XDB_PROJOPTION);
                bStatus = table is not null;
                if (bStatus)
                {
                    strID = HxDll.GetSysStr(STRID.STRID_Scenario);
                    // An empty scenario name falls back to the "BASE" record.
                    if (strID == "")
                    {
                        strID = "BASE";
                    }

                    bStatus = table.SeekRecord(strID, record, XDBRecAccept.XDB_CHK_ALWAYS);
                }

                if (bStatus)
                {
                    Field_Index = record.FindField("FLOW_UNIT");
                    // A field index of 0 is treated the same as a missing field.
                    bStatus = Field_Index > 0;
                }

                if (bStatus)
                {
                    Flow_Unit = record.Item(Field_Index).ToInt32;
                }

                // The table is reset whenever it was opened, including when the seek or field
                // lookup failed.
                if (table is not null)
                {
                    table.Reset();
                }
                table = null;
            }

            return Flow_Unit;
        }

        /// <summary>
        /// Get the combo box by index.
        /// </summary>
        /// <param name="index">The index of the option.</param>
        /// <returns>The combox for combox0...5 </returns>
        /// <remarks></remarks>
        private ComboBox GetAnnotationComboByIndex(int index)
        {
            // Maps 0 to 5 onto the junction, tank, reservoir, pump, valve and pipe combos; any
            // other index falls back to the junction combo, so the result is never null.
            ComboBox result = null;
            {
                switch (index)
                {
                    case 0:
                        {
                            result = cmbAnnotationJunction;
                            break;
                        }

                    case 1:
                        {
                            result = cmbAnnotationTank;
                            break;
                        }

                    case 2:
                        {
                            result = cmbAnnotationReservoir;
                            break;
                        }

                    case 3:
                        {
                            result = cmbAnnotationPump;
                            break;
                        }

                    case 4:
                        {
                            result = cmbAnnotationValve;
                            break;
                        }

                    case 5:
                        {
                            result = cmbAnnotationPipe;
                            break;
                        }

                    default:
                        {
                            result = cmbAnnotationJunction;
                            break;
                        }
                }
                return result;
            }
        }

        [DebuggerNonUserCode()]
        public frmGoogleEarth()
        {
            // Builds the controls and wires the Click, Load and KeyUp handlers this form depends
            // on.
            InitializeComponent();
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool Disposing)
        {
            // Disposes the designer container, which owns the tooltip and image list created with
            // it.
            if (Disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(Disposing);
        }

        /// <summary>
        /// Designer-built layout: positions and texts come from the form's resources through
        /// ApplyResources. The annotation combo Tags 0 to 5 follow the same order as
        /// GetAnnotationComboByIndex, chkColorDomain starts checked, and the three button and form
        /// events are attached here.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmGoogleEarth));
            ToolTip1 = new ToolTip(components);
            frameAnno = new GroupBox();
            Picture1 = new Panel();
            cmbAnnotationJunction = new ComboBox();
            cmbAnnotationTank = new ComboBox();
            cmbAnnotationReservoir = new ComboBox();
            cmbAnnotationPump = new ComboBox();
            cmbAnnotationValve = new ComboBox();
            cmbAnnotationPipe = new ComboBox();
            Label4 = new Label();
            Label5 = new Label();
            Label6 = new Label();
            Label7 = new Label();
            Label8 = new Label();
            Label9 = new Label();
            cboContour = new ComboBox();
            ImageList1 = new ImageList(components);
            chkLabelFeature = new CheckBox();
            chkColorDomain = new CheckBox();
            chkUseHttpPath = new CheckBox();
            chkIncludeResult = new CheckBox();
            btnBrowse = new Button();
            txtExportPath = new TextBox();
            txtHeader = new TextBox();
            chkApplyDomain = new CheckBox();
            picOptions2 = new Panel();
            fraSample4 = new GroupBox();
            picOptions1 = new Panel();
            fraSample3 = new GroupBox();
            picOptions0 = new Panel();
            fraSample2 = new GroupBox();
            cmdClose = new Button();
            cmdExport = new Button();
            lblContour = new Label();
            Image1 = new PictureBox();
            Label2 = new Label();
            Label1 = new Label();
            frameAnno.SuspendLayout();
            Picture1.SuspendLayout();
            picOptions2.SuspendLayout();
            picOptions1.SuspendLayout();
            picOptions0.SuspendLayout();
            ((ISupportInitialize)Image1).BeginInit();
            SuspendLayout();
            // 
            // frameAnno
            // 
            frameAnno.BackColor = SystemColors.Control;
            frameAnno.Controls.Add(Picture1);
            frameAnno.FlatStyle = FlatStyle.System;
            resources.ApplyResources(frameAnno, "frameAnno");
            frameAnno.ForeColor = SystemColors.ControlText;
            frameAnno.Name = "frameAnno";
            frameAnno.TabStop = false;
            // 
            // Picture1
            // 
            Picture1.BackColor = SystemColors.Control;
            Picture1.Controls.Add(cmbAnnotationJunction);
            Picture1.Controls.Add(cmbAnnotationTank);
            Picture1.Controls.Add(cmbAnnotationReservoir);
            Picture1.Controls.Add(cmbAnnotationPump);
            Picture1.Controls.Add(cmbAnnotationValve);
            Picture1.Controls.Add(cmbAnnotationPipe);
            Picture1.Controls.Add(Label4);
            Picture1.Controls.Add(Label5);
            Picture1.Controls.Add(Label6);
            Picture1.Controls.Add(Label7);
            Picture1.Controls.Add(Label8);
            Picture1.Controls.Add(Label9);
            resources.ApplyResources(Picture1, "Picture1");
            Picture1.ForeColor = SystemColors.ControlText;
            Picture1.Name = "Picture1";
            Picture1.TabStop = true;
            // 
            // cmbAnnotationJunction
            // 
            cmbAnnotationJunction.BackColor = SystemColors.Window;
            cmbAnnotationJunction.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbAnnotationJunction.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(cmbAnnotationJunction, "cmbAnnotationJunction");
            cmbAnnotationJunction.Name = "cmbAnnotationJunction";
            cmbAnnotationJunction.Tag = 0;
            // 
            // cmbAnnotationTank
            // 
            cmbAnnotationTank.BackColor = SystemColors.Window;
            cmbAnnotationTank.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbAnnotationTank.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(cmbAnnotationTank, "cmbAnnotationTank");
            cmbAnnotationTank.Name = "cmbAnnotationTank";
            cmbAnnotationTank.Tag = 1;
            // 
            // cmbAnnotationReservoir
            // 
            cmbAnnotationReservoir.BackColor = SystemColors.Window;
            cmbAnnotationReservoir.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbAnnotationReservoir.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(cmbAnnotationReservoir, "cmbAnnotationReservoir");
            cmbAnnotationReservoir.Name = "cmbAnnotationReservoir";
            cmbAnnotationReservoir.Tag = 2;
            // 
            // cmbAnnotationPump
            // 
            cmbAnnotationPump.BackColor = SystemColors.Window;
            cmbAnnotationPump.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbAnnotationPump.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(cmbAnnotationPump, "cmbAnnotationPump");
            cmbAnnotationPump.Name = "cmbAnnotationPump";
            cmbAnnotationPump.Tag = 3;
            // 
            // cmbAnnotationValve
            // 
            cmbAnnotationValve.BackColor = SystemColors.Window;
            cmbAnnotationValve.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbAnnotationValve.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(cmbAnnotationValve, "cmbAnnotationValve");
            cmbAnnotationValve.Name = "cmbAnnotationValve";
            cmbAnnotationValve.Tag = 4;
            // 
            // cmbAnnotationPipe
            // 
            cmbAnnotationPipe.BackColor = SystemColors.Window;
            cmbAnnotationPipe.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbAnnotationPipe.ForeColor = SystemColors.WindowText;
            resources.ApplyResources(cmbAnnotationPipe, "cmbAnnotationPipe");
            cmbAnnotationPipe.Name = "cmbAnnotationPipe";
            cmbAnnotationPipe.Tag = 5;
            // 
            // Label4
            // 
            Label4.BackColor = SystemColors.Control;
            resources.ApplyResources(Label4, "Label4");
            Label4.ForeColor = SystemColors.ControlText;
            Label4.Name = "Label4";
            // 
            // Label5
            // 
            Label5.BackColor = SystemColors.Control;
            resources.ApplyResources(Label5, "Label5");
            Label5.ForeColor = SystemColors.ControlText;
            Label5.Name = "Label5";
            // 
            // Label6
            // 
            Label6.BackColor = SystemColors.Control;
            resources.ApplyResources(Label6, "Label6");
            Label6.ForeColor = SystemColors.ControlText;
            Label6.Name = "Label6";
            // 
            // Label7
            // 
            Label7.BackColor = SystemColors.Control;
            resources.ApplyResources(Label7, "Label7");
            Label7.ForeColor = SystemColors.ControlText;
            Label7.Name = "Label7";
            // 
            // Label8
            // 
            Label8.BackColor = SystemColors.Control;
            resources.ApplyResources(Label8, "Label8");
            Label8.ForeColor = SystemColors.ControlText;
            Label8.Name = "Label8";
            // 
            // Label9
            // 
            Label9.BackColor = SystemColors.Control;
            resources.ApplyResources(Label9, "Label9");
            Label9.ForeColor = SystemColors.ControlText;
            Label9.Name = "Label9";
            // 
            // cboContour
            // 
            cboContour.BackColor = SystemColors.Window;
            cboContour.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(cboContour, "cboContour");
            cboContour.ForeColor = SystemColors.WindowText;
            cboContour.Name = "cboContour";
            // 
            // ImageList1
            // 
            ImageList1.ColorDepth = ColorDepth.Depth8Bit;
            ImageList1.ImageStream = (ImageListStreamer)resources.GetObject("ImageList1.ImageStream");
            ImageList1.TransparentColor = Color.White;
            ImageList1.Images.SetKeyName(0, "netview1.jpg");
            // 
            // chkLabelFeature
            // 
            chkLabelFeature.BackColor = SystemColors.Control;
            resources.ApplyResources(chkLabelFeature, "chkLabelFeature");
            chkLabelFeature.ForeColor = SystemColors.ControlText;
            chkLabelFeature.Name = "chkLabelFeature";
            chkLabelFeature.UseVisualStyleBackColor = false;
            // 
            // chkColorDomain
            // 
            chkColorDomain.BackColor = SystemColors.Control;
            chkColorDomain.Checked = true;
            chkColorDomain.CheckState = CheckState.Checked;
            resources.ApplyResources(chkColorDomain, "chkColorDomain");
            chkColorDomain.ForeColor = SystemColors.ControlText;
            chkColorDomain.Name = "chkColorDomain";
            chkColorDomain.UseVisualStyleBackColor = false;
            // 
            // chkUseHttpPath
            // 
            chkUseHttpPath.BackColor = SystemColors.Control;
            resources.ApplyResources(chkUseHttpPath, "chkUseHttpPath");
            chkUseHttpPath.ForeColor = SystemColors.ControlText;
            chkUseHttpPath.Name = "chkUseHttpPath";
            chkUseHttpPath.UseVisualStyleBackColor = false;
            // 
            // chkIncludeResult
            // 
            chkIncludeResult.BackColor = SystemColors.Control;
            resources.ApplyResources(chkIncludeResult, "chkIncludeResult");
            chkIncludeResult.ForeColor = SystemColors.ControlText;
            chkIncludeResult.Name = "chkIncludeResult";
            chkIncludeResult.UseVisualStyleBackColor = false;
            // 
            // btnBrowse
            // 
            btnBrowse.BackColor = SystemColors.Control;
            resources.ApplyResources(btnBrowse, "btnBrowse");
            btnBrowse.ForeColor = SystemColors.ControlText;
            btnBrowse.Name = "btnBrowse";
            btnBrowse.UseVisualStyleBackColor = false;
            btnBrowse.Click += new EventHandler(btnBrowse_Click);
            // 
            // txtExportPath
            // 
            txtExportPath.AcceptsReturn = true;
            txtExportPath.BackColor = SystemColors.Window;
            txtExportPath.Cursor = Cursors.IBeam;
            resources.ApplyResources(txtExportPath, "txtExportPath");
            txtExportPath.ForeColor = SystemColors.WindowText;
            txtExportPath.Name = "txtExportPath";
            // 
            // txtHeader
            // 
            txtHeader.AcceptsReturn = true;
            txtHeader.BackColor = SystemColors.Window;
            txtHeader.Cursor = Cursors.IBeam;
            resources.ApplyResources(txtHeader, "txtHeader");
            txtHeader.ForeColor = SystemColors.WindowText;
            txtHeader.Name = "txtHeader";
            // 
            // chkApplyDomain
            // 
            chkApplyDomain.BackColor = SystemColors.Control;
            resources.ApplyResources(chkApplyDomain, "chkApplyDomain");
            chkApplyDomain.ForeColor = SystemColors.ControlText;
            chkApplyDomain.Name = "chkApplyDomain";
            chkApplyDomain.UseVisualStyleBackColor = false;
            // 
            // picOptions2
            // 
            picOptions2.BackColor = SystemColors.Control;
            picOptions2.Controls.Add(fraSample4);
            picOptions2.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(picOptions2, "picOptions2");
            picOptions2.Name = "picOptions2";
            picOptions2.Tag = 2;
            // 
            // fraSample4
            // 
            fraSample4.BackColor = SystemColors.Control;
            resources.ApplyResources(fraSample4, "fraSample4");
            fraSample4.ForeColor = SystemColors.ControlText;
            fraSample4.Name = "fraSample4";
            fraSample4.TabStop = false;
            // 
            // picOptions1
            // 
            picOptions1.BackColor = SystemColors.Control;
            picOptions1.Controls.Add(fraSample3);
            picOptions1.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(picOptions1, "picOptions1");
            picOptions1.Name = "picOptions1";
            picOptions1.Tag = 1;
            // 
            // fraSample3
            // 
            fraSample3.BackColor = SystemColors.Control;
            resources.ApplyResources(fraSample3, "fraSample3");
            fraSample3.ForeColor = SystemColors.ControlText;
            fraSample3.Name = "fraSample3";
            fraSample3.TabStop = false;
            // 
            // picOptions0
            // 
            picOptions0.BackColor = SystemColors.Control;
            picOptions0.Controls.Add(fraSample2);
            picOptions0.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(picOptions0, "picOptions0");
            picOptions0.Name = "picOptions0";
            picOptions0.Tag = 0;
            // 
            // fraSample2
            // 
            fraSample2.BackColor = SystemColors.Control;
            resources.ApplyResources(fraSample2, "fraSample2");
            fraSample2.ForeColor = SystemColors.ControlText;
            fraSample2.Name = "fraSample2";
            fraSample2.TabStop = false;
            // 
            // cmdClose
            // 
            cmdClose.BackColor = SystemColors.Control;
            cmdClose.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(cmdClose, "cmdClose");
            cmdClose.ForeColor = SystemColors.ControlText;
            cmdClose.Name = "cmdClose";
            cmdClose.UseVisualStyleBackColor = false;
            cmdClose.Click += new EventHandler(cmdClose_Click);
            // 
            // cmdExport
            // 
            cmdExport.BackColor = SystemColors.Control;
            resources.ApplyResources(cmdExport, "cmdExport");
            cmdExport.ForeColor = SystemColors.ControlText;
            cmdExport.Name = "cmdExport";
            cmdExport.UseVisualStyleBackColor = false;
            cmdExport.Click += new EventHandler(cmdExport_Click);
            // 
            // lblContour
            // 
            lblContour.BackColor = SystemColors.Control;
            resources.ApplyResources(lblContour, "lblContour");
            lblContour.ForeColor = SystemColors.ControlText;
            lblContour.Name = "lblContour";
            // 
            // Image1
            // 
            resources.ApplyResources(Image1, "Image1");
            Image1.Name = "Image1";
            Image1.TabStop = false;
            // 
            // Label2
            // 
            Label2.BackColor = SystemColors.Control;
            resources.ApplyResources(Label2, "Label2");
            Label2.ForeColor = SystemColors.ControlText;
            Label2.Name = "Label2";
            // 
            // Label1
            // 
            Label1.BackColor = SystemColors.Control;
            resources.ApplyResources(Label1, "Label1");
            Label1.ForeColor = SystemColors.ControlText;
            Label1.Name = "Label1";
            // 
            // frmGoogleEarth
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            CancelButton = cmdClose;
            Controls.Add(frameAnno);
            Controls.Add(cboContour);
            Controls.Add(chkLabelFeature);
            Controls.Add(chkColorDomain);
            Controls.Add(chkUseHttpPath);
            Controls.Add(chkIncludeResult);
            Controls.Add(btnBrowse);
            Controls.Add(txtExportPath);
            Controls.Add(txtHeader);
            Controls.Add(chkApplyDomain);
            Controls.Add(picOptions2);
            Controls.Add(picOptions1);
            Controls.Add(picOptions0);
            Controls.Add(cmdClose);
            Controls.Add(cmdExport);
            Controls.Add(lblContour);
            Controls.Add(Image1);
            Controls.Add(Label2);
            Controls.Add(Label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmGoogleEarth";
            ShowInTaskbar = false;
            Load += new EventHandler(frmGoogleEarth_Load);
            KeyUp += new KeyEventHandler(frmGoogleEarth_KeyUp);
            frameAnno.ResumeLayout(false);
            Picture1.ResumeLayout(false);
            picOptions2.ResumeLayout(false);
            picOptions1.ResumeLayout(false);
            picOptions0.ResumeLayout(false);
            ((ISupportInitialize)Image1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
