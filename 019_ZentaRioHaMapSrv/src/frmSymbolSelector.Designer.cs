namespace ZentaRio.HaMapSrv
{
  partial class frmSymbolSelector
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
      System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("ListViewGroup", System.Windows.Forms.HorizontalAlignment.Left);
      System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("ListViewGroup", System.Windows.Forms.HorizontalAlignment.Left);
      this.cmdOK = new System.Windows.Forms.Button();
      this.cmdCancel = new System.Windows.Forms.Button();
      this.pnlCurSym = new System.Windows.Forms.Panel();
      this.lstvCustomSymbolPicker = new System.Windows.Forms.ListView();
      this.SuspendLayout();
      // 
      // cmdOK
      // 
      this.cmdOK.BackColor = System.Drawing.SystemColors.Control;
      this.cmdOK.Cursor = System.Windows.Forms.Cursors.Default;
      this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.cmdOK.Font = new System.Drawing.Font("Arial", 8F);
      this.cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
      this.cmdOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.cmdOK.Location = new System.Drawing.Point(16, 401);
      this.cmdOK.Name = "cmdOK";
      this.cmdOK.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.cmdOK.Size = new System.Drawing.Size(79, 28);
      this.cmdOK.TabIndex = 127;
      this.cmdOK.Text = "OK";
      this.cmdOK.UseVisualStyleBackColor = false;
      this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
      // 
      // cmdCancel
      // 
      this.cmdCancel.BackColor = System.Drawing.SystemColors.Control;
      this.cmdCancel.Cursor = System.Windows.Forms.Cursors.Default;
      this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cmdCancel.Font = new System.Drawing.Font("Arial", 8F);
      this.cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
      this.cmdCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.cmdCancel.Location = new System.Drawing.Point(101, 401);
      this.cmdCancel.Name = "cmdCancel";
      this.cmdCancel.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.cmdCancel.Size = new System.Drawing.Size(79, 28);
      this.cmdCancel.TabIndex = 128;
      this.cmdCancel.Text = "Cancel";
      this.cmdCancel.UseVisualStyleBackColor = false;
      this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
      // 
      // pnlCurSym
      // 
      this.pnlCurSym.Location = new System.Drawing.Point(4, 12);
      this.pnlCurSym.Name = "pnlCurSym";
      this.pnlCurSym.Size = new System.Drawing.Size(191, 350);
      this.pnlCurSym.TabIndex = 130;
      // 
      // lstvCustomSymbolPicker
      // 
      listViewGroup1.Header = "ListViewGroup";
      listViewGroup1.Name = "listViewGroup1";
      listViewGroup2.Header = "ListViewGroup";
      listViewGroup2.Name = "listViewGroup2";
      this.lstvCustomSymbolPicker.Groups.AddRange(new System.Windows.Forms.ListViewGroup[2] { listViewGroup1,
            listViewGroup2 });
      this.lstvCustomSymbolPicker.Location = new System.Drawing.Point(201, 53);
      this.lstvCustomSymbolPicker.Name = "lstvCustomSymbolPicker";
      this.lstvCustomSymbolPicker.Size = new System.Drawing.Size(403, 376);
      this.lstvCustomSymbolPicker.TabIndex = 131;
      this.lstvCustomSymbolPicker.UseCompatibleStateImageBehavior = false;
      this.lstvCustomSymbolPicker.SelectedIndexChanged += new System.EventHandler(this.lstvCustomSymbolPicker_SelectedIndexChanged);
      // 
      // frmSymbolSelector
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.cmdCancel;
      this.ClientSize = new System.Drawing.Size(616, 441);
      this.Controls.Add(this.lstvCustomSymbolPicker);
      this.Controls.Add(this.pnlCurSym);
      this.Controls.Add(this.cmdOK);
      this.Controls.Add(this.cmdCancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "frmSymbolSelector";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Symbol Selector";
      this.TopMost = true;
      this.ResumeLayout(false);
    }

    #endregion

    public System.Windows.Forms.Button cmdOK;
    public System.Windows.Forms.Button cmdCancel;
    private System.Windows.Forms.Panel pnlCurSym;
    private System.Windows.Forms.ListView lstvCustomSymbolPicker;
  }
}
