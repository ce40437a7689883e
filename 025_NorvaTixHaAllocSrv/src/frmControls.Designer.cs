using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace NorvaTix.HaAllocSrv
{
    public partial class frmControls
    {
        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.ComboBox cmbActivePolyLyr;
        private System.ComponentModel.IContainer components;

        [DebuggerNonUserCode()]
        public frmControls()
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

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmControls));
            ToolTip1 = new System.Windows.Forms.ToolTip(components);
            cmbActivePolyLyr = new System.Windows.Forms.ComboBox();
            SuspendLayout();
            // 
            // cmbActivePolyLyr
            // 
            cmbActivePolyLyr.BackColor = System.Drawing.SystemColors.Window;
            cmbActivePolyLyr.Cursor = System.Windows.Forms.Cursors.Default;
            cmbActivePolyLyr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(cmbActivePolyLyr, "cmbActivePolyLyr");
            cmbActivePolyLyr.ForeColor = System.Drawing.SystemColors.WindowText;
            cmbActivePolyLyr.Name = "cmbActivePolyLyr";
            cmbActivePolyLyr.SelectedIndexChanged += new System.EventHandler(cmbActivePolyLyr_SelectedIndexChanged);
            // 
            // frmControls
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Control;
            Controls.Add(cmbActivePolyLyr);
            Cursor = System.Windows.Forms.Cursors.Default;
            Name = "frmControls";
            ResumeLayout(false);
        }
    }
}
