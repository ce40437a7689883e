using System.Drawing;
using System.Windows.Forms;

namespace ZentaRio.HaMapSrv.Forms
{
    partial class frmSymbolEditorSimplePoint
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tbpSimpleMarker = new TabPage();
            vScrollHaloSize = new VScrollBar();
            txtHaloSize = new TextBox();
            txtOutlineSize = new TextBox();
            txtPntOffsetX = new TextBox();
            txtPntOffsetY = new TextBox();
            txtPntSize = new TextBox();
            label6 = new Label();
            picHaloColor = new PictureBox();
            label4 = new Label();
            grpCharPreview = new GroupBox();
            picPntPreview = new PictureBox();
            label3 = new Label();
            vScrollOutlineSize = new VScrollBar();
            vScrollPntOffsetY = new VScrollBar();
            label5 = new Label();
            vScrollPntOffsetX = new VScrollBar();
            lblPntAngle = new Label();
            vScrollPntSize = new VScrollBar();
            lblPointSize = new Label();
            cbxPntStyle = new ComboBox();
            label1 = new Label();
            picOutlineColor = new PictureBox();
            label2 = new Label();
            picPntColor = new PictureBox();
            lblPntColor = new Label();
            tabControl1 = new TabControl();
            tbpSimpleMarker.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picHaloColor).BeginInit();
            grpCharPreview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picPntPreview).BeginInit();
            ((System.ComponentModel.ISupportInitialize)picOutlineColor).BeginInit();
            ((System.ComponentModel.ISupportInitialize)picPntColor).BeginInit();
            tabControl1.SuspendLayout();
            SuspendLayout();
            // 
            // tbpSimpleMarker
            // 
            tbpSimpleMarker.Controls.Add(vScrollHaloSize);
            tbpSimpleMarker.Controls.Add(txtHaloSize);
            tbpSimpleMarker.Controls.Add(txtOutlineSize);
            tbpSimpleMarker.Controls.Add(txtPntOffsetX);
            tbpSimpleMarker.Controls.Add(txtPntOffsetY);
            tbpSimpleMarker.Controls.Add(txtPntSize);
            tbpSimpleMarker.Controls.Add(label6);
            tbpSimpleMarker.Controls.Add(picHaloColor);
            tbpSimpleMarker.Controls.Add(label4);
            tbpSimpleMarker.Controls.Add(grpCharPreview);
            tbpSimpleMarker.Controls.Add(label3);
            tbpSimpleMarker.Controls.Add(vScrollOutlineSize);
            tbpSimpleMarker.Controls.Add(vScrollPntOffsetY);
            tbpSimpleMarker.Controls.Add(label5);
            tbpSimpleMarker.Controls.Add(vScrollPntOffsetX);
            tbpSimpleMarker.Controls.Add(lblPntAngle);
            tbpSimpleMarker.Controls.Add(vScrollPntSize);
            tbpSimpleMarker.Controls.Add(lblPointSize);
            tbpSimpleMarker.Controls.Add(cbxPntStyle);
            tbpSimpleMarker.Controls.Add(label1);
            tbpSimpleMarker.Controls.Add(picOutlineColor);
            tbpSimpleMarker.Controls.Add(label2);
            tbpSimpleMarker.Controls.Add(picPntColor);
            tbpSimpleMarker.Controls.Add(lblPntColor);
            tbpSimpleMarker.Location = new System.Drawing.Point(4, 22);
            tbpSimpleMarker.Name = "tbpSimpleMarker";
            tbpSimpleMarker.Padding = new Padding(3);
            tbpSimpleMarker.Size = new System.Drawing.Size(564, 392);
            tbpSimpleMarker.TabIndex = 0;
            tbpSimpleMarker.Text = "Simple Marker";
            tbpSimpleMarker.UseVisualStyleBackColor = true;
            // 
            // vScrollHaloSize
            // 
            vScrollHaloSize.ImeMode = ImeMode.NoControl;
            vScrollHaloSize.LargeChange = 1;
            vScrollHaloSize.Location = new System.Drawing.Point(136, 239);
            vScrollHaloSize.Maximum = 1000;
            vScrollHaloSize.Name = "vScrollHaloSize";
            vScrollHaloSize.Size = new System.Drawing.Size(17, 18);
            vScrollHaloSize.TabIndex = 160;
            vScrollHaloSize.Value = 500;
            vScrollHaloSize.Scroll += vScrollHaloSize_Scroll;
            // 
            // txtHaloSize
            // 
            txtHaloSize.Location = new System.Drawing.Point(91, 238);
            txtHaloSize.Name = "txtHaloSize";
            txtHaloSize.Size = new System.Drawing.Size(45, 20);
            txtHaloSize.TabIndex = 159;
            txtHaloSize.Text = "0";
            txtHaloSize.TextChanged += txtHaloSize_TextChanged;
            // 
            // txtOutlineSize
            // 
            txtOutlineSize.Location = new System.Drawing.Point(286, 48);
            txtOutlineSize.Name = "txtOutlineSize";
            txtOutlineSize.Size = new System.Drawing.Size(45, 20);
            txtOutlineSize.TabIndex = 153;
            txtOutlineSize.Text = "0";
            txtOutlineSize.Visible = false;
            // 
            // txtPntOffsetX
            // 
            txtPntOffsetX.Location = new System.Drawing.Point(91, 124);
            txtPntOffsetX.Name = "txtPntOffsetX";
            txtPntOffsetX.Size = new System.Drawing.Size(45, 20);
            txtPntOffsetX.TabIndex = 147;
            txtPntOffsetX.Text = "0";
            txtPntOffsetX.TextChanged += txtPntOffsetX_TextChanged;
            // 
            // txtPntOffsetY
            // 
            txtPntOffsetY.Location = new System.Drawing.Point(91, 162);
            txtPntOffsetY.Name = "txtPntOffsetY";
            txtPntOffsetY.Size = new System.Drawing.Size(45, 20);
            txtPntOffsetY.TabIndex = 149;
            txtPntOffsetY.Text = "0";
            txtPntOffsetY.TextChanged += txtPntOffsetY_TextChanged;
            // 
            // txtPntSize
            // 
            txtPntSize.Location = new System.Drawing.Point(91, 86);
            txtPntSize.Name = "txtPntSize";
            txtPntSize.Size = new System.Drawing.Size(45, 20);
            txtPntSize.TabIndex = 138;
            txtPntSize.Text = "0";
            txtPntSize.TextChanged += txtPntSize_TextChanged;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(15, 242);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(55, 13);
            label6.TabIndex = 158;
            label6.Text = "Halo Size:";
            // 
            // picHaloColor
            // 
            picHaloColor.BackColor = Color.White;
            picHaloColor.BorderStyle = BorderStyle.Fixed3D;
            picHaloColor.Cursor = Cursors.Default;
            picHaloColor.Font = new System.Drawing.Font("Arial", 8F);
            picHaloColor.ForeColor = SystemColors.ControlText;
            picHaloColor.ImeMode = ImeMode.NoControl;
            picHaloColor.Location = new System.Drawing.Point(91, 202);
            picHaloColor.Name = "picHaloColor";
            picHaloColor.RightToLeft = RightToLeft.No;
            picHaloColor.Size = new System.Drawing.Size(45, 23);
            picHaloColor.TabIndex = 157;
            picHaloColor.TabStop = false;
            picHaloColor.Click += picHaloColor_Click;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(15, 207);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(59, 13);
            label4.TabIndex = 156;
            label4.Text = "Halo Color:";
            // 
            // grpCharPreview
            // 
            grpCharPreview.Controls.Add(picPntPreview);
            grpCharPreview.Location = new System.Drawing.Point(405, 231);
            grpCharPreview.Name = "grpCharPreview";
            grpCharPreview.Size = new System.Drawing.Size(147, 152);
            grpCharPreview.TabIndex = 155;
            grpCharPreview.TabStop = false;
            grpCharPreview.Text = "Preview";
            // 
            // picPntPreview
            // 
            picPntPreview.Location = new System.Drawing.Point(9, 16);
            picPntPreview.Name = "picPntPreview";
            picPntPreview.Size = new System.Drawing.Size(128, 128);
            picPntPreview.SizeMode = PictureBoxSizeMode.CenterImage;
            picPntPreview.TabIndex = 0;
            picPntPreview.TabStop = false;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(205, 52);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(66, 13);
            label3.TabIndex = 152;
            label3.Text = "Outline Size:";
            label3.Visible = false;
            // 
            // vScrollOutlineSize
            // 
            vScrollOutlineSize.ImeMode = ImeMode.NoControl;
            vScrollOutlineSize.LargeChange = 1;
            vScrollOutlineSize.Location = new System.Drawing.Point(331, 49);
            vScrollOutlineSize.Maximum = 1000;
            vScrollOutlineSize.Name = "vScrollOutlineSize";
            vScrollOutlineSize.Size = new System.Drawing.Size(17, 18);
            vScrollOutlineSize.TabIndex = 154;
            vScrollOutlineSize.Value = 500;
            vScrollOutlineSize.Visible = false;
            vScrollOutlineSize.Scroll += vScrollOutlineSize_Scroll;
            // 
            // vScrollPntOffsetY
            // 
            vScrollPntOffsetY.ImeMode = ImeMode.NoControl;
            vScrollPntOffsetY.LargeChange = 1;
            vScrollPntOffsetY.Location = new System.Drawing.Point(136, 163);
            vScrollPntOffsetY.Maximum = 1000;
            vScrollPntOffsetY.Name = "vScrollPntOffsetY";
            vScrollPntOffsetY.Size = new System.Drawing.Size(17, 18);
            vScrollPntOffsetY.TabIndex = 150;
            vScrollPntOffsetY.Value = 500;
            vScrollPntOffsetY.Scroll += vScrollPntOffsetY_Scroll;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(16, 128);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(48, 13);
            label5.TabIndex = 145;
            label5.Text = "X Offset:";
            // 
            // vScrollPntOffsetX
            // 
            vScrollPntOffsetX.ImeMode = ImeMode.NoControl;
            vScrollPntOffsetX.LargeChange = 1;
            vScrollPntOffsetX.Location = new System.Drawing.Point(136, 125);
            vScrollPntOffsetX.Maximum = 1000;
            vScrollPntOffsetX.Name = "vScrollPntOffsetX";
            vScrollPntOffsetX.Size = new System.Drawing.Size(17, 18);
            vScrollPntOffsetX.TabIndex = 148;
            vScrollPntOffsetX.Value = 500;
            vScrollPntOffsetX.Scroll += vScrollPntOffsetX_Scroll;
            // 
            // lblPntAngle
            // 
            lblPntAngle.AutoSize = true;
            lblPntAngle.Location = new System.Drawing.Point(16, 166);
            lblPntAngle.Name = "lblPntAngle";
            lblPntAngle.Size = new System.Drawing.Size(48, 13);
            lblPntAngle.TabIndex = 146;
            lblPntAngle.Text = "Y Offset:";
            // 
            // vScrollPntSize
            // 
            vScrollPntSize.ImeMode = ImeMode.NoControl;
            vScrollPntSize.LargeChange = 1;
            vScrollPntSize.Location = new System.Drawing.Point(136, 87);
            vScrollPntSize.Maximum = 1000;
            vScrollPntSize.Name = "vScrollPntSize";
            vScrollPntSize.Size = new System.Drawing.Size(17, 18);
            vScrollPntSize.TabIndex = 139;
            vScrollPntSize.Value = 500;
            vScrollPntSize.Scroll += vScrollPntSize_Scroll;
            // 
            // lblPointSize
            // 
            lblPointSize.AutoSize = true;
            lblPointSize.Location = new System.Drawing.Point(16, 90);
            lblPointSize.Name = "lblPointSize";
            lblPointSize.Size = new System.Drawing.Size(30, 13);
            lblPointSize.TabIndex = 137;
            lblPointSize.Text = "Size:";
            // 
            // cbxPntStyle
            // 
            cbxPntStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxPntStyle.FormattingEnabled = true;
            cbxPntStyle.Items.AddRange(new object[] { "Circle", "Cross", "Diamond", "Hexagon", "Rectangle", "Square", "Star", "Trangle", "X" });
            cbxPntStyle.Location = new System.Drawing.Point(91, 48);
            cbxPntStyle.Name = "cbxPntStyle";
            cbxPntStyle.Size = new System.Drawing.Size(98, 21);
            cbxPntStyle.TabIndex = 136;
            cbxPntStyle.SelectedIndexChanged += cbxPntStyle_SelectedIndexChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(16, 52);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(33, 13);
            label1.TabIndex = 135;
            label1.Text = "Style:";
            // 
            // picOutlineColor
            // 
            picOutlineColor.BackColor = Color.Red;
            picOutlineColor.BorderStyle = BorderStyle.Fixed3D;
            picOutlineColor.Cursor = Cursors.Default;
            picOutlineColor.Font = new System.Drawing.Font("Arial", 8F);
            picOutlineColor.ForeColor = SystemColors.ControlText;
            picOutlineColor.ImeMode = ImeMode.NoControl;
            picOutlineColor.Location = new System.Drawing.Point(286, 9);
            picOutlineColor.Name = "picOutlineColor";
            picOutlineColor.RightToLeft = RightToLeft.No;
            picOutlineColor.Size = new System.Drawing.Size(45, 23);
            picOutlineColor.TabIndex = 134;
            picOutlineColor.TabStop = false;
            picOutlineColor.Visible = false;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(205, 14);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(43, 13);
            label2.TabIndex = 133;
            label2.Text = "Outline:";
            label2.Visible = false;
            // 
            // picPntColor
            // 
            picPntColor.BackColor = Color.Red;
            picPntColor.BorderStyle = BorderStyle.Fixed3D;
            picPntColor.Cursor = Cursors.Default;
            picPntColor.Font = new System.Drawing.Font("Arial", 8F);
            picPntColor.ForeColor = SystemColors.ControlText;
            picPntColor.ImeMode = ImeMode.NoControl;
            picPntColor.Location = new System.Drawing.Point(91, 9);
            picPntColor.Name = "picPntColor";
            picPntColor.RightToLeft = RightToLeft.No;
            picPntColor.Size = new System.Drawing.Size(45, 23);
            picPntColor.TabIndex = 134;
            picPntColor.TabStop = false;
            picPntColor.Click += picPntColor_Click;
            // 
            // lblPntColor
            // 
            lblPntColor.AutoSize = true;
            lblPntColor.Location = new System.Drawing.Point(16, 14);
            lblPntColor.Name = "lblPntColor";
            lblPntColor.Size = new System.Drawing.Size(34, 13);
            lblPntColor.TabIndex = 133;
            lblPntColor.Text = "Color:";
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tbpSimpleMarker);
            tabControl1.Location = new System.Drawing.Point(0, 0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(572, 418);
            tabControl1.TabIndex = 0;
            // 
            // frmSymbolEditorSimplePoint
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(572, 418);
            Controls.Add(tabControl1);
            FormBorderStyle = FormBorderStyle.None;
            Name = "frmSymbolEditorSimplePoint";
            ShowInTaskbar = false;
            tbpSimpleMarker.ResumeLayout(false);
            tbpSimpleMarker.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)picHaloColor).EndInit();
            grpCharPreview.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)picPntPreview).EndInit();
            ((System.ComponentModel.ISupportInitialize)picOutlineColor).EndInit();
            ((System.ComponentModel.ISupportInitialize)picPntColor).EndInit();
            tabControl1.ResumeLayout(false);
            ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabPage tbpSimpleMarker;
        private System.Windows.Forms.VScrollBar vScrollHaloSize;
        private System.Windows.Forms.TextBox txtHaloSize;
        private System.Windows.Forms.TextBox txtOutlineSize;
        private System.Windows.Forms.TextBox txtPntOffsetX;
        private System.Windows.Forms.TextBox txtPntOffsetY;
        private System.Windows.Forms.TextBox txtPntSize;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.PictureBox picHaloColor;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox grpCharPreview;
        private System.Windows.Forms.PictureBox picPntPreview;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.VScrollBar vScrollOutlineSize;
        private System.Windows.Forms.VScrollBar vScrollPntOffsetY;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.VScrollBar vScrollPntOffsetX;
        private System.Windows.Forms.Label lblPntAngle;
        private System.Windows.Forms.VScrollBar vScrollPntSize;
        private System.Windows.Forms.Label lblPointSize;
        private System.Windows.Forms.ComboBox cbxPntStyle;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.PictureBox picOutlineColor;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.PictureBox picPntColor;
        private System.Windows.Forms.Label lblPntColor;
        private System.Windows.Forms.TabControl tabControl1;
    }
}
