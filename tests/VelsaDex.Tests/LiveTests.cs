/*
 * Runs the stats source end to end against a platform server that PlatformFixture starts once for
 * the whole class on port 80, with supervisor and secret as its login. Start gives each source a
 * fresh history database and settings, and records disconnect reasons and event-log lines for the
 * login test to inspect. WaitFor, Loaded and Answered poll the source's interface, locking the
 * lists they read. The tests cover board contents, CRM contacts, a failed login, statistics reset,
 * agent reload, TLS on port 443, the hourly history save and token handling across a redirect.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace VelsaDex.Tests
{
    /// <summary>
    /// The platform stand-in, on 127.0.0.1 port 80 because the client speaks plain HTTP only there.
    /// </summary>
    public class PlatformFixture : IDisposable
    {
        /// <summary>
        /// Port 80 must be free on the machine while these tests run.
        /// </summary>
        public Platform.Server Server = new Platform.Server(80, "supervisor", "secret", 250, 7);
        public PlatformFixture() { Server.Start(); }
        public void Dispose() { Server.Stop(); }
    }

    [Collection("Database")]
    public class LiveTests : IClassFixture<PlatformFixture>
    {
        /// <summary>
        /// Both lists are filled from event handlers on the source's threads, so every read and
        /// write locks the list.
        /// </summary>
        List<string> disconnects = new List<string>();
        List<string> log = new List<string>();

        DorlavexStatsSource Start(string password, string host = "127.0.0.1", int port = 80, bool ignoreSSLErrors = false)
        {
            // Each source gets its own history database directory and its own data directory, the
            // latter with a trailing separator.
            Database.SetupDatabase(TestDirs.New());
            var src = new DorlavexStatsSource();
            src.Connected += d => { };
            src.Disconnected += d => { lock (disconnects) disconnects.Add(d); };
            src.EventLog += (t, d, r) => { lock (log) log.Add(d); };
            src.Config = new WallboardHostSettings { Host = host, Port = port, Username = "supervisor", Password = password,
                DataDirectory = TestDirs.New() + Path.DirectorySeparatorChar, IgnoreSSLErrors = ignoreSSLErrors };
            src.Start();
            return src;
        }

        /// <summary>
        /// Polls every 100 ms until done returns true or the time runs out, then calls done once
        /// more so a result reached at the deadline still counts; done runs many times, so its side
        /// effects must be safe to repeat.
        /// </summary>
        internal static bool WaitFor(Func<bool> done, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
                Thread.Sleep(100);
            return done();
        }

        /// <summary>
        /// Counts as loaded only when there are three call centres and six agents and every agent
        /// already has a non-empty first name.
        /// </summary>
        static bool Loaded(DorlavexStatsSource src)
        {
            lock (src._DorlaVexIntf.Agents)
                return src._DorlaVexIntf.CallCenters.Count == 3 && src._DorlaVexIntf.Agents.Count == 6 &&
                    src._DorlaVexIntf.Agents.All(a => a.Firstname != "");
        }

        /// <summary>
        /// Sum of the released answered calls over all call centres; it stays zero until a call
        /// centre reports one.
        /// </summary>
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
                // The closure keeps the last non-null snapshot and ORs each finding across polls,
                // so the flags and states may come from different snapshots over the 90 seconds;
                // on failure the message shows what was still missing.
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
                // Only the group names are compared, after sorting, so the order in which the
                // platform sends them does not matter.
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
                // Either of two callers may be the first one with a contact, so the expected
                // contact-and-company text is chosen by the caller number.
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
                // Waiting 4 seconds after the failure gives any retry time to open a second
                // socket; exactly one Opening Socket entry shows that none was tried.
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
                // The reset and the checks run inside one lock on the call centre list, so other
                // code that locks it cannot change the counts between them.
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
                // Keeps the old list so the test can check that ClearAllData replaces it with a
                // new list instead of emptying it.
                var before = src._DorlaVexIntf.Agents;
                src.ClearAllData();
                Assert.NotSame(before, src._DorlaVexIntf.Agents);
                Assert.True(WaitFor(() => Loaded(src), 30));
                Assert.Contains(src._DorlaVexIntf.CallCenters, c => c.Name == "Support");
            }
            finally { src.Dispose(); }
        }

        /// <summary>
        /// Runs a tool in folder and fails the test with its output and error text on a non-zero
        /// exit code. Standard error is read asynchronously while standard output is read to the
        /// end, so a tool that fills one pipe cannot block on the other.
        /// </summary>
        static void Run(string program, string arguments, string folder)
        {
            var start = new ProcessStartInfo(program, arguments) { WorkingDirectory = folder, UseShellExecute = false,
                RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                Task<string> errors = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, program + " " + arguments + ": " + output + errors.Result);
            }
        }

        /// <summary>
        /// The README's certificate for localhost, made with openssl and trusted with cert-sync --user. Mono keeps a
        /// user's trusted certificates under XDG_CONFIG_HOME, which tests.runsettings points at the tests' own folder,
        /// emptied first: the user's store is left alone and nothing from an earlier run counts.
        /// </summary>
        static string TrustedCertificate()
        {
            // The assertion stops the test before anything is deleted if XDG_CONFIG_HOME does not
            // point at the tests' folder, so a real user's .mono folder is not removed.
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME") ?? "";
            Assert.EndsWith("velsadex-tests/config", config);
            if (Directory.Exists(Path.Combine(config, ".mono")))
                Directory.Delete(Path.Combine(config, ".mono"), true);
            string folder = TestDirs.New();
            // Makes a self-signed certificate for localhost, valid for one day and naming
            // localhost in both the subject and subjectAltName, with an unencrypted key.
            Run("openssl", "req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -days 1 -subj /CN=localhost " +
                "-addext subjectAltName=DNS:localhost", folder);
            // Packs the certificate and key into a PKCS#12 file with an empty password, which
            // X509Certificate2 opens below with an empty password.
            Run("openssl", "pkcs12 -export -in cert.pem -inkey key.pem -out platform.pfx -passout pass: " +
                "-certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1", folder);
            // Adds the certificate to the user's trusted store under the redirected config folder.
            Run("cert-sync", "--user cert.pem", folder);
            return Path.Combine(folder, "platform.pfx");
        }

        [Fact]
        public void BoardRunsOverTlsOnPort443()
        {
            // The stand-in's plain listener takes any free port here, the fixture's server holds port 80.
            var server = new Platform.Server(0, "supervisor", "secret", 250, 7) { Certificate = new X509Certificate2(TrustedCertificate(), "") };
            server.Start();
            DorlavexStatsSource src = null;
            try
            {
                // Connecting by the name localhost matches the certificate, so validation passes
                // without the ignore setting.
                src = Start("secret", "localhost", 443);
                Assert.True(WaitFor(() => Loaded(src) && Answered(src) > 0, 60), string.Join(" | ", log));
                Assert.Equal("", src.CurrentStats().ConnectionState);
                // The first source is disposed here so that only one is live at a time; the
                // finally block disposes the second one.
                src.Dispose();
                // The certificate names localhost, not 127.0.0.1: the host's Ignore SSL Errors setting lets it pass.
                src = Start("secret", "127.0.0.1", 443, true);
                Assert.True(WaitFor(() => Loaded(src), 60), string.Join(" | ", log));
            }
            finally
            {
                if (src != null)
                    src.Dispose();
                server.Stop();
                // Clears the process-wide validation callback so that nothing this test left
                // behind affects later HTTPS calls in the process.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = null;
            }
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
                // The history is looked up by the call centre's id and the current time; HasValues
                // shows that a row was written.
                Assert.True(WaitFor(() => Database.GetCallCenter("sales@tenant.example", DateTime.Now).HasValues, 20));
                Assert.Equal("Sales", (string)Database.GetCallCenter("sales@tenant.example", DateTime.Now)["Name"]);
            }
            finally { src.Dispose(); }
        }

        [Fact]
        public void WebexRequestKeepsItsTokenAcrossARedirect()
        {
            // Binding to port 0 lets the system pick a free port, which is read and then released
            // for the HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            try
            {
                // A platform that redirects the request to /moved, which answers only with the token and the override header.
                Task.Run(() =>
                {
                    // Serves exactly two requests: the original one, which is redirected, and the
                    // followed one.
                    for (int i = 0; i < 2; i++)
                    {
                        HttpListenerContext c = listener.GetContext();
                        if (c.Request.Url.AbsolutePath == "/calls")
                            c.Response.Redirect($"http://127.0.0.1:{port}/moved");
                        else
                            c.Response.StatusCode = c.Request.Headers["Authorization"] == "Bearer token-1" && c.Request.Headers["x-overrideHost"] == "127.0.0.1" ? 200 : 401;
                        c.Response.Close();
                    }
                });
                // With the Webex flag, an access token and an event IP set, the request is
                // expected to carry the Authorization and x-overrideHost headers that the server
                // checks.
                var intf = new DorlaVexIntf { Config = new WallboardHostSettings { Host = "127.0.0.1", Webex = true, accessToken = "token-1", EventIp = "127.0.0.1", DebugLogging = false } };
                Assert.True(intf.XsiRequest("GET", $"http://127.0.0.1:{port}/calls", "", new CookieContainer()).Success);
            }
            finally { listener.Stop(); }
        }
    }
}
