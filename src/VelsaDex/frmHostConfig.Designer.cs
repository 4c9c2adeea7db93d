namespace VelsaDex {
    partial class frmHostConfig {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmHostConfig));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.tabPageWallboardSettings = new System.Windows.Forms.TabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label17 = new System.Windows.Forms.Label();
            this.textBoxCallAnswerTime = new System.Windows.Forms.TextBox();
            this.textBoxLowNE = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.panelSLAHighColor = new System.Windows.Forms.Panel();
            this.textBoxHighNE = new System.Windows.Forms.TextBox();
            this.panelSLAMedColour = new System.Windows.Forms.Panel();
            this.textBoxHighSLA = new System.Windows.Forms.TextBox();
            this.panelSLALowColor = new System.Windows.Forms.Panel();
            this.textBoxLowSLA = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.pnlMediumColour = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxCallCountHigh = new System.Windows.Forms.TextBox();
            this.textBoxCallCountLow = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.pnlHighColour = new System.Windows.Forms.Panel();
            this.textBoxCallWaitHigh = new System.Windows.Forms.TextBox();
            this.pnlLowColour = new System.Windows.Forms.Panel();
            this.textBoxCallWaitLow = new System.Windows.Forms.TextBox();
            this.tabPageHostConfig = new System.Windows.Forms.TabPage();
            this.btnWebexOAuth = new System.Windows.Forms.Button();
            this.checkBoxWebex = new System.Windows.Forms.CheckBox();
            this.btnSelectCallCenterFiltering = new System.Windows.Forms.Button();
            this.textBoxCCFilteringList = new System.Windows.Forms.TextBox();
            this.textBoxLayoutsList = new System.Windows.Forms.TextBox();
            this.btnChooseLayouts = new System.Windows.Forms.Button();
            this.label18 = new System.Windows.Forms.Label();
            this.comboBoxAlternateTime = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxPort = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.textBoxHost = new System.Windows.Forms.TextBox();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblServer = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageAdvanced = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.checkBoxUseHTTPS = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteOldLogs = new System.Windows.Forms.CheckBox();
            this.checkBoxForceReconnectOnAgentSubErrors = new System.Windows.Forms.CheckBox();
            this.checkBoxIgnoreSSLErrors = new System.Windows.Forms.CheckBox();
            this.checkBoxSubErrorNotification = new System.Windows.Forms.CheckBox();
            this.cbDisableLogging = new System.Windows.Forms.CheckBox();
            this.checkBoxXSIUsernameFix = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textboxEventsPath = new System.Windows.Forms.TextBox();
            this.textboxActionsPath = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.btnOpenWizard = new System.Windows.Forms.Button();
            this.tabPageWallboardSettings.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPageHostConfig.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageAdvanced.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(206, 302);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 32;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(287, 302);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 31;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // tabPageWallboardSettings
            // 
            this.tabPageWallboardSettings.Controls.Add(this.groupBox4);
            this.tabPageWallboardSettings.Controls.Add(this.groupBox1);
            this.tabPageWallboardSettings.Location = new System.Drawing.Point(4, 22);
            this.tabPageWallboardSettings.Name = "tabPageWallboardSettings";
            this.tabPageWallboardSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageWallboardSettings.Size = new System.Drawing.Size(344, 258);
            this.tabPageWallboardSettings.TabIndex = 1;
            this.tabPageWallboardSettings.Text = "Thresholds";
            this.tabPageWallboardSettings.UseVisualStyleBackColor = true;
            this.tabPageWallboardSettings.Enter += new System.EventHandler(this.tabPageWallboardSettings_Enter);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label17);
            this.groupBox4.Controls.Add(this.textBoxCallAnswerTime);
            this.groupBox4.Controls.Add(this.textBoxLowNE);
            this.groupBox4.Controls.Add(this.label16);
            this.groupBox4.Controls.Add(this.label15);
            this.groupBox4.Controls.Add(this.label14);
            this.groupBox4.Controls.Add(this.panelSLAHighColor);
            this.groupBox4.Controls.Add(this.textBoxHighNE);
            this.groupBox4.Controls.Add(this.panelSLAMedColour);
            this.groupBox4.Controls.Add(this.textBoxHighSLA);
            this.groupBox4.Controls.Add(this.panelSLALowColor);
            this.groupBox4.Controls.Add(this.textBoxLowSLA);
            this.groupBox4.Location = new System.Drawing.Point(6, 124);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(332, 127);
            this.groupBox4.TabIndex = 11;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "SLA";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(6, 98);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(137, 13);
            this.label17.TabIndex = 21;
            this.label17.Text = "Call Answer Time (seconds)";
            // 
            // textBoxCallAnswerTime
            // 
            this.textBoxCallAnswerTime.Location = new System.Drawing.Point(260, 98);
            this.textBoxCallAnswerTime.Name = "textBoxCallAnswerTime";
            this.textBoxCallAnswerTime.Size = new System.Drawing.Size(66, 20);
            this.textBoxCallAnswerTime.TabIndex = 20;
            this.textBoxCallAnswerTime.Text = "15";
            // 
            // textBoxLowNE
            // 
            this.textBoxLowNE.Enabled = false;
            this.textBoxLowNE.Location = new System.Drawing.Point(214, 45);
            this.textBoxLowNE.Name = "textBoxLowNE";
            this.textBoxLowNE.Size = new System.Drawing.Size(40, 20);
            this.textBoxLowNE.TabIndex = 19;
            this.textBoxLowNE.Text = "90";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(6, 72);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(66, 13);
            this.label16.TabIndex = 18;
            this.label16.Text = "Greater than";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(6, 45);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(49, 13);
            this.label15.TabIndex = 17;
            this.label15.Text = "Between";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(6, 20);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(94, 13);
            this.label14.TabIndex = 16;
            this.label14.Text = "Less than or equal";
            // 
            // panelSLAHighColor
            // 
            this.panelSLAHighColor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(87)))), ((int)(((byte)(50)))));
            this.panelSLAHighColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSLAHighColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.panelSLAHighColor.Location = new System.Drawing.Point(306, 72);
            this.panelSLAHighColor.Name = "panelSLAHighColor";
            this.panelSLAHighColor.Size = new System.Drawing.Size(20, 20);
            this.panelSLAHighColor.TabIndex = 15;
            this.panelSLAHighColor.Click += new System.EventHandler(this.panelSLAHighColor_Click);
            // 
            // textBoxHighNE
            // 
            this.textBoxHighNE.Enabled = false;
            this.textBoxHighNE.Location = new System.Drawing.Point(260, 45);
            this.textBoxHighNE.Name = "textBoxHighNE";
            this.textBoxHighNE.Size = new System.Drawing.Size(40, 20);
            this.textBoxHighNE.TabIndex = 14;
            this.textBoxHighNE.Text = "95";
            // 
            // panelSLAMedColour
            // 
            this.panelSLAMedColour.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(139)))), ((int)(((byte)(0)))));
            this.panelSLAMedColour.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSLAMedColour.Cursor = System.Windows.Forms.Cursors.Hand;
            this.panelSLAMedColour.Location = new System.Drawing.Point(306, 45);
            this.panelSLAMedColour.Name = "panelSLAMedColour";
            this.panelSLAMedColour.Size = new System.Drawing.Size(20, 20);
            this.panelSLAMedColour.TabIndex = 15;
            this.panelSLAMedColour.Click += new System.EventHandler(this.panelSLAMedColour_Click);
            // 
            // textBoxHighSLA
            // 
            this.textBoxHighSLA.Location = new System.Drawing.Point(260, 72);
            this.textBoxHighSLA.Name = "textBoxHighSLA";
            this.textBoxHighSLA.Size = new System.Drawing.Size(40, 20);
            this.textBoxHighSLA.TabIndex = 14;
            this.textBoxHighSLA.Text = "95";
            this.textBoxHighSLA.TextChanged += new System.EventHandler(this.textBoxHighSLA_TextChanged);
            // 
            // panelSLALowColor
            // 
            this.panelSLALowColor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(41)))), ((int)(((byte)(28)))));
            this.panelSLALowColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSLALowColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.panelSLALowColor.Location = new System.Drawing.Point(306, 20);
            this.panelSLALowColor.Name = "panelSLALowColor";
            this.panelSLALowColor.Size = new System.Drawing.Size(20, 20);
            this.panelSLALowColor.TabIndex = 13;
            this.panelSLALowColor.Click += new System.EventHandler(this.panelSLALowColor_Click);
            // 
            // textBoxLowSLA
            // 
            this.textBoxLowSLA.Location = new System.Drawing.Point(260, 20);
            this.textBoxLowSLA.Name = "textBoxLowSLA";
            this.textBoxLowSLA.Size = new System.Drawing.Size(40, 20);
            this.textBoxLowSLA.TabIndex = 12;
            this.textBoxLowSLA.Text = "90";
            this.textBoxLowSLA.TextChanged += new System.EventHandler(this.textBoxLowSLA_TextChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.pnlMediumColour);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.textBoxCallCountHigh);
            this.groupBox1.Controls.Add(this.textBoxCallCountLow);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.pnlHighColour);
            this.groupBox1.Controls.Add(this.textBoxCallWaitHigh);
            this.groupBox1.Controls.Add(this.pnlLowColour);
            this.groupBox1.Controls.Add(this.textBoxCallWaitLow);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(332, 112);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Colors";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(179, 26);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(79, 13);
            this.label10.TabIndex = 19;
            this.label10.Text = "Medium to high";
            // 
            // pnlMediumColour
            // 
            this.pnlMediumColour.BackColor = System.Drawing.Color.Orange;
            this.pnlMediumColour.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMediumColour.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlMediumColour.Location = new System.Drawing.Point(148, 19);
            this.pnlMediumColour.Name = "pnlMediumColour";
            this.pnlMediumColour.Size = new System.Drawing.Size(20, 20);
            this.pnlMediumColour.TabIndex = 14;
            this.pnlMediumColour.Click += new System.EventHandler(this.pnlMediumColour_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(32, 26);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(78, 13);
            this.label9.TabIndex = 18;
            this.label9.Text = "Low to medium";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(107, 84);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(120, 13);
            this.label8.TabIndex = 17;
            this.label8.Text = "Call Count Range (calls)";
            // 
            // textBoxCallCountHigh
            // 
            this.textBoxCallCountHigh.Location = new System.Drawing.Point(286, 83);
            this.textBoxCallCountHigh.Name = "textBoxCallCountHigh";
            this.textBoxCallCountHigh.Size = new System.Drawing.Size(40, 20);
            this.textBoxCallCountHigh.TabIndex = 16;
            this.textBoxCallCountHigh.Text = "10";
            // 
            // textBoxCallCountLow
            // 
            this.textBoxCallCountLow.Enabled = false;
            this.textBoxCallCountLow.Location = new System.Drawing.Point(6, 83);
            this.textBoxCallCountLow.Name = "textBoxCallCountLow";
            this.textBoxCallCountLow.Size = new System.Drawing.Size(40, 20);
            this.textBoxCallCountLow.TabIndex = 15;
            this.textBoxCallCountLow.Text = "0";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(93, 54);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(147, 13);
            this.label7.TabIndex = 14;
            this.label7.Text = "Call Waiting Range (seconds)";
            // 
            // pnlHighColour
            // 
            this.pnlHighColour.BackColor = System.Drawing.Color.Red;
            this.pnlHighColour.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlHighColour.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlHighColour.Location = new System.Drawing.Point(306, 19);
            this.pnlHighColour.Name = "pnlHighColour";
            this.pnlHighColour.Size = new System.Drawing.Size(20, 20);
            this.pnlHighColour.TabIndex = 13;
            this.pnlHighColour.Click += new System.EventHandler(this.pnlHighColour_Click);
            // 
            // textBoxCallWaitHigh
            // 
            this.textBoxCallWaitHigh.Location = new System.Drawing.Point(286, 51);
            this.textBoxCallWaitHigh.Name = "textBoxCallWaitHigh";
            this.textBoxCallWaitHigh.Size = new System.Drawing.Size(40, 20);
            this.textBoxCallWaitHigh.TabIndex = 12;
            this.textBoxCallWaitHigh.Text = "30";
            // 
            // pnlLowColour
            // 
            this.pnlLowColour.BackColor = System.Drawing.Color.GreenYellow;
            this.pnlLowColour.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlLowColour.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlLowColour.Location = new System.Drawing.Point(6, 19);
            this.pnlLowColour.Name = "pnlLowColour";
            this.pnlLowColour.Size = new System.Drawing.Size(20, 20);
            this.pnlLowColour.TabIndex = 11;
            this.pnlLowColour.Click += new System.EventHandler(this.pnlLowColour_Click);
            // 
            // textBoxCallWaitLow
            // 
            this.textBoxCallWaitLow.Enabled = false;
            this.textBoxCallWaitLow.Location = new System.Drawing.Point(6, 51);
            this.textBoxCallWaitLow.Name = "textBoxCallWaitLow";
            this.textBoxCallWaitLow.Size = new System.Drawing.Size(40, 20);
            this.textBoxCallWaitLow.TabIndex = 10;
            this.textBoxCallWaitLow.Text = "0";
            // 
            // tabPageHostConfig
            // 
            this.tabPageHostConfig.Controls.Add(this.btnWebexOAuth);
            this.tabPageHostConfig.Controls.Add(this.checkBoxWebex);
            this.tabPageHostConfig.Controls.Add(this.btnSelectCallCenterFiltering);
            this.tabPageHostConfig.Controls.Add(this.textBoxCCFilteringList);
            this.tabPageHostConfig.Controls.Add(this.textBoxLayoutsList);
            this.tabPageHostConfig.Controls.Add(this.btnChooseLayouts);
            this.tabPageHostConfig.Controls.Add(this.label18);
            this.tabPageHostConfig.Controls.Add(this.comboBoxAlternateTime);
            this.tabPageHostConfig.Controls.Add(this.label11);
            this.tabPageHostConfig.Controls.Add(this.label6);
            this.tabPageHostConfig.Controls.Add(this.textBoxPort);
            this.tabPageHostConfig.Controls.Add(this.textBoxPassword);
            this.tabPageHostConfig.Controls.Add(this.textBoxUsername);
            this.tabPageHostConfig.Controls.Add(this.textBoxHost);
            this.tabPageHostConfig.Controls.Add(this.textBoxName);
            this.tabPageHostConfig.Controls.Add(this.label5);
            this.tabPageHostConfig.Controls.Add(this.labelPassword);
            this.tabPageHostConfig.Controls.Add(this.label3);
            this.tabPageHostConfig.Controls.Add(this.lblServer);
            this.tabPageHostConfig.Controls.Add(this.label1);
            this.tabPageHostConfig.Location = new System.Drawing.Point(4, 22);
            this.tabPageHostConfig.Name = "tabPageHostConfig";
            this.tabPageHostConfig.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageHostConfig.Size = new System.Drawing.Size(344, 258);
            this.tabPageHostConfig.TabIndex = 0;
            this.tabPageHostConfig.Text = "Host Configuration";
            this.tabPageHostConfig.UseVisualStyleBackColor = true;
            // 
            // btnSelectCallCenterFiltering
            // 
            this.btnSelectCallCenterFiltering.Location = new System.Drawing.Point(271, 172);
            this.btnSelectCallCenterFiltering.Name = "btnSelectCallCenterFiltering";
            this.btnSelectCallCenterFiltering.Size = new System.Drawing.Size(56, 23);
            this.btnSelectCallCenterFiltering.TabIndex = 55;
            this.btnSelectCallCenterFiltering.Text = "Select";
            this.btnSelectCallCenterFiltering.UseVisualStyleBackColor = true;
            this.btnSelectCallCenterFiltering.Click += new System.EventHandler(this.btnSelectCallCenterFiltering_Click);
            // 
            // textBoxCCFilteringList
            // 
            this.textBoxCCFilteringList.Enabled = false;
            this.textBoxCCFilteringList.Location = new System.Drawing.Point(109, 175);
            this.textBoxCCFilteringList.Name = "textBoxCCFilteringList";
            this.textBoxCCFilteringList.Size = new System.Drawing.Size(156, 20);
            this.textBoxCCFilteringList.TabIndex = 54;
            this.textBoxCCFilteringList.TextChanged += new System.EventHandler(this.textBoxCCFilteringList_TextChanged);
            // 
            // textBoxLayoutsList
            // 
            this.textBoxLayoutsList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLayoutsList.Enabled = false;
            this.textBoxLayoutsList.Location = new System.Drawing.Point(70, 120);
            this.textBoxLayoutsList.Name = "textBoxLayoutsList";
            this.textBoxLayoutsList.Size = new System.Drawing.Size(195, 20);
            this.textBoxLayoutsList.TabIndex = 52;
            // 
            // btnChooseLayouts
            // 
            this.btnChooseLayouts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChooseLayouts.Location = new System.Drawing.Point(272, 118);
            this.btnChooseLayouts.Name = "btnChooseLayouts";
            this.btnChooseLayouts.Size = new System.Drawing.Size(56, 23);
            this.btnChooseLayouts.TabIndex = 51;
            this.btnChooseLayouts.Text = "Select";
            this.btnChooseLayouts.UseVisualStyleBackColor = true;
            this.btnChooseLayouts.Click += new System.EventHandler(this.btnChooseLayouts_Click);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(6, 149);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(112, 13);
            this.label18.TabIndex = 50;
            this.label18.Text = "Layout Switch Interval";
            // 
            // comboBoxAlternateTime
            // 
            this.comboBoxAlternateTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxAlternateTime.FormattingEnabled = true;
            this.comboBoxAlternateTime.Location = new System.Drawing.Point(128, 146);
            this.comboBoxAlternateTime.Name = "comboBoxAlternateTime";
            this.comboBoxAlternateTime.Size = new System.Drawing.Size(200, 21);
            this.comboBoxAlternateTime.TabIndex = 47;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 177);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(97, 13);
            this.label11.TabIndex = 46;
            this.label11.Text = "Call Center Filtering";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 122);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(44, 13);
            this.label6.TabIndex = 42;
            this.label6.Text = "Layouts";
            // 
            // textBoxPort
            // 
            this.textBoxPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPort.Location = new System.Drawing.Point(209, 201);
            this.textBoxPort.Name = "textBoxPort";
            this.textBoxPort.Size = new System.Drawing.Size(119, 20);
            this.textBoxPort.TabIndex = 40;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPassword.Location = new System.Drawing.Point(70, 93);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(258, 20);
            this.textBoxPassword.TabIndex = 38;
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxUsername.Location = new System.Drawing.Point(70, 65);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(258, 20);
            this.textBoxUsername.TabIndex = 36;
            // 
            // textBoxHost
            // 
            this.textBoxHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxHost.Location = new System.Drawing.Point(70, 36);
            this.textBoxHost.Name = "textBoxHost";
            this.textBoxHost.Size = new System.Drawing.Size(258, 20);
            this.textBoxHost.TabIndex = 34;
            this.textBoxHost.TextChanged += new System.EventHandler(this.textBoxHost_TextChanged);
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxName.Location = new System.Drawing.Point(70, 9);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(257, 20);
            this.textBoxName.TabIndex = 32;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 204);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(83, 13);
            this.label5.TabIndex = 39;
            this.label5.Text = "Web server port";
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(6, 96);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(53, 13);
            this.labelPassword.TabIndex = 37;
            this.labelPassword.Text = "Password";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 68);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 13);
            this.label3.TabIndex = 35;
            this.label3.Text = "Username";
            // 
            // lblServer
            // 
            this.lblServer.AutoSize = true;
            this.lblServer.Location = new System.Drawing.Point(6, 39);
            this.lblServer.Name = "lblServer";
            this.lblServer.Size = new System.Drawing.Size(62, 13);
            this.lblServer.TabIndex = 33;
            this.lblServer.Text = "XSP Server";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 31;
            this.label1.Text = "Name";
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPageHostConfig);
            this.tabControl1.Controls.Add(this.tabPageWallboardSettings);
            this.tabControl1.Controls.Add(this.tabPageAdvanced);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(352, 284);
            this.tabControl1.TabIndex = 15;
            // 
            // tabPageAdvanced
            // 
            this.tabPageAdvanced.Controls.Add(this.groupBox3);
            this.tabPageAdvanced.Controls.Add(this.groupBox2);
            this.tabPageAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tabPageAdvanced.Name = "tabPageAdvanced";
            this.tabPageAdvanced.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAdvanced.Size = new System.Drawing.Size(344, 258);
            this.tabPageAdvanced.TabIndex = 2;
            this.tabPageAdvanced.Text = "Advanced";
            this.tabPageAdvanced.UseVisualStyleBackColor = true;
            this.tabPageAdvanced.Enter += new System.EventHandler(this.tabPageAdvanced_Enter);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.checkBoxUseHTTPS);
            this.groupBox3.Controls.Add(this.checkBoxDeleteOldLogs);
            this.groupBox3.Controls.Add(this.checkBoxForceReconnectOnAgentSubErrors);
            this.groupBox3.Controls.Add(this.checkBoxIgnoreSSLErrors);
            this.groupBox3.Controls.Add(this.checkBoxSubErrorNotification);
            this.groupBox3.Controls.Add(this.cbDisableLogging);
            this.groupBox3.Controls.Add(this.checkBoxXSIUsernameFix);
            this.groupBox3.Location = new System.Drawing.Point(6, 97);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(332, 155);
            this.groupBox3.TabIndex = 50;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Advanced Settings";
            // 
            // checkBoxUseHTTPS
            // 
            this.checkBoxUseHTTPS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxUseHTTPS.AutoSize = true;
            this.checkBoxUseHTTPS.Checked = true;
            this.checkBoxUseHTTPS.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUseHTTPS.Location = new System.Drawing.Point(12, 19);
            this.checkBoxUseHTTPS.Name = "checkBoxUseHTTPS";
            this.checkBoxUseHTTPS.Size = new System.Drawing.Size(84, 17);
            this.checkBoxUseHTTPS.TabIndex = 51;
            this.checkBoxUseHTTPS.Text = "Use HTTPS";
            this.checkBoxUseHTTPS.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.checkBoxUseHTTPS.UseVisualStyleBackColor = true;
            // 
            // checkBoxDeleteOldLogs
            // 
            this.checkBoxDeleteOldLogs.AutoSize = true;
            this.checkBoxDeleteOldLogs.Checked = true;
            this.checkBoxDeleteOldLogs.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDeleteOldLogs.Location = new System.Drawing.Point(12, 134);
            this.checkBoxDeleteOldLogs.Name = "checkBoxDeleteOldLogs";
            this.checkBoxDeleteOldLogs.Size = new System.Drawing.Size(144, 17);
            this.checkBoxDeleteOldLogs.TabIndex = 50;
            this.checkBoxDeleteOldLogs.Text = "Delete Logs After 3 Days";
            this.checkBoxDeleteOldLogs.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.checkBoxDeleteOldLogs.UseVisualStyleBackColor = true;
            // 
            // checkBoxForceReconnectOnAgentSubErrors
            // 
            this.checkBoxForceReconnectOnAgentSubErrors.AutoSize = true;
            this.checkBoxForceReconnectOnAgentSubErrors.Location = new System.Drawing.Point(12, 111);
            this.checkBoxForceReconnectOnAgentSubErrors.Name = "checkBoxForceReconnectOnAgentSubErrors";
            this.checkBoxForceReconnectOnAgentSubErrors.Size = new System.Drawing.Size(246, 17);
            this.checkBoxForceReconnectOnAgentSubErrors.TabIndex = 49;
            this.checkBoxForceReconnectOnAgentSubErrors.Text = "Force Reconnect on Agent Subscription Errors";
            this.checkBoxForceReconnectOnAgentSubErrors.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.checkBoxForceReconnectOnAgentSubErrors.UseVisualStyleBackColor = true;
            // 
            // checkBoxIgnoreSSLErrors
            // 
            this.checkBoxIgnoreSSLErrors.AutoSize = true;
            this.checkBoxIgnoreSSLErrors.Location = new System.Drawing.Point(12, 88);
            this.checkBoxIgnoreSSLErrors.Name = "checkBoxIgnoreSSLErrors";
            this.checkBoxIgnoreSSLErrors.Size = new System.Drawing.Size(109, 17);
            this.checkBoxIgnoreSSLErrors.TabIndex = 48;
            this.checkBoxIgnoreSSLErrors.Text = "Ignore SSL Errors";
            this.checkBoxIgnoreSSLErrors.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.checkBoxIgnoreSSLErrors.UseVisualStyleBackColor = true;
            // 
            // checkBoxSubErrorNotification
            // 
            this.checkBoxSubErrorNotification.AutoSize = true;
            this.checkBoxSubErrorNotification.Location = new System.Drawing.Point(12, 65);
            this.checkBoxSubErrorNotification.Name = "checkBoxSubErrorNotification";
            this.checkBoxSubErrorNotification.Size = new System.Drawing.Size(160, 17);
            this.checkBoxSubErrorNotification.TabIndex = 47;
            this.checkBoxSubErrorNotification.Text = "Subscription Debug Logging";
            this.checkBoxSubErrorNotification.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.checkBoxSubErrorNotification.UseVisualStyleBackColor = true;
            // 
            // cbDisableLogging
            // 
            this.cbDisableLogging.AutoSize = true;
            this.cbDisableLogging.Location = new System.Drawing.Point(12, 42);
            this.cbDisableLogging.Name = "cbDisableLogging";
            this.cbDisableLogging.Size = new System.Drawing.Size(102, 17);
            this.cbDisableLogging.TabIndex = 46;
            this.cbDisableLogging.Text = "Disable Logging";
            this.cbDisableLogging.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.cbDisableLogging.UseVisualStyleBackColor = true;
            // 
            // checkBoxXSIUsernameFix
            // 
            this.checkBoxXSIUsernameFix.AutoSize = true;
            this.checkBoxXSIUsernameFix.Location = new System.Drawing.Point(169, 19);
            this.checkBoxXSIUsernameFix.Name = "checkBoxXSIUsernameFix";
            this.checkBoxXSIUsernameFix.Size = new System.Drawing.Size(166, 17);
            this.checkBoxXSIUsernameFix.TabIndex = 45;
            this.checkBoxXSIUsernameFix.Text = "XSI User fix - DEPRECIATED";
            this.checkBoxXSIUsernameFix.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.checkBoxXSIUsernameFix.UseVisualStyleBackColor = true;
            this.checkBoxXSIUsernameFix.Visible = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.textboxEventsPath);
            this.groupBox2.Controls.Add(this.textboxActionsPath);
            this.groupBox2.Controls.Add(this.label12);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Location = new System.Drawing.Point(6, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(332, 85);
            this.groupBox2.TabIndex = 49;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Custom XSI Paths";
            // 
            // textboxEventsPath
            // 
            this.textboxEventsPath.Location = new System.Drawing.Point(76, 22);
            this.textboxEventsPath.Name = "textboxEventsPath";
            this.textboxEventsPath.Size = new System.Drawing.Size(250, 20);
            this.textboxEventsPath.TabIndex = 46;
            // 
            // textboxActionsPath
            // 
            this.textboxActionsPath.Location = new System.Drawing.Point(76, 52);
            this.textboxActionsPath.Name = "textboxActionsPath";
            this.textboxActionsPath.Size = new System.Drawing.Size(250, 20);
            this.textboxActionsPath.TabIndex = 48;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(9, 25);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(60, 13);
            this.label12.TabIndex = 45;
            this.label12.Text = "Event Path";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(9, 55);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(62, 13);
            this.label13.TabIndex = 47;
            this.label13.Text = "Action Path";
            // 
            // btnOpenWizard
            // 
            this.btnOpenWizard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOpenWizard.Location = new System.Drawing.Point(12, 302);
            this.btnOpenWizard.Name = "btnOpenWizard";
            this.btnOpenWizard.Size = new System.Drawing.Size(92, 23);
            this.btnOpenWizard.TabIndex = 46;
            this.btnOpenWizard.Text = "Test Settings";
            this.btnOpenWizard.UseVisualStyleBackColor = true;
            this.btnOpenWizard.Click += new System.EventHandler(this.btnOpenWizard_Click);
            // 
            // checkBoxWebex
            // 
            this.checkBoxWebex.AutoSize = true;
            this.checkBoxWebex.Location = new System.Drawing.Point(9, 229);
            this.checkBoxWebex.Name = "checkBoxWebex";
            this.checkBoxWebex.Size = new System.Drawing.Size(60, 17);
            this.checkBoxWebex.TabIndex = 56;
            this.checkBoxWebex.Text = "Webex";
            this.checkBoxWebex.UseVisualStyleBackColor = true;
            this.checkBoxWebex.CheckedChanged += new System.EventHandler(this.checkBoxWebex_CheckedChanged);
            // 
            // btnWebexOAuth
            // 
            this.btnWebexOAuth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnWebexOAuth.Location = new System.Drawing.Point(271, 64);
            this.btnWebexOAuth.Name = "btnWebexOAuth";
            this.btnWebexOAuth.Size = new System.Drawing.Size(56, 23);
            this.btnWebexOAuth.TabIndex = 57;
            this.btnWebexOAuth.Text = "Login";
            this.btnWebexOAuth.UseVisualStyleBackColor = true;
            this.btnWebexOAuth.Visible = false;
            this.btnWebexOAuth.Click += new System.EventHandler(this.btnWebexOAuth_Click);
            // 
            // frmHostConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(376, 332);
            this.Controls.Add(this.btnOpenWizard);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmHostConfig";
            this.Text = "Edit";
            this.tabPageWallboardSettings.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPageHostConfig.ResumeLayout(false);
            this.tabPageHostConfig.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPageAdvanced.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.TabPage tabPageWallboardSettings;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Panel pnlMediumColour;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox textBoxCallCountHigh;
        private System.Windows.Forms.TextBox textBoxCallCountLow;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Panel pnlHighColour;
        private System.Windows.Forms.TextBox textBoxCallWaitHigh;
        private System.Windows.Forms.Panel pnlLowColour;
        private System.Windows.Forms.TextBox textBoxCallWaitLow;
        private System.Windows.Forms.TabPage tabPageHostConfig;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxPort;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBoxUsername;
        private System.Windows.Forms.TextBox textBoxHost;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblServer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageAdvanced;
        private System.Windows.Forms.TextBox textboxEventsPath;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox textboxActionsPath;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox checkBoxXSIUsernameFix;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.CheckBox cbDisableLogging;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Panel panelSLAHighColor;
        private System.Windows.Forms.TextBox textBoxHighNE;
        private System.Windows.Forms.Panel panelSLAMedColour;
        private System.Windows.Forms.TextBox textBoxHighSLA;
        private System.Windows.Forms.Panel panelSLALowColor;
        private System.Windows.Forms.TextBox textBoxLowSLA;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox textBoxLowNE;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox textBoxCallAnswerTime;
        private System.Windows.Forms.CheckBox checkBoxSubErrorNotification;
        private System.Windows.Forms.CheckBox checkBoxIgnoreSSLErrors;
        private System.Windows.Forms.CheckBox checkBoxForceReconnectOnAgentSubErrors;
        private System.Windows.Forms.Button btnOpenWizard;
        private System.Windows.Forms.CheckBox checkBoxDeleteOldLogs;
        private System.Windows.Forms.ComboBox comboBoxAlternateTime;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Button btnChooseLayouts;
        private System.Windows.Forms.TextBox textBoxLayoutsList;
        private System.Windows.Forms.Button btnSelectCallCenterFiltering;
        private System.Windows.Forms.TextBox textBoxCCFilteringList;
        private System.Windows.Forms.CheckBox checkBoxUseHTTPS;
        private System.Windows.Forms.CheckBox checkBoxWebex;
        private System.Windows.Forms.Button btnWebexOAuth;
    }
}
