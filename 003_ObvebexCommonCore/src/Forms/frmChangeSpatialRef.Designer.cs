namespace Obvebex.Common.Core.Forms
{
    partial class frmChangeSpatialRef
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmChangeSpatialRef));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmdEditSpatialReference = new System.Windows.Forms.Button();
            this.txtDetail = new System.Windows.Forms.TextBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.Picture1 = new System.Windows.Forms.Panel();
            this.optExtendXYDomain = new System.Windows.Forms.RadioButton();
            this.txtPercentage = new System.Windows.Forms.TextBox();
            this.optEditProjSP = new System.Windows.Forms.RadioButton();
            this.optMergeEPANet = new System.Windows.Forms.RadioButton();
            this.optMergeDataset = new System.Windows.Forms.RadioButton();
            this.cmdEPANET = new System.Windows.Forms.Button();
            this.cmdNewSpatRef = new System.Windows.Forms.Button();
            this.cmdMergeSpatRef = new System.Windows.Forms.Button();
            this.Label2 = new System.Windows.Forms.Label();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.Picture1.SuspendLayout();
            this.SuspendLayout();
            //
            //cmdEditSpatialReference
            //
            this.cmdEditSpatialReference.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdEditSpatialReference, "cmdEditSpatialReference");
            this.cmdEditSpatialReference.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdEditSpatialReference.Name = "cmdEditSpatialReference";
            this.cmdEditSpatialReference.UseVisualStyleBackColor = false;
            this.cmdEditSpatialReference.Click += new System.EventHandler(this.cmdEditSpatialReference_Click);
            //
            //txtDetail
            //
            this.txtDetail.AcceptsReturn = true;
            this.txtDetail.BackColor = System.Drawing.SystemColors.Window;
            this.txtDetail.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtDetail, "txtDetail");
            this.txtDetail.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtDetail.Name = "txtDetail";
            this.txtDetail.ReadOnly = true;
            //
            //Label1
            //
            this.Label1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label1, "Label1");
            this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label1.Name = "Label1";
            //
            //Picture1
            //
            this.Picture1.BackColor = System.Drawing.SystemColors.Control;
            this.Picture1.Controls.Add(this.optExtendXYDomain);
            this.Picture1.Controls.Add(this.txtPercentage);
            this.Picture1.Controls.Add(this.optEditProjSP);
            this.Picture1.Controls.Add(this.optMergeEPANet);
            this.Picture1.Controls.Add(this.optMergeDataset);
            this.Picture1.Controls.Add(this.cmdEPANET);
            this.Picture1.Controls.Add(this.cmdNewSpatRef);
            this.Picture1.Controls.Add(this.cmdMergeSpatRef);
            this.Picture1.Controls.Add(this.Label2);
            resources.ApplyResources(this.Picture1, "Picture1");
            this.Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Picture1.Name = "Picture1";
            this.Picture1.TabStop = true;
            //
            //optExtendXYDomain
            //
            resources.ApplyResources(this.optExtendXYDomain, "optExtendXYDomain");
            this.optExtendXYDomain.BackColor = System.Drawing.SystemColors.Control;
            this.optExtendXYDomain.ForeColor = System.Drawing.SystemColors.ControlText;
            this.optExtendXYDomain.Name = "optExtendXYDomain";
            this.optExtendXYDomain.TabStop = true;
            this.optExtendXYDomain.Tag = 1;
            this.optExtendXYDomain.UseVisualStyleBackColor = false;
            this.optExtendXYDomain.CheckedChanged += new System.EventHandler(this.optMethod_CheckedChanged);
            //
            //txtPercentage
            //
            this.txtPercentage.AcceptsReturn = true;
            this.txtPercentage.BackColor = System.Drawing.SystemColors.Window;
            this.txtPercentage.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtPercentage, "txtPercentage");
            this.txtPercentage.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtPercentage.Name = "txtPercentage";
            //
            //optEditProjSP
            //
            resources.ApplyResources(this.optEditProjSP, "optEditProjSP");
            this.optEditProjSP.BackColor = System.Drawing.SystemColors.Control;
            this.optEditProjSP.ForeColor = System.Drawing.SystemColors.ControlText;
            this.optEditProjSP.Name = "optEditProjSP";
            this.optEditProjSP.TabStop = true;
            this.optEditProjSP.Tag = 0;
            this.optEditProjSP.UseVisualStyleBackColor = false;
            this.optEditProjSP.CheckedChanged += new System.EventHandler(this.optMethod_CheckedChanged);
            //
            //optMergeEPANet
            //
            resources.ApplyResources(this.optMergeEPANet, "optMergeEPANet");
            this.optMergeEPANet.BackColor = System.Drawing.SystemColors.Control;
            this.optMergeEPANet.ForeColor = System.Drawing.SystemColors.ControlText;
            this.optMergeEPANet.Name = "optMergeEPANet";
            this.optMergeEPANet.TabStop = true;
            this.optMergeEPANet.Tag = 2;
            this.optMergeEPANet.UseVisualStyleBackColor = false;
            this.optMergeEPANet.CheckedChanged += new System.EventHandler(this.optMethod_CheckedChanged);
            //
            //optMergeDataset
            //
            resources.ApplyResources(this.optMergeDataset, "optMergeDataset");
            this.optMergeDataset.BackColor = System.Drawing.SystemColors.Control;
            this.optMergeDataset.ForeColor = System.Drawing.SystemColors.ControlText;
            this.optMergeDataset.Name = "optMergeDataset";
            this.optMergeDataset.TabStop = true;
            this.optMergeDataset.Tag = 3;
            this.optMergeDataset.UseVisualStyleBackColor = false;
            this.optMergeDataset.CheckedChanged += new System.EventHandler(this.optMethod_CheckedChanged);
            //
            //cmdEPANET
            //
            this.cmdEPANET.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdEPANET, "cmdEPANET");
            this.cmdEPANET.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdEPANET.Name = "cmdEPANET";
            this.cmdEPANET.UseVisualStyleBackColor = false;
            this.cmdEPANET.Click += new System.EventHandler(this.cmdEPANET_Click);
            //
            //cmdNewSpatRef
            //
            this.cmdNewSpatRef.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdNewSpatRef, "cmdNewSpatRef");
            this.cmdNewSpatRef.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdNewSpatRef.Name = "cmdNewSpatRef";
            this.cmdNewSpatRef.UseVisualStyleBackColor = false;
            this.cmdNewSpatRef.Click += new System.EventHandler(this.cmdNewSpatRef_Click);
            //
            //cmdMergeSpatRef
            //
            this.cmdMergeSpatRef.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdMergeSpatRef, "cmdMergeSpatRef");
            this.cmdMergeSpatRef.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdMergeSpatRef.Name = "cmdMergeSpatRef";
            this.cmdMergeSpatRef.UseVisualStyleBackColor = false;
            this.cmdMergeSpatRef.Click += new System.EventHandler(this.cmdMergeSpatRef_Click);
            //
            //Label2
            //
            this.Label2.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label2, "Label2");
            this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label2.Name = "Label2";
            //
            //cmdOK
            //
            this.cmdOK.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.UseVisualStyleBackColor = false;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            //
            //cmdCancel
            //
            this.cmdCancel.BackColor = System.Drawing.SystemColors.Control;
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.UseVisualStyleBackColor = false;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            //
            //frmChangeSpatialRef
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.cmdEditSpatialReference);
            this.Controls.Add(this.txtDetail);
            this.Controls.Add(this.Picture1);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmChangeSpatialRef";
            this.ShowInTaskbar = false;
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmChangeSpatialRef_KeyUp);
            this.Picture1.ResumeLayout(false);
            this.Picture1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.Button cmdEditSpatialReference;
        public System.Windows.Forms.TextBox txtDetail;
        public System.Windows.Forms.Label Label1;
        public System.Windows.Forms.Panel Picture1;
        public System.Windows.Forms.RadioButton optExtendXYDomain;
        public System.Windows.Forms.TextBox txtPercentage;
        public System.Windows.Forms.RadioButton optEditProjSP;
        public System.Windows.Forms.RadioButton optMergeEPANet;
        public System.Windows.Forms.RadioButton optMergeDataset;
        public System.Windows.Forms.Button cmdEPANET;
        public System.Windows.Forms.Button cmdNewSpatRef;
        public System.Windows.Forms.Button cmdMergeSpatRef;
        public System.Windows.Forms.Label Label2;
        public System.Windows.Forms.Button cmdOK;
        public System.Windows.Forms.Button cmdCancel;

    }
}
