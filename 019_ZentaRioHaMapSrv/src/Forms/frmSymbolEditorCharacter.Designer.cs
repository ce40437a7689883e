namespace ZentaRio.HaMapSrv.Forms
{
    partial class frmSymbolEditorCharacter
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.tbctrlContent = new System.Windows.Forms.TabControl();
            this.tbpCharacter = new System.Windows.Forms.TabPage();
            this.vScrollHaloSize = new System.Windows.Forms.VScrollBar();
            this.txtHaloSize = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.picHaloColor = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbxCharSubset = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lstvChar = new System.Windows.Forms.ListView();
            this.grpOffset = new System.Windows.Forms.GroupBox();
            this.vScrollCharOffsetY = new System.Windows.Forms.VScrollBar();
            this.txtCharOffsetX = new System.Windows.Forms.TextBox();
            this.txtCharOffsetY = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.vScrollCharOffsetX = new System.Windows.Forms.VScrollBar();
            this.lblPntAngle = new System.Windows.Forms.Label();
            this.grpCharPreview = new System.Windows.Forms.GroupBox();
            this.picPntPreview = new System.Windows.Forms.PictureBox();
            this.vScrollCharOutlineWidth = new System.Windows.Forms.VScrollBar();
            this.txtCharOutlineWidth = new System.Windows.Forms.TextBox();
            this.lblPntSize = new System.Windows.Forms.Label();
            this.picCharOutlineColor = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.picCharColor = new System.Windows.Forms.PictureBox();
            this.lblPntColor = new System.Windows.Forms.Label();
            this.cbxCharFont = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbctrlContent.SuspendLayout();
            this.tbpCharacter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHaloColor)).BeginInit();
            this.grpOffset.SuspendLayout();
            this.grpCharPreview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPntPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCharOutlineColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCharColor)).BeginInit();
            this.SuspendLayout();
            // 
            // tbctrlContent
            // 
            this.tbctrlContent.Controls.Add(this.tbpCharacter);
            this.tbctrlContent.Location = new System.Drawing.Point(0, 0);
            this.tbctrlContent.Name = "tbctrlContent";
            this.tbctrlContent.SelectedIndex = 0;
            this.tbctrlContent.Size = new System.Drawing.Size(572, 418);
            this.tbctrlContent.TabIndex = 3;
            // 
            // tbpCharacter
            // 
            this.tbpCharacter.Controls.Add(this.vScrollHaloSize);
            this.tbpCharacter.Controls.Add(this.txtHaloSize);
            this.tbpCharacter.Controls.Add(this.label6);
            this.tbpCharacter.Controls.Add(this.picHaloColor);
            this.tbpCharacter.Controls.Add(this.label1);
            this.tbpCharacter.Controls.Add(this.cbxCharSubset);
            this.tbpCharacter.Controls.Add(this.label3);
            this.tbpCharacter.Controls.Add(this.lstvChar);
            this.tbpCharacter.Controls.Add(this.grpOffset);
            this.tbpCharacter.Controls.Add(this.grpCharPreview);
            this.tbpCharacter.Controls.Add(this.vScrollCharOutlineWidth);
            this.tbpCharacter.Controls.Add(this.txtCharOutlineWidth);
            this.tbpCharacter.Controls.Add(this.lblPntSize);
            this.tbpCharacter.Controls.Add(this.picCharOutlineColor);
            this.tbpCharacter.Controls.Add(this.label4);
            this.tbpCharacter.Controls.Add(this.picCharColor);
            this.tbpCharacter.Controls.Add(this.lblPntColor);
            this.tbpCharacter.Controls.Add(this.cbxCharFont);
            this.tbpCharacter.Controls.Add(this.label2);
            this.tbpCharacter.Location = new System.Drawing.Point(4, 22);
            this.tbpCharacter.Name = "tbpCharacter";
            this.tbpCharacter.Padding = new System.Windows.Forms.Padding(3);
            this.tbpCharacter.Size = new System.Drawing.Size(564, 392);
            this.tbpCharacter.TabIndex = 0;
            this.tbpCharacter.Text = "Character Marker";
            this.tbpCharacter.UseVisualStyleBackColor = true;
            // 
            // vScrollHaloSize
            // 
            this.vScrollHaloSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vScrollHaloSize.LargeChange = 1;
            this.vScrollHaloSize.Location = new System.Drawing.Point(285, 48);
            this.vScrollHaloSize.Maximum = 1000;
            this.vScrollHaloSize.Name = "vScrollHaloSize";
            this.vScrollHaloSize.Size = new System.Drawing.Size(17, 18);
            this.vScrollHaloSize.TabIndex = 165;
            this.vScrollHaloSize.Value = 500;
            this.vScrollHaloSize.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollHaloSize_Scroll);
            // 
            // txtHaloSize
            // 
            this.txtHaloSize.Location = new System.Drawing.Point(240, 47);
            this.txtHaloSize.Name = "txtHaloSize";
            this.txtHaloSize.Size = new System.Drawing.Size(45, 20);
            this.txtHaloSize.TabIndex = 164;
            this.txtHaloSize.Text = "0";
            this.txtHaloSize.TextChanged += new System.EventHandler(this.textbox_TextChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(164, 51);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(55, 13);
            this.label6.TabIndex = 163;
            this.label6.Text = "Halo Size:";
            // 
            // picHaloColor
            // 
            this.picHaloColor.BackColor = System.Drawing.Color.White;
            this.picHaloColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picHaloColor.Cursor = System.Windows.Forms.Cursors.Default;
            this.picHaloColor.Font = new System.Drawing.Font("Arial", 8F);
            this.picHaloColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.picHaloColor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.picHaloColor.Location = new System.Drawing.Point(92, 46);
            this.picHaloColor.Name = "picHaloColor";
            this.picHaloColor.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.picHaloColor.Size = new System.Drawing.Size(45, 23);
            this.picHaloColor.TabIndex = 162;
            this.picHaloColor.TabStop = false;
            this.picHaloColor.Click += new System.EventHandler(this.picHaloColor_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 51);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 13);
            this.label1.TabIndex = 161;
            this.label1.Text = "Halo Color:";
            // 
            // cbxCharSubset
            // 
            this.cbxCharSubset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxCharSubset.FormattingEnabled = true;
            this.cbxCharSubset.Items.AddRange(new object[] {
            "Character Marker Symbol",
            "Simple Marker Symbol"});
            this.cbxCharSubset.Location = new System.Drawing.Point(111, 361);
            this.cbxCharSubset.Name = "cbxCharSubset";
            this.cbxCharSubset.Size = new System.Drawing.Size(210, 21);
            this.cbxCharSubset.TabIndex = 5;
            this.cbxCharSubset.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(52, 365);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(43, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Subset:";
            this.label3.Visible = false;
            // 
            // lstvChar
            // 
            this.lstvChar.HideSelection = false;
            this.lstvChar.Location = new System.Drawing.Point(19, 74);
            this.lstvChar.Name = "lstvChar";
            this.lstvChar.OwnerDraw = true;
            this.lstvChar.Size = new System.Drawing.Size(379, 312);
            this.lstvChar.TabIndex = 139;
            this.lstvChar.TileSize = new System.Drawing.Size(128, 30);
            this.lstvChar.UseCompatibleStateImageBehavior = false;
            this.lstvChar.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.lstvChar_DrawItem);
            this.lstvChar.SelectedIndexChanged += new System.EventHandler(this.lstvChar_SelectedIndexChanged);
            // 
            // grpOffset
            // 
            this.grpOffset.Controls.Add(this.vScrollCharOffsetY);
            this.grpOffset.Controls.Add(this.txtCharOffsetX);
            this.grpOffset.Controls.Add(this.txtCharOffsetY);
            this.grpOffset.Controls.Add(this.label5);
            this.grpOffset.Controls.Add(this.vScrollCharOffsetX);
            this.grpOffset.Controls.Add(this.lblPntAngle);
            this.grpOffset.Location = new System.Drawing.Point(407, 128);
            this.grpOffset.Name = "grpOffset";
            this.grpOffset.Size = new System.Drawing.Size(147, 98);
            this.grpOffset.TabIndex = 138;
            this.grpOffset.TabStop = false;
            this.grpOffset.Text = "Offset";
            // 
            // vScrollCharOffsetY
            // 
            this.vScrollCharOffsetY.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vScrollCharOffsetY.LargeChange = 1;
            this.vScrollCharOffsetY.Location = new System.Drawing.Point(95, 63);
            this.vScrollCharOffsetY.Maximum = 1000;
            this.vScrollCharOffsetY.Name = "vScrollCharOffsetY";
            this.vScrollCharOffsetY.Size = new System.Drawing.Size(17, 18);
            this.vScrollCharOffsetY.TabIndex = 144;
            this.vScrollCharOffsetY.Value = 500;
            this.vScrollCharOffsetY.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollCharOffsetY_Scroll);
            // 
            // txtCharOffsetX
            // 
            this.txtCharOffsetX.Location = new System.Drawing.Point(50, 28);
            this.txtCharOffsetX.Name = "txtCharOffsetX";
            this.txtCharOffsetX.Size = new System.Drawing.Size(45, 20);
            this.txtCharOffsetX.TabIndex = 141;
            this.txtCharOffsetX.Text = "0";
            this.txtCharOffsetX.TextChanged += new System.EventHandler(this.textbox_TextChanged);
            // 
            // txtCharOffsetY
            // 
            this.txtCharOffsetY.Location = new System.Drawing.Point(50, 62);
            this.txtCharOffsetY.Name = "txtCharOffsetY";
            this.txtCharOffsetY.Size = new System.Drawing.Size(45, 20);
            this.txtCharOffsetY.TabIndex = 143;
            this.txtCharOffsetY.Text = "0";
            this.txtCharOffsetY.TextChanged += new System.EventHandler(this.textbox_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 32);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(17, 13);
            this.label5.TabIndex = 139;
            this.label5.Text = "X:";
            // 
            // vScrollCharOffsetX
            // 
            this.vScrollCharOffsetX.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vScrollCharOffsetX.LargeChange = 1;
            this.vScrollCharOffsetX.Location = new System.Drawing.Point(95, 29);
            this.vScrollCharOffsetX.Maximum = 1000;
            this.vScrollCharOffsetX.Name = "vScrollCharOffsetX";
            this.vScrollCharOffsetX.Size = new System.Drawing.Size(17, 18);
            this.vScrollCharOffsetX.TabIndex = 142;
            this.vScrollCharOffsetX.Value = 500;
            this.vScrollCharOffsetX.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollCharOffsetX_Scroll);
            // 
            // lblPntAngle
            // 
            this.lblPntAngle.AutoSize = true;
            this.lblPntAngle.Location = new System.Drawing.Point(12, 66);
            this.lblPntAngle.Name = "lblPntAngle";
            this.lblPntAngle.Size = new System.Drawing.Size(17, 13);
            this.lblPntAngle.TabIndex = 140;
            this.lblPntAngle.Text = "Y:";
            // 
            // grpCharPreview
            // 
            this.grpCharPreview.Controls.Add(this.picPntPreview);
            this.grpCharPreview.Location = new System.Drawing.Point(407, 234);
            this.grpCharPreview.Name = "grpCharPreview";
            this.grpCharPreview.Size = new System.Drawing.Size(147, 152);
            this.grpCharPreview.TabIndex = 2;
            this.grpCharPreview.TabStop = false;
            this.grpCharPreview.Text = "Preview";
            // 
            // picPntPreview
            // 
            this.picPntPreview.BackColor = System.Drawing.Color.Transparent;
            this.picPntPreview.Location = new System.Drawing.Point(9, 16);
            this.picPntPreview.Name = "picPntPreview";
            this.picPntPreview.Size = new System.Drawing.Size(128, 128);
            this.picPntPreview.TabIndex = 0;
            this.picPntPreview.TabStop = false;
            // 
            // vScrollCharOutlineWidth
            // 
            this.vScrollCharOutlineWidth.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vScrollCharOutlineWidth.LargeChange = 1;
            this.vScrollCharOutlineWidth.Location = new System.Drawing.Point(530, 90);
            this.vScrollCharOutlineWidth.Maximum = 1000;
            this.vScrollCharOutlineWidth.Name = "vScrollCharOutlineWidth";
            this.vScrollCharOutlineWidth.Size = new System.Drawing.Size(17, 18);
            this.vScrollCharOutlineWidth.TabIndex = 137;
            this.vScrollCharOutlineWidth.Value = 500;
            this.vScrollCharOutlineWidth.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollCharOutlineWidth_Scroll);
            // 
            // txtCharOutlineWidth
            // 
            this.txtCharOutlineWidth.Location = new System.Drawing.Point(485, 89);
            this.txtCharOutlineWidth.Name = "txtCharOutlineWidth";
            this.txtCharOutlineWidth.Size = new System.Drawing.Size(45, 20);
            this.txtCharOutlineWidth.TabIndex = 136;
            this.txtCharOutlineWidth.Text = "0";
            this.txtCharOutlineWidth.TextChanged += new System.EventHandler(this.textbox_TextChanged);
            // 
            // lblPntSize
            // 
            this.lblPntSize.AutoSize = true;
            this.lblPntSize.Location = new System.Drawing.Point(404, 93);
            this.lblPntSize.Name = "lblPntSize";
            this.lblPntSize.Size = new System.Drawing.Size(74, 13);
            this.lblPntSize.TabIndex = 135;
            this.lblPntSize.Text = "Outline Width:";
            // 
            // picCharOutlineColor
            // 
            this.picCharOutlineColor.BackColor = System.Drawing.Color.Red;
            this.picCharOutlineColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picCharOutlineColor.Cursor = System.Windows.Forms.Cursors.Default;
            this.picCharOutlineColor.Font = new System.Drawing.Font("Arial", 8F);
            this.picCharOutlineColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.picCharOutlineColor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.picCharOutlineColor.Location = new System.Drawing.Point(485, 51);
            this.picCharOutlineColor.Name = "picCharOutlineColor";
            this.picCharOutlineColor.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.picCharOutlineColor.Size = new System.Drawing.Size(45, 23);
            this.picCharOutlineColor.TabIndex = 134;
            this.picCharOutlineColor.TabStop = false;
            this.picCharOutlineColor.Click += new System.EventHandler(this.picCharOutlineColor_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(404, 56);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 13);
            this.label4.TabIndex = 133;
            this.label4.Text = "Outline Color:";
            // 
            // picCharColor
            // 
            this.picCharColor.BackColor = System.Drawing.Color.Red;
            this.picCharColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picCharColor.Cursor = System.Windows.Forms.Cursors.Default;
            this.picCharColor.Font = new System.Drawing.Font("Arial", 8F);
            this.picCharColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.picCharColor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.picCharColor.Location = new System.Drawing.Point(485, 14);
            this.picCharColor.Name = "picCharColor";
            this.picCharColor.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.picCharColor.Size = new System.Drawing.Size(45, 23);
            this.picCharColor.TabIndex = 132;
            this.picCharColor.TabStop = false;
            this.picCharColor.Click += new System.EventHandler(this.picCharColor_Click);
            // 
            // lblPntColor
            // 
            this.lblPntColor.AutoSize = true;
            this.lblPntColor.Location = new System.Drawing.Point(404, 19);
            this.lblPntColor.Name = "lblPntColor";
            this.lblPntColor.Size = new System.Drawing.Size(34, 13);
            this.lblPntColor.TabIndex = 131;
            this.lblPntColor.Text = "Color:";
            // 
            // cbxCharFont
            // 
            this.cbxCharFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxCharFont.FormattingEnabled = true;
            this.cbxCharFont.Items.AddRange(new object[] {
            "Character Marker Symbol",
            "Simple Marker Symbol"});
            this.cbxCharFont.Location = new System.Drawing.Point(75, 10);
            this.cbxCharFont.Name = "cbxCharFont";
            this.cbxCharFont.Size = new System.Drawing.Size(210, 21);
            this.cbxCharFont.TabIndex = 3;
            this.cbxCharFont.SelectedIndexChanged += new System.EventHandler(this.cbxCharFont_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(31, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Font:";
            // 
            // frmSymbolEditorCharacter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(572, 418);
            this.Controls.Add(this.tbctrlContent);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSymbolEditorCharacter";
            this.tbctrlContent.ResumeLayout(false);
            this.tbpCharacter.ResumeLayout(false);
            this.tbpCharacter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHaloColor)).EndInit();
            this.grpOffset.ResumeLayout(false);
            this.grpOffset.PerformLayout();
            this.grpCharPreview.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picPntPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCharOutlineColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCharColor)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tbctrlContent;
        private System.Windows.Forms.TabPage tbpCharacter;
        private System.Windows.Forms.ListView lstvChar;
        private System.Windows.Forms.GroupBox grpOffset;
        private System.Windows.Forms.VScrollBar vScrollCharOffsetY;
        private System.Windows.Forms.TextBox txtCharOffsetX;
        private System.Windows.Forms.TextBox txtCharOffsetY;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.VScrollBar vScrollCharOffsetX;
        private System.Windows.Forms.Label lblPntAngle;
        private System.Windows.Forms.GroupBox grpCharPreview;
        private System.Windows.Forms.PictureBox picPntPreview;
        private System.Windows.Forms.VScrollBar vScrollCharOutlineWidth;
        private System.Windows.Forms.TextBox txtCharOutlineWidth;
        private System.Windows.Forms.Label lblPntSize;
        public System.Windows.Forms.PictureBox picCharOutlineColor;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.PictureBox picCharColor;
        private System.Windows.Forms.Label lblPntColor;
        private System.Windows.Forms.ComboBox cbxCharSubset;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbxCharFont;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.VScrollBar vScrollHaloSize;
        private System.Windows.Forms.TextBox txtHaloSize;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.PictureBox picHaloColor;
        private System.Windows.Forms.Label label1;
    }
}
