/*
 * Produces simulated call-centre statistics for demo mode, using a background thread that invents
 * calls and agent activity about once a second. The constructor restores groups from a per-user
 * XML file or, when none exists, builds fixed demo groups. Start launches the loop; Stop signals
 * it, waits for it and saves the stats back to that file. Each pass holds stLock while it
 * periodically creates, answers, abandons and ends calls, keeps running totals for averages,
 * refreshes duration strings and writes database snapshots at hour and day boundaries.
 * CurrentStats hands out the same object the thread updates.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.Timers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml;

namespace VelsaDex
{
    class RandomStatsSource : StatsSource
    {
        /// <summary>
        /// Prefix put on every demo group id and agent user id built by CreateRandomGroups.
        /// </summary>
        public const string C_DEMO = "DEMO_";

        private Thread UpdateThread = null;
        private WallboardStats _Stats = new WallboardStats();
        /// <summary>
        /// Read by the update loop on each pass. It is volatile so that a write from Stop on
        /// another thread is seen without a lock.
        /// </summary>
        private volatile bool _shouldStop;
        private object stLock = new object();
        private RNGCryptoServiceProvider rndProvider = new RNGCryptoServiceProvider();
        /// <summary>
        /// Lets Stop wake the loop out of its one-second wait at once. Start resets it so that a
        /// restarted loop waits normally again.
        /// </summary>
        private ManualResetEvent _ShutdownEvent = new ManualResetEvent(false);
            

        /// <summary>
        /// Midnight of the day the source was created. Once the time passes this value plus one
        /// day, the loop resets the statistics and moves this value to the new midnight.
        /// </summary>
        DateTime LastStatsResetTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
        /// <summary>
        /// Hour of the last hourly database save. It starts at the current hour, so the first save
        /// happens when the hour next changes.
        /// </summary>
        int lastHourDatabaseSave = DateTime.Now.Hour;
        /// <summary>
        /// Running per-group totals of wait and talk milliseconds, used to derive averages.
        /// ResetStatistics empties them along with the counters they are divided by.
        /// </summary>
        Dictionary<string, int> AnsweredHolder = new Dictionary<string, int>();
        /// <summary>
        /// Entries are created the first time a group id needs one, so a group with no key has had
        /// no abandoned call since the last reset.
        /// </summary>
        Dictionary<string, int> AbandonHolder = new Dictionary<string, int>();
        Dictionary<string, int> TalkCalc = new Dictionary<string, int>();

        public override event StatusEvent EventLog;
        public override event DebugEvent DebugLog;
        public override event ConnectionEvent AgentSubscriptionFailure;
        public override event ConnectionEvent Connected;
        public override event ConnectionEvent Disconnected;

        public override WallboardHostSettings Config { get; set; }

        public override SettingsReader SettingsReader { get; set; }

        /// <summary>
        /// Always empty for this source.
        /// </summary>
        public override string CountryCode
        {
            get { return ""; }
        }

        /// <summary>
        /// The UniqueID set here is replaced when LoadStats succeeds, because loading swaps in a
        /// whole new WallboardStats object. The demo groups are built only when no saved file
        /// exists.
        /// </summary>
        public RandomStatsSource()
        {
            _shouldStop = false;
            _Stats.UniqueID = "DEMO@DEMO";

            if (!LoadStats())
                CreateRandomGroups();
        }

        public override void Dispose()
        {
            Stop();
        }

        public override void TestDBWrite()
        {
 
        }

        /// <summary>
        /// Clears the stop flag and the shutdown event before the thread starts, so a source
        /// stopped earlier can run again. Each call creates a new thread.
        /// </summary>
        public override void Start()
        {
            _shouldStop = false;
            _ShutdownEvent.Reset();

            // start ther thread!

            UpdateThread = new Thread(new ThreadStart(UpdateStats));
            UpdateThread.Start();
        }

        public string GetDemoStatsFile()
        {
            // Lives in the same per-user folder that Program prepares at startup. The file holds
            // the whole WallboardStats object as XML.
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\GalnotecWallboard\\DemoStats.xml"; 
        }

        /// <summary>
        /// Replaces _Stats with the deserialized file contents and returns true. Returns false only
        /// when the file does not exist; read and format errors are not caught here.
        /// </summary>
        public bool LoadStats()
        {
            string DemoStatsFile = GetDemoStatsFile();
            if (File.Exists(DemoStatsFile))
            {
                TextReader reader = new StreamReader(DemoStatsFile);
                System.Xml.Serialization.XmlSerializer xmlSer = new System.Xml.Serialization.XmlSerializer(_Stats.GetType());

                _Stats = (WallboardStats)xmlSer.Deserialize(reader);

                reader.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Serializes the current stats to the demo file, overwriting it. Failures are logged and
        /// swallowed, so Stop still completes.
        /// </summary>
        public void SaveStats()
        {
            string DemoStatsFile = GetDemoStatsFile();

            try
            {
                lock (_Stats)
                {
                    TextWriter writer = new StreamWriter(DemoStatsFile);

                    System.Xml.Serialization.XmlSerializer xmlSer = new System.Xml.Serialization.XmlSerializer(_Stats.GetType());

                    xmlSer.Serialize(writer, _Stats);

                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Failed to save demo stat " + ex.Message);
            }
        }

        /// <summary>
        /// The order matters. The flag and the event stop the loop and cut short its wait. Join
        /// then waits until the last pass has released the lock. Only after that are the stats
        /// saved, so the file is not written while the thread is still changing them.
        /// </summary>
        public override void Stop()
        {
            // stop reading
            _shouldStop = true;

            // ShutdownEvent.signal()
            _ShutdownEvent.Set();

            // wait for the thread to get the message
            if (UpdateThread != null) UpdateThread.Join();

            if (AgentSubscriptionFailure != null)
            {
            }

            // save the stats
            SaveStats();
        }

        public override void CallControl(string Data)
        {
            
        }



        public override void ClearAllData()
        {

        }

        /// <summary>
        /// Empties the running totals, then zeroes each group's counters and averages and each
        /// agent's counts and call details, and marks every agent Unavailable. Calls still in
        /// grp.Calls are left in place. The update loop calls this while already holding stLock;
        /// Monitor locks are re-entrant on the same thread, so the inner lock does not block.
        /// </summary>
        public override void ResetStatistics()
        {
            lock (stLock)
            {
                AnsweredHolder.Clear();
                AbandonHolder.Clear();
                TalkCalc.Clear();
            }
            foreach (Group grp in _Stats.Groups)
            {
                // clear down a group
                grp.AbandonedCalls = 0;
                grp.AverageAbandonedWait = 0;
                grp.AnsweredCalls = 0;
                grp.AverageAnsweredWait = 0;
                grp.CallsInQueue = 0;
                grp.AverageWait = 0;
                grp.AbandonedCalls = 0;
                grp.AverageAbandonedWait = 0;
                grp.AnsweredCalls = 0;
                grp.AverageAnsweredWait = 0;
                grp.CallsInQueue = 0;
                grp.AverageWait = 0;
                grp.CallsInQueue = 0;
                grp.AverageWait = 0;
                grp.LongestWait = 0;
                grp.LongestWaitTime_Calc = 0;
                grp.AverageTalk = 0;
                grp.AbandonedCalls = 0;
                grp.AverageAbandonedWait = 0;
                grp.AnsweredCalls = 0;
                grp.AverageAnsweredWait = 0;
                grp.TotalCalls = 0;

                // loop over the agents in the group
                foreach (Agent user in grp.Agents)
                {
                    user.State = AgentState.Unavailable;
                    user.AcdCalls = 0;
                    user.IncomingTotal = 0;
                    user.IncomingExternal = 0;
                    user.IncomingGroup = 0;
                    user.OutgoingTotal = 0;
                    user.OutgoingExternal = 0;
                    user.OutgoingGroup = 0;
                    user.AverageACDIncoming = 0;
                    user.AverageACDIncoming_Calc = 0;
                    user.AverageACDOutbound_Calc = 0;
                    user.AverageWrapUp = 0;
                    user.CLI = "";
                    user.CompanyName = "";
                    user.ContactAndCompany = "";
                    user.CurrentCallTimeMilliseconds = 0;
                    user.TotalACDIncomingTime_Calc = 0;

                }
            }

        }

        /// <summary>
        /// Raises EventLog only when a handler is attached.
        /// </summary>
        protected virtual void StatusEvent(string Type, string Data, string Raw)
        {
            if (EventLog != null)
                EventLog(Type, Data, Raw);
        }

        /// <summary>
        /// Raises DebugLog only when a handler is attached.
        /// </summary>
        protected virtual void DebugEvent(string Data)
        {
            if (DebugLog != null)
                DebugLog(Data);
        }


        public override void RestartSource()
        {
            
        }

        public override void ChangeSource(WallboardHostSettings Config)
        {

        }

        /// <summary>
        /// Returns the live object that the update thread keeps changing, not a copy. The lock
        /// covers only fetching the reference.
        /// </summary>
        public override WallboardStats CurrentStats()
        {
            lock (stLock)
            {
                return _Stats;
            }
        }


        /// <summary>
        /// Copies the call into an ACDCall record and writes it under the given group id.
        /// dtReleased is set to now only for connected calls; abandoned calls keep the default.
        /// </summary>
        private void WriteACDCallToDB(Call aCall, string CallCenterId)
        {
            // write the call to the database
            ACDCall call = new ACDCall();

            call.callId = aCall.callId;
            call.remoteName = aCall.remoteName;
            call.remoteCallType = aCall.remoteCallType;
            call.CLI = aCall.CLINumber;
            call.AgentName = aCall.AgentName;
            call.CallState = aCall.CallState;
            call.dtAdded = aCall.dtAdded;
            call.dtConnected = aCall.dtConnected;

            if (aCall.CallState == CallState.Connected)
                call.dtReleased = DateTime.Now;

            call.Contact = aCall.Contact;

            // calculate a duration
            double durationSeconds = 0;
            // TotalDuration is mm:ss under an hour and hh:mm:ss otherwise. A five-character value
            // such as 02:15 gets 00: in front, because TimeSpan.Parse would read 02:15 as two
            // hours fifteen minutes, while 00:02:15 gives 135 seconds. The padded text is written
            // back into the call itself. Ringing calls carry an empty TotalDuration and are
            // recorded with duration 0.
            if (aCall.TotalDuration != "")
            {
                if (aCall.TotalDuration.Length == 5)
                {
                    aCall.TotalDuration = "00:" + aCall.TotalDuration;
                }

                durationSeconds = TimeSpan.Parse(aCall.TotalDuration).TotalSeconds;
            }

            call.Duration = (int)durationSeconds;
            Database.WriteACDCall(call, CallCenterId);


        }


        /// <summary>
        /// Body of the background thread. Each pass holds stLock for its work and then waits up to
        /// one second on the shutdown event, so passes run about once a second until Stop sets the
        /// flag.
        /// </summary>
        private void UpdateStats()
        {
            // Seeded from the current second, so seeds range from 0 to 59.
            Random rdm = new Random(DateTime.Now.Second);

            // Starts at -1, so the first pass moves it to 0 and runs the simulation at once. It
            // then counts 1 to 10 and wraps to 0. The simulation therefore runs on every eleventh
            // pass, about every eleven seconds, while the duration strings refresh on every pass.
            int count = -1;

            while (!_shouldStop)
            {
                lock (stLock)
                {

                    // do these checks less often
                    if (count < 10)
                        count++;
                    else
                        count = 0;

                    if (count == 0)
                    {
                        // loop over the groups
                        foreach (Group grp in _Stats.Groups)
                        {
                            //agent stuff
                            foreach (Agent user in grp.Agents)
                            {
                                // About one agent in five is picked on each simulation pass. Each
                                // of the four counters then rises with a further one-in-five
                                // chance. The totals are always rebuilt as the sum of their two
                                // parts.
                                if (rdm.Next(0, 10) < 2)
                                {
                                    if (rdm.Next(0, 10) < 2)
                                        user.IncomingExternal++;
                                    if (rdm.Next(0, 10) < 2)
                                        user.IncomingGroup++;
                                    if (rdm.Next(0, 10) < 2)
                                        user.OutgoingExternal++;
                                    if (rdm.Next(0, 10) < 2)
                                        user.OutgoingGroup++;
                                }

                                user.IncomingTotal = user.IncomingExternal + user.IncomingGroup;
                                user.OutgoingTotal = user.OutgoingExternal + user.OutgoingGroup;

                            }

                            // make a call in the group
                            int rndNumber = rdm.Next(0, 1000);
                            // Next(0, 1000) below 400 gives each group a 40 percent chance per
                            // simulation pass of one new ringing call. The caller number is 01
                            // followed by eight random digits.
                            if (rndNumber < 400)
                            {
                                // makea  call
                                Call aCall = new Call();
                                aCall.remoteName = "";
                                aCall.callId = "12354";
                                aCall.CallState = CallState.Ringing;
                                aCall.CLINumber = "01" + rdm.Next(40000000, 99999999).ToString();
                                aCall.dtAdded = DateTime.Now;

                                grp.Calls.Add(aCall);
                            }

                            // loop over the calls in the group
                            for (int counter = grp.Calls.Count - 1; counter >= 0; counter--)
                            {
                                Call aCall = grp.Calls[counter];

                                // ringing so move to connected
                                if (aCall.CallState == CallState.Ringing)
                                {
                                    // The ringing limit is drawn afresh on every check, between 5
                                    // and 19 seconds after the call was added. Once it is
                                    // exceeded, the call is answered if any agent is not OnCall;
                                    // otherwise it is abandoned.
                                    if (aCall.dtAdded.AddSeconds(rdm.Next(5, 20)) < DateTime.Now)
                                    {
                                        // first find an agent to update
                                        List<Agent> agents = grp.Agents.FindAll(x => x.State != AgentState.OnCall);
                                        Agent wAgent = null;
                                        if (agents.Count != 0)
                                            wAgent = agents[rdm.Next(0, agents.Count)];

                                        // found an agent so connect the call
                                        if (wAgent != null)
                                        {
                                            wAgent.State = AgentState.OnCall;
                                            aCall.AgentName = wAgent.Name;
                                            aCall.CallState = CallState.Connected;
                                            aCall.dtConnected = DateTime.Now;

                                            if (AnsweredHolder.ContainsKey(grp.GroupId) == false)
                                                AnsweredHolder.Add(grp.GroupId, 0);

                                            wAgent.AcdCalls++;

                                            grp.AnsweredCalls++;

                                            // Wait is the time from adding to connecting, in
                                            // milliseconds. Whenever a wait beats the stored
                                            // maximum, the three longest-wait fields are raised
                                            // together.
                                            int waitTime = (int)(aCall.dtConnected - aCall.dtAdded).TotalMilliseconds;
                                            if (waitTime > grp.LongestWaitTime_Calc)
                                            {
                                                grp.LongestWaitTime_Calc = waitTime;
                                                grp.LongestWait = waitTime;
                                                grp.LongestCallWaitInQueue = waitTime;
                                            }

                                            // Average answered wait is total wait over answered
                                            // calls, using integer division. For example, waits of
                                            // 6000 and 9000 ms give 15000 / 2 = 7500.
                                            AnsweredHolder[grp.GroupId] += waitTime;
                                            if (AnsweredHolder[grp.GroupId] != 0 && grp.AnsweredCalls != 0)
                                                grp.AverageAnsweredWait = AnsweredHolder[grp.GroupId] / grp.AnsweredCalls;

                                            // Average wait reflects answered calls only.
                                            grp.AverageWait = grp.AverageAnsweredWait;
                                        }
                                        else
                                        {
                                            // abandon the call
                                            grp.AbandonedCalls++;

                                            // An abandoned call's wait runs to now because the
                                            // call was never connected. The call is then written
                                            // to the database and dropped from the group.
                                            int waitTime = (int)(DateTime.Now - aCall.dtAdded).TotalMilliseconds;
                                            if (waitTime > grp.LongestWaitTime_Calc)
                                            {
                                                grp.LongestWaitTime_Calc = waitTime;
                                                grp.LongestWait = waitTime;
                                                grp.LongestCallWaitInQueue = waitTime;
                                            }

                                            // write abandoned call to db
                                            if (AbandonHolder.ContainsKey(grp.GroupId) == false)
                                                AbandonHolder.Add(grp.GroupId, 0);

                                            AbandonHolder[grp.GroupId] += waitTime;

                                            if (AbandonHolder[grp.GroupId] != 0 && grp.AbandonedCalls != 0)
                                                grp.AverageAbandonedWait = AbandonHolder[grp.GroupId] / grp.AbandonedCalls;

                                            WriteACDCallToDB(aCall, grp.GroupId);
                                            grp.Calls.Remove(aCall);
                                        }
                                    }
                                }

                                // connected
                                if (aCall.CallState == CallState.Connected)
                                {
                                    // A connected call ends once now passes its added time plus a
                                    // fresh random 30 to 119 seconds. The limit counts from when
                                    // the call was added, not when it connected, so talk time is
                                    // that span minus the wait.
                                    if (aCall.dtAdded.AddSeconds(rdm.Next(30, 120)) < DateTime.Now)
                                    {
                                        aCall.CallState = CallState.Connected;

                                        if (TalkCalc.ContainsKey(grp.GroupId) == false)
                                            TalkCalc.Add(grp.GroupId, 0);

                                        int talkTime = (int)(DateTime.Now - aCall.dtConnected).TotalMilliseconds;
                                        TalkCalc[grp.GroupId] += talkTime;

                                        // The agent is found by name, so if two agents in a group
                                        // share a name, the first match is the one freed.
                                        Agent wAgent = grp.Agents.Find(x => x.Name == aCall.AgentName);

                                        if (wAgent != null)
                                        {
                                            wAgent.State = AgentState.Available;
                                        }

                                        // Average talk divides finished talk by answered calls,
                                        // and answered calls include calls still in progress. For
                                        // example, 120000 ms of talk over 3 answered calls gives
                                        // 40000.
                                        if (TalkCalc[grp.GroupId] != 0 && grp.AnsweredCalls != 0)
                                            grp.AverageTalk = TalkCalc[grp.GroupId] / grp.AnsweredCalls;

                                        grp.AverageTalk_Calc = grp.AverageTalk;

                                        WriteACDCallToDB(aCall, grp.GroupId);
                                        grp.Calls.Remove(aCall);
                                    }
                                }
                            }

                            // calc the group stats

                            grp.TotalCalls = grp.AbandonedCalls + grp.AnsweredCalls;

                            // Only calls still ringing count as queued.
                            grp.CallsInQueue = grp.Calls.FindAll(x => x.CallState == CallState.Ringing).Count;

                            decimal abandonedPercent = 0;
                            if ((grp.AbandonedCalls > 0) && (grp.TotalCalls > 0))
                                abandonedPercent = ((decimal)grp.AbandonedCalls / (decimal)grp.TotalCalls) * 100;

                            grp.AbandonedCallsPercent = abandonedPercent;

                            decimal slaValue = 0;
                            if ((grp.TotalCalls) > 0)
                                slaValue = (((decimal)grp.TotalCalls - (decimal)grp.AbandonedCalls) / (decimal)grp.TotalCalls) * 100;

                            grp.ServiceLevel = slaValue;

                            // The most active agent has the highest sum of ACD, outgoing and
                            // incoming calls. Ties keep the earlier agent, and the name stays
                            // empty if every sum is zero.
                            string MostActiveAgentAllCalls = "";
                            int CurrentMostActiveCount = 0;
                            try
                            {
                                foreach (Agent user in grp.Agents)
                                {
                                    int userTotalCalls = user.AcdCalls + user.OutgoingTotal + user.IncomingTotal;

                                    if (userTotalCalls > CurrentMostActiveCount)
                                    {
                                        CurrentMostActiveCount = userTotalCalls;
                                        MostActiveAgentAllCalls = user.Name;
                                    }
                                }
                            } catch { }
                            
                            grp.MostActiveAgent_AllCalls = MostActiveAgentAllCalls;

                        }
                    }

                    // Runs on every pass, not only on simulation passes, so the displayed
                    // durations tick each second.
                    foreach (Group grp in _Stats.Groups)
                    {

                        // only for ringing calls
                        foreach (Call aCall in grp.Calls)
                        {
                            string ringingTime = "";
                            string totalTime = "";

                            // Ringing calls show the time since they were added and leave
                            // TotalDuration empty. Other calls show their fixed wait as the ring
                            // time and the time since being added as the total. Under an hour the
                            // format is mm:ss, so 95 seconds gives 01:35; otherwise it is
                            // hh:mm:ss.
                            if (aCall.CallState == CallState.Ringing)
                            {
                                TimeSpan ts = DateTime.Now - aCall.dtAdded;

                                if (ts.Hours == 0)
                                    ringingTime = String.Format("{0:mm\\:ss}", ts);
                                else
                                    ringingTime = String.Format("{0:hh\\:mm\\:ss}", ts);

                            }
                            else
                            {
                                TimeSpan ts = aCall.dtConnected - aCall.dtAdded;
                                if (ts.Hours == 0)
                                    ringingTime = String.Format("{0:mm\\:ss}", ts);
                                else
                                    ringingTime = String.Format("{0:hh\\:mm\\:ss}", ts);

                                TimeSpan totalSpan = DateTime.Now - aCall.dtAdded;
                                if (totalSpan.Hours == 0)
                                    totalTime = String.Format("{0:mm\\:ss}", totalSpan);
                                else
                                    totalTime = String.Format("{0:hh\\:mm\\:ss}", totalSpan);
                            }

                            aCall.RingDuration = ringingTime;
                            aCall.TotalDuration = totalTime;
                        }
                    }

                    // new day, save the previous day's stats and reset
                    if (DateTime.Now > LastStatsResetTime.AddDays(1))
                    {
                        // This runs on the first pass after the next midnight. The snapshot is
                        // stamped 23:59:59 of the previous day, the reset time moves to today's
                        // midnight, and the counters are cleared.
                        DateTime EndOfDayTimeStamp = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
                        EndOfDayTimeStamp = EndOfDayTimeStamp.AddDays(-1);
                        SaveCallCenterAndAgents(EndOfDayTimeStamp);

                        LastStatsResetTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                        ResetStatistics();
                    }

                    // time to save the stats?
                    if (lastHourDatabaseSave < DateTime.Now.Hour || (lastHourDatabaseSave == 23 && DateTime.Now.Hour == 0))
                    {
                        // Reached when the hour has moved past the last saved hour, or has wrapped
                        // from 23 to 0. For example, with the last save at 14 and the hour now 15,
                        // it records 15 and writes a snapshot stamped now.
                        lastHourDatabaseSave = DateTime.Now.Hour;

                        DateTime StatsTimeStamp = DateTime.Now;

                        SaveCallCenterAndAgents(StatsTimeStamp);
                    }

                }

                // The wait happens outside the lock, so other callers of stLock can take it
                // between passes. Stop's Set ends the wait early.
                _ShutdownEvent.WaitOne(1000);
            }


        }

        /// <summary>
        /// Maps each group to a VelsaDex record and each agent to a DorlaVexAgent record, then
        /// saves both lists with the same timestamp. Agents from all groups go into one list, so an
        /// agent listed in two groups is written twice.
        /// </summary>
        private void SaveCallCenterAndAgents(DateTime timeStamp)
        {
            List<VelsaDex> lstQs = new List<VelsaDex>();
            List<DorlaVexAgent> lstAgents = new List<DorlaVexAgent>();
            foreach (Group grp in _Stats.Groups)
            {
                // save the headline stats
                VelsaDex callCenter = new VelsaDex();
                lstQs.Add(callCenter);

                callCenter.Name = grp.Name;
                callCenter.CallCenterID = grp.GroupId;
                callCenter.xsi_numCallsInQueue = grp.CallsInQueue;
                callCenter.xsi_averageSpeedOfAnswer = grp.AverageWait;
                callCenter.xsi_averageHandlingTime = grp.AverageTalk;
                callCenter.AbandonedCalls = grp.AbandonedCalls;
                callCenter.AverageAbandonedWait = grp.AverageAbandonedWait;
                callCenter.AnsweredCalls = grp.AnsweredCalls;
                callCenter.AverageAnsweredWait = grp.AverageAnsweredWait;
                callCenter.xsi_longestWaitTime = grp.LongestWait;
                callCenter.TotalCalls = grp.TotalCalls;
                callCenter.AverageHandlingTime_Calc = grp.AverageTalk_Calc;
                callCenter.AnsweredCallsWithinXSecPercent = grp.CallsAnsweredWithinXSecPercentage;
                callCenter.LongestWaitTime_Calc = grp.LongestWaitTime_Calc;

                callCenter.OverflowedCalls = grp.OverflowedCalls;
                callCenter.TotalOverflowedWait = grp.TotalOverflowedWait;
                callCenter.AverageOverflowedWait = grp.AverageOverflowedWait;


                //loop over user stats
                foreach (Agent user in grp.Agents)
                {
                    // save the user stats

                    DorlaVexAgent agent = new DorlaVexAgent();
                   
                    // Converts the agent state to the text saved in the database. Values not
                    // listed here become Unknown.
                    switch (user.State)
                    {
                        case AgentState.OnCall:
                            agent.ACDState = "On-Call";
                            break;
                        case AgentState.SignIn:
                            agent.ACDState = "Sign-In";
                            break;
                        case AgentState.Available:
                            agent.ACDState = "Available";
                            break;
                        case AgentState.WrapUp:
                            agent.ACDState = "Wrap-Up";
                            break;
                        case AgentState.Unavailable:
                            agent.ACDState = "Unavailable";
                            break;
                        case AgentState.SignOut:
                            agent.ACDState = "Sign-Out";
                            break;
                        default:
                            agent.ACDState = "Unknown";
                            break;
                    }

                    agent.UserID = user.UserId;

                    // Each agent gets a single per-call-centre entry, which carries only its ACD
                    // call count.
                    DorlaVexAgentCallCenterStats userQ = new DorlaVexAgentCallCenterStats();
                    userQ.ACDCalls = user.AcdCalls;
                    agent.AgentCallCenterDetails.Add(userQ);
                    agent.xsi_averageACDCallTime = user.AverageACDIncoming;
                    agent.xsi_averageWrapUpTime = user.AverageWrapUp;

                    agent.IncomingExternal = user.IncomingExternal;
                    agent.IncomingGroup = user.IncomingGroup;
                    agent.OutgoingExternal = user.OutgoingExternal;
                    agent.OutgoingGroup = user.OutgoingGroup;
                    agent.AverageACDCallTime_Calc = user.AverageACDIncoming_Calc;
                    agent.AverageOutgoingACDCallTime_Calc = user.AverageACDOutbound_Calc;
                    agent.signInTimestamp = user.SignInTimestamp;
                    agent.TotalACDCallTime_Calc = user.TotalACDIncomingTime_Calc;
                    agent.CurrentCallAnswerTimeStamp = user.CurrentCallAnswerTimeStamp;

                    lstAgents.Add(agent);

                }
            }

            // write the data to the db
            Database.SaveCallCenters(lstQs, timeStamp);
            Database.SaveAgents(lstAgents, timeStamp);
        }

        /// <summary>
        /// Builds four demo groups of four agents each. Each user id is the prefix plus the agent
        /// name with spaces removed. Some names repeat across groups, so the same user id can
        /// appear in more than one group.
        /// </summary>
        private void CreateRandomGroups()
        {
            // create a demo group
            Group demoCustGroup = new Group();
            demoCustGroup.Name = "Customer Services";
            demoCustGroup.GroupId = C_DEMO + "cust";
            Agent user = new Agent();
            user.Name = "Alex Carter";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoCustGroup.Agents.Add(user);
            user = new Agent();
            user.Name = "Mike Smith";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoCustGroup.Agents.Add(user);
            user = new Agent();
            user.Name = "Chris Carter";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoCustGroup.Agents.Add(user);
            user = new Agent();
            user.Name = "Emma Carter";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoCustGroup.Agents.Add(user);
            _Stats.Groups.Add(demoCustGroup);

            // create a demo group
            Group demoSalesGroup = new Group();
            demoSalesGroup.Name = "Sales";
            demoSalesGroup.GroupId = C_DEMO + "sales";
            _Stats.Groups.Add(demoSalesGroup);
            user = new Agent();
            user.Name = "Sam Carter";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoSalesGroup.Agents.Add(user);
            user = new Agent();
            user.Name = "Mike Jones";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoSalesGroup.Agents.Add(user);
            user = new Agent();
            user.Name = "John Smith";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoSalesGroup.Agents.Add(user);
            user = new Agent();
            user.Name = "Mike Peters";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoSalesGroup.Agents.Add(user);

            // create a demo group
            Group demoTechGroup = new Group();
            demoTechGroup.Name = "Tech Support";
            demoTechGroup.GroupId = C_DEMO + "tech";
            _Stats.Groups.Add(demoTechGroup);
            user = new Agent();
            user.Name = "Tom Smith";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoTechGroup.Agents.Add(user);
            user = new Agent();
            user.Name = "Luke Peters";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoTechGroup.Agents.Add(user);
            user = new Agent();
            user.Name = "Sarah Noles";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoTechGroup.Agents.Add(user);
            user = new Agent();
            user.Name = "Sarah Peters";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoTechGroup.Agents.Add(user);

            // create a demo group
            Group demoAccGroup = new Group();
            demoAccGroup.Name = "Accounts";
            demoAccGroup.GroupId = C_DEMO + "acc";
            _Stats.Groups.Add(demoAccGroup);
            user = new Agent();
            user.Name = "Tom Smith";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoAccGroup.Agents.Add(user);
            user = new Agent();
            user.Name = "Peter Hall";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoAccGroup.Agents.Add(user);
            user = new Agent();
            user.Name = "Mike Peters";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoAccGroup.Agents.Add(user);
            user = new Agent();
            user.Name = "Sarah Peters";
            user.UserId = C_DEMO + user.Name.Replace(" ", "");
            demoAccGroup.Agents.Add(user);


            // Seeded from the current second, so two runs started in the same second produce the
            // same sequence.
            Random rdm = new Random(DateTime.Now.Second);

            // loop over the groups
            foreach (Group grp in _Stats.Groups)
            {
                grp.AbandonedCalls = 0;
                grp.AverageAbandonedWait = 0;
                grp.AnsweredCalls = 0;
                grp.AverageAnsweredWait = 0;
                grp.CallsInQueue = 0;
                grp.AverageWait = 0;
                grp.CallsInQueue = 0;
                grp.AverageWait = 0;
                grp.LongestWait = 0;
                grp.AverageTalk = 0;
                grp.AbandonedCalls = 0;
                grp.AverageAbandonedWait = 0;
                grp.AnsweredCalls = 0;
                grp.AverageAnsweredWait = 0;
                grp.TotalCalls = 0;

                // loop over the agents in the group
                foreach (Agent agent in grp.Agents)
                {
                    // Next(1, 3) returns 1 or 2, so each agent starts in the AgentState whose
                    // underlying value is one of those two.
                    agent.State = (AgentState)rdm.Next(1, 3);
                }
            }

        }
    }
}
