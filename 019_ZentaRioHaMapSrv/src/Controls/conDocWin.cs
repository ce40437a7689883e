/*
 * A WinForms user control that shows a toolbar panel above a tab control with three pages: element
 * attributes, operational attributes and the command center. One shared instance is created on
 * demand through Default, and the Load handler hands its toolbar controls to
 * CHaOutputControl.Instance, so the output, scenario and time handlers here mostly forward to that
 * object. Most public members delegate to the attribute child control. ResetForm disables the
 * toolbar and clears the children, and UpdateForm refreshes the children in order and enables the
 * toolbar again. Resize lays out the tab control and the two attribute children by hand from
 * system frame metrics.
 */
using Obvebex.Common;
using Obvebex.Common.Controls;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaLiveDataSrv;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;

namespace ZentaRio.HaMapSrv.Controls
{
    public class conDocWin : System.Windows.Forms.UserControl
    {
        public conDocWin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared instance returned by Default. conDocWin_Load also overwrites it with whichever
        /// instance loaded last.
        /// </summary>
        private static conDocWin defaultInstance;

        /// <summary>
        /// Stays true until the first ReadElm call has run one manual resize pass, then is set to
        /// false for good.
        /// </summary>
        private bool InitRun = true;
        /// <summary>
        /// Creates the instance on first access and calls the Load handler directly, because the
        /// new control has not been shown yet. Any exception is only reported in a message box, and
        /// whatever defaultInstance holds is still returned: null if the constructor failed, or a
        /// partly loaded control if Load failed.
        /// </summary>
        public static conDocWin Default
        {
            get
            {
                try
                {
                    if (defaultInstance is null)
                    {
                        defaultInstance = new conDocWin();
                        defaultInstance.conDocWin_Load(null, null);
                    }
                }
                catch (Exception e2)
                {
                    System.Windows.Forms.MessageBox.Show(e2.ToString());
                }
                return defaultInstance;
            }
        }

        public void ResetSurge()
        {
            ctlAttribute.ResetSurge();
        }

        public void ResetMsx()
        {
            ctlAttribute.ResetMsx();
        }

        public void ResetSA()
        {
            ctlAttribute.ResetSA();
        }

        /// <summary>
        /// Puts the window into its idle state. UpdateForm is the only shown method that enables
        /// these toolbar controls again.
        /// </summary>
        public void ResetForm()
        {
            ctlAttribute.ResetForm(false);
            ctlOperation.ResetForm();
            ctlCommandCenter.ResetForm();

            btnScenario.Enabled = false;
            btnEditActiveScenario.Enabled = false;
            btnRun.Enabled = false;
            cmbOutputSrc.Enabled = false;
            cmbScenario.Enabled = false;
        }

        /// <summary>
        /// Runs from Default and is also wired to the Load event, so it can run more than once.
        /// Each step only reassigns values.
        /// </summary>
        public void conDocWin_Load(System.Object eventSender, System.EventArgs eventArgs)
        {
            // Scales the 32-pixel icons by Dpi()/240 using integer math. For example, a value of
            // 96 gives 3072/240 = 12 pixels, and 240 keeps 32.
            imgLstIcon.Resize(new System.Drawing.Size(32 * this.Dpi() / 240, 32 * this.Dpi() / 240));
            imageList1.Resize(new System.Drawing.Size(32 * this.Dpi() / 240, 32 * this.Dpi() / 240));

            defaultInstance = this;

            // CHaOutputControl works on these same controls, so the forwarding handlers below
            // depend on this step having run.
            CHaOutputControl.Instance.cmbOutputSrc = cmbOutputSrc;
            CHaOutputControl.Instance.cmbScenario = cmbScenario;
            CHaOutputControl.Instance.scbTime = scbTime;
            CHaOutputControl.Instance.cmbTime = cmbTime;
            CHaOutputControl.Instance.btnStatus = btnStatus;

            ResetForm();
            UpdateForm(true);
        }

        /// <summary>
        /// The tab control fills the area below panel1, leaving 2 pixels at the bottom. The toolbar
        /// combos stretch to the right edge with fixed gaps.
        /// </summary>
        public void conDocWin_Resize(System.Object eventSender, System.EventArgs eventArgs)
        {
            int nClientWidth, nClientHeight;

            var sysMetrics = new CHaSysMatrics();

            tabDocWin.Top = panel1.Bottom;
            tabDocWin.Left = 0;
            tabDocWin.Width = ClientRectangle.Width;
            tabDocWin.Height = ClientRectangle.Height - panel1.Bottom - 2;

            scbTime.Width = ClientRectangle.Width - scbTime.Left - 2;

            // Leaves room for the edit button plus 6 pixels.
            cmbScenario.Width = ClientRectangle.Width - cmbScenario.Left - btnEditActiveScenario.Width - 6;

            // Leaves room for the refresh checkbox, then places the checkbox 5 pixels to the right
            // of the combo.
            cmbOutputSrc.Width = ClientRectangle.Width - cmbOutputSrc.Left - chkRefreshOutput.Width - 10;
            chkRefreshOutput.Left = cmbOutputSrc.Right + 5;

            // Removes four frame widths and 10 pixels. For example, a width of 500 with a frame of
            // 3 gives 500 - 12 - 10 = 478. Very small windows clamp to 0 instead of going
            // negative.
            nClientWidth = tabDocWin.Width - 4 * sysMetrics.nXFixedFrame - 10;
            if (nClientWidth < 0)
                nClientWidth = 0;
            // Removes the tab header height and two frame heights.
            nClientHeight = tabDocWin.Height - tabDocWin.ItemSize.Height - 2 * sysMetrics.nYFixedFrame;
            if (nClientHeight < 0)
                nClientHeight = 0;

            // Element attributes
            ctlAttribute.Top = sysMetrics.nYFixedFrame;
            // Both children get the same bounds, because tabDocWin_SelectedIndexChanged shows only
            // one of them at a time. The command center control is not sized here.
            ctlAttribute.Left = 2 * sysMetrics.nXFixedFrame;
            ctlAttribute.Width = nClientWidth;
            ctlAttribute.Height = nClientHeight;

            // Operational attributes
            ctlOperation.Top = sysMetrics.nYFixedFrame;
            ctlOperation.Left = 2 * sysMetrics.nXFixedFrame;
            ctlOperation.Width = nClientWidth;
            ctlOperation.Height = nClientHeight;
        }

        /// <summary>
        /// Does nothing until the map project is ready. Index 2, the command center page, hides
        /// both attribute children.
        /// </summary>
        public void tabDocWin_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
            if (CHaMapSrv.Instance is null) return;
            if (!(CHaMapSrv.Instance.IsMapPrjReady)) return;
            ctlAttribute.Visible = (tabDocWin.SelectedIndex == 0);
            ctlOperation.Visible = (tabDocWin.SelectedIndex == 1);
        }

        /// <summary>
        /// Returns false without touching the toolbar if there is no map service, or if the project
        /// is not ready during load. The child refresh chain stops at the first child that fails,
        /// but the toolbar is still enabled and the tab is still selected whatever bOk ends up as.
        /// </summary>
        public bool UpdateForm(bool bLoad = false, int startTab = 0)
        {
            bool bOk = false;
            if (CHaMapSrv.Instance is null) return false;
            if (bLoad && !CHaMapSrv.Instance.IsMapPrjReady) return false;

            bOk = ctlAttribute.UpdateForm();
            if (bOk)
            {
                bOk = ctlOperation.UpdateForm();
            }

            if (bOk)
            {
                bOk = ctlCommandCenter.UpdateForm();
            }

            btnScenario.Enabled = true;
            btnEditActiveScenario.Enabled = true;
            btnRun.Enabled = true;
            cmbOutputSrc.Enabled = true;
            cmbScenario.Enabled = true;

            // Update Refresh Option
            chkRefreshOutput.Checked = CHaOutputControl.Instance.IsRefreshOutput;

            // The designer starts the control on index 1, so a change here raises
            // SelectedIndexChanged and updates which child is visible.
            tabDocWin.SelectedIndex = startTab;

            return bOk;
        }

        public async Task ActivateElmID(bool bIsNode, string sID)
        {
            await ctlAttribute.ActivateElmID(bIsNode, sID);
        }

        public bool RefreshSpd()
        {
            return ctlAttribute.RefreshSpd();
        }

        public void RemoveHistoryItem(bool bIsNode, string sID)
        {
            ctlAttribute.RemoveHistoryItem(bIsNode, sID);
        }

        /// <summary>
        /// Runs synchronously on the WPF application dispatcher, so the control is touched on the
        /// UI thread whichever thread calls this. The attribute tab is always brought forward.
        /// </summary>
        public void ReadElm()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ctlAttribute.ReadElm();
                tabDocWin.SelectedIndex = 0;
                if (InitRun)
                {
                    conDocWin_Resize(null, null);
                    InitRun = false;
                }
            }));
        }

        public void ReadDefaultElm(int nElmType, bool bBlank)
        {

            ctlAttribute.ReadDefaultElm(nElmType, bBlank);
        }

        public void RefreshOutput()
        {
            ctlAttribute.RefreshOutput();
        }

        /// <summary>
        /// Sends command 21 to the "2D Service". Does nothing when no service manager instance
        /// exists.
        /// </summary>
        private async Task Update2DAttribute()
        {
            CHaSrvMgr pSRvMgr = null;

            pSRvMgr = CHaSrvMgr.Instance;
            if (pSRvMgr is object)
                await pSRvMgr.SendCmdMsg(21, "2D Service", null, 1);
        }

        public async Task<bool> SaveElmEx(string sID, short nTabIndex, short nSectionIndex)
        {
            return await ctlAttribute.SaveElmEx(sID, nTabIndex, nSectionIndex);
        }
        public async Task SaveChange()
        {
            await ctlAttribute.SaveChange();
        }

        public async Task<bool> SaveSpd(bool bForceSave)
        {
            return await ctlAttribute.SaveSpd(bForceSave);
        }

        public void UpdateSpd()
        {
            ctlAttribute.UpdateSpd();
        }

        public void ReReadElmInfo(bool bResetSreads)
        {
            ctlAttribute.ReReadElmInfo(bResetSreads);
        }

        public void UpdatePipeLen(string sID, double rLen)
        {
            ctlAttribute.UpdatePipeLen(sID, rLen);
        }

        public void RefreshGeoData(int nElmType, string vaFromX, string vaToY)
        {
            ctlAttribute.RefreshGeoData(nElmType, vaFromX, vaToY);
        }

        public bool UpdateComboData(DBConst.DBFieldLookUpFlag nLookupFalg)
        {
            return ctlAttribute.UpdateComboData(nLookupFalg);
        }

        /// <summary>
        /// The ref parameters are passed on without ref, so nothing done by the attribute control
        /// flows back to the caller's variables.
        /// </summary>
        public void ChangeID(ref bool bIsNode, ref string sOldID, ref string sNewID)
        {
            ctlAttribute.ChangeID(bIsNode, sOldID, sNewID);
        }

        public void SetReportGraphStatus(ref bool bIsNode)
        {
            ctlAttribute.SetReportGraphStatus(bIsNode);
        }

        public void AddSpd()
        {
            ctlAttribute.AddSpd();
        }

        public bool IsMsxEligible()
        {

            return ctlAttribute.m_bMsxEligible;
        }

        public void OnDataChanged(int nIDType, int nReason = -1, string TargetID = "")
        {
            ctlOperation.OnDataChanged(nIDType, nReason, TargetID);
        }

        /// <summary>
        /// Opens the scenario manager with no owner window, then rereads element info without
        /// resetting it.
        /// </summary>
        private void btnScenario_Click(object sender, EventArgs e)
        {
            CHaCommandController.ScenScenarioMgr(IntPtr.Zero);
            conDocWin.Default.ReReadElmInfo(false);
        }

        /// <summary>
        /// The dialog is owned by the WPF main window's handle. If the map project is not ready, a
        /// trivial job is first awaited on the ArcGIS queued-task thread before the dialog opens.
        /// </summary>
        private async void btnEditActiveScenario_Click(object sender, EventArgs e)
        {
            IntPtr hWnd = new WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;

            if (!InfoHelperUtils.IsMapPrjReady())
            {
                await QueuedTask.Run(() =>
                {
                    if(MapView.Active != null)
                        MapView.Active.IsReady.ToString(); // dummy call to ensure map is ready before proceeding
                });
            }

            HxDll.Hx_RunDialog(hWnd, (int)wh_eventRequestFromMap.THx_OpenScenarioManager, 0, "");
        }

        /// <summary>
        /// Does nothing when there is no map service.
        /// </summary>
        private async void btnRun_Click(object sender, EventArgs e)
        {
            CHaMapSrv pMapSrv = CHaMapSrv.Instance;
            if (pMapSrv is null) return;

            await pMapSrv.RunManager(IntPtr.Zero);
        }

        /// <summary>
        /// Only EndScroll is forwarded, so dragging the thumb does not push every intermediate
        /// position to the output control.
        /// </summary>
        private void scbTime_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.Type == System.Windows.Forms.ScrollEventType.EndScroll)
            {
                CHaOutputControl.Instance.scbTime_Scroll(sender, e);
            }
        }

        /// <summary>
        /// The flag is stored before forwarding, so the output control's handler sees the new
        /// state.
        /// </summary>
        private void chkRefreshOutput_CheckedChanged(object sender, EventArgs e)
        {
            CHaOutputControl.Instance.IsRefreshOutput = chkRefreshOutput.Checked;
            CHaOutputControl.Instance.chkRefreshOutput_CheckStateChanged(sender, e);
        }

        private async void cmbOutputSrc_SelectedIndexChanged(object sender, EventArgs e)
        {
            await CHaOutputControl.Instance.cmbOutputSrc_SelectedIndexChanged(sender, e);
            if (CHaOutputControl.Instance is not null)
            {
                CHaOutputControl.Instance.NotifyOutputInfo();
            }
        }

        /// <summary>
        /// After the output control handles the new scenario, element info is reread through the
        /// shared instance.
        /// </summary>
        private async void cmbScenario_ValueChanged(object sender, System.EventArgs e)
        {
            await CHaOutputControl.Instance.cmbScenario_ValueChanged(sender, e);
            conDocWin.Default.ReReadElmInfo(false);
        }

        private void cmbTime_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            CHaOutputControl.Instance.cmbTime_SelectedIndexChanged(sender, e);
        }

        private void conDocWin_MouseClick(object sender, MouseEventArgs e)
        {
        }

        private void ctlAttribute_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// With bNotify false, the handler is detached while the index is set, so a programmatic
        /// selection does not run the output-source handler. The finally block reattaches it even
        /// if the setter throws, for example on an out-of-range index.
        /// </summary>
        public void SetCmbOutputSrc(int nIndex, bool bNotify = false)
        {
            if (bNotify)
            {
                cmbOutputSrc.SelectedIndex = nIndex;
            }
            else
            {
                cmbOutputSrc.SelectedIndexChanged -= cmbOutputSrc_SelectedIndexChanged;
                try
                {
                    cmbOutputSrc.SelectedIndex = nIndex;

                }
                finally
                {
                    cmbOutputSrc.SelectedIndexChanged += cmbOutputSrc_SelectedIndexChanged;
                }
            }
        }

        /// <summary>
        /// Toggles only the time and combo controls. The buttons keep their current state.
        /// </summary>
        public void EnableControls(bool isEnabled)
        {
            if (isEnabled)
            {
                cmbTime.Enabled = true;
                cmbScenario.Enabled = true;
                cmbOutputSrc.Enabled = true;
                scbTime.Enabled = true;
            }
            else
            {
                cmbTime.Enabled = false;
                cmbScenario.Enabled = false;
                cmbOutputSrc.Enabled = false;
                scbTime.Enabled = false;
            }
        }

        /// <summary>
        /// components owns the tooltip and image lists. Child controls are disposed by the base
        /// class.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (Disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(Disposing);
        }

        public System.Windows.Forms.ToolTip ToolTip1;
        public conAttributerBrowser ctlAttribute;
        public System.Windows.Forms.TabPage _tabDocWin_TabPage0;
        public conOperation ctlOperation;
        public System.Windows.Forms.TabPage _tabDocWin_TabPage1;
        public System.Windows.Forms.TabControl tabDocWin;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnScenario;
        public TreeCombo cmbScenario;
        public System.Windows.Forms.ComboBox cmbOutputSrc;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button btnRun;
        private System.Windows.Forms.CheckBox chkRefreshOutput;
        private System.Windows.Forms.Button btnStatus;
        private System.Windows.Forms.HScrollBar scbTime;
        private System.Windows.Forms.ComboBox cmbTime;
        private System.Windows.Forms.TabPage tabCommandCenter;
        private conCommandCenter ctlCommandCenter;
        private System.Windows.Forms.Button btnEditActiveScenario;
        private System.Windows.Forms.ImageList imgLstIcon;
        private System.Windows.Forms.Panel pnlToolbarCenter;
        private System.Windows.Forms.Panel pnlToolbarBottom;
        private System.Windows.Forms.Panel pnlToolbarTop;

        /// <summary>
        /// Designer-style setup. Layout is suspended while controls are created and parented, and
        /// resumed at the end. Position, size and text come from the resource file. The pages are
        /// added in the order attributes, operation, command center, which gives the indices 0, 1
        /// and 2 tested in tabDocWin_SelectedIndexChanged.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(conDocWin));
            ToolTip1 = new System.Windows.Forms.ToolTip(components);
            btnRun = new System.Windows.Forms.Button();
            imgLstIcon = new System.Windows.Forms.ImageList(components);
            btnScenario = new System.Windows.Forms.Button();
            btnEditActiveScenario = new System.Windows.Forms.Button();
            imageList1 = new System.Windows.Forms.ImageList(components);
            tabDocWin = new System.Windows.Forms.TabControl();
            _tabDocWin_TabPage0 = new System.Windows.Forms.TabPage();
            ctlAttribute = new conAttributerBrowser();
            _tabDocWin_TabPage1 = new System.Windows.Forms.TabPage();
            ctlOperation = new conOperation();
            tabCommandCenter = new System.Windows.Forms.TabPage();
            ctlCommandCenter = new conCommandCenter();
            panel1 = new System.Windows.Forms.Panel();
            pnlToolbarCenter = new System.Windows.Forms.Panel();
            cmbOutputSrc = new System.Windows.Forms.ComboBox();
            chkRefreshOutput = new System.Windows.Forms.CheckBox();
            pnlToolbarTop = new System.Windows.Forms.Panel();
            cmbScenario = new TreeCombo();
            pnlToolbarBottom = new System.Windows.Forms.Panel();
            scbTime = new System.Windows.Forms.HScrollBar();
            cmbTime = new System.Windows.Forms.ComboBox();
            btnStatus = new System.Windows.Forms.Button();
            tabDocWin.SuspendLayout();
            _tabDocWin_TabPage0.SuspendLayout();
            _tabDocWin_TabPage1.SuspendLayout();
            tabCommandCenter.SuspendLayout();
            panel1.SuspendLayout();
            pnlToolbarCenter.SuspendLayout();
            pnlToolbarTop.SuspendLayout();
            pnlToolbarBottom.SuspendLayout();
            SuspendLayout();
            // 
            // btnRun
            // 
            resources.ApplyResources(btnRun, "btnRun");
            btnRun.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            btnRun.FlatAppearance.BorderSize = 0;
            btnRun.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.ButtonHighlight;
            btnRun.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ButtonHighlight;
            btnRun.ImageList = imgLstIcon;
            btnRun.Name = "btnRun";
            ToolTip1.SetToolTip(btnRun, resources.GetString("btnRun.ToolTip"));
            btnRun.UseVisualStyleBackColor = true;
            btnRun.Click += new System.EventHandler(btnRun_Click);
            // 
            // imgLstIcon
            // 
            imgLstIcon.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            imgLstIcon.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imgLstIcon.ImageStream");
            imgLstIcon.TransparentColor = System.Drawing.Color.Transparent;
            imgLstIcon.Images.SetKeyName(0, "EditActiveScenario16.png");
            imgLstIcon.Images.SetKeyName(1, "Run16.png");
            imgLstIcon.Images.SetKeyName(2, "Scenario16.png");
            // 
            // btnScenario
            // 
            resources.ApplyResources(btnScenario, "btnScenario");
            btnScenario.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            btnScenario.FlatAppearance.BorderSize = 0;
            btnScenario.ImageList = imgLstIcon;
            btnScenario.Name = "btnScenario";
            ToolTip1.SetToolTip(btnScenario, resources.GetString("btnScenario.ToolTip"));
            btnScenario.UseVisualStyleBackColor = true;
            btnScenario.Click += new System.EventHandler(btnScenario_Click);
            // 
            // btnEditActiveScenario
            // 
            resources.ApplyResources(btnEditActiveScenario, "btnEditActiveScenario");
            btnEditActiveScenario.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            btnEditActiveScenario.FlatAppearance.BorderSize = 0;
            btnEditActiveScenario.ImageList = imgLstIcon;
            btnEditActiveScenario.Name = "btnEditActiveScenario";
            ToolTip1.SetToolTip(btnEditActiveScenario, resources.GetString("btnEditActiveScenario.ToolTip"));
            btnEditActiveScenario.UseVisualStyleBackColor = true;
            btnEditActiveScenario.Click += new System.EventHandler(btnEditActiveScenario_Click);
            // 
            // imageList1
            // 
            imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            imageList1.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            imageList1.TransparentColor = System.Drawing.Color.Teal;
            imageList1.Images.SetKeyName(0, "Scenario");
            imageList1.Images.SetKeyName(1, "Run");
            imageList1.Images.SetKeyName(2, "OutputStatus");
            // 
            // tabDocWin
            // 
            resources.ApplyResources(tabDocWin, "tabDocWin");
            tabDocWin.Controls.Add(_tabDocWin_TabPage0);
            tabDocWin.Controls.Add(_tabDocWin_TabPage1);
            tabDocWin.Controls.Add(tabCommandCenter);
            tabDocWin.Name = "tabDocWin";
            tabDocWin.SelectedIndex = 1;
            tabDocWin.SelectedIndexChanged += new System.EventHandler(tabDocWin_SelectedIndexChanged);
            // 
            // _tabDocWin_TabPage0
            // 
            _tabDocWin_TabPage0.Controls.Add(ctlAttribute);
            resources.ApplyResources(_tabDocWin_TabPage0, "_tabDocWin_TabPage0");
            _tabDocWin_TabPage0.Name = "_tabDocWin_TabPage0";
            // 
            // ctlAttribute
            // 
            ctlAttribute.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            resources.ApplyResources(ctlAttribute, "ctlAttribute");
            ctlAttribute.Name = "ctlAttribute";
            ctlAttribute.KeyPress += new System.Windows.Forms.KeyPressEventHandler(ctlAttribute_KeyPress);
            // 
            // _tabDocWin_TabPage1
            // 
            _tabDocWin_TabPage1.Controls.Add(ctlOperation);
            resources.ApplyResources(_tabDocWin_TabPage1, "_tabDocWin_TabPage1");
            _tabDocWin_TabPage1.Name = "_tabDocWin_TabPage1";
            // 
            // ctlOperation
            // 
            resources.ApplyResources(ctlOperation, "ctlOperation");
            ctlOperation.Name = "ctlOperation";
            // 
            // tabCommandCenter
            // 
            tabCommandCenter.Controls.Add(ctlCommandCenter);
            resources.ApplyResources(tabCommandCenter, "tabCommandCenter");
            tabCommandCenter.Name = "tabCommandCenter";
            tabCommandCenter.UseVisualStyleBackColor = true;
            // 
            // ctlCommandCenter
            // 
            resources.ApplyResources(ctlCommandCenter, "ctlCommandCenter");
            ctlCommandCenter.Name = "ctlCommandCenter";
            // 
            // panel1
            // 
            panel1.Controls.Add(pnlToolbarCenter);
            panel1.Controls.Add(pnlToolbarTop);
            panel1.Controls.Add(pnlToolbarBottom);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // pnlToolbarCenter
            // 
            pnlToolbarCenter.Controls.Add(cmbOutputSrc);
            pnlToolbarCenter.Controls.Add(chkRefreshOutput);
            pnlToolbarCenter.Controls.Add(btnRun);
            resources.ApplyResources(pnlToolbarCenter, "pnlToolbarCenter");
            pnlToolbarCenter.Name = "pnlToolbarCenter";
            // 
            // cmbOutputSrc
            // 
            cmbOutputSrc.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(cmbOutputSrc, "cmbOutputSrc");
            cmbOutputSrc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbOutputSrc.ForeColor = System.Drawing.SystemColors.WindowText;
            cmbOutputSrc.Name = "cmbOutputSrc";
            cmbOutputSrc.SelectedIndexChanged += new System.EventHandler(cmbOutputSrc_SelectedIndexChanged);
            // 
            // chkRefreshOutput
            // 
            resources.ApplyResources(chkRefreshOutput, "chkRefreshOutput");
            chkRefreshOutput.ForeColor = System.Drawing.SystemColors.WindowText;
            chkRefreshOutput.Name = "chkRefreshOutput";
            chkRefreshOutput.UseVisualStyleBackColor = true;
            chkRefreshOutput.CheckedChanged += new System.EventHandler(chkRefreshOutput_CheckedChanged);
            // 
            // pnlToolbarTop
            // 
            pnlToolbarTop.Controls.Add(cmbScenario);
            pnlToolbarTop.Controls.Add(btnScenario);
            pnlToolbarTop.Controls.Add(btnEditActiveScenario);
            resources.ApplyResources(pnlToolbarTop, "pnlToolbarTop");
            pnlToolbarTop.Name = "pnlToolbarTop";
            // 
            // cmbScenario
            // 
            resources.ApplyResources(cmbScenario, "cmbScenario");
            cmbScenario.DropDownHeigth = 360;
            cmbScenario.ForeColor = System.Drawing.SystemColors.WindowText;
            cmbScenario.Name = "cmbScenario";
            cmbScenario.ReadOnly = true;
            cmbScenario.TreeImageList = null;
            cmbScenario.ValueChanged += new System.EventHandler(cmbScenario_ValueChanged);
            // 
            // pnlToolbarBottom
            // 
            pnlToolbarBottom.Controls.Add(scbTime);
            pnlToolbarBottom.Controls.Add(cmbTime);
            pnlToolbarBottom.Controls.Add(btnStatus);
            resources.ApplyResources(pnlToolbarBottom, "pnlToolbarBottom");
            pnlToolbarBottom.Name = "pnlToolbarBottom";
            // 
            // scbTime
            // 
            scbTime.Cursor = System.Windows.Forms.Cursors.SizeWE;
            resources.ApplyResources(scbTime, "scbTime");
            scbTime.LargeChange = 1;
            scbTime.Maximum = 10;
            scbTime.Name = "scbTime";
            scbTime.Scroll += new System.Windows.Forms.ScrollEventHandler(scbTime_Scroll);
            // 
            // cmbTime
            // 
            resources.ApplyResources(cmbTime, "cmbTime");
            cmbTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbTime.FormattingEnabled = true;
            cmbTime.Name = "cmbTime";
            cmbTime.SelectedIndexChanged += new System.EventHandler(cmbTime_SelectedIndexChanged);
            // 
            // btnStatus
            // 
            resources.ApplyResources(btnStatus, "btnStatus");
            btnStatus.FlatAppearance.BorderSize = 0;
            btnStatus.ImageList = imageList1;
            btnStatus.Name = "btnStatus";
            btnStatus.UseVisualStyleBackColor = true;
            // 
            // conDocWin
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Control;
            Controls.Add(panel1);
            Controls.Add(tabDocWin);
            Name = "conDocWin";
            Load += new System.EventHandler(conDocWin_Load);
            Resize += new System.EventHandler(conDocWin_Resize);
            tabDocWin.ResumeLayout(false);
            _tabDocWin_TabPage0.ResumeLayout(false);
            _tabDocWin_TabPage1.ResumeLayout(false);
            tabCommandCenter.ResumeLayout(false);
            panel1.ResumeLayout(false);
            pnlToolbarCenter.ResumeLayout(false);
            pnlToolbarCenter.PerformLayout();
            pnlToolbarTop.ResumeLayout(false);
            pnlToolbarTop.PerformLayout();
            pnlToolbarBottom.ResumeLayout(false);
            pnlToolbarBottom.PerformLayout();
            ResumeLayout(false);
        }
    }
}
