/*
 * Shows a three-page DevExpress wizard where the user chooses a report template, either one of
 * four built-in entries or a custom .repx file, and exposes the resulting path through
 * TemplatePath. Entering the selection page with nothing chosen disables Next. A list selection
 * enables Next and switches the custom path controls on or off. Browse fills the path box. Finish
 * builds the final path and sets DialogResult to OK, so callers should read TemplatePath after the
 * dialog returns OK.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Obvebex.Common.Core;

namespace NorvaTix.HaUDFPublisher.Designer
{
    public class frmWizard : XtraForm
    {
        private IContainer components = null;

        private WizardControl wzrdReport;
        private WelcomeWizardPage pageWelcome;
        private WizardPage pageReportSelection;
        private CompletionWizardPage pageCompletion;
        private LabelControl labelControl1;
        private ListBoxControl lstTemplate;
        private PictureEdit pictureEdit1;
        private ButtonEdit btnBrowse;
        private TextEdit txtCustomTemplate;
        /// <summary>
        /// Written by Browse and overwritten at Finish. On the custom branch the text box wins, so
        /// a path typed by hand replaces the browsed one.
        /// </summary>
        private string _templatePath;

        public frmWizard()
        {
            InitializeComponent();
        }

        public string TemplatePath
        {
            get { return _templatePath; }
            set { _templatePath = value; }
        }

        /// <summary>
        /// Enables Next for any real selection, even Custom... with no path yet. The custom
        /// controls are enabled only for the last item.
        /// </summary>
        private void lstTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // If a blank entry is selected then return.
            if (lstTemplate.SelectedIndex == -1)
                return;

            // No items, user selected a category.  return.
            if (lstTemplate.ItemCount == 0)
                return;

            // if "Custom..." is selected, then activate the browse.
            if (lstTemplate.SelectedIndex == (lstTemplate.ItemCount - 1))
            {
                txtCustomTemplate.Enabled = true;
                btnBrowse.Enabled = true;
            }
            else
            {
                txtCustomTemplate.Enabled = false;
                btnBrowse.Enabled = false;
            }

            // Valid template selection, enable the next button.
            pageReportSelection.AllowNext = true;
        }

        /// <summary>
        /// Cancelling the dialog leaves both the text box and the stored path unchanged.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlgOpen = new OpenFileDialog();
            dlgOpen.Filter = "Report Files (*.repx)|*.repx";

            if (dlgOpen.ShowDialog() == DialogResult.OK)
            {
                txtCustomTemplate.Text = dlgOpen.FileName;
                _templatePath = dlgOpen.FileName;
            }
        }

        private void wzrdReport_FinishClick(object sender, CancelEventArgs e)
        {
            // The last list item is always "Custom...", so this index test depends on it staying
            // last; on that branch TemplatePath is taken from the path box.
            if (lstTemplate.SelectedIndex == (lstTemplate.ItemCount - 1))
            {
                // User selected a custom report.
                // Set the TemplatePath value to
                // the selected item.
                // No additional manipulation is required.
                _templatePath = txtCustomTemplate.Text;
            }
            else
            {
                // User selected default report.
                // Modify the TemplatePath and replace the filename
                // with the appropriate selection.
                string prjKey = CHaPrjSrv.GetPrjKey();

                // Spaces are stripped from the selected value: if the value is the item text
                // "Default Landscape", the path ends in "\UDF\Template\DefaultLandscape.repx"
                // after the project key plus ".IWDB".
                _templatePath = prjKey + ".IWDB\\UDF\\Template\\" + lstTemplate.SelectedValue.ToString().Replace(" ", "") + ".repx";
            }

            // Setting DialogResult closes a form shown modally and reports OK to the caller.
            DialogResult = DialogResult.OK;
        }

        private void wzrdReport_SelectedPageChanged(object sender, WizardPageChangedEventArgs e)
        {
            // Once Next is enabled by a selection it stays enabled. This check only blocks
            // entering the page with no item chosen.
            if (wzrdReport.SelectedPage == pageReportSelection)
                if (lstTemplate.SelectedIndex == -1)
                    pageReportSelection.AllowNext = false;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            this.wzrdReport = new DevExpress.XtraWizard.WizardControl();
            this.pageWelcome = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.pageReportSelection = new DevExpress.XtraWizard.WizardPage();
            this.txtCustomTemplate = new DevExpress.XtraEditors.TextEdit();
            this.btnBrowse = new DevExpress.XtraEditors.ButtonEdit();
            this.pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
            this.lstTemplate = new DevExpress.XtraEditors.ListBoxControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.pageCompletion = new DevExpress.XtraWizard.CompletionWizardPage();
            ((System.ComponentModel.ISupportInitialize)(this.wzrdReport)).BeginInit();
            this.wzrdReport.SuspendLayout();
            this.pageReportSelection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCustomTemplate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnBrowse.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstTemplate)).BeginInit();
            this.SuspendLayout();
            // 
            // wzrdReport
            // 
            this.wzrdReport.Controls.Add(this.pageWelcome);
            this.wzrdReport.Controls.Add(this.pageReportSelection);
            this.wzrdReport.Controls.Add(this.pageCompletion);
            this.wzrdReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wzrdReport.Location = new System.Drawing.Point(0, 0);
            this.wzrdReport.Name = "wzrdReport";
            this.wzrdReport.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.pageWelcome,
            this.pageReportSelection,
            this.pageCompletion});
            this.wzrdReport.Size = new System.Drawing.Size(622, 432);
            this.wzrdReport.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(this.wzrdReport_SelectedPageChanged);
            this.wzrdReport.FinishClick += new System.ComponentModel.CancelEventHandler(this.wzrdReport_FinishClick);
            // 
            // pageWelcome
            // 
            this.pageWelcome.Name = "pageWelcome";
            this.pageWelcome.Size = new System.Drawing.Size(405, 299);
            // 
            // pageReportSelection
            // 
            this.pageReportSelection.Controls.Add(this.txtCustomTemplate);
            this.pageReportSelection.Controls.Add(this.btnBrowse);
            this.pageReportSelection.Controls.Add(this.pictureEdit1);
            this.pageReportSelection.Controls.Add(this.lstTemplate);
            this.pageReportSelection.Controls.Add(this.labelControl1);
            this.pageReportSelection.DescriptionText = "Select a custom report template";
            this.pageReportSelection.Name = "pageReportSelection";
            this.pageReportSelection.Size = new System.Drawing.Size(590, 287);
            this.pageReportSelection.Text = "Report Template Selection";
            // 
            // txtCustomTemplate
            // 
            this.txtCustomTemplate.Enabled = false;
            this.txtCustomTemplate.Location = new System.Drawing.Point(18, 250);
            this.txtCustomTemplate.Name = "txtCustomTemplate";
            this.txtCustomTemplate.Size = new System.Drawing.Size(247, 20);
            this.txtCustomTemplate.TabIndex = 4;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Enabled = false;
            this.btnBrowse.Location = new System.Drawing.Point(271, 250);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Browse...", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.btnBrowse.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnBrowse.Size = new System.Drawing.Size(69, 20);
            this.btnBrowse.TabIndex = 3;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // pictureEdit1
            // 
            this.pictureEdit1.Location = new System.Drawing.Point(357, 37);
            this.pictureEdit1.Name = "pictureEdit1";
            this.pictureEdit1.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            this.pictureEdit1.Size = new System.Drawing.Size(215, 233);
            this.pictureEdit1.TabIndex = 2;
            // 
            // lstTemplate
            // 
            this.lstTemplate.Items.AddRange(new object[] {
            "Default Portrait",
            "Default Portrait Without Water Quality",
            "Default Landscape",
            "Default Landscape Without Water Quality",
            "Custom..."});
            this.lstTemplate.Location = new System.Drawing.Point(18, 37);
            this.lstTemplate.Name = "lstTemplate";
            this.lstTemplate.Size = new System.Drawing.Size(322, 207);
            this.lstTemplate.TabIndex = 1;
            this.lstTemplate.SelectedIndexChanged += new System.EventHandler(this.lstTemplate_SelectedIndexChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(18, 18);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(112, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Select Report Template";
            // 
            // pageCompletion
            // 
            this.pageCompletion.Name = "pageCompletion";
            this.pageCompletion.Size = new System.Drawing.Size(405, 299);
            // 
            // frmWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(622, 432);
            this.Controls.Add(this.wzrdReport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmWizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmWizard";
            ((System.ComponentModel.ISupportInitialize)(this.wzrdReport)).EndInit();
            this.wzrdReport.ResumeLayout(false);
            this.pageReportSelection.ResumeLayout(false);
            this.pageReportSelection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCustomTemplate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnBrowse.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstTemplate)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
