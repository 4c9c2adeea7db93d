/*
 * Runs the wallboard window, which shows a locally generated web page in an embedded browser and
 * rebuilds that page from live or demo call statistics. On first show, settings, licence and host
 * configuration are resolved. Then the live stats source and the local HTTP and API servers are
 * started, and an HTML generator is chosen for the layout. A one-second timer then regenerates the
 * page from the current stats source and reloads it. Layout choice always goes through
 * SetActiveGenerator and SetGenerator, whether it comes from startup, the configuration dialog,
 * the layout drop-down, the F7/F8 keys or the rotation timer. Page scripts call back into the form
 * through a COM-visible object.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using VelsaDex.API;
using VelsaDex.Properties;
using Microsoft.Win32;
using System.Net;
using System.Timers;
using System.Collections.Generic;
using System.Security.Policy;

namespace VelsaDex
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust"), ComVisible(true)]
    public partial class frmMain : Form
    {
        /// <summary>
        /// Set by the /debug command-line switch. It also enables the script console log of the
        /// callback object, which is why aCallback is created only after the switches are read.
        /// </summary>
        private bool DebugMode = false;
        Image ProductLogo = new Bitmap(25,25);
        bool _UseLegacyLayouts = false;
        /// <summary>
        /// Every layout offered in the drop-down, in the same order as its items.
        /// ChangeLayoutUpDown relies on that order to map a drop-down index back to a layout.
        /// </summary>
        private List<WallboardLayout> lWallboardLayouts = new List<WallboardLayout>();

		/// <summary>
		/// What the page, the API and the menu actions read from. It points at either
		/// _DemoStatsSource or _DorlaVexStatsSource, and demo mode switches between them.
		/// </summary>
		private StatsSource _StatsSource;
		private StatsSource _DemoStatsSource;
		private StatsSource _DorlaVexStatsSource;
		/// <summary>
		/// Generator for the active layout, replaced by SetGenerator. It is null until a layout has
		/// been chosen, and ForceUpdate and UpdateStats skip generation while it is null.
		/// </summary>
		private HTMLGenerator _HTMLGenerator;
		private HttpServer _HTTPServer;
		frmEventView _frmEventView;
		NamedLogger _DebugLog;
		NamedLogger _EventLog;
		NamedLogger _ErrorLog;
		/// <summary>
		/// Passed to every Generate call. It is toggled by a menu item that the designer hides.
		/// </summary>
		private bool ShowDescriptions = true;
		/// <summary>
		/// The application's folder under LocalApplicationData, set in the constructor. Per-host
		/// data folders are created beneath it.
		/// </summary>
		private string RootLocalDirectory = "";
		private const string C_NOHTTP_ERROR = "Failed to start webserver, you will not be able to connect to the wallboard remotely. Another application may be using the port, or you may need to run as administrator.";
		SettingsReader _SettingsReader;
        CustomLayoutsReader _CustomLayoutsReader;
		private bool isFullScreen = false;
		/// <summary>
		/// Holds midnight of the day the last hourly cleanup ran. Starting at MinValue makes the
		/// first timer tick clean up.
		/// </summary>
		private DateTime lastLosgFileClean = DateTime.MinValue;
		/// <summary>
		/// 60000 ms times 60 gives 3,600,000 ms, so cleanup is checked once an hour.
		/// </summary>
		private const double interval60Minutes = 60000 * 60;
		private System.Timers.Timer logCleanerTimer;
        /// <summary>
        /// Read from the registry in the constructor and handed to the CRM integration once the
        /// live source reports registration complete.
        /// </summary>
        string LicenseSerial = "";
        /// <summary>
        /// Created once in the constructor and reused for every agent subscription failure that is
        /// shown.
        /// </summary>
        frmErrorList frmErrorList;

		/// <summary>
		/// Created in the constructor and attached to the browser in frmMain_Load, so it must exist
		/// before the form loads.
		/// </summary>
		frmMain.IECallBack aCallback;
		/// <summary>
		/// Object set as the browser's ObjectForScripting, so page scripts can call its public
		/// methods through window.external. It is COM-visible so the browser can see it. Each call
		/// is forwarded to whatever handlers the form attached, and a call with no handler attached
		/// does nothing.
		/// </summary>
		[ComVisible(true)]
		public class IECallBack
		{
            /// <summary>
            /// Log for messages written by page scripts, kept under the application's Logs folder.
            /// The constructor enables it only in debug mode.
            /// </summary>
            NamedLogger _WebBrowserConsoleLog = new NamedLogger("IEWebBrowserConsole", System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\GalnotecWallboard\Logs");

            public event AjaxResult Result;
            public event AjaxResult ControlResult;
            /// <summary>
            /// Both events carry the raw string the script passed; nothing here parses it.
            /// </summary>
            public delegate void AjaxResult(string data);

            /// <summary>
            /// DebugMode decides whether the script console log is enabled.
            /// </summary>
            public IECallBack(bool DebugMode)
            {
                _WebBrowserConsoleLog.Enabled = DebugMode;
            }

            [ComVisible(true)]
            public void CallMethod(string data)
            {
                // The form subscribes ACallback_Result to this event in frmMain_Load.
                if (Result != null)
                {
                    Result(data);
                }
            }

            /// <summary>
            /// Routes control strings from the page to ControlResult, which the form forwards to
            /// the live stats source.
            /// </summary>
            public void CallControlMethod(string data)
            {
                if (ControlResult != null)
                {
                    ControlResult(data);
                }
            }

            /// <summary>
            /// Lets scripts write a line to the script console log and to standard output.
            /// </summary>
            public void Log(string data)
            {
                _WebBrowserConsoleLog.Log(data);
                Console.WriteLine(data);
            }
		}
		/// <summary>
		/// Native call into urlmon.dll that turns an Internet Explorer feature on or off. Its
		/// HRESULT result is ignored by StopIERefreshSounds.
		/// </summary>
		[DllImport(@"urlmon.dll", CharSet = CharSet.Ansi)]
		[return: MarshalAs(UnmanagedType.Error)]
		static extern int CoInternetSetFeatureEnabled(
			int FeatureEntry,
			[MarshalAs(UnmanagedType.U4)] int dwFlags,
			bool fEnable);

		private const int FEATURE_DISABLE_NAVIGATION_SOUNDS = 21;
		private const int SET_FEATURE_ON_PROCESS = 0x00000002;
		/// <summary>
		/// Disables navigation sounds for the whole process, so the page reloads that UpdateStats
		/// makes every second stay silent.
		/// </summary>
		public void StopIERefreshSounds()
		{
			CoInternetSetFeatureEnabled(FEATURE_DISABLE_NAVIGATION_SOUNDS,
										SET_FEATURE_ON_PROCESS,
										true);
		}

		/// <summary>
		/// InitializeComponent must run first, because the later steps set the Checked and Visible
		/// state of designer menu items.
		/// </summary>
		public frmMain()
		{
			InitializeComponent();
            Licensing.LoadAPISessions();
			Icon = Branding.appIcon;

			// The folder is created if missing. Settings, per-host data folders and the
			// CustomTemplates folder live under it.
			RootLocalDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\GalnotecWallboard";
			if (!Directory.Exists(RootLocalDirectory))
			{
				Directory.CreateDirectory(RootLocalDirectory);
			}
			Logger.Log("Wallboard Startup");

            string CustomTemplatesDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\GalnotecWallboard\CustomTemplates";
            if(!Directory.Exists(CustomTemplatesDirectory))
            {
                Directory.CreateDirectory(CustomTemplatesDirectory);
            }

			_SettingsReader = new SettingsReader();
			_SettingsReader.LoadSettings(RootLocalDirectory);

			// Setting Checked fires statusBarToolStripMenuItem_CheckStateChanged, so the saved
			// status-bar choice shows or hides the strip before the form appears.
			statusBarToolStripMenuItem.Checked = _SettingsReader.StatusBarOn;
            autoZoomToolStripMenuItem.Checked = _SettingsReader.AutoZoom;

            Translation.Init("");
            frmErrorList = new frmErrorList();
            // Translation is initialised before the form's own captions are translated.
            Translation.gTranslate.TranslateComponent(this);

            // The key is opened with write access. When the key is missing, LicenseSerial stays
            // empty.
            RegistryKey reg = Registry.CurrentUser.OpenSubKey(Licensing.ApplicationReg, true);
            if (reg != null)
                LicenseSerial = reg.GetValue("Serial", "").ToString();

            // A System.Timers.Timer raises Elapsed on a thread-pool thread, not on the UI thread.
            logCleanerTimer = new System.Timers.Timer(interval60Minutes);
            logCleanerTimer.Elapsed += new ElapsedEventHandler(logCleanerTimer_Elapsed);
            logCleanerTimer.Enabled = true;

            // With a debugger attached, the three hidden developer menu items become visible. The
            // /debug switch below shows them too, plus the event debugger.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                this.processXMLPacketToolStripMenuItem.Visible = true;
                this.layoutStatisticsUsedReportToolStripMenuItem.Visible = true;
                this.testDatabaseWriteToolStripMenuItem.Visible = true;
            }

            string[] CmdLine = Environment.GetCommandLineArgs();

            // Switches are compared case-insensitively, so /DEBUG also works. /legacylayouts hides
            // the legacy menu toggle and its separator, because legacy mode is then fixed for the
            // session.
            foreach (string s in CmdLine)
            {
                if(s.ToLower() == "/legacylayouts")
                {
                    _UseLegacyLayouts = true;
                    useLegacyLayoutsToolStripMenuItem.Visible = false;
                    toolStripMenuItemSplitterUseLegacy.Visible = false;
                }

                if (s.ToLower() == "/debug")
                {
                    DebugMode = true;

                    eventDebuggerToolStripMenuItem.Visible = true;
                    this.processXMLPacketToolStripMenuItem.Visible = true;
                    this.layoutStatisticsUsedReportToolStripMenuItem.Visible = true;
                    this.testDatabaseWriteToolStripMenuItem.Visible = true;
                }
            }

            // Created after the switches are read, so that /debug reaches the script console log.
            aCallback = new IECallBack(DebugMode);
           

        }

        /// <summary>
        /// Runs hourly but cleans only when more than a day has passed since the midnight stored at
        /// the last clean. Example: a clean at 14:00 stores 00:00 of that day, so the next clean
        /// happens on the first tick after the following midnight.
        /// </summary>
        private void logCleanerTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (lastLosgFileClean.AddDays(1.0) < DateTime.Now)
            {
                lastLosgFileClean = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);

                // The timer is disabled during the work so a slow cleanup is not overlapped by the
                // next Elapsed. The finally block re-enables it even when a cleanup step throws.
                logCleanerTimer.Enabled = false;
                try
                {
                    ClearOldLogFiles();
                    ClearOldDatabaseEntries();
                }
                finally
                {
                    logCleanerTimer.Enabled = true;
                }
            }
        }

        private void ClearOldDatabaseEntries()
        {
            try
            {
                // Old database rows are never pruned while a debugger is attached.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    return;
                }
                // The cutoff is today's midnight minus the configured number of days. Example:
                // with 30 days on the 31st of a month, rows older than midnight on the 1st are
                // deleted.
                DateTime cutOffDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0).AddDays(-_SettingsReader.DatabaseDaysStorage);
                Logger.Log("Clearing all logs older than " + _SettingsReader.DatabaseDaysStorage + " days - < " + cutOffDate + " ");

                Database.DeleteOldData(cutOffDate);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so a database error does not stop startup or the
                // cleanup timer.
                Logger.Log("Problem clearing old database entries " + ex.Message);
            }
        }

        private void ClearOldLogFiles()
        {
            try
            {
                // Log files are left alone while debugging.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    return;
                }

                if (_SettingsReader.ActiveHost != null)
                {
                    if (_SettingsReader.ActiveHost.DeleteOldLogs)
                    {
                        // Only *.log files directly in the host's data folder are considered, and
                        // those last written more than three days ago are deleted. Nothing is
                        // deleted unless the active host enables DeleteOldLogs.
                        string[] logFiles = Directory.GetFiles(_SettingsReader.ActiveHost.DataDirectory, "*.log");
                        foreach (string file in logFiles)
                        {
                            FileInfo fi = new FileInfo(file);
                            if (fi.LastWriteTime < DateTime.Now.AddDays(-3))
                                fi.Delete();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Problem clearing old log files " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds lWallboardLayouts and the drop-down from scratch. Built-in layouts come first,
        /// then any extra HTML files in SystemLayouts, then custom layouts read from disk. The
        /// drop-down items are added from the finished list, which keeps their indices aligned with
        /// lWallboardLayouts.
        /// </summary>
        public void PopulateAvailableLayouts(string[] AllowedLayouts)
        {
            lWallboardLayouts.Clear();
            // A new reader is made on each call, so custom layouts saved in configuration appear
            // on the next rebuild. The same reader is handed to frmConfiguration.
            _CustomLayoutsReader = new CustomLayoutsReader();
            _CustomLayoutsReader.LoadSettings(RootLocalDirectory);

            // Each built-in entry has an Id stored in host settings, an HTMLId naming its file in
            // SystemLayouts, and a compiled generator type that is used only in legacy mode.
            WallboardLayoutSystem layout = new WallboardLayoutSystem();
            layout.Id = "Layout1";
            layout.HTMLId = "Layout1";
            layout.DisplayName = Translation.QT("Layout")+"1";
            layout.HTMLGenerator = typeof(HTMLGeneratorGalnotecBasicQueue1_Calc);
            lWallboardLayouts.Add(layout);

            layout = new WallboardLayoutSystem();
            layout.Id = "Layout2";
            layout.HTMLId = "Layout2";
            layout.DisplayName = Translation.QT("Layout") + "2";
            layout.HTMLGenerator = typeof(HTMLGeneratorGalnotecBasicQueue2_Calc);

            lWallboardLayouts.Add(layout);

            layout = new WallboardLayoutSystem();
            layout.Id = "Layout3";
            layout.HTMLId = "Layout3";
            layout.DisplayName = Translation.QT("Layout") + "3";
            layout.HTMLGenerator = typeof(HTMLGeneratorGalnotecAgentQueue1_Calc);
            lWallboardLayouts.Add(layout);

            layout = new WallboardLayoutSystem();
            layout.Id = "WelriRex";
            layout.HTMLId = "";
            layout.DisplayName = Translation.QT("WelriRex");
            layout.HTMLGenerator = typeof(HTMLGeneratorLanvoLio);
            // This layout is listed only for the WELRIREX partner.
            if(Branding.PartnerId == "WELRIREX")
                lWallboardLayouts.Add(layout);

            layout = new WallboardLayoutSystem();
            // Here the Id and the HTMLId differ, so the Id saved in settings is not the file name.
            // Lookups by Id (settings) and by HTMLId (files) stay separate.
            layout.Id = "Dordalix";
            layout.HTMLId = "Layout4";
            layout.DisplayName = Translation.QT("Layout") + "4";
            layout.HTMLGenerator = typeof(HTMLGeneratorGalnotecDordalix_Calc);
            lWallboardLayouts.Add(layout);

            layout = new WallboardLayoutSystem();
            layout.Id = "Layout5RALBEVAN";
            layout.HTMLGenerator = typeof(HTMLGeneratorGalnotecLayout5_RALBEVAN);
            layout.HTMLId = "Layout5";
            layout.DisplayName = Translation.QT("Layout") + "5";
            lWallboardLayouts.Add(layout);

            layout = new WallboardLayoutSystem();
            layout.Id = "Layout6";
            layout.HTMLId = "Layout6";
            layout.DisplayName = Translation.QT("Layout") + "6";
            layout.HTMLGenerator = typeof(HTMLGeneratorGalnotecAgentQueue1_Layout6);
            lWallboardLayouts.Add(layout);


            layout = new WallboardLayoutSystem();
            layout.Id = "Layout7";
            layout.HTMLId = "Layout7";
            layout.DisplayName = Translation.QT("Layout") + "7";
            layout.HTMLGenerator = typeof(HTMLGeneratorGalnotecCallsQueue_Layout7_Calc);
            lWallboardLayouts.Add(layout);

            layout = new WallboardLayoutSystem();
            layout.Id = "Layout8";
            layout.HTMLId = "Layout8";
            layout.DisplayName = Translation.QT("Layout") + "8";
            layout.HTMLGenerator = typeof(HTMLGeneratorGalnotecLayout9_Selnebex);
            lWallboardLayouts.Add(layout);

            layout = new WallboardLayoutSystem();
            layout.Id = "Layout9";
            layout.HTMLId = "Layout9";
            layout.DisplayName = Translation.QT("Layout") + "9";
            layout.HTMLGenerator = typeof(HTMLGeneratorGalnotecBasicQueue3_BriteRex);
            lWallboardLayouts.Add(layout);

            // The CRM layout is offered only when CRM integration is enabled.
            if (!CRMIntegrationWrapper.DISABLED)
            {
                layout = new WallboardLayoutSystem();
                layout.Id = "CRM1";
                layout.HTMLId = "CRM1";
                layout.DisplayName = Translation.QT("CRM") + "1";
                layout.HTMLGenerator = typeof(HTMLGeneratorGalnotecBasicQueueCRM);
                lWallboardLayouts.Add(layout);
            }


            // Any HTML file whose name matches no built-in HTMLId becomes a layout with that name
            // as its Id and with no compiled generator. For example, Layout10.html adds Layout10,
            // while Layout1.html is skipped as already built in. GetFiles throws if the
            // SystemLayouts folder is missing.
            string SystemLayoutDirectory = Path.GetDirectoryName(Application.ExecutablePath) + @"\SystemLayouts";
            string[] files = Directory.GetFiles(SystemLayoutDirectory, "*.html");
            // At this point the list holds only system layouts, because custom layouts are
            // appended afterwards.
            List<WallboardLayout> InBuildLayouts = lWallboardLayouts.FindAll(x => x.GetType() == typeof(WallboardLayoutSystem));
            foreach (string file in files)
            {
                string name = Path.GetFileNameWithoutExtension(file);
                if (InBuildLayouts.Find(x => ((WallboardLayoutSystem)x).HTMLId == name) != null)
                    continue;

                layout = new WallboardLayoutSystem();
                layout.Id = name;
                layout.HTMLId = name;
                layout.DisplayName = Translation.QT(name);
                layout.HTMLGenerator = null;
                lWallboardLayouts.Add(layout);
            }


            // Custom layouts come last, in the reader's order.
            foreach (WallboardLayoutCustomHTML CustomLayout in _CustomLayoutsReader.Layouts)
            {
                lWallboardLayouts.Add(CustomLayout);
            }

            toolStripComboBoxLayoutSelector.DropDownItems.Clear();
            
            foreach (WallboardLayout wl in lWallboardLayouts)
            {
                ToolStripItem tsmi = new ToolStripMenuItem();
                tsmi.Text = wl.DisplayName;
                tsmi.Tag = wl;
                toolStripComboBoxLayoutSelector.DropDownItems.Add(tsmi);
            }
        }

        /// <summary>
        /// Without a loaded branding file, the layout list is left as it was and only a message is
        /// shown.
        /// </summary>
        public void ReloadLayouts()
        {
            if (!Branding.LoadedBranding)
            {
                MessageBox.Show(Translation.QT("No valid branding file"));
            }
            else
            {
                Text = Branding.AppName;
                PopulateAvailableLayouts(Branding.AllowedLayouts);
            }
        }

        /// <summary>
        /// The startup order matters. Layouts and the data folder come first, because the
        /// generator, the database and the logs need them. Next come the loggers, sources and HTTP
        /// server, then the licence check, which may open configuration. Only a passing licence
        /// check starts the live source, the API, the first page and the refresh timer.
        /// </summary>
        private void frmMain_Shown(object sender, EventArgs e)
        {
            ReloadLayouts();

            StopIERefreshSounds();

            // Must come before logger setup, because it assigns the data folder the logs are
            // written to.
            SetHostDataDirectory(_SettingsReader.ActiveHost);

			_DebugLog = new NamedLogger();
			_DebugLog.LogName = "Debug";
			_EventLog = new NamedLogger();
			_EventLog.LogName = "Event";
			_ErrorLog = new NamedLogger();
			_ErrorLog.LogName = "Error";

			// With no host, the loggers keep their default folder and enabled state.
			if (_SettingsReader.ActiveHost != null)
			{
				_DebugLog.LoggingDirectory = _SettingsReader.ActiveHost.DataDirectory;
				_EventLog.LoggingDirectory = _SettingsReader.ActiveHost.DataDirectory;
				_ErrorLog.LoggingDirectory = _SettingsReader.ActiveHost.DataDirectory;
				_DebugLog.Enabled = _SettingsReader.ActiveHost.DebugLogging;
				_EventLog.Enabled = _SettingsReader.ActiveHost.DebugLogging;
				Logger.Enabled = _SettingsReader.ActiveHost.DebugLogging;
			}

			// Runs once at startup in addition to the hourly timer. It does not update
			// lastLosgFileClean.
			ClearOldLogFiles();

			string messageStatus = "";

			Logger.Log("");
			Logger.Log("WALLBOARD STARTUP @ " + DateTime.Now.ToString());
			Logger.Log("");

			_DebugLog.Log("");
			_DebugLog.Log("WALLBOARD STARTUP @ " + DateTime.Now.ToString());
			_DebugLog.Log("");

			_EventLog.Log("");
			_EventLog.Log("WALLBOARD STARTUP @ " + DateTime.Now.ToString());
			_EventLog.Log("");

			// Both sources are built on every start, so demo mode can be switched later without
			// rebuilding either one.
			_DemoStatsSource = new RandomStatsSource();

			_DorlaVexStatsSource = new DorlavexStatsSource();
			_DorlaVexStatsSource.DebugLog += new DebugEvent(_DorlaVexStatsSource_DebugLog);
			_DorlaVexStatsSource.EventLog += new StatusEvent(_DorlaVexStatsSource_EventLog);
            _DorlaVexStatsSource.AgentSubscriptionFailure += new ConnectionEvent(_DorlaVexStatsSource_AgentSubscriptionFailure);
            _DorlaVexStatsSource.Connected += new ConnectionEvent(_DorlaVexStatsSource_Connected);
            _DorlaVexStatsSource.Disconnected += new ConnectionEvent(_DorlaVexStatsSource_Disconnected);
			_HTTPServer = new HttpServer();
			// Credentials are set only when a web user name or password is configured.
			if (_SettingsReader.WebUsername != "" || _SettingsReader.WebPassword != "")
			{
				_HTTPServer.Credentials = new NetworkCredential(_SettingsReader.WebUsername, _SettingsReader.WebPassword);
			}

            string Serial = Licensing.GetSerial();
            // messageStatus carries any licence message. A non-empty message is shown to the user
            // before the checks below inspect its text.
            bool LicenceCheckOk = Licensing.InitialiseLicenceCheck(Serial, Licensing.UPN, "WLL", Branding.PartnerId, out messageStatus);
            if (messageStatus != "")
                MessageBox.Show("Licensing: " + messageStatus);

            frmConfiguration.AutoConfiguration AutoConfig = frmConfiguration.AutoConfiguration.None;
            // The activation prompt appears on a trial, or on a failed check unless the message
            // mentions "for version". Declining ends startup here unless the message says "trial
            // running". In that case nothing below runs, including restoring the saved demo mode.
            if (messageStatus.ToLower().Contains("trial") || (!LicenceCheckOk && !messageStatus.ToLower().Contains("for version")))
            {
                DialogResult result = MessageBox.Show(Translation.QT("Do you have a license key you want to activate?"), Translation.QT("Activate License"), MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    AutoConfig = frmConfiguration.AutoConfiguration.LicenceConfig;
                }
                else
                {
                    if (!messageStatus.ToLower().Contains("trial running"))
                        return;
                }
            }

            // With no configured host, configuration is forced: host only, or licence plus host if
            // activation was accepted.
            if (_SettingsReader.ActiveHost == null)
            {
                if (AutoConfig != frmConfiguration.AutoConfiguration.LicenceConfig)
                    MessageBox.Show(Translation.QT("No Call Centers configured, please add one in Configuration."));

                if (AutoConfig == frmConfiguration.AutoConfiguration.LicenceConfig)
                    AutoConfig = frmConfiguration.AutoConfiguration.LicenseAndHostConfig;
                else
                    AutoConfig = frmConfiguration.AutoConfiguration.HostConfig;
            }

            if (AutoConfig != frmConfiguration.AutoConfiguration.None)
            {
                // Shown modally. Afterwards the licence is checked again and the data folder
                // reassigned, because the dialog may have changed the serial or the active host.
                frmConfiguration frmC = new frmConfiguration(_SettingsReader, lWallboardLayouts, _CustomLayoutsReader, this, AutoConfig);
                    frmC.ShowDialog();
                Serial = Licensing.GetSerial();
                LicenceCheckOk = Licensing.InitialiseLicenceCheck(Serial, Licensing.UPN, "WLL", Branding.PartnerId, out messageStatus);
                SetHostDataDirectory(_SettingsReader.ActiveHost);
            }


            if (LicenceCheckOk)
            {

                // The live source is started here regardless of demo mode. The demo choice below
                // reads the menu item, which the saved setting only updates at the end of this
                // method.
                _DorlaVexStatsSource.Config = _SettingsReader.ActiveHost;
                _DorlaVexStatsSource.SettingsReader = _SettingsReader;

                _DorlaVexStatsSource.Start();

                if (demoModeToolStripMenuItem.Checked)
                    _StatsSource = _DemoStatsSource;
                else
                    _StatsSource = _DorlaVexStatsSource;

                // A failed bind is only written to the error log, and startup continues without
                // the API.
                if (!APIHoster.Start(_SettingsReader.APIPort))
                {
                    _ErrorLog.Log("GoWallboard API - Failed to bind to " + _SettingsReader.APIPort.ToString() + " something else is probably using that port");
                }
                APIHoster.APIKey = _SettingsReader.APIKey;
                APIHoster.StatsSource = _StatsSource;

				if (_SettingsReader.ActiveHost != null)
				{
                    // Relies on the layout list that ReloadLayouts filled above. The first page is
                    // then generated into the data folder before the server starts serving it.
                    SetActiveGenerator();

					_HTMLGenerator.Generate(_StatsSource.CurrentStats(), ShowDescriptions , _SettingsReader.ActiveHost.DataDirectory);
					_HTTPServer.Directory = _SettingsReader.ActiveHost.DataDirectory;
					_HTTPServer.Port = _SettingsReader.ActiveHost.WebserverPort;
					// If the first start fails, ReserveURL tries to register the port and the
					// start is retried once. A refused authentication ends startup here, with the
					// refresh timer still off. A plain failure shows a message and still retries.
					if (!_HTTPServer.Start())
					{
						Utilities.ReserveURLResult Result = Utilities.ReserveURL(_SettingsReader.ActiveHost.WebserverPort);
						switch (Result)
						{
							case Utilities.ReserveURLResult.Failed:
								MessageBox.Show(Translation.QT("Problem configuring webserver port. Try running as administrator."));
								break;
							case Utilities.ReserveURLResult.UserNotAuthenticate:
								MessageBox.Show(Translation.QT("Please authenticate to allow the webserver port to be configured."));
								return;
							default:
								break;
						}
						if (!_HTTPServer.Start())
						{
							MessageBox.Show(Translation.QT(C_NOHTTP_ERROR));
						}
					}
				}

                // The browser loads the generated page through the local server, not straight from
                // disk.
                if(_SettingsReader.ActiveHost != null)
				    webBrowser.Navigate("http://localhost:" + _SettingsReader.ActiveHost.WebserverPort.ToString() + "/wallboard.html");

				// Enables the one-second refresh that drives UpdateStats.
				timerUpdateStats.Enabled = true;
			}
			else
				MessageBox.Show("Licensing: " + messageStatus);

			// Assigned last. If the saved value differs from the current check state,
			// demoModeToolStripMenuItem_CheckedChanged runs and switches to the demo source. This
			// line is also reached when the licence check failed.
			demoModeToolStripMenuItem.Checked = _SettingsReader.DemoMode;

		}

        /// <summary>
        /// Invoke marshals the label update to the thread that owns the form, so the handler works
        /// whatever thread raises the event. A non-empty Data is appended to the text.
        /// </summary>
        void _DorlaVexStatsSource_Disconnected(string Data)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                if (Data != "")
                    lblStatus.Text = "Disconnected : " + Data;
                else
                    lblStatus.Text = "Disconnected";
            }
            ));
        }

        void _DorlaVexStatsSource_Connected(string Data)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                lblStatus.Text = "Connected";
                // CRM is initialised only on the RegisterComplete message, using the active host's
                // data folder for its logs and the source's country code.
                if (Data == "RegisterComplete")
                {
                    if (!CRMIntegrationWrapper.DISABLED)
                    {
                        CRMIntegrationWrapper.LogsDirectory = _SettingsReader.ActiveHost.DataDirectory;
                        CRMIntegrationWrapper.Initialise(LicenseSerial, _DorlaVexStatsSource.CountryCode);
                    }
                }
            }
            ));
        }

        /// <summary>
        /// The error list is shown, on top, only when the active host has subscription debug
        /// logging on. Otherwise the failure is not shown here.
        /// </summary>
        void _DorlaVexStatsSource_AgentSubscriptionFailure(string Data)
        {
            if (_SettingsReader.ActiveHost != null)
            {
                if (_SettingsReader.ActiveHost.SubscriptionDebugLogging)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        this.frmErrorList.Visible = true;
                        this.frmErrorList.TopMost = true;
                        this.frmErrorList.AddError(Data);
                    }
                    ));
                }
            }
        }

        private void SetHostDataDirectory(WallboardHostSettings Host)
        {
            if (Host != null)
            {
                string hostName = Host.Name.Trim();
                // The host name is trimmed, and the path keeps a trailing backslash. A host named
                // " Sales " maps to LocalApplicationData\GalnotecWallboard\Sales\.
                string LocalAppDataDirectory = RootLocalDirectory + @"\" + hostName + @"\";
                if (!Directory.Exists(LocalAppDataDirectory))
                {
                    Directory.CreateDirectory(LocalAppDataDirectory);
                }

                // Replaces whatever folder the host held. SetupDatabase reads the active host's
                // folder, which matches Host because every caller passes
                // _SettingsReader.ActiveHost. The database is then pruned straight away.
                Host.DataDirectory = LocalAppDataDirectory;

                Database.SetupDatabase(_SettingsReader.ActiveHost.DataDirectory);
                ClearOldDatabaseEntries();
            }
        }

		/// <summary>
		/// Newlines are stripped so each event fits on one tab-separated log line. Every event goes
		/// to the event log. Those typed error, or whose data mentions error, exception, failed or
		/// reconnect in any case, are also copied to the error log.
		/// </summary>
		void _DorlaVexStatsSource_EventLog(string Type, string Data, string Raw)
		{
			Data = Data.Replace("\n", "");
			Raw = Raw.Replace("\n", "");

			_EventLog.Log(string.Format("{0} \t{1} \t{2}", Type, Data, Raw));
			if ((Type.ToLower() == "error" || Data.ToLower().Contains("error") || Data.ToLower().Contains("exception") || Data.ToLower().Contains("failed")) || Data.ToLower().Contains("reconnect"))
                _ErrorLog.Log(string.Format("{0} \t{1} \t{2}", Type, Data, Raw));

			// The event viewer receives events only while it exists and is visible.
			if (_frmEventView != null)
				if (_frmEventView.Visible)
					_frmEventView.AddEvent(Type, Data, Raw);
		}

		/// <summary>
		/// For system layouts, the name is expanded to a path in SystemLayouts. A generator whose
		/// file (its full path for a system layout, its file name otherwise) equals HTMLFile is
		/// reused; otherwise a new one is created and kept in lGeneratorList.
		/// </summary>
		private HTMLGeneratorCustomHTML GetCustomHTMLGenerator(string HTMLFile, bool IsSystem = false, bool IsStatic = false)
		{
            // Example: with IsSystem, "Layout4" becomes the executable's folder plus
            // SystemLayouts\Layout4.html and is compared with each cached generator's full path. A
            // custom "mine.html" is compared with the file name of each cached path.
            if (IsSystem)
                HTMLFile = Path.GetDirectoryName(Application.ExecutablePath) + @"\SystemLayouts\" + HTMLFile + ".html";

            HTMLGeneratorCustomHTML g = null;
            // The match is on the exact type, so only generators created as
            // HTMLGeneratorCustomHTML are candidates for reuse.
            List<HTMLGenerator> customGenerators = lGeneratorList.FindAll(x => x.GetType() == typeof(HTMLGeneratorCustomHTML));
            foreach(HTMLGeneratorCustomHTML sg in customGenerators)
            {
                if ((IsSystem ? sg.HTMLFile : Path.GetFileName(sg.HTMLFile)) == HTMLFile)
                {
                    g = sg;
                    break;
                }
            }

            if(g == null)
            {
                // A new generator receives the host that is active when it is created. Later
                // matches reuse it without passing a host again.
                g = new HTMLGeneratorCustomHTML(_SettingsReader.ActiveHost, HTMLFile, IsSystem, IsStatic);
                lGeneratorList.Add(g);
            }

            return g;

		}

        /// <summary>
        /// Cache of HTML-file generators, filled by GetCustomHTMLGenerator and never cleared.
        /// </summary>
        List<HTMLGenerator> lGeneratorList = new List<HTMLGenerator>();

        /// <summary>
        /// Position in the comma-separated rotation list. SetActiveGenerator resets it to 0 and
        /// tmrLayoutChanger_Tick advances it.
        /// </summary>
        int iLayoutIndex = 0;

        /// <summary>
        /// Reads the active host's Layout setting, so it needs a non-null ActiveHost. A
        /// comma-separated value starts a rotation at its first entry, and a single Id stops the
        /// rotation. Example: "Layout1, Layout3" shows Layout1 now and Layout3 after one interval.
        /// Rotation entries are trimmed, but a single Id is matched exactly.
        /// </summary>
        private void SetActiveGenerator()
        {
            _HTMLGenerator = null;
            WallboardLayout aLayout = null;
            if(_SettingsReader.ActiveHost.Layout.Contains(","))
            {
                string[] Layouts = _SettingsReader.ActiveHost.Layout.Split(',');
                iLayoutIndex = 0;
                if(Layouts.Length > 0)
                {
                    aLayout = lWallboardLayouts.Find(x => x.Id == Layouts[0].Trim());
                }

                tmrLayoutChanger.Enabled = true;
                // A zero interval keeps the current one, which is 10,000 ms from the designer
                // unless changed earlier.
                if (_SettingsReader.ActiveHost.WallboardLayoutInterval != 0)
                    tmrLayoutChanger.Interval = _SettingsReader.ActiveHost.WallboardLayoutInterval;
            }
            else
            {
                aLayout = lWallboardLayouts.Find(x => x.Id == _SettingsReader.ActiveHost.Layout);
                tmrLayoutChanger.Enabled = false;
            }

            // Called even when no layout matched, so SetGenerator reports the Id and falls back.
            SetGenerator(aLayout);

            if (aLayout != null)
                toolStripComboBoxLayoutSelector.Text = aLayout.DisplayName;
        }

        /// <summary>
        /// Custom layouts use their own HTML file and may be static. System layouts use their file
        /// in SystemLayouts, unless legacy mode is on and a compiled generator type exists. An
        /// unknown layout falls back to the first basic generator without touching StaticLayout or
        /// calling ForceUpdate.
        /// </summary>
        private void SetGenerator(WallboardLayout aLayout)
        {
            bool IsStatic = false;

            if (aLayout == null)
            {
                MessageBox.Show(Translation.QT("You are not allowed to use this wallboard type : ") + _SettingsReader.ActiveHost.Layout);
                _HTMLGenerator = new HTMLGeneratorGalnotecBasicQueue1_Calc(_SettingsReader.ActiveHost);
            }
            else
            {
                if (aLayout is WallboardLayoutCustomHTML)
                {
                    WallboardLayoutCustomHTML WCHTMLLayout = (WallboardLayoutCustomHTML)aLayout;
                    IsStatic = WCHTMLLayout.StaticLayout;

                    _HTMLGenerator = GetCustomHTMLGenerator(WCHTMLLayout.HTMLFile, false, IsStatic);
                }
                else
                {
                    // In legacy mode the compiled type is created through a constructor that takes
                    // the host settings. Layouts found only as files still use the HTML-file
                    // generator.
                    if(_UseLegacyLayouts)
                    {
                        if (((WallboardLayoutSystem)aLayout).HTMLGenerator != null)
                            _HTMLGenerator = (HTMLGenerator)Activator.CreateInstance(((WallboardLayoutSystem)aLayout).HTMLGenerator, _SettingsReader.ActiveHost);
                        else
                            _HTMLGenerator = GetCustomHTMLGenerator(((WallboardLayoutSystem)aLayout).HTMLId, true, false);
                    }
                    else
                        _HTMLGenerator = GetCustomHTMLGenerator(((WallboardLayoutSystem)aLayout).HTMLId, true, false);
                }

                // The server is told whether the layout is static before the page is regenerated
                // and reloaded. UpdateStats also reads this flag to skip reloads.
                _HTTPServer.StaticLayout = IsStatic;
                ForceUpdate();
            }

        }

        /// <summary>
        /// Advances the rotation one step per tick and wraps at the end. Example with three Ids:
        /// the index goes 1, 2, then 3 equals Length and resets to 0. The setting is re-read on
        /// every tick, so a change to a single Id stops the rotation and a new interval applies.
        /// </summary>
        private void tmrLayoutChanger_Tick(object sender, EventArgs e)
        {
            // The active host can be removed in the configuration dialog while the rotation runs.
            if (_SettingsReader.ActiveHost == null) return;
            WallboardLayout aLayout = null;
            if (_SettingsReader.ActiveHost.Layout.Contains(","))
            {
                string[] Layouts = _SettingsReader.ActiveHost.Layout.Split(',');
                if (Layouts.Length > 0)
                {
                    iLayoutIndex++;
                    if (iLayoutIndex == Layouts.Length)
                        iLayoutIndex = 0;

                    aLayout = lWallboardLayouts.Find(x => x.Id == Layouts[iLayoutIndex].Trim());
                }
                tmrLayoutChanger.Enabled = true;


                if (_SettingsReader.ActiveHost.WallboardLayoutInterval != 0)
                    tmrLayoutChanger.Interval = _SettingsReader.ActiveHost.WallboardLayoutInterval;
            }
            else
            {
                aLayout = lWallboardLayouts.Find(x => x.Id == _SettingsReader.ActiveHost.Layout);
                tmrLayoutChanger.Enabled = false;
            }

            SetGenerator(aLayout);
            if (aLayout != null)
                toolStripComboBoxLayoutSelector.Text = aLayout.DisplayName;
        }


		/// <summary>
		/// Restarts both sources, whichever one is active.
		/// </summary>
		public void RestartSource()
		{
			if (_DemoStatsSource != null)
				_DemoStatsSource.RestartSource();
			if (_DorlaVexStatsSource != null)
				_DorlaVexStatsSource.RestartSource();
		}

		void _DorlaVexStatsSource_DebugLog(string Data)
		{
			_DebugLog.Log(Data);
			if (_frmEventView != null)
				if (_frmEventView.Visible)
					_frmEventView.AddDebug(Data);
		}

		/// <summary>
		/// Returning true marks the key as handled. Any other key goes to the base handling. F7
		/// moves to the previous layout in the drop-down and F8 to the next.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
            if (keyData == Keys.F11)
            {
                ToggleScreen();
                return true;
            }

            if (keyData == Keys.F1)
            {
                Help.ShowHelp(HelpPage.Main);
                return true;
            }

            if(keyData == Keys.F7)
            {
                ChangeLayoutUpDown(ChangeLayoutDirection.Up);
                return true;
            }

            if (keyData == Keys.F8)
            {
                ChangeLayoutUpDown(ChangeLayoutDirection.Down);
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
		}

        private enum ChangeLayoutDirection
        {
            Up,
            Down
        }

        /// <summary>
        /// Finds the current layout by matching the drop-down text against the item texts, then
        /// moves one step, stopping at either end instead of wrapping. The drop-down index is used
        /// on lWallboardLayouts, which works because both are built in the same order. Any
        /// exception, such as a missing active host, is swallowed, so the key does nothing.
        /// </summary>
        private void ChangeLayoutUpDown(ChangeLayoutDirection Direction)
        {
            try
            {

                // The first item whose text matches wins, so duplicate display names make the
                // lookup ambiguous.
                string LayoutName = toolStripComboBoxLayoutSelector.Text;
                for (int i = 0; i < toolStripComboBoxLayoutSelector.DropDownItems.Count; i++)
                {
                    if (LayoutName == toolStripComboBoxLayoutSelector.DropDownItems[i].Text)
                    {
                        if (Direction == ChangeLayoutDirection.Up)
                        {
                            if (i > 0)
                            {

                                toolStripComboBoxLayoutSelector.Text = lWallboardLayouts[i - 1].DisplayName;

                                // Setting a single Id ends any rotation when SetActiveGenerator
                                // runs.
                                _SettingsReader.ActiveHost.Layout = lWallboardLayouts[i - 1].Id;
                                SetActiveGenerator();
                            }
                        }
                        if (Direction == ChangeLayoutDirection.Down)
                        {
                            if (i < (toolStripComboBoxLayoutSelector.DropDownItems.Count - 1))
                            {
                                toolStripComboBoxLayoutSelector.Text = lWallboardLayouts[i + 1].DisplayName;

                                _SettingsReader.ActiveHost.Layout = lWallboardLayouts[i + 1].Id;
                                SetActiveGenerator();
                            }
                        }

                        break;
                    }
                }

            }
            catch (Exception)
            {
            }
        }

		/// <summary>
		/// The layout is copied before the modal dialog so a change to the same host's layout can
		/// be detected afterwards. With no host left, the live source stops and the browser is
		/// blanked. A new host or changed credentials rebuilds folders, server, logs and source.
		/// The same host regenerates only if its layout or rotation interval changed. Nothing is
		/// applied when the last licence check failed.
		/// </summary>
		private void configurationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string LayoutHolder = "";
			if (_SettingsReader.ActiveHost != null)
				LayoutHolder = String.Copy(_SettingsReader.ActiveHost.Layout);

			frmConfiguration frmC = new frmConfiguration(_SettingsReader, lWallboardLayouts, _CustomLayoutsReader, this, frmConfiguration.AutoConfiguration.None);
			frmC.ShowDialog();
			if (_SettingsReader.ActiveHost == null)
			{
				_DorlaVexStatsSource.Stop();
				webBrowser.Navigate("about:blank");
			}
			else
			{
                string Serial = Licensing.GetSerial();
				if (Licensing.LastLicenseCheckOk("WLL"))
				{
					// This is a reference comparison, so any different settings object counts as a
					// host change. When Config is null the first test is already true, so
					// CredentialsChanged is never read on null.
					if (_DorlaVexStatsSource.Config != _SettingsReader.ActiveHost ||  _DorlaVexStatsSource.Config.CredentialsChanged)
					{
                        // The flag is cleared before the restart, so the next close of the dialog
                        // does not restart again.
                        if (_DorlaVexStatsSource.Config != null)
                            _DorlaVexStatsSource.Config.CredentialsChanged = false;

						SetHostDataDirectory(_SettingsReader.ActiveHost);

						_HTTPServer.Directory = _SettingsReader.ActiveHost.DataDirectory;
						_HTTPServer.Port = _SettingsReader.ActiveHost.WebserverPort;
						if (!_HTTPServer.Restart())
						{
							MessageBox.Show(Translation.QT(C_NOHTTP_ERROR));
						}
						_DebugLog.LoggingDirectory = _SettingsReader.ActiveHost.DataDirectory;
						_EventLog.LoggingDirectory = _SettingsReader.ActiveHost.DataDirectory;

						if (demoModeToolStripMenuItem.Checked)
						{
							_StatsSource = _DemoStatsSource;
						}
						else
							_StatsSource = _DorlaVexStatsSource;

						APIHoster.StatsSource = _StatsSource;

						// A running source is switched to the new host. A source that was never
						// started is configured and started.
						if (_DorlaVexStatsSource.Started)
							_DorlaVexStatsSource.ChangeSource(_SettingsReader.ActiveHost);
						else
						{
							_DorlaVexStatsSource.Config = _SettingsReader.ActiveHost;
							_DorlaVexStatsSource.Start();
						}


                        SetActiveGenerator();


						_DebugLog.Enabled = _SettingsReader.ActiveHost.DebugLogging;
						_EventLog.Enabled = _SettingsReader.ActiveHost.DebugLogging;
						Logger.Enabled = _SettingsReader.ActiveHost.DebugLogging;
						ForceUpdate();
					}
					else // its the same host
					{
						if (LayoutHolder != "")
						{
							// Comparing the interval also restarts the rotation when only its
							// timing changed.
							if (LayoutHolder != _SettingsReader.ActiveHost.Layout || tmrLayoutChanger.Interval != _SettingsReader.ActiveHost.WallboardLayoutInterval)
							{
                                SetActiveGenerator();
                                ForceUpdate();
							}
						}
					}


					// Credentials are set again after every dialog close that passes the licence
					// check, provided a user name or password is configured.
					if (_SettingsReader.WebUsername != "" || _SettingsReader.WebPassword != "")
					{
						_HTTPServer.Credentials = new NetworkCredential(_SettingsReader.WebUsername, _SettingsReader.WebPassword);
					}
				}
				else
					MessageBox.Show("Licensing:" + Licensing.LastLicenceCheckMessage("WLL"));
			}
		}

		/// <summary>
		/// Regenerates the page, reloads it and makes sure the refresh timer runs. It does nothing
		/// when no host is active, or no layout or stats source has been set up yet.
		/// </summary>
		private void ForceUpdate()
		{
            if (_SettingsReader.ActiveHost != null && _HTMLGenerator != null && _StatsSource != null)
            {
                _HTMLGenerator.Generate(_StatsSource.CurrentStats(), ShowDescriptions, _SettingsReader.ActiveHost.DataDirectory);
                // Reloads through the local server and enables the refresh timer, which is how the
                // timer starts after a configuration change.
                webBrowser.Navigate("http://localhost:" + _SettingsReader.ActiveHost.WebserverPort.ToString() + "/wallboard.html");
                timerUpdateStats.Enabled = true;
            }
		}


		/// <summary>
		/// Makes the window topmost, borderless and maximized. Detaching menuStrip1 removes the
		/// menu, and Windowed attaches it again. F11 keeps working because ProcessCmdKey handles it
		/// at the form level.
		/// </summary>
		private void FullScreen()
		{
			TopMost = true;
			FormBorderStyle = FormBorderStyle.None;
			WindowState = FormWindowState.Maximized;
			isFullScreen = true;
			menuStrip1.Parent = null;
		}
		private void Windowed()
		{
			TopMost = false;
			FormBorderStyle = FormBorderStyle.Sizable;
			WindowState = FormWindowState.Normal;
			menuStrip1.Parent = this;
			isFullScreen = false;
		}

		private void fullScreenF11ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ToggleScreen();
		}

		private void ToggleScreen()
		{
			if (isFullScreen)
				Windowed();
			else
				FullScreen();
		}

		/// <summary>
		/// The refresh timer is stopped first, so no tick regenerates the page while the server and
		/// sources are torn down. The API sessions loaded in the constructor are saved last.
		/// </summary>
		private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
		{
			timerUpdateStats.Enabled = false;
			if (_HTTPServer != null)
			{
				_HTTPServer.Stop();
				_HTTPServer = null;
			}
			if (_HTMLGenerator != null)
				_HTMLGenerator = null;
			if (_DemoStatsSource != null)
			{
				_DemoStatsSource.Dispose();
				_DemoStatsSource = null;
			}
			if (_DorlaVexStatsSource != null)
			{
				_DorlaVexStatsSource.Dispose();
				_DorlaVexStatsSource = null;
			}

            Licensing.SaveAPISessions();
		}

		private void timerUpdateStats_Tick(object sender, EventArgs e)
		{
			UpdateStats();
		}

		/// <summary>
		/// Called by the one-second timer and after toggles. The page is generated only when the
		/// source returns stats, a host is active and a generator exists. It is reloaded unless the
		/// layout is static, and auto zoom is applied again when enabled.
		/// </summary>
		private void UpdateStats()
		{
			if (_StatsSource != null)
			{
				WallboardStats stats = _StatsSource.CurrentStats();
				if (stats != null)
				{
                    if(_SettingsReader.ActiveHost != null)
					    if (_HTMLGenerator != null)
						    _HTMLGenerator.Generate(_StatsSource.CurrentStats(), ShowDescriptions, _SettingsReader.ActiveHost.DataDirectory);
				}

                if (_SettingsReader.ActiveHost != null)
                {
                    if (!_HTTPServer.StaticLayout)
                        webBrowser.Navigate("http://localhost:" + _SettingsReader.ActiveHost.WebserverPort.ToString() + "/wallboard.html");
                }

                if (autoZoomToolStripMenuItem.Checked)
                {
                    CheckAutoZoom();
                }
			}
		}

		/// <summary>
		/// Turning demo mode on backdates LastDemoDataCreation by 100 days, runs the demo-data
		/// dialog modally and starts the demo source. Turning it off stops the demo source only if
		/// it is the active one, then returns to the live source. Either way the API and the page
		/// switch to the new source at once.
		/// </summary>
		private void demoModeToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (demoModeToolStripMenuItem.Checked)
			{
				_SettingsReader.LastDemoDataCreation = DateTime.Now.AddDays(-100);
				frmGeneratingDemoData frmDemo = new frmGeneratingDemoData(_SettingsReader);
				frmDemo.ShowDialog();
				_StatsSource = _DemoStatsSource;
				_StatsSource.Start();
				this.Text = Branding.AppName + Translation.QT(" - Demo Mode");
			}
			else
			{
				if (_StatsSource == _DemoStatsSource)
					_StatsSource.Stop();

				_StatsSource = _DorlaVexStatsSource;
				this.Text = Branding.AppName;
			}

			APIHoster.StatsSource = _StatsSource;
			UpdateStats();
			ForceUpdate();
		}

		/// <summary>
		/// Flipping Checked fires the CheckedChanged handler that swaps sources; the choice is then
		/// saved. The item has no CheckOnClick, so this handler is the only toggle.
		/// </summary>
		private void demoModeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			demoModeToolStripMenuItem.Checked = !demoModeToolStripMenuItem.Checked;
			_SettingsReader.DemoMode = demoModeToolStripMenuItem.Checked;
			if (!_SettingsReader.SaveSettings())
				MessageBox.Show(Translation.QT("Problem saving settings, please try again."));
		}

		/// <summary>
		/// A new viewer is made each time. The log handlers feed only the latest one, and only
		/// while it is visible.
		/// </summary>
		private void showEventViewerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_frmEventView = new frmEventView();
			_frmEventView.Show();
		}

		/// <summary>
		/// Attaches the script callback object before Shown navigates anywhere, and disables the
		/// browser's context menu and drag-and-drop.
		/// </summary>
		private void frmMain_Load(object sender, EventArgs e)
		{
			webBrowser.ScriptErrorsSuppressed = true;
			webBrowser.ObjectForScripting = aCallback;
			aCallback.Result += new IECallBack.AjaxResult(ACallback_Result);
            aCallback.ControlResult += new IECallBack.AjaxResult(ACallback_ControlResult);
            webBrowser.IsWebBrowserContextMenuEnabled = false;
            webBrowser.AllowWebBrowserDrop = false;
		}

        /// <summary>
        /// Control strings from the page go to the live source even when demo mode is active.
        /// </summary>
        void ACallback_ControlResult(string data)
        {
            _DorlaVexStatsSource.CallControl(data);
        }

		/// <summary>
		/// Does nothing unless CRM is enabled. Data starting with "Multi:" opens the address book
		/// with that text removed, for example "Multi:123" passes "123". Any other data opens a
		/// single contact.
		/// </summary>
		void ACallback_Result(string data)
		{
            if (!CRMIntegrationWrapper.DISABLED)
            {
                if (data.StartsWith("Multi:"))
                    CRMIntegrationWrapper.ShowAddressBook(data.Replace("Multi:", ""));
                else
                    CRMIntegrationWrapper.ShowContact(data);
            }
		}

		private void restartSourceToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RestartSource();
		}

		/// <summary>
		/// The menu item is hidden by the designer. The new value reaches the page through the
		/// UpdateStats call here.
		/// </summary>
		private void showDescriptionsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			ShowDescriptions = showDescriptionsToolStripMenuItem.Checked;
			UpdateStats();
		}
		private void showDescriptionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			showDescriptionsToolStripMenuItem.Checked = !showDescriptionsToolStripMenuItem.Checked;
		}

		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Acts on whichever source is active, demo or live.
		/// </summary>
		private void resetStatisticsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (_StatsSource != null)
				_StatsSource.ResetStatistics();
		}

		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			frmAboutBox f = new frmAboutBox();
			f.ShowDialog();
		}

		private void viewHelpToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Help.ShowHelp(HelpPage.Main);
		}

		/// <summary>
		/// Clears data only on the active source.
		/// </summary>
		private void reloadAgentsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (_StatsSource != null)
				_StatsSource.ClearAllData();
		}

		private void openWebBrowserToolStripMenuItem_Click(object sender, EventArgs e)
		{
            if (_SettingsReader.ActiveHost != null)
            {
                Utilities.OpenAddress("http://localhost:" + _SettingsReader.ActiveHost.WebserverPort.ToString());
            }
		}

		/// <summary>
		/// Developer action that feeds a fixed sample subscription event string into the live
		/// interface's response handling.
		/// </summary>
		private void processXMLPacketToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string XMLEvent = "<xsi:Event xmlns:xsi=\"http://schema.dorlavex.com/xsi\" xmlns:xsi1=\"http://www.w3.org/2001/XMLSchema-instance\" xsi1:type=\"xsi:SubscriptionEvent\"><xsi:eventID>8d15919d-d82b-472c-a676-a95aee9da336</xsi:eventID><xsi:sequenceNumber>2</xsi:sequenceNumber><xsi:userId>0100000001@tenant.example</xsi:userId><xsi:externalApplicationId>galnotecWallboard8d188140</xsi:externalApplicationId><xsi:subscriptionId>3d889b55-c0fb-4986-81b4-29d8cc24213b</xsi:subscriptionId><xsi:channelId>4746ddd7-c7fb-4e49-9aad-3063b94f9c53</xsi:channelId><xsi:targetId>0100000002@tenant.example</xsi:targetId><xsi:eventData xsi1:type=\"xsi:AgentStateEvent\"><xsi:agentStateInfo><xsi:state>Available</xsi:state><xsi:stateTimestamp><xsi:value>1528098874115</xsi:value></xsi:stateTimestamp><xsi:signInTimestamp>1528094246877</xsi:signInTimestamp><xsi:totalAvailableTime>43</xsi:totalAvailableTime><xsi:averageWrapUpTime><xsi:value>0</xsi:value></xsi:averageWrapUpTime></xsi:agentStateInfo></xsi:eventData></xsi:Event>";

            (_DorlaVexStatsSource as DorlavexStatsSource)._DorlaVexIntf.ProcessResponce(XMLEvent);

		}

		private void showDataDirectoryToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Utilities.OpenAddress(RootLocalDirectory);
		}

		private void statusBarToolStripMenuItem_Click(object sender, EventArgs e)
		{
			statusBarToolStripMenuItem.Checked = !statusBarToolStripMenuItem.Checked;
			_SettingsReader.StatusBarOn = statusBarToolStripMenuItem.Checked;
			if (!_SettingsReader.SaveSettings())
				MessageBox.Show(Translation.QT("Problem saving settings, please try again."));
		}

		/// <summary>
		/// Fires both from the constructor's Checked assignment and from each click, so the strip's
		/// visibility always follows the check mark.
		/// </summary>
		private void statusBarToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
		{
			statusStrip1.Visible = statusBarToolStripMenuItem.Checked;
		}

		private void toolStripComboBoxLayoutSelector_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
            // Choosing from the drop-down also replaces any rotation list with one Id. With no host
            // there is no layout to set.
            if (_SettingsReader.ActiveHost == null) return;
            _SettingsReader.ActiveHost.Layout = ((WallboardLayout)e.ClickedItem.Tag).Id;
            toolStripComboBoxLayoutSelector.Text = ((WallboardLayout)e.ClickedItem.Tag).DisplayName;

            SetActiveGenerator();
		}

        /// <summary>
        /// CheckOnClick is set in the designer, so the click itself flips the state. This handler
        /// then reapplies the layout with or without compiled generators; the choice is not saved.
        /// </summary>
        private void useLegacyLayoutsToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            _UseLegacyLayouts = useLegacyLayoutsToolStripMenuItem.Checked;
            if (_SettingsReader.ActiveHost != null) SetActiveGenerator();
        }

        /// <summary>
        /// On OK the application starts a new copy of itself, unless a debugger is attached, and
        /// then exits this process with code 0.
        /// </summary>
        private void changeProductIdToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmProductIdWizard frmProductWiz = new frmProductIdWizard(_SettingsReader);
            if (frmProductWiz.ShowDialog() == DialogResult.OK )
            {
                MessageBox.Show("Application will now restart");
                if (!System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Process.Start(Application.ExecutablePath);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Asks for confirmation first, then opens the debugger on the live interface without
        /// waiting for it to close.
        /// </summary>
        private void eventDebuggerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult dr = MessageBox.Show("Live connection will be disconnected! Do you want to continued?", "Start Simulation Mode",  MessageBoxButtons.YesNo);
            if (dr == DialogResult.Yes)
            {
                frmEventDebugger frmXS = new frmEventDebugger((_DorlaVexStatsSource as DorlavexStatsSource)._DorlaVexIntf);
                frmXS.Show();
            }
        }


        private void helpToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(HelpPage.Main);
        }

        /// <summary>
        /// The zoom percent is the mean of the browser's width and height divided by 15. At 1205 by
        /// 707 this gives 956 / 15 = 63.7, truncated to 63. The value is passed to ExecWB on the
        /// ActiveX browser through reflection, then the page is scrolled to its top left. Any
        /// failure, such as no document yet, is ignored.
        /// </summary>
        private void CheckAutoZoom()
        {
            try
            {
                double zoomPercent = (webBrowser.Height + webBrowser.Width) / 2.0 / 15.0;
                object ieWebBrowser = webBrowser.ActiveXInstance;
                webBrowser.ActiveXInstance.GetType().InvokeMember("ExecWB", System.Reflection.BindingFlags.InvokeMethod, null, ieWebBrowser, new object[] { 63, 2, (int)zoomPercent, IntPtr.Zero });
                webBrowser.Document.Window.ScrollTo(0, 0);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Passes 100 percent through the same ExecWB call. Unlike CheckAutoZoom, it has no try
        /// block.
        /// </summary>
        private void ResetAutoZoom()
        {
            object ieWebBrowser = webBrowser.ActiveXInstance;
            webBrowser.ActiveXInstance.GetType().InvokeMember("ExecWB", System.Reflection.BindingFlags.InvokeMethod, null, ieWebBrowser, new object[] { 63, 2, 100, IntPtr.Zero });
            webBrowser.Document.Window.ScrollTo(0, 0);
        }

        /// <summary>
        /// Resizing recomputes the zoom while auto zoom is on.
        /// </summary>
        private void frmMain_Resize(object sender, EventArgs e)
        {
            if (autoZoomToolStripMenuItem.Checked)
            {
                CheckAutoZoom();
            }
        }

        int zoom = 100;
        private void zoomInToolStripMenuItem_Click(object sender, EventArgs e)
        {
            object ieWebBrowser = webBrowser.ActiveXInstance;
            zoom += 5;
            webBrowser.ActiveXInstance.GetType().InvokeMember("ExecWB", System.Reflection.BindingFlags.InvokeMethod, null, ieWebBrowser, new object[] { 63, 2, zoom, zoom });
        }

        private void zoomOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            object ieWebBrowser = webBrowser.ActiveXInstance;
            zoom -= 5;
            webBrowser.ActiveXInstance.GetType().InvokeMember("ExecWB", System.Reflection.BindingFlags.InvokeMethod, null, ieWebBrowser, new object[] { 63, 2, zoom, zoom });
        }

        /// <summary>
        /// Toggles and saves the setting, then applies either the computed zoom or 100 percent at
        /// once.
        /// </summary>
        private void autoZoomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            autoZoomToolStripMenuItem.Checked = !autoZoomToolStripMenuItem.Checked;
            _SettingsReader.AutoZoom = autoZoomToolStripMenuItem.Checked;
            if (!_SettingsReader.SaveSettings())
                    MessageBox.Show(Translation.QT("Problem saving settings, please try again."));

            if (autoZoomToolStripMenuItem.Checked)
                CheckAutoZoom();
            else
                ResetAutoZoom();
        }

        private void layoutStatisticsUsedReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmLayoutStatisticsReport frmLSR = new frmLayoutStatisticsReport();
            frmLSR.Show();
        }

        /// <summary>
        /// Visible only under a debugger or with /debug, and always acts on the live source.
        /// </summary>
        private void testDatabaseWriteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _DorlaVexStatsSource.TestDBWrite();
        }
    }
}
