/*
 * Shows an about dialog with the branding icon and logo, the application name, translated captions
 * and the executing assembly's version; OK closes it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace VelsaDex
{
    public partial class frmAboutBox : Form
    {
        public frmAboutBox()
        {
            InitializeComponent();
            this.Icon = Branding.appIcon;
            Translation.gTranslate.TranslateComponent(this);
            this.Text = Translation.QT("About") + " " + Branding.AppName;
            // Without a branded logo the picture box stays empty.
            if (Branding.AboutLogo != null) pictureBoxLogo.Image = Branding.AboutLogo;
            labelProductName.Text = Branding.AppName;
            labelVersion.Text = Translation.QT("Version") + " " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
