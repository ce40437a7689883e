using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ZentaRio.HaMapSrv.Forms
{
    public class frmSymbolPoint : Form
    {
        private ArcGIS.Core.CIM.CIMSymbol _pSym;
        private ArcGIS.Core.CIM.CIMSymbol _pOriSym;
        private frmSymbolSelector _symbolSelectForm;
        private System.ComponentModel.IContainer components;
        private GroupBox grpCurSymPoint;
        public Button cmdPntReset;
        public Button cmdPntSaveAs;
        public Button cmdPntEditSym;
        private PictureBox picPntPreview;
        private VScrollBar vScrollPntAngle;
        private TextBox txtPntAngle;
        private VScrollBar vScrollPntSize;
        private TextBox txtPntSize;
        public PictureBox picPntColor;
        private Label lblPntAngle;
        private Label lblPntSize;
        private Label lblPntColor;
        private RadioButton rdoFixed;
        private RadioButton rdoDynamic;
        public frmSymbolSelector SymbolSelectionForm
        {
            get { return _symbolSelectForm; }
            set { _symbolSelectForm = value; }
        }
        public ArcGIS.Core.CIM.CIMSymbol Symbol
        {
            get { return _pSym; }
            set { _pSym = value; }
        }
        public int ElemType
        {
            get; set;
        }
        public bool IsDynamicRotation
        {
            get { return rdoDynamic.Visible && rdoDynamic.Checked; }
        }
        public frmSymbolPoint()
        {
            InitializeComponent();
        }
        public async Task<bool> Init(frmSymbolSelector parent, ArcGIS.Core.CIM.CIMSymbol pSym)
        {
            _symbolSelectForm = parent;
            _pOriSym = await Obvebex.Common.Core.CHaRenderer.CopySymbol(pSym);
            _pSym = pSym;
            _symbolSelectForm.OnChangeSymbol += new frmSymbolSelector.ChangeSymbolHandler(M_SymbolSelectForm_OnChangeSymbol);

            await SetControlValues();
            UpdatePreview();

            if (ElemType == 4 || ElemType == 3)
            {
                rdoDynamic.Visible = rdoFixed.Visible = true;
                bool bRotation = ZentaRio.Common.HxDll.Hx_DataBagGetBool(0, "General", "Dynamic Rotation " + ElemType.ToString(), true);
                if (bRotation)
                {
                    rdoDynamic.Checked = bRotation;
                }
                else
                {
                    rdoFixed.Checked = true;
                }
            }
            else
            {
                rdoDynamic.Visible = rdoFixed.Visible = false;
                rdoFixed.Checked = true;

                txtPntAngle.Location = new Point(txtPntSize.Location.X, lblPntAngle.Location.Y);
                vScrollPntAngle.Location = new Point(txtPntAngle.Location.X + txtPntAngle.Width + 5, lblPntAngle.Location.Y);
            }
            return true;
        }
        private void picPntColor_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.ColorDialog dlgColor = new System.Windows.Forms.ColorDialog();
            picPntColor.BackColor = System.Drawing.Color.FromArgb(Obvebex.HaTools.CHaColor.GetCommDlgColor(dlgColor, picPntColor.BackColor.ToArgb(), true));
            SetSymbol(false);
            UpdatePreview();
        }
        private void txt_TextChanged(object sender, EventArgs e)
        {
            if (_symbolSelectForm.Initialized)
            {
                SetSymbol();
                UpdatePreview();
            }
        }
        private void vScrollPntSize_Scroll(object sender, ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;

            bool bUp = e.OldValue > e.NewValue;
            Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
            double dSize = 0;
            dSize = oStr.Str2Dbl(txtPntSize.Text);

            if (bUp)
            {
                dSize++;
            }
            else
            {
                dSize--;
            }
            if (dSize <= 0)
                return;
            else
            {
                txtPntSize.Text = dSize.ToString();
                return;
            }
        }

        private void vScrollPntAngle_Scroll(object sender, ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;

            bool bUp = e.OldValue > e.NewValue;
            Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
            double dAngle = 0;
            dAngle = oStr.Str2Dbl(txtPntAngle.Text);

            if (bUp)
            {
                dAngle++;
            }
            else
            {
                dAngle--;
            }
            txtPntAngle.Text = dAngle.ToString();
        }

        private async void cmdPntReset_Click(object sender, EventArgs e)
        {
            _pSym = await Obvebex.Common.Core.CHaRenderer.CopySymbol(_pOriSym);
            _symbolSelectForm.Symbol = _pSym;
            _symbolSelectForm.Initialized = false;
            await SetControlValues();
            UpdatePreview();
            _symbolSelectForm.Initialized = true;
        }
        private async void M_SymbolSelectForm_OnChangeSymbol(object sender, ArcGIS.Core.CIM.CIMSymbol pSym)
        {
            _pSym = pSym;
            _symbolSelectForm.Initialized = false;
            await SetControlValues();
            UpdatePreview();
            _symbolSelectForm.Initialized = true;
        }
        private async Task SetControlValues()
        {
            double angle = 0.0;
            double size = 0.0;
            ArcGIS.Core.CIM.CIMColor pColor = null;

            await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
            {
                ArcGIS.Core.CIM.CIMPointSymbol pPointSym = _pSym as ArcGIS.Core.CIM.CIMPointSymbol;
                angle = ArcGIS.Desktop.Mapping.SymbolExtensionMethods.GetAngle(pPointSym);
                size = ArcGIS.Desktop.Mapping.SymbolExtensionMethods.GetSize(pPointSym);
                pColor = ArcGIS.Desktop.Mapping.SymbolExtensionMethods.GetColor(pPointSym);
                if (pColor == null)
                {
                    pColor = ArcGIS.Desktop.Mapping.ColorFactory.Instance.RedRGB;
                }
                return;
            });

            this.txtPntAngle.Text = angle.ToString();
            this.txtPntSize.Text = size.ToString();
            picPntColor.BackColor = Color.FromArgb(Convert.ToInt32(((double)pColor.Values[3]) * 255 / 100.0),
                                    Convert.ToInt32((double)pColor.Values[0]),
                                    Convert.ToInt32((double)pColor.Values[1]),
                                    Convert.ToInt32((double)pColor.Values[2]));
        }

        private void SetSymbol(bool changeSize = true)
        {
            Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
            double dblSize = oStr.Str2Dbl(txtPntSize.Text);
            double dblAngle = oStr.Str2Dbl(txtPntAngle.Text);
            Color clrPnt = picPntColor.BackColor;
            ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
            {
                if (_pSym == null)
                    return;
                if (!_symbolSelectForm.Initialized)
                    return;

                if (dblSize <= 0)
                    return;

                var property = new Dictionary<string, object>();
                property.Add("Angle", dblAngle);
                if (changeSize) property.Add("Size", dblSize);
                property.Add("Color", ArcGIS.Desktop.Mapping.ColorFactory.Instance.CreateColor(clrPnt));

                if (_pSym is ArcGIS.Core.CIM.CIMPointSymbol && (_pSym as ArcGIS.Core.CIM.CIMPointSymbol).SymbolLayers != null &&
                     (_pSym as ArcGIS.Core.CIM.CIMPointSymbol).SymbolLayers.Count() > 0)
                {
                    ArcGIS.Core.CIM.CIMSymbolLayer[] layers = (_pSym as ArcGIS.Core.CIM.CIMPointSymbol).SymbolLayers;
                    int cnt = layers.Count();
                    for (int i = 0; i < cnt; i++)
                    {
                        ArcGIS.Core.CIM.CIMSymbolLayer layer = layers[i];
                        if (layer is ArcGIS.Core.CIM.CIMVectorMarker)
                        {
                            if (!property.ContainsKey("VecOutlineColor")) property.Add("VecOutlineColor", ArcGIS.Desktop.Mapping.ColorFactory.Instance.CreateColor(clrPnt));
                            if (!property.ContainsKey("VecOutlineFillColor")) property.Add("VecOutlineFillColor", ArcGIS.Desktop.Mapping.ColorFactory.Instance.WhiteRGB);
                            if (!property.ContainsKey("VecOutlineWidth")) property.Add("VecOutlineWidth", 0.3);
                        }

                        if (layer is ArcGIS.Core.CIM.CIMCharacterMarker)
                        {
                            if (!property.ContainsKey("CharColor")) property.Add("CharColor", ArcGIS.Desktop.Mapping.ColorFactory.Instance.CreateColor(clrPnt));
                        }
                    }

                    (_pSym as ArcGIS.Core.CIM.CIMPointSymbol).SymbolLayers = layers;
                }

                Obvebex.Common.Core.CHaRenderer.SetSymbol(_pSym, property);

                return;
            });
        }

        private async Task UpdatePreview()
        {
            Bitmap img = null;
            await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
            {
                ArcGIS.Desktop.Mapping.SymbolStyleItem si = new ArcGIS.Desktop.Mapping.SymbolStyleItem { Symbol = _pSym };
                si.PatchHeight = 96;
                si.PatchWidth = 96;
                img = Obvebex.Common.Core.CHaRenderer.BitmapSourceToBitmap(si.PreviewImage as System.Windows.Media.Imaging.BitmapImage);
                return;
            });
            picPntPreview.Image = img;
        }

        private async void cmdPntEditSym_Click(object sender, EventArgs e)
        {
            frmSymbolEditor frmSymEditor = new frmSymbolEditor();
            if (await frmSymEditor.Init(_pSym))
            {
                Form parentForm = _symbolSelectForm ?? this.FindForm();

                if (parentForm != null)
                {
                    while (parentForm.Owner != null)
                    {
                        parentForm = parentForm.Owner;
                    }

                    parentForm.Activate();
                    parentForm.BringToFront();
                }

                frmSymEditor.StartPosition = FormStartPosition.CenterParent;
                bool oriTopMost = frmSymEditor.TopMost;
                frmSymEditor.TopMost = true;

                DialogResult result = frmSymEditor.ShowDialog(parentForm);
                frmSymEditor.TopMost = oriTopMost;

                if (result == DialogResult.OK)
                {
                    var pDisplaySym = frmSymEditor.Symbol;

                    ArcGIS.Desktop.Mapping.SymbolStyleItem si = null;
                    Bitmap img = null;

                    await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
                    {
                        si = new ArcGIS.Desktop.Mapping.SymbolStyleItem { Symbol = pDisplaySym };
                        si.PatchHeight = 96;
                        si.PatchWidth = 96;
                        img = Obvebex.Common.Core.CHaRenderer.BitmapSourceToBitmap((System.Windows.Media.Imaging.BitmapSource)si.PreviewImage);

                        _pSym = pDisplaySym;
                        _symbolSelectForm.Symbol = _pSym;
                        return;
                    });
                    picPntPreview.Image = img;

                    _symbolSelectForm.Initialized = false;
                    await SetControlValues();
                    _symbolSelectForm.Initialized = true;
                }
            }
        }

        private void rdoAngle_CheckedChanged(object sender, EventArgs e)
        {
            txtPntAngle.Enabled = rdoFixed.Checked;
            vScrollPntAngle.Enabled = rdoFixed.Checked;

            _symbolSelectForm.IsSymbolDynamicRotation = rdoDynamic.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.grpCurSymPoint = new GroupBox();
            this.rdoDynamic = new RadioButton();
            this.rdoFixed = new RadioButton();
            this.cmdPntReset = new Button();
            this.cmdPntSaveAs = new Button();
            this.cmdPntEditSym = new Button();
            this.picPntPreview = new PictureBox();
            this.vScrollPntAngle = new VScrollBar();
            this.txtPntAngle = new TextBox();
            this.vScrollPntSize = new VScrollBar();
            this.txtPntSize = new TextBox();
            this.picPntColor = new PictureBox();
            this.lblPntAngle = new Label();
            this.lblPntSize = new Label();
            this.lblPntColor = new Label();
            this.grpCurSymPoint.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.picPntPreview).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.picPntColor).BeginInit();
            this.SuspendLayout();
            // 
            // grpCurSymPoint
            // 
            this.grpCurSymPoint.Controls.Add(this.rdoDynamic);
            this.grpCurSymPoint.Controls.Add(this.rdoFixed);
            this.grpCurSymPoint.Controls.Add(this.cmdPntReset);
            this.grpCurSymPoint.Controls.Add(this.cmdPntSaveAs);
            this.grpCurSymPoint.Controls.Add(this.cmdPntEditSym);
            this.grpCurSymPoint.Controls.Add(this.picPntPreview);
            this.grpCurSymPoint.Controls.Add(this.vScrollPntAngle);
            this.grpCurSymPoint.Controls.Add(this.txtPntAngle);
            this.grpCurSymPoint.Controls.Add(this.vScrollPntSize);
            this.grpCurSymPoint.Controls.Add(this.txtPntSize);
            this.grpCurSymPoint.Controls.Add(this.picPntColor);
            this.grpCurSymPoint.Controls.Add(this.lblPntAngle);
            this.grpCurSymPoint.Controls.Add(this.lblPntSize);
            this.grpCurSymPoint.Controls.Add(this.lblPntColor);
            this.grpCurSymPoint.Location = new Point(0, 0);
            this.grpCurSymPoint.Margin = new Padding(4, 3, 4, 3);
            this.grpCurSymPoint.Name = "grpCurSymPoint";
            this.grpCurSymPoint.Padding = new Padding(4, 3, 4, 3);
            this.grpCurSymPoint.Size = new Size(205, 404);
            this.grpCurSymPoint.TabIndex = 130;
            this.grpCurSymPoint.TabStop = false;
            this.grpCurSymPoint.Text = "Current Symbol";
            // 
            // rdoDynamic
            // 
            this.rdoDynamic.AutoSize = true;
            this.rdoDynamic.Location = new Point(126, 252);
            this.rdoDynamic.Name = "rdoDynamic";
            this.rdoDynamic.Size = new Size(72, 19);
            this.rdoDynamic.TabIndex = 136;
            this.rdoDynamic.TabStop = true;
            this.rdoDynamic.Text = "Dynamic";
            this.rdoDynamic.UseVisualStyleBackColor = true;
            this.rdoDynamic.CheckedChanged += new EventHandler(this.rdoAngle_CheckedChanged);
            // 
            // rdoFixed
            // 
            this.rdoFixed.AutoSize = true;
            this.rdoFixed.Location = new Point(71, 252);
            this.rdoFixed.Name = "rdoFixed";
            this.rdoFixed.Size = new Size(52, 19);
            this.rdoFixed.TabIndex = 136;
            this.rdoFixed.TabStop = true;
            this.rdoFixed.Text = "Fixed";
            this.rdoFixed.UseVisualStyleBackColor = true;
            this.rdoFixed.CheckedChanged += new EventHandler(this.rdoAngle_CheckedChanged);
            // 
            // cmdPntReset
            // 
            this.cmdPntReset.BackColor = SystemColors.Control;
            this.cmdPntReset.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point);
            this.cmdPntReset.ForeColor = SystemColors.ControlText;
            this.cmdPntReset.ImeMode = ImeMode.NoControl;
            this.cmdPntReset.Location = new Point(106, 366);
            this.cmdPntReset.Margin = new Padding(4, 3, 4, 3);
            this.cmdPntReset.Name = "cmdPntReset";
            this.cmdPntReset.RightToLeft = RightToLeft.No;
            this.cmdPntReset.Size = new Size(92, 32);
            this.cmdPntReset.TabIndex = 131;
            this.cmdPntReset.Text = "Reset";
            this.cmdPntReset.UseVisualStyleBackColor = false;
            this.cmdPntReset.Click += new EventHandler(this.cmdPntReset_Click);
            // 
            // cmdPntSaveAs
            // 
            this.cmdPntSaveAs.BackColor = SystemColors.Control;
            this.cmdPntSaveAs.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point);
            this.cmdPntSaveAs.ForeColor = SystemColors.ControlText;
            this.cmdPntSaveAs.ImeMode = ImeMode.NoControl;
            this.cmdPntSaveAs.Location = new Point(56, 328);
            this.cmdPntSaveAs.Margin = new Padding(4, 3, 4, 3);
            this.cmdPntSaveAs.Name = "cmdPntSaveAs";
            this.cmdPntSaveAs.RightToLeft = RightToLeft.No;
            this.cmdPntSaveAs.Size = new Size(92, 32);
            this.cmdPntSaveAs.TabIndex = 130;
            this.cmdPntSaveAs.Text = "Save As...";
            this.cmdPntSaveAs.UseVisualStyleBackColor = false;
            this.cmdPntSaveAs.Visible = false;
            // 
            // cmdPntEditSym
            // 
            this.cmdPntEditSym.BackColor = SystemColors.Control;
            this.cmdPntEditSym.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point);
            this.cmdPntEditSym.ForeColor = SystemColors.ControlText;
            this.cmdPntEditSym.ImeMode = ImeMode.NoControl;
            this.cmdPntEditSym.Location = new Point(7, 365);
            this.cmdPntEditSym.Margin = new Padding(4, 3, 4, 3);
            this.cmdPntEditSym.Name = "cmdPntEditSym";
            this.cmdPntEditSym.RightToLeft = RightToLeft.No;
            this.cmdPntEditSym.Size = new Size(92, 32);
            this.cmdPntEditSym.TabIndex = 135;
            this.cmdPntEditSym.Text = "Edit...";
            this.cmdPntEditSym.UseVisualStyleBackColor = false;
            this.cmdPntEditSym.Click += new EventHandler(this.cmdPntEditSym_Click);
            // 
            // picPntPreview
            // 
            this.picPntPreview.Location = new Point(47, 25);
            this.picPntPreview.Margin = new Padding(4, 3, 4, 3);
            this.picPntPreview.Name = "picPntPreview";
            this.picPntPreview.Size = new Size(112, 111);
            this.picPntPreview.TabIndex = 130;
            this.picPntPreview.TabStop = false;
            // 
            // vScrollPntAngle
            // 
            this.vScrollPntAngle.ImeMode = ImeMode.NoControl;
            this.vScrollPntAngle.LargeChange = 1;
            this.vScrollPntAngle.Location = new Point(122, 277);
            this.vScrollPntAngle.Maximum = 1000;
            this.vScrollPntAngle.Name = "vScrollPntAngle";
            this.vScrollPntAngle.Size = new Size(17, 21);
            this.vScrollPntAngle.TabIndex = 134;
            this.vScrollPntAngle.Value = 500;
            this.vScrollPntAngle.Scroll += new ScrollEventHandler(this.vScrollPntAngle_Scroll);
            // 
            // txtPntAngle
            // 
            this.txtPntAngle.Location = new Point(70, 277);
            this.txtPntAngle.Margin = new Padding(4, 3, 4, 3);
            this.txtPntAngle.Name = "txtPntAngle";
            this.txtPntAngle.Size = new Size(52, 23);
            this.txtPntAngle.TabIndex = 133;
            this.txtPntAngle.Text = "0";
            this.txtPntAngle.TextChanged += new EventHandler(this.txt_TextChanged);
            // 
            // vScrollPntSize
            // 
            this.vScrollPntSize.ImeMode = ImeMode.NoControl;
            this.vScrollPntSize.LargeChange = 1;
            this.vScrollPntSize.Location = new Point(148, 209);
            this.vScrollPntSize.Maximum = 1000;
            this.vScrollPntSize.Name = "vScrollPntSize";
            this.vScrollPntSize.Size = new Size(17, 21);
            this.vScrollPntSize.TabIndex = 132;
            this.vScrollPntSize.Value = 500;
            this.vScrollPntSize.Scroll += new ScrollEventHandler(this.vScrollPntSize_Scroll);
            // 
            // txtPntSize
            // 
            this.txtPntSize.Location = new Point(96, 212);
            this.txtPntSize.Margin = new Padding(4, 3, 4, 3);
            this.txtPntSize.Name = "txtPntSize";
            this.txtPntSize.Size = new Size(52, 23);
            this.txtPntSize.TabIndex = 131;
            this.txtPntSize.Text = "0";
            this.txtPntSize.TextChanged += new EventHandler(this.txt_TextChanged);
            // 
            // picPntColor
            // 
            this.picPntColor.BackColor = Color.Red;
            this.picPntColor.BorderStyle = BorderStyle.Fixed3D;
            this.picPntColor.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point);
            this.picPntColor.ForeColor = SystemColors.ControlText;
            this.picPntColor.ImeMode = ImeMode.NoControl;
            this.picPntColor.Location = new Point(96, 173);
            this.picPntColor.Margin = new Padding(4, 3, 4, 3);
            this.picPntColor.Name = "picPntColor";
            this.picPntColor.RightToLeft = RightToLeft.No;
            this.picPntColor.Size = new Size(52, 26);
            this.picPntColor.TabIndex = 130;
            this.picPntColor.TabStop = false;
            this.picPntColor.Click += new EventHandler(this.picPntColor_Click);
            // 
            // lblPntAngle
            // 
            this.lblPntAngle.AutoSize = true;
            this.lblPntAngle.Location = new Point(19, 252);
            this.lblPntAngle.Margin = new Padding(4, 0, 4, 0);
            this.lblPntAngle.Name = "lblPntAngle";
            this.lblPntAngle.Size = new Size(41, 15);
            this.lblPntAngle.TabIndex = 129;
            this.lblPntAngle.Text = "Angle:";
            // 
            // lblPntSize
            // 
            this.lblPntSize.AutoSize = true;
            this.lblPntSize.Location = new Point(19, 212);
            this.lblPntSize.Margin = new Padding(4, 0, 4, 0);
            this.lblPntSize.Name = "lblPntSize";
            this.lblPntSize.Size = new Size(30, 15);
            this.lblPntSize.TabIndex = 128;
            this.lblPntSize.Text = "Size:";
            // 
            // lblPntColor
            // 
            this.lblPntColor.AutoSize = true;
            this.lblPntColor.Location = new Point(19, 173);
            this.lblPntColor.Margin = new Padding(4, 0, 4, 0);
            this.lblPntColor.Name = "lblPntColor";
            this.lblPntColor.Size = new Size(39, 15);
            this.lblPntColor.TabIndex = 127;
            this.lblPntColor.Text = "Color:";
            // 
            // frmSymbolPoint
            // 
            this.AutoScaleDimensions = new SizeF(7f, 15f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(205, 404);
            this.Controls.Add(this.grpCurSymPoint);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Margin = new Padding(4, 3, 4, 3);
            this.Name = "frmSymbolPoint";
            this.Text = "SymbolPoint";
            this.grpCurSymPoint.ResumeLayout(false);
            this.grpCurSymPoint.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.picPntPreview).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.picPntColor).EndInit();
            this.ResumeLayout(false);
        }
    }
}
