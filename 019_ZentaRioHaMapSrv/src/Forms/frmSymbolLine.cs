/*
 * Edits the width and color of a line symbol shared with a symbol selector form, shown as a
 * borderless panel. Init keeps a copy of the incoming symbol as the reset baseline, subscribes to
 * the selector's OnChangeSymbol event, fills the controls and renders a preview. A color pick, a
 * width text edit or a scroll step leads to SetSymbol, which writes width and color into m_pSym on
 * a QueuedTask. UpdatePreview then renders a 96 by 96 patch of the symbol into picLinePreview. The
 * selector's Initialized flag gates these writes.
 */
namespace ZentaRio.HaMapSrv.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Obvebex.HaTools;
    using ArcGIS.Core.CIM;
    using Obvebex.Common.Core;
    using ArcGIS.Desktop.Framework.Threading.Tasks;
    using ArcGIS.Desktop.Mapping;
    using System.Windows.Media.Imaging;
    using ArcGIS.Desktop.Framework.Dialogs;

    public class frmSymbolLine : Form
    {
        private CIMSymbol m_pSym;
        /// <summary>
        /// Baseline copy taken in Init, kept apart from the live symbol so Reset has something to
        /// restore from.
        /// </summary>
        private CIMSymbol m_pOriSym;
        private frmSymbolSelector m_SymbolSelectForm;
        private System.ComponentModel.IContainer components;
        private GroupBox grpCurSymLine;
        public Button cmdLineReset;
        public Button cmdLineSaveAs;
        public Button cmdLineEditSym;
        private PictureBox picLinePreview;
        private VScrollBar vScrollLineWidth;
        private TextBox txtLineWidth;
        public PictureBox picLineColor;
        private Label lblLineWidth;
        private Label label3;

        public frmSymbolLine()
        {
            this.InitializeComponent();
        }

        public frmSymbolSelector SymbolSelectionForm
        {
            get { return this.m_SymbolSelectForm; }
            set { this.m_SymbolSelectForm = value; }
        }

        public CIMSymbol Symbol
        {
            get { return this.m_pSym; }
            set { this.m_pSym = value; }
        }

        public async System.Threading.Tasks.Task<bool> Init(frmSymbolSelector parent, CIMSymbol pSym)
        {
            this.m_SymbolSelectForm = parent;
            this.m_pOriSym = await CHaRenderer.CopySymbol(pSym);

            this.m_pSym = pSym;

            // Lets a symbol picked elsewhere in the selector replace m_pSym and refresh the
            // controls and preview.
            this.m_SymbolSelectForm.OnChangeSymbol += new frmSymbolSelector.ChangeSymbolHandler(this.M_SymbolSelectForm_OnChangeSymbol);
            this.SetControlValues();
            await this.UpdatePreview();

            return true;
        }

        private async void picLineColor_Click(object sender, EventArgs e)
        {
            ColorDialog objColor = new ColorDialog();
            // The current box color is passed in as ARGB, and the returned ARGB value becomes the
            // new box color before it is written into the symbol.
            this.picLineColor.BackColor = Color.FromArgb(CHaColor.GetCommDlgColor(objColor, this.picLineColor.BackColor.ToArgb(), true));

            this.SetSymbol();
            await this.UpdatePreview();
        }

        private async void txt_TextChanged(object sender, EventArgs e)
        {
            // Edits are applied only once the selector reports Initialized, so refilling the text
            // box during Reset does not write back into the symbol.
            if ((this.m_SymbolSelectForm.Initialized))
            {
                this.SetSymbol();
                await this.UpdatePreview();
            }
        }

        private void vScrollLineWidth_Scroll(object sender, ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
            {
                return;
            }

            // The arrows are read inverted: clicking up lowers Value, so OldValue > NewValue means
            // add one. From "2", up gives "3" and down gives "1". From "0", down gives -1, which
            // is rejected, so the text stays "0". Setting Text raises txt_TextChanged, which
            // applies the width.
            bool Plus = (e.OldValue > e.NewValue);
            CHaStrHandle ho = new CHaStrHandle();
            double dblVal = 0;
          
            dblVal = ho.Str2Dbl(this.txtLineWidth.Text);

            if (Plus)
            {
                dblVal = dblVal + 1;
            }
            else
            {
                dblVal = dblVal - 1;
            }

            if (dblVal < 0)
            {
                return;
            }

            this.txtLineWidth.Text = dblVal.ToString();
        }

        private async void cmdLineReset_Click(object sender, EventArgs e)
        {
            // A fresh copy is assigned so that later edits leave m_pOriSym untouched, and Reset
            // can be repeated.
            this.m_pSym = await CHaRenderer.CopySymbol(this.m_pOriSym);
            this.m_SymbolSelectForm.Symbol = this.m_pSym;
            // Initialized is cleared while SetControlValues refills the controls, so the
            // TextChanged it triggers skips SetSymbol.
            this.m_SymbolSelectForm.Initialized = false;
            this.SetControlValues();
            this.m_SymbolSelectForm.Initialized = true;
            await this.UpdatePreview();
        }

        private async void M_SymbolSelectForm_OnChangeSymbol(object sender, CIMSymbol pSym)
        {
            this.m_pSym = pSym;
            this.SetControlValues();
            await this.UpdatePreview();
        }

        private void SetSymbol()
        {
            CHaStrHandle ho = new CHaStrHandle();
            // Width and color are read here on the UI thread, and only these values are carried
            // into the queued task.
            double dblWidth = ho.Str2Dbl(this.txtLineWidth.Text);
            Color clrLine = this.picLineColor.BackColor;
            _ = QueuedTask.Run(() =>
            {
                if (this.m_pSym == null)
                {
                    return;
                }

                // Initialized is checked again inside the task because it is read when the queued
                // work runs.
                if ((!this.m_SymbolSelectForm.Initialized))
                {
                    return;
                }

                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("Width", dblWidth);
                dic.Add("Color", ColorFactory.Instance.CreateColor(clrLine));
                CHaRenderer.SetSymbol(this.m_pSym, dic);
            });
        }

        private async System.Threading.Tasks.Task UpdatePreview()
        {
            System.Drawing.Image img = await QueuedTask.Run(() =>
            {
                try
                {
                    // The 96 by 96 patch matches the size of picLinePreview. A null preview or any
                    // exception yields null, and then the previous image stays.
                    SymbolStyleItem item = new SymbolStyleItem() { Symbol = this.m_pSym, PatchHeight = 96, PatchWidth = 96 };
                    if (item == null)
                    {
                        return null;
                    }

                    if (item.PreviewImage == null)
                    {
                        return null;
                    }

                    return (System.Drawing.Image)CHaRenderer.BitmapSourceToBitmap( item.PreviewImage as BitmapImage);
                }
                catch (Exception)
                {
                    return null;
                }
            });

            if (img != null)
            {
                this.picLinePreview.Image = img;
            }
        }

        private void SetControlValues()
        {
            // Expects a CIMLineSymbol. Values[0..2] are used as RGB, and Values[3] as alpha in
            // percent scaled to 0 to 255: 100 gives 255, and 50 gives 127.5, which Convert.ToInt32
            // rounds to 128.
            CIMLineSymbol pLSym = this.m_pSym as CIMLineSymbol;

            //Fill line symbol infomation
            this.txtLineWidth.Text = pLSym.GetSize().ToString();
            CIMColor pClr = pLSym.GetColor();
            var color = Color.FromArgb(
                Convert.ToInt32((pClr.Values[3] * 255 / 100)),
                Convert.ToInt32(pClr.Values[0]),
                Convert.ToInt32(pClr.Values[1]),
                Convert.ToInt32(pClr.Values[2]));
                this.picLineColor.BackColor = color;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The width scroll bar starts at 500 of 1000 with LargeChange 1, so it can step both up
        /// and down. Only the change between OldValue and NewValue is used.
        /// </summary>
        private void InitializeComponent()
        {
            grpCurSymLine = new System.Windows.Forms.GroupBox();
            cmdLineReset = new System.Windows.Forms.Button();
            cmdLineSaveAs = new System.Windows.Forms.Button();
            cmdLineEditSym = new System.Windows.Forms.Button();
            picLinePreview = new System.Windows.Forms.PictureBox();
            vScrollLineWidth = new System.Windows.Forms.VScrollBar();
            txtLineWidth = new System.Windows.Forms.TextBox();
            picLineColor = new System.Windows.Forms.PictureBox();
            lblLineWidth = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            grpCurSymLine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picLinePreview).BeginInit();
            ((System.ComponentModel.ISupportInitialize)picLineColor).BeginInit();
            SuspendLayout();
            // 
            // grpCurSymLine
            // 
            grpCurSymLine.Controls.Add(cmdLineReset);
            grpCurSymLine.Controls.Add(cmdLineSaveAs);
            grpCurSymLine.Controls.Add(cmdLineEditSym);
            grpCurSymLine.Controls.Add(picLinePreview);
            grpCurSymLine.Controls.Add(vScrollLineWidth);
            grpCurSymLine.Controls.Add(txtLineWidth);
            grpCurSymLine.Controls.Add(picLineColor);
            grpCurSymLine.Controls.Add(lblLineWidth);
            grpCurSymLine.Controls.Add(label3);
            grpCurSymLine.Location = new System.Drawing.Point(0, 0);
            grpCurSymLine.Name = "grpCurSymLine";
            grpCurSymLine.Size = new System.Drawing.Size(176, 350);
            grpCurSymLine.TabIndex = 133;
            grpCurSymLine.TabStop = false;
            grpCurSymLine.Text = "Current Symbol";
            // 
            // cmdLineReset
            // 
            cmdLineReset.BackColor = System.Drawing.SystemColors.Control;
            cmdLineReset.Cursor = System.Windows.Forms.Cursors.Default;
            cmdLineReset.Font = new System.Drawing.Font("Arial", 8F);
            cmdLineReset.ForeColor = System.Drawing.SystemColors.ControlText;
            cmdLineReset.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            cmdLineReset.Location = new System.Drawing.Point(91, 317);
            cmdLineReset.Name = "cmdLineReset";
            cmdLineReset.RightToLeft = System.Windows.Forms.RightToLeft.No;
            cmdLineReset.Size = new System.Drawing.Size(79, 28);
            cmdLineReset.TabIndex = 131;
            cmdLineReset.Text = "Reset";
            cmdLineReset.UseVisualStyleBackColor = false;
            cmdLineReset.Click += new System.EventHandler(cmdLineReset_Click);
            // 
            // cmdLineSaveAs
            // 
            cmdLineSaveAs.BackColor = System.Drawing.SystemColors.Control;
            cmdLineSaveAs.Cursor = System.Windows.Forms.Cursors.Default;
            cmdLineSaveAs.Font = new System.Drawing.Font("Arial", 8F);
            cmdLineSaveAs.ForeColor = System.Drawing.SystemColors.ControlText;
            cmdLineSaveAs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            cmdLineSaveAs.Location = new System.Drawing.Point(6, 317);
            cmdLineSaveAs.Name = "cmdLineSaveAs";
            cmdLineSaveAs.RightToLeft = System.Windows.Forms.RightToLeft.No;
            cmdLineSaveAs.Size = new System.Drawing.Size(79, 28);
            cmdLineSaveAs.TabIndex = 130;
            cmdLineSaveAs.Text = "Save As...";
            cmdLineSaveAs.UseVisualStyleBackColor = false;
            cmdLineSaveAs.Visible = false;
            // 
            // cmdLineEditSym
            // 
            cmdLineEditSym.BackColor = System.Drawing.SystemColors.Control;
            cmdLineEditSym.Cursor = System.Windows.Forms.Cursors.Default;
            cmdLineEditSym.Font = new System.Drawing.Font("Arial", 8F);
            cmdLineEditSym.ForeColor = System.Drawing.SystemColors.ControlText;
            cmdLineEditSym.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            cmdLineEditSym.Location = new System.Drawing.Point(40, 283);
            cmdLineEditSym.Name = "cmdLineEditSym";
            cmdLineEditSym.RightToLeft = System.Windows.Forms.RightToLeft.No;
            cmdLineEditSym.Size = new System.Drawing.Size(96, 28);
            cmdLineEditSym.TabIndex = 135;
            cmdLineEditSym.Text = "Edit Symbol...";
            cmdLineEditSym.UseVisualStyleBackColor = false;
            cmdLineEditSym.Visible = false;
            // 
            // picLinePreview
            // 
            picLinePreview.Location = new System.Drawing.Point(40, 22);
            picLinePreview.Name = "picLinePreview";
            picLinePreview.Size = new System.Drawing.Size(96, 96);
            picLinePreview.TabIndex = 130;
            picLinePreview.TabStop = false;
            // 
            // vScrollLineWidth
            // 
            vScrollLineWidth.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            vScrollLineWidth.LargeChange = 1;
            vScrollLineWidth.Location = new System.Drawing.Point(127, 181);
            vScrollLineWidth.Maximum = 1000;
            vScrollLineWidth.Name = "vScrollLineWidth";
            vScrollLineWidth.Size = new System.Drawing.Size(17, 18);
            vScrollLineWidth.TabIndex = 132;
            vScrollLineWidth.Value = 500;
            vScrollLineWidth.Scroll += new System.Windows.Forms.ScrollEventHandler(vScrollLineWidth_Scroll);
            // 
            // txtLineWidth
            // 
            txtLineWidth.Location = new System.Drawing.Point(82, 180);
            txtLineWidth.Name = "txtLineWidth";
            txtLineWidth.Size = new System.Drawing.Size(45, 20);
            txtLineWidth.TabIndex = 131;
            txtLineWidth.Text = "0";
            txtLineWidth.TextChanged += new System.EventHandler(txt_TextChanged);
            // 
            // picLineColor
            // 
            picLineColor.BackColor = System.Drawing.Color.Red;
            picLineColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            picLineColor.Cursor = System.Windows.Forms.Cursors.Default;
            picLineColor.Font = new System.Drawing.Font("Arial", 8F);
            picLineColor.ForeColor = System.Drawing.SystemColors.ControlText;
            picLineColor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            picLineColor.Location = new System.Drawing.Point(82, 145);
            picLineColor.Name = "picLineColor";
            picLineColor.RightToLeft = System.Windows.Forms.RightToLeft.No;
            picLineColor.Size = new System.Drawing.Size(45, 23);
            picLineColor.TabIndex = 130;
            picLineColor.TabStop = false;
            picLineColor.Click += new System.EventHandler(picLineColor_Click);
            // 
            // lblLineWidth
            // 
            lblLineWidth.AutoSize = true;
            lblLineWidth.Location = new System.Drawing.Point(16, 184);
            lblLineWidth.Name = "lblLineWidth";
            lblLineWidth.Size = new System.Drawing.Size(38, 13);
            lblLineWidth.TabIndex = 128;
            lblLineWidth.Text = "Width:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(16, 150);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(34, 13);
            label3.TabIndex = 127;
            label3.Text = "Color:";
            // 
            // frmSymbolLine
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(176, 350);
            Controls.Add(grpCurSymLine);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "frmSymbolLine";
            Text = "Line Symbol";
            grpCurSymLine.ResumeLayout(false);
            grpCurSymLine.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)picLinePreview).EndInit();
            ((System.ComponentModel.ISupportInitialize)picLineColor).EndInit();
            ResumeLayout(false);
        }
    }
}
