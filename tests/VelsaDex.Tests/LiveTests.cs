using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

namespace VelsaDex.Tests
{
    /// <summary>
    /// The platform stand-in, on 127.0.0.1 port 80 because the client speaks plain HTTP only there.
    /// </summary>
    public class PlatformFixture : IDisposable
    {
        public Platform.Server Server = new Platform.Server(80, "supervisor", "secret", 250, 7);
        public PlatformFixture() { Server.Start(); }
        public void Dispose() { Server.Stop(); }
    }

    [Collection("Database")]
    public class LiveTests : IClassFixture<PlatformFixture>
    {
        List<string> disconnects = new List<string>();
        List<string> log = new List<string>();

        DorlavexStatsSource Start(string password)
        {
            Database.SetupDatabase(TestDirs.New());
            var src = new DorlavexStatsSource();
            src.Connected += d => { };
            src.Disconnected += d => { lock (disconnects) disconnects.Add(d); };
            src.EventLog += (t, d, r) => { lock (log) log.Add(d); };
            src.Config = new WallboardHostSettings { Host = "127.0.0.1", Port = 80, Username = "supervisor", Password = password,
                DataDirectory = TestDirs.New() + Path.DirectorySeparatorChar };
            src.Start();
            return src;
        }

        static bool WaitFor(Func<bool> done, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
                Thread.Sleep(100);
            return done();
        }

        static bool Loaded(DorlavexStatsSource src)
        {
            lock (src._DorlaVexIntf.Agents)
                return src._DorlaVexIntf.CallCenters.Count == 3 && src._DorlaVexIntf.Agents.Count == 6 &&
                    src._DorlaVexIntf.Agents.All(a => a.Firstname != "");
        }

        static int Answered(DorlavexStatsSource src)
        {
            lock (src._DorlaVexIntf.CallCenters)
                return src._DorlaVexIntf.CallCenters.Sum(c => c.AnsweredCalls_Released);
        }

        [Fact]
        public void BoardShowsCallCentresAgentsAndCalls()
        {
            var src = Start("secret");
            try
            {
                var states = new HashSet<AgentState>();
                bool queued = false, answered = false, abandoned = false;
                WallboardStats stats = null;
                Assert.True(WaitFor(() =>
                {
                    stats = src.CurrentStats() ?? stats;
                    foreach (Group g in stats == null ? new List<Group>() : stats.Groups)
                    {
                        states.UnionWith(g.Agents.Select(a => a.State));
                        queued |= g.Calls.Any(c => c.CallState == CallState.Ringing);
                        answered |= g.AnsweredCalls > 0 && g.AverageAnsweredWait > 0 && g.LongestWaitTime_Calc > 0 && g.AverageTalk_Calc > 0;
                        abandoned |= g.AbandonedCalls > 0 && g.AverageAbandonedWait > 0;
                    }
                    return queued && answered && abandoned && states.IsSupersetOf(new[] { AgentState.Available, AgentState.OnCall,
                        AgentState.WrapUp, AgentState.Unavailable, AgentState.SignOut });
                }, 90), "queued " + queued + " answered " + answered + " abandoned " + abandoned + " states " + string.Join(",", states));
                Assert.Equal(new[] { "Billing", "Sales", "Support" }, stats.Groups.Select(g => g.Name).OrderBy(n => n));
                Assert.Equal("", stats.ConnectionState);
            }
            finally { src.Dispose(); }
        }

        [Fact]
        public void KnownCallerShowsTheContactFromTheCrm()
        {
            var src = Start("secret");
            try
            {
                Call known = null;
                Assert.True(WaitFor(() =>
                {
                    WallboardStats stats = src.CurrentStats();
                    known = stats == null ? null : stats.Groups.SelectMany(g => g.Calls).FirstOrDefault(c => c.ContactName != "");
                    return known != null;
                }, 60));
                Assert.Equal(known.CLINumber == "+442079460003" ? "Ada Brennan - Brennan Joinery" : "Tomas Keane - Keane & Hart", known.ContactAndCompany);
            }
            finally { src.Dispose(); }
        }

        [Fact]
        public void WrongCredentialsFailTheLoginWithoutRetry()
        {
            var src = Start("wrong");
            try
            {
                Assert.True(WaitFor(() => { lock (disconnects) return disconnects.Any(d => d.StartsWith("Login failed")); }, 20));
                Thread.Sleep(4000);
                lock (log)
                    Assert.Single(log, d => d == "Opening Socket");
                Assert.StartsWith("Login failed", src.CurrentStats().ConnectionState);
            }
            finally { src.Dispose(); }
        }

        [Fact]
        public void ResetStatisticsClearsTheCounters()
        {
            var src = Start("secret");
            try
            {
                Assert.True(WaitFor(() => Answered(src) > 0, 60));
                lock (src._DorlaVexIntf.CallCenters)
                {
                    src.ResetStatistics();
                    Assert.All(src._DorlaVexIntf.CallCenters, c => Assert.Equal(0, c.TotalCalls + c.AnsweredCalls_Released + c.TotalHandlingTime_Calc));
                    lock (src._DorlaVexIntf.Agents)
                        Assert.All(src._DorlaVexIntf.Agents, a => Assert.Equal(0, a.TotalACDCallTime_Calc + a.AgentCallCenterDetails.Sum(d => d.ACDCalls)));
                }
            }
            finally { src.Dispose(); }
        }

        [Fact]
        public void ReloadAgentsLoadsThemAgain()
        {
            var src = Start("secret");
            try
            {
                Assert.True(WaitFor(() => Loaded(src), 30));
                var before = src._DorlaVexIntf.Agents;
                src.ClearAllData();
                Assert.NotSame(before, src._DorlaVexIntf.Agents);
                Assert.True(WaitFor(() => Loaded(src), 30));
                Assert.Contains(src._DorlaVexIntf.CallCenters, c => c.Name == "Support");
            }
            finally { src.Dispose(); }
        }

        [Fact]
        public void HourlySaveWritesTheHistoryDatabase()
        {
            var src = Start("secret");
            try
            {
                Assert.True(WaitFor(() => Answered(src) > 0, 60));
                // Pretend the last save was an hour ago; the next heartbeat tick (every 10 s) saves.
                typeof(DorlaVexIntf).GetField("lastHourDatabaseSave", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(src._DorlaVexIntf, (DateTime.Now.Hour + 23) % 24);
                Assert.True(WaitFor(() => Database.GetCallCenter("sales@tenant.example", DateTime.Now).HasValues, 20));
                Assert.Equal("Sales", (string)Database.GetCallCenter("sales@tenant.example", DateTime.Now)["Name"]);
            }
            finally { src.Dispose(); }
        }
    }
}
