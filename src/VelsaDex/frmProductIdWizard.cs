using System;
using System.Windows.Forms;

namespace VelsaDex
{
    /// <summary>
    /// Asks for the product code. It can open before Translation.Init and before any branding,
    /// so it uses neither. OK stores the code only when the discovery service maps it to a
    /// branding URL, then saves the settings.
    /// </summary>
    public partial class frmProductIdWizard : Form
    {
        private SettingsReader _SettingsReader;

        public frmProductIdWizard(SettingsReader reader)
        {
            InitializeComponent();
            _SettingsReader = reader;
            textBoxProductCode.Text = reader.ProductCode;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string Code = textBoxProductCode.Text.Trim();
            string url = "";
            try
            {
                if (Code != "")
                    url = Branding.GetBrandingURL(Code);
            }
            catch (Exception ex)
            {
                Logger.Log("frmProductIdWizard GetBrandingURL " + ex.Message);
                lblError.Text = "The product code could not be checked: " + ex.Message;
                return;
            }
            if (url == "")
            {
                lblError.Text = "This product code is not valid.";
                return;
            }

            _SettingsReader.ProductCode = Code;
            _SettingsReader.SaveSettings();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
