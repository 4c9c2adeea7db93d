namespace VelsaDex {
    partial class frmConfiguration {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageHosts = new System.Windows.Forms.TabPage();
            this.tabPageWeb = new System.Windows.Forms.TabPage();
            this.tabPageCustomLayouts = new System.Windows.Forms.TabPage();
            this.tabPageLicence = new System.Windows.Forms.TabPage();
            this.listBoxHosts = new System.Windows.Forms.ListBox();
            this.btnAddHost = new System.Windows.Forms.Button();
            this.btnAddHostManually = new System.Windows.Forms.Button();
            this.btnEditHost = new System.Windows.Forms.Button();
            this.btnRemoveHost = new System.Windows.Forms.Button();
            this.btnSetActive = new System.Windows.Forms.Button();
            this.labelWebUsername = new System.Windows.Forms.Label();
            this.labelWebPassword = new System.Windows.Forms.Label();
            this.labelAPIPort = new System.Windows.Forms.Label();
            this.labelAPIKey = new System.Windows.Forms.Label();
            this.labelDays = new System.Windows.Forms.Label();
            this.textBoxWebUsername = new System.Windows.Forms.TextBox();
            this.textBoxWebPassword = new System.Windows.Forms.TextBox();
            this.numericAPIPort = new System.Windows.Forms.NumericUpDown();
            this.textBoxAPIKey = new System.Windows.Forms.TextBox();
            this.numericDays = new System.Windows.Forms.NumericUpDown();
            this.listBoxCustomLayouts = new System.Windows.Forms.ListBox();
            this.labelCustomLayoutName = new System.Windows.Forms.Label();
            this.textBoxCustomLayoutName = new System.Windows.Forms.TextBox();
            this.checkBoxStaticLayout = new System.Windows.Forms.CheckBox();
            this.btnAddCustomLayout = new System.Windows.Forms.Button();
            this.btnRemoveCustomLayout = new System.Windows.Forms.Button();
            this.labelSerialCaption = new System.Windows.Forms.Label();
            this.labelSerial = new System.Windows.Forms.Label();
            this.labelLicenceStatus = new System.Windows.Forms.Label();
            this.labelLicenceKey = new System.Windows.Forms.Label();
            this.textBoxLicenceKey = new System.Windows.Forms.TextBox();
            this.btnActivateLicence = new System.Windows.Forms.Button();
            this.btnReleaseLicence = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.openFileDialogTemplate = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Name = "tabControl";
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Size = new System.Drawing.Size(460, 300);
            // 
            // tabPageHosts
            // 
            this.tabPageHosts.Name = "tabPageHosts";
            this.tabPageHosts.Text = "Call Centers";
            // 
            // tabPageWeb
            // 
            this.tabPageWeb.Name = "tabPageWeb";
            this.tabPageWeb.Text = "Web and API";
            // 
            // tabPageCustomLayouts
            // 
            this.tabPageCustomLayouts.Name = "tabPageCustomLayouts";
            this.tabPageCustomLayouts.Text = "Custom Layouts";
            // 
            // tabPageLicence
            // 
            this.tabPageLicence.Name = "tabPageLicence";
            this.tabPageLicence.Text = "Licence";
            // 
            // listBoxHosts
            // 
            this.listBoxHosts.Name = "listBoxHosts";
            this.listBoxHosts.Location = new System.Drawing.Point(6, 6);
            this.listBoxHosts.Size = new System.Drawing.Size(300, 256);
            // 
            // btnAddHost
            // 
            this.btnAddHost.Name = "btnAddHost";
            this.btnAddHost.Location = new System.Drawing.Point(318, 6);
            this.btnAddHost.Size = new System.Drawing.Size(125, 23);
            this.btnAddHost.Text = "Add...";
            this.btnAddHost.Click += new System.EventHandler(this.btnAddHost_Click);
            // 
            // btnAddHostManually
            // 
            this.btnAddHostManually.Name = "btnAddHostManually";
            this.btnAddHostManually.Location = new System.Drawing.Point(318, 36);
            this.btnAddHostManually.Size = new System.Drawing.Size(125, 23);
            this.btnAddHostManually.Text = "Add Manually...";
            this.btnAddHostManually.Click += new System.EventHandler(this.btnAddHostManually_Click);
            // 
            // btnEditHost
            // 
            this.btnEditHost.Name = "btnEditHost";
            this.btnEditHost.Location = new System.Drawing.Point(318, 66);
            this.btnEditHost.Size = new System.Drawing.Size(125, 23);
            this.btnEditHost.Text = "Edit...";
            this.btnEditHost.Click += new System.EventHandler(this.btnEditHost_Click);
            // 
            // btnRemoveHost
            // 
            this.btnRemoveHost.Name = "btnRemoveHost";
            this.btnRemoveHost.Location = new System.Drawing.Point(318, 96);
            this.btnRemoveHost.Size = new System.Drawing.Size(125, 23);
            this.btnRemoveHost.Text = "Remove";
            this.btnRemoveHost.Click += new System.EventHandler(this.btnRemoveHost_Click);
            // 
            // btnSetActive
            // 
            this.btnSetActive.Name = "btnSetActive";
            this.btnSetActive.Location = new System.Drawing.Point(318, 126);
            this.btnSetActive.Size = new System.Drawing.Size(125, 23);
            this.btnSetActive.Text = "Set Active";
            this.btnSetActive.Click += new System.EventHandler(this.btnSetActive_Click);
            // 
            // labelWebUsername
            // 
            this.labelWebUsername.Name = "labelWebUsername";
            this.labelWebUsername.Location = new System.Drawing.Point(10, 15);
            this.labelWebUsername.AutoSize = true;
            this.labelWebUsername.Text = "Web Username";
            // 
            // labelWebPassword
            // 
            this.labelWebPassword.Name = "labelWebPassword";
            this.labelWebPassword.Location = new System.Drawing.Point(10, 47);
            this.labelWebPassword.AutoSize = true;
            this.labelWebPassword.Text = "Web Password";
            // 
            // labelAPIPort
            // 
            this.labelAPIPort.Name = "labelAPIPort";
            this.labelAPIPort.Location = new System.Drawing.Point(10, 79);
            this.labelAPIPort.AutoSize = true;
            this.labelAPIPort.Text = "API Port";
            // 
            // labelAPIKey
            // 
            this.labelAPIKey.Name = "labelAPIKey";
            this.labelAPIKey.Location = new System.Drawing.Point(10, 111);
            this.labelAPIKey.AutoSize = true;
            this.labelAPIKey.Text = "API Key";
            // 
            // labelDays
            // 
            this.labelDays.Name = "labelDays";
            this.labelDays.Location = new System.Drawing.Point(10, 143);
            this.labelDays.AutoSize = true;
            this.labelDays.Text = "Days of history kept";
            // 
            // textBoxWebUsername
            // 
            this.textBoxWebUsername.Name = "textBoxWebUsername";
            this.textBoxWebUsername.Location = new System.Drawing.Point(160, 12);
            this.textBoxWebUsername.Size = new System.Drawing.Size(200, 20);
            // 
            // textBoxWebPassword
            // 
            this.textBoxWebPassword.Name = "textBoxWebPassword";
            this.textBoxWebPassword.Location = new System.Drawing.Point(160, 44);
            this.textBoxWebPassword.Size = new System.Drawing.Size(200, 20);
            this.textBoxWebPassword.UseSystemPasswordChar = true;
            // 
            // numericAPIPort
            // 
            this.numericAPIPort.Name = "numericAPIPort";
            this.numericAPIPort.Location = new System.Drawing.Point(160, 76);
            this.numericAPIPort.Size = new System.Drawing.Size(80, 20);
            this.numericAPIPort.Minimum = 1;
            this.numericAPIPort.Maximum = 65535;
            this.numericAPIPort.Value = 9000;
            // 
            // textBoxAPIKey
            // 
            this.textBoxAPIKey.Name = "textBoxAPIKey";
            this.textBoxAPIKey.Location = new System.Drawing.Point(160, 108);
            this.textBoxAPIKey.Size = new System.Drawing.Size(260, 20);
            // 
            // numericDays
            // 
            this.numericDays.Name = "numericDays";
            this.numericDays.Location = new System.Drawing.Point(160, 140);
            this.numericDays.Size = new System.Drawing.Size(80, 20);
            this.numericDays.Minimum = 1;
            this.numericDays.Maximum = 3650;
            this.numericDays.Value = 7;
            // 
            // listBoxCustomLayouts
            // 
            this.listBoxCustomLayouts.Name = "listBoxCustomLayouts";
            this.listBoxCustomLayouts.Location = new System.Drawing.Point(6, 6);
            this.listBoxCustomLayouts.Size = new System.Drawing.Size(440, 160);
            // 
            // labelCustomLayoutName
            // 
            this.labelCustomLayoutName.Name = "labelCustomLayoutName";
            this.labelCustomLayoutName.Location = new System.Drawing.Point(6, 180);
            this.labelCustomLayoutName.AutoSize = true;
            this.labelCustomLayoutName.Text = "Name";
            // 
            // textBoxCustomLayoutName
            // 
            this.textBoxCustomLayoutName.Name = "textBoxCustomLayoutName";
            this.textBoxCustomLayoutName.Location = new System.Drawing.Point(60, 177);
            this.textBoxCustomLayoutName.Size = new System.Drawing.Size(200, 20);
            // 
            // checkBoxStaticLayout
            // 
            this.checkBoxStaticLayout.Name = "checkBoxStaticLayout";
            this.checkBoxStaticLayout.Location = new System.Drawing.Point(270, 177);
            this.checkBoxStaticLayout.AutoSize = true;
            this.checkBoxStaticLayout.Text = "Static layout";
            // 
            // btnAddCustomLayout
            // 
            this.btnAddCustomLayout.Name = "btnAddCustomLayout";
            this.btnAddCustomLayout.Location = new System.Drawing.Point(60, 208);
            this.btnAddCustomLayout.Size = new System.Drawing.Size(120, 23);
            this.btnAddCustomLayout.Text = "Add Template...";
            this.btnAddCustomLayout.Click += new System.EventHandler(this.btnAddCustomLayout_Click);
            // 
            // btnRemoveCustomLayout
            // 
            this.btnRemoveCustomLayout.Name = "btnRemoveCustomLayout";
            this.btnRemoveCustomLayout.Location = new System.Drawing.Point(186, 208);
            this.btnRemoveCustomLayout.Size = new System.Drawing.Size(120, 23);
            this.btnRemoveCustomLayout.Text = "Remove";
            this.btnRemoveCustomLayout.Click += new System.EventHandler(this.btnRemoveCustomLayout_Click);
            // 
            // labelSerialCaption
            // 
            this.labelSerialCaption.Name = "labelSerialCaption";
            this.labelSerialCaption.Location = new System.Drawing.Point(10, 15);
            this.labelSerialCaption.AutoSize = true;
            this.labelSerialCaption.Text = "Licence key in use";
            // 
            // labelSerial
            // 
            this.labelSerial.Name = "labelSerial";
            this.labelSerial.Location = new System.Drawing.Point(160, 15);
            this.labelSerial.AutoSize = true;
            // 
            // labelLicenceStatus
            // 
            this.labelLicenceStatus.Name = "labelLicenceStatus";
            this.labelLicenceStatus.Location = new System.Drawing.Point(10, 40);
            this.labelLicenceStatus.Size = new System.Drawing.Size(430, 40);
            // 
            // labelLicenceKey
            // 
            this.labelLicenceKey.Name = "labelLicenceKey";
            this.labelLicenceKey.Location = new System.Drawing.Point(10, 95);
            this.labelLicenceKey.AutoSize = true;
            this.labelLicenceKey.Text = "New licence key";
            // 
            // textBoxLicenceKey
            // 
            this.textBoxLicenceKey.Name = "textBoxLicenceKey";
            this.textBoxLicenceKey.Location = new System.Drawing.Point(160, 92);
            this.textBoxLicenceKey.Size = new System.Drawing.Size(120, 20);
            this.textBoxLicenceKey.MaxLength = 8;
            // 
            // btnActivateLicence
            // 
            this.btnActivateLicence.Name = "btnActivateLicence";
            this.btnActivateLicence.Location = new System.Drawing.Point(290, 90);
            this.btnActivateLicence.Size = new System.Drawing.Size(100, 23);
            this.btnActivateLicence.Text = "Activate";
            this.btnActivateLicence.Click += new System.EventHandler(this.btnActivateLicence_Click);
            // 
            // btnReleaseLicence
            // 
            this.btnReleaseLicence.Name = "btnReleaseLicence";
            this.btnReleaseLicence.Location = new System.Drawing.Point(290, 130);
            this.btnReleaseLicence.Size = new System.Drawing.Size(100, 23);
            this.btnReleaseLicence.Text = "Release";
            this.btnReleaseLicence.Click += new System.EventHandler(this.btnReleaseLicence_Click);
            // 
            // btnSave
            // 
            this.btnSave.Name = "btnSave";
            this.btnSave.Location = new System.Drawing.Point(316, 320);
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Location = new System.Drawing.Point(397, 320);
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // openFileDialogTemplate
            // 
            this.openFileDialogTemplate.Filter = "HTML templates (*.html;*.htm)|*.html;*.htm";
            this.tabControl.Controls.Add(this.tabPageHosts);
            this.tabControl.Controls.Add(this.tabPageWeb);
            this.tabControl.Controls.Add(this.tabPageCustomLayouts);
            this.tabControl.Controls.Add(this.tabPageLicence);
            this.tabPageHosts.Controls.Add(this.listBoxHosts);
            this.tabPageHosts.Controls.Add(this.btnAddHost);
            this.tabPageHosts.Controls.Add(this.btnAddHostManually);
            this.tabPageHosts.Controls.Add(this.btnEditHost);
            this.tabPageHosts.Controls.Add(this.btnRemoveHost);
            this.tabPageHosts.Controls.Add(this.btnSetActive);
            this.tabPageWeb.Controls.Add(this.labelWebUsername);
            this.tabPageWeb.Controls.Add(this.labelWebPassword);
            this.tabPageWeb.Controls.Add(this.labelAPIPort);
            this.tabPageWeb.Controls.Add(this.labelAPIKey);
            this.tabPageWeb.Controls.Add(this.labelDays);
            this.tabPageWeb.Controls.Add(this.textBoxWebUsername);
            this.tabPageWeb.Controls.Add(this.textBoxWebPassword);
            this.tabPageWeb.Controls.Add(this.numericAPIPort);
            this.tabPageWeb.Controls.Add(this.textBoxAPIKey);
            this.tabPageWeb.Controls.Add(this.numericDays);
            this.tabPageCustomLayouts.Controls.Add(this.listBoxCustomLayouts);
            this.tabPageCustomLayouts.Controls.Add(this.labelCustomLayoutName);
            this.tabPageCustomLayouts.Controls.Add(this.textBoxCustomLayoutName);
            this.tabPageCustomLayouts.Controls.Add(this.checkBoxStaticLayout);
            this.tabPageCustomLayouts.Controls.Add(this.btnAddCustomLayout);
            this.tabPageCustomLayouts.Controls.Add(this.btnRemoveCustomLayout);
            this.tabPageLicence.Controls.Add(this.labelSerialCaption);
            this.tabPageLicence.Controls.Add(this.labelSerial);
            this.tabPageLicence.Controls.Add(this.labelLicenceStatus);
            this.tabPageLicence.Controls.Add(this.labelLicenceKey);
            this.tabPageLicence.Controls.Add(this.textBoxLicenceKey);
            this.tabPageLicence.Controls.Add(this.btnActivateLicence);
            this.tabPageLicence.Controls.Add(this.btnReleaseLicence);
            // 
            // frmConfiguration
            // 
            this.AcceptButton = this.btnSave;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(484, 355);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConfiguration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configuration";
            this.Shown += new System.EventHandler(this.frmConfiguration_Shown);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageHosts;
        private System.Windows.Forms.TabPage tabPageWeb;
        private System.Windows.Forms.TabPage tabPageCustomLayouts;
        private System.Windows.Forms.TabPage tabPageLicence;
        private System.Windows.Forms.ListBox listBoxHosts;
        private System.Windows.Forms.Button btnAddHost;
        private System.Windows.Forms.Button btnAddHostManually;
        private System.Windows.Forms.Button btnEditHost;
        private System.Windows.Forms.Button btnRemoveHost;
        private System.Windows.Forms.Button btnSetActive;
        private System.Windows.Forms.Label labelWebUsername;
        private System.Windows.Forms.Label labelWebPassword;
        private System.Windows.Forms.Label labelAPIPort;
        private System.Windows.Forms.Label labelAPIKey;
        private System.Windows.Forms.Label labelDays;
        private System.Windows.Forms.TextBox textBoxWebUsername;
        private System.Windows.Forms.TextBox textBoxWebPassword;
        private System.Windows.Forms.NumericUpDown numericAPIPort;
        private System.Windows.Forms.TextBox textBoxAPIKey;
        private System.Windows.Forms.NumericUpDown numericDays;
        private System.Windows.Forms.ListBox listBoxCustomLayouts;
        private System.Windows.Forms.Label labelCustomLayoutName;
        private System.Windows.Forms.TextBox textBoxCustomLayoutName;
        private System.Windows.Forms.CheckBox checkBoxStaticLayout;
        private System.Windows.Forms.Button btnAddCustomLayout;
        private System.Windows.Forms.Button btnRemoveCustomLayout;
        private System.Windows.Forms.Label labelSerialCaption;
        private System.Windows.Forms.Label labelSerial;
        private System.Windows.Forms.Label labelLicenceStatus;
        private System.Windows.Forms.Label labelLicenceKey;
        private System.Windows.Forms.TextBox textBoxLicenceKey;
        private System.Windows.Forms.Button btnActivateLicence;
        private System.Windows.Forms.Button btnReleaseLicence;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.OpenFileDialog openFileDialogTemplate;
    }
}
