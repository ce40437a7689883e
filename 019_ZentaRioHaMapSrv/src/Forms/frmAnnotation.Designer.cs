using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using ZentaRio.Common;
using Microsoft.VisualBasic;

namespace ZentaRio.HaMapSrv.Forms
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmAnnotation : Form
    {
        public bool m_bOk;
        public string m_sID;
        public string m_sDescription;
        public bool m_bCreateMode;
        public bool m_bForceDomain;
        public CIMSymbol m_pTxtSym;
        public CHaSrvAnnotation m_oAnnotation;

        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.Button cmdOK;
        public System.Windows.Forms.Button cmdCancel;
        public System.Windows.Forms.ListBox lstField1;
        public System.Windows.Forms.HScrollBar scbTime;
        public System.Windows.Forms.ListBox lstSrc_Type;
        public System.Windows.Forms.ListBox lstElmType0;
        public System.Windows.Forms.ListBox lstField0;
        public System.Windows.Forms.ListBox lstElmType1;
        public System.Windows.Forms.Label lblTimeTag;
        public System.Windows.Forms.Label Label1;
        public System.Windows.Forms.Label Label2;
        public System.Windows.Forms.Label Label3;
        public System.Windows.Forms.GroupBox Frame1;
        public System.Windows.Forms.Button cmdReset;
        public System.Windows.Forms.Button cmdTextSymbol;
        public System.Windows.Forms.PictureBox picPreview;
        public System.Windows.Forms.Button cmdPlacement;
        public System.Windows.Forms.Label Label4;
        public System.Windows.Forms.GroupBox frmCaption;
        public System.Windows.Forms.ComboBox cmbDecimal;
        public System.Windows.Forms.CheckBox chkUnit;
        public System.Windows.Forms.TextBox txtPrefix;
        public System.Windows.Forms.TextBox txtSurfix;
        public System.Windows.Forms.Label lblPrefix;
        public System.Windows.Forms.Label lblSuffix;
        public System.Windows.Forms.Label lblDecimal;
        public System.Windows.Forms.GroupBox Frame2;
        public System.Windows.Forms.CheckBox chkApplyDomain;
        public System.Windows.Forms.Button cmdApply;
        private System.ComponentModel.IContainer components;

        [DebuggerNonUserCode()]
        public frmAnnotation()
        {
            InitializeComponent();
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(Disposing);
        }

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAnnotation));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.Frame1 = new System.Windows.Forms.GroupBox();
            this.lstField1 = new System.Windows.Forms.ListBox();
            this.scbTime = new System.Windows.Forms.HScrollBar();
            this.lstSrc_Type = new System.Windows.Forms.ListBox();
            this.lstElmType0 = new System.Windows.Forms.ListBox();
            this.lstField0 = new System.Windows.Forms.ListBox();
            this.lstElmType1 = new System.Windows.Forms.ListBox();
            this.lblTimeTag = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.Frame2 = new System.Windows.Forms.GroupBox();
            this.frmCaption = new System.Windows.Forms.GroupBox();
            this.cmdReset = new System.Windows.Forms.Button();
            this.cmdTextSymbol = new System.Windows.Forms.Button();
            this.picPreview = new System.Windows.Forms.PictureBox();
            this.cmdPlacement = new System.Windows.Forms.Button();
            this.Label4 = new System.Windows.Forms.Label();
            this.cmbDecimal = new System.Windows.Forms.ComboBox();
            this.chkUnit = new System.Windows.Forms.CheckBox();
            this.txtPrefix = new System.Windows.Forms.TextBox();
            this.txtSurfix = new System.Windows.Forms.TextBox();
            this.lblPrefix = new System.Windows.Forms.Label();
            this.lblSuffix = new System.Windows.Forms.Label();
            this.lblDecimal = new System.Windows.Forms.Label();
            this.chkApplyDomain = new System.Windows.Forms.CheckBox();
            this.cmdApply = new System.Windows.Forms.Button();
            this.Frame1.SuspendLayout();
            this.Frame2.SuspendLayout();
            this.frmCaption.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
            this.SuspendLayout();
            //
            // cmdOK
            //
            this.cmdOK.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.UseVisualStyleBackColor = false;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            //
            // cmdCancel
            //
            this.cmdCancel.BackColor = System.Drawing.SystemColors.Control;
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.UseVisualStyleBackColor = false;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            //
            // Frame1
            //
            this.Frame1.BackColor = System.Drawing.SystemColors.Control;
            this.Frame1.Controls.Add(this.lstField1);
            this.Frame1.Controls.Add(this.scbTime);
            this.Frame1.Controls.Add(this.lstSrc_Type);
            this.Frame1.Controls.Add(this.lstElmType0);
            this.Frame1.Controls.Add(this.lstField0);
            this.Frame1.Controls.Add(this.lstElmType1);
            this.Frame1.Controls.Add(this.lblTimeTag);
            this.Frame1.Controls.Add(this.Label1);
            this.Frame1.Controls.Add(this.Label2);
            this.Frame1.Controls.Add(this.Label3);
            this.Frame1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.Frame1, "Frame1");
            this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame1.Name = "Frame1";
            this.Frame1.TabStop = false;
            //
            // lstField1
            //
            this.lstField1.BackColor = System.Drawing.SystemColors.Window;
            this.lstField1.ForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.lstField1, "lstField1");
            this.lstField1.Name = "lstField1";
            this.lstField1.Tag = 1;
            //
            // scbTime
            //
            this.scbTime.LargeChange = 1;
            resources.ApplyResources(this.scbTime, "scbTime");
            this.scbTime.Maximum = 32767;
            this.scbTime.Name = "scbTime";
            this.scbTime.TabStop = true;
            this.scbTime.Scroll += new System.Windows.Forms.ScrollEventHandler(this.scbTime_Scroll);
            //
            // lstSrc_Type
            //
            this.lstSrc_Type.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.lstSrc_Type, "lstSrc_Type");
            this.lstSrc_Type.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lstSrc_Type.Name = "lstSrc_Type";
            this.lstSrc_Type.SelectedIndexChanged += new System.EventHandler(this.lstSrc_Type_SelectedIndexChanged);
            //
            // lstElmType0
            //
            this.lstElmType0.BackColor = System.Drawing.SystemColors.Window;
            this.lstElmType0.ForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.lstElmType0, "lstElmType0");
            this.lstElmType0.Name = "lstElmType0";
            this.lstElmType0.Tag = 0;
            this.lstElmType0.SelectedIndexChanged += new System.EventHandler(this.lstElm_type_SelectedIndexChanged);
            //
            // lstField0
            //
            this.lstField0.BackColor = System.Drawing.SystemColors.Window;
            this.lstField0.ForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.lstField0, "lstField0");
            this.lstField0.Name = "lstField0";
            this.lstField0.Tag = 0;
            //
            // lstElmType1
            //
            this.lstElmType1.BackColor = System.Drawing.SystemColors.Window;
            this.lstElmType1.ForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.lstElmType1, "lstElmType1");
            this.lstElmType1.Name = "lstElmType1";
            this.lstElmType1.Tag = 1;
            this.lstElmType1.SelectedIndexChanged += new System.EventHandler(this.lstElm_type_SelectedIndexChanged);
            //
            // lblTimeTag
            //
            this.lblTimeTag.BackColor = System.Drawing.SystemColors.Control;
            this.lblTimeTag.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblTimeTag, "lblTimeTag");
            this.lblTimeTag.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTimeTag.Name = "lblTimeTag";
            //
            // Label1
            //
            this.Label1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label1, "Label1");
            this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label1.Name = "Label1";
            //
            // Label2
            //
            this.Label2.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label2, "Label2");
            this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label2.Name = "Label2";
            //
            // Label3
            //
            this.Label3.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label3, "Label3");
            this.Label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label3.Name = "Label3";
            //
            // Frame2
            //
            this.Frame2.BackColor = System.Drawing.SystemColors.Control;
            this.Frame2.Controls.Add(this.frmCaption);
            this.Frame2.Controls.Add(this.cmbDecimal);
            this.Frame2.Controls.Add(this.chkUnit);
            this.Frame2.Controls.Add(this.txtPrefix);
            this.Frame2.Controls.Add(this.txtSurfix);
            this.Frame2.Controls.Add(this.lblPrefix);
            this.Frame2.Controls.Add(this.lblSuffix);
            this.Frame2.Controls.Add(this.lblDecimal);
            this.Frame2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.Frame2, "Frame2");
            this.Frame2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame2.Name = "Frame2";
            this.Frame2.TabStop = false;
            //
            // frmCaption
            //
            this.frmCaption.BackColor = System.Drawing.SystemColors.Control;
            this.frmCaption.Controls.Add(this.cmdReset);
            this.frmCaption.Controls.Add(this.cmdTextSymbol);
            this.frmCaption.Controls.Add(this.picPreview);
            this.frmCaption.Controls.Add(this.cmdPlacement);
            this.frmCaption.Controls.Add(this.Label4);
            this.frmCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.frmCaption, "frmCaption");
            this.frmCaption.ForeColor = System.Drawing.SystemColors.ControlText;
            this.frmCaption.Name = "frmCaption";
            this.frmCaption.TabStop = false;
            //
            // cmdReset
            //
            this.cmdReset.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdReset, "cmdReset");
            this.cmdReset.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdReset.Name = "cmdReset";
            this.cmdReset.UseVisualStyleBackColor = false;
            this.cmdReset.Click += new System.EventHandler(this.cmdReset_Click);
            //
            // cmdTextSymbol
            //
            this.cmdTextSymbol.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdTextSymbol, "cmdTextSymbol");
            this.cmdTextSymbol.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdTextSymbol.Name = "cmdTextSymbol";
            this.cmdTextSymbol.UseVisualStyleBackColor = false;
            this.cmdTextSymbol.Click += new System.EventHandler(this.cmdTextSymbol_Click);
            //
            // picPreview
            //
            this.picPreview.BackColor = System.Drawing.SystemColors.Control;
            this.picPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.picPreview, "picPreview");
            this.picPreview.ForeColor = System.Drawing.SystemColors.ControlText;
            this.picPreview.Name = "picPreview";
            this.picPreview.TabStop = false;
            this.picPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.picPreview_Paint);
            //
            // cmdPlacement
            //
            this.cmdPlacement.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdPlacement, "cmdPlacement");
            this.cmdPlacement.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdPlacement.Name = "cmdPlacement";
            this.cmdPlacement.UseVisualStyleBackColor = false;
            this.cmdPlacement.Click += new System.EventHandler(this.cmdPlacement_Click);
            //
            // Label4
            //
            this.Label4.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label4, "Label4");
            this.Label4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label4.Name = "Label4";
            //
            // cmbDecimal
            //
            this.cmbDecimal.BackColor = System.Drawing.SystemColors.Window;
            this.cmbDecimal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbDecimal, "cmbDecimal");
            this.cmbDecimal.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbDecimal.Name = "cmbDecimal";
            //
            // chkUnit
            //
            this.chkUnit.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.chkUnit, "chkUnit");
            this.chkUnit.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkUnit.Name = "chkUnit";
            this.chkUnit.UseVisualStyleBackColor = false;
            this.chkUnit.CheckStateChanged += new System.EventHandler(this.chkUnit_CheckStateChanged);
            //
            // txtPrefix
            //
            this.txtPrefix.AcceptsReturn = true;
            this.txtPrefix.BackColor = System.Drawing.SystemColors.Window;
            this.txtPrefix.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtPrefix, "txtPrefix");
            this.txtPrefix.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtPrefix.Name = "txtPrefix";
            //
            // txtSurfix
            //
            this.txtSurfix.AcceptsReturn = true;
            this.txtSurfix.BackColor = System.Drawing.SystemColors.Window;
            this.txtSurfix.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtSurfix, "txtSurfix");
            this.txtSurfix.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtSurfix.Name = "txtSurfix";
            //
            // lblPrefix
            //
            this.lblPrefix.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblPrefix, "lblPrefix");
            this.lblPrefix.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPrefix.Name = "lblPrefix";
            //
            // lblSuffix
            //
            this.lblSuffix.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblSuffix, "lblSuffix");
            this.lblSuffix.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSuffix.Name = "lblSuffix";
            //
            // lblDecimal
            //
            this.lblDecimal.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblDecimal, "lblDecimal");
            this.lblDecimal.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblDecimal.Name = "lblDecimal";
            //
            // chkApplyDomain
            //
            this.chkApplyDomain.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.chkApplyDomain, "chkApplyDomain");
            this.chkApplyDomain.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkApplyDomain.Name = "chkApplyDomain";
            this.chkApplyDomain.UseVisualStyleBackColor = false;
            //
            // cmdApply
            //
            this.cmdApply.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdApply, "cmdApply");
            this.cmdApply.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdApply.Name = "cmdApply";
            this.cmdApply.UseVisualStyleBackColor = false;
            this.cmdApply.Click += new System.EventHandler(this.cmdApply_Click);
            //
            // frmAnnotation
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.Frame1);
            this.Controls.Add(this.Frame2);
            this.Controls.Add(this.chkApplyDomain);
            this.Controls.Add(this.cmdApply);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAnnotation";
            this.ShowInTaskbar = false;
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmAnnotation_KeyUp);
            this.Frame1.ResumeLayout(false);
            this.Frame2.ResumeLayout(false);
            this.Frame2.PerformLayout();
            this.frmCaption.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
            this.ResumeLayout(false);
        }

        private bool InitData()
        {
            m_bOk = false;
            return true;
        }

        private bool InitControl()
        {
            bool returnValue = false;
            bool bHasOutput;

            returnValue = false;
            bHasOutput = CHaMapSrv.Instance.OutputOK();
            Text = "Annotation - " + m_sID;
            if (m_sDescription.Length > 0)
                Text = Text + ", " + m_sDescription;
            lstSrc_Type.Items.Clear();
            lstSrc_Type.Items.Insert(0, "Database");
            if (bHasOutput)
            {
                lstSrc_Type.Items.Insert(1, "Output (" + CHaOutputControl.Instance.GetActiveOutputName() + ")");
            }

            System.Windows.Forms.ListBox oListBox;
            oListBox = lstElmType0;
            oListBox.Items.Clear();
            oListBox.Items.Insert(0, "Junction");
            oListBox.Items.Insert(1, "Tank");
            oListBox.Items.Insert(2, "Reservoir");
            oListBox.Items.Insert(3, "Pump");
            oListBox.Items.Insert(4, "Valve");
            oListBox.Items.Insert(5, "Pipe");

            oListBox = lstElmType1;
            oListBox.Items.Clear();
            oListBox.Items.Insert(0, "Junction");
            oListBox.Items.Insert(1, "Tank");
            oListBox.Items.Insert(2, "Reservoir");
            oListBox.Items.Insert(3, "Pump");
            oListBox.Items.Insert(4, "Valve");
            oListBox.Items.Insert(5, "Pipe");

            cmbDecimal.Items.Clear();
            cmbDecimal.Items.Add("0");
            cmbDecimal.Items.Add("1");
            cmbDecimal.Items.Add("2");
            cmbDecimal.Items.Add("3");
            cmbDecimal.Items.Add("4");
            cmbDecimal.Items.Add("5");
            cmbDecimal.Items.Add("6");
            cmbDecimal.Items.Add("7");
            cmbDecimal.Items.Add("8");
            cmbDecimal.Items.Add("9");

            scbTime.Value = 0;
            if (bHasOutput)
                scbTime.Maximum =  HxDll.Hx_GetPanelTimeCount() - 1 + scbTime.LargeChange - 1;
            else
                scbTime.Maximum = scbTime.LargeChange - 1;
            IntPtr pOutput = IntPtr.Zero;
            if (bHasOutput)
            {
                pOutput = HxDll.Hx_OutputGetHandle(CHaOutputControl.Instance.GetActiveOutputIndex());
                if (pOutput == IntPtr.Zero)  return returnValue;
                Obvebex.Common.GlobalEnum.Hx_EMOutputType lType;
                lType = (Obvebex.Common.GlobalEnum.Hx_EMOutputType) (HxDll.Hx_OutputType(pOutput));

                if (scbTime.Maximum - scbTime.LargeChange + 1 > 1)
                    lblTimeTag.Text = Marshal.PtrToStringAnsi(CHaBase.SysCallSrv.Hx_GetPanelTimeDataTag(scbTime.Value));
                else if (lType == Obvebex.Common.GlobalEnum.Hx_EMOutputType.Em_Output_Hyd)
                {
                    lblTimeTag.Text = Marshal.PtrToStringAnsi(CHaBase.SysCallSrv.Hx_GetPanelTimeDataTag(0));
                }
                else
                    lblTimeTag.Text = "Steady State";
                scbTime.Enabled = (scbTime.Maximum - scbTime.LargeChange + 1 > 0);
            }
            else
            {
                lblTimeTag.Text = "";
            }
            chkApplyDomain.Enabled = CHaFacilityDomainSrv.Instance.HasDomain();
            returnValue = true;
            return returnValue;
        }

        private async Task<bool> UpdateData(bool bSaveValidate)
        {
            bool returnValue = false;

            returnValue = false;
            if (bSaveValidate)
            {
                returnValue = SaveData();
            }
            else
            {
                returnValue = await ReadData();
            }
            return returnValue;
        }

        private async Task<bool> ReadData()
        {
            bool returnValue = false;

            returnValue = false;
            try
            {
                if (m_oAnnotation.m_nSrcType == 0)
                {
                    lstSrc_Type.SelectedIndex = 0;
                }
                else if (lstSrc_Type.Items.Count > 1)
                {
                    lstSrc_Type.SelectedIndex = 1;
                }

                System.Windows.Forms.ListBox oElmType;
                if (lstSrc_Type.SelectedIndex == 0)
                {
                    oElmType = lstElmType0;
                }
                else
                {
                    oElmType = lstElmType1;
                }

                oElmType.SelectedIndex = m_oAnnotation.m_nElmType;

                ResetFields(lstSrc_Type.SelectedIndex == 1 ? (short)1 : (short)0);

                System.Windows.Forms.ListBox oFieldList;
                if (lstSrc_Type.SelectedIndex == 0)
                {
                    oFieldList = lstField0;
                }
                else
                {
                    oFieldList = lstField1;
                }

                oFieldList.SelectedIndex = m_oAnnotation.m_nField;
                scbTime.Value = 0;

                if (m_oAnnotation.m_nTime >= 0 && m_oAnnotation.m_nTime <= scbTime.Maximum - (long)scbTime.LargeChange + 1)
                {
                    scbTime.Value = m_oAnnotation.m_nTime;
                }

                if (CHaMapSrv.Instance.OutputOK())
                {
                    if (scbTime.Maximum - scbTime.LargeChange + 1 > 1)
                        lblTimeTag.Text = Marshal.PtrToStringAnsi(HxDll.Hx_GetPanelTimeDataTag(scbTime.Value));
                    else
                        lblTimeTag.Text = "Steady State";
                    scbTime.Enabled = (scbTime.Maximum - scbTime.LargeChange + 1 > 0);
                }
                else
                {
                    lblTimeTag.Text = "";
                }
                chkUnit.CheckState = (CheckState)(m_oAnnotation.m_bUnit ? 1 : 0);
                txtPrefix.Text = m_oAnnotation.m_sPrefix;
                txtSurfix.Text = m_oAnnotation.m_sSurfix;
                cmbDecimal.SelectedIndex = m_oAnnotation.m_nDecimal;

                chkApplyDomain.CheckState = (CheckState)(chkApplyDomain.Enabled ? (m_oAnnotation.m_bDomain ? 1 : 0) : 0);

                lstSrc_Type_SelectedIndexChanged(lstSrc_Type, new EventArgs());

                m_pTxtSym = m_oAnnotation.m_pTxtSym;
                if (m_pTxtSym != null)
                {
                    System.Drawing.Bitmap img = null;
                    await QueuedTask.Run(() =>
                    {
                        var si = new SymbolStyleItem
                        {
                            Symbol = m_pTxtSym,
                            PatchHeight = picPreview.Height,
                            PatchWidth = picPreview.Width,
                        };
                        img = CHaRenderer.BitmapSourceToBitmap(si.PreviewImage as System.Windows.Media.Imaging.BitmapSource);
                    });
                    picPreview.Image = img;
                }
                else
                {
                    System.Drawing.Bitmap img = null;
                    await QueuedTask.Run(() =>
                    {
                        m_pTxtSym = SymbolFactory.Instance.ConstructTextSymbol();
                        var si = new SymbolStyleItem
                        {
                            Symbol = m_pTxtSym,
                            PatchHeight = picPreview.Height,
                            PatchWidth = picPreview.Width,
                        };
                        img = CHaRenderer.BitmapSourceToBitmap(si.PreviewImage as System.Windows.Media.Imaging.BitmapSource);
                    });
                    picPreview.Image = img;
                }

                returnValue = true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
            return returnValue;
        }

        // Save from UI to internal structure and layer and feature
        private bool SaveData()
        {
            bool returnValue = false;

            System.Windows.Forms.ListBox oElmType;
            System.Windows.Forms.ListBox oFieldList;
            if (lstSrc_Type.SelectedIndex == 0)
            {
                oElmType = lstElmType0;
                oFieldList = lstField0;
            }
            else
            {
                oElmType = lstElmType1;
                oFieldList = lstField1;
            }

            try
            {
                returnValue = false;

                m_oAnnotation.m_nSrcType = lstSrc_Type.SelectedIndex;
                m_oAnnotation.m_nElmType = oElmType.SelectedIndex;
                m_oAnnotation.m_nField = oFieldList.SelectedIndex;
                m_oAnnotation.m_nTime = scbTime.Value;
                m_oAnnotation.m_bUnit = chkUnit.CheckState == CheckState.Checked;
                m_oAnnotation.m_sPrefix = txtPrefix.Text;
                m_oAnnotation.m_sSurfix = txtSurfix.Text;
                m_oAnnotation.m_nDecimal = cmbDecimal.SelectedIndex;
                if (oFieldList.SelectedItem != null)
                    m_oAnnotation.m_sFieldName = ((NameValue)(oFieldList.SelectedItem)).NamedValue.ToString();
                m_oAnnotation.m_bDomain = chkApplyDomain.CheckState == CheckState.Checked && chkApplyDomain.Enabled;
                m_oAnnotation.m_pTxtSym = m_pTxtSym;
                returnValue = true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
            return returnValue;
        }
        public void chkUnit_CheckStateChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
            txtSurfix.Enabled = (lstSrc_Type.SelectedIndex == 0);
            lblSuffix.Enabled = (lstSrc_Type.SelectedIndex == 0);
        }

        public async void cmdApply_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            cmdApply.Enabled = false;
            if (IsInputValid())
            {
                if (await UpdateData(true))
                {
                    if (await m_oAnnotation.CreateAnnotaion(true, true))
                    {
                        m_oAnnotation.SaveToDB();
                    }
                }
            }
            cmdApply.Enabled = true;
        }

        public void cmdCancel_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            m_bOk = false;
            Close();
        }

        public async void cmdOK_Click(System.Object eventSender, System.EventArgs eventArgs)
        {

            if (await UpdateData(true))
            {
                m_bOk = true;
                Close();
            }
            else
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_FAILED_IN_UPDATING_DATA, CHaMsgInfo.MsgType.MtScreenInfo, CHaMsgInfo.MsgPlace.MtForm, MsgBoxStyle.ApplicationModal, false, true, "");
            }
        }

        public async Task<bool> Init()
        {
            bool returnValue = InitData();

            if (returnValue)
            {
                returnValue = InitControl();
            }

            if (returnValue)
            {
                returnValue = await UpdateData(false);
            }
            return returnValue;
        }

        private bool ResetFields(short Index)
        {
            bool returnValue = false;
            int i;
            int lNumFields;
            HnTableInfo pTable;

            int lElmTable, lJuncTable;

            returnValue = false;

            System.Windows.Forms.ListBox oElmType;
            System.Windows.Forms.ListBox oFieldList;
            if (Index == 0)
            {
                oElmType = lstElmType0;
                oFieldList = lstField0;
            }
            else
            {
                oElmType = lstElmType1;
                oFieldList = lstField1;
            }

            if (oElmType.SelectedIndex < 0 || lstSrc_Type.SelectedIndex < 0)
                return returnValue;
            int lFieldIndexSave = oFieldList.SelectedIndex;
            if (lFieldIndexSave < 0)
                lFieldIndexSave = 0;

            if (lstSrc_Type.SelectedIndex >= 0)
            {
                if (lstSrc_Type.SelectedIndex == 0)
                {
                    oFieldList.Items.Clear();
                    int lElmIndex = oElmType.SelectedIndex;
                    lElmTable = CHaXDBSrv.Instance.GetJoinTableInfo(Obvebex.Common.GlobalEnum.Hx_EMTableType.TableNode, lElmIndex);
                    lJuncTable = CHaXDBSrv.Instance.GetJoinTableInfo(Obvebex.Common.GlobalEnum.Hx_EMTableType.TableJunc, lElmIndex);
                    pTable = CHaXDBSrv.Instance.TableInfo(lElmTable);
                    for (i = 1; i <= pTable.m_nTotalFields; i++)
                    {
                        NameValue tmpLoopVar2 = new NameValue(pTable.field(i).m_sTitle, pTable.field(i).m_strName);
                        oFieldList.Items.Add(tmpLoopVar2);
                    }
                    pTable = CHaXDBSrv.Instance.TableInfo(lJuncTable);
                    for (i = 2; i <= pTable.m_nTotalFields; i++)
                    {
                        NameValue tmpLoopVar3 = new NameValue(pTable.field(i).m_sTitle, pTable.field(i).m_strName);
                        oFieldList.Items.Add(tmpLoopVar3);
                    }
                }
                else
                {
                    oFieldList.Items.Clear();
                    int lElm = oElmType.SelectedIndex;
                    lNumFields = HxDll.Hx_GetPanelDataFieldCount(lElm);
                    for (i = 0; i <= lNumFields - 1; i++)
                    {
                        string sTag = Marshal.PtrToStringAnsi(HxDll.Hx_GetPanelDataFieldTag(lElm, i));
                        NameValue tmpLoopVar4 = new NameValue(sTag, sTag);
                        oFieldList.Items.Add(tmpLoopVar4);
                    }
                }
            }
            if (oFieldList.Items.Count > 0)
            {
                if (oFieldList.Items.Count > lFieldIndexSave)
                    oFieldList.SelectedIndex = lFieldIndexSave;
                else
                    oFieldList.SelectedIndex = 0;
            }
            returnValue = true;
            return returnValue;
        }
        public void cmdPlacement_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            System.Windows.Forms.ListBox oElmType;
            if (lstSrc_Type.SelectedIndex == 0)
            {
                oElmType = lstElmType0;
            }
            else
            {
                oElmType = lstElmType1;
            }
            if (oElmType.SelectedIndex == 5)
            {
                // Line
                frmLinePlacement frmLinePlacement = new frmLinePlacement();
                if (frmLinePlacement.Init((short)m_oAnnotation.m_nLinePlaceOption, m_oAnnotation.m_nYOffSet))
                {
                    frmLinePlacement.ShowDialog();
                    if (frmLinePlacement.m_bOk)
                    {
                        m_oAnnotation.m_nLinePlaceOption = frmLinePlacement.m_nLinePlaceOption;
                        m_oAnnotation.m_nYOffSet = frmLinePlacement.m_rYOffset;
                    }
                }
            }
            else
            {
                // Normal Pt
                frmPointPlacement frmPointPlacement = new frmPointPlacement();
                if (frmPointPlacement.Init((short)m_oAnnotation.m_nPointPlaceOption))
                {
                    frmPointPlacement.ShowDialog();
                    if (frmPointPlacement.m_bOk)
                    {
                        m_oAnnotation.m_nPointPlaceOption = frmPointPlacement.m_nPointPlaceOption;
                    }
                }
                else
                    return;
            }
        }

        public async void cmdReset_Click(System.Object eventSender, System.EventArgs eventArgs)
        {

            Bitmap img = null;
            await QueuedTask.Run(() =>
            {
                m_pTxtSym = SymbolFactory.Instance.ConstructTextSymbol();
                var si = new SymbolStyleItem
                {
                    Symbol = m_pTxtSym,
                    PatchHeight = picPreview.Height,
                    PatchWidth = picPreview.Width
                };
                img = CHaRenderer.BitmapSourceToBitmap(si.PreviewImage as System.Windows.Media.Imaging.BitmapSource);
            });
            picPreview.Image = img;
        }
        public async void cmdTextSymbol_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            CIMSymbol sym = null;

            await QueuedTask.Run(() =>
            {
                if (m_pTxtSym == null)
                {
                    m_pTxtSym = SymbolFactory.Instance.ConstructTextSymbol();
                }
                sym = CIMTextSymbol.FromJson(m_pTxtSym.ToJson(), null);
            });

            frmSymbolSelector frmSymSel = new frmSymbolSelector();
            var success = await frmSymSel.Init(sym);
            if (success && frmSymSel.ShowDialog(this) == DialogResult.OK)
            {

                CIMSymbol pDisplaySym = frmSymSel.Symbol;

                SymbolStyleItem si = null;
                System.Drawing.Bitmap img = null;
                await QueuedTask.Run(() =>
                {
                    si = new SymbolStyleItem
                    {
                        Symbol = pDisplaySym,
                        PatchHeight = picPreview.Height,
                        PatchWidth = picPreview.Width
                    };
                    img = CHaRenderer.BitmapSourceToBitmap(si.PreviewImage as System.Windows.Media.Imaging.BitmapSource);
                    m_pTxtSym = pDisplaySym;
                });
                picPreview.Image = img;
            }
        }

        public void lstElm_type_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
            var index = ((System.Windows.Forms.ListBox)eventSender);
            short Index = Convert.ToInt16(index.Tag);

            ResetFields(Index);
        }

        public void lstSrc_Type_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
            if (lstSrc_Type.SelectedIndex == 0)
            {
                if (lstElmType0.SelectedIndex < 0)
                {
                    if (lstElmType0.Items.Count > 0)
                        lstElmType0.SelectedIndex = 0;
                }
            }
            else
            {
                if (lstElmType1.SelectedIndex < 0)
                {
                    if (lstElmType1.Items.Count > 0)
                        lstElmType1.SelectedIndex = 0;
                }
            }


            ResetFields(lstSrc_Type.SelectedIndex == 1 ? (short)1 : (short)0);
            lblTimeTag.Enabled = (lstSrc_Type.SelectedIndex == 1);
            scbTime.Enabled = (lstSrc_Type.SelectedIndex == 1);
            chkUnit.Enabled = (lstSrc_Type.SelectedIndex == 1);
            lstElmType0.Visible = (lstSrc_Type.SelectedIndex == 0);
            lstElmType1.Visible = (lstSrc_Type.SelectedIndex == 1);
            lstField0.Visible = (lstSrc_Type.SelectedIndex == 0);
            lstField1.Visible = (lstSrc_Type.SelectedIndex == 1);

            chkUnit_CheckStateChanged(chkUnit, new System.EventArgs());
        }

        public void picPreview_Paint(System.Object eventSender, System.Windows.Forms.PaintEventArgs eventArgs)
        {
        }
        private void scbTime_Change(int newScrollValue)
        {
            lblTimeTag.Text = Marshal.PtrToStringAnsi(CHaBase.SysCallSrv.Hx_GetPanelTimeDataTag(newScrollValue));
        }
        private bool IsInputValid()
        {
            return true;
        }
        public void frmAnnotation_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
        {
            KeyEventArgs KeyCode = eventArgs;
            if (KeyCode.KeyCode == Keys.F1)
            {
                HxDll.Hx_RunHelp(Handle, 15, 607);
            }
        }
        public void scbTime_Scroll(System.Object eventSender, System.Windows.Forms.ScrollEventArgs eventArgs)
        {
            if (eventArgs.Type == ScrollEventType.EndScroll)
                scbTime_Change(eventArgs.NewValue);
        }
    }
}
