/*
 * Hosts a WinForms panel that draws a pressure-zone graph in two diagram views: an elevation view
 * (dgvPZM) and a connection view (dgvPZMOverview). A combo box on each view's toolbar switches
 * between the two views, and a collapsible right-hand split panel shows a two-column grid of zone
 * details. Callers run Init once to configure the diagram and grid, then LoadData. LoadData builds
 * a ZoneGraph, fills both diagrams through the rendering singleton and shows the first zone's
 * details. The fields _zoneGraph, _settings and _curZone carry that loaded state between the
 * toolbar, resize and node-click handlers, and ClearGraph drops it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using Obvebex.MindFusion.Diagramming;
using Obvebex.MindFusion.Diagramming.WinForms;
using ZentaRio.HaMapSrv;
using NorvaTix.HaPZMSrv.Forms;
using NorvaTix.HaPZMSrv.MassBalance;
using NorvaTix.HaPZMSrv.Properties;
using NorvaTix.HaPZMSrv.Schematic;
using NorvaTix.HaPZMSrv.Schematic.Element;
using NorvaTix.HaPZMSrv.Schematic.UI;
using Microsoft.VisualBasic;

namespace NorvaTix.HaPZMSrv.Controls
{
    /// <summary>
    /// 水头压力区关系
    /// </summary>
    public class conDocWinSchematic : UserControl
    {
        /// <summary>
        /// Zone graph built by LoadData and set back to null by ClearGraph. The toolbar handler and
        /// the resize handler return early while it is null.
        /// </summary>
        ZoneGraph _zoneGraph = null;

        /// <summary>
        /// Rendering settings, created anew by each LoadData and replaced by whatever the layout
        /// settings form returns. The node-click handlers read its HighlightOpt, so it must be set
        /// before nodes are clicked.
        /// </summary>
        CHaPZMSchematicRenderingSettings _settings = null;

        /// <summary>
        /// Zone treated as current. LoadData sets it to the first zone, and ShowOverview, which
        /// runs at the end of LoadData, sets it back to null. A click in the connection view sets
        /// it again, and the resize handler passes it to ResizeGraph while the details panel button
        /// is checked.
        /// </summary>
        PressureZone _curZone = null;

        /// <summary>
        /// Lower zoom bound for the mouse wheel: a zoom-out is ignored while ZoomFactor is already
        /// below 10.
        /// </summary>
        float _minZoomFactor = 10f;

        /// <summary>
        /// Upper zoom bound: a zoom-in is ignored once ZoomFactor is above 1000. The test runs
        /// before the step is applied, so one wheel step can still carry the factor past either
        /// bound.
        /// </summary>
        float _maxZoomFactor = 1000f;

        #region 窗体初始化、数据清理和加载

        /// <summary>
        /// 初始化一个新实例
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public conDocWinSchematic()
        {
            // Only builds the controls. Init and then LoadData must still run before the diagrams
            // show anything.
            InitializeComponent();
        }

        /// <summary>
        /// 默认初始化
        /// </summary>
        public static conDocWinSchematic Default
        {
            get
            {
                try
                {
                    // On first use, creates an instance and runs the Load handler directly, which
                    // stores that same instance in defaultInstance. Later calls return the stored
                    // instance.
                    if (defaultInstance == null)
                    {
                        defaultInstance = new conDocWinSchematic();
                        defaultInstance.conDocWinSchematic_Load(null, null);
                    }
                }
                catch (Exception globalExceptionVariable)
                {
                    // An error during creation is shown in a message box, and the property then
                    // returns whatever defaultInstance holds at that moment, which can be null.
                    MessageBox.Show(globalExceptionVariable.Message);
                }
                return defaultInstance;
            }
        }
        /// <summary>
        /// Shared instance returned by Default. conDocWinSchematic_Load also writes it, so any
        /// instance that raises Load becomes the default.
        /// </summary>
        private static conDocWinSchematic defaultInstance;

        /// <summary>
        /// 重置窗体
        /// </summary>
        public static void Reset()
        {
            // There is nothing to reset if no default instance exists yet.
            if (defaultInstance == null) return;

            // A false result from ClearGraph is reported in the output window instead of being
            // thrown.
            if (!defaultInstance.ClearGraph())
                CMsgSrv.SysMsg(
                       "Reset System Schematic panel failed",
                       CHaMsgInfo.MsgType.Error, 
                       CHaMsgInfo.MsgPlace.OutputWindow, 
                       MsgBoxStyle.Information, 
                       false);
        }

        /// <summary>
        /// 初始化（只用来删除本地图形）
        /// </summary>
        private bool ClearGraph()
        {
            // Clears both diagrams and restores zoom 100, collapses the details panel, unchecks
            // both detail buttons, drops the loaded state and resets the CHaPZMRendering2
            // singleton. Any exception turns into a false result.
            try
            {
                if (dgvPZM.Diagram != null)
                {
                    dgvPZM.Diagram.ClearAll();
                    dgvPZM.ZoomFactor = 100;
                }

                if (dgvPZMOverview.Diagram != null)
                {
                    dgvPZMOverview.Diagram.ClearAll();
                    dgvPZMOverview.ZoomFactor = 100;
                }
                
                // The two detail buttons must match Panel2Collapsed, because ShowOverview2 decides
                // what to do from their checked state.
                tsbtnShowOveview2.Checked = tsbtnShowOveview.Checked = false;
                splitSchematic.Panel2Collapsed = true;

                _settings = null;
                _curZone = null;
                _zoneGraph = null;

                // The result of the rendering reset becomes the result of the whole clear.
                return CHaPZMRendering2.Instance.Reset();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // The designer creates both toolbars disabled, and they only become usable once this
            // method has run.
            dgPZM.ClearAll();

            // use cascading route as default link shape (default)
            this.dgPZM.LinkShape = LinkShape.Cascading;

            //default behaviors
            dgPZM.LinkCrossings = Obvebex.MindFusion.Diagramming.LinkCrossings.Arcs;
            dgPZM.ShapeHandlesStyle = Obvebex.MindFusion.Diagramming.HandlesStyle.HatchFrame;
            dgPZM.AdjustmentHandlesSize = 0.5f;

            // With single selection and DelKeyAction.None, the Delete key removes nothing from
            // either view.
            this.dgPZM.Selection.AllowMultipleSelection = false;
            this.dgvPZM.DelKeyAction = Obvebex.MindFusion.Diagramming.DelKeyAction.None;
            this.dgvPZMOverview.DelKeyAction = Obvebex.MindFusion.Diagramming.DelKeyAction.None;

            this.tspOverview.Enabled = this.tspView.Enabled = true;
            this.splitSchematic.Panel2Collapsed = true;
            this.tsbtnShowOveview.Checked = this.tsbtnShowOveview2.Checked = false;

            // Setting both combos to index 0 raises tscbxSelview_SelectedIndexChanged, which ends
            // with the elevation panel filling Panel1. The handler only runs if an index actually
            // changes.
            this.tscbxSelviewConn.SelectedIndex = this.tscbxSelviewElev.SelectedIndex = 0;

            // Builds the label column of the details grid that RefreshInfoPanel later fills.
            InitSpd();
       }

        /// <summary>
        /// 初始化视图面板
        /// </summary>
        private void InitSpd()
        {
            // 初始化输入变量
            CHaStrHandle strHandle = new CHaStrHandle();

            // 禁用左右选择切换
            spdZoneDetails.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(
                new FarPoint.Win.Spread.Keystroke(Keys.Enter, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
            spdZoneDetails.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(
                new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.None), FarPoint.Win.Spread.SpreadActions.MoveToNextRow);
            spdZoneDetails.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused).Put(
                new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.Shift), FarPoint.Win.Spread.SpreadActions.MoveToPreviousRow);

            //在鼠标第二次点击的时候才开始编辑单元格
            spdZoneDetails.EditModeReplace = true;
            // Together with EditModeReplace, this keeps the grid in edit mode. The loop at the end
            // of this method makes every cell static, so nothing can actually be edited.
            spdZoneDetails.EditModePermanent = true;
            spdZoneDetails.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentColumn;

            //设置设计时的属性
            spdZoneDetails.ActiveSheet.SetColumnWidth(0, 96);

            int col, row;

            //索引属性项
            FarPoint.Win.Spread.CellType.TextCellType indexCol = new FarPoint.Win.Spread.CellType.TextCellType();
            indexCol.Static = true;//可以禁止编辑单元格
            // The width of column 1 is provisional: splitSchematic_Panel2_Resize sets both column
            // widths from the panel width.
            spdZoneDetails.ActiveSheet.Columns[1].Width = spdZoneDetails.ActiveSheet.Columns[1].GetPreferredWidth();
            //属性值
            FarPoint.Win.Spread.CellType.TextCellType textCol = new FarPoint.Win.Spread.CellType.TextCellType();
            textCol.Static = false;

            col = 0;
            row = -1;
            
            //设置属性项单元格类型
            spdZoneDetails.ActiveSheet.Columns[0].CellType = indexCol;

            //定义冻结项
            spdZoneDetails.ActiveSheet.FrozenColumnCount = 1;
            // Freezing the first column and the first row keeps the labels and the Zone ID row in
            // view while the grid scrolls vertically.
            spdZoneDetails.ActiveSheet.FrozenRowCount = 1;
            spdZoneDetails.ActiveSheet.LockForeColor = ColorTranslator.FromOle(Microsoft.VisualBasic.Information.RGB(128, 128, 128));

            col = 1;
            row = -1;

            //设置行列数
            spdZoneDetails.ActiveSheet.ColumnCount = 2;
            // The 24 rows hold the 23 labels below in rows 0 to 22, which leaves the last row
            // empty.
            spdZoneDetails.ActiveSheet.RowCount = 24;
            spdZoneDetails.ActiveSheet.ColumnHeaderVisible = false;
            spdZoneDetails.ActiveSheet.RowHeaderVisible = false;
            spdZoneDetails.TextTipPolicy = FarPoint.Win.Spread.TextTipPolicy.Fixed;
            spdZoneDetails.SuspendLayout();

            //设置对齐方式
            spdZoneDetails.ActiveSheet.Columns[col].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            // The vertical scrollbar is always shown because the resize handler subtracts its
            // width when it sizes the columns.
            spdZoneDetails.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Always;
            spdZoneDetails.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
            spdZoneDetails.ResumeLayout();

            row = 0;
            col = 0;

            // Row 0 (Zone ID) is bold in both columns. The Font check skips the bold styling when
            // the control has no font.
            if (spdZoneDetails.Font != null)
            {
                spdZoneDetails.ActiveSheet.Cells[row, 0].Font = new Font(spdZoneDetails.Font, FontStyle.Bold);
                spdZoneDetails.ActiveSheet.Cells[row, 1].Font = new Font(spdZoneDetails.Font, FontStyle.Bold);
            }
            // Labels go into column 0 in exactly the order in which RefreshInfoPanel writes values
            // into column 1. Adding or moving a row means changing both lists together.
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Zone ID";

            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Description";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Modification Time";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Output Time";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Area";
            // Row 5, Total Inflow, is made bold. The five row++ steps above have moved row to 5.
            if (spdZoneDetails.Font != null)
            {
                spdZoneDetails.ActiveSheet.Cells[row, 0].Font = new Font(spdZoneDetails.Font, FontStyle.Bold);
                spdZoneDetails.ActiveSheet.Cells[row, 1].Font = new Font(spdZoneDetails.Font, FontStyle.Bold);
            }
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Total Inflow";
            // Row 6, Total Outflow, is made bold as well.
            if (spdZoneDetails.Font != null)
            {
                spdZoneDetails.ActiveSheet.Cells[row, 0].Font = new Font(spdZoneDetails.Font, FontStyle.Bold);
                spdZoneDetails.ActiveSheet.Cells[row, 1].Font = new Font(spdZoneDetails.Font, FontStyle.Bold);
            }
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Total Outflow";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Pipe Length";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Min. Pressure";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Max. Pressure";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Min. Elevation";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Max. Elevation";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Min. Head";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Max. Head";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Start Node";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Total Nodes";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Total Links";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Total Nodes With No Elevation";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Total Nodes With No Demand";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Positive Demand";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Negative Demand";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Min. Water Quality";
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = "Max. Water Quality";

            // Every cell in both columns gets the static text type, which makes the whole grid
            // read-only.
            for (int i = 0; i < spdZoneDetails.ActiveSheet.Rows.Count; i++)
            {
                for (int j = 0; j < spdZoneDetails.ActiveSheet.Columns.Count; j++)
                {
                    spdZoneDetails.ActiveSheet.Cells[i, j].CellType = indexCol;
                }
            }
        }

        /// <summary>
        /// Writes the values of one zone into column 1, row by row, in the label order set up in
        /// InitSpd. The zone must not be null. Numbers are formatted with two decimals and the unit
        /// from mdlHaPZMSrv.PZMUnits; for example, an Inflow of 12.3 becomes "12.30" followed by a
        /// space and the Flow unit. Nullable values leave the cell empty when they are null. The
        /// method returns true.
        /// </summary>
        private bool RefreshInfoPanel(PressureZone zone)
        {
            int row = 0, col = 1;

            IDictionary<string, string> units = mdlHaPZMSrv.PZMUnits();

            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.ZoneID;
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.Description;
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.LastRun;
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.OutTime;
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.AreaType;
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.Inflow.ToString("f2") + " " + units["Flow"];
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.Outflow.ToString("f2") + " " + units["Flow"];
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.PipeLength.ToString("f2") + " " + units["Length"];
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = (zone.MinPressure == null) ? "" : zone.MinPressure.Value.ToString("f2") + " " + units["Pressure"];
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = (zone.MaxPressure == null) ? "" : zone.MaxPressure.Value.ToString("f2") + " " + units["Pressure"];
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.MinElevation.ToString("f2") + " " + units["Length"];
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.MaxElevation.ToString("f2") + " " + units["Length"];
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = (zone.MinHead == null) ? "" : zone.MinHead.Value.ToString("f2") + " " + units["Length"];
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = (zone.MaxHead == null) ? "" : zone.MaxHead.Value.ToString("f2") + " " + units["Length"];
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.StartNode;
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.TotalNodes.ToString();
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.TotalLinks.ToString();
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.NoElevationNodes.ToString();
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.NoDemandNodes.ToString();
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.PositiveDemand.ToString("f2") + " " + units["Flow"];
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = zone.NegativeDemand.ToString("f2") + " " + units["Flow"];
            // Water quality values are shown without a unit.
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = (zone.MinQuality == null) ? "" : zone.MinQuality.Value.ToString("f2");
            spdZoneDetails.ActiveSheet.Cells[row++, col].Text = (zone.MaxQuality == null) ? "" : zone.MaxQuality.Value.ToString("f2");
            return true;
        }

        /// <summary>
        /// 数据处理
        /// </summary>
        public bool LoadData()
        {
            // Runs the load in stages that each continue only if ret is still true: build the zone
            // graph, require at least one zone, show the first zone, render and fit the elevation
            // view, then render the connection view. The progress bar advances to 30, 60 and 90
            // and is reset in finally, even when the load fails.
            try
            {
                bool ret = false;

                CHaProgressBarSrv.Instance.InitProBar("Generating System Schematic graph...",
                    0, 100, 0, 0, 100);

                // Only the elevation diagram is cleared here, because ShowOverview clears the
                // connection diagram itself.
                dgPZM.ClearAll();

                dgvPZM.ZoomFactor = 100;

                splitSchematic.Panel2Collapsed = true;
                tsbtnShowOveview.Checked = tsbtnShowOveview2.Checked = false;

                // Fresh default settings on each load discard any choice made earlier in the
                // layout settings form.
                _settings = new CHaPZMSchematicRenderingSettings();

                _zoneGraph = new ZoneGraph();

                CHaProgressBarSrv.Instance.StepProBar(30);

                ret = _zoneGraph.BuildPressureZoneGraph();

                // A graph that builds but has no zones counts as a failure.
                if (ret) ret = _zoneGraph.ZoneCount != 0; 

                if (ret)
                {
                    // First is safe here because the zone count was checked to be non-zero just
                    // above.
                    _curZone = _zoneGraph.Zones.First();

                    ret = _curZone != null;
                }

                if (ret)
                    RefreshInfoPanel(_curZone);

                CHaProgressBarSrv.Instance.StepProBar(60);

                //到这里必须保证：do not throw more excetpions！
                if (ret)
                {
                    //内部函数会做清理打散工作
                    ret = CHaPZMSchematicRendering.Instance.FillGraph(dgvPZM, _zoneGraph, _settings);

                    // Reuses the toolbar handler with the fit button as sender. _zoneGraph is
                    // already set, so the handler runs: it fits the view and disables the fit
                    // button until the next scroll.
                    tsbtnTools_Click(tsbtnFitToDoc, null);//这里fit to doc是可以的
                }

                CHaProgressBarSrv.Instance.StepProBar(90);

                // ShowOverview also clears _curZone, even though the grid still shows the first
                // zone.
                if (ret)
                    ret = ShowOverview();

                // A staged failure is reported once in the output window, and an exception is
                // reported with its full text. In both cases the method returns false.
                if (!ret) CMsgSrv.SysMsg("Load System Schematic data failed",
                        CHaMsgInfo.MsgType.Error, 
                        CHaMsgInfo.MsgPlace.OutputWindow,
                        MsgBoxStyle.Information, 
                        false);

                return ret;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Load System Schematic data failed:\r\n" + ex.ToString(),
                       CHaMsgInfo.MsgType.Error,
                        CHaMsgInfo.MsgPlace.OutputWindow,
                        MsgBoxStyle.Information,
                        false);
                return false;
            }
            finally
            {
                CHaProgressBarSrv.Instance.ResetProBar();
            }
        }
        #endregion

        /// <summary>
        /// 选择视图控制（主要是SelectedIndexCanged）
        /// </summary>
        private void tscbxSelview_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both combos, one on each toolbar, choose between the same two views and are kept in
            // step. Index 0 shows the elevation panel and any other index shows the connection
            // panel. For example, picking index 1 in the elevation combo shows the connection
            // panel and sets the connection combo to 1. That raises this handler again, and the
            // second call returns at the name check.
            ToolStripComboBox cbx = (ToolStripComboBox)sender;

            if (cbx.SelectedIndex == 0)
            {
                // The elevation combo sits on the elevation panel, so index 0 there needs no
                // change. This return also ends the repeat call raised by the sync assignment
                // below.
                if (cbx.Name == tscbxSelviewElev.Name) return;

                this.pnlElevView.Visible = true;
                this.pnlElevView.Dock = DockStyle.Fill;

                this.pnlConnView.Visible = false; ;
                this.pnlConnView.Dock = DockStyle.None;

                tscbxSelviewElev.SelectedIndex = 0;
                return;
            }

            // Same reasoning for the connection combo: index 1 there is already showing, and this
            // return stops the repeat call raised from the other combo.
            if (cbx.Name == tscbxSelviewConn.Name) return;

            this.pnlConnView.Visible = true;
            this.pnlConnView.Dock = DockStyle.Fill;

            this.pnlElevView.Visible = false; ;
            this.pnlElevView.Dock = DockStyle.None;

            tscbxSelviewConn.SelectedIndex = 1;
        }

        #region 示意图视图控制命令
        /// <summary>
        /// 点击示意图按钮
        /// </summary>
        private void tsbtnTools_Click(object sender, EventArgs e)
        {
            // One click handler for every toolbar button, dispatched on the sender's Name, so
            // renaming a button breaks its case. The sender must be a ToolStripButton. It does
            // nothing before LoadData has built a graph. Every call first puts the main view back
            // into Modify behaviour, so Pan lasts only until the next toolbar click.
            if(_zoneGraph == null) return;

            this.dgvPZM.Behavior = Behavior.Modify;

            switch (((ToolStripButton)sender).Name)
            {
                case "tsbtnSaveAs":
                    SaveGraph();
                    break;
                case "tsbtnOpen":
                    OpenGraph();
                    break;
                case "tsbtnZoomIn":
                    this.dgvPZM.ZoomIn();
                    // After a zoom step, ResizeToFitItems refits the diagram bounds to its items.
                    this.dgvPZM.Diagram.ResizeToFitItems(2);
                    break;
                case "tsbtnZoomOut":
                    this.dgvPZM.ZoomOut();
                    this.dgvPZM.Diagram.ResizeToFitItems(2);
                    break;
                case "tsbtnPan":
                    this.dgvPZM.Behavior = Behavior.Pan;
                    this.tsbtnSelect.Checked = false;
                    this.tsbtnPan.Checked = true;
                    break;
                case "tsbtnSelect":
                    this.dgvPZM.Behavior = Behavior.Modify;
                    this.tsbtnPan.Checked = false;
                    this.tsbtnSelect.Checked = true;
                    break;
                case "tsbtnFitToDoc":
                    this.dgvPZM.ZoomToFit();
                    // Fit disables its own button, and dgvPZM_ScrollChanged enables it again once
                    // the view scrolls.
                    this.tsbtnFitToDoc.Enabled = false;
                    break;
                case "tsbtnConnFitToDoc":
                    this.dgvPZMOverview.ZoomToFit();
                    break;
                case "tsbtnClearColorCode":
                    CHaMapBaseSrv.Instance.ClearEventGeometry();
                    break;
                case "tsbtnAutoZoom":
                    // The checked state is toggled here by hand, and the node-click handlers read
                    // it to decide whether to zoom the map.
                    this.tsbtnAutoZoom.Checked = !this.tsbtnAutoZoom.Checked;
                    break;
                case "tsbtnZoomInOveview":
                    this.dgvPZMOverview.ZoomIn();
                    this.dgvPZMOverview.Diagram.ResizeToFitItems(5);
                    break;
                case "tsbtnZoomOutOveview":
                    this.dgvPZMOverview.ZoomOut();
                    this.dgvPZMOverview.Diagram.ResizeToFitItems(5);
                    break;
                case "tsbtnShowOveview2":
                case "tsbtnShowOveview":
                    // Both detail buttons share one toggle, which keeps them in step.
                    this.ShowOverview2();
                    break;
                case "tsbtnExportToPdfElev":
                    CHaPZMSchematicRendering.Instance.ExportToPDF();
                    break;
                case "tsbtnLayoutSettings":
                    this.OpenLayoutSettingForm();
                    break;
            }
        }

        /// <summary>
        /// 保存示意图
        /// </summary>
        private void SaveGraph()
        {
            // Saves the elevation diagram to an XML file the user picks. Cancelling the dialog
            // does nothing.
            SaveFileDialog frm = new SaveFileDialog();
            frm.Filter = "XML Files(*.xml)|*.xml";

            if (frm.ShowDialog() == DialogResult.OK)
            {
                // The control is disabled during SaveToXml so it cannot be used mid-save. It is
                // enabled again even if the save throws.
                base.Enabled = false;
                try
                {
                    this.dgvPZM.SaveToXml(frm.FileName);
                    CMsgSrv.Instance.Msg("Save Schematic Configuration File to " + frm.FileName + ".",
                      CHaMsgInfo.MsgType.Normal,
                      CHaMsgInfo.MsgPlace.Both,
                      MsgBoxStyle.Information,
                      false,
                      true,
                      "System Schematics");
                }
                finally
                {
                    base.Enabled = true;
                }
            }
        }

        private void OpenGraph()
        {
            // Loads an XML diagram into the elevation view and then passes the current zone graph
            // to the rendering singleton's ReloadGraph. It can only be reached after LoadData,
            // because the toolbar handler returns while _zoneGraph is null.
            OpenFileDialog frm = new OpenFileDialog();
            frm.Filter = "XML Files(*.xml)|*.xml";

            if (frm.ShowDialog() == DialogResult.OK)
            {
                this.dgvPZM.LoadFromXml(frm.FileName);
                CHaPZMSchematicRendering.Instance.ReloadGraph(_zoneGraph);
            }
        }
        #endregion

        #region 视图概览和详情控制（Overview and Details）
        /// <summary>
        /// 内部函数用来展示(Showing)OverView中的节点
        /// </summary>
        private bool ShowOverview()
        {
            // Redraws the connection diagram from _zoneGraph. It then zooms to a rectangle at the
            // origin that has the view's aspect ratio and takes its width or height from the
            // diagram bounds. It returns true.
            this.dgPZMOverview.ClearAll();

            CHaPZMSchematicRendering.Instance.FillOverview(dgvPZMOverview, _zoneGraph);

            // 调整Overview的显示比例（最好）
            double orgRatio = this.dgvPZMOverview.Width * 1.0 / this.dgvPZMOverview.Height;// 所在窗体的width和height的比值
            // Example: a view 800 by 400 (ratio 2) with diagram bounds 100 by 80 (ratio 1.25)
            // takes the first branch and gives a 100 by 50 rectangle. A view 400 by 800 (ratio
            // 0.5) takes the second branch and gives 40 by 80.
            double curRatio = this.dgPZMOverview.Bounds.Width * 1.0 / this.dgPZMOverview.Bounds.Height;// 当前视图的总高度和总宽度（用底层相对坐标系）

            RectangleF newRect = new RectangleF();//默认是0，左边都显示出来

            if (orgRatio > curRatio)//orgRatio > curRatio 的说明应用区比较矮胖
            {
                newRect = new RectangleF(0, 0,
                    this.dgPZMOverview.Bounds.Width,
                    Convert.ToSingle(this.dgPZMOverview.Bounds.Width / orgRatio));
            }
            else//修正，应用区比较高瘦
            {
                newRect = new RectangleF(0, 0,
                    Convert.ToSingle(this.dgPZMOverview.Bounds.Height * orgRatio),
                    this.dgPZMOverview.Bounds.Height);
            }
            // Inflate grows each side by 1.2, so 100 by 50 becomes 102.4 by 52.4 starting at
            // (-1.2, -1.2).
            newRect.Inflate(1.2f, 1.2f);
            this.dgvPZMOverview.ZoomToRect(newRect);
            if (this.dgvPZMOverview.ZoomFactor >= 100f) this.dgvPZMOverview.ZoomFactor = 100f;//不要自动放大了

            // After LoadData, no zone counts as current until one is clicked in the connection
            // view.
            _curZone = null;

            return true;
        }

        /// <summary>
        /// 显示Overview
        /// </summary>
        private bool ShowOverview2()
        {
            // Toggles the details panel: a checked button collapses Panel2 and an unchecked one
            // expands it. Both buttons are then flipped, which only stays correct while they start
            // out equal, as Init, LoadData and ClearGraph leave them.
            if (tsbtnShowOveview.Checked)
            {
                this.splitSchematic.Panel2Collapsed = true;
            }
            else
            {
                this.splitSchematic.Panel2Collapsed = false;
            }

            this.tsbtnShowOveview.Checked = !this.tsbtnShowOveview.Checked;
            this.tsbtnShowOveview2.Checked = !this.tsbtnShowOveview2.Checked;

            return true;
        }

        /// <summary>
        /// 添加鼠标滚轮事件
        /// </summary>
        private void diagamView_MouseWheel(object sender, MouseEventArgs args)
        {
            // Shared by both diagram views, and zooms around the mouse pointer. The document point
            // under the cursor is read before and after ZoomFactor changes, and the scroll
            // position is shifted by the difference so that point stays under the pointer.
            DiagramView diagramView = sender as DiagramView;
            float delta = args.Delta;

            if (diagramView.ZoomFactor < _minZoomFactor && delta < 0 || diagramView.ZoomFactor > _maxZoomFactor && delta > 0) return;

            PointF beforePoint = diagramView.ClientToDoc(args.Location);

            // Example: one wheel notch (Delta 120) with 3 scroll lines gives 120 * 3 / 90 = 4, so
            // ZoomFactor rises by 4. A downward notch lowers it by 4.
            int num = (int)(args.Delta * SystemInformation.MouseWheelScrollLines / 90f);
            diagramView.ZoomFactor += num;

            PointF afterPoint = diagramView.ClientToDoc(args.Location);

            // Horizontal scroll is held at 0 instead of going negative, while vertical scroll is
            // adjusted without that limit.
            if (diagramView.ScrollX - afterPoint.X + beforePoint.X >= 0)
                diagramView.ScrollX -= afterPoint.X - beforePoint.X;
            else
                diagramView.ScrollX = 0;

            diagramView.ScrollY -= afterPoint.Y - beforePoint.Y;

            diagramView.HScrollBar.Visible = true;
            diagramView.VScrollBar.Visible = true;
        }

        /// <summary>
        /// 调整splitContainer的距离（最好调成转移动态可以调整）
        /// </summary>
        private void splitSchematic_Panel2_Resize(object sender, EventArgs e)
        {
            // Splits the width of the details panel between the two grid columns. The label column
            // keeps its preferred width while the usable width is more than twice that, and
            // otherwise gets half. Example: panel width 400, scrollbar 17, border 1 gives 381
            // usable. A preferred width of 150 fits, so the columns are 150 and 400 - 150 - 17 =
            // 233. A preferred width of 200 does not, giving 190 and 193.
            int width = this.splitSchematic.Panel2.Width;
            int totalCellWidth = width - SystemInformation.VerticalScrollBarWidth - 2 * SystemInformation.BorderSize.Width;
            if (totalCellWidth < 0) totalCellWidth = 0;

            spdZoneDetails.SuspendLayout();
            int indexColWidth = (int)spdZoneDetails.ActiveSheet.GetPreferredColumnWidth(0);
            if (totalCellWidth > 2 * indexColWidth)
                spdZoneDetails.ActiveSheet.SetColumnWidth(0, indexColWidth);
            else
            {
                indexColWidth = totalCellWidth / 2;
                spdZoneDetails.ActiveSheet.SetColumnWidth(0, totalCellWidth / 2);
            }

            int otherColWidth = width - indexColWidth - SystemInformation.VerticalScrollBarWidth;
            if (otherColWidth < 0) otherColWidth = 0;
            spdZoneDetails.ActiveSheet.SetColumnWidth(1, otherColWidth);
            spdZoneDetails.ResumeLayout();
        }
        #endregion

        /// <summary>
        /// 点击节点时的处理事件的
        /// </summary>
        private async void dgPZM_NodeSelected(object sender, NodeEventArgs e)
        {
            //清理画在地图上的颜色编码（无异常抛出）
            CHaMapSrv.Instance.SelectClearMap(false);

            // Handles a click in the elevation diagram. A zone node is highlighted on the map,
            // optionally zoomed to, and shown in the grid, and the details panel opens. A device
            // node is optionally zoomed to and then colour-coded. Other tags are ignored. Because
            // the handler is async void, an exception from an awaited map call is raised on the UI
            // context, not returned to a caller.
            if (e.Node.Tag != null)
            {
                if (e.Node.Tag is PressureZoneUI)
                {
                    var clickedzone = e.Node.Tag as PressureZoneUI;

                    //开始染色（有异常抛出的）
                    if (_settings.HighlightOpt == HighlightOption.MapSelection)
                        await CHaPZMSchematicMapping.Instance.SelectZone(clickedzone);
                    else
                        await CHaPZMSchematicMapping.Instance.ColorCodeZone(clickedzone);

                    if (this.tsbtnAutoZoom.Checked)
                    {
                        ZoneBoundary boundary = clickedzone.Zone.Boundary;
                        // The map zooms only when all four boundary values exist. A partial
                        // boundary leaves the map extent unchanged.
                        if (boundary.XMin.HasValue && boundary.XMax.HasValue && boundary.YMin.HasValue && boundary.YMax.HasValue)
                            await CHaZoom.ZoomToBox(
                                boundary.XMin.Value, boundary.YMin.Value,
                                boundary.XMax.Value, boundary.YMax.Value,
                                true, true);
                    }

                    RefreshInfoPanel(clickedzone.Zone);

                    // The panel is opened through the toolbar handler so that both detail buttons
                    // stay in step.
                    if (!tsbtnShowOveview.Checked)
                        tsbtnTools_Click(tsbtnShowOveview, null);
                    
                }
                else if (e.Node.Tag is DeviceUI)
                {
                    var clicedDevice = e.Node.Tag as DeviceUI;

                    if (clicedDevice == null) return;

                    // A device without network elements gets neither a zoom nor colour coding.
                    if (clicedDevice.NetWorkElements == null || clicedDevice.NetWorkElements.Count == 0) return;

                    //缩放到设备
                    if (this.tsbtnAutoZoom.Checked)
                    {
                        // For several elements, the zoom box spans the min and max of their
                        // coordinates, starting from opposite extremes. For example, elements at
                        // (10,5) and (30,20) give the box (10,5) to (30,20).
                        if (clicedDevice.NetWorkElements.Count > 1)
                        {
                            double xmax = double.MinValue, ymax = double.MinValue, xmin = double.MaxValue, ymin = double.MaxValue;

                            foreach (NetworkElement ne in clicedDevice.NetWorkElements)
                            {
                                var coordinate = CHaPZMSchematicTopology.Instance.GetElementCoordinate(ne.ID, false);
                                xmax = Math.Max(xmax, coordinate.Item1);
                                ymax = Math.Max(ymax, coordinate.Item2);
                                xmin = Math.Min(xmin, coordinate.Item1);
                                ymin = Math.Min(ymin, coordinate.Item2);
                            }

                            await CHaZoom.ZoomToBox(xmin, ymin, xmax, ymax, true, true);
                        }
                        else
                        {
                            // A single element is zoomed to as a point in the active map's spatial
                            // reference, so an active map view is needed.
                            var coordinate = CHaPZMSchematicTopology.Instance.GetElementCoordinate(clicedDevice.NetWorkElements.First().ID, false);
                            await CHaZoom.ZoomToPoint(MapPointBuilderEx.CreateMapPoint(coordinate.Item1, coordinate.Item2, MapView.Active.Map.SpatialReference), true);
                        }
                    }

                    //染色
                    await CHaPZMSchematicMapping.Instance.ColorCodeElement(clicedDevice, true);
                }
            }
        }

        /// <summary>
        /// 选择Overview中的分区
        /// </summary>
        private async void dgPZMOverview_NodeSelected(object sender, NodeEventArgs e)
        {
            // Handles a click in the connection view. For a zone node that has a Zone, it makes
            // that zone current, shows its details, opens the panel, highlights it on the map and
            // zooms when auto zoom is on. Unlike the elevation handler, the grid and panel are
            // updated before the awaited map calls.
            CHaMapBaseSrv.Instance.ClearEventGeometry();

            if (e.Node.Tag != null && e.Node.Tag is PressureZoneUI)
            {
                var clickedzone = e.Node.Tag as PressureZoneUI;

                if (clickedzone.Zone != null)
                {
                    _curZone = clickedzone.Zone;

                    RefreshInfoPanel(clickedzone.Zone);

                    if (!tsbtnShowOveview2.Checked)
                        tsbtnTools_Click(tsbtnShowOveview2, null);

                    //开始染色（有异常抛出的）
                    if (_settings.HighlightOpt == HighlightOption.MapSelection)
                        await CHaPZMSchematicMapping.Instance.SelectZone(clickedzone);
                    else
                        await CHaPZMSchematicMapping.Instance.ColorCodeZone(clickedzone);

                    if (this.tsbtnAutoZoom.Checked)
                    {
                        ZoneBoundary boundary = clickedzone.Zone.Boundary;
                        if (boundary.XMin.HasValue && boundary.XMax.HasValue && boundary.YMin.HasValue && boundary.YMax.HasValue)
                            await CHaZoom.ZoomToBox(
                                boundary.XMin.Value, boundary.YMin.Value,
                                boundary.XMax.Value, boundary.YMax.Value,
                                true, true);
                    }
                }
            }
        }

        /// <summary>
        /// 双击节点时的处理事件的
        /// </summary>
        private void dgPZM_NodeDoubleClicked(object sender, NodeEventArgs e)
        {
            // A double-click on a zone node opens the results dialog modally for that zone ID,
            // using the PZM configuration.
            if (e.Node.Tag != null && e.Node.Tag is PressureZoneUI)
            {
                var clickedzone = e.Node.Tag as PressureZoneUI;

                if (clickedzone.Zone != null)
                {
                    frmPressureZoneResults frm = new frmPressureZoneResults();

                    var config = mdlHaPZMSrv.PZMConfig();

                    frm.Init(config, clickedzone.Zone.ZoneID);

                    frm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 最大化窗体
        /// </summary>
        private void conDocWinSchematic_SizeChanged(object sender, EventArgs e)
        {
            // Re-renders through ResizeGraph on every resize once a graph with at least one zone
            // has loaded. OpenLayoutSettingForm also calls it directly.
            if (_zoneGraph == null) return;

            if (_zoneGraph.ZoneCount == 0) return;

            // With the details panel button checked, the current zone is passed, or null if there
            // is none. Otherwise null is passed and the elevation view is repainted.
            if (tsbtnShowOveview.Checked)
            {
                if (_curZone != null)
                    CHaPZMSchematicRendering.Instance.ResizeGraph(_zoneGraph, _curZone, _settings);
                else
                    CHaPZMSchematicRendering.Instance.ResizeGraph(_zoneGraph, null, _settings);
            }
            else
            {
                CHaPZMSchematicRendering.Instance.ResizeGraph(_zoneGraph, null, _settings);

                dgvPZM.Refresh();
            }
        }

        /// <summary>
        /// 布局设置
        /// </summary>
        private void OpenLayoutSettingForm()
        {
            // Gives the current settings to the form and shows it modally only if Init succeeds.
            // The form's Settings are taken back whatever the dialog result, and then everything
            // is re-rendered through the resize handler.
            frmSchematicLayoutSettings frm = new frmSchematicLayoutSettings(_zoneGraph);

            frm.Settings = _settings;

            if (frm.Init())
            {
                frm.ShowDialog();

                _settings = frm.Settings;

                conDocWinSchematic_SizeChanged(null, null);
            }
        }

        /// <summary>
        /// 水平滚动
        /// </summary>
        private void dgvPZM_ScrollChanged(object sender, EventArgs e)
        {
            // Keeps the tick labels aligned with the horizontal scroll offset and re-enables Fit
            // To Document, which the fit command had disabled.
            CHaPZMSchematicRendering.Instance.MoveTickLabel(dgvPZM.ScrollX);

            if (!this.tsbtnFitToDoc.Enabled) this.tsbtnFitToDoc.Enabled = true;
        }

        /// <summary>
        /// 加载事件
        /// </summary>
        private void conDocWinSchematic_Load(object sender, EventArgs e)
        {
            // Makes the loaded instance the shared default. Default also calls this directly right
            // after construction.
            defaultInstance = this;
        }

        #region 窗体设计器生成的代码

        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private IContainer components = null;

        private ToolStrip tspView;
        private ToolStripButton tsbtnZoomIn;
        private ToolStripButton tsbtnZoomOut;
        private ToolStripButton tsbtnFitToDoc;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tsbtnClearColorCode;
        private ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// This button and tsbtnShowOveview2, one per toolbar, toggle the details panel and are
        /// kept at the same Checked value.
        /// </summary>
        private ToolStripButton tsbtnShowOveview;
        private GroupBox grpDetails;
        private ToolStripButton tsbtnLayoutSettings;
        private Panel pnlOverviewContent;
        private ToolStrip tspOverview;
        private ToolStripButton tsbtnZoomInOveview;
        private ToolStripButton tsbtnZoomOutOveview;
        /// <summary>
        /// Checked by default, and node clicks zoom the map only while it stays checked.
        /// </summary>
        private ToolStripButton tsbtnAutoZoom;
        private ToolStripButton tsbtnSaveAs;
        private ToolStripButton tsbtnOpen;
        private ToolStripButton tsbtnPan;
        private ToolStripButton tsbtnSelect;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripLabel lblZoomFactor;
        /// <summary>
        /// Elevation view, whose diagram dgPZM is filled by LoadData and can be saved to or loaded
        /// from XML.
        /// </summary>
        private DiagramView dgvPZM;
        private Diagram dgPZM;
        /// <summary>
        /// Connection view, whose diagram dgPZMOverview is filled by ShowOverview.
        /// </summary>
        private DiagramView dgvPZMOverview;
        private Diagram dgPZMOverview;
        /// <summary>
        /// Panel1 holds the elevation and connection panels, Panel2 holds the details group box,
        /// and collapsing Panel2 hides the details.
        /// </summary>
        private SplitContainer splitSchematic;
        private ToolStripButton tsbtnShowOveview2;
        /// <summary>
        /// Details grid with labels in column 0 and values in column 1.
        /// </summary>
        private FarPoint.Win.Spread.FpSpread spdZoneDetails;
        private FarPoint.Win.Spread.SheetView spdZoneDetails_Sheet1;
        /// <summary>
        /// View selectors with matching items, one on each toolbar, that
        /// tscbxSelview_SelectedIndexChanged keeps in step.
        /// </summary>
        private ToolStripComboBox tscbxSelviewElev;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripComboBox tscbxSelviewConn;
        private Panel pnlConnView;
        private Panel pnlElevView;
        private ToolStripButton tsbtnConnFitToDoc;
        private ToolStripButton tsbtnExportToPdfElev;
        private ToolStripButton tsbtnExportToPdfConn;

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container before the base control.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Both toolbars start disabled until Init, and every toolbar button
        /// except the hidden print button on the connection toolbar is wired to tsbtnTools_Click.
        /// The views, diagrams, grid panel and the control itself are connected to the handlers
        /// above.
        /// </summary>
        private void InitializeComponent()
        {
            this.tspView = new ToolStrip();
            this.tscbxSelviewElev = new ToolStripComboBox();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.tsbtnZoomIn = new ToolStripButton();
            this.tsbtnZoomOut = new ToolStripButton();
            this.tsbtnSelect = new ToolStripButton();
            this.tsbtnPan = new ToolStripButton();
            this.tsbtnFitToDoc = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.tsbtnSaveAs = new ToolStripButton();
            this.tsbtnOpen = new ToolStripButton();
            this.tsbtnExportToPdfElev = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.tsbtnClearColorCode = new ToolStripButton();
            this.tsbtnAutoZoom = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.tsbtnLayoutSettings = new ToolStripButton();
            this.tsbtnShowOveview = new ToolStripButton();
            this.lblZoomFactor = new ToolStripLabel();
            this.dgvPZM = new DiagramView();
            this.dgPZM = new Diagram();
            this.grpDetails = new GroupBox();
            this.spdZoneDetails = new FarPoint.Win.Spread.FpSpread((FarPoint.Win.Spread.LegacyBehaviors)29);
            this.spdZoneDetails_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.dgvPZMOverview = new DiagramView();
            this.dgPZMOverview = new Diagram();
            this.tspOverview = new ToolStrip();
            this.tscbxSelviewConn = new ToolStripComboBox();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.tsbtnZoomInOveview = new ToolStripButton();
            this.tsbtnZoomOutOveview = new ToolStripButton();
            this.tsbtnConnFitToDoc = new ToolStripButton();
            this.tsbtnExportToPdfConn = new ToolStripButton();
            this.tsbtnShowOveview2 = new ToolStripButton();
            this.pnlOverviewContent = new Panel();
            this.splitSchematic = new SplitContainer();
            this.pnlElevView = new Panel();
            this.pnlConnView = new Panel();
            this.tspView.SuspendLayout();
            this.grpDetails.SuspendLayout();
            ((ISupportInitialize)(this.spdZoneDetails)).BeginInit();
            ((ISupportInitialize)(this.spdZoneDetails_Sheet1)).BeginInit();
            this.tspOverview.SuspendLayout();
            this.pnlOverviewContent.SuspendLayout();
            ((ISupportInitialize)(this.splitSchematic)).BeginInit();
            this.splitSchematic.Panel1.SuspendLayout();
            this.splitSchematic.Panel2.SuspendLayout();
            this.splitSchematic.SuspendLayout();
            this.pnlElevView.SuspendLayout();
            this.pnlConnView.SuspendLayout();
            this.SuspendLayout();
            // 
            // tspView
            // 
            this.tspView.Enabled = false;
            this.tspView.Items.AddRange(new ToolStripItem[] {
                this.tscbxSelviewElev,
                this.toolStripSeparator4,
                this.tsbtnZoomIn,
                this.tsbtnZoomOut,
                this.tsbtnSelect,
                this.tsbtnPan,
                this.tsbtnFitToDoc,
                this.toolStripSeparator3,
                this.tsbtnSaveAs,
                this.tsbtnOpen,
                this.tsbtnExportToPdfElev,
                this.toolStripSeparator1,
                this.tsbtnClearColorCode,
                this.tsbtnAutoZoom,
                this.toolStripSeparator2,
                this.tsbtnLayoutSettings,
                this.tsbtnShowOveview,
                this.lblZoomFactor});
            this.tspView.Location = new Point(0, 0);
            this.tspView.Name = "tspView";
            this.tspView.Padding = new Padding(0, 0, 6, 0);
            this.tspView.Size = new Size(3581, 51);
            this.tspView.TabIndex = 0;
            this.tspView.Text = "toolStrip1";
            // 
            // tscbxSelviewElev
            // 
            this.tscbxSelviewElev.DropDownStyle = ComboBoxStyle.DropDownList;
            this.tscbxSelviewElev.FlatStyle = FlatStyle.System;
            this.tscbxSelviewElev.Items.AddRange(new object[] {
                "Elevation View",
                "Connection View"});
            this.tscbxSelviewElev.Name = "tscbxSelviewElev";
            this.tscbxSelviewElev.Size = new Size(336, 51);
            this.tscbxSelviewElev.SelectedIndexChanged += new EventHandler(this.tscbxSelview_SelectedIndexChanged);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(6, 51);
            // 
            // tsbtnZoomIn
            // 
            this.tsbtnZoomIn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnZoomIn.Image = Resources.SchematicZoomIn;
            this.tsbtnZoomIn.ImageTransparentColor = Color.Magenta;
            this.tsbtnZoomIn.Name = "tsbtnZoomIn";
            this.tsbtnZoomIn.Size = new Size(58, 44);
            this.tsbtnZoomIn.Text = "Zoom In";
            this.tsbtnZoomIn.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // tsbtnZoomOut
            // 
            this.tsbtnZoomOut.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnZoomOut.Image = Resources.SchematicZoomOut;
            this.tsbtnZoomOut.ImageTransparentColor = Color.Magenta;
            this.tsbtnZoomOut.Name = "tsbtnZoomOut";
            this.tsbtnZoomOut.Size = new Size(58, 44);
            this.tsbtnZoomOut.Text = "Zoom Out";
            this.tsbtnZoomOut.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // tsbtnSelect
            // 
            this.tsbtnSelect.Checked = true;
            this.tsbtnSelect.CheckState = CheckState.Checked;
            this.tsbtnSelect.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnSelect.Image = Resources.SchematicSelect;
            this.tsbtnSelect.ImageTransparentColor = Color.Magenta;
            this.tsbtnSelect.Name = "tsbtnSelect";
            this.tsbtnSelect.Size = new Size(58, 44);
            this.tsbtnSelect.Text = "Select";
            this.tsbtnSelect.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // tsbtnPan
            // 
            this.tsbtnPan.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnPan.Image = Resources.SchematicSelect;
            this.tsbtnPan.ImageTransparentColor = Color.Magenta;
            this.tsbtnPan.Name = "tsbtnPan";
            this.tsbtnPan.Size = new Size(58, 44);
            this.tsbtnPan.Text = "Pan";
            this.tsbtnPan.Visible = false;
            this.tsbtnPan.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // tsbtnFitToDoc
            // 
            this.tsbtnFitToDoc.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnFitToDoc.Image = Resources.SchematicZoomToFit;
            this.tsbtnFitToDoc.ImageTransparentColor = Color.Magenta;
            this.tsbtnFitToDoc.Name = "tsbtnFitToDoc";
            this.tsbtnFitToDoc.Size = new Size(58, 44);
            this.tsbtnFitToDoc.Text = "Fit To Document";
            this.tsbtnFitToDoc.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 51);
            // 
            // tsbtnSaveAs
            // 
            this.tsbtnSaveAs.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnSaveAs.Image = Resources.SchematicSaveAs;
            this.tsbtnSaveAs.ImageTransparentColor = Color.Magenta;
            this.tsbtnSaveAs.Name = "tsbtnSaveAs";
            this.tsbtnSaveAs.Size = new Size(58, 44);
            this.tsbtnSaveAs.Text = "Save Current Diagram";
            this.tsbtnSaveAs.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // tsbtnOpen
            // 
            this.tsbtnOpen.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnOpen.Image = Resources.SchematicOpen;
            this.tsbtnOpen.ImageTransparentColor = Color.Magenta;
            this.tsbtnOpen.Name = "tsbtnOpen";
            this.tsbtnOpen.Size = new Size(58, 44);
            this.tsbtnOpen.Text = "Open Existing Diagram";
            this.tsbtnOpen.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // tsbtnExportToPdfElev
            // 
            this.tsbtnExportToPdfElev.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnExportToPdfElev.Image = Resources.SchematicPrintPreview;
            this.tsbtnExportToPdfElev.ImageTransparentColor = Color.Magenta;
            this.tsbtnExportToPdfElev.Name = "tsbtnExportToPdfElev";
            this.tsbtnExportToPdfElev.Size = new Size(58, 44);
            this.tsbtnExportToPdfElev.Text = "Print";
            this.tsbtnExportToPdfElev.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 51);
            // 
            // tsbtnClearColorCode
            // 
            this.tsbtnClearColorCode.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnClearColorCode.Image = Resources.SchematicClearColorCode;
            this.tsbtnClearColorCode.ImageTransparentColor = Color.Magenta;
            this.tsbtnClearColorCode.Name = "tsbtnClearColorCode";
            this.tsbtnClearColorCode.Size = new Size(58, 44);
            this.tsbtnClearColorCode.Text = "Clear Color Code on Map";
            this.tsbtnClearColorCode.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // tsbtnAutoZoom
            // 
            this.tsbtnAutoZoom.Checked = true;
            this.tsbtnAutoZoom.CheckState = CheckState.Checked;
            this.tsbtnAutoZoom.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnAutoZoom.Image = Resources.SchematicAutoZoom;
            this.tsbtnAutoZoom.ImageTransparentColor = Color.Magenta;
            this.tsbtnAutoZoom.Name = "tsbtnAutoZoom";
            this.tsbtnAutoZoom.Size = new Size(58, 44);
            this.tsbtnAutoZoom.Text = "Auto Zoom";
            this.tsbtnAutoZoom.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 51);
            // 
            // tsbtnLayoutSettings
            // 
            this.tsbtnLayoutSettings.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnLayoutSettings.Image = Resources.SchematicLayoutSettings;
            this.tsbtnLayoutSettings.ImageTransparentColor = Color.Magenta;
            this.tsbtnLayoutSettings.Name = "tsbtnLayoutSettings";
            this.tsbtnLayoutSettings.Size = new Size(58, 44);
            this.tsbtnLayoutSettings.Text = "Layout Settings";
            this.tsbtnLayoutSettings.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // tsbtnShowOveview
            // 
            this.tsbtnShowOveview.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnShowOveview.Image = Resources.SchematicOverviewWindow;
            this.tsbtnShowOveview.ImageTransparentColor = Color.Magenta;
            this.tsbtnShowOveview.Name = "tsbtnShowOveview";
            this.tsbtnShowOveview.Size = new Size(58, 44);
            this.tsbtnShowOveview.Text = "Show Details";
            this.tsbtnShowOveview.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // lblZoomFactor
            // 
            this.lblZoomFactor.Name = "lblZoomFactor";
            this.lblZoomFactor.Size = new Size(178, 44);
            this.lblZoomFactor.Text = "ZoomFactor";
            this.lblZoomFactor.Visible = false;
            // 
            // dgvPZM
            // 
            this.dgvPZM.Behavior = Behavior.Modify;
            this.dgvPZM.Diagram = this.dgPZM;
            this.dgvPZM.Dock = DockStyle.Fill;
            this.dgvPZM.Location = new Point(0, 51);
            this.dgvPZM.Margin = new Padding(8, 9, 8, 9);
            this.dgvPZM.Name = "dgvPZM";
            this.dgvPZM.Size = new Size(3581, 2330);
            this.dgvPZM.TabIndex = 1;
            this.dgvPZM.Text = "diagramView1";
            this.dgvPZM.ScrollChanged += new EventHandler(this.dgvPZM_ScrollChanged);
            this.dgvPZM.MouseWheel += new MouseEventHandler(this.diagamView_MouseWheel);
            // 
            // dgPZM
            // 
            this.dgPZM.BackBrush = new Obvebex.MindFusion.Drawing.SolidBrush("#FFFFFFFF");
            this.dgPZM.TouchThreshold = 0F;
            this.dgPZM.NodeDoubleClicked += new EventHandler<NodeEventArgs>(this.dgPZM_NodeDoubleClicked);
            this.dgPZM.NodeSelected += new EventHandler<NodeEventArgs>(this.dgPZM_NodeSelected);
            // 
            // grpDetails
            // 
            this.grpDetails.Controls.Add(this.spdZoneDetails);
            this.grpDetails.Dock = DockStyle.Fill;
            this.grpDetails.Location = new Point(0, 0);
            this.grpDetails.Margin = new Padding(8, 9, 8, 9);
            this.grpDetails.Name = "grpDetails";
            this.grpDetails.Padding = new Padding(8, 9, 8, 9);
            this.grpDetails.Size = new Size(941, 2381);
            this.grpDetails.TabIndex = 2;
            this.grpDetails.TabStop = false;
            this.grpDetails.Text = "Details";
            // 
            // spdZoneDetails
            // 
            this.spdZoneDetails.AccessibleDescription = "";
            this.spdZoneDetails.Dock = DockStyle.Fill;
            this.spdZoneDetails.Location = new Point(8, 49);
            this.spdZoneDetails.Margin = new Padding(8, 9, 8, 9);
            this.spdZoneDetails.Name = "spdZoneDetails";
            this.spdZoneDetails.RowHeaderAutoWidthMax = -1;
            this.spdZoneDetails.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
                this.spdZoneDetails_Sheet1});
            this.spdZoneDetails.Size = new Size(925, 2323);
            this.spdZoneDetails.TabIndex = 0;
            // 
            // spdZoneDetails_Sheet1
            // 
            this.spdZoneDetails_Sheet1.Reset();
            this.spdZoneDetails_Sheet1.SheetName = "Sheet1";
            this.spdZoneDetails_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.spdZoneDetails_Sheet1.ColumnFooter.DefaultStyle.BackColor = Color.Empty;
            this.spdZoneDetails_Sheet1.ColumnFooter.DefaultStyle.ForeColor = Color.Empty;
            this.spdZoneDetails_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
            this.spdZoneDetails_Sheet1.ColumnFooterSheetCornerStyle.BackColor = Color.Empty;
            this.spdZoneDetails_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = Color.Empty;
            this.spdZoneDetails_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
            this.spdZoneDetails_Sheet1.ColumnHeader.DefaultStyle.BackColor = Color.Empty;
            this.spdZoneDetails_Sheet1.ColumnHeader.DefaultStyle.ForeColor = Color.Empty;
            this.spdZoneDetails_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
            this.spdZoneDetails_Sheet1.DefaultStyle.BackColor = Color.Empty;
            this.spdZoneDetails_Sheet1.DefaultStyle.ForeColor = Color.Empty;
            this.spdZoneDetails_Sheet1.DefaultStyle.Locked = false;
            this.spdZoneDetails_Sheet1.FilterBar.DefaultStyle.BackColor = Color.Empty;
            this.spdZoneDetails_Sheet1.FilterBar.DefaultStyle.ForeColor = Color.Empty;
            this.spdZoneDetails_Sheet1.FilterBar.DefaultStyle.Locked = false;
            this.spdZoneDetails_Sheet1.FilterBarHeaderStyle.BackColor = Color.Empty;
            this.spdZoneDetails_Sheet1.FilterBarHeaderStyle.ForeColor = Color.Empty;
            this.spdZoneDetails_Sheet1.FilterBarHeaderStyle.Locked = false;
            this.spdZoneDetails_Sheet1.RowHeader.DefaultStyle.BackColor = Color.Empty;
            this.spdZoneDetails_Sheet1.RowHeader.DefaultStyle.ForeColor = Color.Empty;
            this.spdZoneDetails_Sheet1.RowHeader.DefaultStyle.Locked = false;
            this.spdZoneDetails_Sheet1.Rows.Default.Height = 42F;
            this.spdZoneDetails_Sheet1.SheetCornerStyle.BackColor = Color.Empty;
            this.spdZoneDetails_Sheet1.SheetCornerStyle.ForeColor = Color.Empty;
            this.spdZoneDetails_Sheet1.SheetCornerStyle.Locked = false;
            this.spdZoneDetails_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.spdZoneDetails_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // dgvPZMOverview
            // 
            this.dgvPZMOverview.Behavior = Behavior.Modify;
            this.dgvPZMOverview.Diagram = this.dgPZMOverview;
            this.dgvPZMOverview.Dock = DockStyle.Fill;
            this.dgvPZMOverview.Location = new Point(0, 51);
            this.dgvPZMOverview.Margin = new Padding(8, 9, 8, 9);
            this.dgvPZMOverview.Name = "dgvPZMOverview";
            this.dgvPZMOverview.Size = new Size(3581, 2330);
            this.dgvPZMOverview.TabIndex = 2;
            this.dgvPZMOverview.MouseWheel += new MouseEventHandler(this.diagamView_MouseWheel);
            // 
            // dgPZMOverview
            // 
            this.dgPZMOverview.BackBrush = new Obvebex.MindFusion.Drawing.SolidBrush("#FFFFFFFF");
            this.dgPZMOverview.TouchThreshold = 0F;
            this.dgPZMOverview.NodeSelected += new EventHandler<NodeEventArgs>(this.dgPZMOverview_NodeSelected);
            // 
            // tspOverview
            // 
            this.tspOverview.Enabled = false;
            this.tspOverview.ImageScalingSize = new Size(40, 40);
            this.tspOverview.Items.AddRange(new ToolStripItem[] {
                this.tscbxSelviewConn,
                this.toolStripSeparator5,
                this.tsbtnZoomInOveview,
                this.tsbtnZoomOutOveview,
                this.tsbtnConnFitToDoc,
                this.tsbtnExportToPdfConn,
                this.tsbtnShowOveview2});
            this.tspOverview.Location = new Point(0, 0);
            this.tspOverview.Name = "tspOverview";
            this.tspOverview.Padding = new Padding(0, 0, 6, 0);
            this.tspOverview.Size = new Size(3581, 51);
            this.tspOverview.TabIndex = 1;
            this.tspOverview.Text = "toolStrip1";
            // 
            // tscbxSelviewConn
            // 
            this.tscbxSelviewConn.DropDownStyle = ComboBoxStyle.DropDownList;
            this.tscbxSelviewConn.FlatStyle = FlatStyle.System;
            this.tscbxSelviewConn.Items.AddRange(new object[] {
                "Elevation View",
                "Connection View"});
            this.tscbxSelviewConn.Name = "tscbxSelviewConn";
            this.tscbxSelviewConn.Size = new Size(336, 51);
            this.tscbxSelviewConn.SelectedIndexChanged += new EventHandler(this.tscbxSelview_SelectedIndexChanged);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new Size(6, 51);
            // 
            // tsbtnZoomInOveview
            // 
            this.tsbtnZoomInOveview.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnZoomInOveview.Image = Resources.SchematicZoomIn;
            this.tsbtnZoomInOveview.ImageTransparentColor = Color.Magenta;
            this.tsbtnZoomInOveview.Name = "tsbtnZoomInOveview";
            this.tsbtnZoomInOveview.Size = new Size(58, 44);
            this.tsbtnZoomInOveview.Text = "Zoom In Overview";
            this.tsbtnZoomInOveview.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // tsbtnZoomOutOveview
            // 
            this.tsbtnZoomOutOveview.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnZoomOutOveview.Image = Resources.SchematicZoomOut;
            this.tsbtnZoomOutOveview.ImageTransparentColor = Color.Magenta;
            this.tsbtnZoomOutOveview.Name = "tsbtnZoomOutOveview";
            this.tsbtnZoomOutOveview.Size = new Size(58, 44);
            this.tsbtnZoomOutOveview.Text = "Zoom Out Overview";
            this.tsbtnZoomOutOveview.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // tsbtnConnFitToDoc
            // 
            this.tsbtnConnFitToDoc.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnConnFitToDoc.Image = Resources.SchematicZoomToFit;
            this.tsbtnConnFitToDoc.ImageTransparentColor = Color.Magenta;
            this.tsbtnConnFitToDoc.Name = "tsbtnConnFitToDoc";
            this.tsbtnConnFitToDoc.Size = new Size(58, 44);
            this.tsbtnConnFitToDoc.Text = "Fit To Document";
            this.tsbtnConnFitToDoc.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // tsbtnExportToPdfConn
            // 
            this.tsbtnExportToPdfConn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnExportToPdfConn.Image = Resources.SchematicExportToPdf;
            this.tsbtnExportToPdfConn.ImageTransparentColor = Color.Magenta;
            this.tsbtnExportToPdfConn.Name = "tsbtnExportToPdfConn";
            this.tsbtnExportToPdfConn.Size = new Size(58, 44);
            this.tsbtnExportToPdfConn.Text = "Print";
            this.tsbtnExportToPdfConn.Visible = false;
            // 
            // tsbtnShowOveview2
            // 
            this.tsbtnShowOveview2.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbtnShowOveview2.Image = Resources.SchematicOverviewWindow;
            this.tsbtnShowOveview2.ImageTransparentColor = Color.Magenta;
            this.tsbtnShowOveview2.Name = "tsbtnShowOveview2";
            this.tsbtnShowOveview2.Size = new Size(58, 44);
            this.tsbtnShowOveview2.Text = "Show Details";
            this.tsbtnShowOveview2.Click += new EventHandler(this.tsbtnTools_Click);
            // 
            // pnlOverviewContent
            // 
            this.pnlOverviewContent.Controls.Add(this.grpDetails);
            this.pnlOverviewContent.Dock = DockStyle.Fill;
            this.pnlOverviewContent.Location = new Point(0, 0);
            this.pnlOverviewContent.Margin = new Padding(8, 9, 8, 9);
            this.pnlOverviewContent.Name = "pnlOverviewContent";
            this.pnlOverviewContent.Size = new Size(941, 2381);
            this.pnlOverviewContent.TabIndex = 3;
            // 
            // splitSchematic
            // 
            this.splitSchematic.Dock = DockStyle.Fill;
            this.splitSchematic.Location = new Point(0, 0);
            this.splitSchematic.Margin = new Padding(8, 9, 8, 9);
            this.splitSchematic.Name = "splitSchematic";
            this.splitSchematic.Panel1.Controls.Add(this.pnlElevView);
            this.splitSchematic.Panel1.Controls.Add(this.pnlConnView);
            this.splitSchematic.Panel1MinSize = 400;
            this.splitSchematic.Panel2.AutoScroll = true;
            this.splitSchematic.Panel2.Controls.Add(this.pnlOverviewContent);
            this.splitSchematic.Panel2.Resize += new EventHandler(this.splitSchematic_Panel2_Resize);
            this.splitSchematic.Size = new Size(4533, 2381);
            this.splitSchematic.SplitterDistance = 3581;
            this.splitSchematic.SplitterWidth = 11;
            this.splitSchematic.TabIndex = 4;
            // 
            // pnlElevView
            // 
            this.pnlElevView.Controls.Add(this.dgvPZM);
            this.pnlElevView.Controls.Add(this.tspView);
            this.pnlElevView.Dock = DockStyle.Fill;
            this.pnlElevView.Location = new Point(0, 0);
            this.pnlElevView.Margin = new Padding(8, 9, 8, 9);
            this.pnlElevView.Name = "pnlElevView";
            this.pnlElevView.Size = new Size(3581, 2381);
            this.pnlElevView.TabIndex = 5;
            // 
            // pnlConnView
            // 
            this.pnlConnView.Controls.Add(this.dgvPZMOverview);
            this.pnlConnView.Controls.Add(this.tspOverview);
            this.pnlConnView.Dock = DockStyle.Fill;
            this.pnlConnView.Location = new Point(0, 0);
            this.pnlConnView.Margin = new Padding(8, 9, 8, 9);
            this.pnlConnView.Name = "pnlConnView";
            this.pnlConnView.Size = new Size(3581, 2381);
            this.pnlConnView.TabIndex = 4;
            // 
            // conDocWinSchematic
            // 
            this.AutoScaleDimensions = new SizeF(17F, 41F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitSchematic);
            this.Margin = new Padding(6, 6, 6, 6);
            this.Name = "conDocWinSchematic";
            this.Size = new Size(4533, 2381);
            this.Load += new EventHandler(this.conDocWinSchematic_Load);
            this.SizeChanged += new EventHandler(this.conDocWinSchematic_SizeChanged);
            this.tspView.ResumeLayout(false);
            this.tspView.PerformLayout();
            this.grpDetails.ResumeLayout(false);
            ((ISupportInitialize)(this.spdZoneDetails)).EndInit();
            ((ISupportInitialize)(this.spdZoneDetails_Sheet1)).EndInit();
            this.tspOverview.ResumeLayout(false);
            this.tspOverview.PerformLayout();
            this.pnlOverviewContent.ResumeLayout(false);
            this.splitSchematic.Panel1.ResumeLayout(false);
            this.splitSchematic.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitSchematic)).EndInit();
            this.splitSchematic.ResumeLayout(false);
            this.pnlElevView.ResumeLayout(false);
            this.pnlElevView.PerformLayout();
            this.pnlConnView.ResumeLayout(false);
            this.pnlConnView.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
