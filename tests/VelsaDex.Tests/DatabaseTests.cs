using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xunit;

namespace VelsaDex.Tests
{
    [Collection("Database")]
    public class DatabaseTests
    {
        [Fact]
        public void HistoryIsSavedAndReadBack()
        {
            Database.SetupDatabase(TestDirs.New());
            DateTime now = DateTime.Now;
            DateTime lastHour = now.AddHours(-1);
            var cc = new VelsaDex { CallCenterID = "cc1", Name = "Sales", AnsweredCalls = 2, TotalCalls = 3 };
            Assert.True(Database.SaveCallCenters(new List<VelsaDex> { cc }, lastHour));
            cc.AnsweredCalls = 5;
            cc.TotalCalls = 7;
            Assert.True(Database.SaveCallCenters(new List<VelsaDex> { cc }, now));
            var agent = new DorlaVexAgent { UserID = "a1", Firstname = "Ann", IncomingGroup = 4 };
            Assert.True(Database.SaveAgents(new List<DorlaVexAgent> { agent }, now));
            var call = new ACDCall { callId = "c1", CLI = "0123", CallState = CallState.Ringing, dtAdded = now };
            Assert.True(Database.WriteACDCall(call, "cc1"));

            JObject row = Database.GetCallCenter("cc1", now);
            Assert.Equal("Sales", (string)row["Name"]);
            Assert.Equal(5, (int)row["AnsweredCalls"]);
            if (now.Hour != 0)
                Assert.Equal(3, (int)Database.GetCallCenterDifference("cc1", now)["AnsweredCalls"]);
            Assert.Equal(4, (int)Database.GetAgent("a1", now)["IncomingGroup"]);
            Assert.Single(Database.GetCalls(now.AddMinutes(-1), now.AddMinutes(1), "cc1", "abandoned"));
            Assert.Empty(Database.GetCalls(now.AddMinutes(-1), now.AddMinutes(1), "cc1", "connected"));

            Database.DeleteOldData(now.AddMinutes(1));
            Assert.False(Database.GetCallCenter("cc1", now).HasValues);
        }
    }
}
