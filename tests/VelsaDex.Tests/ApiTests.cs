using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using VelsaDex.API;
using Xunit;

namespace VelsaDex.Tests
{
    // Runs alone: the seat checks share the licence results and the Database with other tests.
    [CollectionDefinition("API", DisableParallelization = true)]
    public class ApiCollection { }

    [Collection("API")]
    public class ApiTests
    {
        static readonly Lazy<string> Base = new Lazy<string>(() =>
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Assert.True(APIHoster.Start(port));
            APIHoster.APIKey = "key-1";
            APIHoster.StatsSource = new RandomStatsSource();
            return $"http://127.0.0.1:{port}/api/";
        });

        static HttpResponseMessage Get(string path, string key = "key-1")
        {
            var request = new HttpRequestMessage(HttpMethod.Get, Base.Value + path);
            if (key != null)
                request.Headers.Add("apiKey", key);
            using (var client = new HttpClient())
                return client.SendAsync(request).Result;
        }

        static JToken Json(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void LiveCallsReturnTheStatsSourceGroups()
        {
            // No serial is set, so the seat for 127.0.0.1 comes from the running trial.
            var centres = (JArray)Json(Get("Live/GetCallCenters"));
            List<Group> groups = APIHoster.StatsSource.CurrentStats().Groups;
            Assert.Equal(groups.Select(g => g.GroupId), centres.Select(c => (string)c["CallCenterId"]));
            Assert.Equal(groups[0].Name, (string)centres[0]["Name"]);

            JToken one = Json(Get("Live/GetCallCenter?CallCenterId=" + groups[0].GroupId));
            Assert.Equal(groups[0].Name, (string)one["Name"]);
            Assert.Equal(groups[0].AgentsAvailable.Count(), (int)one["AgentsAvailable"]);
            Assert.Null(one["Agents"]);
            Assert.Equal("Invalid CallCenterId", (string)Json(Get("Live/GetCallCenter?CallCenterId=nope"))["Error"]);
        }

        [Fact]
        public void HistoricalCallCenterReturnsTheDatabaseRow()
        {
            Database.SetupDatabase(TestDirs.New());
            DateTime at = DateTime.Now;
            Assert.True(Database.SaveCallCenters(new List<VelsaDex> { new VelsaDex { CallCenterID = "cc9", Name = "Support", TotalCalls = 4 } }, at));

            JToken row = Json(Get("Historical/GetCallCenter?CallCenterId=cc9&atDateTime=" + Uri.EscapeDataString(at.ToString("s"))));
            Assert.Equal("Support", (string)row["Name"]);
            Assert.Equal(4, (int)row["TotalCalls"]);
        }

        [Fact]
        public void HourlyStatsOfAPastDayRunToItsLastHour()
        {
            Database.SetupDatabase(TestDirs.New());
            string day = Uri.EscapeDataString(DateTime.Today.AddDays(-1).ToString("s"));
            var centres = (JArray)Json(Get("Historical/GetCallCenterHourlyStats?CallCenterIds=cc9&StartHour=23&Date=" + day));
            Assert.Equal(23, (int)Assert.Single(centres)["Hour"]);
            var agents = (JArray)Json(Get("Historical/GetAgentHourlyStats?AgentIds=a9&StartHour=23&Date=" + day));
            Assert.Equal(23, (int)Assert.Single(agents)["Hour"]);
        }

        [Fact]
        public void WrongOrMissingKeyGets401()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, Get("Live/GetCallCenters", "key-2").StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, Get("Live/GetCallCenters", null).StatusCode);
        }

        [Fact]
        public async Task AddressWithoutApiSeatGets403()
        {
            // With a serial entered the seat is asked of the licence server, which is unreachable
            // here, so 127.0.0.1 gets no seat.
            string before = Licensing.GetSerial();
            Licensing.RegisteredAPIUsers.Clear();
            Microsoft.Win32.Registry.SetValue(Licensing.sRegKey, "Serial", "SERIAL-1");
            try
            {
                HttpResponseMessage response = Get("Live/GetCallCenters");
                Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
                Assert.Equal("No more client API Licenses Available", await response.Content.ReadAsStringAsync());
                Assert.Empty(Licensing.RegisteredAPIUsers);
            }
            finally
            {
                Microsoft.Win32.Registry.SetValue(Licensing.sRegKey, "Serial", before);
            }
        }
    }
}
