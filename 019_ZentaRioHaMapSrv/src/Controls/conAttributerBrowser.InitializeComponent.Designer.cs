using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Chart;
using ZentaRio.HaMapSrv.Properties;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

#nullable disable
namespace ZentaRio.HaMapSrv.Controls;

public partial class conAttributerBrowser : UserControl
{
  [DebuggerStepThrough]
  private void InitializeComponent()
  {
    this.components = (IContainer) new Container();
    ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (conAttributerBrowser));
    this.cmbHistory = new ComboBox();
    this.imgLst = new ImageList(this.components);
    this.tbrView = new ToolStrip();
    this.Select = new ToolStripButton();
    this.SelectCommand = new ToolStripDropDownButton();
    this.SelectElements = new ToolStripMenuItem();
    this.SelectDomain = new ToolStripMenuItem();
    this._tbrView_Button1_ButtonMenu3 = new ToolStripSeparator();
    this.SelectJunction = new ToolStripMenuItem();
    this.SelectTank = new ToolStripMenuItem();
    this.SelectReservoir = new ToolStripMenuItem();
    this.SelectPump = new ToolStripMenuItem();
    this.SelectValve = new ToolStripMenuItem();
    this.SelectPipe = new ToolStripMenuItem();
    this.SelectAll = new ToolStripMenuItem();
    this.SelectCommand_SWMM = new ToolStripDropDownButton();
    this.SelectElements_SM = new ToolStripMenuItem();
    this.SelectDomain_SM = new ToolStripMenuItem();
    this.toolStripSeparator26 = new ToolStripSeparator();
    this.SelectJct = new ToolStripMenuItem();
    this.SelectDivider = new ToolStripMenuItem();
    this.SelectOutfall = new ToolStripMenuItem();
    this.SelectStorage = new ToolStripMenuItem();
    this.toolStripSeparator27 = new ToolStripSeparator();
    this.SelectConduit = new ToolStripMenuItem();
    this.SelectPmp = new ToolStripMenuItem();
    this.SelectOrifice = new ToolStripMenuItem();
    this.SelectWeir = new ToolStripMenuItem();
    this.SelectOutlet = new ToolStripMenuItem();
    this.toolStripSeparator28 = new ToolStripSeparator();
    this.SelectSubcatch = new ToolStripMenuItem();
    this.toolStripSeparator29 = new ToolStripSeparator();
    this.SelectAll_SM = new ToolStripMenuItem();
    this.Find = new ToolStripButton();
    this.ZoomActive = new ToolStripButton();
    this._tbrView_Button4 = new ToolStripSeparator();
    this.OpenDefault = new ToolStripButton();
    this.SaveAsDefault = new ToolStripButton();
    this.Save = new ToolStripButton();
    this.Reset = new ToolStripButton();
    this.Delete = new ToolStripButton();
    this._tbrView_Button10 = new ToolStripSeparator();
    this.Report = new ToolStripButton();
    this.Graph = new ToolStripButton();
    this._tbrView_Button13 = new ToolStripSeparator();
    this.HotLink = new ToolStripButton();
    this.StoredGraph = new ToolStripButton();
    this.imgListSurge = new ImageList(this.components);
    this.tbarSurge = new ToolStrip();
    this._tbarSurge_Button1 = new ToolStripDropDownButton();
    this.IDJunction = new ToolStripMenuItem();
    this.IDOptPump = new ToolStripMenuItem();
    this.IDOptAV = new ToolStripMenuItem();
    this._tbarSurge_Button1_ButtonMenu4 = new ToolStripSeparator();
    this.IDSurgePipe = new ToolStripMenuItem();
    this.IDSurgePump = new ToolStripMenuItem();
    this.IDSurgeAV = new ToolStripMenuItem();
    this._tbarSurge_Button1_ButtonMenu8 = new ToolStripSeparator();
    this.IDSurgeDevice = new ToolStripMenuItem();
    this._tbarSurge_Button1_ButtonMenu10 = new ToolStripSeparator();
    this.IDSurgeElement = new ToolStripMenuItem();
    this.IDChangeData = new ToolStripMenuItem();
    this.IDAllSurgeElm = new ToolStripMenuItem();
    this._tbarSurge_Button1_ButtonMenu14 = new ToolStripSeparator();
    this.IDClearDomain = new ToolStripMenuItem();
    this._tbarSurge_Button2 = new ToolStripDropDownButton();
    this.CalWaveSpeed = new ToolStripMenuItem();
    this.CalResistance = new ToolStripMenuItem();
    this._tbarSurge_Button2_ButtonMenu3 = new ToolStripSeparator();
    this.CalPumpInertia = new ToolStripMenuItem();
    this.CalPumpFileSel = new ToolStripMenuItem();
    this.CalEditUserPumpFile = new ToolStripMenuItem();
    this.CalPumpChar = new ToolStripMenuItem();
    this._tbarSurge_Button2_ButtonMenu8 = new ToolStripSeparator();
    this.CalValveStroking = new ToolStripMenuItem();
    this.CalValveModulating = new ToolStripMenuItem();
    this._tbarSurge_Button2_ButtonMenu11 = new ToolStripSeparator();
    this.CalAirSlamPressure = new ToolStripMenuItem();
    this.CalBladderPrecharge = new ToolStripMenuItem();
    this._tbarSurge_Button2_ButtonMenu14 = new ToolStripSeparator();
    this.AVCurveGenerator = new ToolStripMenuItem();
    this._tbarSurge_Button3 = new ToolStripSeparator();
    this.DemandChange = new ToolStripButton();
    this.PumpOptChange = new ToolStripButton();
    this.AVOptChange = new ToolStripButton();
    this._tbarSurge_Button7 = new ToolStripSeparator();
    this.PipeWaveSpeed = new ToolStripButton();
    this.PumpSurgeData = new ToolStripButton();
    this.AVSurgeData = new ToolStripButton();
    this._tbarSurge_Button11 = new ToolStripSeparator();
    this.SurgeProtectDevice = new ToolStripButton();
    this.tbrEdit = new ToolStrip();
    this.JunctionTools = new ToolStripDropDownButton();
    this.EditAllTables_Junction = new ToolStripMenuItem();
    this.EditDomainTables_Junction = new ToolStripMenuItem();
    this.EditSelectionTables_Selection = new ToolStripMenuItem();
    this._tbrEdit_Button1_ButtonMenu4 = new ToolStripSeparator();
    this.JntInitCon = new ToolStripMenuItem();
    this.JntQualitySource = new ToolStripMenuItem();
    this._tbrEdit_Button1_ButtonMenu7 = new ToolStripSeparator();
    this.JntEmitter = new ToolStripMenuItem();
    this.JntFireflow = new ToolStripMenuItem();
    this.JntPDD = new ToolStripMenuItem();
    this.JntLeakage = new ToolStripMenuItem();
    this._tbrEdit_Button1_ButtonMenu10 = new ToolStripSeparator();
    this.JntSCADAPress = new ToolStripMenuItem();
    this._tbrEdit_Button1_ButtonMenu12 = new ToolStripSeparator();
    this.EditFields_Junction = new ToolStripMenuItem();
    this.ChangeID_Junction = new ToolStripMenuItem();
    this.IDCounter_Junction = new ToolStripMenuItem();
    this.Recall_Junction = new ToolStripMenuItem();
    this._tbrEdit_Button1_ButtonMenu17 = new ToolStripSeparator();
    this.Clean_Junction = new ToolStripMenuItem();
    this.Pack_Junction = new ToolStripMenuItem();
    this.Reindex_Junction = new ToolStripMenuItem();
    this._tbrEdit_Button1_ButtonMenu21 = new ToolStripSeparator();
    this.MarkConnect_Junction = new ToolStripMenuItem();
    this.RefreshMap_Junction = new ToolStripMenuItem();
    this.TankTools = new ToolStripDropDownButton();
    this.EditAllTables_Tank = new ToolStripMenuItem();
    this.EditDomainTables_Domain = new ToolStripMenuItem();
    this.EditSelectionTables_Tank = new ToolStripMenuItem();
    this._tbrEdit_Button2_ButtonMenu4 = new ToolStripSeparator();
    this.TankInitCon = new ToolStripMenuItem();
    this.TankQualitySource = new ToolStripMenuItem();
    this._tbrEdit_Button2_ButtonMenu7 = new ToolStripSeparator();
    this.TankMixing = new ToolStripMenuItem();
    this.TankReaction = new ToolStripMenuItem();
    this._tbrEdit_Button2_ButtonMenu10 = new ToolStripSeparator();
    this.TankSCADA = new ToolStripMenuItem();
    this._tbrEdit_Button2_ButtonMenu12 = new ToolStripSeparator();
    this.EditFields_Tank = new ToolStripMenuItem();
    this.ChangeID_Tank = new ToolStripMenuItem();
    this.IDCounter_Tank = new ToolStripMenuItem();
    this.Recall_Tank = new ToolStripMenuItem();
    this._tbrEdit_Button2_ButtonMenu17 = new ToolStripSeparator();
    this.Clean_Tank = new ToolStripMenuItem();
    this.Pack_Tank = new ToolStripMenuItem();
    this.Reindex_Tank = new ToolStripMenuItem();
    this._tbrEdit_Button2_ButtonMenu21 = new ToolStripSeparator();
    this.MarkConnect_Tank = new ToolStripMenuItem();
    this.RefreshMap_Tank = new ToolStripMenuItem();
    this.ResTools = new ToolStripDropDownButton();
    this.EditAllTables_Reservoir = new ToolStripMenuItem();
    this.EditDomainTables_Reservoir = new ToolStripMenuItem();
    this.EditSelectionTables_Reservoir = new ToolStripMenuItem();
    this._tbrEdit_Button3_ButtonMenu4 = new ToolStripSeparator();
    this.ResInitCon = new ToolStripMenuItem();
    this.ResQualitySource = new ToolStripMenuItem();
    this._tbrEdit_Button3_ButtonMenu8 = new ToolStripSeparator();
    this.ResSCADA = new ToolStripMenuItem();
    this._tbrEdit_Button3_ButtonMenu10 = new ToolStripSeparator();
    this.EditFields_Reservoir = new ToolStripMenuItem();
    this.ChangeID_Reservoir = new ToolStripMenuItem();
    this.IDCounter_Reservoir = new ToolStripMenuItem();
    this.Recall_Reservoir = new ToolStripMenuItem();
    this._tbrEdit_Button3_ButtonMenu15 = new ToolStripSeparator();
    this.Clean_Reservoir = new ToolStripMenuItem();
    this.Pack_Reservoir = new ToolStripMenuItem();
    this.Reindex_Reservoir = new ToolStripMenuItem();
    this._tbrEdit_Button3_ButtonMenu19 = new ToolStripSeparator();
    this.MarkConnect_Reservoir = new ToolStripMenuItem();
    this.RefreshMap_Reservoir = new ToolStripMenuItem();
    this.PumpTools = new ToolStripDropDownButton();
    this.EditAllTables_Pump = new ToolStripMenuItem();
    this.EditDomainTables_Pump = new ToolStripMenuItem();
    this.EditSelectionTables_Pump = new ToolStripMenuItem();
    this._tbrEdit_Button4_ButtonMenu4 = new ToolStripSeparator();
    this.PumpInitStatus = new ToolStripMenuItem();
    this.PumpControl = new ToolStripMenuItem();
    this.PumpVSP = new ToolStripMenuItem();
    this._tbrEdit_Button4_ButtonMenu7 = new ToolStripSeparator();
    this.PumpPattern = new ToolStripMenuItem();
    this.PumpEfficiency = new ToolStripMenuItem();
    this._tbrEdit_Button4_ButtonMenu10 = new ToolStripSeparator();
    this.SAPattern = new ToolStripMenuItem();
    this._tbrEdit_Button4_ButtonMenu12 = new ToolStripSeparator();
    this.PumpSCADAFlow = new ToolStripMenuItem();
    this.PumpSCADAControl = new ToolStripMenuItem();
    this._tbrEdit_Button4_ButtonMenu15 = new ToolStripSeparator();
    this.EditFields_Pump = new ToolStripMenuItem();
    this.ChangeID_Pump = new ToolStripMenuItem();
    this.IDCounter_Pump = new ToolStripMenuItem();
    this.Recall_Pump = new ToolStripMenuItem();
    this._tbrEdit_Button4_ButtonMenu20 = new ToolStripSeparator();
    this.Clean_Pump = new ToolStripMenuItem();
    this.Pack_Pump = new ToolStripMenuItem();
    this.Reindex_Pump = new ToolStripMenuItem();
    this._tbrEdit_Button4_ButtonMenu24 = new ToolStripSeparator();
    this.MarkConnect_Pump = new ToolStripMenuItem();
    this.RefreshMap_Pump = new ToolStripMenuItem();
    this._tbrEdit_Button4_ButtonMenu27 = new ToolStripSeparator();
    this._tbrEdit_Button4_ButtonMenu28 = new ToolStripMenuItem();
    this.ValveTools = new ToolStripDropDownButton();
    this.EditAllTables_Valve = new ToolStripMenuItem();
    this.EditDomainTables_Valve = new ToolStripMenuItem();
    this.EditSelectionTables_Valve = new ToolStripMenuItem();
    this._tbrEdit_Button5_ButtonMenu4 = new ToolStripSeparator();
    this.ValveInitStatus = new ToolStripMenuItem();
    this.ValveControl = new ToolStripMenuItem();
    this._tbrEdit_Button5_ButtonMenu7 = new ToolStripSeparator();
    this.ValveSCADAFlow = new ToolStripMenuItem();
    this.ValveSCADAControl = new ToolStripMenuItem();
    this._tbrEdit_Button5_ButtonMenu10 = new ToolStripSeparator();
    this.EditFields_Valve = new ToolStripMenuItem();
    this.ChangeID_Valve = new ToolStripMenuItem();
    this.IDCounter_Valve = new ToolStripMenuItem();
    this.Recall_Valve = new ToolStripMenuItem();
    this._tbrEdit_Button5_ButtonMenu15 = new ToolStripSeparator();
    this.Clean_Valve = new ToolStripMenuItem();
    this.Pack_Valve = new ToolStripMenuItem();
    this.Reindex_Valve = new ToolStripMenuItem();
    this._tbrEdit_Button5_ButtonMenu19 = new ToolStripSeparator();
    this.MarkConnect_Valve = new ToolStripMenuItem();
    this.RefreshMap_Valve = new ToolStripMenuItem();
    this._tbrEdit_Button5_ButtonMenu22 = new ToolStripSeparator();
    this.InvertDirection = new ToolStripMenuItem();
    this.PipeTools = new ToolStripDropDownButton();
    this.EditAllTables_Pipe = new ToolStripMenuItem();
    this.EditDomainTables_Pipe = new ToolStripMenuItem();
    this.EditSelectionTables_Pipe = new ToolStripMenuItem();
    this._tbrEdit_Button6_ButtonMenu4 = new ToolStripSeparator();
    this.PipeInitStatus = new ToolStripMenuItem();
    this.PipeControl = new ToolStripMenuItem();
    this._tbrEdit_Button6_ButtonMenu7 = new ToolStripSeparator();
    this.PipeReaction = new ToolStripMenuItem();
    this.PipeMinorLoss = new ToolStripMenuItem();
    this.PipeLeakage = new ToolStripMenuItem();
    this._tbrEdit_Button6_ButtonMenu9 = new ToolStripSeparator();
    this.PipeSCADAFlow = new ToolStripMenuItem();
    this._tbrEdit_Button6_ButtonMenu11 = new ToolStripSeparator();
    this.EditFields_Pipe = new ToolStripMenuItem();
    this.ChangeID_Pipe = new ToolStripMenuItem();
    this.IDCounter_Pipe = new ToolStripMenuItem();
    this.Recall_Pipe = new ToolStripMenuItem();
    this._tbrEdit_Button6_ButtonMenu16 = new ToolStripSeparator();
    this.Clean_Pipe = new ToolStripMenuItem();
    this.Pack_Pipe = new ToolStripMenuItem();
    this.Reindex_Pipe = new ToolStripMenuItem();
    this.JctTools = new ToolStripDropDownButton();
    this.EditAllTables_Jct = new ToolStripMenuItem();
    this.EditDomainTables_Jct = new ToolStripMenuItem();
    this.EditSelectionTables_Jct = new ToolStripMenuItem();
    this.toolStripSeparator1 = new ToolStripSeparator();
    this.Inflow_Jct = new ToolStripMenuItem();
    this.Treatment_Jct = new ToolStripMenuItem();
    this.toolStripSeparator2 = new ToolStripSeparator();
    this.NodeDepth_Jct = new ToolStripMenuItem();
    this.NodeQuality_Jct = new ToolStripMenuItem();
    this.toolStripSeparator4 = new ToolStripSeparator();
    this.EditFields_Jct = new ToolStripMenuItem();
    this.ChangeID_Jct = new ToolStripMenuItem();
    this.IDCounter_Jct = new ToolStripMenuItem();
    this.Recall_Jct = new ToolStripMenuItem();
    this.toolStripSeparator5 = new ToolStripSeparator();
    this.Clean_Jct = new ToolStripMenuItem();
    this.Pack_Jct = new ToolStripMenuItem();
    this.Reindex_Jct = new ToolStripMenuItem();
    this.toolStripSeparator6 = new ToolStripSeparator();
    this.RefreshMap_Jct = new ToolStripMenuItem();
    this.NodeTools = new ToolStripDropDownButton();
    this.EditAllTables_Node = new ToolStripMenuItem();
    this.EditDomainTables_Node = new ToolStripMenuItem();
    this.EditSelectionTables_Node = new ToolStripMenuItem();
    this.toolStripSeparator3 = new ToolStripSeparator();
    this.Inflow_Node = new ToolStripMenuItem();
    this.Treatment_Node = new ToolStripMenuItem();
    this.toolStripSeparator7 = new ToolStripSeparator();
    this.NodeDepth_Node = new ToolStripMenuItem();
    this.NodeQuality_Node = new ToolStripMenuItem();
    this.toolStripSeparator8 = new ToolStripSeparator();
    this.EditFields_Node = new ToolStripMenuItem();
    this.ChangeID_Node = new ToolStripMenuItem();
    this.IDCounter_Node = new ToolStripMenuItem();
    this.Recall_Node = new ToolStripMenuItem();
    this.toolStripSeparator9 = new ToolStripSeparator();
    this.Clean_Node = new ToolStripMenuItem();
    this.Pack_Node = new ToolStripMenuItem();
    this.Reindex_Node = new ToolStripMenuItem();
    this.toolStripSeparator10 = new ToolStripSeparator();
    this.RefreshMap_Node = new ToolStripMenuItem();
    this.ConduitTools = new ToolStripDropDownButton();
    this.EditAllTables_Conduit = new ToolStripMenuItem();
    this.EditDomainTables_Conduit = new ToolStripMenuItem();
    this.EditSelectionTables_Conduit = new ToolStripMenuItem();
    this.toolStripSeparator11 = new ToolStripSeparator();
    this.XSection_Conduit = new ToolStripMenuItem();
    this.Corrosion_Conduit = new ToolStripMenuItem();
    this.toolStripSeparator12 = new ToolStripSeparator();
    this.LinkFlow_Conduit = new ToolStripMenuItem();
    this.toolStripSeparator13 = new ToolStripSeparator();
    this.EditFields_Conduit = new ToolStripMenuItem();
    this.ChangeID_Conduit = new ToolStripMenuItem();
    this.IDCounter_Conduit = new ToolStripMenuItem();
    this.Recall_Conduit = new ToolStripMenuItem();
    this.toolStripSeparator14 = new ToolStripSeparator();
    this.Clean_Conduit = new ToolStripMenuItem();
    this.Pack_Conduit = new ToolStripMenuItem();
    this.Reindex_Conduit = new ToolStripMenuItem();
    this.toolStripSeparator15 = new ToolStripSeparator();
    this.RefreshMap_Conduit = new ToolStripMenuItem();
    this.LinkTools = new ToolStripDropDownButton();
    this.EditAllTables_Link = new ToolStripMenuItem();
    this.EditDomainTables_Link = new ToolStripMenuItem();
    this.EditSelectionTables_Link = new ToolStripMenuItem();
    this.toolStripSeparator16 = new ToolStripSeparator();
    this.Status_Link = new ToolStripMenuItem();
    this.Control_Link = new ToolStripMenuItem();
    this.toolStripSeparator18 = new ToolStripSeparator();
    this.EditFields_Link = new ToolStripMenuItem();
    this.ChangeID_Link = new ToolStripMenuItem();
    this.IDCounter_Link = new ToolStripMenuItem();
    this.Recall_link = new ToolStripMenuItem();
    this.toolStripSeparator19 = new ToolStripSeparator();
    this.Clean_Link = new ToolStripMenuItem();
    this.Pack_Link = new ToolStripMenuItem();
    this.Reindex_Link = new ToolStripMenuItem();
    this.toolStripSeparator20 = new ToolStripSeparator();
    this.RefreshMap_Link = new ToolStripMenuItem();
    this.SubcatchTools = new ToolStripDropDownButton();
    this.EditAllTables_Subcatch = new ToolStripMenuItem();
    this.EditDomainTables_Subcatch = new ToolStripMenuItem();
    this.EditSelectionTables_Subcatch = new ToolStripMenuItem();
    this.toolStripSeparator17 = new ToolStripSeparator();
    this.Buildup_Subcatch = new ToolStripMenuItem();
    this.Infiltration_Subcatch = new ToolStripMenuItem();
    this.Groundwater_Subcatch = new ToolStripMenuItem();
    this.Coverage_Subcatch = new ToolStripMenuItem();
    this.toolStripSeparator21 = new ToolStripSeparator();
    this.PickOutlet_Subcatch = new ToolStripMenuItem();
    this.toolStripSeparator25 = new ToolStripSeparator();
    this.Runoff_Subcatch = new ToolStripMenuItem();
    this.Washoff_Subcatch = new ToolStripMenuItem();
    this.toolStripSeparator22 = new ToolStripSeparator();
    this.EditFields_Subcatch = new ToolStripMenuItem();
    this.ChangeID_Subcatch = new ToolStripMenuItem();
    this.IDCounter_Subcatch = new ToolStripMenuItem();
    this.Recall_Subcatch = new ToolStripMenuItem();
    this.toolStripSeparator23 = new ToolStripSeparator();
    this.Clean_Subcatch = new ToolStripMenuItem();
    this.Pack_Subcatch = new ToolStripMenuItem();
    this.Reindex_Subcatch = new ToolStripMenuItem();
    this.toolStripSeparator24 = new ToolStripSeparator();
    this.RefreshMap_Subcatch = new ToolStripMenuItem();
    this.Back = new ToolStripButton();
    this.Forward = new ToolStripButton();
    this.ClearHist = new ToolStripButton();
    this._tbrEdit_Button14 = new ToolStripSeparator();
    this.IDCounter = new ToolStripButton();
    this.GoogleMapsLink = new ToolStripButton();
    this.Help = new ToolStripButton();
    this._tbrEdit_Button10 = new ToolStripSeparator();
    this.InitialStatus = new ToolStripButton();
    this.Control = new ToolStripButton();
    this.VSPControl = new ToolStripButton();
    this.RemoteValveControl = new ToolStripButton();
    this.InitialWaterQuality = new ToolStripButton();
    this._tbrEdit_Button18 = new ToolStripSeparator();
    this.Msx_Quality = new ToolStripButton();
    this.Msx_QualityTools = new ToolStripDropDownButton();
    this.EditMSXQualAll = new ToolStripMenuItem();
    this.EditMSXQualDomain = new ToolStripMenuItem();
    this.EditMSXQualSelection = new ToolStripMenuItem();
    this.Msx_TankParam = new ToolStripButton();
    this.Msx_TankParamTools = new ToolStripDropDownButton();
    this.EditMSXTankAll = new ToolStripMenuItem();
    this.EditMSXTankDomain = new ToolStripMenuItem();
    this.EditMSXTankSelection = new ToolStripMenuItem();
    this.Msx_LinkParam = new ToolStripButton();
    this.Msx_LinkParamTools = new ToolStripDropDownButton();
    this.EditMSXLinkAll = new ToolStripMenuItem();
    this.EditMSXLinkDomain = new ToolStripMenuItem();
    this.EditMSXLinkSelection = new ToolStripMenuItem();
    this.panel1 = new Panel();
    this.spd0 = new FpSpread();
    this.spd0_Sheet1 = new SheetView();
    this.spd2 = new FpSpread();
    this.spd2_Sheet1 = new SheetView();
    this.spd10 = new FpSpread();
    this.spd10_Sheet1 = new SheetView();
    this.spd7 = new FpSpread();
    this.spd7_Sheet1 = new SheetView();
    this.spd8 = new FpSpread();
    this.spd8_Sheet1 = new SheetView();
    this.spd9 = new FpSpread();
    this.spd9_Sheet1 = new SheetView();
    this.spd6 = new FpSpread();
    this.spd6_Sheet1 = new SheetView();
    this.spd5 = new FpSpread();
    this.spd5_Sheet1 = new SheetView();
    this.spd4 = new FpSpread();
    this.spd4_Sheet1 = new SheetView();
    this.spd3 = new FpSpread();
    this.spd3_Sheet1 = new SheetView();
    this.spd1 = new FpSpread();
    this.spd1_Sheet1 = new SheetView();
    this.tbrView.SuspendLayout();
    this.tbarSurge.SuspendLayout();
    this.tbrEdit.SuspendLayout();
    this.panel1.SuspendLayout();
    this.spd0.BeginInit();
    this.spd0_Sheet1.BeginInit();
    this.spd2.BeginInit();
    this.spd2_Sheet1.BeginInit();
    this.spd10.BeginInit();
    this.spd10_Sheet1.BeginInit();
    this.spd7.BeginInit();
    this.spd7_Sheet1.BeginInit();
    this.spd8.BeginInit();
    this.spd8_Sheet1.BeginInit();
    this.spd9.BeginInit();
    this.spd9_Sheet1.BeginInit();
    this.spd6.BeginInit();
    this.spd6_Sheet1.BeginInit();
    this.spd5.BeginInit();
    this.spd5_Sheet1.BeginInit();
    this.spd4.BeginInit();
    this.spd4_Sheet1.BeginInit();
    this.spd3.BeginInit();
    this.spd3_Sheet1.BeginInit();
    this.spd1.BeginInit();
    this.spd1_Sheet1.BeginInit();
    this.SuspendLayout();
    this.cmbHistory.BackColor = SystemColors.Window;
    componentResourceManager.ApplyResources((object) this.cmbHistory, "cmbHistory");
    this.cmbHistory.ForeColor = SystemColors.WindowText;
    this.cmbHistory.Name = "cmbHistory";
    this.cmbHistory.SelectedIndexChanged += new EventHandler(this.cmbHistory_SelectedIndexChanged);
    this.cmbHistory.KeyDown += new KeyEventHandler(this.cmbHistory_KeyDown);
    this.cmbHistory.KeyPress += new KeyPressEventHandler(this.cmbHistory_KeyPress);
    this.cmbHistory.PreviewKeyDown += new PreviewKeyDownEventHandler(this.cmbHistory_PreviewKeyDown);
    this.imgLst.ColorDepth = ColorDepth.Depth32Bit;
    this.imgLst.ImageStream = (ImageListStreamer) componentResourceManager.GetObject("imgLst.ImageStream");
    this.imgLst.TransparentColor = Color.FromArgb(0, 128 /*0x80*/, 128 /*0x80*/);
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
    this.imgLst.Images.SetKeyName(16 /*0x10*/, "");
    this.imgLst.Images.SetKeyName(17, "");
    this.imgLst.Images.SetKeyName(18, "");
    this.imgLst.Images.SetKeyName(19, "");
    this.imgLst.Images.SetKeyName(20, "");
    this.imgLst.Images.SetKeyName(21, "");
    this.imgLst.Images.SetKeyName(22, "");
    this.imgLst.Images.SetKeyName(23, "");
    this.imgLst.Images.SetKeyName(24, "ArrowDown.bmp");
    this.tbrView.GripStyle = ToolStripGripStyle.Hidden;
    this.tbrView.ImageList = this.imgLst;
    this.tbrView.Items.AddRange(new ToolStripItem[17]
    {
      (ToolStripItem) this.Select,
      (ToolStripItem) this.SelectCommand,
      (ToolStripItem) this.SelectCommand_SWMM,
      (ToolStripItem) this.Find,
      (ToolStripItem) this.ZoomActive,
      (ToolStripItem) this._tbrView_Button4,
      (ToolStripItem) this.OpenDefault,
      (ToolStripItem) this.SaveAsDefault,
      (ToolStripItem) this.Save,
      (ToolStripItem) this.Reset,
      (ToolStripItem) this.Delete,
      (ToolStripItem) this._tbrView_Button10,
      (ToolStripItem) this.Report,
      (ToolStripItem) this.Graph,
      (ToolStripItem) this._tbrView_Button13,
      (ToolStripItem) this.HotLink,
      (ToolStripItem) this.StoredGraph
    });
    componentResourceManager.ApplyResources((object) this.tbrView, "tbrView");
    this.tbrView.Name = "tbrView";
    this.tbrView.MouseEnter += new EventHandler(this.tbrView_MouseEnter);
    this.Select.DisplayStyle = ToolStripItemDisplayStyle.Text;
    componentResourceManager.ApplyResources((object) this.Select, "Select");
    this.Select.Name = "Select";
    this.Select.Click += new EventHandler(this.tbrView_ButtonClick);
    this.SelectCommand.DropDownItems.AddRange(new ToolStripItem[10]
    {
      (ToolStripItem) this.SelectElements,
      (ToolStripItem) this.SelectDomain,
      (ToolStripItem) this._tbrView_Button1_ButtonMenu3,
      (ToolStripItem) this.SelectJunction,
      (ToolStripItem) this.SelectTank,
      (ToolStripItem) this.SelectReservoir,
      (ToolStripItem) this.SelectPump,
      (ToolStripItem) this.SelectValve,
      (ToolStripItem) this.SelectPipe,
      (ToolStripItem) this.SelectAll
    });
    componentResourceManager.ApplyResources((object) this.SelectCommand, "SelectCommand");
    this.SelectCommand.Name = "SelectCommand";
    this.SelectCommand.ShowDropDownArrow = false;
    this.SelectCommand.Click += new EventHandler(this.tbrView_ButtonClick);
    this.SelectElements.Name = "SelectElements";
    componentResourceManager.ApplyResources((object) this.SelectElements, "SelectElements");
    this.SelectElements.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectDomain.Name = "SelectDomain";
    componentResourceManager.ApplyResources((object) this.SelectDomain, "SelectDomain");
    this.SelectDomain.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this._tbrView_Button1_ButtonMenu3.Name = "_tbrView_Button1_ButtonMenu3";
    componentResourceManager.ApplyResources((object) this._tbrView_Button1_ButtonMenu3, "_tbrView_Button1_ButtonMenu3");
    this._tbrView_Button1_ButtonMenu3.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectJunction.Name = "SelectJunction";
    componentResourceManager.ApplyResources((object) this.SelectJunction, "SelectJunction");
    this.SelectJunction.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectTank.Name = "SelectTank";
    componentResourceManager.ApplyResources((object) this.SelectTank, "SelectTank");
    this.SelectTank.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectReservoir.Name = "SelectReservoir";
    componentResourceManager.ApplyResources((object) this.SelectReservoir, "SelectReservoir");
    this.SelectReservoir.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectPump.Name = "SelectPump";
    componentResourceManager.ApplyResources((object) this.SelectPump, "SelectPump");
    this.SelectPump.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectValve.Name = "SelectValve";
    componentResourceManager.ApplyResources((object) this.SelectValve, "SelectValve");
    this.SelectValve.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectPipe.Name = "SelectPipe";
    componentResourceManager.ApplyResources((object) this.SelectPipe, "SelectPipe");
    this.SelectPipe.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectAll.Name = "SelectAll";
    componentResourceManager.ApplyResources((object) this.SelectAll, "SelectAll");
    this.SelectAll.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectCommand_SWMM.DropDownItems.AddRange(new ToolStripItem[17]
    {
      (ToolStripItem) this.SelectElements_SM,
      (ToolStripItem) this.SelectDomain_SM,
      (ToolStripItem) this.toolStripSeparator26,
      (ToolStripItem) this.SelectJct,
      (ToolStripItem) this.SelectDivider,
      (ToolStripItem) this.SelectOutfall,
      (ToolStripItem) this.SelectStorage,
      (ToolStripItem) this.toolStripSeparator27,
      (ToolStripItem) this.SelectConduit,
      (ToolStripItem) this.SelectPmp,
      (ToolStripItem) this.SelectOrifice,
      (ToolStripItem) this.SelectWeir,
      (ToolStripItem) this.SelectOutlet,
      (ToolStripItem) this.toolStripSeparator28,
      (ToolStripItem) this.SelectSubcatch,
      (ToolStripItem) this.toolStripSeparator29,
      (ToolStripItem) this.SelectAll_SM
    });
    componentResourceManager.ApplyResources((object) this.SelectCommand_SWMM, "SelectCommand_SWMM");
    this.SelectCommand_SWMM.Name = "SelectCommand_SWMM";
    this.SelectCommand_SWMM.ShowDropDownArrow = false;
    this.SelectElements_SM.Name = "SelectElements_SM";
    componentResourceManager.ApplyResources((object) this.SelectElements_SM, "SelectElements_SM");
    this.SelectElements_SM.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectDomain_SM.Name = "SelectDomain_SM";
    componentResourceManager.ApplyResources((object) this.SelectDomain_SM, "SelectDomain_SM");
    this.SelectDomain_SM.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.toolStripSeparator26.Name = "toolStripSeparator26";
    componentResourceManager.ApplyResources((object) this.toolStripSeparator26, "toolStripSeparator26");
    this.SelectJct.Name = "SelectJct";
    componentResourceManager.ApplyResources((object) this.SelectJct, "SelectJct");
    this.SelectJct.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectDivider.Name = "SelectDivider";
    componentResourceManager.ApplyResources((object) this.SelectDivider, "SelectDivider");
    this.SelectDivider.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectOutfall.Name = "SelectOutfall";
    componentResourceManager.ApplyResources((object) this.SelectOutfall, "SelectOutfall");
    this.SelectOutfall.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectStorage.Name = "SelectStorage";
    componentResourceManager.ApplyResources((object) this.SelectStorage, "SelectStorage");
    this.SelectStorage.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.toolStripSeparator27.Name = "toolStripSeparator27";
    componentResourceManager.ApplyResources((object) this.toolStripSeparator27, "toolStripSeparator27");
    this.SelectConduit.Name = "SelectConduit";
    componentResourceManager.ApplyResources((object) this.SelectConduit, "SelectConduit");
    this.SelectConduit.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectPmp.Name = "SelectPmp";
    componentResourceManager.ApplyResources((object) this.SelectPmp, "SelectPmp");
    this.SelectPmp.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectOrifice.Name = "SelectOrifice";
    componentResourceManager.ApplyResources((object) this.SelectOrifice, "SelectOrifice");
    this.SelectOrifice.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectWeir.Name = "SelectWeir";
    componentResourceManager.ApplyResources((object) this.SelectWeir, "SelectWeir");
    this.SelectWeir.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.SelectOutlet.Name = "SelectOutlet";
    componentResourceManager.ApplyResources((object) this.SelectOutlet, "SelectOutlet");
    this.SelectOutlet.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.toolStripSeparator28.Name = "toolStripSeparator28";
    componentResourceManager.ApplyResources((object) this.toolStripSeparator28, "toolStripSeparator28");
    this.SelectSubcatch.Name = "SelectSubcatch";
    componentResourceManager.ApplyResources((object) this.SelectSubcatch, "SelectSubcatch");
    this.SelectSubcatch.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.toolStripSeparator29.Name = "toolStripSeparator29";
    componentResourceManager.ApplyResources((object) this.toolStripSeparator29, "toolStripSeparator29");
    this.SelectAll_SM.Name = "SelectAll_SM";
    componentResourceManager.ApplyResources((object) this.SelectAll_SM, "SelectAll_SM");
    this.SelectAll_SM.Click += new EventHandler(this.tbrView_ButtonMenuClick);
    this.Find.Image = (Image) Resources.Find;
    componentResourceManager.ApplyResources((object) this.Find, "Find");
    this.Find.Name = "Find";
    this.Find.Click += new EventHandler(this.tbrView_ButtonClick);
    componentResourceManager.ApplyResources((object) this.ZoomActive, "ZoomActive");
    this.ZoomActive.Name = "ZoomActive";
    this.ZoomActive.Click += new EventHandler(this.tbrView_ButtonClick);
    this._tbrView_Button4.Name = "_tbrView_Button4";
    componentResourceManager.ApplyResources((object) this._tbrView_Button4, "_tbrView_Button4");
    this._tbrView_Button4.Click += new EventHandler(this.tbrView_ButtonClick);
    componentResourceManager.ApplyResources((object) this.OpenDefault, "OpenDefault");
    this.OpenDefault.Name = "OpenDefault";
    this.OpenDefault.Click += new EventHandler(this.tbrView_ButtonClick);
    componentResourceManager.ApplyResources((object) this.SaveAsDefault, "SaveAsDefault");
    this.SaveAsDefault.Name = "SaveAsDefault";
    this.SaveAsDefault.Click += new EventHandler(this.tbrView_ButtonClick);
    componentResourceManager.ApplyResources((object) this.Save, "Save");
    this.Save.Name = "Save";
    this.Save.Click += new EventHandler(this.tbrView_ButtonClick);
    componentResourceManager.ApplyResources((object) this.Reset, "Reset");
    this.Reset.Name = "Reset";
    this.Reset.Click += new EventHandler(this.tbrView_ButtonClick);
    componentResourceManager.ApplyResources((object) this.Delete, "Delete");
    this.Delete.Name = "Delete";
    this.Delete.Click += new EventHandler(this.tbrView_ButtonClick);
    this._tbrView_Button10.Name = "_tbrView_Button10";
    componentResourceManager.ApplyResources((object) this._tbrView_Button10, "_tbrView_Button10");
    this._tbrView_Button10.Click += new EventHandler(this.tbrView_ButtonClick);
    componentResourceManager.ApplyResources((object) this.Report, "Report");
    this.Report.Name = "Report";
    this.Report.Click += new EventHandler(this.tbrView_ButtonClick);
    componentResourceManager.ApplyResources((object) this.Graph, "Graph");
    this.Graph.Name = "Graph";
    this.Graph.Click += new EventHandler(this.tbrView_ButtonClick);
    this._tbrView_Button13.Name = "_tbrView_Button13";
    componentResourceManager.ApplyResources((object) this._tbrView_Button13, "_tbrView_Button13");
    this._tbrView_Button13.Click += new EventHandler(this.tbrView_ButtonClick);
    componentResourceManager.ApplyResources((object) this.HotLink, "HotLink");
    this.HotLink.Name = "HotLink";
    this.HotLink.Click += new EventHandler(this.tbrView_ButtonClick);
    this.StoredGraph.DisplayStyle = ToolStripItemDisplayStyle.Text;
    componentResourceManager.ApplyResources((object) this.StoredGraph, "StoredGraph");
    this.StoredGraph.Name = "StoredGraph";
    this.StoredGraph.Tag = (object) "StoredGraph";
    this.StoredGraph.Click += new EventHandler(this.tbrView_ButtonClick);
    this.imgListSurge.ColorDepth = ColorDepth.Depth8Bit;
    this.imgListSurge.ImageStream = (ImageListStreamer) componentResourceManager.GetObject("imgListSurge.ImageStream");
    this.imgListSurge.TransparentColor = Color.FromArgb(0, 128 /*0x80*/, 128 /*0x80*/);
    this.imgListSurge.Images.SetKeyName(0, "");
    this.imgListSurge.Images.SetKeyName(1, "");
    this.imgListSurge.Images.SetKeyName(2, "");
    this.imgListSurge.Images.SetKeyName(3, "");
    this.imgListSurge.Images.SetKeyName(4, "");
    this.imgListSurge.Images.SetKeyName(5, "");
    this.imgListSurge.Images.SetKeyName(6, "");
    this.imgListSurge.Images.SetKeyName(7, "");
    this.imgListSurge.Images.SetKeyName(8, "");
    this.tbarSurge.GripStyle = ToolStripGripStyle.Hidden;
    this.tbarSurge.ImageList = this.imgListSurge;
    this.tbarSurge.Items.AddRange(new ToolStripItem[12]
    {
      (ToolStripItem) this._tbarSurge_Button1,
      (ToolStripItem) this._tbarSurge_Button2,
      (ToolStripItem) this._tbarSurge_Button3,
      (ToolStripItem) this.DemandChange,
      (ToolStripItem) this.PumpOptChange,
      (ToolStripItem) this.AVOptChange,
      (ToolStripItem) this._tbarSurge_Button7,
      (ToolStripItem) this.PipeWaveSpeed,
      (ToolStripItem) this.PumpSurgeData,
      (ToolStripItem) this.AVSurgeData,
      (ToolStripItem) this._tbarSurge_Button11,
      (ToolStripItem) this.SurgeProtectDevice
    });
    componentResourceManager.ApplyResources((object) this.tbarSurge, "tbarSurge");
    this.tbarSurge.Name = "tbarSurge";
    this.tbarSurge.MouseEnter += new EventHandler(this.tbarSurge_MouseEnter);
    this._tbarSurge_Button1.DropDownItems.AddRange(new ToolStripItem[15]
    {
      (ToolStripItem) this.IDJunction,
      (ToolStripItem) this.IDOptPump,
      (ToolStripItem) this.IDOptAV,
      (ToolStripItem) this._tbarSurge_Button1_ButtonMenu4,
      (ToolStripItem) this.IDSurgePipe,
      (ToolStripItem) this.IDSurgePump,
      (ToolStripItem) this.IDSurgeAV,
      (ToolStripItem) this._tbarSurge_Button1_ButtonMenu8,
      (ToolStripItem) this.IDSurgeDevice,
      (ToolStripItem) this._tbarSurge_Button1_ButtonMenu10,
      (ToolStripItem) this.IDSurgeElement,
      (ToolStripItem) this.IDChangeData,
      (ToolStripItem) this.IDAllSurgeElm,
      (ToolStripItem) this._tbarSurge_Button1_ButtonMenu14,
      (ToolStripItem) this.IDClearDomain
    });
    componentResourceManager.ApplyResources((object) this._tbarSurge_Button1, "_tbarSurge_Button1");
    this._tbarSurge_Button1.Name = "_tbarSurge_Button1";
    this._tbarSurge_Button1.Click += new EventHandler(this.tbarSurge_ButtonClick);
    this.IDJunction.Name = "IDJunction";
    componentResourceManager.ApplyResources((object) this.IDJunction, "IDJunction");
    this.IDJunction.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this.IDOptPump.Name = "IDOptPump";
    componentResourceManager.ApplyResources((object) this.IDOptPump, "IDOptPump");
    this.IDOptPump.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this.IDOptAV.Name = "IDOptAV";
    componentResourceManager.ApplyResources((object) this.IDOptAV, "IDOptAV");
    this.IDOptAV.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this._tbarSurge_Button1_ButtonMenu4.Name = "_tbarSurge_Button1_ButtonMenu4";
    componentResourceManager.ApplyResources((object) this._tbarSurge_Button1_ButtonMenu4, "_tbarSurge_Button1_ButtonMenu4");
    this._tbarSurge_Button1_ButtonMenu4.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this.IDSurgePipe.Name = "IDSurgePipe";
    componentResourceManager.ApplyResources((object) this.IDSurgePipe, "IDSurgePipe");
    this.IDSurgePipe.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this.IDSurgePump.Name = "IDSurgePump";
    componentResourceManager.ApplyResources((object) this.IDSurgePump, "IDSurgePump");
    this.IDSurgePump.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this.IDSurgeAV.Name = "IDSurgeAV";
    componentResourceManager.ApplyResources((object) this.IDSurgeAV, "IDSurgeAV");
    this.IDSurgeAV.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this._tbarSurge_Button1_ButtonMenu8.Name = "_tbarSurge_Button1_ButtonMenu8";
    componentResourceManager.ApplyResources((object) this._tbarSurge_Button1_ButtonMenu8, "_tbarSurge_Button1_ButtonMenu8");
    this._tbarSurge_Button1_ButtonMenu8.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this.IDSurgeDevice.Name = "IDSurgeDevice";
    componentResourceManager.ApplyResources((object) this.IDSurgeDevice, "IDSurgeDevice");
    this.IDSurgeDevice.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this._tbarSurge_Button1_ButtonMenu10.Name = "_tbarSurge_Button1_ButtonMenu10";
    componentResourceManager.ApplyResources((object) this._tbarSurge_Button1_ButtonMenu10, "_tbarSurge_Button1_ButtonMenu10");
    this._tbarSurge_Button1_ButtonMenu10.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this.IDSurgeElement.Name = "IDSurgeElement";
    componentResourceManager.ApplyResources((object) this.IDSurgeElement, "IDSurgeElement");
    this.IDSurgeElement.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this.IDChangeData.Name = "IDChangeData";
    componentResourceManager.ApplyResources((object) this.IDChangeData, "IDChangeData");
    this.IDChangeData.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this.IDAllSurgeElm.Name = "IDAllSurgeElm";
    componentResourceManager.ApplyResources((object) this.IDAllSurgeElm, "IDAllSurgeElm");
    this.IDAllSurgeElm.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this._tbarSurge_Button1_ButtonMenu14.Name = "_tbarSurge_Button1_ButtonMenu14";
    componentResourceManager.ApplyResources((object) this._tbarSurge_Button1_ButtonMenu14, "_tbarSurge_Button1_ButtonMenu14");
    this._tbarSurge_Button1_ButtonMenu14.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this.IDClearDomain.Name = "IDClearDomain";
    componentResourceManager.ApplyResources((object) this.IDClearDomain, "IDClearDomain");
    this.IDClearDomain.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this._tbarSurge_Button2.DropDownItems.AddRange(new ToolStripItem[15]
    {
      (ToolStripItem) this.CalWaveSpeed,
      (ToolStripItem) this.CalResistance,
      (ToolStripItem) this._tbarSurge_Button2_ButtonMenu3,
      (ToolStripItem) this.CalPumpInertia,
      (ToolStripItem) this.CalPumpFileSel,
      (ToolStripItem) this.CalEditUserPumpFile,
      (ToolStripItem) this.CalPumpChar,
      (ToolStripItem) this._tbarSurge_Button2_ButtonMenu8,
      (ToolStripItem) this.CalValveStroking,
      (ToolStripItem) this.CalValveModulating,
      (ToolStripItem) this._tbarSurge_Button2_ButtonMenu11,
      (ToolStripItem) this.CalAirSlamPressure,
      (ToolStripItem) this.CalBladderPrecharge,
      (ToolStripItem) this._tbarSurge_Button2_ButtonMenu14,
      (ToolStripItem) this.AVCurveGenerator
    });
    componentResourceManager.ApplyResources((object) this._tbarSurge_Button2, "_tbarSurge_Button2");
    this._tbarSurge_Button2.Name = "_tbarSurge_Button2";
    this._tbarSurge_Button2.Click += new EventHandler(this.tbarSurge_ButtonClick);
    this.CalWaveSpeed.Name = "CalWaveSpeed";
    componentResourceManager.ApplyResources((object) this.CalWaveSpeed, "CalWaveSpeed");
    this.CalWaveSpeed.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this.CalResistance.Name = "CalResistance";
    componentResourceManager.ApplyResources((object) this.CalResistance, "CalResistance");
    this.CalResistance.Click += new EventHandler(this.tbarSurge_ButtonMenuClick);
    this._tbarSurge_Button2_ButtonMenu3.Name = "_tbarSurge_Button2_ButtonMenu3";
    componentResourceManager.ApplyResources((object) this._tbarSurge_Button2_ButtonMenu3, "_tbarSurge_Button2_ButtonMenu3");
    this.InitializeComponentPart2();
    this.InitializeComponentPart3();
    this.InitializeComponentPart4();
  }
}
