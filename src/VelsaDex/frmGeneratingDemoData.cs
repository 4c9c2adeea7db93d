using System;
using System.Windows.Forms;

namespace VelsaDex
{
    public partial class frmGeneratingDemoData : Form
    {
        private SettingsReader _SettingsReader;

        /// <summary>
        /// Fills today's history from the demo SQL file once shown, from LastDemoDataCreation up to
        /// now, then stamps and saves the settings and closes.
        /// </summary>
        public frmGeneratingDemoData(SettingsReader Settings)
        {
            InitializeComponent();
            this.Icon = Branding.appIcon;
            Translation.gTranslate.TranslateComponent(this);
            _SettingsReader = Settings;
        }

        private void frmGeneratingDemoData_Shown(object sender, EventArgs e)
        {
            Application.DoEvents();
            // GenerateDemoDataToday steps the bar and pumps messages itself, so it runs on this
            // thread.
            if (Database.GenerateDemoDataToday(_SettingsReader.LastDemoDataCreation, progressBar))
            {
                _SettingsReader.LastDemoDataCreation = DateTime.Now;
                _SettingsReader.SaveSettings();
            }
            Close();
        }
    }
}
