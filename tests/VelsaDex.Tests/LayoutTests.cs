/*
 * Renders a fixed two-group wallboard snapshot through the built-in, legacy and custom HTML
 * generators. It checks each written wallboard.html for group names, figures, agents, colour rules
 * and charts. Snapshot builds the shared input, and Render writes each page into a new directory
 * from TestDirs and reads it back, so tests share no output files. The constructor loads the
 * English translation before every test, and the Database collection keeps these tests apart from
 * others that use the static Database. The two line-chart tests poll ChartStatus because the chart
 * is built in the background after a first pass that shows a loading image.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

namespace VelsaDex.Tests
{
    [Collection("Database")]
    public class LayoutTests
    {
        /// <summary>
        /// Built-in layout templates are looked up beside the test assembly, so the SystemLayouts
        /// folder must be present in the output directory.
        /// </summary>
        static readonly string SystemLayouts = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SystemLayouts");

        /// <summary>
        /// Later asserts rely on these exact figures: Sales totals 42 calls with an average wait of
        /// 75000, one available agent and one ringing call, while Support totals 9 calls and has
        /// one agent in wrap-up and none available.
        /// </summary>
        static WallboardStats Snapshot()
        {
            var sales = new Group { Name = "Sales", GroupId = "sales1", CallsInQueue = 3, AverageWait = 75000, TotalCalls = 42, AnsweredCalls = 38, AbandonedCalls = 4, CallsAnsweredWithinXSecPercentage = 80 };
            sales.Agents.Add(new Agent { Name = "Ann Smith", State = AgentState.Available, AcdCalls = 7 });
            sales.Agents.Add(new Agent { Name = "Bob Jones", State = AgentState.OnCall, AcdCalls = 5 });
            // This caller number is what the CRM1 layout is expected to show.
            sales.Calls.Add(new Call { callId = "c1", CLINumber = "01234567", CallState = CallState.Ringing, dtAdded = DateTime.Now });
            var support = new Group { Name = "Support", GroupId = "support1", CallsInQueue = 0, AverageWait = 0, TotalCalls = 9, AnsweredCalls = 9, AbandonedCalls = 0 };
            support.Agents.Add(new Agent { Name = "Cat Brown", State = AgentState.WrapUp });
            var stats = new WallboardStats { UniqueID = Guid.NewGuid().ToString() };
            stats.Groups.Add(sales);
            stats.Groups.Add(support);
            return stats;
        }

        /// <summary>
        /// The file name is appended to dir by plain concatenation when reading back, so the
        /// directory handed to Generate must end in a separator.
        /// </summary>
        static string Render(HTMLGenerator generator, WallboardStats stats)
        {
            string dir = TestDirs.New() + Path.DirectorySeparatorChar;
            generator.Generate(stats, false, dir);
            return File.ReadAllText(dir + "wallboard.html");
        }

        public LayoutTests()
        {
            // Generated pages contain translated text, such as the not-connected message, so the
            // language must be set before any page is built.
            Translation.Init("en");
        }

        [Fact]
        public void BuiltInLayoutsRenderGroupsFiguresAndAgents()
        {
            var settings = new WallboardHostSettings();
            // Every built-in layout must render without a template error and leave no unreplaced
            // callcenter tag in the page.
            foreach (string name in new[] { "Layout1", "Layout2", "Layout3", "Layout4", "Layout5", "Layout6", "Layout7", "Layout8", "Layout9", "CRM1" })
            {
                string html = Render(new HTMLGeneratorCustomHTML(settings, Path.Combine(SystemLayouts, name + ".html"), true), Snapshot());
                Assert.DoesNotContain("template error", html);
                Assert.DoesNotContain("<callcenter", html);
                // CRM1 is left out of the group-name checks and is checked below for the caller
                // number instead.
                if (name != "CRM1")
                {
                    Assert.Contains("Sales", html);
                    Assert.Contains("Support", html);
                }
            }

            // Layout4 carries the detailed checks: 42 is Sales' total calls, and 01:15 is its
            // average wait of 75000 shown as minutes and seconds.
            string page = Render(new HTMLGeneratorCustomHTML(settings, Path.Combine(SystemLayouts, "Layout4.html"), true), Snapshot());
            Assert.Contains(">42<", page);
            Assert.Contains(">01:15<", page);
            Assert.Contains("Ann Smith", page);
            Assert.Contains("Cat Brown", page);
            Assert.Contains("<svg", page);
            // Sales has an agent available, Support has none: the rule colours each group's cell.
            Assert.Contains("background-color: " + settings.LowColour, page);
            Assert.Contains("background-color: " + settings.HighColour, page);
            // The CRM1 layout shows the ringing call's caller number from the snapshot.
            Assert.Contains("01234567", Render(new HTMLGeneratorCustomHTML(settings, Path.Combine(SystemLayouts, "CRM1.html"), true), Snapshot()));
        }

        [Fact]
        public void LegacyGeneratorRendersTheSnapshot()
        {
            // The legacy generator is created through Activator, with the settings as its single
            // constructor argument.
            var generator = (HTMLGenerator)Activator.CreateInstance(typeof(HTMLGeneratorGalnotecDordalix_Calc), new WallboardHostSettings());
            string html = Render(generator, Snapshot());
            Assert.Contains("Sales", html);
            Assert.Contains("Support", html);
            Assert.Contains("Ann Smith", html);
            Assert.Contains("<svg", html);
        }

        [Fact]
        public void NotConnectedSnapshotGivesTheNotConnectedPage()
        {
            var stats = Snapshot();
            // Setting a connection state text makes the layout render the not-connected page,
            // which shows that text and none of the group data.
            stats.ConnectionState = "Connection lost";
            string html = Render(new HTMLGeneratorCustomHTML(new WallboardHostSettings(), Path.Combine(SystemLayouts, "Layout1.html"), true), stats);
            Assert.Contains("Not connected", html);
            Assert.Contains("Connection lost", html);
            Assert.DoesNotContain("Sales", html);
            // A null snapshot is accepted too and gives the not-connected page from a different
            // generator.
            Assert.Contains("Not connected", Render(new HTMLGeneratorGalnotecBasicQueue1_Calc(new WallboardHostSettings()), null));
        }

        [Fact]
        public void CustomLayoutsRenderAndStaticOnesAreCopied()
        {
            string root = TestDirs.New();
            // Custom templates are read from a fixed folder under the user's local application
            // data rather than the test directory, so the files are written there under random
            // names and deleted in the finally block.
            string templates = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GalnotecWallboard", "CustomTemplates");
            Directory.CreateDirectory(templates);
            string live = Guid.NewGuid().ToString("N") + ".html", still = Guid.NewGuid().ToString("N") + ".html";
            File.WriteAllText(Path.Combine(templates, live), "<html><body><CallCenters><CallCenter><p><CallCenter_Name></CallCenter_Name>: <CallCenter_TotalCalls></CallCenter_TotalCalls></p></CallCenter></CallCenters></body></html>");
            File.WriteAllText(Path.Combine(templates, still), "<html><body><img src=\"http://localhost/logo.png\"></body></html>");
            // CustomLayouts.xml in root names the two templates by file; the second is marked
            // static, and the asserts expect the layouts back in file order as pages[0] and
            // pages[1].
            File.WriteAllText(Path.Combine(root, "CustomLayouts.xml"),
                "<WallboardLayouts><WallboardLayout><Name>Live</Name><Id>c1</Id><HTMLFile>" + live + "</HTMLFile></WallboardLayout>" +
                "<WallboardLayout><Name>Still</Name><Id>c2</Id><HTMLFile>" + still + "</HTMLFile><StaticLayout>True</StaticLayout></WallboardLayout></WallboardLayouts>");
            try
            {
                var reader = new CustomLayoutsReader();
                Assert.True(reader.LoadSettings(root));
                var pages = new List<string>();
                foreach (WallboardLayoutCustomHTML layout in reader.Layouts)
                    pages.Add(Render(new HTMLGeneratorCustomHTML(new WallboardHostSettings(), layout.HTMLFile, false, layout.StaticLayout), Snapshot()));

                // The live template repeats its CallCenter block for each group, filling in the
                // name and the total calls.
                Assert.Contains("<p>Sales: 42</p>", pages[0]);
                Assert.Contains("<p>Support: 9</p>", pages[0]);
                // The static page is copied without data, but the host in its image link is
                // rewritten to the machine name.
                Assert.Contains("http://" + Environment.MachineName + "/logo.png", pages[1]);
            }
            finally
            {
                File.Delete(Path.Combine(templates, live));
                File.Delete(Path.Combine(templates, still));
            }
        }

        [Fact]
        public void LineChartIsDrawnFromTheHistoryDatabase()
        {
            string dir = TestDirs.New();
            // The history database lives in the test directory and holds one row for sales1 with
            // 38 answered calls at the current time.
            Database.SetupDatabase(dir);
            DateTime now = DateTime.Now;
            Assert.True(Database.SaveCallCenters(new List<VelsaDex> { new VelsaDex { CallCenterID = "sales1", Name = "Sales", AnsweredCalls = 38 } }, now));
            Database.LastHourSaved = now.Hour;
            string template = Path.Combine(dir, "chart.html");
            File.WriteAllText(template, "<html><body><CallCenters><CallCenter><LineChart Variable=\"AnsweredCalls\" ObjectType=\"CallCenter\" ChartType=\"Line\" ChartWidth=\"400\" ChartHeight=\"200\" ChartBackgroundColor=\"#FFFFFF\" ChartForegroundColor=\"#000000\" VariableLabel=\"Answered\"></LineChart></CallCenter></CallCenters></body></html>");
            // DataDirectory points the chart at the directory where the database was set up.
            var generator = new HTMLGeneratorCustomHTML(new WallboardHostSettings { DataDirectory = dir }, template, true);
            var stats = Snapshot();
            // Removing Support leaves only sales1, the group that has stored history.
            stats.Groups.RemoveAt(1);

            // The first pass shows the loading image and builds the chart in the background.
            Assert.Contains("ajax-loader_greybg.gif", Render(generator, stats));
            // Polls for up to about 10 seconds (100 tries of 100 ms) until the background build
            // reports Normal; on timeout the loop just ends and the asserts below fail.
            for (int i = 0; i < 100 && generator.ChartStatus != ChartCacheStatus.Normal; i++)
                Thread.Sleep(100);
            string html = Render(generator, stats);
            Assert.Contains("<svg", html);
            // The stored 38 answered calls stretch the value axis past 30.
            Assert.Contains(">30</text>", html);
        }

        [Fact]
        public void LineChartBuildStartsOnceForSeveralGroups()
        {
            string dir = TestDirs.New();
            Database.SetupDatabase(dir);
            // No rows are saved here, so the chart shows only the group labels.
            Database.LastHourSaved = DateTime.Now.Hour;
            string template = Path.Combine(dir, "chart.html");
            File.WriteAllText(template, "<html><body><CallCenters><CallCenter><LineChart Variable=\"AnsweredCalls\" ObjectType=\"CallCenter\" ChartType=\"Line\" ChartWidth=\"400\" ChartHeight=\"200\" ChartBackgroundColor=\"#FFFFFF\" ChartForegroundColor=\"#000000\" VariableLabel=\"Answered\"></LineChart></CallCenter></CallCenters></body></html>");
            var generator = new HTMLGeneratorCustomHTML(new WallboardHostSettings { DataDirectory = dir }, template, true);
            var stats = Snapshot();

            // With the thread pool held, the background build cannot begin during the pass; it
            // must already count as started, so the second group and the next pass start none.
            var hold = new ManualResetEventSlim();
            // The finally block releases these waiting items even if an assert fails, so later
            // tests do not find the pool blocked.
            for (int i = 0; i < 200; i++)
                ThreadPool.QueueUserWorkItem(_ => hold.Wait());
            try
            {
                Assert.Contains("ajax-loader_greybg.gif", Render(generator, stats));
                Assert.Equal(ChartCacheStatus.HistoricalLoading, generator.ChartStatus);
            }
            finally
            {
                hold.Set();
            }
            for (int i = 0; i < 100 && generator.ChartStatus != ChartCacheStatus.Normal; i++)
                Thread.Sleep(100);
            // Both group names appear as chart labels, so the single build covered both CallCenter
            // blocks.
            string html = Render(generator, stats);
            Assert.Contains(">Sales</text>", html);
            Assert.Contains(">Support</text>", html);
        }
    }
}
