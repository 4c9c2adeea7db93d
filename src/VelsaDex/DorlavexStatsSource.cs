/*
 * Adapts a DorlaVexIntf connection to StatsSource: it forwards the interface's connection and log
 * events, passes configuration through, and turns the interface's call centers and agents into
 * WallboardStats. After Start, a background thread rebuilds _Stats.Groups about once a second.
 * Each pass builds the groups with their calls first, then the agents, which are matched against
 * those calls and attached to their groups, and last each group's most active agent. The thread,
 * Stop, ChangeSource, the Config setter and CurrentStats all take stLock, so CurrentStats copies
 * _Stats between passes rather than midway through one. Dispose ends the thread by setting the
 * stop flag and signalling the shutdown event, then joins it before disposing the interface.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace VelsaDex
{
    internal class DorlavexStatsSource : StatsSource
    {
        /// <summary>
        /// Subscribed to in the constructor; its CallCenters and Agents lists are the input to
        /// every polling pass.
        /// </summary>
        public DorlaVexIntf _DorlaVexIntf;
        /// <summary>
        /// Rebuilt by the polling thread. Outside code gets it only through CurrentStats, which
        /// copies it under stLock.
        /// </summary>
        private WallboardStats _Stats;
        private Thread UpdateThread;
        /// <summary>
        /// Volatile so the polling thread sees the write from Dispose at its next loop check
        /// without taking a lock.
        /// </summary>
        private volatile bool _shouldStop;

        private WallboardHostSettings _Config;
        private SettingsReader _SettingsReader;

        public override event StatusEvent EventLog;
        public override event DebugEvent DebugLog;
        public override event ConnectionEvent AgentSubscriptionFailure;
        public override event ConnectionEvent Connected;
        public override event ConnectionEvent Disconnected;

        /// <summary>
        /// This handler and the two below raise their event only when a handler is attached; the
        /// interface's matching events are routed through them.
        /// </summary>
        protected virtual void StatusEvent(string Type, string Data, string Raw)
        {
            if (EventLog != null)
                EventLog(Type, Data, Raw);
        }

        protected virtual void DebugEvent(string Data)
        {
            if (DebugLog != null)
                DebugLog(Data);
        }

        protected virtual void AgentSubscriptionFailureEvent(string Data)
        {
            if (AgentSubscriptionFailure != null)
                AgentSubscriptionFailure(Data);
        }

        public override WallboardHostSettings Config
        {
            get { return _Config; }
            // Pushes the new config to the interface and empties the groups under stLock, so stats
            // built under the old settings vanish at once and the next pass rebuilds them.
            set { _Config = value; _DorlaVexIntf.Config = _Config; lock (stLock) _Stats.Groups.Clear(); }

        }

        public override SettingsReader SettingsReader
        {
            get { return _SettingsReader; }
            // Pushes the reader to the interface. When it has an active host, UniqueID becomes
            // Username@Host: user "u" on host "h" gives "u@h".
            set { _SettingsReader = value; _DorlaVexIntf.SettingsReader = _SettingsReader;
            if (_DorlaVexIntf.SettingsReader.ActiveHost != null)
                    _Stats.UniqueID = _DorlaVexIntf.SettingsReader.ActiveHost.Username + "@" + _DorlaVexIntf.SettingsReader.ActiveHost.Host;
                }
        }

        public override void TestDBWrite()
        {
            // One capture time serves both saves, so the call-center rows and agent rows share a
            // timestamp.
            DateTime captureTime = DateTime.Now;
            Database.SaveCallCenters(_DorlaVexIntf.CallCenters, captureTime);
            Database.SaveAgents(_DorlaVexIntf.Agents, captureTime);
        }

        public override string CountryCode
        {
            get
            {
                return _DorlaVexIntf.CountryCode;
            }
        }

        /// <summary>
        /// Guards _Stats.Groups and the interface's Agents and CallCenters lists between the
        /// polling thread and Stop, ChangeSource, the Config setter and CurrentStats.
        /// </summary>
        object stLock = new object();
        /// <summary>
        /// Set by Dispose to cut short the polling thread's one-second wait between passes.
        /// </summary>
        private System.Threading.ManualResetEvent _ShutdownEvent =
            new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// Subscribes to the interface's events here, before Start can call Connect, so events from
        /// the first connection are already forwarded.
        /// </summary>
        public DorlavexStatsSource()
        {
            _shouldStop = false;
            _Stats = new WallboardStats();

            _DorlaVexIntf = new DorlaVexIntf();
            _DorlaVexIntf.Connected += new ConnectEvent(_DorlaVexIntf_Connected);
            _DorlaVexIntf.Disconnected += new ConnectEvent(_DorlaVexIntf_Disconnected);
            _DorlaVexIntf.EventLog += new StatusEvent(_DorlaVexIntf_EventLog);
            _DorlaVexIntf.DebugLog += new DebugEvent(_DorlaVexIntf_DebugLog);

            _DorlaVexIntf.AgentSubscriptionFailure += new ConnectEvent(_DorlaVexIntf_AgentSubscriptionFailure);
        }

        private void _DorlaVexIntf_AgentSubscriptionFailure(string Data)
        {
            AgentSubscriptionFailureEvent(Data);
        }

        public override void CallControl(string Command)
        {
            // Dispose sets _DorlaVexIntf to null, hence the check before forwarding the command.
            if (_DorlaVexIntf != null)
            {
                _DorlaVexIntf.CallControl(Command);
            }
        }

        public override void Start()
        {
            // Without a config nothing happens: Started is not set, no connection is made and no
            // thread is created.
            if (_Config != null)
            {
                Started = true;
                _DorlaVexIntf.Connect(true);
                // UpdateStats runs on this thread until Dispose sets _shouldStop.
                UpdateThread = new Thread(UpdateStats);
                UpdateThread.Start();
            }

        }
        public override void Stop()
        {
            // Stop does not end the polling thread. With the lists emptied, each pass yields no
            // groups until the interface fills them again. stLock keeps a pass from reading them
            // meanwhile.
            lock (stLock)
            {
                _Stats.Groups.Clear();
                _DorlaVexIntf.Agents.Clear();
                _DorlaVexIntf.CallCenters.Clear();
            }
            // Disconnect runs after the lock is released, so a waiting polling pass is not held up
            // by it.
            _DorlaVexIntf.Disconnect();
        }


        private void _DorlaVexIntf_DebugLog(string Data)
        {
            DebugEvent(Data);
        }
        private void _DorlaVexIntf_EventLog(string Type, string Data, string Raw)
        {
            StatusEvent(Type, Data, Raw);
        }

        private void _DorlaVexIntf_Disconnected(string Data)
        {

            // A disconnect stores its Data text in ConnectionState, and a connect resets it to
            // empty.
            _Stats.ConnectionState = Data;
            Disconnected(Data);
        }

        private void _DorlaVexIntf_Connected(string Data)
        {

            _Stats.ConnectionState = "";
            Connected(Data);
        }

        public override void ResetStatistics()
        {
            _DorlaVexIntf.ResetStats();
        }

        public override void ClearAllData()
        {
            _DorlaVexIntf.ClearAllData();
        }

        public override void RestartSource()
        {
            // Logs the restart through EventLog first. The interface's shutting-down flag is
            // cleared before Reconnect, the same order ChangeSource uses.
            StatusEvent("Network", "RestartSource", "");
            _DorlaVexIntf.ResetShuttingDownFlag();
            _DorlaVexIntf.Reconnect(true);
        }

        public override void ChangeSource(WallboardHostSettings Config)
        {

            // Subscriptions stop and stats are saved while the old config is still in place, and
            // the connection drops before the new config is assigned.
            _DorlaVexIntf.StopSubscribing();
            _DorlaVexIntf.SaveStats();
            _DorlaVexIntf.Disconnect();
            _Config = Config;
            _DorlaVexIntf.Config = _Config;
            // The lists are emptied under stLock, so the next pass starts from empty lists instead
            // of the old source's call centers and agents.
            lock (stLock)
            {
                _Stats.Groups.Clear();
                _DorlaVexIntf.Agents.Clear();
                _DorlaVexIntf.CallCenters.Clear();
            }
            _DorlaVexIntf.ResetShuttingDownFlag();
            _DorlaVexIntf.Reconnect(true);
        }

        public override void Dispose()
        {
            // The order matters. The flag and the event stop the loop and wake its wait, and Join
            // waits for the pass in progress. Only then are the event closed and the interface
            // disposed, so the thread never touches either after they are gone. Join is skipped
            // when Start never created a thread.
            _shouldStop = true;
            _ShutdownEvent.Set();
            if (UpdateThread != null)
                UpdateThread.Join();
            _ShutdownEvent.Close();
            _DorlaVexIntf.Dispose();
            _DorlaVexIntf = null;
        }

        /// <summary>
        /// Round-trips obj through BinaryFormatter in memory, so obj and every object it reaches
        /// must be serializable or Serialize throws. The result shares no object references with
        /// obj.
        /// </summary>
        public static T DeepClone<T>(T obj)
        {
            using (var ms = new MemoryStream())
            {
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(ms, obj);
                ms.Position = 0;

                return (T)formatter.Deserialize(ms);
            }
        }

        public override WallboardStats CurrentStats()
        {
            // Waits at most 100 ms for a polling pass to release the lock, then returns null
            // instead of blocking, so callers must handle null. A returned copy does not change
            // when later passes rebuild _Stats.
            if (Monitor.TryEnter(stLock, 100))
            {
                try
                {
                    return DeepClone(_Stats);
                }
                finally
                {
                    Monitor.Exit(stLock);
                }
            }
            else
            {
                System.Console.WriteLine("read locked");
                return null;
            }
        }

        /// <summary>
        /// Expects a lambda such as () =&gt; obj.Field whose body is a member access; any other
        /// body fails the cast. Returns the Description of the member's first custom attribute,
        /// read as a StatDescriptionAttribute, or "" when the member has no attributes.
        /// </summary>
        private static string GetStatsticDescription<T>(System.Linq.Expressions.Expression<Func<T>> expr)
        {
            var body = ((System.Linq.Expressions.MemberExpression)expr.Body);
            var attrs = body.Member.GetCustomAttributes(true);
            if (attrs.Length > 0)
            {
                StatDescriptionAttribute attrDesc = (StatDescriptionAttribute)attrs[0];
                return attrDesc.Description;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the name of the member read by a lambda such as x =&gt; x.TotalCalls, which
        /// gives "TotalCalls". The body must be a member access.
        /// </summary>
        public static string GetMemberName<T, TValue>(
            System.Linq.Expressions.Expression<Func<T, TValue>> memberAccess)
        {
            return (((System.Linq.Expressions.MemberExpression)memberAccess.Body).Member.Name);
        }

        /// <summary>
        /// Same as above for a parameterless lambda: () =&gt; group.Name gives "Name".
        /// </summary>
        public static string GetMemberName<T>(System.Linq.Expressions.Expression<Func<T>> expr)
        {
            var body = ((System.Linq.Expressions.MemberExpression)expr.Body);
            return body.Member.Name;
        }

        /// <summary>
        /// Pairs the source member's description with the target member's name and appends the
        /// pair. For sourceExpr () =&gt; a.X and targetExpr () =&gt; b.Y, the entry holds X's
        /// description and FieldName "Y". Both members must have the same type T.
        /// </summary>
        void AddStatDescription<T>(
            System.Linq.Expressions.Expression<Func<T>> sourceExpr,
            System.Linq.Expressions.Expression<Func<T>> targetExpr,
            List<StatDescription> list)
        {
            string Description = GetStatsticDescription(sourceExpr);
            string FieldName = GetMemberName(targetExpr);
            StatDescription InfoStat = new StatDescription();
            InfoStat.Description = Description;
            InfoStat.FieldName = FieldName;
            list.Add(InfoStat);
        }

        /// <summary>
        /// Picks one unit, largest first, and rounds a partial unit up. More than 365 days counts
        /// in years, more than 30 in 30-day months, and any whole day in days. Anything under a day
        /// shows as hours and minutes. Unit words pass through Translation.QT.
        /// </summary>
        protected string TimeSpanNiceFormat(TimeSpan span)
        {
            if(span.Days > 365)
            {
                // For 400 days, 400 / 365 is 1 with 35 left over, so the result is 2 years.
                // Exactly 365 days fails the > test and becomes 365 / 30 = 12 remainder 5, so 13
                // months.
                int years = span.Days / 365;
                if (span.Days % 365 != 0)
                    years += 1;
                return string.Format("{0} {1}", years, (years == 1 ?Translation.QT("year") : Translation.QT("years")));
            }
            else if(span.Days > 30)
            {
                // For 45 days, 45 / 30 is 1 with 15 left over, giving 2 months; 60 days divides
                // evenly and also gives 2 months.
                int months = span.Days / 30;
                if (span.Days % 30 != 0)
                    months += 1;
                return string.Format("{0} {1}", months, (months == 1 ? Translation.QT("month") : Translation.QT("months")));
            }
            else if(span.Days > 0)
            {
                return string.Format("{0} {1}", span.Days, (span.Days == 1 ? Translation.QT("day") : Translation.QT("days")));
            }
            else
            {
                // Only hours and minutes show, each zero-padded: 3 h 5 min 40 s gives "03:05".
                return string.Format("{0:D2}:{1:D2}", span.Hours, span.Minutes);
            }
        }


        /// <summary>
        /// Each pass waits at most 100 ms for stLock; on timeout it skips the pass and only writes
        /// to the console. Any exception inside a pass is logged through Logger and ends that pass
        /// early. Groups added before the exception stay in _Stats until the next pass.
        /// </summary>
        private void UpdateStats()
        {
            while (!_shouldStop)
            {
                if (Monitor.TryEnter(stLock, 100))
                {
                    try
                    {
                        try
                        {

                            // Groups are rebuilt from scratch every pass, so a call center that
                            // leaves the interface's list drops out of the stats.
                            _Stats.Groups.Clear();

                            foreach (VelsaDex callCenter in _DorlaVexIntf.CallCenters)
                            {
                                bool AddIt = true;
                                // An empty filter keeps every call center. Otherwise this is a
                                // substring test on the filter string: with filter
                                // "Sales,Support", call centers named "Sales" and "Sale" both
                                // pass.
                                if (_Config.FilterCallCenters != "")
                                {

                                    if (!_Config.FilterCallCenters.Contains(callCenter.Name))
                                        AddIt = false;
                                }
                                if (AddIt)
                                {
                                    Group group = new Group();

                                    group.Name = callCenter.Name;
                                    group.GroupId = callCenter.CallCenterID;
                                    group.CallsInQueue = callCenter.xsi_numCallsInQueue;
                                    group.AverageWait = callCenter.xsi_averageSpeedOfAnswer;
                                    group.AverageTalk = callCenter.xsi_averageHandlingTime;

                                    group.AbandonedCalls = callCenter.AbandonedCalls;
                                    group.AverageAbandonedWait = callCenter.AverageAbandonedWait;
                                    group.AnsweredCalls = callCenter.AnsweredCalls;
                                    group.AverageAnsweredWait = callCenter.AverageAnsweredWait;
                                    group.LongestWait = callCenter.xsi_longestWaitTime;

                                    group.TotalCalls = callCenter.TotalCalls;
                                    group.AverageTalk_Calc = callCenter.AverageHandlingTime_Calc;
                                    group.CallsAnsweredWithinXSecPercentage = callCenter.AnsweredCallsWithinXSecPercent;
                                    group.LongestWaitTime_Calc = callCenter.LongestWaitTime_Calc;
                                    group.OverflowedCalls = callCenter.OverflowedCalls;

                                    group.BouncedCalls = callCenter.BouncedCalls;
                                    group.TotalOverflowedWait = callCenter.TotalOverflowedWait;
                                    group.AverageOverflowedWait = callCenter.AverageOverflowedWait;

                                    // Wait times are in milliseconds, measured against
                                    // DorlaVexIntf.ServerDateTime. A group with no queued calls
                                    // gets 0.
                                    if (callCenter.QueuedCalls.Count == 0)
                                        group.LongestCallWaitInQueue = 0;
                                    else
                                    {                                       
                                        // Keeps the largest age among the queued calls, truncated
                                        // to whole milliseconds: calls added 12 s and 95 s before
                                        // server time give 95000.
                                        foreach (ACDCall queuedCall in callCenter.QueuedCalls)
                                        {
                                            TimeSpan CallDuration;
                                            CallDuration = DorlaVexIntf.ServerDateTime - queuedCall.dtAdded;
                                            if (CallDuration.TotalMilliseconds > group.LongestCallWaitInQueue)
                                                group.LongestCallWaitInQueue = (int)CallDuration.TotalMilliseconds;
                                        }
                                    }

                                    // Both percentages need TotalCalls > 0 and stay 0 otherwise.
                                    // With 5 abandoned of 40 total, AbandonedCallsPercent is 12.5
                                    // and ServiceLevel is (40 - 5) / 40 * 100 = 87.5.
                                    decimal abandonedPercent = 0;
                                    if ((group.AbandonedCalls > 0) && (group.TotalCalls > 0))
                                        abandonedPercent = ((decimal)(group.AbandonedCalls) / (decimal)(group.TotalCalls)) * 100;

                                    group.AbandonedCallsPercent = abandonedPercent;

                                    decimal serviceLevelPercent = 0;
                                    if (group.TotalCalls > 0)
                                        serviceLevelPercent = (((decimal)group.TotalCalls - (decimal)group.AbandonedCalls) / ((decimal)group.TotalCalls)) * 100;

                                    group.ServiceLevel = serviceLevelPercent;
                                    // Every ACD call of the call center becomes a Call, with its
                                    // durations formatted as text here.
                                    foreach (ACDCall sourceCall in callCenter.ACDCalls)
                                    {
                                        Call call = new Call();
                                        call.callId = sourceCall.callId;
                                        call.ACDNumber = sourceCall.ACDNumber;
                                        call.remoteName = sourceCall.remoteName;
                                        call.remoteCallType = sourceCall.remoteCallType;
                                        call.CLINumber = sourceCall.CLI;
                                        call.AgentName = sourceCall.AgentName;
                                        call.CallState = sourceCall.CallState;
                                        call.dtAdded = sourceCall.dtAdded;
                                        call.dtConnected = sourceCall.dtConnected;

                                        call.Contact = sourceCall.Contact;
                                        string fmtRing = "";
                                        string fmtTotal = "";
                                        // A ringing call gets RingDuration as the time since it
                                        // was added, and TotalDuration stays empty. Any other
                                        // state gets RingDuration from added to connected, and
                                        // TotalDuration from added to server time. Under an hour
                                        // the format is mm:ss, otherwise hh:mm:ss: 75 s gives
                                        // "01:15" and 3725 s gives "01:02:05".
                                        if (call.CallState == CallState.Ringing)
                                        {
                                            TimeSpan RingBufferTime;
                                            RingBufferTime = DorlaVexIntf.ServerDateTime - call.dtAdded;
                                            if(RingBufferTime.Hours == 0)
                                                fmtRing = string.Format("{0:mm\\:ss}", RingBufferTime);
                                            else
                                                fmtRing = string.Format("{0:hh\\:mm\\:ss}", RingBufferTime);
                                        }
                                        else
                                        {
                                            TimeSpan TalkBufferTime;
                                            TalkBufferTime = call.dtConnected - call.dtAdded;
                                            if (TalkBufferTime.Hours == 0)
                                                fmtRing = string.Format("{0:mm\\:ss}", TalkBufferTime);
                                            else
                                                fmtRing = string.Format("{0:hh\\:mm\\:ss}", TalkBufferTime);
                                            TimeSpan TotalBufferTime;
                                            TotalBufferTime = DorlaVexIntf.ServerDateTime - call.dtAdded;
                                            if (TotalBufferTime.Hours == 0)
                                                fmtTotal = string.Format("{0:mm\\:ss}", TotalBufferTime);
                                            else
                                                fmtTotal = string.Format("{0:hh\\:mm\\:ss}", TotalBufferTime);

                                        }


                                        call.RingDuration = fmtRing;
                                        call.TotalDuration = fmtTotal;

                                        string contactName = "";
                                        string contactCompany = "";
                                        string contactAndCompany = "";

                                        // Only the first contact entry is used. The " - "
                                        // separator appears only when both name and company are
                                        // non-empty: name "A" with company "B" gives "A - B", and
                                        // an empty name gives "B". An exception is swallowed so
                                        // the call is still added, with whatever strings were set
                                        // before it.
                                        try
                                        {
                                            if (call.Contact != null)
                                            {
                                                if ((call.Contact.ContactList.Count > 0))
                                                {
                                                    contactName = call.Contact.ContactList[0].ContactName;
                                                    contactCompany = call.Contact.ContactList[0].CompanyName;
                                                    string SepString = " - ";
                                                    if((contactName == "") || (contactCompany == ""))
                                                        SepString = "";
                                                    contactAndCompany = contactName + SepString + contactCompany;
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        call.ContactName = contactName;
                                        call.CompanyName = contactCompany;
                                        call.ContactAndCompany = contactAndCompany;

                                        group.Calls.Add(call);
                                    }

                                    group.DispositionCodes = callCenter.DispositionCodes;
                                    group.DnisNumbers = callCenter.DNISNumbers;
                                    _Stats.Groups.Add(group);
                                }

                            }

                            


                            // Agents are built after all groups because the caller lookup below
                            // reads group.Calls. One Agent object is made per entry in the agent's
                            // call-center details, so an agent listed in two call centers yields
                            // two objects.
                            foreach (DorlaVexAgent sourceAgent in _DorlaVexIntf.Agents)
                            {

                                foreach (DorlaVexAgentCallCenterStats agentCCValue in sourceAgent.AgentCallCenterDetails)
                                {
                                    Agent agent = new Agent();
                                    agent.Name = sourceAgent.Firstname + " " + sourceAgent.Lastname;
                                    // An unrecognised ACD state is printed to the console and
                                    // leaves State at the Agent's initial value.
                                    switch (sourceAgent.ACDState)
                                    {
                                        case "On-Call":
                                            agent.State = AgentState.OnCall;
                                            break;
                                        case "Sign-In":
                                            agent.State = AgentState.SignIn;
                                            break;
                                        case "Available":
                                            agent.State = AgentState.Available;
                                            break;
                                        case "Wrap-Up":
                                            agent.State = AgentState.WrapUp;
                                            break;
                                        case "Unavailable":
                                            agent.State = AgentState.Unavailable;
                                            break;
                                        case "Sign-Out":
                                            agent.State = AgentState.SignOut;
                                            break;
                                        default:
                                            System.Console.WriteLine(sourceAgent.ACDState);
                                            break;
                                    }
                                    agent.UserId = sourceAgent.UserID;
                                    agent.AcdCalls = agentCCValue.ACDCalls;
                                    agent.AverageACDIncoming = sourceAgent.xsi_averageACDCallTime;
                                    agent.AverageWrapUp = sourceAgent.xsi_averageWrapUpTime;
                                    agent.IncomingTotal = sourceAgent.TotalIncoming;
                                    agent.IncomingExternal = sourceAgent.IncomingExternal;
                                    agent.IncomingGroup = sourceAgent.IncomingGroup;
                                    agent.OutgoingTotal = sourceAgent.TotalOutgoing;
                                    agent.OutgoingExternal = sourceAgent.OutgoingExternal;
                                    agent.OutgoingGroup = sourceAgent.OutgoingGroup;
                                    agent.AverageACDIncoming_Calc = sourceAgent.AverageACDCallTime_Calc;
                                    agent.TotalACDIncomingTime_Calc = sourceAgent.TotalACDCallTime_Calc;
                                    agent.SignInTimestamp = sourceAgent.signInTimestamp;
                                    agent.AverageACDOutbound_Calc = sourceAgent.AverageOutgoingACDCallTime_Calc;
                                    agent.TotalACDOutgoingTime_Calc = sourceAgent.TotalOutgoingACDCallTime_Calc;
                                    agent.AverageConnectedACDOutgoingTime_Calc = sourceAgent.AverageConnectedOutgoingACDCallTime_Calc;
                                    agent.TotalConnectedACDOutgoingTime_Calc = sourceAgent.TotalConnectedOutgoingACDCallTime_Calc;
                                    agent.CurrentCallAnswerTimeStamp = sourceAgent.CurrentCallAnswerTimeStamp;


                                    string Durformatted = "";

                                    // A sign-in timestamp of 0 leaves DurationLoggedin empty.
                                    // Otherwise the Unix timestamp is converted, and the time from
                                    // sign-in to server time is formatted by TimeSpanNiceFormat.
                                    if (agent.SignInTimestamp != 0)
                                    {
                                        DateTime SignInTime = HTMLGenerator.UnixTimeStampToDateTime(agent.SignInTimestamp);
                                        TimeSpan span = DorlaVexIntf.ServerDateTime - SignInTime;
                                        Durformatted = TimeSpanNiceFormat(span);
                                    }

                                    agent.DurationLoggedin = Durformatted;

                                    int callTimeMilliseconds = 0;
                                    // The current call follows the same rule: timestamp 0 gives 0
                                    // ms, and any other timestamp gives the milliseconds from
                                    // answer to server time, cast to int.
                                    if (agent.CurrentCallAnswerTimeStamp != 0)
                                    {
                                        DateTime answerTime = HTMLGenerator.UnixTimeStampToDateTime(agent.CurrentCallAnswerTimeStamp);
                                        callTimeMilliseconds = (int)((DorlaVexIntf.ServerDateTime - answerTime).TotalMilliseconds);
                                    }

                                    agent.CurrentCallTimeMilliseconds = callTimeMilliseconds;


                                    string CurrentCaller = "";
                                    string CLINumber = "";
                                    string contactName = "";
                                    string contactCompany = "";
                                    string contactAndCompany = "";

                                    //Lookup the current caller from the groups.
                                    try
                                    {
                                        // Matches connected calls whose AgentName equals
                                        // "Firstname Lastname". The loop does not stop at a match,
                                        // so the last matching call in group order wins.
                                        // CurrentCaller starts as the CLI and is replaced by the
                                        // contact-and-company text when a contact entry exists.
                                        // Exceptions are swallowed, keeping whatever values were
                                        // already set.
                                        foreach (Group group in _Stats.Groups)
                                        {
                                            foreach (Call call in group.Calls)
                                            {
                                                if (call.CallState == CallState.Connected)
                                                {
                                                    if (call.AgentName == agent.Name)
                                                    {
                                                        CurrentCaller = call.CLINumber;
                                                        CLINumber = call.CLINumber;

                                                        if (call.Contact != null)
                                                        {
                                                            if ((call.Contact.ContactList.Count > 0))
                                                            {
                                                                contactName = call.Contact.ContactList[0].ContactName;
                                                                contactCompany = call.Contact.ContactList[0].CompanyName;
                                                                string SepString = " - ";
                                                                if ((contactName == "") || (contactCompany == ""))
                                                                    SepString = "";
                                                                contactAndCompany = contactName + SepString + contactCompany;
                                                                CurrentCaller = contactAndCompany;
                                                            }
                                                        }

                                                    }
                                                }
                                            }
                                        }

                                    }
                                    catch
                                    {
                                    }
                                    agent.CurrentCaller = CurrentCaller;
                                    agent.CLI = CLINumber;
                                    agent.ContactName = contactName;
                                    agent.CompanyName = contactCompany;
                                    agent.ContactAndCompany = contactAndCompany;





                                    // The agent joins only the group whose GroupId equals this
                                    // entry's CallCenterID, and only when the entry is marked
                                    // Available; otherwise this object ends up in no group.
                                    foreach (Group group in _Stats.Groups)
                                    {
                                        if ((group.GroupId == agentCCValue.CallCenterID) && (agentCCValue.Available == true))
                                        {
                                            group.Agents.Add(agent);

                                        }

                                    }
                                }
                            }

                            // Activity is the sum of AcdCalls, OutgoingTotal and IncomingTotal.
                            // The strict > keeps the first of equal totals and never picks a total
                            // of 0. A group whose agents all have 0 calls gets an empty name;
                            // totals 6, 9, 9 pick the second agent.
                            foreach (Group group in _Stats.Groups)
                            {
                                string mostActiveAgentName = "";
                                int MostActiveAgentACDAllCalls = 0;

                                try
                                {
                                    foreach (Agent ag in group.Agents)
                                    {
                                        int agentCallCount = ag.AcdCalls + ag.OutgoingTotal + ag.IncomingTotal;
                                        if (agentCallCount > MostActiveAgentACDAllCalls)
                                        {
                                            MostActiveAgentACDAllCalls = agentCallCount;
                                            mostActiveAgentName = ag.Name;
                                        }

                                    }
                                }
                                catch
                                {
                                }

                                group.MostActiveAgent_AllCalls = mostActiveAgentName;

                            }

                        }

                        catch (Exception e)
                        {
                            Logger.Log("Exception in DorlavexStatsSource.cs " + e.Message);
                        }
                    }
                    finally
                    {
                        Monitor.Exit(stLock);
                    }
                }

                else
                {
                    System.Console.WriteLine("Write locked");
                }
                // Waits up to one second between passes, skipped passes included. Set in Dispose
                // wakes the wait at once, so the loop re-checks _shouldStop without delay.
                _ShutdownEvent.WaitOne(1000);
            }
        }
    }

}
