/*
 * Tests discovery, branding and shortcut updates against a discovery server that DiscoveryFixture
 * runs under mono on a free loopback port, knowing only the code TEST-1. The fixture waits until
 * the port accepts connections and then sets VELSADEX_DISCOVERY_URL, which Branding uses for its
 * lookups. Branding is static, so one test's loading and caching leaves AppName and appIcon set
 * for the others; the last test sets appIcon to null first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace VelsaDex.Tests
{
    /// <summary>
    /// The discovery and branding stand-in (stubs/Discovery) on a free loopback port, knowing one
    /// code; VELSADEX_DISCOVERY_URL points Branding at it.
    /// </summary>
    public class DiscoveryFixture : IDisposable
    {
        public Process Server;

        public DiscoveryFixture()
        {
            // Port 0 gets a free port, which is released so the server process can bind it.
            var probe = new TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Discovery.exe");
            // Quotes keep the exe path and the code mapping as single arguments; the mapping gives
            // TEST-1 the name Test Board.
            Server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " \"TEST-1=Test Board\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // Tries to connect for up to about 10 seconds; if the server never listens, the loop
            // ends without an error and the tests fail later.
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            Environment.SetEnvironmentVariable("VELSADEX_DISCOVERY_URL", "http://127.0.0.1:" + port + "/api/v1/discover");
        }

        public void Dispose()
        {
            Server.Kill();
        }
    }

    public class StartTests : IClassFixture<DiscoveryFixture>
    {
        [Fact]
        public void DiscoveryMapsAKnownCodeAndRefusesAnUnknownOne()
        {
            Assert.EndsWith("/branding/TEST-1", Branding.GetBrandingURL("TEST-1"));
            // An unknown code gives an empty URL rather than an exception.
            Assert.Equal("", Branding.GetBrandingURL("UNKNOWN-9"));
        }

        [Fact]
        public void BrandingIsLoadedCachedAndReadBackFromTheCache()
        {
            Assert.True(Branding.LoadCloudBranding(Branding.GetBrandingURL("TEST-1")));
            Assert.Equal("Test Board", Branding.AppName);
            Assert.NotEqual(1, Branding.SplashImage.Height);
            Assert.NotNull(Branding.appIcon);

            // Clearing the name before reading the cache shows that the name really comes back
            // from the cached copy.
            Branding.AppName = "";
            Assert.True(Branding.LoadCachedCloudBranding());
            Assert.Equal("Test Board", Branding.AppName);
        }

        [Fact]
        public void UpdateShortcutRebuildsTheFolderUnderTheNewName()
        {
            // Under Mono the common start menu is "", so the Programs folder is made in the
            // working directory.
            string dir = TestDirs.New(), cwd = Directory.GetCurrentDirectory();
            string oldFolder = Path.Combine(dir, "Programs", "Old Board");
            Directory.CreateDirectory(oldFolder);
            File.WriteAllText(Path.Combine(oldFolder, "Old Board.lnk"), "");
            File.WriteAllText(Path.Combine(oldFolder, "Go Wallboard.lnk"), "");
            Directory.SetCurrentDirectory(dir);
            try
            {
                // The old folder and both of its shortcuts must be gone afterwards, and the new
                // shortcut must name GoWallboard.exe and the given icon.
                BrandingShortcutUpdater.UpdateShortcuts("Old Board", "New Board", "board.ico");
            }
            finally
            {
                // Restored in finally because the working directory is shared by the whole test
                // process.
                Directory.SetCurrentDirectory(cwd);
            }
            Assert.False(Directory.Exists(oldFolder));
            string lnk = File.ReadAllText(Path.Combine(dir, "Programs", "New Board", "New Board.lnk"));
            Assert.Contains("GoWallboard.exe", lnk);
            Assert.Contains("board.ico", lnk);
        }

        [Fact]
        public void ShortcutUpdateWithoutABrandedIconWritesTheProgramIcon()
        {
            // The branding download fails, so appIcon stays null.
            Branding.appIcon = null;
            // Set one second before now so that a file timestamp rounded down still counts as new.
            DateTime before = DateTime.Now.AddSeconds(-1);
            Branding.UpdateShortcuts("http://127.0.0.1:1/branding");
            // Exactly one .ico file in the branding cache may have been written since then, and it
            // must not be empty; deleting it keeps the next run from counting it.
            FileInfo icon = Assert.Single(new DirectoryInfo(Branding.BrandingCache).GetFiles("*.ico"), f => f.LastWriteTime >= before);
            Assert.NotEqual(0, icon.Length);
            icon.Delete();
        }
    }
}
