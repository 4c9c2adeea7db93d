namespace VelsaDex
{
    partial class frmHostWizard
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmHostWizard));
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.tabControlPages = new CustomControls.CustomTabControl();
            this.tabPageWelcome = new System.Windows.Forms.TabPage();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblIntroText = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.tabPageHostCreds = new System.Windows.Forms.TabPage();
            this.gbDebugOutput = new System.Windows.Forms.GroupBox();
            this.textBoxDebug = new System.Windows.Forms.TextBox();
            this.gbStep3 = new System.Windows.Forms.GroupBox();
            this.checkBoxUseHTTPS = new System.Windows.Forms.CheckBox();
            this.textboxEventsPath = new System.Windows.Forms.TextBox();
            this.textboxActionsPath = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.gbStep2 = new System.Windows.Forms.GroupBox();
            this.btnTest2 = new System.Windows.Forms.Button();
            this.pictureBoxStep2Busy = new System.Windows.Forms.PictureBox();
            this.lblStep2State = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.gbStep1 = new System.Windows.Forms.GroupBox();
            this.btnTest1 = new System.Windows.Forms.Button();
            this.pictureBoxStep1Busy = new System.Windows.Forms.PictureBox();
            this.lblPleaseEnterHost = new System.Windows.Forms.Label();
            this.lblStep1State = new System.Windows.Forms.Label();
            this.textBoxHost = new System.Windows.Forms.TextBox();
            this.lblServer = new System.Windows.Forms.Label();
            this.tabPageXSITesting = new System.Windows.Forms.TabPage();
            this.gbAgentSubscriptionTests = new System.Windows.Forms.GroupBox();
            this.btnTestAgentSubs = new System.Windows.Forms.Button();
            this.textBoxSubErrors = new System.Windows.Forms.TextBox();
            this.lblTest3 = new System.Windows.Forms.Label();
            this.qbTest2 = new System.Windows.Forms.GroupBox();
            this.btnTestAgent = new System.Windows.Forms.Button();
            this.textBoxAgentRes = new System.Windows.Forms.TextBox();
            this.lblTest2 = new System.Windows.Forms.Label();
            this.gbTest1 = new System.Windows.Forms.GroupBox();
            this.btnTestCallCenters = new System.Windows.Forms.Button();
            this.textBoxCallCenterRes = new System.Windows.Forms.TextBox();
            this.lblTest1 = new System.Windows.Forms.Label();
            this.tabPageLayout = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnSelectCallCenterFiltering = new System.Windows.Forms.Button();
            this.textBoxCCFilteringList = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxLayoutsList = new System.Windows.Forms.TextBox();
            this.btnChooseLayouts = new System.Windows.Forms.Button();
            this.label18 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxAlternateTime = new System.Windows.Forms.ComboBox();
            this.pnlBottom.SuspendLayout();
            this.pnlLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.pnlContent.SuspendLayout();
            this.tabControlPages.SuspendLayout();
            this.tabPageWelcome.SuspendLayout();
            this.tabPageHostCreds.SuspendLayout();
            this.gbDebugOutput.SuspendLayout();
            this.gbStep3.SuspendLayout();
            this.gbStep2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStep2Busy)).BeginInit();
            this.gbStep1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStep1Busy)).BeginInit();
            this.tabPageXSITesting.SuspendLayout();
            this.gbAgentSubscriptionTests.SuspendLayout();
            this.qbTest2.SuspendLayout();
            this.gbTest1.SuspendLayout();
            this.tabPageLayout.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = System.Drawing.SystemColors.Control;
            this.pnlBottom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBottom.Controls.Add(this.btnBack);
            this.pnlBottom.Controls.Add(this.btnNext);
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 557);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(737, 47);
            this.pnlBottom.TabIndex = 1;
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.Location = new System.Drawing.Point(488, 12);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 23);
            this.btnBack.TabIndex = 2;
            this.btnBack.Text = "< &Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Location = new System.Drawing.Point(569, 12);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = "&Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(650, 12);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "C&ancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pnlLeft
            // 
            this.pnlLeft.BackColor = System.Drawing.Color.DarkBlue;
            this.pnlLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlLeft.Controls.Add(this.pictureBoxLogo);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(229, 557);
            this.pnlLeft.TabIndex = 2;
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxLogo.Image = global::VelsaDex.Properties.Resources.go_logo_transparent;
            this.pictureBoxLogo.Location = new System.Drawing.Point(11, 451);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new System.Drawing.Size(88, 90);
            this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxLogo.TabIndex = 0;
            this.pictureBoxLogo.TabStop = false;
            // 
            // pnlContent
            // 
            this.pnlContent.Controls.Add(this.tabControlPages);
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContent.Location = new System.Drawing.Point(229, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(508, 557);
            this.pnlContent.TabIndex = 4;
            // 
            // tabControlPages
            // 
            this.tabControlPages.Controls.Add(this.tabPageWelcome);
            this.tabControlPages.Controls.Add(this.tabPageHostCreds);
            this.tabControlPages.Controls.Add(this.tabPageXSITesting);
            this.tabControlPages.Controls.Add(this.tabPageLayout);
            this.tabControlPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPages.Location = new System.Drawing.Point(0, 0);
            this.tabControlPages.Name = "tabControlPages";
            this.tabControlPages.SelectedIndex = 0;
            this.tabControlPages.Size = new System.Drawing.Size(508, 557);
            this.tabControlPages.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControlPages.TabIndex = 5;
            // 
            // tabPageWelcome
            // 
            this.tabPageWelcome.Controls.Add(this.label8);
            this.tabPageWelcome.Controls.Add(this.textBoxName);
            this.tabPageWelcome.Controls.Add(this.label4);
            this.tabPageWelcome.Controls.Add(this.label2);
            this.tabPageWelcome.Controls.Add(this.lblIntroText);
            this.tabPageWelcome.Controls.Add(this.lblTitle);
            this.tabPageWelcome.Location = new System.Drawing.Point(4, 22);
            this.tabPageWelcome.Name = "tabPageWelcome";
            this.tabPageWelcome.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageWelcome.Size = new System.Drawing.Size(500, 531);
            this.tabPageWelcome.TabIndex = 0;
            this.tabPageWelcome.Text = "Welcome";
            this.tabPageWelcome.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(23, 138);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(409, 22);
            this.label8.TabIndex = 53;
            this.label8.Text = "Please enter a name you want to call this wallboard";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(87, 162);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(245, 20);
            this.textBoxName.TabIndex = 52;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(23, 165);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(35, 13);
            this.label4.TabIndex = 51;
            this.label4.Text = "Name";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(23, 125);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(409, 35);
            this.label2.TabIndex = 8;
            // 
            // lblIntroText
            // 
            this.lblIntroText.Location = new System.Drawing.Point(24, 67);
            this.lblIntroText.Name = "lblIntroText";
            this.lblIntroText.Size = new System.Drawing.Size(425, 62);
            this.lblIntroText.TabIndex = 6;
            this.lblIntroText.Text = resources.GetString("lblIntroText.Text");
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(23, 17);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(288, 24);
            this.lblTitle.TabIndex = 5;
            this.lblTitle.Text = "Welcome to the Add Host Wizard";
            // 
            // tabPageHostCreds
            // 
            this.tabPageHostCreds.Controls.Add(this.gbDebugOutput);
            this.tabPageHostCreds.Controls.Add(this.gbStep3);
            this.tabPageHostCreds.Controls.Add(this.gbStep2);
            this.tabPageHostCreds.Controls.Add(this.gbStep1);
            this.tabPageHostCreds.Location = new System.Drawing.Point(4, 22);
            this.tabPageHostCreds.Name = "tabPageHostCreds";
            this.tabPageHostCreds.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageHostCreds.Size = new System.Drawing.Size(500, 531);
            this.tabPageHostCreds.TabIndex = 1;
            this.tabPageHostCreds.Text = "Host and Credentials";
            this.tabPageHostCreds.UseVisualStyleBackColor = true;
            // 
            // gbDebugOutput
            // 
            this.gbDebugOutput.Controls.Add(this.textBoxDebug);
            this.gbDebugOutput.Location = new System.Drawing.Point(25, 386);
            this.gbDebugOutput.Name = "gbDebugOutput";
            this.gbDebugOutput.Size = new System.Drawing.Size(429, 139);
            this.gbDebugOutput.TabIndex = 61;
            this.gbDebugOutput.TabStop = false;
            this.gbDebugOutput.Text = "Information";
            // 
            // textBoxDebug
            // 
            this.textBoxDebug.Location = new System.Drawing.Point(11, 18);
            this.textBoxDebug.Multiline = true;
            this.textBoxDebug.Name = "textBoxDebug";
            this.textBoxDebug.Size = new System.Drawing.Size(407, 104);
            this.textBoxDebug.TabIndex = 61;
            // 
            // gbStep3
            // 
            this.gbStep3.Controls.Add(this.checkBoxUseHTTPS);
            this.gbStep3.Controls.Add(this.textboxEventsPath);
            this.gbStep3.Controls.Add(this.textboxActionsPath);
            this.gbStep3.Controls.Add(this.label12);
            this.gbStep3.Controls.Add(this.label13);
            this.gbStep3.Location = new System.Drawing.Point(25, 262);
            this.gbStep3.Name = "gbStep3";
            this.gbStep3.Size = new System.Drawing.Size(429, 118);
            this.gbStep3.TabIndex = 59;
            this.gbStep3.TabStop = false;
            this.gbStep3.Text = "Step 3 - Enter Custom event / action paths";
            this.gbStep3.Visible = false;
            // 
            // checkBoxUseHTTPS
            // 
            this.checkBoxUseHTTPS.AutoSize = true;
            this.checkBoxUseHTTPS.Checked = true;
            this.checkBoxUseHTTPS.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUseHTTPS.Location = new System.Drawing.Point(103, 83);
            this.checkBoxUseHTTPS.Name = "checkBoxUseHTTPS";
            this.checkBoxUseHTTPS.Size = new System.Drawing.Size(84, 17);
            this.checkBoxUseHTTPS.TabIndex = 61;
            this.checkBoxUseHTTPS.Text = "Use HTTPS";
            this.checkBoxUseHTTPS.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.checkBoxUseHTTPS.UseVisualStyleBackColor = true;
            // 
            // textboxEventsPath
            // 
            this.textboxEventsPath.Location = new System.Drawing.Point(103, 27);
            this.textboxEventsPath.Name = "textboxEventsPath";
            this.textboxEventsPath.Size = new System.Drawing.Size(229, 20);
            this.textboxEventsPath.TabIndex = 58;
            this.textboxEventsPath.Text = "com.dorlavex.xsi-events";
            // 
            // textboxActionsPath
            // 
            this.textboxActionsPath.Location = new System.Drawing.Point(103, 57);
            this.textboxActionsPath.Name = "textboxActionsPath";
            this.textboxActionsPath.Size = new System.Drawing.Size(229, 20);
            this.textboxActionsPath.TabIndex = 60;
            this.textboxActionsPath.Text = "com.dorlavex.xsi-actions";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(23, 30);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(60, 13);
            this.label12.TabIndex = 57;
            this.label12.Text = "Event Path";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(23, 60);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(62, 13);
            this.label13.TabIndex = 59;
            this.label13.Text = "Action Path";
            // 
            // gbStep2
            // 
            this.gbStep2.Controls.Add(this.btnTest2);
            this.gbStep2.Controls.Add(this.pictureBoxStep2Busy);
            this.gbStep2.Controls.Add(this.lblStep2State);
            this.gbStep2.Controls.Add(this.textBoxPassword);
            this.gbStep2.Controls.Add(this.textBoxUsername);
            this.gbStep2.Controls.Add(this.label5);
            this.gbStep2.Controls.Add(this.label6);
            this.gbStep2.Location = new System.Drawing.Point(25, 152);
            this.gbStep2.Name = "gbStep2";
            this.gbStep2.Size = new System.Drawing.Size(429, 104);
            this.gbStep2.TabIndex = 58;
            this.gbStep2.TabStop = false;
            this.gbStep2.Text = "Step 2 - Enter Call Center Supervisor Username and Password";
            this.gbStep2.Visible = false;
            // 
            // btnTest2
            // 
            this.btnTest2.Location = new System.Drawing.Point(291, 53);
            this.btnTest2.Name = "btnTest2";
            this.btnTest2.Size = new System.Drawing.Size(75, 23);
            this.btnTest2.TabIndex = 58;
            this.btnTest2.Text = "Test";
            this.btnTest2.UseVisualStyleBackColor = true;
            this.btnTest2.Click += new System.EventHandler(this.btnTest2_Click);
            // 
            // pictureBoxStep2Busy
            // 
            this.pictureBoxStep2Busy.Location = new System.Drawing.Point(373, 19);
            this.pictureBoxStep2Busy.Name = "pictureBoxStep2Busy";
            this.pictureBoxStep2Busy.Size = new System.Drawing.Size(45, 56);
            this.pictureBoxStep2Busy.TabIndex = 57;
            this.pictureBoxStep2Busy.TabStop = false;
            // 
            // lblStep2State
            // 
            this.lblStep2State.Location = new System.Drawing.Point(315, 77);
            this.lblStep2State.Name = "lblStep2State";
            this.lblStep2State.Size = new System.Drawing.Size(103, 13);
            this.lblStep2State.TabIndex = 55;
            this.lblStep2State.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(103, 55);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(182, 20);
            this.textBoxPassword.TabIndex = 56;
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Location = new System.Drawing.Point(103, 29);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(182, 20);
            this.textBoxUsername.TabIndex = 54;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(23, 58);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 13);
            this.label5.TabIndex = 55;
            this.label5.Text = "Password";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(23, 32);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(55, 13);
            this.label6.TabIndex = 53;
            this.label6.Text = "Username";
            // 
            // gbStep1
            // 
            this.gbStep1.Controls.Add(this.btnTest1);
            this.gbStep1.Controls.Add(this.pictureBoxStep1Busy);
            this.gbStep1.Controls.Add(this.lblPleaseEnterHost);
            this.gbStep1.Controls.Add(this.lblStep1State);
            this.gbStep1.Controls.Add(this.textBoxHost);
            this.gbStep1.Controls.Add(this.lblServer);
            this.gbStep1.Location = new System.Drawing.Point(25, 27);
            this.gbStep1.Name = "gbStep1";
            this.gbStep1.Size = new System.Drawing.Size(429, 118);
            this.gbStep1.TabIndex = 57;
            this.gbStep1.TabStop = false;
            this.gbStep1.Text = "Step 1 - Enter server details";
            // 
            // btnTest1
            // 
            this.btnTest1.Location = new System.Drawing.Point(292, 70);
            this.btnTest1.Name = "btnTest1";
            this.btnTest1.Size = new System.Drawing.Size(75, 23);
            this.btnTest1.TabIndex = 57;
            this.btnTest1.Text = "Test";
            this.btnTest1.UseVisualStyleBackColor = true;
            this.btnTest1.Click += new System.EventHandler(this.btnTest1_Click);
            // 
            // pictureBoxStep1Busy
            // 
            this.pictureBoxStep1Busy.Location = new System.Drawing.Point(373, 17);
            this.pictureBoxStep1Busy.Name = "pictureBoxStep1Busy";
            this.pictureBoxStep1Busy.Size = new System.Drawing.Size(45, 61);
            this.pictureBoxStep1Busy.TabIndex = 56;
            this.pictureBoxStep1Busy.TabStop = false;
            // 
            // lblPleaseEnterHost
            // 
            this.lblPleaseEnterHost.Location = new System.Drawing.Point(25, 31);
            this.lblPleaseEnterHost.Name = "lblPleaseEnterHost";
            this.lblPleaseEnterHost.Size = new System.Drawing.Size(342, 34);
            this.lblPleaseEnterHost.TabIndex = 55;
            this.lblPleaseEnterHost.Text = "Please enter the host name of your Dorlavex XSP Server - such as xsp2.xdp.dorlavex.com";
            // 
            // lblStep1State
            // 
            this.lblStep1State.Location = new System.Drawing.Point(288, 92);
            this.lblStep1State.Name = "lblStep1State";
            this.lblStep1State.Size = new System.Drawing.Size(130, 13);
            this.lblStep1State.TabIndex = 54;
            this.lblStep1State.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxHost
            // 
            this.textBoxHost.Location = new System.Drawing.Point(103, 72);
            this.textBoxHost.Name = "textBoxHost";
            this.textBoxHost.Size = new System.Drawing.Size(182, 20);
            this.textBoxHost.TabIndex = 52;
            this.textBoxHost.TextChanged += new System.EventHandler(this.textBoxHost_TextChanged);
            // 
            // lblServer
            // 
            this.lblServer.AutoSize = true;
            this.lblServer.Location = new System.Drawing.Point(25, 75);
            this.lblServer.Name = "lblServer";
            this.lblServer.Size = new System.Drawing.Size(62, 13);
            this.lblServer.TabIndex = 51;
            this.lblServer.Text = "XSP Server";
            // 
            // tabPageXSITesting
            // 
            this.tabPageXSITesting.Controls.Add(this.gbAgentSubscriptionTests);
            this.tabPageXSITesting.Controls.Add(this.qbTest2);
            this.tabPageXSITesting.Controls.Add(this.gbTest1);
            this.tabPageXSITesting.Location = new System.Drawing.Point(4, 22);
            this.tabPageXSITesting.Name = "tabPageXSITesting";
            this.tabPageXSITesting.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageXSITesting.Size = new System.Drawing.Size(500, 531);
            this.tabPageXSITesting.TabIndex = 2;
            this.tabPageXSITesting.Text = "XSI testing";
            this.tabPageXSITesting.UseVisualStyleBackColor = true;
            // 
            // gbAgentSubscriptionTests
            // 
            this.gbAgentSubscriptionTests.Controls.Add(this.btnTestAgentSubs);
            this.gbAgentSubscriptionTests.Controls.Add(this.textBoxSubErrors);
            this.gbAgentSubscriptionTests.Controls.Add(this.lblTest3);
            this.gbAgentSubscriptionTests.Location = new System.Drawing.Point(37, 278);
            this.gbAgentSubscriptionTests.Name = "gbAgentSubscriptionTests";
            this.gbAgentSubscriptionTests.Size = new System.Drawing.Size(429, 229);
            this.gbAgentSubscriptionTests.TabIndex = 66;
            this.gbAgentSubscriptionTests.TabStop = false;
            this.gbAgentSubscriptionTests.Text = "Test 3 - Register for Agent Subscriptions";
            // 
            // btnTestAgentSubs
            // 
            this.btnTestAgentSubs.Location = new System.Drawing.Point(352, 26);
            this.btnTestAgentSubs.Name = "btnTestAgentSubs";
            this.btnTestAgentSubs.Size = new System.Drawing.Size(71, 23);
            this.btnTestAgentSubs.TabIndex = 65;
            this.btnTestAgentSubs.Text = "Test";
            this.btnTestAgentSubs.UseVisualStyleBackColor = true;
            this.btnTestAgentSubs.Click += new System.EventHandler(this.btnTestAgentSubs_Click);
            // 
            // textBoxSubErrors
            // 
            this.textBoxSubErrors.Location = new System.Drawing.Point(6, 26);
            this.textBoxSubErrors.Multiline = true;
            this.textBoxSubErrors.Name = "textBoxSubErrors";
            this.textBoxSubErrors.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxSubErrors.Size = new System.Drawing.Size(340, 197);
            this.textBoxSubErrors.TabIndex = 64;
            // 
            // lblTest3
            // 
            this.lblTest3.AutoSize = true;
            this.lblTest3.Location = new System.Drawing.Point(383, 195);
            this.lblTest3.Name = "lblTest3";
            this.lblTest3.Size = new System.Drawing.Size(0, 13);
            this.lblTest3.TabIndex = 54;
            // 
            // qbTest2
            // 
            this.qbTest2.Controls.Add(this.btnTestAgent);
            this.qbTest2.Controls.Add(this.textBoxAgentRes);
            this.qbTest2.Controls.Add(this.lblTest2);
            this.qbTest2.Location = new System.Drawing.Point(37, 143);
            this.qbTest2.Name = "qbTest2";
            this.qbTest2.Size = new System.Drawing.Size(429, 118);
            this.qbTest2.TabIndex = 59;
            this.qbTest2.TabStop = false;
            this.qbTest2.Text = "Test 2 - Get list of all agents";
            // 
            // btnTestAgent
            // 
            this.btnTestAgent.Location = new System.Drawing.Point(352, 26);
            this.btnTestAgent.Name = "btnTestAgent";
            this.btnTestAgent.Size = new System.Drawing.Size(71, 23);
            this.btnTestAgent.TabIndex = 65;
            this.btnTestAgent.Text = "Test";
            this.btnTestAgent.UseVisualStyleBackColor = true;
            this.btnTestAgent.Click += new System.EventHandler(this.btnTestAgent_Click);
            // 
            // textBoxAgentRes
            // 
            this.textBoxAgentRes.Location = new System.Drawing.Point(6, 26);
            this.textBoxAgentRes.Multiline = true;
            this.textBoxAgentRes.Name = "textBoxAgentRes";
            this.textBoxAgentRes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxAgentRes.Size = new System.Drawing.Size(340, 66);
            this.textBoxAgentRes.TabIndex = 64;
            // 
            // lblTest2
            // 
            this.lblTest2.AutoSize = true;
            this.lblTest2.Location = new System.Drawing.Point(383, 91);
            this.lblTest2.Name = "lblTest2";
            this.lblTest2.Size = new System.Drawing.Size(0, 13);
            this.lblTest2.TabIndex = 54;
            // 
            // gbTest1
            // 
            this.gbTest1.Controls.Add(this.btnTestCallCenters);
            this.gbTest1.Controls.Add(this.textBoxCallCenterRes);
            this.gbTest1.Controls.Add(this.lblTest1);
            this.gbTest1.Location = new System.Drawing.Point(37, 19);
            this.gbTest1.Name = "gbTest1";
            this.gbTest1.Size = new System.Drawing.Size(429, 118);
            this.gbTest1.TabIndex = 58;
            this.gbTest1.TabStop = false;
            this.gbTest1.Text = "Test 1 - Get list of all call centers";
            // 
            // btnTestCallCenters
            // 
            this.btnTestCallCenters.Location = new System.Drawing.Point(352, 19);
            this.btnTestCallCenters.Name = "btnTestCallCenters";
            this.btnTestCallCenters.Size = new System.Drawing.Size(71, 23);
            this.btnTestCallCenters.TabIndex = 63;
            this.btnTestCallCenters.Text = "Test";
            this.btnTestCallCenters.UseVisualStyleBackColor = true;
            this.btnTestCallCenters.Click += new System.EventHandler(this.btnTestCallCenters_Click);
            // 
            // textBoxCallCenterRes
            // 
            this.textBoxCallCenterRes.Location = new System.Drawing.Point(6, 19);
            this.textBoxCallCenterRes.Multiline = true;
            this.textBoxCallCenterRes.Name = "textBoxCallCenterRes";
            this.textBoxCallCenterRes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxCallCenterRes.Size = new System.Drawing.Size(340, 66);
            this.textBoxCallCenterRes.TabIndex = 62;
            // 
            // lblTest1
            // 
            this.lblTest1.AutoSize = true;
            this.lblTest1.Location = new System.Drawing.Point(383, 91);
            this.lblTest1.Name = "lblTest1";
            this.lblTest1.Size = new System.Drawing.Size(0, 13);
            this.lblTest1.TabIndex = 54;
            // 
            // tabPageLayout
            // 
            this.tabPageLayout.Controls.Add(this.groupBox2);
            this.tabPageLayout.Controls.Add(this.groupBox1);
            this.tabPageLayout.Location = new System.Drawing.Point(4, 22);
            this.tabPageLayout.Name = "tabPageLayout";
            this.tabPageLayout.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageLayout.Size = new System.Drawing.Size(500, 531);
            this.tabPageLayout.TabIndex = 3;
            this.tabPageLayout.Text = "Layout";
            this.tabPageLayout.UseVisualStyleBackColor = true;
            this.tabPageLayout.Enter += new System.EventHandler(this.tabPageLayout_Enter);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnSelectCallCenterFiltering);
            this.groupBox2.Controls.Add(this.textBoxCCFilteringList);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Location = new System.Drawing.Point(37, 185);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(429, 127);
            this.groupBox2.TabIndex = 58;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Call Center Filtering";
            // 
            // btnSelectCallCenterFiltering
            // 
            this.btnSelectCallCenterFiltering.Location = new System.Drawing.Point(312, 51);
            this.btnSelectCallCenterFiltering.Name = "btnSelectCallCenterFiltering";
            this.btnSelectCallCenterFiltering.Size = new System.Drawing.Size(56, 23);
            this.btnSelectCallCenterFiltering.TabIndex = 58;
            this.btnSelectCallCenterFiltering.Text = "Select";
            this.btnSelectCallCenterFiltering.UseVisualStyleBackColor = true;
            this.btnSelectCallCenterFiltering.Click += new System.EventHandler(this.btnSelectCallCenterFiltering_Click);
            // 
            // textBoxCCFilteringList
            // 
            this.textBoxCCFilteringList.Enabled = false;
            this.textBoxCCFilteringList.Location = new System.Drawing.Point(158, 53);
            this.textBoxCCFilteringList.Name = "textBoxCCFilteringList";
            this.textBoxCCFilteringList.Size = new System.Drawing.Size(148, 20);
            this.textBoxCCFilteringList.TabIndex = 57;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(55, 56);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(97, 13);
            this.label11.TabIndex = 56;
            this.label11.Text = "Call Center Filtering";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBoxLayoutsList);
            this.groupBox1.Controls.Add(this.btnChooseLayouts);
            this.groupBox1.Controls.Add(this.label18);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.comboBoxAlternateTime);
            this.groupBox1.Location = new System.Drawing.Point(37, 36);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(429, 127);
            this.groupBox1.TabIndex = 57;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Choose Your Wallboard Layout";
            // 
            // textBoxLayoutsList
            // 
            this.textBoxLayoutsList.Enabled = false;
            this.textBoxLayoutsList.Location = new System.Drawing.Point(111, 45);
            this.textBoxLayoutsList.Name = "textBoxLayoutsList";
            this.textBoxLayoutsList.Size = new System.Drawing.Size(195, 20);
            this.textBoxLayoutsList.TabIndex = 58;
            // 
            // btnChooseLayouts
            // 
            this.btnChooseLayouts.Location = new System.Drawing.Point(312, 43);
            this.btnChooseLayouts.Name = "btnChooseLayouts";
            this.btnChooseLayouts.Size = new System.Drawing.Size(56, 23);
            this.btnChooseLayouts.TabIndex = 57;
            this.btnChooseLayouts.Text = "Select";
            this.btnChooseLayouts.UseVisualStyleBackColor = true;
            this.btnChooseLayouts.Click += new System.EventHandler(this.btnChooseLayouts_Click);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(55, 75);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(112, 13);
            this.label18.TabIndex = 56;
            this.label18.Text = "Layout Switch Interval";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(55, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.TabIndex = 51;
            this.label1.Text = "Layout(s)";
            // 
            // comboBoxAlternateTime
            // 
            this.comboBoxAlternateTime.FormattingEnabled = true;
            this.comboBoxAlternateTime.Location = new System.Drawing.Point(173, 72);
            this.comboBoxAlternateTime.Name = "comboBoxAlternateTime";
            this.comboBoxAlternateTime.Size = new System.Drawing.Size(195, 21);
            this.comboBoxAlternateTime.TabIndex = 53;
            // 
            // frmHostWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(737, 604);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.pnlBottom);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmHostWizard";
            this.Text = "Host Wizard";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmHostWizard_FormClosed);
            this.pnlBottom.ResumeLayout(false);
            this.pnlLeft.ResumeLayout(false);
            this.pnlLeft.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.pnlContent.ResumeLayout(false);
            this.tabControlPages.ResumeLayout(false);
            this.tabPageWelcome.ResumeLayout(false);
            this.tabPageWelcome.PerformLayout();
            this.tabPageHostCreds.ResumeLayout(false);
            this.gbDebugOutput.ResumeLayout(false);
            this.gbDebugOutput.PerformLayout();
            this.gbStep3.ResumeLayout(false);
            this.gbStep3.PerformLayout();
            this.gbStep2.ResumeLayout(false);
            this.gbStep2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStep2Busy)).EndInit();
            this.gbStep1.ResumeLayout(false);
            this.gbStep1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStep1Busy)).EndInit();
            this.tabPageXSITesting.ResumeLayout(false);
            this.gbAgentSubscriptionTests.ResumeLayout(false);
            this.gbAgentSubscriptionTests.PerformLayout();
            this.qbTest2.ResumeLayout(false);
            this.qbTest2.PerformLayout();
            this.gbTest1.ResumeLayout(false);
            this.gbTest1.PerformLayout();
            this.tabPageLayout.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.Panel pnlContent;
        private CustomControls.CustomTabControl tabControlPages;
        private System.Windows.Forms.TabPage tabPageWelcome;
        private System.Windows.Forms.Label lblIntroText;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.TabPage tabPageXSITesting;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabPage tabPageHostCreds;
        private System.Windows.Forms.GroupBox gbStep3;
        private System.Windows.Forms.TextBox textboxEventsPath;
        private System.Windows.Forms.TextBox textboxActionsPath;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.GroupBox gbStep2;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBoxUsername;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox gbStep1;
        private System.Windows.Forms.TextBox textBoxHost;
        private System.Windows.Forms.Label lblServer;
        private System.Windows.Forms.GroupBox gbDebugOutput;
        private System.Windows.Forms.TextBox textBoxDebug;
        private System.Windows.Forms.Label lblStep2State;
        private System.Windows.Forms.Label lblStep1State;
        private System.Windows.Forms.GroupBox qbTest2;
        private System.Windows.Forms.Label lblTest2;
        private System.Windows.Forms.GroupBox gbTest1;
        private System.Windows.Forms.TextBox textBoxCallCenterRes;
        private System.Windows.Forms.Label lblTest1;
        private System.Windows.Forms.Button btnTestCallCenters;
        private System.Windows.Forms.Button btnTestAgent;
        private System.Windows.Forms.TextBox textBoxAgentRes;
        private System.Windows.Forms.GroupBox gbAgentSubscriptionTests;
        private System.Windows.Forms.Button btnTestAgentSubs;
        private System.Windows.Forms.TextBox textBoxSubErrors;
        private System.Windows.Forms.Label lblTest3;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblPleaseEnterHost;
        private System.Windows.Forms.PictureBox pictureBoxStep1Busy;
        private System.Windows.Forms.PictureBox pictureBoxStep2Busy;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btnTest2;
        private System.Windows.Forms.Button btnTest1;
        private System.Windows.Forms.TabPage tabPageLayout;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxAlternateTime;
        private System.Windows.Forms.TextBox textBoxLayoutsList;
        private System.Windows.Forms.Button btnChooseLayouts;
        private System.Windows.Forms.Button btnSelectCallCenterFiltering;
        private System.Windows.Forms.TextBox textBoxCCFilteringList;
        private System.Windows.Forms.CheckBox checkBoxUseHTTPS;
    }
}
