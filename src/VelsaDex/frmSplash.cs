using System;
using System.Windows.Forms;

namespace VelsaDex
{
    /// <summary>
    /// Shows the branding's splash image and closes itself after a short time.
    /// </summary>
    public partial class frmSplash : Form
    {
        public frmSplash()
        {
            InitializeComponent();
            pictureBoxSplash.Image = Branding.SplashImage;
            this.ClientSize = Branding.SplashImage.Size;
        }

        private void timerClose_Tick(object sender, EventArgs e)
        {
            timerClose.Stop();
            this.Close();
        }
    }
}
