using System;
using System.Web;
using System.Windows.Forms;

namespace VelsaDex
{
    public partial class frmOAuth : Form
    {
        /// <summary>
        /// The sign-in address, set before the dialog is shown.
        /// </summary>
        public string Url = "";
        /// <summary>
        /// The authorisation code taken from the redirect's "code" query value.
        /// </summary>
        public string OAuth = "";

        public frmOAuth()
        {
            InitializeComponent();
            this.Icon = Branding.appIcon;
            Translation.gTranslate.TranslateComponent(this);
        }

        private void frmOAuth_Load(object sender, EventArgs e)
        {
            webBrowser.Navigate(Url);
        }

        /// <summary>
        /// The sign-in page ends by redirecting to an address that carries the code; the dialog
        /// closes with OK as soon as one is seen.
        /// </summary>
        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            string code = HttpUtility.ParseQueryString(e.Url.Query)["code"];
            if (!string.IsNullOrEmpty(code))
            {
                e.Cancel = true;
                OAuth = code;
                DialogResult = DialogResult.OK;
            }
        }
    }
}
