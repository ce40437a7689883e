using System.Drawing;
using System.Windows.Forms;

namespace ZentaRio.HaMapSrv.Forms.Info360
{
    partial class frmInfo360AssetProcess
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInfo360AssetProcess));
            this.grpCustomerPipe = new System.Windows.Forms.GroupBox();
            this.btnNewField = new System.Windows.Forms.Button();
            this.btnAssignPipe = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.cbxAssetIDField = new System.Windows.Forms.ComboBox();
            this.lblElevField = new System.Windows.Forms.Label();
            this.cbxElevField = new System.Windows.Forms.ComboBox();
            this.grpFields = new System.Windows.Forms.GroupBox();
            this.cbxStateField = new System.Windows.Forms.ComboBox();
            this.lblStateField = new System.Windows.Forms.Label();
            this.cbxStatusField = new System.Windows.Forms.ComboBox();
            this.lblStatusField = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpCustomerPipe.SuspendLayout();
            this.grpFields.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpCustomerPipe
            // 
            this.grpCustomerPipe.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpCustomerPipe.Controls.Add(this.btnNewField);
            this.grpCustomerPipe.Controls.Add(this.btnAssignPipe);
            this.grpCustomerPipe.Controls.Add(this.label3);
            this.grpCustomerPipe.Controls.Add(this.cbxAssetIDField);
            this.grpCustomerPipe.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpCustomerPipe.Location = new System.Drawing.Point(6, 12);
            this.grpCustomerPipe.Name = "grpCustomerPipe";
            this.grpCustomerPipe.Size = new System.Drawing.Size(711, 120);
            this.grpCustomerPipe.TabIndex = 2;
            this.grpCustomerPipe.TabStop = false;
            this.grpCustomerPipe.Text = "Asset Relationship";
            // 
            // btnNewField
            // 
            this.btnNewField.Location = new System.Drawing.Point(597, 31);
            this.btnNewField.Name = "btnNewField";
            this.btnNewField.Size = new System.Drawing.Size(109, 30);
            this.btnNewField.TabIndex = 4;
            this.btnNewField.Text = "New Field...";
            this.btnNewField.UseVisualStyleBackColor = true;
            this.btnNewField.Click += new System.EventHandler(this.btnNewField_Click);
            // 
            // btnAssignPipe
            // 
            this.btnAssignPipe.Location = new System.Drawing.Point(553, 84);
            this.btnAssignPipe.Name = "btnAssignPipe";
            this.btnAssignPipe.Size = new System.Drawing.Size(153, 30);
            this.btnAssignPipe.TabIndex = 3;
            this.btnAssignPipe.Text = "Associate Pipe";
            this.btnAssignPipe.UseVisualStyleBackColor = true;
            this.btnAssignPipe.Click += new System.EventHandler(this.btnAssignPipe_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(9, 38);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 16);
            this.label3.TabIndex = 1;
            this.label3.Text = "Pipe ID Field";
            // 
            // cbxAssetIDField
            // 
            this.cbxAssetIDField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxAssetIDField.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxAssetIDField.FormattingEnabled = true;
            this.cbxAssetIDField.Location = new System.Drawing.Point(116, 35);
            this.cbxAssetIDField.Name = "cbxAssetIDField";
            this.cbxAssetIDField.Size = new System.Drawing.Size(475, 24);
            this.cbxAssetIDField.TabIndex = 3;
            // 
            // lblElevField
            // 
            this.lblElevField.AutoSize = true;
            this.lblElevField.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblElevField.Location = new System.Drawing.Point(9, 33);
            this.lblElevField.Name = "lblElevField";
            this.lblElevField.Size = new System.Drawing.Size(101, 16);
            this.lblElevField.TabIndex = 1;
            this.lblElevField.Text = "Elevation Field";
            // 
            // cbxElevField
            // 
            this.cbxElevField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxElevField.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxElevField.FormattingEnabled = true;
            this.cbxElevField.Location = new System.Drawing.Point(116, 30);
            this.cbxElevField.Name = "cbxElevField";
            this.cbxElevField.Size = new System.Drawing.Size(475, 24);
            this.cbxElevField.TabIndex = 3;
            // 
            // grpFields
            // 
            this.grpFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpFields.Controls.Add(this.cbxStateField);
            this.grpFields.Controls.Add(this.lblStateField);
            this.grpFields.Controls.Add(this.cbxStatusField);
            this.grpFields.Controls.Add(this.lblStatusField);
            this.grpFields.Controls.Add(this.cbxElevField);
            this.grpFields.Controls.Add(this.lblElevField);
            this.grpFields.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpFields.Location = new System.Drawing.Point(6, 138);
            this.grpFields.Name = "grpFields";
            this.grpFields.Size = new System.Drawing.Size(711, 150);
            this.grpFields.TabIndex = 3;
            this.grpFields.TabStop = false;
            this.grpFields.Text = "Asset Attributes";
            // 
            // cbxStateField
            // 
            this.cbxStateField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxStateField.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxStateField.FormattingEnabled = true;
            this.cbxStateField.Location = new System.Drawing.Point(116, 102);
            this.cbxStateField.Name = "cbxStateField";
            this.cbxStateField.Size = new System.Drawing.Size(475, 24);
            this.cbxStateField.TabIndex = 3;
            // 
            // lblStateField
            // 
            this.lblStateField.AutoSize = true;
            this.lblStateField.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStateField.Location = new System.Drawing.Point(9, 105);
            this.lblStateField.Name = "lblStateField";
            this.lblStateField.Size = new System.Drawing.Size(76, 16);
            this.lblStateField.TabIndex = 1;
            this.lblStateField.Text = "State Field";
            // 
            // cbxStatusField
            // 
            this.cbxStatusField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxStatusField.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbxStatusField.FormattingEnabled = true;
            this.cbxStatusField.Location = new System.Drawing.Point(116, 66);
            this.cbxStatusField.Name = "cbxStatusField";
            this.cbxStatusField.Size = new System.Drawing.Size(475, 24);
            this.cbxStatusField.TabIndex = 3;
            // 
            // lblStatusField
            // 
            this.lblStatusField.AutoSize = true;
            this.lblStatusField.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatusField.Location = new System.Drawing.Point(9, 69);
            this.lblStatusField.Name = "lblStatusField";
            this.lblStatusField.Size = new System.Drawing.Size(83, 16);
            this.lblStatusField.TabIndex = 1;
            this.lblStatusField.Text = "Status Field";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(535, 302);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 31);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(629, 302);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 31);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmInfo360AssetProcess
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(725, 340);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpFields);
            this.Controls.Add(this.grpCustomerPipe);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmInfo360AssetProcess";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Advanced Model Upload Options";
            this.Load += new System.EventHandler(this.frmInfo360AssetProcess_Load);
            this.grpCustomerPipe.ResumeLayout(false);
            this.grpCustomerPipe.PerformLayout();
            this.grpFields.ResumeLayout(false);
            this.grpFields.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox grpCustomerPipe;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbxAssetIDField;
        private System.Windows.Forms.Button btnAssignPipe;
        private System.Windows.Forms.Button btnNewField;
        private System.Windows.Forms.Label lblElevField;
        private System.Windows.Forms.ComboBox cbxElevField;
        private System.Windows.Forms.GroupBox grpFields;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ComboBox cbxStateField;
        private System.Windows.Forms.Label lblStateField;
        private System.Windows.Forms.ComboBox cbxStatusField;
        private System.Windows.Forms.Label lblStatusField;
        private System.Windows.Forms.Button btnCancel;
    }
}
