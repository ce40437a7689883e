using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Obvebex.Common.Core.Forms
{
    [DesignerGenerated()]
    public class frmBlockEdit : Form
    {
        public bool m_bNumeric;

        public bool m_bOk;

        public string m_sValue;

        public short m_nOpt;

        public ToolTip ToolTip1;

        public Button cmdOK;

        public Button cmdCancel;

        public RadioButton optAutoAugment;

        public RadioButton optDivide;

        public RadioButton optMultiply;

        public RadioButton optSubtract;

        public RadioButton optAdd;

        public RadioButton optSetEqual;

        public Panel Picture1;

        public GroupBox Frame1;

        public TextBox txtValue;

        public Label Label1;

        private bool InitData()
        {
            m_bOk = false;
            m_sValue = 0.ToString();
            return true;
        }

        private bool InitControl()
        {
            this.Text = Obvebex.Common.Core.Properties.Resources.STR_Group_Editing_Number;
            optSetEqual.Checked = true;
            if (!m_bNumeric)
            {
                optAdd.Enabled = false;
                optSubtract.Enabled = false;
                optMultiply.Enabled = false;
                optDivide.Enabled = false;
                optAutoAugment.Enabled = false;
            }
            txtValue.Text = 1.ToString();
            return true;
        }

        public void cmdCancel_Click(object eventSender, EventArgs eventArgs)
        {
            m_bOk = false;
            this.Close();
        }

        public void cmdOK_Click(object eventSender, EventArgs eventArgs)
        {
            if (m_bNumeric && !Information.IsNumeric(txtValue.Text.Trim()))
            {
                CMsgSrv.SysMsg("invalid value!", CHaMsgInfo.MsgType.Hint, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.ApplicationModal, false, true, "");
                txtValue.Focus();
            }
            else if (m_nOpt == 4 && double.Parse(txtValue.Text.Trim()) == 0.0)
            {
                CMsgSrv.SysMsg("invalid value!", CHaMsgInfo.MsgType.Hint, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.ApplicationModal, false, true, "");
                txtValue.Focus();
            }
            else
            {
                m_sValue = txtValue.Text.Trim();
                m_bOk = true;
                Close();
            }
        }

        public void frmBlockEdit_Load(object eventSender, EventArgs eventArgs)
        {
            bool flag = true;
            flag = InitData();
            if (flag)
            {
                flag = InitControl();
            }
            if (!flag)
            {
                Microsoft.VisualBasic.Interaction.MsgBox(Obvebex.Common.Core.Properties.Resources.STR_Problem_loading_Pattern_Dialog_Box, MsgBoxStyle.Critical, "Error");
                Close();
            }
        }

        public void opt_CheckedChanged(object eventSender, EventArgs eventArgs)
        {
            RadioButton radioButton = (RadioButton)eventSender;
            if (radioButton.Checked)
            {
                short num = Convert.ToInt16(radioButton.Tag);
                if (num != 3 && num != 4)
                {
                    txtValue.Text = 0.ToString();
                }
                else
                {
                    txtValue.Text = 1.ToString();
                }
                m_nOpt = num;
            }
        }

        [DebuggerNonUserCode()]
        public frmBlockEdit() : base()
        {
            InitializeComponent();
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(Disposing);
        }




        private System.ComponentModel.IContainer components;
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBlockEdit));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.Frame1 = new System.Windows.Forms.GroupBox();
            this.Picture1 = new System.Windows.Forms.Panel();
            this.optAutoAugment = new System.Windows.Forms.RadioButton();
            this.optDivide = new System.Windows.Forms.RadioButton();
            this.optMultiply = new System.Windows.Forms.RadioButton();
            this.optSubtract = new System.Windows.Forms.RadioButton();
            this.optAdd = new System.Windows.Forms.RadioButton();
            this.optSetEqual = new System.Windows.Forms.RadioButton();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.Frame1.SuspendLayout();
            this.Picture1.SuspendLayout();
            this.SuspendLayout();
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
            // Frame1
            // 
            this.Frame1.BackColor = System.Drawing.SystemColors.Control;
            this.Frame1.Controls.Add(this.Picture1);
            this.Frame1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.Frame1, "Frame1");
            this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame1.Name = "Frame1";
            this.Frame1.TabStop = false;
            // 
            // Picture1
            // 
            this.Picture1.BackColor = System.Drawing.SystemColors.Control;
            this.Picture1.Controls.Add(this.optAutoAugment);
            this.Picture1.Controls.Add(this.optDivide);
            this.Picture1.Controls.Add(this.optMultiply);
            this.Picture1.Controls.Add(this.optSubtract);
            this.Picture1.Controls.Add(this.optAdd);
            this.Picture1.Controls.Add(this.optSetEqual);
            resources.ApplyResources(this.Picture1, "Picture1");
            this.Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Picture1.Name = "Picture1";
            this.Picture1.TabStop = true;
            // 
            // optAutoAugment
            // 
            this.optAutoAugment.BackColor = System.Drawing.SystemColors.Control;
            this.optAutoAugment.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optAutoAugment, "optAutoAugment");
            this.optAutoAugment.Name = "optAutoAugment";
            this.optAutoAugment.TabStop = true;
            this.optAutoAugment.Tag = "5";
            this.optAutoAugment.UseVisualStyleBackColor = false;
            this.optAutoAugment.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            // 
            // optDivide
            // 
            this.optDivide.BackColor = System.Drawing.SystemColors.Control;
            this.optDivide.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optDivide, "optDivide");
            this.optDivide.Name = "optDivide";
            this.optDivide.TabStop = true;
            this.optDivide.Tag = "4";
            this.optDivide.UseVisualStyleBackColor = false;
            this.optDivide.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            // 
            // optMultiply
            // 
            this.optMultiply.BackColor = System.Drawing.SystemColors.Control;
            this.optMultiply.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optMultiply, "optMultiply");
            this.optMultiply.Name = "optMultiply";
            this.optMultiply.TabStop = true;
            this.optMultiply.Tag = "3";
            this.optMultiply.UseVisualStyleBackColor = false;
            this.optMultiply.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            // 
            // optSubtract
            // 
            this.optSubtract.BackColor = System.Drawing.SystemColors.Control;
            this.optSubtract.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optSubtract, "optSubtract");
            this.optSubtract.Name = "optSubtract";
            this.optSubtract.TabStop = true;
            this.optSubtract.Tag = "2";
            this.optSubtract.UseVisualStyleBackColor = false;
            this.optSubtract.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            // 
            // optAdd
            // 
            this.optAdd.BackColor = System.Drawing.SystemColors.Control;
            this.optAdd.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optAdd, "optAdd");
            this.optAdd.Name = "optAdd";
            this.optAdd.TabStop = true;
            this.optAdd.Tag = "1";
            this.optAdd.UseVisualStyleBackColor = false;
            this.optAdd.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            // 
            // optSetEqual
            // 
            this.optSetEqual.BackColor = System.Drawing.SystemColors.Control;
            this.optSetEqual.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optSetEqual, "optSetEqual");
            this.optSetEqual.Name = "optSetEqual";
            this.optSetEqual.TabStop = true;
            this.optSetEqual.Tag = "0";
            this.optSetEqual.UseVisualStyleBackColor = false;
            this.optSetEqual.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
            // 
            // txtValue
            // 
            this.txtValue.AcceptsReturn = true;
            this.txtValue.BackColor = System.Drawing.SystemColors.Window;
            this.txtValue.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtValue, "txtValue");
            this.txtValue.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtValue.Name = "txtValue";
            // 
            // Label1
            // 
            this.Label1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label1, "Label1");
            this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label1.Name = "Label1";
            // 
            // frmBlockEdit
            // 
            this.AcceptButton = this.cmdOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.Frame1);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.Label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBlockEdit";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmBlockEdit_Load);
            this.Frame1.ResumeLayout(false);
            this.Picture1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
