namespace NorvaTix.HaUDFSrv {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    partial class frmAutoAssociate : System.Windows.Forms.Form {

        // Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool Disposing) {
            if (Disposing) {
                if (components is object) {
                    components.Dispose();
                }
            }

            base.Dispose(Disposing);
        }

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.Button cmdAutoAssociate;
        public System.Windows.Forms.Button cmdClose;
        public System.Windows.Forms.TextBox txtDetails;
        public System.Windows.Forms.Button cmdDistance;
        public System.Windows.Forms.TextBox txtDistance;
        public System.Windows.Forms.Button cmdDraw;
        public System.Windows.Forms.Button cmdSelectPipe;
        public System.Windows.Forms.CheckBox chkApplyDomain;
        public System.Windows.Forms.Label Label5;
        public System.Windows.Forms.Label Label1;
        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAutoAssociate));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmdAutoAssociate = new System.Windows.Forms.Button();
            this.cmdClose = new System.Windows.Forms.Button();
            this.txtDetails = new System.Windows.Forms.TextBox();
            this.cmdDistance = new System.Windows.Forms.Button();
            this.txtDistance = new System.Windows.Forms.TextBox();
            this.cmdDraw = new System.Windows.Forms.Button();
            this.cmdSelectPipe = new System.Windows.Forms.Button();
            this.chkApplyDomain = new System.Windows.Forms.CheckBox();
            this.Label5 = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cmdAutoAssociate
            // 
            this.cmdAutoAssociate.BackColor = System.Drawing.SystemColors.Control;
            this.cmdAutoAssociate.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdAutoAssociate, "cmdAutoAssociate");
            this.cmdAutoAssociate.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdAutoAssociate.Name = "cmdAutoAssociate";
            this.cmdAutoAssociate.UseVisualStyleBackColor = false;
            this.cmdAutoAssociate.Click += new System.EventHandler(this.cmdAutoAssociate_Click);
            // 
            // cmdClose
            // 
            this.cmdClose.BackColor = System.Drawing.SystemColors.Control;
            this.cmdClose.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cmdClose, "cmdClose");
            this.cmdClose.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.UseVisualStyleBackColor = false;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // txtDetails
            // 
            this.txtDetails.AcceptsReturn = true;
            this.txtDetails.BackColor = System.Drawing.SystemColors.Window;
            this.txtDetails.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtDetails, "txtDetails");
            this.txtDetails.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtDetails.Name = "txtDetails";
            // 
            // cmdDistance
            // 
            this.cmdDistance.BackColor = System.Drawing.SystemColors.Control;
            this.cmdDistance.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdDistance, "cmdDistance");
            this.cmdDistance.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdDistance.Name = "cmdDistance";
            this.cmdDistance.UseVisualStyleBackColor = false;
            this.cmdDistance.Click += new System.EventHandler(this.cmdDistance_Click);
            // 
            // txtDistance
            // 
            this.txtDistance.AcceptsReturn = true;
            this.txtDistance.BackColor = System.Drawing.SystemColors.Window;
            this.txtDistance.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtDistance, "txtDistance");
            this.txtDistance.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtDistance.Name = "txtDistance";
            // 
            // cmdDraw
            // 
            this.cmdDraw.BackColor = System.Drawing.SystemColors.Control;
            this.cmdDraw.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdDraw, "cmdDraw");
            this.cmdDraw.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdDraw.Name = "cmdDraw";
            this.cmdDraw.UseVisualStyleBackColor = false;
            this.cmdDraw.Click += new System.EventHandler(this.cmdDraw_Click);
            // 
            // cmdSelectPipe
            // 
            this.cmdSelectPipe.BackColor = System.Drawing.SystemColors.Control;
            this.cmdSelectPipe.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdSelectPipe, "cmdSelectPipe");
            this.cmdSelectPipe.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdSelectPipe.Name = "cmdSelectPipe";
            this.cmdSelectPipe.UseVisualStyleBackColor = false;
            this.cmdSelectPipe.Click += new System.EventHandler(this.cmdSelectPipe_Click);
            // 
            // chkApplyDomain
            // 
            this.chkApplyDomain.BackColor = System.Drawing.SystemColors.Control;
            this.chkApplyDomain.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.chkApplyDomain, "chkApplyDomain");
            this.chkApplyDomain.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkApplyDomain.Name = "chkApplyDomain";
            this.chkApplyDomain.UseVisualStyleBackColor = false;
            // 
            // Label5
            // 
            this.Label5.BackColor = System.Drawing.SystemColors.Control;
            this.Label5.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.Label5, "Label5");
            this.Label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label5.Name = "Label5";
            // 
            // Label1
            // 
            this.Label1.BackColor = System.Drawing.SystemColors.Control;
            this.Label1.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.Label1, "Label1");
            this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label1.Name = "Label1";
            // 
            // frmAutoAssociate
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cmdClose;
            this.Controls.Add(this.cmdAutoAssociate);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.txtDetails);
            this.Controls.Add(this.cmdDistance);
            this.Controls.Add(this.txtDistance);
            this.Controls.Add(this.cmdDraw);
            this.Controls.Add(this.cmdSelectPipe);
            this.Controls.Add(this.chkApplyDomain);
            this.Controls.Add(this.Label5);
            this.Controls.Add(this.Label1);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAutoAssociate";
            this.ShowInTaskbar = false;
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmAutoAssociate_KeyUp);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
