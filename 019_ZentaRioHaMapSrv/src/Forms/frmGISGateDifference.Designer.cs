using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ZentaRio.HaMapSrv.Forms;

[DesignerGenerated]
public class frmGISGateDifference : Form
{
	private List<FpSpread> spd;

	private IContainer components;

	public ToolTip ToolTip1;

	public ImageList imglist;

	public ToolStripButton Acending;

	public ToolStripButton Decending;

	public ToolStrip tBar;

	public TabPage _ssTab_TabPage0;

	private FpSpread fpSpread1;

	private SheetView fpSpread1_Sheet1;

	public TabPage _ssTab_TabPage1;

	private FpSpread fpSpread2;

	private SheetView fpSpread2_Sheet1;

	public TabPage _ssTab_TabPage2;

	private FpSpread fpSpread3;

	private SheetView fpSpread3_Sheet1;

	public TabPage _ssTab_TabPage3;

	private FpSpread fpSpread4;

	private SheetView fpSpread4_Sheet1;

	public TabPage _ssTab_TabPage4;

	private FpSpread fpSpread5;

	private SheetView fpSpread5_Sheet1;

	public TabPage _ssTab_TabPage5;

	private FpSpread fpSpread6;

	private SheetView fpSpread6_Sheet1;

	public TabPage _ssTab_TabPage6;

	private FpSpread fpSpread7;

	private SheetView fpSpread7_Sheet1;

	public TabPage _ssTab_TabPage7;

	private FpSpread fpSpread8;

	private SheetView fpSpread8_Sheet1;

	public TabPage _ssTab_TabPage8;

	private FpSpread fpSpread9;

	private SheetView fpSpread9_Sheet1;

	public TabPage _ssTab_TabPage9;

	private FpSpread fpSpread10;

	private SheetView fpSpread10_Sheet1;

	public TabPage _ssTab_TabPage10;

	private FpSpread fpSpread11;

	private SheetView fpSpread11_Sheet1;

	public TabPage _ssTab_TabPage11;

	private FpSpread fpSpread12;

	private SheetView fpSpread12_Sheet1;

	public TabPage _ssTab_TabPage12;

	private FpSpread fpSpread13;

	private SheetView fpSpread13_Sheet1;

	public TabPage _ssTab_TabPage13;

	private FpSpread fpSpread14;

	private SheetView fpSpread14_Sheet1;

	public TabPage _ssTab_TabPage14;

	private FpSpread fpSpread15;

	private SheetView fpSpread15_Sheet1;

	public TabPage _ssTab_TabPage15;

	private FpSpread fpSpread16;

	private SheetView fpSpread16_Sheet1;

	public TabPage _ssTab_TabPage16;

	private FpSpread fpSpread17;

	private SheetView fpSpread17_Sheet1;

	public TabPage _ssTab_TabPage17;

	private FpSpread fpSpread18;

	private SheetView fpSpread18_Sheet1;

	public TabPage _ssTab_TabPage18;

	private FpSpread fpSpread19;

	private SheetView fpSpread19_Sheet1;

	public TabPage _ssTab_TabPage19;

	private FpSpread fpSpread20;

	private SheetView fpSpread20_Sheet1;

	public TabControl ssTab;

	private ToolStripSeparator toolStripSeparator1;

	private ToolStripButton btnShowIdenticalCol;

	public void frmGISGateDifference_Resize(object eventSender, EventArgs eventArgs)
	{
		Obvebex.HaTools.CHaSysMatrics cHaSysMatrics = new Obvebex.HaTools.CHaSysMatrics();
		int left = tBar.Left;
		int top = tBar.Top;
		int nGap = top;
		ssTab.Left = left;
		int nHeight = base.ClientRectangle.Height - ssTab.Top - 2 * nGap - top;
		if (nHeight < 0)
		{
			nHeight = 0;
		}
		ssTab.Height = nHeight;
		ssTab.Width = tBar.Width;
	}

	public async Task<bool> Init(ListBox lstCluster, Obvebex.Common.CHaExgDataSource[] oDataSource)
	{
		spd = new List<FpSpread>();
		spd.Add(fpSpread1);
		spd.Add(fpSpread2);
		spd.Add(fpSpread3);
		spd.Add(fpSpread4);
		spd.Add(fpSpread5);
		spd.Add(fpSpread6);
		spd.Add(fpSpread7);
		spd.Add(fpSpread8);
		spd.Add(fpSpread9);
		spd.Add(fpSpread10);
		spd.Add(fpSpread11);
		spd.Add(fpSpread12);
		spd.Add(fpSpread13);
		spd.Add(fpSpread14);
		spd.Add(fpSpread15);
		spd.Add(fpSpread16);
		spd.Add(fpSpread17);
		spd.Add(fpSpread18);
		spd.Add(fpSpread19);
		spd.Add(fpSpread20);
		ssTab.ImageList = imglist;
		for (int i = 0; i < spd.Count; i++)
		{
			spd[i].Dock = DockStyle.Fill;
			spd[i].CellDoubleClick += Spread_CellDoubleClick;
		}
		if (lstCluster.Items.Count < 1)
		{
			return false;
		}
		if (lstCluster.SelectedItems.Count < 1)
		{
			return false;
		}
		Obvebex.DataAccess.HnRecord oRec = new Obvebex.DataAccess.HnRecord();
		Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
		Obvebex.DataAccess.XDBTable oTable = Obvebex.Common.Core.CHaXDBSrv.Instance.OpenTableEx(Obvebex.Common.GlobalEnum.TableInfo.TableInfoGISGate, -999, -999);
		for (int i = 0; i < ssTab.TabCount; i++)
		{
			ssTab.TabPages[i].Tag = false;
		}
		short nTabIndex = 0;
		if (oTable != null)
		{
			for (int i = 0; i <= lstCluster.Items.Count - 1; i++)
			{
				if (!lstCluster.GetSelected(i))
				{
					continue;
				}
				string sName = oStr.GetFirstToken(lstCluster.GetItemText(lstCluster.Items[i]), ",");
				if (!oTable.SeekRecord(sName, oRec, Obvebex.DataAccess.DBConst.XDBRecAccept.Exact, true))
				{
					continue;
				}
				short nField = Convert.ToInt16(oRec.FindField("DATATYPE", 1));
				if (oRec.Item(nField).ToInt32 > 5)
				{
					continue;
				}
				Obvebex.Common.Core.CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_COMPARING_DATA_ON + sName + "'...", Obvebex.Common.CHaMsgInfo.MsgType.Status, Obvebex.Common.CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.Information, false, true, "");
				int nResult = await ShowDifference(oRec, oDataSource, nTabIndex);
				if (nResult == 3)
				{
					break;
				}
				switch (nResult)
				{
				case -1:
					Obvebex.Common.Core.CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_FAILED1, Obvebex.Common.CHaMsgInfo.MsgType.Status, Obvebex.Common.CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.Information, false, true, "");
					break;
				case 1:
					Obvebex.Common.Core.CMsgSrv.SysMsg("Succeeded.", Obvebex.Common.CHaMsgInfo.MsgType.Status, Obvebex.Common.CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.Information, false, true, "");
					ssTab.TabPages[nTabIndex].Tag = true;
					nTabIndex = (short)(nTabIndex + 1);
					break;
				}
			}
			ssTab.SelectedIndex = 0;
		}
		foreach (TabPage tabPage in ssTab.TabPages)
		{
			if (!Convert.ToBoolean(tabPage.Tag))
			{
				ssTab.TabPages.Remove(tabPage);
			}
		}
		if (oTable != null)
		{
			oTable.Reset();
		}
		Obvebex.Common.Core.CHaCommonMapUtl.RefreshMap(0, null, null, true);
		SetColWidths();
		return true;
	}

	public async Task<int> ShowDifference(Obvebex.DataAccess.HnRecord oExgRec, Obvebex.Common.CHaExgDataSource[] oDataSource, short nSpdIndex)
	{
		int returnValue = -1;
		try
		{
			string sDatabase = string.Empty;
			string sDataset = string.Empty;
			string sCat = string.Empty;
			string sID = Strings.Trim(Convert.ToString(oExgRec.Item(1).Value));
			short nField = Convert.ToInt16(oExgRec.FindField("DATABASE", 1));
			if (nField > 0)
			{
				sDatabase = Strings.Trim(Convert.ToString(oExgRec.Item(nField).Value));
			}
			nField = Convert.ToInt16(oExgRec.FindField("DATASET", 1));
			if (nField > 0)
			{
				sDataset = Strings.Trim(Convert.ToString(oExgRec.Item(nField).Value));
			}
			nField = Convert.ToInt16(oExgRec.FindField("CATEGORY", 1));
			if (nField > 0)
			{
				sCat = Strings.Trim(Convert.ToString(oExgRec.Item(nField).Value));
			}
			ArcGIS.Core.Data.Table pTable = await Obvebex.Common.Core.CHaCommonMapUtl.GetITable(sDatabase, sDataset, sCat, true);
			if (pTable == null)
			{
				Obvebex.Common.Core.CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_COULD_NOT_LOCATE_GIS_DATA_FOR + sID + "'. ", Obvebex.Common.CHaMsgInfo.MsgType.Status, Obvebex.Common.CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.Information, false, true, "");
				return 2;
			}
			Obvebex.HaTools.CHaStrHandle cHaStrHandle = new Obvebex.HaTools.CHaStrHandle();
			bool bTable = cHaStrHandle.LastToken(sCat, " ") == "Table";
			int nDataType = 0;
			nField = Convert.ToInt16(oExgRec.FindField("DATATYPE", 1));
			if (nField > 0)
			{
				nDataType = Convert.ToInt32(oExgRec.Item(nField).Value);
			}
			int nUpdateType = 0;
			nField = Convert.ToInt16(oExgRec.FindField("TYPE", 1));
			if (nField > 0)
			{
				nUpdateType = Convert.ToInt32(oExgRec.Item(nField).Value);
			}
			string sWhere = string.Empty;
			nField = Convert.ToInt16(oExgRec.FindField("FILTER", 1));
			if (nField > 0)
			{
				sWhere = Strings.Trim(Convert.ToString(oExgRec.Item(nField).Value));
			}
			string sGISIDField = string.Empty;
			nField = Convert.ToInt16(oExgRec.FindField("IDFIELD", 1));
			if (nField > 0)
			{
				sGISIDField = Strings.Trim(Convert.ToString(oExgRec.Item(nField).Value));
			}
			string sType = string.Empty;
			int nImage = 0;
			switch (nUpdateType)
			{
			case 0:
				sType = "Add New";
				nImage = 9;
				break;
			case 1:
				sType = "Update";
				nImage = 10;
				break;
			case 2:
				sType = "Delete";
				nImage = 11;
				break;
			}
			ssTab.TabPages[nSpdIndex].Text = sID + " (" + sType + ")";
			ssTab.TabPages[nSpdIndex].ImageIndex = nImage;
			FpSpread spd = this.spd[nSpdIndex];
			ArcGIS.Desktop.Mapping.FeatureLayer pFeatureLayer = null;
			ArcGIS.Desktop.Mapping.Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (nUpdateType == 0)
			{
				int nLayerIndex = await Obvebex.Common.Core.CHaLayerSrv.GetLayerPathMapIndex(pMap, System.IO.Path.GetDirectoryName(sDatabase), sDataset, -1);
				if (nLayerIndex >= 0)
				{
					pFeatureLayer = (ArcGIS.Desktop.Mapping.FeatureLayer)pMap.Layers[nLayerIndex];
				}
				if (pFeatureLayer == null && !bTable)
				{
					await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
					{
						pFeatureLayer = ArcGIS.Desktop.Mapping.LayerFactory.Instance.CreateLayer<ArcGIS.Desktop.Mapping.FeatureLayer>(new ArcGIS.Desktop.Mapping.FeatureLayerCreationParams((ArcGIS.Core.Data.FeatureClass)pTable), pMap);
					});
				}
			}
			spd.Tag = nDataType;
			switch (nUpdateType)
			{
			case 0:
			{
				bool bOk = await CHaDataExchange.Instance.ShowAddDifference(sID, nDataType, pFeatureLayer, sWhere, sGISIDField, true, spd);
				returnValue = ((!bOk) ? (-1) : 1);
				break;
			}
			case 1:
			{
				bool bOk = await CHaDataExchange.Instance.ShowUpdateDifference(sID, nDataType, pTable, sWhere, sGISIDField, true, spd);
				returnValue = ((!bOk) ? (-1) : 1);
				break;
			}
			case 2:
			{
				bool bOk = await CHaDataExchange.Instance.ShowDeleteDifference(sID, nDataType, pTable, sWhere, sGISIDField, true, spd);
				returnValue = ((!bOk) ? (-1) : 1);
				break;
			}
			}
		}
		catch (Exception ex)
		{
			Obvebex.Common.Core.CMsgSrv.SysMsg("GIS Exchange: " + ex, Obvebex.Common.CHaMsgInfo.MsgType.Status, Obvebex.Common.CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.Information, false, true, "");
		}
		return returnValue;
	}

	public void tBar_ButtonClick(object eventSender, EventArgs eventArgs)
	{
		ToolStripItem toolStripItem = (ToolStripItem)eventSender;
		DoTask(toolStripItem.Name);
	}

	private void DoTask(object ButtonKey)
	{
		if (ssTab.SelectedIndex < 0)
		{
			return;
		}
		if (Operators.CompareString((string)ButtonKey, "Acending", TextCompare: false) == 0)
		{
			FpSpread fpSpread = spd[ssTab.SelectedIndex];
			Cell activeCell = fpSpread.ActiveSheet.ActiveCell;
			Obvebex.Common.Core.Classes.FpSpreadWrap.SortSpread(fpSpread, true);
			if (activeCell != null)
			{
				fpSpread.ActiveSheet.AddSelection(activeCell.Row.Index, activeCell.Column.Index, activeCell.Row.Index2 - activeCell.Row.Index + 1, activeCell.Column.Index2 - activeCell.Column.Index + 1);
			}
			SetColWidths();
		}
		else if (Operators.CompareString((string)ButtonKey, "Decending", TextCompare: false) == 0)
		{
			FpSpread fpSpread2 = spd[ssTab.SelectedIndex];
			Cell activeCell2 = fpSpread2.ActiveSheet.ActiveCell;
			Obvebex.Common.Core.Classes.FpSpreadWrap.SortSpread(fpSpread2, false);
			if (activeCell2 != null)
			{
				fpSpread2.ActiveSheet.AddSelection(activeCell2.Row.Index, activeCell2.Column.Index, activeCell2.Row.Index2 - activeCell2.Row.Index + 1, activeCell2.Column.Index2 - activeCell2.Column.Index + 1);
			}
			SetColWidths();
		}
	}

	private bool SetColWidths()
	{
		foreach (TabPage tabPage in ssTab.TabPages)
		{
			for (int i = 0; i < spd.Count; i++)
			{
				if (tabPage.Contains(spd[i]))
				{
					for (int j = 1; j < spd[i].ActiveSheet.ColumnCount; j++)
					{
						spd[i].ActiveSheet.Columns[j].Width = Convert.ToSingle(Math.Max(60.0, spd[i].ActiveSheet.Columns[j].GetPreferredWidth() * 1.1));
					}
					break;
				}
			}
		}
		return true;
	}

	private void Spread_CellDoubleClick(object sender, CellClickEventArgs e)
	{
		try
		{
			FpSpread fpSpread = (FpSpread)sender;
			if (fpSpread.ActiveSheet.Rows.Count == 0 || fpSpread.ActiveSheet.ActiveCell == null)
			{
				return;
			}
			string sElmID = fpSpread.ActiveSheet.Cells[e.Row, 0].Text;
			if (sElmID.Length < 1)
			{
				return;
			}
			int nNetType = ZentaRio.HaServices.CHaModelSrv.Instance.ElmType2NetworkType((int)fpSpread.Tag);
			Obvebex.HaSrvReg.CHaSrvMgr oSrvMgr = Obvebex.HaSrvReg.CHaSrvMgr.Instance;
			if (oSrvMgr != null)
			{
				oSrvMgr.SendCmdMsg(16, "Map Service", nNetType + "|" + sElmID, 0);
			}
		}
		catch
		{
		}
	}

	private void btnShowIdenticalCol_Click(object sender, EventArgs e)
	{
		if (spd == null)
		{
			return;
		}
		int nSpdIndex = ssTab.SelectedIndex;
		if (nSpdIndex < 0 || nSpdIndex >= spd.Count)
		{
			return;
		}
		FpSpread fpSpread = spd[nSpdIndex];
		if (fpSpread.ActiveSheet.ColumnCount < 3)
		{
			return;
		}
		bool bAllVisible = true;
		for (int i = 0; i < fpSpread.ActiveSheet.ColumnCount; i++)
		{
			if (!fpSpread.ActiveSheet.GetColumnVisible(i))
			{
				fpSpread.ActiveSheet.SetColumnVisible(i, value: true);
				bAllVisible = false;
			}
		}
		if (!bAllVisible)
		{
			return;
		}
		for (int j = 1; j <= fpSpread.ActiveSheet.ColumnCount / 2; j++)
		{
			if (j * 2 >= fpSpread.ActiveSheet.ColumnCount)
			{
				break;
			}
			bool bIdentical = true;
			for (int k = 0; k < fpSpread.ActiveSheet.RowCount; k++)
			{
				if (fpSpread.ActiveSheet.Cells[k, j * 2].ForeColor == System.Drawing.Color.Red)
				{
					bIdentical = false;
					break;
				}
			}
			if (bIdentical)
			{
				fpSpread.ActiveSheet.SetColumnVisible(j * 2 - 1, value: false);
				fpSpread.ActiveSheet.SetColumnVisible(j * 2, value: false);
			}
		}
	}

	[DebuggerNonUserCode]
	public frmGISGateDifference()
	{
		InitializeComponent();
	}

	[DebuggerNonUserCode]
	protected override void Dispose(bool Disposing)
	{
		if (Disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(Disposing);
	}

	[DebuggerStepThrough]
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZentaRio.HaMapSrv.Forms.frmGISGateDifference));
		this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
		this.imglist = new System.Windows.Forms.ImageList(this.components);
		this.tBar = new System.Windows.Forms.ToolStrip();
		this.Acending = new System.Windows.Forms.ToolStripButton();
		this.Decending = new System.Windows.Forms.ToolStripButton();
		this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
		this.btnShowIdenticalCol = new System.Windows.Forms.ToolStripButton();
		this.ssTab = new System.Windows.Forms.TabControl();
		this._ssTab_TabPage0 = new System.Windows.Forms.TabPage();
		this.fpSpread1 = new FarPoint.Win.Spread.FpSpread((FarPoint.Win.Spread.LegacyBehaviors)29);
		this.fpSpread1_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage1 = new System.Windows.Forms.TabPage();
		this.fpSpread2 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread2_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage2 = new System.Windows.Forms.TabPage();
		this.fpSpread3 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread3_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage3 = new System.Windows.Forms.TabPage();
		this.fpSpread4 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread4_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage4 = new System.Windows.Forms.TabPage();
		this.fpSpread5 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread5_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage5 = new System.Windows.Forms.TabPage();
		this.fpSpread6 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread6_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage6 = new System.Windows.Forms.TabPage();
		this.fpSpread7 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread7_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage7 = new System.Windows.Forms.TabPage();
		this.fpSpread8 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread8_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage8 = new System.Windows.Forms.TabPage();
		this.fpSpread9 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread9_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage9 = new System.Windows.Forms.TabPage();
		this.fpSpread10 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread10_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage10 = new System.Windows.Forms.TabPage();
		this.fpSpread11 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread11_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage11 = new System.Windows.Forms.TabPage();
		this.fpSpread12 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread12_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage12 = new System.Windows.Forms.TabPage();
		this.fpSpread13 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread13_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage13 = new System.Windows.Forms.TabPage();
		this.fpSpread14 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread14_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage14 = new System.Windows.Forms.TabPage();
		this.fpSpread15 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread15_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage15 = new System.Windows.Forms.TabPage();
		this.fpSpread16 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread16_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage16 = new System.Windows.Forms.TabPage();
		this.fpSpread17 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread17_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage17 = new System.Windows.Forms.TabPage();
		this.fpSpread18 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread18_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage18 = new System.Windows.Forms.TabPage();
		this.fpSpread19 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread19_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this._ssTab_TabPage19 = new System.Windows.Forms.TabPage();
		this.fpSpread20 = new FarPoint.Win.Spread.FpSpread();
		this.fpSpread20_Sheet1 = new FarPoint.Win.Spread.SheetView();
		this.tBar.SuspendLayout();
		this.ssTab.SuspendLayout();
		this._ssTab_TabPage0.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread1).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread1_Sheet1).BeginInit();
		this._ssTab_TabPage1.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread2).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread2_Sheet1).BeginInit();
		this._ssTab_TabPage2.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread3).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread3_Sheet1).BeginInit();
		this._ssTab_TabPage3.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread4).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread4_Sheet1).BeginInit();
		this._ssTab_TabPage4.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread5).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread5_Sheet1).BeginInit();
		this._ssTab_TabPage5.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread6).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread6_Sheet1).BeginInit();
		this._ssTab_TabPage6.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread7).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread7_Sheet1).BeginInit();
		this._ssTab_TabPage7.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread8).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread8_Sheet1).BeginInit();
		this._ssTab_TabPage8.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread9).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread9_Sheet1).BeginInit();
		this._ssTab_TabPage9.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread10).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread10_Sheet1).BeginInit();
		this._ssTab_TabPage10.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread11).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread11_Sheet1).BeginInit();
		this._ssTab_TabPage11.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread12).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread12_Sheet1).BeginInit();
		this._ssTab_TabPage12.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread13).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread13_Sheet1).BeginInit();
		this._ssTab_TabPage13.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread14).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread14_Sheet1).BeginInit();
		this._ssTab_TabPage14.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread15).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread15_Sheet1).BeginInit();
		this._ssTab_TabPage15.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread16).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread16_Sheet1).BeginInit();
		this._ssTab_TabPage16.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread17).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread17_Sheet1).BeginInit();
		this._ssTab_TabPage17.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread18).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread18_Sheet1).BeginInit();
		this._ssTab_TabPage18.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread19).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread19_Sheet1).BeginInit();
		this._ssTab_TabPage19.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.fpSpread20).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread20_Sheet1).BeginInit();
		base.SuspendLayout();
		this.imglist.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
		this.imglist.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imglist.ImageStream");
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
		this.tBar.ImageList = this.imglist;
		this.tBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[4] { this.Acending, this.Decending, this.toolStripSeparator1, this.btnShowIdenticalCol });
		this.tBar.Location = new System.Drawing.Point(0, 0);
		this.tBar.Name = "tBar";
		this.tBar.Size = new System.Drawing.Size(888, 51);
		this.tBar.TabIndex = 0;
		this.Acending.ImageIndex = 6;
		this.Acending.ImageTransparentColor = System.Drawing.Color.Teal;
		this.Acending.Name = "Acending";
		this.Acending.Size = new System.Drawing.Size(58, 44);
		this.Acending.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
		this.Acending.ToolTipText = "Sort Ascending";
		this.Acending.Click += new System.EventHandler(tBar_ButtonClick);
		this.Decending.ImageIndex = 7;
		this.Decending.ImageTransparentColor = System.Drawing.Color.Teal;
		this.Decending.Name = "Decending";
		this.Decending.Size = new System.Drawing.Size(58, 44);
		this.Decending.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
		this.Decending.ToolTipText = "Sort Descending";
		this.Decending.Click += new System.EventHandler(tBar_ButtonClick);
		this.toolStripSeparator1.Name = "toolStripSeparator1";
		this.toolStripSeparator1.Size = new System.Drawing.Size(6, 51);
		this.btnShowIdenticalCol.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		this.btnShowIdenticalCol.Image = (System.Drawing.Image)resources.GetObject("btnShowIdenticalCol.Image");
		this.btnShowIdenticalCol.ImageTransparentColor = System.Drawing.Color.Teal;
		this.btnShowIdenticalCol.Name = "btnShowIdenticalCol";
		this.btnShowIdenticalCol.Size = new System.Drawing.Size(58, 44);
		this.btnShowIdenticalCol.ToolTipText = "Hide/Show Identical Columns";
		this.btnShowIdenticalCol.Click += new System.EventHandler(btnShowIdenticalCol_Click);
		this.ssTab.Controls.Add(this._ssTab_TabPage0);
		this.ssTab.Controls.Add(this._ssTab_TabPage1);
		this.ssTab.Controls.Add(this._ssTab_TabPage2);
		this.ssTab.Controls.Add(this._ssTab_TabPage3);
		this.ssTab.Controls.Add(this._ssTab_TabPage4);
		this.ssTab.Controls.Add(this._ssTab_TabPage5);
		this.ssTab.Controls.Add(this._ssTab_TabPage6);
		this.ssTab.Controls.Add(this._ssTab_TabPage7);
		this.ssTab.Controls.Add(this._ssTab_TabPage8);
		this.ssTab.Controls.Add(this._ssTab_TabPage9);
		this.ssTab.Controls.Add(this._ssTab_TabPage10);
		this.ssTab.Controls.Add(this._ssTab_TabPage11);
		this.ssTab.Controls.Add(this._ssTab_TabPage12);
		this.ssTab.Controls.Add(this._ssTab_TabPage13);
		this.ssTab.Controls.Add(this._ssTab_TabPage14);
		this.ssTab.Controls.Add(this._ssTab_TabPage15);
		this.ssTab.Controls.Add(this._ssTab_TabPage16);
		this.ssTab.Controls.Add(this._ssTab_TabPage17);
		this.ssTab.Controls.Add(this._ssTab_TabPage18);
		this.ssTab.Controls.Add(this._ssTab_TabPage19);
		this.ssTab.Dock = System.Windows.Forms.DockStyle.Fill;
		this.ssTab.Font = new System.Drawing.Font("Arial", 8f);
		this.ssTab.ItemSize = new System.Drawing.Size(42, 30);
		this.ssTab.Location = new System.Drawing.Point(0, 51);
		this.ssTab.Name = "ssTab";
		this.ssTab.SelectedIndex = 0;
		this.ssTab.Size = new System.Drawing.Size(888, 391);
		this.ssTab.TabIndex = 1;
		this._ssTab_TabPage0.Controls.Add(this.fpSpread1);
		this._ssTab_TabPage0.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage0.Name = "_ssTab_TabPage0";
		this._ssTab_TabPage0.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage0.TabIndex = 0;
		this._ssTab_TabPage0.Text = "0";
		this.fpSpread1.AccessibleDescription = "";
		this.fpSpread1.Location = new System.Drawing.Point(120, 120);
		this.fpSpread1.Name = "fpSpread1";
		this.fpSpread1.RowHeaderAutoWidthMax = -1;
		this.fpSpread1.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread1_Sheet1 });
		this.fpSpread1.Size = new System.Drawing.Size(200, 100);
		this.fpSpread1.TabIndex = 0;
		this.fpSpread1_Sheet1.Reset();
		this.fpSpread1_Sheet1.SheetName = "Sheet1";
		this.fpSpread1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread1_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread1_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread1_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread1_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread1_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread1_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread1_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread1_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage1.Controls.Add(this.fpSpread2);
		this._ssTab_TabPage1.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage1.Name = "_ssTab_TabPage1";
		this._ssTab_TabPage1.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage1.TabIndex = 1;
		this._ssTab_TabPage1.Text = "1";
		this.fpSpread2.AccessibleDescription = "";
		this.fpSpread2.Location = new System.Drawing.Point(207, 194);
		this.fpSpread2.Name = "fpSpread2";
		this.fpSpread2.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread2_Sheet1 });
		this.fpSpread2.Size = new System.Drawing.Size(200, 100);
		this.fpSpread2.TabIndex = 0;
		this.fpSpread2_Sheet1.Reset();
		this.fpSpread2_Sheet1.SheetName = "Sheet1";
		this.fpSpread2_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread2_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread2_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread2_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread2_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread2_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread2_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread2_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread2_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread2_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread2_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread2_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage2.Controls.Add(this.fpSpread3);
		this._ssTab_TabPage2.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage2.Name = "_ssTab_TabPage2";
		this._ssTab_TabPage2.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage2.TabIndex = 2;
		this._ssTab_TabPage2.Text = "2";
		this.fpSpread3.AccessibleDescription = "";
		this.fpSpread3.Location = new System.Drawing.Point(53, 55);
		this.fpSpread3.Name = "fpSpread3";
		this.fpSpread3.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread3_Sheet1 });
		this.fpSpread3.Size = new System.Drawing.Size(200, 100);
		this.fpSpread3.TabIndex = 0;
		this.fpSpread3_Sheet1.Reset();
		this.fpSpread3_Sheet1.SheetName = "Sheet1";
		this.fpSpread3_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread3_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread3_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread3_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread3_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread3_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread3_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread3_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread3_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread3_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread3_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread3_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage3.Controls.Add(this.fpSpread4);
		this._ssTab_TabPage3.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage3.Name = "_ssTab_TabPage3";
		this._ssTab_TabPage3.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage3.TabIndex = 3;
		this._ssTab_TabPage3.Text = "3";
		this.fpSpread4.AccessibleDescription = "";
		this.fpSpread4.Location = new System.Drawing.Point(155, 147);
		this.fpSpread4.Name = "fpSpread4";
		this.fpSpread4.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread4_Sheet1 });
		this.fpSpread4.Size = new System.Drawing.Size(200, 100);
		this.fpSpread4.TabIndex = 0;
		this.fpSpread4_Sheet1.Reset();
		this.fpSpread4_Sheet1.SheetName = "Sheet1";
		this.fpSpread4_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread4_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread4_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread4_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread4_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread4_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread4_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread4_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread4_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread4_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread4_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread4_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage4.Controls.Add(this.fpSpread5);
		this._ssTab_TabPage4.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage4.Name = "_ssTab_TabPage4";
		this._ssTab_TabPage4.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage4.TabIndex = 4;
		this._ssTab_TabPage4.Text = "4";
		this.fpSpread5.AccessibleDescription = "";
		this.fpSpread5.Location = new System.Drawing.Point(176, 183);
		this.fpSpread5.Name = "fpSpread5";
		this.fpSpread5.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread5_Sheet1 });
		this.fpSpread5.Size = new System.Drawing.Size(200, 100);
		this.fpSpread5.TabIndex = 0;
		this.fpSpread5_Sheet1.Reset();
		this.fpSpread5_Sheet1.SheetName = "Sheet1";
		this.fpSpread5_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread5_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread5_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread5_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread5_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread5_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread5_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread5_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread5_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread5_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread5_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread5_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage5.Controls.Add(this.fpSpread6);
		this._ssTab_TabPage5.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage5.Name = "_ssTab_TabPage5";
		this._ssTab_TabPage5.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage5.TabIndex = 5;
		this._ssTab_TabPage5.Text = "5";
		this.fpSpread6.AccessibleDescription = "";
		this.fpSpread6.Location = new System.Drawing.Point(258, 140);
		this.fpSpread6.Name = "fpSpread6";
		this.fpSpread6.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread6_Sheet1 });
		this.fpSpread6.Size = new System.Drawing.Size(200, 100);
		this.fpSpread6.TabIndex = 0;
		this.fpSpread6_Sheet1.Reset();
		this.fpSpread6_Sheet1.SheetName = "Sheet1";
		this.fpSpread6_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread6_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread6_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread6_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread6_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread6_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread6_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread6_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread6_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread6_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread6_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread6_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage6.Controls.Add(this.fpSpread7);
		this._ssTab_TabPage6.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage6.Name = "_ssTab_TabPage6";
		this._ssTab_TabPage6.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage6.TabIndex = 6;
		this._ssTab_TabPage6.Text = "Tab 6";
		this.fpSpread7.AccessibleDescription = "";
		this.fpSpread7.Location = new System.Drawing.Point(223, 168);
		this.fpSpread7.Name = "fpSpread7";
		this.fpSpread7.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread7_Sheet1 });
		this.fpSpread7.Size = new System.Drawing.Size(200, 100);
		this.fpSpread7.TabIndex = 0;
		this.fpSpread7_Sheet1.Reset();
		this.fpSpread7_Sheet1.SheetName = "Sheet1";
		this.fpSpread7_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread7_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread7_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread7_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread7_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread7_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread7_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread7_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread7_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread7_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread7_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread7_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage7.Controls.Add(this.fpSpread8);
		this._ssTab_TabPage7.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage7.Name = "_ssTab_TabPage7";
		this._ssTab_TabPage7.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage7.TabIndex = 7;
		this._ssTab_TabPage7.Text = "Tab 7";
		this.fpSpread8.AccessibleDescription = "";
		this.fpSpread8.Location = new System.Drawing.Point(197, 187);
		this.fpSpread8.Name = "fpSpread8";
		this.fpSpread8.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread8_Sheet1 });
		this.fpSpread8.Size = new System.Drawing.Size(200, 100);
		this.fpSpread8.TabIndex = 0;
		this.fpSpread8_Sheet1.Reset();
		this.fpSpread8_Sheet1.SheetName = "Sheet1";
		this.fpSpread8_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread8_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread8_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread8_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread8_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread8_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread8_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread8_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread8_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread8_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread8_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread8_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage8.Controls.Add(this.fpSpread9);
		this._ssTab_TabPage8.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage8.Name = "_ssTab_TabPage8";
		this._ssTab_TabPage8.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage8.TabIndex = 8;
		this._ssTab_TabPage8.Text = "Tab 8";
		this.fpSpread9.AccessibleDescription = "";
		this.fpSpread9.Location = new System.Drawing.Point(264, 123);
		this.fpSpread9.Name = "fpSpread9";
		this.fpSpread9.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread9_Sheet1 });
		this.fpSpread9.Size = new System.Drawing.Size(200, 100);
		this.fpSpread9.TabIndex = 0;
		this.fpSpread9_Sheet1.Reset();
		this.fpSpread9_Sheet1.SheetName = "Sheet1";
		this.fpSpread9_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread9_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread9_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread9_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread9_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread9_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread9_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread9_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread9_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread9_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread9_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread9_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage9.Controls.Add(this.fpSpread10);
		this._ssTab_TabPage9.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage9.Name = "_ssTab_TabPage9";
		this._ssTab_TabPage9.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage9.TabIndex = 9;
		this._ssTab_TabPage9.Text = "Tab 9";
		this.fpSpread10.AccessibleDescription = "";
		this.fpSpread10.Location = new System.Drawing.Point(98, 154);
		this.fpSpread10.Name = "fpSpread10";
		this.fpSpread10.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread10_Sheet1 });
		this.fpSpread10.Size = new System.Drawing.Size(200, 100);
		this.fpSpread10.TabIndex = 0;
		this.fpSpread10_Sheet1.Reset();
		this.fpSpread10_Sheet1.SheetName = "Sheet1";
		this.fpSpread10_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread10_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread10_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread10_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread10_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread10_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread10_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread10_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread10_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread10_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread10_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread10_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage10.Controls.Add(this.fpSpread11);
		this._ssTab_TabPage10.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage10.Name = "_ssTab_TabPage10";
		this._ssTab_TabPage10.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage10.TabIndex = 10;
		this._ssTab_TabPage10.Text = "Tab 10";
		this.fpSpread11.AccessibleDescription = "";
		this.fpSpread11.Location = new System.Drawing.Point(184, 227);
		this.fpSpread11.Name = "fpSpread11";
		this.fpSpread11.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread11_Sheet1 });
		this.fpSpread11.Size = new System.Drawing.Size(200, 100);
		this.fpSpread11.TabIndex = 0;
		this.fpSpread11_Sheet1.Reset();
		this.fpSpread11_Sheet1.SheetName = "Sheet1";
		this.fpSpread11_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread11_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread11_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread11_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread11_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread11_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread11_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread11_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread11_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread11_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread11_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread11_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage11.Controls.Add(this.fpSpread12);
		this._ssTab_TabPage11.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage11.Name = "_ssTab_TabPage11";
		this._ssTab_TabPage11.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage11.TabIndex = 11;
		this._ssTab_TabPage11.Text = "Tab 11";
		this.fpSpread12.AccessibleDescription = "";
		this.fpSpread12.Location = new System.Drawing.Point(75, 163);
		this.fpSpread12.Name = "fpSpread12";
		this.fpSpread12.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread12_Sheet1 });
		this.fpSpread12.Size = new System.Drawing.Size(200, 100);
		this.fpSpread12.TabIndex = 0;
		this.fpSpread12_Sheet1.Reset();
		this.fpSpread12_Sheet1.SheetName = "Sheet1";
		this.fpSpread12_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread12_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread12_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread12_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread12_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread12_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread12_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread12_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread12_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread12_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread12_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread12_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage12.Controls.Add(this.fpSpread13);
		this._ssTab_TabPage12.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage12.Name = "_ssTab_TabPage12";
		this._ssTab_TabPage12.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage12.TabIndex = 12;
		this._ssTab_TabPage12.Text = "Tab 12";
		this.fpSpread13.AccessibleDescription = "";
		this.fpSpread13.Location = new System.Drawing.Point(100, 148);
		this.fpSpread13.Name = "fpSpread13";
		this.fpSpread13.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread13_Sheet1 });
		this.fpSpread13.Size = new System.Drawing.Size(200, 100);
		this.fpSpread13.TabIndex = 0;
		this.fpSpread13_Sheet1.Reset();
		this.fpSpread13_Sheet1.SheetName = "Sheet1";
		this.fpSpread13_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread13_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread13_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread13_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread13_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread13_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread13_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread13_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread13_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread13_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread13_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread13_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage13.Controls.Add(this.fpSpread14);
		this._ssTab_TabPage13.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage13.Name = "_ssTab_TabPage13";
		this._ssTab_TabPage13.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage13.TabIndex = 13;
		this._ssTab_TabPage13.Text = "Tab 13";
		this.fpSpread14.AccessibleDescription = "";
		this.fpSpread14.Location = new System.Drawing.Point(168, 200);
		this.fpSpread14.Name = "fpSpread14";
		this.fpSpread14.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread14_Sheet1 });
		this.fpSpread14.Size = new System.Drawing.Size(200, 100);
		this.fpSpread14.TabIndex = 0;
		this.fpSpread14_Sheet1.Reset();
		this.fpSpread14_Sheet1.SheetName = "Sheet1";
		this.fpSpread14_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread14_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread14_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread14_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread14_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread14_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread14_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread14_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread14_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread14_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread14_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread14_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage14.Controls.Add(this.fpSpread15);
		this._ssTab_TabPage14.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage14.Name = "_ssTab_TabPage14";
		this._ssTab_TabPage14.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage14.TabIndex = 14;
		this._ssTab_TabPage14.Text = "Tab 14";
		this.fpSpread15.AccessibleDescription = "";
		this.fpSpread15.Location = new System.Drawing.Point(107, 104);
		this.fpSpread15.Name = "fpSpread15";
		this.fpSpread15.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread15_Sheet1 });
		this.fpSpread15.Size = new System.Drawing.Size(200, 100);
		this.fpSpread15.TabIndex = 0;
		this.fpSpread15_Sheet1.Reset();
		this.fpSpread15_Sheet1.SheetName = "Sheet1";
		this.fpSpread15_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread15_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread15_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread15_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread15_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread15_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread15_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread15_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread15_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread15_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread15_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread15_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage15.Controls.Add(this.fpSpread16);
		this._ssTab_TabPage15.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage15.Name = "_ssTab_TabPage15";
		this._ssTab_TabPage15.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage15.TabIndex = 15;
		this._ssTab_TabPage15.Text = "Tab 15";
		this.fpSpread16.AccessibleDescription = "";
		this.fpSpread16.Location = new System.Drawing.Point(57, 75);
		this.fpSpread16.Name = "fpSpread16";
		this.fpSpread16.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread16_Sheet1 });
		this.fpSpread16.Size = new System.Drawing.Size(200, 100);
		this.fpSpread16.TabIndex = 0;
		this.fpSpread16_Sheet1.Reset();
		this.fpSpread16_Sheet1.SheetName = "Sheet1";
		this.fpSpread16_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread16_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread16_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread16_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread16_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread16_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread16_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread16_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread16_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread16_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread16_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread16_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage16.Controls.Add(this.fpSpread17);
		this._ssTab_TabPage16.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage16.Name = "_ssTab_TabPage16";
		this._ssTab_TabPage16.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage16.TabIndex = 16;
		this._ssTab_TabPage16.Text = "Tab 16";
		this.fpSpread17.AccessibleDescription = "";
		this.fpSpread17.Location = new System.Drawing.Point(89, 101);
		this.fpSpread17.Name = "fpSpread17";
		this.fpSpread17.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread17_Sheet1 });
		this.fpSpread17.Size = new System.Drawing.Size(200, 100);
		this.fpSpread17.TabIndex = 0;
		this.fpSpread17_Sheet1.Reset();
		this.fpSpread17_Sheet1.SheetName = "Sheet1";
		this.fpSpread17_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread17_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread17_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread17_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread17_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread17_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread17_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread17_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread17_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread17_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread17_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread17_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage17.Controls.Add(this.fpSpread18);
		this._ssTab_TabPage17.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage17.Name = "_ssTab_TabPage17";
		this._ssTab_TabPage17.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage17.TabIndex = 17;
		this._ssTab_TabPage17.Text = "Tab 17";
		this.fpSpread18.AccessibleDescription = "";
		this.fpSpread18.Location = new System.Drawing.Point(127, 107);
		this.fpSpread18.Name = "fpSpread18";
		this.fpSpread18.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread18_Sheet1 });
		this.fpSpread18.Size = new System.Drawing.Size(200, 100);
		this.fpSpread18.TabIndex = 0;
		this.fpSpread18_Sheet1.Reset();
		this.fpSpread18_Sheet1.SheetName = "Sheet1";
		this.fpSpread18_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread18_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread18_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread18_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread18_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread18_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread18_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread18_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread18_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread18_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread18_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread18_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage18.Controls.Add(this.fpSpread19);
		this._ssTab_TabPage18.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage18.Name = "_ssTab_TabPage18";
		this._ssTab_TabPage18.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage18.TabIndex = 18;
		this._ssTab_TabPage18.Text = "Tab 18";
		this.fpSpread19.AccessibleDescription = "";
		this.fpSpread19.Location = new System.Drawing.Point(126, 137);
		this.fpSpread19.Name = "fpSpread19";
		this.fpSpread19.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread19_Sheet1 });
		this.fpSpread19.Size = new System.Drawing.Size(200, 100);
		this.fpSpread19.TabIndex = 0;
		this.fpSpread19_Sheet1.Reset();
		this.fpSpread19_Sheet1.SheetName = "Sheet1";
		this.fpSpread19_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread19_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread19_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread19_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread19_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread19_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread19_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread19_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread19_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread19_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread19_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread19_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		this._ssTab_TabPage19.Controls.Add(this.fpSpread20);
		this._ssTab_TabPage19.Location = new System.Drawing.Point(10, 40);
		this._ssTab_TabPage19.Name = "_ssTab_TabPage19";
		this._ssTab_TabPage19.Size = new System.Drawing.Size(868, 341);
		this._ssTab_TabPage19.TabIndex = 19;
		this._ssTab_TabPage19.Text = "Tab 19";
		this.fpSpread20.AccessibleDescription = "";
		this.fpSpread20.Location = new System.Drawing.Point(144, 131);
		this.fpSpread20.Name = "fpSpread20";
		this.fpSpread20.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[1] { this.fpSpread20_Sheet1 });
		this.fpSpread20.Size = new System.Drawing.Size(200, 100);
		this.fpSpread20.TabIndex = 0;
		this.fpSpread20_Sheet1.Reset();
		this.fpSpread20_Sheet1.SheetName = "Sheet1";
		this.fpSpread20_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fpSpread20_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
		this.fpSpread20_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
		this.fpSpread20_Sheet1.ColumnHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.ColumnHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
		this.fpSpread20_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.DefaultStyle.Locked = false;
		this.fpSpread20_Sheet1.FilterBar.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.FilterBar.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.FilterBar.DefaultStyle.Locked = false;
		this.fpSpread20_Sheet1.FilterBarHeaderStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.FilterBarHeaderStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.FilterBarHeaderStyle.Locked = false;
		this.fpSpread20_Sheet1.RowHeader.DefaultStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.RowHeader.DefaultStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.RowHeader.DefaultStyle.Locked = false;
		this.fpSpread20_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
		this.fpSpread20_Sheet1.SheetCornerStyle.Locked = false;
		this.fpSpread20_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fpSpread20_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		base.AutoScaleDimensions = new System.Drawing.SizeF(16f, 32f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.SystemColors.Control;
		base.ClientSize = new System.Drawing.Size(888, 442);
		base.Controls.Add(this.ssTab);
		base.Controls.Add(this.tBar);
		this.Font = new System.Drawing.Font("Arial", 8f);
		base.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
		base.Location = new System.Drawing.Point(4, 30);
		base.Name = "frmGISGateDifference";
		this.RightToLeft = System.Windows.Forms.RightToLeft.No;
		this.Text = "GIS Data Difference";
		base.Resize += new System.EventHandler(frmGISGateDifference_Resize);
		this.tBar.ResumeLayout(false);
		this.tBar.PerformLayout();
		this.ssTab.ResumeLayout(false);
		this._ssTab_TabPage0.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread1).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread1_Sheet1).EndInit();
		this._ssTab_TabPage1.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread2).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread2_Sheet1).EndInit();
		this._ssTab_TabPage2.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread3).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread3_Sheet1).EndInit();
		this._ssTab_TabPage3.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread4).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread4_Sheet1).EndInit();
		this._ssTab_TabPage4.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread5).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread5_Sheet1).EndInit();
		this._ssTab_TabPage5.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread6).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread6_Sheet1).EndInit();
		this._ssTab_TabPage6.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread7).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread7_Sheet1).EndInit();
		this._ssTab_TabPage7.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread8).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread8_Sheet1).EndInit();
		this._ssTab_TabPage8.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread9).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread9_Sheet1).EndInit();
		this._ssTab_TabPage9.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread10).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread10_Sheet1).EndInit();
		this._ssTab_TabPage10.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread11).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread11_Sheet1).EndInit();
		this._ssTab_TabPage11.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread12).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread12_Sheet1).EndInit();
		this._ssTab_TabPage12.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread13).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread13_Sheet1).EndInit();
		this._ssTab_TabPage13.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread14).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread14_Sheet1).EndInit();
		this._ssTab_TabPage14.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread15).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread15_Sheet1).EndInit();
		this._ssTab_TabPage15.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread16).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread16_Sheet1).EndInit();
		this._ssTab_TabPage16.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread17).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread17_Sheet1).EndInit();
		this._ssTab_TabPage17.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread18).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread18_Sheet1).EndInit();
		this._ssTab_TabPage18.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread19).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread19_Sheet1).EndInit();
		this._ssTab_TabPage19.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.fpSpread20).EndInit();
		((System.ComponentModel.ISupportInitialize)this.fpSpread20_Sheet1).EndInit();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
