using System.Windows.Forms;
namespace ZentaRio.HaMapSrv.Forms
{
    partial class frmSymbolEditor : Form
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
            grpProperties = new GroupBox();
            pnlContent = new Panel();
            label1 = new Label();
            cbxSymType = new ComboBox();
            cmdOK = new Button();
            cmdCancel = new Button();
            grpProperties.SuspendLayout();
            SuspendLayout();
            // 
            // grpProperties
            // 
            grpProperties.Controls.Add(pnlContent);
            grpProperties.Controls.Add(label1);
            grpProperties.Controls.Add(cbxSymType);
            grpProperties.Location = new System.Drawing.Point(4, 4);
            grpProperties.Name = "grpProperties";
            grpProperties.Size = new System.Drawing.Size(580, 470);
            grpProperties.TabIndex = 1;
            grpProperties.TabStop = false;
            grpProperties.Text = "Properties";
            // 
            // pnlContent
            // 
            pnlContent.Location = new System.Drawing.Point(4, 47);
            pnlContent.Name = "pnlContent";
            pnlContent.Size = new System.Drawing.Size(572, 418);
            pnlContent.TabIndex = 5;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(15, 22);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(34, 13);
            label1.TabIndex = 1;
            label1.Text = "Type:";
            // 
            // cbxSymType
            // 
            cbxSymType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxSymType.FormattingEnabled = true;
            cbxSymType.Items.AddRange(new object[] { "Simple Marker Symbol", "Character Marker Symbol" });
            cbxSymType.Location = new System.Drawing.Point(55, 19);
            cbxSymType.Name = "cbxSymType";
            cbxSymType.Size = new System.Drawing.Size(178, 21);
            cbxSymType.TabIndex = 0;
            cbxSymType.SelectedIndexChanged += cbxSymType_SelectedIndexChanged;
            // 
            // cmdOK
            // 
            cmdOK.BackColor = System.Drawing.SystemColors.Control;
            cmdOK.Cursor = Cursors.Default;
            cmdOK.DialogResult = DialogResult.OK;
            cmdOK.Font = new System.Drawing.Font("Arial", 8F);
            cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
            cmdOK.ImeMode = ImeMode.NoControl;
            cmdOK.Location = new System.Drawing.Point(416, 480);
            cmdOK.Name = "cmdOK";
            cmdOK.RightToLeft = RightToLeft.No;
            cmdOK.Size = new System.Drawing.Size(79, 28);
            cmdOK.TabIndex = 3;
            cmdOK.Text = "OK";
            cmdOK.UseVisualStyleBackColor = false;
            cmdOK.Click += cmdOK_Click;
            // 
            // cmdCancel
            // 
            cmdCancel.BackColor = System.Drawing.SystemColors.Control;
            cmdCancel.Cursor = Cursors.Default;
            cmdCancel.DialogResult = DialogResult.Cancel;
            cmdCancel.Font = new System.Drawing.Font("Arial", 8F);
            cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            cmdCancel.ImeMode = ImeMode.NoControl;
            cmdCancel.Location = new System.Drawing.Point(501, 480);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.RightToLeft = RightToLeft.No;
            cmdCancel.Size = new System.Drawing.Size(79, 28);
            cmdCancel.TabIndex = 4;
            cmdCancel.Text = "Cancel";
            cmdCancel.UseVisualStyleBackColor = false;
            cmdCancel.Click += cmdCancel_Click;
            // 
            // frmSymbolEditor
            // 
            AcceptButton = cmdOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cmdCancel;
            ClientSize = new System.Drawing.Size(592, 518);
            Controls.Add(cmdOK);
            Controls.Add(cmdCancel);
            Controls.Add(grpProperties);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmSymbolEditor";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Symbol Property Editor";
            grpProperties.ResumeLayout(false);
            grpProperties.PerformLayout();
            ResumeLayout(false);
        }
        #endregion

        private GroupBox grpProperties;
        private ComboBox cbxSymType;
        private Label label1;
        public Button cmdOK;
        public Button cmdCancel;
        private Panel pnlContent;
    }
}
