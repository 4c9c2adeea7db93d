using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace VelsaDex.Tests
{
    [Collection("Database")]
    public class FormsTests
    {
        public FormsTests()
        {
            Translation.Init("en");
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Pumps the form's messages until the condition holds or five seconds pass.
        /// </summary>
        static bool PumpUntil(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        [Fact]
        public void EventViewerAndErrorListTakeEventsFromOtherThreads()
        {
            UIThread.Run(() =>
            {
                var view = new frmEventView();
                var errors = new frmErrorList();
                view.Show();
                errors.Show();
                var other = new Thread(() =>
                {
                    view.AddEvent("AgentStateEvent", "Available", "<xsi:Event/>");
                    view.AddDebug("Channel ID : 42");
                    errors.AddError("Agent subscription failed");
                });
                other.Start();
                other.Join();

                ListView events = Find<ListView>(view, "listViewEvents");
                ListBox errorList = Find<ListBox>(errors, "listBoxErrors");
                Assert.True(PumpUntil(() => events.Items.Count == 2 && errorList.Items.Count == 1));
                Assert.Equal("AgentStateEvent", events.Items[0].SubItems[1].Text);
                Assert.Equal("Debug", events.Items[1].SubItems[1].Text);
                Assert.EndsWith("Agent subscription failed", (string)errorList.Items[0]);

                // A long run keeps only the newest rows, so an add does not cost more each time.
                var burst = new Thread(() =>
                {
                    for (int i = 1; i <= frmEventView.MaxRows + 10; i++)
                        view.AddEvent("CallUpdatedEvent", "Call " + i, "<raw" + i + "/>");
                });
                burst.Start();
                burst.Join();
                Assert.True(PumpUntil(() => events.Items.Count > 0 && events.Items[events.Items.Count - 1].SubItems[2].Text == "Call " + (frmEventView.MaxRows + 10)));
                Assert.Equal(frmEventView.MaxRows, events.Items.Count);
                Assert.Equal("Call 11", events.Items[0].SubItems[2].Text);
                events.Items[0].Selected = true;
                Assert.Equal("<raw11/>", Find<TextBox>(view, "textBoxRaw").Text);
                Find<Button>(view, "btnClear").PerformClick();
                Assert.Empty(events.Items);

                // Closing the error list only hides it, so the main window can show it again.
                errors.Close();
                Assert.False(errors.IsDisposed);
                Assert.False(errors.Visible);
                view.Close();
            });
        }

        [Fact]
        public void LayoutSelectorWritesTheTickedLayoutsInRotationOrder()
        {
            UIThread.Run(() =>
            {
                var layouts = new List<WallboardLayout>
                {
                    new WallboardLayoutSystem { Id = "Layout1", DisplayName = "Layout1" },
                    new WallboardLayoutSystem { Id = "Layout2", DisplayName = "Layout2" },
                    new WallboardLayoutCustomHTML { Id = "Custom_Mine", DisplayName = "Mine", HTMLFile = "mine.html" },
                };
                var host = new WallboardHostSettings { Layout = "Custom_Mine, Layout1" };
                var f = new frmLayoutSelector(ref host, layouts);
                f.Show();
                CheckedListBox list = Find<CheckedListBox>(f, "checkedListBoxLayouts");
                Assert.Equal(new[] { "Mine", "Layout1", "Layout2" }, list.Items.Cast<object>().Select(x => x.ToString()));
                Assert.Equal(2, list.CheckedItems.Count);

                // Layout2 ticked and moved to the front; Mine unticked.
                list.SetItemChecked(2, true);
                list.SelectedIndex = 2;
                Find<Button>(f, "btnUp").PerformClick();
                Find<Button>(f, "btnUp").PerformClick();
                list.SetItemChecked(1, false);
                Find<Button>(f, "btnOK").PerformClick();

                Assert.Equal(DialogResult.OK, f.DialogResult);
                Assert.Equal("Layout2, Layout1", host.Layout);
                f.Dispose();
            });
        }

        [Fact]
        public void DemoDataDialogFillsTodaysHistoryAndStampsTheSettings()
        {
            UIThread.Run(() =>
            {
                string dir = TestDirs.New();
                Database.SetupDatabase(dir);
                var settings = new SettingsReader();
                settings.LoadSettings(dir);
                settings.LastDemoDataCreation = DateTime.Now.AddDays(-100);

                // The demo file is read from the current directory, where the program is started.
                string cwd = Environment.CurrentDirectory;
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                try
                {
                    new frmGeneratingDemoData(settings).ShowDialog();
                }
                finally
                {
                    Environment.CurrentDirectory = cwd;
                }

                Assert.Equal("Customer Services", (string)Database.GetCallCenter("DEMO_cust", DateTime.Now)["Name"]);
                Assert.True(Database.GetAgent("DEMO_TomSmith", DateTime.Now).HasValues);
                Assert.False(Database.GetCallCenter("DEMO_cust", DateTime.Now.AddHours(1)).HasValues);
                var back = new SettingsReader();
                back.LoadSettings(dir);
                Assert.True(back.LastDemoDataCreation > DateTime.Now.AddMinutes(-5));
            });
        }

        [Fact]
        public void EventDebuggerFeedsAPastedEventToTheInterface()
        {
            UIThread.Run(() =>
            {
                var intf = new DorlaVexIntf();
                intf.Config = new WallboardHostSettings { Host = "127.0.0.1", Port = 80, DebugLogging = false };
                var agent = new DorlaVexAgent { UserID = "0100000002@tenant.example", ACDState = "Sign-Out" };
                intf.Agents.Add(agent);
                var types = new List<string>();
                intf.EventLog += (type, data, raw) => types.Add(type);

                var f = new frmEventDebugger(intf);
                f.Show();
                Find<TextBox>(f, "textBoxEvent").Text = "<xsi:Event xmlns:xsi=\"http://schema.dorlavex.com/xsi\" xmlns:xsi1=\"http://www.w3.org/2001/XMLSchema-instance\" xsi1:type=\"xsi:SubscriptionEvent\"><xsi:eventID>e1</xsi:eventID><xsi:sequenceNumber>2</xsi:sequenceNumber><xsi:userId>0100000001@tenant.example</xsi:userId><xsi:subscriptionId>s1</xsi:subscriptionId><xsi:channelId>c1</xsi:channelId><xsi:targetId>0100000002@tenant.example</xsi:targetId><xsi:eventData xsi1:type=\"xsi:AgentStateEvent\"><xsi:agentStateInfo><xsi:state>Available</xsi:state><xsi:stateTimestamp><xsi:value>1528098874115</xsi:value></xsi:stateTimestamp></xsi:agentStateInfo></xsi:eventData></xsi:Event>";
                Find<Button>(f, "btnProcess").PerformClick();

                Assert.Contains("xsi:AgentStateEvent", types);
                Assert.Equal("Available", agent.ACDState);
                f.Close();
            });
        }

        /// <summary>
        /// Runs the action on the first open form of type T (and, if given, of that class name)
        /// once a modal dialog shows it.
        /// </summary>
        static void WhenShown<T>(Action<T> action, string className = null) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T f = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible && (className == null || x.GetType().Name == className));
                if (f == null) return;
                timer.Stop();
                action(f);
            };
            timer.Start();
        }

        [Fact]
        public void ConfigurationAddsAnActiveHostAndSavesWhatIsReadBack()
        {
            UIThread.Run(() =>
            {
                string dir = TestDirs.New();
                var settings = new SettingsReader();
                settings.LoadSettings(dir);
                var layouts = new List<WallboardLayout> { new WallboardLayoutSystem { Id = "Layout1", DisplayName = "Layout1" } };
                var custom = new CustomLayoutsReader();
                custom.LoadSettings(dir);

                var f = new frmConfiguration(settings, layouts, custom, null, frmConfiguration.AutoConfiguration.None);
                f.Show();
                WhenShown<frmHostConfig>(h =>
                {
                    Find<TextBox>(h, "textBoxName").Text = "Sales";
                    Find<TextBox>(h, "textBoxHost").Text = "127.0.0.1";
                    Find<TextBox>(h, "textBoxUsername").Text = "supervisor";
                    Find<TextBox>(h, "textBoxPassword").Text = "host-secret";
                    WhenShown<frmLayoutSelector>(l =>
                    {
                        Find<CheckedListBox>(l, "checkedListBoxLayouts").SetItemChecked(0, true);
                        Find<Button>(l, "btnOK").PerformClick();
                    });
                    Find<Button>(h, "btnChooseLayouts").PerformClick();
                Find<Button>(h, "btnSave").PerformClick();
                });
                Find<Button>(f, "btnAddHostManually").PerformClick();
                Assert.Same(Assert.Single(settings.Hosts), settings.ActiveHost);

                Find<TextBox>(f, "textBoxWebUsername").Text = "wall";
                Find<NumericUpDown>(f, "numericAPIPort").Value = 9100;
                Find<NumericUpDown>(f, "numericDays").Value = 30;
                Find<Button>(f, "btnSave").PerformClick();
                Assert.Equal(DialogResult.OK, f.DialogResult);

                var back = new SettingsReader();
                Assert.True(back.LoadSettings(dir));
                Assert.Equal("Sales", back.ActiveHost.Name);
                Assert.Equal("Layout1", back.ActiveHost.Layout);
                Assert.Equal("wall", back.WebUsername);
                Assert.Equal(9100, back.APIPort);
                Assert.Equal(30, back.DatabaseDaysStorage);
            });
        }

        [Fact]
        public void HourlyCleanerDeletesOldLogsAndHistoryRows()
        {
            UIThread.Run(() =>
            {
                string dir = TestDirs.New() + Path.DirectorySeparatorChar;
                string oldLog = Path.Combine(dir, "Event.log"), newLog = Path.Combine(dir, "Debug.log");
                File.WriteAllText(oldLog, "old");
                File.SetLastWriteTime(oldLog, DateTime.Now.AddDays(-4));
                File.WriteAllText(newLog, "new");
                Database.SetupDatabase(dir);
                var cc = new VelsaDex { CallCenterID = "cc1", Name = "Sales" };
                Database.SaveCallCenters(new List<VelsaDex> { cc }, DateTime.Now.AddDays(-3));
                Database.SaveCallCenters(new List<VelsaDex> { cc }, DateTime.Now);

                var main = new frmMain();
                var settings = (SettingsReader)typeof(frmMain).GetField("_SettingsReader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
                settings.ActiveHost = new WallboardHostSettings { Name = "Sales", DataDirectory = dir, DeleteOldLogs = true };
                settings.DatabaseDaysStorage = 2;
                typeof(frmMain).GetMethod("logCleanerTimer_Elapsed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { null, null });

                Assert.False(File.Exists(oldLog));
                Assert.True(File.Exists(newLog));
                Assert.False(Database.GetCallCenter("cc1", DateTime.Now.AddDays(-3)).HasValues);
                Assert.True(Database.GetCallCenter("cc1", DateTime.Now).HasValues);
                main.Dispose();
            });
        }

        [Fact]
        public void HostSettingsShowThePortAndTakeAnEditedServerOnlyOnSave()
        {
            UIThread.Run(() =>
            {
                var layouts = new List<WallboardLayout> { new WallboardLayoutSystem { Id = "Layout1", DisplayName = "Layout1" } };
                var host = new WallboardHostSettings { Name = "Sales", Host = "xsp.example", Port = 80, Username = "supervisor", Password = "secret", Layout = "Layout1" };
                var f = new frmHostConfig(ref host, layouts, "VDX-1000");
                f.Show();
                Assert.False(Find<CheckBox>(f, "checkBoxUseHTTPS").Checked);
                Find<TextBox>(f, "textBoxHost").Text = "xsp2.example";
                Find<Button>(f, "btnCancel").PerformClick();
                Assert.Equal("xsp.example", host.Host);

                f = new frmHostConfig(ref host, layouts, "VDX-1000");
                f.Show();
                Find<TextBox>(f, "textBoxHost").Text = "xsp2.example";
                // The restart notice is a message box.
                WhenShown<Form>(m => m.Close(), "MessageBoxForm");
                Find<Button>(f, "btnSave").PerformClick();
                Assert.True(host.CredentialsChanged);
                Assert.Equal("xsp2.example", host.Host);
                Assert.Equal(80, host.Port);
                f.Dispose();
            });
        }

        [Fact]
        public void MainWindowReusesLayoutGeneratorsAndWaitsForAHostAndALayout()
        {
            UIThread.Run(() =>
            {
                BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                var main = new frmMain();
                var settings = (SettingsReader)typeof(frmMain).GetField("_SettingsReader", flags).GetValue(main);
                // With no host, a layout picked from the drop-down is ignored.
                settings.ActiveHost = null;
                var item = new ToolStripMenuItem { Text = "Layout2", Tag = new WallboardLayoutSystem { Id = "Layout2", HTMLId = "Layout2", DisplayName = "Layout2" } };
                ((ToolStripDropDownButton)typeof(frmMain).GetField("toolStripComboBoxLayoutSelector", flags).GetValue(main)).DropDownItems.Add(item);
                item.PerformClick();

                // A host but no layout or source yet, as when the licence check refused the start.
                settings.ActiveHost = new WallboardHostSettings { Name = "Sales", DataDirectory = TestDirs.New() + Path.DirectorySeparatorChar };
                typeof(frmMain).GetMethod("ForceUpdate", flags).Invoke(main, null);

                // Each rotation tick asks for the system layout again by name.
                MethodInfo get = typeof(frmMain).GetMethod("GetCustomHTMLGenerator", flags);
                object first = get.Invoke(main, new object[] { "Layout1", true, false });
                Assert.Same(first, get.Invoke(main, new object[] { "Layout1", true, false }));
                Assert.Single((List<HTMLGenerator>)typeof(frmMain).GetField("lGeneratorList", flags).GetValue(main));
                main.Dispose();
            });
        }

        [Fact]
        public void DemoSourceAveragesOnlyTheCallsSinceTheDailyReset()
        {
            Database.SetupDatabase(TestDirs.New());
            var src = new RandomStatsSource();
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            object stLock = typeof(RandomStatsSource).GetField("stLock", flags).GetValue(src);
            FieldInfo resetTime = typeof(RandomStatsSource).GetField("LastStatsResetTime", flags);
            resetTime.SetValue(src, DateTime.Today.AddDays(-2));
            var answered = new Group { GroupId = "a", Name = "Answered" };
            answered.Agents.Add(new Agent { State = AgentState.Available });
            var abandoned = new Group { GroupId = "b", Name = "Abandoned" };
            Action<int> ring = seconds =>
            {
                foreach (Group g in new[] { answered, abandoned })
                    g.Calls.Add(new Call { CallState = CallState.Ringing, dtAdded = DateTime.Now.AddSeconds(-seconds) });
            };
            src.CurrentStats().Groups.Clear();
            src.CurrentStats().Groups.AddRange(new[] { answered, abandoned });
            ring(200);
            src.Start();
            try
            {
                // Yesterday's long waits are counted, then the first pass runs the daily reset.
                Assert.True(LiveTests.WaitFor(() => (DateTime)resetTime.GetValue(src) == DateTime.Today, 5));
                lock (stLock)
                    ring(30);
                Assert.True(LiveTests.WaitFor(() => answered.AnsweredCalls > 0 && abandoned.AbandonedCalls > 0, 20));
                lock (stLock)
                {
                    // A demo call may be answered beside the 30-second one, so only the longest wait is exact.
                    Assert.InRange(answered.AverageAnsweredWait, 1, 60000);
                    Assert.InRange(answered.LongestWait, 30000, 60000);
                    Assert.InRange(abandoned.AverageAbandonedWait, 1, 60000);
                }
            }
            finally
            {
                // Ends the thread without Stop, which would save these groups as the user's demo state.
                typeof(RandomStatsSource).GetField("_shouldStop", flags).SetValue(src, true);
            }
        }
    }

    [Collection("Database")]
    public class CallFilterTests : IClassFixture<PlatformFixture>
    {
        [Fact]
        public void CallFilterListsThePlatformsCallCentersAndWritesTheTickedOnes()
        {
            Translation.Init("en");
            UIThread.Run(() =>
            {
                var host = new WallboardHostSettings { Host = "127.0.0.1", Port = 80, Username = "supervisor", Password = "secret", DebugLogging = false };
                var f = new frmCallFilteringSelector(ref host);
                f.Show();
                CheckedListBox list = (CheckedListBox)f.Controls.Find("checkedListBoxCallCenters", true).Single();
                DateTime end = DateTime.Now.AddSeconds(10);
                while (list.Items.Count == 0 && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(20); }
                Assert.Equal(new[] { "Sales", "Support", "Billing" }, list.Items.Cast<string>());
                Assert.Equal(3, list.CheckedItems.Count);

                list.SetItemChecked(0, false);
                ((Button)f.Controls.Find("btnOK", true).Single()).PerformClick();
                Assert.Equal("Support,Billing", host.FilterCallCenters);
                f.Dispose();
            });
        }

        [Fact]
        public void WizardSubscriptionTestPassesWhenRunAgainAfterAFailure()
        {
            Translation.Init("en");
            UIThread.Run(() =>
            {
                var host = new WallboardHostSettings { Host = "127.0.0.1", Port = 80, Username = "supervisor", Password = "secret" };
                var f = new frmHostWizard(ref host, new List<WallboardLayout>(), "VDX-1000");
                f.Show();
                ((TabControl)f.Controls.Find("tabControlPages", true).Single()).SelectedIndex = 2;
                Label result = (Label)f.Controls.Find("lblTest3", true).Single();
                // An earlier run saw a subscription fail.
                typeof(frmHostWizard).GetMethod("aIntfTestAgentSubs_EventLog", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(f, new object[] { "Subscription", "Registering Subscription Failed Call Center Agent", "" });
                Assert.Equal("Failed", result.Text);

                ((Button)f.Controls.Find("btnTestAgentSubs", true).Single()).PerformClick();
                DateTime end = DateTime.Now.AddSeconds(10);
                while (result.Text != "Passed" && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(20); }
                Assert.Equal("Passed", result.Text);
                f.Close();
            });
        }
    }

    /// <summary>
    /// Every form in these tests lives on one thread with its own message loop, as in the program.
    /// </summary>
    static class UIThread
    {
        static Form _Host;

        /// <summary>
        /// Started on first use, not from a static constructor: the new thread touches this class,
        /// which would wait for the constructor that waits for it.
        /// </summary>
        static void Start()
        {
            var ready = new ManualResetEvent(false);
            Form host = null;
            var t = new Thread(() =>
            {
                host = new Form();
                IntPtr h = host.Handle;
                ready.Set();
                Application.Run();
            });
            t.IsBackground = true;
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            ready.WaitOne();
            _Host = host;
        }

        public static void Run(Action action)
        {
            if (_Host == null) Start();
            Exception error = null;
            _Host.Invoke(new MethodInvoker(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
            }));
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
