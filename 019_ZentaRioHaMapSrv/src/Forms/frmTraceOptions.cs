/*
 * Shows a fixed dialog where the user picks which network elements count as trace boundaries, and
 * which valve types are excluded from them. The constructor builds the controls, then LoadData
 * replaces their designer defaults with eleven boolean settings read from the "Network Trace"
 * section of data bag 1 through HxDll. The CheckedChanged handlers keep the dependent checkboxes
 * and the exclusion group enabled or disabled to match their parent boxes. SaveData writes the
 * same eleven keys back, but only when OK is clicked. Cancel closes the dialog without writing
 * anything.
 */
using System;
using System.Windows.Forms;
using ZentaRio.Common;

namespace ZentaRio.HaMapSrv.Forms
{
    public class frmTraceOptions : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox chkBoundCPipe;
        private System.Windows.Forms.CheckBox chkBoundCPump;
        private System.Windows.Forms.CheckBox chkBoundCValve;
        private System.Windows.Forms.CheckBox chkBoundValve;
        private System.Windows.Forms.CheckBox chkBoundPump;
        private System.Windows.Forms.CheckBox chkBoundTank;
        private System.Windows.Forms.CheckBox chkBoundReservoir;
        public System.Windows.Forms.Button cmdOK;
        public System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox grpExclude;
        private System.Windows.Forms.CheckBox chkTCV;
        private System.Windows.Forms.CheckBox chkPSV;
        private System.Windows.Forms.CheckBox chkPBV;
        private System.Windows.Forms.CheckBox chkGPV;

        public frmTraceOptions()
        {
            InitializeComponent();
            // LoadData must run after InitializeComponent, because it writes to the controls that
            // InitializeComponent creates.
            LoadData();
        }

        /// <summary>
        /// When "All Valves" is checked, the closed-valve box is disabled because all valves are
        /// already covered. The exclusion group is usable while either valve box is checked.
        /// Example: All Valves off and Closed Valves on leaves both the closed-valve box and the
        /// exclusion group enabled.
        /// </summary>
        private void chkBoundValve_CheckedChanged(object sender, EventArgs e)
        {
            chkBoundCValve.Enabled = !chkBoundValve.Checked;
            grpExclude.Enabled = chkBoundValve.Checked || chkBoundCValve.Checked;
        }

        private void chkBoundCValve_CheckedChanged(object sender, EventArgs e)
        {
            grpExclude.Enabled = chkBoundValve.Checked || chkBoundCValve.Checked;
        }

        /// <summary>
        /// This mirrors the valve rule for pumps. There is no pump exclusion group, so only the
        /// closed-pump box changes.
        /// </summary>
        private void chkBoundPump_CheckedChanged(object sender, EventArgs e)
        {
            chkBoundCPump.Enabled = !chkBoundPump.Checked;
        }

        /// <summary>
        /// Each key is read with false passed as the fallback argument, then passed through
        /// IsHxfBool to pick Checked or Unchecked. Always returns true.
        /// </summary>
        private bool LoadData()
        {
            chkBoundPump.CheckState = HxDll.IsHxfBool(HxDll.Hx_DataBagGetBool(1, "Network Trace", "Bound Pump", false)) ? CheckState.Checked : CheckState.Unchecked;
            chkBoundTank.CheckState = HxDll.IsHxfBool(HxDll.Hx_DataBagGetBool(1, "Network Trace", "Bound Tank", false)) ? CheckState.Checked : CheckState.Unchecked;
            chkBoundReservoir.CheckState = HxDll.IsHxfBool(HxDll.Hx_DataBagGetBool(1, "Network Trace", "Bound Reservoir", false)) ? CheckState.Checked : CheckState.Unchecked;
            chkBoundValve.CheckState = HxDll.IsHxfBool(HxDll.Hx_DataBagGetBool(1, "Network Trace", "Bound Valve", false)) ? CheckState.Checked : CheckState.Unchecked;
            chkBoundCPump.CheckState = HxDll.IsHxfBool(HxDll.Hx_DataBagGetBool(1, "Network Trace", "Bound Closed Pump", false)) ? CheckState.Checked : CheckState.Unchecked;
            chkBoundCPipe.CheckState = HxDll.IsHxfBool(HxDll.Hx_DataBagGetBool(1, "Network Trace", "Bound Closed Pipe", false)) ? CheckState.Checked : CheckState.Unchecked;
            chkBoundCValve.CheckState = HxDll.IsHxfBool(HxDll.Hx_DataBagGetBool(1, "Network Trace", "Bound Closed Valve", false)) ? CheckState.Checked : CheckState.Unchecked;
            chkGPV.CheckState = HxDll.IsHxfBool(HxDll.Hx_DataBagGetBool(1, "Network Trace", "Exclude GPV", false)) ? CheckState.Checked : CheckState.Unchecked;
            chkPSV.CheckState = HxDll.IsHxfBool(HxDll.Hx_DataBagGetBool(1, "Network Trace", "Exclude PSV", false)) ? CheckState.Checked : CheckState.Unchecked;
            chkPBV.CheckState = HxDll.IsHxfBool(HxDll.Hx_DataBagGetBool(1, "Network Trace", "Exclude PBV", false)) ? CheckState.Checked : CheckState.Unchecked;
            chkTCV.CheckState = HxDll.IsHxfBool(HxDll.Hx_DataBagGetBool(1, "Network Trace", "Exclude TCV", false)) ? CheckState.Checked : CheckState.Unchecked;

            // Assigning CheckState can fire the wired handlers partway through loading. For
            // example, All Valves is set before Closed Valves, so the group state would be
            // computed from a stale value. These lines recompute the enable rules from the final
            // values.
            chkBoundCValve.Enabled = !chkBoundValve.Checked;
            grpExclude.Enabled = chkBoundValve.Checked || chkBoundCValve.Checked;
            chkBoundCPump.Enabled = !chkBoundPump.Checked;
            return true;
        }

        /// <summary>
        /// Writes to the same keys LoadData reads. Disabled boxes are saved with whatever check
        /// state they still hold. Always returns true.
        /// </summary>
        private bool SaveData()
        {
            bool b = chkBoundPump.Checked;
            HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Bound Pump", b);

            b = chkBoundTank.Checked;
            HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Bound Tank", b);

            b = chkBoundReservoir.Checked;
            HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Bound Reservoir", b);

            b = chkBoundValve.Checked;
            HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Bound Valve", b);

            b = chkBoundCValve.Checked;
            HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Bound Closed Valve", b);

            b = chkBoundCPump.Checked;
            HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Bound Closed Pump", b);

            b = chkBoundCPipe.Checked;
            HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Bound Closed Pipe", b);

            b = chkGPV.Checked;
            HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Exclude GPV", b);

            b = chkPBV.Checked;
            HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Exclude PBV", b);

            b = chkPSV.Checked;
            HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Exclude PSV", b);

            b = chkTCV.Checked;
            HxDll.Hx_DataBagSaveBool(1, "Network Trace", "Exclude TCV", b);

            return true;
        }

        /// <summary>
        /// Runs before the dialog closes through the button's OK DialogResult. Cancel has no
        /// handler, so the stored settings stay as they were.
        /// </summary>
        private void cmdOK_Click(object sender, EventArgs e)
        {
            SaveData();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every checkbox starts Checked here, but LoadData overwrites each of them as soon as the
        /// constructor continues.
        /// </summary>
        private void InitializeComponent()
        {
            chkBoundCPipe = new System.Windows.Forms.CheckBox();
            chkBoundCPump = new System.Windows.Forms.CheckBox();
            chkBoundCValve = new System.Windows.Forms.CheckBox();
            chkBoundValve = new System.Windows.Forms.CheckBox();
            chkBoundPump = new System.Windows.Forms.CheckBox();
            chkBoundTank = new System.Windows.Forms.CheckBox();
            chkBoundReservoir = new System.Windows.Forms.CheckBox();
            cmdOK = new System.Windows.Forms.Button();
            cmdCancel = new System.Windows.Forms.Button();
            groupBox1 = new System.Windows.Forms.GroupBox();
            grpExclude = new System.Windows.Forms.GroupBox();
            chkTCV = new System.Windows.Forms.CheckBox();
            chkPSV = new System.Windows.Forms.CheckBox();
            chkPBV = new System.Windows.Forms.CheckBox();
            chkGPV = new System.Windows.Forms.CheckBox();
            groupBox1.SuspendLayout();
            grpExclude.SuspendLayout();
            SuspendLayout();
            //chkBoundCPipe
            chkBoundCPipe.AutoSize = true;
            chkBoundCPipe.Checked = true;
            chkBoundCPipe.CheckState = System.Windows.Forms.CheckState.Checked;
            chkBoundCPipe.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            chkBoundCPipe.Location = new System.Drawing.Point(25, 129);
            chkBoundCPipe.Name = "chkBoundCPipe";
            chkBoundCPipe.Size = new System.Drawing.Size(131, 21);
            chkBoundCPipe.TabIndex = 32;
            chkBoundCPipe.Text = "All Closed Pipes";
            chkBoundCPipe.UseVisualStyleBackColor = true;
            //chkBoundCPump
            chkBoundCPump.AutoSize = true;
            chkBoundCPump.Checked = true;
            chkBoundCPump.CheckState = System.Windows.Forms.CheckState.Checked;
            chkBoundCPump.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            chkBoundCPump.Location = new System.Drawing.Point(49, 102);
            chkBoundCPump.Name = "chkBoundCPump";
            chkBoundCPump.Size = new System.Drawing.Size(120, 21);
            chkBoundCPump.TabIndex = 31;
            chkBoundCPump.Text = "Closed Pumps";
            chkBoundCPump.UseVisualStyleBackColor = true;
            //chkBoundCValve
            chkBoundCValve.AutoSize = true;
            chkBoundCValve.Checked = true;
            chkBoundCValve.CheckState = System.Windows.Forms.CheckState.Checked;
            chkBoundCValve.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            chkBoundCValve.Location = new System.Drawing.Point(49, 184);
            chkBoundCValve.Name = "chkBoundCValve";
            chkBoundCValve.Size = new System.Drawing.Size(119, 21);
            chkBoundCValve.TabIndex = 30;
            chkBoundCValve.Text = "Closed Valves";
            chkBoundCValve.UseVisualStyleBackColor = true;
            chkBoundCValve.CheckedChanged += new System.EventHandler(chkBoundCValve_CheckedChanged);
            //chkBoundValve
            chkBoundValve.AutoSize = true;
            chkBoundValve.Checked = true;
            chkBoundValve.CheckState = System.Windows.Forms.CheckState.Checked;
            chkBoundValve.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            chkBoundValve.Location = new System.Drawing.Point(25, 157);
            chkBoundValve.Name = "chkBoundValve";
            chkBoundValve.Size = new System.Drawing.Size(91, 21);
            chkBoundValve.TabIndex = 29;
            chkBoundValve.Text = "All Valves";
            chkBoundValve.UseVisualStyleBackColor = true;
            chkBoundValve.CheckedChanged += new System.EventHandler(chkBoundValve_CheckedChanged);
            //chkBoundPump
            chkBoundPump.AutoSize = true;
            chkBoundPump.Checked = true;
            chkBoundPump.CheckState = System.Windows.Forms.CheckState.Checked;
            chkBoundPump.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            chkBoundPump.Location = new System.Drawing.Point(25, 75);
            chkBoundPump.Name = "chkBoundPump";
            chkBoundPump.Size = new System.Drawing.Size(92, 21);
            chkBoundPump.TabIndex = 28;
            chkBoundPump.Text = "All Pumps";
            chkBoundPump.UseVisualStyleBackColor = true;
            chkBoundPump.CheckedChanged += new System.EventHandler(chkBoundPump_CheckedChanged);
            //chkBoundTank
            chkBoundTank.AutoSize = true;
            chkBoundTank.Checked = true;
            chkBoundTank.CheckState = System.Windows.Forms.CheckState.Checked;
            chkBoundTank.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            chkBoundTank.Location = new System.Drawing.Point(25, 48);
            chkBoundTank.Name = "chkBoundTank";
            chkBoundTank.Size = new System.Drawing.Size(88, 21);
            chkBoundTank.TabIndex = 27;
            chkBoundTank.Text = "All Tanks";
            chkBoundTank.UseVisualStyleBackColor = true;
            //chkBoundReservoir
            chkBoundReservoir.AutoSize = true;
            chkBoundReservoir.Checked = true;
            chkBoundReservoir.CheckState = System.Windows.Forms.CheckState.Checked;
            chkBoundReservoir.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            chkBoundReservoir.Location = new System.Drawing.Point(25, 21);
            chkBoundReservoir.Name = "chkBoundReservoir";
            chkBoundReservoir.Size = new System.Drawing.Size(117, 21);
            chkBoundReservoir.TabIndex = 26;
            chkBoundReservoir.Text = "All Reservoirs";
            chkBoundReservoir.UseVisualStyleBackColor = true;
            //cmdOK
            cmdOK.BackColor = System.Drawing.SystemColors.Control;
            cmdOK.Cursor = System.Windows.Forms.Cursors.Default;
            cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            cmdOK.Font = new System.Drawing.Font("Arial", 8F);
            cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
            cmdOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            cmdOK.Location = new System.Drawing.Point(93, 384);
            cmdOK.Name = "cmdOK";
            cmdOK.RightToLeft = System.Windows.Forms.RightToLeft.No;
            cmdOK.Size = new System.Drawing.Size(92, 32);
            cmdOK.TabIndex = 34;
            cmdOK.Text = "OK";
            cmdOK.UseVisualStyleBackColor = false;
            cmdOK.Click += new System.EventHandler(cmdOK_Click);
            //cmdCancel
            cmdCancel.BackColor = System.Drawing.SystemColors.Control;
            cmdCancel.Cursor = System.Windows.Forms.Cursors.Default;
            cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cmdCancel.Font = new System.Drawing.Font("Arial", 8F);
            cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            cmdCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            cmdCancel.Location = new System.Drawing.Point(212, 384);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            cmdCancel.Size = new System.Drawing.Size(92, 32);
            cmdCancel.TabIndex = 35;
            cmdCancel.Text = "Cancel";
            cmdCancel.UseVisualStyleBackColor = false;
            //groupBox1
            groupBox1.Controls.Add(chkBoundReservoir);
            groupBox1.Controls.Add(chkBoundTank);
            groupBox1.Controls.Add(chkBoundPump);
            groupBox1.Controls.Add(chkBoundValve);
            groupBox1.Controls.Add(chkBoundCValve);
            groupBox1.Controls.Add(chkBoundCPump);
            groupBox1.Controls.Add(chkBoundCPipe);
            groupBox1.Location = new System.Drawing.Point(12, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(364, 215);
            groupBox1.TabIndex = 41;
            groupBox1.TabStop = false;
            groupBox1.Text = "Include The Selected As Boundary Elements:";
            //grpExclude
            grpExclude.Controls.Add(chkTCV);
            grpExclude.Controls.Add(chkPSV);
            grpExclude.Controls.Add(chkPBV);
            grpExclude.Controls.Add(chkGPV);
            grpExclude.Location = new System.Drawing.Point(13, 234);
            grpExclude.Name = "grpExclude";
            grpExclude.Size = new System.Drawing.Size(363, 134);
            grpExclude.TabIndex = 42;
            grpExclude.TabStop = false;
            grpExclude.Text = "Exclude The Selected As Boundary Elements";
            //chkTCV
            chkTCV.AutoSize = true;
            chkTCV.Checked = true;
            chkTCV.CheckState = System.Windows.Forms.CheckState.Checked;
            chkTCV.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            chkTCV.Location = new System.Drawing.Point(25, 102);
            chkTCV.Name = "chkTCV";
            chkTCV.Size = new System.Drawing.Size(174, 21);
            chkTCV.TabIndex = 44;
            chkTCV.Text = "Throttle Control Valves";
            chkTCV.UseVisualStyleBackColor = true;
            //chkPSV
            chkPSV.AutoSize = true;
            chkPSV.Checked = true;
            chkPSV.CheckState = System.Windows.Forms.CheckState.Checked;
            chkPSV.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            chkPSV.Location = new System.Drawing.Point(24, 75);
            chkPSV.Name = "chkPSV";
            chkPSV.Size = new System.Drawing.Size(203, 21);
            chkPSV.TabIndex = 43;
            chkPSV.Text = "Pressure Sustaining Valves";
            chkPSV.UseVisualStyleBackColor = true;
            //chkPBV
            chkPBV.AutoSize = true;
            chkPBV.Checked = true;
            chkPBV.CheckState = System.Windows.Forms.CheckState.Checked;
            chkPBV.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            chkPBV.Location = new System.Drawing.Point(24, 48);
            chkPBV.Name = "chkPBV";
            chkPBV.Size = new System.Drawing.Size(187, 21);
            chkPBV.TabIndex = 42;
            chkPBV.Text = "Pressure Breaker Valves";
            chkPBV.UseVisualStyleBackColor = true;
            //chkGPV
            chkGPV.AutoSize = true;
            chkGPV.Checked = true;
            chkGPV.CheckState = System.Windows.Forms.CheckState.Checked;
            chkGPV.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            chkGPV.Location = new System.Drawing.Point(24, 21);
            chkGPV.Name = "chkGPV";
            chkGPV.Size = new System.Drawing.Size(184, 21);
            chkGPV.TabIndex = 41;
            chkGPV.Text = "General Purpose Valves";
            chkGPV.UseVisualStyleBackColor = true;
            //frmTraceOptions
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(387, 428);
            Controls.Add(grpExclude);
            Controls.Add(groupBox1);
            Controls.Add(cmdOK);
            Controls.Add(cmdCancel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmTraceOptions";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Trace Boundary Elements";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            grpExclude.ResumeLayout(false);
            grpExclude.PerformLayout();
            ResumeLayout(false);
        }
    }
}
