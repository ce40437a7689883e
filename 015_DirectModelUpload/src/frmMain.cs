/*
 * Hosts the upload window. The first command-line argument picks the uploader ("insight" or
 * "asset"), which gets the remaining arguments, and the Shown event starts UploadAllFiles once the
 * form is visible. Progress lines arrive through ShowProgressMessageHandler and are appended to
 * the read-only text box. On success the application exits; a false result or an exception is
 * shown in a message box and the window stays open.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DirectModelUpload
{
    public partial class frmMain : Form
    {
        private delegate Task UploadFilesHandler();
        private bool _isCanceled;
        DirectUpload _directUpload;
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public frmMain(string[] args)
        {
            InitializeComponent();
            this.Focus();
            this.BringToFront();
            NLog.LogManager.GetCurrentClassLogger();

            if (args.Length != 0)
            {
                // Passes every argument after the first, so "asset" followed by seven values gives
                // AssetUpload exactly the seven it needs.
                var paraArray = args.Skip(1).Take(args.Length - 1).ToArray();
                if (args[0] == "insight")
                {
                    this._directUpload = new InsightUpload();
                    this._directUpload.ShowProgressMessageHandler += UpdateMessage;
                }
                else if (args[0] == "asset")
                {
                    this._directUpload = new AssetUpload();
                    this._directUpload.ShowProgressMessageHandler += UpdateMessage;
                }
                this._directUpload.ParseInputParameters(paraArray);
            }
        }
        private async Task UploadFiles()
        {
            try
            {
                // Called off the UI thread, the method re-invokes itself on it; from the Shown
                // handler it is already there.
                if (this.InvokeRequired)
                {
                    UploadFilesHandler handler = new UploadFilesHandler(this.UploadFiles);
                    this.Invoke(handler);
                    return;
                }

                if (!await this._directUpload.UploadAllFiles()) throw new Exception("files not fully uploaded");

                Application.Exit();

            }
            catch (Exception e)
            {
                MessageBox.Show("Upload error!\r\n" + e.Message , @"GarsaLor Pro");
            }
        }

        private async void frmMain_Shown(object sender, EventArgs e)
        {
            await UploadFiles();
        }

        #region button event
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The button text doubles as state. The first click sets the uploader's cancel flag,
            // which AssetUpload checks once after getting the URL, and relabels the button Close.
            // The second click exits.
            if(this.btnCancel.Text == @"Cancel")
            {
                if (this._directUpload != null) this._directUpload.CancelUpload();
                this.btnCancel.Text = @"Close";
            }
            else
            {
                Application.Exit();
            }
        }
        #endregion
        #region public method
        private void UpdateMessage(string message)
        {
            this.txtLogs.Text += message;
        }
        #endregion
    }
}
