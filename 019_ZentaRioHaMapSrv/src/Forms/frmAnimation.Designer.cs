namespace ZentaRio.HaMapSrv.Forms {
    using Microsoft.VisualBasic.CompilerServices;
    using System.Diagnostics;

    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmAnimation : System.Windows.Forms.Form {

        public bool m_bOk;

        public string m_sID;

        public string m_sDescription;

        public int m_nInterval;

        private bool m_bStop;

        public System.Windows.Forms.ToolTip ToolTip1;

        public System.Windows.Forms.TextBox txtInterval;

        public System.Windows.Forms.Button cmsStop;

        public System.Windows.Forms.TextBox txtDescription;

        public System.Windows.Forms.ComboBox cmbAnimation;

        public System.Windows.Forms.Button OKButton;

        public System.Windows.Forms.Button CancelButton_Renamed;

        public System.Windows.Forms.Label Label3;

        public System.Windows.Forms.Label Label2;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.RadioButton radioButton1;

        private System.Windows.Forms.RadioButton radioButton2;

        private System.Windows.Forms.TextBox txtAviPath;

        public System.Windows.Forms.Button cmdTextEditor;

        private bool InitData() {
            m_bOk = false;
            m_bStop = false;
            if ((this.m_nInterval < 1)) {
                this.m_nInterval = 1;
            }
            return true;
        }

        private bool InitControl() {
            this.Text = "Animation Editor";
            this.txtInterval.Text = System.Convert.ToString(this.m_nInterval);
            this.radioButton1.Checked = true;
            return true;
        }

        private bool UpdateData(bool bSaveValidate) {
            bool bResult;
            bResult = false;
            if (bSaveValidate) {
                bResult = SaveData();
            }
            else {
                bResult = ReadData();
            }
            return bResult;
        }

        private bool ReadData() {
            string sFolder;
            Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
            sFolder = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ZentaRio.Common.HxDll.Hx_UtilGetSubDirs(Obvebex.Common.Core.CHaPrjSrv.GetPrjOutputPath() + "\\Animation\\", ""));
            if ((sFolder.Length > 0)) {
                sFolder = (sFolder + "/");
            }
            while ((sFolder.Length > 0)) {
                this.cmbAnimation.Items.Add(oStr.GetFirstToken(sFolder, "/"));
                sFolder = oStr.AfterFirstToken(sFolder, "/");
            }
            return true;
        }

        private bool SaveData() {
            bool bResult;
            bResult = false;
            if (!Obvebex.Common.Core.CHaEditingSrv.IsTextInputValid(this.txtInterval.Text.Trim(), false, ZentaRio.HaMapSrv.Properties.Resources.STR_PLEASE_ENTER_POSITIVE_INTEGER, true, false, 1, null)) {
                return bResult;
            }
            Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
            this.m_nInterval = oStr.Str2Lng(this.txtInterval.Text);
            if (this.radioButton1.Checked) {
                if ((this.cmbAnimation.Text == "")) {
                    System.Windows.Forms.MessageBox.Show(ZentaRio.HaMapSrv.Properties.Resources.STR_Please_enter_a_valid_name_);
                    return bResult;
                }
                this.m_sID = this.cmbAnimation.Text;
            }
            else {
                if ((this.txtAviPath.Text == "")) {
                    System.Windows.Forms.MessageBox.Show(ZentaRio.HaMapSrv.Properties.Resources.STR_Please_enter_a_valid_path_);
                    return bResult;
                }
                this.m_sID = this.txtAviPath.Text;
            }
            this.m_sDescription = this.txtDescription.Text;
            bResult = true;
            return bResult;
        }

        private void cmdCancel_Click() {
            this.m_bOk = false;
            this.Close();
        }

        private void cmdOK_Click() {
            if (this.IsInputValid()) {
                if (this.UpdateData(true)) {
                    this.m_bOk = true;
                    this.Close();
                }
            }
        }

        public async System.Threading.Tasks.Task<bool> Init() {
            bool bResult = InitData();
            if (bResult) {
                bResult = InitControl();
            }
            if (bResult) {
                bResult = UpdateData(false);
            }
            return bResult;
        }

        private bool IsInputValid() {
            return true;
        }

        public void CancelButton_Renamed_Click(object eventSender, System.EventArgs eventArgs) {
            m_bOk = false;
            this.Close();
        }

        public void cmsStop_Click(object eventSender, System.EventArgs eventArgs) {
            this.m_bStop = true;
        }

        public async void OKButton_Click(object eventSender, System.EventArgs eventArgs) {
            if (this.UpdateData(true)) {
                this.cmsStop.Enabled = true;
                System.Windows.Forms.Application.DoEvents();
                await this.AutoAnimation(this.m_sID, true, this.m_nInterval);
                this.cmsStop.Enabled = false;
                if (this.m_bStop) {
                    m_bStop = false;
                }
                else {
                    this.m_bOk = true;
                    this.Close();
                }
            }
        }

        public void frmAnimation_KeyUp(object eventSender, System.Windows.Forms.KeyEventArgs eventArgs) {
            System.Windows.Forms.Keys KeyCode = eventArgs.KeyCode;
            if ((KeyCode == System.Windows.Forms.Keys.F1)) {
                ZentaRio.Common.HxDll.Hx_RunHelp(this.Handle, 15, 209);
            }
        }

        private async System.Threading.Tasks.Task<bool> AutoAnimation(string sFolder, bool bForward, int nInterval) {
            string filename;
            bool returnValue = false;
            string sIniFile = "";
            string sSection = "";
            Obvebex.HaTools.CHaWinAPI oApi = new Obvebex.HaTools.CHaWinAPI();
            AviFile.AviManager AviFileMgr = null;
            AviFile.VideoStream stream = null;
            string sTimeTag;
            string sEmfFile;
            try {
                returnValue = false;
                if (!ZentaRio.HaMapSrv.CHaMapSrv.Instance.OutputOK()) {
                    return returnValue;
                }
                if ((ArcGIS.Desktop.Mapping.MapView.Active == null) || (ArcGIS.Desktop.Mapping.MapView.Active.Map == null)) {
                    return returnValue;
                }
                bool bSaveToFile = false;
                if ((sFolder.Trim().Length > 0)) {
                    bSaveToFile = true;
                }
                int nTimeCount = ZentaRio.HaMapSrv.CHaOutputControl.Instance.GetTimeCount();
                int nIndex;
                int nTimeIndex = ZentaRio.HaMapSrv.CHaOutputControl.Instance.GetActiveTimeIndex();
                if ((nTimeCount < 1)) {
                    return returnValue;
                }
                if (((nTimeIndex < 0) 
                            || (nTimeIndex >= nTimeCount))) {
                    return returnValue;
                }
                if (bSaveToFile) {
                    if (this.radioButton1.Checked) {
                        sFolder = (Obvebex.Common.Core.CHaPrjSrv.GetPrjOutputPath() + ("\\Animation\\" + sFolder));
                        if ((oApi.FileExists(sFolder) == false)) {
                            if ((oApi.MakeDir((sFolder + "\\")) == false)) {
                                return returnValue;
                            }
                        }
                        else {
                            ZentaRio.Common.HxDll.Hx_UtilDeleteDir(sFolder, false, "", 1);
                            if ((oApi.MakeDir((sFolder + "\\")) == false)) {
                                return returnValue;
                            }
                        }
                        sIniFile = (sFolder + "\\HnAniSeq.ini");
                        sSection = "General";
                    }
                    else {
                        System.IO.FileInfo fi = new System.IO.FileInfo(this.txtAviPath.Text);
                        if ((fi.Directory.Exists == false)) {
                            System.Windows.Forms.MessageBox.Show(ZentaRio.HaMapSrv.Properties.Resources.STR_Invalid_file_directory_);
                            return false;
                        }
                        try {
                            fi.Delete();
                        }
                        catch (System.IO.IOException) {
                        }
                        if (fi.Exists) {
                            System.Windows.Forms.MessageBox.Show(ZentaRio.HaMapSrv.Properties.Resources.STR_Unable_to_overwrite_existing_file_);
                            return false;
                        }
                        sFolder = System.IO.Path.GetTempPath();
                        AviFileMgr = new AviFile.AviManager(this.txtAviPath.Text, false);
                    }
                }
                string ext = "";
                bool bEmfFormat = this.radioButton1.Checked;
                if (bSaveToFile) {
                    if (bEmfFormat) {
                        ext = ".emf";
                    }
                    else {
                        ext = ".bmp";
                    }
                }
                Obvebex.HaTools.CHaStrHandle oStr = new Obvebex.HaTools.CHaStrHandle();
                bool bOk = true;
                if (bOk) {
                    nIndex = 0;
                    int i;
                    if (bForward) {
                        Obvebex.Common.Core.CHaProgressBarSrv.Instance.InitProBar(ZentaRio.HaMapSrv.Properties.Resources.STR_UPDATING_MAP, 0, ((nTimeCount - 1 - nTimeIndex) 
                                        / nInterval), 0, 0, 100, null, 1);
                        for (i = nTimeIndex; (i <= (nTimeCount - 1)); i++) {
                            if (m_bStop) {
                                break;
                            }
                            if ((nIndex > 0)) {
                                if ((System.Convert.ToInt32((ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Value + nInterval)) > ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Maximum)) {
                                    if ((ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Value >= ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Maximum)) {
                                        break;
                                    }
                                    ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Value = ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Maximum;
                                }
                                else {
                                    ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Value = (ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Value + nInterval);
                                }
                            }
                            sTimeTag = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetPanelTimeDataTag(ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Value));
                            int nInd;
                            nInd = ZentaRio.HaMapSrv.CHaOutputControl.Instance.cmbTime.Items.IndexOf(sTimeTag);
                            if ((nInd >= 0)) {
                                ZentaRio.HaMapSrv.CHaOutputControl.Instance.cmbTime.SelectedIndex = nInd;
                            }
                            Obvebex.Common.Core.CMsgSrv.SysMsg((ZentaRio.HaMapSrv.Properties.Resources.STR_UPDATING_MAP_AT + (ZentaRio.HaMapSrv.CHaOutputControl.Instance.GetActiveTimeTag() + " ...")), Obvebex.Common.CHaMsgInfo.MsgType.MT_VIEW, Obvebex.Common.CHaMsgInfo.MsgPlace.MP_PANEL_AND_FILE, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
                            await ZentaRio.HaMapSrv.CHaOutputControl.Instance.ForceRefreshMapDisplay(false);
                            if (bSaveToFile) {
                                sTimeTag = ZentaRio.HaMapSrv.CHaOutputControl.Instance.GetActiveTimeTag();
                                sEmfFile = oStr.ReplaceCharactor(sTimeTag, ":", "-");
                                filename = (sFolder + ("\\" + (sEmfFile + ext)));
                                if (System.IO.File.Exists(filename)) {
                                    System.IO.File.Delete(filename);
                                }

                                if (bEmfFormat) {
                                    await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() => {
                                        ArcGIS.Desktop.Mapping.MapView activeView = ArcGIS.Desktop.Mapping.MapView.Active;

                                        if (bEmfFormat) {
                                            ArcGIS.Desktop.Mapping.EMFFormat emfFormat = new ArcGIS.Desktop.Mapping.EMFFormat();
                                            emfFormat.ImageQuality = ArcGIS.Desktop.Mapping.ImageQuality.Best;
                                            emfFormat.Resolution = 300;

                                            double width = ArcGIS.Desktop.Mapping.MapView.Active.GetViewSize().Width;
                                            double height = ArcGIS.Desktop.Mapping.MapView.Active.GetViewSize().Height;

                                            emfFormat.Width = (width * emfFormat.Resolution) / 96.0;
                                            emfFormat.Height = (height * emfFormat.Resolution) / 96.0;
                                            emfFormat.OutputFileName = filename;

                                            if (emfFormat.ValidateOutputFilePath()) {
                                                activeView.Export(emfFormat);
                                            }
                                        }
                                    });
                                }
                                else {
                                    await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() => {
                                        ArcGIS.Desktop.Mapping.MapView activeView = ArcGIS.Desktop.Mapping.MapView.Active;
                                        ArcGIS.Desktop.Mapping.BMPFormat bmpFormat = new ArcGIS.Desktop.Mapping.BMPFormat();
                                        bmpFormat.Resolution = 72;

                                        double width = ArcGIS.Desktop.Mapping.MapView.Active.GetViewSize().Width;
                                        double height = ArcGIS.Desktop.Mapping.MapView.Active.GetViewSize().Height;

                                        bmpFormat.Width = (width * bmpFormat.Resolution) / 96.0;
                                        bmpFormat.Height = (height * bmpFormat.Resolution) / 96.0;

                                        bmpFormat.HasWorldFile = true;
                                        bmpFormat.OutputFileName = filename;

                                        if (bmpFormat.ValidateOutputFilePath()) {
                                            activeView.Export(bmpFormat);
                                        }
                                    });
                                }

                                if (this.radioButton1.Checked) {
                                    oApi.WriteIniString(sIniFile, sTimeTag, "Metafile", sEmfFile);
                                }
                                else {
                                    using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(filename)) {
                                        System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(image.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                                        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp)) {
                                            g.DrawImage(image, new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height));
                                        }

                                        if ((stream == null)) {
                                            stream = AviFileMgr.AddVideoStream(false, 1, bmp);
                                            bmp.Dispose();
                                        }
                                        else {
                                            stream.AddFrame(bmp);
                                            bmp.Dispose();
                                        }
                                    }

                                    System.IO.File.Delete(filename);
                                }
                            }
                            nIndex = (nIndex + 1);
                            Obvebex.Common.Core.CHaProgressBarSrv.Instance.StepProBar(nIndex, false);
                            System.Windows.Forms.Application.DoEvents();
                        }
                        if (this.radioButton2.Checked) {
                            AviFileMgr.Close();
                            AviFileMgr = null;
                            System.Diagnostics.Process p = new System.Diagnostics.Process();
                            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(this.txtAviPath.Text);
                            psi.UseShellExecute = true;
                            p.StartInfo = psi;
                            p.Start();
                        }
                    }
                    else {
                        Obvebex.Common.Core.CHaProgressBarSrv.Instance.InitProBar(ZentaRio.HaMapSrv.Properties.Resources.STR_UPDATING_MAP, 0, ((nTimeCount - 1) 
                                        / nInterval), 0, 0, 100, null, 1);
                        for (i = nTimeIndex; (i >= 0); i--) {
                            if (m_bStop) {
                                break;
                            }
                            if ((nIndex > 0)) {
                                if ((System.Convert.ToInt32((ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Value 
                                                - nInterval)) < ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Minimum)) {
                                    if ((ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Value <= ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Minimum)) {
                                        break;
                                    }
                                    ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Value = ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Minimum;
                                }
                                else {
                                    ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Value = (ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Value 
                                                - nInterval);
                                }
                            }
                            sTimeTag = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Obvebex.HaSrvReg.CHaBase.SysCallSrv.Hx_GetPanelTimeDataTag(ZentaRio.HaMapSrv.CHaOutputControl.Instance.scbTime.Value));
                            int nInd;
                            nInd = ZentaRio.HaMapSrv.CHaOutputControl.Instance.cmbTime.Items.IndexOf(sTimeTag);
                            if ((nInd >= 0)) {
                                ZentaRio.HaMapSrv.CHaOutputControl.Instance.cmbTime.SelectedIndex = nInd;
                            }
                            Obvebex.Common.Core.CMsgSrv.SysMsg((ZentaRio.HaMapSrv.Properties.Resources.STR_UPDATING_MAP_AT + (ZentaRio.HaMapSrv.CHaOutputControl.Instance.GetActiveTimeTag() + " ...")), Obvebex.Common.CHaMsgInfo.MsgType.MT_VIEW, Obvebex.Common.CHaMsgInfo.MsgPlace.MP_PANEL_AND_FILE, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
                            await ZentaRio.HaMapSrv.CHaOutputControl.Instance.ForceRefreshMapDisplay(false);
                            if ((bOk && bSaveToFile)) {
                                sTimeTag = ZentaRio.HaMapSrv.CHaOutputControl.Instance.GetActiveTimeTag();
                                sEmfFile = oStr.ReplaceCharactor(sTimeTag, ":", "-");
                                filename = (sFolder + ("\\" + (sEmfFile + ext)));
                                if (System.IO.File.Exists(filename)) {
                                    System.IO.File.Delete(filename);
                                }

                                if (bEmfFormat) {
                                    await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() => {
                                        ArcGIS.Desktop.Mapping.MapView activeView = ArcGIS.Desktop.Mapping.MapView.Active;

                                        if (bEmfFormat) {
                                            ArcGIS.Desktop.Mapping.EMFFormat emfFormat = new ArcGIS.Desktop.Mapping.EMFFormat();
                                            emfFormat.Resolution = 300;
                                            emfFormat.Height = 500;
                                            emfFormat.Width = 800;
                                            emfFormat.OutputFileName = filename;

                                            if (emfFormat.ValidateOutputFilePath()) {
                                                activeView.Export(emfFormat);
                                            }
                                        }
                                    });
                                }
                                else {
                                    await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() => {
                                        ArcGIS.Desktop.Mapping.MapView activeView = ArcGIS.Desktop.Mapping.MapView.Active;
                                        ArcGIS.Desktop.Mapping.BMPFormat bmpFormat = new ArcGIS.Desktop.Mapping.BMPFormat();
                                        bmpFormat.Resolution = 300;
                                        bmpFormat.Height = 500;
                                        bmpFormat.Width = 800;

                                        bmpFormat.HasWorldFile = true;
                                        bmpFormat.OutputFileName = filename;

                                        if (bmpFormat.ValidateOutputFilePath()) {
                                            activeView.Export(bmpFormat);
                                        }
                                    });
                                }

                                if (this.radioButton1.Checked) {
                                    oApi.WriteIniString(sIniFile, sTimeTag, "Metafile", sEmfFile);
                                }
                                else {
                                    if ((stream == null)) {
                                        System.Drawing.Bitmap image = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(filename);
                                        stream = AviFileMgr.AddVideoStream(false, 1, image);
                                        image.Dispose();
                                    }
                                    else {
                                        System.Drawing.Bitmap image = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(filename);
                                        stream.AddFrame(image);
                                        image.Dispose();
                                    }

                                    System.IO.File.Delete(filename);
                                }
                            }

                            nIndex = (nIndex + 1);
                            Obvebex.Common.Core.CHaProgressBarSrv.Instance.StepProBar(nIndex, false);
                            System.Windows.Forms.Application.DoEvents();
                        }
                        if (this.radioButton2.Checked) {
                            AviFileMgr.Close();
                            AviFileMgr = null;
                            System.Diagnostics.Process p = new System.Diagnostics.Process();
                            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(this.txtAviPath.Text);
                            psi.UseShellExecute = true;
                            p.StartInfo = psi;
                            p.Start();
                        }
                    }
                    Obvebex.Common.Core.CHaProgressBarSrv.Instance.ResetProBar();
                }
                if (!m_bStop) {
                    if (bOk) {
                        if (this.radioButton1.Checked) {
                            Obvebex.Common.Core.CMsgSrv.SysMsg(("Animation \'" 
                                            + (sFolder + ZentaRio.HaMapSrv.Properties.Resources.STR_HAS_BEEN_CREATED)), Obvebex.Common.CHaMsgInfo.MsgType.MT_VIEW, Obvebex.Common.CHaMsgInfo.MsgPlace.MP_PANEL_AND_FILE, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
                        }
                        else {
                            Obvebex.Common.Core.CMsgSrv.SysMsg(("Avi file: \'" 
                                            + (this.txtAviPath.Text + ZentaRio.HaMapSrv.Properties.Resources.STR_HAS_BEEN_CREATED)), Obvebex.Common.CHaMsgInfo.MsgType.MT_VIEW, Obvebex.Common.CHaMsgInfo.MsgPlace.MP_PANEL_AND_FILE, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
                        }
                    }
                }
                if ((bOk 
                            && (bSaveToFile && this.radioButton1.Checked))) {
                    string sProgram = ZentaRio.Common.HxDll.GetSysStr((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAppName);
                    oApi.WriteIniString(sIniFile, sSection, "Program", sProgram);
                    int nVal = ZentaRio.Common.HxDll.Hx_GetSysLong((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAppVersionMajor);
                    sProgram = nVal.ToString();
                    oApi.WriteIniString(sIniFile, sSection, "Version", sProgram);
                }
                returnValue = bOk;
                return returnValue;
            }
            catch (System.Exception ex) {
                Obvebex.Common.Core.CMsgSrv.SysMsg(ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.MT_VIEW, Obvebex.Common.CHaMsgInfo.MsgPlace.MP_PANEL_AND_FILE, Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "");
            }
            finally {
                if ((AviFileMgr != null)) {
                    AviFileMgr.Close();
                }
            }
            return returnValue;
        }

        private void cmdTextEditor_Click(object sender, System.EventArgs e) {
            string fileName = "";
            if (Obvebex.Common.Core.CHaCommonMapUtl.GetFileName(ref fileName, Obvebex.HaTools.CHaWinAPI.DlgOpenType.OFN_FILEMUSTEXIST, "Avi", "Avi files", ZentaRio.HaMapSrv.Properties.Resources.STR_SELECT_DESIRED_AVI_FILE, System.IntPtr.Zero)) {
                this.txtAviPath.Text = fileName;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public frmAnimation() {
            InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool Disposing) {
            if (Disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(Disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAnimation));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.txtInterval = new System.Windows.Forms.TextBox();
            this.cmsStop = new System.Windows.Forms.Button();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.cmbAnimation = new System.Windows.Forms.ComboBox();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelButton_Renamed = new System.Windows.Forms.Button();
            this.Label3 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.txtAviPath = new System.Windows.Forms.TextBox();
            this.cmdTextEditor = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.txtInterval.AcceptsReturn = true;
            this.txtInterval.BackColor = System.Drawing.SystemColors.Window;
            this.txtInterval.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtInterval, "txtInterval");
            this.txtInterval.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtInterval.Name = "txtInterval";
            this.cmsStop.BackColor = System.Drawing.SystemColors.Control;
            this.cmsStop.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmsStop, "cmsStop");
            this.cmsStop.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmsStop.Name = "cmsStop";
            this.cmsStop.UseVisualStyleBackColor = false;
            this.cmsStop.Click += new System.EventHandler(this.cmsStop_Click);
            this.txtDescription.AcceptsReturn = true;
            this.txtDescription.BackColor = System.Drawing.SystemColors.Window;
            this.txtDescription.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtDescription.Name = "txtDescription";
            this.cmbAnimation.BackColor = System.Drawing.SystemColors.Window;
            this.cmbAnimation.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmbAnimation, "cmbAnimation");
            this.cmbAnimation.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbAnimation.Name = "cmbAnimation";
            this.OKButton.BackColor = System.Drawing.SystemColors.Control;
            this.OKButton.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.OKButton, "OKButton");
            this.OKButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.OKButton.Name = "OKButton";
            this.OKButton.UseVisualStyleBackColor = false;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            this.CancelButton_Renamed.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton_Renamed.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.CancelButton_Renamed, "CancelButton_Renamed");
            this.CancelButton_Renamed.ForeColor = System.Drawing.SystemColors.ControlText;
            this.CancelButton_Renamed.Name = "CancelButton_Renamed";
            this.CancelButton_Renamed.UseVisualStyleBackColor = false;
            this.CancelButton_Renamed.Click += new System.EventHandler(this.CancelButton_Renamed_Click);
            this.Label3.BackColor = System.Drawing.SystemColors.Control;
            this.Label3.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.Label3, "Label3");
            this.Label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label3.Name = "Label3";
            this.Label2.BackColor = System.Drawing.SystemColors.Control;
            this.Label2.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.Label2, "Label2");
            this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label2.Name = "Label2";
            resources.ApplyResources(this.radioButton1, "radioButton1");
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.TabStop = true;
            this.radioButton1.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.radioButton2, "radioButton2");
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.TabStop = true;
            this.radioButton2.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.txtAviPath, "txtAviPath");
            this.txtAviPath.Name = "txtAviPath";
            this.cmdTextEditor.BackColor = System.Drawing.SystemColors.Control;
            this.cmdTextEditor.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.cmdTextEditor, "cmdTextEditor");
            this.cmdTextEditor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdTextEditor.Name = "cmdTextEditor";
            this.cmdTextEditor.UseVisualStyleBackColor = false;
            this.cmdTextEditor.Click += new System.EventHandler(this.cmdTextEditor_Click);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.cmdTextEditor);
            this.Controls.Add(this.txtAviPath);
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.txtInterval);
            this.Controls.Add(this.cmsStop);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.cmbAnimation);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelButton_Renamed);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.Label2);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAnimation";
            this.ShowInTaskbar = false;
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmAnimation_KeyUp);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
