namespace InfoSync
{
    partial class FormConsole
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
            textBoxLog = new System.Windows.Forms.TextBox();
            progressBar = new System.Windows.Forms.ProgressBar();
            buttonClose = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // textBoxLog
            // 
            textBoxLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            textBoxLog.Location = new System.Drawing.Point(13, 13);
            textBoxLog.Multiline = true;
            textBoxLog.Name = "textBoxLog";
            textBoxLog.ReadOnly = true;
            textBoxLog.Size = new System.Drawing.Size(334, 132);
            textBoxLog.TabIndex = 0;
            // 
            // progressBar
            // 
            progressBar.Location = new System.Drawing.Point(13, 151);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(100, 23);
            progressBar.TabIndex = 1;
            // 
            // buttonClose
            // 
            buttonClose.Location = new System.Drawing.Point(271, 151);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new System.Drawing.Size(75, 25);
            buttonClose.TabIndex = 2;
            buttonClose.Text = "Cancel";
            buttonClose.UseVisualStyleBackColor = true;
            buttonClose.Click += new System.EventHandler(ButtonClose_Click);
            // 
            // FormConsole
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(359, 186);
            Controls.Add(buttonClose);
            Controls.Add(progressBar);
            Controls.Add(textBoxLog);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Name = "FormConsole";
            Text = "Console";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(FormConsole_FormClosing);
            Load += new System.EventHandler(FormConsole_Load);
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.TextBox textBoxLog;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button buttonClose;
    }
}
