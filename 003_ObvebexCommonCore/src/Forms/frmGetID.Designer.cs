namespace Obvebex.Common.Core.Forms
{
    partial class frmGetID
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmGetID));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.txtID = new System.Windows.Forms.TextBox();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancle = new System.Windows.Forms.Button();
            this.lblID = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            //txtID
            //
            this.txtID.AcceptsReturn = true;
            this.txtID.BackColor = System.Drawing.SystemColors.Window;
            this.txtID.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtID, "txtID");
            this.txtID.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtID.Name = "txtID";
            this.txtID.Enter += new System.EventHandler(this.txtID_Enter);
            //
            //cmdOK
            //
            this.cmdOK.BackColor = System.Drawing.SystemColors.Control;
            this.cmdOK.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.UseVisualStyleBackColor = false;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            //
            //cmdCancle
            //
            this.cmdCancle.BackColor = System.Drawing.SystemColors.Control;
            this.cmdCancle.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdCancle, "cmdCancle");
            this.cmdCancle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdCancle.Name = "cmdCancle";
            this.cmdCancle.UseVisualStyleBackColor = false;
            this.cmdCancle.Click += new System.EventHandler(this.cmdCancle_Click);
            //
            //lblID
            //
            this.lblID.BackColor = System.Drawing.SystemColors.Control;
            this.lblID.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.lblID, "lblID");
            this.lblID.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblID.Name = "lblID";
            //
            //frmGetID
            //
            this.AcceptButton = this.cmdOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.txtID);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdCancle);
            this.Controls.Add(this.lblID);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGetID";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmGetID_Load);
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.TextBox txtID;
        public System.Windows.Forms.Button cmdOK;
        public System.Windows.Forms.Button cmdCancle;
        public System.Windows.Forms.Label lblID;

    }
}
