using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

            // Closing the error list only hides it, so the main window can show it again.
            errors.Close();
            Assert.False(errors.IsDisposed);
            Assert.False(errors.Visible);
            view.Close();
        }

        [Fact]
        public void LayoutSelectorWritesTheTickedLayoutsInRotationOrder()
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
        }

        [Fact]
        public void DemoDataDialogFillsTodaysHistoryAndStampsTheSettings()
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
        }
    }
}
