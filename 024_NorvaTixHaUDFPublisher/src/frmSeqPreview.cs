/*
 * Runs a modal dialog where the user previews one sequence map on a chosen paper and picks a range
 * of sequences to produce. Init must be called after SeqCount, FromSeq and ToSeq are set: it fills
 * the sequence and paper lists, restores the saved paper settings and only then sets _isInit,
 * which lets the change handlers act. Changing the sequence, orientation or page-count option asks
 * the OnChangeSequence subscriber for a map image and rebuilds the report in docSeqPreview;
 * changing the paper or a figure only reapplies page settings to the existing report. CurPaperInfo
 * is the shared state: it holds sizes and margins in hundredths of an inch, while the text boxes
 * show the same values in inches with a trailing " \"". OK validates all inputs, saves the page
 * settings and returns the range through FromSeq and ToSeq.
 */
namespace NorvaTix.HaUDFPublisher
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using DevExpress.Drawing.Printing;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Mask;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using Obvebex.Common;
    using Obvebex.Common.Core;
    using ZentaRio.Common;
    using NorvaTix.HaUDFPublisher.Reports;
    using DevExpress.XtraReports.Security;
    using Microsoft.VisualBasic;

    public partial class frmSeqPreview : XtraForm
    {
        // paper settings
        private float _defaultMargin = 40;
        /// <summary>
        /// Path of the last map image that OnChangeSequence returned and that existed on disk;
        /// GenerateTemplateData puts it into the report data.
        /// </summary>
        private string _seqMapPath = string.Empty;

        /// <summary>
        /// Stays false while Init fills the controls, so the handlers that check it ignore the
        /// change events raised by setting SelectedIndex or Checked in code; it is set to true even
        /// when Init fails.
        /// </summary>
        private bool _isInit;
        public frmSeqPreview()
        {
            // Leaves the lists empty; Init fills them.
            InitializeComponent();
        }

        /// <summary>
        /// One-based first sequence; read by InitSeq to preselect the lists and overwritten with
        /// the user's choice when OK succeeds.
        /// </summary>
        public int FromSeq { get; set; }
        /// <summary>
        /// One-based last sequence, used the same way as FromSeq.
        /// </summary>
        public int ToSeq { get; set; }
        /// <summary>
        /// Number of sequences; InitSeq offers 1 to SeqCount and btnOK_Click rejects a ToSeq above
        /// it.
        /// </summary>
        public int SeqCount { get; set; }
        /// <summary>
        /// Points at one of the UDFPaperInfo items in cbxPaperKind, which the handlers change in
        /// place, so edits stay with that list item when the user switches paper and back.
        /// </summary>
        public UDFPaperInfo CurPaperInfo { get; set; }

        /// <summary>
        /// Synchronous or Asynchronous method that returns the path of the sequence map image 
        /// according to the sequence number.
        /// </summary>
        public event ChangeSequenceHandler OnChangeSequence;
        /// <summary>
        /// The subscriber gets a one-based sequence number, the landscape flag and the template,
        /// and returns the path of the map image; a path that does not exist leaves the preview
        /// empty.
        /// </summary>
        public delegate Task<string> ChangeSequenceHandler(object sender, int seqIdx, bool isLandscape, UDFReportTemplate template);

        public double GetOneHydrantMapRatio()
        {
            // Returns 0 whenever the viewer holds no IUdfReport, for example while DocumentSource
            // is null during a map regeneration.
            if (docSeqPreview.DocumentSource is IUdfReport report)
            {
                return report.GetOneHydrantMapRatio();
            }
            return 0;
        }

        public double GetTwoHydrantMapRatio()
        {
            if (docSeqPreview.DocumentSource is IUdfReport report)
            {
                return report.GetTwoHydrantMapRatio();
            }
            return 0;
        }

        #region Events
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Each step below runs only while every earlier one succeeded, so the first bad input
            // stops the parsing and later fields keep their old values.
            bool isOk = false;

            // Margins and sizes are read back from the text boxes rather than trusted from
            // CurPaperInfo, since margins dragged in the viewer only update the text.
            CurPaperInfo = cbxPaperKind.SelectedItem as UDFPaperInfo;
            CurPaperInfo.Orientation = optPortrait.Checked ? UDFPaperOrientation.Portrait : UDFPaperOrientation.Landscape;
            // More than two characters means at least one digit before the two-character " \""
            // suffix that the next steps strip.
            isOk = txtPaperWidth.Text.Length > 2 && txtPaperHeight.Text.Length > 2 &&
                   txtMarginLeft.Text.Length > 2 && txtMarginRight.Text.Length > 2 &&
                   txtMarginTop.Text.Length > 2 && txtMarginBottom.Text.Length > 2;

            float figure = 0;
            if (isOk)
            {
                // "8.5 \"" is cut to "8.5", parsed and stored as 850 hundredths of an inch.
                isOk = float.TryParse(txtPaperWidth.Text.Substring(0, txtPaperWidth.Text.Length - 2), out figure);
                CurPaperInfo.Width = figure * 100f;
            }

            if (isOk)
            {
                isOk = float.TryParse(txtPaperHeight.Text.Substring(0, txtPaperHeight.Text.Length - 2), out figure);
                CurPaperInfo.Height = figure * 100f;
            }

            if (isOk)
            {
                isOk = float.TryParse(txtMarginLeft.Text.Substring(0, txtMarginLeft.Text.Length - 2), out figure);
                CurPaperInfo.MarginLeft = figure * 100f;
            }

            if (isOk)
            {
                isOk = float.TryParse(txtMarginRight.Text.Substring(0, txtMarginRight.Text.Length - 2), out figure);
                CurPaperInfo.MarginRight = figure * 100f;
            }

            if (isOk)
            {
                isOk = float.TryParse(txtMarginTop.Text.Substring(0, txtMarginTop.Text.Length - 2), out figure);
                CurPaperInfo.MarginTop = figure * 100f;
            }

            if (isOk)
            {
                isOk = float.TryParse(txtMarginBottom.Text.Substring(0, txtMarginBottom.Text.Length - 2), out figure);
                CurPaperInfo.MarginBottom = figure * 100f;
            }

            // If a TryParse below fails it writes 0 to its output, so the range check that follows
            // also rejects it.
            int fromSeq = 1;
            int toSeq = 1;
            if (isOk)
            {
                isOk = int.TryParse(cbxFromSeq.Text, out fromSeq);
            }

            if (isOk)
            {
                isOk = int.TryParse(cbxToSeq.Text, out toSeq);
            }

            // The range must satisfy 1 <= from <= to <= SeqCount; for example from 3 to 2, or to
            // 12 with SeqCount 10, is refused.
            if (fromSeq <= 0 || toSeq <= 0 || fromSeq > toSeq || toSeq > SeqCount)
            {
                isOk = false;
            }

            if (isOk)
            {
                // Persists orientation, paper kind and margins before closing, so the next Init
                // restores them through LoadPageSettings.
                SavePageSettings();
                FromSeq = int.Parse(cbxFromSeq.Text.Trim());
                ToSeq = int.Parse(cbxToSeq.Text.Trim());
                // Setting DialogResult closes the modal form; on failure the form stays open with
                // the warning below.
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                CMsgSrv.SysMsg("The inputs for the paper are invalid. Please correct them in the before proceeding.", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MsgBar, MsgBoxStyle.Information, false, true, "UDF Journal");
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void frmSeqPreview_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Escape takes the same path as the Cancel button.
                btnCancel_Click(null, null);
            }
        }

        private void cbxPaperKind_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null item happens while the list is being filled or cleared.
            if (cbxPaperKind.SelectedItem == null)
            {
                return;
            }

            // The form is disabled while the page settings are reapplied, so no other handler runs
            // against a half-updated CurPaperInfo.
            this.Enabled = false;
            UDFPaperInfo paperInfo = cbxPaperKind.SelectedItem as UDFPaperInfo;

            // The page width and page height only apply to the custom paper.
            if (paperInfo.PaperKind == UDFPaperKind.Custom)
            {
                // Only Custom lets the user type a size; predefined kinds show their fixed sizes
                // read-only.
                txtPaperWidth.Enabled = txtPaperHeight.Enabled = true;
            }
            else
            {
                txtPaperWidth.Enabled = txtPaperHeight.Enabled = false;
            }

            // Landscape orientation for commonly API predefined paper kind
            paperInfo.Orientation = optLandscape.Checked ? UDFPaperOrientation.Landscape : UDFPaperOrientation.Portrait;
            // The item may already have been turned by an earlier selection, so the sizes are
            // swapped only when they do not match the orientation. Letter becomes 1100 x 850.
            if ((paperInfo.Orientation == UDFPaperOrientation.Landscape) == (paperInfo.Width < paperInfo.Height))
            {
                float temp = paperInfo.Width;
                paperInfo.Width = paperInfo.Height;
                paperInfo.Height = temp;
            }

            // Sizes are shown in inches: 1100 hundredths becomes "11 \"".
            txtPaperHeight.Text = (paperInfo.Height / 100f).ToString() + " \"";
            txtPaperHeight.Tag = "PageHeight";
            txtPaperWidth.Text = (paperInfo.Width / 100f).ToString() + " \"";
            txtPaperWidth.Tag = "PageWidth";

            // Margins come from the text boxes, which carry the " \"" suffix here; 0.4 becomes 40.
            paperInfo.MarginLeft = float.Parse(txtMarginLeft.Text.Substring(0, txtMarginLeft.Text.IndexOf(" \""))) * 100f;
            paperInfo.MarginRight = float.Parse(txtMarginRight.Text.Substring(0, txtMarginRight.Text.IndexOf(" \""))) * 100f;
            paperInfo.MarginTop = float.Parse(txtMarginTop.Text.Substring(0, txtMarginTop.Text.IndexOf(" \""))) * 100f;
            paperInfo.MarginBottom = float.Parse(txtMarginBottom.Text.Substring(0, txtMarginBottom.Text.IndexOf(" \""))) * 100f;

            if (CurPaperInfo != null)
            {
                // Each list item keeps its own Template, so the template in use is carried over
                // from the previous paper.
                paperInfo.Template = CurPaperInfo.Template;
            }

            // The new item becomes the shared state before the preview is refreshed from it.
            CurPaperInfo = paperInfo;

            // Preview
            ChangePreviewSettings(false);

            this.Enabled = true;
        }

        /// <summary>
        /// Both radio buttons share this handler; Init sets Checked without effect because _isInit
        /// is still false then.
        /// </summary>
        private void optOrientation_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isInit)
            {
                return;
            }

            // A change of radio group fires twice, once for the button being unchecked; only the
            // newly checked one continues, so the size is swapped once.
            if (!((CheckEdit)sender).Checked)
            {
                return;
            }

            if (cbxPaperKind.SelectedItem == null || !(cbxPaperKind.SelectedItem is UDFPaperInfo))
            {
                return;
            }

            if (this.CurPaperInfo == null)
            {
                return;
            }

            this.Enabled = false;
            // Width and height trade places, so Letter at 850 x 1100 becomes 1100 x 850 and the
            // reverse.
            float tempWidth = CurPaperInfo.Width;
            CurPaperInfo.Width = CurPaperInfo.Height;
            CurPaperInfo.Height = tempWidth;

            txtPaperWidth.Text = (CurPaperInfo.Width / 100f).ToString() + " \"";
            txtPaperHeight.Text = (CurPaperInfo.Height / 100f).ToString() + " \"";
            // Orientation follows the radio button, which GetReport and ChangePreviewSettings
            // read.
            CurPaperInfo.Orientation = optLandscape.Checked ? UDFPaperOrientation.Landscape : UDFPaperOrientation.Portrait;

            // Refresh Sequence and Preview
            cbxCurrentSeq_SelectedIndexChanged(null, null);
            this.Enabled = true;
        }

        private void txtFigure_Enter(object sender, EventArgs e)
        {
            // Removes the unit suffix on focus so the user edits the bare number; txtFigure_Leave
            // adds it back.
            TextEdit txt = (TextEdit)sender;
            if (txt.Text.LastIndexOf(" \"") != -1)
            {
                txt.Text = txt.Text.Replace(" \"", "");
            }
        }

        /// <summary>
        /// Parses with the current culture and truncates to hundredths of an inch. For example,
        /// 0.456 becomes 45.
        /// </summary>
        private void txtFigure_Leave(object sender, EventArgs e)
        {
            // The Tag set in the designer and in cbxPaperKind_SelectedIndexChanged tells which
            // CurPaperInfo figure the box feeds.
            TextEdit txt = (TextEdit)sender;

            double figure = 0.0;
            if (!double.TryParse(txt.Text.Trim(), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture, out figure))
            {
                CMsgSrv.SysMsg("The inputs for the paper are invalid. Please correct them in the before proceeding.", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MsgBar, MsgBoxStyle.Information, false, true, "UDF Journal");
                // Focus goes back to the box and the form is not disabled, so the user can correct
                // the value; CurPaperInfo keeps its previous figure.
                txt.Focus();
                return;
            }

            this.Enabled = false;
            int resultFigure = (int)(figure * 100);
            switch (txt.Tag.ToString())
            {
                case "MarginLeft":
                    CurPaperInfo.MarginLeft = resultFigure;
                    break;
                case "MarginRight":
                    CurPaperInfo.MarginRight = resultFigure;
                    break;
                case "MarginTop":
                    CurPaperInfo.MarginTop = resultFigure;
                    break;
                case "MarginBottom":
                    CurPaperInfo.MarginBottom = resultFigure;
                    break;
                case "PageWidth":
                    CurPaperInfo.Width = resultFigure;
                    break;
                case "PageHeight":
                    CurPaperInfo.Height = resultFigure;
                    break;
            }

            // Reuses the current report and only reapplies paper and margins.
            ChangePreviewSettings(false);

            // The text shows the parsed number rather than the truncated one, so 0.456 stays
            // visible even though 45 is stored.
            txt.Text = figure + " \"";
            this.Enabled = true;
        }

        /// <summary>
        /// Regenerates the map for the selected sequence and rebuilds the report; other handlers
        /// call it directly with null arguments to refresh after orientation or template changes.
        /// </summary>
        private async void cbxCurrentSeq_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                this.Enabled = false;
                if (OnChangeSequence != null)
                {
                    // Clears the preview before awaiting so the old map is not shown while the new
                    // one is produced.
                    docSeqPreview.DocumentSource = null;
                    // SelectedIndex is zero-based while the subscriber expects a one-based
                    // sequence: index 0 asks for sequence 1.
                    string mapPath = await OnChangeSequence(this, cbxCurrentSeq.SelectedIndex + 1, optLandscape.Checked, GetTemplate());

                    // Change progress bars
                    CHaProgressBarSrv.Instance.InitProBar("Generate Sqeuence Image", 0, 100, 0, 0, 100);
                    // If the file is missing, nothing in the preview is rebuilt and only the form
                    // is enabled again.
                    if (File.Exists(mapPath))
                    {
                        _seqMapPath = mapPath;
                        CHaProgressBarSrv.Instance.StepProBar(50, false);

                        if (CurPaperInfo != null)
                        {
                            // Paper Setting
                            CurPaperInfo.MarginLeft = txtMarginLeft.Text.IndexOf(" \"") > 0 ? float.Parse(txtMarginLeft.Text.Substring(0, txtMarginLeft.Text.IndexOf(" \""))) * 100 : float.Parse(txtMarginLeft.Text) * 100;
                            CurPaperInfo.MarginRight = txtMarginRight.Text.IndexOf(" \"") > 0 ? float.Parse(txtMarginRight.Text.Substring(0, txtMarginRight.Text.IndexOf(" \""))) * 100 : float.Parse(txtMarginRight.Text) * 100;
                            CurPaperInfo.MarginTop = txtMarginTop.Text.IndexOf(" \"") > 0 ? float.Parse(txtMarginTop.Text.Substring(0, txtMarginTop.Text.IndexOf(" \""))) * 100 : float.Parse(txtMarginTop.Text) * 100;
                            CurPaperInfo.MarginBottom = txtMarginBottom.Text.IndexOf(" \"") > 0 ? float.Parse(txtMarginBottom.Text.Substring(0, txtMarginBottom.Text.IndexOf(" \""))) * 100 : float.Parse(txtMarginBottom.Text) * 100;
                        }

                        // Builds a new report instance, because orientation and template choose
                        // the report class.
                        ChangePreviewSettings(true);
                        CHaProgressBarSrv.Instance.StepProBar(90, false);
                        CHaProgressBarSrv.Instance.ResetProBar();
                    }
                }
                this.Enabled = true;
            }
            catch (Exception ex)
            {
                // The form is enabled before anything else here so an error never leaves the
                // dialog stuck disabled.
                this.Enabled = true;
                // After a failure, margins fall back to _defaultMargin (0.4 inch).
                if (CurPaperInfo != null)
                {
                    CurPaperInfo.MarginLeft = _defaultMargin;
                    CurPaperInfo.MarginRight = _defaultMargin;
                    CurPaperInfo.MarginTop = _defaultMargin;
                    CurPaperInfo.MarginBottom = _defaultMargin;
                }
                CMsgSrv.SysMsg("Generate Sequence Map Error: " + ex.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.MsgBar, MsgBoxStyle.Information, false, true, "");
            }
        }

        private void cbxFromSeq_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isInit)
            {
                return;
            }

            // Moving the previewed sequence to the new start raises
            // cbxCurrentSeq_SelectedIndexChanged, which regenerates the map.
            cbxCurrentSeq.SelectedIndex = cbxFromSeq.SelectedIndex;
        }

        private void frmSeqPreview_Load(object sender, EventArgs e)
        {
            // The form stays disabled until a handler that ends with this.Enabled = true, such as
            // cbxCurrentSeq_SelectedIndexChanged, runs.
            this.Enabled = false;
        }

        private void lstTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isInit)
            {
                return;
            }

            // GetTemplate reads only chk2Pages, so this refresh uses the checkbox state.
            CurPaperInfo.Template = GetTemplate();
            cbxCurrentSeq_SelectedIndexChanged(null, null);
        }

        private void chk2Pages_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isInit)
            {
                return;
            }

            CurPaperInfo.Template = GetTemplate();
            // The template changes the report class, so the map and the report are both rebuilt.
            cbxCurrentSeq_SelectedIndexChanged(null, null);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Returns TwoPages when chk2Pages is checked and Default otherwise; it returns no other
        /// template value.
        /// </summary>
        private UDFReportTemplate GetTemplate()
        {
            UDFReportTemplate reportTemplate = UDFReportTemplate.Default;

            if (chk2Pages.Checked)
            {
                reportTemplate = UDFReportTemplate.TwoPages;
            }
            else
            {
                reportTemplate = UDFReportTemplate.Default;
            }
            return reportTemplate;
        }

        #endregion

        #region Public methods
        public bool Init()
        {
            // The steps run in order and each depends on the previous: paper items must exist
            // before the saved paper name can be matched.
            bool isOk = false;

            // Init sequence settings.
            isOk = InitSeq();
            if (isOk)
            {
                isOk = InitPaperSetting();
                if (isOk)
                {
                    LoadPageSettings();
                }
            }

            // Set after all control values are in place, so the handlers that check it only react
            // to changes made after Init.
            _isInit = true;
            return isOk;
        }

        private bool InitSeq()
        {
            // The numeric "d" mask keeps the range boxes to whole numbers, which btnOK_Click
            // parses with int.TryParse.
            cbxFromSeq.Properties.Mask.MaskType = MaskType.Numeric;
            cbxFromSeq.Properties.Mask.EditMask = "d";
            cbxToSeq.Properties.Mask.MaskType = MaskType.Numeric;
            cbxToSeq.Properties.Mask.EditMask = "d";

            // With SeqCount 0 the lists stay empty and setting SelectedIndex below has nothing to
            // select.
            for (int i = 1; i <= this.SeqCount; i++)
            {
                cbxCurrentSeq.Properties.Items.Add(i.ToString());
                cbxFromSeq.Properties.Items.Add(i.ToString());
                cbxToSeq.Properties.Items.Add(i.ToString());
            }

            // FromSeq is one-based, so FromSeq 1 selects index 0; setting it raises
            // cbxCurrentSeq_SelectedIndexChanged.
            cbxCurrentSeq.SelectedIndex = FromSeq - 1;
            cbxFromSeq.SelectedIndex = FromSeq - 1;
            cbxToSeq.SelectedIndex = ToSeq - 1;
            lstTemplate.SelectedIndex = 0;

            return true;
        }

        /// <summary>
        /// Every paper starts in portrait with 0.4 inch margins and the Default template, sizes in
        /// hundredths of an inch; the order of the Add calls fixes the list indexes.
        /// </summary>
        private bool InitPaperSetting()
        {
            UDFPaperInfo a3 = new UDFPaperInfo(UDFPaperKind.A3);
            a3.MarginLeft = a3.MarginRight = a3.MarginTop = a3.MarginBottom = _defaultMargin;
            a3.Orientation = UDFPaperOrientation.Portrait;
            a3.Width = 1169;
            a3.Height = 1654;
            a3.Template = UDFReportTemplate.Default;
            cbxPaperKind.Properties.Items.Add(a3);

            UDFPaperInfo a4 = new UDFPaperInfo(UDFPaperKind.A4);
            a4.MarginLeft = a4.MarginRight = a4.MarginTop = a4.MarginBottom = _defaultMargin;
            a4.Orientation = UDFPaperOrientation.Portrait;
            a4.Width = 827;
            a4.Height = 1169;
            a4.Template = UDFReportTemplate.Default;
            cbxPaperKind.Properties.Items.Add(a4);

            UDFPaperInfo a5 = new UDFPaperInfo(UDFPaperKind.A5);
            a5.MarginLeft = a5.MarginRight = a5.MarginTop = a5.MarginBottom = _defaultMargin;
            a5.Orientation = UDFPaperOrientation.Portrait;
            a5.Width = 583;
            a5.Height = 827;
            a5.Template = UDFReportTemplate.Default;
            cbxPaperKind.Properties.Items.Add(a5);

            UDFPaperInfo b4 = new UDFPaperInfo(UDFPaperKind.B4);
            b4.MarginLeft = b4.MarginRight = b4.MarginTop = b4.MarginBottom = _defaultMargin;
            b4.Orientation = UDFPaperOrientation.Portrait;
            b4.Width = 1012;
            b4.Height = 1433;
            b4.Template = UDFReportTemplate.Default;
            cbxPaperKind.Properties.Items.Add(b4);

            UDFPaperInfo b5 = new UDFPaperInfo(UDFPaperKind.B5);
            b5.MarginLeft = b5.MarginRight = b5.MarginTop = b5.MarginBottom = _defaultMargin;
            b5.Orientation = UDFPaperOrientation.Portrait;
            b5.Width = 717;
            b5.Height = 1012;
            b5.Template = UDFReportTemplate.Default;
            cbxPaperKind.Properties.Items.Add(b5);

            UDFPaperInfo executive = new UDFPaperInfo(UDFPaperKind.Executive);
            executive.MarginLeft = executive.MarginRight = executive.MarginTop = executive.MarginBottom = _defaultMargin;
            executive.Orientation = UDFPaperOrientation.Portrait;
            executive.Width = 725;
            executive.Height = 1050;
            executive.Template = UDFReportTemplate.Default;
            cbxPaperKind.Properties.Items.Add(executive);

            UDFPaperInfo statement = new UDFPaperInfo(UDFPaperKind.Statement);
            statement.MarginLeft = statement.MarginRight = statement.MarginTop = statement.MarginBottom = _defaultMargin;
            statement.Orientation = UDFPaperOrientation.Portrait;
            statement.Width = 550;
            statement.Height = 850;
            statement.Template = UDFReportTemplate.Default;
            cbxPaperKind.Properties.Items.Add(statement);

            UDFPaperInfo tabloid = new UDFPaperInfo(UDFPaperKind.Tabloid);
            tabloid.MarginLeft = tabloid.MarginRight = tabloid.MarginTop = tabloid.MarginBottom = _defaultMargin;
            tabloid.Orientation = UDFPaperOrientation.Portrait;
            tabloid.Width = 1100;
            tabloid.Height = 1700;
            tabloid.Template = UDFReportTemplate.Default;
            cbxPaperKind.Properties.Items.Add(tabloid);

            UDFPaperInfo letter = new UDFPaperInfo(UDFPaperKind.Letter);
            letter.MarginLeft = letter.MarginRight = letter.MarginTop = letter.MarginBottom = _defaultMargin;
            letter.Orientation = UDFPaperOrientation.Portrait;
            letter.Width = 850;
            letter.Height = 1100;
            letter.Template = UDFReportTemplate.Default;
            cbxPaperKind.Properties.Items.Add(letter);

            UDFPaperInfo legal = new UDFPaperInfo(UDFPaperKind.Legal);
            legal.MarginLeft = legal.MarginRight = legal.MarginTop = legal.MarginBottom = _defaultMargin;
            legal.Orientation = UDFPaperOrientation.Portrait;
            legal.Width = 850;
            legal.Height = 1400;
            legal.Template = UDFReportTemplate.Default;
            cbxPaperKind.Properties.Items.Add(legal);

            UDFPaperInfo custom = new UDFPaperInfo(UDFPaperKind.Custom);
            custom.MarginLeft = custom.MarginRight = custom.MarginTop = custom.MarginBottom = _defaultMargin;
            custom.Orientation = UDFPaperOrientation.Portrait;
            custom.Width = 850;
            custom.Height = 1100;
            custom.Template = UDFReportTemplate.Default;
            cbxPaperKind.Properties.Items.Add(custom);

            // Index 8 is the ninth item added above, the letter entry; selecting it raises
            // cbxPaperKind_SelectedIndexChanged, which sets CurPaperInfo.
            cbxPaperKind.SelectedIndex = 8; //Letter
            txtPaperWidth.Text = letter.Width / 100f + " \"";
            txtPaperHeight.Text = letter.Height / 100f + " \"";

            return true;
        }

        private bool LoadPageSettings()
        {
            // Load settings of paper
            string paperSize = HxDll.DataBagGetString(1, "UDF Field Journal", "Paper Size", "Letter");

            // Matches the saved name against PaperKind.ToString(); when nothing matches, the
            // letter entry chosen by InitPaperSetting stays selected.
            for (int i = 0; i < cbxPaperKind.Properties.Items.Count; i++)
            {
                UDFPaperInfo tempPaperInfo = cbxPaperKind.Properties.Items[i] as UDFPaperInfo;
                if (tempPaperInfo != null)
                {
                    if (tempPaperInfo.PaperKind.ToString() == paperSize)
                    {
                        cbxPaperKind.SelectedIndex = i;
                        this.CurPaperInfo = tempPaperInfo;
                        break;
                    }
                }
            }

            // Any saved value other than "Portrait", including a missing one, selects landscape.
            if (HxDll.DataBagGetString(1, "UDF Field Journal", "Orientation", "Landscape") == "Portrait")
            {
                optPortrait.Checked = true;
                CurPaperInfo.Orientation = UDFPaperOrientation.Portrait;
            }
            else
            {
                optLandscape.Checked = true;
                CurPaperInfo.Orientation = UDFPaperOrientation.Landscape;
            }

            // Saved margins are in hundredths of an inch; the default 40 means 0.4 inch.
            CurPaperInfo.MarginLeft = HxDll.Hx_DataBagGetLong(1, "UDF Field Journal", "Margin Left", 40);
            CurPaperInfo.MarginRight = HxDll.Hx_DataBagGetLong(1, "UDF Field Journal", "Margin Right", 40);
            CurPaperInfo.MarginTop = HxDll.Hx_DataBagGetLong(1, "UDF Field Journal", "Margin Top", 40);
            CurPaperInfo.MarginBottom = HxDll.Hx_DataBagGetLong(1, "UDF Field Journal", "Margin Bottom", 40);

            // Converts back to inches rounded to two places: 40 becomes "0.4 \"".
            txtMarginLeft.Text = Math.Round(CurPaperInfo.MarginLeft / 100f, 2) + " \"";
            txtMarginRight.Text = Math.Round(CurPaperInfo.MarginRight / 100f, 2) + " \"";
            txtMarginTop.Text = Math.Round(CurPaperInfo.MarginTop / 100f, 2) + " \"";
            txtMarginBottom.Text = Math.Round(CurPaperInfo.MarginBottom / 100f, 2) + " \"";

            return true;
        }

        private bool SavePageSettings()
        {
            // Save settings of paper
            HxDll.Hx_DataBagSaveString(1, "UDF Field Journal", "Orientation", optLandscape.Checked ? "Landscape" : "Portrait");
            HxDll.Hx_DataBagSaveString(1, "UDF Field Journal", "Paper Size", CurPaperInfo.PaperKind.ToString());
            // The casts truncate, so a margin of 42.7 hundredths is saved as 42.
            HxDll.Hx_DataBagSaveLong(1, "UDF Field Journal", "Margin Left", (int)CurPaperInfo.MarginLeft);
            HxDll.Hx_DataBagSaveLong(1, "UDF Field Journal", "Margin Right", (int)CurPaperInfo.MarginRight);
            HxDll.Hx_DataBagSaveLong(1, "UDF Field Journal", "Margin Top", (int)CurPaperInfo.MarginTop);
            HxDll.Hx_DataBagSaveLong(1, "UDF Field Journal", "Margin Bottom", (int)CurPaperInfo.MarginBottom);

            return true;
        }

        private void ChangePreviewSettings(bool changeReport = true)
        {
            // Does nothing until Init finishes, so the change events raised while filling the
            // controls do not build reports.
            if (!_isInit)
            {
                return;
            }

            this.docSeqPreview.Enabled = false;
            this.docSeqPreview.SuspendLayout();

            if (this.docSeqPreview.PrintingSystem != null)
            {
                // The margin handler is removed before the report may be replaced and added back
                // after CreateDocument, so it stays attached exactly once to the current printing
                // system.
                this.docSeqPreview.PrintingSystem.AfterMarginsChange -= this.PrintingSystem_AfterMarginsChange;
            }

            bool landscape = CurPaperInfo.Orientation == UDFPaperOrientation.Landscape;

            XtraReport template = null;
            // With changeReport false the current report is kept and only its data and page
            // settings change; a fresh report is still built when the viewer has no printing
            // system yet.
            if (changeReport || this.docSeqPreview.PrintingSystem == null)
            {
                template = GetReport();
                this.docSeqPreview.DocumentSource = template;
            }
            else
            {
                template = this.docSeqPreview.DocumentSource as XtraReport;
            }

            template.DataSource = GenerateTemplateData();
            template.Landscape = landscape;
            // DXMargins takes left, right, top and bottom, matching the order of the CurPaperInfo
            // values.
            template.Margins = new DevExpress.Drawing.DXMargins((int)CurPaperInfo.MarginLeft, (int)CurPaperInfo.MarginRight, (int)CurPaperInfo.MarginTop, (int)CurPaperInfo.MarginBottom);
            template.PaperKind = ParsePaperKind();

            // Predefined kinds get their size from PaperKind; only Custom, including the kinds
            // ParsePaperKind leaves as Custom, uses the stored width and height.
            if (template.PaperKind == DXPaperKind.Custom)
            {
                template.PageWidth = (int)CurPaperInfo.Width;
                template.PageHeight = (int)CurPaperInfo.Height;
            }

            // The margin handler is subscribed only after the document exists, so building it does
            // not echo margins back into the text boxes.
            template.CreateDocument();
            template.PrintingSystem.Document.AutoFitToPagesWidth = 1;
            this.docSeqPreview.PrintingSystem.AfterMarginsChange += this.PrintingSystem_AfterMarginsChange;
            this.docSeqPreview.ResumeLayout();
            this.docSeqPreview.Enabled = true;

            // Zooms the viewer so one whole page is visible after each rebuild.
            this.docSeqPreview.PrintingSystem.ExecCommand(PrintingSystemCommand.FitPage);
        }

        /// <summary>
        /// Margins dragged in the viewer only update the text boxes; CurPaperInfo picks them up
        /// when cbxCurrentSeq_SelectedIndexChanged or btnOK_Click reads the boxes.
        /// </summary>
        private void PrintingSystem_AfterMarginsChange(object sender, MarginsChangeEventArgs e)
        {
            switch (e.Side)
            {
                case MarginSide.Left:
                    // e.Value is in hundredths of an inch: 52.3 is shown as "0.52 \"".
                    txtMarginLeft.Text = Math.Round(e.Value / 100f, 2) + " \"";
                    break;
                case MarginSide.Right:
                    txtMarginRight.Text = Math.Round(e.Value / 100f, 2) + " \"";
                    break;
                case MarginSide.Top:
                    txtMarginTop.Text = Math.Round(e.Value / 100f, 2) + " \"";
                    break;
                case MarginSide.Bottom:
                    txtMarginBottom.Text = Math.Round(e.Value / 100f, 2) + " \"";
                    break;
            }
        }

        /// <summary>
        /// The report is bound to one record holding the current one-based sequence number and the
        /// last map path.
        /// </summary>
        private UDFSequenceInfoList GenerateTemplateData()
        {
            UDFSequenceInfoList udfs = new UDFSequenceInfoList();
            UDFWrapper udf = new UDFWrapper();

            udf.OneHydrantInfo = new System.Collections.Generic.List<UDFSequenceInfo>();
            UDFSequenceInfo de = new UDFSequenceInfo();
            de.Sequence = (cbxCurrentSeq.SelectedIndex + 1).ToString();
            de.SequenceMapPath = _seqMapPath;
            udf.OneHydrantInfo.Add(de);
            udfs.Add(udf);

            return udfs;
        }

        /// <summary>
        /// Maps CurPaperInfo.PaperKind to the printing paper kind; B4, B5, Executive and Statement
        /// have no case and stay Custom, as does a null CurPaperInfo.
        /// </summary>
        private DevExpress.Drawing.Printing.DXPaperKind ParsePaperKind()
        {
            DXPaperKind psKind = DXPaperKind.Custom;
            if (CurPaperInfo == null)
            {
                return psKind;
            }

            switch (CurPaperInfo.PaperKind)
            {
                case UDFPaperKind.A3:
                    psKind = DXPaperKind.A3;
                    break;
                case UDFPaperKind.A4:
                    psKind = DXPaperKind.A4;
                    break;
                case UDFPaperKind.A5:
                    psKind = DXPaperKind.A5;
                    break;
                case UDFPaperKind.Letter:
                    psKind = DXPaperKind.Letter;
                    break;
                case UDFPaperKind.Legal:
                    psKind = DXPaperKind.Legal;
                    break;
                case UDFPaperKind.Tabloid:
                    psKind = DXPaperKind.Tabloid;
                    break;
                case UDFPaperKind.Custom:
                    psKind = DXPaperKind.Custom;
                    break;
            }

            return psKind;
        }

        private XtraReport GetReport()
        {
            XtraReport result = null;
            // The report class is chosen from the template and orientation pair; a template value
            // with no branch here returns null.
            if (CurPaperInfo.Template == UDFReportTemplate.Default)
            {
                if (CurPaperInfo.Orientation == UDFPaperOrientation.Portrait)
                {
                    result = new rptPortrait();
                }
                else
                {
                    result = new rptLandscape();
                }
            }
            else if (CurPaperInfo.Template == UDFReportTemplate.WithoutWQ)
            {
                if (CurPaperInfo.Orientation == UDFPaperOrientation.Landscape)
                {
                    result = new rptPortraitWithoutWQ();
                }
                else
                {
                    result = new rptLandscapeWithoutWQ();
                }
            }
            else if (CurPaperInfo.Template == UDFReportTemplate.WithoutLegend)
            {
                if (CurPaperInfo.Orientation == UDFPaperOrientation.Landscape)
                {
                    result = new rptLandscapeWithoutLegend();
                }
                else
                {
                    result = new rptPortraitWithoutLegend();
                }
            }
            else if (CurPaperInfo.Template == UDFReportTemplate.TwoPages)
            {
                if (CurPaperInfo.Orientation == UDFPaperOrientation.Landscape)
                {
                    result = new rptCustomLandscape();
                }
                else
                {
                    result = new rptCustomPortrait();
                }
            }
            return result;
        }

        private void docSeqPreview_Load(object sender, EventArgs e)
        {
            //Enable all scripts in reports without any additional permission
            ScriptPermissionManager.GlobalInstance = new ScriptPermissionManager(ExecutionMode.Unrestricted);
        }
        #endregion
    }
}
