namespace VelsaDex
{
    partial class frmMain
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullScreenF11ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.demoModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusBarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showDescriptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.autoZoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.showEventViewerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restartSourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetStatisticsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reloadAgentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.showDataDirectoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openWebBrowserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eventDebuggerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.processXMLPacketToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.layoutStatisticsUsedReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testDatabaseWriteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSplitterUseLegacy = new System.Windows.Forms.ToolStripSeparator();
            this.useLegacyLayoutsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeProductIdToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timerUpdateStats = new System.Windows.Forms.Timer(this.components);
            this.panelWebBrowser = new System.Windows.Forms.Panel();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripComboBoxLayoutSelector = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tmrLayoutChanger = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.panelWebBrowser.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1205, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.Checked = true;
            this.fileToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fullScreenF11ToolStripMenuItem,
            this.toolStripMenuItem5,
            this.configurationToolStripMenuItem,
            this.toolStripMenuItem1,
            this.demoModeToolStripMenuItem,
            this.statusBarToolStripMenuItem,
            this.showDescriptionsToolStripMenuItem,
            this.autoZoomToolStripMenuItem,
            this.toolStripMenuItem3,
            this.showEventViewerToolStripMenuItem,
            this.restartSourceToolStripMenuItem,
            this.resetStatisticsToolStripMenuItem,
            this.reloadAgentsToolStripMenuItem,
            this.toolStripMenuItem2,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // fullScreenF11ToolStripMenuItem
            // 
            this.fullScreenF11ToolStripMenuItem.Name = "fullScreenF11ToolStripMenuItem";
            this.fullScreenF11ToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.fullScreenF11ToolStripMenuItem.Text = "Full Screen (F11)";
            this.fullScreenF11ToolStripMenuItem.Click += new System.EventHandler(this.fullScreenF11ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(190, 6);
            // 
            // configurationToolStripMenuItem
            // 
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.configurationToolStripMenuItem.Text = "Configuration";
            this.configurationToolStripMenuItem.Click += new System.EventHandler(this.configurationToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(190, 6);
            // 
            // demoModeToolStripMenuItem
            // 
            this.demoModeToolStripMenuItem.Name = "demoModeToolStripMenuItem";
            this.demoModeToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.demoModeToolStripMenuItem.Text = "Demo Mode";
            this.demoModeToolStripMenuItem.CheckedChanged += new System.EventHandler(this.demoModeToolStripMenuItem_CheckedChanged);
            this.demoModeToolStripMenuItem.Click += new System.EventHandler(this.demoModeToolStripMenuItem_Click);
            // 
            // statusBarToolStripMenuItem
            // 
            this.statusBarToolStripMenuItem.Name = "statusBarToolStripMenuItem";
            this.statusBarToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.statusBarToolStripMenuItem.Text = "Status Bar";
            this.statusBarToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.statusBarToolStripMenuItem_CheckStateChanged);
            this.statusBarToolStripMenuItem.Click += new System.EventHandler(this.statusBarToolStripMenuItem_Click);
            // 
            // showDescriptionsToolStripMenuItem
            // 
            this.showDescriptionsToolStripMenuItem.Checked = true;
            this.showDescriptionsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showDescriptionsToolStripMenuItem.Name = "showDescriptionsToolStripMenuItem";
            this.showDescriptionsToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.showDescriptionsToolStripMenuItem.Text = "Show Descriptions";
            this.showDescriptionsToolStripMenuItem.Visible = false;
            this.showDescriptionsToolStripMenuItem.CheckedChanged += new System.EventHandler(this.showDescriptionsToolStripMenuItem_CheckedChanged);
            this.showDescriptionsToolStripMenuItem.Click += new System.EventHandler(this.showDescriptionsToolStripMenuItem_Click);
            // 
            // autoZoomToolStripMenuItem
            // 
            this.autoZoomToolStripMenuItem.Name = "autoZoomToolStripMenuItem";
            this.autoZoomToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.autoZoomToolStripMenuItem.Text = "Auto Zoom";
            this.autoZoomToolStripMenuItem.Click += new System.EventHandler(this.autoZoomToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(190, 6);
            // 
            // showEventViewerToolStripMenuItem
            // 
            this.showEventViewerToolStripMenuItem.Name = "showEventViewerToolStripMenuItem";
            this.showEventViewerToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.showEventViewerToolStripMenuItem.Text = "Event Viewer";
            this.showEventViewerToolStripMenuItem.Click += new System.EventHandler(this.showEventViewerToolStripMenuItem_Click);
            // 
            // restartSourceToolStripMenuItem
            // 
            this.restartSourceToolStripMenuItem.Name = "restartSourceToolStripMenuItem";
            this.restartSourceToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.restartSourceToolStripMenuItem.Text = "Restart Source";
            this.restartSourceToolStripMenuItem.Click += new System.EventHandler(this.restartSourceToolStripMenuItem_Click);
            // 
            // resetStatisticsToolStripMenuItem
            // 
            this.resetStatisticsToolStripMenuItem.Name = "resetStatisticsToolStripMenuItem";
            this.resetStatisticsToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.resetStatisticsToolStripMenuItem.Text = "Reset Statistics";
            this.resetStatisticsToolStripMenuItem.Click += new System.EventHandler(this.resetStatisticsToolStripMenuItem_Click);
            // 
            // reloadAgentsToolStripMenuItem
            // 
            this.reloadAgentsToolStripMenuItem.Name = "reloadAgentsToolStripMenuItem";
            this.reloadAgentsToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.reloadAgentsToolStripMenuItem.Text = "Clear Agents && Reload";
            this.reloadAgentsToolStripMenuItem.Click += new System.EventHandler(this.reloadAgentsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(190, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem4,
            this.aboutToolStripMenuItem,
            this.helpToolStripMenuItem1,
            this.toolStripMenuItem6,
            this.showDataDirectoryToolStripMenuItem,
            this.openWebBrowserToolStripMenuItem,
            this.eventDebuggerToolStripMenuItem,
            this.processXMLPacketToolStripMenuItem,
            this.layoutStatisticsUsedReportToolStripMenuItem,
            this.testDatabaseWriteToolStripMenuItem,
            this.toolStripMenuItemSplitterUseLegacy,
            this.useLegacyLayoutsToolStripMenuItem,
            this.changeProductIdToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(223, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem1
            // 
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            this.helpToolStripMenuItem1.Size = new System.Drawing.Size(226, 22);
            this.helpToolStripMenuItem1.Text = "Help";
            this.helpToolStripMenuItem1.Click += new System.EventHandler(this.helpToolStripMenuItem1_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(223, 6);
            // 
            // showDataDirectoryToolStripMenuItem
            // 
            this.showDataDirectoryToolStripMenuItem.Name = "showDataDirectoryToolStripMenuItem";
            this.showDataDirectoryToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.showDataDirectoryToolStripMenuItem.Text = "Show Data Directory";
            this.showDataDirectoryToolStripMenuItem.Click += new System.EventHandler(this.showDataDirectoryToolStripMenuItem_Click);
            // 
            // openWebBrowserToolStripMenuItem
            // 
            this.openWebBrowserToolStripMenuItem.Name = "openWebBrowserToolStripMenuItem";
            this.openWebBrowserToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.openWebBrowserToolStripMenuItem.Text = "Open Web Browser";
            this.openWebBrowserToolStripMenuItem.Click += new System.EventHandler(this.openWebBrowserToolStripMenuItem_Click);
            // 
            // eventDebuggerToolStripMenuItem
            // 
            this.eventDebuggerToolStripMenuItem.Name = "eventDebuggerToolStripMenuItem";
            this.eventDebuggerToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.eventDebuggerToolStripMenuItem.Text = "Event Debugger";
            this.eventDebuggerToolStripMenuItem.Click += new System.EventHandler(this.eventDebuggerToolStripMenuItem_Click);
            // 
            // processXMLPacketToolStripMenuItem
            // 
            this.processXMLPacketToolStripMenuItem.Name = "processXMLPacketToolStripMenuItem";
            this.processXMLPacketToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.processXMLPacketToolStripMenuItem.Text = "Process XML Packet";
            this.processXMLPacketToolStripMenuItem.Visible = false;
            this.processXMLPacketToolStripMenuItem.Click += new System.EventHandler(this.processXMLPacketToolStripMenuItem_Click);
            // 
            // layoutStatisticsUsedReportToolStripMenuItem
            // 
            this.layoutStatisticsUsedReportToolStripMenuItem.Name = "layoutStatisticsUsedReportToolStripMenuItem";
            this.layoutStatisticsUsedReportToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.layoutStatisticsUsedReportToolStripMenuItem.Text = "Layout Statistics Used Report";
            this.layoutStatisticsUsedReportToolStripMenuItem.Visible = false;
            this.layoutStatisticsUsedReportToolStripMenuItem.Click += new System.EventHandler(this.layoutStatisticsUsedReportToolStripMenuItem_Click);
            // 
            // testDatabaseWriteToolStripMenuItem
            // 
            this.testDatabaseWriteToolStripMenuItem.Name = "testDatabaseWriteToolStripMenuItem";
            this.testDatabaseWriteToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.testDatabaseWriteToolStripMenuItem.Text = "Test Database Write";
            this.testDatabaseWriteToolStripMenuItem.Visible = false;
            this.testDatabaseWriteToolStripMenuItem.Click += new System.EventHandler(this.testDatabaseWriteToolStripMenuItem_Click);
            // 
            // toolStripMenuItemSplitterUseLegacy
            // 
            this.toolStripMenuItemSplitterUseLegacy.Name = "toolStripMenuItemSplitterUseLegacy";
            this.toolStripMenuItemSplitterUseLegacy.Size = new System.Drawing.Size(223, 6);
            // 
            // useLegacyLayoutsToolStripMenuItem
            // 
            this.useLegacyLayoutsToolStripMenuItem.CheckOnClick = true;
            this.useLegacyLayoutsToolStripMenuItem.Name = "useLegacyLayoutsToolStripMenuItem";
            this.useLegacyLayoutsToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.useLegacyLayoutsToolStripMenuItem.Text = "Use Legacy Layouts";
            this.useLegacyLayoutsToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.useLegacyLayoutsToolStripMenuItem_CheckStateChanged);
            // 
            // changeProductIdToolStripMenuItem
            // 
            this.changeProductIdToolStripMenuItem.Name = "changeProductIdToolStripMenuItem";
            this.changeProductIdToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.changeProductIdToolStripMenuItem.Text = "Change Product Code";
            this.changeProductIdToolStripMenuItem.Click += new System.EventHandler(this.changeProductIdToolStripMenuItem_Click);
            // 
            // timerUpdateStats
            // 
            this.timerUpdateStats.Interval = 1000;
            this.timerUpdateStats.Tick += new System.EventHandler(this.timerUpdateStats_Tick);
            // 
            // panelWebBrowser
            // 
            this.panelWebBrowser.Controls.Add(this.webBrowser);
            this.panelWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelWebBrowser.Location = new System.Drawing.Point(0, 0);
            this.panelWebBrowser.Name = "panelWebBrowser";
            this.panelWebBrowser.Size = new System.Drawing.Size(1205, 707);
            this.panelWebBrowser.TabIndex = 2;
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScrollBarsEnabled = false;
            this.webBrowser.Size = new System.Drawing.Size(1205, 707);
            this.webBrowser.TabIndex = 2;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripComboBoxLayoutSelector,
            this.toolStripStatusLabel1,
            this.lblStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 685);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1205, 22);
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            this.statusStrip1.Visible = false;
            // 
            // toolStripComboBoxLayoutSelector
            // 
            this.toolStripComboBoxLayoutSelector.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripComboBoxLayoutSelector.Image = ((System.Drawing.Image)(resources.GetObject("toolStripComboBoxLayoutSelector.Image")));
            this.toolStripComboBoxLayoutSelector.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripComboBoxLayoutSelector.Name = "toolStripComboBoxLayoutSelector";
            this.toolStripComboBoxLayoutSelector.Size = new System.Drawing.Size(65, 20);
            this.toolStripComboBoxLayoutSelector.Text = "Layout 1";
            this.toolStripComboBoxLayoutSelector.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripComboBoxLayoutSelector_DropDownItemClicked);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(1067, 17);
            this.toolStripStatusLabel1.Spring = true;
            // 
            // lblStatus
            // 
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(58, 17);
            this.lblStatus.Text = "Unknown";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panelWebBrowser);
            this.panel1.Controls.Add(this.statusStrip1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 24);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1205, 707);
            this.panel1.TabIndex = 3;
            // 
            // tmrLayoutChanger
            // 
            this.tmrLayoutChanger.Interval = 10000;
            this.tmrLayoutChanger.Tick += new System.EventHandler(this.tmrLayoutChanger_Tick);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1205, 731);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmMain";
            this.Text = "Go Wallboard for BroadWorks";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Shown += new System.EventHandler(this.frmMain_Shown);
            this.Resize += new System.EventHandler(this.frmMain_Resize);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panelWebBrowser.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fullScreenF11ToolStripMenuItem;
        private System.Windows.Forms.Timer timerUpdateStats;
        private System.Windows.Forms.ToolStripMenuItem demoModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem showEventViewerToolStripMenuItem;
        private System.Windows.Forms.Panel panelWebBrowser;
        private System.Windows.Forms.WebBrowser webBrowser;
        private System.Windows.Forms.ToolStripMenuItem restartSourceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showDescriptionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem resetStatisticsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reloadAgentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem processXMLPacketToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripDropDownButton toolStripComboBoxLayoutSelector;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.ToolStripMenuItem statusBarToolStripMenuItem;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem showDataDirectoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openWebBrowserToolStripMenuItem;
        private System.Windows.Forms.Timer tmrLayoutChanger;
        private System.Windows.Forms.ToolStripMenuItem useLegacyLayoutsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItemSplitterUseLegacy;
        private System.Windows.Forms.ToolStripMenuItem changeProductIdToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem eventDebuggerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem autoZoomToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem layoutStatisticsUsedReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testDatabaseWriteToolStripMenuItem;
    }
}
