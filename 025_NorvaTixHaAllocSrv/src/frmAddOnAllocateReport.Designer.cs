using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;


namespace NorvaTix.HaAllocSrv
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmAddOnAllocateReport : System.Windows.Forms.Form
    {
        private const int EL_METER_SUMM = 2;

        public Obvebex.DataAccess.XDBTable m_oTable;

        private CHaAllocInfo m_oAllocInfo;

        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.TextBox txtTotal;
        public System.Windows.Forms.Label Label3;
        public System.Windows.Forms.Label Label2;
        public System.Windows.Forms.GroupBox Frame1;
        public System.Windows.Forms.TextBox txtLastMethod;
        public System.Windows.Forms.Button cmdCancel;
        public System.Windows.Forms.Button cmdOK;
        public System.Windows.Forms.Label Label1;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.VScrollBar vScrollScalingFactor;
        private System.Windows.Forms.TextBox txtScalingFactor;
        private FarPoint.Win.Spread.FpSpread spd;
        private FarPoint.Win.Spread.SheetView spd_Sheet1;

        private bool InitData()
        {
            bool functionReturnValue = false;
            functionReturnValue = false;
            if (this.m_oTable == null)
            {
                return functionReturnValue;
            }
            functionReturnValue = true;
            return functionReturnValue;
        }
        private bool InitControl()
        {
            bool functionReturnValue = false;
            int nWidth;
            DefaultSheetSelectionModel oSelectionModel;
            NumberCellType oNumberCellType;
            int nCol;
            try
            {
                functionReturnValue = false;
                switch (this.m_oAllocInfo.m_nLastMethod)
                {
                    case 0:
                        {
                            txtLastMethod.Text = "Polygon Intersection";
                            break;
                        }

                    case 1:
                        {
                            txtLastMethod.Text = "Polygon Extraction";
                            break;
                        }

                    case 2:
                        {
                            txtLastMethod.Text = "Meter Summation";
                            break;
                        }

                    case 3:
                        {
                            txtLastMethod.Text = "Closest Junction";
                            break;
                        }

                    case 4:
                        {
                            txtLastMethod.Text = "Closest Pipe";
                            break;
                        }

                    case 5:
                        {
                            txtLastMethod.Text = "Meter-Junction Allocation";
                            break;
                        }

                    case 6:
                        {
                            txtLastMethod.Text = "Meter-Pipe Allocation";
                            break;
                        }

                    default:
                        {
                            return functionReturnValue;
                        }

                }
                var clsSysMetrics = new CHaSysMatrics();

                spd.GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(
                    new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);

                spd.GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(
                    new Keystroke(Keys.Tab, Keys.None), SpreadActions.MoveToNextRow);

                spd.GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(
                new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousRow);

                oSelectionModel = new DefaultSheetSelectionModel();
                this.spd.ActiveSheet.Models.Selection = oSelectionModel;
                oSelectionModel.SelectionPolicy = SelectionPolicy.Single;


                this.spd.EditModeReplace = true;
                this.spd.EditModePermanent = false;
                this.spd.ButtonDrawMode = ButtonDrawModes.CurrentCell;


                this.spd.SuspendLayout();
                this.spd.VerticalScrollBarPolicy = ScrollBarPolicy.Always;
                this.spd.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
                this.spd.ActiveSheet.GrayAreaBackColor = Color.LightGray;
                this.spd.ResumeLayout();

                var oTextCellType = new FarPoint.Win.Spread.CellType.TextCellType();
                oTextCellType.Static = false;
                var oCheckBoxCellType = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
                oNumberCellType = new FarPoint.Win.Spread.CellType.NumberCellType();
                oNumberCellType.DecimalPlaces = (short)ZentaRio.Common.HxDll.Hx_GetSysLong((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVDecimalPlace);
                oNumberCellType.MinimumValue = (double)0m;
                oNumberCellType.MaximumValue = (double)9999999999.0m;
                var oDecimalCellType = new FarPoint.Win.Spread.CellType.NumberCellType();
                oDecimalCellType.DecimalPlaces = 0;
                oDecimalCellType.MinimumValue = (double)(-9999999999.0m);
                oDecimalCellType.MaximumValue = (double)9999999999.0m;
                var oCurrencyCellType = new FarPoint.Win.Spread.CellType.CurrencyCellType();
                oCurrencyCellType.ShowSeparator = true;

                this.spd.ActiveSheet.ColumnCount = 5;
                this.spd.ActiveSheet.RowCount = 0;
                this.spd.ActiveSheet.LockForeColor = ColorTranslator.FromOle(Microsoft.VisualBasic.Information.RGB(128, 128, 128));

                nCol = 0;
                spd.ActiveSheet.ColumnHeader.Columns[nCol].Label = global::NorvaTix.HaAllocSrv.Properties.Resources.STR_USAGE_TYPE;


                nCol = 1;
                spd.ActiveSheet.ColumnHeader.Columns[nCol].Label = global::NorvaTix.HaAllocSrv.Properties.Resources.STR_DESCRIPTION;


                nCol = 2;
                spd.ActiveSheet.ColumnHeader.Columns[nCol].Label = global::NorvaTix.HaAllocSrv.Properties.Resources.STR_WATER_DUTY;
                spd.ActiveSheet.Columns[nCol].CellType = oNumberCellType;
                if (this.m_oAllocInfo.m_nLastMethod == 2)
                {
                    spd.ActiveSheet.Columns[nCol].Locked = true;
                }


                nCol = 3;
                if (this.m_oAllocInfo.m_nLastMethod == 0 || this.m_oAllocInfo.m_nLastMethod == 1)
                {
                    spd.ActiveSheet.ColumnHeader.Columns[nCol].Label = global::NorvaTix.HaAllocSrv.Properties.Resources.STR_AREA;
                }
                else
                {
                    spd.ActiveSheet.ColumnHeader.Columns[nCol].Label = global::NorvaTix.HaAllocSrv.Properties.Resources.IDS_Demand;
                }
                spd.ActiveSheet.Columns[nCol].CellType = oNumberCellType;
                spd.ActiveSheet.Columns[nCol].Locked = true;


                nCol = 4;
                spd.ActiveSheet.ColumnHeader.Columns[nCol].Label = global::NorvaTix.HaAllocSrv.Properties.Resources.IDS_Alloc_Demand;
                spd.ActiveSheet.Columns[nCol].CellType = oNumberCellType;

                spd.ActiveSheet.Columns[nCol].Locked = true;

                nWidth = (int)(this.spd.Width
                     - ((FarPoint.Win.Spread.FpScrollBar)this.spd.VerticalScrollBar).Width * 1.2 - this.spd.ActiveSheet.RowHeader.Columns[0].Width)
                     * 3 * 120 / this.Dpi();
                this.spd.ActiveSheet.SetColumnWidth(0, nWidth / 6);
                this.spd.ActiveSheet.SetColumnWidth(1, nWidth / 3);
                this.spd.ActiveSheet.SetColumnWidth(2, nWidth / 6);
                this.spd.ActiveSheet.SetColumnWidth(3, nWidth / 6);
                this.spd.ActiveSheet.SetColumnWidth(4, nWidth / 6);
                this.spd.ActiveSheet.ColumnHeader.Rows[0].Height = this.spd.ActiveSheet.ColumnHeader.Rows[0].GetPreferredHeight();
                functionReturnValue = true;
            }
            catch
            {
            }
            return functionReturnValue;
        }

        private bool UpdateData(bool bSaveValidate)
        {
            bool functionReturnValue = false;
            functionReturnValue = false;
            if (bSaveValidate == true)
            {
                functionReturnValue = SaveData();
            }
            else
            {
                functionReturnValue = ReadData();
            }
            return functionReturnValue;
        }



        private bool ReadData()
        {
            bool functionReturnValue;
            var rs = new HnRecord();
            int i;
            double rAmount;
            double rTotal = 0d;
            functionReturnValue = false;
            try
            {
                i = 0;

                this.spd.ActiveSheet.RowCount = 1;
                int nRow;
                int nCol;
                nRow = i;
                nCol = 0;
                spd.ActiveSheet.Cells[nRow, nCol].Text = "* Default *";
                spd.ActiveSheet.Cells[nRow, nCol].Locked = true;
                nCol = 1;
                spd.ActiveSheet.Cells[nRow, nCol].Text = "Default Water Usage";
                spd.ActiveSheet.Cells[nRow, nCol].Locked = true;
                nCol = 2;
                spd.ActiveSheet.Cells[nRow, nCol].Text = this.m_oAllocInfo.m_rDefaultDuty.ToString();
                nCol = 3;
                spd.ActiveSheet.Cells[nRow, nCol].Text = this.m_oAllocInfo.m_rDefaultArea.ToString();
                nCol = 4;
                if (this.m_oAllocInfo.m_nLastMethod == EL_METER_SUMM)
                {
                    rAmount = this.m_oAllocInfo.m_rDefaultArea * this.m_oAllocInfo.m_rScaleFactor;
                }
                else
                {
                    rAmount = this.m_oAllocInfo.m_rDefaultDuty * this.m_oAllocInfo.m_rDefaultArea * this.m_oAllocInfo.m_rScaleFactor;
                }
                spd.ActiveSheet.Cells[nRow, nCol].Text = rAmount.ToString();
                rTotal = rTotal + rAmount;

                if (m_oTable.RecTop(1) == true)
                {
                    do
                    {
                        if (this.m_oTable.FetchRecord(rs, true) == true)
                        {
                            i = i + 1;
                            nRow = i;
                            if (this.spd.ActiveSheet.RowCount <= i)
                            {
                                this.spd.ActiveSheet.RowCount = this.spd.ActiveSheet.RowCount + 500;
                            }
                            nCol = 0;
                            spd.ActiveSheet.Cells[nRow, nCol].Text = CHaStrHandle.StrTrim(rs.Item(1).Value);
                            nCol = 1;
                            spd.ActiveSheet.Cells[nRow, nCol].Text = CHaStrHandle.StrTrim(rs.Item(2).Value);
                            nCol = 2;
                            spd.ActiveSheet.Cells[nRow, nCol].Text = CHaStrHandle.StrTrim(rs.Item(3).Value);
                            nCol = 3;
                            spd.ActiveSheet.Cells[nRow, nCol].Text = CHaStrHandle.StrTrim(rs.Item(5).Value);
                            nCol = 4;
                            if (this.m_oAllocInfo.m_nLastMethod == EL_METER_SUMM)
                            {
                                rAmount = rs.Item(5).ToDouble * this.m_oAllocInfo.m_rScaleFactor;
                            }
                            else
                            {
                                rAmount = rs.Item(3).ToDouble * rs.Item(5).ToDouble * this.m_oAllocInfo.m_rScaleFactor;
                            }
                            spd.ActiveSheet.Cells[nRow, nCol].Text = rAmount.ToString();
                            rTotal = rTotal + rAmount;
                        }
                    }
                    while (m_oTable.RecSkip(1, 1) == true);
                }

                this.spd.ActiveSheet.RowCount = i + 1;

                var clsMath = new CHaMaths();
                txtScalingFactor.Text = this.m_oAllocInfo.m_rScaleFactor.ToString();
                txtTotal.Text = clsMath.ToDecimal(rTotal, ZentaRio.Common.HxDll.Hx_GetSysLong((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVDecimalPlace));
                functionReturnValue = true;
            }
            catch
            {
                rs = null;
            }
            return functionReturnValue;
        }

        private bool SaveData()
        {
            bool functionReturnValue = false;
            var rs = new HnRecord();
            int nRow;
            string sTag = "";
            try
            {
                functionReturnValue = false;

                var clsStr = new CHaStrHandle();

                int nRow2 = 0;
                int nCol2 = 2;
                this.m_oAllocInfo.m_rDefaultDuty = clsStr.Str2Dbl(spd.ActiveSheet.Cells[nRow2, nCol2].Text);

                for (nRow = 1; nRow < spd.ActiveSheet.RowCount; nRow++)
                {
                    nRow2 = nRow;
                    int nCol = 0;
                    sTag = CHaStrHandle.StrTrim(spd.ActiveSheet.Cells[nRow2, nCol].Text);
                    if (sTag.Length > 0
                     && m_oTable.SeekRecord(sTag, rs, Obvebex.DataAccess.DBConst.XDBRecAccept.XDB_RecEqual, true) == true)
                    {
                        rs.Item(1).Value = sTag;
                        nCol2 = 2;
                        rs.Item(3).Value = spd.ActiveSheet.Cells[nRow2, nCol2].Text;
                        nCol2 = 3;
                        rs.Item(5).Value = spd.ActiveSheet.Cells[nRow2, nCol2].Text;
                        m_oTable.UpdateRecord(rs, true, false, false);
                    }
                }
                m_oAllocInfo.m_rScaleFactor = clsStr.Str2Dbl(txtScalingFactor.Text);
                functionReturnValue = true;
            }
            catch
            {
            }
            rs = null;
            return functionReturnValue;
        }

        // Control.DeviceDpi (.NET 4.7) is missing from Mono's WinForms.
        private int Dpi() { using (var g = CreateGraphics()) return (int)g.DpiX; }

        public bool Init(CHaAllocInfo oAllocInfo)
        {
            bool functionReturnValue = false;
            this.m_oAllocInfo = oAllocInfo;
            functionReturnValue = InitData();
            if (functionReturnValue == true)
            {
                functionReturnValue = this.InitControl();
            }
            if (functionReturnValue == true)
            {
                functionReturnValue = this.UpdateData(false);
                this.frmAddOnAllocateReport_Resize(null, null);
            }

            return functionReturnValue;
        }

        private bool IsInputValid()
        {
            bool functionReturnValue = false;
            if (CHaEditingSrv.IsTextInputValid(txtScalingFactor.Text,
                false, global::NorvaTix.HaAllocSrv.Properties.Resources.STR_INVALID_SCALING_FACTOR
                , true) == false)
            {
                txtScalingFactor.Focus();
                return functionReturnValue;
            }
            functionReturnValue = true;
            return functionReturnValue;
        }

        public void cmdCancel_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            this.Close();
        }

        public void cmdOK_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            if (IsInputValid() && UpdateData(true))
            {
                this.Close();
            }
        }

        public void frmAddOnAllocateReport_Load(System.Object eventSender, System.EventArgs eventArgs)
        {

        }

        private void frmAddOnAllocateReport_FormClosed(object eventSender, FormClosedEventArgs eventArgs)
        {
            Owner.Enabled = true;
        }

        public void spd_Change(object sender, ChangeEventArgs e)
        {
            double rDuty;
            double rVol;
            var clsStr = new CHaStrHandle();
            if (e.Column != 2)
            {
                return;
            }
            if (this.m_oAllocInfo.m_nLastMethod == EL_METER_SUMM)
            {
                return;
            }

            rDuty = clsStr.Str2Dbl(spd.ActiveSheet.Cells[e.Row, 2].Text);
            rVol = clsStr.Str2Dbl(spd.ActiveSheet.Cells[e.Row, 3].Text);

            spd.ActiveSheet.Cells[e.Row, 4].Text =
                Convert.ToString(rDuty * rVol * clsStr.Str2Dbl(txtScalingFactor.Text));

            SetTotal();
        }
        private void SetTotal()
        {
            int i;
            double rTotal = (double)0m;
            var clsStr = new CHaStrHandle();
            var clsMath = new CHaMaths();
            for (i = 0; i < spd.ActiveSheet.RowCount; i++)
            {
                rTotal += clsStr.Str2Dbl(spd.ActiveSheet.Cells[i, 4].Text);
            }

            txtTotal.Text = clsMath.ToDecimal(rTotal, ZentaRio.Common.HxDll.Hx_GetSysLong((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVDecimalPlace));
        }
        public void txtScalingFactor_TextChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
            double rDuty = (double)0m;
            double rVol = (double)0m;
            double rAmount = (double)0m;
            double rTotal;
            double rScalingFactor;
            int i;
            var clsStr = new CHaStrHandle();
            if (Microsoft.VisualBasic.Information.IsNumeric(txtScalingFactor.Text) == false)
            {
                return;
            }
            rScalingFactor = clsStr.Str2Dbl(txtScalingFactor.Text);
            rTotal = 0.0d;

            for (i = 0; i < spd.ActiveSheet.RowCount; i++)
            {
                if (this.m_oAllocInfo.m_nLastMethod != EL_METER_SUMM)
                {
                    rDuty = clsStr.Str2Dbl(spd.ActiveSheet.Cells[i, 2].Text);
                }
                rVol = clsStr.Str2Dbl(spd.ActiveSheet.Cells[i, 3].Text);

                if (this.m_oAllocInfo.m_nLastMethod == EL_METER_SUMM)
                {
                    rAmount = rVol * rScalingFactor;
                }
                else
                {
                    rAmount = rDuty * rVol * rScalingFactor;
                }
                spd.ActiveSheet.Cells[i, 4].Text = rAmount.ToString();
                rTotal = rTotal + rAmount;
            }

            var clsMath = new CHaMaths();
            txtTotal.Text = clsMath.ToDecimal(rTotal, ZentaRio.Common.HxDll.Hx_GetSysLong((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVDecimalPlace));
        }

        public void frmAddOnAllocateReport_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
        {
            if (eventArgs.KeyCode == Keys.F1)
            {
                ZentaRio.Common.HxDll.Hx_RunHelpEx(this.Handle, m_oAllocInfo.m_sHelpFile, 15, 1805);
            }
        }
        private void vScrollScalingFactor_Scroll(object sender, ScrollEventArgs e)
        {
            double rScalingFactor;
            var bUp = default(bool);
            var clsStr = new CHaStrHandle();
            if (e.OldValue == e.NewValue)
            {
                return;
            }
            if (e.OldValue > e.NewValue)
            {
                bUp = true;
            }
            else
            {
                bUp = false;
            }

            rScalingFactor = clsStr.Str2Dbl(txtScalingFactor.Text);

            if (bUp == true)
            {
                rScalingFactor += 1.0d;
            }
            else
            {
                rScalingFactor -= 1.0d;
            }
            txtScalingFactor.Text = rScalingFactor.ToString();
        }

        private void frmAddOnAllocateReport_Resize(object sender, EventArgs e)
        {
            base.Height = this.cmdOK.Height * 2 + this.cmdOK.Top + SystemInformation.CaptionHeight;
            this.Frame1.Width = this.ClientRectangle.Width - this.Frame1.Left;
            this.spd.Width = this.Frame1.Width - this.spd.Left * 2;

        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public frmAddOnAllocateReport()
        {
            InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(Disposing);
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddOnAllocateReport));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.Frame1 = new System.Windows.Forms.GroupBox();
            this.spd = new FarPoint.Win.Spread.FpSpread((FarPoint.Win.Spread.LegacyBehaviors)29);
            this.spd_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.vScrollScalingFactor = new System.Windows.Forms.VScrollBar();
            this.txtScalingFactor = new System.Windows.Forms.TextBox();
            this.txtTotal = new System.Windows.Forms.TextBox();
            this.Label3 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.txtLastMethod = new System.Windows.Forms.TextBox();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            this.Label1 = new System.Windows.Forms.Label();
            this.Frame1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spd_Sheet1)).BeginInit();
            this.SuspendLayout();
            //
            // Frame1
            //
            this.Frame1.BackColor = System.Drawing.SystemColors.Control;
            this.Frame1.Controls.Add(this.spd);
            this.Frame1.Controls.Add(this.vScrollScalingFactor);
            this.Frame1.Controls.Add(this.txtScalingFactor);
            this.Frame1.Controls.Add(this.txtTotal);
            this.Frame1.Controls.Add(this.Label3);
            this.Frame1.Controls.Add(this.Label2);
            this.Frame1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.Frame1, "Frame1");
            this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame1.Name = "Frame1";
            this.Frame1.TabStop = false;
            //
            // spd
            //
            resources.ApplyResources(this.spd, "spd");
            this.spd.Name = "spd";
            this.spd.RowHeaderAutoWidthMax = -1;
            this.spd.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.spd_Sheet1 });
            this.spd.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.spd_Change);
            //
            // spd_Sheet1
            //
            this.spd_Sheet1.Reset();
            this.spd_Sheet1.SheetName = "Sheet1";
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
            this.spd_Sheet1.Rows.Default.Height = 33F;
            this.spd_Sheet1.SheetCornerStyle.BackColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.SheetCornerStyle.ForeColor = System.Drawing.Color.Empty;
            this.spd_Sheet1.SheetCornerStyle.Locked = false;
            this.spd_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.spd_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            //
            // vScrollScalingFactor
            //
            this.vScrollScalingFactor.LargeChange = 1;
            resources.ApplyResources(this.vScrollScalingFactor, "vScrollScalingFactor");
            this.vScrollScalingFactor.Maximum = 1000;
            this.vScrollScalingFactor.Name = "vScrollScalingFactor";
            this.vScrollScalingFactor.Value = 500;
            this.vScrollScalingFactor.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollScalingFactor_Scroll);
            //
            // txtScalingFactor
            //
            resources.ApplyResources(this.txtScalingFactor, "txtScalingFactor");
            this.txtScalingFactor.Name = "txtScalingFactor";
            this.txtScalingFactor.TextChanged += new System.EventHandler(this.txtScalingFactor_TextChanged);
            //
            // txtTotal
            //
            this.txtTotal.AcceptsReturn = true;
            this.txtTotal.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.txtTotal.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtTotal, "txtTotal");
            this.txtTotal.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtTotal.Name = "txtTotal";
            this.txtTotal.ReadOnly = true;
            this.txtTotal.TabStop = false;
            //
            // Label3
            //
            this.Label3.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label3, "Label3");
            this.Label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label3.Name = "Label3";
            //
            // Label2
            //
            this.Label2.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label2, "Label2");
            this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label2.Name = "Label2";
            //
            // txtLastMethod
            //
            this.txtLastMethod.AcceptsReturn = true;
            this.txtLastMethod.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.txtLastMethod.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtLastMethod, "txtLastMethod");
            this.txtLastMethod.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtLastMethod.Name = "txtLastMethod";
            this.txtLastMethod.ReadOnly = true;
            this.txtLastMethod.TabStop = false;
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
            // cmdOK
            //
            this.cmdOK.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.UseVisualStyleBackColor = false;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            //
            // Label1
            //
            this.Label1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label1, "Label1");
            this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label1.Name = "Label1";
            //
            // frmAddOnAllocateReport
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.Frame1);
            this.Controls.Add(this.txtLastMethod);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.Label1);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddOnAllocateReport";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmAddOnAllocateReport_FormClosed);
            this.Load += new System.EventHandler(this.frmAddOnAllocateReport_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmAddOnAllocateReport_KeyUp);
            this.Resize += new System.EventHandler(this.frmAddOnAllocateReport_Resize);
            this.Frame1.ResumeLayout(false);
            this.Frame1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spd_Sheet1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
