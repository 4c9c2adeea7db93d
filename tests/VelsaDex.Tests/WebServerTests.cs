/*
 * Runs an end-to-end check of HttpServer against a board generated from random stats. It writes
 * the board into a fresh host folder, starts the server on a free loopback port, and fetches the
 * shell page and the board. It then checks 404s for missing files, serves the board again after a
 * restart, and confirms the port stops answering once stopped.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace VelsaDex.Tests
{
    public class WebServerTests
    {
        [Fact]
        public async Task ServesTheShellPageAndTheGeneratedBoard()
        {
            // The data directory ends with a backslash as frmMain builds it (MONO_IOMAP=all).
            string dir = TestDirs.New() + @"\Host1\";
            // Creates the host folder that Generate is given as its output directory.
            Directory.CreateDirectory(dir);
            WallboardStats stats = new RandomStatsSource().CurrentStats();
            new HTMLGeneratorGalnotecBasicQueue1(new WallboardHostSettings()).Generate(stats, false, dir);

            // Binding port 0 lets the system pick a free port; the probe is stopped so HttpServer
            // can bind that port itself.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new HttpServer { Directory = dir, Port = port };
            Assert.True(server.Start());
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                {
                    string root = await client.GetStringAsync($"http://127.0.0.1:{port}/");
                    Assert.Contains("xhr.open(\"GET\", \"wallboard.html\", true);", root);
                    // The board must contain the first group's name from the same stats it was
                    // generated from.
                    Assert.Contains(stats.Groups[0].Name, await client.GetStringAsync($"http://127.0.0.1:{port}/wallboard.html?t=1"));
                    Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"http://127.0.0.1:{port}/missing.html")).StatusCode);
                    Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"http://127.0.0.1:{port}/missing.png")).StatusCode);
                    // After Restart, the same directory and port must still serve the board.
                    Assert.True(server.Restart());
                    Assert.Contains(stats.Groups[0].Name, await client.GetStringAsync($"http://127.0.0.1:{port}/wallboard.html"));
                }
            }
            finally
            {
                // Stopping inside finally frees the port even when an assertion fails.
                server.Stop();
            }
            // Once stopped, the port no longer answers.
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                await Assert.ThrowsAsync<HttpRequestException>(() => client.GetAsync($"http://127.0.0.1:{port}/"));
        }
    }
}
