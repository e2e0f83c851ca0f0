using System.Windows.Forms;
using com.Quabenor.Desktop.Controllers;
using com.Quabenor.Desktop.Controllers.WebStoreDownload;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.CustomControls.DataControls;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;

namespace com.Quabenor.Desktop.Views
{
    /// <summary>
    /// The online view: the Quabenor Online page (once signed in) above the downloads.
    /// </summary>
    public class DownloadManagerForm : BaseViewForm
    {
        private readonly DownloadManagerGridView _gridView = new DownloadManagerGridView { Dock = DockStyle.Bottom, Height = 160 };
        private LDWebBrowser _browser;

        public DownloadManagerForm(MainForm mainForm)
        {
            Main_Form = mainForm;
            FormBorderStyle = FormBorderStyle.None;
            Controls.Add(_gridView);
        }

        public override void Initialize()
        {
            _gridView.Initialize();
            _gridView.InitData();
        }

        public override void Uninitialize()
        {
            _gridView.Uninitialize();
            if (_browser != null)
            {
                _browser.Uninitialize();
                _browser.Dispose();
                _browser = null;
            }
        }

        /// <summary>
        /// Shows the online page at the url (the one the sign-in returned).
        /// </summary>
        public void ChangeToQuabenorOnlineView(string url)
        {
            if (_browser == null)
            {
                _browser = new LDWebBrowser { Dock = DockStyle.Fill };
                Controls.Add(_browser);
                _browser.BringToFront();
                _browser.Initialize();
                _browser.UrlCommandReceived += Browser_UrlCommandReceived;
            }
            _browser.Navigate(url);
        }

        /// <summary>
        /// The page's ldcommand: links: complete the pen's registration, download a web-store item, query the server for available items.
        /// </summary>
        private void Browser_UrlCommandReceived(object sender, UrlCommandReceivedEventArgs e)
        {
            switch (e.Action)
            {
                case LDWebBrowser.LDCommandAction.CompletePenReg:
                    bool registered = PenRegistrationService.CompleteRegisterPen(e.PropertyList["PENSN"], System.Web.HttpUtility.UrlDecode(e.PropertyList["PENNAME"]));
                    Dialogs.StandardDialog.Show(registered ? Strings.REGISTER_PEN_SUCCESS : Strings.REGISTER_PEN_FAILURE, MessageBoxButtons.OK, MainForm.Instance, "");
                    break;
                case LDWebBrowser.LDCommandAction.Download:
                    WebStoreDownloadController.DownloadItem(e.PropertyList["DOWNLOADGUID"], true);
                    break;
                case LDWebBrowser.LDCommandAction.QueryServer:
                    UpdateCheckController.Instance.CheckForPenDownloadAsync(true, true);
                    break;
            }
        }
    }
}
