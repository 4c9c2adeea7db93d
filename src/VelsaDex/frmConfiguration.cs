/*
 * Runs a settings dialog over a shared SettingsReader, covering hosts, web login, API port and
 * key, days of history, custom HTML layouts and the licence. The constructor copies current values
 * into the controls and fills the host, layout and licence panels. Host actions change the
 * reader's Hosts and ActiveHost and then go through SaveHosts, which writes and redraws the list.
 * Layout actions go through CustomLayoutsReader and then refresh the main window's layouts. Field
 * edits stay in the controls until Save, which closes the dialog with OK only when writing
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace VelsaDex
{
    public partial class frmConfiguration : Form
    {
        /// <summary>
        /// What the dialog opens on when the main window needs something at startup.
        /// </summary>
        public enum AutoConfiguration
        {
            None,
            LicenceConfig,
            HostConfig,
            /// <summary>
            /// Opens the host tab and runs the wizard first, then ends on the licence tab once the
            /// wizard closes.
            /// </summary>
            LicenseAndHostConfig
        }

        private SettingsReader _SettingsReader;
        /// <summary>
        /// Passed unchanged to the host wizard and host config dialogs.
        /// </summary>
        private List<WallboardLayout> _Layouts;
        private CustomLayoutsReader _CustomLayoutsReader;
        /// <summary>
        /// May be null; SaveCustomLayouts checks it before asking the main window to refresh.
        /// </summary>
        private frmMain _frmMain;
        private AutoConfiguration _AutoConfig;

        /// <summary>
        /// Edits the hosts, the active host, the web login, the API, the days of history, the custom
        /// layouts and the licence. Host changes are saved as they are made; the other settings
        /// when Save is pressed.
        /// </summary>
        public frmConfiguration(SettingsReader Settings, List<WallboardLayout> Layouts, CustomLayoutsReader CustomLayouts, frmMain MainForm, AutoConfiguration AutoConfig)
        {
            InitializeComponent();
            this.Icon = Branding.appIcon;
            Translation.gTranslate.TranslateComponent(this);
            _SettingsReader = Settings;
            _Layouts = Layouts;
            _CustomLayoutsReader = CustomLayouts;
            _frmMain = MainForm;
            _AutoConfig = AutoConfig;

            // Controls only show the stored values here; nothing is written back until
            // btnSave_Click.
            textBoxWebUsername.Text = _SettingsReader.WebUsername;
            textBoxWebPassword.Text = _SettingsReader.WebPassword;
            // NumericUpDown.Value throws ArgumentOutOfRangeException if the stored value lies
            // outside the control's Minimum and Maximum.
            numericAPIPort.Value = _SettingsReader.APIPort;
            textBoxAPIKey.Text = _SettingsReader.APIKey;
            numericDays.Value = _SettingsReader.DatabaseDaysStorage;

            PopulateHosts();
            PopulateCustomLayouts();
            PopulateLicence();
        }

        private void frmConfiguration_Shown(object sender, EventArgs e)
        {
            // The host block runs first because btnAddHost_Click shows the wizard modally, so
            // selecting the licence tab waits until the wizard is closed.
            if (_AutoConfig == AutoConfiguration.HostConfig || _AutoConfig == AutoConfiguration.LicenseAndHostConfig)
            {
                tabControl.SelectedTab = tabPageHosts;
                btnAddHost_Click(this, EventArgs.Empty);
            }
            if (_AutoConfig == AutoConfiguration.LicenceConfig || _AutoConfig == AutoConfiguration.LicenseAndHostConfig)
                tabControl.SelectedTab = tabPageLicence;
        }

        #region Hosts

        private void PopulateHosts()
        {
            listBoxHosts.Items.Clear();
            foreach (WallboardHostSettings host in _SettingsReader.Hosts)
            {
                string text = host.Name;
                // A reference comparison marks the entry, so with three hosts and the second
                // active, only that entry reads "Name (Active)", with the word translated.
                if (host == _SettingsReader.ActiveHost) text += " (" + Translation.QT("Active") + ")";
                // The item keeps the host object itself, so SelectedHost and the handlers work on
                // the same instance that is held in Hosts.
                listBoxHosts.Items.Add(new ComboBoxItem { Text = text, Value = host });
            }
        }

        private WallboardHostSettings SelectedHost
        {
            get
            {
                // Null when nothing is selected, and each caller returns early on null.
                if (listBoxHosts.SelectedItem == null) return null;
                return (WallboardHostSettings)((ComboBoxItem)listBoxHosts.SelectedItem).Value;
            }
        }

        private void SaveHosts()
        {
            if (!_SettingsReader.SaveSettings())
                MessageBox.Show(Translation.QT("Problem saving settings, please try again."));
            // The list is redrawn even when writing fails, so it then shows settings in memory
            // that are not on disk.
            PopulateHosts();
        }

        /// <summary>
        /// A new host becomes the active one when there is none yet.
        /// </summary>
        private void AddHost(WallboardHostSettings Host)
        {
            _SettingsReader.Hosts.Add(Host);
            if (_SettingsReader.ActiveHost == null) _SettingsReader.ActiveHost = Host;
            SaveHosts();
        }

        private void btnAddHost_Click(object sender, EventArgs e)
        {
            WallboardHostSettings host = new WallboardHostSettings();
            // A new object goes to the wizard by ref and is added only on OK, so a cancelled
            // wizard leaves Hosts unchanged.
            frmHostWizard f = new frmHostWizard(ref host, _Layouts, _SettingsReader.ProductCode, true);
            if (f.ShowDialog() == DialogResult.OK) AddHost(host);
        }

        private void btnAddHostManually_Click(object sender, EventArgs e)
        {
            WallboardHostSettings host = new WallboardHostSettings();
            frmHostConfig f = new frmHostConfig(ref host, _Layouts, _SettingsReader.ProductCode, true);
            if (f.ShowDialog() == DialogResult.OK) AddHost(host);
        }

        private void btnEditHost_Click(object sender, EventArgs e)
        {
            WallboardHostSettings host = SelectedHost;
            if (host == null) return;
            // The host is the object already in Hosts, so on OK saving is enough and no add is
            // needed.
            frmHostConfig f = new frmHostConfig(ref host, _Layouts, _SettingsReader.ProductCode, false);
            if (f.ShowDialog() == DialogResult.OK) SaveHosts();
        }

        /// <summary>
        /// Removing the active host makes the first remaining one active, or none.
        /// </summary>
        private void btnRemoveHost_Click(object sender, EventArgs e)
        {
            WallboardHostSettings host = SelectedHost;
            if (host == null) return;
            if (MessageBox.Show(Translation.QT("Remove %1?", false, host.Name), Translation.QT("Remove"), MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            _SettingsReader.Hosts.Remove(host);
            if (_SettingsReader.ActiveHost == host)
                _SettingsReader.ActiveHost = _SettingsReader.Hosts.Count > 0 ? _SettingsReader.Hosts[0] : null;
            SaveHosts();
        }

        private void btnSetActive_Click(object sender, EventArgs e)
        {
            if (SelectedHost == null) return;
            _SettingsReader.ActiveHost = SelectedHost;
            SaveHosts();
        }

        #endregion

        #region Custom layouts

        private void PopulateCustomLayouts()
        {
            listBoxCustomLayouts.Items.Clear();
            foreach (WallboardLayoutCustomHTML layout in _CustomLayoutsReader.Layouts)
                listBoxCustomLayouts.Items.Add(new ComboBoxItem { Text = layout.DisplayName + " - " + layout.HTMLFile + (layout.StaticLayout ? " (" + Translation.QT("Static") + ")" : ""), Value = layout });
        }

        /// <summary>
        /// The main window lists the layouts again after a change.
        /// </summary>
        private void SaveCustomLayouts()
        {
            _CustomLayoutsReader.SaveLayouts();
            PopulateCustomLayouts();
            if (_frmMain != null) _frmMain.PopulateAvailableLayouts(Branding.AllowedLayouts);
        }

        /// <summary>
        /// The chosen template is copied into CustomTemplates, where custom layouts are read from.
        /// </summary>
        private void btnAddCustomLayout_Click(object sender, EventArgs e)
        {
            // A name is required because the layout's Id is built from it.
            if (textBoxCustomLayoutName.Text.Trim() == "")
            {
                MessageBox.Show(Translation.QT("Please enter a name for the layout."));
                return;
            }
            if (openFileDialogTemplate.ShowDialog() != DialogResult.OK) return;

            string file = Path.GetFileName(openFileDialogTemplate.FileName);
            // CreateDirectory does nothing when the folder already exists.
            string templates = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\GalnotecWallboard\CustomTemplates";
            Directory.CreateDirectory(templates);
            // Overwrite is on, so choosing a file with the same name replaces the earlier copy,
            // and every layout pointing at that file name then uses the new content.
            File.Copy(openFileDialogTemplate.FileName, templates + @"\" + file, true);

            WallboardLayoutCustomHTML layout = new WallboardLayoutCustomHTML();
            layout.DisplayName = textBoxCustomLayoutName.Text.Trim();
            // Only spaces are removed, so "Sales Floor" gives the Id "Custom_SalesFloor".
            layout.Id = "Custom_" + layout.DisplayName.Replace(" ", "");
            layout.HTMLFile = file;
            layout.StaticLayout = checkBoxStaticLayout.Checked;
            _CustomLayoutsReader.Layouts.Add(layout);
            textBoxCustomLayoutName.Text = "";
            SaveCustomLayouts();
        }

        private void btnRemoveCustomLayout_Click(object sender, EventArgs e)
        {
            if (listBoxCustomLayouts.SelectedItem == null) return;
            // Only the entry is removed, and its copied template file stays in CustomTemplates.
            _CustomLayoutsReader.Layouts.Remove((WallboardLayoutCustomHTML)((ComboBoxItem)listBoxCustomLayouts.SelectedItem).Value);
            SaveCustomLayouts();
        }

        #endregion

        #region Licence

        private void PopulateLicence()
        {
            string serial = Licensing.GetSerial();
            // An empty serial means trial mode, and Release is disabled because there is nothing
            // to release.
            labelSerial.Text = serial != "" ? serial : Translation.QT("None (trial)");
            labelLicenceStatus.Text = Licensing.LastLicenceCheckMessage(Licensing.WallboardLicense);
            btnReleaseLicence.Enabled = serial != "";
        }

        /// <summary>
        /// The key is stored where GetSerial reads it and checked with the licence server; a
        /// refused key puts the previous serial back.
        /// </summary>
        private void btnActivateLicence_Click(object sender, EventArgs e)
        {
            // The key is trimmed and upper-cased before checking, so " ab12 " becomes "AB12".
            string key = textBoxLicenceKey.Text.Trim().ToUpper();
            // The key format is checked locally before anything is written to the registry.
            if (!Licensing.ValidateLicense(key))
            {
                MessageBox.Show(Translation.QT("Invalid licence key"));
                return;
            }
            // The current serial is read before the registry write so it can be put back if the
            // server refuses the key.
            string oldSerial = Licensing.GetSerial();
            string message;
            Microsoft.Win32.Registry.SetValue(Licensing.sRegKey, "Serial", key);
            if (Licensing.InitialiseLicenceCheck(key, Licensing.UPN, Licensing.WallboardLicense, Branding.PartnerId, out message))
            {
                MessageBox.Show(Translation.QT("Licence activated"));
                textBoxLicenceKey.Text = "";
            }
            else
            {
                Microsoft.Win32.Registry.SetValue(Licensing.sRegKey, "Serial", oldSerial);
                string restoreMessage;
                // The check runs again with the old serial so licence state matches the restored
                // value, and its result is ignored.
                Licensing.InitialiseLicenceCheck(oldSerial, Licensing.UPN, Licensing.WallboardLicense, Branding.PartnerId, out restoreMessage);
                // The message shown comes from the failed activation, not from the restore.
                MessageBox.Show("Licensing: " + message);
            }
            PopulateLicence();
        }

        private void btnReleaseLicence_Click(object sender, EventArgs e)
        {
            string message;
            if (Licensing.ReleaseLicense(Licensing.GetSerial(), Licensing.UPN, Licensing.WallboardLicense, Branding.PartnerId, out message))
                MessageBox.Show(Translation.QT("Licence released"));
            else
                MessageBox.Show("Licensing: " + message);
            // The panel is refreshed whether the release succeeded or not.
            PopulateLicence();
        }

        #endregion

        private void btnSave_Click(object sender, EventArgs e)
        {
            _SettingsReader.WebUsername = textBoxWebUsername.Text;
            _SettingsReader.WebPassword = textBoxWebPassword.Text;
            // The decimal value is cast to int, and the control's range bounds the result.
            _SettingsReader.APIPort = (int)numericAPIPort.Value;
            _SettingsReader.APIKey = textBoxAPIKey.Text;
            _SettingsReader.DatabaseDaysStorage = (int)numericDays.Value;
            // On failure the dialog stays open, but the values are already copied into the
            // SettingsReader in memory.
            if (!_SettingsReader.SaveSettings())
            {
                MessageBox.Show(Translation.QT("Problem saving settings, please try again."));
                return;
            }
            // Setting DialogResult on a modal form closes it and returns OK to the caller.
            DialogResult = DialogResult.OK;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // ProcessCmdKey sees keys before the focused control, so F1 opens help from any tab,
            // and returning true stops further handling.
            if (keyData == Keys.F1)
            {
                Help.ShowHelp(HelpPage.Config);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
