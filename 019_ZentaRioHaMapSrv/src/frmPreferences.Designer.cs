using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Hxd = ZentaRio.Common.HxDll;

namespace ZentaRio.HaMapSrv
{
    public partial class frmPreferences : System.Windows.Forms.Form
    {
        private ArcGIS.Core.CIM.CIMSymbol[] m_pDefaultSymbol = new ArcGIS.Core.CIM.CIMSymbol[6];

        private CHaArcGISOnline.ArcGISOnlineInfo m_pArcGISOnlineInfo = new CHaArcGISOnline.ArcGISOnlineInfo();

        [System.Diagnostics.DebuggerNonUserCode]
        public frmPreferences()
        {
            InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(Disposing);
        }

        public async void cmdPipeTextSymbol_Click(object eventSender, System.EventArgs eventArgs)
        {
            ArcGIS.Core.CIM.CIMSymbol pSym = null;
            await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
            {
                if (m_pPipeTxtSym == null)
                {
                    m_pPipeTxtSym = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructTextSymbol();
                }
                pSym = ArcGIS.Core.CIM.CIMTextSymbol.FromJson(m_pPipeTxtSym.ToJson());


            });
            var frmSymSel = new frmSymbolSelector(5);
            if (await frmSymSel.Init(pSym))
            {
                if (frmSymSel.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    ArcGIS.Core.CIM.CIMSymbol pDisplaySym = frmSymSel.Symbol;
                    System.Drawing.Bitmap bmp = null;
                    await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
                    {
                        ArcGIS.Desktop.Mapping.SymbolStyleItem si = new ArcGIS.Desktop.Mapping.SymbolStyleItem()
                        {
                            Symbol = pDisplaySym,
                            PatchHeight = picNodePreview.Height,
                            PatchWidth = picNodePreview.Width,
                        };
                        bmp = Obvebex.Common.Core.CHaRenderer.BitmapSourceToBitmap((System.Windows.Media.Imaging.BitmapSource)si.PreviewImage);
                        m_pPipeTxtSym = pDisplaySym;
                    });
                    picPipePreview.Image = bmp;
                }


            }
        }

        public async void cmdSymbol_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            var b = (System.Windows.Forms.Button)eventSender;
            short Index = System.Convert.ToInt16(b.Tag);
            ArcGIS.Core.CIM.CIMSymbol pSym = null;
            await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
            {
                if (m_pDefaultSymbol[Index] is ArcGIS.Core.CIM.CIMPointSymbol)
                {
                    pSym = ArcGIS.Core.CIM.CIMPointSymbol.FromJson(m_pDefaultSymbol[Index].ToJson());
                }
                else if (m_pDefaultSymbol[Index] is ArcGIS.Core.CIM.CIMLineSymbol)
                {
                    pSym = ArcGIS.Core.CIM.CIMLineSymbol.FromJson(m_pDefaultSymbol[Index].ToJson());
                }
            });
            var frmSymSel = new frmSymbolSelector((int)Index);
            if (await frmSymSel.Init(pSym))
            {
                if (frmSymSel.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    ArcGIS.Core.CIM.CIMSymbol pDisplaySym = frmSymSel.Symbol;
                    System.Windows.Forms.PictureBox pb = GetDefaultSymbolPictureBoxByIndex(Index);
                    int nPatchHeight = pb.Height;
                    int nPatchWidth = pb.Width;
                    System.Drawing.Image pPreview = null;
                    await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
                    {
                        ArcGIS.Desktop.Mapping.SymbolStyleItem si = new ArcGIS.Desktop.Mapping.SymbolStyleItem()
                        {
                            Symbol = pDisplaySym,
                            PatchHeight = nPatchHeight,
                            PatchWidth = nPatchWidth,
                        };
                        pPreview = Obvebex.Common.Core.CHaRenderer.BitmapSourceToBitmap((System.Windows.Media.Imaging.BitmapSource)si.PreviewImage);
                        m_pDefaultSymbol[Index] = pDisplaySym;
                    });
                    pb.Image = pPreview;
                    lstSymSize[Index].Text = Obvebex.HaTools.CHaStrHandle.Obj2Str(ArcGIS.Desktop.Mapping.SymbolExtensionMethods.GetSize(pDisplaySym));
                    m_bResetDisplay = true;
                }


            }
        }

        public void cmdTextEditor_Click(object eventSender, System.EventArgs eventArgs)
        {
            string pFileName = "";
            if (Obvebex.Common.Core.CHaCommonMapUtl.GetFileName(ref pFileName, Obvebex.HaTools.CHaWinAPI.DlgOpenType.OFN_OPEN, "exe", "Executable files", "", new System.IntPtr()))
            {
                txtTextEditor.Text = pFileName;
            }
        }


        private void frmPreferences_FormClosed(System.Object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
        {
            // called after the window is closed
            m_oRenderer = null;
            m_pNodeTxtSym = null;
            m_pPipeTxtSym = null;


        }

        public void picDefaultSym_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            var PictureBox = (System.Windows.Forms.PictureBox)eventSender;
            short Index = System.Convert.ToInt16(PictureBox.Tag);
            cmdSymbol_Click(GetSymbolButtonByIndex(Index), new System.EventArgs());
        }
        public void picDefaultSym_Paint(System.Object eventSender, System.Windows.Forms.PaintEventArgs eventArgs)
        {
        }

        public void picDomainColor_Click(object eventSender, System.EventArgs eventArgs)
        {
            var cdColor = new System.Windows.Forms.ColorDialog();
            picDomainColor.BackColor = System.Drawing.Color.FromArgb(Obvebex.HaTools.CHaColor.GetCommDlgColor(cdColor, picDomainColor.BackColor.ToArgb(), true));
        }

        public void picFacilityColor_Click(object eventSender, System.EventArgs eventArgs)
        {
            var cdColor = new System.Windows.Forms.ColorDialog();
            picFacilityColor.BackColor = System.Drawing.Color.FromArgb(Obvebex.HaTools.CHaColor.GetCommDlgColor(cdColor, picFacilityColor.BackColor.ToArgb(), true));
        }



        public void picNodePreview_Paint(System.Object eventSender, System.Windows.Forms.PaintEventArgs eventArgs)
        {
        }
        public void picPipePreview_Paint(System.Object eventSender, System.Windows.Forms.PaintEventArgs eventArgs)
        {

        }

        public void picSelectionColor_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            var cdColor = new System.Windows.Forms.ColorDialog();
            picSelectionColor.BackColor = System.Drawing.Color.FromArgb(Obvebex.HaTools.CHaColor.GetCommDlgColor(cdColor, picSelectionColor.BackColor.ToArgb(), true));
        }



        private void picSymbol_Click(object sender, System.EventArgs e)
        {
            short Index = System.Convert.ToInt16(((System.Windows.Forms.PictureBox)sender).Tag);
            cmdSymbol_Click(GetSymbolButtonByIndex(Index), e);
        }








        private void frmPreferences_Load(object sender, System.EventArgs e)
        {

        }
        private void vScrollLengthScale_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;
            bool bSmaller = (e.OldValue > e.NewValue);
            var sngValue = new Obvebex.HaTools.CHaStrHandle().Str2Dbl(txtLengthScale.Text);
            if (bSmaller)
                sngValue += 1;
            else
                sngValue -= 1;
            txtLengthScale.Text = sngValue.ToString();

        }
        private void vScrollMinSearchDist_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;
            bool bSmaller = (e.OldValue > e.NewValue);
            var sngValue = new Obvebex.HaTools.CHaStrHandle().Str2Dbl(txtMinSearchDist.Text);
            if (bSmaller)
                sngValue += 1;
            else
                sngValue -= 1;
            txtMinSearchDist.Text = sngValue.ToString();
        }
        private void vScrollNodeZoomFactor_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;
            bool bSmaller = (e.OldValue > e.NewValue);
            var sngValue = new Obvebex.HaTools.CHaStrHandle().Str2Dbl(txtNodeZoomFactor.Text);
            if (bSmaller)
                sngValue += 1;
            else
                sngValue -= 1;
            txtNodeZoomFactor.Text = sngValue.ToString();
        }
        private void vScrollLinkZoomFactor_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;
            bool bSmaller = (e.OldValue > e.NewValue);
            var sngValue = new Obvebex.HaTools.CHaStrHandle().Str2Dbl(txtLinkZoomFactor.Text);
            if (bSmaller)
                sngValue += 1;
            else
                sngValue -= 1;
            txtLinkZoomFactor.Text = sngValue.ToString();
        }


        private void vScrollDecimalPlace_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;
            bool bSmaller = (e.OldValue > e.NewValue);
            var sngValue = new Obvebex.HaTools.CHaStrHandle().Str2Dbl(txtDecimalPlace.Text);
            if (bSmaller)
                sngValue += 1;
            else
                sngValue -= 1;
            txtDecimalPlace.Text = sngValue.ToString();
        }

        private void vScrollSymSize_6_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;
            bool bSmaller = (e.OldValue > e.NewValue);
            var sngValue = new Obvebex.HaTools.CHaStrHandle().Str2Dbl(_txtSymSize_6.Text);
            if (bSmaller)
                sngValue += 1;
            else
                sngValue -= 1;
            _txtSymSize_6.Text = sngValue.ToString();
        }

        private void vScrollSymSize_0_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;
            bool bSmaller = (e.OldValue > e.NewValue);
            var sngValue = new Obvebex.HaTools.CHaStrHandle().Str2Dbl(_txtSymSize_0.Text);
            if (bSmaller)
                sngValue += 1;
            else
                sngValue -= 1;
            _txtSymSize_0.Text = sngValue.ToString();
        }

        private void vScrollSymSize_1_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;
            bool bSmaller = (e.OldValue > e.NewValue);
            var sngValue = new Obvebex.HaTools.CHaStrHandle().Str2Dbl(_txtSymSize_1.Text);
            if (bSmaller)
                sngValue += 1;
            else
                sngValue -= 1;
            _txtSymSize_1.Text = sngValue.ToString();
        }

        private void vScrollSymSize_2_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;
            bool bSmaller = (e.OldValue > e.NewValue);
            var sngValue = new Obvebex.HaTools.CHaStrHandle().Str2Dbl(_txtSymSize_2.Text);
            if (bSmaller)
                sngValue += 1;
            else
                sngValue -= 1;
            _txtSymSize_2.Text = sngValue.ToString();
        }

        private void vScrollSymSize_3_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;
            bool bSmaller = (e.OldValue > e.NewValue);
            var sngValue = new Obvebex.HaTools.CHaStrHandle().Str2Dbl(_txtSymSize_3.Text);
            if (bSmaller)
                sngValue += 1;
            else
                sngValue -= 1;
            _txtSymSize_3.Text = sngValue.ToString();
        }

        private void vScrollSymSize_4_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;
            bool bSmaller = (e.OldValue > e.NewValue);
            var sngValue = new Obvebex.HaTools.CHaStrHandle().Str2Dbl(_txtSymSize_4.Text);
            if (bSmaller)
                sngValue += 1;
            else
                sngValue -= 1;
            _txtSymSize_4.Text = sngValue.ToString();
        }

        private void vScrollSymSize_5_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;
            bool bSmaller = (e.OldValue > e.NewValue);
            var sngValue = new Obvebex.HaTools.CHaStrHandle().Str2Dbl(_txtSymSize_5.Text);
            if (bSmaller)
                sngValue += 1;
            else
                sngValue -= 1;
            _txtSymSize_5.Text = sngValue.ToString();
        }
        private void btnSelectionSet_Click(object sender, System.EventArgs e)
        {
            var pBuffer = new System.Text.StringBuilder(100);
            string pString = "";
            System.Windows.Forms.ComboBox cbo = (System.Windows.Forms.ComboBox)((System.Windows.Forms.Button)sender).Tag;
            pString = new Obvebex.HaTools.CHaStrHandle().GetFirstToken(Obvebex.HaTools.CHaStrHandle.StrTrim(cbo.Text), ",");
            pBuffer.Append(pString);
            if (Hxd.Hx_RunSelectID(this.Handle, 106, false, pBuffer))
                pString = pBuffer.ToString();
            Obvebex.Common.Core.Classes.CHaDataCombo pHaDataCombo;
            pHaDataCombo = cboTraceCloseable.Tag as Obvebex.Common.Core.Classes.CHaDataCombo;
            if (pHaDataCombo != null)
                pHaDataCombo.Refresh(true, cboTraceCloseable == cbo ? pString : "", true, true);
            pHaDataCombo = cboTraceClosed.Tag as Obvebex.Common.Core.Classes.CHaDataCombo;
            if (pHaDataCombo != null)
                pHaDataCombo.Refresh(true, cboTraceClosed == cbo ? pString : "", true, true);
            pHaDataCombo = cboTraceTargetSS.Tag as Obvebex.Common.Core.Classes.CHaDataCombo;
            if (pHaDataCombo != null)
                pHaDataCombo.Refresh(true, cboTraceTargetSS == cbo ? pString : "", true, true);
            pHaDataCombo = cboTraceVisited.Tag as Obvebex.Common.Core.Classes.CHaDataCombo;
            if (pHaDataCombo != null)
                pHaDataCombo.Refresh(true, cboTraceVisited == cbo ? pString : "", true, true);
        }

        private void chkTraceOption_CheckedChanged(object sender, System.EventArgs e)
        {
            gbTraceInput.Enabled = chkTraceOption.Checked;
            gbTraceOutput.Enabled = chkTraceOption.Checked;
        }

        private void radTraceVisitedSS_CheckedChanged(object sender, System.EventArgs e)
        {
            cboTraceVisited.Enabled = radTraceVisitedSS.Checked;
            btnSelectionSet4.Enabled = radTraceVisitedSS.Checked;
        }
        private void radTraceVisitedDomain_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        private void frmPreferences_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.F1)
            {
                switch (sstab.SelectedIndex)
                {
                    case 0:
                        Hxd.Hx_RunHelp(this.Handle, 15, 415);
                        break;
                    case 1:
                        Hxd.Hx_RunHelp(this.Handle, 15, 416);
                        break;
                    case 2:
                        Hxd.Hx_RunHelp(this.Handle, 15, 419);
                        break;
                    case 3:
                        Hxd.Hx_RunHelp(this.Handle, 15, 417);
                        break;
                    case 4:
                        Hxd.Hx_RunHelp(this.Handle, 15, 418);
                        break;
                    case 5:
                        Hxd.Hx_RunHelp(this.Handle, 15, 420);
                        break;
                    case 6:
                        Hxd.Hx_RunHelp(this.Handle, 15, 421);
                        break;
                }
            }
        }

        private void sstab_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

        private bool ClassifyFlow(short nMethod, int nClasses)
        {
            return true;
        }


        private void SetSymSize(bool bReset)
        {
        }

        private bool GetBreakArray(short nClassifyType, int nClaases, ref double[] vaBreaks, out object vaValues, out object vaFrenquencies)
        {
            bool functionReturnValue = false;
            vaValues = null;
            vaFrenquencies = null;
            return functionReturnValue;
        }
        private void _cmdClassify_0_Click(object sender, System.EventArgs e)
        {
        }

        private void _cmdClassify_1_Click(object sender, System.EventArgs e)
        {
        }

        private void _cmdClassify_2_Click(object sender, System.EventArgs e)
        {
        }

        private void spdFlowAni_CellClick(System.Object eventSender, FarPoint.Win.Spread.CellClickEventArgs eventArgs)
        {
        }

        private void spdFlowAni_Change(System.Object eventSender, FarPoint.Win.Spread.ChangeEventArgs eventArgs)
        {
        }


        private void AddSpdValidation()
        {
        }

        private void chkShowUnactive_CheckedChanged(object sender, System.EventArgs e)
        {
            chkColorInactive.Enabled = chkShowUnactive.Checked;
        }

        private void bt_signIn_Click(object sender, System.EventArgs e)
        {
            CHaMapSrv.Instance.AoApp.SetMouseCursor(2);

            string userName = tb_userName.Text;
            string password = tb_password.Text;
            CHaArcGISOnline.PopulateSCADAServices(userName, password, m_pArcGISOnlineInfo, lv_services);
        }

        private void btnUpdateArcGISOnline_Click(object sender, System.EventArgs e)
        {
            if (lv_services.Items.Count < 1 || lv_services.SelectedItems.Count < 1)
            {
                return;
            }
            CHaMapSrv.Instance.AoApp.SetMouseCursor(2);
            m_pArcGISOnlineInfo.m_sArcGISOnlineURL = lv_services.SelectedItems[0].SubItems[1].Text;
            CHaArcGISOnline.UpdateArcGISOnlineInSeperateThread(m_pArcGISOnlineInfo.m_sArcGISOnlineToken, m_pArcGISOnlineInfo.m_sArcGISOnlineURL);
        }

        private void picStatusColor_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.ColorDialog cdColor = new System.Windows.Forms.ColorDialog();
            picStatusColor.BackColor = System.Drawing.Color.FromArgb(Obvebex.HaTools.CHaColor.GetCommDlgColor(cdColor, picStatusColor.BackColor.ToArgb(), true));
        }

        private void chkShowStatus_CheckedChanged(object sender, System.EventArgs e)
        {
            picStatusColor.Enabled = chkShowStatus.CheckState == System.Windows.Forms.CheckState.Checked;
        }

        private void gbTraceOutput_Enter(object sender, System.EventArgs e)
        {

        }

        private void btnBoundaryElement_Click(object sender, System.EventArgs e)
        {
            ZentaRio.HaMapSrv.Forms.frmTraceOptions dlg = new Forms.frmTraceOptions();
            dlg.ShowDialog();
        }

        private async void cmdReset_Click(object sender, System.EventArgs e)
        {
            var elementTypesToReset = new System.Collections.Generic.List<int>();
            // 0 JUNCTION
            if (chkShowJunction.Checked) elementTypesToReset.Add(0);
            // 1 TANK
            if (chkShowTank.Checked) elementTypesToReset.Add(1);
            // 2 RESERVOIR
            if (chkShowReservoir.Checked) elementTypesToReset.Add(2);
            // 3 PUMP
            if (chkShowPump.Checked) elementTypesToReset.Add(3);
            // 4 VALVE
            if (chkShowValve.Checked) elementTypesToReset.Add(4);
            // 5 PIPE
            if (chkShowPipe.Checked) elementTypesToReset.Add(5);

            if (elementTypesToReset.Count == 0) return;

            await m_oRenderer.ResetDefaultSymbolToSystemDefined(elementTypesToReset);

            await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
            {
                foreach (var index in elementTypesToReset)
                {
                    try
                    {
                        m_pDefaultSymbol[index] = m_oRenderer.DefaultSymbol(index);
                        ArcGIS.Core.CIM.CIMSymbol pSym = m_oRenderer.DefaultSymbol(index);
                        System.Windows.Forms.PictureBox pb = GetDefaultSymbolPictureBoxByIndex(index);
                        short Index = System.Convert.ToInt16(pb.Tag);

                        ArcGIS.Desktop.Mapping.SymbolStyleItem si = new ArcGIS.Desktop.Mapping.SymbolStyleItem()
                        {
                            Symbol = pSym,
                            PatchHeight = pb.Height,
                            PatchWidth = pb.Width,
                        };
                        pb.Image = Obvebex.Common.Core.CHaRenderer.BitmapSourceToBitmap(si.PreviewImage as System.Windows.Media.Imaging.BitmapSource);
                    }
                    catch (System.Exception ex)
                    {
                        Obvebex.Common.Core.CMsgSrv.SysMsg(ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.MsgSysErr, Obvebex.Common.CHaMsgInfo.MsgPlace.MsgFormCatch, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
                    }
                }
                m_bResetDisplay = true;
            });
        }

        private void cmdSelectAll_Click(object sender, System.EventArgs e)
        {
            bool allChecked = chkShowJunction.Checked && chkShowTank.Checked && chkShowReservoir.Checked && chkShowPump.Checked && chkShowValve.Checked && chkShowPipe.Checked;
            bool newState = !allChecked;

            chkShowJunction.Checked = newState;
            chkShowTank.Checked = newState;
            chkShowReservoir.Checked = newState;
            chkShowPump.Checked = newState;
            chkShowValve.Checked = newState;
            chkShowPipe.Checked = newState;

            UpdateSelectAllButtonText();
        }

        private void btnHighlightDomain_Click(object sender, System.EventArgs e)
        {
            CHaMapSrv.Instance.DomanDrawDomain(System.Drawing.ColorTranslator.ToOle(picDomainColor.BackColor));
        }

        private System.Windows.Forms.PictureBox GetDefaultSymbolPictureBoxByIndex(int index)
        {
            switch (index)
            {
                case 0: return picDefaultSymJunction;
                case 1: return picDefaultSymTank;
                case 2: return picDefaultSymReservoir;
                case 3: return picDefaultSymPump;
                case 4: return picDefaultSymValve;
                case 5: return picDefaultSymPipe;
                default: return picDefaultSymJunction;
            }
        }

        private System.Windows.Forms.Button GetSymbolButtonByIndex(int index)
        {
            switch (index)
            {
                case 0: return cmdSymbolJunction;
                case 1: return cmdSymbolTank;
                case 2: return cmdSymbolReservoir;
                case 3: return cmdSymbolPump;
                case 4: return cmdSymbolValve;
                case 5: return cmdSymbolPipe;
                default: return cmdSymbolJunction;
            }
        }

        private void chkAlterTableIndex_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!_isInit) return;

            if (!chkInMemoryData.Checked) return; // only show a message if turning on the feature

            DevExpress.XtraEditors.XtraMessageBoxArgs popupArgs = new DevExpress.XtraEditors.XtraMessageBoxArgs();
            popupArgs.Caption = "GarsaLor Pro";
            popupArgs.Text = "Notice: This is a Technical Preview feature and is undergoing ongoing development. You can learn more about Technical Previews from our help file <b><u><a href=\"https://help.example/technical-preview\">here</a></u></b>. <br>Please share any feedback you have as you test this new capability.";
            popupArgs.Buttons = new System.Windows.Forms.DialogResult[] { System.Windows.Forms.DialogResult.OK };
            popupArgs.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;
            DevExpress.XtraEditors.XtraMessageBoxArgs settings = popupArgs;
            popupArgs.HyperlinkClick += (sendingObj, ev) => { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ev.Link) { UseShellExecute = true }); };
            DevExpress.XtraEditors.XtraMessageBox.Show(settings);
        }
    }
}
